/*
 * Tests the InvokeIfRequired overloads and DockableWindowHelper with real Windows Forms windows.
 * The class is its own IApplication, so the helper gets this test's Form. xUnit builds a new
 * instance for each test, so every test starts with a fresh Form and an empty threads list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using TD.SandDock;
using Xunit;

namespace ZalteVex.Framework.Tests
{
    public class FormTests : IApplication
    {
        /// <summary>
        /// Managed ids of the threads on which each marshalled delegate ran.
        /// </summary>
        private readonly List<int> threads = new List<int>();

        public Form Form { get; } = new Form();

        public GoogleEarthControl MapControl => null;

        [Fact]
        public void InvokeIfRequiredRunsEachOverloadOnTheUiThread()
        {
            // Showing the form creates its handle, which a call from another thread needs before
            // it can be marshalled onto this thread.
            Form.Show();
            var worker = new Thread(() =>
            {
                Form.InvokeIfRequired((MethodInvoker)(() => threads.Add(Thread.CurrentThread.ManagedThreadId)));
                Form.InvokeIfRequired((Action)(() => threads.Add(Thread.CurrentThread.ManagedThreadId)));
                Form.InvokeIfRequired((s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId), this, EventArgs.Empty);
                Form.InvokeIfRequired(f => threads.Add(Thread.CurrentThread.ManagedThreadId));
            });
            worker.Start();
            // Invoke blocks the worker until this thread handles its message, so the UI thread
            // must pump here; without that the worker would stay blocked until the 5-second limit.
            GoogleEarthControlTests.Pump(5000, () => !worker.IsAlive);

            int ui = Thread.CurrentThread.ManagedThreadId;
            Assert.Equal(new[] { ui, ui, ui, ui }, threads);
            Form.Dispose();
        }

        [Fact]
        public void InvokeIfRequiredSkipsADisposedControlAndGoesOn()
        {
            // With the form disposed first, no delegate may run and no call may throw, since an
            // exception on the worker would end it before wentOn is set.
            Form.Dispose();
            bool wentOn = false;
            var worker = new Thread(() =>
            {
                Form.InvokeIfRequired((MethodInvoker)(() => threads.Add(0)));
                Form.InvokeIfRequired((Action)(() => threads.Add(0)));
                Form.InvokeIfRequired((s, e) => threads.Add(0), this, EventArgs.Empty);
                wentOn = true;
            });
            worker.Start();
            worker.Join(5000);

            Assert.Empty(threads);
            Assert.True(wentOn);
        }

        [Fact]
        public void DockableWindowHelperCallsBackAtOnceWhenOpenElseOnLoad()
        {
            var opened = new DockableWindow();
            var closed = new DockableWindow();
            opened.Controls.Add(new LegendControl());
            closed.Controls.Add(new LegendControl());
            // This window is opened before its helper registers, so the helper has to call back
            // without waiting for Load.
            opened.Open();
            var calls = new List<object>();
            new DockableWindowHelper<LegendControl>(this, (LegendControl)opened.Controls[0], (s, e) => calls.Add(opened)).RegisterEvent();
            new DockableWindowHelper<LegendControl>(this, (LegendControl)closed.Controls[0], (s, e) => calls.Add(closed)).RegisterEvent();

            Form.Show();
            GoogleEarthControlTests.Pump(300);
            // After the form shows and messages are pumped, only the window that was already open
            // has called back.
            Assert.Equal(new object[] { opened }, calls);

            // Open raises Load at once, and the helper's callback runs inside it, with no pumping
            // needed.
            closed.Open();
            Assert.Equal(new object[] { opened, closed }, calls);
            Form.Dispose();
        }
    }
}

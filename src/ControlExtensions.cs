/*
 * Runs a delegate on the thread that owns a control, marshalling through the synchronous
 * Control.Invoke when called from another thread and calling it directly otherwise. Exceptions,
 * including those thrown by the delegate, are caught and written to debug output instead of
 * reaching the caller.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace ZalteVex.Framework
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Does nothing when the control is disposed or has no handle yet, since without a handle
        /// InvokeRequired returns false and the action would run on the calling thread; otherwise
        /// the caller blocks until the action has run.
        /// </summary>
        public static void InvokeIfRequired(this Control control, MethodInvoker action)
        {
            try
            {
                if (!control.IsDisposed && control.IsHandleCreated)
                {
                    if (control.InvokeRequired)
                    {
                        control.Invoke(action);
                    }
                    else
                    {
                        action();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"{ex.Message}\r\n{ex.StackTrace}");
            }
        }

        public static void InvokeIfRequired(this Control control, Action action)
        {
            try
            {
                if (!control.IsDisposed && control.IsHandleCreated)
                {
                    if (control.InvokeRequired)
                    {
                        control.Invoke(action);
                    }
                    else
                    {
                        action();
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"{ex.Message}\r\n{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Passes sender and e as Invoke arguments so the handler receives them on the UI thread.
        /// </summary>
        public static void InvokeIfRequired(this Control control, Action<object, EventArgs> action, object sender, EventArgs e)
        {
            try
            {
                if (!control.IsDisposed && control.IsHandleCreated)
                {
                    if (control.InvokeRequired)
                    {
                        control.Invoke(action, sender, e);
                    }
                    else
                    {
                        action(sender, e);
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"{ex.Message}\r\n{ex.StackTrace}");
            }
        }

        /// <summary>
        /// This overload does not check IsDisposed or IsHandleCreated, and returns the control so
        /// calls can be chained.
        /// </summary>
        public static T InvokeIfRequired<T>(this T source, Action<T> action) where T : Control
        {
            try
            {
                if (source.InvokeRequired)
                    source.Invoke((Action)(() => action(source)));
                else
                    action(source);
            }
            catch (Exception e)
            {
                Debug.Write("Error on 'InvokeIfRequired': {0}", e.Message);
            }

            return source;
        }
    }
}

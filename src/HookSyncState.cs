/*
 * Holds a single settable flag, StartHook, which is false until set; the type itself does no
 * locking.
 */
namespace ZalteVex.Framework
{
    /// <summary>
    /// 鼠标钩子的同步锁与状态
    /// </summary>
    public class HookSyncState
    {
        public bool StartHook { get; set; }
    }
}

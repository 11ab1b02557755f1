namespace ZalteVex.Framework
{
    /// <summary>
    /// 放在停靠窗口中的用户控件
    /// </summary>
    public interface IDockableWindowDef
    {
    }
}

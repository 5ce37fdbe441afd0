namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 获取布局输入参数
    /// </summary>
    public class GetLayoutsInput
    {
        /// <summary>
        /// </summary>
        public string AppName { get; set; }
    }
}

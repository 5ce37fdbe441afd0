namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 获取页面输入参数
    /// </summary>
    public class GetPageInput
    {
        /// <summary>
        /// </summary>
        public string AppName { get; set; }
    }
}

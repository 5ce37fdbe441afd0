namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 动态模板
    /// </summary>
    public class LayoutDto
    {
        /// <summary>
        /// 模板数据
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

    }
}

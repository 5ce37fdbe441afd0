namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 小部件
    /// </summary>
    public class WidgetDto
    {
        /// <summary>
        /// 小部件名称
        /// </summary>
        public string WidgetName { get; set; }

        /// <summary>
        /// 小部件的参数
        /// </summary>
        public object Settings { get; set; }


        /// <summary>
        /// 小部件是否可用
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 小部件显示区域名
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int SortIndex { get; set; }
    }
}

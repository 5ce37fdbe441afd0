using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 页面
    /// </summary>
    public class PageDto
    {
        /// <summary>
        /// 页面名称
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// 包含的小部件
        /// </summary>
        public List<WidgetDto> Widgets { get; set; }

        /// <summary>
        /// 布局名称
        /// </summary>
        public string Layout { get; set; }
    }
}

using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 布局视图服务
    /// </summary>
    public interface ILayoutViewService
    {
        /// <summary>
        /// 获取模板
        /// </summary>
        List<LayoutDto> GetLayouts(GetLayoutsInput input);

        /// <summary>
        /// 获取页面
        /// </summary>
        List<PageDto> GetPages(GetPageInput input);
    }
}

/*
 * Serves the "layout" and "page" endpoints under "api/sysato". Each forwards its bound input to
 * the ILayoutViewService registered in the container and returns the service's list unchanged.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sysato.AspNetCore.WebConsole;
using Microsoft.Extensions.DependencyInjection;

namespace Sysato.AspNetCore.WebConsole.LayoutView
{
    /// <summary>
    /// 布局视图接口
    /// </summary>
    [WebConsoleController("api/sysato")]
    [ApiController]
    public class LayoutViewController : ControllerBase
    {
        /// <summary>
        /// 获取模板
        /// </summary>
        
        [Route("layout")]
        public List<LayoutDto> GetLayouts(GetLayoutsInput getLayoutsInput) 
        {
            // Resolved per call from the request's services; GetRequiredService throws if no
            // ILayoutViewService is registered, so both endpoints fail until one is added.
            ILayoutViewService layoutViewService = HttpContext.RequestServices.GetRequiredService<ILayoutViewService>();

            return layoutViewService.GetLayouts(getLayoutsInput);
        }


        /// <summary>
        /// 获取页面
        /// </summary>
        [Route("page")]
        public List<PageDto> GetPages(GetPageInput getPageInput)
        {
            ILayoutViewService layoutViewService = HttpContext.RequestServices.GetRequiredService<ILayoutViewService>();
            return layoutViewService.GetPages(getPageInput);
        }
    }

}

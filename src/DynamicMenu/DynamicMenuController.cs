/*
 * Serves the authorized "dynamicmenu" endpoint. A fresh context is filled with the request's app
 * and module names, passed through every registered IDynamicMenuBuilder in turn, and its collected
 * route entries are returned. Builders come from the container, so each AddDynamicMenu call
 * contributes one.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sysato.AspNetCore.WebConsole;
using Sysato.AspNetCore.WebConsole.Routes;

namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    /// 类型处理
    /// </summary>
    [WebConsoleController("api/sysato")]
    [ApiController]
    [Authorize]
    public class DynamicMenuController : ControllerBase
    {
        /// <summary>
        /// 获取动态菜单
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        [Route("dynamicmenu")]
        public List<RouteEntry> GetDynamicMenu(GetDynamicMenuInput input)
        {
            var context = new BuildDynamicMenuDataContext();
            context.AppName = input.AppName;
            context.ModuleName = input.ModuleName;

            // Builders run in the order the container enumerates them and all share the same
            // context. With no builders registered, the result is an empty list.
            foreach (var dynamicMenuBuilder in _dynamicMenuBuilders)
            {
                dynamicMenuBuilder.BuildDynamicMenu(context);
            }

            return context.GetDynamicMenuItems();
        }
        private readonly IEnumerable<IDynamicMenuBuilder> _dynamicMenuBuilders;

        /// <summary>
        /// </summary>
        public DynamicMenuController(IEnumerable<IDynamicMenuBuilder> dynamicMenuBuilders)
        {
            _dynamicMenuBuilders = dynamicMenuBuilders;
        }

        /// <summary>
        /// 输入
        /// </summary>
        public class GetDynamicMenuInput
        {
            /// <summary>
            /// 
            /// </summary>
            public string AppName { get; set; }


            /// <summary>
            /// 
            /// </summary>
            public string ModuleName { get; set; }
        }
    }
}

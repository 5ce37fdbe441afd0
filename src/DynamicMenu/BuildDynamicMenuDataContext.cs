/*
 * Collects menu route entries from dynamic menu builders within one request. It carries the
 * requested app and module names so each builder can decide what to add.
 */
using System.Collections.Generic;
using Sysato.AspNetCore.WebConsole.Routes;

namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    /// </summary>
    public class BuildDynamicMenuDataContext
    {
        /// <summary>
        /// Entries keep insertion order, so menu order follows the order of the builders and of the
        /// calls within each builder.
        /// </summary>
        private List<RouteEntry> _dynamicMenuDatas = new List<RouteEntry>();

        /// <summary>
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 添加动态菜单
        /// </summary>
        /// <param name="dynamicMenuData"></param>
        public void AddDynamicMenu(RouteEntry dynamicMenuData)
        {
            _dynamicMenuDatas.Add(dynamicMenuData);
        }

        /// <summary>
        /// 获取动态菜单列表
        /// </summary>
        /// <returns></returns>
        public List<RouteEntry> GetDynamicMenuItems()
        {
            // Returns the live list rather than a copy; the controller passes it straight into the
            // response.
            return _dynamicMenuDatas;
        }
    }
}

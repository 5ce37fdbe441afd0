using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    /// </summary>
    public class BuildDynamicMenuDataContext
    {
        private List<DynamicMenuData> _dynamicMenuDatas = new List<DynamicMenuData>();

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
        public void AddDynamicMenu(DynamicMenuData dynamicMenuData)
        {
            _dynamicMenuDatas.Add(dynamicMenuData);
        }

        /// <summary>
        /// 获取动态菜单列表
        /// </summary>
        /// <returns></returns>
        public List<DynamicMenuData> GetDynamicMenuItems()
        {
            return _dynamicMenuDatas;
        }
    }
}

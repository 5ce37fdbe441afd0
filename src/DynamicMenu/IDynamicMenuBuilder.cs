namespace Sysato.AspNetCore.WebConsole.DynamicMenu
{
    /// <summary>
    /// 动态菜单构造器
    /// </summary>
    public interface IDynamicMenuBuilder
    {
        /// <summary>
        /// 构造动态菜单
        /// </summary>
        void BuildDynamicMenu(BuildDynamicMenuDataContext context);
    }
}

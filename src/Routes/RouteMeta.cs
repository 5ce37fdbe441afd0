/*
 * Holds the display details of a route: title text, icon, external link and a no-cache flag. The
 * RouteEntry factory methods create it with Link set to null.
 */
namespace Sysato.AspNetCore.WebConsole.Routes;

/// <summary>
/// Label is read-only and always returns Title, so setting Title changes both.
/// </summary>
public class RouteMeta
{
    /// <summary>
    /// 以菜单为例，Title控制的是菜单文本
    /// 例如：子菜单 子菜单1
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Title的别名，在layout/components/Sidebar/SidebarItemLink.vue组件中使用
    /// </summary>
    public string Label => Title;

    /// <summary>
    ///png icon
    /// </summary>
    public string Icon { get; set; }

    /// <summary>
    /// http外链
    /// </summary>
    public string Link { get; set; }

    /// <summary>
    /// 多次点击菜单不缓存
    /// - when your route path ends with a parameter, for example `/module/:id`, but you don't want the page to reload when you change the parameter. You can solve this problem by noCache set to true.
    /// - when your page need you provide version for every url path, in that case you can do it by set noCache to true.
    /// </summary>
    public bool NoCache { get; set; }
}

/*
 * Defines the two route kinds as an enumeration: id 1 for a directory and id 2 for a component.
 */
using Moonlit;
using Moonlit.Domain;

namespace Sysato.AspNetCore.WebConsole.Routes;

[TypeAlias("RouteType")]
public class RouteType : Enumeration//路由类型
{
    public RouteType(int id, string name) : base(id, name)
    {
    }

    //菜单
    public static RouteType Directory = new RouteType(1, "目录");

    //功能
    public static RouteType Component = new RouteType(2, "组件");
}

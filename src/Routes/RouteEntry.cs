/*
 * Describes one menu route node for the front end, which is either a directory with child routes
 * or a page component, with its display details in Meta. The factory methods set the node type,
 * lowercase the name and fill Meta, and Add builds the tree by appending children.
 */
using Moonlit;

namespace Sysato.AspNetCore.WebConsole.Routes;

public class RouteEntry
{
    /// <summary>
    /// Directories use the Layout component and a fixed "Redirect" value, and alwaysShow is true
    /// unless overridden.
    /// </summary>
    public static RouteEntry CreateDirectory(string name, string path, string title, bool hidden = false,
        bool alwaysShow = true, string icon = "", bool noCache = true)
    {
        // Type stores the numeric id of the RouteType, here 1, and CreateComponent stores 2.
        return new RouteEntry
        {
            AlwaysShow = alwaysShow,
            Hidden = hidden,
            Name = name.ToLowerInvariant(),
            Path = path,
            Meta = new RouteMeta
            {
                Title = title,
                NoCache = noCache,
                Link = null,
                Icon = icon
            },
            Redirect = "Redirect",
            Component = "Layout",
            Type = RouteType.Directory.Id
        };
    }

    //Meta:菜单和面包屑对应的信息
    //不能以/开头
    public static RouteEntry CreateComponent(string name, string path, string component, string title,
        bool hidden = false, bool? alwaysShow = null, bool noCache = true, string icon = "")
    {
        // Only a single leading slash is checked, so a path such as "a/b" is accepted.
        if (path.StartsWith("/"))
        {
            throw new MoonlitFaultException("Component::path不能以/开头");
        }

        // Unlike directories, Redirect stays null here and AlwaysShow defaults to null.
        return new RouteEntry
        {
            AlwaysShow = alwaysShow,
            Hidden = hidden,
            Name = name.ToLowerInvariant(),
            Path = path,
            Component = component,
            Type = RouteType.Component.Id,
            Meta = new RouteMeta { Title = title, NoCache = noCache, Link = null, Icon = icon }
        };
    }

    //添加子菜单
    public RouteEntry Add(RouteEntry entry)
    {
        // Children stays null until the first Add, so readers must allow a null list.
        Children ??= new List<RouteEntry>();
        Children.Add(entry);
        // Returning this allows chaining: dir.Add(a).Add(b) gives dir two children, in that order.
        return this;
    }

    /// <summary>
    /// 数据类型
    /// </summary>
    public int Type { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 地址
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// 是否为隐藏
    /// </summary>
    public bool Hidden { get; set; }

    /// <summary>
    /// 重定向地址
    /// </summary>
    public string Redirect { get; set; }

    /// <summary> 
    /// 组件名称
    /// export default {
    /// name: 'test3',
    /// components:{},
    /// }
    /// </summary>
    public string Component { get; set; }

    /// <summary>
    /// 控制菜单和子菜单的显示模式
    /// alwaysShow为true：无论是否有子菜单都显示自身（要求：Component、能访问的Children）
    /// alwaysShow为false：当子菜单大于1时才显示自身（要求：Component、Children）
    /// 
    /// undefined认为是目录，有三种情况，如果大于1个显示目录和子菜单，如果等于1个显示子菜单，如果等于0不显示
    /// 方法：hasOneShowingChild
    /// </summary>
    public bool? AlwaysShow { get; set; }

    /// <summary>
    /// 相对于path包含的信息
    /// </summary>
    public RouteMeta Meta { get; set; }

    /// <summary>
    /// 子菜单和下面组件中的children没有关系
    /// </summary>
    public List<RouteEntry> Children { get; set; }

    public string Query { get; set; }
}

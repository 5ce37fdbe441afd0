/*
 * Tests of menus, layouts and route entries. The dynamic menu and layout endpoints are called over
 * HTTP, and the registration and route factory are called directly. The menu needs a signed-in
 * user, while the layout and page endpoints answer an anonymous client.
 */
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using Sysato;
using Sysato.AspNetCore.WebConsole;
using Sysato.AspNetCore.WebConsole.DependencyInjection;
using Sysato.AspNetCore.WebConsole.Routes;
using Sysato.AspNetCore.WebConsole.Themes.IView;

namespace Tests;

[Collection("app")]
public class MenuLayoutTests(AppFactory app)
{
    [Fact]
    public async Task DynamicMenuGivesTheProgramsMenuToSignedInUsersOnly()
    {
        var client = await app.SignIn("guest", "guest123");
        var input = new { appName = "admin", moduleName = "system" };

        var menu = (await client.Post("api/sysato/dynamicmenu", input))["data"].Single();
        var signedOut = await app.Ajax().Post("api/sysato/dynamicmenu", input);

        // The module comes back as a type 1 entry with the Layout component, and its pages come
        // back as type 2 children.
        Assert.Equal((1, "system", "Layout", "系统管理"), ((int)menu["type"], (string)menu["name"], (string)menu["component"], (string)menu["meta"]["label"]));
        Assert.Equal(["users:2:用户", "report:2:报表"], menu["children"].Select(x => x["name"] + ":" + x["type"] + ":" + x["meta"]["title"]));
        Assert.Equal(401, (int)signedOut["code"]);
    }

    [Fact]
    public async Task LayoutAndPageGiveTheLayoutsFileOfTheApp()
    {
        var client = app.Ajax();

        var layout = (await client.Post("api/sysato/layout", new { appName = "admin" }))["data"].Single();
        var page = (await client.Post("api/sysato/page", new { appName = "admin" }))["data"].Single();
        // An unknown app name gives an empty list, not an error.
        var none = (await client.Post("api/sysato/page", new { appName = "none" }))["data"];

        Assert.Equal("default", (string)layout["name"]);
        Assert.Equal(["top", "main"], layout["data"]["areas"].Values<string>());
        Assert.Equal(("dashboard", "default"), ((string)page["pageName"], (string)page["layout"]));
        var widget = page["widgets"].Single();
        Assert.Equal(("SignIns", true, "main", 1), ((string)widget["widgetName"], (bool)widget["isEnabled"], (string)widget["area"], (int)widget["sortIndex"]));
        Assert.Equal(1, (int)widget["settings"]["timeType"]);
        Assert.Empty(none);
    }

    [Fact]
    public void AddLayoutViewRefusesATypeThatIsNoLayoutViewService()
    {
        var exception = Assert.Throws<MoonlitFaultException>(() => new ServiceCollection().AddSysato()
            .AddWebConsole<AppService>(new IViewTheme(), webConsole => webConsole.AddLayoutView(typeof(string))));

        // The fault names the interface the type must implement.
        Assert.Contains("ILayoutViewService", exception.Message);
    }

    [Fact]
    public void RouteEntryRefusesAComponentPathFromTheRootAndChainsChildren()
    {
        // A component path that starts with a slash is refused, while relative paths such as a and
        // b are accepted under a directory.
        Assert.Throws<MoonlitFaultException>(() => RouteEntry.CreateComponent("a", "/a", "a", "A"));

        // Add returns the directory, so children chain in the order they are added.
        var directory = RouteEntry.CreateDirectory("Dir", "/dir", "目录")
            .Add(RouteEntry.CreateComponent("A", "a", "dir/a", "A"))
            .Add(RouteEntry.CreateComponent("B", "b", "dir/b", "B"));

        Assert.Equal(["a", "b"], directory.Children.Select(x => x.Name));
    }
}

/*
 * Integration tests that post to the data-source and cascader endpoints through the shared app
 * fixture and check the JSON envelope each one returns. The data-source routes accept a short
 * provider name or a full type name. A name that resolves to no type, or to a type outside the
 * provider hierarchy, comes back as code 400.
 */
namespace Tests;

[Collection("app")]
public class DataSourceTests(AppFactory app)
{
    [Theory]
    [InlineData("api/sysato/datasource/PermissionDataSource")]
    [InlineData("api/sysato/datasource/Sysato.AspNetCore.WebConsole.PermissionDataSourceProvider")]
    [InlineData("api/sysato/app/datasource/PermissionDataSource")]
    public async Task DataSourceGivesTheItemsOfTheProvider(string url)
    {
        var data = (await app.Ajax().Post(url))["data"];

        // The id is whatever follows the final slash, so the full-type-name route echoes the full
        // name rather than the short one.
        Assert.Equal(url.Split('/').Last(), (string)data["id"]);
        Assert.Equal(["report/signins", "user/list", "user/edit"], data["items"].Select(x => (string)x["value"]));
        Assert.True((long)data["timestamp"] > 0);
    }

    [Theory]
    [InlineData("api/sysato/datasource/Nope", "找不到IDataSourceProvider#Nope")]
    [InlineData("api/sysato/datasource/RouteType", "类型Sysato.AspNetCore.WebConsole.Routes.RouteType必须派生自 IDataSourceProvider")]
    [InlineData("api/sysato/app/datasource/RouteType", "类型Sysato.AspNetCore.WebConsole.Routes.RouteType必须派生自 DataSourceProvider")]
    public async Task DataSourceRefusesWhatIsNoProvider(string url, string message)
    {
        var result = await app.Ajax().Post(url);

        Assert.Equal(400, (int)result["code"]);
        Assert.Equal(message, (string)result["message"]);
    }

    [Fact]
    public async Task CascaderGivesTheTreeOfTheProvider()
    {
        var client = app.Ajax();

        // The Get form passes the provider name and args in the query, and args=user narrows the
        // tree to the single User node.
        var user = (await client.Get("api/sysato/cascader?providerName=Permission&args=user"))["data"].Single();
        var all = (await client.Post("api/sysato/cascader", new { providerName = "PermissionCascaderProvider" }))["data"];
        // The message shows the CascaderProvider suffix is appended to the short name before
        // lookup, just as Permission resolves to PermissionCascaderProvider above.
        var unknown = await client.Get("api/sysato/cascader?providerName=Nope");

        Assert.Equal(("User", "用户"), ((string)user["value"], (string)user["label"]));
        Assert.Equal(["user/list:查看", "user/edit:编辑"], user["children"].Select(x => x["value"] + ":" + x["label"]));
        Assert.Equal(["Report", "User"], all.Select(x => (string)x["value"]));
        Assert.Equal("not found provider type NopeCascaderProvider", (string)unknown["message"]);
    }
}

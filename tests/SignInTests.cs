/*
 * Tests of sign-in, sign-out, the current user and the resource permission policy, using clients
 * that the fixture signs in with a cookie. A user's permissions are their access list limited to
 * what permission.json holds. Both the auth-prefixed and the short routes are checked to give the
 * same answers.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Sysato.AspNetCore.WebConsole;

namespace Tests;

[Collection("app")]
public class SignInTests(AppFactory app)
{
    [Fact]
    public async Task SignedInUserGetsTheirPermissionsThatPermissionJsonHolds()
    {
        var admin = await app.SignIn("admin", "admin123");
        var guest = await app.SignIn("guest", "guest123");

        // admin's "audit/view" is not in permission.json.
        string[] adminAccess = ["report/signins", "user/list", "user/edit"];
        // Both current-user routes fill access and permissions with the same list.
        foreach (var url in new[] { "api/sysato/auth/getCurrentUser", "api/sysato/getCurrentUser" })
        {
            var user = (await admin.Post(url))["data"];
            Assert.Equal("admin", (string)user["name"]);
            Assert.Equal(adminAccess, user["access"].Values<string>());
            Assert.Equal(adminAccess, user["permissions"].Values<string>());
        }
        Assert.Equal(adminAccess, (await admin.Post("api/sysato/auth/getpermission"))["data"].Values<string>());
        Assert.Equal(adminAccess, (await admin.Post("api/sysato/getpermission"))["data"].Values<string>());
        Assert.Equal(["user/list"], (await guest.Post("api/sysato/auth/getpermission"))["data"].Values<string>());
    }

    [Theory]
    [InlineData("admin", "wrong", "用户名或密码错误")]
    [InlineData("", "admin123", "请输入用户名")]
    public async Task AWrongSignInGivesTheReasonAndNoCookie(string userName, string password, string message)
    {
        var response = await app.Ajax().PostAsJsonAsync("api/sysato/auth/login", new { userName, password });
        var result = await HttpClientExtensions.Read(response);

        Assert.Equal(400, (int)result["code"]);
        Assert.Equal(message, (string)result["message"]);
        // A refused sign-in sets no cookie, so the client stays signed out.
        Assert.False(response.Headers.Contains("Set-Cookie"));
    }

    [Theory]
    [InlineData("api/sysato/auth/logout")]
    [InlineData("api/sysato/logout")]
    public async Task AfterLogoutTheCurrentUserAsksForASignIn(string logout)
    {
        var client = await app.SignIn("admin", "admin123");
        await client.Post(logout);

        // After logout the cookie no longer signs the request in, so the call gets 401.
        var result = await client.Post("api/sysato/auth/getCurrentUser");

        Assert.Equal(401, (int)result["code"]);
        Assert.Equal("请重新登录", (string)result["message"]);
    }

    [Fact]
    public async Task CurrentUserProviderReadsTheClaimsOfTheSignIn()
    {
        var response = await app.Ajax().PostAsJsonAsync("api/sysato/auth/login", new { userName = "admin", password = "admin123" });
        // Takes the value of the single Set-Cookie header, between the first = and the first ;,
        // and unprotects it with the cookie scheme's ticket format to get the principal.
        var cookie = response.Headers.GetValues("Set-Cookie").Single().Split(';')[0].Split('=', 2)[1];
        var options = app.Services.GetRequiredService<IOptionsMonitor<CookieAuthenticationOptions>>().Get("Cookies");
        var principal = options.TicketDataFormat.Unprotect(cookie).Principal;

        using var scope = app.Services.CreateScope();
        var accessor = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>();
        var provider = scope.ServiceProvider.GetRequiredService<ICurrentUserProvider>();

        // The provider reads the user from the accessor's current HttpContext, so setting it here
        // decides what GetCurrentUser sees. A context without the sign-in claims gives null.
        accessor.HttpContext = new DefaultHttpContext { User = principal };
        var user = provider.GetCurrentUser();
        Assert.Equal((1L, "admin", "admin"), (user.Id, user.UserName, user.Role));

        accessor.HttpContext = new DefaultHttpContext();
        Assert.Null(provider.GetCurrentUser());
    }

    [Fact]
    public async Task ResourceActionPolicyLetsOnlyUsersWhoseAccessHoldsTheAction()
    {
        var input = new { dateBegin = DateTime.Today, dateEnd = DateTime.Today, timeType = 1 };

        var admin = await (await app.SignIn("admin", "admin123")).Post("api/Report/SignIns", input);
        var guest = await (await app.SignIn("guest", "guest123")).Post("api/Report/SignIns", input);
        var nobody = await app.Ajax().Post("api/Report/SignIns", input);

        // Admin holds report/signins and gets code 0, guest is signed in without it and gets 403,
        // and an anonymous request gets 401.
        Assert.Equal(0, (int)admin["code"]);
        Assert.Equal(403, (int)guest["code"]);
        Assert.Equal(401, (int)nobody["code"]);
    }
}

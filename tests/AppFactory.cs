using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sysato.AspNetCore.WebConsole;

namespace Tests;

/// <summary>
/// The program as Program.Main builds it, with its uploads in a folder of its own. One instance
/// serves all tests, because the module boot fills static builders.
/// </summary>
public class AppFactory : WebApplicationFactory<Program>
{
    public string UploadRoot { get; } = Path.Combine(Path.GetTempPath(), "webconsole-tests-" + Guid.NewGuid().ToString("N"));

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("FileSystem:Root", UploadRoot);
    }

    public override async ValueTask DisposeAsync()
    {
        await base.DisposeAsync();
        if (Directory.Exists(UploadRoot)) Directory.Delete(UploadRoot, true);
    }

    /// <summary>A client that keeps its cookies and sends the header of the front end.</summary>
    public HttpClient Ajax()
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
        return client;
    }

    public async Task<HttpClient> SignIn(string userName, string password)
    {
        var client = Ajax();
        var result = await client.Post("api/sysato/auth/login", new { userName, password });
        Assert.Equal(0, (int)result["code"]);
        return client;
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFactory>;

public static class HttpClientExtensions
{
    public static async Task<JObject> Post(this HttpClient client, string url, object body = null)
    {
        var content = new StringContent(body as string ?? JsonConvert.SerializeObject(body ?? new { }), Encoding.UTF8, "application/json");
        return await Read(await client.PostAsync(url, content));
    }

    public static async Task<JObject> Get(this HttpClient client, string url)
    {
        return await Read(await client.GetAsync(url));
    }

    public static async Task<JObject> Read(HttpResponseMessage response)
    {
        return JObject.Parse(await response.Content.ReadAsStringAsync());
    }
}

/*
 * Integration tests of the upload endpoint, which saves multipart files under the fixture's upload
 * root and returns a name and url for each file. Each request carries an extra form field x beside
 * the files, and the catalog query picks the subfolder.
 */
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;

namespace Tests;

[Collection("app")]
public class FileUploadTests(AppFactory app)
{
    /// <summary>
    /// Every file goes under the same form name "files" with its own file name, so the endpoint
    /// receives them as one list.
    /// </summary>
    private async Task<JObject> Upload(string query, params (string Name, string Text)[] files)
    {
        var form = new MultipartFormDataContent { { new StringContent("1"), "x" } };
        foreach (var file in files)
        {
            var content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(file.Text));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            form.Add(content, "files", file.Name);
        }
        return await HttpClientExtensions.Read(await app.Ajax().PostAsync("api/sysato/file/upload" + query, form));
    }

    [Fact]
    public async Task UploadSavesEachFileUnderANewNameInItsCatalog()
    {
        var data = (await Upload("?catalog=avatar", ("a.txt", "first"), ("b.png", "second")))["data"];

        Assert.Equal(["a.txt", "b.png"], data.Select(x => (string)x["name"]));
        var urls = data.Select(x => (string)x["url"]).ToList();
        Assert.All(urls, x => Assert.StartsWith("/uploads/avatar/", x));
        Assert.Equal([".txt", ".png"], urls.Select(Path.GetExtension));
        // Stored names are new and differ from each other but keep the uploaded extension. The
        // last check fetches the url over HTTP to show the app serves the saved content back.
        Assert.NotEqual(Path.GetFileNameWithoutExtension(urls[0]), Path.GetFileNameWithoutExtension(urls[1]));
        Assert.Equal("first", File.ReadAllText(Path.Combine(app.UploadRoot, "avatar", Path.GetFileName(urls[0]))));
        Assert.Equal("second", File.ReadAllText(Path.Combine(app.UploadRoot, "avatar", Path.GetFileName(urls[1]))));
        Assert.Equal("first", await app.Ajax().GetStringAsync(urls[0]));

        // Without a catalog the file lands directly in the upload root.
        var root = (string)(await Upload("", ("c.txt", "third")))["data"][0]["url"];
        Assert.Equal("third", File.ReadAllText(Path.Combine(app.UploadRoot, root.Split('/').Last())));
    }

    [Theory]
    [InlineData("../x")]
    [InlineData("/etc")]
    [InlineData("c:x")]
    public async Task UploadRefusesACatalogOutsideTheRoot(string catalog)
    {
        // A parent-relative path, a rooted path and a drive-prefixed path are all refused with the
        // same message.
        var result = await Upload("?catalog=" + Uri.EscapeDataString(catalog), ("a.txt", "x"));

        Assert.Equal($"文件分类 {catalog} 无效", (string)result["message"]);
    }

    [Fact]
    public async Task UploadRefusesNoFileAndAFileWithoutExtension()
    {
        Assert.Equal("请上传至少一个文件", (string)(await Upload("?catalog=a"))["message"]);
        Assert.Equal("上传的文件 noext 必须包含扩展名", (string)(await Upload("?catalog=a", ("noext", "x")))["message"]);
    }
}

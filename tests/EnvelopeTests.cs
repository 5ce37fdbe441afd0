/*
 * Tests of the response envelope and the JSON conventions. They cover how the global filter wraps
 * action results and maps exceptions into ApiResultData, the error shape of a body that fails to
 * bind, the serializer settings registered for Newtonsoft MVC, and the export switch of
 * EnableExportAttribute. Filters are driven directly with hand-built contexts on the fixture's
 * services, while the bind test goes through HTTP.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Moonlit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sysato.Api;
using Sysato.AspNetCore.WebConsole;
using Sysato.AspNetCore.WebConsole.DependencyInjection;
using Sysato.ValueFormatters;

namespace Tests;

[Collection("app")]
public class EnvelopeTests(AppFactory app)
{
    /// <summary>
    /// Builds a bare action context on the fixture's services with the trace id fixed to "trace".
    /// The X-Requested-With header marks the request as ajax, which the exception mapping depends
    /// on.
    /// </summary>
    private ActionContext Action(bool ajax = true, string query = "")
    {
        var http = new DefaultHttpContext { RequestServices = app.Services, TraceIdentifier = "trace" };
        if (ajax) http.Request.Headers.XRequestedWith = "XMLHttpRequest";
        http.Request.QueryString = new QueryString(query);
        return new ActionContext(http, new RouteData(), new ActionDescriptor());
    }

    private IActionResult Executed(IActionFilter filter, IActionResult result, string query = "")
    {
        // Runs only the after-action half of a filter. The filter may replace Result, so the
        // context's Result is returned rather than the one passed in.
        var context = new ActionExecutedContext(Action(query: query), [], null) { Result = result };
        filter.OnActionExecuted(context);
        return context.Result;
    }

    [Fact]
    public void GlobalFilterWrapsEachResultOnce()
    {
        var filter = new WebConsoleGlobalFilter();
        var envelope = ApiResultData.Failure("other", 400, "kept");

        var wrapped = (ApiResultData)((JsonResult)Executed(filter, new ObjectResult(5))).Value;
        var empty = (ApiResultData)((JsonResult)Executed(filter, new EmptyResult())).Value;
        // A value that is already an ApiResultData stays in the same ObjectResult, so it is not
        // wrapped a second time.
        var already = (ObjectResult)Executed(filter, new ObjectResult(envelope));

        Assert.Equal(("trace", 0, (object)5), (wrapped.TraceId, wrapped.Code, wrapped.Data));
        Assert.Equal("", empty.Data);
        Assert.Same(envelope, already.Value);
    }

    [Fact]
    public void GlobalFilterMapsExceptionsOfAjaxRequests()
    {
        ApiResultData Map(Exception exception, bool ajax = true)
        {
            var context = new ExceptionContext(Action(ajax), []) { Exception = exception };
            new WebConsoleGlobalFilter().OnException(context);
            return (ApiResultData)(context.Result as JsonResult)?.Value;
        }

        var validation = Map(new MoonlitValidationException("bad"));
        // The mapping looks at the inner exception. An inner UnauthorizedAccessException gives 401
        // even when it has its own inner exception, while any other inner exception gives 500 with
        // the innermost message.
        var unauthorized = Map(new InvalidOperationException("outer", new UnauthorizedAccessException("denied")));
        var nested = Map(new InvalidOperationException("outer", new UnauthorizedAccessException("denied", new ArgumentException("inner"))));
        var other = Map(new InvalidOperationException("outer", new ArgumentException("inner")));

        Assert.Equal((400, "bad"), (validation.Code, validation.Message));
        Assert.Equal((401, "denied"), (unauthorized.Code, unauthorized.Message));
        Assert.Equal(401, nested.Code);
        Assert.Equal((500, "inner"), (other.Code, other.Message));
        // Without the ajax header the filter sets no JsonResult, so Map yields null.
        Assert.Null(Map(new MoonlitValidationException("bad"), ajax: false));
    }

    [Fact]
    public async Task ABodyThatDoesNotBindGivesTheFirstErrorAndTheFieldErrors()
    {
        // The body breaks off inside a string value, and the parser's message becomes both the
        // envelope message and the error of the userName field.
        var result = await app.Ajax().Post("api/sysato/auth/login", "{\"UserName\":\"adm");

        Assert.Equal(400, (int)result["code"]);
        Assert.StartsWith("Unterminated string", (string)result["message"]);
        Assert.Equal((string)result["message"], (string)result["data"]["userName"]);
    }

    private enum Color { Red, Green }

    private class Sample
    {
        public DateTime At { get; set; }
        [DataType(DataType.Date)]
        public DateTime Day { get; set; }
        [Format("date")]
        public DateTime? Formatted { get; set; }
        [Format("nope")]
        public DateTime Raw { get; set; }
        public bool? Flag { get; set; }
        public Color Color { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Reads the settings the app registered for Newtonsoft MVC, so the tests below see the same
    /// camel-case names and converters as real responses.
    /// </summary>
    private JsonSerializerSettings Settings =>
        app.Services.GetRequiredService<IOptions<MvcNewtonsoftJsonOptions>>().Value.SerializerSettings;

    [Fact]
    public void TheThemeFormatsEachMemberByItsType()
    {
        var at = new DateTime(2024, 5, 6, 7, 8, 9);
        var json = JObject.Parse(JsonConvert.SerializeObject(
            new Sample { At = at, Day = at, Formatted = at, Raw = at, Flag = true, Color = Color.Green, Count = 3 }, Settings));

        // A plain DateTime gets date and time, while DataType.Date or Format("date") gets the date
        // only. An unknown format name leaves a JSON date, and the enum is written by name.
        Assert.Equal("2024-05-06 07:08:09", (string)json["at"]);
        Assert.Equal("2024-05-06", (string)json["day"]);
        Assert.Equal("2024-05-06", (string)json["formatted"]);
        Assert.Equal(JTokenType.Date, json["raw"].Type);
        Assert.True((bool)json["flag"]);
        Assert.Equal("Green", (string)json["color"]);
        Assert.Equal(JTokenType.Integer, json["count"].Type);
    }

    [Theory]
    [InlineData("1", true)]
    [InlineData("0", false)]
    [InlineData("\"TRUE\"", true)]
    [InlineData("\"false\"", false)]
    [InlineData("null", null)]
    public void TheThemeReadsBooleansThroughItsReader(string value, bool? flag)
    {
        // 1 and 0, and true or false strings in any case, are read into bool?, and null stays
        // null.
        Assert.Equal(flag, JsonConvert.DeserializeObject<Sample>("{\"flag\":" + value + "}", Settings).Flag);
    }

    private class Row
    {
        [Display(Name = "名称")]
        public string Name { get; set; }
        public DateTime At { get; set; }
        public bool? Ok { get; set; }
        [ExcelExport(Export = false)]
        public string Secret { get; set; }
    }

    [Fact]
    public void EnableExportTurnsAListIntoExportDataWhenAsked()
    {
        var rows = new List<Row> { new() { Name = "a" } };

        // With export=1 the list becomes an object of properties, headers and list. DateTime and
        // bool? members get a _fmt suffix, the Display name becomes the header, and a member
        // marked Export = false is left out. Without the query the original list is kept.
        var export = JObject.FromObject(((ObjectResult)Executed(new EnableExportAttribute(), new ObjectResult(rows), "?export=1")).Value);
        var plain = (ObjectResult)Executed(new EnableExportAttribute(), new ObjectResult(rows));

        Assert.Equal(["Name", "At_fmt", "Ok_fmt"], export["properties"].Values<string>());
        Assert.Equal(["名称", "At", "Ok"], export["headers"].Values<string>());
        Assert.Equal("a", (string)export["list"][0]["Name"]);
        Assert.Same(rows, plain.Value);
    }
}

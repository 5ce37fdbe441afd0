/*
 * Checks that the dynamic form endpoint answers in the envelope with code 0 and a trace id, and
 * that the report filter form lists its three fields with their controls.
 */
namespace Tests;

[Collection("app")]
public class StartTests(AppFactory app)
{
    [Fact]
    public async Task DynamicFormAnswersInTheEnvelopeWithTheWidgetForm()
    {
        var result = await app.Ajax().Post("api/sysato/dynamicform");

        Assert.Equal(0, (int)result["code"]);
        Assert.False(string.IsNullOrEmpty((string)result["traceId"]));
        var form = result["data"].Single(x => (string)x["name"] == "ChartReportTimeFilterInput");
        Assert.Equal(
            ["dateBegin:datetimepicker", "dateEnd:datetimepicker", "timeType:textbox"],
            form["fields"].Select(x => x["key"] + ":" + x["type"]));
    }
}

/*
 * Tests of the report widget, enum data options, the dynamic form builder and the chart time
 * filter. The widget and data option tests go through HTTP on the shared app. The form and time
 * filter tests call the types directly.
 */
using System.ComponentModel.DataAnnotations;
using Sysato.AspNetCore.WebConsole.DynamicForm;
using Sysato.AspNetCore.WebConsole.DynamicForm.Controls;
using Sysato.AspNetCore.WebConsole.Dtos;

namespace Tests;

[Collection("app")]
public class ModuleBootTests(AppFactory app)
{
    [Fact]
    public async Task WidgetListsTheReportWidget()
    {
        var widget = (await app.Ajax().Get("api/sysato/widget"))["data"].Single();

        Assert.Equal("Report/SignIns", (string)widget["url"]);
        Assert.Equal("SignIns", (string)widget["name"]);
        Assert.Equal("登录次数", (string)widget["title"]);
        Assert.Equal("ChartReportTimeFilterInput", (string)widget["formName"]);
    }

    [Fact]
    public async Task WidgetUrlCountsTheSignInsOfEachDate()
    {
        var client = await app.SignIn("admin", "admin123");
        var today = DateTime.Today;

        // timeType 1 asks for one label per day from dateBegin to dateEnd. The admin sign-in above
        // puts at least one into today's total and into the admin series, while yesterday's total
        // is zero.
        var series = (await client.Post("api/Report/SignIns", new { dateBegin = today.AddDays(-1), dateEnd = today, timeType = 1 }))["data"];

        Assert.Equal(
            [today.AddDays(-1).ToString("yyyy-MM-dd"), today.ToString("yyyy-MM-dd")],
            series.Select(x => (string)x["label"]));
        Assert.Equal(0m, (decimal)series[0]["value"]);
        Assert.True((decimal)series[1]["value"] >= 1);
        Assert.True((decimal)series[1]["admin"] >= 1);
    }

    [Theory]
    [InlineData("RouteType", "1 目录,2 组件")]
    [InlineData("reportTimeType", "1 日报,2 月报,5 年报")]
    public async Task EnumDataOptionGivesTheValuesOfAnEnumeration(string args, string options)
    {
        // args names the enumeration, as RouteType or in camel case. Each option pairs the numeric
        // value with its display text.
        var data = (await app.Ajax().Post("api/sysato/dataoption/EnumDataOption", new { args }))["data"];

        Assert.Equal(options, string.Join(",", data.Select(x => x["value"] + " " + x["text"])));
    }

    [Theory]
    [InlineData("Nope", "找不到IDataOptionProvider#Nope")]
    [InlineData("RouteType", "类型Sysato.AspNetCore.WebConsole.Routes.RouteType必须派生自 IDataOptionProvider")]
    public async Task DataOptionRefusesWhatIsNoProvider(string id, string message)
    {
        var result = await app.Ajax().Post("api/sysato/dataoption/" + id, new { args = "RouteType" });

        Assert.Equal(400, (int)result["code"]);
        Assert.Equal(message, (string)result["message"]);
    }

    class Form
    {
        [Display(Name = "名称", Description = "说明")]
        public string Name { get; set; }
        public bool? Enabled { get; set; }
        public DateTime At { get; set; }
        [DataType(DataType.Date)]
        public DateTime? Day { get; set; }
        public TimeSpan Time { get; set; }
        [SelectList("EnumDataOption", Args = "RouteType")]
        public int Kind { get; set; }
        public string ReadOnly => "";
        [Image("avatar")]
        public string Avatar { get; set; }
        [Image("photos", Max = 0)]
        public string Photos { get; set; }
    }

    [Fact]
    public void DynamicFormBuilderChoosesTheControlOfEachProperty()
    {
        // Fields are keyed by the camel-case property name.
        var fields = DynamicFormBuilder.Create<Form>().Fields.ToDictionary(x => x.Key);

        // The property type picks the control: string gives textbox, bool? checkbox, DateTime
        // datetimepicker, DataType.Date datepicker and TimeSpan timepicker. SelectList gives
        // selectlist, with options joining the provider and args, and a get-only property gets no
        // control.
        Assert.Equal(("名称", "说明", "textbox"), (fields["name"].Label, fields["name"].Tips, fields["name"].Type));
        Assert.Equal("checkbox", fields["enabled"].Type);
        Assert.Equal("datetimepicker", fields["at"].Type);
        Assert.Equal("datepicker", fields["day"].Type);
        Assert.Equal("timepicker", fields["time"].Type);
        Assert.Equal("selectlist", fields["kind"].Type);
        Assert.Equal("EnumDataOption:RouteType", fields["kind"].Params.GetType().GetProperty("options").GetValue(fields["kind"].Params));
        Assert.Null(fields["readOnly"].Type);
        Assert.Equal("image", fields["avatar"].Type);
        // Image params carry the category. The default is a single image with max 1, and Max = 0
        // turns multi on.
        Assert.Equal("{ category = avatar, multi = False, max = 1 }", fields["avatar"].Params.ToString());
        Assert.Equal("{ category = photos, multi = True, max = 0 }", fields["photos"].Params.ToString());
    }

    [Theory]
    [InlineData(1, "2023-01-30", "2023-02-01", "2023-01-30,2023-01-31,2023-02-01", "2023-02-02")]
    [InlineData(1, "2023-01-30 08:00", "2023-01-31 09:00", "2023-01-30,2023-01-31", "2023-02-01 09:00")]
    [InlineData(2, "2023-01-15", "2023-03-15", "2023-01,2023-02,2023-03", "2023-04-15")]
    [InlineData(2, "2026-12-17", "2026-12-18", "2026-12", "2027-01-18")]
    [InlineData(5, "2020-03-01", "2021-03-01", "2020年,2021年", "2022-03-01")]
    [InlineData(5, "2020-01-01", "2021-06-01", "2020年,2021年", "2022-06-01")]
    public void ChartReportTimeFilterListsTheDatesOfItsTimeType(int timeType, string begin, string end, string labels, string dateEnd)
    {
        // Type 1 lists each day, and GetDateEnd is the day after dateEnd with its time of day
        // kept. Type 2 lists each month and moves dateEnd one month on, and type 5 lists each year
        // and moves it one year on. For example, 2026-12-17 to 2026-12-18 with type 2 gives the
        // label 2026-12 and the end 2027-01-18.
        var input = new ChartReportTimeFilterInput { DateBegin = DateTime.Parse(begin), DateEnd = DateTime.Parse(end), TimeType = timeType };

        Assert.Equal(labels, string.Join(",", input.GetDateList().Select(input.FormatLabel)));
        Assert.Equal(DateTime.Parse(dateEnd), input.GetDateEnd());
    }
}

/*
 * Unit tests of helpers that need no running app. They cover paging and sorting of IQueryable
 * sources, the page result's extension map, the fluent form layout builder, the reflection method
 * executor, resource lookup, the upload file close callback, and registration of the message
 * feature. Each test builds its own inputs.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Resources;
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using Sysato;
using Sysato.AspNetCore.WebConsole;
using Sysato.AspNetCore.WebConsole.Controllers;
using Sysato.AspNetCore.WebConsole.DependencyInjection;
using Sysato.AspNetCore.WebConsole.Dtos;
using Sysato.AspNetCore.WebConsole.Form;
using Sysato.AspNetCore.WebConsole.Message;
using Sysato.AspNetCore.WebConsole.Themes.IView;
using Sysato.AspNetCore.WebConsole.Utility;

namespace Tests;

public class HelperTests
{
    [Fact]
    public void PagedTakesTheOneBasedPageAndCountsTheWholeQuery()
    {
        var query = Enumerable.Range(1, 5).AsQueryable();

        // PageNum is one-based. Page 2 of size 2 over 1..5 skips two items and takes 3 and 4,
        // which the selector maps to 30 and 40. TotalCount still counts all five.
        var page = Paged<int>.Create(query, new PagedQuery { PageNum = 2, PageSize = 2, RequestId = "r" }, x => x * 10);
        // Page 3 of size 2 holds only the fifth item.
        var last = Paged<int>.CreateList(query, new PagedQuery { PageNum = 3, PageSize = 2 }, x => x.ToString());

        Assert.Equal([30, 40], page.Items);
        Assert.Equal((2, 2, 5, "r"), (page.PageNum, page.PageSize, page.TotalCount, page.RequestId));
        Assert.Equal(["5"], last.Items);
        Assert.Equal(5, last.TotalCount);
    }

    [Fact]
    public void PageResultAddExtOverwritesAndChains()
    {
        // Adding a key twice keeps the later value, and each call returns a result that the next
        // call extends.
        var result = new PageResult<int>([1], 1, 10, 1).AddExt("a", 1).AddExt("a", 2).AddExt("b", 3);

        Assert.Equal(new Dictionary<string, object> { ["a"] = 2, ["b"] = 3 }, result.Exts);
    }

    record Person(string Name, int Age, Person Boss = null);

    class Req : IQueryReq
    {
        public int PageSize { get; set; } = 2;
        public int PageIndex { get; set; } = 1;
        public string Sort { get; set; }
    }

    [Fact]
    public void QueryReqPagedSortsByCheckedPropertiesThenPages()
    {
        var people = new[]
        {
            new Person("b", 30, new Person("z", 0)), new Person("a", 20, new Person("x", 0)), new Person("c", 40, new Person("y", 0))
        }.AsQueryable();

        // The default is PageSize 2 and PageIndex 1. Age desc gives c(40) then b(30). Boss.Name
        // asc sorts through the nested property, giving a(x) then c(y). Normal is accepted, and
        // page 2 holds only the third element, c.
        Assert.Equal(["c", "b"], people.Paged(new Req { Sort = "Age desc" }).Select(x => x.Name));
        Assert.Equal(["a", "c"], people.Paged(new Req { Sort = "Boss.Name asc, Age" }).Select(x => x.Name));
        Assert.Equal(["c"], people.Paged(new Req { Sort = "Normal", PageIndex = 2 }).Select(x => x.Name));
        // An unknown property, a direction other than asc or desc, extra words or an unknown
        // nested member each throw ArgumentException.
        foreach (var sort in new[] { "Nope", "Age sideways", "Age desc more", "Boss.Nope" })
        {
            Assert.Throws<ArgumentException>(() => people.Paged(new Req { Sort = sort }));
        }
    }

    class Profile
    {
        [Display(Name = "姓名")]
        public string Name { get; set; }
        public int Age { get; set; }
        public bool Active { get; set; }
        [DataType(DataType.Date)]
        public DateTime Birthday { get; set; }
        public DateTime Created { get; set; }
        public string Code => "";
    }

    [Fact]
    public void FormMetadataBuilderLaysOutOneRowPerPropertyThenEditsIt()
    {
        var builder = FormMetadataBuilder.Create<Profile>();
        var form = builder.Build();

        Assert.Equal(("basic", "基础信息"), (form.Groups.Single().Name, form.Groups.Single().Title));
        // Each property gets its own row in declaration order. The label is the Display name or
        // the camel-case property name. bool maps to checkbox, DataType.Date to datepicker and a
        // get-only property to text, while int and a plain DateTime leave Type empty.
        Assert.Equal(
            ["name:姓名:", "age:age:", "active:active:checkbox", "birthday:birthday:datepicker", "created:created:", "code:code:text"],
            form.Fields.Select(row => string.Join("|", row.Select(x => x.Field + ":" + x.Label + ":" + x.Type))));
        Assert.Equal(form.Fields.Count, FormMetadataBuilder.Create(typeof(Profile)).Build().Fields.Count);

        // Row(true, ...) joins Age and Active in one row with span 12 each, and Insert(0, "extra")
        // adds a row at the top. Every edit changes the same form object that Build returned
        // earlier.
        builder.Row(true, x => x.Age, x => x.Active)
            .Field(x => x.Name, f => f.Label("名字"))
            .Field(x => x.Active, f => f.Checkbox("Y"))
            .Insert(0, "extra")
            .Group("basic", g => g.Title("基本"));

        Assert.Same(form, builder.Build());
        Assert.Equal("基本", form.Groups.Single().Title);
        Assert.Equal(["extra", "name", "age|active", "birthday", "created", "code"], form.Fields.Select(row => string.Join("|", row.Select(x => x.Field))));
        Assert.Equal([12, 12], form.Fields[2].Select(x => x.Span));
        Assert.Equal("名字", form.Fields[1][0].Label);
        Assert.Equal("Y", form.Fields[2][1].Params.GetType().GetProperty("TrueValue").GetValue(form.Fields[2][1].Params));
        // GetRowIndex gives the row holding a field, or -1. Remove returns the removed field, or
        // null once it is gone.
        Assert.Equal(2, builder.GetRowIndex("active"));
        Assert.Equal(-1, builder.GetRowIndex("none"));
        Assert.Equal("code", builder.Remove("code").Field);
        Assert.Null(builder.Remove("code"));
        Assert.Equal(5, form.Fields.Count);

        // Rows before the first field that empty out move the new row up with it.
        builder.Row(false, x => x.Created, x => x.Name);
        Assert.Equal(["extra", "age|active", "birthday", "created|name"], form.Fields.Select(row => string.Join("|", row.Select(x => x.Field))));
    }

    [Fact]
    public void DynamicMethodExecutorCallsInstanceStaticAndVoidMethods()
    {
        var list = new List<int>();

        // Execute takes the target instance and then the arguments. A static method takes null as
        // the instance, and a void method returns null.
        Assert.Equal("bc", new DynamicMethodExecutor(typeof(string).GetMethod("Substring", [typeof(int)])).Execute("abc", 1));
        Assert.Equal(5, new DynamicMethodExecutor(typeof(Math).GetMethod("Max", [typeof(int), typeof(int)])).Execute(null, 2, 5));
        Assert.Null(new DynamicMethodExecutor(typeof(List<int>).GetMethod("Add")).Execute(list, 7));
        Assert.Equal([7], list);
    }

    [Fact]
    public void ResourceGetStringDropsSlashesAndIgnoresCase()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        using (var writer = new ResourceWriter(Path.Combine(folder, "Strings.resources")))
        {
            writer.AddResource("UserList", " 用户列表 ");
        }
        var manager = ResourceManager.CreateFileBasedResourceManager("Strings", folder, null);

        // The key user/list finds UserList, because slashes are dropped and case is ignored. The
        // stored value comes back trimmed.
        Assert.Equal("用户列表", new ResourceManagerResource(manager, CultureInfo.InvariantCulture).GetString("user/list"));
        // Releases the resource file so the folder can be deleted.
        manager.ReleaseAllResources();
        Directory.Delete(folder, true);
    }

    [Fact]
    public void UploadFileHandsItselfToTheCloseHandler()
    {
        var closed = new List<UploadFile>();
        var file = new UploadFile(closed.Add);

        file.Close();
        file.Dispose();

        // Close and Dispose each pass the file to the callback, so it is called twice.
        Assert.Equal([file, file], closed);
    }

    class MessageService : IMessageService;

    [Fact]
    public void AddMessageRegistersTheServiceAndTheFeature()
    {
        var services = new ServiceCollection();
        var sysato = services.AddSysato();

        sysato.AddWebConsole<AppService>(new IViewTheme(), webConsole => webConsole.AddMessage<MessageService>());

        Assert.Contains(services, x => x.ServiceType == typeof(IMessageService) && x.ImplementationType == typeof(MessageService));
        Assert.Contains(MessageConstants.FeatureKey, sysato.MoonlitBuilder.Features.Keys);
        // A type that is not an IMessageService is refused with MoonlitFaultException.
        Assert.Throws<MoonlitFaultException>(() => sysato.AddWebConsole<AppService>(new IViewTheme(), webConsole => webConsole.AddMessage(typeof(string))));
    }
}

/*
 * Hosts a web console that keeps its users, permissions and layouts in JSON files under the
 * content root and re-reads each file on every call that needs it. Main wires the services
 * together: an in-memory token store, the file-based permission, login and layout services, an
 * upload folder, and a two-entry menu. Each successful login is logged through AppService into a
 * static in-memory queue, which ReportController later groups into chart series. The permission
 * groups loaded by FilePermissionService feed the login base class and both the flat data-source
 * and tree-shaped cascader option providers.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.IO;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.FileProviders;
using Moonlit;
using Moonlit.DependencyInjection;
using Moonlit.Utility;
using Newtonsoft.Json;
using Sysato;
using Sysato.AspNetCore;
using Sysato.AspNetCore.FeatureProviders.DynamicControllerGeneration;
using Sysato.AspNetCore.WebConsole.DependencyInjection;
using Sysato.AspNetCore.WebConsole.Dtos;
using Sysato.AspNetCore.WebConsole.DynamicMenu;
using Sysato.AspNetCore.WebConsole.LayoutView;
using Sysato.AspNetCore.WebConsole.Routes;
using Sysato.AspNetCore.WebConsole.Themes.IView;
using Sysato.AspNetCore.WebConsole.Utility;
using Sysato.AspNetCore.WebConsole.Widget;
using Sysato.DataSource;
using Sysato.SelectOptions;

namespace Sysato.AspNetCore.WebConsole
{
    /// <summary>
    /// Loads permission.json again on every call, so edits to the file show up without a restart,
    /// but a missing file or unreadable JSON fails each caller.
    /// </summary>
    class FilePermissionService : Sysato.AspNetCore.WebConsole.Authorization.IPermissionService
    {
        private readonly Microsoft.Extensions.FileProviders.IFileProvider _fileProvider;

        public FilePermissionService(Microsoft.AspNetCore.Hosting.IWebHostEnvironment hostingEnvironment)
        {
            this._fileProvider = hostingEnvironment.ContentRootFileProvider;
        }

        public Authorization.ActionPermissionGroup[] GetAllPermissionGroup()
        {
            var permissions =
                JsonConvert.DeserializeObject<Authorization.ActionPermissionGroup[]>(
                    File.ReadAllText(_fileProvider.GetFileInfo("permission.json").PhysicalPath)
                );
            foreach (var group in permissions)
                foreach (var action in group.Actions)
                {
                    // Builds the lower-cased "group/action" id that the data source and cascader
                    // hand out as option values; for example group "System" and action "Edit" give
                    // "system/edit".
                    action.FullName = (group.Name + "/" + action.Name).ToLowerInvariant();
                }
            return permissions;
        }
    }

    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var services = builder.Services;

            services.AddMemoryCache();
            services.AddSingleton<IAuthorizeTokenStore, Authorization.MemoryCacheAuthorizeTokenStore>();
            services.AddSingleton<Authorization.IPermissionService, FilePermissionService>();
            // Path.Combine returns the configured value unchanged when it is absolute, so
            // FileSystem:Root can point outside the content root. CreateDirectory makes the folder
            // if it is missing and otherwise leaves it as it is.
            var uploadRoot = Directory.CreateDirectory(
                Path.Combine(builder.Environment.ContentRootPath, builder.Configuration["FileSystem:Root"] ?? "uploads")).FullName;
            // The "/uploads" prefix here must match the RequestPath of the static-file middleware
            // below, so that URLs built for stored files resolve to the same folder.
            services.AddSingleton<IFileSystem>(new LocalFileSystem(uploadRoot, "/uploads"));

            services.AddSysato(typeof(Program).Assembly)
                .AddWebConsoleApplication<AppService>()
                .AddWebConsole<AppService>(new IViewTheme(), webConsole =>
                {
                    webConsole.AddAuthorization<LoginService>()
                        .AddLayoutView<FileLayoutViewService>()
                        .AddDynamicMenu(BuildMenu);
                    // First() throws at startup if no DynamicControllerFeatureProvider has been
                    // registered by this point.
                    webConsole.ConfigureMvcBuilder = mvc => mvc.ConfigureApplicationPartManager(parts =>
                        parts.FeatureProviders.OfType<DynamicControllerFeatureProvider>().First().AddDataSource("api/sysato/app/datasource"));
                });

            var app = builder.Build();
            // Registered before UseWebConsole, so the static-file middleware answers /uploads
            // requests that match a file before the console pipeline sees them.
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(uploadRoot), RequestPath = "/uploads" });
            app.UseWebConsole();
            app.Run();
        }

        private static void BuildMenu(BuildDynamicMenuDataContext context)
        {
            // One "/system" directory holding two component routes, whose paths "users" and
            // "report" sit under that directory.
            context.AddDynamicMenu(RouteEntry.CreateDirectory("System", "/system", "系统管理")
                .Add(RouteEntry.CreateComponent("Users", "users", "system/users", "用户"))
                .Add(RouteEntry.CreateComponent("Report", "report", "system/report", "报表")));
        }
    }

    /// <summary>
    /// Keeps the audit entries in memory.
    /// </summary>
    public class AppService : ApplicationServices.IAppService
    {
        /// <summary>
        /// Static, so every AppService instance and ReportController share one queue. Nothing
        /// removes entries, so it holds every logged event since the process started, and it is
        /// lost on restart.
        /// </summary>
        internal static readonly ConcurrentQueue<(DateTime Time, string UserName, string TargetType)> Entries = new();

        /// <summary>
        /// Keeps only the time, user name and target type; the ids, the target serial and the
        /// content are discarded.
        /// </summary>
        public Task Log(long? userId, string userName, long? targetId, string targetSn, string targetType, string content)
        {
            Entries.Enqueue((Moonlit.SystemClock.Now, userName, targetType));
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Signs in the users of users.json and records each sign-in.
    /// </summary>
    class LoginService : ApplicationServices.LoginAppServiceBase
    {
        private readonly Microsoft.Extensions.FileProviders.IFileProvider _fileProvider;
        private readonly ApplicationServices.IAppService _appService;

        public LoginService(IAuthorizeTokenStore authorizeTokenStore, Authorization.IPermissionService permissionService,
            IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostingEnvironment, ApplicationServices.IAppService appService)
            : base(authorizeTokenStore, permissionService, httpContextAccessor)
        {
            this._fileProvider = hostingEnvironment.ContentRootFileProvider;
            this._appService = appService;
        }

        protected override Authorization.LoginResult LoginWithUsernameAndPassword(Authorization.LoginModel model)
        {
            if (string.IsNullOrWhiteSpace(model.UserName))
            {
                throw new MoonlitValidationException("请输入用户名");
            }

            // The user list is read from users.json on each login attempt.
            var users = JsonConvert.DeserializeObject<UserData[]>(
                File.ReadAllText(_fileProvider.GetFileInfo("users.json").PhysicalPath));
            // Both fields are compared exactly and case-sensitively. If users.json repeats a name
            // and password pair, the first entry wins.
            var user = users.FirstOrDefault(x => x.UserName == model.UserName && x.Password == model.Password)
                ?? throw new MoonlitValidationException("用户名或密码错误");

            // Blocks on the task because this override is synchronous. AppService's Log finishes
            // at once, so the wait returns immediately.
            _appService.Log(user.Id, user.UserName, user.Id, null, "login", "登录").Wait();

            var result = Authorization.LoginResult.Success(user.Id, user.UserName, user.Role, null, null);
            // The permission list comes straight from the user's entry in users.json.
            result.PermissionList = user.Permissions;
            return result;
        }

        class UserData
        {
            public long Id { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public string Role { get; set; }
            public string[] Permissions { get; set; }
        }
    }

    /// <summary>
    /// Reads the layouts and pages of each app from layouts.json.
    /// </summary>
    class FileLayoutViewService : ILayoutViewService
    {
        private readonly Microsoft.Extensions.FileProviders.IFileProvider _fileProvider;

        public FileLayoutViewService(IWebHostEnvironment hostingEnvironment)
        {
            this._fileProvider = hostingEnvironment.ContentRootFileProvider;
        }

        public List<LayoutDto> GetLayouts(GetLayoutsInput input)
        {
            // An unknown app name gives an empty list rather than null, and so does an app without
            // layouts.
            return GetApp(input.AppName)?.Layouts ?? new List<LayoutDto>();
        }

        public List<PageDto> GetPages(GetPageInput input)
        {
            return GetApp(input.AppName)?.Pages ?? new List<PageDto>();
        }

        private LayoutApp GetApp(string appName)
        {
            // When several entries share an app name, FirstOrDefault picks the earliest one.
            return JsonConvert.DeserializeObject<LayoutApp[]>(
                    File.ReadAllText(_fileProvider.GetFileInfo("layouts.json").PhysicalPath))
                .FirstOrDefault(x => x.AppName == appName);
        }

        class LayoutApp
        {
            public string AppName { get; set; }
            public List<LayoutDto> Layouts { get; set; }
            public List<PageDto> Pages { get; set; }
        }
    }

    /// <summary>
    /// Chart widgets over the audit entries.
    /// </summary>
    [Widgets]
    [ApiController]
    [Route("api/[controller]/[action]")]
    [Authorize("ResourceActionAuthorize")]
    public class ReportController : ControllerBase
    {
        /// <summary>
        /// The sign-ins of each period, in all and per user.
        /// </summary>
        [WidgetAttribute]
        [Display(Name = "登录次数")]
        public List<ChartReportSeries> SignIns(ChartReportTimeFilterInput input)
        {
            // Sign-ins are bucketed by the same label function that names each period, so an entry
            // counts toward a period exactly when its formatted time equals that period's label.
            var signIns = AppService.Entries.Where(x => x.TargetType == "login").ToLookup(x => input.FormatLabel(x.Time));
            return input.GetDateList().Select(date =>
            {
                var series = new ChartReportSeries { Label = input.FormatLabel(date) };
                // A lookup yields an empty sequence for a missing key, so a period without
                // sign-ins still produces a series, with Value 0 and no per-user entries.
                foreach (var user in signIns[series.Label].GroupBy(x => x.UserName))
                {
                    // Each user name becomes its own key on the series, and Value accumulates the
                    // total. For example, two sign-ins by "a" and one by "b" give a=2, b=1,
                    // Value=3.
                    series[user.Key] = user.Count();
                    series.Value += user.Count();
                }
                return series;
            }).ToList();
        }
    }

    /// <summary>
    /// The permission actions as a data source.
    /// </summary>
    [TypeAlias("PermissionDataSource")]
    class PermissionDataSourceProvider : DataSourceProvider, ITransientDependency
    {
        private readonly Authorization.IPermissionService _permissionService;

        public PermissionDataSourceProvider(Authorization.IPermissionService permissionService)
        {
            this._permissionService = permissionService;
        }

        public override DataSourceResult GetDataSource()
        {
            // Flattens the actions of all groups into options keyed by FullName, stamped with the
            // current time in Unix milliseconds.
            return new DataSourceResult
            {
                Items = _permissionService.GetAllPermissionGroup().SelectMany(x => x.Actions)
                    .Select(x => new DataOptionDto(x.FullName, x.Text)).ToList(),
                Timestamp = new DateTimeOffset(Moonlit.SystemClock.Now).ToUnixTimeMilliseconds()
            };
        }
    }

    /// <summary>
    /// The permission groups and their actions as a cascader; args, when given, names one group.
    /// </summary>
    [TypeAlias("PermissionCascaderProvider")]
    class PermissionCascaderProvider : ICascaderProvider, ITransientDependency
    {
        private readonly Authorization.IPermissionService _permissionService;

        public PermissionCascaderProvider(Authorization.IPermissionService permissionService)
        {
            this._permissionService = permissionService;
        }

        public IEnumerable<TreeNodeItem> GetSelectList(string args)
        {
            // A null or empty args returns every group; otherwise only groups whose name matches
            // args ignoring case are returned. Each group becomes a node whose children are its
            // actions, keyed by FullName.
            return _permissionService.GetAllPermissionGroup()
                .Where(x => string.IsNullOrEmpty(args) || x.Name.EqualsIgnoreCase(args, true))
                .Select(x => new TreeNodeItem(x.Name, x.Text, x.Actions.Select(a => new TreeNodeItem(a.FullName, a.Text)).ToList()));
        }
    }
}

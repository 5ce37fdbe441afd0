/*
 * Four controllers that serve lookup data and file uploads. DataOptionController and
 * DataSourceController take a string id, map it to a type through TypeAlias, check that the type
 * implements the expected provider interface, resolve it from the request's service container and
 * return its data. DataSourceCascaderController does the same for cascader providers after adding
 * a fixed suffix to the provider name. FileController checks that the catalog is a relative path,
 * then stores each uploaded form file under a new GUID-based name through IFileSystem and returns
 * each original file name paired with its stored URL.
 */
using Sysato.SelectOptions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Moonlit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Sysato.AspNetCore.WebConsole.Controllers
{
    /// <summary>
    /// 数据选项控制器
    /// </summary>
    [WebConsoleController]
    [ApiController]
    public class DataOptionController : ControllerBase
    {
        /// <summary>
        /// Used only to reach the current request's RequestServices. It needs the
        /// IHttpContextAccessor singleton that AddWebConsole registers.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataOptionController"/> class.
        /// </summary>
        /// <param name="httpContextAccessor">The HTTP context accessor.</param>
        public DataOptionController(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 通过Id获取选项数据
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="MoonlitValidationException">
        /// 找不到IDataOptionProvider#{id}
        /// or
        /// 类型{t.FullName}必须派生自 IDataOptionProvider
        /// or
        /// {id} 不是一个有效的 datasouce
        /// </exception>
        [Route("{id}")]
        public async Task<List<DataOptionDto>> GetById(string id, [FromBody]DataOptionArgs input)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            // The id is an alias, not a CLR type name: classes declare it with [TypeAlias], as
            // EnumDataOption does with "EnumDataOption". A null result means no type carries that
            // alias.
            var t = TypeAlias.GetType(id);
            if (t == null)
            {
                throw new MoonlitValidationException("找不到IDataOptionProvider#" + id);
            }

            // This check comes before resolution, so an alias that names an unrelated type gets
            // this message instead of being built from the container.
            if (!typeof(IDataOptionProvider).IsAssignableFrom(t))
            {
                throw new MoonlitValidationException($"类型{t.FullName}必须派生自 IDataOptionProvider");
            }

            // GetRequiredService throws when the type is not registered, so an unregistered
            // provider fails there rather than at the null check below. Resolving from
            // RequestServices gives the provider the lifetime it was registered with, per request
            // for scoped services.
            var impl = _httpContextAccessor.HttpContext.RequestServices.GetRequiredService(t) as IDataOptionProvider;
            if (impl == null)
            {
                throw new MoonlitValidationException(id + " 不是一个有效的 datasouce");
            }
            // A missing body makes input null, so the provider gets null args. The provider's list
            // is returned unchanged; for EnumDataOption a null list means the args did not name a
            // cached enumeration type.
            return impl.GetData(input?.Args);
        }
    }

    /// <summary>
    /// 数据源联级控制器
    /// </summary>
    public class DataSourceCascaderController : Controller
    {
        /// <summary>
        /// Get the select list items.
        /// </summary>
        /// <param name="providerName">The data source name.</param>
        /// <param name="args">数据源参数.</param>
        /// <returns></returns>
        [HttpGet]
        [Route("api/sysato/cascader")]
        public IEnumerable<TreeNodeItem> Get(string providerName, string args = null)
        {
            // The suffix makes short names usable: "Region" becomes "RegionCascaderProvider",
            // while "RegionCascaderProvider" is left as it is.
            providerName = MakeFullProviderName(providerName, "CascaderProvider");
            return GetSelectListItems(providerName, args);
        }

        private static string MakeFullProviderName(string providerName, string suffix)
        {
            // The comparison with true also covers null: null?.EndsWith yields null, which is not
            // true, so the suffix is added. A null name concatenated with the suffix gives just
            // "CascaderProvider".
            if(providerName?.EndsWith(suffix) != true)
            {
                providerName += suffix;
            }

            return providerName;
        }
        /// <summary>
        /// 请求对象
        /// </summary>
        public class DataSourceCascaderRequest
        {
            /// <summary>
            /// 数据源名字
            /// </summary>
            /// <value>
            /// 数据源名字
            /// </value>
            public string ProviderName { get; set; }

            /// <summary>
            /// 参数
            /// </summary>
            /// <value>
            /// 参数
            /// </value>
            public string Args { get; set; }

            /// <summary>
            /// 解构
            /// </summary>
            /// <param name="name">数据源名字</param>
            /// <param name="args">参数</param>
            public void Deconstruct(out string name, out string args)
            {
                // Lets Post unpack the request with tuple syntax, in ProviderName then Args order.
                name = ProviderName;
                args = Args;
            }
        }
        /// <summary>
        /// Get the select list items.
        /// </summary>
        /// <param name="request">The data source name.</param>
        /// <returns></returns>
        [HttpPost]
        [Route("api/sysato/cascader")]
        public IEnumerable<TreeNodeItem> Post([FromBody]DataSourceCascaderRequest request)
        {
            var (providerName, args) = request;
            providerName = MakeFullProviderName(providerName, "CascaderProvider");
            // Post and Get share name normalization and lookup. They differ only in where the name
            // and args come from: Get binds them from the request values, Post from the JSON body.
            return GetSelectListItems(providerName, args);
        }

        private IEnumerable<TreeNodeItem> GetSelectListItems(string providerName, string args)
        {
            // There is no separate interface check here. The type pattern below rejects a
            // registered type that is not an ICascaderProvider, and GetRequiredService throws for
            // one that is not registered.
            var type = TypeAlias.GetType(providerName);
            if (type == null)
            {
                throw new MoonlitValidationException("not found provider type " + providerName);
            }

            // HttpContext comes from the Controller base class, so this controller needs no
            // accessor.
            if (!(HttpContext.RequestServices.GetRequiredService(type) is ICascaderProvider provider))
            {
                throw new MoonlitValidationException("provider " + providerName + " is not a ICascaderProvider");
            }
            return provider.GetSelectList(args);
        }
    }

    /// <summary>
    /// 数据源控制器
    /// </summary>
    [WebConsoleController]
    [ApiController]
    public class DataSourceController : ControllerBase
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceController"/> class.
        /// </summary>
        /// <param name="httpContextAccessor">The HTTP context accessor.</param>
        public DataSourceController(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 通过Id获取选项数据
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="MoonlitValidationException">
        /// 找不到IDataSourceProvider#{id}
        /// or
        /// 类型{t.FullName}必须派生自 IDataSourceProvider
        /// or
        /// {id} 不是一个有效的 datasouce
        /// </exception>
        [Route("{id}")]
        public async Task<Sysato.AspNetCore.DataSource.DataSourceDto> GetById(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            // The steps mirror DataOptionController.GetById but check against
            // Sysato.DataSource.IDataSourceProvider.
            var t = TypeAlias.GetType(id);
            if (t == null)
            {
                throw new MoonlitValidationException("找不到IDataSourceProvider#" + id);
            }

            if (!typeof(Sysato.DataSource.IDataSourceProvider).IsAssignableFrom(t))
            {
                throw new MoonlitValidationException($"类型{t.FullName}必须派生自 IDataSourceProvider");
            }

            var impl = _httpContextAccessor.HttpContext.RequestServices.GetRequiredService(t) as Sysato.DataSource.IDataSourceProvider;
            if (impl == null)
            {
                throw new MoonlitValidationException(id + " 不是一个有效的 datasouce");
            }
            // The provider's result is copied into a DTO that also carries the requested id, so
            // the client gets back the alias it asked for along with the items and timestamp.
            var ret = impl.GetDataSource();
            return new Sysato.AspNetCore.DataSource.DataSourceDto
            {
                Items = ret.Items,
                Timestamp = ret.Timestamp,
                Id = id
            };
        }
    }

    /// <summary>
    /// 文件控制器
    /// </summary>
    /// <seealso cref="Controller" />
    public class FileController : Controller
    {
        /// <summary>
        /// Storage abstraction. Where a file lands and which URL comes back depend on its
        /// implementation.
        /// </summary>
        private readonly IFileSystem _fileSystem;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileController" /> class.
        /// </summary>
        /// <param name="fileSystem">The file system.</param>
        public FileController(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="catalog">文件分类.</param>
        /// <returns></returns>
        /// <exception cref="MoonlitValidationException">请上传至少一个文件
        /// or
        /// 上传的文件 {file.FileName} 必须包含扩展名.
        /// or
        /// 文件分类 {catalog} 无效.
        /// </exception>
        [Route("api/sysato/file/upload")]
        [HttpPost]
        public async Task<List<UploadFileResultEntry>> Upload(string catalog)
        {
            // The catalog is checked before the form is read, so an invalid catalog fails without
            // touching the uploaded data.
            if (!IsRelativeCatalog(catalog))
            {
                throw new MoonlitValidationException($"文件分类 {catalog} 无效");
            }

            // Reading Request.Form parses the multipart body. A request with no file parts is
            // rejected below.
            var files = HttpContext.Request.Form.Files;
            if (files.Count == 0)
            {
                throw new MoonlitValidationException("请上传至少一个文件");
            }

            var entries = new List<UploadFileResultEntry>();

            // Files are handled in order. If one file lacks an extension, the exception ends the
            // request after earlier files in the same loop were already saved, and no entries are
            // returned for them.
            foreach (var file in files)
            {
                // GetExtension includes the dot: "report.pdf" gives ".pdf", while "notes" gives an
                // empty string, which the whitespace check rejects.
                var ext = Path.GetExtension(file.FileName)?.Trim();
                if (string.IsNullOrWhiteSpace(ext))
                {
                    throw new MoonlitValidationException($"上传的文件 {file.FileName} 必须包含扩展名");
                }
                using (var stream = file.OpenReadStream())
                {
                    // we must generate an unique (and different) file name for the file.
                    var uniqueFileName = Guid.NewGuid() + ext;

                    // The whole file is buffered in memory because SaveAsync takes a byte array,
                    // so memory use grows with each file's size.
                    var memoryStream = new MemoryStream();
                    stream.CopyTo(memoryStream);

                    // The stored name is a GUID followed by the extension, such as ".pdf". The
                    // entry pairs the client's original file name with the URL that SaveAsync
                    // reports.
                    var uploadedFileInfo = await _fileSystem.SaveAsync(catalog, uniqueFileName, memoryStream.ToArray());
                    entries.Add(new UploadFileResultEntry
                    {
                        Name = file.FileName,
                        Url = uploadedFileInfo.Url
                    });
                }
            }
            return entries;
        }

        private static bool IsRelativeCatalog(string catalog)
        {
            // A null or empty catalog counts as valid and is passed unchanged to SaveAsync.
            if (string.IsNullOrEmpty(catalog))
            {
                return true;
            }

            // Rejects rooted paths such as "/a" or "\a", and any colon, which excludes
            // drive-letter forms like "C:x" on every OS.
            if (Path.IsPathRooted(catalog) || catalog.IndexOf(':') >= 0)
            {
                return false;
            }

            // Splitting on both separators catches ".." in either style, and Trim also catches "
            // .. ". For example, "img/../x" and "img\..\x" fail, while "img/icons" passes.
            foreach (var segment in catalog.Split('/', '\\'))
            {
                if (segment.Trim() == "..")
                {
                    return false;
                }
            }

            return true;
        }
    }
}

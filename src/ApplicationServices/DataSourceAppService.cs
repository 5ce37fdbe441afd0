/*
 * Serves data-source lookups by type name: GetById turns the id into a Type and accepts it only if
 * it derives from DataSourceProvider. It then resolves that type from the current request's
 * service container and wraps the provider's items and timestamp in a DataSourceDto. The DTO
 * echoes the requested id back to the caller.
 */
using Sysato.DataSource;
using Moonlit;
using Sysato.DynamicControllerGeneration;
using System;
using System.Threading.Tasks;
using Sysato.AspNetCore.DataSource;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Sysato.AspNetCore.WebConsole.ApplicationServices
{
    /// <summary>
    /// 数据源(DataSource)的请求处理服务
    /// </summary>
    public class DataSourceAppService
    {
        /// <summary>
        /// The provider type is known only at request time, so the request's services are reached
        /// through this accessor rather than injected.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        public DataSourceAppService(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// 请求一个数据源. <br />
        /// PS: 返回的格式无字段名称大驼峰转小驼峰的步骤
        /// </summary>
        /// <param name="id">DataProvider 的所有, 形如 AdminConsole.Web.DataSources.MenuDataProvider</param>
        [Route("{id}")]
        public async virtual Task<DataSourceDto> GetById(string id)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            Type t = TypeAlias.GetType(id);
            // Only DataSourceProvider subclasses pass, so a client-supplied name cannot resolve an
            // arbitrary registered service.
            if (!typeof(DataSourceProvider).IsAssignableFrom(t))
            {
                throw new MoonlitValidationException("类型" + t.FullName + "必须派生自 DataSourceProvider");
            }


            // GetRequiredService throws if the type is not registered; the pattern match also
            // rejects a result that is not a DataSourceProvider.
            if (!(_httpContextAccessor.HttpContext.RequestServices.GetRequiredService(t) is DataSourceProvider provider))
            {
                throw new MoonlitValidationException(id + " 不是一个有效的 datasouce");
            }

            var result = provider.GetDataSource();
            return new DataSourceDto
            {
                Items = result.Items,
                Timestamp = result.Timestamp,
                Id = id
            };
        }
    }
}

/*
 * Registers DataSourceAppService with the dynamic controller builder, so its GetById lookup is
 * served by a generated controller, optionally under the given url, and returns the builder for
 * chaining.
 */
using Sysato.AspNetCore.WebConsole.ApplicationServices;
using Sysato.AspNetCore.FeatureProviders.DynamicControllerGeneration;


namespace Sysato.AspNetCore.WebConsole.Utility
{
    /// <summary>
    /// 动态 Controller 构造 Builder 扩展方法
    /// </summary>
    public static class DynamicControllerBuilderExtensions
    {
        /// <summary>
        /// 添加 DataSource 获取接口
        /// </summary>
        public static IDynamicControllerBuilder AddDataSource(this IDynamicControllerBuilder builder, string url = null)
        {
            return builder.For<DataSourceAppService>(url);
        }


    }
}

/*
 * During module setup, walks every type offered by the services context and registers those marked
 * with DynamicFormAttribute with DynamicFormBuilder, so they appear in the dynamic form metadata.
 */
using System.Reflection;
using Sysato.AspNetCore.WebConsole.DynamicForm;
using Moonlit.App;

namespace Sysato.AspNetCore.WebConsole.Modular
{
    /// <summary>
    /// 动态表单安装调用器
    /// </summary>
    public class DynamicFormTypeInstaller : IModuleInstaller
    {
        /// <summary>
        /// </summary>
        public void Install(IConfigureServicesContext context)
        {
            context.EachType(t =>
            {
                var attribute = t.GetCustomAttribute<DynamicFormAttribute>();
                if (attribute != null)
                {
                    DynamicFormBuilder.AddType(t);
                }
            });
        }
    }
}

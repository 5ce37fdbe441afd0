/*
 * Keeps a static registry of widget methods, filled by WidgetInstaller, and turns each one into a
 * WidgetInfoDto describing its URL, name, title and settings form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace Sysato.AspNetCore.WebConsole.Widget
{
    /// <summary>
    /// 小部件表单构造器
    /// </summary>
    public static class WidgetBuilder
    {
        /// <summary>
        /// 注册类型 
        /// </summary>
        /// <param name="methodInfo"></param>
        public static void AddType(MethodInfo methodInfo)
        {
            // Expects a method with at least one parameter; with none, FirstOrDefault gives null
            // and reading ParameterType throws.
            _types.Add(new WidgetInfo()
            {
                MethodInfo = methodInfo,
                WidgetParameterType = methodInfo.GetParameters().FirstOrDefault().ParameterType
            });
        }
        /// <summary>
        /// 构造所有数据类型的 Form 元数据
        /// </summary>
        /// <returns></returns>
        public static List<WidgetInfoDto> CreateAll()
        {
            //根据类型构造
            return _types.Select(x => Create(x)).ToList();
        }
        private static WidgetInfoDto Create(WidgetInfo widgetInfo)
        {
            // Removes every "Controller" from the class name, for example class "ChartController"
            // with method "Sales" gives "Chart/Sales".
            var urlPath = widgetInfo.MethodInfo.DeclaringType.Name.Replace("Controller", "") + "/" + widgetInfo.MethodInfo.Name;
            // Uses the DisplayAttribute name when it is set, otherwise the method name.
            var title = widgetInfo.MethodInfo.GetCustomAttributes<DisplayAttribute>().FirstOrDefault()?.GetName() ?? widgetInfo.MethodInfo.Name;
            // FormName is the parameter type's simple name, which matches the Name
            // DynamicFormBuilder gives that type unless its DynamicFormAttribute sets another
            // name.
            return new WidgetInfoDto()
            {
                Url = urlPath,
                Name = widgetInfo.MethodInfo.Name,
                Title = title,
                FormName = widgetInfo.WidgetParameterType.Name
            };
        }
        private static NamingStrategy _namingStrategy = new CamelCaseNamingStrategy();

        static List<WidgetInfo> _types = new List<WidgetInfo>();
    }

}

/*
 * Builds form metadata for the client by reflection over registered model types. Installers call
 * AddType during module setup, and CreateAll turns each registered type into a DynamicFormData
 * with one field per readable public property. Field keys are camel-cased property names, labels
 * and tips come from DisplayAttribute, and the control is either an explicit ControlAttribute or
 * chosen from the property type. The type list is static and shared, so types must be registered
 * before metadata is requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;
using Sysato.AspNetCore.WebConsole.DynamicForm.Controls;

namespace Sysato.AspNetCore.WebConsole.DynamicForm
{
    /// <summary>
    /// 表单构造器
    /// </summary>
    public static class DynamicFormBuilder
    {
        /// <summary>
        /// Converts PascalCase property names to camelCase, for example "StartTime" becomes
        /// "startTime".
        /// </summary>
        private static NamingStrategy _namingStrategy = new CamelCaseNamingStrategy();

        /// <summary>
        /// 构造所有数据类型的 Form 元数据
        /// </summary>
        /// <returns></returns>
        public static List<DynamicFormData> CreateAll()
        {
            //根据类型构造
            return _types.Select(x => Create(x)).ToList();
        }

        /// <summary>
        /// 构造指定数据类型的 Form 元数据
        /// </summary>
        /// <returns></returns>
        public static DynamicFormData Create<T>() 
        {
            return Create(typeof(T));
        }

        /// <summary>
        /// 构造指定数据类型的 Form 元数据
        /// </summary>
        /// <returns></returns>
        public static DynamicFormData Create(Type t) 
        {
            var formData = new DynamicFormData();

            //取得模型元素上的属性
            var attr = t.GetCustomAttribute<DynamicFormAttribute>();
            // Falls back to the type's simple name, which is also what WidgetBuilder reports as
            // FormName.
            formData.Name = attr?.Name ?? t.Name;

            // Read-only properties are included too; without a public setter they do not get the
            // default textbox.
            var props = t.GetProperties().Where(x => x.CanRead).ToList();
            foreach (var p in props)
            {
                var displayAttribute = p.GetCustomAttribute<DisplayAttribute>();
                var name = _namingStrategy.GetPropertyName(p.Name, false);

                var formField = new DynamicFormField();
                formData.Fields.Add(formField);

                formField.Key = name;
                if (displayAttribute != null)
                {
                    // If the DisplayAttribute sets only a Description, GetName returns null and
                    // the label stays null rather than falling back to the key.
                    formField.Label = displayAttribute.GetName();
                    formField.Tips = displayAttribute.GetDescription();
                }
                else
                {
                    formField.Label = name;
                }

                // An explicit control attribute wins over every type-based choice; if several are
                // present, only the first one found is used.
                var control = p.GetCustomAttributes().OfType<ControlAttribute>().FirstOrDefault();
                if (control != null)
                {
                    formField.SetControl(control);
                }
                else
                {
                    // Textbox is the default for properties with a public setter, and the type
                    // checks below overwrite it. A property that has no public setter and matches
                    // none of the cases keeps Type and Params null.
                    if (p.GetSetMethod()?.IsPublic ?? false)
                    {
                        formField.SetControl(new TextboxAttribute());
                    }

                    // This check runs whatever the setter's visibility, so a bool with a private
                    // setter still gets a checkbox.
                    if (p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?))
                    {
                        formField.SetControl(new CheckboxAttribute());
                    }
                    else if (p.PropertyType == typeof(DateTime) || p.PropertyType == typeof(DateTime?))
                    {
                        //检查是否声明了 DataType 类型
                        var dataTypeAttr = p.GetCustomAttribute<DataTypeAttribute>();
                        // Only DataType.Date gives a date-only picker; any other DataType, or
                        // none, gives the date-time picker.
                        if (dataTypeAttr?.GetDataTypeName() == "Date")
                        {
                            formField.SetControl(new DateAttribute());
                        }
                        else
                        {
                            formField.SetControl(new DateTimeAttribute());
                        }
                    }
                    else if (p.PropertyType == typeof(TimeSpan) || p.PropertyType == typeof(TimeSpan?))
                    {
                        formField.SetControl(new TimeAttribute());
                    }
                }
            }

            return formData;
        }

        /// <summary>
        /// 注册类型
        /// </summary>
        /// <param name="type"></param>
        public static void AddType(Type type)
        {
            // There is no duplicate check, so a type added twice gives two identical entries from
            // CreateAll.
            _types.Add(type);
        }

        /// <summary>
        /// Appended to during module installation and read on every metadata request.
        /// </summary>
        static List<Type> _types = new List<Type>();
    }
}

/*
 * Customises Newtonsoft.Json contracts so member names are camelCase. When the value formatter
 * factory supplies a formatter for a property, that property gets a FormatJsonConverter. The
 * converter is built from the formatter, the theme's JSON reader for the member, the service
 * provider and the member's name.
 */
using Sysato.AspNetCore.Json;
using Sysato.AspNetCore.WebConsole.Themes;
using Sysato.ValueFormatters;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Reflection;

namespace Sysato.AspNetCore.WebConsole
{
    public class SysatoContractResolver : DefaultContractResolver
    {
        private readonly Theme _theme;
        private readonly IServiceProvider _serviceProvider;
        private readonly IValueFormatterFactory _valueFormatterFactory;

        public SysatoContractResolver(Theme theme,IServiceProvider serviceProvider,IValueFormatterFactory valueFormatterFactory)
        {
            _theme = theme;
            this._serviceProvider = serviceProvider;
            _valueFormatterFactory = valueFormatterFactory;
            this.NamingStrategy = new CamelCaseNamingStrategy();
        }

        /// <summary>
        /// DefaultContractResolver caches contracts, so this runs once per member when its type's
        /// contract is first built, not on every serialization.
        /// </summary>
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var ret = base.CreateProperty(member, memberSerialization);

            var converter = CreateJsonConverter(GetMemberInfoType(member), member);

            // A property without a formatter keeps whatever converter the base resolver chose.
            if (converter != null)
                ret.Converter = converter;

            return ret;
        }

        private JsonConverter CreateJsonConverter(Type memberInfoType, MemberInfo member)
        {
            // Only properties can get a formatter. Fields, and properties for which the factory
            // returns null, yield no converter.
            if (member is PropertyInfo propertyInfo)
            {
                var valueFormatter = _valueFormatterFactory.CreateValueFormatter(propertyInfo);
                if (valueFormatter != null)
                {
                    //转换为converter
                    return new FormatJsonConverter(valueFormatter, _theme.GetJsonReader(member),_serviceProvider,member.Name);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the declared type for a field or property and null for any other member kind.
        /// </summary>
        private Type GetMemberInfoType(MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
                default:
                    return null;
            }
        }
    }
}

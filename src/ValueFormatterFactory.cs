/*
 * Picks a theme formatter for a property from its metadata. An explicit Format attribute takes
 * priority. Otherwise the property type, with Nullable unwrapped, selects the "boolean", "date",
 * "datetime" or "enum" formatter, and any other type gets none.
 */
using Sysato.AspNetCore.Json;
using Sysato.ValueFormatters;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Moonlit.DependencyInjection;
using System.Linq.Expressions;
using Sysato.AspNetCore.WebConsole.Themes;


namespace Sysato.AspNetCore.WebConsole
{
    public class ValueFormatterFactory : IValueFormatterFactory, ISingletonDependency, IDisposable
    {
        private Theme _theme;

        public ValueFormatterFactory(Theme theme)
        {
            _theme = theme;
        }

        public IValueFormatter CreateValueFormatter(PropertyInfo propertyInfo)
        {
            var formatValueAttribute = propertyInfo.GetCustomAttribute<FormatAttribute>(false);
            if(formatValueAttribute != null)
            {
                // Whatever the theme returns for the named format is used as is, even null, and
                // the type checks below are skipped.
                return _theme.GetFormatter(formatValueAttribute.FormatName);
            }

            // Unwrapping Nullable first means bool? gets the boolean formatter and DateTime? is
            // treated as DateTime.
            var underlyingType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
            if(underlyingType == typeof(bool))
            {
                return _theme.GetFormatter("boolean");
            }           

            if (underlyingType == typeof(DateTime)) {

                // Only a DateTime marked [DataType(DataType.Date)] gets "date". Any other
                // DateTime, including one with a different DataType, falls through to "datetime".
                if (propertyInfo.GetCustomAttribute<DataTypeAttribute>()?.DataType == DataType.Date)
                {
                    return _theme.GetFormatter("date");
                }
            }
            if (underlyingType == typeof(DateTime))
            {
                return _theme.GetFormatter("datetime");
            }

            if (underlyingType.IsEnum)
            {
                return _theme.GetFormatter("enum");
            }

            // Returning null leaves the property's converter as the contract resolver's base chose
            // it.
            return null;
        }


        public void Dispose()
        {
            
        }
    }
}

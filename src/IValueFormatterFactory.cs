/*
 * Declares a factory that makes a value formatter per property.
 */
using Sysato.ValueFormatters;
using System.Reflection;

namespace Sysato.AspNetCore.WebConsole
{
    public interface IValueFormatterFactory
    {
        IValueFormatter CreateValueFormatter(PropertyInfo propertyInfo);
    }
}

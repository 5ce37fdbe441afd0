/*
 * The iView theme: its value formatters by name, and its BooleanJsonReader for bool members.
 */
using System.Collections.Generic;
using System.Reflection;
using Sysato.JsonReaders;
using Sysato.ValueFormatters;

namespace Sysato.AspNetCore.WebConsole.Themes.IView
{
    public class IViewTheme : Theme
    {
        /// <summary>
        /// Formatter names are matched exactly as written, so a name with different case, such as
        /// "Date", finds nothing.
        /// </summary>
        private readonly Dictionary<string, IValueFormatter> _formatters = new()
        {
            ["boolean"] = new BooleanValueFormatter(),
            ["date"] = new DateTimeValueFormatter("yyyy-MM-dd"),
            ["datetime"] = new DateTimeValueFormatter("yyyy-MM-dd HH:mm:ss"),
            ["enum"] = new EnumValueFormatter()
        };

        public override string Name => "iview";

        public override IValueFormatter GetFormatter(string formatName)
        {
            // An unknown format name gives null instead of throwing, so callers must handle a
            // missing formatter.
            return _formatters.GetValueOrDefault(formatName);
        }

        public override IJsonReader GetJsonReader(MemberInfo member)
        {
            // Fields and other members that are not properties give a null type, so they never get
            // a reader.
            var type = (member as PropertyInfo)?.PropertyType;
            return type == typeof(bool) || type == typeof(bool?) ? new BooleanJsonReader() : null;
        }
    }
}

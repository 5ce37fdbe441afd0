/*
 * Base for a theme, which maps format names to value formatters and members to JSON readers. Its
 * Name serves as its string form, and it can build a formatter factory bound to itself.
 */
using Sysato.JsonReaders;
using Sysato.ValueFormatters;
using System.Reflection;

namespace Sysato.AspNetCore.WebConsole.Themes
{
    public abstract class Theme
    {
        public abstract IValueFormatter GetFormatter(string formatName);

        public abstract string Name { get; }

        public abstract IJsonReader GetJsonReader(MemberInfo member);

        public ValueFormatterFactory CreateValueFormatterFactory()
        {
            return new ValueFormatterFactory(this);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

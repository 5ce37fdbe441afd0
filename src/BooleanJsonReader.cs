/*
 * Turns a loosely typed JSON value into a nullable boolean. A real bool passes through unchanged,
 * "1" or "true" gives true, "0" or "false" gives false, and null or anything else gives null. The
 * word comparisons use EqualsIgnoreCase, so letter case does not matter.
 */
using Sysato.JsonReaders;
using Moonlit;
using Moonlit.Utility;

namespace Sysato.AspNetCore.WebConsole
{
    /// <summary>
    /// 从 JSON 数据中获取 Boolean
    /// </summary>
    public class BooleanJsonReader : IJsonReader
    {
        /// <summary>
        /// 获取值
        /// </summary>
        public object GetValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is bool)
            {
                return value;
            }

            // Only the ToString form is compared, so a numeric 1 or 0 matches as well as the
            // string.
            if (value.ToString() == "1" || value.ToString().EqualsIgnoreCase("true", true))
            {
                return true;
            }

            if (value.ToString() == "0" || value.ToString().EqualsIgnoreCase("false", true))
            {
                return false;
            }

            return null;
        }
    }
}

/*
 * Converts a loosely typed input to a boxed bool for the IJsonReader contract, returning null when
 * nothing maps.
 */
using Sysato.JsonReaders;
using Moonlit.Utility;

namespace Sysato.AspNetCore.WebConsole.Themes.IView
{
    public class BooleanJsonReader : IJsonReader
    {
        public object GetValue( object value )
        {
            if ( value == null )
            {
                return null;
            }

            // A real bool is returned as the same boxed object.
            if ( value is bool )
            {
                return value;
            }

            // The comparison uses ToString, so an integer 1 also matches "1".
            if ( value.ToString() == "1" || StringUtility.EqualsIgnoreCase( value.ToString(), "true", true ) )
            {
                return true;
            }

            if ( value.ToString() == "0" || StringUtility.EqualsIgnoreCase( value.ToString(), "false", true ) )
            {
                return false;
            }
            // For example, "yes" or 2 gives null, not false.
            return null;
        } 
    }
}

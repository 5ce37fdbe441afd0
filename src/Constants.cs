/*
 * Holds the constant name of the web console's login cookie.
 */
namespace Sysato.AspNetCore.WebConsole;

public class Constants
{
    public const string LoginCookieName = "Cookie";
}

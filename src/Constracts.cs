/*
 * Holds the constant name of the web console's login cookie.
 */
namespace Sysato.AspNetCore.WebConsole;

public class Constracts
{
    public const string LoginCookieName = "Cookie";
}

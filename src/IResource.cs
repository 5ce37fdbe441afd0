/*
 * Declares a lookup that returns a string for a key.
 */
namespace Sysato.AspNetCore.WebConsole;

public interface IResource
{
    string GetString(string key);
}

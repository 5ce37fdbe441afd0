/*
 * Declares one method that returns a CurrentUser instance.
 */
namespace Sysato.AspNetCore.WebConsole;

public interface ICurrentUserProvider
{
    CurrentUser GetCurrentUser();
}

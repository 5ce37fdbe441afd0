/*
 * Builds a CurrentUser from the claims of the current HTTP request's principal. It reads the
 * request through IHttpContextAccessor and is registered per request scope, so each scope reads
 * its own request's user.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Moonlit.DependencyInjection;

namespace Sysato.AspNetCore.WebConsole;

public class CurrentUserProvider : ICurrentUserProvider, IScopedDependency
{
    private readonly IHttpContextAccessor _httpContextAccessor;

    public CurrentUserProvider(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    public CurrentUser GetCurrentUser()
    {
        // A missing HttpContext or Identity counts as not signed in.
        if (_httpContextAccessor.HttpContext?.User.Identity?.IsAuthenticated ?? false)
        {
            var sid = _httpContextAccessor.HttpContext.User.Claims
                .FirstOrDefault(x => x.Type == ClaimTypes.Sid);

            var name = _httpContextAccessor.HttpContext.User.Claims
                .FirstOrDefault(x => x.Type == ClaimTypes.Name);

            var role = _httpContextAccessor.HttpContext.User.Claims
                .FirstOrDefault(x => x.Type == ClaimTypes.Role);

            // The Sid claim value must parse as a 64-bit integer, because Convert.ToInt64 throws
            // on other text.
            return new CurrentUser(Convert.ToInt64(sid.Value), name.Value, role.Value);
        }

        // Callers receive null when nobody is signed in, even though the return type is not
        // nullable.
        return null!;
    }
}

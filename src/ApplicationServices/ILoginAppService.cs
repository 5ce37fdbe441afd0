/*
 * Declares the login contract: sign in, fetch the current user and their permission names, and
 * sign out, each bound to a fixed route path.
 */
using Sysato.AspNetCore.WebConsole.Authorization;
using Sysato.DynamicControllerGeneration;
using Sysato.AspNetCore.WebConsole.Dtos;
using Microsoft.AspNetCore.Authorization;
using System.Threading.Tasks;

namespace Sysato.AspNetCore.WebConsole.ApplicationServices
{
    public interface ILoginAppService
    {
        /// <summary>
        /// Marked anonymous so a caller without a session can reach it; the two read methods carry
        /// no such marker.
        /// </summary>
        [Route("/sysato/login")]
        [AllowAnonymous]
        Task Login(LoginModel model);

        [Route("/sysato/getCurrentUser")]
        Task<CurrentUserDto> GetCurrentUser();

        [Route("/sysato/getpermission")]
        Task<string[]> GetPermissions();

        [Route("/sysato/logout")]
        [AllowAnonymous]
        Task Logout();
    }
}

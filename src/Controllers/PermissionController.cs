/*
 * Serves the signed-in user's name and permission list from the token store, looked up by the
 * request's principal, and signs the cookie out. The [Authorize] attribute on the class applies to
 * all three endpoints.
 */
using Sysato.AspNetCore.Utility;
using Sysato.DynamicControllerGeneration;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Sysato.AspNetCore.WebConsole.Controllers
{
    [ApiController]
    [Authorize]
    public class PermissionController : ControllerBase
    {
        private readonly IAuthorizeTokenStore _authorizeTokenStore;

        public PermissionController(IAuthorizeTokenStore authorizeTokenStore)
        {
            _authorizeTokenStore = authorizeTokenStore;
        }

        
        [HttpPost("api/sysato/getCurrentUser")]
        public async Task<CurrentUserDto> GetCurrentUser()
        {
            var access = _authorizeTokenStore.GetAccess(User);
            // Permissions and Access are two separate arrays built from the same token store
            // result.
            return new CurrentUserDto() { Permissions = access.ToArray(),Access =access.ToArray(), Name = User.Identity.Name };
        }


        [HttpPost("api/sysato/getpermission")]
        public async Task<string[]> GetPermissions()
        {
            // Returns the same list as Permissions in GetCurrentUser, without the name.
            return _authorizeTokenStore.GetAccess(User).ToArray();
        }

        [HttpPost("api/sysato/logout")]
        public async Task Logout()
        {
            // This only clears the cookie; nothing here removes the token store entry.
            await HttpContext.SignOutAsync("Cookies");
        }
    }

    public class CurrentUserDto
    {
        public string Name { get; set; }
        public string Avator { get; set; }
        //为了兼容，所以把它们都暴露 给前端
        public string[] Access { get; set; }
        public string[] Permissions { get; set; }
    }
}

/*
 * Signs a user in with a cookie. A subclass first checks the credentials. The permissions it
 * grants are then cut down to the actions the permission service knows. Those are stored in the
 * token store against a new claims principal, with a one-day expiry, before that principal is
 * signed in under the "Cookies" scheme.
 */
using Sysato.AspNetCore.Utility;
using Sysato.Passport;
using Sysato.DynamicControllerGeneration;
using Moonlit;
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc;

namespace Sysato.AspNetCore.WebConsole.Authorization
{
    public abstract class LoginAppServiceBase : ILoginAppService
    {
        private IAuthorizeTokenStore _authorizeTokenStore;
        private readonly IPermissionService _permissionService;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public LoginAppServiceBase(IAuthorizeTokenStore authorizeTokenStore, IPermissionService permissionService, IHttpContextAccessor httpContextAccessor)
        {
            _authorizeTokenStore = authorizeTokenStore;
            _permissionService = permissionService;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Each call builds a fresh principal carrying the user name and a new random Sid. The
        /// token store entry is keyed by that principal, so a repeat login never reuses an earlier
        /// one.
        /// </summary>
        public async Task Login(LoginModel model)
        {
            //调用用户的登录接口进行登录
            var loginResult = LoginWithUsernameAndPassword(model);

            //使用cookie登录
            var principal = new ClaimsPrincipal(new ClaimsIdentity(new Claim[] {
                new Claim(ClaimTypes.Name, model.UserName),
                new Claim(ClaimTypes.Sid, Guid.NewGuid().ToString("N"))
            }, "Basic"));

            var allPermissions = _permissionService.GetAllPermissionGroup()
                .SelectMany(node => node.Actions.Select(x => x.FullName)).ToArray();

            // Intersect also drops duplicates: granted ["a","b","a","z"] against known
            // ["a","b","c"] stores ["a","b"].
            var accessiblePermissions = loginResult.PermissionList.Intersect(allPermissions).ToArray();

            // The access entry is written before SignInAsync, so it already exists when the cookie
            // reaches the client.
            _authorizeTokenStore.SetAccess(principal, new AuthorizeToken() { ExpiredTime = Moonlit.SystemClock.Now.AddDays(1), Privileges = accessiblePermissions, UserName = model.UserName });

            await _httpContextAccessor.HttpContext.SignInAsync("Cookies", principal);
        }

        /// <summary>
        /// Implementations return the login result whose PermissionList is filtered above.
        /// </summary>
        protected abstract LoginResult LoginWithUsernameAndPassword(LoginModel model);
    }
}

/*
 * Implements the login contract on top of cookie authentication. A subclass checks the
 * credentials. Login then builds a claims principal and keeps only those granted permissions the
 * permission service defines. It stores them for that principal in the token store and signs in.
 * GetCurrentUser and GetPermissions read the stored names back for the request's user, and Logout
 * clears the cookie.
 */
using Sysato.AspNetCore.WebConsole.Dtos;
using Sysato.AspNetCore.WebConsole.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authentication;
using System.Linq;
using Sysato.AspNetCore.Utility;
using System.Threading.Tasks;
using Moonlit;
using System.Security.Claims;
using System;

namespace Sysato.AspNetCore.WebConsole.ApplicationServices
{
    public abstract class LoginAppServiceBase : ILoginAppService
    {
        private IAuthorizeTokenStore _authorizeTokenStore;
        private readonly IPermissionService _permissionService;
        private readonly IHttpContextAccessor _httpContextAccessor;

        /// <summary>
        /// 用户名密码登录
        /// </summary>
        protected abstract LoginResult LoginWithUsernameAndPassword(LoginModel model);

        public LoginAppServiceBase(IAuthorizeTokenStore authorizeTokenStore, IPermissionService permissionService, IHttpContextAccessor httpContextAccessor)
        {
            this._authorizeTokenStore = authorizeTokenStore;
            this._permissionService = permissionService;
            this._httpContextAccessor = httpContextAccessor;
        }

        public async Task Login(LoginModel model)
        {
            // The result supplies the user id, role and granted permission names used below.
            LoginResult loginResult = LoginWithUsernameAndPassword(model);

            ClaimsPrincipal principal = new ClaimsPrincipal(new ClaimsIdentity(new Claim[]
            {
                new Claim(ClaimTypes.Name,model.UserName),
                new Claim(ClaimTypes.Sid,loginResult.UserId.ToString()),
                new Claim(ClaimTypes.Role,loginResult.Role)
            }, "Basic"));

            // Flattens every permission group into the full names of its actions, giving the set
            // of permissions the application defines.
            var permissions = _permissionService.GetAllPermissionGroup().SelectMany(node =>
            {
                return node.Actions.Select(x => x.FullName);
            }).ToArray();

            // Keeps only granted names present in that set, without duplicates; for example
            // granted {A, X, A} against defined {A, B} yields {A}.
            var resultAccess = loginResult.PermissionList.Intersect(permissions).ToArray();


            // Stored before sign-in and keyed by the principal, with expiry one day after
            // Moonlit.SystemClock.Now.
            this._authorizeTokenStore.SetAccess(principal, new Passport.AuthorizeToken()
            {
                ExpiredTime = Moonlit.SystemClock.Now.AddDays(1),
                Privileges = resultAccess,
                UserName = model.UserName
            });

            // Issues the cookie under the "Cookies" scheme, the same name Logout signs out of.
            await _httpContextAccessor.HttpContext.SignInAsync("Cookies", principal);
        }


        public async Task<CurrentUserDto> GetCurrentUser()
        {
            var principal = _httpContextAccessor.HttpContext.User;
            // Both Permissions and Access are filled from these same names, each as its own array
            // copy.
            string[] access = this._authorizeTokenStore.GetAccess(principal);
            return new CurrentUserDto()
            {
                Permissions = access.ToArray(),
                Access = access.ToArray(),
                Name = principal.Identity.Name
            };
        }

        public async Task<string[]> GetPermissions()
        {
            var principal = _httpContextAccessor.HttpContext.User;

            return this._authorizeTokenStore.GetAccess(principal).ToArray();
        }

        public async Task Logout()
        {
            await _httpContextAccessor.HttpContext.SignOutAsync("Cookies");
        }
    }
}

/*
 * Exposes login, logout, current-user and permission endpoints, each of which resolves an
 * ILoginService from the request's service provider, hands the work to it and returns its result
 * unchanged.
 */
using System;
using System.Threading.Tasks;
using Sysato.AspNetCore.WebConsole.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Moonlit;

namespace Sysato.AspNetCore.WebConsole.Authentication
{
	/// <summary>
	/// The class-level Authorize covers every action; only Login and Logout opt out with
	/// AllowAnonymous.
	/// </summary>
	[WebConsoleControllerAttribute("api/sysato/auth")]
	[Authorize]
	[ApiController]
	public class LoginServiceController : ControllerBase
	{
		private readonly ILogger<LoginServiceController> _logger;

		public LoginServiceController(ILogger<LoginServiceController> logger)
		{
			_logger = logger;
		}

		[Route("login"), AllowAnonymous]
		public async Task Login(Authorization.LoginModel model)
		{
			var loginService = GetLoginService();
			await loginService.Login(model);
		}

		/// <summary>
		/// The service is resolved on each request rather than injected, so a missing registration
		/// shows up only when an endpoint is called; the failure is logged and rethrown as a
		/// validation exception that carries the registration hint.
		/// </summary>
		private ApplicationServices.ILoginAppService GetLoginService()
		{
			try
			{
				return HttpContext.RequestServices.GetRequiredService<ApplicationServices.ILoginAppService>();
			}
			catch (Exception ex)
			{
				var msg = "cannot get service ILoginService, you can register ILoginService with AddWebConsoleAuthorization";
				_logger.LogError(ex, msg);
				throw new MoonlitValidationException(msg);
			}
		}

		[Route("getCurrentUser")]
		public async Task<CurrentUserDto> GetCurrentUser()
		{
			var loginService = GetLoginService();
			return await loginService.GetCurrentUser();
		}

		[Route("getpermission")]
		public async Task<string[]> GetPermissions()
		{
			var loginService = GetLoginService();
			return await loginService.GetPermissions();
		}

		[Route("logout"), AllowAnonymous]
		public async Task Logout()
		{
			var loginService = GetLoginService();
			await loginService.Logout();
		}
	}
}

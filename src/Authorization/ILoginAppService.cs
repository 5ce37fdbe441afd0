/*
 * Declares the login contract, whose single method carries a route of /api/sysato/login.
 */
using Sysato.DynamicControllerGeneration;
using System.Threading.Tasks;

namespace Sysato.AspNetCore.WebConsole.Authorization
{
    public interface ILoginAppService
    {
        [Route("/api/sysato/login")]
        Task Login(LoginModel model);
    }
}

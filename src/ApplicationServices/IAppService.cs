/*
 * Declares one asynchronous call that records content against a user and a target record.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using Sysato.AspNetCore.WebConsole.Authorization;

namespace Sysato.AspNetCore.WebConsole.ApplicationServices;

public interface IAppService
{
    Task Log(long? userId, string userName, long? targetId, string targetSn, string targetType, string content);
}

/*
 * Exposes every permission group of the system to callers.
 */
namespace Sysato.AspNetCore.WebConsole.Authorization
{
    /// <summary>
    /// 提供系统的所有权限
    /// </summary>
    public interface IPermissionService
    {
        ActionPermissionGroup[] GetAllPermissionGroup();
    }
}

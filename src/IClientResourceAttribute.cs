/*
 * Declares a read-only resource name that implementers expose.
 */
namespace Sysato.AspNetCore.WebConsole;

public interface IClientResourceAttribute
{
    string ResourceName { get; }
}

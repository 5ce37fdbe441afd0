/*
 * Declares a page size, a page index and a sort string.
 */
namespace Sysato.AspNetCore.WebConsole;

public interface IQueryReq
{
    int PageSize { get; set; }

    int PageIndex { get; set; }

    string Sort { get; set; }
}

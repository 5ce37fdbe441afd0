/*
 * Carries paging input and a request id; the generic form adds a typed Data payload.
 */
namespace Sysato.AspNetCore.WebConsole.Controllers;

public class PagedQuery<T> : PagedQuery
{
    public T Data { get; set; }
}

public class PagedQuery
{
    public string RequestId { get; set; }
    public int PageSize { get; set; }
    public int PageNum { get; set; }
}

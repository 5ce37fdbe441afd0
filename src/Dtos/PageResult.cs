/*
 * Holds one page of items with its paging numbers, a 64-bit total and extra named values. AddExt
 * overwrites an existing key and returns the same instance for chaining.
 */
using System.Collections.Generic;

namespace Sysato.AspNetCore.WebConsole.Dtos;

public class PageResult<T>(List<T> items, int pageNum, int pageSize, long totalCount)
{
    public List<T> Items { get; set; } = items;

    public int PageNum { get; set; } = pageNum;

    public int PageSize { get; set; } = pageSize;

    public long TotalCount { get; set; } = totalCount;

    public Dictionary<string, object> Exts { get; set; } = new();

    public PageResult<T> AddExt(string key, object value)
    {
        Exts[key] = value;
        return this;
    }
}

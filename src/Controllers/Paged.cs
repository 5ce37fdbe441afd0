/*
 * Builds one page of results from a queryable source, adding the total row count and copying the
 * request id, page number and page size from the request. Create projects inside the query, so a
 * LINQ provider can translate the selector. CreateList loads the page first and then maps it in
 * memory, so its mapper may call code that no provider can translate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Text.Json.Serialization;
using Sysato.AspNetCore.WebConsole;
using Microsoft.AspNetCore.Http;

namespace Sysato.AspNetCore.WebConsole.Controllers;

public class Paged<T>
{
     public int PageNum { get; set; }

     public int PageSize { get; set; }

     public int TotalCount { get; set; }

     public Dictionary<string, object> Exts { get; set; } = new();

     public string RequestId { get; set; }

     public List<T> Items { get; set; }

     public static Paged<TDto> Create<TEntity, TDto>(IQueryable<TEntity> query, PagedQuery pagedQuery, Expression<Func<TEntity, TDto>> func)
     {
          // Page numbers start at 1: PageNum 3 with PageSize 20 skips 40 rows and takes the next
          // 20.
          var items = query.Skip(pagedQuery.PageNum * pagedQuery.PageSize - pagedQuery.PageSize)
               .Take(pagedQuery.PageSize)
               .Select(func)
               .ToList();

          // Counts over the unpaged query, so TotalCount covers every matching row; this runs as a
          // separate query from the page fetch.
          var totalCount = query.Count();

          return new Paged<TDto>
          {
               Items = items,
               RequestId = pagedQuery.RequestId,
               PageNum = pagedQuery.PageNum,
               PageSize = pagedQuery.PageSize,
               TotalCount = totalCount
          };
     }
          
     public static Paged<TDto> CreateList<TEntity, TDto>(IQueryable<TEntity> query, PagedQuery pagedQuery, Func<TEntity, TDto> func)
     {
          // ToList runs the paged query before Select, so func works on entities that are already
          // loaded.
          var items = query.Skip(pagedQuery.PageNum * pagedQuery.PageSize - pagedQuery.PageSize)
               .Take(pagedQuery.PageSize)
               .ToList()
               .Select(func)
               .ToList();

          var totalCount = query.Count();

          return new Paged<TDto>
          {
               Items = items,
               RequestId = pagedQuery.RequestId,
               PageNum = pagedQuery.PageNum,
               PageSize = pagedQuery.PageSize,
               TotalCount = totalCount
          };
     }
}

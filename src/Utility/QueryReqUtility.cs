/*
 * Applies sorting and paging from a query request to an IQueryable. The sort text is checked
 * against the element type's public properties before it reaches Dynamic LINQ's string OrderBy, so
 * an unknown name fails at once with an ArgumentException.
 */
using Moonlit;
using System.Linq.Dynamic.Core;
using System.Reflection;

namespace Sysato.AspNetCore.WebConsole.Utility
{
    public static class QueryReqUtility
    {
        /// <summary>
        /// These are the accepted direction words, compared without regard to case.
        /// </summary>
        private static readonly string[] SortDirections = { "asc", "ascending", "desc", "descending" };

        private static bool IsSortExpression(Type type, string sort)
        {
            foreach (var part in sort.Split(','))
            {
                // Splitting on null separates on any whitespace, so "Name desc" gives two tokens.
                var tokens = part.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2)
                {
                    return false;
                }

                if (tokens.Length == 2 && !SortDirections.Contains(tokens[1], StringComparer.OrdinalIgnoreCase))
                {
                    return false;
                }

                var current = type;
                // Dotted paths are walked one property at a time, so "Customer.Name" needs a
                // Customer property on T and then a Name property on its type.
                foreach (var name in tokens[0].Split('.'))
                {
                    var property = current.GetProperty(name,
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property == null)
                    {
                        return false;
                    }

                    current = property.PropertyType;
                }
            }

            return true;
        }

        public static IQueryable<T> Paged<T>(this IQueryable<T> query, IQueryReq req)
        {
            // The word "normal" anywhere in Sort, in any case, skips ordering entirely.
            if (req.Sort.IndexOf("normal",StringComparison.OrdinalIgnoreCase) >= 0 )
            {
                // PageIndex is one-based: page 3 with a page size of 20 skips 40 rows and takes
                // 20.
                return query.Skip((req.PageIndex - 1) * req.PageSize).Take(req.PageSize);
            }
            else
            {
                if (!IsSortExpression(typeof(T), req.Sort))
                {
                    throw new ArgumentException("Invalid sort expression.", nameof(req));
                }

                return query.OrderBy(req.Sort).Skip((req.PageIndex - 1) * req.PageSize).Take(req.PageSize);
            }
        }
    }
}

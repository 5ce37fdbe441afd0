/*
 * When the request carries an export query key, rewrites a generic list result into export data.
 * The property metadata of the item type supplies both the property names and the display-name
 * headers, in matching order.
 */
using System.Collections;
using System.Net.Mime;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;

namespace Sysato.AspNetCore.WebConsole;

public class EnableExportAttribute : ActionFilterAttribute
{
    public override void OnActionExecuted(ActionExecutedContext context)
    {
        // Only the presence of the key matters; its value is never read.
        if (context.HttpContext.Request.Query.TryGetValue("export", out _))
        {
            // Arrays are not generic types, so an array result passes through unchanged.
            if (context.Result is ObjectResult objectResult && objectResult.Value is IEnumerable enumerable && enumerable.GetType().IsGenericType)
            {
                var itemType = enumerable.GetType().GetGenericArguments()[0];
                // A property is dropped only when its ExcelExportAttribute sets Export to false.
                var list = context.HttpContext.RequestServices
                    .GetRequiredService<Microsoft.AspNetCore.Mvc.ModelBinding.IModelMetadataProvider>().GetMetadataForProperties(itemType)
                    .OfType<Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DefaultModelMetadata>()
                    .Where(x => x.Attributes.Attributes.OfType<ExcelExportAttribute>().FirstOrDefault()?.Export != false)
                    .ToList();
                
                // DateTime and bool properties, nullable or not, get a _fmt suffix, so CreatedAt
                // becomes CreatedAt_fmt.
                var properties = list
                    .Select(x => x.UnderlyingOrModelType != typeof(DateTime) && x.UnderlyingOrModelType != typeof(bool) ?  x.PropertyName  : x.PropertyName+"_fmt")
                    .ToList();
                    
                var headers = list.Select(x => x.GetDisplayName())
                    .ToList();

                context.Result = new ObjectResult(new { properties, headers, list = enumerable });
            }
        }
    }
}

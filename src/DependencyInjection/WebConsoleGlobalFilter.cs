/*
 * Wraps controller results and exceptions from ajax requests in the ApiResultData envelope, tagged
 * with the request's trace identifier. After an action, an object result becomes a success
 * carrying its value unless it is already an envelope, and empty or no-content results become a
 * success carrying an empty string. When an ajax request throws, the filter searches the
 * inner-exception chain for a validation or unauthorized-access exception. It logs that exception
 * and maps it to a bad-request, unauthorized or internal error code.
 */
using System;
using Sysato.Api;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Moonlit;

namespace Sysato.AspNetCore.WebConsole.DependencyInjection;

public class WebConsoleGlobalFilter : IActionFilter, IExceptionFilter
{
    public void OnActionExecuting(ActionExecutingContext context)
    {
    }

    public void OnActionExecuted(ActionExecutedContext context)
    {
        var res = context.Result;
        if (res is ObjectResult objectResult)
        {
            // Results that are already envelopes pass through unchanged, so nothing gets wrapped
            // twice.
            if (objectResult.Value is ApiResultData)
                return;

            context.Result = ApiResultData
                .Success(context.HttpContext.TraceIdentifier, objectResult.Value).AsJson();
        }
        else if (res is NoContentResult or EmptyResult)
        {
            context.Result = ApiResultData
                .Success(context.HttpContext.TraceIdentifier, "").AsJson();
        }
    }

    public void OnException(ExceptionContext context)
    {
        // For requests IsAjax rejects, Result stays unset and the exception keeps propagating.
        if (context.HttpContext.Request.IsAjax())
        {
            var logger = context.HttpContext.RequestServices.GetRequiredService<ILogger<WebConsoleGlobalFilter>>();
            var knownException = GetKnownException(context);
            logger.LogError(knownException, "fail in ajax request");

            if (knownException is MoonlitValidationException)
            {
                var result = ApiResultData.Failure(context.HttpContext.TraceIdentifier,
                    ApiResultData.CodeBadRequestServerError,
                    knownException.GetBaseException().Message);

                context.Result = new JsonResult(result);
            }
            else if (knownException is UnauthorizedAccessException)
            {
                var result = ApiResultData.Failure(context.HttpContext.TraceIdentifier,
                    ApiResultData.UnauthorizationError,
                    knownException.GetBaseException().Message);

                context.Result = new JsonResult(result);
            }
            else
            {
                Console.WriteLine(knownException.ToString());
                var result = ApiResultData.Failure(context.HttpContext.TraceIdentifier,
                    ApiResultData.CodeInternalServerError,
                    knownException.GetBaseException().Message);

                context.Result = new JsonResult(result);
            }
        }
    }

    private static Exception GetKnownException(ExceptionContext context)
    {
        // Walks from the thrown exception inward and returns the first validation or
        // unauthorized-access exception it finds.
        for (var exception = context.Exception; exception is not null; exception = exception.InnerException)
        {
            switch (exception)
            {
                case MoonlitValidationException validationException:
                    return validationException;
                
                case UnauthorizedAccessException unauthorizedAccessException:
                    return unauthorizedAccessException;
            }

            // For ordinary exceptions GetBaseException returns the exception itself only at the
            // innermost link, so the search stops there and falls back to the outer exception. For
            // example, a wrapper whose InnerException is an UnauthorizedAccessException yields
            // that inner exception.
            if (ReferenceEquals(exception.GetBaseException(), exception))
                return context.Exception;
        }

        return context.Exception;
    }
}

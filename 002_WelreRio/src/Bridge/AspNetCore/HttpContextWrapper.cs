/*
 * Adapts an ASP.NET Core HttpContext to IHttpContext, so callers can read a named parameter from
 * the query string, route data, headers, form body or cookies, and write a text reply, without
 * using framework types. The lookups reach the request through null-conditional steps and check
 * ContainsKey before indexing.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using WelreRio.Services.Configuration;

namespace WelreRio.Bridge.AspNetCore
{
    public class HttpContextWrapper : IHttpContext
    {
        /// <summary>
        /// The wrapped framework context may be null; RequestBody and the TryGet lookups tolerate
        /// that through null-conditional access.
        /// </summary>
        public HttpContext HttpContext { get; }

        public HttpContextWrapper(HttpContext context)
        {
            HttpContext = context;
        }

        public Stream RequestBody => HttpContext?.Request?.Body;

        public string TryGetValueFromQueryString(string parameterName)
        {
            // c is a nullable StringValues, so it has no value when any step of the chain comes
            // back null.
            var c =
                HttpContext?.Request?.Query?
                    .ValueIf(query => query.ContainsKey(parameterName))?
                    .Let(query => query[parameterName])
                ;
            // The StringValues conversion joins repeated keys with commas, so ?a=1&a=2 yields
            // "1,2".
            return c.HasValue ? (string)c.Value : null;
        }

        public object TryGetValueFromUrlPath(string parameterName)
        {
            // Only names captured by the matched route are found, and the value comes back as the
            // raw route object rather than a string.
            return
                HttpContext
                    ?.GetRouteData()
                    ?.Values
                    ?.ValueIf(routeValues => routeValues.ContainsKey(parameterName))
                    ?.Let(routeValues => routeValues[parameterName])
                ;
        }

        public string TryGetValueFromHttpHeader(string parameterName)
        {
            var c =
                HttpContext?.Request?.Headers?
                    .ValueIf(header => header.ContainsKey(parameterName))?
                    .Let(header => header[parameterName])
                ;
            // Repeated headers come back comma-joined, as for the query string.
            return c.HasValue ? (string)c.Value : null;
        }

        public string TryGetValueFromFormData(string parameterName)
        {
            // HasFormContentType is checked first because reading Request.Form on a request
            // without a form content type throws.
            var c =
                HttpContext?.Request?
                    .ValueIf(req => req.HasFormContentType)?
                    .Let(rq => rq.Form)?
                    .ValueIf(form => form.ContainsKey(parameterName))?
                    .Let(form => form[parameterName])
                ;
            return c.HasValue ? (string)c.Value : null;
        }

        public string TryGetValueFromCookie(string parameterName)
        {
            return
                HttpContext?
                    .Request?
                    .Cookies?
                    .ValueIf(cookies => cookies.ContainsKey(parameterName))?
                    .Let(cookies => cookies[parameterName])
                ;
        }
        /// <summary>
        /// Requires a non-null HttpContext; the text is written to the response body with the
        /// default UTF-8 encoding.
        /// </summary>
        public Task WriteResponseAsync(string response) {
            return this.HttpContext.Response.WriteAsync(response);
        }
    }
}

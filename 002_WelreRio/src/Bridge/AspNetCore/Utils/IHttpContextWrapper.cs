/*
 * Puts the current HTTP exchange behind an interface, so callers can authenticate, read named
 * values from the query string, URL path, headers, form data or cookies, and set the response
 * status, headers and body without using the framework types directly.
 */
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace WelreRio.Bridge.AspNetCore.Utils {
    public interface IHttpContextWrapper {
        Task<bool>  AuthenticateAsync();
        Stream      RequestBody { get; }
        Stream      ResponseBody { get; }

        string      TryGetValueFromRequestQueryString(string parameterName);
        /// <summary>
        /// Unlike the other lookups, this returns object rather than string, so callers must cast
        /// the route value themselves.
        /// </summary>
        object      TryGetValueFromRequestUrlPath(string parameterName);
        string      TryGetValueFromRequestHttpHeader(string parameterName);
        string      TryGetValueFromRequestFormData(string parameterName);
        string      TryGetValueFromRequestCookie(string parameterName);

        void        SetResponseHttpHeaderValue(string headerName, string headerValue);

        /// <summary>
        /// Asynchronous, so callers should await it before the response completes.
        /// </summary>
        Task        WriteResponseToBodyAsync(string response);

        void SetResponseStatusCode(HttpStatusCode statusCode);
    }
}

/*
 * Abstracts an HTTP exchange: the raw request body, lookups by name in the query string, URL path,
 * headers, form data and cookies, and writing a response asynchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    public interface IHttpContext
    {
        Stream RequestBody { get; }
        string TryGetValueFromQueryString(string parameterName);
        /// <summary>
        /// Unlike the other lookups, this one returns object rather than string.
        /// </summary>
        object TryGetValueFromUrlPath(string parameterName);
        string TryGetValueFromHttpHeader(string parameterName);
        string TryGetValueFromFormData(string parameterName);
        string TryGetValueFromCookie(string parameterName);
        Task   WriteResponseAsync(string response);
    }
}

/*
 * Declares what the bridge needs from an HTTP request: the body stream, a lookup for a named
 * parameter in each request source, and asynchronous writing of a text reply.
 */
using System.Threading.Tasks;

namespace WelreRio.Bridge.AspNetCore
{
    public interface IHttpContext
    {
        System.IO.Stream RequestBody { get; }
        string TryGetValueFromQueryString(string parameterName);
        object TryGetValueFromUrlPath(string parameterName);
        string TryGetValueFromHttpHeader(string parameterName);
        string TryGetValueFromFormData(string parameterName);
        string TryGetValueFromCookie(string parameterName);
        Task WriteResponseAsync(string response);
    }
}

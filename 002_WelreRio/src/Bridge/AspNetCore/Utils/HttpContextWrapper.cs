using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using System.IO;
using WelreRio.Services.Configuration;
using System.Threading.Tasks;
using System.Net;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    /// <summary>
    /// A wrapper for ASP.Net Core <see cref="HttpContext"/> simplifying 
    /// for a wider list of parameter sources 
    /// </summary>
    public class HttpContextWrapper : IHttpContextWrapper
    {
        private readonly HttpContext m_httpContext;


        /// <summary>
        /// Creates an instance of http context wrapper
        /// </summary>
        /// <param name="context">Http context to wrap</param>
        public HttpContextWrapper(HttpContext context)
        {
            m_httpContext = context;
        }


        /// <summary>
        /// Asynchronously authenticates current user
        /// </summary>
        /// <returns>
        /// True is authentication succeed; otherwise false
        /// </returns>
        public async Task<bool> AuthenticateAsync()
        {
            // Uses the default authentication scheme configured for the application; no challenge
            // is issued here on failure.
            var authenticateResult = await m_httpContext.AuthenticateAsync();
            return authenticateResult.Succeeded;
        }


        /// <summary>
        /// Gets the stream of current http request body
        /// </summary>
        public Stream RequestBody => m_httpContext?.Request?.Body;


        /// <summary>
        /// Gets the stream of current http response body
        /// </summary>
        public Stream ResponseBody => m_httpContext?.Response?.Body;


        /// <summary>
        /// Gets the parameter value from http request query string
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <returns>
        /// The value of a parameter with given parameter name; 
        /// otherwise null
        /// </returns>
        public string TryGetValueFromRequestQueryString(string parameterName)
        {
            // Both a missing key and a null context give null; a key that repeats in the query
            // string comes back as its values converted to one string.
            return m_httpContext?.Request?.Query?
                .ValueIf(query => query.ContainsKey(parameterName))?
                .Let(query => query[parameterName]);
        }


        /// <summary>
        /// Gets the parameter value from request url path 
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <returns>
        /// The parameter value; otherwise null
        /// </returns>
        public object TryGetValueFromRequestUrlPath(string parameterName)
        {
            // Route values are untyped, so the value is returned as object and left for the caller
            // to convert.
            return m_httpContext?
                .GetRouteData()?
                .Values?
                .ValueIf(routeValues => routeValues.ContainsKey(parameterName))?
                .Let(routeValues => routeValues[parameterName]);
        }


        /// <summary>
        /// Gets the value from request http header
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <returns>
        /// The parameter value; otherwise null
        /// </returns>
        public string TryGetValueFromRequestHttpHeader(string parameterName)
        {
            // Header names are matched without regard to case by the ASP.NET Core header
            // dictionary.
            return m_httpContext?.Request?.Headers?
                .ValueIf(header => header.ContainsKey(parameterName))?
                .Let(header => header[parameterName]);
        }


        /// <summary>
        /// Gets the value from request form data
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <returns>
        /// The parameter value; otherwise null
        /// </returns>
        public string TryGetValueFromRequestFormData(string parameterName)
        {
            // Form is read only when the content type is form data, so a JSON or empty body gives
            // null instead of an exception from reading Form.
            return m_httpContext?.Request?
                .ValueIf(req=>req.HasFormContentType)?
                .Let(rq => rq.Form)?
                .ValueIf(form => form.ContainsKey(parameterName))?
                .Let(form => form[parameterName]);
        }


        /// <summary>
        /// Gets the paramter value from request cookie
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <returns>
        /// The parameter value; otherwise null
        /// </returns>
        public string TryGetValueFromRequestCookie(string parameterName)
        {
            return m_httpContext?.Request?.Cookies?
                .ValueIf(cookies => cookies.ContainsKey(parameterName))?
                .Let(cookies => cookies[parameterName]);
        }


        /// <summary>
        /// Sets the response http header value
        /// </summary>
        /// <param name="headerName">Header name</param>
        /// <param name="headerValue">Header value</param>
        public void SetResponseHttpHeaderValue(string headerName, string headerValue)
        {
            // Assigning replaces any earlier value of the header; it must happen before the body
            // is written, since headers are sent with the first write.
            m_httpContext.Response.Headers[headerName] = headerValue;
        }


        /// <summary>
        /// Asynchronously writes the response to the response body
        /// </summary>
        /// <param name="response">The response to write</param>
        /// <returns>
        /// A task of response generation job
        /// </returns>
        public Task WriteResponseToBodyAsync(string response)
            => m_httpContext.Response.WriteAsync(response);


        /// <summary>
        /// Sets the status code to the response
        /// </summary>
        /// <param name="statusCode"></param>
        public void SetResponseStatusCode(HttpStatusCode statusCode)
        {
            // The status code must be set before WriteResponseToBodyAsync, because once the
            // response has started it can no longer change.
            m_httpContext.Response.StatusCode = (int)statusCode;
        }
    }
}

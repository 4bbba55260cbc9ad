/*
 * This rewrite rule collapses repeated slashes in the request path, so /a//b/ becomes /a/b, and
 * paths without // are left untouched.
 */
using Microsoft.AspNetCore.Rewrite;

namespace Bridge.AspNetCore
{
    public class RewriteRouteRules
    {
        public static void SkipDoubleSlashes(RewriteContext context)
        {
            var request = context.HttpContext.Request;

            if (request.Path.Value.Contains("//"))
            {

                string[] uriTokens = request.Path.Value.Split('/', System.StringSplitOptions.RemoveEmptyEntries);
                request.Path = "/" + string.Join("/", uriTokens);
            }
        }
    }
}

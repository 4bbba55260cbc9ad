/*
 * Rewrite rule that collapses doubled slashes in the incoming request path before routing sees it.
 */
using Microsoft.AspNetCore.Rewrite;
using System;

namespace WelreRio.Bridge.AspNetCore
{
    public class RewriteRouteRules
    {

        public static void SkipDoubleSlashes(RewriteContext context)
        {
            var request = context.HttpContext.Request;

            if (request.Path.Value.Contains("//"))
            {
                // Example: "/a//b" trims to "a//b", splits into "a" and "b", and becomes "/a/b".
                var parts = request.Path.Value.TrimStart('/').Split("//", StringSplitOptions.RemoveEmptyEntries);
                request.Path = "/" + String.Join("/", parts);
            }
        }
    }
}

/*
 * Builds route URL templates and formats job results or exceptions as response text.
 * GetRouteUrlPath appends one required segment per url-path parameter to the route path. It then
 * appends optional segments for anywhere parameters and, when the route inherits from its service,
 * for that service's non-stream inputs. The CreateResponse overloads choose XML when Format is
 * "xml" and JSON otherwise, and JobPresentationHelper does the rendering.
 */
using System.Linq;
using System.Collections.Generic;
using WelreRio.AspNetCoreBridge.Configuration;
using WelreRio.AspNetCoreBridge.Response;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using System.Text;

namespace WelreRio.Bridge.AspNetCore
{
    public static class JobResponseHelper
    {
        public static string GetRouteUrlPath(Route route, WebBridgeConfiguration configuration)
        {
            // A null Parameters makes the chain null, so ?? substitutes an empty sequence.
            var routePathVariables =
                route.Parameters
                    ?.Parameter
                    .Where(p => p.ReadFrom == "url-path")
                    .Select(p => p.Name)
                ?? Enumerable.Empty<string>();
            var anywhereRouteParams =
                route.Parameters
                    ?.Parameter
                    .Where(p => p.ReadFrom == "anywhere")
                    .Select(p => p.Name)
                ?? Enumerable.Empty<string>();
            // Applies only when InheritFromService is set and a service named like route.Service
            // exists, the first match winning. Except drops inputs the route already declares and
            // any duplicate names, so each name yields one segment.
            var serviceParams =
                route
                    .ValueIf(r => r.InheritFromService)
                    ?.Let(r =>
                        configuration.Services.Service.FirstOrDefault(svc => svc.Name == route.Service)
                            ?.Let(svc => new { route = r, service = svc })
                    )
                    ?.Let(routeServiceRecord =>
                        routeServiceRecord.service.Inputs
                        ?.Let(inputs =>
                            inputs
                                .Input
                                .Where(inp => inp.ChannelType != "Stream")
                                .Select(inp => inp.Name)
                                .Except(
                                    routeServiceRecord.route.Parameters?.Parameter?.Select(p => p.Name)
                                    ?? Enumerable.Empty<string>()
                                )
                        )
                    )
                ?? Enumerable.Empty<string>();

            // Required segments come first in declaration order, e.g. Path "/jobs" with url-path
            // parameter id gives "/jobs/{id}".
            var urlPathBuilder =
                routePathVariables
                    .Aggregate(
                        new StringBuilder(route.Path),
                        (strBuilder, p) => strBuilder.Append($"/{{{p}}}")
                    );

            // Optional segments go after all required ones, because a route template cannot have a
            // required segment after an optional one. Continuing the example, anywhere parameter x
            // and service input y give "/jobs/{id}/{x?}/{y?}".
            var urlPath =
                anywhereRouteParams.Concat(serviceParams)
                    .Aggregate(urlPathBuilder, (sb, p) => sb.Append($"/{{{p}?}}"))
                    .ToString()
             ;

            return urlPath;
        }

        public static string CreateResponse(Job job, Properties properties)
        {
            // If properties or its Property list is null, propertyNames is null and is passed on
            // to the presentation helper as is.
            var propertyNames =
                properties
                    ?.Property
                    ?.Select(p => p.Name)
                    .ToArray()
                    ;

            var resposeFormat = properties?.Format;

            // The comparison is case-sensitive, so anything but exactly "xml", including null,
            // renders JSON.
            switch (resposeFormat)
            {
                case "xml":
                    return global::Bridge.AspNetCore.JobPresentationHelper.ToXmlResponse(job, propertyNames);
                default:
                    return global::Bridge.AspNetCore.JobPresentationHelper.ToJsonResponse(job, propertyNames);
            }
        }

        public static string CreateResponse(System.Exception ex, Properties properties)
        {
            var resposeFormat = properties?.Format;

            switch (resposeFormat)
            {
                case "xml":
                    // The cast null selects the helper overload taking IEnumerable<LogEntry> and
                    // supplies no log entries.
                    return global::Bridge.AspNetCore.JobPresentationHelper.ToXmlResponse(ex, (IEnumerable<LogEntry>)null);
                default:
                    return global::Bridge.AspNetCore.JobPresentationHelper.ToJsonResponse(ex, (IEnumerable<LogEntry>)null);
            }
        }
    }
}

using WelreRio.AspNetCoreBridge.Response;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Services.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    /// <summary>
    /// Builds route templates and formats job results and errors; every "xml" check is
    /// case-sensitive and any other format value, including null, falls back to JSON.
    /// </summary>
    public static class JobResponseHelper
    {
        /// <summary>
        ///  Generates a route Url path from a Route <br />
        /// eg "/private-wcf-in/wcf/{receviedData}"
        /// </summary>
        /// <param name="route"></param>
        /// <returns></returns>
        public static string GetRouteUrlPath(Route route, WebBridgeConfiguration configuration)
        {
            // Parameters, the Url inputs only
            var parametersInUrlPath = route.Parameters?.Parameter
                .Where(p => p.ReadFrom == "url-path")
                .Select(p => p.Name) ?? Enumerable.Empty<string>();
            // Parameters, read from anywhere
            var parametersInAnywhere = route.Parameters?.Parameter
                .Where(p => p.ReadFrom == "anywhere")
                .Select(p => p.Name) ?? Enumerable.Empty<string>();

            // Exposed inputs, not already covered by Parameters.
            IEnumerable<string> unassignedExposedInputs = route.ValueIf(r => r.InheritFromService)?
                .Let(r =>
                {
                    // The service of the route, if configured.
                    var service = configuration.Services.Service.FirstOrDefault(svc => svc.Name == route.Service);
                    // A route that inherits from an unknown service adds no optional segments
                    // instead of failing.
                    if (service == null)
                        return null;
                    return service.Let(svc => new { route = r, service = svc });
                })?
                .Let(routeServiceRecord =>
                {
                    // Service input names
                    var inputNames = routeServiceRecord.service.Inputs?
                        .Input
                        .Where(inp => inp.ChannelType != "Stream")
                        .Select(inp => inp.Name);

                    // Route inputs that are covered by a Parameter configuration
                    var coveredInputsNames = routeServiceRecord.route.Parameters?.Parameter?.Select(p => p.Name)
                        ?? Enumerable.Empty<string>();

                    // The rest of the route inputs.
                    return inputNames?.Except(coveredInputsNames);
                });

            // Null here means no inheritance, no matching service or no inputs; all of these add
            // nothing to the path.
            unassignedExposedInputs = unassignedExposedInputs ?? Enumerable.Empty<string>();

            // Aggregate service url from its parameters and exposed inputs.
            return parametersInUrlPath
                // Aggregate route and url-path parameters
                .Aggregate(new StringBuilder(route.Path), (strBuilder, p) => strBuilder.Append("/{" + p + "}"))
                // Aggregate url parameters
                .Let(builder => parametersInAnywhere
                    .Concat(unassignedExposedInputs)
                    // Aggregate route and properties name with an optional flag ( "/path/{name?}" )
                    .Aggregate(builder, (strBuilder, p) => strBuilder.Append("/{" + p + "?}"))
                    .ToString()
                );
        }

        /// <summary>
        /// Creates the Properties response required for JobResponseType.Properties
        /// </summary>
        /// <param name="job"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        public static string CreatePropertiesResponse(Services.Job job, DataModel.Configuration.Properties properties)
        {
            // Property names
            var propertyNames = properties?.Property?
                .Select(p => p.Name)
                .ToArray();

            // Only the exact value "xml" selects XML; a missing Properties object still yields a
            // JSON response, with null property names.
            switch (properties?.Format)
            {
                case "xml":
                    return JobPresentationHelper.ToXmlResponse(job, propertyNames);
                default:
                    return JobPresentationHelper.ToJsonResponse(job, propertyNames);
            }
        }

        /// <summary>
        /// Creates the error response in either format json or xml
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        public static string CreateErrorResponse(Exception ex, DataModel.Configuration.Properties properties)
        {
            // Errors follow the same format choice as successful responses, so a client always
            // gets the format the route declares.
            switch (properties?.Format)
            {
                case "xml":
                    // The cast selects the overload taking log entries; a bare null would be
                    // ambiguous between overloads.
                    return JobPresentationHelper.ToXmlResponse(ex, (IEnumerable<LogEntry>)null);
                default:
                    return JobPresentationHelper.ToJsonResponse(ex, (IEnumerable<LogEntry>)null);
            }
        }
    }
}

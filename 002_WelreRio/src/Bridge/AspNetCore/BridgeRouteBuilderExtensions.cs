/*
 * Registers ASP.NET Core routes from a bridge configuration, and each route turns an HTTP request
 * into a job run through an ExecutionContext. MapRoutesFromConfiguration adds a handler for every
 * configured route. Each handler checks authentication when the route asks for it, launches
 * runners, creates a job and fills its inputs from the request through SetupJobParameters. It then
 * either hands the response body to the job as an output, or submits the job, optionally waits,
 * and writes a response built by JobResponseHelper. Submission failures and other exceptions
 * inside the handler become responses instead of escaping.
 */
using System;
using System.Net;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelreRio.AspNetCoreBridge.Configuration;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using log4net;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Route = WelreRio.AspNetCoreBridge.Configuration.Route;

namespace WelreRio.Bridge.AspNetCore
{
    public static class BridgeRouteBuilderExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BridgeRouteBuilderExtensions));

        /// <summary>
        /// Aggregate threads the same builder through every route in configuration order and
        /// returns it for chaining; an empty route list returns the builder untouched.
        /// </summary>
        public static IRouteBuilder MapRoutesFromConfiguration(this IRouteBuilder routeBuilder,
            WebBridgeConfiguration configuration, ExecutionContext executionContext)
        {
            return configuration.Routing.Route.Aggregate(routeBuilder,
                (rb, route) => rb._MapRoute(route, configuration, executionContext));
        }

        /// <summary>
        /// Path is concatenated straight after "preview", so a Path of "/orders" gives the template
        /// "preview/orders/{route}" with "/orders" as the default route value, served by the
        /// ExecutePackage controller's Index action.
        /// </summary>
        public static IRouteBuilder MapWebPreviewForRoute(this IRouteBuilder routeBuilder, Route route)
        {
            return routeBuilder.MapRoute(
                $"preview/{route.Path}",
                $"preview{route.Path}/{{route}}",
                new {controller = "ExecutePackage", action = "Index", route = route.Path});
        }

        private static IRouteBuilder _MapRoute(this IRouteBuilder routeBuilder, Route route,
            WebBridgeConfiguration configuration, ExecutionContext executionContext)
        {
            // The handler produces a Task<Task>; Unwrap yields a task that finishes only when the
            // inner response write finishes, so the request is not completed early.
            return routeBuilder.MapVerb(route.Method,
                JobResponseHelper.GetRouteUrlPath(route, configuration),
                context => _CreateRouteResponse(route, new HttpContextWrapper(context), configuration,
                    executionContext).Unwrap());
        }

        /// <summary>
        /// The outer task covers authentication and job submission; the returned inner task is the
        /// response write (or an already completed task).
        /// </summary>
        private static async Task<Task> _CreateRouteResponse(Route route, HttpContextWrapper context,
            WebBridgeConfiguration configuration, ExecutionContext executionContext)
        {
            try
            {
                // A failed authentication returns 401 with no body and no job is ever created.
                if (route.AuthRequired)
                {
                    Log.Debug("Auth required, running authentication ...");
                    var auth = await context.HttpContext.AuthenticateAsync();

                    if (!auth.Succeeded)
                    {
                        Log.Debug("Auth failed.");
                        return _ResponseWithStatusCode(context, HttpStatusCode.Unauthorized);
                    }
                }

                Log.Debug("Launching runners ...");
                executionContext.LaunchRunners(15000);
                Log.Debug("Creating job ...");

                // The job is disposed when this block exits, on the streaming path as well as
                // after the normal response is written.
                using (var job = executionContext.CreateJob(route.Service))
                {
                    Log.Debug("Setup job parameters ...");
                    SetupJobParameters(job, context, route, configuration);

                    // With a StreamOutput configured, the rest of this block (waiting and the
                    // JobResponseHelper response) is skipped.
                    var output = route.Response?.StreamOutput;
                    if (output != null)
                    {
                        return _CreateOutputStreamResponse(job, executionContext, output, context);
                    }

                    Log.Debug("Submitting job ...");
                    // A false result throws JobExecutionException, which the first catch turns
                    // into a response built from the job.
                    if (!executionContext.SubmitJob(job, false))
                    {
                        Log.Error("Error submitting job ...");
                        throw new JobExecutionException(job);
                    }

                    // WaitResultTimeout is scaled by 1000, so 30 is passed to WaitResult as 30000.
                    var resultJob = route.WaitResult
                        ? ExecutionContext.WaitResult(job, route.WaitResultTimeout * 1000)
                        : job;

                    // If waiting yields null, the submitted job itself is used so a response can
                    // still be built.
                    resultJob = resultJob ?? job;
                    var jobResponse = JobResponseHelper.CreateResponse(resultJob, route.Response?.Properties);
                    Log.DebugFormat("Job executed successfully (result job status {0}). Writing response...",
                        resultJob.Status);
                    return context.WriteResponseAsync(jobResponse);
                }
            }
            catch (JobExecutionException ex)
            {
                // Errors raised by job submission are answered with a response derived from the
                // job's own state.
                var ourResponse = JobResponseHelper.CreateResponse(ex.Job, route.Response?.Properties);
                return context?.WriteResponseAsync(ourResponse);
            }
            catch (Exception e)
            {
                // Any other failure, including a missing parameter from SetupJobParameters, is
                // logged and answered with a response built from the exception.
                Log.Error("Unexpected failure processing request", e);
                var ourResponse = JobResponseHelper.CreateResponse(e, route.Response?.Properties);
                return context?.WriteResponseAsync(ourResponse);
            }
        }

        /// <summary>
        /// Header names written by the streaming path.
        /// </summary>
        internal static class Consts
        {
            internal const string ContentTypeAttributeName = "content-type";
            internal const string ContentDispositionAttributeName = "content-disposition";
        }

        /// <summary>
        /// Headers are set before the body is attached, because ASP.NET Core cannot change headers
        /// once the body starts being sent. The response body is handed to the job as the output
        /// named by OutputServiceParameterName, and a completed task is returned since nothing is
        /// left to write here.
        /// </summary>
        static Task _CreateOutputStreamResponse(Job job, ExecutionContext executionContext,
            StreamOutput output, HttpContextWrapper context)
            {
                Log.Debug("Creating and attaching output ...");
                var response = context.HttpContext.Response;
                response.Headers[Consts.ContentTypeAttributeName] = output.ContentType;
                response.Headers[Consts.ContentDispositionAttributeName] = output.ContentDisposition;
                var outputServiceParameterName = output.OutputServiceParameterName;
                job.AttachOutput(outputServiceParameterName, response.Body);

                Log.Debug("Submitting job ...");
                if (!executionContext.SubmitJob(job, true))
                {
                    Log.Error("Error submitting job.");
                    throw new JobExecutionException(job);
                }
                return Task.CompletedTask;
            }

        static Task _ResponseWithStatusCode(HttpContextWrapper context, HttpStatusCode statusCode)
        {
            // Only the status code is set; no body is written, and a null context or response is
            // skipped.
            context?.HttpContext?.Response?.Let(response => response.StatusCode = (int)statusCode);
            return Task.CompletedTask;
        }

        private static string _GetServiceParameterName(Parameter parameter)
        {
            // An empty ServiceParameterName counts as absent: Name "id" with ServiceParameterName
            // "" gives "id".
            return string.IsNullOrEmpty(parameter.ServiceParameterName)
                ? parameter.Name
                : parameter.ServiceParameterName;
        }

        /// <summary>
        /// Inputs are set in three stages, in order: the route's explicit parameters, then inputs
        /// inherited from the named service, then the request body.
        /// </summary>
        public static void SetupJobParameters(Job job, IHttpContext context, Route route, WebBridgeConfiguration configuration)
        {
            Log.Debug("Setting parameters...");

            // A missing parameter list becomes an empty array, so the loop and the later Except
            // both work.
            var parameters = route.Parameters?.Parameter?.ToArray() ?? new Parameter[0];
            foreach (var parameter in parameters)
            {
                var parameterName = _GetServiceParameterName(parameter);
                // A value from the request wins over DefaultValue; when both exist, a warning is
                // logged and the default is ignored.
                var parameterSet = _TrySetJobParameter(job, parameterName, parameter.ReadFrom, context);
                
                if (parameter.DefaultValue != null)
                {
                    if (!parameterSet)
                    {
                        Log.DebugFormat("Setting '{0}' to '{1}' using default value.", parameterName, parameter.DefaultValue);
                        job.SetInput(parameterName, parameter.DefaultValue);
                    }
                    else
                    {
                        Log.WarnFormat("The parameter '{0}' value is set by the incoming request. The default value will be ignored.", parameterName);
                    }
                }
                
                // A parameter with neither a request value nor a default fails the whole setup.
                if (!parameterSet && parameter.DefaultValue == null)
                {
                    throw new InvalidOperationException($"Missing parameter '{parameterName}'!");
                }
            }

            if (route.InheritFromService)
            {
                Log.Debug("Setting implicit parameters (inherited from service)...");

                // The service is matched by exact name against route.Service, and the first match
                // wins.
                var service = configuration.Services?.Service?
                    .FirstOrDefault(svc => svc.Name == route.Service);

                if (service == null)
                {
                    throw new InvalidOperationException($"ERROR: Service not found ({route.Service})!");
                }

                // Non-stream service inputs whose names are not already covered by an explicit
                // parameter are looked up in the request. With inputs a, b, c and an explicit
                // parameter mapped to b, only a and c are tried. Unlike explicit parameters,
                // missing ones are skipped silently.
                var inheritedSetParameters = service.Inputs?.Input?
                    .Where(inp => inp.ChannelType != "Stream")
                    .Select(inp => inp.Name)
                    .Except(
                        parameters.Select(_GetServiceParameterName)) ??
                                             Enumerable.Empty<string>();


                foreach (var parameter in inheritedSetParameters)
                {
                    // "anywhere" matches no case in _TrySetJobParameter, so every request source
                    // is tried in turn.
                    _TrySetJobParameter(job, parameter, "anywhere", context);
                }

                // The ValueIf condition checks that the route does not declare a "stream" request
                // body; that case is set by the RequestBody block below. Otherwise the first
                // Stream input receives the raw request body.
                var streamInput = service.Inputs?.Input?
                    .ValueIf(_ => route.RequestBody == null || route.RequestBody.ParameterType != "stream")?
                    .FirstOrDefault(inp => inp.ChannelType == "Stream");

                streamInput?.Apply(inp => job.SetInput(inp.Name, context.RequestBody));
            }

            // "stream" passes the body stream itself and "text" reads the whole body into a
            // string. Any other ParameterType sets nothing.
            route.RequestBody?.Apply(input =>
            {
                switch (input.ParameterType)
                {
                    case "stream":
                        job.SetInput(input.ServiceParameterName, context.RequestBody);
                        break;
                    case "text":
                        var reader = new StreamReader(context.RequestBody);
                        job.SetInput(input.ServiceParameterName, reader.ReadToEnd());
                        break;
                }
            });
        }

        /// <summary>
        /// readFrom is matched exactly and case-sensitively. Any other value, including null, tries
        /// query string, URL path, header, form data and cookie in that order, and || stops at the
        /// first source that supplies a value.
        /// </summary>
        private static bool _TrySetJobParameter(Job job, string parameterName, string readFrom, IHttpContext context)
        {
            switch (readFrom)
            {
                case "querystring":
                    return _TrySetJobParameterFromQueryString(job, parameterName, context);
                case "url-path":
                    return _TrySetJobParameterFromUrlPath(job, parameterName, context);
                case "http-header":
                    return _TrySetJobParameterFromHttpHeader(job, parameterName, context);
                case "form-data":
                    return _TrySetJobParameterFromFormData(job, parameterName, context);
                case "cookie":
                    return _TrySetJobParameterFromCookie(job, parameterName, context);
                default:
                    return _TrySetJobParameterFromQueryString(job, parameterName, context)
                           || _TrySetJobParameterFromUrlPath(job, parameterName, context)
                           || _TrySetJobParameterFromHttpHeader(job, parameterName, context)
                           || _TrySetJobParameterFromFormData(job, parameterName, context)
                           || _TrySetJobParameterFromCookie(job, parameterName, context);
            }
        }

        /// <summary>
        /// Each lookup helper returns true only when the context yields a value, which is then set
        /// on the job and logged. A null lookup falls through ?? to false.
        /// </summary>
        private static bool _TrySetJobParameterFromQueryString(Job job, string parameterName, IHttpContext context)
        {
            return
                context?.TryGetValueFromQueryString(parameterName)?.Apply(
                    (string val) =>
                    {
                        job.SetInput(parameterName, val);
                        Log.DebugFormat("Parameter '{0}' set to '{1}' from querystring.", parameterName, val);
                    })?.Let(_ => true) ?? false;
        }

        /// <summary>
        /// Reads the value from the route's URL path values under the service parameter name.
        /// </summary>
        private static bool _TrySetJobParameterFromUrlPath(Job job, string parameterName, IHttpContext context)
        {
            return
                context?.TryGetValueFromUrlPath(parameterName)?.Apply(
                    (val) =>
                    {
                        job.SetInput(parameterName, val);
                        Log.DebugFormat("Parameter '{0}' set to '{1}' from url-path.", parameterName, val);
                    })?.Let(_ => true) ?? false;
        }

        /// <summary>
        /// Reads the value from a request header of the same name.
        /// </summary>
        private static bool _TrySetJobParameterFromHttpHeader(Job job, string parameterName, IHttpContext context)
        {
            return
                context?.TryGetValueFromHttpHeader(parameterName)?.Apply(
                    (val) =>
                    {
                        job.SetInput(parameterName, val);
                        Log.DebugFormat("Parameter '{0}' set to '{1}' from http-header.", parameterName, val);
                    })?.Let(_ => true) ?? false;
        }

        /// <summary>
        /// Reads the value from a posted form field of the same name.
        /// </summary>
        private static bool _TrySetJobParameterFromFormData(Job job, string parameterName, IHttpContext context)
        {
            return
                context.TryGetValueFromFormData(parameterName)?.Apply(
                    (val) =>
                    {
                        job.SetInput(parameterName, val);
                        Log.DebugFormat("Parameter '{0}' set to '{1}' from form-data.", parameterName, val);
                    })?.Let(_ => true) ?? false;
        }
        
        /// <summary>
        /// Reads the value from a request cookie of the same name, the last source tried on the
        /// fallback chain.
        /// </summary>
        private static bool _TrySetJobParameterFromCookie(Job job, string parameterName, IHttpContext context)
        {
            return
                context?.TryGetValueFromCookie(parameterName)?.Apply(
                                (val) =>
                {
                    job.SetInput(parameterName, val);
                    Log.DebugFormat("Parameter '{0}' set to '{1}' from cookies.", parameterName, val);
                })?.Let(_ => true) ?? false;
        }
    }
}

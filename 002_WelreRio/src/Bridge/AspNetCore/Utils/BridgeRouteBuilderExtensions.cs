/*
 * Turns the configured routes into ASP.NET Core endpoints that run a service job for each HTTP
 * request. MapRoutesFromConfiguration registers one handler per route. The handler optionally
 * authenticates, then fills the job's inputs from the query string, URL path, headers, form data,
 * cookies, defaults and the request body. It then either streams a job output straight into the
 * response or submits the job and writes a custom templated response or a properties response.
 * Failures are turned into status codes: 400 for route errors, 500 for job and unexpected errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using log4net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Route = WelreRio.Bridge.AspNetCore.DataModel.Configuration.Route;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    public static class BridgeRouteBuilderExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BridgeRouteBuilderExtensions));

        public static IRouteBuilder MapRoutesFromConfiguration( this IRouteBuilder routeBuilder, WebBridgeConfiguration configuration, IExecutionContext executionContext )
        {
            // Aggregate passes the same builder through every route, so each route is registered
            // once, in configuration order. A null configuration yields null rather than the
            // builder.
            return configuration?.Routing.Route.Aggregate( routeBuilder, ( rb, route ) => rb._MapRoute( route, configuration, executionContext ) );
        }
        public static IRouteBuilder MapWebPreviewForRoute(this IRouteBuilder routeBuilder, Route route)
        {
            // For a route whose Path is "/orders", the template becomes "preview/orders/{route}",
            // and the route value defaults to "/orders" when no segment is given.
            return routeBuilder.MapRoute( "preview/" + route.Path, "preview" + route.Path + "/{route}", new {
                controller = "ExecutePackage",
                action = "Index",
                route = route.Path
            } );
        }

        private static IRouteBuilder _MapRoute( this IRouteBuilder routeBuilder, Route route, WebBridgeConfiguration configuration, IExecutionContext executionContext )
        {
            // The handler is bound to the route's HTTP verb. Each request wraps the raw
            // HttpContext so the rest of the pipeline works only through IHttpContextWrapper.
            return routeBuilder.MapVerb( route.Method, JobResponseHelper.GetRouteUrlPath( route, configuration ), context =>
                _HandleHttpRequest( route, new HttpContextWrapper( context ), configuration, executionContext ) );
        }

        /// <summary>
        /// Runs the whole request in this order: authenticate, launch runners, create the job, set
        /// its inputs, then produce the response. Exceptions raised anywhere in that sequence,
        /// including in parameter setup, are caught below and mapped to a status code.
        /// </summary>
        private static async Task<Task> _HandleHttpRequest( Route route, IHttpContextWrapper context, WebBridgeConfiguration configuration, IExecutionContext executionContext )
        {
            try
            {
                if ( route.AuthRequired )
                {
                    Log.Debug( "Auth required, running authentication ..." );
                    if ( !await context.AuthenticateAsync() )
                    {
                        Log.Debug( "Auth failed." );
                        // A failed authentication ends the request with 401 and an empty body; no
                        // job is created.
                        return _CreateEmptyResponseWithStatusCode( context, HttpStatusCode.Unauthorized );
                    }
                }

                Log.Debug( "Launching runners ..." );
                executionContext.LaunchRunners( 15000 );

                Log.Debug( "Creating job ..." );
                // The job is disposed when this block exits, including the early stream-output
                // return and any exception path.
                using ( var job = executionContext.CreateJob( route.Service ) )
                {

                    Log.Debug( "Setting up job parameters ..." );
                    await SetupJobParameters( job, context, route, configuration );

                    var output = route.Response?.StreamOutput;
                    // With a stream output, the job runs synchronously while writing into the
                    // response body, so the custom and properties responses below are never
                    // reached for this route.
                    if ( output != null )
                    {
                        return _CreateOutputStreamResponse( job, executionContext, output, context );
                    }

                    Log.Debug( "Submitting job ..." );
                    // The second argument is the synchronized flag, so here the job is submitted
                    // without blocking; waiting, if any, happens on the next line.
                    if ( !executionContext.SubmitJob( job, false ) )
                    {
                        Log.Error( "Error submitting job ..." );
                        throw new JobExecutionException( job );
                    }


                    // The wait timeout is configured in seconds and multiplied by 1000, so a value
                    // of 30 becomes 30000. When the route does not wait, or the wait returns null,
                    // the submitted job itself is used for the response.
                    var resultJob = (route.WaitResult ? ExecutionContext.WaitResult( job, route.WaitResultTimeout * 1000 ) : job) ?? job;

                    var customResponse = route.Response?.CustomResponse;
                    // A custom response takes precedence over a properties response. If neither is
                    // configured, nothing is written and the default status is left in place.
                    if ( customResponse != null )
                    {
                        await _CreateCustomResponse( resultJob, route, context );
                        return Task.CompletedTask;
                    }

                    if ( route.Response?.Properties != null )
                    {
                        await _CreatePropertiesResponse( route, context, resultJob );
                        return Task.CompletedTask;
                    }

                    return Task.CompletedTask;
                }
            }
            catch ( RouteException ex )
            {
                // RouteException comes from parameter setup, for example a required parameter
                // absent from the request, so it is reported as a client error.
                await _CreateErrorResponse( route, context, ex, HttpStatusCode.BadRequest );
                return Task.CompletedTask;
            }
            catch ( JobExecutionException ex )
            {
                // The status must be set before the body is written. The body then carries the
                // failed job's properties, just as a successful run would.
                context.SetResponseStatusCode( HttpStatusCode.InternalServerError );
                await _CreatePropertiesResponse( route, context, ex.Job );
                return Task.CompletedTask;
            }
            catch ( Exception ex )
            {
                Log.Error( "Unexpected failure processing request", ex );
                await _CreateErrorResponse( route, context, ex, HttpStatusCode.InternalServerError );
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// The body comes from the exception together with the route's configured properties, so
        /// error output follows the same property layout as success output.
        /// </summary>
        private static Task _CreateErrorResponse( Route route, IHttpContextWrapper context, Exception ex,
            HttpStatusCode statusCode )
        {
            context.SetResponseStatusCode( statusCode );
            string responseMessage = JobResponseHelper.CreateErrorResponse( ex, route.Response?.Properties );
            return context.WriteResponseToBodyAsync( responseMessage );
        }

        private static Task _CreatePropertiesResponse( Route route, IHttpContextWrapper context, Job resultJob)
        {
            string responseMessage = JobResponseHelper.CreatePropertiesResponse(resultJob, route.Response?.Properties);
            Log.DebugFormat("Job executed successfully (result job status {0}). Writing response...", resultJob.Status);
            return context.WriteResponseToBodyAsync( responseMessage );
        }

        /// <summary>
        /// Headers are set before the output is attached, because ASP.NET Core cannot change
        /// headers once the response body has started streaming.
        /// </summary>
        private static Task _CreateOutputStreamResponse( Job job, IExecutionContext executionContext, StreamOutput output,
            IHttpContextWrapper context )
        {
            Log.Debug( "Creating and attaching output ..." );
            context.SetResponseHttpHeaderValue( Consts.ContentTypeAttributeName, output.ContentType );
            context.SetResponseHttpHeaderValue( Consts.ContentDispositionAttributeName, output.ContentDisposition );
            var outputName = output.OutputServiceParameterName;
            job.AttachOutput( outputName, context.ResponseBody );

            Log.Debug( "Submitting job ..." );
            if ( !executionContext.SubmitJob( job, synchronized: true ) )
            {
                Log.Error( $"Error submitting job." );
                throw new JobExecutionException( job );
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Explicit route parameters are set first, then inputs inherited from the service, then
        /// the request body. A later step can therefore set an input name that an earlier step
        /// already set.
        /// </summary>
        public static async Task SetupJobParameters( Job job, IHttpContextWrapper context, Route route, WebBridgeConfiguration configuration )
        {
            Log.Debug( "Setting parameters..." );

            // A route without a parameters section yields an empty array, so the loop is skipped
            // and nothing can raise a missing-parameter error.
            var parameters = route.Parameters?.Parameter?.ToArray() ?? Array.Empty<Parameter>();

            foreach ( var parameter in parameters )
            {
                var parameterName = ParametersHelper.GetParameterName( parameter );
                var parameterFound = _TrySetJobParameter( job, parameterName, parameter.ReadFrom, context );
                // There are three outcomes. A value found in the request wins over any default,
                // and a warning is logged. A value not found but with a default uses the default.
                // A value neither found nor defaulted raises RouteException, which becomes a 400.
                if ( parameter.DefaultValue != null )
                {
                    if ( !parameterFound )
                    {
                        Log.DebugFormat( "Setting '{0}' to '{1}' using default value.", parameterName, parameter.DefaultValue );
                        job.SetInput( parameterName, parameter.DefaultValue );
                    }
                    else
                    {
                        Log.WarnFormat( "The parameter '{0}' value is set by the incoming request. The default value will be ignored.", parameterName );
                    }
                }

                if ( !parameterFound && parameter.DefaultValue == null )
                {
                    throw new RouteException( $"Missing parameter '{parameterName}'!" );
                }
            }

            if ( route.InheritFromService )
            {
                Log.Debug( "Setting implicit parameters (inherited from service)..." );

                // An unknown service name throws InvalidOperationException, which the handler's
                // generic catch turns into a 500.
                var service = configuration.Services?.Service?.FirstOrDefault(svc => svc.Name == route.Service)
                    ?? throw new InvalidOperationException($"ERROR: Service not found ({route.Service})!");

               // Selects the service's non-stream inputs that the route did not already declare.
               // Each is searched for through every request source; a missing one is skipped
               // silently, with no error and no default.
               var parametersNames = service.Inputs?.Input?.Where(inp => inp.ChannelType != "Stream")?.Select(inp => inp.Name)?.Except(
                        parameters.Select(ParametersHelper.GetParameterName)) ?? Enumerable.Empty<string>();

                foreach ( var name in parametersNames )
                {
                    _TrySetJobParameter( job, name, "anywhere", context );
                }

                // Only when the route's own body is not declared as a stream does the first
                // service input with the "Stream" channel type receive the raw request body
                // stream.
                service.Inputs?.Input?.ValueIf( c => route.RequestBody == null || route.RequestBody.ParameterType != "stream" )?.
                    FirstOrDefault( inp => inp.ChannelType == "Stream" )?.
                        Apply( inp => job.SetInput(inp.Name, context.RequestBody ) );
            }

            // "stream" hands the body stream itself to the job. "text" reads the whole body into a
            // string first. Any other value, or no request body configuration, leaves the body
            // unused.
            switch ( route.RequestBody?.ParameterType )
            {
                case "stream":
                    job.SetInput( route.RequestBody.ServiceParameterName, context.RequestBody );
                    break;
                case "text":
                {
                    var body = await new StreamReader(context.RequestBody).ReadToEndAsync();
                    job.SetInput(route.RequestBody.ServiceParameterName, body);
                }
                    break;
            }
        }

        /// <summary>
        /// Returns true only when a value was found and set as a job input. Any readFrom value not
        /// listed, including null and "anywhere", falls to the default branch, which tries every
        /// source in order and stops at the first hit.
        /// </summary>
        private static bool _TrySetJobParameter( Job job, string parameterName, string readFrom, IHttpContextWrapper context )
        {
            switch ( readFrom )
            {
                case "querystring":
                    return _TrySetJobParameterFromQueryString(job, parameterName, context);

                case "url-path":
                    return _TrySetJobParameterFromUrlPath( job, parameterName, context );

                case "http-header":
                    return _TrySetJobParameterFromHttpHeader( job, parameterName, context );

                case "form-data":
                    return _TrySetJobParameterFromFormData( job, parameterName, context );

                case "cookie":
                    return _TrySetJobParameterFromCookie( job, parameterName, context );

                default:
                {
                    if ( _TrySetJobParameterFromQueryString( job, parameterName, context ) )
                        return true;

                    if ( _TrySetJobParameterFromUrlPath( job, parameterName, context ) )
                        return true;

                    if ( _TrySetJobParameterFromHttpHeader( job, parameterName, context ) )
                        return true;

                    if ( _TrySetJobParameterFromFormData( job, parameterName, context ) )
                        return true;

                    return _TrySetJobParameterFromCookie( job, parameterName, context );
                }
            }
        }

        private static bool _TrySetJobParameterFromQueryString( Job job, string parameterName, IHttpContextWrapper context )
        {
            // A null lookup short-circuits the ?. chain to false. Otherwise the value passes
            // through Apply, which holds the SetInput call and the log line, and Let maps it to
            // true. The four sibling methods below follow the same shape.
            return context?.TryGetValueFromRequestQueryString( parameterName )?.
                Apply( val => { job.SetInput( parameterName, val ); Log.DebugFormat( "Parameter '{0}' set to '{1}' from querystring.", parameterName, val ); } )?.
                Let( _ => true ) ?? false;
        }

        private static bool _TrySetJobParameterFromUrlPath( Job job, string parameterName, IHttpContextWrapper context )
        {
            return context?.TryGetValueFromRequestUrlPath( parameterName )?.
                Apply( val => { job.SetInput( parameterName, val ); Log.DebugFormat( "Parameter '{0}' set to '{1}' from url-path.", parameterName, val ); } )?.
                Let( _ => true ) ?? false;
        }

        private static bool _TrySetJobParameterFromHttpHeader( Job job, string parameterName, IHttpContextWrapper context )
        {
            return context?.TryGetValueFromRequestHttpHeader( parameterName )?.
                Apply( val => { job.SetInput( parameterName, val ); Log.DebugFormat( "Parameter '{0}' set to '{1}' from http-header.", parameterName, val ); } )?.
                Let( _ => true ) ?? false;
        }

        private static bool _TrySetJobParameterFromFormData( Job job, string parameterName, IHttpContextWrapper context )
        {
            return context.TryGetValueFromRequestFormData( parameterName )?.
                Apply( val => { job.SetInput( parameterName, val ); Log.DebugFormat( "Parameter '{0}' set to '{1}' from form-data.", parameterName, val ); } )?.
                Let( _ => true ) ?? false;
        }

        private static bool _TrySetJobParameterFromCookie( Job job, string parameterName, IHttpContextWrapper context )
        {
            return context?.TryGetValueFromRequestCookie(parameterName)?.
                Apply( val => { job.SetInput( parameterName, val ); Log.DebugFormat( "Parameter '{0}' set to '{1}' from cookies.", parameterName, val ); } )?.
                Let( _ => true ) ?? false;
        }

        private static async Task _CreateCustomResponse( Job job, Route route, IHttpContextWrapper context )
        {
            Log.Debug( "Creating custom response ..." );
            var customResponse = route.Response.CustomResponse;
            if ( customResponse.Headers != null )
            {
                Log.Debug( "Setting up headers ..." );
                foreach ( var header in customResponse.Headers.Header )
                {
                    // Only a header value that is exactly "${JobStatus}", or that starts with
                    // "${ServiceOutput:" and ends with "}", is evaluated. A value such as "state
                    // ${JobStatus}" is sent literally.
                    var value = header.Value.StartsWith("${ServiceOutput:") && header.Value.EndsWith("}") ||
                                header.Value == "${JobStatus}"
                        ? _EvaluateExpression(header.Value, job)
                        : header.Value;
                    context.SetResponseHttpHeaderValue( header.Name, value );
                }
            }

            if ( customResponse.Body != null )
            {
                Log.Debug( "Setting up body ..." );
                // Unlike header values, the body is a template in which every ${...} occurrence is
                // replaced.
                var body = _EvaluateTemplate( customResponse.Body.Untyped.Value, job );
                await context.WriteResponseToBodyAsync( body );
            }
        }

        /// <summary>
        /// For the template "Done: ${JobStatus}", the expression "JobStatus" is found, rebuilt as
        /// "${JobStatus}", evaluated, and every occurrence in the StringBuilder is replaced with
        /// the job's status text.
        /// </summary>
        public static string _EvaluateTemplate(string template, Job job )
        {
            var expressions = _GetExpressions( template );
            var result = expressions.Aggregate( new StringBuilder( template ), ( sb, expr ) =>
                sb.Replace( MakeExpression( expr ), _EvaluateExpression( MakeExpression( expr ), job ) ) ).ToString();
            return result;
        }

        private static string[] _GetExpressions( string template )
        {
            // The lookbehind and lookahead leave the delimiters out of each match, and the lazy
            // .*? stops at the first "}". For "${A} ${B}" the matches are "A" and "B".
            var pattern = @"(?<=" + Regex.Escape( Consts.ExpressionPrefix ) + @")(.*?)(?=" + Regex.Escape( Consts.ExpressionSuffix ) + ")";
            var exRegex = new Regex( pattern );
            MatchCollection exprMatches = exRegex.Matches( template );
            // Distinct prevents evaluating the same expression twice, since a single Replace
            // already replaces all of its occurrences.
            return exprMatches.Select( m => m.Value ).Distinct().ToArray();
        }

        private static string MakeExpression( string expr )
        {
            return Consts.ExpressionPrefix + expr + Consts.ExpressionSuffix;
        }

        public static string _EvaluateExpression(string expression, Job job )
        {
            if ( expression == Consts.JobStatusExpression )
            {
                return job.Status.ToString();
            }

            // Strips the "${ServiceOutput:" prefix (16 characters) and the one-character suffix.
            // For "${ServiceOutput:Result}" (length 23), it takes 23 - 16 - 1 = 6 characters from
            // index 16, giving "Result".
            var variableName = expression.Substring(

                Consts.ServiceOutputVariablePrefix.Length,

                expression.Length - Consts.ServiceOutputVariablePrefix.Length - Consts.ExpressionSuffix.Length );
            // An output the job does not contain is rendered as "<No value for:
            // ${ServiceOutput:Result}>" instead of failing the response.
            var result = variableName.ValueIf( val => job.Outputs.ContainsKey( val ) )?.
                Let( val => job.Outputs[ variableName ].Value) ?? ( "<No value for: " + expression + ">" );
            return result;
        }

        /// <summary>
        /// Only the status is set; no body is written.
        /// </summary>
        private static Task _CreateEmptyResponseWithStatusCode(IHttpContextWrapper context, HttpStatusCode statusCode)
        {
            context.SetResponseStatusCode(statusCode);
            return Task.CompletedTask;
        }

        /// <summary>
        /// These tokens are shared by header matching, the template regex and the substring
        /// arithmetic in _EvaluateExpression. Changing any prefix or suffix changes all three.
        /// </summary>
        internal static class Consts
        {
            // Http headers
            internal const string ContentTypeAttributeName = "content-type";
            internal const string ContentDispositionAttributeName = "content-disposition";

            // Expressions
            internal const string ExpressionPrefix = "${";
            internal const string ExpressionSuffix = "}";
            internal const string ServiceOutputVariablePrefix = "${ServiceOutput:";
            internal const string JobStatusExpression = "${JobStatus}";
        }
    }
}

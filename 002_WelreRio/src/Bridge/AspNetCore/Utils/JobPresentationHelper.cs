/*
 * Turns a job or an exception into the text of a response, as XML or as JSON. The XML path builds
 * a typed PropertyResponse, takes its untyped element and renames the root to "Response"; the JSON
 * path wraps the job or exception in PropertyResponseDto and serializes it with nulls omitted. For
 * jobs, the fields array limits which input and output channels appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Services;
using WelreRio.AspNetCoreBridge.Response;
using Newtonsoft.Json;
using WelreRio.Services.Configuration;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    /// <summary>
    /// A helper for conversion from service exceptions and job handle descriptions to response objects
    /// </summary>
    public static class JobPresentationHelper
    {
        public static string ToXmlResponse(this Exception exception,
            IEnumerable<LogEntry> log = null)
        {
            var result = ToXElementResponse(exception, log);
            return result.ToString();
        }
        
        /// <summary>
        /// Serializes a PropertyResponseDto with status "failed" and Error set to the exception
        /// message; NullValueHandling.Ignore drops the null Job member from the JSON.
        /// </summary>
        public static string ToJsonResponse(this Exception exception,
            IEnumerable<LogEntry> log = null)
        {
            return JsonConvert.SerializeObject(new PropertyResponseDto(exception, status: "failed"),
                new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }
        
        public static string ToXmlResponse(
            this Job job,
            string[] fields)
        {
            var result = ToXElementResponse(job, fields);
            return result.ToString();
        }

        /// <summary>
        /// Serializes the job through PropertyResponseDto with status "success"; the null Error is
        /// dropped, and ServiceDto applies the fields filter.
        /// </summary>
        public static string ToJsonResponse(
            this Job job,
            string[] fields)
        {
            return JsonConvert.SerializeObject(new PropertyResponseDto(job, fields, status: "success"),
                new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
        }

        /// <summary>
        /// Copies only the requested channels into a new Service. Join keeps the order of the
        /// service's own list, not of fields, and repeats a channel once per matching name: inputs
        /// A, B, C with fields ["C", "A"] give A, C. The joined list goes through ValueIf with a
        /// Count &gt; 0 test before Let wraps it in Inputs or Outputs.
        /// </summary>
        private static DataModel.Configuration.Service ToXTypedResponse(
            this DataModel.Configuration.Service service,
            string[] fields)
        {
            return new DataModel.Configuration.Service()
            {
                Inputs = service.Inputs?.Input?.Let(inputs =>
                         inputs
                             .Join(
                                 FieldsOrChannelNames(fields, inputs),
                                 inp => inp.Name,
                                 name => name,
                                 (inp, name) => inp)
                             .ToList()
                             .ValueIf(inp => inp.Count > 0)?
                             .Let(inp => new DataModel.Configuration.Inputs()
                             {
                                 Input = inp
                             })),
                Outputs = service.Outputs?.Output?.Let(outputs =>
                          outputs
                              .Join(FieldsOrChannelNames(fields, outputs),
                                  output => output.Name,
                                  name => name,
                                  (output, _) => output)
                              .ToList()
                              .ValueIf(@out => @out.Count > 0)?
                              .Let(@out => new DataModel.Configuration.Outputs()
                              {
                                  Output = @out
                              })),
            };
        }
        
        /// <summary>
        /// The caller's log entries come first, or none when log is null, and one error entry with
        /// the exception message and the local current time is appended last.
        /// </summary>
        private static XElement ToXElementResponse(Exception exception, IEnumerable<LogEntry> log)
        {
            var response = new PropertyResponse()
            {
                Status = Consts.ResponseStatusFailed,
                Log = new Log()
                {
                    Entry = (log ?? Enumerable.Empty<LogEntry>())
                        .Concat(Enumerable.Repeat(
                            new LogEntry()
                            {
                                Message = exception.Message,
                                Time = DateTime.Now,
                                Severity = Consts.LogSeverityError
                            }, 1))
                        .ToList()
                }
            };
            
            var result = response.Untyped;
            // Renaming the untyped element makes the XML root "Response".
            result.Name = Consts.ResponseRootElementName;

            return result;
        }

        private static XElement ToXElementResponse(
            this Job job,
            string[] fields)
        {
            // The job's XML is cast to JobXmlData so its members can be copied into the response's
            // Job; the service is cast to the configuration Service for filtering and the result
            // cast back to the response Service type.
            var untypedJob = (JobXmlData) job.ToXElement();

            var response = new PropertyResponse()
            {
                Status = "success",
                Job = new JobXmlData()
                {
                    Id = untypedJob.Id,
                    Status = untypedJob.Status,
                    StartTime = untypedJob.StartTime,
                    EndTime = untypedJob.EndTime,
                    Error = untypedJob.Error,
                    Service = (AspNetCoreBridge.Response.Service) ((DataModel.Configuration.Service) untypedJob.Service)?.Let(service =>
                        ToXTypedResponse(service, fields))
                }
            };

            var result = response.Untyped;
            result.Name = Consts.ResponseRootElementName;
            
            return result;
        }
        
        /// <summary>
        /// A null fls falls through ?? to the names of all channels, so the join keeps every
        /// channel; otherwise fls goes through ValueIf with a Length &gt; 0 test.
        /// </summary>
        internal static string[] FieldsOrChannelNames<T>(string[] fls, IList<T> channels)
            where T : DataModel.Configuration.Channel => fls?.ValueIf(fs => fs.Length > 0) 
                                 ?? channels.Select(ch => ch.Name).ToArray();

        internal static class Consts
        {
            internal const string ResponseRootElementName = "Response";
            internal const string ResponseStatusSuccess = "success";
            internal const string ResponseStatusFailed = "failed";

            internal const string LogSeverityInfo = "info";
            internal const string LogSeverityWarning = "warning";
            internal const string LogSeverityError = "error";
        }
    }
}

/*
 * Turns a job or a failure into the body of a response, either as XML or as JSON. An exception
 * becomes a failed status carrying its message. A job becomes a success status with its id,
 * status, times, error and input and output channels, optionally narrowed to the channel names in
 * fields. XML is built from typed response objects whose untyped element is renamed to Response,
 * while JSON is built from PropertyResponseDto with null members omitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WelreRio.AspNetCoreBridge.Configuration;
using WelreRio.AspNetCoreBridge.Response;
using WelreRio.Services;
using WelreRio.Services.Configuration;
using Newtonsoft.Json;
using Channel = WelreRio.AspNetCoreBridge.Configuration.Channel;
using Inputs = WelreRio.AspNetCoreBridge.Configuration.Inputs;
using Outputs = WelreRio.AspNetCoreBridge.Configuration.Outputs;
using Service = WelreRio.AspNetCoreBridge.Configuration.Service;
using LogEntry = WelreRio.AspNetCoreBridge.Response.LogEntry;

namespace Bridge.AspNetCore
{
    public static class JobPresentationHelper
    {
        internal static class Consts
        {
            internal const string ResponseRootElementName = "Response";

            internal const string ResponseStatusSuccess = "success";
            internal const string ResponseStatusFailed = "failed";

            internal const string LogSeverityInfo = "info";
            internal const string LogSeverityWarning = "warning";
            internal const string LogSeverityError = "error";
        }

        /// <summary>
        /// The failure XML carries any supplied log entries followed by one error entry for the
        /// exception.
        /// </summary>
        public static string ToXmlResponse(this Exception exception, IEnumerable<LogEntry> log = null)
        {
            var xElement = ToXElementResponse(exception, log);
            return xElement.ToString();
        }

        /// <summary>
        /// The JSON failure holds only the status and the exception message; because nulls are
        /// ignored, no Job member appears.
        /// </summary>
        public static string ToJsonResponse(this Exception exception, IEnumerable<LogEntry> log = null)
        {
            return JsonConvert.SerializeObject(
                new PropertyResponseDto(exception, Consts.ResponseStatusFailed), 
                                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        public static string ToXmlResponse(this Job job, string[] fields)
        {
            return job.ToXElementResponse(fields).ToString();
        }

        /// <summary>
        /// The fields argument narrows the listed channels by name, and a null or empty value keeps
        /// all of them, as applied in ServiceDto.
        /// </summary>
        public static string ToJsonResponse(this Job job, string[] fields)
        {
            return JsonConvert.SerializeObject(
                new PropertyResponseDto(job, fields, Consts.ResponseStatusSuccess), 
                                        new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
        }

        #region Private
        
        /// <summary>
        /// Builds a copy of the service that holds only the channels named by GetChannelNames. The
        /// join keeps the service's channel order and drops names that match nothing; for example,
        /// inputs A, B, C with fields [C, A] give [A, C].
        /// </summary>
        private static Service ToXTypedResponse(this Service service, string[] fields)
        {
            // When fields name only inputs, the output join finds no matches, and the count check
            // keeps that empty list from becoming an Outputs section.
            var serviceResponse = new Service
            {
                Inputs = service.Inputs?.Input?.Let(inputs =>
                                                    inputs.Join(GetChannelNames(fields, inputs),
                                                                inp => inp.Name,
                                                                name => name,
                                                                (inp, _) => inp)
                                                          .ToList()
                                                          .ValueIf(inp => inp.Count > 0)
                                                          ?.Let(inp => new Inputs { Input = inp })),
                Outputs = service.Outputs?.Output?.Let(outputs =>
                                                       outputs.Join(GetChannelNames(fields, outputs),
                                                                    output => output.Name,
                                                                    name => name,
                                                                    (output, _) => output)
                                                              .ToList()
                                                              .ValueIf(@out => @out.Count > 0)
                                                              ?.Let(@out => new Outputs { Output = @out }))
            };
            return serviceResponse;
        }

        /// <summary>
        /// The same requested list is applied to both inputs and outputs, so a name only has to
        /// match a channel on one side; for example, a null fields over channels X and Y gives [X,
        /// Y].
        /// </summary>
        internal static string[] GetChannelNames<T>(string[] fls, IList<T> channels) where T: Channel
        {
            // Use the requested fields if any, otherwise all channel names
            string[] channelNames =
                (fls?.ValueIf(fs => fs.Length > 0))
                ?? channels.Select(ch => ch.Name).ToArray();
            return channelNames;
        }
        
        /// <summary>
        /// The caller's entries keep their order, and the exception's entry, stamped with local
        /// time, is appended last; Repeat(…, 1) wraps it as a one-item sequence for Concat. A null
        /// log yields a log holding only that error entry.
        /// </summary>
        private static System.Xml.Linq.XElement ToXElementResponse(Exception exception, IEnumerable<LogEntry> log)
        {
                var xElement = new PropertyResponse
                {
                    Status = Consts.ResponseStatusFailed,
                    Log = new WelreRio.AspNetCoreBridge.Response.Log
                        {
                                Entry = (log ?? Enumerable.Empty<LogEntry>())
                                        .Concat(Enumerable.Repeat(new LogEntry
                                                {
                                                        Message = exception.Message,
                                                        Time = DateTime.Now,
                                                        Severity = Consts.LogSeverityError
                                                },
                                                1))
                                        .ToList()
                        }
                }.Untyped;

            // Renames the root element produced by Untyped so that the failure and job XML
            // responses share the Response root.
            xElement.Name = Consts.ResponseRootElementName;
            return xElement;
        }
        
        private static System.Xml.Linq.XElement ToXElementResponse(this Job job, string[] fields)
        {
            // The job's own XML form is read back as typed data so its fields can be copied. Only
            // the Service part is rebuilt through the channel filter, and a missing service stays
            // null.
            var untypedJobResponse = (WelreRio.AspNetCoreBridge.Response.JobXmlData)job.ToXElement();
            var xElement = new PropertyResponse
            {
                Status = Consts.ResponseStatusSuccess,
                Job = new JobXmlData
                {
                    Id = untypedJobResponse.Id,
                    Status = untypedJobResponse.Status,
                    StartTime = untypedJobResponse.StartTime,
                    EndTime = untypedJobResponse.EndTime,
                    Error = untypedJobResponse.Error,
                    Service = (WelreRio.AspNetCoreBridge.Response.Service)((Service)untypedJobResponse.Service)?.ToXTypedResponse(fields)
                }
            }.Untyped;
            xElement.Name = Consts.ResponseRootElementName;
            return xElement;
        }

        #endregion
    }
}

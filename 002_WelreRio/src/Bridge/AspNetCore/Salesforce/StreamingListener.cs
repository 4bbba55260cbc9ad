/*
 * Handles each message arriving on one subscribed Salesforce channel by turning it into a service
 * job. The JSON is parsed once, and its replay ID is stored in the shared replay cache. A job is
 * then created for the channel's configured service, fed with the raw body and with values picked
 * out of the message by JSON path, and submitted to the execution context. Any failure is logged
 * and swallowed, so nothing is thrown back into the streaming client.
 */
using CometD.NetCore.Bayeux;
using CometD.NetCore.Bayeux.Client;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Bridge.AspNetCore.Utils;
using WelreRio.Services;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace WelreRio.Bridge.AspNetCore.Salesforce
{
    public class StreamingListener : IMessageListener
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(StreamingListener));

        private const string ReplayIdPath = "data.event.replayId";
        private readonly SalesforceStreamingChannel m_channelConfig;
        private readonly IExecutionContext m_executionContext;
        private readonly IStreamingReplayCache m_replayCache;

        public StreamingListener(SalesforceStreamingChannel channelConfig, IExecutionContext executionContext, IStreamingReplayCache replayCache)
        {
            m_channelConfig = channelConfig;
            m_executionContext = executionContext;
            m_replayCache = replayCache;
        }

        public void OnMessage(IClientSessionChannel channel, IMessage message)
        {
            try
            {
                Log.Debug("Deserializing JSON object...");
                // The `as` cast yields null for a result that is not a token; the path lookups
                // below then return null instead of throwing.
                var deserializedObject = JsonConvert.DeserializeObject(message.Json) as JToken;

                // cache the replayId
                var replayId = _ExtractJsonValue(deserializedObject, ReplayIdPath)?.ToString();
                if (replayId != null)
                {
                    // Stored before the job runs, so the replay position advances even if the job
                    // later fails. A non-numeric ID throws here, and the catch below skips the
                    // message.
                    m_replayCache.CacheReplayId(m_channelConfig, long.Parse(replayId));
                }

                Log.Info($"Received message with Replay ID [ {replayId} ] in topic [ {m_channelConfig.Name} ]");

                Log.Debug("Launching runners ...");
                m_executionContext.LaunchRunners(15000);

                Log.Debug("Creating job ...");
                // The job is disposed when this block ends, after submission.
                using (var job = m_executionContext.CreateJob(m_channelConfig.Service))
                {
                    // Set the event body as service parameter
                    if (m_channelConfig.EventBody != null)
                    {
                        Log.Debug($"Set up event-body as parameter '{m_channelConfig.EventBody.ServiceParameterName}'...");
                        // Passes the whole message JSON as a string, not the parsed object.
                        job.SetInput(m_channelConfig.EventBody.ServiceParameterName, message.Json);
                    }

                    // Map parameters
                    if (m_channelConfig.Parameters != null)
                    {
                        Log.Debug($"Set up parameters...");

                        // Collect values from the message and set them on jobs' inputs.
                        foreach (var parameter in m_channelConfig.Parameters.Parameter)
                        {
                            Log.Debug($"Extracting value for parameter '{parameter.Name}'...");
                            // The parameter's Name is a JSON path into the message; a missing path
                            // gives a null input.
                            var value = _ExtractJsonValue(deserializedObject, parameter.Name);

                            // The name in the service that the parameter is mapped to.
                            var serviceInputName = ParametersHelper.GetParameterName(parameter);

                            Log.Debug($"Set job input...");
                            job.SetInput(serviceInputName, value);
                        }
                    }

                    // Execute service workflow
                    if (!m_executionContext.SubmitJob(job, false))
                    {
                        Log.Error($"Error submitting job for channel {m_channelConfig.Name}.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"An error occurred while handling an SalesForce streaming message, channel {m_channelConfig.Name}.", ex);
            }
        }

        private object _ExtractJsonValue(JToken deserializedObject, string parameterName)
        {
            // Returns the token as a string, or null when the message was not parsed or the path
            // is absent.
            var token = deserializedObject?.SelectToken(parameterName); // e.g. "payload.Status" or "clientId"
            return token?.Value<string>();
        }
    }
}

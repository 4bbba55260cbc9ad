/*
 * Hosted service that opens the Salesforce streaming connection when the host starts, subscribes
 * every configured channel, and closes the connection when the host stops. Each subscription gets
 * its own StreamingListener, and all of them share the static execution context and the one replay
 * cache. The listeners record the last replay ID per channel in that cache. A reconnect therefore
 * resubscribes each channel from where it left off, while a stop clears the cache so the next
 * start falls back to the configured replay IDs.
 */
using CometD.NetCore.Bayeux.Client;
using CometD.NetCore.Salesforce;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Bridge.AspNetCore.Utils;
using WelreRio.Services;
using log4net;
using Microsoft.Extensions.Hosting;
using System.Threading;
using System.Threading.Tasks;

namespace WelreRio.Bridge.AspNetCore.Salesforce
{
    public class StreamingHostedService : IHostedService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(StreamingListener));

        private readonly IStreamingClient m_streamingClient;
        private readonly WebBridgeConfiguration m_bridgeConfiguration;
        private readonly IStreamingReplayCache m_replayCache;

        public StreamingHostedService(
            IStreamingClient streamingClient,
            WebBridgeConfiguration bridgeConfiguration,
            IStreamingReplayCache replayCache)
        {
            m_streamingClient = streamingClient;
            // Registered once here, so every later reconnect of the shared client runs the
            // handshake and the subscriptions again.
            m_streamingClient.Reconnect += _StreamingClient_Reconnect;
            m_bridgeConfiguration = bridgeConfiguration;
            m_replayCache = replayCache;
        }

        private void _StreamingClient_Reconnect(object sender, bool isReconnected)
        {
            // A false flag is ignored; only a completed reconnect triggers a new handshake, and
            // the handshake must come before subscribing.
            if (isReconnected)
            {
                Log.Info("Salesforce streaming client is reconnecting ...");
                m_streamingClient.Handshake();

                // subscribe to the specified channels (keep the same replayId on reconnect)
                foreach (var channel in m_bridgeConfiguration.SalesforceStreaming.Channels.Channel)
                {
                    _SubscribeChannel(channel);
                }
                Log.Info("Salesforce streaming client reconnected successfully.");
            }
        }

        private void _SubscribeChannel(SalesforceStreamingChannel channel)
        {
            // A cached ID wins over the config, and a configured 0 becomes -1. With no cached
            // entry the ID is -1; after a message carrying replayId 42 it is 42.
            long replayId = m_replayCache.GetReplayIdOrDefault(channel, defaultId: channel.ReplayId == 0 ? -1 : channel.ReplayId); // -1=only new messages, -2=all events, or a specific replay id

            Log.Info($"Subscribing to Salesforce topic [ {channel.Name} ] with Replay ID [ {replayId} ].");

            // subscribe topic in Salesforce
            m_streamingClient.SubscribeTopic(channel.Name, new StreamingListener(channel, ExecutionContextManager.ExecutionContext, m_replayCache), replayId);
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            Log.Info("Salesforce streaming client is connecting ...");
            m_streamingClient.Handshake();

            // subscribe to the specified channels
            foreach (var channel in m_bridgeConfiguration.SalesforceStreaming.Channels.Channel)
            {
                _SubscribeChannel(channel);
            }
            Log.Info("Salesforce streaming client connected successfully.");

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            Log.Info("Salesforce streaming client is disconnecting ...");
            m_streamingClient.Disconnect();
            // Cleared after the disconnect so the next StartAsync does not resume from old replay
            // IDs.
            m_replayCache.Clear();

            Log.Info("Salesforce streaming client disconnected successfully.");

            return Task.CompletedTask;
        }
    }
}

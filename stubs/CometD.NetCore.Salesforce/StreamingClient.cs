// Stand-in for the CometD Salesforce client: OAuth refresh-token login, then Bayeux handshake/subscribe/connect long-polling.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CometD.NetCore.Bayeux;
using CometD.NetCore.Bayeux.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace CometD.NetCore.Salesforce
{
    public class SalesforceConfiguration
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RefreshToken { get; set; }
        public string LoginUrl { get; set; }
        public string OAuthUri { get; set; }
        public string CometDUri { get; set; }
        public int Retry { get; set; }
    }

    public interface IStreamingClient : IDisposable
    {
        /// <summary>Raised with true when the server lost the session and the client must hand-shake and subscribe again.</summary>
        event EventHandler<bool> Reconnect;
        void Handshake();
        void SubscribeTopic(string topicName, IMessageListener listener, long replayId = -1);
        void Disconnect();
    }

    public static class StreamingClientExtensions
    {
        public static IServiceCollection AddResilientStreamingClient(this IServiceCollection services, string sectionName, string optionName, Action<SalesforceConfiguration> configure)
        {
            var options = new SalesforceConfiguration();
            configure?.Invoke(options);
            services.AddSingleton<IStreamingClient>(_ => new ResilientStreamingClient(options));
            return services;
        }
    }

    public class ResilientStreamingClient : IStreamingClient
    {
        private sealed class Channel : IClientSessionChannel
        {
            public Channel(string id) { Id = id; }
            public string Id { get; }
        }

        private sealed class Message : IMessage
        {
            public Message(JObject json) { Channel = (string)json["channel"]; Json = json.ToString(Newtonsoft.Json.Formatting.None); }
            public string Channel { get; }
            public string Json { get; }
        }

        private readonly SalesforceConfiguration m_options;
        private readonly HttpClient m_http = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };
        private readonly ConcurrentDictionary<string, IMessageListener> m_listeners = new ConcurrentDictionary<string, IMessageListener>();
        private string m_endpoint;
        private string m_clientId;
        private CancellationTokenSource m_loop;

        public ResilientStreamingClient(SalesforceConfiguration options)
        {
            m_options = options;
        }

        public event EventHandler<bool> Reconnect;

        public void Handshake()
        {
            StopLoop();
            var attempts = Math.Max(1, m_options.Retry);
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    _Login();
                    var reply = _Send(new JObject { ["channel"] = "/meta/handshake", ["version"] = "1.0", ["supportedConnectionTypes"] = new JArray("long-polling") }).First();
                    if (!(bool?)reply["successful"] ?? true)
                        throw new InvalidOperationException("Handshake refused: " + reply["error"]);
                    m_clientId = (string)reply["clientId"];
                    break;
                }
                catch when (attempt < attempts)
                {
                    Thread.Sleep(1000);
                }
            }
            m_loop = new CancellationTokenSource();
            var token = m_loop.Token;
            Task.Run(() => _ConnectLoop(token));
        }

        public void SubscribeTopic(string topicName, IMessageListener listener, long replayId = -1)
        {
            m_listeners[topicName] = listener;
            var reply = _Send(new JObject
            {
                ["channel"] = "/meta/subscribe",
                ["clientId"] = m_clientId,
                ["subscription"] = topicName,
                ["ext"] = new JObject { ["replay"] = new JObject { [topicName] = replayId } }
            }).First();
            if (!(bool?)reply["successful"] ?? true)
                throw new InvalidOperationException("Subscription to " + topicName + " refused: " + reply["error"]);
        }

        public void Disconnect()
        {
            StopLoop();
            if (m_clientId == null)
                return;
            try { _Send(new JObject { ["channel"] = "/meta/disconnect", ["clientId"] = m_clientId }); }
            catch (HttpRequestException) { }
            m_clientId = null;
        }

        public void Dispose()
        {
            StopLoop();
            m_http.Dispose();
        }

        private void StopLoop()
        {
            m_loop?.Cancel();
            m_loop = null;
        }

        private void _Login()
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token",
                ["client_id"] = m_options.ClientId ?? "",
                ["client_secret"] = m_options.ClientSecret ?? "",
                ["refresh_token"] = m_options.RefreshToken ?? ""
            });
            var response = m_http.PostAsync(m_options.LoginUrl.TrimEnd('/') + m_options.OAuthUri, form).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            var token = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            m_http.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            var instance = (string)token["instance_url"] ?? m_options.LoginUrl;
            m_endpoint = instance.TrimEnd('/') + m_options.CometDUri;
        }

        private JObject[] _Send(JObject message, CancellationToken cancellation = default)
        {
            var content = new StringContent(new JArray(message).ToString(), System.Text.Encoding.UTF8, "application/json");
            var response = m_http.PostAsync(m_endpoint, content, cancellation).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            return JArray.Parse(response.Content.ReadAsStringAsync(cancellation).GetAwaiter().GetResult()).OfType<JObject>().ToArray();
        }

        private void _ConnectLoop(CancellationToken cancellation)
        {
            while (!cancellation.IsCancellationRequested)
            {
                JObject[] replies;
                try
                {
                    replies = _Send(new JObject { ["channel"] = "/meta/connect", ["clientId"] = m_clientId, ["connectionType"] = "long-polling" }, cancellation);
                }
                catch (Exception) when (!cancellation.IsCancellationRequested)
                {
                    Reconnect?.Invoke(this, true);
                    return;
                }
                catch (Exception)
                {
                    return;
                }

                foreach (var reply in replies)
                {
                    var channel = (string)reply["channel"];
                    if (channel == "/meta/connect")
                    {
                        if (!((bool?)reply["successful"] ?? true) && (string)reply["advice"]?["reconnect"] == "handshake")
                        {
                            Reconnect?.Invoke(this, true);
                            return;
                        }
                        continue;
                    }
                    if (channel != null && m_listeners.TryGetValue(channel, out var listener))
                        listener.OnMessage(new Channel(channel), new Message(reply));
                }
            }
        }
    }
}

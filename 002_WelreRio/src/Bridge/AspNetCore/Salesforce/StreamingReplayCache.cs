/*
 * Concurrent map from channel name to the last replay ID seen on that channel, used to resume
 * subscriptions after a reconnect.
 */
using System.Collections.Generic;
using System.Collections.Concurrent;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;

namespace WelreRio.Bridge.AspNetCore.Salesforce
{
    public class StreamingReplayCache : IStreamingReplayCache
    {
        private readonly ConcurrentDictionary<string, long> m_replayIdCache;
        public StreamingReplayCache()
        {
            m_replayIdCache = new ConcurrentDictionary<string, long>();
        }

        public long GetReplayIdOrDefault(SalesforceStreamingChannel channel, long defaultId = -1)
        {
            // Channels are keyed by name only, so two configs with the same name share one entry;
            // a name with no entry returns defaultId.
            return m_replayIdCache.GetValueOrDefault(channel.Name, defaultValue: defaultId);
        }

        public void CacheReplayId(SalesforceStreamingChannel channel, long replayId)
        {
            m_replayIdCache[channel.Name] = replayId;
        }

        public void Clear()
        {
            m_replayIdCache.Clear();
        }
    }
}

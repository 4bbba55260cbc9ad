/*
 * Declares a store of replay ids kept per streaming channel, which can be read with a fallback,
 * recorded, or cleared.
 */
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;

namespace WelreRio.Bridge.AspNetCore.Salesforce {
    public interface IStreamingReplayCache {
        /// <summary>
        /// A caller that omits defaultId passes -1.
        /// </summary>
        long GetReplayIdOrDefault(SalesforceStreamingChannel channel, long defaultId = -1);
        void CacheReplayId(SalesforceStreamingChannel channel, long replayId);
        void Clear();
    }
}

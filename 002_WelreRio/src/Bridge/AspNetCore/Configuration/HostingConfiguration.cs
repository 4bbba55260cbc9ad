/*
 * Holds hosting settings; ForceSsl is the only option.
 */
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using System.Net.Http.Headers;

namespace WelreRio.Bridge.AspNetCore.Configuration {
    public class HostingConfiguration {
        /// <summary>
        /// Left unset, this is false, so SSL is not forced.
        /// </summary>
        public bool ForceSsl { get; set; }
    }
}

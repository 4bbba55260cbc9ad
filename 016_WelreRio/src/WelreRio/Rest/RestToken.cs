using System;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.Rest
{
    /// <summary>
    /// Stores the connection token with optional other parameters, which can be used in queries for the
    /// duration of the connection. The variable is used with the format script below:
    /// 
    /// [RestToken variable name].Parameters["password"]+"|Bearer-"+[RestToken variable name].Token
    /// 
    /// If the token expires, REST Tasks can automatically refreshed it on connect using the configuration 
    /// that was supplied when the connection was opened.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class RestToken
    {
        /// <summary>
        /// Configuration string that can be used to refresh the token when it expires.
        /// </summary>
        public string Configuration = string.Empty;

        /// <summary>
        /// Token string obtained from a connection
        /// </summary>
        public string Token = string.Empty;

        /// <summary>
        /// RefreshToken string obtained from a connection
        /// </summary>
        public string RefreshToken = string.Empty;

        /// <summary>
        /// Token expiration time in UTC.
        /// </summary>
        public DateTime Expiration = DateTime.MaxValue;

        /// <summary>
        /// Additional parameters added by the connection manager logic, e.g. generated password, tenant id, etc.
        /// Can be added to the URL or headers in runtime using script components.
        /// </summary>
        public SerializableDictionary<string, string> Parameters = new SerializableDictionary<string, string>();
    }
}

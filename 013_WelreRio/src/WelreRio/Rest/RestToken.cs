/*
 * Holds a REST token record in public fields: configuration, token and refresh token strings start
 * empty, the expiration starts at DateTime.MaxValue, and named string parameters sit in a
 * serializable dictionary.
 */
using System;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Rest
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RestToken
    {
        public string Configuration = string.Empty;
        public string Token = string.Empty;
        public string RefreshToken = string.Empty;
        public DateTime Expiration = DateTime.MaxValue;
        public SerializableDictionary<string, string> Parameters = new SerializableDictionary<string, string>();
    }
}

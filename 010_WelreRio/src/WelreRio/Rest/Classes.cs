/*
 * Holds plain data types for the REST layer: Status carries an ID, code, message and result
 * object, and RestToken keeps token strings, an expiration and a serializable string parameter
 * dictionary.
 */
using System;
using System.ComponentModel;
using RestSharp;
using Jurassic;

namespace WelreRio.Rest
{
    internal class Status : IStatus
    {
        public string ID { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

	[EditorBrowsable(EditorBrowsableState.Never)]
    public class RestToken
	{
		public string Configuration = string.Empty;
		public string Token = string.Empty;
        public string RefreshToken = string.Empty;
        public DateTime Expiration = DateTime.MaxValue;
	    public SqlServer.SSIS.SerializableDictionary<string, string> Parameters =
	        new SqlServer.SSIS.SerializableDictionary<string, string>();
	}
}

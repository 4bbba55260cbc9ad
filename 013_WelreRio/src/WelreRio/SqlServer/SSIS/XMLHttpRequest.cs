using System;
using System.Linq;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Represents an XMLHttpRequest object.
	/// </summary>
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class XMLHttpRequest : ObjectInstance
	{
		/// <summary>
		/// All calls are forwarded to this one MSXML server HTTP object, created per script
		/// instance.
		/// </summary>
		private Microsoft.SqlServer.MSXML6.ServerXMLHTTP60Class xmlHttp;
		private FunctionInstance onReadyStateChangeInstance;

		//-----------------------------------------------------
		// CONSTRUCTORS
		//-----------------------------------------------------

		/// <summary>
		/// Creates a new XMLHttpRequest instance.
		/// </summary>
		/// <param name="prototype"></param>
		public XMLHttpRequest(ObjectInstance prototype)
			: base(prototype)
		{
			// Registers the [JSFunction] and [JSProperty] members on this object before the
			// constants are added.
			this.PopulateFunctions();

			xmlHttp = new Microsoft.SqlServer.MSXML6.ServerXMLHTTP60Class();

			// State constants exposed to scripts as listed here; they are the values scripts
			// compare readyState against.
			this["UNSENT"] = 0;
			this["OPENED"] = 1;
			this["HEADERS_RECEIVED"] = 2;
			this["LOADING"] = 3;
			this["DONE"] = 4;
			this["SXH_PROXY_SET_PRECONFIG"] = 0;
			this["SXH_PROXY_SET_DEFAULT"] = 1;
			this["SXH_PROXY_SET_DIRECT"] = 2;
			this["SXH_PROXY_SET_AUTODETECT"] = 3;
			// Certificate-ignore flags are bit values; 13056 is the value assigned to the combined
			// "ignore all SSL certificate errors" flag.
			this["SXH_SERVER_CERT_IGNORE_UNKNOWN_CA"] = 256;
			this["SXH_SERVER_CERT_IGNORE_WRONG_USAGE"] = 512;
			this["SXH_SERVER_CERT_IGNORE_ALL_SERVER_ERRORS"] = 13056;
			this["SXH_OPTION_URL_CODEPAGE"] = (int)Microsoft.SqlServer.MSXML6.SERVERXMLHTTP_OPTION.SXH_OPTION_URL_CODEPAGE;
			this["SXH_OPTION_ESCAPE_PERCENT_IN_URL"] = (int)Microsoft.SqlServer.MSXML6.SERVERXMLHTTP_OPTION.SXH_OPTION_ESCAPE_PERCENT_IN_URL;
			this["SXH_OPTION_IGNORE_SERVER_SSL_CERT_ERROR_FLAGS"] = (int)Microsoft.SqlServer.MSXML6.SERVERXMLHTTP_OPTION.SXH_OPTION_IGNORE_SERVER_SSL_CERT_ERROR_FLAGS;
		}

		/// <summary>
		/// Assigns the destination of the data and initializes the request.
		/// </summary>
		/// <param name="bstrMethod"></param>
		/// <param name="bstrUrl"></param>
		/// <param name="varAsync"></param>
		/// <param name="bstrUser"></param>
		/// <param name="bstrPassword"></param>
		[JSFunction(Name = "open")]
		public void Open(string bstrMethod, string bstrUrl, object varAsync = null, object bstrUser = null, object bstrPassword = null)
		{
			xmlHttp.open(bstrMethod, bstrUrl, varAsync, bstrUser, bstrPassword);
		}

		/// <summary>
		/// Sets the name and value of an HTTP request header.
		/// </summary>
		/// <param name="bstrHeader"></param>
		/// <param name="bstrValue"></param>
		[JSFunction(Name = "setRequestHeader")]
		public void SetRequestHeader(string bstrHeader, string bstrValue)
		{
			xmlHttp.setRequestHeader(bstrHeader, bstrValue);
		}

		/// <summary>
		/// Returns the full set of HTTP headers as name and value pairs.
		/// </summary>
		[JSFunction(Name = "getAllResponseHeaders")]
		public string GetAllResponseHeaders()
		{
			// The header text is returned to the script caller.
			return xmlHttp.getAllResponseHeaders();
		}

		/// <summary>
		/// Returns the string value of a single HTTP response header.
		/// </summary>
		/// <param name="bstrHeader"></param>
		[JSFunction(Name = "getResponseHeader")]
		public string GetResponseHeader(string bstrHeader)
		{
			// As with getAllResponseHeaders, the header value is returned to the script.
			return xmlHttp.getResponseHeader(bstrHeader);
		}

		/// <summary>
		/// Sends an HTTP request.
		/// </summary>
		/// <param name="varBody"></param>
		[JSFunction(Name = "send")]
		public void Send(object varBody)
		{
			// Script values are unwrapped before sending: wrapped CLR objects pass their instance,
			// array buffers their bytes, anything else goes as is.
			object body = varBody;

			Jurassic.Library.ClrInstanceWrapper s1;
			if ((s1 = varBody as Jurassic.Library.ClrInstanceWrapper) != null)
				body = s1.WrappedInstance;

			Jurassic.Library.ArrayBufferInstance abi;
			if ((abi = varBody as ArrayBufferInstance) != null)
				body = abi.ToArray();
			
			xmlHttp.send(body);
		}

		/// <summary>
		/// Cancels the current HTTP request.
		/// </summary>
		[JSFunction(Name = "abort")]
		public void Abort()
		{
			xmlHttp.abort();
		}

		/// <summary>
		/// Sets up independent timeouts on DNS resolve, connecting, sending, and receiving.
		/// </summary>
		/// <param name="resolveTimeout"></param>
		/// <param name="connectTimeout"></param>
		/// <param name="sendTimeout"></param>
		/// <param name="receiveTimeout"></param>
		[JSFunction(Name = "setTimeouts")]
		public void SetTimeouts(int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout)
		{
			xmlHttp.setTimeouts(resolveTimeout, connectTimeout, sendTimeout, receiveTimeout);
		}

		/// <summary>
		/// Waits for the response from a server.
		/// </summary>
		/// <param name="timeoutInSeconds"></param>
		[JSFunction(Name = "waitForResponse")]
		public bool WaitForResponse(object timeoutInSeconds)
		{
			return xmlHttp.waitForResponse(timeoutInSeconds);
		}

		/// <summary>
		/// Returns the current value of a request option.
		/// </summary>
		/// <param name="option"></param>
		[JSFunction(Name = "getOption")]
		public object GetOption(int option)
		{
			// The integer is cast straight to the option enum with no range check.
			return xmlHttp.getOption((Microsoft.SqlServer.MSXML6.SERVERXMLHTTP_OPTION)option);
		}

		/// <summary>
		/// Sets options on the XMLHttpRequest object.
		/// </summary>
		/// <param name="option"></param>
		/// <param name="value"></param>
		[JSFunction(Name = "setOption")]
		public void SetOption(int option, object value)
		{
			xmlHttp.setOption((Microsoft.SqlServer.MSXML6.SERVERXMLHTTP_OPTION)option, value);
		}

		/// <summary>
		/// Used to configure proxy settings for this session.
		/// </summary>
		/// <param name="proxySetting"></param>
		/// <param name="varProxyServer"></param>
		/// <param name="varBypassList"></param>
		[JSFunction(Name = "setProxy")]
		public void SetProxy(int proxySetting, object varProxyServer, object varBypassList)
		{
			xmlHttp.setProxy((Microsoft.SqlServer.MSXML6.SXH_PROXY_SETTING)proxySetting, varProxyServer, varBypassList);
		}

		/// <summary>
		/// Uses this method to specify a username and password for proxy authentication.
		/// </summary>
		/// <param name="bstrUserName"></param>
		/// <param name="bstrPassword"></param>
		[JSFunction(Name = "setProxyCredentials")]
		public void SetProxyCredentials(string bstrUserName, string bstrPassword)
		{
			xmlHttp.setProxyCredentials(bstrUserName, bstrPassword);
		}

		/// <summary>
		/// Register an event handler to be called whenever the readyState property for the request changes.
		/// </summary>
		[JSProperty(Name = "onreadystatechange")]
		public FunctionInstance OnReadyStateChange
		{
			get { return this.onReadyStateChangeInstance; }
			set
			{
				this.onReadyStateChangeInstance = value;
				// Each assignment installs a new handler object; the script function is also kept
				// so the getter can return it.
				xmlHttp.onreadystatechange = new OnReadyStateChangeHandler(this, value);
			}
		}

		/// <summary>
		/// Returns the status of the most recent request.
		/// </summary>
		[JSProperty(Name = "status")]
		public int Status
		{
			get { return xmlHttp.status; }
		}

		/// <summary>
		/// Returns the full status line from the server.
		/// </summary>
		[JSProperty(Name = "statusText")]
		public string StatusText
		{
			get { return xmlHttp.statusText; }
		}

		/// <summary>
		/// Returns the state of the request.
		/// </summary>
		[JSProperty(Name = "readyState")]
		public int ReadyState
		{
			get { return xmlHttp.readyState; }
		}

		/// <summary>
		/// Returns the response entity body as an array of octets.
		/// </summary>
		[JSProperty(Name = "responseBody")]
		public object ResponseBody
		{
			get
			{
				// A body that is not a byte array becomes null inside the wrapper.
				byte[] d = xmlHttp.responseBody as byte[];
				return new ClrInstanceWrapper(this.Engine, d);
			}
		}

		/// <summary>
		/// Returns the response entity body as a stream.
		/// </summary>
		[JSProperty(Name = "responseStream")]
		public object ResponseStream
		{
			get
			{
				System.Runtime.InteropServices.ComTypes.IStream d = xmlHttp.responseStream as System.Runtime.InteropServices.ComTypes.IStream;
				return new ClrInstanceWrapper(this.Engine, d);
			}
		}

		/// <summary>
		/// Returns an IXMLDOMDocument interface to parse the response.
		/// </summary>
		[JSProperty(Name = "responseXML")]
		public object ResponseXML
		{
			get
			{
				Microsoft.SqlServer.MSXML6.IXMLDOMDocument d = xmlHttp.responseXML as Microsoft.SqlServer.MSXML6.IXMLDOMDocument;
				return new ClrInstanceWrapper(this.Engine, d);
			}
		}

		/// <summary>
		/// Returns the response entity body as a string.
		/// </summary>
		[JSProperty(Name = "responseText")]
		public string ResponseText
		{
			get { return xmlHttp.responseText; }
		}
	}

	/// <summary>
	/// Represents a constructor for XMLHttpRequest objects.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	public class XMLHttpRequestConstructor : ClrFunction
	{
		/// <summary>
		/// Initializes a new instance of the XMLHttpRequestConstructor class.
		/// </summary>
		/// <param name="engine"></param>
        public XMLHttpRequestConstructor(ScriptEngine engine)
            : base(engine.Function.InstancePrototype, "XMLHttpRequest", new XMLHttpRequest(engine.Object.InstancePrototype))
        {
           
		}

        /// <summary>
        /// Creates a new instance of the XMLHttpRequest class.
        /// </summary>
        /// <returns></returns>
        [JSConstructorFunction]
        public XMLHttpRequest Construct()
        {
            // New instances share the prototype built once in the constructor function.
            return new XMLHttpRequest(this.InstancePrototype);
        }
    }
}

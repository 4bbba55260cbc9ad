/*
 * Exposes an SshClientConnection2 to Jurassic scripts as an object whose functions and properties
 * forward to the one client passed in at construction. Scripts set server, credential, proxy and
 * transfer options through properties, then call connect, optionally with a type string, and get
 * back a session object. The wrap helper turns that result into the matching script wrapper,
 * choosing by the interface it implements. Enum-typed settings cross over as JsEnumValue
 * instances, and tunnels are started and stopped directly on the client.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;

	using Jurassic;
	using Jurassic.Library;

	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptSSHConnection : ObjectInstance
	{
		/// <summary>
		/// The single client that every member forwards to; it is supplied by the caller and never
		/// replaced.
		/// </summary>
		private SshClientConnection2 client;

		internal JavaScriptSSHConnection(ScriptEngine engine, SshClientConnection2 client)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.client = client;
			PopulateFunctions();
		}

		/// <summary>
		/// Both connect overloads pass the client's result through wrap. The script gets a typed
		/// wrapper when the result is one of the known session interfaces, and the raw object
		/// otherwise.
		/// </summary>
		[JSFunction(Name = "connect")]
		public object Connect()
		{
			var o = client.Connect();
			return wrap(o);
		}
		[JSFunction(Name = "connect")]
		public object Connect(string type)
		{
			var o = client.Connect(type);
			return wrap(o);
		}

		[JSFunction(Name = "close")]
		public void Close()
		{
			client.Close();
		}

		[JSFunction(Name = "isConnected")]
		public bool IsConnected()
		{
			return client.IsConnected();
		}

		/// <summary>
		/// Both arguments go to the client unchanged; stopTunnel takes only the local value.
		/// </summary>
		[JSFunction(Name = "startTunnel")]
		public void StartTunnel(string local, string remote)
		{
			client.StartTunnel(local, remote);
		}

		[JSFunction(Name = "stopTunnel")]
		public void StopTunnel(string local)
		{
			client.StopTunnel(local);
		}

		[JSProperty(Name = "serverHost", IsConfigurable = false)]
		public string ServerHost
		{
			get { return client.ServerHost; }
			set { client.ServerHost = value; }
		}

		[JSProperty(Name = "serverPort", IsConfigurable = false)]
		public int ServerPort
		{
			get { return client.ServerPort; }
			set { client.ServerPort = value; }
		}

		[JSProperty(Name = "serverUser", IsConfigurable = false)]
		public string ServerUser
		{
			get { return client.ServerUser; }
			set { client.ServerUser = value; }
		}

		/// <summary>
		/// Readable as well as writable, so scripts can read back the stored password as well as
		/// set it.
		/// </summary>
		[JSProperty(Name = "serverPassword", IsConfigurable = false)]
		public string ServerPassword
		{
			get { return client.ServerPassword; }
			set { client.ServerPassword = value; }
		}

		[JSProperty(Name = "serverKeyFile", IsConfigurable = false)]
		public string ServerKeyFile
		{
			get { return client.ServerKeyFile; }
			set { client.ServerKeyFile = value; }
		}

		[JSProperty(Name = "serverPassphrase", IsConfigurable = false)]
		public string ServerPassphrase
		{
			get { return client.ServerPassphrase; }
			set { client.ServerPassphrase = value; }
		}

		[JSProperty(Name = "serverTimeout", IsConfigurable = false)]
		public int ServerTimeout
		{
			get { return client.ServerTimeout; }
			set { client.ServerTimeout = value; }
		}

		[JSProperty(Name = "retainSameConnection", IsConfigurable = false)]
		public bool RetainSameConnection
		{
			get { return client.RetainSameConnection; }
			set { client.RetainSameConnection = value; }
		}

		[JSProperty(Name = "logFile", IsConfigurable = false)]
		public string LogFile
		{
			get { return client.LogFile; }
			set { client.LogFile = value; }
		}

		[JSProperty(Name = "transferBinary", IsConfigurable = false)]
		public bool TransferBinary
		{
			get { return client.TransferBinary; }
			set { client.TransferBinary = value; }
		}

		/// <summary>
		/// The getter uses as, so it yields null when the wrapped value is not a JsEnumValue. The
		/// setter unwraps the value and casts it to SshConnectionManager.ServerTypes.
		/// </summary>
		[JSProperty(Name = "serverType", IsConfigurable = false)]
		public JsEnumValue ServerType
		{
			get { return TypeUtilities.WrapClrValues(this.Engine, client.ServerType) as JsEnumValue; }
			set { client.ServerType = (SshConnectionManager.ServerTypes)TypeUtilities.UnwrapClrValues(value); }
		}

		[JSProperty(Name = "serverFingerprint", IsConfigurable = false)]
		public string ServerFingerprint
		{
			get { return client.ServerFingerprint; }
			set { client.ServerFingerprint = value; }
		}

		[JSProperty(Name = "compression", IsConfigurable = false)]
		public bool Compression
		{
			get { return client.Compression; }
			set { client.Compression = value; }
		}

		[JSProperty(Name = "proxyType", IsConfigurable = false)]
		public JsEnumValue ProxyType
		{
			// Uses the same wrap and cast pattern as serverType, with
			// SshConnectionManager.ProxyTypes.
			get { return TypeUtilities.WrapClrValues(this.Engine, client.ProxyType) as JsEnumValue; }
			set { client.ProxyType = (SshConnectionManager.ProxyTypes)TypeUtilities.UnwrapClrValues(value); }
		}

		[JSProperty(Name = "proxyHost", IsConfigurable = false)]
		public string ProxyHost
		{
			get { return client.ProxyHost; }
			set { client.ProxyHost = value; }
		}

		[JSProperty(Name = "proxyPort", IsConfigurable = false)]
		public int ProxyPort
		{
			get { return client.ProxyPort; }
			set { client.ProxyPort = value; }
		}

		[JSProperty(Name = "proxyUser", IsConfigurable = false)]
		public string ProxyUser
		{
			get { return client.ProxyUser; }
			set { client.ProxyUser = value; }
		}

		[JSProperty(Name = "proxyPassword", IsConfigurable = false)]
		public string ProxyPassword
		{
			get { return client.ProxyPassword; }
			set { client.ProxyPassword = value; }
		}

		/// <summary>
		/// Checks IFtpClient, ISshChannel, ISshExecute and IScpClient in that order and returns at
		/// the first match, so an object that implements several gets the earliest wrapper. For
		/// example, an object that is both ISshChannel and ISshExecute becomes a
		/// JavaScriptISshChannel. Each wrapper is paired with a constructor object built on the
		/// same engine and not kept. Anything else, including null, is returned unchanged.
		/// </summary>
		private object wrap(object o)
		{
			{
				if (o is IFtpClient)
				{
					JavaScriptIFtpClient jso = new JavaScriptIFtpClient(Engine, o as IFtpClient);
					new JavaScriptIFtpClientConstructor(Engine, jso);
					return jso;

				}
			}

			{
				if (o is ISshChannel)
				{
					JavaScriptISshChannel jso = new JavaScriptISshChannel(Engine, o as ISshChannel);
					new JavaScriptISshChannelConstructor(Engine, jso);
					return jso;

				}
			}

			{
				if (o is ISshExecute)
				{
					JavaScriptISshExecute jso = new JavaScriptISshExecute(Engine, o as ISshExecute);
					new JavaScriptISshExecuteConstructor(Engine, jso);
					return jso;

				}
			}

			{
				if (o is IScpClient)
				{
					JavaScriptIScpClient jso = new JavaScriptIScpClient(Engine, o as IScpClient);
					new JavaScriptIScpClientConstructor(Engine, jso);
					return jso;

				}
			}

			return o;
		}
	}

	/// <summary>
	/// Names the script function SSHConnection and takes a given wrapper as instance prototype.
	/// Unlike the SMTPConnection constructor, it declares no JSConstructorFunction.
	/// </summary>
	public class JavaScriptSSHConnectionConstructor : ClrFunction
	{
		internal JavaScriptSSHConnectionConstructor(ScriptEngine engine, JavaScriptSSHConnection instancePrototype)
			: base(((FunctionInstance)engine.Function).InstancePrototype, "SSHConnection", instancePrototype)
		{
		}
	}
}

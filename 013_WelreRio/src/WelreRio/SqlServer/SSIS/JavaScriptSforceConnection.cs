/*
 * Exposes an SforceConnection to Jurassic scripts as an object that forwards its functions and its
 * login, save-option and proxy properties to the one connection passed in. Results of connect and
 * getService go back as CLR objects without TypeUtilities wrapping. Property getters and setters
 * pass values through unchanged.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;

	using Jurassic;
	using Jurassic.Library;

	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptSforceConnection : ObjectInstance
	{
		/// <summary>
		/// The connection that all members forward to; the constructor sets it once.
		/// </summary>
		private SforceConnection connection;

		internal JavaScriptSforceConnection(ScriptEngine engine, SforceConnection connection)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.connection = connection;
			PopulateFunctions();
		}

		/// <summary>
		/// Uses as, so when the connection's result is not a WelreRio.Sforce.Service.SforceService
		/// the script receives null instead of an exception.
		/// </summary>
		[JSFunction(Name = "connect")]
		public object Connect()
		{
			return connection.Connect() as WelreRio.Sforce.Service.SforceService;
		}
		/// <summary>
		/// The int goes straight to the connection, which decides what each number selects; the
		/// result comes back unwrapped.
		/// </summary>
		[JSFunction(Name = "getService")]
		public object GetService(int service)
		{
			return connection.GetService(service);
		}

		[JSFunction(Name = "close")]
		public void Close()
		{
			connection.Close();
		}

		[JSFunction(Name = "isConnected")]
		public bool IsConnected()
		{
			return connection.IsConnected();
		}

		/// <summary>
		/// The flag is only stored on the connection; this wrapper does not reuse or reopen
		/// anything itself.
		/// </summary>
		[JSProperty(Name = "retainSameConnection", IsConfigurable = false)]
		public bool RetainSameConnection
		{
			get { return connection.RetainSameConnection; }
			set { connection.RetainSameConnection = value; }
		}

		[JSProperty(Name = "serverUser", IsConfigurable = false)]
		public string ServerUser
		{
			get { return connection.ServerUser; }
			set { connection.ServerUser = value; }
		}

		[JSProperty(Name = "serverPassword", IsConfigurable = false)]
		public string ServerPassword
		{
			get { return connection.ServerPassword; }
			set { connection.ServerPassword = value; }
		}

		[JSProperty(Name = "serverTimeout", IsConfigurable = false)]
		public int ServerTimeout
		{
			get { return connection.ServerTimeout; }
			set { connection.ServerTimeout = value; }
		}

		[JSProperty(Name = "serverUrl", IsConfigurable = false)]
		public string ServerUrl
		{
			get { return connection.ServerUrl; }
			set { connection.ServerUrl = value; }
		}

		[JSProperty(Name = "organizationId", IsConfigurable = false)]
		public string OrganizationId
		{
			get { return connection.OrganizationId; }
			set { connection.OrganizationId = value; }
		}

		[JSProperty(Name = "portalId", IsConfigurable = false)]
		public string PortalId
		{
			get { return connection.PortalId; }
			set { connection.PortalId = value; }
		}

		/// <summary>
		/// This property and the next three are plain pass-throughs of options held on the
		/// connection; the wrapper adds no checks or conversion.
		/// </summary>
		[JSProperty(Name = "allowDuplicatesSave", IsConfigurable = false)]
		public bool AllowDuplicatesSave
		{
			get { return connection.AllowDuplicatesSave; }
			set { connection.AllowDuplicatesSave = value; }
		}

		[JSProperty(Name = "allowFieldTruncation", IsConfigurable = false)]
		public bool AllowFieldTruncation
		{
			get { return connection.AllowFieldTruncation; }
			set { connection.AllowFieldTruncation = value; }
		}

		[JSProperty(Name = "commitAllOrNone", IsConfigurable = false)]
		public bool CommitAllOrNone
		{
			get { return connection.CommitAllOrNone; }
			set { connection.CommitAllOrNone = value; }
		}

		[JSProperty(Name = "assignmentRule", IsConfigurable = false)]
		public string AssignmentRule
		{
			get { return connection.AssignmentRule; }
			set { connection.AssignmentRule = value; }
		}

		[JSProperty(Name = "proxyHost", IsConfigurable = false)]
		public string ProxyHost
		{
			get { return connection.ProxyHost; }
			set { connection.ProxyHost = value; }
		}

		[JSProperty(Name = "proxyPort", IsConfigurable = false)]
		public int ProxyPort
		{
			get { return connection.ProxyPort; }
			set { connection.ProxyPort = value; }
		}

		[JSProperty(Name = "proxyUser", IsConfigurable = false)]
		public string ProxyUser
		{
			get { return connection.ProxyUser; }
			set { connection.ProxyUser = value; }
		}

		[JSProperty(Name = "proxyPassword", IsConfigurable = false)]
		public string ProxyPassword
		{
			get { return connection.ProxyPassword; }
			set { connection.ProxyPassword = value; }
		}
	}

	/// <summary>
	/// Names the script function SforceConnection and takes the wrapper as instance prototype; it
	/// declares no JSConstructorFunction.
	/// </summary>
	public class JavaScriptSforceConnectionConstructor : ClrFunction
	{
		internal JavaScriptSforceConnectionConstructor(ScriptEngine engine, JavaScriptSforceConnection instancePrototype)
			: base(((FunctionInstance)engine.Function).InstancePrototype, "SforceConnection", instancePrototype)
		{
		}
	}
}

/*
 * Wraps an SSIS FtpsClientConnection2 for script, where connecting hands back a second object for
 * the actual file work. Connect opens the connection, then wraps that same connection as an
 * IFtpClient and pairs the new JavaScriptIFtpClient with a constructor function. Close shuts the
 * connection those clients use.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptFTPSConnection : ObjectInstance
	{
		FtpsClientConnection2 connection;

		internal JavaScriptFTPSConnection(ScriptEngine engine, FtpsClientConnection2 ftpsConnection) : base(engine)
		{
			connection = ftpsConnection;
			PopulateFunctions();
		}

		[JSFunction(Name = "connect")]
		public object Connect()
		{
			connection.Connect();
			// The client wraps this same connection object, so it shares whatever state close
			// changes.
			JavaScriptIFtpClient client = new JavaScriptIFtpClient(Engine, connection);
			new JavaScriptIFtpClientConstructor(Engine, client);
			return client;
		}

		[JSFunction(Name = "close")]
		public void Close()
		{
			connection.Close();
		}
	}

	public class JavaScriptFTPSConnectionConstructor : ClrFunction
	{
		internal JavaScriptFTPSConnectionConstructor(ScriptEngine engine, JavaScriptFTPSConnection instancePrototype) : base(engine.Function.InstancePrototype, af.S.A.bme(-516248761), instancePrototype)
		{
		}
	}
}

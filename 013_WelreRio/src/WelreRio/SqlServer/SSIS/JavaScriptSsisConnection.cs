/*
 * Lets Jurassic scripts run SQL through an SsisConnection. execute returns the rows as an array
 * built from a DataTable, while statement runs the query and discards any result. Both convert the
 * timeout property to an unsigned integer at call time, and dbConnection picks the underlying
 * connection according to the ConnectionManager kind.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime;

	using System;

	using Jurassic;
	using Jurassic.Library;

	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptSsisConnection : ObjectInstance
	{
		private SsisConnection connection;

		private ConnectionManager cm;

		/// <summary>
		/// Held as object because scripts may assign any value. Convert.ToUInt32 runs at each call:
		/// 2.5 becomes 2 under round-half-to-even, while -1 throws an OverflowException.
		/// </summary>
		private object _timeout = 0;

		internal JavaScriptSsisConnection(ScriptEngine engine, SsisConnection connection, ConnectionManager cm)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.connection = connection;
			this.cm = cm;
			PopulateFunctions();
		}

		[JSFunction(Name = "execute")]
		public ArrayInstance Execute(string query)
		{
			var dataTable = connection.ExecuteQueryMultiT(query, null, true, Convert.ToUInt32(Timeout));
			return JavaScriptUtils.DataTableToArrayInstance(this.Engine, dataTable);
		}

		[JSFunction(Name = "statement")]
		public void Statement(string query)
		{
			connection.ExecuteQueryMultiT(query, null, false, Convert.ToUInt32(Timeout));
		}

		[JSFunction(Name = "close")]
		public void Close()
		{
			connection.Dispose();
		}

		[JSProperty(Name = "database")]
		public string Database
		{
			get { return connection.Database; }
			set { connection.Database = value; }
		}

		[JSProperty(Name = "timeout")]
		public object Timeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		[JSProperty(Name = "dbConnection")]
		public object DbConnection
		{
			get
			{
				// Connection managers created as AzureStorage.CsvFormat return the inner object's
				// schema connection; all others return the SsisConnection's raw connection.
				if (cm.CreationName == "AzureStorage.CsvFormat")
				{
					return (cm.InnerObject as Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerDatabaseParameters100).GetConnectionForSchema();
				}
				else
				{
					return connection.RawConnection;
				}
			}
		}
	}
}

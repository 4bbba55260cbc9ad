/*
 * Runs ad hoc SQL against an SSIS connection manager through an Execute SQL Task connection
 * object. Callers first set Connections, ConnectionName or ConnectionManager, Events, ErrSupport,
 * Log, CodePage and optionally Transaction, then call Init. Init acquires the raw connection, may
 * start its own transaction, and builds the task connection that matches the manager's creation
 * name. Queries use @p1..@pN placeholders, which are rewritten into the provider's syntax and
 * bound in order; results come back as a table, its rows, or the first cell. Done commits an
 * internal transaction; Dispose rolls it back and releases both connections.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Reflection;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;
using Microsoft.SqlServer.Dts.ManagedMsg;

namespace WelreRio.SqlServer.SSIS
{
	internal class SsisConnection : IDisposable
	{
		/// <summary>
		/// The four version probes are used only to choose the placeholder syntax for generic
		/// ADO.NET connections.
		/// </summary>
		private static class Sql
		{
			public static string SelectDatabase_1P   = @"SELECT name FROM sys.databases WHERE name = @p1";
			public static string SqlVersion = @"SELECT @@version";
			public static string OracleVersion = @"SELECT * FROM v$version";
			public static string Db2Version = @"SELECT * FROM SYSIBMADM.ENV_INST_INFO";
			public static string PostgreVersion = @"SELECT version()";
		}

		// Fields

		private uint m_codePage;
		private IDTSComponentEvents m_events;
		private ErrorSupport m_errorSupport;
		private IDTSLogging m_log;
		private Connections m_connections;
		/// <summary>
		/// Either the caller's transaction or the one Init started. It is handed to the connection
		/// manager and to managed commands.
		/// </summary>
		private object m_transaction;

		private string m_connectionName;
		private string m_database;
		/// <summary>
		/// Cached placeholder format string. Empty means not yet determined; Dispose resets it.
		/// </summary>
		private string m_paramTemplate_1P = string.Empty;

		private ConnectionManager m_connMgr;
		private object m_rawConnection;
		private IDTSSQLTaskConnection m_execSqlConnection;
		/// <summary>
		/// Only a transaction started here is ever committed or rolled back by this class.
		/// </summary>
		private IDbTransaction m_internalTransaction;

		// ctor

		public SsisConnection()
		{
		}

		~SsisConnection()
		{
			// This is called when this object is getting garbage collected.
			Dispose();
		}

		// methods

		public bool Init(bool bTransaction)
		{
			// Needs Connections and Transaction set beforehand, because both feed the acquisition.
			if (!_AcquireConnection(m_connections, m_transaction))
			{
				return false;
			}

			// A transaction is started here only when one is requested, none was supplied, and the
			// raw connection is an ADO.NET IDbConnection. Other connection kinds run without a
			// transaction.
			if (bTransaction && m_transaction == null && m_rawConnection is IDbConnection)
			{
				m_internalTransaction = ((IDbConnection)m_rawConnection).BeginTransaction();
				m_transaction = m_internalTransaction;
			}

			// Runs after the transaction exists, so a managed command can be tied to it.
			return _InitConnection();
		}

		public void Done()
		{
			// Commits only the internal transaction; a supplied Transaction is left to its owner.
			// Skipping Done means Dispose rolls the work back.
			if (m_internalTransaction != null)
			{
				m_internalTransaction.Commit();
				if (m_transaction == m_internalTransaction)
				{
					m_transaction = null;
				}
				m_internalTransaction = null;
			}
		}

		public void Dispose()
		{
			if (m_internalTransaction != null)
			{
				m_internalTransaction.Rollback();
				if (m_transaction == m_internalTransaction)
				{
					m_transaction = null;
				}
				m_internalTransaction = null;
			}

			// Errors from Close are swallowed so the release steps below still run.
			try
			{
				if (m_execSqlConnection != null)
				{
					m_execSqlConnection.Close();
				}
			}
			catch (Exception)
			{
			}
			if (m_execSqlConnection != null)
			{
				if (System.Runtime.InteropServices.Marshal.IsComObject(m_execSqlConnection))
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_execSqlConnection);
					m_execSqlConnection = null;
				}
				else if (m_execSqlConnection is IDisposable)
				{
					((IDisposable)m_execSqlConnection).Dispose();
				}
			}
			if (m_rawConnection != null)
			{
				// ADO.NET connections are closed directly; any other raw connection goes back to
				// its connection manager.
				if (m_rawConnection is IDbConnection)
				{
					((IDbConnection)m_rawConnection).Close();
				}
				else
				{
					m_connMgr.ReleaseConnection(m_rawConnection);
				}
				if (System.Runtime.InteropServices.Marshal.IsComObject(m_rawConnection))
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_rawConnection);
				}
			}
			m_connMgr = null;
			m_rawConnection = null;
			// Clearing the template makes a later Init detect the placeholder syntax again.
			m_paramTemplate_1P = string.Empty;
		}

		public DataRowCollection ExecuteQueryMulti(string sql, object[] sqlParams, bool hasResult)
		{
			DataRowCollection resultRows = null;
			var t = ExecuteQueryMultiT(sql, sqlParams, hasResult);
			// Returns null rows when no result was requested.
			if (hasResult)
			{
				resultRows = t.Rows;
			}
			return resultRows;
		}

		public DataTable ExecuteQueryMultiT(string sql, object[] sqlParams, bool hasResult)
		{
			DataTable resultTable = null;

			ResultSetType resultType = ResultSetType.ResultSetType_None;
			if (hasResult)
			{
				resultType = ResultSetType.ResultSetType_Rowset;
			}
			// Must precede PrepareSQLStatement. On first use with a generic managed connection,
			// rewriting can itself run version probes on this same connection.
			sql = _SetupStatement(sql, sqlParams);
			m_execSqlConnection.PrepareSQLStatement(sql, false);
			if (sqlParams != null)
			{
				// p counts only non-null values because null values were turned into IS NULL and
				// have no placeholder. For { "a", null, 5 } the placeholders and bound ids are p1
				// and p2, at positions 0 and 1.
				int p = 0;
				for (int len = sqlParams.Length, i = 0; i < len; i++)
				{
					object sqlParam = sqlParams[i];
					if (sqlParam != null)
					{
						m_execSqlConnection.BindParameter(_GetParamId(p), 1, _GetParamType(sqlParam), sqlParam);
						p++;
					}
				}
			}

			try
			{
				m_execSqlConnection.ExecuteStatement((int)resultType, false, 0);
				if (hasResult)
				{
					// A managed connection may expose a DataSet directly. Otherwise the returned
					// object is treated as an ADO recordset and copied into a new DataSet with
					// OleDbDataAdapter.Fill.
					var result = m_execSqlConnection.DataSet as DataSet;
					if (result == null)
					{
						OleDbDataAdapter da = new OleDbDataAdapter();
						da.MissingSchemaAction = MissingSchemaAction.AddWithKey;

						result = new DataSet();
						da.Fill(result, m_execSqlConnection.DataSet, "TempTable");
						da.Dispose();
					}
					// Only the first result table is returned; later result sets are ignored.
					resultTable = result.Tables[0];
				}
			}
			finally
			{
				// Runs after success or failure so the next statement starts clean. Managed
				// connections clear the bound parameters on the command held in their private
				// m_command field; ADO-class connections are rebuilt entirely.
				m_execSqlConnection.Close();
				m_execSqlConnection.ClearStructures();
				if (m_execSqlConnection is ConnectionManaged)
				{
					IDbCommand cmd = (IDbCommand)Utils.GetField(m_execSqlConnection, "m_command");
					cmd.Parameters.Clear();
				}
				else if (m_execSqlConnection is SQLTaskConnectionADOClass)
				{
					_InitConnection();
				}
			}

			return resultTable;
		}

		public object ExecuteQuery(string sql, object[] sqlParams, bool hasResult, bool ignoreError)
		{
			// Swaps in a sink with no target, so errors raised during the query go unreported and
			// exceptions are swallowed, giving null. The finally block restores a sink around the
			// current Events.
			if (ignoreError)
			{
				object result = null;
				m_execSqlConnection.Events = new EventSinkCx(null);
				try
				{
					result = ExecuteQuery(sql, sqlParams, hasResult);
				}
				catch
				{
				}
				finally
				{
					m_execSqlConnection.Events = new EventSinkCx(Events);
				}
				return result;
			}

			return ExecuteQuery(sql, sqlParams, hasResult);
		}

		public object ExecuteQuery(string sql, object[] sqlParams, bool hasResult)
		{
			object result = null;

			DataRowCollection resultRows = ExecuteQueryMulti(sql, sqlParams, hasResult);

			// First column of the first row. Null when no result was requested or there are no
			// rows.
			if (hasResult && resultRows.Count > 0)
			{
				result = resultRows[0][0];
			}

			return result;
		}

		public void ExecuteQuery(string sql, object[] sqlParams)
		{
			ExecuteQuery(sql, sqlParams, false);
		}

		public void ExecuteQuery(string sql)
		{
			ExecuteQuery(sql, null, false);
		}

		public static string EscapeStrings(string s)
		{
			// Doubles closing brackets for use inside a bracketed identifier, e.g. "a]b" becomes
			// "a]]b".
			string r = s;
			r = r.Replace("]", "]]");
			return r;
		}

		public static string MakeSqlBracket(object s)
		{
			// s must be a string; "a]b" becomes "[a]]b]".
			return string.Format("[{0}]", EscapeStrings((string)s));
		}

		public static string GetSchema(string combo)
		{
			// Expects "[schema].[table]". For "[dbo].[T]", IndexOf gives 4 and Substring(1, 3)
			// gives "dbo".
			string separator = "].[";
			return combo.Substring(1, combo.IndexOf(separator) - 1);
		}

		public static string GetTable(string combo)
		{
			string separator = "].[";
			// For "[dbo].[T]", index is 4 + 3 = 7, and Substring(7, 9 - 7 - 1) gives "T", dropping
			// the closing bracket.
			int index = combo.IndexOf(separator) + separator.Length;
			return combo.Substring(index, combo.Length - index - 1);
		}

		/// <summary>
		/// SSIS pipeline description of one result column.
		/// </summary>
		public struct Column
		{
			public string Name;
			public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType;
			public int Length;
			public int Precision;
			public int Scale;
			public int CodePage;
		}

		public ArrayList GetColumns(bool isSourceTable, string source)
		{
			ArrayList columns = new ArrayList();

			if (isSourceTable)
			{
				// A table name becomes a query with an always-false predicate, so only the schema
				// comes back. Any other source is run as given.
				source = string.Format("SELECT * FROM {0} WHERE 'A' = 'B'", source);
			}

			DataTable schemaTable = ExecuteQueryMultiT(source, null, true);
			for (int i = 0, count = schemaTable.Columns.Count; i < count; i++)
			{
				DataColumn col = schemaTable.Columns[i];
				Column column = new Column();
				// convert .NET type to SSIS type
				column.Name = col.ColumnName;
				// Calls the non-public static PipelineComponent.DataRecordTypeToBufferType through
				// reflection to map the .NET column type to an SSIS buffer type.
				column.DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)typeof(PipelineComponent).InvokeMember(
						"DataRecordTypeToBufferType",
						BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Static,
						null,
						null,
						new object[] { col.DataType });
				column.Length = col.MaxLength;
				// A MaxLength of -1 means no length is known, so the type's default length is
				// used.
				if (column.Length == -1)
				{
					column.Length = ControlUtils.GetDefaultDataTypeLength(column.DataType);
				}
				column.Precision = ControlUtils.GetDefaultPrecision(column.DataType);
				column.Scale = ControlUtils.GetDefaultScale(column.DataType);
				column.CodePage = ControlUtils.GetDefaultCodePage(column.DataType, schemaTable.Locale.LCID);
				columns.Add(column);
			}

			return columns;
		}

		public SortedList GetSortedColumns(bool isSourceTable, string source)
		{

			// Keyed and ordered by column name.
			SortedList columns = new SortedList();

			ArrayList tmp = GetColumns(isSourceTable, source);
			foreach (Column col in tmp)
			{
				columns.Add(col.Name, col);
			}

			return columns;
		}

		// properties

		public uint CodePage
		{
			get {return m_codePage;}
			set {m_codePage=value;}
		}

		public IDTSComponentEvents Events
		{
			get {return m_events;}
			set {m_events=value;}
		}

		public IDTSLogging Log
		{
			get {return m_log;}
			set {m_log=value;}
		}

		public ErrorSupport ErrSupport
		{
			get {return m_errorSupport;}
			set {m_errorSupport=value;}
		}

		public Connections Connections
		{
			get {return m_connections;}
			set {m_connections=value;}
		}

		public object Transaction
		{
			get {return m_transaction;}
			set {m_transaction=value;}
		}

		public string ConnectionName
		{
			get {return m_connectionName;}
			set {m_connectionName=value;}
		}

		/// <summary>
		/// Write-only. Setting it before Init makes acquisition skip the lookup by ConnectionName.
		/// </summary>
		public ConnectionManager ConnectionManager
		{
			set{m_connMgr=value;}
		}

		public string InitialCatalog
		{
			get
			{
				string res = string.Empty;
				if (m_connMgr != null)
				{
					// Read from the manager's InitialCatalog property; empty when no manager is
					// set.
					res = Convert.ToString(m_connMgr.Properties["InitialCatalog"].GetValue(m_connMgr));
				}
				return res;
			}
		}

		public string Database
		{
			get
			{
				return m_database;
			}
			set
			{
				// The database is switched only when the manager has no InitialCatalog. It is
				// first checked against sys.databases, which throws if absent, then selected with
				// USE. Otherwise only the name is recorded.
				if (value != m_database)
				{
					// don't need to change database context if InitialCatalog is specified.
					if (string.IsNullOrEmpty(InitialCatalog))
					{
						// verify database name
						object newDB = ExecuteQuery(Sql.SelectDatabase_1P, new object[] { value }, true);
						if (newDB == null)
						{
							throw new ApplicationException(Res.Common.InvalidDatabase);
						}
						// "my]db" yields "USE[my]]db]"; the bracket needs no preceding space.
						ExecuteQuery(string.Format("USE{0}", MakeSqlBracket(value)));
					}
					m_database = value;
				}
			}
		}

		private bool _InitConnection()
		{
			// release previous connection
			if (m_execSqlConnection != null && System.Runtime.InteropServices.Marshal.IsComObject(m_execSqlConnection))
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_execSqlConnection);
				m_execSqlConnection = null;
			}

			// create early bound sql task connection
			m_execSqlConnection = _CreateSqlTaskConnection(m_connMgr);

			// check result
			if (m_execSqlConnection == null)
			{
				// The error is fired through ErrSupport but only when Events is set, so ErrSupport
				// is needed whenever Events is.
				if (m_events != null)
				{
					bool cancel;
					m_errorSupport.FireError(-1073573418, out cancel);
				}
				return false;
			}

			// set it up
			m_execSqlConnection.CodePage = CodePage;
			// New sink wrappers around the current Events and Log are installed on every rebuild.
			m_execSqlConnection.Events = new EventSinkCx(Events);
			m_execSqlConnection.Log = new LogSinkCx(Log);
			m_execSqlConnection.SetDBConnection(m_rawConnection);

			// set it up (managed connection)
			if (m_transaction is IDbTransaction && m_execSqlConnection is ConnectionManaged)
			{
				IDbCommand cmd = (IDbCommand)Utils.GetField(m_execSqlConnection, "m_command");
				cmd.Transaction = (IDbTransaction)m_transaction;
			}

			return true;
		}

		private ConnectionManager _ValidateConnection(Connections connections, VariableDispenser variableDispenser)
		{
			bool cancel;

			// check required properties
			if (string.IsNullOrEmpty(this.ConnectionName))
			{
				if (m_events != null)
				{
					m_errorSupport.FireError(-1073573417, out cancel);
				}
				return null;
			}

			ConnectionManager connMgr = null;
			try
			{
				// The indexer throws for an unknown name, which lands in the catch below.
				connMgr = connections[this.ConnectionName];

				// Refuses ODBC managers when TaskTransactionOption is Required. The only shown
				// caller passes no dispenser, so this check is skipped there.
				if (variableDispenser != null && connMgr.CreationName == "ODBC")
				{
					// ODBC. we can only work with user connection transactions in this case
					// There is a problem with COM+ distributed transactions not being available
					Variables variables = null;
					variableDispenser.LockForRead("TaskTransactionOption");
					variableDispenser.GetVariables(ref variables);
					Variable var = variables["TaskTransactionOption"];
					variables.Unlock();
					if (Convert.ToInt32(var.Value) == (int)DTSTransactionOption.Required)
					{
						// notify of problem
						if (m_events != null)
						{
							m_errorSupport.FireErrorWithArgs(-1073548536, out cancel, connMgr.Name);
						}
						return null;
					}
				}
			}
			catch (Exception)
			{
				// connection not in connection collection
				if (m_events != null)
				{
					m_errorSupport.FireErrorWithArgs(-1073573397, out cancel, this.ConnectionName);
				}
				return null;
			}

			return connMgr;
		}

		private bool _AcquireConnection(Connections connections, object transaction)
		{
			bool cancel;
			try
			{
				// do we have a connection manager already?
				if (m_connMgr == null)
				{
					m_connMgr = _ValidateConnection(connections, null);
				}

				if (m_connMgr == null)
				{
					// already reported in _ValidateConnection
					return false;
				}

				// get the connection
				m_rawConnection = Utils.GetConnection(m_connMgr, transaction);
				if (m_rawConnection == null)
				{
					// should never happen
					if (m_events != null)
					{
						m_errorSupport.FireError(-1073573416, out cancel);
					}
					return false;
				}

				return true;
			}
			catch (Exception)
			{
				// acquire failed. get what the error was from ssis
				// connection mgr might not be in connections collection
				if (m_events != null)
				{
					m_errorSupport.FireErrorWithArgs(-1073573396, out cancel, m_connMgr.Name);
				}
				return false;
			}
		}

		private IDTSSQLTaskConnection _CreateSqlTaskConnection(ConnectionManager connMgr)
		{
			// Exact creation names are matched first, then prefixes. The OleDb and SAP prefixes
			// must be tested before the general "ADO.NET" prefix. Unknown kinds yield null, which
			// _InitConnection reports.
			switch (connMgr.CreationName)
			{
				case "ODBC":
					return new SQLTaskConnectionODBCClass();

				case "OLEDB":
				case "EXCEL":
					return new SQLTaskConnectionOleDbClass();

				case "ADO":
					return new SQLTaskConnectionADOClass();

				case "ADO.NET:OLEDB":
					return new ConnectionManagedOleDb();

				case "ADO.NET:SQL":
					return new ConnectionManagedSQL();

				case "SQLMOBILE":
					// The SqlCe connection class is loaded by name from the assembly that holds
					// ConnectionManaged and built through its parameterless constructor.
					Type sqlCeType = Type.GetType("Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections.ConnectionManagedSqlCe, " + typeof(ConnectionManaged).Assembly.FullName);
					ConstructorInfo sqlCeConst = sqlCeType.GetConstructor(new Type[] { });
					return (IDTSSQLTaskConnection)sqlCeConst.Invoke(new object[] { });
			}

			if (connMgr.CreationName.StartsWith("ADO.NET:System.Data.OleDb.OleDbConnection", StringComparison.OrdinalIgnoreCase))
			{
				return new ConnectionManagedOleDb();
			}
			else if (connMgr.CreationName.StartsWith("ADO.NET:Microsoft.SqlServer.SapManagedProvider.SAPConnection", StringComparison.OrdinalIgnoreCase))
			{
				return new ConnectionManagedSap();
			}
			else if (connMgr.CreationName.StartsWith("ADO.NET", StringComparison.OrdinalIgnoreCase))
			{
				// managed generic
				return new ConnectionManagedGeneric();
			}

			return null;
		}

		private string _SetupStatement(string sql, object[] sqlParams)
		{
			string newsql = sql;
			// Example with template "?": "a = @p1 AND b = @p2" and params { null, 5 } becomes "a
			// IS NULL AND b = ?". A null matches only the exact text "= @pN" with one space.
			// Non-null values are renumbered by p, so with "@p{0}" the @p2 becomes @p1.
			if (sqlParams != null)
			{
				string labelTemplate = _GetParameterTemplate();
				int p = 0;
				for (int len = sqlParams.Length, i = 0; i < len; i++)
				{
					string sqlParamLabel = string.Format("@p{0}", 1 + i);
					object sqlParamData = sqlParams[i];
					if (sqlParamData != null)
					{
						newsql = newsql.Replace(sqlParamLabel, string.Format(labelTemplate, 1 + p));
						p++;
					}
					else
					{
						newsql = newsql.Replace("= " + sqlParamLabel, "IS NULL");
					}
				}
			}
			return newsql;
		}

		private object _GetParamId(int param)
		{
			object value;
			// OleDb task connections take zero-based ordinals, other "?" providers take one-based
			// ordinals, and named providers take "p1", "p2"… So p = 0 yields 0, 1 or "p1".
			if (m_execSqlConnection is SQLTaskConnectionOleDbClass)
			{
				// positional
				value = param;
			}
			else
			{
				string template = _GetParameterTemplate();
				if (template == "?")
				{
					// positional
					value = 1 + param;
				}
				else
				{
					// named
					value = string.Format("p{0}", 1 + param);
				}
			}
			return value;
		}

		private int _GetParamType(object param)
		{
			int type = -1;
			TypeCode typeCode = Type.GetTypeCode(param.GetType());
			// Maps the value's TypeCode into the provider family's type enum. Any other connection
			// class throws.
			if (m_execSqlConnection is ConnectionManagedGeneric ||
				m_execSqlConnection is ConnectionManagedSQL)
			{
				type = (int)Utils.GetDbType(typeCode);
			}
			else if (m_execSqlConnection is SQLTaskConnectionOleDbClass ||
				m_execSqlConnection is SQLTaskConnectionADOClass)
			{
				type = (int)Utils.GetOleDbType(typeCode);
			}
			else if (m_execSqlConnection is SQLTaskConnectionODBCClass)
			{
				type = (int)Utils.GetOdbcType(typeCode);
			}
			else
			{
				throw new ApplicationException(string.Format(Res.Common.UnhandledType_1P, m_execSqlConnection.GetType().Name));
			}
			return type;
		}

		private string _GetParameterTemplate()
		{
			if (!string.IsNullOrEmpty(m_paramTemplate_1P))
			{
				return m_paramTemplate_1P;
			}
			// Set before any probing, so the fallback is "?".
			m_paramTemplate_1P = "?";
			if (m_execSqlConnection is SQLTaskConnectionOleDbClass ||
				m_execSqlConnection is SQLTaskConnectionODBCClass ||
				m_execSqlConnection is SQLTaskConnectionADOClass)
			{
				return m_paramTemplate_1P;
			}
			else if (m_execSqlConnection is ConnectionManagedGeneric)
			{
				string version = string.Empty;
				// When @@version succeeds, only SQL Server or Adaptive Server text switches to
				// "@p{0}"; any other text keeps "?" and the other probes are skipped. When it
				// fails, a working Oracle, DB2 or PostgreSQL probe selects ":p{0}".
				if (!string.IsNullOrEmpty(version = _ExecuteQueryIgnoreError(Sql.SqlVersion)))
				{
					if (version.IndexOf("SQL Server", StringComparison.OrdinalIgnoreCase) != -1 ||
						version.IndexOf("Adaptive Server", StringComparison.OrdinalIgnoreCase) != -1)
					{
						m_paramTemplate_1P = "@p{0}";
						return m_paramTemplate_1P;
					}
				}
				else if (!string.IsNullOrEmpty(version = _ExecuteQueryIgnoreError(Sql.OracleVersion)) ||
						 !string.IsNullOrEmpty(version = _ExecuteQueryIgnoreError(Sql.Db2Version))    ||
						 !string.IsNullOrEmpty(version = _ExecuteQueryIgnoreError(Sql.PostgreVersion)))
				{
					m_paramTemplate_1P = ":p{0}";
				}
				return m_paramTemplate_1P;
			}
			// The remaining managed kinds (SQL, OleDb, SAP, SqlCe) use named "@p" placeholders.
			m_paramTemplate_1P = "@p{0}";
			return m_paramTemplate_1P;
		}

		private string _ExecuteQueryIgnoreError(string sql)
		{
			return Convert.ToString(ExecuteQuery(sql, null, true, true));
		}

		/// <summary>
		/// Re-implements the 90 interfaces so that FireBreakpointHit for the 90 target maps to this
		/// empty method.
		/// </summary>
		private class EventSinkCx : EventSink, IDTSComponentEvents90, IDTSInfoEvents90
		{
			public EventSinkCx(IDTSComponentEvents events) : base(events)
			{
			}

			public void FireBreakpointHit(IDTSBreakpointTarget90 breakpointTarget)
			{
			}
		}

		private class LogSinkCx : LogSink, IDTSLogging90
		{
			public LogSinkCx(IDTSLogging log)
				: 
				base(log)
			{
			}
		}
	}
}

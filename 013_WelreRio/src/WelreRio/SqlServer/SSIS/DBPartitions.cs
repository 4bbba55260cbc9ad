/*
 * Runs as an SQL Server Integration Services task that maintains a range-partitioned SQL Server
 * table named by TargetTable. Depending on the Action string, it can create a staging table that
 * copies the target's column definitions, replace one partition with staged rows, switch a
 * partition out and merge its boundary away, combine adjacent partitions into Granularity-sized
 * groups, or write the partition number for a key into a package variable. Validate checks the
 * settings, Execute opens an SsisConnection, and doAction builds a PartitionDef and dispatches to
 * one action method. PartitionDef lazily reads the partition column and function from the catalog,
 * and the helpers share it with the connection for the length of one Execute call. Settings are
 * stored as XML attributes through LoadFromXML and SaveToXML.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	#region Task

	/// <summary>
	/// Registers the class with the SSIS runtime as a task. UITypeName names the editor type, which
	/// is loaded from a separate UI assembly, and LocalizationType points localized names at this
	/// class.
	/// </summary>
	[
	DtsTask(
		DisplayName = "Database Partitions Task",
		IconResource = "DBPartitions.Icon.ico",
		TaskContact = "Database Partitions Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
		TaskType = "DTS100",
		UITypeName = "WelreRio.SqlServer.SSIS.DBPartitionsUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		LocalizationType = typeof(WelreRio.SqlServer.SSIS.DBPartitions)
	)
	]
	[Guid("DF38FEF5-D1DC-42BA-8BCA-8263C72E1F2B")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DBPartitions : Microsoft.SqlServer.Dts.Runtime.Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region SQL constants

		private sealed class Sql
		{
			/// <summary>
			/// Check and NoCheck fill the WITH clause of AlterForeignKey_6P, chosen per constraint
			/// from the ISCHECKED column, so a recreated foreign key keeps the source's trusted
			/// state.
			/// </summary>
			public const string Check = "CHECK";
			public const string NoCheck = "NOCHECK";

			// select next partition id for specified boundary
			public const string SelectPartition_2P
				= "SELECT boundary_value_on_right + boundary_id FROM sys.partition_range_values" +
				" INNER JOIN sys.partition_functions ON sys.partition_functions.function_id = sys.partition_range_values.function_id" +
				" WHERE name = @p1 AND value = @p2";

			// split range partition
			public const string SplitRangePartition_4P
				= "ALTER PARTITION SCHEME {0} NEXT USED {1};" +
				"ALTER PARTITION FUNCTION {2}() SPLIT RANGE ( {3} );";

			// copy target data to partition table
			public const string InsertIntoSelect_5P
				= "DECLARE @hasIdentity INT; SET @hasIdentity = (SELECT COALESCE(OBJECTPROPERTY(OBJECT_ID('{0}'), 'TableHasIdentity'),0));" +
				"If @hasIdentity = 1 BEGIN SET IDENTITY_INSERT {0} ON END;" + 
                "INSERT INTO {0} ( {1} ) SELECT {2} FROM {3} WHERE {4};" +
				"If @hasIdentity = 1 BEGIN SET IDENTITY_INSERT {0} OFF END;";

			// drop partition table when merge
			public const string DropTable_1P
				= "DROP TABLE {0}";

			// switch out partition
			public const string SwitchOutPartition_3P
				= "ALTER TABLE {0} SWITCH PARTITION {1} TO {2}";

			// switch in partition
			public const string SwitchInPartition_3P
				= "ALTER TABLE {0} SWITCH TO {1} PARTITION {2}";

			// add partition check to keep data in range
			public const string AddPartitionCheck_2P
				= "ALTER TABLE {0} ADD CHECK ( {1} )";

			// select primary keys
			public const string SelectPrimaryKeys_3P
				= "SELECT K.COLUMN_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS T " +
				"INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE K ON T.CONSTRAINT_NAME = K.CONSTRAINT_NAME " +
				"WHERE T.CONSTRAINT_TYPE = 'PRIMARY KEY' AND T.TABLE_CATALOG = @p1 AND T.TABLE_SCHEMA = @p2 AND T.TABLE_NAME = @p3 " +
				"ORDER BY K.ORDINAL_POSITION";

			// select foreign keys
			public const string SelectForeignKeys_3P
				= "SELECT KCU1.CONSTRAINT_NAME AS 'FK_Constraint', KCU1.TABLE_NAME AS 'FK_Table', KCU1.COLUMN_NAME AS 'FK_Column', KCU2.TABLE_SCHEMA AS 'PK_Schema', KCU2.TABLE_NAME AS 'PK_Table', KCU2.COLUMN_NAME AS 'PK_Column', ~SFK.is_not_trusted AS 'ISCHECKED' " +
				"FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC " +
				"JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS FK ON RC.CONSTRAINT_NAME = FK.CONSTRAINT_NAME " +
				"JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU1 ON KCU1.CONSTRAINT_CATALOG = RC.CONSTRAINT_CATALOG AND KCU1.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA AND KCU1.CONSTRAINT_NAME = RC.CONSTRAINT_NAME " +
				"JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU2 ON KCU2.CONSTRAINT_CATALOG = RC.UNIQUE_CONSTRAINT_CATALOG AND KCU2.CONSTRAINT_SCHEMA = RC.UNIQUE_CONSTRAINT_SCHEMA AND KCU2.CONSTRAINT_NAME = RC.UNIQUE_CONSTRAINT_NAME AND KCU2.ORDINAL_POSITION = KCU1.ORDINAL_POSITION " +
				"JOIN sys.foreign_keys SFK ON RC.CONSTRAINT_NAME = SFK.name " +
				"WHERE FK.TABLE_CATALOG = @p1 AND FK.TABLE_SCHEMA = @p2 AND FK.TABLE_NAME = @p3 ORDER BY KCU1.CONSTRAINT_NAME, KCU1.ORDINAL_POSITION";

			// select partition function
			public const string SelectPartitionFunc_2P
				= "SELECT PF.name, PF.boundary_value_on_right, MIN(PRV.value), MAX(PRV.value) FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id " +
				"INNER JOIN sys.indexes AS I ON T.object_id = I.object_id " +
				"INNER JOIN sys.partition_schemes AS PS ON I.data_space_id = PS.data_space_id " +
				"INNER JOIN sys.partition_functions AS PF ON PS.function_id = PF.function_id " +
				"INNER JOIN sys.partition_range_values AS PRV ON PF.function_id = PRV.function_id " +
				"WHERE S.name = @p1 and T.name = @p2 GROUP BY PF.name, PF.boundary_value_on_right";

			// select partition scheme
			public const string SelectPartitionSchema_4P
				= "SELECT PS.name, FG.name FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id " +
				"INNER JOIN sys.indexes AS I ON T.object_id = I.object_id " +
				"INNER JOIN sys.partition_schemes AS PS ON I.data_space_id = PS.data_space_id " +
				"INNER JOIN sys.destination_data_spaces AS DDS ON PS.data_space_id = DDS.partition_scheme_id " +
				"INNER JOIN sys.filegroups AS FG on DDS.data_space_id = FG.data_space_id " +
				"WHERE S.name = @p1 and T.name = @p2 and DDS.destination_id = $partition.{0}(@p3)";

			// select partition column
			public const string SelectPartitionColumn_2P
				= "SELECT C.name, C.system_type_id FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id " +
				"INNER JOIN sys.index_columns AS IC ON T.object_id = ic.object_id " +
				"INNER JOIN sys.columns AS C ON IC.object_id = C.object_id AND IC.column_id = C.column_id " +
				"WHERE IC.partition_ordinal <> 0 AND S.name = @p1 AND T.name = @p2";

			// select table columns
			public const string SelectColumnsName_2P
				= "SELECT C.name FROM sys.columns AS C " +
				"INNER JOIN sys.tables AS T ON C.object_id = T.object_id " +
				"INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id " +
				"WHERE S.name = @p1 AND T.name = @p2";

			// create table
			public const string CreateTable_3P = "CREATE TABLE {0} ( {1} ) ON {2}";

			// select partition range values
			public const string SelectAllPartitions_1P
				= "SELECT value FROM sys.partition_range_values AS PRV " +
				"INNER JOIN sys.partition_functions AS PF ON PRV.function_id = PF.function_id " +
				"WHERE name = @p1 ORDER BY value";

			// merge range partition
			public const string MergeRangePartition_2P
				= "ALTER PARTITION FUNCTION {0}() MERGE RANGE ( {1} )";

			// alter primary key
			public const string AlterPrimaryKey_4P
				= "ALTER TABLE {0} ADD PRIMARY KEY {1} ({2}) ON {3}";

			// alter foreign key
			public const string AlterForeignKey_6P
				= "ALTER TABLE {0} WITH {1} ADD FOREIGN KEY ({2}) REFERENCES {3}.{4} ({5})";

			// select filegroup for specified table
			public const string SelectFilegroup_2P
				= "SELECT FG.name FROM sys.tables AS T INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id INNER JOIN sys.indexes AS I ON T.object_id = I.object_id INNER JOIN sys.data_spaces AS DS ON I.data_space_id = DS.data_space_id INNER JOIN sys.filegroups AS FG ON DS.data_space_id = FG.data_space_id WHERE S.name = @p1 AND T.name = @p2";

			// select partition compression
			public const string SelectPartitionCompression_3P
				= "SELECT P.data_compression_desc FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id " +
				"INNER JOIN sys.partitions AS P ON T.object_id = P.object_id " +
				"WHERE P.data_compression <> 3 AND S.name = @p1 AND T.name = @p2 AND P.partition_number = @p3 ORDER BY index_id";

			// alter table compression
			public const string AlterCompression_2P
				= "ALTER TABLE {0} REBUILD WITH (DATA_COMPRESSION = {1})";
		}

		#endregion

		#region Action constants

		/// <summary>
		/// Action must equal one of these strings exactly. Both doValidateData and doAction switch
		/// on it, and it is persisted as the "action" attribute.
		/// </summary>
		internal sealed class ActionTypeStrings
		{
			public const string Create = "Create Partition";
			public const string Insert = "Insert Partition";
			public const string Remove = "Remove Partition";
			public const string Combine = "Combine Partitions";
			public const string Get = "Get Partition";

			/// <summary>
			/// The private constructor leaves the class usable only for its constants.
			/// </summary>
			private ActionTypeStrings()
			{ }
		}

		#endregion 

		#region Class PartitionDef

		/// <summary>
		/// Caches metadata for one partitioned table: its partition column and type, and its
		/// partition function's name, direction and lowest and highest boundary values. Each value
		/// is stored as an object so that null can mean "not loaded yet", and the first getter that
		/// needs a value runs the query that loads it. If the table is not partitioned, the query
		/// returns no rows, indexing row [0] throws, and doAction reports the exception.
		/// </summary>
		private sealed class PartitionDef
		{
			private SsisConnection ssisConn;
			private string table;

			/// <summary>
			/// GetColumn loads these two fields together, and GetFunction loads the four fields
			/// below them together, so reading any one property fills its whole group.
			/// </summary>
			private string partitionColumnName;
			private object partitionColumnType;
			private string functionName;
			private object functionLeft;
			private object functionMin;
			private object functionMax;

			public PartitionDef(SsisConnection _ssisConn, string _table)
			{
				ssisConn = _ssisConn;
				table = _table;
			}

			/// <summary>
			/// Clears the cached metadata so the next property read queries the catalog again.
			/// doActionInsert calls it after a split, which can change Min and Max. The connection
			/// and table name are kept.
			/// </summary>
			public void Reset()
			{
				partitionColumnName = null;
				partitionColumnType = null;
				functionName = null;
				functionLeft = null;
				functionMin = null;
				functionMax = null;
			}

			public string Table
			{
				get { return table; }
			}

			public string ColumnName
			{
				get
				{
					if (partitionColumnName == null)
						GetColumn();
					return partitionColumnName;
				}
			}

			public byte ColumnType
			{
				get
				{
					if (partitionColumnType == null)
						GetColumn();
					// system_type_id is a tinyint column, so the boxed value unboxes directly to
					// byte.
					return (byte)partitionColumnType;
				}
			}

			public string FunctionName
			{
				get
				{
					if (functionName == null)
						GetFunction();
					return functionName;
				}
			}

			public bool FunctionLeft
			{
				get
				{
					// FunctionLeft is true for RANGE LEFT functions, because GetFunction stores
					// the negation of boundary_value_on_right.
					if (functionLeft == null)
						GetFunction();
					return (bool)functionLeft;
				}
			}

			/// <summary>
			/// Min and Max come from sql_variant range values and hold the column's underlying .NET
			/// type. Comparisons with Equals therefore succeed only when the other value was
			/// converted to the same type, which is what convertPartitionKey does.
			/// </summary>
			public object Min
			{
				get
				{
					if (functionMin == null)
						GetFunction();
					return functionMin;
				}
			}

			public object Max
			{
				get
				{
					if (functionMax == null)
						GetFunction();
					return functionMax;
				}
			}

			/// <summary>
			/// Only the first row is used. If several indexes report the partition column, each of
			/// them would return the same column.
			/// </summary>
			private void GetColumn()
			{
				DataRow row = ssisConn.ExecuteQueryMulti(Sql.SelectPartitionColumn_2P,
					new object[] {
						SsisConnection.GetSchema(Table),
						SsisConnection.GetTable(Table)},
						true)[0];
				partitionColumnName = (string)row[0];
				partitionColumnType = (byte)row[1];
			}

			private void GetFunction()
			{
				DataRow row = ssisConn.ExecuteQueryMulti(Sql.SelectPartitionFunc_2P,
					new object[] {
						SsisConnection.GetSchema(Table),
						SsisConnection.GetTable(Table)},
						true)[0];
				functionName = (string)row[0];
				// The query groups by function name, so the partition function of the table's
				// first index supplies the name, direction and the MIN and MAX of its boundary
				// values.
				functionLeft = !(bool)row[1];
				functionMin = row[2];
				functionMax = row[3];
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Error codes passed to FireErrorWithArgs. ErrorConnect is used by Execute's catch, and
		/// ErrorModifyDatabase by doAction's catch.
		/// </summary>
		private const int ErrorConnect = -1073548784;
		private const int ErrorModifyDatabase = -1073548540;

		/// <summary>
		/// Saved by InitializeTask. The Connection property translates between the connection's
		/// name and its stored ID through it, so it must be set before that property is used.
		/// </summary>
		private Connections conn;
		private TaskHelper taskHelper;
		/// <summary>
		/// Becomes 1 when the action succeeds and otherwise stays 0. ExecutionValue exposes it.
		/// </summary>
		private int m_row;
		/// <summary>
		/// Exists only during Execute. It is created there and disposed and cleared in the finally
		/// block, so helper methods may use it only while an action runs.
		/// </summary>
		private SsisConnection m_ssisConn;
		private bool m_pk;
		/// <summary>
		/// Rebuilt by every doAction call, so partition metadata cached by one execution is never
		/// used in the next.
		/// </summary>
		private PartitionDef m_partitionDef;
		/// <summary>
		/// Passed by reference to FireProgress, whose listeners can set it to ask for further
		/// progress events. Validate and Execute reset it to true.
		/// </summary>
		private bool m_bFire = true;
		private bool m_bStopOnFailure = true;
		/// <summary>
		/// Holds the connection ID that the Connection setter resolved, and SaveToXML writes this
		/// raw value.
		/// </summary>
		private string m_sConn = string.Empty;
		private string m_database = string.Empty;
		private string m_action = string.Empty;
		private string m_targetTable = string.Empty;
		private string m_partitionTable = string.Empty;
		private string m_partitionKey = string.Empty;
		/// <summary>
		/// Used only by the Combine action, where doValidateData accepts values from 0 to 998.
		/// </summary>
		private int m_granularity = 1;
		private string m_filegroup = string.Empty;
		private string m_pk_next = string.Empty;
		private string m_result = string.Empty;

		#endregion

		/// <summary>
		/// The task's display-name resource doubles as the helper's name.
		/// </summary>
		public DBPartitions()
		{
			taskHelper = new TaskHelper(Res.DBPartitions.Task);
		}

		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser
			, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos
			, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			// Stored before the base call so the Connection property can resolve names as soon as
			// the task is initialized.
			conn = connections;

			base.InitializeTask(connections, variableDispenser, events, log
				, eventInfos, logEntryInfos, refTracker);
			taskHelper.TrackInitialize();

			// Registers the task's custom log entry so package logging can select it.
			logEntryInfos.Add(Res.DBPartitions.Task
				, Res.DBPartitions.LogEntryDBPartitionsDesc, DTSLogEntryFrequency.Occasional);
		}


		/// <summary>
		/// Runs both checks even when the first one fails, so every configuration error is raised
		/// in a single pass. Any exception is turned into Failure, and the helper is released on
		/// every path.
		/// </summary>
		public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser
			, IDTSComponentEvents events, IDTSLogging log)
		{
			DTSExecResult execResult = base.Validate(connections, variableDispenser, events, log);

			m_bFire = true;

			try
			{
				// make sure everything is inited
				taskHelper.Init(connections, variableDispenser, events, log, false);

				if (!doValidateDatabase())
					execResult = DTSExecResult.Failure;
				if (!doValidateData())
					execResult = DTSExecResult.Failure;
			}
			catch (Exception)
			{
				execResult = DTSExecResult.Failure;
			}
			finally
			{
				taskHelper.Release();
			}
			return execResult;
		}

		/// <summary>
		/// Sets up the SsisConnection from the runtime objects, performs the single configured
		/// action, reports 100 percent progress and checks for cancellation. The finally block
		/// disposes the connection and releases the helper on every exit.
		/// </summary>
		public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser
			, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			DTSExecResult execResult = DTSExecResult.Success;

			m_bFire = true;

			try
			{
				taskHelper.Init(connections, variableDispenser, events, log, true);
				m_ssisConn = new SsisConnection();
				m_ssisConn.Events = events;
				m_ssisConn.ErrSupport = taskHelper.ErrorSupport;
				m_ssisConn.Log = log;
				m_ssisConn.Connections = connections;
				m_ssisConn.Transaction = transaction;
				m_ssisConn.ConnectionName = Connection;

				// A failed connection setup returns Failure at once, and the finally block still
				// cleans up.
				if (!m_ssisConn.Init(true))
					return DTSExecResult.Failure;
				taskHelper.WriteLog(Res.Common.LogDatabaseAcquired);

				// init result counter
				m_row = 0;

				// log action
				taskHelper.WriteLog(string.Format(Res.DBPartitions.ExecutingAction_1P
					, Action.ToString()));

				// There is exactly one unit of work, so the progress below is always reported as 1
				// of 1, which is 100 percent.
				int processed = 1;
				if (doAction())
					m_row++;
				else
				{
					// When StopOnFailure is false, a failed action raises an error event but
					// execResult stays Success, and m_row stays 0.
					if (StopOnFailure)
						return DTSExecResult.Failure;
					taskHelper.FireError(Res.DBPartitions.ActionExecuteFailed);
				}

				if (null != events)
				{
					if (m_bFire)
					{
						m_bFire = false;
						// m_bFire is cleared before the call, so progress is fired again only if a
						// listener sets it back through the ref argument.
						events.FireProgress(Res.DBPartitions.ActionComplete,
							processed * 100 / 1, 0, 1, null, ref m_bFire);
					}
					if (events.FireQueryCancel())
						return DTSExecResult.Canceled;
				}
			}
			catch (Exception ex)
			{
				// Exceptions thrown during setup reach this handler and are reported with
				// ErrorConnect. doAction handles exceptions raised inside the actions itself.
				taskHelper.FireErrorWithArgs(ErrorConnect, string.Empty, ex.Message);
				execResult = DTSExecResult.Failure;
			}
			finally
			{
				// This runs on every exit path, including the early Failure and Canceled returns (and a refused
				// licence, before the connection exists).
				m_ssisConn?.Dispose();
				m_ssisConn = null;
				taskHelper.Release();
			}
			return execResult;
		}

		/// <summary>
		/// Gives the package 1 when the action succeeded and 0 otherwise.
		/// </summary>
		public override object ExecutionValue
		{
			get { return m_row; }
		}

		#region IDTSComponentPersist

		/// <summary>
		/// Attribute names must match the ones SaveToXML writes. Only "sofa" and "primarykey" are
		/// optional, and when they are missing the defaults true and false remain. Any other
		/// missing attribute reads as an empty string, which suits the string properties, but
		/// Convert.ToInt32 throws on an empty "granularity".
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			taskHelper.LoadFromXml(rootElement, "ss");

			if (rootElement.HasAttribute("sofa", string.Empty))
				StopOnFailure = Convert.ToBoolean(
					rootElement.GetAttribute("sofa", string.Empty));
			// The stored value passes through the Connection setter, which translates it with
			// GetConnectionID before storing it.
			Connection = rootElement.GetAttribute("ssisname", string.Empty);
			Database = rootElement.GetAttribute("dbname", string.Empty);
			Action = rootElement.GetAttribute("action", string.Empty);
			TargetTable = rootElement.GetAttribute("targettable", string.Empty);
			PartitionTable = rootElement.GetAttribute("partitiontable", string.Empty);
			PartitionKey = rootElement.GetAttribute("partitionkey", string.Empty);
			Granularity = Convert.ToInt32(rootElement.GetAttribute("granularity", string.Empty));
			Filegroup = rootElement.GetAttribute("filegroup", string.Empty);
			PartitionKeyNext = rootElement.GetAttribute("partitionkeynext", string.Empty);
			Result = rootElement.GetAttribute("target", string.Empty);

			if (rootElement.HasAttribute("primarykey"))
				CreatePrimaryKeys = Convert.ToBoolean(
					rootElement.GetAttribute("primarykey", string.Empty));
		}

		/// <summary>
		/// Writes every setting as an attribute on the helper's root element. The connection is
		/// written from m_sConn, the stored ID, rather than from the Connection property's name.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement taskElement = taskHelper.CreateRootElement(doc, "ss");
			taskElement.SetAttribute("sofa", null, StopOnFailure.ToString());
			taskElement.SetAttribute("ssisname", null, m_sConn);
			taskElement.SetAttribute("dbname", null, Database);
			taskElement.SetAttribute("action", null, Action);
			taskElement.SetAttribute("targettable", null, TargetTable);
			taskElement.SetAttribute("partitiontable", null, PartitionTable);
			taskElement.SetAttribute("partitionkey", null, PartitionKey);
			taskElement.SetAttribute("granularity", null, Granularity.ToString());
			taskElement.SetAttribute("filegroup", null, Filegroup);
			taskElement.SetAttribute("partitionkeynext", null, PartitionKeyNext);
			// CreatePrimaryKeys is saved as "primarykey" and Result as "target", and LoadFromXML
			// reads them back under those names.
			taskElement.SetAttribute("primarykey", null, CreatePrimaryKeys.ToString());
			taskElement.SetAttribute("target", null, Result);
		}

		#endregion

		#region IDTSBreakpointSite

		/// <summary>
		/// Breakpoint, debug and suspend support is all delegated to the shared TaskHelper.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			taskHelper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get { return taskHelper.DebugMode; }
			set { taskHelper.DebugMode = value; }
		}

		#endregion

		#region IDTSSuspend

		public void ResumeExecution()
		{
			taskHelper.ResumeExecution();
		}

		public void SuspendExecution()
		{
			taskHelper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get { return taskHelper.SuspendRequired; }
			set { taskHelper.SuspendRequired = value; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Static and hidden from the property grid. These properties expose the resource strings
		/// that describe the task.
		/// </summary>
		[Browsable(false)]
		public static string TaskDisplayName
		{
			get { return Res.DBPartitions.Task; }
		}

		[Browsable(false)]
		public static string TaskDescription
		{
			get { return Res.DBPartitions.TaskDescription; }
		}

		public bool StopOnFailure
		{
			get { return m_bStopOnFailure; }
			set { m_bStopOnFailure = value; }
		}

		/// <summary>
		/// The getter turns the stored ID into the connection's current name, and the setter does
		/// the reverse. Both need conn from InitializeTask.
		/// </summary>
		public string Connection
		{
			get { return GetConnectionName(conn, m_sConn); }
			set { m_sConn = GetConnectionID(conn, value); }
		}

		public string Database
		{
			get { return m_database; }
			set { m_database = value; }
		}

		public string Action
		{
			get { return m_action; }
			set { m_action = value; }
		}

		public string TargetTable
		{
			get { return m_targetTable; }
			set { m_targetTable = value; }
		}

		public string PartitionTable
		{
			get { return m_partitionTable; }
			set { m_partitionTable = value; }
		}

		public string PartitionKey
		{
			get { return m_partitionKey; }
			set { m_partitionKey = value; }
		}

		public int Granularity
		{
			get { return m_granularity; }
			set { m_granularity = value; }
		}

		public string Filegroup
		{
			get { return m_filegroup; }
			set { m_filegroup = value; }
		}

		/// <summary>
		/// Used by Insert as an extra boundary when the key is the function's lowest boundary
		/// (LEFT) or highest boundary (RIGHT).
		/// </summary>
		public string PartitionKeyNext
		{
			get { return m_pk_next; }
			set { m_pk_next = value; }
		}

		/// <summary>
		/// Read only by the Create action, which adds a primary key to the new table when the
		/// target has one.
		/// </summary>
		public bool CreatePrimaryKeys
		{
			get { return m_pk; }
			set { m_pk = value; }
		}

		/// <summary>
		/// Name of the package variable that the Get action writes the partition number into.
		/// </summary>
		public string Result
		{
			get { return m_result; }
			set { m_result = value; }
		}

		#endregion

		#region private members

		/// <summary>
		///  validate database settings 
		/// </summary>
		private bool doValidateDatabase()
		{
			bool bRet = true;

			// A missing database name is the only database setting this check rejects.
			if (string.IsNullOrEmpty(Database))
			{
				bRet = false;
				taskHelper.FireError(Res.Common.InvalidDatabase);
			}
			return bRet;
		}

		/// <summary>
		/// validate data settings 
		/// </summary>
		private bool doValidateData()
		{
			// TargetTable is required for every known action, and each action adds its own
			// required fields. An unknown Action string passes here but is rejected by doAction
			// with UnhandledType. Combine checks only the Granularity range.
			bool bRet = true;

			// the action is mandatory
			if (string.IsNullOrEmpty(Action))
			{
				bRet = false;
				taskHelper.FireError(Res.DBPartitions.ActionInvalid);
			}
			else
			{
				// the target table is mandatory
				if (string.IsNullOrEmpty(TargetTable))
				{
					bRet = false;
					taskHelper.FireError(Res.DBPartitions.TargetTableInvalid);
				}

				switch (Action)
				{
					case ActionTypeStrings.Create:
						if (string.IsNullOrEmpty(PartitionTable))
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.PartitionTableInvalid);
						}
						break;
					case ActionTypeStrings.Insert:
						if (string.IsNullOrEmpty(PartitionTable))
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.PartitionTableInvalid);
						}
						if (string.IsNullOrEmpty(PartitionKey))
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.PartitionKeyInvalid);
						}
						break;
					case ActionTypeStrings.Remove:
						if (string.IsNullOrEmpty(PartitionKey))
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.PartitionKeyInvalid);
						}
						break;
					case ActionTypeStrings.Combine:
						if (Granularity < 0 || Granularity >= 999)
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.GranularityInvalid);
						}
						break;
					case ActionTypeStrings.Get:
						if (string.IsNullOrEmpty(PartitionKey))
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.PartitionKeyInvalid);
						}
						if (string.IsNullOrEmpty(Result))
						{
							bRet = false;
							taskHelper.FireError(Res.DBPartitions.ResultInvalid);
						}
						break;
					default: break;
				}
			}
			return bRet;
		}

		// execute partition action 
		private bool doAction()
		{
			// Selecting the database first makes every query below run against it. PartitionDef is
			// bound to TargetTable and is read lazily by the helpers.
			bool bRet = true;

			try
			{
				m_ssisConn.Database = Database;
				m_partitionDef = new PartitionDef(m_ssisConn, TargetTable);

				// execute
				switch (Action)
				{
					case ActionTypeStrings.Create:
						doActionCreate();
						break;
					case ActionTypeStrings.Insert:
						doActionInsert();
						break;
					case ActionTypeStrings.Remove:
						doActionRemove();
						break;
					case ActionTypeStrings.Combine:
						doActionCombine();
						break;
					case ActionTypeStrings.Get:
						doActionGet();
						break;
					default:
						// Unknown actions throw here, so the general catch below reports them as a
						// database modification error.
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}

				// Reached only when the action method finished without throwing.
				m_ssisConn.Done();

				taskHelper.WriteLog(string.Format(Res.DBPartitions.LogExecutedAction_1P, Action.ToString()));
			}
			catch (ApplicationException)
			{
				// ApplicationException returns false without firing another error here, while any
				// other exception is reported with ErrorModifyDatabase. This catch must stay above
				// the general one.
				bRet = false;
			}
			catch (Exception ex)
			{
				bRet = false;
				taskHelper.FireErrorWithArgs(ErrorModifyDatabase, ex.Message);
			}
			return bRet;
		}

		/// <summary>
		/// create partition (table, primary key) 
		/// </summary>
		private void doActionCreate()
		{
			// Creates PartitionTable with the target's column definitions on Filegroup, or on
			// [PRIMARY] when none is given. When CreatePrimaryKeys is set and the target has
			// primary key columns, it also adds a primary key on those same columns. getKeyName
			// decides whether that key is clustered.
			string tableFG = Filegroup;
			if (string.IsNullOrEmpty(tableFG))
				tableFG = "[PRIMARY]";

			// create partition table
			string sqlCreateTable = getCreateTableSql(PartitionTable, tableFG);
			m_ssisConn.ExecuteQuery(sqlCreateTable);
			taskHelper.WriteLog(string.Format(Res.DBPartitions.LogPartitionCreated_1P, PartitionTable));

			// create primary keys (option)
			if (CreatePrimaryKeys)
			{
				string[] primaryKeys = selectPrimaryKeys(TargetTable);
				if (primaryKeys.Length > 0)
				{
					// Columns are listed in key ordinal order, and the key is placed on the same
					// filegroup as the table.
					string sqlAddPrimaryKey = string.Format(Sql.AlterPrimaryKey_4P,
						PartitionTable, getKeyName(), string.Join(", ", primaryKeys), tableFG);
					m_ssisConn.ExecuteQuery(sqlAddPrimaryKey);
				}
			}
		}

		/// <summary>
		/// insert partition (merge, split, move)
		/// </summary>
		private void doActionInsert()
		{
			// Replaces the target's partition at PartitionKey with the rows already in
			// PartitionTable plus the target's rows for that range. The rows are copied into
			// PartitionTable, the old partition is switched out and dropped, and PartitionTable
			// gets a range CHECK, is switched in and is dropped. When the key is not yet a
			// boundary, the function is first split there, using PartitionTable's filegroup as
			// NEXT USED.
			object partitionKey = convertPartitionKey(PartitionKey);

			// allocate the range row 
			DataRow partitionRow = selectRange(partitionKey);

			// create sql partition sql
			string partitionString = string.Empty;

			// locate the value in the boundaries
			object val = m_ssisConn.ExecuteQuery(Sql.SelectPartition_2P,
				new object[] { m_partitionDef.FunctionName, partitionKey }, true);
			// A null result means the key is not an existing boundary, so the range must be split
			// before a partition for it exists. Either way, partitionString keeps a literal {0}
			// slot so the same SPLIT statement can be reused below with PartitionKeyNext.
			if (val == null)
			{
				// split range partition
				partitionString = string.Format(Sql.SplitRangePartition_4P,
					SsisConnection.MakeSqlBracket(partitionRow[0]),
					selectFilegroup(PartitionTable),
					SsisConnection.MakeSqlBracket(m_partitionDef.FunctionName), "{0}");

				m_ssisConn.ExecuteQuery(string.Format(partitionString, convertPartitionDef(partitionKey)));
				taskHelper.WriteLog(string.Format(Res.DBPartitions.LogSplitRangePartition_1P, partitionKey));
			}
			else
				partitionString = string.Format(Sql.SplitRangePartition_4P,
					SsisConnection.MakeSqlBracket(partitionRow[0]),
					SsisConnection.MakeSqlBracket(partitionRow[1]),
					SsisConnection.MakeSqlBracket(m_partitionDef.FunctionName), "{0}");

			// select boundary values from partition function
			object[] functionBounds = SelectBounds();
			// After any split, the key is a boundary and is found by its index. This works only
			// because SelectBounds and convertPartitionKey convert values to the same type, so
			// Equals can match.
			int i = Array.FindIndex(functionBounds, delegate(object a) { return a.Equals(partitionKey); });
			// Min, Max and the direction were cached before the split, which may have added a new
			// lowest or highest boundary, so they are read again.
			m_partitionDef.Reset();

			object left, right;
			if (m_partitionDef.FunctionLeft)
			{
				right = partitionKey;
				// For a LEFT function, the partition ends at the key and starts after the previous
				// boundary. For example, with boundaries 10, 20 and 30 and key 20, the partition
				// covers 10 to 20. The lowest boundary has no previous one, so PartitionKeyNext is
				// split in to serve as the lower edge.
				if (partitionKey.Equals(m_partitionDef.Min))
				{
					if (string.IsNullOrEmpty(PartitionKeyNext))
						throw new Exception(Res.DBPartitions.UndefinedPartitionKeyNext);
					left = convertPartitionKey(PartitionKeyNext);
					m_ssisConn.ExecuteQuery(string.Format(partitionString, convertPartitionDef(left)));
				}
				else
					left = functionBounds[i - 1];
			}
			else
			{
				left = partitionKey;
				// For a RIGHT function, the partition starts at the key and runs to the next
				// boundary. For example, with boundaries 10, 20 and 30 and key 20, the partition
				// covers 20 to 30. The highest boundary has no next one, so PartitionKeyNext is
				// split in as the upper edge.
				if (partitionKey.Equals(m_partitionDef.Max))
				{
					if (string.IsNullOrEmpty(PartitionKeyNext))
						throw new Exception(Res.DBPartitions.UndefinedPartitionKeyNext);
					right = convertPartitionKey(PartitionKeyNext);
					m_ssisConn.ExecuteQuery(string.Format(partitionString, convertPartitionDef(right)));
				}
				else
					right = functionBounds[i + 1];
			}

			// copy data into partitions
			string select = string.Join(", ", selectColumnsName(TargetTable));
			// The same column list is used on both sides so the values line up. The template turns
			// IDENTITY_INSERT on only when PartitionTable has an identity column.
			string query = string.Format(Sql.InsertIntoSelect_5P,
				PartitionTable, select, select, TargetTable, getPartitionWhere(left, right));
			// Next, swapPartition with an empty name switches the old partition out to a generated
			// table and drops that table, which deletes the old rows. addPartitionChecks then
			// constrains PartitionTable to the left and right bounds, switches it in and drops it.
			m_ssisConn.ExecuteQuery(query);
			taskHelper.WriteLog(string.Format(Res.DBPartitions.LogCopiedPartitionData_3P,
				partitionKey, TargetTable, PartitionTable));

			// drop original partition
			swapPartition(partitionKey, string.Empty);
			taskHelper.WriteLog(string.Format(Res.DBPartitions.LogOldPartitionRemoved_1P, partitionKey));

			// add partition check to keep data in range 
			addPartitionChecks(new object[] { left, right }, PartitionTable);
		}

		/// <summary>
		/// remove partition 
		/// </summary>
		private void doActionRemove()
		{
			// The key must already be a boundary, or getPartition throws. Its partition is
			// switched out into PartitionTable. When PartitionTable is empty, a generated table is
			// used and dropped, so the rows are discarded. MERGE RANGE then removes the boundary
			// itself.
			object key = convertPartitionKey(PartitionKey);
			swapPartition(key, PartitionTable);

			// remove partition function boundary
			m_ssisConn.ExecuteQuery(string.Format(Sql.MergeRangePartition_2P,
				SsisConnection.MakeSqlBracket(m_partitionDef.FunctionName),
				convertPartitionDef(key)));
			taskHelper.WriteLog(string.Format(Res.DBPartitions.LogOldPartitionRemoved_1P, PartitionKey));
		}

		/// <summary>
		/// combine partition 
		/// </summary>
		private void doActionCombine()
		{
			// For each group of boundaries, the group's rows are copied to a temporary table,
			// every partition in the group is switched out and dropped, all but one boundary is
			// merged away, and the temporary table is constrained and switched back into the
			// remaining partition.
			object[][] partitions = getMergableRanges();
			for (int i = 0, j = partitions.Length; i < j; i++)
			{
				// Each group is an ascending run of boundary values from getMergableRanges, and
				// every group holds at least two values.
				object[] partition = partitions[i];

				// create and insert data into new table 
				string tempName = makeCombinedPartition(partition);
				taskHelper.WriteLog(Res.DBPartitions.LogCreatedMergedPartition);

				// remove offset boundaries
				removeRangeValues(partition);
				taskHelper.WriteLog(Res.DBPartitions.LogRemovedOldPartitionsRange);

				// add pk, constraints, switch
				addPartitionChecks(partition, tempName);
				taskHelper.WriteLog(Res.DBPartitions.LogSwitchedInMergedPartition);
			}
		}

		/// <summary>
		/// get partition by using key 
		/// </summary>
		private void doActionGet()
		{
			// Any failure, such as a key that is not a boundary or a key that cannot be converted,
			// is swallowed, and the variable receives an empty string instead of a partition
			// number.
			object result = string.Empty;
			try
			{
				result = getPartition(PartitionKey).ToString();
			}
			catch
			{
			}

			// The variable is locked for writing and unlocked in finally even if the assignment
			// throws.
			Variables vars = taskHelper.GetVariable(Result, true);
			try
			{
				vars[Result].Value = result;
			}
			finally
			{
				vars.Unlock();
			}
		}

		/// <summary>
		/// get partition by using key  
		/// </summary>
		private int getPartition(object key)
		{
			// Converting the key to the column type lets the sql_variant boundary comparison in
			// the query match. For example, the second boundary of a RIGHT function yields 1 + 2 =
			// 3.
			object partitionKey = convertPartitionKey(key);
			object val = m_ssisConn.ExecuteQuery(Sql.SelectPartition_2P,
				new object[] { m_partitionDef.FunctionName, partitionKey }, true);

			// Throws ArgumentException, not ApplicationException, so doAction reports it with
			// ErrorModifyDatabase. doActionGet swallows it instead.
			if (val == null)
				throw new ArgumentException(string.Format(Res.DBPartitions.ErrInvalidPartitionKey_1P,
					partitionKey));

			return (int)val;
		}

		/// <summary>
		/// find partition ranges to combine 
		/// </summary>
		private object[][] getMergableRanges()
		{
			// Walks the ascending boundaries once and collects runs whose values fall within one
			// Granularity-sized window. Each run's window offset is taken from its first boundary.
			List<object[]> mergableRanges = new List<object[]>();

			List<object> mergableRange = new List<object>();

			// A null offset marks the start of a new run, and the next boundary recomputes it
			// through VariantOps from its own value and Granularity.
			object offset = null;
			bool mergable;

			object[] bounds = SelectBounds();
			for (int i = 0, n = bounds.Length; i < n; i++)
			{
				object val = bounds[i];
				if (offset == null)
				{
					// A boundary equal to zero gets its own offset formula. Every other first
					// boundary uses the second formula.
					if (VariantOps.Compare(val, 0) == 0)
						offset = VariantOps.Sub(val, VariantOps.Add(Granularity,
							VariantOps.Mod(val, Granularity)));
					else
						offset = VariantOps.Sub(val, VariantOps.Mod(val, Granularity));
				}

				mergableRange.Add(val);
				mergable = false;
				// valOffset places the current boundary relative to the run's offset, and the two
				// comparisons below decide whether the run ends.
				object valOffset = VariantOps.Sub(VariantOps.Add(1, val), offset);

				if (VariantOps.Compare(valOffset, Granularity) == 2)
				{
					mergable = true;
					// The boundary is taken back out of the run and --i makes the loop see it
					// again, so it opens the next run with a fresh offset.
					--i;
					mergableRange.RemoveAt(mergableRange.Count - 1);
				}
				else if (VariantOps.Compare(valOffset, Granularity) == 1)
					mergable = true;

				if (mergable)
				{
					offset = null;
					// A run with a single boundary has nothing to combine and is discarded.
					if (mergableRange.Count > 1)
						mergableRanges.Add(mergableRange.ToArray());
					mergableRange.Clear();
				}
			}

			// The last run is not closed inside the loop, so it is added here if it holds at least
			// two boundaries.
			if (mergableRange.Count > 1)
				mergableRanges.Add(mergableRange.ToArray());
			return mergableRanges.ToArray();
		}

		/// <summary>
		/// create temporary table and copy the range data into it 
		/// </summary>
		private string makeCombinedPartition(object[] range)
		{
			// An empty postfix gives [schema].[~process id]. addPartitionChecks drops the table at
			// the end of each group, so the next group can reuse the name.
			string tempName = getPartitionName(string.Empty);

			object left = range[0];
			object right = range[range.Length - 1];
			// The table goes on the filegroup of the partition that holds the group's last
			// boundary value.
			string filegroup = SsisConnection.MakeSqlBracket(selectRange(right)[1]);

			string sqlCreateTable = getCreateTableSql(tempName, filegroup);
			m_ssisConn.ExecuteQuery(sqlCreateTable);

			string select = string.Join(", ", selectColumnsName(TargetTable));
			// Copies every target row between the group's first and last boundary into the
			// temporary table before those partitions are emptied.
			string query = string.Format(Sql.InsertIntoSelect_5P,
				tempName, select, select, TargetTable,
				getPartitionWhere(left, right));
			m_ssisConn.ExecuteQuery(query);

			return tempName;
		}

		/// <summary>
		/// delete partitions 
		/// </summary>
		private void removeRangeValues(object[] range)
		{
			// All partitions are emptied before any boundary is merged. swapPartition needs each
			// value to still be a boundary, and the merges then act on empty partitions.
			int n = range.Length;

			// first cleanup data
			for (int i = 0; i < n; i++)
			{
				object rangeValue = range[i];
				swapPartition(rangeValue, string.Empty);
				taskHelper.WriteLog(string.Format(Res.DBPartitions.LogOldPartitionRemoved_1P, rangeValue));
			}

			// once all data is cleared lets remove combined boundaries
			for (int i = 0; i < n - 1; i++)
			{
				// Merges n - 1 boundaries and keeps one. A LEFT function keeps the last boundary,
				// as its upper edge, and a RIGHT function keeps the first, as its lower edge. For
				// example, with group 10, 20, 30, LEFT merges 10 and 20, while RIGHT merges 20 and
				// 30.
				string query = string.Format(Sql.MergeRangePartition_2P,
					SsisConnection.MakeSqlBracket(m_partitionDef.FunctionName),
					convertPartitionDef(range[m_partitionDef.FunctionLeft ? i : i + 1]));
				m_ssisConn.ExecuteQuery(query);
			}
		}

		/// <summary>
		/// add range check to the table, switch it into the target partition and drop it 
		/// </summary>
		private void addPartitionChecks(object[] range, string table)
		{
			// The remaining partition is the one bounded by the right value for LEFT functions and
			// by the left value for RIGHT functions, so its number is looked up from that value.
			object left = range[0];
			object right = range[range.Length - 1];
			int key = getPartition(m_partitionDef.FunctionLeft ? right : left);

			// add check
			string addCheck = string.Format(Sql.AddPartitionCheck_2P,
				table, getPartitionWhere(left, right));
			// The CHECK limits the table to the partition's range, and addCompression then copies
			// the target partition's keys, compression and indexes onto it. Together these let
			// SWITCH TO PARTITION accept the table.
			m_ssisConn.ExecuteQuery(addCheck);
			addCompression(table, key);
			taskHelper.WriteLog(string.Format(Res.DBPartitions.LogCreatedConstraints_3P,
				table, left, right));

			// switch table back in
			string switchCheck = string.Format(Sql.SwitchInPartition_3P,
				table, TargetTable, key);
			m_ssisConn.ExecuteQuery(switchCheck);

			// drop temporary table
			string dropTemp = string.Format(Sql.DropTable_1P, table);
			// After the switch the table is empty, so dropping it removes only the empty shell.
			m_ssisConn.ExecuteQuery(dropTemp);
		}

		/// <summary>
		///  switch target partition with diferent table or delete the table 
		/// </summary>
		private void swapPartition(object partitionKey, string targetTable)
		{
			// if no target table, generate one using process id and partition number
			int key = getPartition(partitionKey);
			// With no name given, the table is generated from the process ID and the partition
			// number. For example, partition 3 becomes [schema].[~process id3].
			string table = targetTable;
			if (string.IsNullOrEmpty(targetTable))
				table = getPartitionName(key.ToString());

			// generate partition table
			string filegroup = SsisConnection.MakeSqlBracket(selectRange(partitionKey)[1]);
			// The table copies the target's columns and is placed on the partition's own
			// filegroup, and addCompression gives it matching keys, compression and indexes before
			// the switch.
			string sqlCreateTable = getCreateTableSql(table, filegroup);
			m_ssisConn.ExecuteQuery(sqlCreateTable);
			addCompression(table, key);

			// switch partition
			string switchQuery = string.Format(Sql.SwitchOutPartition_3P, TargetTable, key, table);
			// After the switch, the partition is empty in the target and its rows sit in the
			// table. A generated table is dropped, which discards those rows.
			m_ssisConn.ExecuteQuery(switchQuery);

			// drop temp table
			if (string.IsNullOrEmpty(targetTable))
			{
				string dropQuery = string.Format(Sql.DropTable_1P, table);
				m_ssisConn.ExecuteQuery(dropQuery);
			}
		}

		/// <summary>
		/// make table sql
		/// </summary>
		private string getCreateTableSql(string table, string filegroup)
		{
			// The column definitions always come from TargetTable, whatever table name is being
			// created.
			string select = string.Empty;
			foreach (DataRow row in m_ssisConn.ExecuteQueryMulti(Scripter.GetSqlSelectColumns(),
				new object[] { SsisConnection.GetSchema(TargetTable), SsisConnection.GetTable(TargetTable) }, true))
			{
				if (select.Length > 0)
					select += ", ";
				select += Scripter.GetColumn(row);
			}

			// The returned statement does not run here. Callers execute it.
			return string.Format(Sql.CreateTable_3P, table, select, filegroup);
		}

		/// <summary>
		/// make primary and foreign keys sql for a table 
		/// </summary>
		// return null if nothing
		private string getKeysSql(string table)
		{
			// Builds one statement list: a primary key copied from TargetTable only if the table
			// has none yet, followed by TargetTable's foreign keys. It returns null when neither
			// exists. The table must already exist, because its filegroup is looked up for the
			// key.
			string sql = null;
			string[] primaryKeys = new string[0];
			if (selectPrimaryKeys(table).Length == 0)
				primaryKeys = selectPrimaryKeys(TargetTable);

			string[] foreignKeys = selectForeignKeys(table);
			if (primaryKeys.Length > 0 || foreignKeys.Length > 0)
			{
				if (primaryKeys.Length > 0)
					sql = string.Format(Sql.AlterPrimaryKey_4P,
						table, getKeyName(), string.Join(", ", primaryKeys), selectFilegroup(table));

				if (foreignKeys.Length > 0)
				{
					// The primary key and the foreign keys are joined with "; " so that they run
					// as a single batch.
					if (primaryKeys.Length > 0)
						sql += "; ";
					sql += string.Join("; ", foreignKeys);
				}
			}
			return sql;
		}

		/// <summary>
		/// select primary key columns of a table  
		/// </summary>
		// return empty array if nothing
		private string[] selectPrimaryKeys(string table)
		{
			// Returns bracketed column names in key ordinal order, or an empty array when the
			// table has no primary key.
			DataRowCollection rows = m_ssisConn.ExecuteQueryMulti(Sql.SelectPrimaryKeys_3P,
				new object[] {
					Database,
					SsisConnection.GetSchema(table),
					SsisConnection.GetTable(table)
                }, true);

			int n = rows.Count;
			string[] results = new string[n];

			for (int i = 0; i < n; i++)
				results[i] = SsisConnection.MakeSqlBracket(rows[i][0]);

			return results;
		}

		/// <summary> 
		/// generate foreign key on a table 
		/// </summary>
		// return empty array if nothing
		private string[] selectForeignKeys(string table)
		{
			// Constraints are always read from TargetTable, and the table argument names only the
			// table they are added to. Rows arrive ordered by constraint and then by column
			// ordinal, so each constraint's columns are consecutive.
			DataRowCollection rows = m_ssisConn.ExecuteQueryMulti(Sql.SelectForeignKeys_3P,
				new object[] {
					Database,
					SsisConnection.GetSchema(TargetTable),
					SsisConnection.GetTable(TargetTable)
                }, true);

			ArrayList foreignKeys = new ArrayList();
			string source = string.Empty;
			ArrayList sourceFK = new ArrayList();
			ArrayList targetFK = new ArrayList();

			int n = rows.Count;
			if (n > 0)
				source = SsisConnection.MakeSqlBracket(rows[0][0]);

			for (int i = 0; i < n; i++)
			{
				sourceFK.Add(SsisConnection.MakeSqlBracket(rows[i][2]));
				targetFK.Add(SsisConnection.MakeSqlBracket(rows[i][5]));

				// One ALTER is emitted when the next row belongs to another constraint or the last
				// row is reached. For example, with rows A, A, B, constraint A is emitted at the
				// second row with two columns, and B at the third row with one column.
				string test = i == n - 1 ? string.Empty : SsisConnection.MakeSqlBracket(rows[i + 1][0]);
				if (source != test)
				{
					source = test;

					string alterForeignKey = string.Format(Sql.AlterForeignKey_6P,
						table, (bool)rows[i][6] ? Sql.Check : Sql.NoCheck, string.Join(", ", (string[])sourceFK.ToArray(typeof(string))),
						SsisConnection.MakeSqlBracket(rows[i][3]), SsisConnection.MakeSqlBracket(rows[i][4]), string.Join(", ", (string[])targetFK.ToArray(typeof(string))));
					foreignKeys.Add(alterForeignKey);

					sourceFK.Clear();
					targetFK.Clear();
				}
			}
			return (string[])foreignKeys.ToArray(typeof(string));
		}

		/// <summary>
		/// get table columns
		/// </summary>
		private string[] selectColumnsName(string table)
		{
			// Returns bracketed column names. The same array forms both the INSERT and SELECT
			// lists, so their order always matches.
			DataRowCollection rows = m_ssisConn.ExecuteQueryMulti(Sql.SelectColumnsName_2P,
				new object[] {
					SsisConnection.GetSchema(table),
					SsisConnection.GetTable(table)
                }, true);

			int n = rows.Count;
			string[] results = new string[n];

			for (int i = 0; i < n; i++)
				results[i] = SsisConnection.MakeSqlBracket(rows[i][0]);

			return results;
		}

		/// <summary>
		/// generated tablename using processid and string 
		/// </summary>
		private string getPartitionName(string postfix)
		{
			// Places the table in TargetTable's schema, with a name made from a tilde, the current
			// process ID and the postfix.
			return string.Format("{0}.{1}",
				SsisConnection.MakeSqlBracket(SsisConnection.GetSchema(TargetTable)),
				SsisConnection.MakeSqlBracket("~" + Process.GetCurrentProcess().Id.ToString() + postfix));
		}

		/// <summary>
		/// get bound partition sql for where 
		/// </summary>
		private string getPartitionWhere(object left, object right)
		{
			string ret = null;
			// Returns the range condition on the partition column built from resource templates.
			// LEFT and RIGHT functions use different templates, so the boundary values fall on the
			// side their function assigns them to.
			string partitionColumnName = SsisConnection.MakeSqlBracket(m_partitionDef.ColumnName);

			if (m_partitionDef.FunctionLeft)
				ret = string.Format(Res.Strings.DBPartitions_Where_RightLeft_3P,
					partitionColumnName,
					convertPartitionDef(left), convertPartitionDef(right));
			else
				ret = string.Format(Res.Strings.DBPartitions_Where_LeftRight_3P,
					partitionColumnName,
					convertPartitionDef(left), convertPartitionDef(right));

			return ret;
		}

		#region helpers 

		/// <summary>
		/// convert key to the partition column type 
		/// </summary>
		private object convertPartitionKey(object key)
		{
			// Maps the column's system_type_id to a TypeCode through Utils and converts the key. A
			// key that cannot be converted makes Convert.ChangeType throw.
			return Convert.ChangeType(key, Utils.GetTypeCode(m_partitionDef.ColumnType));
		}

		/// <summary>
		/// select filegroup 
		/// </summary>
		private string selectFilegroup(string table)
		{
			// Takes the first filegroup found for any index of the table and returns it bracketed
			// for use in DDL.
			return SsisConnection.MakeSqlBracket(m_ssisConn.ExecuteQuery(
				Sql.SelectFilegroup_2P,
				new object[] { SsisConnection.GetSchema(table), SsisConnection.GetTable(table) }, true));
		}

		/// <summary> 
		/// select all bounds 
		/// </summary>
		private object[] SelectBounds()
		{
			object[] vals = null;

			// Values arrive in ascending order and are converted to the partition column's type so
			// that Equals comparisons with converted keys work.
			DataRowCollection rows = m_ssisConn.ExecuteQueryMulti(Sql.SelectAllPartitions_1P,
				new object[] { m_partitionDef.FunctionName }, true);
			int n = rows.Count;

			vals = new object[n];
			for (int i = 0; i < n; i++)
				vals[i] = Convert.ChangeType(rows[i][0], Utils.GetTypeCode(m_partitionDef.ColumnType));

			return vals;
		}

		/// <summary>
		/// convert value to sql literal 
		/// </summary>
		private string convertPartitionDef(object partitionKey)
		{
			// Values whose text parses as a double are left bare, so 42 becomes 42. Other text is
			// quoted with doubled apostrophes, so O'Brien becomes 'O''Brien'.
			string ret = partitionKey.ToString();
			if (partitionKey is DateTime)
			{
				DateTime dt = (DateTime)partitionKey;
				// A date-only value becomes 'yyyyMMdd', for example '20240301'. A value with a time
				// adds " HH:mm:ss". Both are quoted, unambiguous literals for SQL Server.
				ret = dt == dt.Date ? dt.ToString("yyyyMMdd") : dt.ToString("yyyyMMdd HH:mm:ss");
				return string.Format("'{0}'", ret);
			}
			double ignore = 0;
			if (!double.TryParse(ret, out ignore))
				ret = string.Format("'{0}'", ret.Replace("'", "''"));
			return ret;
		}

		/// <summary>
		/// select partition scheme
		/// </summary>
		private DataRow selectRange(object partitionKey)
		{
			// Returns the scheme name in [0] and, in [1], the filegroup of the partition where the
			// key falls, as located by $partition on the function.
			return m_ssisConn.ExecuteQueryMulti(
				string.Format(Sql.SelectPartitionSchema_4P,
				SsisConnection.MakeSqlBracket(m_partitionDef.FunctionName)),
				new object[] {
					SsisConnection.GetSchema(TargetTable),
					SsisConnection.GetTable(TargetTable),
					partitionKey
				}, true)[0];
		}

		/// <summary>
		/// Prepares a standalone table to match the target's partition with the given number: it
		/// copies the target's keys, the partition's compression setting and its indexes.
		/// Convert.ToString turns a missing result into an empty string, so no compression ALTER is
		/// run.
		/// </summary>
		private void addCompression(string table, int key)
		{
			string keys = getKeysSql(table);
			if (keys != null)
				m_ssisConn.ExecuteQuery(keys);

			string compression = Convert.ToString(m_ssisConn.ExecuteQuery(Sql.SelectPartitionCompression_3P,
				new object[]
				{
					SsisConnection.GetSchema(TargetTable),
					SsisConnection.GetTable(TargetTable),
					key
				}, true, true));

			if (!string.IsNullOrEmpty(compression))
			{
				string alter = string.Format(Sql.AlterCompression_2P, table, compression);
				m_ssisConn.ExecuteQuery(alter);
			}

			DataRowCollection rows = m_ssisConn.ExecuteQueryMulti(Scripter.GetSqlSelectIndexes(false),
				new object[]
				{
					SsisConnection.GetSchema(TargetTable),
					SsisConnection.GetTable(TargetTable),
					key
				}, true);

			foreach (DataRow row in rows)
			{
				// Each index keeps the target index's name with the partition number appended.
				string partitionIndex = SsisConnection.MakeSqlBracket((string)row[Scripter.INDEX_NAME] + key.ToString());
				string sOut = Scripter.GetIndex(m_ssisConn, table, partitionIndex, row, compression);
				m_ssisConn.ExecuteQuery(sOut);
			}
		}

		/// <summary>
		/// Reads the index rows for the partition of the lowest boundary. It returns NONCLUSTERED
		/// when the first row has IS_PRIMARY_KEY equal to 1 and CLUSTERED otherwise. It needs at
		/// least one boundary and one index row.
		/// </summary>
		private string getKeyName()
		{
			object[] partitions = SelectBounds();
			int key = getPartition(partitions[0]);
			if ((byte)m_ssisConn.ExecuteQueryMulti(
				Scripter.GetSqlSelectIndexes(true),
				new object[]
				{
					SsisConnection.GetSchema(TargetTable),
					SsisConnection.GetTable(TargetTable),
					key
				}, true)[0][Scripter.IS_PRIMARY_KEY] == 1)
				return "NONCLUSTERED";
			else
				return "CLUSTERED";
		}

		#endregion

		#endregion
	}

	#endregion
}

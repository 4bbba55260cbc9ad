/*
 * Runs as an SSIS task that maintains SQL Server table partitioning by moving rows between a
 * partitioned table and staging tables with ALTER TABLE SWITCH. LoadFromXML restores the settings,
 * Validate checks the ones each action needs, and Execute opens the connection and calls
 * ExecuteAction, which dispatches on the Action string to Create, Insert, Remove, Combine or Get.
 * Each action builds T-SQL from the Sql templates. The usual pattern is to copy rows into a
 * staging table, switch the old partition out and drop it, split or merge function boundaries,
 * then add a CHECK and the cloned keys and indexes and switch the staging table back in. All
 * helpers share the per-run database connection and the lazily loaded PartitionDef, which must be
 * created after the connection's database is set.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Data;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.SqlClient;
	using System.Runtime.InteropServices;
	using System.Xml;
	using System.Xml.Serialization;
	using Microsoft.SqlServer.Dts.Runtime;

	///////////////////////////////////////////////////////////////////////////
	//
	//	class DBPartitions
	//
	///////////////////////////////////////////////////////////////////////////

	[Guid("33F221D8-203B-4027-9DC1-8F11FAD87C2F")]

	[DtsTask(
		DisplayName = "Database Partitions Task",
		IconResource = "DBPartitions.Icon.ico",
		TaskContact = "Database Partitions Task; "	+ AssemblyInfo.Company + "; " + AssemblyInfo.ProductName + "; " + AssemblyInfo.Copyright + "; " + AssemblyInfo.ProductUrl + ";",
		TaskType = "DTS100",
		LocalizationType = typeof(Res.DBPartitions),
		UITypeName = "WelreRio.SqlServer.SSIS.DBPartitionsUI, " + AssemblyInfo.Name + ", Version=" + AssemblyInfo.Version + ", Culture=Neutral, PublicKeyToken=" + AssemblyInfo.SN
		)]

	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class DBPartitions : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		/// <summary>
		/// Holds the action identifiers: Action is compared verbatim against these strings in
		/// ValidateActionProperties and ExecuteAction, so a persisted Action with different text
		/// matches no action.
		/// </summary>
		internal sealed class ActionTypeStrings{
			public const string	Create			= "Create Partition";
            public const string Combine         = "Combine Partitions";
            public const string Insert          = "Insert Partition";
            public const string Remove          = "Remove Partition";
			public const string Get 			= "Get Partition";

			/// <summary>
			/// The private constructor stops instances being made, so the class only carries
			/// constants.
			/// </summary>
			private ActionTypeStrings()
			{
			}
		}

		#region SQL Properties

		private sealed class Sql
		{

			public const string Check = "CHECK";
			public const string NoCheck = "NOCHECK";
			/// <summary>
			/// Returns the number of the partition that holds a boundary value: boundary_id is
			/// 1-based and a RANGE RIGHT function (on_right = 1) places the boundary in the
			/// following partition. For example, with boundaries 10, 20, 30 and value 20, RANGE
			/// RIGHT gives 1 + 2 = 3 and RANGE LEFT gives 2. It returns no row when the value is
			/// not a boundary.
			/// </summary>
			public const string SelectPartition_2P = "SELECT boundary_value_on_right + boundary_id FROM sys.partition_range_values INNER JOIN sys.partition_functions ON sys.partition_functions.function_id = sys.partition_range_values.function_id WHERE name = @p1 AND value = @p2";
			/// <summary>
			/// NEXT USED must come before SPLIT so the new partition gets a filegroup. {0} is the
			/// scheme, {1} the filegroup, {2} the function and {3} the boundary literal.
			/// </summary>
			public const string SplitRangePartition_4P = "ALTER PARTITION SCHEME {0} NEXT USED {1};ALTER PARTITION FUNCTION {2}() SPLIT RANGE ( {3} );";
			/// <summary>
			/// Turns IDENTITY_INSERT on only when the destination has an identity column, because
			/// the explicit column list copies identity values. COALESCE maps a null OBJECTPROPERTY
			/// result to 0.
			/// </summary>
			public const string InsertIntoSelect_5P = "DECLARE @hasIdentity INT; SET @hasIdentity = (SELECT COALESCE(OBJECTPROPERTY(OBJECT_ID('{0}'), 'TableHasIdentity'),0));If @hasIdentity = 1 BEGIN SET IDENTITY_INSERT {0} ON END;INSERT INTO {0} ( {1} ) SELECT {2} FROM {3} WHERE {4};If @hasIdentity = 1 BEGIN SET IDENTITY_INSERT {0} OFF END;";
			public const string DropTable_1P = "DROP TABLE {0}";
			/// <summary>
			/// Moves partition {1} of table {0} into the empty table {2}. SQL Server requires both
			/// on the same filegroup with matching structure.
			/// </summary>
			public const string SwitchOutPartition_3P = "ALTER TABLE {0} SWITCH PARTITION {1} TO {2}";
			/// <summary>
			/// Reverse of the switch-out: the whole table {0} becomes partition {2} of {1}, which
			/// must be empty.
			/// </summary>
			public const string SwitchInPartition_3P = "ALTER TABLE {0} SWITCH TO {1} PARTITION {2}";
			/// <summary>
			/// A switch-in needs a check constraint proving every row fits the target partition.
			/// {1} is a predicate from PrepareFunctionWhere.
			/// </summary>
			public const string AddPartitionCheck_2P = "ALTER TABLE {0} ADD CHECK ( {1} )";
			public const string SelectPrimaryKeys_3P = "SELECT K.COLUMN_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS T INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE K ON T.CONSTRAINT_NAME = K.CONSTRAINT_NAME WHERE T.CONSTRAINT_TYPE = 'PRIMARY KEY' AND T.TABLE_CATALOG = @p1 AND T.TABLE_SCHEMA = @p2 AND T.TABLE_NAME = @p3 ORDER BY K.ORDINAL_POSITION";
			/// <summary>
			/// Returns one row per foreign key column, ordered by constraint and column position,
			/// so SelectForeignKeys can group consecutive rows. ISCHECKED inverts is_not_trusted,
			/// so a trusted key is recreated WITH CHECK.
			/// </summary>
			public const string SelectForeignKeys_3P = "SELECT " +
				"KCU1.CONSTRAINT_NAME AS 'FK_Constraint', " +
				"KCU1.TABLE_NAME AS 'FK_Table', " +
				"KCU1.COLUMN_NAME AS 'FK_Column', " +
				"KCU2.TABLE_SCHEMA AS 'PK_Schema', " +
				"KCU2.TABLE_NAME AS 'PK_Table', " +
				"KCU2.COLUMN_NAME AS 'PK_Column', " +
				"~SFK.is_not_trusted AS 'ISCHECKED' " +
				"FROM INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC " +
				"JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS FK ON RC.CONSTRAINT_NAME = FK.CONSTRAINT_NAME " +
				"JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU1 ON KCU1.CONSTRAINT_CATALOG = RC.CONSTRAINT_CATALOG AND KCU1.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA AND KCU1.CONSTRAINT_NAME = RC.CONSTRAINT_NAME " +
				"JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU2 ON KCU2.CONSTRAINT_CATALOG = RC.UNIQUE_CONSTRAINT_CATALOG AND KCU2.CONSTRAINT_SCHEMA = RC.UNIQUE_CONSTRAINT_SCHEMA AND KCU2.CONSTRAINT_NAME = RC.UNIQUE_CONSTRAINT_NAME AND KCU2.ORDINAL_POSITION = KCU1.ORDINAL_POSITION " +
                "JOIN sys.foreign_keys SFK ON RC.CONSTRAINT_NAME = SFK.name " +
				"WHERE FK.TABLE_CATALOG = @p1 AND FK.TABLE_SCHEMA = @p2 AND FK.TABLE_NAME = @p3 ORDER BY KCU1.CONSTRAINT_NAME, KCU1.ORDINAL_POSITION";
			/// <summary>
			/// Returns the partition function behind the table's indexes together with its smallest
			/// and largest boundary values. PartitionDef reads only the first row.
			/// </summary>
			public const string SelectPartitionFunc_2P = "SELECT PF.name, PF.boundary_value_on_right, MIN(PRV.value), MAX(PRV.value) FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id " +
				"INNER JOIN sys.indexes AS I ON T.object_id = I.object_id " +
				"INNER JOIN sys.partition_schemes AS PS ON I.data_space_id = PS.data_space_id " +
				"INNER JOIN sys.partition_functions AS PF ON PS.function_id = PF.function_id " +
				"INNER JOIN sys.partition_range_values AS PRV ON PF.function_id = PRV.function_id " +
				"WHERE S.name = @p1 and T.name = @p2 GROUP BY PF.name, PF.boundary_value_on_right";
			public const string SelectPartitionSchema_4P = "SELECT PS.name, FG.name FROM sys.tables AS T INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id INNER JOIN sys.indexes AS I ON T.object_id = I.object_id INNER JOIN sys.partition_schemes AS PS ON I.data_space_id = PS.data_space_id INNER JOIN sys.destination_data_spaces AS DDS ON PS.data_space_id = DDS.partition_scheme_id INNER JOIN sys.filegroups AS FG on DDS.data_space_id = FG.data_space_id WHERE S.name = @p1 and T.name = @p2 and DDS.destination_id = $partition.{0}(@p3)";
			/// <summary>
			/// A non-zero partition_ordinal marks the column the table is partitioned on.
			/// </summary>
			public const string SelectPartitionColumn_2P = "SELECT C.name, C.system_type_id FROM sys.tables AS T INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id INNER JOIN sys.index_columns AS IC ON T.object_id = ic.object_id INNER JOIN sys.columns AS C ON IC.object_id = C.object_id AND IC.column_id = C.column_id WHERE IC.partition_ordinal <> 0 AND S.name = @p1 AND T.name = @p2";
			public const string SelectColumnsName_2P = "SELECT C.name FROM sys.columns AS C INNER JOIN sys.tables AS T ON C.object_id = T.object_id INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id WHERE S.name = @p1 AND T.name = @p2";
			public const string CreateTable_3P = "CREATE TABLE {0} ( {1} ) ON {2}";
			/// <summary>
			/// Returns boundaries in ascending order, which GetPartitionRanges and
			/// SelectPartitionGroups rely on.
			/// </summary>
			public const string SelectAllPartitions_1P = "SELECT value FROM sys.partition_range_values AS PRV INNER JOIN sys.partition_functions AS PF ON PRV.function_id = PF.function_id WHERE name = @p1 ORDER BY value";
			/// <summary>
			/// Removes boundary {1}, joining the two partitions on either side of it.
			/// </summary>
			public const string MergeRangePartition_2P = "ALTER PARTITION FUNCTION {0}() MERGE RANGE ( {1} )";
			public const string AlterPrimaryKey_4P = "ALTER TABLE {0} ADD PRIMARY KEY {1} ({2}) ON {3}";
			/// <summary>
			/// {1} takes Check or NoCheck, {3}.{4} is the referenced schema and table, and {2} and
			/// {5} are matching column lists.
			/// </summary>
			public const string AlterForeignKey_6P = "ALTER TABLE {0} WITH {1} ADD FOREIGN KEY ({2}) REFERENCES {3}.{4} ({5})";
			/// <summary>
			/// Only matches a table stored on a single filegroup, since a partition scheme's data
			/// space has no row in sys.filegroups.
			/// </summary>
			public const string SelectFilegroup_2P = "SELECT FG.name FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id " +
				"INNER JOIN sys.indexes AS I ON T.object_id = I.object_id " +
				"INNER JOIN sys.data_spaces AS DS ON I.data_space_id = DS.data_space_id " +
				"INNER JOIN sys.filegroups AS FG ON DS.data_space_id = FG.data_space_id " +
				"WHERE S.name = @p1 AND T.name = @p2"; 
			public const string SelectPartitionCompression_3P = "SELECT P.data_compression_desc FROM sys.tables AS T " +
				"INNER JOIN sys.schemas AS S on T.schema_id = S.schema_id " +
				"INNER JOIN sys.partitions AS P ON T.object_id = P.object_id " +
				"WHERE P.data_compression <> 3 AND S.name = @p1 AND T.name = @p2 AND P.partition_number = @p3 ORDER BY index_id";
			public const string AlterCompression_2P = "ALTER TABLE {0} REBUILD WITH (DATA_COMPRESSION = {1})";

			/// <summary>
			/// Used by PrepareForSql for DateTime keys: the date-only form is used when the time
			/// part is midnight.
			/// </summary>
			public const string						DateFormat						= "yyyyMMdd";
			public const string						DateTimeFormat					= "yyyyMMdd HH:mm:ss.fff";

            public const string						Quote_1P						= "'{0}'";
			public const string						FullEscape_2P					= "{0}.{1}";

			/// <summary>
			/// Bounds for a RANGE LEFT function, where each partition ends at its own boundary, so
			/// the lower value is left out and the upper one included.
			/// </summary>
			public const string						WherePredicateLeft_3P			= "{0} > {1} AND {0} <= {2}";
			/// <summary>
			/// Bounds for a RANGE RIGHT function. Here each partition starts at its own boundary,
			/// so the lower value is included and the upper one left out.
			/// </summary>
			public const string						WherePredicateRight_3P			= "{0} >= {1} AND {0} < {2}";

			/// <summary>
			/// Returned by PkOptions and placed as-is in the options slot of AlterPrimaryKey_4P.
			/// </summary>
			public const string						CompressionNoClustered			= "DATA_COMPRESSION = PAGE ON PARTITIONS (1 TO $PARTITION.{0}(@P1) - 1), DATA_COMPRESSION = NONE ON PARTITIONS ($PARTITION.{0}(@P1)), DATA_COMPRESSION = PAGE ON PARTITIONS ($PARTITION.{0}(@P1) + 1 TO $PARTITION.{0}(@P2))";
			public const string						CompressionClustered			= "DATA_COMPRESSION = PAGE";

			public const string						ListingComma					= ", ";
			public const string						NoStatmentDelimiter				= "; ";
			/// <summary>
			/// PrepareTableName appends the process id and a suffix to this prefix to name staging
			/// tables.
			/// </summary>
			public const string						TempTablePrefix					= "SSIS++CTMP";

            public const string						PrimaryFilegroup				= "[PRIMARY]";

			/// <summary>
			/// Column names read from the rows that Scripter's index query returns.
			/// </summary>
			public const string						ColumnCompressionType			= "data_compression_desc";
			public const string						ColumnIndexName					= "name";

			public Sql()
			{
			}
		}
		#endregion

		/// <summary>
		/// Kept from InitializeTask so the Connection property can map between connection names and
		/// IDs.
		/// </summary>
		private Connections				connections;
		private TaskHelper				h;
		/// <summary>
		/// Counts successfully executed actions, so it is 0 or 1, and is exposed as ExecutionValue.
		/// </summary>
		private int						result;
		/// <summary>
		/// Created at the start of each Execute and disposed in its finally. Every helper below
		/// queries through it.
		/// </summary>
		private SsisConnection			database;
		private bool					_createPrimaryKeys;

		private bool					suppressProgress	= true;
		private bool					_stopOnFailure		= true;
		/// <summary>
		/// Holds the connection ID, not its name, and SaveToXML persists this ID.
		/// </summary>
		private string					cConnection			= string.Empty;
		private string					_database			= string.Empty;
		private string					_action				= string.Empty;
		private string					_targetTable		= string.Empty;
		private string					_partitionTable		= string.Empty;
		private string					_partitionKey		= string.Empty;
		private int						_granularity		= 1;
        private string					_filegroup			= string.Empty;
        private string					_partitionKeyNext	= string.Empty;
		private string					_result				= string.Empty;

		/// <summary>
		/// Rebuilt by ExecuteAction for TargetTable on every run. Its values load on first access.
		/// </summary>
		private PartitionDef            _partitionDef;
		#region Init

		public DBPartitions():base()
		{
            // Each Validate and Execute brackets its work with h.Init and h.Release.
            h = new TaskHelper(Res.DBPartitions.Task);
		}

		/// <summary>
		/// Registers the task's log entry so it can be chosen in the package's logging settings.
		/// </summary>
		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			this.connections	= connections;

			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

			h.TrackInitialize();

			logEntryInfos.Add(Res.DBPartitions.Task, Res.DBPartitions.LogEntryDBPartitionsDesc, DTSLogEntryFrequency.Occasional);
		}
		#endregion

		#region Validate

		/// <summary>
		/// Runs both property checks so every missing setting is reported in one pass. Any
		/// exception turns into Failure instead of propagating.
		/// </summary>
		public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
		{
			DTSExecResult	result	= base.Validate (connections, variableDispenser, events, log);

			suppressProgress		= true;

			try
			{
				//	validate component properties
				//
				h.Init(connections, variableDispenser, events, log, false);

				// Not short-circuited: ValidateActionProperties runs even when the database check
				// failed.
				if (!ValidateProperties()) result = DTSExecResult.Failure;
                if (!ValidateActionProperties()) result = DTSExecResult.Failure;
			}
			catch (Exception)
			{
				result = DTSExecResult.Failure;
			}
			finally
			{
				h.Release();
			}

			return result;
		}
		#endregion

		#region Execute

		/// <summary>
		/// Opens the connection, runs the one configured action, reports progress and checks for
		/// cancellation. A failed action returns Failure when StopOnFailure is set; otherwise it
		/// fires an error and the run still ends as Success.
		/// </summary>
		public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			DTSExecResult	result	= DTSExecResult.Success;
			
			suppressProgress		= true;

			try
			{
				//	initialize task
				//
				h.Init(connections, variableDispenser, events, log, true);

				//	aquire connections
				//
				database				= new SsisConnection();
				database.Events			= events;
				database.ErrSupport		= h.ErrorSupport;
				database.Log			= log;
				database.Connections	= connections;
				database.Transaction	= transaction;
				// Passed through the Connection property, so the helper gets the name resolved
				// from the stored ID.
				database.ConnectionName	= Connection;

				// Returning here still runs the finally block, which disposes the connection and
				// releases the helper.
				if (!database.Init(true)) return DTSExecResult.Failure;
				h.WriteLog(Res.Common.LogDatabaseAcquired);

				this.result	  = 0;
				h.WriteLog(String.Format(Res.DBPartitions.ExecutingAction_1P, this.Action.ToString()));
				int progress  = 0;

				if(ExecuteAction()) 
					this.result++;
				else if (StopOnFailure) 
					return DTSExecResult.Failure; 
				else 
					h.FireError(Res.DBPartitions.ActionExecuteFailed);
				
				if (events != null)
				{
					if (suppressProgress)
					{
						suppressProgress	= false;

						// There is exactly one action, so progress goes from 0 to (1 * 100) / 1 =
						// 100 percent.
						progress			= ((++progress * 100) / 1);

						events.FireProgress(Res.DBPartitions.ActionComplete, progress, 0, 1, null, ref suppressProgress);
					}

					// Checked only after the action, so a cancel request cannot interrupt a
					// running action.
					if (events.FireQueryCancel())
						return DTSExecResult.Canceled;
				}

				result = DTSExecResult.Success;
			}
			catch(Exception x)
			{
				// Only exceptions that escape ExecuteAction reach here; ExecuteAction catches its
				// own.
				h.FireErrorWithArgs(-1073548784, new string [] {string.Empty, x.Message});

				result = DTSExecResult.Failure;
			}
			finally
			{
				database.Dispose();		database		= null;

				h.Release();
			}
			
			return result;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Reports the success counter, 1 after a successful action and 0 otherwise.
		/// </summary>
		public override object ExecutionValue
		{
			get 
			{ 
				return result;
			}
		}
		#endregion

		#region Interface Members

		public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
		{
			h.LoadFromXml(rootElement, Res.DBPartitions.Tag);

			// Overwritten only when the attribute is present, so the default of true survives
			// older saved XML.
			if (rootElement.HasAttribute(Tag.StopOnFailure, string.Empty)) _stopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(Tag.StopOnFailure, string.Empty));
			// Goes through the Connection setter, which stores the ID that GetConnectionID returns
			// for the saved value.
			Connection			= rootElement.GetAttribute(Tag.Connection, string.Empty);
			_database			= rootElement.GetAttribute(Tag.Database, string.Empty);
			_action				= rootElement.GetAttribute(Tag.Action, string.Empty);
			_targetTable		= rootElement.GetAttribute(Tag.TargetTable, string.Empty);
			_partitionTable		= rootElement.GetAttribute(Tag.PartitionTable, string.Empty);
			_partitionKey		= rootElement.GetAttribute(Tag.PartitionKey, string.Empty);
			// Unlike StopOnFailure and CreatePrimaryKeys, this attribute is read without a
			// presence check, so it must exist and be numeric or Convert.ToInt32 throws.
			_granularity		= Convert.ToInt32(rootElement.GetAttribute(Tag.Granularity, string.Empty));
			_filegroup			= rootElement.GetAttribute(Tag.Filegroup, string.Empty);
            _partitionKeyNext	= rootElement.GetAttribute(Tag.PartitionKeyNext, string.Empty);
			_result				= rootElement.GetAttribute(Tag.Result, string.Empty);

            if (rootElement.HasAttribute(Tag.CreatePrimaryKeys)) _createPrimaryKeys = Convert.ToBoolean(rootElement.GetAttribute(Tag.CreatePrimaryKeys, string.Empty));
        }

		/// <summary>
		/// Mirrors LoadFromXML attribute for attribute. The connection is written as its stored ID.
		/// </summary>
		public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
		{
			System.Xml.XmlElement root = h.CreateRootElement(doc, Res.DBPartitions.Tag);

			root.SetAttribute(Tag.StopOnFailure, null, _stopOnFailure.ToString());
			root.SetAttribute(Tag.Connection, null,			cConnection);
			root.SetAttribute(Tag.Database, null,			_database);
			root.SetAttribute(Tag.Action, null,				_action);
			root.SetAttribute(Tag.TargetTable, null,		_targetTable);
			root.SetAttribute(Tag.PartitionTable, null,		_partitionTable);
			root.SetAttribute(Tag.PartitionKey, null,		_partitionKey);
			root.SetAttribute(Tag.Granularity, null,		_granularity.ToString());	
			root.SetAttribute(Tag.Filegroup, null,			_filegroup);
            root.SetAttribute(Tag.PartitionKeyNext, null,	_partitionKeyNext);
            root.SetAttribute(Tag.CreatePrimaryKeys, null,  _createPrimaryKeys.ToString());
            root.SetAttribute(Tag.Result, null,				_result); 
		}
		#endregion
		#region IDTSBreakpointSite Members

		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			h.BreakpointManager = manager;
		}
		#endregion

		#region IDTSSuspend Members

		public bool DebugMode
		{
			get
			{
				return h.DebugMode;
			}
			set
			{
				h.DebugMode = value;
			}
		}

		public void ResumeExecution()
		{
			h.ResumeExecution();
		}

		public void SuspendExecution()
		{
			h.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get
			{
				return h.SuspendRequired;
			}

			set
			{
				h.SuspendRequired = value;
			}
		}
		#endregion

		#region Task Properties
        [Browsable(false)]
        static public string TaskDisplayName
		{
			get { return Res.DBPartitions.Task; }
		}

        [Browsable(false)]
        static public string TaskDescription
		{
			get { return Res.DBPartitions.TaskDescription; }
		}

		public bool StopOnFailure
		{
			get { return _stopOnFailure; }
			set { _stopOnFailure = value; }
		}

		/// <summary>
		/// Exposes the connection name while storing the ID, using the Task base class helpers and
		/// the collection saved in InitializeTask.
		/// </summary>
		public string Connection
		{
			get
			{
				return GetConnectionName(connections, cConnection);
			}

			set
			{
				cConnection			= GetConnectionID(connections, value);
			}
		}

		public string Database
		{
			get { return _database; }
			set	{ _database = value; }
		}

		public string Action
		{
			get { return _action; }
			set	{ _action = value; }
		}

		public string TargetTable
		{
			get { return _targetTable; }
			set	{ _targetTable = value; }
		}

		public string PartitionTable
		{
			get { return _partitionTable; }
			set	{ _partitionTable = value; }
		}

		public string PartitionKey
		{
			get { return _partitionKey; }
			set	{ _partitionKey = value; }
		}

		public int Granularity
		{
			get { return _granularity; }
			set	{ _granularity = value; }
		}

		public string Filegroup
		{
			get { return _filegroup; }
			set	{ _filegroup = value; }
		}

		public string PartitionKeyNext
		{
			get { return _partitionKeyNext; }
			set	{ _partitionKeyNext = value; }
		}

		public bool CreatePrimaryKeys
		{
			get { return _createPrimaryKeys; }
			set	{ _createPrimaryKeys = value; }
		}
		public string Result
		{
			get { return _result; }
			set	{ _result = value; }
		}
		#endregion
		#region ValidateProperties

		/// <summary>
		/// Only Database is checked here; the per-action requirements are in
		/// ValidateActionProperties.
		/// </summary>
		private bool ValidateProperties()
		{
			bool	result		= true;

			if ((string.IsNullOrEmpty(this.Database)))
			{
				result = false;
                h.FireError(Res.Common.InvalidDatabase);
			}

            return result;
		}
        /// <summary>
        /// Checks the settings each action needs. TargetTable is required for every action, and
        /// every missing setting fires its own error.
        /// </summary>
        private bool ValidateActionProperties()
        {
            bool result = true;
            if (String.IsNullOrEmpty(this.Action))
            {
                result = false;
                h.FireError(Res.DBPartitions.ActionInvalid);
            }
            else
            {
                if (String.IsNullOrEmpty(this.TargetTable))
                {
                    result = false;
                    h.FireError(Res.DBPartitions.TargetTableInvalid);
                }
                // An Action that matches no case passes here and is rejected later by the default
                // branch in ExecuteAction.
                switch (this.Action)
                {
                    case ActionTypeStrings.Create:
                        if (String.IsNullOrEmpty(this.PartitionTable))
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.PartitionTableInvalid);
                        }
                        break;
                    case ActionTypeStrings.Insert:
                        if (String.IsNullOrEmpty(this.PartitionTable))
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.PartitionTableInvalid);
                        }
                        if (String.IsNullOrEmpty(this.PartitionKey))
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.PartitionKeyInvalid);
                        }
                        break;
                    case ActionTypeStrings.Remove:
                        if (String.IsNullOrEmpty(this.PartitionKey))
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.PartitionKeyInvalid);
                        }
                        break;
                    case ActionTypeStrings.Combine:
                        // Combine allows a Granularity from 0 to 998, both ends included.
                        if (this.Granularity < 0 || this.Granularity > 998)
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.GranularityInvalid);
                        }
                        break;
                    case ActionTypeStrings.Get:
                        if (String.IsNullOrEmpty(this.PartitionKey))
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.PartitionKeyInvalid);
                        }
                        if (String.IsNullOrEmpty(this.Result))
                        {
                            result = false;
                            h.FireError(Res.DBPartitions.ResultInvalid);
                        }
                        break;
                }
            }
			return result;
		}
		#endregion
        #region helper methods
        #region execute methods
        /// <summary>
        /// Sets the database, builds a fresh PartitionDef, runs the chosen action and calls Done on
        /// the connection only after it succeeds. Exceptions become a false result.
        /// </summary>
        private bool ExecuteAction()
		{
			bool	result		= true;
			try
			{
				// Must come before any PartitionDef access, because its lazy queries run on this
				// connection.
				database.Database = Database;
				_partitionDef = new PartitionDef(database, TargetTable);

				switch (this.Action)
				{
					case ActionTypeStrings.Create:
						ExecuteCreate();
						break;
					case ActionTypeStrings.Insert:
						ExecuteInsert();
						break;
					case ActionTypeStrings.Remove:
						ExecuteRemove();
						break;
					case ActionTypeStrings.Combine:
						ExecuteCombine();
						break;
					case ActionTypeStrings.Get:
						ExecuteGet();
						break;
					default:
						throw new Exception(String.Format(Res.Common.UnhandledType_1P, this.Action));
				}
				database.Done();

				h.WriteLog(String.Format(Res.DBPartitions.LogExecutedAction_1P, this.Action.ToString()));
			}
			catch (ApplicationException)
			{
				result = false;
			}
			catch (Exception x)
			{
				result = false;
				h.FireErrorWithArgs(-1073548540, new string[] { x.Message });
			}

			return result;
		}
		/// <summary>
		/// Creates an empty table with TargetTable's columns on Filegroup, or on PRIMARY when none
		/// is set, and can also give it TargetTable's primary key columns.
		/// </summary>
		private void ExecuteCreate()
		{
			string filegroup = Filegroup;
			if (String.IsNullOrEmpty(filegroup))
			{
				filegroup = Sql.PrimaryFilegroup;
			}

			string	parTab	= CreateTable(PartitionTable, filegroup);

			database.ExecuteQuery(parTab);
			h.WriteLog(String.Format(Res.DBPartitions.LogPartitionCreated_1P, PartitionTable));

			if (CreatePrimaryKeys)
			{
				string[] primaryKeys = SelectPrimaryKeys(TargetTable);
				if (primaryKeys.Length > 0)
				{
					//sample ALTER TABLE tableA ADD PRIMARY KEY NONCLUSTERED(col1) ON [PRIMARY]
					string s = String.Format(Sql.AlterPrimaryKey_4P, new object[] { PartitionTable, PkOptions, string.Join(", ", primaryKeys), filegroup });

					database.ExecuteQuery(s);
				}
			}
		}
		/// <summary>
		/// Gives the key's partition its own filegroup. It splits the function at the key if needed
		/// and copies the partition's rows into PartitionTable. It then switches out and drops the
		/// old partition and switches PartitionTable in as the new partition.
		/// </summary>
		private void ExecuteInsert()
		{
			// Converts the key to the partition column's type so the Equals checks against
			// boundaries below compare like-typed values.
			object key					= ConvertKeyValue(PartitionKey);
			// Looked up before any split, so it names the scheme and filegroup of the partition
			// that currently holds the key.
			DataRow column				= GetPartitionColumn(key);
			string compressionType		= String.Empty;

			// When the key is not yet a boundary, the function is split at the key and the new
			// range goes on the filegroup of the partition table. Otherwise only the split
			// template is built, for a possible boundary extension below. In both cases {3} is
			// filled with a {0} placeholder, which is replaced later by the key value, so the
			// ( {3} ) of the template becomes the boundary.
			if (database.ExecuteQuery(Sql.SelectPartition_2P, new object[] { _partitionDef.FunctionName, key }, true) == null)
			{
				compressionType			= String.Format(Sql.SplitRangePartition_4P, 
												new string[] { 
													SsisConnection.MakeSqlBracket(column[0]),
													SelectFilegroupName(PartitionTable),
													SsisConnection.MakeSqlBracket(_partitionDef.FunctionName),
													"{0}"
												}
											);

				database.ExecuteQuery(String.Format(compressionType, PrepareForSql(key)));

				h.WriteLog(String.Format(Res.DBPartitions.LogSplitRangePartition_1P, key));
			}
			else
			{
				// The key is already a boundary, so the template targets the filegroup of the
				// partition that holds it and runs only if a boundary has to be extended.
				compressionType			= String.Format(Sql.SplitRangePartition_4P, 
												new string[] { 
													SsisConnection.MakeSqlBracket(column[0]),
													SsisConnection.MakeSqlBracket(column[1]),
													SsisConnection.MakeSqlBracket(_partitionDef.FunctionName),
													"{0}"
												}
											);
			}

			// Read after the split, so the key is among these boundaries and oldIndex points at
			// it.
			object[] partitions			= GetPartitionRanges();
			int oldIndex				= Array.FindIndex(partitions, delegate (object i) { return i.Equals(key); });

			// Clears cached function data so Min and Max are read again and reflect the split just
			// made.
			_partitionDef.Reset();

			//lefts
			object lowBound;
			object highBound;
	        // In RANGE LEFT the key is the partition's upper bound, and the lower bound is the
	        // previous boundary. If the key is the new minimum, there is no previous boundary, so
	        // PartitionKeyNext must give one, and it is split in as well. Example: with boundaries
	        // 10, 20, 30 and key 20, the rows copied satisfy col > 10 AND col <= 20.
	        if (_partitionDef.FunctionLeft)
	        {
				highBound			= key;
				if (key.Equals(_partitionDef.Min))
				{   //extending min boundary
					if (string.IsNullOrEmpty(PartitionKeyNext))
						throw new Exception(Res.DBPartitions.UndefinedPartitionKeyNext);

					lowBound		= ConvertKeyValue(PartitionKeyNext);
					database.ExecuteQuery(String.Format(compressionType, PrepareForSql(lowBound)));
				}
				else
				{
					lowBound		= partitions[oldIndex - 1];
				}
	        }
	        //rights
	        else
	        {
				// In RANGE RIGHT the key is the partition's lower bound and the next boundary its
				// upper one. If the key is the new maximum, PartitionKeyNext supplies the upper
				// bound and is split in. Example: with boundaries 10, 20, 30 and key 20, the rows
				// copied satisfy col >= 20 AND col < 30.
				lowBound			= key;
				if (key.Equals(_partitionDef.Max))
				{   //extending max boundary
					if (string.IsNullOrEmpty(PartitionKeyNext))
						throw new Exception(Res.DBPartitions.UndefinedPartitionKeyNext);

					highBound		= ConvertKeyValue(PartitionKeyNext);
					database.ExecuteQuery(String.Format(compressionType, PrepareForSql(highBound)));
				}
				else
				{
					highBound		= partitions[oldIndex + 1];
				}
	        }

	        // Columns are listed explicitly because the template may switch IDENTITY_INSERT on,
	        // which needs a column list.
	        string allColumns		= String.Join(Sql.ListingComma, SelectAllColumns(TargetTable));
			string insertSel		= String.Format(Sql.InsertIntoSelect_5P, 
										new string[] {
											PartitionTable, allColumns, allColumns,
											TargetTable,
											PrepareFunctionWhere(lowBound, highBound)
										}
									);

			database.ExecuteQuery(insertSel);
			h.WriteLog(String.Format(Res.DBPartitions.LogCopiedPartitionData_3P, key, TargetTable, PartitionTable));

			// Switches the old partition into a temporary table that is then dropped, leaving the
			// partition empty for the switch-in.
			RemoveKeyPartition(key, String.Empty);
			h.WriteLog(String.Format(Res.DBPartitions.LogOldPartitionRemoved_1P, key));

			// Adds the range CHECK and cloned constraints to PartitionTable, switches it into the
			// emptied partition and drops it.
			CloneTable(new object[] { lowBound, highBound }, PartitionTable);
		}
		/// <summary>
		/// Detaches the key's partition into PartitionTable, which is kept, then merges the key's
		/// boundary away. PartitionTable must not already exist, because it is created with CREATE
		/// TABLE.
		/// </summary>
		private void ExecuteRemove()
		{
			object key					= ConvertKeyValue(PartitionKey);

			RemoveKeyPartition(key, PartitionTable);
			database.ExecuteQuery(String.Format(Sql.MergeRangePartition_2P, new object[] {
									SsisConnection.MakeSqlBracket(_partitionDef.FunctionName),
									PrepareForSql(key)
										}));

			h.WriteLog(String.Format(Res.DBPartitions.LogOldPartitionRemoved_1P, PartitionKey));
		}
		/// <summary>
		/// Processes each boundary group from SelectPartitionGroups in turn. Its rows are copied
		/// into a staging table, its partitions are emptied and merged into one, and the staging
		/// table is switched in. Each pass drops its staging table, so the next pass can reuse the
		/// same name.
		/// </summary>
		private void ExecuteCombine()
		{
			object[][] ranges			= SelectPartitionGroups();
			int length					= ranges.Length;

			for (int i = 0; i < length; i++)
			{
				object[] range			= ranges[i];
				string newPartitonTable = CreateEmptyInterTable(range);

				h.WriteLog(Res.DBPartitions.LogCreatedMergedPartition);

				RemoveRantegedPartitions(range);
				h.WriteLog(Res.DBPartitions.LogRemovedOldPartitionsRange);

				CloneTable(range, newPartitonTable);
				h.WriteLog(Res.DBPartitions.LogSwitchedInMergedPartition);
			}
		}
		/// <summary>
		/// Writes the partition number for PartitionKey into the Result variable as a string. Any
		/// lookup failure is swallowed and leaves an empty string.
		/// </summary>
		private void ExecuteGet()
		{
			object partitionNumber		= string.Empty;
			try
			{
				partitionNumber			= GetPartitionNumber(PartitionKey).ToString();
			}
			catch { }

			//set result value
			Variables vars = h.GetVariable(Result, true);
			// GetVariable was asked for a write lock, so Unlock sits in finally to release it even
			// if the assignment throws.
			try
			{
				vars[Result].Value = partitionNumber;
			}
			finally
			{
				vars.Unlock();
			}
		}
		#endregion

		#region execute help methods
		/// <summary>
		/// Maps a boundary value to its partition number through SelectPartition_2P. A value that
		/// is not a boundary raises ArgumentException, so only exact boundaries are accepted.
		/// </summary>
		private int GetPartitionNumber(object key)
		{
			object pk						= ConvertKeyValue(key);
			object partitionNumber			= database.ExecuteQuery(Sql.SelectPartition_2P, new object[] { _partitionDef.FunctionName, pk }, true);

			if (partitionNumber == null)
			{
				throw new ArgumentException(String.Format(Res.DBPartitions.ErrInvalidPartitionKey_1P, pk));
			}

			return (int)partitionNumber;
		}
		/// <summary>
		/// Splits the sorted boundaries into consecutive runs whose span fits Granularity, using
		/// VariantOps so any key type can be handled. nf is the start value computed from a run's
		/// first key. A compare code of 2 sends the key back (i-- and removal) to start the next
		/// run, and a code of 1 closes the run including the key. Runs with one boundary are
		/// dropped because there is nothing to merge.
		/// </summary>
		private object[][] SelectPartitionGroups()
		{
			List<object[]> result		= new List<object[]>();
			List<object> temp			= new List<object>();
			Object nf					= null;

			object[] keys				= GetPartitionRanges();
			int length					= keys.Length;

			for (int i = 0; i < length; i++)
			{
				object k				= keys[i];

				bool newRange			= false;

				if (nf == null)
				{
					if (VariantOps.Compare(k, 0) == 0)
						nf				= VariantOps.Sub(k, VariantOps.Add(Granularity, VariantOps.Mod(k, Granularity)));
					else
					{
						nf				= VariantOps.Sub(k, VariantOps.Mod(k, Granularity));
					}
				}
				temp.Add(k);

				object step				= VariantOps.Sub(VariantOps.Add(1, k), nf);

				if (VariantOps.Compare(step, Granularity) == 2)
				{
					newRange			= true;
					i--;
					temp.RemoveAt(temp.Count - 1);
				}
				else if (VariantOps.Compare(step, Granularity) == 1)
					newRange			= true;
				
				if (newRange)
				{
					// Resetting nf makes the next key, or the same key after i--, compute a new
					// run start.
					nf					= null;

					if (temp.Count > 1) result.Add(temp.ToArray());
					temp.Clear();
				}
			}
			
			// Flushes the last run, which the loop leaves open when no compare result closed it.
			if (temp.Count > 1) result.Add(temp.ToArray());

			return result.ToArray();
		}
		/// <summary>
		/// Creates a staging table on the filegroup of the partition holding the run's largest
		/// boundary and copies into it the rows between the run's first and last boundary. It
		/// returns the staging table's name, built with an empty suffix.
		/// </summary>
		private string CreateEmptyInterTable(object[] range)
		{
			string copyTable		= PrepareTableName(string.Empty);
			object min				= range[0];
			object max				= range[range.Length - 1];

			//get filegroup name of the upper boundary to put the new empty partition in
			string filegroup		= SsisConnection.MakeSqlBracket(GetPartitionColumn(max)[1]);

			string parTab			= CreateTable(copyTable, filegroup);

			database.ExecuteQuery(parTab);

			string allColumns		= String.Join(Sql.ListingComma, SelectAllColumns(TargetTable));

			string insertSel		= String.Format(Sql.InsertIntoSelect_5P, 
				new string[] {
								copyTable, allColumns, allColumns, 
								TargetTable,
								PrepareFunctionWhere(min, max)
							}
							);

			database.ExecuteQuery(insertSel);

			return copyTable;
		}
		/// <summary>
		/// First switches out and drops every partition of the run, then merges boundaries so one
		/// partition is left. RANGE LEFT merges all but the last boundary and RANGE RIGHT all but
		/// the first. Example: run 10, 20, 30 keeps 30 for LEFT and 10 for RIGHT, which is the
		/// boundary CloneTable switches into.
		/// </summary>
		private void RemoveRantegedPartitions(object[] range)
		{
			//remove data
			int	partitionTo			= range.Length;
			for (int i = 0; i < partitionTo; i++)
			{
				object rv			= range[i];

				RemoveKeyPartition(rv, String.Empty);
				h.WriteLog(String.Format(Res.DBPartitions.LogOldPartitionRemoved_1P, rv));
			}

			//merge range
			for (int i = 0; i < partitionTo - 1; i++)
			{
				string merg			= String.Format(Sql.MergeRangePartition_2P, new object[] {
									SsisConnection.MakeSqlBracket(_partitionDef.FunctionName),
									PrepareForSql(range[_partitionDef.FunctionLeft ? i : i + 1])
										});
				database.ExecuteQuery(merg);
			}
		}
		/// <summary>
		/// Makes a filled staging table switchable into the partition for the range, then switches
		/// it in and drops the empty table. The target is the partition of max for RANGE LEFT and
		/// of min for RANGE RIGHT.
		/// </summary>
		private void CloneTable(object[] range, string newPartitonTable)
		{
			object min				= range[0];
			object max				= range[range.Length - 1];

			int newPartitionKey		= GetPartitionNumber(_partitionDef.FunctionLeft ? max: min);

            string mmm				= String.Format(Sql.AddPartitionCheck_2P, 
										new object[] { newPartitonTable, 
											PrepareFunctionWhere(min, max) 
										}
									);
			
			// The CHECK must exist before the switch-in, or SQL Server rejects the switch.
			database.ExecuteQuery(mmm);

			// Copies keys, compression and indexes so the staging table's structure matches the
			// target partition.
			CloneConstraints(newPartitonTable, newPartitionKey);
			h.WriteLog(String.Format(Res.DBPartitions.LogCreatedConstraints_3P, newPartitonTable, min, max));

			//switch in partition
			string switchIn			= String.Format(Sql.SwitchInPartition_3P, 
										new string[] { newPartitonTable,
											TargetTable, 
											newPartitionKey.ToString()
										}
									);

			database.ExecuteQuery(switchIn);

			string dtab				= String.Format(Sql.DropTable_1P, new object[] { newPartitonTable });
			database.ExecuteQuery(dtab);
		}
		/// <summary>
		/// Switches the key's partition out into an empty table built to match. With an empty
		/// stayTable, a temporary name suffixed with the partition number is used and the table is
		/// dropped afterwards; with a named table, that table is created and kept.
		/// </summary>
		private void RemoveKeyPartition(object key, string stayTable)
		{
			int pnr					= GetPartitionNumber(key);

			string newPartitonTable = stayTable;
			if (String.IsNullOrEmpty(stayTable))
			{
				newPartitonTable	= PrepareTableName(pnr.ToString());
			}

			// Takes the filegroup of the key's partition, since a switch needs source and target
			// on the same filegroup.
			string filegroup		= SsisConnection.MakeSqlBracket(GetPartitionColumn(key)[1]);
			string parTab			= CreateTable(newPartitonTable, filegroup);

			database.ExecuteQuery(parTab);
			CloneConstraints(newPartitonTable, pnr);

			string switchOut		= String.Format(Sql.SwitchOutPartition_3P, 
											new string[] {  TargetTable,
															pnr.ToString(), 
															newPartitonTable
														}
												);
			database.ExecuteQuery(switchOut);

			if (String.IsNullOrEmpty(stayTable))
			{
				string dtab			= String.Format(Sql.DropTable_1P, new object[] { newPartitonTable });
				database.ExecuteQuery(dtab);
			}
		}
		/// <summary>
		/// Builds a CREATE TABLE statement, not run here, whose column definitions always come from
		/// TargetTable, whatever tableName is given.
		/// </summary>
		private string CreateTable(string tableName, string filegroup)
		{
			string cols				= String.Empty;

			foreach (DataRow row in database.ExecuteQueryMulti(Scripter.GetSqlSelectColumns(), new object[] { 
				SsisConnection.GetSchema(TargetTable), 
				SsisConnection.GetTable(TargetTable)}, 
				true))
			{
				if (cols.Length > 0) cols += Sql.ListingComma;
				cols				+= Scripter.GetColumn(row);
			}

			return String.Format(Sql.CreateTable_3P, tableName, cols, filegroup);
		}
		/// <summary>
		/// Produces a script that adds primary and foreign keys to targetTable, joined with
		/// semicolons, or null when there are none. TargetTable's primary key columns are used only
		/// when targetTable has no primary key yet.
		/// </summary>
		private string GetPrimaryKeyCreationScript(string targetTable)
		{
			string result			= null;

			//check primary keys
			//
			string[] primaryKeys	= new string[0];
			string[] primaryKeys2	= null;

			if (SelectPrimaryKeys(targetTable).Length == 0)
				primaryKeys			= SelectPrimaryKeys(TargetTable);
			primaryKeys2			= SelectForeignKeys(targetTable);

			if ((primaryKeys.Length > 0) || (primaryKeys2.Length > 0))
			{
				if (primaryKeys.Length > 0)
				{
					//sample ALTER TABLE tableA ADD PRIMARY KEY NONCLUSTERED(col1) ON [PRIMARY]
					result			= String.Format(Sql.AlterPrimaryKey_4P, new object[] { targetTable, PkOptions, string.Join(Sql.ListingComma, primaryKeys), SelectFilegroupName(targetTable) });
				}

				if (primaryKeys2.Length > 0)
				{
					if (primaryKeys.Length > 0)
						result		+= Sql.NoStatmentDelimiter;

					result			+= string.Join(Sql.NoStatmentDelimiter, primaryKeys2);
				}
			}

			return result;
		}
		/// <summary>
		/// Returns the bracketed primary key columns in key order, or an empty array when the table
		/// has none.
		/// </summary>
		private string[] SelectPrimaryKeys(string targetTable)
		{
			DataRowCollection rows	= database.ExecuteQueryMulti(Sql.SelectPrimaryKeys_3P, new object[] { 
				Database, 
				SsisConnection.GetSchema(targetTable), 
				SsisConnection.GetTable(targetTable) }, 
				true);

			int rowCount			= rows.Count;
			string[] cols			= new string[rowCount];

			for (int i = 0; i < rowCount; i++)
			{
				cols[i]				= SsisConnection.MakeSqlBracket(rows[i][0]);
			}

			return cols;
		}
		/// <summary>
		/// Reads TargetTable's foreign keys and emits one ALTER TABLE per constraint for
		/// targetTable. Rows are grouped while the constraint name repeats. Example: FK_A on
		/// columns a, b gives rows 0 and 1, and the statement is emitted at row 1 because the last
		/// row compares against an empty name.
		/// </summary>
		private string[] SelectForeignKeys(string targetTable)
		{
			DataRowCollection rows	= database.ExecuteQueryMulti(Sql.SelectForeignKeys_3P, new object[] { 
				Database, 
				SsisConnection.GetSchema(TargetTable), 
				SsisConnection.GetTable(TargetTable)},
				true);
			ArrayList result		= new ArrayList();
			string fkConstraint 	= string.Empty;
			ArrayList fkColumns = new ArrayList();
			ArrayList pkColumns = new ArrayList();
			int rowCount			= rows.Count;

			if (rowCount > 0) fkConstraint = SsisConnection.MakeSqlBracket(rows[0][0]);

			for (int i = 0; i < rowCount; i++)
			{
				fkColumns.Add(SsisConnection.MakeSqlBracket(rows[i][2]));
				pkColumns.Add(SsisConnection.MakeSqlBracket(rows[i][5]));
				string fkConstraint2 = i == rowCount-1 ? string.Empty : SsisConnection.MakeSqlBracket(rows[i + 1][0]);

				if (fkConstraint != fkConstraint2)
				{
					fkConstraint = fkConstraint2;
					string fkCreate = String.Format(Sql.AlterForeignKey_6P, new object[] 
						{targetTable,
						(bool)rows[i][6] ? Sql.Check : Sql.NoCheck,
						string.Join(Sql.ListingComma, (string[])fkColumns.ToArray(typeof(string))),
						SsisConnection.MakeSqlBracket(rows[i][3]),
						SsisConnection.MakeSqlBracket(rows[i][4]),
						string.Join(Sql.ListingComma, (string[])pkColumns.ToArray(typeof(string)))
						});
					result.Add(fkCreate);
					fkColumns.Clear();
					pkColumns.Clear();
				}
			}

			return (string[])result.ToArray(typeof(string));
		}
		/// <summary>
		/// Returns all boundary values in ascending order, each converted to the type code derived
		/// from the partition column's system type id.
		/// </summary>
		private object[] GetPartitionRanges()
		{
			object[] result			= null;

			DataRowCollection rows	= database.ExecuteQueryMulti(Sql.SelectAllPartitions_1P, new object[] { _partitionDef.FunctionName }, true);
			int cnt					= rows.Count;
			result					= new object[cnt];

			for (int i = 0; i < cnt; i++)
			{
				result[i]			= Convert.ChangeType(rows[i][0], Utils.GetTypeCode(_partitionDef.ColumnType));
			}

			return result;
		}
		private string[] SelectAllColumns(string targetTable)
		{
			DataRowCollection rows	= database.ExecuteQueryMulti(Sql.SelectColumnsName_2P, 
				new object[] { SsisConnection.GetSchema(targetTable), 
					SsisConnection.GetTable(targetTable) }, 
				true);

			int cnt					= rows.Count;
			string[] result			= new string[cnt];

			for (int i = 0; i < cnt; i++)
			{
				result[i]			= SsisConnection.MakeSqlBracket(rows[i][0]);
			}
			return result;
		}
		/// <summary>
		/// Names a staging table in TargetTable's schema as prefix + process id + pidStr. For
		/// example, process 4120 with pidStr 3 gives SSIS++CTMP41203.
		/// </summary>
		private string PrepareTableName(string pidStr)
		{
			return String.Format(Sql.FullEscape_2P, new object[] {
				SsisConnection.MakeSqlBracket(SsisConnection.GetSchema(TargetTable)), 
				SsisConnection.MakeSqlBracket(Sql.TempTablePrefix + Process.GetCurrentProcess().Id.ToString() + pidStr) }
			);
		}
		/// <summary>
		/// Returns the row of scheme name (index 0) and filegroup name (index 1) for the partition
		/// containing key. The [0] indexer throws when no row comes back.
		/// </summary>
		private DataRow GetPartitionColumn(object key)
		{
			return database.ExecuteQueryMulti(String.Format(Sql.SelectPartitionSchema_4P, new object[] { 
				SsisConnection.MakeSqlBracket(_partitionDef.FunctionName) }),
				new object[] { 
					SsisConnection.GetSchema(TargetTable), 
					SsisConnection.GetTable(TargetTable), 
					key }, 
				true)[0];
		}
		/// <summary>
		/// Converts a key with Convert.ChangeType; for example the string "20" becomes 20 for an
		/// int column.
		/// </summary>
		private object ConvertKeyValue(object key)
		{
			return Convert.ChangeType(key, Utils.GetTypeCode(_partitionDef.ColumnType));
		}
		private string SelectFilegroupName(string schemaTable)
		{
			return SsisConnection.MakeSqlBracket(database.ExecuteQuery(Sql.SelectFilegroup_2P, new object[] { 
				SsisConnection.GetSchema(schemaTable),
				SsisConnection.GetTable(schemaTable)
				}, true));
		}
		/// <summary>
		/// Builds the row filter for a partition range. RANGE LEFT with min 10 and max 20 gives col
		/// &gt; 10 AND col &lt;= 20, and RANGE RIGHT gives col &gt;= 10 AND col &lt; 20.
		/// </summary>
		private string PrepareFunctionWhere(object min, object max)
		{
			string result			= null;
			string predicate		= SsisConnection.MakeSqlBracket(_partitionDef.ColumnName);

			//I left written out ifs to visually show the string format sequence
			if (_partitionDef.FunctionLeft)
			{
				result				= String.Format(Sql.WherePredicateLeft_3P, new string[] { 
					predicate, 
					PrepareForSql(min), 
					PrepareForSql(max) }
					);
			}
			else
			{
				result				= String.Format(Sql.WherePredicateRight_3P, new string[] { 
					predicate, 
					PrepareForSql(min), 
					PrepareForSql(max) }
					);
			}
			return result;
		}
		/// <summary>
		/// Turns a key into a T-SQL literal. A DateTime becomes a quoted date, such as '20240105',
		/// with a time part only when it isn't midnight. Text that parses as a double stays
		/// unquoted, so 42 gives 42. Anything else is quoted with single quotes doubled, so O'Neil
		/// becomes 'O''Neil'.
		/// </summary>
		private string PrepareForSql(object obj)
		{
			string result			= obj.ToString();

			//check if DateTime and raw values
			if (obj is DateTime)
			{
				DateTime dobj		= (DateTime)obj;
	
				result				= (dobj == dobj.Date) ? dobj.ToString(Sql.DateFormat) : dobj.ToString(Sql.DateTimeFormat);
				return String.Format(Sql.Quote_1P, result);
			}

			//if not a number add quotes
			double numeric			= 0.0;
			if (!double.TryParse(result, out numeric))
			{
				result				= String.Format(Sql.Quote_1P, result.Replace("'", "''"));
			}
			
			return result;
		}
		/// <summary>
		/// Applies to objectName the keys, compression and indexes of partition newPartitonKey, so
		/// the table matches that partition for a switch.
		/// </summary>
		private void CloneConstraints(string objectName, int newPartitonKey)
		{
			//copy primary keys and foreign keys
			//
			string constraints		= GetPrimaryKeyCreationScript(objectName);
			if (constraints != null) database.ExecuteQuery(constraints);

			//apply partition compression
			//
			string pv = Convert.ToString(database.ExecuteQuery(Sql.SelectPartitionCompression_3P, new object[] { 
					SsisConnection.GetSchema(TargetTable), 
					SsisConnection.GetTable(TargetTable), 
					newPartitonKey }, 
					true, true));
			// An empty result means no compression row was found, so no rebuild is run.
			if (!String.IsNullOrEmpty(pv))
			{
				string acc			= String.Format(Sql.AlterCompression_2P, new object[] { objectName, pv });
				database.ExecuteQuery(acc);
			}

			//copy indexes
			//
			DataRowCollection indexes = database.ExecuteQueryMulti(Scripter.GetSqlSelectIndexes(false), new object[] { 
				SsisConnection.GetSchema(TargetTable), 
				SsisConnection.GetTable(TargetTable), 
				newPartitonKey },
				true);
			int indexCount			= indexes.Count;

			for (int i = 0; i < indexCount; i++)
			{
				DataRow index		= (DataRow)indexes[i];
				// Appends the partition number to each index name, so the copies don't clash with
				// indexes already on the table.
				string indexName	= SsisConnection.MakeSqlBracket((string)index[Sql.ColumnIndexName] + newPartitonKey.ToString());
				string constraint	= Scripter.GetIndex(database, objectName, indexName, index, pv);

				database.ExecuteQuery(constraint);
			}
		}
		/// <summary>
		/// Picks the option text for an added primary key. The compression code is read from
		/// Scripter's index query for the partition of the lowest boundary; code 1 gives
		/// CompressionClustered and any other value gives CompressionNoClustered.
		/// </summary>
		private string PkOptions
		{
			get
			{
				object[] fetchKeys			= GetPartitionRanges();
				int newPartitonKey			= GetPartitionNumber(fetchKeys[0]);
				int compressed				= (byte)database.ExecuteQueryMulti(Scripter.GetSqlSelectIndexes(true), new object[] { 
											SsisConnection.GetSchema(TargetTable), 
											SsisConnection.GetTable(TargetTable), 
											newPartitonKey},
											true)[0][Sql.ColumnCompressionType];

				if (compressed != 1)
				{
					return Sql.CompressionNoClustered;
				}

				return Sql.CompressionClustered;
			}
		}
		#endregion
        #region private classes
        /// <summary>
        /// Caches the partitioning column and function of one table. Each group of values is
        /// queried on first access and can be cleared with Reset so the next access queries again.
        /// </summary>
        sealed class PartitionDef
		{
			private SsisConnection database;
			private string tableName;

			string columnName;
			byte columnType;
			string functionName;
			bool functionLeft;
			object min;
			object max;

			public PartitionDef(SsisConnection database, string tableName)
			{
				this.database = database;
				this.tableName = tableName;
			}

			/// <summary>
			/// Clearing columnName and functionName is what makes the getters requery, because they
			/// test for null.
			/// </summary>
			public void Reset()
			{
				columnName = null;
				columnType = 0;
				functionName = null;
				functionLeft = false;
				min = null;
				max = null;
			}

			public string Table
			{
				get { return tableName; }
			}

			public string ColumnName
			{
				get
				{
					if (columnName == null)
					{
						getColumn();
					}
					return columnName;
				}
			}
			public byte ColumnType
			{
				get
				{
					// Tests columnName rather than columnType, so both values always come from the
					// same getColumn call.
					if (columnName == null)
					{
						getColumn();
					}
					return columnType;
				}
			}

			public string FunctionName
			{
				get
				{
					if (functionName == null)
						getFunction();
					return functionName;
				}
			}
			public bool FunctionLeft
			{
				get
				{
					if (functionName == null)
						getFunction();
					return functionLeft;
				}
			}
			public object Min
			{
				// Min and Max are also filled by getFunction, so they are refreshed along with the
				// function name and direction.
				get { if (min == null) getFunction(); return min; }
			}
			public object Max
			{
				get
				{
					if (max == null)
						getFunction();
					return max;
				}
			}
			/// <summary>
			/// Reads the first column with a non-zero partition ordinal. Indexing row 0 throws when
			/// the table isn't partitioned.
			/// </summary>
			void getColumn()
			{
				DataRow row = database.ExecuteQueryMulti(Sql.SelectPartitionColumn_2P, new object[] { 
					SsisConnection.GetSchema(Table), 
					SsisConnection.GetTable(Table) }, 
					true)[0];
				columnName = (string)row[0];
				columnType = (byte)row[1];
			}

			void getFunction()
			{
				DataRow row = database.ExecuteQueryMulti(Sql.SelectPartitionFunc_2P, new object[] { 
					SsisConnection.GetSchema(Table), 
					SsisConnection.GetTable(Table) }, 
					true)[0];
				functionName = (string)row[0];
				// The function is RANGE LEFT when boundary_value_on_right is false. Min and Max
				// are its smallest and largest boundaries.
				functionLeft = !(bool)row[1];
				min = row[2];
				max = row[3];
			}
		}
		#endregion
		#endregion
	}
}

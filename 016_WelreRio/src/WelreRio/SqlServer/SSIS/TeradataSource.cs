/*
 * Acts as a data flow source that exports rows through a COM bulk engine over an ODBC connection
 * and writes them into the pipeline buffer. At design time, ProvideComponentProperties creates the
 * custom properties and a single output. ReinitializeMetaData reads the column schema over the
 * ODBC connection and stores each column's size as a ColumnSize property. At run time the host
 * calls AcquireConnections, then PreExecute, which builds the engine from the connection string
 * and properties and registers every mapped column. PrimeOutput then pulls and decodes rows, and
 * PostExecute finishes and releases the engine. The columns array and columnBitmapLength set in
 * PreExecute define the byte layout that PrimeOutput and ReadColumn depend on.
 */
namespace WelreRio.SqlServer.SSIS
{ 
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Odbc;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using Microsoft.SqlServer.Dts.Pipeline;
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


	/// <summary>
	/// A component designtime methods
	/// </summary>
	[Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponent
		(
		IconResource = "Teradata.Source.Icon.ico",
		LocalizationType = typeof(TeradataSource),
		ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter
		)]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
	public class TeradataSource : PipelineComponentEx, ITableNamesProvider
	{
		#region Private Members

		/// <summary>
		/// Created once in the constructor; every custom property read, property setup and output
		/// column refresh in this class goes through it.
		/// </summary>
		private ComponentHelper componentHelper;
		/// <summary>
		/// Set by AcquireConnections and cleared by ReleaseConnections; ReinitializeMetaData and
		/// GetTeradataEngine both need it non-null, and AcquireConnections refuses to run again
		/// while it is set.
		/// </summary>
		private OdbcConnection connection;
		/// <summary>
		/// Together with tableNames, caches the last table list returned by GetTables, keyed by
		/// connection manager ID; both are updated only after a successful listing.
		/// </summary>
		private string currentConnectionId = string.Empty;
		private List<string> tableNames;
		/// <summary>
		/// COM engine owned from PreExecute to PostExecute; PostExecute calls Done, releases the
		/// COM reference and sets it back to null.
		/// </summary>
		private CZSSISPlus.TdBulkCopy100 tdBulkCopy;
		/// <summary>
		/// Mapped output columns in output column order, the same order they were added to the
		/// engine, so column i matches null bit i and the i-th field of each row.
		/// </summary>
		private TdUtils.ColumnData[] columns;
		/// <summary>
		/// Byte length of the per-row null bitmap, one bit per column rounded up to whole bytes.
		/// </summary>
		private int columnBitmapLength;

		#endregion

		#region Constructors

		public TeradataSource()
		{
			this.componentHelper = new ComponentHelper(this);
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// A fresh component has no custom properties until ProvideComponentProperties runs, so it
		/// returns early. Otherwise it reapplies the type converters and editors on the existing
		/// properties. An ApplicationException is reported and turned into an HRESULT failure; any
		/// other exception is caught and ignored, so loading continues.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			if (this.ComponentMetaData.CustomPropertyCollection.Count == 0) return;

			try
			{
				componentHelper.SetComponentObjectReference();

				componentHelper.GetProperty(Res.TdSource.P_File).Value = GetLicenseMessage();
				componentHelper.GetProperty(Res.TdSource.P_InputType).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
				componentHelper.GetProperty(Res.TdSource.P_Table).TypeConverter = Utils.GetTableEditor();
				componentHelper.GetProperty(Res.TdSource.P_Statement).UITypeEditor = Utils.GetTextEditor();
			}
			catch (ApplicationException ex)
			{
				bool undo;
				ErrorSupport.FireErrorWithArgs(DTS.E_PROGRAMERRORWITHMSG, out undo, ex.Message);
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Reads rows from the engine until it returns an empty array. Each row starts with a null
		/// bitmap of columnBitmapLength bytes, followed by the column fields in the order held in
		/// columns. Values are written to the buffer positions found in PreExecute. Any failure
		/// fires two errors and ends processing with an HRESULT exception.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			try
			{
				// Only the first buffer is used, because the component always has exactly one
				// output.
				PipelineBuffer buffer = buffers[0];
				int columnCount = columns.Length;

				while (true)
				{
					byte[] rowData = tdBulkCopy.GetRow();
					// check for df_eof
					if (rowData.Length == 0) break;
					IncrementRowsRead(1);

					buffer.AddRow();

					// The reader starts just past the bitmap. With 10 columns the bitmap is 2
					// bytes, so reading begins at offset 2 of rowData.
					BinaryReader br = new BinaryReader(new MemoryStream(rowData, columnBitmapLength, rowData.Length - columnBitmapLength));

					for (int i = 0; i < columnCount; i++)
					{
						TdUtils.ColumnData columnData = columns[i];

						// A null column still occupies space in the row, so its bytes must be
						// skipped to keep the reader aligned with the next field.
						if (CheckBit(rowData, i))
						{
							buffer.SetNull(columnData.Index);
							switch (columnData.Type)
							{
								case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
								case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
								case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
								case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
								case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
								case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
									// Variable-length types are skipped by their 2-byte length
									// prefix only, so a null value of these types carries no data
									// after the prefix.
									br.ReadBytes(2);
									break;
								default:
									// Fixed-size types are skipped by the ColumnSize value
									// recorded for the column.
									br.ReadBytes(columnData.Size);
									break;
							}
						}
						else
							buffer[columnData.Index] = ReadColumn(columnData, br);
					}
				}

				// Runs only after the engine signals the end of data, telling downstream
				// components that no more rows will arrive.
				buffer.SetEndOfRowset();
			}
			catch (Exception ex)
			{
				bool undo;
				ErrorSupport.FireErrorWithArgs(DTS.E_PROGRAMERRORWITHMSG, out undo, Utils.GetExceptionMessage(ex, null));
				ErrorSupport.FireErrorWithArgs(DTS.E_PROCESSINGERRORWITHCOMPONENT, out undo, this.ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(DTS.E_PROCESSINGERRORWITHCOMPONENT);
			}
		}

		/// <summary>
		/// The connection must already be acquired, because the engine is configured from it. Only
		/// output columns linked to an external metadata column are registered, and each column's
		/// buffer index is resolved by lineage ID. Size comes from the ColumnSize property written
		/// by ReinitializeMetaData.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSOutput100 output = this.ComponentMetaData.OutputCollection[0];

			// Create engine
			tdBulkCopy = GetTeradataEngine();

			// Add output column definitions
			ArrayList columnList = new ArrayList();
			for (int cnt = output.OutputColumnCollection.Count, i = 0; i < cnt; i++)
			{
				IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
				if (outputColumn.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 metadataColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
					TdUtils.ColumnData columnData = new TdUtils.ColumnData();
					columnData.Name = metadataColumn.Name;
					columnData.Index = this.BufferManager.FindColumnByLineageID(output.Buffer, outputColumn.LineageID);
					columnData.Type = metadataColumn.DataType;
					columnData.Size = (int)metadataColumn.CustomPropertyCollection[Res.TdSource.P_ColumnSize].Value;
					columnData.Precision = metadataColumn.Precision;
					columnData.Scale = metadataColumn.Scale;
					columnList.Add(columnData);
					// Registers the column with the engine using the type mapped from the DTS
					// type. Every AddColumn call must come before Init.
					tdBulkCopy.AddColumn(columnData.Name, TdUtils.GetTdColumnType(metadataColumn.DataType), (uint)columnData.Size, (uint)columnData.Precision, (uint)columnData.Scale);
				}
			}
			// Called after all columns are registered, so that the engine knows the full row
			// layout before PrimeOutput calls GetRow.
			tdBulkCopy.Init();

			this.columns = (TdUtils.ColumnData[])columnList.ToArray(typeof(TdUtils.ColumnData));
			// Rounds up to whole bytes: 10 columns give (10+7)/8 = 2, 8 columns give 1, and 0
			// columns give 0.
			this.columnBitmapLength = (this.columns.Length + 7) / 8;
		}

		/// <summary>
		/// The null check lets this run even when PreExecute failed before creating the engine.
		/// Clearing columns and the bitmap length leaves no layout behind for the next execution.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			if (this.tdBulkCopy != null)
			{
				this.tdBulkCopy.Done();
				System.Runtime.InteropServices.Marshal.ReleaseComObject(this.tdBulkCopy);
				this.tdBulkCopy = null;
			}

			this.columns = null;
			this.columnBitmapLength = 0;
		}

		/// <summary>
		/// A connection that is still held causes an error, so ReleaseConnections must run between
		/// two calls. The runtime connection is looked up by the name registered in
		/// ProvideComponentProperties. The indexer throwing on a missing entry is reported as a
		/// connection failure.
		/// </summary>
		public override void AcquireConnections(Object transaction)
		{
			if (this.connection != null)
			{
				bool undo;
				ErrorSupport.FireError(DTS.E_CONNECTIONISSET, out undo);
				throw new PipelineComponentHResultException(DTS.E_CONNECTIONISSET);
			}

			IDTSRuntimeConnection100 runtimeConnection = null;
			try
			{
				runtimeConnection = this.ComponentMetaData.RuntimeConnectionCollection["ODBCConnection"];
			}
			catch (Exception)
			{
				bool undo;
				ErrorSupport.FireErrorWithArgs(DTS.E_CONNECTIONFAIL, out undo, "ODBCConnection");
				throw new PipelineComponentHResultException(DTS.E_CONNECTIONFAIL);
			}

			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				bool undo;
				ErrorSupport.FireErrorWithArgs(DTS.E_CANTGETCONNECTIONMANAGER, out undo, runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(DTS.E_CANTGETCONNECTIONMANAGER);
			}

			Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = Utils.GetConnectionManager(connectionManager);
			// The acquired object must be an OdbcConnection; anything else is reported with the
			// manager's creation name.
			connection = Utils.GetConnection(cm) as OdbcConnection;

			if (connection == null)
			{
				bool undo;
				ErrorSupport.FireErrorWithArgs(DTS.E_CONNECTIONSENUMERATORFAILED, out undo, "ODBCConnection", Res.TdSource.ConnectionDescription, cm.CreationName);
				throw new PipelineComponentHResultException(DTS.E_CONNECTIONSENUMERATORFAILED);
			}
		}

		/// <summary>
		/// Disposing the connection and clearing the field lets the next AcquireConnections call
		/// pass its already-set check.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (this.connection != null)
			{
				this.connection.Dispose();
				this.connection = null;
			}
		}

		/// <summary>
		/// The license check runs first. The shape must be no inputs and exactly one output, which
		/// matches the input and output methods below that refuse changes. The table or statement
		/// checks run only when external metadata validation is on. A missing table or statement
		/// asks the designer for new metadata.
		/// </summary>
		public override Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSValidationStatus Validate()
		{
			this.componentHelper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();
			if (status == DTSValidationStatus.VS_ISCORRUPT) return status;

			if (this.ComponentMetaData.InputCollection.Count != 0) return DTSValidationStatus.VS_ISCORRUPT;

			if (this.ComponentMetaData.OutputCollection.Count != 1) return DTSValidationStatus.VS_ISCORRUPT;

			if (!this.ComponentMetaData.ValidateExternalMetadata) return status;

			switch (this.InputType)
			{
				case InputTypes.Table:
					if (String.IsNullOrEmpty(this.Table))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(DTS.E_PROGRAMERRORWITHMSG, out cancel, Res.TdSource.TableNotSpecified);
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
					break;
				case InputTypes.Statement:
					if (String.IsNullOrEmpty(this.Statement))
					{
						bool cancel;
						ErrorSupport.FireErrorWithArgs(DTS.E_PROGRAMERRORWITHMSG, out cancel, Res.TdSource.StatementNotSpecified);
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
					break;
			}

			// An output with no external metadata columns has never been filled by
			// ReinitializeMetaData, so there is nothing to read.
			if (this.ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count == 0) return DTSValidationStatus.VS_ISBROKEN;

			return status;
		}

		/// <summary>
		/// Resets the component to a clean state and registers the runtime connection under the
		/// name AcquireConnections looks up. It then creates the hidden and visible custom
		/// properties with their defaults. InputType defaults to Table, and Table and Statement
		/// start empty and can take expressions. Sessions range from 1 to 4, and tenacity is 4
		/// hours with a sleep of 6.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			this.RemoveAllInputsOutputsAndCustomProperties();
			this.ComponentMetaData.ValidateExternalMetadata = true;

			// Init properties
			this.componentHelper.SetDescriptionAndContactInfo(Res.TdSource.Description);
			this.componentHelper.SetRuntimeConnection("ODBCConnection", Res.TdSource.ConnectionDescription);
			this.componentHelper.SetComponentObjectReference();

			ExtensionMethods.NewHidden(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_File, GetLicenseMessage());
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_InputType, Res.TdSource.InputTypeDescription, InputTypes.Table, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT).TypeConverter = typeof(InputTypes).AssemblyQualifiedName;
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_Table, Res.TdSource.TableDescription, string.Empty, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NOTIFY, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_Statement, Res.TdSource.StatementDescription, string.Empty, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NOTIFY, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetTextEditor();

			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_BlockSize, Res.TdSource.BlockSizeDescription, 64330, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_DataEncryption, Res.TdSource.DataEncryptionDescription, false, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_MinSessions, Res.TdSource.MinSessionsDescription, 1, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_MaxSessions, Res.TdSource.MaxSessionsDescription, 4, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_TraceFile, Res.TdSource.TraceFileDescription, string.Empty, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetFileEditor();
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_TenacityHours, Res.TdSource.TenacityHoursDescription, 4, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT);
			ExtensionMethods.New(this.ComponentMetaData.CustomPropertyCollection, Res.TdSource.P_TenacitySleep, Res.TdSource.TenacitySleepDescription, 6, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT);

			this.ComponentMetaData.OutputCollection.New();
			this.ComponentMetaData.OutputCollection[0].Name = Res.TdSource.OutputName;
			// PreExecute and GetSelectStatement map output columns through these external metadata
			// columns, and Validate treats an empty collection as broken.
			this.ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Requires an acquired connection. The query runs with SchemaOnly, so only column metadata
		/// is fetched. For Table input the query is SELECT * from the table.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			if (this.connection == null) throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, DTS.E_PROPERTYFAILURE);

			OdbcCommand command = this.connection.CreateCommand();
			command.CommandType = CommandType.Text;
			command.CommandText = this.GetSelectStatement(true);
			DataTable schemaTable = command.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();
			command.Dispose();

			ArrayList columns = new ArrayList();

			try
			{
				for (int cnt = schemaTable.Rows.Count, i = 0; i < cnt; i++)
				{
					DataRow row = schemaTable.Rows[i];
					
					string name = (string)row["ColumnName"];
					int size = (int)row["ColumnSize"];

					RefreshColumn column = new RefreshColumn();
					column.Name = name;
					Utils.GetDtsTypeFromDataRow(row, out column.DataType, out column.Length, out column.Precision, out column.Scale, out column.CodePage);
					// FixColumnSize may change both the DTS type and the size, based on the
					// precision.
					TdUtils.FixColumnSize(column.Precision, ref column.DataType, ref size);
					// The size is kept as the ColumnSize property, which PreExecute later reads to
					// register the column with the engine and which PrimeOutput uses to skip null
					// fixed-size fields.
					column.Properties = new PropertyDefinition[1] { new PropertyDefinition() { Name = "ColumnSize", Value = size } };

					columns.Add(column);
				}
			}
			finally
			{
				schemaTable.Dispose();
			}

			this.componentHelper.RefreshOutputColumns(columns, false);
		}

		#endregion

		#region ITableNamesProvider Members

		/// <summary>
		/// Results are cached per connection manager ID of the first runtime connection. A new
		/// connection is taken from the given manager and is always disposed, even when listing
		/// fails.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
		{
			string connectionId = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionId == currentConnectionId) return this.tableNames.ToArray();

			List<string> names = new List<string>();

			OdbcConnection connection = Utils.GetConnection(cm) as OdbcConnection;

			if (connection == null)
			{
				bool undo;
				ErrorSupport.FireErrorWithArgs(DTS.E_CONNECTIONSENUMERATORFAILED, out undo, "ODBCConnection", Res.TdSource.ConnectionDescription, cm.CreationName);
				throw new PipelineComponentHResultException(DTS.E_CONNECTIONSENUMERATORFAILED);
			}

			try
			{
				string quote = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(connection);

				foreach (DataRow row in connection.GetSchema("Tables").Rows)
				{
					// The fourth schema column holds the table type, compared case-insensitively,
					// so views and other types are left out.
					if (((string)row[3]).ToUpper() != "TABLE") continue;

					// Both parts are wrapped in the driver's quote character. With quote " ,
					// schema S and table T, the result is "S"."T"; without a schema it is "T".
					string table = string.Format(CultureInfo.InvariantCulture, "{0}{1}{0}", quote, (string)row[2]);
					string schema = row[1].ToString();

					if (!String.IsNullOrEmpty(schema))
						table = string.Format(CultureInfo.InvariantCulture, "{0}{1}{0}.{2}", quote, schema, table);

					names.Add(table);
				}

				// The cache is updated only after the whole listing succeeded, so a failed listing
				// is retried on the next call.
				this.tableNames = names;
				this.currentConnectionId = connectionId;
			}
			finally
			{
				connection.Dispose();
			}

			return names.ToArray();
		}

		#endregion

		#region Not Implemented Methods

		/// <summary>
		/// Inputs and outputs cannot be added or removed, which keeps the no-input, one-output
		/// shape that Validate requires.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool undo;
			ErrorSupport.FireError(DTS.E_CANNOTADDINPUT, out undo);
			throw new PipelineComponentHResultException(DTS.E_CANNOTADDINPUT);
		}

		public override void DeleteInput(int inputID)
		{
			bool undo;
			ErrorSupport.FireError(DTS.E_CANNOTREMOVEINPUT, out undo);
			throw new PipelineComponentHResultException(DTS.E_CANNOTREMOVEINPUT);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool undo;
			ErrorSupport.FireError(DTS.E_CANNOTADDOUTPUT, out undo);
			throw new PipelineComponentHResultException(DTS.E_CANNOTADDOUTPUT);
		}

		public override void DeleteOutput(int outputID)
		{
			bool undo;
			ErrorSupport.FireError(DTS.E_CANNOTREMOVEOUTPUT, out undo);
			throw new PipelineComponentHResultException(DTS.E_CANNOTREMOVEOUTPUT);
		}

		/// <summary>
		/// The name passes through componentHelper.GetOutputColumnName before the column is
		/// inserted by the base implementation.
		/// </summary>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			return base.InsertOutputColumnAt(outputID, outputColumnIndex, this.componentHelper.GetOutputColumnName(outputID, name), description);
		}
		
		/// <summary>
		/// Sets all five type properties exactly as given on the column found by its output and
		/// column IDs.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
		{
			this.ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
		}

		#endregion

		#region Public Properties

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.TdSource.Description; }
		}

		[System.ComponentModel.Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.TdSource.DisplayName; }
		}

		/// <summary>
		/// Each getter reads its custom property on every call. The casts assume the value types
		/// stored by ProvideComponentProperties.
		/// </summary>
		internal InputTypes InputType
		{
			get { return (InputTypes)this.componentHelper.GetProperty(Res.TdSource.P_InputType).Value; }
		}

		internal string Table
		{
			get { return this.componentHelper.GetPropertyAsString(Res.TdSource.P_Table, string.Empty, null, null, null); }
		}

		internal string Statement
		{
			get { return this.componentHelper.GetPropertyAsString(Res.TdSource.P_Statement, string.Empty, null, null, null); }
		}

		internal int BlockSize
		{
			get { return (int)this.componentHelper.GetProperty(Res.TdSource.P_BlockSize).Value; }
		}

		internal bool DataEncryption
		{
			get { return (bool)this.componentHelper.GetProperty(Res.TdSource.P_DataEncryption).Value; }
		}

		internal int MinSessions
		{
			get { return (int)this.componentHelper.GetProperty(Res.TdSource.P_MinSessions).Value; }
		}

		internal int MaxSessions
		{
			get { return (int)this.componentHelper.GetProperty(Res.TdSource.P_MaxSessions).Value; }
		}

		internal string TraceFile
		{
			get { return this.componentHelper.GetPropertyAsString(Res.TdSource.P_TraceFile, string.Empty, null, null, null); }
		}

		internal int TenacityHours
		{
			get { return (int)this.componentHelper.GetProperty(Res.TdSource.P_TenacityHours).Value; }
		}

		internal int TenacitySleep
		{
			get { return (int)this.componentHelper.GetProperty(Res.TdSource.P_TenacitySleep).Value; }
		}

		#endregion

		#region Private Methods

		private string GetLicenseMessage()
		{
            return "";
		}

		/// <summary>
		/// Builds and configures a new COM engine from the acquired connection and the component
		/// properties. The reflection call sets a non-public IsNonPoolable field on the base type
		/// of the connection's InnerConnection object. It depends on the internal layout of
		/// OdbcConnection and fails if that layout does not match.
		/// </summary>
		private CZSSISPlus.TdBulkCopy100 GetTeradataEngine()
		{
			CZSSISPlus.TdBulkCopy100 engine = new CZSSISPlus.TdBulkCopy100Class();

			try
			{
				object innerConnection = Utils.GetProperty(this.connection, "InnerConnection");
				innerConnection.GetType().BaseType.InvokeMember("IsNonPoolable", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, innerConnection, new object[] { false });

				string cs = this.connection.ConnectionString;

				// The server comes from the connection's data source, and the user name and
				// password come from the uid and pwd keys of the connection string. Optional keys
				// such as logmech, acctid and charset are passed on only when they are present and
				// non-empty.
				engine.Server = this.connection.DataSource;
				engine.Username = Utils.GetParameter(cs, "uid", string.Empty);
				engine.Password = Utils.GetParameter(cs, "pwd", string.Empty);
				if (!String.IsNullOrEmpty(this.connection.Database)) engine.Database = this.connection.Database;
				// The query uses an explicit column list, so the engine returns fields in the same
				// order that PreExecute registers the columns.
				engine.SelectStatement = GetSelectStatement(false);
				string logonMech = Utils.GetParameter(cs, "logmech", string.Empty);
				if (!String.IsNullOrEmpty(logonMech)) engine.LogonMech = logonMech;
				string logonMechData = Utils.GetParameter(cs, "logmechdata", string.Empty);
				if (!String.IsNullOrEmpty(logonMechData)) engine.LogonMechData = logonMechData;
				string accountId = Utils.GetParameter(cs, "acctid", string.Empty);
				if (!String.IsNullOrEmpty(accountId)) engine.AccountId = accountId;
				string charset = Utils.GetParameter(cs, "charset", string.Empty);
				if (!String.IsNullOrEmpty(charset)) engine.Charset = charset;

				engine.OperatorType = CZSSISPlus.TdOperatorTypes.TD_OPERATOR_TYPE_EXPORT;

				engine.BlockSize = this.BlockSize;
				engine.DataEncryption = this.DataEncryption;
				engine.MinSessions = this.MinSessions;
				engine.MaxSessions = this.MaxSessions;

				if (!String.IsNullOrEmpty(this.TraceFile)) engine.TraceFile = this.TraceFile;
				engine.TenacityHours = this.TenacityHours;
				engine.TenacitySleep = this.TenacitySleep;
			}
			catch
			{
				// On any failure the COM object is released before rethrowing, so a half-built
				// engine is not left referenced.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(engine);
				throw;
			}

			return engine;
		}

		/// <summary>
		/// With forMetadata set, Table input yields SELECT * for schema discovery. Otherwise it
		/// lists the mapped columns in output order: columns A and B of table T give SELECT A, B
		/// FROM T. Column names are inserted without quoting. Statement input returns the statement
		/// text unchanged in both cases.
		/// </summary>
		private string GetSelectStatement(bool forMetadata)
		{
			string selectStatement = string.Empty;

			switch (this.InputType)
			{
				case InputTypes.Table:
					string tableName = this.Table;
					if (String.IsNullOrEmpty(tableName)) throw new PipelineComponentHResultException(Res.TdSource.TableNotSpecified, DTS.E_PROPERTYFAILURE);
					string columnList = "*";
					if (!forMetadata)
					{
						columnList = string.Empty;

						IDTSOutput100 output = this.ComponentMetaData.OutputCollection[0];
						for (int cnt = output.OutputColumnCollection.Count, i = 0; i < cnt; i++)
						{
							IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
							if (outputColumn.ExternalMetadataColumnID != 0)
							{
								IDTSExternalMetadataColumn100 metadataColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
								if (!String.IsNullOrEmpty(columnList)) columnList += ", ";
								columnList += string.Format(CultureInfo.InvariantCulture, "{0}", metadataColumn.Name);
							}
						}
					}
					selectStatement = string.Format(CultureInfo.InvariantCulture, "SELECT {0} FROM {1}", columnList, tableName);
					break;
				case InputTypes.Statement:
					string statement = this.Statement;
					if (String.IsNullOrEmpty(statement)) throw new PipelineComponentHResultException(Res.TdSource.StatementNotSpecified, DTS.E_PROPERTYFAILURE);
					selectStatement = statement;
					break;
				default:
					// Reached only when InputType holds a value outside the enum.
					throw new Exception(string.Format(CultureInfo.InvariantCulture, Res.Common.UnhandledType_1P, this.InputType));
			}

			return selectStatement;
		}

		/// <summary>
		/// Decodes one non-null field at the reader's position and leaves the reader at the start
		/// of the next field. Integer and floating-point values are read as little-endian binary.
		/// </summary>
		private object ReadColumn(TdUtils.ColumnData columnData, BinaryReader br)
		{
			object value = null;

			switch (columnData.Type)
			{
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
					value = (sbyte)br.ReadSByte();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
					value = (short)br.ReadInt16();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
					value = (int)br.ReadInt32();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
					value = (long)br.ReadInt64();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
					value = (byte)br.ReadByte();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
					value = (ushort)br.ReadUInt16();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
					value = (uint)br.ReadUInt32();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
					value = (ulong)br.ReadUInt64();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
					// Reads 8 bytes as a double and narrows the result to a single.
					value = System.Convert.ToSingle(br.ReadDouble());
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
					value = (double)br.ReadDouble();
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
					// The 2-byte prefix counts bytes, not characters; a prefix of 6 yields 3
					// UTF-16 characters.
					int length = br.ReadUInt16();
					byte[] bytes = br.ReadBytes(length);
					value = Encoding.Unicode.GetString(bytes);
					break;
				// The value is a Size-byte little-endian two's-complement integer whose top bit of
				// the last byte marks the sign. For example, with size 2, the bytes FF FF invert
				// to 00 00 and add 1 to give 01 00, which is magnitude 1 and negative. With scale
				// 2 the result is -0.01.
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
					byte[] data = br.ReadBytes(columnData.Size);
					bool isNegative = false;
					if ((data[columnData.Size - 1] & 0x80) == 0x80)
					{
						isNegative = true;
						// Convert to negative
						for (int k = 0; k < columnData.Size; k++)
						{
							data[k] = (byte)~data[k];
						}

						// Add 1
						int carry = 1;
						for (int k = 0; k < columnData.Size && carry == 1; k++)
						{
							int z = data[k] + carry;
							if (z < 0x100)
							{
								data[k] = (byte)z;
								carry = 0;
							}
							else
							{
								data[k] = 0x00;
								carry = 1;
							}
						}
					}

					// A decimal holds at most a 96-bit magnitude, so any non-zero byte from 12 to
					// 15 cannot be represented.
					for (int k = 12; k < columnData.Size && k < 16; k++)
					{
						if (data[k] > 0)
						{
							throw new ArgumentOutOfRangeException(columnData.Name, "Can cast only up to decimal.");
						}
					}

					// The decimal constructor takes the low, middle and high 32-bit words in that
					// order. The value read from bytes 4 to 7 goes in as the middle word, and the
					// value from bytes 8 to 11 goes in as the high word.
					int lo = 0;
					int hi = 0;
					int mid = 0;
					if (columnData.Size == 1)
					{
						lo = data[0];
					}
					else if (columnData.Size == 2)
					{
						lo = System.BitConverter.ToUInt16(data, 0);
					}
					else if (columnData.Size == 4)
					{
						lo = System.BitConverter.ToInt32(data, 0);
					}
					else if (columnData.Size == 8)
					{
						lo = System.BitConverter.ToInt32(data, 0);
						hi = System.BitConverter.ToInt32(data, 4);
					}
					else if (columnData.Size == 16)
					{
						lo = System.BitConverter.ToInt32(data, 0);
						hi = System.BitConverter.ToInt32(data, 4);
						mid = System.BitConverter.ToInt32(data, 8);
					}
					value = new decimal(lo, hi, mid, isNegative, (byte)columnData.Scale);
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
					// Reads 52 bytes as 26 UTF-16 characters and parses that text with
					// Convert.ToDateTime, so the parse follows the current culture.
					byte[] timestampData = br.ReadBytes(4 * 13);
					value = System.Convert.ToDateTime(Encoding.Unicode.GetString(timestampData));
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
					// The integer is (year-1900)*10000 + month*100 + day. For example, 1000101
					// gives floor(100.0101) = 100, so year 2000; month is (1000101 - 1000000)/100
					// = 1; day is 101 - 100 = 1.
					int dateData = br.ReadInt32();
					int year = (int)Math.Floor((double)dateData / 10000) + 1900;
					int month = (dateData - (year - 1900) * 10000) / 100;
					int day = dateData - month * 100 - (year - 1900) * 10000;
					value = new DateTime(year, month, day);
					break;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
					// Same 2-byte length prefix as strings, but the bytes are returned unchanged.
					int blobLen = br.ReadUInt16();
					value = br.ReadBytes(blobLen);
					break;
				default:
					throw new Exception(string.Format(CultureInfo.InvariantCulture, Res.Common.UnhandledType_1P, columnData.Type));
			}

			return value;
		}

		/// <summary>
		/// Bits are numbered from the most significant bit of each byte. Bit index 10 reads byte 1,
		/// shifted right by 7 - 2 = 5, which tests mask 0x20.
		/// </summary>
		private bool CheckBit(byte[] bytes, int bitIndex)
		{
			int ByteIdx = bitIndex / 8;
			int BitIdx = 7 - bitIndex % 8;
			return (((bytes[ByteIdx] >> BitIdx) & 1) == 1);
		}

		#endregion

		#region Private Classes

		internal static class Consts
		{
			public const string DbConnection = "IDbConnection";
			public const string DtsComponentDesigner = "DtsComponentDesigner";
			public const string InputType = "InputType";
			public const string Table = "Table";
			public const string Statement = "Statement";
			public const string BlockSize = "BlockSize";
			public const string DataEncryption = "DataEncryption";
			public const string MinSessions = "MinSessions";
			public const string MaxSessions = "MaxSessions";
			public const string TraceFile = "TraceFile";
			public const string TenacityHours = "TenacityHours";
			public const string TenacitySleep = "TenacitySleep";
			public const string ColumnSize = "ColumnSize";
		}

		/// <summary>
		/// Table builds a SELECT from the Table property; Statement runs the Statement text as
		/// written.
		/// </summary>
		internal enum InputTypes
		{
			Table,
			Statement
		}

		#endregion
	}
}

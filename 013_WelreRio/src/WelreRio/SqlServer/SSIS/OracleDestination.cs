/*
 * An SSIS data-flow destination that bulk-copies its single input into an Oracle table through
 * OracleDestinationWriter. At design time, ProvideComponentProperties creates the connection slot,
 * the custom properties and one input, and ReinitializeMetaData rebuilds the external columns from
 * the table's schema. Validate rejects any layout other than one input with no outputs, no error
 * disposition and some mapped columns. At run time, AcquireConnections opens the connection,
 * PreExecute initialises the writer, ProcessInput writes each buffer, PostExecute disposes the
 * writer and ReleaseConnections disposes the connection. GetTables lists quoted two-part table
 * names, cached per connection manager ID, while every input or output edit is refused.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.ComponentModel;
using System.Data.Common;
using System.Data;
using System.Runtime.InteropServices;
using DTSBackCompatibility;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registered as a destination adapter; the layout it accepts is enforced by Validate and by
	/// the insert and delete overrides below.
	/// </summary>
	[DtsPipelineComponent(ComponentType=ComponentType.DestinationAdapter, IconResource="Oracle.Destination.Icon.ico",
		 LocalizationType=typeof(OracleDestination))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    public class OracleDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Names under which ProvideComponentProperties creates the runtime connection and custom
		/// properties, and under which they are looked up later; creation and lookup must use the
		/// same names.
		/// </summary>
		static class Consts
		{
			public const string DbConnection = "IDbConnection";
			public const string Table        = "DestinationTable";
			public const string Partition    = "DestinationPartition";
			public const string BatchSize    = "BatchSize";
			public const string Timeout      = "Timeout";
		}

		/// <summary>
		/// Codes passed to ErrorSupport and PipelineComponentHResultException, used exactly as
		/// given.
		/// </summary>
		static class ErrorCodes
		{
			public const int ErrorComponentUnknown = -1073548540;
			public const int ErrorComponentGeneric = -1071607559;
			public const int ErrorComponentInitializeFailed = -1073741774;
			public const int ErrorComponentMetadataFailed = -1071628250;
			public const int ErrorComponentShouldHaveExactlyOneInput = -1071636454;
			public const int ErrorComponentShouldNotHaveOutputs = -1071636456;
			public const int ErrorComponentInputERDMareNotSupported = -1071607777;
			public const int ErrorComponentAlreadyHaveAConnection = -1071636470;
			public const int ErrorComponentDoesNotContainRuntimeConnection = -1071611878;
			public const int ErrorComponentRuntimeConnectionInvalidConnectionManagerID = -1071611877;
			public const int ErrorComponentCouldNotAcquireConnectionManager = -1071611874;
			public const int ErrorComponentInsertInputNotSupported = -1071611890;
			public const int ErrorComponentDeleteInputNotSupported = -1071611888;
			public const int ErrorComponentInsertOutputNotSupported = -1071611889;
			public const int ErrorComponentDeleteOutputNotSupported = -1071611887;
			public const int ErrorComponentInsertOutputColumnNotSupported = -1071611879;
			public const int ErrorComponentDeleteOutputColumnNotSupported = -1071611880;
			public const int DTS_E_NOOUTPUT = -1071611011;
		}

		/// <summary>
		/// Created in the constructor, because Initialize and ProvideComponentProperties both
		/// depend on it.
		/// </summary>
		ComponentHelper  helper;
		/// <summary>
		/// Set by AcquireConnections and cleared by ReleaseConnections. ReinitializeMetaData,
		/// Validate's external-column check and the writer all read it.
		/// </summary>
		DbConnection     dbConnection;

		/// <summary>
		/// One writer per component instance, initialised in each PreExecute and disposed in each
		/// PostExecute.
		/// </summary>
		OracleDestinationWriter databaseWriter = new OracleDestinationWriter();

		/// <summary>
		/// Cache for GetTables: the last list built and the connection manager ID it was built for.
		/// </summary>
		List<string> _tableNames;
		string _tableNamesHash = string.Empty;

		public OracleDestination() : base()
		{
			helper = new ComponentHelper(this);
		}

		#region Overrides

		public override void Initialize()
		{
			base.Initialize();

			// A component with no custom properties yet is left as the base initialised it.
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}

			try
			{
				// An ApplicationException here fires its message and aborts initialisation; any
				// other exception is ignored and Initialize returns normally.
				helper.SetComponentObjectReference();
				helper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();
			}
			catch (System.ApplicationException e)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentUnknown,
					out cancel, e.Message);
				throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentInitializeFailed);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// The row counter is raised by the buffer's RowCount only after Process succeeds. Any
		/// failure fires two errors, the exception message and then the component's identification,
		/// and stops the data flow with ErrorComponentGeneric.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);
			try
			{
				databaseWriter.Process(buffer);
				IncrementRowsWritten(buffer.RowCount);
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentUnknown,
					out cancel, Utils.GetExceptionMessage(ex, null));
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentGeneric,
					out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentGeneric);
			}
		}

		public override DTSValidationStatus Validate()
		{
			helper.VerifyLicensed();

			// Structural problems return VS_ISCORRUPT at the first one found, while missing
			// configuration returns VS_ISBROKEN.
			DTSValidationStatus status = base.Validate();

			if (status == DTSValidationStatus.VS_ISCORRUPT)
			{
				return status;
			}

			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentShouldHaveExactlyOneInput,
					out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (ComponentMetaData.OutputCollection.Count != 0)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentShouldNotHaveOutputs, 
					out cancel, 0);
				return DTSValidationStatus.VS_ISCORRUPT;
			}
			if (ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentInputERDMareNotSupported,
					out cancel, ComponentMetaData.InputCollection[0].IdentificationString);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (string.IsNullOrEmpty(this.Table))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentUnknown, 
					out cancel, Res.Common.DestinationTableNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}
			// The external-column check needs a held connection and is skipped without one. An
			// empty external column list returns VS_NEEDSNEWMETADATA, which leads to
			// ReinitializeMetaData.
			if (dbConnection != null)
			{
				if (ComponentMetaData.ValidateExternalMetadata)
				{
					// make sure we have external columns (mainly for empty data flow script components that are not design-time aware)
					if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					{
						return DTSValidationStatus.VS_NEEDSNEWMETADATA;
					}
				}
			}

			IDTSInput100 input = ComponentMetaData.InputCollection[0];

			if (input.InputColumnCollection.Count == 0)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentUnknown, 
					out cancel, string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// AcquireConnections must already have run, because the writer takes its connection from
		/// the Connection property.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();
			databaseWriter.Init(this);
		}

		/// <summary>
		/// Only the writer is released here; the connection stays open until ReleaseConnections.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();
			databaseWriter.Dispose();
		}

		/// <summary>
		/// Fails when a connection is already held, so ReleaseConnections must run between two
		/// acquisitions. It then resolves the runtime connection, requires a DbConnection from its
		/// manager and opens it if needed.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (null != dbConnection)
			{
				bool cancel;
				ErrorSupport.FireError(ErrorCodes.ErrorComponentAlreadyHaveAConnection, out cancel);
				throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentAlreadyHaveAConnection);
			}

			IDTSRuntimeConnection100 runtimeConnection;
			try
			{
				// The collection indexer throws for a missing name, and that failure is reported
				// as a missing runtime connection.
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentDoesNotContainRuntimeConnection,
					out cancel, Consts.DbConnection);
				throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentDoesNotContainRuntimeConnection);
			}

			Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 connectionManager = runtimeConnection.ConnectionManager;

			if (connectionManager == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentRuntimeConnectionInvalidConnectionManagerID,
					out cancel, runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentRuntimeConnectionInvalidConnectionManagerID);
			}

			// The as-cast yields null when the manager returns anything other than a DbConnection,
			// and the next check reports that case.
			this.dbConnection = connectionManager.AcquireConnection(
				transaction) as DbConnection;

			if (this.dbConnection == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(ErrorCodes.ErrorComponentCouldNotAcquireConnectionManager, 
					out cancel, Consts.DbConnection, Res.OracleDestination.ConnectionDescription, Utils.GetConnectionManager(connectionManager).CreationName);
				throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentCouldNotAcquireConnectionManager);
			}
			// make sure that the connection is open
			if (this.dbConnection.State != ConnectionState.Open)
			{
				this.dbConnection.Open();
			}
		}

		/// <summary>
		/// Disposes the connection itself and clears the field, which lets AcquireConnections run
		/// again.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (this.dbConnection != null)
			{
				this.dbConnection.Dispose();
				this.dbConnection = null;
			}
		}

		/// <summary>
		/// Rebuilds the component from nothing. Existing inputs, outputs and properties are removed
		/// before the connection slot, four custom properties and one input are added. Defaults are
		/// an empty table and partition, a batch size of 10000 and a timeout of 30.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			this.RemoveAllInputsOutputsAndCustomProperties();
			this.ComponentMetaData.ValidateExternalMetadata = true;

			helper.SetDescriptionAndContactInfo(Res.OracleDestination.Description);

			helper.SetRuntimeConnection(Consts.DbConnection, Res.OracleDestination.ConnectionDescription);

			helper.SetComponentObjectReference();

			// Only Table is created with CPET_NOTIFY, so it is the one property that can be driven
			// by an expression.
			ComponentMetaData
				.CustomPropertyCollection
				.New(
				Consts.Table,
				Res.OracleDestination.TableDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NOTIFY,
				DTSPersistState.PS_DEFAULT
				)
				.TypeConverter = Utils.GetTableEditor();

			ComponentMetaData
				.CustomPropertyCollection
				.New(
				Consts.Partition,
				Res.OracleDestination.PartitionDescription,
				string.Empty,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
				);

			ComponentMetaData
				.CustomPropertyCollection
				.New(
				Consts.BatchSize,
				Res.OracleDestination.BatchSizeDescription,
				10000,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
				);

			ComponentMetaData
				.CustomPropertyCollection
				.New(
				Consts.Timeout,
				Res.OracleDestination.TimeoutDescription,
				30,
				DTSCustomPropertyExpressionType.CPET_NONE,
				DTSPersistState.PS_DEFAULT
				);

			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.OracleDestination.InputName;
			// HasSideEffects keeps the engine from dropping this input when nothing is downstream;
			// RD_NotUsed matches the rule Validate enforces.
			input.HasSideEffects = true;
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
			input.ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Needs a table name and an acquired connection, and throws otherwise. The table name is
		/// run as a TableDirect command with SchemaOnly, and each schema row becomes a
		/// RefreshColumn through Utils.GetDtsTypeFromDataRow.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();
			string destinationTable = this.Table;


			if (string.IsNullOrEmpty(destinationTable))
			{
				throw new PipelineComponentHResultException(Res.Common.DestinationTableNotSpecified, ErrorCodes.ErrorComponentMetadataFailed);
			}

			if (this.dbConnection == null)
			{
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, ErrorCodes.ErrorComponentMetadataFailed);
			}

			List<RefreshColumn> refreshColumns = new List<RefreshColumn>();

			DbCommand command = dbConnection.CreateCommand();
			command.CommandType = CommandType.TableDirect;
			// Destination table should not be wrapped in "QUOTE"
			// cause it will be not possible to access such object
			command.CommandText = destinationTable;
            
            DataTable schemaTable = command.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();
			command.Dispose();
            try
            {
                // With no schema table, the method returns without refreshing, so the external
                // columns stay as they were.
                if (schemaTable == null)
                {
                    return;
                }
                foreach (System.Data.DataRow row in schemaTable.Rows)
                {
                    DataType dtsType;
                    int dtsLength, dtsPrecision, dtsScale, dtsCodePage;
                    Utils.GetDtsTypeFromDataRow(row, out dtsType, out dtsLength, out dtsPrecision, out dtsScale, out dtsCodePage);
                    refreshColumns.Add(new RefreshColumn { Name = (string)row[DTSBackCompatibility.Res.ColumnName], DataType = dtsType, Length = dtsLength,
                                                           Precision = dtsPrecision, Scale = dtsScale, CodePage = dtsCodePage });
                }
            }
            finally
            {
                schemaTable?.Dispose();
            }

			helper.RefreshExternalColumns(refreshColumns, false);
		}
        
		#endregion

		#region ITableNameProvider

		/// <summary>
		/// The cache key is the manager ID of runtime connection 0. A repeat call with the same ID
		/// returns a copy of the cached list without connecting.
		/// </summary>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
		{
			string tableNamesHash = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			if (tableNamesHash == _tableNamesHash)
			{
				return _tableNames.ToArray();
			}

			List<string> tableNames = new List<string>();

			DbConnection dbConnection = (DbConnection)connectionManager.AcquireConnection(null);

			if (dbConnection.State != ConnectionState.Open)
			{
				dbConnection.Open();
			}

			try
			{
				foreach (DataRow row in dbConnection.GetSchema(DBSchema.Tables).Rows)
				{
					// Rows whose type column is the view marker are skipped, so views do not
					// end up in the list.
					if (((string)row[2]).ToUpper() == DBSchema.View)
					{
						continue;
					}

					// The first two columns are each wrapped in double quotes and joined by a dot,
					// so A and B give "A"."B".
					string tableName = string.Format("\"{0}\".\"{1}\"", 
						(string)row[0],
						(string)row[1]);

					tableNames.Add(tableName);
				}

				// The cache is replaced only after the whole list is built, so a failure part-way
				// keeps the previous list.
				_tableNames     = tableNames;
				_tableNamesHash = tableNamesHash;
			}
			finally
			{
				// This connection is acquired with no transaction and is disposed even when
				// reading the schema fails.
				dbConnection.Dispose();
			}

			return tableNames.ToArray();
		}

		#endregion

		#region BackCompact

		/// <summary>
		/// The input and output layout is fixed. Each of these overrides fires its error and
		/// throws, so no input, output or output column can be added or removed.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.ErrorComponentInsertInputNotSupported,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentInsertInputNotSupported);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.ErrorComponentDeleteInputNotSupported, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentDeleteInputNotSupported);
		}
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.ErrorComponentInsertOutputNotSupported,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentInsertOutputNotSupported);
		}
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.ErrorComponentDeleteOutputNotSupported,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentDeleteOutputNotSupported);
		}
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.ErrorComponentInsertOutputColumnNotSupported,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentInsertOutputColumnNotSupported);
		}
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(ErrorCodes.ErrorComponentDeleteOutputColumnNotSupported, out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.ErrorComponentDeleteOutputColumnNotSupported);
		}

		public override void SetOutputColumnDataTypeProperties(int iOutputID, 
			int iOutputColumnID,
			DataType eDataType,
			int iLength, 
			int iPrecision,
			int iScale,
			int iCodePage)
		{
			// There are no outputs, so any change to an output column's type is refused with a
			// COMException carrying DTS_E_NOOUTPUT.
			bool cancel;
			ErrorSupport.FireErrorWithArgs(ErrorCodes.DTS_E_NOOUTPUT, out cancel, ComponentMetaData.IdentificationString);
			throw(new COMException(string.Empty, ErrorCodes.DTS_E_NOOUTPUT));
		}


		#endregion


		#region Componet Overrides

		[System.ComponentModel.Browsable(false)]
		static public string ComponentDescription
		{
			get
			{
				return Res.OracleDestination.Description;
			}
		}

		[System.ComponentModel.Browsable(false)]
		static public string ComponentDisplayName
		{
			get
			{
				return Res.OracleDestination.DisplayName;
			}
		}
		#endregion


		#region Public Methods	
		/// <summary>
		/// This is an alias to base.ConvertBufferDataTypeToFitManaged.
		/// </summary>
		static internal DataType ConvertBufferDataTypeToFitManaged(DataType bufferType, ref bool isBlob)
		{
			// Lets OracleDataWriter, which is not a PipelineComponent, reach these protected
			// static helpers.
			return PipelineComponent.ConvertBufferDataTypeToFitManaged(bufferType, ref isBlob);
		}

		/// <summary>
		/// This is an alias to base.BufferTypeToDataRecordType.
		/// </summary>
		static internal Type BufferTypeToDataRecordType(DataType bufferType)
		{
			return PipelineComponent.BufferTypeToDataRecordType(bufferType);
		}

		#endregion

		#region Properties

		internal DbConnection Connection
		{
			get
			{
				// Null until AcquireConnections succeeds, and null again after ReleaseConnections.
				return this.dbConnection;
			}
		}

		internal string Table
		{
			get
			{
				// An empty string means no table is set, which Validate and ReinitializeMetaData
				// both reject.
				return helper.GetPropertyAsString(Consts.Table, string.Empty);
			}
		}

		internal string Partition
		{
			get
			{
				return helper.GetPropertyAsString(Consts.Partition, string.Empty);
			}
		}

		internal int BatchSize
		{
			get
			{
				// Unboxed directly, so the stored value must be an int, as
				// ProvideComponentProperties creates it.
				return (int)helper.GetProperty(Consts.BatchSize).Value;
			}
		}

		internal int Timeout
		{
			get
			{
				return (int)helper.GetProperty(Consts.Timeout).Value;
			}
		}

		#endregion
	}
}

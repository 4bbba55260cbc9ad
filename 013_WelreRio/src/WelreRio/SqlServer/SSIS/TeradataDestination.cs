/*
 * Implements an SSIS data-flow destination that writes the rows of its single input to a Teradata
 * table over an ODBC connection. ProvideComponentProperties builds the one input and the custom
 * properties that the internal getters read back. AcquireConnections stores an OdbcConnection in a
 * shared field, which Validate, ReinitializeMetaData and the Connection property depend on until
 * ReleaseConnections disposes it. ReinitializeMetaData reads the destination table's schema to
 * build the external columns. At run time PreExecute creates a TeradataBulkCopy over this
 * component, ProcessInput sends every buffer row to it, and PostExecute disposes it, while
 * GetTables lists the connection's non-system tables and caches them per connection manager ID.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(false)]
	[DtsPipelineComponent(IconResource = "Teradata.Destination.Icon.ico", ComponentType = ComponentType.DestinationAdapter, LocalizationType = typeof(TeradataDestination))]
	[DataFlowDynamic]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TeradataDestination : PipelineComponentEx, ITableNamesProvider
	{
		/// <summary>
		/// Custom property and connection names; the getters and ProvideComponentProperties spell
		/// the same strings as literals, so editing a value here alone does not change what they
		/// read or create.
		/// </summary>
		internal static class Consts
		{
			public const string DbConnection = "IDbConnection";

			public const string DtsComponentDesigner = "DtsComponentDesigner";

			public const string OperatorType = "OperatorType";

			public const string Table = "DestinationTable";

			public const string ErrorLimit = "ErrorLimit";

			public const string DataEncryption = "DataEncryption";

			public const string ErrorTable = "ErrorTable";

			public const string MinSessions = "MinSessions";

			public const string MaxSessions = "MaxSessions";

			public const string TraceFile = "TraceFile";

			public const string TenacityHours = "TenacityHours";

			public const string TenacitySleep = "TenacitySleep";

			public const string ColumnSize = "ColumnSize";

			public const string DefaultErrorTableSuffix = "_ET";

			public const string AppendErrorTable = "AppendErrorTable";
		}

		public enum OperatorTypes
		{
			Load,
			Update,
			Stream
		}

		/// <summary>
		/// Reads and writes the custom properties in this component's metadata; created in the
		/// constructor so that every other member can use it.
		/// </summary>
		private ComponentHelper componentHelper;

		/// <summary>
		/// Set between AcquireConnections and ReleaseConnections; null means no connection, which
		/// ReinitializeMetaData rejects and which makes Validate skip its external-metadata check.
		/// </summary>
		private OdbcConnection connection;

		/// <summary>
		/// Names from the last successful GetTables lookup, reused while tableNamesConnectionId
		/// still equals the component's connection manager ID.
		/// </summary>
		private List<string> tableNames;

		/// <summary>
		/// Created in PreExecute and disposed in PostExecute; ProcessInput sends rows to it, so it
		/// exists only during execution.
		/// </summary>
		private TeradataBulkCopy bulkCopy;

		private string tableNamesConnectionId = string.Empty;

		[Browsable(false)]
		public static string ComponentDescription
		{
			get
			{
				return Res.TdDestination.Description;
			}
		}

		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get
			{
				return Res.TdDestination.DisplayName;
			}
		}

		/// <summary>
		/// Each getter reads the live custom property, so a value changed in the designer shows on
		/// the next read; the defaults are the ones set in ProvideComponentProperties.
		/// </summary>
		internal OperatorTypes OperatorType
		{
			get
			{
				return (OperatorTypes)componentHelper.GetProperty("OperatorType").Value;
			}
		}

		/// <summary>
		/// Returns an empty string when unset; Validate and ReinitializeMetaData both stop on an
		/// empty table name.
		/// </summary>
		internal string Table
		{
			get
			{
				return componentHelper.GetPropertyAsString("DestinationTable", string.Empty, null, null, null);
			}
		}

		internal int ErrorLimit
		{
			get
			{
				return (int)componentHelper.GetProperty("ErrorLimit").Value;
			}
		}

		internal bool DataEncryption
		{
			get
			{
				return (bool)componentHelper.GetProperty("DataEncryption").Value;
			}
		}

		internal string ErrorTable
		{
			get
			{
				return componentHelper.GetPropertyAsString("ErrorTable", string.Empty, null, null, null);
			}
		}

		/// <summary>
		/// The defaults of 1 and 4 sessions match those that TeradataDestinationSettings uses when
		/// a key is absent.
		/// </summary>
		internal int MinSessions
		{
			get
			{
				return (int)componentHelper.GetProperty("MinSessions").Value;
			}
		}

		internal int MaxSessions
		{
			get
			{
				return (int)componentHelper.GetProperty("MaxSessions").Value;
			}
		}

		internal string TraceFile
		{
			get
			{
				return componentHelper.GetPropertyAsString("TraceFile", string.Empty, null, null, null);
			}
		}

		internal int TenacityHours
		{
			get
			{
				return (int)componentHelper.GetProperty("TenacityHours").Value;
			}
		}

		internal int TenacitySleep
		{
			get
			{
				return (int)componentHelper.GetProperty("TenacitySleep").Value;
			}
		}

		internal bool AppendErrorTable
		{
			get
			{
				return (bool)componentHelper.GetProperty("AppendErrorTable").Value;
			}
		}

		/// <summary>
		/// Exposes the acquired ODBC connection as a DbConnection; it is null until
		/// AcquireConnections succeeds.
		/// </summary>
		internal DbConnection Connection
		{
			get
			{
				return this.connection;
			}
		}

		public TeradataDestination() : base()
		{
			this.componentHelper = new ComponentHelper(this);
		}

		public override void Initialize()
		{
			base.Initialize();
			// The custom properties exist only after ProvideComponentProperties has run, so an
			// empty collection means there is nothing to re-apply yet.
			if (base.ComponentMetaData.CustomPropertyCollection.Count == 0)
			{
				return;
			}
			try
			{
				// Refreshes the stored object reference and re-applies the type converters and
				// editors each time the component is initialized.
				this.componentHelper.SetComponentObjectReference();
				this.componentHelper.GetProperty("ComponentObjectReference").Value = this.GetComponentObjectReference();
				this.componentHelper.GetProperty("OperatorType").TypeConverter = typeof(OperatorTypes).AssemblyQualifiedName;
				this.componentHelper.GetProperty("DestinationTable").TypeConverter = Utils.GetTableEditor();
				this.componentHelper.GetProperty("TraceFile").TypeConverter = Utils.GetFileEditor();
			}
			catch (ApplicationException applicationException)
			{
				// An ApplicationException is reported with its message and turned into an HResult
				// failure; any other exception ends Initialize without an error.
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { applicationException.Message });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);
			try
			{
				// Rows go to the bulk copy one at a time, and the written-row count rises only
				// after SendRow returns, so after a failure it counts only the rows sent before
				// it.
				while (buffer.NextRow())
				{
					this.bulkCopy.SendRow(buffer);
					base.IncrementRowsWritten(1);
				}
			}
			catch (Exception exception)
			{
				// Any failure reports the exception message and then a second error naming this
				// component, and it is rethrown as an HResult exception so that the data flow
				// fails.
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(exception, null) });
				base.ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { base.ComponentMetaData.IdentificationString });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071607559);
			}
		}

		public override void PreExecute()
		{
			base.PreExecute();
			// A new bulk copy is built for each execution and receives this component.
			this.bulkCopy = new TeradataBulkCopy(this);
		}

		public override void PostExecute()
		{
			base.PostExecute();
			// Null-conditional because PreExecute may not have run, or may have failed before the
			// assignment.
			this.bulkCopy?.Dispose();
		}

		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status;
			// Licensing is checked first; the checks below then run in order, and the first
			// failing one decides the status.
			this.componentHelper.VerifyLicensed();
			DTSValidationStatus baseStatus = base.Validate();
			// A corrupt result from the base class is returned as is, skipping the
			// component-specific checks.
			if (baseStatus == DTSValidationStatus.VS_ISCORRUPT)
			{
				status = baseStatus;
			}
			else if (base.ComponentMetaData.InputCollection.Count != 1)
			{
				// Exactly one input and no outputs are required, matching the layout that
				// ProvideComponentProperties builds.
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
				status = DTSValidationStatus.VS_ISCORRUPT;
			}
			else if (base.ComponentMetaData.OutputCollection.Count != 0)
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 0 });
				status = DTSValidationStatus.VS_ISCORRUPT;
			}
			else if (base.ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				// Error-row redirection is not supported, so the input must keep RD_NotUsed.
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071607777, out cancel, new object[] { base.ComponentMetaData.InputCollection[0].IdentificationString });
				status = DTSValidationStatus.VS_ISCORRUPT;
			}
			else if (string.IsNullOrEmpty(this.Table))
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.Common.DestinationTableNotSpecified });
				status = DTSValidationStatus.VS_ISBROKEN;
			}
			else if (this.connection != null && base.ComponentMetaData.ValidateExternalMetadata && base.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
			{
				// With a live connection and external-metadata validation on, an empty external
				// column list means that ReinitializeMetaData still has to run.
				status = DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}
			else
			{
				IDTSInput100 item = base.ComponentMetaData.InputCollection[0];
				// The base status passes through only when the input has mapped columns; zero
				// mapped columns is reported as broken.
				if (item.InputColumnCollection.Count != 0)
				{
					status = baseStatus;
				}
				else
				{
					bool cancel = false;
					base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, item.Name) });
					status = DTSValidationStatus.VS_ISBROKEN;
				}
			}
			return status;
		}

		public override void AcquireConnections(object transaction)
		{
			// A connection that is already held means ReleaseConnections has not run; acquiring
			// again is an error rather than a replacement.
			if (this.connection != null)
			{
				bool cancel = false;
				base.ErrorSupport.FireError(-1071636470, out cancel);
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071636470);
			}
			IDTSRuntimeConnection100 runtimeConnectionCollection = null;
			try
			{
				// The indexer throws when no runtime connection is named IDbConnection, and that
				// failure is turned into a component error.
				runtimeConnectionCollection = base.ComponentMetaData.RuntimeConnectionCollection["IDbConnection"];
			}
			catch (Exception)
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { "IDbConnection" });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611878);
			}
			IDTSConnectionManager100 connectionManager = runtimeConnectionCollection.ConnectionManager;
			if (connectionManager == null)
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { runtimeConnectionCollection.ConnectionManagerID });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611877);
			}
			// Only an OdbcConnection is accepted; any other type leaves the field null and fails
			// with the connection manager's creation name in the message.
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager runtimeConnectionManager = Utils.GetConnectionManager(connectionManager);
			this.connection = Utils.GetConnection(runtimeConnectionManager) as OdbcConnection;
			if (this.connection == null)
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071611874, out cancel, new object[] { "IDbConnection", Res.TdDestination.ConnectionDescription, runtimeConnectionManager.CreationName });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611874);
			}
		}

		public override void ReleaseConnections()
		{
			// Disposing and clearing the field lets AcquireConnections run again without tripping
			// its already-connected check.
			if (this.connection != null)
			{
				this.connection.Dispose();
				this.connection = null;
			}
		}

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			// Starts from an empty component, so repeated calls do not duplicate inputs or
			// properties.
			base.RemoveAllInputsOutputsAndCustomProperties();
			base.ComponentMetaData.ValidateExternalMetadata = true;
			this.componentHelper.SetDescriptionAndContactInfo(Res.TdDestination.Description);
			this.componentHelper.SetRuntimeConnection("IDbConnection", Res.TdDestination.ConnectionDescription);
			this.componentHelper.SetComponentObjectReference();
			// The object reference is added as a hidden property, so it is not shown for editing.
			base.ComponentMetaData.CustomPropertyCollection.NewHidden("ComponentObjectReference", this.GetComponentObjectReference());
			// These values are what the getters return until they are changed: Load, an empty
			// table, error limit 0, no encryption, 1 to 4 sessions, and tenacity values of 4 and
			// 6.
			base.ComponentMetaData.CustomPropertyCollection.New("OperatorType", Res.TdDestination.OperatorTypeDescription, OperatorTypes.Load, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(OperatorTypes).AssemblyQualifiedName;
			// Only the destination table accepts property expressions (CPET_NOTIFY); the others
			// use CPET_NONE.
			base.ComponentMetaData.CustomPropertyCollection.New("DestinationTable", Res.TdDestination.TableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			base.ComponentMetaData.CustomPropertyCollection.New("ErrorLimit", Res.DatabaseDestination.ErrorLimitDescription, 0, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("DataEncryption", Res.DatabaseDestination.DataEncryptionDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("ErrorTable", Res.DatabaseDestination.ErrorTableDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("MinSessions", Res.DatabaseDestination.MinSessionsDescription, 1, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("MaxSessions", Res.DatabaseDestination.MaxSessionsDescription, 4, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("TraceFile", Res.DatabaseDestination.TraceFileDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).UITypeEditor = Utils.GetFileEditor();
			base.ComponentMetaData.CustomPropertyCollection.New("TenacityHours", Res.DatabaseDestination.TenacityHoursDescription, 4, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("TenacitySleep", Res.DatabaseDestination.TenacitySleepDescription, 6, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			base.ComponentMetaData.CustomPropertyCollection.New("AppendErrorTable", Res.DatabaseDestination.AppendErrorTableDescription, false, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);
			// The single input uses external metadata columns, which ReinitializeMetaData fills;
			// HasSideEffects keeps SSIS from removing the component as unused when it has no
			// outputs.
			IDTSInput100 input = base.ComponentMetaData.InputCollection.New();
			input.Name = Res.TdDestination.InputName;
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
		}

		public override void ReinitializeMetaData()
		{
			List<RefreshColumn> refreshColumns = new List<RefreshColumn>();
			base.ReinitializeMetaData();
			string str = this.Table;
			// Both a table name and an acquired connection are needed before any schema can be
			// read.
			if (string.IsNullOrEmpty(str))
			{
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(Res.Common.DestinationTableNotSpecified, -1071628250);
			}
			if (this.connection == null)
			{
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
			}
			OdbcCommand odbcCommand = this.connection.CreateCommand();
			odbcCommand.CommandType = CommandType.Text;
			// TOP 1 combined with SchemaOnly asks only for column metadata, so no table rows are
			// fetched.
			odbcCommand.CommandText = string.Concat("Select top 1 * from ", str);
			DataTable schemaTable = odbcCommand.ExecuteReader(CommandBehavior.SchemaOnly).GetSchemaTable();
			odbcCommand.Dispose();
			try
			{
				// A null schema returns without refreshing and leaves the existing external
				// columns as they were.
				if (schemaTable == null)
				{
					return;
				}
				foreach (DataRow row in schemaTable.Rows)
				{
					// The provider's column size is kept apart from the SSIS length because
					// FixColumnSize may change it, together with the data type, based on the
					// precision.
					int columnSize = (int)row["ColumnSize"];
					Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
					int length = 0;
					int precision = 0;
					int scale = 0;
					int codePage = 0;
					// DT_WSTR and the zeros are only starting values, because the out parameters
					// are overwritten from the schema row.
					Utils.GetDtsTypeFromDataRow(row, out dataType, out length, out precision, out scale, out codePage);
					TdUtils.FixColumnSize(precision, ref dataType, ref columnSize);
					RefreshColumn refreshColumn = new RefreshColumn()
					{
						Name = (string)row["ColumnName"],
						DataType = dataType,
						Length = length,
						Precision = precision,
						Scale = scale,
						CodePage = codePage,
						Properties = new PropertyDefinition[] { new PropertyDefinition()
						{
							// The adjusted size is carried on each external column as a ColumnSize
							// property.
							Name = "ColumnSize",
							Value = columnSize
						} }
					};
					refreshColumns.Add(refreshColumn);
				}
			}
			finally
			{
				schemaTable?.Dispose();
			}
			// Runs after the schema table has been disposed and uses only the collected
			// RefreshColumn values.
			this.componentHelper.RefreshExternalColumns(refreshColumns, false);
		}

		string[] WelreRio.SqlServer.SSIS.ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
		{
			// A cache hit depends on the component's first runtime connection manager ID; on a
			// match a copy of the cached names is returned without getting a connection.
			string connectionManagerID = base.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connectionManagerID == this.tableNamesConnectionId)
			{
				return this.tableNames.ToArray();
			}
			List<string> names = new List<string>();
			// A separate connection is taken from cm and disposed in the finally block; the
			// component's acquired connection is not touched.
			OdbcConnection connection = Utils.GetConnection(cm) as OdbcConnection;
			if (connection == null)
			{
				bool cancel = false;
				base.ErrorSupport.FireErrorWithArgs(-1071611874, out cancel, new object[] { "IDbConnection", Res.TdDestination.ConnectionDescription, cm.CreationName });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611874);
			}
			try
			{
				string quoteChar = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(connection);
				// In each TABLES schema row, column 1 holds the schema, column 2 the table name
				// and column 3 the table type; rows typed SYSTEM TABLE in any case are skipped.
				foreach (DataRow row in connection.GetSchema("TABLES").Rows)
				{
					if (((string)row[3]).ToUpper() != "SYSTEM TABLE")
					{
						// With a double-quote character, schema SALES and table ORDERS give
						// "SALES"."ORDERS"; an empty schema gives only "ORDERS".
						string name = string.Format("{0}{1}{0}", quoteChar, (string)row[2]);
						string schema = row[1].ToString();
						if (!string.IsNullOrEmpty(schema))
						{
							name = string.Format("{0}{1}{0}.{2}", quoteChar, schema, name);
						}
						names.Add(name);
					}
				}
				// The cache is replaced only after every row has been read, so a failure part-way
				// through keeps the previous cache and key.
				this.tableNames = names;
				this.tableNamesConnectionId = connectionManagerID;
			}
			finally
			{
				connection.Dispose();
			}
			return names.ToArray();
		}

		/// <summary>
		/// The layout is fixed at one input and no outputs, so this override and the ones below
		/// refuse structural changes by firing an error and throwing.
		/// </summary>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel = false;
			base.ErrorSupport.FireError(-1071611890, out cancel);
			throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel = false;
			base.ErrorSupport.FireError(-1071611888, out cancel);
			throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611888);
		}

		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel = false;
			base.ErrorSupport.FireError(-1071611889, out cancel);
			throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel = false;
			base.ErrorSupport.FireError(-1071611887, out cancel);
			throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611887);
		}

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
		{
			bool cancel = false;
			base.ErrorSupport.FireError(-1071611879, out cancel);
			throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611879);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel = false;
			base.ErrorSupport.FireError(-1071611880, out cancel);
			throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// Setting output column types is refused as well; here the HResult is carried in a
		/// COMException.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(int iOutputID, int iOutputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType eDataType, int iLength, int iPrecision, int iScale, int iCodePage)
		{
			bool cancel = false;
			base.ErrorSupport.FireErrorWithArgs(-1071611011, out cancel, new object[] { base.ComponentMetaData.IdentificationString });
			throw new COMException(string.Empty, -1071611011);
		}

		/// <summary>
		/// Supplies the type-name string stored in the hidden ComponentObjectReference property by
		/// ProvideComponentProperties and Initialize.
		/// </summary>
		private string GetComponentObjectReference()
		{
			return "WelreRio.SqlServer.SSIS.TeradataDestination, WelreRio.SSISPlus.2014, Version={AssemblyMajor}.{AssemblyMinor}.{AssemblyBuild}.{AssemblyRevision}, Culture=neutral, PublicKeyToken={WelreRioPublicKeyToken}";
		}
	}
}

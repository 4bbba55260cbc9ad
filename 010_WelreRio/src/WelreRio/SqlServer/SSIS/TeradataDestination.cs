/*
 * Implements a data flow destination that writes the rows of its single input into a database
 * table through a COM bulk-copy object. At design time, ProvideComponentProperties defines the
 * custom properties, the one runtime connection and the input. ReinitializeMetaData then reads the
 * table's columns into external metadata. At run time, AcquireConnections stores an ODBC
 * connection, and PreExecute uses it to configure the bulk copier and size a shared row buffer.
 * ProcessInput packs each row into that buffer as null-indicator bits followed by column values
 * and sends it, and PostExecute finishes the load and releases the COM object. The row-length pass
 * and the row-writing pass must agree byte for byte on each column's layout.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registered as a destination adapter; everything it holds between PreExecute and PostExecute
	/// lives in the bulk copier, column list and row buffer fields below.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Attributes.DataFlowDynamic]
	[DtsPipelineComponent
	(
		ComponentType=ComponentType.DestinationAdapter,
		IconResource="Teradata.Destination.Icon.ico",
		LocalizationType=typeof(TeradataDestination)
	)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TeradataDestination : PipelineComponent
	{
		/// <summary>
		/// Names of the custom properties and the runtime connection. The same strings are used to
		/// create properties in ProvideComponentProperties and to read them back through the
		/// helper, so renaming one side alone breaks the lookup.
		/// </summary>
		internal static class Consts
		{
			public const string ComponentObject        = "ComponentObject";
			public const string DtsComponentDesigner   = "DtsComponentDesigner";
			public const string DbConnection           = "IDbConnection";
			public const string OperatorType           = "OperatorType";
			public const string Table                  = "DestinationTable";
			public const string ErrorLimit             = "ErrorLimit";
			public const string DataEncryption         = "DataEncryption";
			public const string ErrorTable             = "ErrorTable";
			public const string MinSessions            = "MinSessions";
			public const string MaxSessions            = "MaxSessions";
			public const string TraceFile              = "TraceFile";
			public const string TenacityHours          = "TenacityHours";
			public const string TenacitySleep          = "TenacitySleep";
			public const string ColumnSize             = "ColumnSize";
			/// <summary>
			/// Appended to the destination table name to form the error table name when ErrorTable
			/// is left empty; see _SetupBulkCopy.
			/// </summary>
			public const string DefaultErrorTableSuffix= "_ET";
			public const string AppendErrorTable       = "AppendErrorTable";
		}

		/// <summary>
		/// Codes passed to FireError and carried by the thrown exceptions, so the host reports the
		/// matching message for each failure.
		/// </summary>
		private static class ErrorCodes
		{
			public const int GenericError                  = -1073548540;
			public const int LicenseError                  = -1073741774;
			public const int ProcessInputFailed            = -1071607559;
			public const int IncorrectInputCount           = -1071636454;
			public const int IncorrectOutputCount          = -1071636456;
			public const int ErrorDispositionNotSupported  = -1071607777;
			public const int NoTableSelected               = -1071636414;
			public const int ConnectionAlreadyAcquired     = -1071636470;
			public const int RuntimeConnectionNotFound     = -1071611878;
			public const int ConnectionManagerNotFound     = -1071611877;
			public const int WrongConnectionType           = -1071611874;
			public const int CantAddInput                  = -1071611890;
			public const int CantDeleteInput               = -1071611888;
			public const int CantAddOutput                 = -1071611889;
			public const int CantDeleteOutput              = -1071611887;
			public const int CantAddColumn                 = -1071611879;
			public const int CantDeleteColumn              = -1071611880;
			public const int PropertyNotSupported          = -1071611011;
		}

		/// <summary>
		/// Values of the OperatorType property; _SetupBulkCopy maps each one to the bulk copier's
		/// operator type and throws on any other value.
		/// </summary>
		public enum OperatorTypes
		{
			Load,
			Update,
			Stream
		}

		/// <summary>
		/// Reads custom properties, checks the license and raises warnings on behalf of this
		/// component.
		/// </summary>
		private ComponentHelper                         m_helper;
		/// <summary>
		/// Set by AcquireConnections and cleared by ReleaseConnections; ReinitializeMetaData,
		/// PreExecute and the metadata check in Validate depend on it being set first.
		/// </summary>
		private System.Data.Odbc.OdbcConnection         m_connection;
		/// <summary>
		/// Table names built by GetTables, reused while the connection manager ID matches
		/// m_prevTablesID, which is updated only after a complete successful read.
		/// </summary>
		private System.Collections.ArrayList            m_tables;
		private string                                  m_prevTablesID = string.Empty;
		/// <summary>
		/// COM bulk copier created in PreExecute and released in PostExecute; null outside
		/// execution.
		/// </summary>
		private CZSSISPlus.TdBulkCopy90                 m_bulkCopy;
		/// <summary>
		/// Mapped columns in the order they were added to the bulk copier; position i here is also
		/// null-indicator bit i in each row.
		/// </summary>
		private TdUtils.ColumnData[]                    m_colData;
		private int                                     m_indLen;                  // length of indicator bits
		private byte[]                                  m_rowBuf;                  // send buffer

		public TeradataDestination()
		{
			m_helper = new ComponentHelper(this);
		}

		/// <summary>
		/// Runs when the component is loaded. After checking the license, it refreshes the
		/// object-valued and editor-related settings that ProvideComponentProperties first created.
		/// A license failure arrives as an ApplicationException and becomes a fatal license error;
		/// any other failure is swallowed here.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			try
			{
				m_helper.CheckLicense();

				//store the actual instance
				IDTSCustomProperty90 property = null;
				property = m_helper.GetProperty(TeradataDestination.Consts.ComponentObject);
				property.Value = this;

				property = m_helper.GetProperty(TeradataDestination.Consts.DtsComponentDesigner);
				property.Value = this._GetComponentDesigner();

				// The enum's assembly-qualified name serves as the type converter, so the property
				// is edited as one of the OperatorTypes values.
				property = m_helper.GetProperty(TeradataDestination.Consts.OperatorType);
				property.TypeConverter = typeof(OperatorTypes).AssemblyQualifiedName;

				property = m_helper.GetProperty(TeradataDestination.Consts.Table);
				property.TypeConverter = Utils.GetTableEditor();

				property = m_helper.GetProperty(TeradataDestination.Consts.TraceFile);
				property.TypeConverter = Utils.GetFileEditor();
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.GenericError,
					out cancel, ex.Message);
				throw new PipelineComponentHResultException(ErrorCodes.LicenseError);
			}
			catch (Exception)
			{
				// This error will be handled in Validate
			}
		}

		/// <summary>
		/// Packs and sends one row at a time. m_rowBuf is reused for every row, so each row's bytes
		/// must be fully written before SendRow is called. Any failure fires two errors, one with
		/// the underlying message and one naming the component, and then aborts execution.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			try
			{
				uint totalRows = 0;

				while (buffer.NextRow())
				{
					/////////////////////////////////////////////////////////////////////////////////////////////////
					// calculate the bulk copy row length
					int rowLength = this._GetRowLength(buffer);
					// The stream is a fixed view over m_rowBuf that starts after the indicator
					// bytes and spans only this row's data. _WriteRow therefore writes values from
					// offset m_indLen, while _SetIndicatorBit fills the leading bytes directly.
					// Writing more bytes than _GetRowLength counted makes this non-resizable
					// stream throw instead of growing. SendRow is then given the whole length,
					// indicator bytes included, counted from the start of m_rowBuf.
					System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(m_rowBuf, m_indLen, rowLength - m_indLen);
					System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);

					/////////////////////////////////////////////////////////////////////////////////////////////////
					// fill it up
					this._WriteRow(buffer, writer);

					// send it
					m_bulkCopy.SendRow(ref m_rowBuf, (uint) rowLength);

					totalRows++;
				}

				// Reports the number of rows sent from this buffer to the pipeline performance
				// counters; a buffer with no rows adds zero.
				ComponentMetaData.IncrementPipelinePerfCounter(103, totalRows);
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.GenericError,
					out cancel, ex.Message);
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.ProcessInputFailed,
					out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(ErrorCodes.ProcessInputFailed);
			}
		}

		/// <summary>
		/// Requires AcquireConnections to have set m_connection, because both _SetupBulkCopy and
		/// the column-default lookup read it. Each external metadata column either becomes a
		/// bulk-copy column or, when no input column maps to it, is declared ignored with the
		/// table's default value. Init is called only after every column has been declared.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			// input
			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			// connect
			m_bulkCopy = this._SetupBulkCopy();

			// get the table columns and their default length
			System.Collections.Hashtable columnDefaultLength = WelreRio.ODBC.OdbcBulkCopy.GetColumnsDefault(m_connection, this.Table);

			/////////////////////////////////////////////////////////////////////////////////////////////////////////
			// build the column data
			int columnCount = input.ExternalMetadataColumnCollection.Count;
			// Grows only for mapped columns, so m_colData can be shorter than the external column
			// list.
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList(columnCount);
			// Worst-case data width: each mapped column's size plus two bytes, enough for the
			// two-byte length prefix of variable-length types. Example: a 10-byte string and a
			// 4-byte integer give 12 + 6 = 18 bytes.
			int totalColumnWidth = 0;
			for (int i = 0; i < columnCount; i++)
			{
				IDTSExternalMetadataColumn90 metaColumn = input.ExternalMetadataColumnCollection[i];
				IDTSInputColumn90 inputColumn = input.InputColumnCollection.GetInputColumnByExternalID(metaColumn.ID);
				if (inputColumn == null)
				{
					// For an unmapped column, the default is looked up by column name in the table
					// from GetColumnsDefault; a missing entry is passed on as an empty string.
					object val = columnDefaultLength[metaColumn.Name];
					if (val == null)
						val = string.Empty;
					m_bulkCopy.IgnoreColumn(metaColumn.Name, val.ToString());
					continue;
				}

				TdUtils.ColumnData columnData = new TdUtils.ColumnData();
				columnData.Name	= metaColumn.Name;
				// Index is the column's position in the pipeline buffer, found through its lineage
				// ID; _GetRowLength and _WriteRow read values by this index.
				columnData.Index	= base.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
				columnData.Type	= metaColumn.DataType;
				// Size comes from the ColumnSize custom property that ReinitializeMetaData stored;
				// the unboxing cast requires it to still hold an int.
				columnData.Size	= (int) metaColumn.CustomPropertyCollection[TeradataDestination.Consts.ColumnSize].Value;
				columnData.Precision	= metaColumn.Precision;
				columnData.Scale	= metaColumn.Scale;

				arrayList.Add(columnData);

				totalColumnWidth += (columnData.Size + 2);
				m_bulkCopy.AddColumn(columnData.Name, TdUtils.GetTdColumnType(columnData.Type), (uint) columnData.Size, (uint) columnData.Precision, (uint) columnData.Scale);
			}
			m_bulkCopy.Init();
			m_colData = (TdUtils.ColumnData[]) arrayList.ToArray(typeof(TdUtils.ColumnData));
			// One indicator bit per mapped column, rounded up to whole bytes. Example: 10 columns
			// give (10 + 7) / 8 = 2 bytes, 8 columns give 1 and none give 0.
			m_indLen = (m_colData.Length + 7) / 8;
			// Allocated once for the largest possible row; _GetRowLength clamps each value to its
			// column size, so no row needs more.
			m_rowBuf = new byte[m_indLen + totalColumnWidth];
		}

		/// <summary>
		/// Finishes the bulk load with Done, then releases the COM object and clears the row state.
		/// The null check lets this run even when PreExecute never assigned the copier.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			if (m_bulkCopy != null)
			{
				m_bulkCopy.Done();

				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_bulkCopy);
				m_bulkCopy = null;
			}

			m_colData = null;
			m_indLen = 0;
			m_rowBuf = null;
		}

		/// <summary>
		/// Checks, in order: exactly one input, no outputs, no error disposition on the input, a
		/// table name, external columns present once a connection exists, and at least one mapped
		/// input column. Structural problems return VS_ISCORRUPT, and a missing table or mapping
		/// returns VS_ISBROKEN. An empty external column list returns VS_NEEDSNEWMETADATA, which
		/// leads the designer to call ReinitializeMetaData.
		/// </summary>
		public override DTSValidationStatus Validate()
		{
			DTSValidationStatus status = base.Validate();

			// A corrupt result from the base class is returned at once, before the checks below
			// index into the collections.
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			bool cancel;

			if (ComponentMetaData.InputCollection.Count != 1)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.IncorrectInputCount,
					out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (ComponentMetaData.OutputCollection.Count != 0)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.IncorrectOutputCount,
					out cancel, 0);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (ComponentMetaData.InputCollection[0].ErrorRowDisposition != DTSRowDisposition.RD_NotUsed)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.ErrorDispositionNotSupported,
					out cancel, ComponentMetaData.InputCollection[0].IdentificationString);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (string.IsNullOrEmpty(Table))
			{
				ErrorSupport.FireError(
					ErrorCodes.NoTableSelected,
					out cancel);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Check we have columns specified if we have a connection. Otherwise, it just mean that connection
			// is not configured yet and we cannot do a proper validation now.
			if (m_connection != null && ComponentMetaData.ValidateExternalMetadata)
			{
				if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			IDTSInput90 input = ComponentMetaData.InputCollection[0];
			if (input.InputColumnCollection.Count == 0)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.GenericError,
					out cancel,
					string.Format(WelreRio.SqlServer.SSIS.Res.Common.ColumnsNotMapped_1P, input.Name));
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// Resolves the runtime connection named by Consts.DbConnection to its connection manager
		/// and keeps the resulting ODBC connection in m_connection. A second call without
		/// ReleaseConnections is rejected. A missing runtime connection, a missing manager and a
		/// non-ODBC connection each fire their own error and throw.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			bool cancel;
			if (m_connection != null)
			{
				ErrorSupport.FireError(ErrorCodes.ConnectionAlreadyAcquired, out cancel);
				throw new PipelineComponentHResultException(ErrorCodes.ConnectionAlreadyAcquired);
			}

			IDTSRuntimeConnection90 runtimeConnection;

			try
			{
				// The collection indexer throws when no runtime connection has this name; the
				// catch turns that into a specific error.
				runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[TeradataDestination.Consts.DbConnection];
			}
			catch (Exception)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.RuntimeConnectionNotFound, out cancel,
					TeradataDestination.Consts.DbConnection);
				throw new PipelineComponentHResultException(ErrorCodes.RuntimeConnectionNotFound);
			}

			IDTSConnectionManager90 connectionManager = runtimeConnection.ConnectionManager;
			if (connectionManager == null)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.ConnectionManagerNotFound,
					out cancel,
					runtimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(ErrorCodes.ConnectionManagerNotFound);
			}

			Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager = Utils.GetConnectionManager(connectionManager);

			// save as instance adonet connection
			m_connection = Utils.GetConnection(manager) as System.Data.Odbc.OdbcConnection;
			// The as cast gives null both for a non-ODBC connection and for a null result, and
			// both cases are rejected here.
			if (m_connection == null)
			{
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.WrongConnectionType,
					out cancel, TeradataDestination.Consts.DbConnection, 
					Res.TdDestination.ConnectionDescription,
					manager.CreationName);
				throw new PipelineComponentHResultException(ErrorCodes.WrongConnectionType);
			}
		}

		/// <summary>
		/// Disposes the connection kept by AcquireConnections and clears the field, so the next
		/// AcquireConnections call is accepted.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (m_connection != null)
			{
				m_connection.Dispose();
				m_connection = null;
			}
		}

		/// <summary>
		/// Builds the component's fixed shape from scratch: one runtime connection, the custom
		/// properties with their defaults, one input and no outputs. The defaults include the Load
		/// operator, an error limit of zero (which _SetupBulkCopy does not pass on), one to four
		/// sessions, and tenacity values of 4 and 6.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// remove default
			base.RemoveAllInputsOutputsAndCustomProperties();

			// With external metadata validation on, Validate can report VS_NEEDSNEWMETADATA until
			// ReinitializeMetaData fills the external columns.
			ComponentMetaData.ValidateExternalMetadata = true;
			ComponentMetaData.UsesDispositions = true;

			ComponentMetaData.Description = WelreRio.SqlServer.SSIS.Res.TdDestination.Description;
			ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; "
				+ "All Rights Reserved; http://www.welrerio.example/;" + "0";

#region CONNECTIONS
			IDTSRuntimeConnection90 ole	= ComponentMetaData.RuntimeConnectionCollection.New();
			ole.Name						= TeradataDestination.Consts.DbConnection;
			ole.Description					= WelreRio.SqlServer.SSIS.Res.TdDestination.ConnectionDescription;
#endregion

#region CUSTOM PROPERTIES
			IDTSCustomProperty90 property = null;
			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.ComponentObject;
			property.Value				= this;
			// The NOTBROWSABLE converter keeps this object-valued property out of the property
			// grid.
			property.TypeConverter		= "NOTBROWSABLE";
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.Description;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.DtsComponentDesigner;
			property.Value				= this._GetComponentDesigner();
			property.TypeConverter		= "NOTBROWSABLE";

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.OperatorType;
			property.Value				= OperatorTypes.Load;
			property.TypeConverter		= typeof(OperatorTypes).AssemblyQualifiedName;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.OperatorTypeDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.Table;
			property.Value				= string.Empty;
			property.TypeConverter		= Utils.GetTableEditor();
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.TableDescription;
			// CPET_NOTIFY allows the table name to be set through a property expression.
			property.ExpressionType		= DTSCustomPropertyExpressionType.CPET_NOTIFY;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.ErrorLimit;
			property.Value				= 0;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.ErrorLimitDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.DataEncryption;
			property.Value				= false;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.DataEncryptionDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.ErrorTable;
			property.Value				= string.Empty;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.ErrorTableDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.MinSessions;
			property.Value				= 1;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.MinSessionsDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.MaxSessions;
			property.Value				= 4;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.MaxSessionsDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.TraceFile;
			property.Value				= string.Empty;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.TraceFileDescription;
			property.UITypeEditor		= Utils.GetFileEditor();

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.TenacityHours;
			property.Value				= 4;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.TenacityHoursDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.TenacitySleep;
			property.Value				= 6;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.TenacitySleepDescription;

			property					= ComponentMetaData.CustomPropertyCollection.New();
			property.Name				= TeradataDestination.Consts.AppendErrorTable;
			property.Value				= false;
			property.Description		= WelreRio.SqlServer.SSIS.Res.TdDestination.AppendErrorTableDescription;

#endregion

#region INPUT
			IDTSInput90 input				= ComponentMetaData.InputCollection.New();
			input.Name						= WelreRio.SqlServer.SSIS.Res.TdDestination.InputName;
			// Marking the input as having side effects keeps the data flow engine from pruning
			// this component, even though it has no outputs.
			input.HasSideEffects			= true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
			// Error rows are never redirected; Validate rejects any other disposition.
			input.ErrorRowDisposition		= DTSRowDisposition.RD_NotUsed;
#endregion
		}

		/// <summary>
		/// Rebuilds the external metadata columns from the destination table's schema, read with a
		/// schema-only SELECT over m_connection. All existing input columns are dropped as well, so
		/// mappings have to be made again. Each external column gets a ColumnSize custom property,
		/// which PreExecute later uses as that column's byte size.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string table = this.Table;
			bool cancel;
			if (string.IsNullOrEmpty(table))
			{
				ErrorSupport.FireError(
					ErrorCodes.NoTableSelected,
					out cancel);
				throw new PipelineComponentHResultException(ErrorCodes.NoTableSelected);
			}

			// The schema can only be read over a connection set by AcquireConnections.
			if (m_connection == null)
				throw new Exception(Res.Common.NoConnectionForMetadata);

			IDTSInput90 input = ComponentMetaData.InputCollection[0];

			System.Data.Odbc.OdbcCommand select	= m_connection.CreateCommand();
			select.CommandType	= System.Data.CommandType.Text;
			// The table string is inserted verbatim; names picked from GetTables already carry
			// their quote characters.
			select.CommandText = string.Format("SELECT * FROM {0}", table);

			// SchemaOnly describes the columns without fetching rows; GetSchemaTable returns one
			// row per column with its name, size and type details.
			System.Data.DataTable schemaTable = select.ExecuteReader(
				System.Data.CommandBehavior.SchemaOnly).GetSchemaTable();
			select.Dispose();

			try
			{
				// Both collections are cleared before the loop, so repeated calls never duplicate
				// columns.
				input.InputColumnCollection.RemoveAll();
				input.ExternalMetadataColumnCollection.RemoveAll();

				int columnCount = schemaTable.Rows.Count;
				for (int i = 0; i < columnCount; i++)
				{
					System.Data.DataRow row = schemaTable.Rows[i];

					string colName		= (string) row["ColumnName"];
					int colSize			= (int) row["ColumnSize"];

					Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType colType;
					int colLen;
					int colPre;
					int colSca;
					int colCp;
					// Derives the pipeline type, length, precision, scale and code page from the
					// schema row. colSize is kept apart from colLen, and FixColumnSize may change
					// it together with the type, using the precision.
					Utils.GetDtsTypeFromDataRow(row, out colType, out colLen, out colPre, out colSca, out colCp);
					TdUtils.FixColumnSize(colPre, ref colType, ref colSize);

					////////////////////////////////////////////////
					// Input
					//
					IDTSExternalMetadataColumn90 externalColumn = input.ExternalMetadataColumnCollection.New();
					externalColumn.Name		= colName;
					externalColumn.DataType	= colType;
					externalColumn.Length		= colLen;
					externalColumn.Precision	= colPre;
					externalColumn.Scale		= colSca;
					externalColumn.CodePage		= colCp;

					IDTSCustomProperty90 property = externalColumn.CustomPropertyCollection.New();
					property.Name = TeradataDestination.Consts.ColumnSize;
					property.Value = colSize;
				}
			}
			finally
			{
				schemaTable.Dispose();
			}
		}

		// Retrieves a list of database tables.
		internal System.Collections.ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
		{
			// Results are cached per connection manager ID. m_prevTablesID is updated only after
			// the whole schema has been read, so a failed read is retried on the next call.
			string connId = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
			if (connId == m_prevTablesID)
				return m_tables;

			m_tables = new System.Collections.ArrayList();

			// Only ODBC connections are accepted; any other type fires WrongConnectionType and
			// throws.
			System.Data.Odbc.OdbcConnection conn = Utils.GetConnection(manager) as System.Data.Odbc.OdbcConnection;
			if (conn == null)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(
					ErrorCodes.WrongConnectionType,
					out cancel, TeradataDestination.Consts.DbConnection, 
					Res.TdDestination.ConnectionDescription,
					manager.CreationName);
				throw new PipelineComponentHResultException(ErrorCodes.WrongConnectionType);
			}

			try
			{
				string quoteChar = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(conn);

				// The ODBC Tables schema collection gives catalog, schema, name and type in
				// columns 0 to 3. Only rows whose type is TABLE, in any letter case, are kept, so
				// views and other types are skipped.
				System.Data.DataTable schema = conn.GetSchema("Tables");
				foreach (System.Data.DataRow row in schema.Rows)
				{
					string tableType = ((string) row[3]).ToUpper();
					if (tableType != "TABLE")
						continue;

					// Quotes the name and prefixes the quoted schema when there is one. Example:
					// with the quote character " and schema S, table T becomes "S"."T"; with no
					// schema it is just "T".
					string tableID = string.Format("{0}{1}{0}", quoteChar, (string) row[2]);
					string tableSchema = row[1].ToString();
					if (!string.IsNullOrEmpty(tableSchema))
					{
						tableID = string.Format("{0}{1}{0}.{2}",
							quoteChar,
							tableSchema,
							tableID);
					}

					m_tables.Add(tableID);
				}

				m_prevTablesID = connId;
			}
			finally
			{
				// The connection obtained from the manager is disposed once the list is built,
				// whether or not reading succeeded.
				conn.Dispose();
			}

			return m_tables;
		}

		/// <summary>
		/// The single input and the absence of outputs are fixed. This override and the five that
		/// follow refuse any change to inputs, outputs or output columns by firing an error and
		/// throwing.
		/// </summary>
		public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				ErrorCodes.CantAddInput,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantAddInput);
		}

		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				ErrorCodes.CantDeleteInput,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantDeleteInput);
		}

		public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				ErrorCodes.CantAddOutput,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantAddOutput);
		}

		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(
				ErrorCodes.CantDeleteOutput,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantDeleteOutput);
		}

		public override IDTSOutputColumn90 InsertOutputColumnAt(
			int outputID, 
			int outputColumnIndex, 
			string name, 
			string description)
		{
			bool cancel;
			ErrorSupport.FireError(
				ErrorCodes.CantAddColumn,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantAddColumn);
		}

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(
				ErrorCodes.CantDeleteColumn,
				out cancel);
			throw new PipelineComponentHResultException(ErrorCodes.CantDeleteColumn);
		}

		/// <summary>
		/// Rejects every data type change on output columns, firing the error before throwing.
		/// </summary>
		public override void SetOutputColumnDataTypeProperties(
			int iOutputID,
			int iOutputColumnID,
			DataType eDataType,
			int iLength,
			int iPrecision,
			int iScale,
			int iCodePage)
		{
			bool cancel;
			ErrorSupport.FireErrorWithArgs(
				ErrorCodes.PropertyNotSupported, out cancel,
				ComponentMetaData.IdentificationString);

			// We want to throw COMException instead of PipelineComponentHResultException to be caught by 
			// native code in the current execution scope. The reason for doing this is DTS.IDTSDesigntimeComponent90
			// DFT implementation which does not catch most excepion type, or COMException for that matter except in 
			// several innstances, in particular wn it calls SetOutputColumnDataTypeProperties(). Afterwards, it simply
			// fails silently, ignoring the COM exception flow.
			System.Runtime.InteropServices.COMException comException = 
				new System.Runtime.InteropServices.COMException(string.Empty, ErrorCodes.PropertyNotSupported);
			throw comException;
		}

		#region PROPERTIES

		/// <summary>
		/// Static display strings read from resources and hidden from property browsers.
		/// </summary>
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
		/// These getters read the custom properties through the helper on every access. Each cast
		/// assumes the stored value keeps the type given in ProvideComponentProperties; a mismatch
		/// throws InvalidCastException.
		/// </summary>
		internal OperatorTypes OperatorType
		{
			get
			{
				return (OperatorTypes) m_helper.GetProperty(Consts.OperatorType).Value;
			}
		}

		internal string Table
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.Table);
			}
		}

		internal int ErrorLimit
		{
			get
			{
				return (int) m_helper.GetProperty(Consts.ErrorLimit).Value;
			}
		}

		internal bool DataEncryption
		{
			get
			{
				return (bool) m_helper.GetProperty(Consts.DataEncryption).Value;
			}
		}

		internal string ErrorTable
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.ErrorTable);
			}
		}

		internal int MinSessions
		{
			get
			{
				return (int) m_helper.GetProperty(Consts.MinSessions).Value;
			}
		}

		internal int MaxSessions
		{
			get
			{
				return (int) m_helper.GetProperty(Consts.MaxSessions).Value;
			}
		}

		internal string TraceFile
		{
			get
			{
				return m_helper.GetPropertyAsString(Consts.TraceFile);
			}
		}

		internal int TenacityHours
		{
			get
			{
				return (int) m_helper.GetProperty(Consts.TenacityHours).Value;
			}
		}

		internal int TenacitySleep
		{
			get
			{
				return (int) m_helper.GetProperty(Consts.TenacitySleep).Value;
			}
		}

		internal bool AppendErrorTable
		{
			get
			{
				return (bool) m_helper.GetProperty(Consts.AppendErrorTable).Value;
			}
		}

		#endregion

		#region PRIVATE HELPERS

		//return the design class name
		private string _GetComponentDesigner()
		{
			// Assembly-qualified type name stored in the DtsComponentDesigner property by both
			// ProvideComponentProperties and Initialize.
			return "WelreRio.SqlServer.SSIS.TeradataDestinationDesigner, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
		}

		/// <summary>
		/// Creates the COM bulk copier and copies into it the server, credentials and logon
		/// settings parsed from the ODBC connection string, plus each custom property. Optional
		/// settings are assigned only when non-empty, so otherwise the copier keeps its own values.
		/// If any step throws, the COM object is released before the exception is rethrown, so the
		/// caller never holds a half-configured copier.
		/// </summary>
		private CZSSISPlus.TdBulkCopy90 _SetupBulkCopy()
		{
			CZSSISPlus.TdBulkCopy90 bulkCopy = new CZSSISPlus.TdBulkCopy90Class();

			try
			{
				// ODBC.NET provider does not expose password, so we have to get it from the inner most
				// connection object
				object innerConnection = Utils.GetProperty(m_connection, "InnerConnection");
				// Sets the non-public _hidePassword field, declared on the inner connection's base
				// type, to false before ConnectionString is read below.
				innerConnection.GetType().BaseType.InvokeMember(
					"_hidePassword", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.NonPublic,
					null, innerConnection, new object[] {false});

				/////////////////////////////////////////////////////////////////////////////////////////////////
				// we need the full connection string to parse out the password 
				string connString = m_connection.ConnectionString;
				bulkCopy.Server = m_connection.DataSource;
				// Each parameter is looked up by key in the connection string, with an empty
				// string passed as the default when the key is absent.
				bulkCopy.Username = Utils.GetParameter(connString, "UID", string.Empty);
				bulkCopy.Password = Utils.GetParameter(connString, "PWD", string.Empty);
				if (!string.IsNullOrEmpty(m_connection.Database))
					bulkCopy.Database = m_connection.Database;

				string logonMech = Utils.GetParameter(connString, "LOGMECH", string.Empty);
				if (!string.IsNullOrEmpty(logonMech))
					bulkCopy.LogonMech = logonMech;

				string logonMechData = Utils.GetParameter(connString, "LOGDATA", string.Empty);
				if (!string.IsNullOrEmpty(logonMechData))
					bulkCopy.LogonMechData = logonMechData;

				string acctId = Utils.GetParameter(connString, "AcctId", string.Empty);
				if (!string.IsNullOrEmpty(acctId))
				{
					bulkCopy.AccountId = acctId;
				}

				string charset = Utils.GetParameter(connString, "CHARSET", string.Empty);
				if (!string.IsNullOrEmpty(charset))
				{
					bulkCopy.Charset = charset;
				}

				CZSSISPlus.TdOperatorTypes operatorType = CZSSISPlus.TdOperatorTypes.tdOperatorTypesLoad;
				switch (this.OperatorType)
				{
					case OperatorTypes.Load:
						operatorType = CZSSISPlus.TdOperatorTypes.tdOperatorTypesLoad;
						break;
					case OperatorTypes.Update:
						operatorType = CZSSISPlus.TdOperatorTypes.tdOperatorTypesUpdate;
						break;
					case OperatorTypes.Stream:
						operatorType = CZSSISPlus.TdOperatorTypes.tdOperatorTypesStream;
						break;
					default:
						throw new Exception("Unhandled operator type.");
				}

				bulkCopy.OperatorType = operatorType;

				bulkCopy.DestinationTable = this.Table;

				// A limit of zero or less is not passed on to the copier.
				if (this.ErrorLimit > 0)
					bulkCopy.ErrorLimit = this.ErrorLimit;

				bulkCopy.DataEncryption = this.DataEncryption;

				// When ErrorTable is empty, the name is derived from the table, with the suffix
				// placed before a trailing double quote so the name stays quoted. Example: "S"."T"
				// becomes "S"."T_ET", and an unquoted T becomes T_ET.
				string errorTable = this.ErrorTable;
				if (string.IsNullOrEmpty(errorTable))
				{
					errorTable = this.Table;
					if (errorTable[errorTable.Length - 1] == '"')
					{
						errorTable = errorTable.Substring(0, errorTable.Length - 1)
							+ Consts.DefaultErrorTableSuffix
							+ "\"";
					}
					else
					{
						errorTable += Consts.DefaultErrorTableSuffix;
					}
				}

				bulkCopy.ErrorTable = errorTable;

				bulkCopy.MinSessions = this.MinSessions;

				bulkCopy.MaxSessions = this.MaxSessions;

				if (!string.IsNullOrEmpty(this.TraceFile))
				{
					bulkCopy.TraceFile = this.TraceFile;
				}

				bulkCopy.TenacityHours = this.TenacityHours;

				bulkCopy.TenacitySleep = this.TenacitySleep;

				// The append flag is forwarded only for the Stream operator; for Load and Update
				// it is always false.
				bulkCopy.AppendErrorTable = (operatorType == CZSSISPlus.TdOperatorTypes.tdOperatorTypesStream && this.AppendErrorTable);
			}
			catch
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(bulkCopy);

				throw;
			}

			return bulkCopy;
		}

		/// <summary>
		/// Computes this row's byte count as the indicator bytes plus each column's data, adding a
		/// two-byte length prefix for variable-length types. Fixed-length types always count their
		/// full Size, null or not, matching the Seek in _WriteRow. A null of a variable type counts
		/// only its prefix, matching the zero length written there. Example: 1 indicator byte, a
		/// 4-byte integer and "ab" in a 20-byte text column give 1 + 4 + (4 + 2) = 11.
		/// </summary>
		private int _GetRowLength(PipelineBuffer buffer)
		{
			int totalLen = m_indLen;
			for (int i = 0, l = m_colData.Length; i < l; i++)
			{
				TdUtils.ColumnData col = m_colData[i];

				int curLen = 0;
				bool logTrunc = true;	// log only variable length types
				// A DBNull from the buffer indexer is treated the same as IsNull.
				bool isNull = buffer.IsNull(col.Index) || buffer[col.Index].Equals(DBNull.Value);
				switch (col.Type)
				{
					case DataType.DT_STR:
					case DataType.DT_WSTR:
					case DataType.DT_NTEXT:
					case DataType.DT_TEXT:
						if (!isNull)
						{
							string val = buffer.GetString(col.Index);
							// Strings are measured in UTF-16 bytes because _WriteRow sends them in
							// that encoding, whatever the column's pipeline type.
							curLen = System.Text.Encoding.Unicode.GetByteCount(val);
						}
						break;
					case DataType.DT_IMAGE:
						if (!isNull)
						{
							curLen = (int) buffer.GetBlobLength(col.Index);
						}
						break;
					case DataType.DT_BYTES:
						if (!isNull)
						{
							byte[] val = buffer.GetBytes(col.Index);
							
							curLen = val.Length;
						}
						break;
					default:
						curLen = col.Size;
						logTrunc = false;
						break;
				}

				// A value longer than its column fires a warning showing the name, size, actual
				// length and the value itself, then counts only Size bytes, which is where
				// _WriteRow truncates it. Example: 30 bytes of text in a 20-byte column count 20
				// plus the prefix.
				if (curLen > col.Size)
				{
					object value = buffer[col.Index];
					if (value == null)
						value = string.Empty;

					// Blob values are read as text so the warning can show them.
					if (value is Microsoft.SqlServer.Dts.Pipeline.BlobColumn)
						value = buffer.GetString(col.Index);

					m_helper.FireWarning(string.Format(
						Res.TdDestination.ColumnOverflow_4P,
						new object[] {col.Name, col.Size, curLen, value}));
					curLen = col.Size;
				}

				totalLen += curLen;
				if (logTrunc)
					totalLen += 2;
			}

			return totalLen;
		}

		/// <summary>
		/// Writes one row into m_rowBuf: indicator bits go directly into the leading bytes, and
		/// values go through the writer in m_colData order. Each case must emit exactly the bytes
		/// _GetRowLength counted for it; numbers use BinaryWriter's little-endian form.
		/// </summary>
		private void _WriteRow(PipelineBuffer buffer, System.IO.BinaryWriter writer)
		{
			// clean up indicator bits
			for (int i = 0; i < m_indLen; i++)
			{
				// The indicator bytes carry over from the previous row, so they are zeroed before
				// this row's null bits are set.
				m_rowBuf[i] = 0;
			}

			for (int i = 0, l = m_colData.Length; i < l; i++)
			{
				TdUtils.ColumnData col = m_colData[i];

				// A null sets its indicator bit and still takes its place in the layout: a zero
				// length prefix for variable types, or a skip over Size bytes for fixed types, so
				// later columns stay at their expected offsets.
				if (buffer.IsNull(col.Index))
				{
					_SetIndicatorBit(i);
					switch (col.Type)
					{
						// big indicators
						case DataType.DT_BYTES:
						case DataType.DT_STR:
						case DataType.DT_TEXT:
						case DataType.DT_WSTR:
						case DataType.DT_NTEXT:
						case DataType.DT_IMAGE:
							writer.Write((ushort) 0);
							break;
						default:
							writer.Seek(col.Size, System.IO.SeekOrigin.Current);
							break;
					}
					continue;
				}

				switch (col.Type)
				{
					case DataType.DT_I1:
						writer.Write(buffer.GetSByte(col.Index));
						break;
					case DataType.DT_I2:
						writer.Write(buffer.GetInt16(col.Index));
						break;
					case DataType.DT_I4:
						writer.Write(buffer.GetInt32(col.Index));
						break;
					case DataType.DT_I8:
						writer.Write(buffer.GetInt64(col.Index));
						break;
					case DataType.DT_UI1:
						writer.Write(buffer.GetByte(col.Index));
						break;
					case DataType.DT_UI2:
						writer.Write(buffer.GetUInt16(col.Index));
						break;
					case DataType.DT_UI4:
						writer.Write(buffer.GetUInt32(col.Index));
						break;
					case DataType.DT_UI8:
						writer.Write(buffer.GetUInt64(col.Index));
						break;
					// The single is widened and written as an 8-byte double.
					case DataType.DT_R4:
						//"By default, Visual C# makes all real constants of type double."
						writer.Write(Convert.ToDouble(buffer.GetSingle(col.Index)));
						break;
					case DataType.DT_R8:
						writer.Write(buffer.GetDouble(col.Index));
						break;

					case DataType.DT_STR:
					case DataType.DT_TEXT:
					case DataType.DT_WSTR:
					case DataType.DT_NTEXT:
					{
						// Text goes out as a two-byte byte count followed by at most Size UTF-16
						// bytes. Example: "abc" is 6 bytes, so with Size 4 the prefix is 4 and
						// only "ab" is sent.
						string value = buffer.GetString(col.Index);
						byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
						int len = bytes.Length;
						if (len > col.Size)
							len = col.Size;
						writer.Write((ushort) len);
						writer.Write(bytes, 0, len);
						break;
					}

					// Decimals are sent as Size bytes holding the value scaled to the column's
					// scale, as a little-endian two's-complement integer. A value with more
					// fractional digits than the column's scale throws instead of being rounded.
					case DataType.DT_NUMERIC:
					case DataType.DT_DECIMAL:
						byte[] dataBuf = new byte[col.Size];
						decimal decimalValue = buffer.GetDecimal(col.Index);

						// Destination scale factor for this value
						byte inputScale = System.Buffer.GetByte(decimal.GetBits(decimalValue), 14);
						if (col.Scale - inputScale < 0)
							throw new ArgumentOutOfRangeException(col.Name, 
								string.Format("{0} overflows destination column.", decimalValue));
						// Formatting 1 with N and the missing digit count gives 1 with that many
						// zero decimals, and its decimal scale equals that count. Multiplying by
						// it raises the value's scale to the column's without changing the value.
						// Example: 12.5 (scale 1) into scale 3 uses 1.00, giving 12.500, whose
						// 96-bit integer is 12500.
						decimal destScale = Convert.ToDecimal(1.ToString(string.Format("N{0}", col.Scale - inputScale)));

						int[] bits = decimal.GetBits(decimalValue * destScale);
						// Copies the three 32-bit integer words of the scaled value in order, cut
						// off at Size bytes, and zero-fills any bytes past the first twelve.
						for (int j = 0; j < col.Size; j += 4)
						{
							if (j < 3 * 4)
							{
								byte[] buf = BitConverter.GetBytes(bits[j / 4]);
								for (int k = 0; j + k < col.Size && k < 4; k++)
								{
									dataBuf[j + k] = buf[k];
								}
							}
							else
							{
								dataBuf[j] = 0;
								dataBuf[j + 1] = 0;
								dataBuf[j + 2] = 0;
								dataBuf[j + 3] = 0;
							}
						}

						// Check for sign
						if (bits[3] < 0)
						{
							bool carry = true;
							for (int j = 0; j < col.Size; j++)
							{
								if (carry)
								{
									if (dataBuf[j] > 0)
										carry = false;
									dataBuf[j] = unchecked((byte) (dataBuf[j] - 1));
								}

								dataBuf[j] = (byte) ~dataBuf[j];
							}
						}

						writer.Write(dataBuf);
						break;

					case DataType.DT_DBTIMESTAMP:
						// Timestamps are written as 26 UTF-16 characters, 52 bytes, with no length
						// prefix.
						DateTime date = buffer.GetDateTime(col.Index);
						string str = date.ToString("yyyy-MM-dd HH:mm:ss.ffffff");
						writer.Write(System.Text.Encoding.Unicode.GetBytes(str));
						break;
					case DataType.DT_DBDATE:
						DateTime time = (DateTime) buffer[col.Index];
						// Dates are packed into one integer: years since 1900 times 10000, plus
						// month times 100, plus day, written as 4 bytes.
						int dateValue = 10000 * (time.Year - 1900) + time.Month * 100 + time.Day;

						writer.Write(dateValue);
						break;
					case DataType.DT_IMAGE:
						// Image data is read whole, then at most Size bytes are sent after a
						// two-byte length, as for text.
						byte[] imageData = buffer.GetBlobData(col.Index, 0, (int) buffer.GetBlobLength(col.Index));
						int lenImageData = imageData.Length;
						if (lenImageData > col.Size)
							lenImageData = col.Size;
						writer.Write((ushort) lenImageData);
						writer.Write(imageData, 0, lenImageData);
						break;

					// Byte arrays use the same length-prefixed, truncated layout.
					case DataType.DT_BYTES:
						byte[] buff = buffer.GetBytes(col.Index);
						int lenBytes = buff.Length;
						if (lenBytes > col.Size)
							lenBytes = col.Size;
						writer.Write((ushort) lenBytes);
						writer.Write(buff, 0, lenBytes);
						break;

					default:
						// A type with no case here ends the row with an error naming that type.
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, col.Type));
				}
			}
		}

		/// <summary>
		/// Sets the indicator bit for a column, most significant bit first within each byte.
		/// Example: column 0 sets 0x80 in byte 0, and column 9 sets 0x40 in byte 1.
		/// </summary>
		private void _SetIndicatorBit(int index)
		{
			int byteIndex = index / 8;
			int bitIndex = 7 - index % 8;

			byte mask = (byte) (1 << bitIndex);
			m_rowBuf[byteIndex] = (byte) (m_rowBuf[byteIndex] | mask);
		}

		#endregion
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using WelreRio.Dynamics.AX;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// AX Destination
	/// </summary>
	[
	ComVisible(false)
	, EditorBrowsable(EditorBrowsableState.Never)
	, WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic
	, DtsPipelineComponent(
		ComponentType = ComponentType.DestinationAdapter
		, IconResource = "Dynamics.AxDestination.Icon.ico"
		, LocalizationType = typeof(WelreRio.SqlServer.SSIS.AxDestination))
	]
	public class AxDestination : PipelineComponentEx, ITableNamesProvider
	{
		#region Fields
		protected IConnection				m_connection;

		private ComponentHelper				m_helper;
		private Axapta						m_ax;
		private List<string>				m_tableNames;
		private string						m_getTablesCacheKey = String.Empty;
		private Hashtable					m_columns;
		private Hashtable					m_types;
		private int							m_errorOutputIndex = -1;
		private AxaptaRecord				m_record;
		private AxaptaObject				m_recordInsertList;
		#endregion

		#region Custom properties
		/// <summary>
		/// Custom property constants.
		/// </summary>
		internal static class Consts
		{
			/// <summary>
			/// Dynamics AX single sign-on connection name.
			/// </summary>
			public const string					AxConnection = "DYNAMICS-AX";
			/// <summary>
			/// Table property.
			/// </summary>
			public const string					Table = "DestinationTable";
			/// <summary>
			/// Action property.
			/// </summary>
			public const string					Action = "Action";
			/// <summary>
			/// Record ID field constant.
			/// </summary>
			public const string					RecIdField = "RECID";
			/// <summary>
			/// Delete statement.
			/// </summary>
			public const string					DeleteStmt_1P = "delete_from %1 where %1.recid == {0}";
			/// <summary>
			/// Select for update statement.
			/// </summary>
			public const string					SelectUpdateStmt_1P = "select forupdate * from %1 where %1.recid == {0}";
			/// <summary>
			/// Record insert list property.
			/// </summary>
			public const string					RecordInsertList = "RecordInsertList";
			/// <summary>
			/// Array size property.
			/// </summary>
			public const string					ArraySize = "ArraySize";
		}

		/// <summary>
		/// Action types
		/// </summary>
		public enum ActionTypes
		{
			/// <summary>
			/// Create.
			/// </summary>
			Create
			/// <summary>
			/// Update.
			/// </summary>
			, Update
			/// <summary>
			/// Delete.
			/// </summary>
			, Delete
		};
		#endregion

		#region Construction
		/// <summary>
		/// Constructor.
		/// </summary>
		public AxDestination()
		{
			m_helper = new ComponentHelper(this);
		}
		#endregion

		#region  Properties
		/// <summary>
		/// Description.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription
		{
			get { return Res.AxDestination.Description; }
		}

		/// <summary>
		/// Display name.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName
		{
			get { return Res.AxDestination.DisplayName; }
		}

		internal string Table
		{
			get { return m_helper.GetPropertyAsString(Consts.Table, string.Empty); }
		}

		internal ActionTypes Action
		{
			get
			{
				ActionTypes actionType = ActionTypes.Create;
				try
				{
					// If the property is missing or its value does not cast to ActionTypes, the
					// action falls back to Create.
					actionType = (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
				}
				catch {}
				return actionType;
			}
		}
		#endregion

		#region IDTSComponentMetaData100
		/// <summary>
		/// Initialize phase.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// Verify whether the component has been configured ?
			// The check is done on the count of the defined custom properties (0 for a new instance) 
			if (ComponentMetaData.CustomPropertyCollection.Count == 0)
				return;

			try
			{
				m_helper.SetComponentObjectReference();
				m_helper.GetProperty(Consts.Table).TypeConverter = Utils.GetTableEditor();

				IDTSCustomProperty100 propAction = m_helper.GetProperty(Consts.Action);
				if (propAction != null)
					propAction.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			}
			catch (ApplicationException ex)
			{
				bool cancel = false;
				// Only ApplicationException stops execution. Any other failure while attaching the
				// type converters is swallowed so that the component still loads.
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				// Throw an exception to force SSIS to terminate package execution to prevent a package crash
				throw new PipelineComponentHResultException(-1073741774);
			}
			catch {}
		}

		/// <summary>
		/// Process input.
		/// </summary>
		/// <param name="inputID">Input ID.</param>
		/// <param name="buffer">Input buffer.</param>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			// Call of the base class to take appropriate actions and, especially,
			// inform observers that a new row set is coming.
			base.ProcessInput(inputID, buffer);

			try
			{
				// Get the action the component is performing.
				ActionTypes					actionType = Action;

				IDTSOutput100 outputMeta = ComponentMetaData.OutputCollection[0];
				IDTSInput100 inputMeta = ComponentMetaData.InputCollection[0];

				// The first mapped input column is used as the record id for Delete.
				// ReinitializeMetaData exposes only the RecId field for Delete, and Validate
				// requires at least one mapped column.
				IDTSExternalMetadataColumn100 idColumn = inputMeta.ExternalMetadataColumnCollection.GetObjectByID(inputMeta.InputColumnCollection[0].ExternalMetadataColumnID);
				while (buffer.NextRow())
				{
					try
					{
						switch (actionType)
						{
							case ActionTypes.Create:
								InserRecord(buffer);
								break;
							case ActionTypes.Update:
								UpdateRecord(buffer);
								break;
							case ActionTypes.Delete:
								// The id is converted to Int64 before formatting, so only a number
								// reaches the delete statement.
								long deleteRecId = Convert.ToInt64(GetFieldData(buffer, (int)m_columns[idColumn.Name]));
								m_record.ExecuteStmt(string.Format(Consts.DeleteStmt_1P, deleteRecId));
								break;
							default:
								throw new Exception(String.Format(Res.Common.UnhandledType_1P, actionType));
						}

						// A row counts as written only when its action did not throw.
						IncrementRowsWritten(1);
					}
					catch (Exception ex)
					{
						// Right disposition on failure?
						switch (inputMeta.ErrorRowDisposition)
						{
							case DTSRowDisposition.RD_FailComponent:
								// Cascade error to the upper level
								throw;
							// The error description is written before the row is redirected. The
							// row goes to the single error output with error code 1 and no column
							// index.
							case DTSRowDisposition.RD_RedirectRow:
								// Write data to the error output
								m_helper.SetErrorColumn(buffer, m_errorOutputIndex, ex.Message);
								buffer.DirectErrorRow(outputMeta.ID, 1, -1);
								break;
							case DTSRowDisposition.RD_IgnoreFailure:
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				bool cancel = false;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
				// Both errors are fired first, then the HResult exception ends the data flow. This
				// applies to FailComponent rows as well as to setup failures.
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Validate.
		/// </summary>
		/// <returns>DTSValidationStatus.</returns>
		public override DTSValidationStatus Validate()
		{
			// Validate license
			m_helper.VerifyLicensed();

			DTSValidationStatus status = base.Validate();

			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// One input
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// One output
			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			int outputSyncID = -1, errorOutputIndex = -1;
			// An error output must exist and be tied to the input. Otherwise redirecting rows in
			// ProcessInput has no target.
			if (!base.GetErrorOutputInfo(ref outputSyncID, ref errorOutputIndex))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { ComponentMetaData.InputCollection[0].ID });
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// Table has been specified?
			if (String.IsNullOrEmpty(Table))
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.Common.DestinationTableNotSpecified });
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// Missing external columns are reported as needing new metadata only when a connection
			// is held and external validation is on.
			if (null != m_connection &&
				ComponentMetaData.ValidateExternalMetadata)
			{
				// Check whether external metadata are available
				if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
					return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			IDTSInput100 inputMeta = ComponentMetaData.InputCollection[0];

			// Check whether component's input columns are filled in.
			if (inputMeta.InputColumnCollection.Count == 0)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel,
					new object[] { String.Format(Res.Common.ColumnsNotMapped_1P, inputMeta.Name) });
				return DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// PreExecute phase.
		/// </summary>
		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 inputMeta = ComponentMetaData.InputCollection[0];
			IDTSOutput100 outputMeta = ComponentMetaData.OutputCollection[0];

			// Cache input column indexes
			m_errorOutputIndex = m_helper.GetColumnBufferIndex(inputMeta.Buffer, outputMeta, ComponentHelper.Consts.ErrorDescriptionColumn);

			int colCount = inputMeta.InputColumnCollection.Count;
			m_columns = new Hashtable();
			m_types = new Hashtable();
			for (int i = 0; i < colCount; i++)
			{
				IDTSInputColumn100 inputColumn = inputMeta.InputColumnCollection[i];
				IDTSExternalMetadataColumn100 externalColumn = inputMeta.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
				m_columns[externalColumn.Name] = BufferManager.FindColumnByLineageID(inputMeta.Buffer, inputColumn.LineageID);
				// Fields without an ArraySize property are treated as scalar (size 1).
				Int32 arraySize = externalColumn.CustomPropertyCollection.GetValue<Int32>(Consts.ArraySize, 1);

				m_types[externalColumn.Name] = arraySize;
			}

			m_record = m_ax.CreateAxaptaRecord(Table);

			// Only Create uses an insert list, and only for tables that IsTableBuffered reports as
			// not single-buffered. Rows for those tables are queued and written to the database in
			// PostExecute by insertDatabase. Until then they are not in the table, and database
			// errors for them appear there rather than on a row in ProcessInput.
			if (ActionTypes.Create == Action)
			{
				int tableId = m_connection.GetTableId(Table);
				if(!IsTableBuffered(tableId))
				{
					// The list is created for the table id, so every record added to it must be a
					// record of that same table.
					m_recordInsertList = m_ax.CreateAxaptaObject(Consts.RecordInsertList, new object [] { tableId });
				}
			}
		}

		/// <summary>
		/// PostExecute phase.
		/// </summary>
		public override void PostExecute()
		{
			base.PostExecute();

			// The queued rows must be flushed before the list is disposed, or they are lost. This
			// must also happen before m_record is released, because the list was filled from
			// m_record.Wrapped.
			if(null != m_recordInsertList)
			{
				m_recordInsertList.Call("insertDatabase");
				m_recordInsertList.Dispose();
				m_recordInsertList = null;
			}

			if (null != m_record)
			{
				m_record.Dispose();
				m_record = null;
			}

			m_columns = null;
			m_types = null;
			m_errorOutputIndex = -1;
		}
		#endregion

		#region Connections
		/// <summary>
		/// Acquire connections.
		/// </summary>
		/// <param name="transaction">Transaction.</param>
		public override void AcquireConnections(Object transaction)
		{
			// Acquiring twice without a release is an error. The previous connection is never
			// replaced silently.
			if (null != m_connection)
			{
				bool cancel;
				ErrorSupport.FireError(-1071636470, out cancel);
				throw new PipelineComponentHResultException(-1071636470);
			}

			IDTSRuntimeConnection100 conn;
			try
			{
				conn = ComponentMetaData.RuntimeConnectionCollection[Consts.AxConnection];
			}
			catch (Exception)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, new object[] { Consts.AxConnection });
				throw new PipelineComponentHResultException(-1071611878);
			}

			// Get connection manager
			IDTSConnectionManager100 connectionManager = conn.ConnectionManager;
			if (null == connectionManager)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, new object[] { conn.ConnectionManagerID });
				throw new PipelineComponentHResultException(-1071611877);
			}

			// Acquire connection
			try
			{
				IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
				// m_connection is assigned only after Connect succeeds, so a failed attempt leaves
				// the component without a connection.
				m_ax = new Axapta((IDisposable)connection.Connect());
				m_connection = connection;
			}
			catch (Exception ex)
			{
				m_helper.HandleAcquireConnectionError(ex);
			}
		}

		/// <summary>
		/// Release connections.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (null != m_connection)
			{
				m_connection.Close();
				m_connection = null;
			}
		}
		#endregion

		#region Metadata maintenance
		/// <summary>
		/// Provide component properties.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			// Any existing inputs, outputs and properties are removed first, so calling this again
			// does not duplicate them.
			base.RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

			m_helper.SetDescriptionAndContactInfo(Res.AxDestination.Description);
			m_helper.SetRuntimeConnection(Consts.AxConnection, Res.AxDestination.ConnectionDescription);

			m_helper.SetComponentObjectReference();

			ComponentMetaData.CustomPropertyCollection.New(Consts.Table
				, Res.AxDestination.TableDescription
				, String.Empty
				, DTSCustomPropertyExpressionType.CPET_NOTIFY
				, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();

			ComponentMetaData.CustomPropertyCollection.New(Consts.Action
				, Res.AxDestination.ActionDescription
				, ActionTypes.Create
				, DTSCustomPropertyExpressionType.CPET_NONE
				, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;

			// Create input
			IDTSInput100 input = ComponentMetaData.InputCollection.New();
			input.Name = Res.AxDestination.InputName;
			// The input has side effects, so the component is kept in the data flow even though it
			// has no downstream consumers.
			input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;

			input.ErrorOrTruncationOperation = Res.Common.OperationInsert;
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

			ComponentMetaData.UsesDispositions = true;
			AddErrorOutput(Res.AxDestination.ErrorOutput, input.ID, 1);
			// All components should add an error description column to their error output,
			// but careful not to add it twice if the component has more than one input, and one error output
			m_helper.AddErrorDescriptionToErrorOutput(ComponentMetaData.OutputCollection[0]);
		}

		/// <summary>
		/// Reinitialize meta data.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			string table = Table;
			if (String.IsNullOrEmpty(table))
				throw new PipelineComponentHResultException(Res.Common.DestinationTableNotSpecified, -1071628250);

			if (null == m_connection)
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

			ITableField[] fields = m_connection.GetTableFields(table);

			ActionTypes action = this.Action;
			List<RefreshColumn> columns = new List<RefreshColumn>();
			int count = fields.Length;
			for (int i = 0; i < count; i++)
			{
				ITableField field = fields[i];

				switch (action)
				{
					case ActionTypes.Create:
						// Create exposes only fields whose Rights value is at least 2.
						if (2 > field.Rights) continue;
						break;
					case ActionTypes.Update:
						// Update also exposes RecId even when its rights are lower, because the
						// update needs it to locate the record.
						if (2 > field.Rights && !field.Name.Equals(Connection.Consts.RecId, StringComparison.OrdinalIgnoreCase)) continue;
						break;
					case ActionTypes.Delete:
						// Delete exposes only RecId, which makes it the first input column that
						// ProcessInput reads.
						if (!field.Name.Equals(Connection.Consts.RecId, StringComparison.OrdinalIgnoreCase)) continue;
						break;
					default:
						throw new Exception(String.Format(Res.Common.UnhandledType_1P, action));
				}

				DataType dataType;
				int length, preceision, scale, codePage;
				Connection.GetDtsTypeFromField(field, out dataType, out length, out preceision, out scale, out codePage);
				columns.Add(new RefreshColumn()
				{
					Name = field.Name
					, DataType = dataType
					, Length = length
					, Precision = preceision
					, Scale = scale
					, CodePage = codePage
					, Properties = new PropertyDefinition[] { 
						new PropertyDefinition() {Name = Consts.ArraySize, Value = field.ArraySize }
					}
				});
			}

			m_helper.RefreshExternalColumns(columns, true);
		}
		#endregion

		#region IDTSDesigntimeComponent100
		/// <summary>
		/// Get tables.
		/// </summary>
		/// <param name="connectionManager">Connection manager.</param>
		/// <returns>Table array.</returns>
		string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
		{
			// The cache key combines the connection manager id with the action. Changing either
			// one refetches the list, since each action requests a different table type value.
			string connectionId = string.Format("{0}{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, this.Action);
			if (connectionId == m_getTablesCacheKey)
				return m_tableNames.ToArray();

			// Create list of the table fields.
			List<string> tableNames = new List<string>();
			// A separate connection is opened for the designer and is always closed, even if
			// GetTables throws.
			IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
			connection.Connect();
			try
			{

				int types = 0;
				switch (this.Action)
				{
					case ActionTypes.Create:
						types = 3;
						break;
					case ActionTypes.Update:
						types = 2;
						break;
					case ActionTypes.Delete:
						types = 4;
						break;
					default:
						throw new Exception(String.Format(Res.Common.UnhandledType_1P, this.Action));
				}
				tableNames.AddRange(connection.GetTables(types));
				tableNames.Sort();
				m_tableNames = tableNames;
				m_getTablesCacheKey = connectionId;
			}
			finally
			{
				connection.Close();
			}

			return tableNames.ToArray();
		}

		/// <summary>
		/// Inserts an input with no support for external metadata.
		/// </summary>
		/// <param name="insertPlacement">Insert placement option for new input relative to the specified input.</param>
		/// <param name="inputID">Specific input ID.</param>
		/// <returns>IDTSInput100</returns>
		public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611890, out cancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		/// <summary>
		/// Deletes an input from this component.
		/// </summary>
		/// <param name="inputID">Specific input ID.</param>
		public override void DeleteInput(int inputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611888, out cancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		/// <summary>
		/// Inserts an output with no support for external metadata.
		/// </summary>
		/// <param name="insertPlacement">Insert placement option for new output relative to the specified output.</param>
		/// <param name="outputID">Specific output ID.</param>
		/// <returns>IDTSOutput100</returns>
		public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611889, out cancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		/// <summary>
		/// Deletes an output from this component.
		/// </summary>
		/// <param name="outputID">Specific output ID.</param>
		public override void DeleteOutput(int outputID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611887, out cancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		/// <summary>
		/// Inserts an output column; not supported.
		/// </summary>
		/// <param name="outputID">Specific output ID.</param>
		/// <param name="outputColumnIndex">Output column index.</param>
		/// <param name="name">Output column name.</param>
		/// <param name="description">Output column description.</param>
		/// <returns>IDTSOutputColumn100</returns>
		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID,
			int outputColumnIndex, string name, string description)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611879, out cancel);
			throw new PipelineComponentHResultException(-1071611879);
		}

		/// <summary>
		/// Deletes the specified output column.
		/// </summary>
		/// <param name="outputID">Specific output ID.</param>
		/// <param name="outputColumnID">Output column index.</param>
		public override void DeleteOutputColumn(int outputID, int outputColumnID)
		{
			bool cancel;
			ErrorSupport.FireError(-1071611880, out cancel);
			throw new PipelineComponentHResultException(-1071611880);
		}

		/// <summary>
		/// Sets an output column data type and its properties.
		/// </summary>
		/// <param name="outputID">Output ID.</param>
		/// <param name="outputColumnID">Output column index.</param>
		/// <param name="dataType">DTS data type.</param>
		/// <param name="length">Length.</param>
		/// <param name="precision">Precision.</param>
		/// <param name="scale">Scale.</param>
		/// <param name="codePage">Code page.</param>
		public override void SetOutputColumnDataTypeProperties(int outputID,
			int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
		{
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection
				.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType
				, length, precision, scale, codePage);
		}
		#endregion

		#region Helper functions
		/// <summary>
		/// Get field data.
		/// </summary>
		/// <param name="buffer">Pipeline buffer.</param>
		/// <param name="idx">Column index.</param>
		/// <returns>Field data.</returns>
		private object GetFieldData(PipelineBuffer buffer, int idx)
		{
			object val = DBNull.Value;
			if (buffer.IsDbNull(idx))
				return val;

			val = buffer[idx];
			BlobColumn blob = val as BlobColumn;
			if (null != blob)
			{
				switch (blob.ColumnInfo.DataType)
				{
					case DataType.DT_IMAGE: //varbinary
						// Binary blobs are passed on as Base64 strings. Text blobs are read as
						// strings. Any other blob type fails the row.
						val = Convert.ToBase64String(blob.GetBlobData(0, (int)blob.Length));
						break;
					case DataType.DT_TEXT: //text
						val = System.Text.Encoding.GetEncoding(blob.ColumnInfo.CodePage).GetString(blob.GetBlobData(0, (int)blob.Length));
						break;
					case DataType.DT_NTEXT: //ntext
						val = System.Text.Encoding.Unicode.GetString(blob.GetBlobData(0, (int)blob.Length));
						break;
					default:
						throw new Exception("SSISPlus component does not handle Blob type...");
				}
			}

			return val;
		}

		/// <summary>
		/// Create a record.
		/// </summary>
		/// <param name="buffer">Pipeline buffer.</param>
		private void InserRecord(PipelineBuffer buffer)
		{
			// The same m_record is reused for every row. initValue resets it to the table
			// defaults, so fields that are not mapped do not carry over values from the previous
			// row.
			m_record.Call("initValue");

			Hashtable data = GetRowData(buffer);
			foreach (DictionaryEntry pair in data)
				m_record[(string)pair.Key] = pair.Value;

			// With an insert list the row is only queued here, yet it still counts as written in
			// ProcessInput.
			if(null != m_recordInsertList) m_recordInsertList.Call("add", m_record.Wrapped);
			else m_record.Call("insert");
		}

		/// <summary>
		/// Update a record.
		/// </summary>
		/// <param name="buffer">Pipeline buffer.</param>
		private void UpdateRecord(PipelineBuffer buffer)
		{
			Hashtable data = GetRowData(buffer);

			object recId = data[Consts.RecIdField];
			if (null == recId)
				throw new Exception(string.Format(Res.Common.FailedGetField_1P, Consts.RecIdField));

			// select forupdate runs inside this TTS block. Any failure aborts the block and is
			// rethrown, so the row-disposition handling in ProcessInput still sees the error.
			m_ax.TTSBegin();
			try
			{
				m_record.Call("initValue");
				// string.Format fills only {0}. %1 stays in the statement for the record's own
				// table. For example, recId 5637144576 gives "select forupdate * from %1 where
				// %1.recid == 5637144576".
				m_record.ExecuteStmt(string.Format(Consts.SelectUpdateStmt_1P, recId));

				// A RecId that matches no row is treated as a row failure, not skipped silently.
				if (!m_record.Found)
					throw new Exception(String.Format(Res.AxDestination.RecordNotFound_1P, recId));

				foreach (DictionaryEntry pair in data)
					m_record[(string)pair.Key] = pair.Value;

				m_record.Call("update");

				m_ax.TTSCommit();
			}
			catch
			{
				m_ax.TTSAbort();
				throw;
			}
		}

		/// <summary>
		/// Get row data.
		/// </summary>
		/// <param name="buffer">Pipeline buffer.</param>
		private Hashtable GetRowData(PipelineBuffer buffer)
		{
			Hashtable data = new Hashtable();
			foreach (DictionaryEntry pair in m_columns)
			{
				string key = (string)pair.Key;
				object val = GetFieldData(buffer, (int)pair.Value);

				Int32 arraySize = (Int32)m_types[key];

				// The RecId column is normalised to the connection's spelling and converted to
				// Int64, whatever case it has in the input.
				if (key.Equals(Connection.Consts.RecId, StringComparison.OrdinalIgnoreCase))
				{
					key = Connection.Consts.RecId;
					val = Convert.ToInt64(val);
				}

				// Fields with an ArraySize greater than 1 take a comma-separated value and spread
				// it over the numbered elements. For example, "a,,c" sets KEY#1 to "a" and KEY#3
				// to "c". Empty parts are skipped, so those elements keep their current value. A
				// null value gives an empty string, so no element is set.
				if (arraySize == 1)
				{
					data[key] = val;
				}
				else
				{
					string[] values = val.ToString().Split(',');
					for (int i = 0, icount = values.Length; i < icount; i++)
					{
						if (!String.IsNullOrEmpty(values[i]))
						{
							string key2 = String.Format("{0}#{1}", key, i + 1);
							data[key2] = values[i];
						}
					}
				}
			}

			return data;
		}

		/// <summary>
		/// Test whether the table is buffered
		/// </summary>
		/// <param name="tableId">Table id</param> 
		/// <returns>true if the table is buffered</returns>
		private bool IsTableBuffered(int tableId)
		{
			bool ret = false;
			// The helper object is disposed even when the call inside fails.
			using (var tableBuffered = m_ax.CreateAxaptaObject("SysDataDictionaryTableStaticsDevUtilCachedTable", new object[] { tableId }))
			{
				try
				{
					// Any failure in this check makes the table count as not buffered, which means
					// an insert list will be used.
					ret = (bool)tableBuffered.Call("isFindSingleBuffered");
				}
				catch { } // Ignore - the table is then treated as not buffered.
			}
			return ret;
		}
		#endregion
	}
}

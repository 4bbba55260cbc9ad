/*
 * Writes rows from an SSIS data flow into pages of an IConnection connection, creating, updating
 * or deleting records in batches. At design time ProvideComponentProperties defines the Page,
 * Action and BatchSize properties, one input and an error output. ReinitializeMetaData reads the
 * chosen page's fields into external metadata columns. At run time AcquireConnections opens the
 * connection and PreExecute resolves buffer column indexes. ProcessInput then turns each row into
 * a string and hands every BatchSize strings to HandleFiles. HandleResults walks back over the
 * batch's rows, stores each returned key and counts, redirects or fails the rows whose key came
 * back empty.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.Dynamics.Nav;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [DataFlowDynamic, ComVisible(false), EditorBrowsable(EditorBrowsableState.Never)]
    [SpecialColumn("Id", true)]
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "Dynamics.NavDestination.Icon.ico", LocalizationType = typeof(NavDestination))]
	public class NavDestination : PipelineComponentEx, ITableNamesProvider
	{
        /// <summary>
        /// Set only by AcquireConnections once Connect has succeeded, and cleared by
        /// ReleaseConnections; Validate and ReinitializeMetaData treat null as not connected.
        /// </summary>
        protected IConnection m_connection;
        private ComponentHelper helper;
        /// <summary>
        /// Cache key for GetTables; while it matches, the stored tables list is returned without
        /// opening a connection.
        /// </summary>
        private string lastAdapter = string.Empty;
        private List<string> tables;
        /// <summary>
        /// Input column name mapped to buffer index, built in PreExecute and dropped in
        /// PostExecute; BufferToString uses it as Key and Value.
        /// </summary>
        private Hashtable columnList;
        /// <summary>
        /// One builder reused for every row's string; BufferToString resets its length before each
        /// row.
        /// </summary>
        private StringBuilder s_cols;
        private int col_id = -1;
        /// <summary>
        /// Buffer index of the error status column; HandleResults writes keys only when it is not
        /// -1.
        /// </summary>
        private int col_status = -1;

        /// <summary>
        /// Chooses which connection call HandleFiles makes and which page fields
        /// ReinitializeMetaData exposes.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            Update,
            Delete
        }
        /// <summary>
        /// Names of the runtime connection and custom properties, shared by
        /// ProvideComponentProperties, Initialize and the property getters.
        /// </summary>
        internal static class Consts
        {
            public const string NavConnection = "DYNAMICS-NAV";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string Page = "DestinationPage";
            public const string Action = "Action";
            public const string BatchSize = "BatchSize";
            /// <summary>
            /// For Delete, only the page field with this name, compared case-insensitively, becomes
            /// an external column.
            /// </summary>
            public const string Key = "Key";
            public const string ErrorId = "Id";
        }

        public NavDestination()
        {
            helper = new ComponentHelper(this);
        }
        #region PipelineComponet

        public override void Initialize()
        {
            base.Initialize();

            // With no custom properties, ProvideComponentProperties has not run yet, so there are
            // no properties to attach converters to.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                helper.SetComponentObjectReference();
                helper.GetProperty(Consts.DtsComponentDesigner).Value = GetComponentObjectReference();
                // Re-attaches the converters ProvideComponentProperties set, so a loaded component
                // gets the page editor and the enum list again.
                helper.GetProperty(Consts.Page).TypeConverter = Utils.GetTableEditor();
                IDTSCustomProperty100 adapterProperty = helper.GetProperty(Consts.Action);
                // When Action is missing from the collection, no converter is set.
                if (adapterProperty != null)
                    adapterProperty.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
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
				// Built with the culture from the component's LocaleID, which the wrapper receives
				// for its conversions.
				PipelineBufferWS bufferWs = new PipelineBufferWS(buffer, System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
				System.Collections.ArrayList bufferList = new System.Collections.ArrayList();
                ActionTypes table = this.Action;
				int batchSize = this.BatchSize;

				// Each time BatchSize strings have been collected, the batch is sent, and
				// HandleFiles clears the list. With BatchSize 500 and 1200 rows, the calls cover
				// 500, 500 and, after the loop, 200 rows.
				while(buffer.NextRow())
				{
                    bufferList.Add( BufferToString(table, bufferWs));
					// The batch is sent while the buffer still sits on its last row, which
					// HandleResults relies on when it rewinds.
					if (bufferList.Count >= batchSize)
						HandleFiles(buffer, bufferList);
				}

				// Flushes the rest; HandleFiles returns at once for an empty list.
				HandleFiles(buffer, bufferList);
			}
			catch (Exception ex)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex, null));
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

        public override DTSValidationStatus Validate()
		{
            helper.VerifyLicensed();
			DTSValidationStatus status = base.Validate();
			// A corrupt result from the base class stops the checks below.
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			// ProvideComponentProperties creates exactly one input and one error output, and the
			// overrides in NavDesable refuse to add or remove any.
			if (ComponentMetaData.InputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (ComponentMetaData.OutputCollection.Count != 1)
			{
				bool cancel;
				ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, 1);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			// check error output
			int outputID = -1;
			int outputColumnID = -1;
			if (!GetErrorOutputInfo(ref outputID, ref outputColumnID))
			{
				bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel,
                    ComponentMetaData.InputCollection[0].ID);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

            // Check destination page.
            if (String.IsNullOrEmpty(Page))
			{
				bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.NavDestination.PageNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

            // If there is no connected component upstream, validation of external metadata has to be forced externally
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata &&
                ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            // Check if any column is mapped.
            if (input.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }

			return status;
		}

		public override void PreExecute()
		{
			base.PreExecute();

			IDTSInput100 input = ComponentMetaData.InputCollection[0];
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

			// The error status index found here decides whether HandleResults writes keys back
			// into the buffer.
			this.col_id = helper.GetColumnBufferIndex(input.Buffer, output, NavDestination.Consts.ErrorId);
			this.col_status = helper.GetColumnBufferIndex(input.Buffer, output, ComponentHelper.Consts.ErrorStatus);

			// Must run before ProcessInput, because BufferToString enumerates this map for every
			// row.
			columnList = helper.GetInputColumnsIndex(input);

			s_cols = new StringBuilder();
		}

		public override void PostExecute()
		{
			base.PostExecute();
            // Resets the run state so that a later execution depends on a fresh PreExecute.
            col_id      = -1;
            col_status  = -1;
			columnList  = null;
			s_cols      = null;
        }
        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection100 runtimeConnection;
            IDTSConnectionManager100 connectionManager;

            // A second acquire without a release is reported as an error instead of replacing the
            // open connection.
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            try
            {
                // Indexing by name throws when no runtime connection has that name, and that is
                // reported as a missing connection.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[NavDestination.Consts.NavConnection];
            }
            catch (Exception)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel,
                    NavDestination.Consts.NavConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            connectionManager = runtimeConnection.ConnectionManager;
            if (connectionManager == null)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel,
                    (object)runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // Connects before assigning, so m_connection is set only for an open connection;
                // failures go to HandleAcquireConnectionError.
                IConnection connection = (IConnection)connectionManager.AcquireConnection(null);
                connection.Connect();
                m_connection = connection;
            }
            catch (Exception ex)
            {
                helper.HandleAcquireConnectionError(ex);
            }
        }
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }
		

		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();

			// Clears earlier metadata so the component always starts with exactly the set defined
			// below.
			this.RemoveAllInputsOutputsAndCustomProperties();
			ComponentMetaData.ValidateExternalMetadata = true;

            helper.SetDescriptionAndContactInfo(Res.NavDestination.Description);

            // define connection
            helper.SetRuntimeConnection(Consts.NavConnection, Res.NavDestination.ConnectionDescription);

            // define component properties
            helper.SetComponentObjectReference();
            ComponentMetaData.CustomPropertyCollection.NewHidden(Consts.DtsComponentDesigner, GetComponentObjectReference());

            // Page starts as an empty string, which Validate reports as broken until a page is
            // chosen.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Page, Res.NavDestination.PageDescription, string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT)
                .TypeConverter = Utils.GetTableEditor();
            {
                // Action defaults to Create; the enum's type name is its converter, so the editor
                // offers Create, Update and Delete.
                IDTSCustomProperty100 actionProperty = ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.NavDestination.ActionDescription,
                    ActionTypes.Create);
                actionProperty.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            }            
            
            // Rows per connection call; the BatchSize getter casts this value back to int.
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.NavDestination.BatchSizeDescription, 500);

            // buffer input
            IDTSInput100 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.NavDestination.InputName;
            // Marks the input as having side effects, so the data flow keeps the destination even
            // though nothing reads from it downstream.
            input.HasSideEffects = true;
			input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorOrTruncationOperation = Res.NavDestination.Operation;
			// Failing rows fail the component by default. HandleResults throws for this
			// disposition and redirects for RD_RedirectRow. For any other disposition it only
			// leaves the row uncounted.
			input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            ComponentMetaData.UsesDispositions = true;
            AddErrorOutput(Res.NavDestination.ErrorOutput, input.ID, 1);

			// After the collections were cleared, the error output added above is the only output,
			// so it is at index 0.
			IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            var obj = output.OutputColumnCollection.New();
            // Receives the key returned for each row, up to 4000 wide characters; an empty value
            // marks a failed row.
            obj.Name = ComponentHelper.Consts.ErrorStatus;
            obj.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 4000, 0, 0, 0);
			helper.AddErrorDescriptionToErrorOutput(output);

		}

		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

            var page = Page;
            // Field metadata can be read only with a page chosen and a connection open.
            if(String.IsNullOrEmpty(page))
                throw new PipelineComponentHResultException(Res.NavDestination.PageNotSpecified, -1071628250);

            if(m_connection == null)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

            IPageField[] columns = m_connection.GetPageFields(page);
            ActionTypes at = this.Action;
            var list = new List<RefreshColumn>();

            foreach( IPageField col in columns)
			{
                // Create and Update expose every page field, while Delete keeps only the Key
                // field. A page with fields No, Name and Key therefore yields just Key.
                switch (at)
                {
                    case ActionTypes.Create:
                    case ActionTypes.Update:
                        break;
                    case ActionTypes.Delete:
                        if (!String.Equals(col.Name, Consts.Key, StringComparison.OrdinalIgnoreCase))
                            continue;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, at));
                }

                list.Add(new RefreshColumn
                {
                    Name = col.Name,
                    DataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)col.FieldType,
                    Length = col.Length,
                    Precision = col.Precision,
                    Scale = col.Scale,
                    CodePage = 0
                });
			}

            helper.RefreshExternalColumns(list, true);
		}
		#endregion // PipelineComponet

		#region ITableNamesProvider Members

		string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
		{
			// The key joins the first runtime connection's manager ID with the action, as in
			// "{id}_Update". Changing either one reloads the list.
			string currentAdapter = string.Format("{0}_{1}"
				, ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID.ToString()
				, this.Action);

            if (currentAdapter == lastAdapter)
            {
                return this.tables.ToArray();
            }

            List < string > tables = new List<string>();

			// Pages are read through the connection manager passed in, on a separate connection
			// that is opened and closed here, not through m_connection.
			var cico = (IConnection) connectionManager.AcquireConnection(null);
            cico.Connect();
            try
            {
                tables.AddRange(cico.GetPages());
                // Sorted for display; the cache is updated only after GetPages has succeeded, so a
                // failure leaves the previous cache in place.
                tables.Sort();

                this.tables = tables;
                lastAdapter = currentAdapter;
            }
            finally
            {
                cico.Close();
            }

            return tables.ToArray();
		}

		#endregion

        #region NavDesable

        /// <summary>
        /// The metadata shape is fixed. Each structural change in this region is refused with a
        /// fired error and an HRESULT exception.
        /// </summary>
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611890, out cancel);
            throw new PipelineComponentHResultException(-1071611890);
        }

		public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611888, out cancel);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

		public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

		public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611879, out cancel);
            throw new PipelineComponentHResultException(-1071611879);
        }

		public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(-1071611880, out cancel);
            throw new PipelineComponentHResultException(-1071611880);
        }

		public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
			// Applies the requested data type to an existing output column, which lets the status
			// column be resized.
			ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID)
				.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion // NavDesable

        #region Properties
        [Browsable(false)]
        public static string ComponentDescription { get { return global::Res.NavDestination.Description; } }

        [Browsable(false)]
        public static string ComponentDisplayName { get { return global::Res.NavDestination.DisplayName; } }

        internal string Page
        {
            // Returns an empty string when Page has no value, which Validate and
            // ReinitializeMetaData reject.
            get { return helper.GetPropertyAsString(Consts.Page, string.Empty); }
        }

        internal int BatchSize
        {
            get { return (int)helper.GetProperty(Consts.BatchSize).Value; }
        }

        internal ActionTypes Action
        {
            get
            {
                // Falls back to Create when the property is absent or its value cannot be cast to
                // ActionTypes.
                ActionTypes value = ActionTypes.Create;
                try
                {
                    value = (ActionTypes)helper.GetProperty(Consts.Action).Value;
                }
                catch (Exception)
                {
                }

                return value;
            }
        }
        #endregion // Properties

        #region Helpers

        private string GetColumnValue(PipelineBufferWS buffer, int index)
        {
            string value = string.Empty;
            // A NULL column becomes an empty string in the row sent to the connection.
            if (buffer.IsNull(index))
                return value;

            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType type = buffer.GetColumnType(index);
            // Timestamps are formatted with a fixed format string instead of the buffer's culture;
            // all other types go through the wrapper's GetString.
            if (type == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP)
                value = buffer.Wrapped.GetDateTime(index).ToString("DATE_FORMAT_PLACEHOLDER");
            else
                value = buffer.GetString(index);

            return value;
        }

        private string GetComponentObjectReference()
        {
            // The value stored in the hidden DtsComponentDesigner property.
            return "COMPONENT_OBJECT_REFERENCE_PLACEHOLDER";
        }

        private string BufferToString(ActionTypes action, PipelineBufferWS buffer)
        {
            // Empties the shared builder so one row's text never carries into the next.
            s_cols.Length = 0;

            switch (action)
            {
                case ActionTypes.Create:
                case ActionTypes.Update:
                    // Each mapped column is appended as name, ValueSeparator, value,
                    // ColumnSeparator. For example, No=10 followed by a null Name gives
                    // "No{VS}10{CS}Name{VS}{CS}", in the Hashtable's enumeration order.
                    foreach (DictionaryEntry entry in columnList)
                    {
                        s_cols.Append(string.Format("{0}{1}{2}{3}", entry.Key, WelreRio.Dynamics.Nav.Connection.Consts.ValueSeparator,
                            GetColumnValue(buffer, (int)entry.Value), WelreRio.Dynamics.Nav.Connection.Consts.ColumnSeparator));
                    }
                    break;
                case ActionTypes.Delete:
                    // For Delete, only the first map entry's raw buffer value is appended, and
                    // that value is used as the record key.
                    foreach (DictionaryEntry entry in columnList)
                    {
                        s_cols.Append(buffer[(int)entry.Value]);
                        break;
                    }
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
            }

            return s_cols.ToString();
        }

        private void HandleFiles(PipelineBuffer buffer, ArrayList bufferList)
        {
            int count = bufferList.Count;
            if (count <= 0)
                return;

            // Keeps input order, so entry i belongs to the i-th row of the batch when
            // HandleResults walks the buffer.
            string[] rows = (string[])bufferList.ToArray(typeof(string));
            ActionTypes action = this.Action;
            switch (action)
            {
                case ActionTypes.Create:
                    // The returned array is matched to the batch rows by position; an empty entry
                    // marks that row as failed.
                    string[] created = m_connection.CreateMultiple(Page, rows);
                    HandleResults(buffer, created);
                    break;
                case ActionTypes.Update:
                    string[] updated = m_connection.UpdateMultiple(Page, rows);
                    HandleResults(buffer, updated);
                    break;
                case ActionTypes.Delete:
                    string page = Page;
                    // Deletes one key at a time. A failed delete blanks its entry, so
                    // HandleResults reports that row, while a successful one keeps its key as the
                    // status.
                    for (int i = 0; i < count; i++)
                    {
                        string key = rows[i];
                        if (!m_connection.Delete(page, key))
                            rows[i] = string.Empty;
                    }
                    HandleResults(buffer, rows);
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
            }

            // Empties the list so ProcessInput starts the next batch fresh and never resends rows.
            bufferList.Clear();
        }

        private void HandleResults(PipelineBuffer buffer, string[] keys)
        {
            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            int count = keys.Length;
            StringBuilder errors = new StringBuilder();

            try
            {
                // Moves back from the batch's last row to its first: with count 500 and CurrentRow
                // 999, it lands on row 500.
                buffer.CurrentRow -= count - 1;
            }
            catch
            {
                // If the relative move throws, it uses the last count rows of the buffer instead,
                // which matches the final flush after NextRow has run past the end.
                buffer.CurrentRow = buffer.RowCount - count;
            }

            for (int i = 0; i < count; i++)
            {
                string key = keys[i];
                // 1 marks a failed row and -1 a written row; the same code is passed to
                // DirectErrorRow.
                int errorCode = string.IsNullOrEmpty(key) ? 1 : -1;
                if (errorCode == 1)
                    errors.AppendLine(string.Format(Res.Common.RowError_1P, buffer.CurrentRow + 1));

                if (col_status != -1)
                    buffer[col_status] = key;

                if (errorCode == -1)
                    IncrementRowsWritten(1);

                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                    buffer.DirectErrorRow(output.ID, errorCode, -1);

                // Advances to the next row of the batch; after the loop the buffer sits one row
                // past the batch.
                buffer.NextRow();
            }

            try
            {
                // Steps back onto the batch's last row, so the NextRow in ProcessInput continues
                // with the row that follows it.
                buffer.CurrentRow--;
            }
            catch
            {
            }

            // Throws only after every row's status has been written, so the message lists all
            // failing rows of the batch together.
            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errors.Length > 0)
                throw new Exception(errors.ToString());
        }

        #endregion // Helpers
    }
}

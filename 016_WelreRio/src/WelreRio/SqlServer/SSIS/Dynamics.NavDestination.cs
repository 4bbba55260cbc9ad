/*
 * Writes rows from an SSIS data flow to a named page through the custom connection, creating,
 * updating or deleting records. At design time the component builds its properties, its input and
 * an error output. It fills the external columns from the page's fields and lists the available
 * pages for the page editor. At run time AcquireConnections opens the connection and PreExecute
 * caches buffer indexes. ProcessInput then turns each row into a string, collects rows into
 * batches of BatchSize, and sends each batch. ApplyResults walks the buffer back over the batch
 * rows, writes each returned value into the Id column, and either counts the row as written or
 * records a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Synchronous destination whose single error output shares the input buffer, so results and
    /// error descriptions are written into the input rows themselves. Its structure is fixed: input
    /// and output insertions and deletions are refused.
    /// </summary>
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Attributes.SpecialColumn(NavDestination.Consts.ErrorId, true)]
    [DtsPipelineComponent(ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.Destination, IconResource = "Dynamics.NavDestination.Icon.ico", LocalizationType = typeof(NavDestination))]
    [Attributes.DataFlowDynamic]
    public class NavDestination : PipelineComponentEx, ITableNamesProvider
    {
        #region Public enums

        public enum ActionTypes
        {
            Create,
            Update,
            Delete
        };

        #endregion

        #region Public constants

        internal static class Consts
        {
            public const string NavConnection = "DYNAMICS-NAV";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string Page = "DestinationPage";
            public const string Action = "Action";
            public const string BatchSize = "BatchSize";
            public const string Key = "Key";
            public const string ErrorId = "Id";
        }

        #endregion

        /// <summary>
        /// Opened by AcquireConnections and closed and cleared by ReleaseConnections.
        /// ReinitializeMetaData and ProcessBatch call through it without checking it again.
        /// </summary>
        protected WelreRio.Dynamics.Nav.IConnection m_connection = null;

        /// <summary>
        /// Cache key for m_pages, built from the connection manager ID and the action; it starts
        /// empty, so the first GetTables call always loads the page list.
        /// </summary>
        private string m_pagesKey = string.Empty;
        private ComponentHelper m_helper;
        /// <summary>
        /// Buffer indexes of the error output's ErrorDescription and Id columns, set in PreExecute;
        /// -1 means the column was not found, and result writing is then skipped.
        /// </summary>
        private int m_errorColumnIndex = -1;
        private int m_resultColumnIndex = -1;
        private List<string> m_pages;
        /// <summary>
        /// Maps each input column name (the key) to its buffer index (the value); BuildRow uses the
        /// names as element tags.
        /// </summary>
        private Hashtable m_inputColumns;
        /// <summary>
        /// Reused for every row so BuildRow does not allocate a new builder each time; it exists
        /// only between PreExecute and PostExecute.
        /// </summary>
        private StringBuilder m_rowBuilder;

        #region Custom property accessors

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.NavDestination.Description; }
        }

        [System.ComponentModel.Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.NavDestination.DisplayName; }
        }

        internal string Page
        {
            get { return m_helper.GetPropertyAsString(Consts.Page); }
        }

        internal int BatchSize
        {
            get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
        }

        internal ActionTypes Action
        {
            get
            {
                // Falls back to Create when the property is missing or its value cannot be cast,
                // so callers always get a usable action.
                var a = ActionTypes.Create;
                try
                {
                    a = (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
                }
                catch { }
                return a;
            }
        }

        #endregion



        #region Constructor

        public NavDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        #endregion

        #region Design time events
        /// <summary>
        /// Runs on load at design and run time; it refreshes the stored assembly name and
        /// reattaches the editors for the page and action properties.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // No custom properties means ProvideComponentProperties has not run yet, so there is
            // nothing to update.
            if (ComponentMetaData.CustomPropertyCollection.Count == 0)
                return;

            try
            {
                m_helper.SetComponentObjectReference();

                // refresh reselect component reference
                m_helper.GetProperty("ReselectComponent").Value = GetReselectComponent();

                // format pages property
                m_helper.GetProperty(Consts.Page).TypeConverter = Utils.GetTableEditor();

                var ap = m_helper.GetProperty(Consts.Action);
                if (ap != null)
                    ap.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            }
            catch (ApplicationException ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
                // Ignore exception because this code may be executed in run-time, so, Context is not available.
            }
        }

        /// <summary>
        /// Builds the component from scratch: one runtime connection, hidden and visible custom
        /// properties, one input, and an error output holding an Id column and an error description
        /// column.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            base.RemoveAllInputsOutputsAndCustomProperties();
            this.ComponentMetaData.ValidateExternalMetadata = true;

            m_helper.SetDescriptionAndContactInfo(Res.NavDestination.Description);

            // add connection
            m_helper.SetRuntimeConnection(Consts.NavConnection, Res.NavDestination.ConnectionDescription);

            // set reselect component and define hidden property for that purpose
            m_helper.SetComponentObjectReference();
            ComponentMetaData.CustomPropertyCollection.NewHidden("ReselectComponent", GetReselectComponent());

            // add custom properties
            ComponentMetaData.CustomPropertyCollection.New(Consts.Page, Res.NavDestination.PageDescription, string.Empty, DTSCustomPropertyExpressionType.CPET_NOTIFY, DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
            // Action defaults to Create, and BatchSize to 500 rows per call to the connection.
            ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.NavDestination.ActionDescription, ActionTypes.Create, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.NavDestination.BatchSizeDescription, 500, DTSCustomPropertyExpressionType.CPET_NONE, DTSPersistState.PS_DEFAULT);

            // Add the InputCollection and its Input
            var input = ComponentMetaData.InputCollection.New();
            input.Name = Res.NavDestination.InputName;
            // Marks the input as having side effects, so the pipeline keeps this component even
            // though no downstream path reads from it.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;

            // configure error output
            input.ErrorOrTruncationOperation = Dts.ERR_COLUMNARYLOOKUP_SHORT;
            // Failed rows stop the component by default; ApplyResults reads this disposition to
            // decide whether to throw or redirect.
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            ComponentMetaData.UsesDispositions = true;
            base.AddErrorOutput(Res.NavDestination.ErrorOutput, input.ID, 1);

            var output = ComponentMetaData.OutputCollection[0];

            // Receives the value the connection returns for each row (for a delete, the key); an
            // empty value marks the row as failed. Its length of 4000 characters bounds what can
            // be stored.
            var error = output.OutputColumnCollection.New();
            error.Name = Consts.ErrorId;
            error.SetDataTypeProperties(DataType.DT_WSTR, 4000, 0, 0, 0);
            m_helper.AddErrorDescriptionToErrorOutput(output);
        }

        /// <summary>
        /// Requires a page name and an open connection. It reads the page's fields and turns them
        /// into external columns; for a delete, only the key field is kept.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            var page = Page;
            if (string.IsNullOrEmpty(page))
                throw new PipelineComponentHResultException(Res.NavDestination.PageNotSpecified, -1071628250);
            if (m_connection == null)
                throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);
            var pageFields = m_connection.GetPageFields(page);
            var action = Action;

            List<RefreshColumn> refreshColumns = new List<RefreshColumn>();
            for (int i = 0, count = pageFields.Length; i < count; i++)
            {
                var field = pageFields[i];
                switch (action)
                {
                    case ActionTypes.Create:
                    case ActionTypes.Update:
                        break;
                    case ActionTypes.Delete:
                        // Field names are compared case-insensitively, so a field named "KEY" or
                        // "key" is kept for a delete just as the exact name is.
                        if (!field.Name.Equals(WelreRio.Dynamics.Nav.IPage.Field.Key, StringComparison.OrdinalIgnoreCase))
                            continue;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
                }
                refreshColumns.Add(new RefreshColumn()
                {
                    Name = field.Name,
                    DataType = (DataType)field.FieldType,
                    Length = field.Length,
                    Precision = field.Precision,
                    Scale = field.Scale,
                    CodePage = 0
                });
            }
            // RefreshExternalColumns rebuilds the external metadata from this list, and the true
            // argument is passed through to it.
            m_helper.RefreshExternalColumns(refreshColumns, true);
        }
        /// <summary>
        /// Fills the page picker. A new connection is opened and closed for each call that misses
        /// the cache, and the result is sorted by name.
        /// </summary>
        string[] ITableNamesProvider.GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm)
        {

            // The action is part of the key, so changing it forces a reload even when the
            // connection manager is unchanged.
            var key = string.Format("{0};{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, Action);
            if (key == m_pagesKey)  //while it is possible for the selected connectionmanagerID to be valid for both src and dst components but providing different results. At this the connectionmanagerID alone is not enough
                return m_pages.ToArray();

            List<string> data = new List<string>();
            var conn = (WelreRio.Dynamics.Nav.IConnection)cm.AcquireConnection(null);
            conn.Connect();
            try
            {
                data.AddRange(conn.GetPages());
                data.Sort();
                m_pages = data;
                m_pagesKey = key;
            }
            finally
            {
                conn.Close();
            }
            return data.ToArray();
        }

        #endregion

        #region Run time events
        /// <summary>
        /// This and the following overrides reject every change to the inputs, outputs and output
        /// columns by firing an error and throwing its code.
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

        /// <summary>
        /// Output column data types may still be changed; the call is passed directly to the named
        /// column.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            ComponentMetaData.OutputCollection.GetObjectByID(outputID).OutputColumnCollection.GetObjectByID(outputColumnID).SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Checks in order: licensing, base validation, exactly one input and one output, an error
        /// output, a page name, external columns when connected, and at least one mapped input
        /// column. The first failure decides the result.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            m_helper.VerifyLicensed();

            var status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;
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

            // custom error input
            var input = ComponentMetaData.InputCollection[0];
            var errorInputID = -1;
            var errorOutputId = -1;

            // Without the error output, ApplyResults would have no Id or ErrorDescription columns
            // to write to, so the component is reported as corrupt.
            if (!GetErrorOutputInfo(ref errorInputID, ref errorOutputId))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, input.ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(Page))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Res.NavDestination.PageNotSpecified);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Missing external columns are reported only when a connection is open and validation
            // of external metadata is on; the designer then refreshes them.
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata)
                // external columns must be present
                if (input.ExternalMetadataColumnCollection.Count == 0) return DTSValidationStatus.VS_NEEDSNEWMETADATA;

            // custom input columns
            var vInput = ComponentMetaData.InputCollection[0];
            if (vInput.InputColumnCollection.Count == 0)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, string.Format(Res.Common.ColumnsNotMapped_1P, vInput.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// Looks up the error output column indexes in the input buffer and the column map, so the
        /// per-row code does no metadata lookups.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();
            var inp = ComponentMetaData.InputCollection[0];
            var outp = ComponentMetaData.OutputCollection[0];
            m_errorColumnIndex = m_helper.GetColumnBufferIndex(inp.Buffer, outp, "ErrorDescription");
            m_resultColumnIndex = m_helper.GetColumnBufferIndex(inp.Buffer, outp, Consts.ErrorId);
            m_inputColumns = m_helper.GetInputColumnsIndex(inp);
            m_rowBuilder = new StringBuilder();
        }

        /// <summary>
        /// Clears the run-time caches so nothing from one execution carries into the next.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();
            m_errorColumnIndex = -1;
            m_resultColumnIndex = -1;
            m_inputColumns = null;
            m_rowBuilder = null;
        }

        public override void AcquireConnections(object transaction)
        {
            // A connection that is already open is treated as an error instead of being replaced.
            if (m_connection != null)
            {
                bool cancel;
                ErrorSupport.FireError(-1071636470, out cancel);
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 connection;

            try {
                connection = ComponentMetaData.RuntimeConnectionCollection[Consts.NavConnection];
            } catch (Exception) {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out cancel, Consts.NavConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }
            var cm = connection.ConnectionManager;
            if (cm == null) {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out cancel, connection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }
            try {
                var c = (WelreRio.Dynamics.Nav.IConnection)cm.AcquireConnection(null);
                c.Connect();
                m_connection = c;
            } catch (Exception ex) {
                m_helper.HandleAcquireConnectionError(ex);
            }
        }

        /// <summary>
        /// Safe to call when nothing was acquired; the field is cleared so AcquireConnections can
        /// run again.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        #endregion

        /// <summary>
        /// Each buffer is handled on its own: the final ProcessBatch after the loop sends the
        /// remaining rows, so a batch never spans two buffers. Any failure, including one raised by
        /// ApplyResults, is reported and rethrown as a component failure.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {

            base.ProcessInput(inputID, buffer);

            // send rows in batches
            try
            {
                // Wraps the buffer with the component's locale, presumably so that values are
                // converted to strings using that culture.
                var pipelineBufferWS = new PipelineBufferWS(buffer, System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                var command = new ArrayList();
                var action = Action;
                var batchCount = BatchSize;
                while (buffer.NextRow())
                {
                    command.Add(BuildRow(action, pipelineBufferWS));
                    // With BatchSize 500, the batch is sent once row 500 is added; ApplyResults
                    // then leaves the cursor on that row, so NextRow continues at row 501.
                    if (command.Count >= batchCount)
                        ProcessBatch(buffer, command);
                }
                ProcessBatch(buffer, command);
            }
            catch (Exception ex)
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex, null));
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        #region Helper functions

        /// <summary>
        /// Null becomes an empty string. Timestamp values are formatted as year-month-day, a 'T',
        /// then hours, minutes and seconds, with no fractional seconds or time zone. Every other
        /// type is read through the wrapper's GetString.
        /// </summary>
        private string GetColumnValue(PipelineBufferWS inputBuffer, int columnIndex)
        {
            var val = string.Empty;
            if (inputBuffer.IsNull(columnIndex))
                return val;
            var bufferColumnType = inputBuffer.GetColumnType(columnIndex);
            if (bufferColumnType == DataType.DT_DBTIMESTAMP)
            {
                val = inputBuffer.Wrapped.GetDateTime(columnIndex).ToString("yyyy-MM-ddTHH:mm:ss");
            }
            else
            {
                val = inputBuffer.GetString(columnIndex);
            }
            return val;
        }

        private string GetReselectComponent()
        {
            return GetType().Assembly.GetName().ToString();
        }

        /// <summary>
        /// Builds the payload for the buffer's current row. For create and update, each mapped
        /// column becomes a tag pair followed by the connection's column separator. For a delete,
        /// the payload is a single column value.
        /// </summary>
        private string BuildRow(ActionTypes action, PipelineBufferWS buffer)
        {
            // Setting Length to zero empties the reused builder, so values from the previous row
            // are not included.
            m_rowBuilder.Length = 0;
            switch (action)
            {
                case ActionTypes.Create:
                case ActionTypes.Update:
                    {
                        // Hashtable enumeration order is not defined, so the order of the tag
                        // pairs may differ from the order in which the columns were mapped.
                        foreach (DictionaryEntry item in m_inputColumns)
                            m_rowBuilder.Append(string.Format("<{0}>{1}</{0}>{2}", item.Key, GetColumnValue(buffer, (int)item.Value), WelreRio.Dynamics.Nav.Connection.Consts.ColumnSeparator));
                    }
                    break;
                case ActionTypes.Delete:
                    // The loop stops after its first entry, so only one column, the first one the
                    // Hashtable enumerates, supplies the delete key.
                    foreach (DictionaryEntry item in m_inputColumns)
                    {
                        m_rowBuilder.Append(buffer[(int)item.Value]);
                        break;
                    }
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
            }
            return m_rowBuilder.ToString() ;
        }

        /// <summary>
        /// Sends the collected rows in a single call for create and update, or one call per row for
        /// delete. It then writes the results back to the same buffer rows and empties the list so
        /// the next batch starts clean. An empty list does nothing.
        /// </summary>
        private void ProcessBatch(PipelineBuffer buffer, ArrayList batch)
        {
            var rowCount = batch.Count;
            if (rowCount > 0)
            {
                var resultArray = default(string[]);

                var batchArray = (string[])batch.ToArray(typeof(string));
                var action = Action;
                switch (action)
                {
                    case ActionTypes.Create:
                        {
                            resultArray = m_connection.CreateMultiple(Page, batchArray);
                            ApplyResults(buffer, resultArray);
                            break;
                        }
                    case ActionTypes.Update:
                        {
                            resultArray = m_connection.UpdateMultiple(Page, batchArray);
                            ApplyResults(buffer, resultArray);
                            break;
                        }
                    case ActionTypes.Delete:
                        {
                            var page = Page;
                            // Deletes go one at a time. The batch array holds the keys and is
                            // reused as the result array, so a key that was deleted successfully
                            // stays as its own result.
                            for (var i = 0; i < rowCount; i++)
                            {
                                var key = batchArray[i];
                                if (!m_connection.Delete(page, key))
                                {
                                    // An empty entry is what ApplyResults reads as a failed row.
                                    batchArray[i] = string.Empty;
                                };
                            }
                            ApplyResults(buffer, batchArray);
                        }
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                batch.Clear();
            }
        }

        /// <summary>
        /// Expects the cursor to be on the last row of the batch and one result per row, in order.
        /// It moves back to the first row of the batch, then walks forward while writing results.
        /// </summary>
        private void ApplyResults(PipelineBuffer buffer, string[] resultArray)
        {
            var input = ComponentMetaData.InputCollection[0];
            var output = ComponentMetaData.OutputCollection[0];
            var resultLength = resultArray.Length;
            var errorMessagesBuilder = new StringBuilder();

            try
            {
                // With three results and the cursor on row 9, this moves it to row 7, the first
                // row of the batch.
                buffer.CurrentRow -= resultLength - 1;
            }
            catch
            {
                // If the relative move throws, the batch is taken to end at the buffer's last row.
                // For example, with 1200 rows and 200 results, the cursor goes to row 1000.
                buffer.CurrentRow = buffer.RowCount - resultLength;
            }

            for (var resultIndex = 0; resultIndex < resultLength; resultIndex++)
            {
                var result = resultArray[resultIndex];
                // Any non-empty result counts as success (-1); an empty or null result becomes
                // error code 1, which is also passed on to DirectErrorRow.
                var errorResult = string.IsNullOrEmpty(result) ? 1 : -1;
                if (m_resultColumnIndex != -1)
                    buffer[m_resultColumnIndex] = result;
                if (errorResult == -1)
                    IncrementRowsWritten(1);
                else
                    errorMessagesBuilder.AppendLine(string.Format("{0} failed for row {1} of the batch on page {2}.", Action, resultIndex + 1, Page));
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                    buffer.DirectErrorRow(output.ID, errorResult, -1);
                // Each result advances the cursor, so after the loop it sits one row past the end
                // of the batch.
                buffer.NextRow();
            }
            try
            {
                // Steps back onto the last row of the batch, so ProcessInput's next NextRow call
                // resumes with the first row not yet sent; any error from the move is ignored.
                buffer.CurrentRow--;
            }
            catch { }
            // Failure messages are collected for the whole batch and thrown together, after all
            // results have been written and all successes counted.
            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && errorMessagesBuilder.Length > 0)
                throw new Exception(errorMessagesBuilder.ToString());
        }
        #endregion
    }
}

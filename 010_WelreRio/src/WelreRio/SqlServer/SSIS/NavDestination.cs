/*
 * Implements an SSIS data flow destination that writes incoming rows to a page through an
 * IConnection taken from the connection manager registered under Consts.NavConnection.
 * ProvideComponentProperties builds a fixed shape: one input, one error output with Id and
 * ErrorDescription columns, and the Page, Action and BatchSize properties. Validate and the
 * overrides that refuse structural edits keep that shape intact. At run time AcquireConnections
 * opens m_connection, PreExecute caches buffer indices, and ProcessInput turns each row into a
 * record string and sends the records in batches for the chosen action. _HandleResult then walks
 * back over each batch's rows to store results and route failures, and PostExecute and
 * ReleaseConnections clear the shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Diagnostics.CodeAnalysis;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the SSIS pipeline as a destination adapter, with its display
    /// strings coming from the static ComponentDisplayName and ComponentDescription properties of
    /// this same type.
    /// </summary>
    [DtsPipelineComponent(
         ComponentType = ComponentType.DestinationAdapter
        ,IconResource = "Dynamics.NavDestination.Icon.ico"
        ,LocalizationType = typeof(NavDestination)
    )]
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible"
        , Justification = "Only for internal registration purpose")]
    [SuppressMessage("Microsoft.Usage", "CA2218:OverrideGetHashCodeOnOverridingEquals"
        , Justification = "Implements Equals to detect changes in metadata in Accelerated Mode")]
    [Attributes.DataFlowDynamic]
    public class NavDestination : PipelineComponent 
    {
        /// <summary>
        /// Names of the custom properties, the runtime connection and the error output columns; the
        /// same strings are used both when the properties are created and when they are read back,
        /// so a change must be made here only.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string NavConnection = "DYNAMICS-NAV";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string Page = "DestinationPage";
            public const string Action = "Action";
            public const string BatchSize = "BatchSize";
            public const string ErrorDescription = "ErrorDescription";
            public const string Key = "Key";

            // Default error output
            public const string ErrorId = "Id";
        }

        // ENUMS
        public enum ActionTypes
        {
            Create,
            Update,
            Delete
        }

        // VARIABLES
        ComponentHelper m_helper;
        /// <summary>
        /// Opened in AcquireConnections and closed in ReleaseConnections; ProcessInput and
        /// ReinitializeMetaData rely on it being set, and Validate only asks for new metadata when
        /// it is not null.
        /// </summary>
        Dynamics.Nav.IConnection m_connection;
        /// <summary>
        /// Cached sorted page list returned by GetTables, valid while m_prevTablesID matches the
        /// current connection manager and action.
        /// </summary>
        ArrayList m_tables;
        /// <summary>
        /// Maps input column names to buffer indices; it is filled in PreExecute and read by
        /// _NewRecord for every row.
        /// </summary>
        Hashtable m_inputIdx;
        /// <summary>
        /// Reused for every record built by _NewRecord to avoid a new builder per row; it exists
        /// only between PreExecute and PostExecute.
        /// </summary>
        StringBuilder m_sb;

        /// <summary>
        /// Cache key for m_tables in the form connectionManagerID_Action; it starts empty so the
        /// first GetTables call always fetches.
        /// </summary>
        string m_prevTablesID = String.Empty;
        /// <summary>
        /// Buffer indices of the error output columns, resolved in PreExecute; -1 means not
        /// resolved, and _HandleResult skips writing the Id column in that case.
        /// </summary>
        int m_idxErrorDesc = -1;
        int m_idxId = -1;

        // PROPERTIES
        [Browsable(false)]
        [SuppressMessage("Microsoft.Design", "DV1031:PropertiesMustNotReturnArrays"
            , Justification = "Can't avoid this. SSIS requirement.")]
        [SuppressMessage("Microsoft.Design", "DV1032:GetterMustNotBeAmbiguous"
            , Justification = "Introuce the property for documentation purpose only.")]
        public static string ComponentDisplayName
        {
            get { return Res.NavDestination.DisplayName; }
        }

        [Browsable(false)]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays"
            , Justification = "Can't avoid this. SSIS requirement.")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly"
            , Justification = "Design Pattern")]
        [SuppressMessage("Microsoft.Design", "DV1032:GetterMustNotBeAmbiguous"
            , Justification = "Introduce the property for documentation purpose only.")]
        public static string ComponentDescription
        {
            get { return Res.NavDestination.Description; }
        }

        internal string Page
        {
            // Name of the target page chosen in the designer; an empty value makes Validate report
            // the component as broken and ReinitializeMetaData fail.
            get { return m_helper.GetPropertyAsString(Consts.Page); }
        }

        internal int BatchSize
        {
            // Rows collected before a batch is sent; ProcessInput flushes when the count reaches
            // this value, so zero or a negative value sends every row on its own.
            get { return (int)m_helper.GetProperty(Consts.BatchSize).Value; }
        }

        internal ActionTypes Action
        {
            // Falls back to Create when the property cannot be read or cast, so callers always get
            // a value even on metadata that lacks the Action property.
            get
            {
                ActionTypes action = ActionTypes.Create;
                try
                {
                    action = (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
                }
                catch { }

                return action;
            }
        }

        // CONSTRUCTORS
        public NavDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        // METHODS
        public override void Initialize()
        {
            // Runs on every load of the component, re-pointing ComponentObject at the current
            // instance and reattaching designer and type converter strings to the existing
            // properties.
            base.Initialize();

            try
            {
                // A failed license check surfaces as ApplicationException, which the first catch
                // turns into a fired error and a failing HResult; any other exception is swallowed
                // and initialization simply stops.
                m_helper.CheckLicense();

                IDTSCustomProperty90 prop;

                // ComponentObject
                prop = m_helper.GetProperty(Consts.ComponentObject);
                prop.Value = this;

                // DtsComponentDesigner
                prop = m_helper.GetProperty(Consts.DtsComponentDesigner);
                prop.Value = _GetComponentDesigner();

                // Page
                prop = m_helper.GetProperty(Consts.Page);
                prop.TypeConverter = Utils.GetTableEditor();

                // Action
                prop = m_helper.GetProperty(Consts.Action);
                // Action is checked for null before use, unlike the other properties here.
                if (prop != null)
                {
                    prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
                }
            }
            catch (ApplicationException ex)
            {
                bool fCancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel, ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                // Wraps the raw buffer with the component's locale so string reads in
                // _GetBufferValue go through that culture-aware wrapper; the raw buffer is still
                // what gets moved and redirected.
                PipelineBufferWS buffer1 = new PipelineBufferWS(buffer, CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
                ArrayList records = new ArrayList();

                // Action and batch size are read once per buffer instead of per row.
                ActionTypes action = Action;
                int batchSize = BatchSize;

                uint rows_processed = 0;
                // Example with the default 500 and a 1200-row buffer: two batches of 500 are sent
                // inside the loop and the remaining 200 after it; _HandleResult leaves CurrentRow
                // on the last row of each batch, so NextRow continues after it.
                while (buffer.NextRow())
                {
                    records.Add(_NewRecord(action, buffer1));

                    // Process the Update method if we filled the buffer
                    if (records.Count >= batchSize)
                    {
                        // Sending mid-loop relies on the batch being the rows just read, since
                        // _HandleResult walks CurrentRow back over them to record results.
                        rows_processed += _SetupData(buffer, records);
                    }
                }

                // Process any remaining records
                rows_processed += _SetupData(buffer, records);

                // _SetupData returns zero when no records remain, so this final call is harmless
                // when the row count is an exact multiple of the batch size.
                ComponentMetaData.IncrementPipelinePerfCounter(103, rows_processed);
            }
            catch (Exception ex)
            {
                // Also catches the exception _HandleResult throws when rows fail under
                // RD_FailComponent, reporting its text before failing the component.
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, ex.ToString());
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();
            // A corrupt result from the base validation is returned unchanged; other base results
            // are only returned if every check below passes.
            if (status == DTSValidationStatus.VS_ISCORRUPT)
            {
                return status;
            }

            bool fCancel;

            // The overrides that refuse adding or deleting inputs and outputs keep these counts at
            // one; anything else means the metadata was changed outside the component.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out fCancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out fCancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Process / validate error rows and columns
            int inID = -1, outID = -1;
            // Confirms the error output is attached to the single input; the IDs found are not
            // used further here.
            if (!GetErrorOutputInfo(ref inID, ref outID))
            {
                ErrorSupport.FireErrorWithArgs(-939524088, out fCancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (String.IsNullOrEmpty(Page))
            {
                ErrorSupport.FireError(-1071636414, out fCancel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // Asks the designer to call ReinitializeMetaData only when a connection is open,
            // external validation is on and no external columns exist yet.
            if (m_connection != null && ComponentMetaData.ValidateExternalMetadata && ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
            {
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            // ReinitializeMetaData removes every input column, so after it runs this check stays
            // broken until columns are mapped again.
            if (input.InputColumnCollection.Count == 0)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel, String.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 outputError = ComponentMetaData.OutputCollection[0];

            // Resolves where the error output columns live in the input buffer so _HandleResult
            // can write into them by index.
            m_idxErrorDesc = m_helper.GetColumnBufferIndex(input.Buffer, outputError, Consts.ErrorDescription);
            m_idxId = m_helper.GetColumnBufferIndex(input.Buffer, outputError, Consts.ErrorId);

            // Built once per execution; _NewRecord enumerates it for every row.
            m_inputIdx = m_helper.GetInputColumnsIndex(input);

            m_sb = new StringBuilder();
        }

        public override void PostExecute()
        {
            base.PostExecute();

            // Resetting to -1 and null means _HandleResult and _NewRecord cannot use indices left
            // from a previous execution.
            m_idxErrorDesc = -1;
            m_idxId = -1;
            m_inputIdx = null;
            m_sb = null;
        }

        public override void AcquireConnections(object transaction)
        {
            m_connection = null;

            // Obtain the run-time connection manager
            IDTSRuntimeConnection90 runtimeConnection;

            try
            {
                // The indexer throws when no runtime connection has that name, which is reported
                // as a missing connection.
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.NavConnection];
            }
            catch (Exception)
            {
                bool fCancel;
                ErrorSupport.FireErrorWithArgs(-1071611878, out fCancel, Consts.NavConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager90 connectionManager = runtimeConnection.ConnectionManager;
            if (null == connectionManager)
            {
                bool fCancel;
                ErrorSupport.FireErrorWithArgs(-1071611877, out fCancel, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                // The manager must return an object implementing IConnection; a failed cast or
                // Connect is caught below and reported with its message.
                object managedConnection = connectionManager.AcquireConnection(null);
                m_connection = (Dynamics.Nav.IConnection)managedConnection;
                m_connection.Connect();
            }
            catch (Exception ex)
            {
                bool fCancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out fCancel, ex.Message);
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        public override void ReleaseConnections()
        {
            // Safe to call more than once, or when AcquireConnections failed before assigning the
            // connection.
            if (m_connection == null)
            {
                return;
            }

            m_connection.Close();
            m_connection = null;
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Clears any existing metadata first, so this method always produces the same fixed
            // shape.
            base.RemoveAllInputsOutputsAndCustomProperties();

            // Metadata
            ComponentMetaData.ValidateExternalMetadata = true;
            // Needed for the error output created below to receive redirected rows.
            ComponentMetaData.UsesDispositions = true;
            ComponentMetaData.Description = Res.NavDestination.Description;
            ComponentMetaData.ContactInfo = String.Concat(ComponentMetaData.Description, "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;", 0.ToString());

            // Runtime Connections
            IDTSRuntimeConnection90 runtimeConnection;

            // Named after Consts.NavConnection because AcquireConnections looks the connection up
            // by that name.
            runtimeConnection = ComponentMetaData.RuntimeConnectionCollection.New();
            runtimeConnection.Name = Consts.NavConnection;
            runtimeConnection.Description = Res.NavDestination.ConnectionDescription;

            IDTSCustomProperty90 prop;

            // ComponentObject
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            // Stores the live component instance; Initialize sets it again on load.
            prop.Value = this;
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.NavDestination.Description;

            // DtsComponentDesigner
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.DtsComponentDesigner;
            prop.Value = _GetComponentDesigner();
            prop.TypeConverter = "NOTBROWSABLE";

            // Page
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Page;
            prop.Value = String.Empty;
            prop.TypeConverter = Utils.GetTableEditor();
            prop.Description = Res.NavDestination.PageDescription;
            // CPET_NOTIFY lets the page name be set by a property expression.
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            // Action
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.Action;
            prop.Value = ActionTypes.Create;
            prop.TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
            prop.Description = Res.NavDestination.ActionDescription;

            // BatchSize
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.BatchSize;
            // Default number of rows per batch sent to the connection.
            prop.Value = 500;
            prop.Description = Res.NavDestination.BatchSizeDescription;

            // Input
            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.NavDestination.InputName;
            // Marks the input as having side effects, so the pipeline keeps running the component
            // even though it has no regular output.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorOrTruncationOperation = "Insert";
            // By default a failed row fails the component; switching it to redirect makes
            // _HandleResult send rows to the error output instead.
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

            // Error Output
            base.AddErrorOutput(Res.NavDestination.ErrorOutput, input.ID, 1);

            // Output Columns
            IDTSOutput90 outputError = ComponentMetaData.OutputCollection[0];

            IDTSOutputColumn90 outColumn;
            // The Id column receives each row's result string from _HandleResult, so it is sized
            // wide.
            outColumn = outputError.OutputColumnCollection.New();
            outColumn.Name = Consts.ErrorId;
            outColumn.SetDataTypeProperties(DataType.DT_WSTR, 4000, 0, 0, 0);

            outColumn = outputError.OutputColumnCollection.New();
            outColumn.Name = Consts.ErrorDescription;
            outColumn.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            // Get table
            string tableName = this.Page;
            // Without a page there is nothing to describe, so the error names the Page property
            // and the component.
            if (String.IsNullOrEmpty(tableName))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1071607640, out cancel, Consts.Page, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607640);
            }

            // No external metadata if no connection
            if (m_connection == null)
            {
                // External columns come from the live connection, so AcquireConnections must have
                // run first.
                throw new Exception(Res.Common.NoConnectionForMetadata);
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            // Get table columns
            Dynamics.Nav.IPageField[] items = m_connection.GetPageFields(tableName);

            // Sort the array
            Array.Sort(items, delegate(Dynamics.Nav.IPageField x, Dynamics.Nav.IPageField y)
            {
                // Sorting by name gives a stable column order in the designer whatever order the
                // connection returns.
                return x.Name.CompareTo(y.Name);
            }
            );

            // bring input columns in sync with table columns

            // First remove all columns in the collection - this is needed as Remove
            // objects from a collection while iterrating it is not supported.
            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();

            ActionTypes action = this.Action;

            for (int i = 0, l = items.Length; i < l; i++)
            {
                Dynamics.Nav.IPageField field = items[i];

                // Consider column only if needed by the action
                switch (action)
                {
                    // Delete needs only the key, so for Delete every field except one named Key,
                    // compared without case, is skipped; for example, fields Key, Name and No
                    // leave just Key.
                    case ActionTypes.Delete:
                        if (!field.Name.Equals(Consts.Key, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        break;
                    case ActionTypes.Create:
                    case ActionTypes.Update:
                        break;
                    // Reached only if the stored Action holds a value outside the enum.
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, action));
                }

                // The field type is cast straight to an SSIS DataType, so the connection must
                // report values that are valid DataType members.
                DataType dataType = (DataType)field.FieldType;
                int length = Convert.ToInt32(field.Length);
                int precision = Convert.ToInt32(field.Precision, CultureInfo.InvariantCulture);
                int scale = Convert.ToInt32(field.Scale, CultureInfo.InvariantCulture);
                // Code page is always 0 for the external columns.
                int codePage = 0;

                // External Metadata
                IDTSExternalMetadataColumn90 ec = input.ExternalMetadataColumnCollection.New();
                ec.Name = field.Name;
                ec.DataType = dataType;
                ec.Length = length;
                ec.Precision = precision;
                ec.Scale = scale;
                ec.CodePage = codePage;
            }
        }

        /// <summary>
        /// Lists the pages for the designer through a separate connection opened from the given
        /// manager, so it does not depend on m_connection.
        /// </summary>
        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            // Example: manager ID abc with action Update gives abc_Update; a second call with the
            // same manager and action returns the cached list without connecting.
            string tablesID = String.Format("{0}_{1}", ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID, this.Action);

            if (tablesID == m_prevTablesID)
            {
                return m_tables;
            }

            // Replaced before fetching, so if GetPages throws, callers get an empty list next time
            // only via a retry, since the key below is not updated.
            m_tables = new ArrayList();

            Dynamics.Nav.IConnection connection = (Dynamics.Nav.IConnection)manager.AcquireConnection(null);
            connection.Connect();

            try
            {
                string[] l = connection.GetPages();
                Array.Sort(l);
                m_tables.AddRange(l);

                // The key is stored only after the list was filled, so a failed fetch is retried
                // on the next call.
                m_prevTablesID = tablesID;
            }
            finally
            {
                // Closes the temporary connection even when GetPages throws.
                connection.Close();
            }

            return m_tables;
        }

        /// <summary>
        /// The four overrides that follow refuse structural edits by firing an error and throwing,
        /// keeping the one-input, one-output shape that Validate requires.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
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

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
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

        /// <summary>
        /// Output columns are fixed as well, since PreExecute looks up Id and ErrorDescription by
        /// name.
        /// </summary>
        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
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
        /// Allows changing the data type of an existing output column, looked up by output and
        /// column ID.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        string _GetBufferValue(PipelineBufferWS buffer, int index)
        {
            // A null column yields an empty string, so a null value and an empty value look the
            // same in the record.
            string val = String.Empty;

            if (buffer.IsNull(index))
            {
                return val;
            }

            DataType type = buffer.GetColumnType(index);
            switch (type)
            {
                // If it's a DateTime, then we need to provide a formatted string
                case DataType.DT_DBTIMESTAMP:
                    // Timestamps use a fixed year-month-day, 24-hour pattern with no fractional
                    // seconds, read through the wrapped raw buffer.
                    val = buffer.Wrapped.GetDateTime(index).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                default:
                    val = buffer.GetString(index);
                    break;
            }

            return val;
        }

        String _GetComponentDesigner()
        {
            return "WelreRio.SqlServer.SSIS.NavDestinationDesigner, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
        }

        /// <summary>
        /// Builds the record string for the current row; the result depends on m_sb and m_inputIdx,
        /// which PreExecute sets up.
        /// </summary>
        string _NewRecord(ActionTypes action, PipelineBufferWS buffer)
        {
            m_sb.Length = 0;

            switch (action)
            {
                case ActionTypes.Create:
                case ActionTypes.Update:
                    // Each column gives name:value followed by the column separator; for example,
                    // columns No=10 and Name=Foo give No:10, separator, Name:Foo, separator, with
                    // a trailing separator after the last.
                    foreach (DictionaryEntry entry in m_inputIdx)
                    {
                        m_sb.Append(
                            String.Format("{0}{1}{2}{3}",
                                entry.Key
                                , ":"
                                , this._GetBufferValue(buffer, (int)entry.Value)
                                , Dynamics.Nav.Connection.Consts.ColumnSeparator
                            )
                        );
                    }
                    break;
                case ActionTypes.Delete:
                    // Only the first entry enumerated is used, and Hashtable enumeration order is
                    // not defined, so with several mapped columns which one becomes the key is not
                    // fixed.
                    foreach (DictionaryEntry entry in m_inputIdx)
                    {
                        // Delete action uses only one column.
                        // Note how we break from the cycle below after taking the value of this column.
                        // processing of more than one column is currently not supported.
                        m_sb.Append(buffer[(int)entry.Value]);
                        break;
                    }
                    break;
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, action));
            }

            return m_sb.ToString();
        }

        uint _SetupData(PipelineBuffer buffer, ArrayList records)
        {
            uint rows_processed = 0;

            int resultCount = records.Count;
            if (resultCount > 0)
            {
                // Copying to a string array gives the connection one element per row in read
                // order, which _HandleResult relies on to match results to rows.
                String[] parameters = (String[])records.ToArray(typeof(String));
                switch (this.Action)
                {
                    case ActionTypes.Create:
                        {
                            // Create and Update send the whole batch in one call and get back one
                            // result string per record.
                            String[] resList = m_connection.CreateMultiple(this.Page, parameters);
                            rows_processed = _HandleResult(buffer, resList);
                            break;
                        }
                    case ActionTypes.Update:
                        {
                            String[] resList = m_connection.UpdateMultiple(this.Page, parameters);
                            rows_processed = _HandleResult(buffer, resList);
                            break;
                        }
                    case ActionTypes.Delete:
                        {
                            String type = this.Page;
                            // Delete goes one key at a time; a successful delete keeps the key as
                            // the result and a failed one leaves an empty string, which
                            // _HandleResult treats as an error.
                            for (int ii = 0; ii < resultCount; ii++)
                            {
                                String key = parameters[ii];
                                if (!m_connection.Delete(type, key))
                                {
                                    parameters[ii] = String.Empty;
                                }
                            }
                            rows_processed = _HandleResult(buffer, parameters);
                            break;
                        }
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, this.Action));
                }
                // Clears the list that ProcessInput keeps adding to, so the next batch starts
                // empty.
                records.Clear();
            }

            return rows_processed;
        }

        /// <summary>
        /// Matches results to the batch's rows by position, writes each result into the Id column
        /// and routes rows by the input's error disposition, leaving CurrentRow on the batch's last
        /// row.
        /// </summary>
        uint _HandleResult(PipelineBuffer buffer, String[] resList)
        {
            uint rows_processed = 0;

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];

            int resCount = resList.Length;
            StringBuilder sb = new StringBuilder();
            try
            {
                // Moves back from the batch's last row to its first; example: 500 results with
                // CurrentRow at 499 gives 499 - 499 = 0.
                buffer.CurrentRow -= resCount - 1;
            }
            catch
            {
                // If that move throws, the batch is assumed to be the last resCount rows of the
                // buffer, e.g. 200 results in a 1200-row buffer start at row 1000.
                buffer.CurrentRow = buffer.RowCount - resCount;
            }
            for (int ii = 0; ii < resCount; ii++)
            {
                string res = resList[ii];
                // An empty or null result gets code 1 and a message for the batch, and any other
                // result gets -1.
                int errorCode = String.IsNullOrEmpty(res) ? 1 : -1;
                if (errorCode == 1)
                {
                    sb.AppendLine(String.Format("{0}: no result returned for row {1} of the batch.", this.Page, ii));
                }
                if (m_idxId != -1)
                {
                    buffer[m_idxId] = res;
                }
                rows_processed++;

                // redirect... mixed flow...
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    // Under RD_RedirectRow every row of the batch goes to the error output with
                    // its code, not only the rows with code 1.
                    buffer.DirectErrorRow(output.ID, errorCode, -1);
                }
                // After resCount advances CurrentRow is one past the batch, so the step below
                // brings it back onto the last row.
                buffer.NextRow();
            }
            try
            {
                // Leaves the buffer on the batch's last row so the NextRow loop in ProcessInput
                // resumes at the following row.
                buffer.CurrentRow -= 1;
            }
            catch { }

            // handle the input appropriately
            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent && sb.Length > 0)
            {
                // throw to the runtime... exception will be caught in ProcessInput
                throw new Exception(sb.ToString());
            }

            // Every result counts as processed, whether or not it signalled an error.
            return rows_processed;
        }
    }
}

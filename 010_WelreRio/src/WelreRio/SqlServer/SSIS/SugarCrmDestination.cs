/*
 * Implements an Integration Services data flow destination that writes incoming rows into a CRM
 * module through a web service, in batches. At design time ProvideComponentProperties builds one
 * input, one error output with id and description columns, a connection slot and the module and
 * batch size properties, and ReinitializeMetaData fills the input's external columns from the
 * module's field list. At run time AcquireConnections opens the service session and PreExecute
 * resolves column indexes. ProcessInput turns each row into name/value pairs and sends them a
 * batch at a time via _SetupData, and _HandleResult walks back over the sent rows to record the
 * returned ids and route failures. PostExecute and ReleaseConnections clear that per-run state
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SugarCrm;
using WelreRio.SugarCrm.Service;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [WelreRio.SqlServer.SSIS.Attributes.DataFlowDynamic]
    [DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "SugarCrm.Destination.Icon.ico", LocalizationType = typeof(SugarCrmDestination))]
    public class SugarCrmDestination : PipelineComponent
    {
        /// <summary>
        /// Connection manager ID for which m_tables was last filled; GetTables returns the cached
        /// list while this still matches.
        /// </summary>
        string m_prevTablesID = string.Empty;
        /// <summary>
        /// Buffer index of the error output's description column, set in PreExecute and reset to -1
        /// in PostExecute; _HandleResult skips writing it while it is -1.
        /// </summary>
        int m_idxErrorDesc = -1;
        /// <summary>
        /// Buffer index of the error output's id column, with the same lifecycle and -1 handling as
        /// m_idxErrorDesc.
        /// </summary>
        int m_idxId = -1;

        ComponentHelper m_helper;
        ISugarCrmConnection m_connection;
        SugarCrmService m_service;
        /// <summary>
        /// Sorted module names cached by GetTables for the module picker.
        /// </summary>
        ArrayList m_tables;
        /// <summary>
        /// Maps each input column name (key) to its buffer index (value); filled in PreExecute and
        /// read by _NewRecord for every row.
        /// </summary>
        Hashtable m_inputIdx;

        public SugarCrmDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();

            try
            {
                // An ApplicationException from the license check lands in the first catch below,
                // which reports it and fails loading; any other exception here is only written to
                // debug output and swallowed.
                m_helper.CheckLicense();

                IDTSCustomProperty100 prop;
                prop = m_helper.GetProperty(Consts.ComponentObject);
                // Stores the live component instance in the hidden property on every load, so it
                // is current and not one left over from when the package was saved.
                prop.Value = this;
                prop = m_helper.GetProperty(Consts.Module);
                prop.TypeConverter = Utils.GetTableEditor();
            }
            catch (ApplicationException ae)
            {
                System.Diagnostics.Debug.WriteLine(ae);
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ae.Message });
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e);
            }
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get
            {
                return Res.SugarCrmDestination.Description;
            }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get
            {
                return Res.SugarCrmDestination.DisplayName;
            }
        }

        internal string Module
        {
            get
            {
                return m_helper.GetPropertyAsString(Consts.Module);
            }
        }

        internal int BatchSize
        {
            get
            {
                // Cast directly to int, so a property value of any other type throws;
                // ProvideComponentProperties seeds it with 200.
                return (int)m_helper.GetProperty(Consts.BatchSize).Value;
            }
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                PipelineBufferWS pbw = new PipelineBufferWS(buffer, System.Globalization.CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));

                ArrayList records = new ArrayList();
                // Read once per buffer rather than per row. With 200 and 450 rows, batches of 200
                // are sent at rows 200 and 400 and the last 50 go out after the loop.
                int batchSize = BatchSize;

                uint totalRows = 0;

                while (buffer.NextRow())
                {
                    records.Add(_NewRecord(pbw));
                    if (records.Count < batchSize)
                        continue;
                    // Sends the batch while the buffer still sits on its last row, which
                    // _HandleResult relies on to step back over the same rows.
                    totalRows += _SetupData(buffer, records);
                }

                // Flushes the remainder after the buffer is exhausted; when the row count is an
                // exact multiple of the batch size the list is empty and _SetupData does nothing.
                totalRows += _SetupData(buffer, records);

                // totalRows counts only rows the service returned a non-empty id for, not every
                // row read.
                ComponentMetaData.IncrementPipelinePerfCounter(103u, totalRows);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, new object[] { ComponentMetaData.IdentificationString });
                // Any failure, including the aggregated insert errors thrown by _HandleResult,
                // fails the component after two errors are fired.
                throw new PipelineComponentHResultException(-1071607559);
            }
        }

        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();
            if (status == DTSValidationStatus.VS_ISCORRUPT)
                return status;

            // Verify the number of inputs.
            bool cancel;
            // The component's layout is fixed at exactly one input and one (error) output; any
            // other count marks it corrupt.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636454, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(-1071636456, out cancel, new object[] { 1 });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int itemId = -1, outputID = -1;
            // The single output must be the error output tied to the input; otherwise the metadata
            // is treated as corrupt.
            if (!GetErrorOutputInfo(ref itemId, ref outputID))
            {
                ErrorSupport.FireErrorWithArgs(-939524088, out cancel, new object[] { ComponentMetaData.InputCollection[0].ID });
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // Without a target module nothing can be written, so this is reported as broken, which
            // the user can fix, rather than corrupt.
            if (string.IsNullOrEmpty(this.Module))
            {
                ErrorSupport.FireError(-1071636414, out cancel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            // No validation can be done until this component acquires connections and gets destination metadata
            if (m_connection != null)
            {
                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    IDTSInput100 input = ComponentMetaData.InputCollection[0];

                    // With a live connection and no external columns yet, the designer is asked to
                    // call ReinitializeMetaData to pull the module's fields.
                    if (input.ExternalMetadataColumnCollection.Count == 0 && ComponentMetaData.ValidateExternalMetadata)
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }
            }

            IDTSInput100 destinationInput = this.ComponentMetaData.InputCollection[0];
            // At least one input column must be mapped, otherwise every record sent to the service
            // would be empty.
            if (destinationInput.InputColumnCollection.Count == 0)
            {
                bool bCancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, new object[] { string.Format(Res.Common.ColumnsNotMapped_1P, destinationInput.Name) });
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 errOutput = ComponentMetaData.OutputCollection[0];
            // Error output columns live in the input buffer because the error output is
            // synchronous with the input.
            m_idxErrorDesc = m_helper.GetColumnBufferIndex(input.Buffer, errOutput, Consts.ErrorDescription);
            m_idxId = m_helper.GetColumnBufferIndex(input.Buffer, errOutput, Consts.ErrorId);

            m_inputIdx = m_helper.GetInputColumnsIndex(input);
        }

        public override void PostExecute()
        {
            base.PostExecute();

            m_idxErrorDesc = -1;
            m_idxId = -1;

            m_inputIdx = null;
        }

        public override void AcquireConnections(object transaction)
        {
            // Cleared first so that if acquisition fails, Validate and ReinitializeMetaData see no
            // connection rather than an old one.
            m_connection = null;

            IDTSRuntimeConnection100 con;
            try
            {
                // Looks the slot up by the name given it in ProvideComponentProperties; a missing
                // slot is reported and fails the call.
                con = ComponentMetaData.RuntimeConnectionCollection[Consts.SugarConnection];
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                bool c;
                ErrorSupport.FireErrorWithArgs(-1071611878, out c, new object[] { Consts.SugarConnection });
                throw new PipelineComponentHResultException(-1071611878);
            }

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager100 conMgr = con.ConnectionManager;
            if (null == conMgr)
            {
                bool c;
                ErrorSupport.FireErrorWithArgs(-1071611877, out c, new object[] { con.ConnectionManagerID });
                throw new PipelineComponentHResultException(-1071611877);
            }

            try
            {
                m_connection = (ISugarCrmConnection)conMgr.AcquireConnection(null);
                // Both objects come from the same connection manager; m_service is used for calls
                // and m_connection supplies the session id each call needs.
                m_service = (SugarCrmService)m_connection.Connect();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        public override void ReleaseConnections()
        {
            // Only a connection that was actually acquired is closed; the service reference is
            // dropped along with it.
            if (m_connection != null)
            {
                m_service = null;
                m_connection.Close();
                m_connection = null;
            }
        }

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();
            // Clears any existing layout so the fixed structure below is built from scratch every
            // time.
            this.RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;
            ComponentMetaData.Description = Res.SugarCrmDestination.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" + 0.ToString();

            {
                IDTSRuntimeConnection100 conn = ComponentMetaData.RuntimeConnectionCollection.New();
                conn.Name = Consts.SugarConnection;
                conn.Description = Res.SugarCrmDestination.ConnectionDescription;
            }

            {
                IDTSCustomProperty100 prop;
                prop = ComponentMetaData.CustomPropertyCollection.New();
                prop.Name = Consts.ComponentObject;
                prop.Value = this;
                // Marked not browsable so the object-valued property stays hidden from the
                // property grid.
                prop.TypeConverter = "NOTBROWSABLE";
                prop.Description = Res.SugarCrmDestination.Description;

                prop = ComponentMetaData.CustomPropertyCollection.New();
                prop.Name = Consts.Module;
                prop.Value = string.Empty;
                prop.TypeConverter = Utils.GetTableEditor();
                prop.Description = Res.SugarCrmDestination.ModuleDescription;
                // CPET_NOTIFY lets the module be set by a property expression, with the component
                // told when the expression changes it.
                prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

                prop = ComponentMetaData.CustomPropertyCollection.New();
                prop.Name = Consts.BatchSize;
                // Default number of records per set_entries call; ProcessInput reads this through
                // BatchSize.
                prop.Value = 200;
                prop.Description = Res.SugarCrmDestination.BatchSizeDescription;
            }
            //
            // Add input
            //
            {
                IDTSInput100 input = ComponentMetaData.InputCollection.New();
                input.Name = Res.SugarCrmDestination.InputName;
                // Marked as having side effects so the data flow keeps this component even though
                // nothing consumes rows downstream.
                input.HasSideEffects = true;
                input.ExternalMetadataColumnCollection.IsUsed = true;
                input.ErrorOrTruncationOperation = "Insert";
                // Defaults to failing the component on rejected rows; _HandleResult also supports
                // RD_RedirectRow.
                input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            }

            // The third argument makes the error output synchronous with the input, so error
            // columns share the input buffer as PreExecute expects.
            this.AddErrorOutput(Res.SugarCrmDestination.ErrorOutput, ComponentMetaData.InputCollection[0].ID, 1);
            IDTSOutput100 errorOutput = ComponentMetaData.OutputCollection[0];
            {
                IDTSOutputColumn100 col = errorOutput.OutputColumnCollection.New();
                col.Name = Consts.ErrorId;
                col.SetDataTypeProperties(DataType.DT_WSTR, 36, 0, 0, 0);
            }
            {
                IDTSOutputColumn100 col = errorOutput.OutputColumnCollection.New();
                col.Name = Consts.ErrorDescription;
                col.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
            }
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string module = this.Module;

            if (string.IsNullOrEmpty(module))
            {
                bool c;
                // Metadata cannot be fetched without a module, so the named property is reported
                // as missing and the call fails.
                ErrorSupport.FireErrorWithArgs(-1071607640, out c, new object[] { Consts.Module, ComponentMetaData.IdentificationString });
                throw new PipelineComponentHResultException(-1071607640);
            }

            if (null == m_connection)
            {
                // The field list comes from the live service, so ReinitializeMetaData only works
                // after AcquireConnections has succeeded.
                throw new Exception(Res.Common.NoConnectionForMetadata);
            }

            IDTSInput100 input = ComponentMetaData.InputCollection[0];

            new_module_fields module_fields = m_service.get_module_fields(m_connection.GetSessionId(), module, null);

            // Sorting by field name gives the external columns a stable, alphabetical order
            // regardless of the order the service returns.
            System.Array.Sort(module_fields.module_fields, delegate(WelreRio.SugarCrm.Service.field x, WelreRio.SugarCrm.Service.field y) { return x.name.CompareTo(y.name); });

            // Existing mappings and external columns are discarded, so the user has to remap input
            // columns after a refresh.
            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();

            for (int i = 0, loopTo = module_fields.module_fields.Length - 1; i <= loopTo; i++)
            {
                field fieldDef = module_fields.module_fields[i];

                DataType type;
                int length;
                int precision;
                int scale;
                int codepage;
                // Converts the service's field definition into a pipeline data type, length,
                // precision, scale and code page for the external column.
                Connection.GetDtsTypeFromField(fieldDef, out type, out length, out precision, out scale, out codepage);

                IDTSExternalMetadataColumn100 col = input.ExternalMetadataColumnCollection.New();
                col.Name = fieldDef.name;
                col.DataType = type;
                col.Length = length;
                col.Precision = precision;
                col.Scale = scale;
                col.CodePage = codepage;
            }
        }

        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            // The cache key is the first runtime connection's manager ID, while the list is
            // fetched through the manager passed in.
            string snpID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            if (snpID == m_prevTablesID)
                return m_tables;

            m_tables = new ArrayList();

            ISugarCrmConnection connection = (ISugarCrmConnection)manager.AcquireConnection(null);
            SugarCrmService service = (SugarCrmService)connection.Connect();

            try
            {
                module_list objects = service.get_available_modules(connection.GetSessionId());
                System.Array.Sort(objects.modules);
                m_tables.AddRange(objects.modules);
                // Set only after a successful fetch, so if the service call throws, the next call
                // fetches again instead of reusing the empty list.
                m_prevTablesID = snpID;
            }
            finally
            {
                // Closes this separate design-time connection whether the fetch succeeds or not;
                // it is independent of m_connection.
                connection.Close();
            }

            return m_tables;
        }

        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            // The input collection is fixed; adding or removing an input is refused by firing an
            // error and throwing.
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

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput100 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn100 column = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            // Unlike the structural overrides above, changing an output column's data type is
            // allowed and applied directly.
            column.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        private name_value[] _NewRecord(PipelineBufferWS buffer)
        {
            // One name/value pair per mapped input column, in the Hashtable's enumeration order
            // rather than column order.
            int count = m_inputIdx.Count;

            name_value[] ret = new name_value[count];
            int i = 0;
            foreach (DictionaryEntry de in m_inputIdx)
            {
                name_value nameValue = new name_value();
                nameValue.name = (string)de.Key;
                nameValue.value = _GetBufferValue(buffer, (int)de.Value);
                ret[i] = nameValue;
                i++;
            }

            return ret;
        }

        private uint _SetupData(PipelineBuffer buffer, ArrayList records)
        {
            uint ret = 0;

            int count = records.Count;
            if (count > 0)
            {
                // Converts the pending rows into the jagged array set_entries expects, one inner
                // array per record.
                name_value[][] setEntries = (name_value[][])records.ToArray(typeof(name_value[]));

                new_set_entries_result result = m_service.set_entries(
                    m_connection.GetSessionId(),
                    Module,
                    setEntries);

                // Assumes result.ids lines up one-to-one, in order, with the records sent, so ids
                // can be matched back to buffer rows.
                ret = _HandleResult(buffer, result.ids);

                // Emptied so the next batch starts fresh and the final flush in ProcessInput does
                // not resend rows.
                records.Clear();
            }

            return ret;
        }

        private uint _HandleResult(PipelineBuffer buffer, string[] resList)
        {
            uint ret = 0;

            IDTSInput100 input = ComponentMetaData.InputCollection[0];
            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

            int length = resList.Length;

            System.Text.StringBuilder sbErrors = new System.Text.StringBuilder();

            try
            {
                // Steps back from the batch's last row to its first: with the buffer on row 9 and
                // 3 ids, CurrentRow becomes 7 and the loop visits rows 7, 8 and 9.
                buffer.CurrentRow -= (length - 1);
            }
            catch
            {
                // If stepping back throws, as after the final flush when the buffer is past its
                // end, the batch is taken to be the last length rows of the buffer.
                buffer.CurrentRow = buffer.RowCount - length;
            }

            for (int i = 0; i < length; i++)
            {
                string val = resList[i];

                // An empty id means the service did not create the record; errorOut is 1 for such
                // rows and -1 for inserted ones.
                int errorOut = (string.IsNullOrEmpty(val) ? 1 : -1);

                if (m_idxId != -1)
                    buffer[m_idxId] = val;

                if (errorOut == 1)
                {
                    string msg = string.Format("Record {0} of the batch was not inserted into module {1}.", i + 1, Module);
                    sbErrors.AppendLine(msg);
                    if (m_idxErrorDesc != -1)
                        buffer[m_idxErrorDesc] = msg;
                }
                else
                    ret++;
                // With redirection on, every row of the batch goes to the error output, inserted
                // ones with code -1 and failed ones with code 1, so the id column reaches
                // downstream for both.
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    buffer.DirectErrorRow(output.ID, errorOut, -1);
                }
                buffer.NextRow();
            }

            try
            {
                // Undoes the last NextRow so the buffer is back on the batch's last row before
                // ProcessInput continues its own NextRow loop; a failure here is ignored.
                buffer.CurrentRow -= 1;
            }
            catch
            {
            }

            if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
            {
                // Under RD_FailComponent, all failures in the batch are collected into one message
                // and thrown once, after every row has been visited.
                if (sbErrors.Length > 0)
                {
                    throw new Exception(sbErrors.ToString());
                }
            }

            return ret;
        }

        private string _GetBufferValue(PipelineBufferWS buffer, int index)
        {
            string val = string.Empty;

            // A null column becomes an empty string, so the service cannot tell a null apart from
            // an empty value.
            if (buffer.IsNull(index))
            {
                return val;
            }

            switch (buffer.GetColumnType(index))
            {
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                    // Booleans are sent as "1" or "0" rather than as text.
                    val = buffer.Wrapped.GetBoolean(index) ? "1" : "0";
                    break;
                case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                    // Timestamps are sent as text in year-month-day and 24-hour time order, with
                    // no fractional seconds or time zone.
                    val = buffer.Wrapped.GetDateTime(index).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                default:
                    val = buffer.GetString(index);
                    break;
            }

            return val;
        }

        /// <summary>
        /// Names shared by the property, connection and error column lookups above, so each name
        /// has to stay in step with what ProvideComponentProperties creates.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string SugarConnection = "SUGARCRM";
            public const string Module = "DestinationModule";
            public const string BatchSize = "BatchSize";
            public const string ErrorDescription = "ErrorDescription";
            public const string ErrorId = "Id";
        }
    }
}

/*
 * Exposes Dynamics AX data as an SSIS data flow source with no inputs and exactly one output. At
 * design time it keeps a table list and a statement as custom properties, checks them in Validate,
 * and rebuilds the output columns from the first table's fields, narrowed to the fields the
 * statement selects. At run time the calls run in order. AcquireConnections opens the AX session,
 * PreExecute maps output columns to field names and runs the statement over one record per listed
 * table, PrimeOutput copies the first record's rows into the buffer, then PostExecute and
 * ReleaseConnections dispose the records and drop the session. Adding or removing inputs or
 * outputs, and inserting output columns, are refused.
 */
namespace WelreRio.SqlServer.SSIS {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using WelreRio.SqlServer.SSIS.Attributes;
    using axc = WelreRio.Dynamics.AX;

    [DtsPipelineComponent(
        ComponentType = ComponentType.SourceAdapter,
        IconResource = "Dynamics.AxSource.Icon.ico",
        LocalizationType = typeof(AxSource)
    )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DataFlowDynamic]
    [ComVisible(false)]
    public class AxSource : PipelineComponentEx {
        #region Inner types
        /// <summary>
        /// Property and connection names shared by ProvideComponentProperties, Initialize and
        /// AcquireConnections, so a name set in one place is found again in the others.
        /// </summary>
        internal static class Consts {
            /// <summary>
            /// The same name registers the runtime connection in ProvideComponentProperties and
            /// looks it up in AcquireConnections.
            /// </summary>
            public const string AxConnection = "DYNAMICS-AX";
            public const string DtsComponentDesigner = "DtsComponentDesigner";
            public const string Tables = "InputTables";
            public const string Statement = "Statement";
            public const string DefaultStatement = "SELECT * FROM %1";
            /// <summary>
            /// Separates entries in the Tables property. For example, "CustTable,\nSalesTable"
            /// splits into two table names. The split uses StringSplitOptions.None, so empty
            /// entries are kept.
            /// </summary>
            public const string TABLE_SEP = ",\n";
        }
        #endregion

        #region Data
        private ComponentHelper cmpHelper;
        /// <summary>
        /// Set together in AcquireConnections and cleared together in ReleaseConnections. A
        /// non-null cn marks the connection as already acquired.
        /// </summary>
        private axc.IConnection cn;
        private axc.Axapta ax;
        /// <summary>
        /// Cache for GetTables, valid only while cachedTablesKey matches the current connection
        /// manager ID.
        /// </summary>
        private string[] tables;
        /// <summary>
        /// One entry per output column, in output column order. An entry stays null for a column
        /// with no external metadata column, and PrimeOutput skips that column.
        /// </summary>
        private string[] fields;
        /// <summary>
        /// One record per table in the Tables property, in the same order. It lives only from
        /// PreExecute to PostExecute.
        /// </summary>
        private axc.AxaptaRecord[] rs;
        private string cachedTablesKey = string.Empty; 
        #endregion

        #region Constructor
        public AxSource() {
            cmpHelper = new ComponentHelper(this);
        } 
        #endregion

        #region Pipeline Component
        public override void Initialize() {
            base.Initialize();

            // A component whose properties have not yet been provided has no custom properties, so
            // there is nothing to refresh.
            if (0 == ComponentMetaData.CustomPropertyCollection.Count)
                return;

            try {
                cmpHelper.SetComponentObjectReference();
                // Rewrites the persisted designer value with this type's current
                // assembly-qualified name each time the component loads.
                cmpHelper.GetProperty(Consts.DtsComponentDesigner).Value = GetTablesProviderTypeName();
                cmpHelper.GetProperty(Res.AxSource.TablesProperty).UITypeEditor = GetTablesUITypeEditor();
                cmpHelper.GetProperty(Res.AxSource.StatementProperty).UITypeEditor = Utils.GetTextEditor();
            } catch (ApplicationException ex) {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    new object[] { ex.Message }
                );
                // The error event carries the message, and the thrown HRESULT stops
                // initialization.
                throw new PipelineComponentHResultException(-1073741774);
            } catch (Exception) {
            }
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) {
            base.PrimeOutput(outputs, outputIDs, buffers);

            try {
                PipelineBuffer buffer = buffers[0];
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                // Only the first table's record feeds the output, matching ReinitializeMetaData,
                // which builds columns from the first table alone.
                axc.AxaptaRecord rs0 = rs[0];
                // Found is checked before the do-while, so the current record is emitted first and
                // Next() then advances. An empty result still reaches SetEndOfRowset.
                if (rs0.Found) {
                    int fieldsLength = fields.Length;
                    // The buffer column is found by the output column's lineage ID, since the
                    // buffer layout need not follow the output's column order.
                    int[] bufferIndexes = new int[fieldsLength];
                    for (int i = 0; i < fieldsLength; i++)
                        bufferIndexes[i] = BufferManager.FindColumnByLineageID(output.Buffer, output.OutputColumnCollection[i].LineageID);
                    do {
                        IncrementRowsRead(1);
                        buffer.AddRow();
                        for (int i = 0; i < fieldsLength; i++) {
                            string field = fields[i];
                            // Columns left unmapped by PreExecute get no value in the added row.
                            if (!string.IsNullOrEmpty(field)) {
                                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                                object value = rs0.get_Field(field);
                                // Both a null reference and DBNull from AX become a buffer NULL
                                // instead of a stored object.
                                if (null == value || value is DBNull) {
                                    buffer.SetNull(bufferIndexes[i]);
                                } else {
                                    try {
                                        buffer[bufferIndexes[i]] = value;
                                    } catch (Exception) {
                                        bool cancel = false;
                                        ErrorSupport.FireErrorWithArgs(
                                            -1073548540,
                                            out cancel,
                                            new object[] { string.Format(Res.Common.FailedToProcess_2P, value, outputColumn.Name) }
                                        );
                                    }
                                }
                            }
                        }
                    } while (rs0.Next());
                }
                // Called on both the empty and non-empty paths, so downstream components always
                // see the rowset end.
                buffer.SetEndOfRowset();
            } catch (Exception ex) {
                // Any failure fires the full exception text first, then a second error naming this
                // component, before the HRESULT aborts execution.
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out cancel,
                    new object[] { ex.ToString() }
                );
                ErrorSupport.FireErrorWithArgs(
                    -1071607563,
                    out cancel,
                    new object[] { ComponentMetaData.IdentificationString }
                );
                throw new PipelineComponentHResultException(-1071607563);
            }
        }

        public override void PreExecute() {
            base.PreExecute();

            IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
            int outputColumnCount = output.OutputColumnCollection.Count;
            // Sized to the output column count, so index i here lines up with
            // OutputColumnCollection[i] in PrimeOutput.
            fields = new string[outputColumnCount];
            for (int i = 0; i < outputColumnCount; i++) {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                // A zero ID means the column has no external metadata link, so its field name
                // stays null.
                if (0 != outputColumn.ExternalMetadataColumnID) {
                    IDTSExternalMetadataColumn100 externalMetadataColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
                    fields[i] = externalMetadataColumn.Name;
                }
            }

            // Creates one record per listed table. ExecuteStmt receives them all, even though only
            // the first feeds the output.
            string[] ts = Tables.Split(new string[] { Consts.TABLE_SEP }, StringSplitOptions.None);
            int tslen = ts.Length;
            rs = new axc.AxaptaRecord[tslen];
            for (int i = 0; i < tslen; i++)
                rs[i] = ax.CreateAxaptaRecord(ts[i]);

            ax.ExecuteStmt(Statement, rs);
        }

        public override void PostExecute() {
            base.PostExecute();

            // Disposes every record created in PreExecute. Clearing the arrays afterwards leaves
            // nothing held between executions.
            foreach (axc.AxaptaRecord r in rs)
                r.Dispose();

            rs = null;
            fields = null;
        }

        public override void AcquireConnections(object transaction) {
            // A second acquire without ReleaseConnections in between is reported as an error and
            // aborts.
            if (null != cn) {
                bool cancel;
                ErrorSupport.FireError(
                    -1071636470,
                    out cancel
                );
                throw new PipelineComponentHResultException(-1071636470);
            }

            IDTSRuntimeConnection100 rt;
            try {
                // Looks the connection up by the name registered in ProvideComponentProperties. A
                // failed lookup is reported with that name.
                rt = ComponentMetaData.RuntimeConnectionCollection[Consts.AxConnection];
            } catch (Exception) {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1071611878,
                    out cancel,
                    new object[] { Consts.AxConnection }
                );
                throw new PipelineComponentHResultException(-1071611878);
            }

            IDTSConnectionManager100 mrg = rt.ConnectionManager;
            if (null == mrg) {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(
                    -1071611877,
                    out cancel,
                    new object[] { rt.ConnectionManagerID }
                );
                throw new PipelineComponentHResultException(-1071611877);
            }

            try {
                axc.IConnection cnn = (axc.IConnection)mrg.AcquireConnection(null);
                // Connect() runs before any field is assigned, so a failure leaves both ax and cn
                // null and the helper handles the error.
                ax = new axc.Axapta((IDisposable)cnn.Connect());
                // cn is assigned last, after the session object exists, so a non-null cn implies a
                // usable ax.
                cn = cnn;
            } catch (Exception ex) {
                cmpHelper.HandleAcquireConnectionError(ex);
            }
        }

        public override void ReleaseConnections() {
            // Nulling both fields lets AcquireConnections succeed on the next run.
            if (null != cn) {
                cn.Close();
                cn = null;
                ax = null;
            }
        }

        public override DTSValidationStatus Validate() {
            cmpHelper.VerifyLicensed();

            DTSValidationStatus status = base.Validate();
            if (status != DTSValidationStatus.VS_ISCORRUPT) {
                // A source must have no inputs and exactly one output. Any other layout is
                // reported as corrupt instead of broken.
                if (0 != ComponentMetaData.InputCollection.Count)
                    return DTSValidationStatus.VS_ISCORRUPT;

                if (1 != ComponentMetaData.OutputCollection.Count)
                    return DTSValidationStatus.VS_ISCORRUPT;

                // With external metadata validation turned off, the property and column checks
                // below are skipped and the base status is returned.
                if (!ComponentMetaData.ValidateExternalMetadata)
                    return status;

                if (string.IsNullOrEmpty(Tables)) {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out cancel,
                        new object[] { Res.AxSource.TablesNotSpecified }
                    );
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                if (string.IsNullOrEmpty(Statement)) {
                    bool cancel;
                    ErrorSupport.FireErrorWithArgs(
                        -1073548540,
                        out cancel,
                        new object[] { Res.AxSource.StatementNotSpecified }
                    );
                    return DTSValidationStatus.VS_ISBROKEN;
                }

                // No external columns yet makes the designer request new metadata, which leads to
                // ReinitializeMetaData.
                if (0 == ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.Count)
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }
            return status;
        }

        public override void ProvideComponentProperties() {
            base.ProvideComponentProperties();
            // Starts from an empty layout, so calling this again does not duplicate properties or
            // outputs.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.ValidateExternalMetadata = true;

            cmpHelper.SetDescriptionAndContactInfo(Res.AxSource.Description);
            cmpHelper.SetRuntimeConnection(Consts.AxConnection, Res.AxSource.ConnectionDescription);
            cmpHelper.SetComponentObjectReference();
            // Hidden property holding this type's assembly-qualified name. Initialize refreshes it
            // on load.
            ComponentMetaData.CustomPropertyCollection.NewHidden(
                Consts.DtsComponentDesigner,
                GetTablesProviderTypeName()
            );
            ComponentMetaData.CustomPropertyCollection.New(
                Res.AxSource.TablesProperty,
                Res.AxSource.TablesDescription,
                string.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
            ).UITypeEditor = GetTablesUITypeEditor();
            // Defaults to the SelectAllFrom resource text, so a new component selects every field.
            ComponentMetaData.CustomPropertyCollection.New(
                Res.AxSource.StatementProperty,
                Res.AxSource.StatementDescription,
                Res.AxSource.SelectAllFrom,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT
            ).UITypeEditor = Utils.GetTextEditor();

            ComponentMetaData.OutputCollection.New();
            ComponentMetaData.OutputCollection[0].Name =
                Res.AxSource.OutputName;
            // Turning on external metadata lets PreExecute map output columns to AX field names by
            // external column name.
            ComponentMetaData.OutputCollection[0].ExternalMetadataColumnCollection.IsUsed =
                true;
        }

        public override void ReinitializeMetaData() {
            base.ReinitializeMetaData();

            axc.ITableField[] tf = GetTableFields();
            string[] stmtfields = GetStatementFields();

            ArrayList columns = new ArrayList();
            foreach (axc.ITableField field in tf) {
                // Fields whose Rights value is zero get no output column.
                if (0 != field.Rights) {
                    // A null statement field list means every field is kept. Otherwise the field
                    // name must match one listed field, ignoring case.
                    if (null == stmtfields ||
                        Array.Exists(stmtfields, delegate(string a) { return a.Equals(field.Name, StringComparison.OrdinalIgnoreCase); })) {
                        string name = field.Name;
                        if (string.IsNullOrEmpty(name)) {
                            bool cancel;
                            ErrorSupport.FireError(
                                -1071615978,
                                out cancel
                            );
                            throw new PipelineComponentHResultException(-1071615978);
                        }

                        RefreshColumn column = new RefreshColumn();
                        column.Name = name;
                        // Converts the AX field description into SSIS type, length, precision,
                        // scale and code page directly into the column.
                        axc.Connection.GetDtsTypeFromField(
                            field,
                            out column.DataType,
                            out column.Length,
                            out column.Precision,
                            out column.Scale,
                            out column.CodePage
                        );
                        columns.Add(column);
                    }
                }
            }

            // The helper brings the output and external columns in line with the collected list.
            cmpHelper.RefreshOutputColumns(columns);
        }

        public object[] GetTables() {
            string s = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
            // Repeated calls for the same connection manager return the sorted cached array
            // without querying AX again.
            if (s == cachedTablesKey) {
                return tables;
            }

            tables = cn.GetTables(1);
            // Sorted in place, so the cached array keeps the sorted order.
            Array.Sort(tables);
            cachedTablesKey = s;
            return tables;
        }
        #endregion

        #region Not Supported Component
        public override IDTSInput100 InsertInput(DTSInsertPlacement insertPlacement, int inputID) {
            bool cancel;
            ErrorSupport.FireError(
                -1071611890,
                out cancel
            );
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID) {
            bool cancel;
            ErrorSupport.FireError(
                -1071611888,
                out cancel
            );
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID) {
            bool cancel;
            ErrorSupport.FireError(-1071611889, out cancel);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID) {
            bool cancel;
            ErrorSupport.FireError(-1071611887, out cancel);
            throw new PipelineComponentHResultException(-1071611887);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description) {
            bool cancel;
            ErrorSupport.FireError(
                -1071611879,
                out cancel
            );
            throw new PipelineComponentHResultException(-1071611879);
        }

        /// <summary>
        /// Changing the data type of an existing column is allowed, unlike inserting one, and goes
        /// straight to the column found by the two IDs.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, DataType dataType, int length, int precision, int scale, int codePage) {
            ComponentMetaData.OutputCollection.GetObjectByID(
                outputID
            ).OutputColumnCollection.GetObjectByID(
                outputColumnID
            ).SetDataTypeProperties(
                dataType,
                length,
                precision,
                scale,
                codePage
            );
        }
        #endregion

        #region Properties
        [Browsable(false)]
        public static string ComponentDescription => Res.AxSource.Description;

        [Browsable(false)]
        public static string ComponentDisplayName => Res.AxSource.DisplayName;

        /// <summary>
        /// The raw table list, split by TABLE_SEP wherever it is used. It falls back to an empty
        /// string when unset.
        /// </summary>
        internal string Tables => cmpHelper.GetPropertyAsString(
            Res.AxSource.TablesProperty,
            string.Empty,
            null,
            null,
            null
        );

        /// <summary>
        /// Passes two value formatters to the helper. Only this property is read through them.
        /// </summary>
        internal string Statement => cmpHelper.GetPropertyAsString(
            Res.AxSource.StatementProperty,
            string.Empty,
            VariableValueFormatter.ToUtc,
            VariableValueFormatter.ToInvariantNumber,
            null
        );
        #endregion

        #region Aux
        /// <summary>
        /// Stored in the hidden designer property, so it names the type that supplies table lists.
        /// </summary>
        private string GetTablesProviderTypeName() =>
            typeof(AxSource).AssemblyQualifiedName;

        private string GetTablesUITypeEditor() => Utils.GetSchemaUITypeEditor();

        private axc.ITableField[] GetTableFields() {
            string ts = Tables;
            if (string.IsNullOrEmpty(ts))
                throw new PipelineComponentHResultException(
                    Res.AxSource.TablesNotSpecified,
                    -1071628250
                );

            string[] tables = ts.Split(new string[] { Consts.TABLE_SEP }, StringSplitOptions.None);
            // Only the first table's fields shape the output columns.
            return cn.GetTableFields(tables[0]);
        }

        private string[] GetStatementFields() {
            ArrayList ar = new ArrayList();
            // Uppercased before searching, so resource markers match whatever case the user typed.
            // Returned names are uppercase, which is fine because ReinitializeMetaData compares
            // ignoring case.
            string stmt = Statement.ToUpper();
            if (string.IsNullOrEmpty(stmt))
                throw new PipelineComponentHResultException(
                    Res.AxSource.StatementNotSpecified,
                    -1071628250
                );

            // Returns null, meaning all fields, when the statement lacks the opening marker or the
            // closing marker after it.
            int fl = stmt.IndexOf(Res.AxSource.SelectAm);
            if (-1 == fl)
                return null;

            fl += Res.AxSource.SelectAm.Length;
            int fr = stmt.IndexOf(Res.AxSource.SelectPm, fl);
            if (-1 == fr)
                return null;

            // Splits the text between the markers by commas. For example, " A, B " becomes "A" and
            // "B" after trimming.
            string[] sl = stmt.Substring(fl, fr - fl).Trim().Split(new Char[] { ',' });
            // A lone wildcard entry also means all fields.
            if (1 == sl.Length && sl[0] == Res.AxSource.SelectWildcard)
                return null;

            foreach (string s in sl)
                ar.Add(s.Trim());

            return (string[])ar.ToArray(typeof(string));
        }
        #endregion
    }
}

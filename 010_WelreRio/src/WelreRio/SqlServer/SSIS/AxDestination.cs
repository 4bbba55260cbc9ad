/*
 * Writes rows from a data flow pipeline into one AX table, creating, updating or deleting records
 * as the Action custom property says. At design time ProvideComponentProperties sets up the
 * connection slot, the custom properties, one input and an error output. ReinitializeMetaData then
 * rebuilds the external metadata columns from the table's fields, filtered by action. At run time
 * AcquireConnections opens the AX connector and PreExecute maps each field name to its buffer
 * index and array size and creates the shared record, plus a bulk insert list for creates on
 * tables without inheritance. ProcessInput dispatches each row, and PostExecute flushes the list
 * and disposes the wrappers.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using WelreRio.Dynamics.AX;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

#endregion
namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(IconResource = "Dynamics.AxDestination.Icon.ico", LocalizationType = typeof(AxDestination), ComponentType = ComponentType.DestinationAdapter)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    [DataFlowDynamic]
    public class AxDestination : PipelineComponent
    {
        /// <summary>
        /// Names of custom properties, the runtime connection, the error column and the statement
        /// templates, shared by design time and run time. In the templates only {0} is filled by
        /// string.Format, and %1 passes through unchanged.
        /// </summary>
        internal static class Consts
        {
            public const string ComponentObject = "ComponentObject";

            public const string AxConnection = "DYNAMICS-AX";

            public const string Table = "DestinationTable";

            public const string ErrorDescription = "ErrorDescription";

            public const string Action = "Action";

            /// <summary>
            /// Field names are compared with this case-insensitively, and _GetData renames any
            /// match to this exact casing so that data[RecIdField] finds it in _ProcessUpdate.
            /// </summary>
            public const string RecIdField = "RECID";

            /// <summary>
            /// Example: recid 5637144576 formats to "delete_from %1 where %1.recid == 5637144576".
            /// </summary>
            public const string DeleteStmt_1P = "delete_from %1 where %1.recid == {0}";

            public const string SelectUpdateStmt_1P = "select forupdate * from %1 where %1.recid == {0}";

            public const string RecordInsertList = "RecordInsertList";

            public const string ArraySize = "ArraySize";
        }

        /// <summary>
        /// Stored as the Action custom property, which defaults to Create; the Action getter also
        /// falls back to Create when the property can't be read.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            Update,
            Delete,
        }

        /// <summary>
        /// Created in the constructor so that every other method reads custom properties and column
        /// indexes through it.
        /// </summary>
        ComponentHelper m_helper;

        /// <summary>
        /// Set by AcquireConnections and cleared by ReleaseConnections. Validate checks metadata
        /// only when it is present, and ReinitializeMetaData throws without it.
        /// </summary>
        IConnection m_connection;

        /// <summary>
        /// Built from the connection's Connect result in AcquireConnections. PreExecute,
        /// _ProcessUpdate and _SupportInheritance all call through it.
        /// </summary>
        Axapta m_connector;

        /// <summary>
        /// Cached table names returned by GetTables, valid only for the key held in m_prevTablesID.
        /// </summary>
        ArrayList m_tables;

        #region Run-Time

        /// <summary>
        /// Maps each AX field name to its pipeline buffer column index. PreExecute fills it,
        /// _GetData iterates it, deletes look up the key column in it, and PostExecute nulls it.
        /// </summary>
        Hashtable m_nameToIdx;

        /// <summary>
        /// Maps the same field names to their ArraySize. A value of 1 means a plain field; any
        /// other value makes _GetData split the value into indexed elements.
        /// </summary>
        Hashtable m_nameToSize;

        /// <summary>
        /// Key of the last successful GetTables fetch, in the form "connectionManagerID_Action".
        /// </summary>
        string m_prevTablesID = string.Empty;

        /// <summary>
        /// One record reused for every row: creates and updates clear it before filling it, and
        /// deletes run their statement through it.
        /// </summary>
        AxaptaRecord m_axRecord;

        // used for bulk insert, when inserting into tables without inheritance
        AxaptaObject m_axRecordInsertList;

        #endregion

        #region Design-Time

        /// <summary>
        /// Buffer index of the error output's ErrorDescription column, set in PreExecute and reset
        /// to -1 in PostExecute.
        /// </summary>
        int m_idxErrorDesc = -1;

        #endregion

        /// <summary>
        /// Only the helper is created here; connections and per-run state come later from
        /// AcquireConnections and PreExecute.
        /// </summary>
        public AxDestination()
        {
            m_helper = new ComponentHelper(this);
        }

        /// <summary>
        /// Reattaches run-time settings to the properties that ProvideComponentProperties
        /// persisted: the component object itself and the type converters used by the editors. An
        /// ApplicationException raised in this block is reported and turned into a failure HRESULT,
        /// and any other exception is swallowed.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                m_helper.CheckLicense();

                IDTSCustomProperty90 prop;

                prop = m_helper.GetProperty(Consts.ComponentObject);
                prop.Value = this;

                prop = m_helper.GetProperty(Consts.Table);
                prop.TypeConverter = Utils.GetTableEditor();

                prop = m_helper.GetProperty(Consts.Action);
                // Only Action is null-checked here; the two lookups above use their properties
                // directly.
                if (prop != null)
                {
                    prop.TypeConverter = typeof (AxDestination.ActionTypes).AssemblyQualifiedName;
                }
            }
            catch (ApplicationException ex)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304L), out cancel, ex.Message);
                throw new PipelineComponentHResultException(unchecked((int)0xC0000032L));
            }
            catch (Exception /*ex*/)
            {
            }
        }

        /// <summary>
        /// Reads the action once per buffer and then applies it to each row. Successful rows are
        /// counted and reported to the performance counter after the loop. A per-row exception is
        /// handled by the input's ErrorRowDisposition. Any exception that escapes, including the
        /// rethrow for RD_FailComponent, is reported and converted into a failure HRESULT.
        /// </summary>
        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                // not to do this for each row
                ActionTypes actionType = Action;

                // The error output is the only output, as created in ProvideComponentProperties.
                IDTSOutput90 outputAR = ComponentMetaData.OutputCollection[0];

                IDTSInput90 input = ComponentMetaData.InputCollection[0];

                // For deletes the first input column must map to RECID; for Delete,
                // ReinitializeMetaData offers only that column.
                IDTSExternalMetadataColumn90 keyCol
                    = input.ExternalMetadataColumnCollection.GetObjectByID(input.InputColumnCollection[0].ExternalMetadataColumnID);

                uint dsnAffectedRows = 0;

                while (buffer.NextRow())
                {
                    try
                    {
                        switch (actionType)
                        {
                            case ActionTypes.Create:
                                _ProcessCreate(buffer);
                                break;
                            case ActionTypes.Update:
                                _ProcessUpdate(buffer);
                                break;
                            case ActionTypes.Delete:
                                // Example: a RECID cell of 42 yields "delete_from %1 where
                                // %1.recid == 42", executed through the shared record.
                                long recid = Convert.ToInt64(_GetBufferValue(buffer, (int)m_nameToIdx[keyCol.Name]));
                                m_axRecord.ExecuteStmt(string.Format(Consts.DeleteStmt_1P, recid));
                                break;
                            default:
                                throw new Exception(string.Format(Res.Common.UnhandledType_1P, actionType));
                        }

                        //
                        // Count
                        dsnAffectedRows++;
                    }
                    catch (Exception ex)
                    {
                        // RD_RedirectRow writes the exception message into ErrorDescription and
                        // sends the row to the error output; RD_IgnoreFailure drops the row.
                        // Neither case counts the row as affected.
                        switch (input.ErrorRowDisposition)
                        {
                            case DTSRowDisposition.RD_FailComponent:
                                throw;
                            case DTSRowDisposition.RD_RedirectRow:
                                m_helper.SetErrorColumn(buffer, m_idxErrorDesc, ex.Message);
                                buffer.DirectErrorRow(outputAR.ID, 1, -1);
                                break;
                            case DTSRowDisposition.RD_IgnoreFailure:
                                break;
                        }
                    }
                }

                // Called once per buffer with the number of rows that did not fail.
                ComponentMetaData.IncrementPipelinePerfCounter(103u, dsnAffectedRows);
            }
            catch (Exception exc)
            {
                bool cancel = false;
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304L), out cancel, exc.Message);
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC02090F9L), out cancel, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(unchecked((int)0xC02090F9L));
            }
        }

        /// <summary>
        /// Checks structure first and returns VS_ISCORRUPT for a wrong number of inputs or outputs
        /// or a missing error output. It then returns VS_ISBROKEN for an empty table name or an
        /// input with no mapped columns. When a connection exists and external validation is on, an
        /// empty external column list returns VS_NEEDSNEWMETADATA so that ReinitializeMetaData is
        /// run.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus status = base.Validate();

            if (status == DTSValidationStatus.VS_ISCORRUPT)
            {
                return status;
            }

            bool cancel;

            if (ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020201AL), out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC0202018L), out cancel, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            int row = -1;

            int errorOutputId = -1;

            // GetErrorOutputInfo fills in the error output's ID and row index. False means the
            // error output added in ProvideComponentProperties is missing.
            if (!GetErrorOutputInfo(ref errorOutputId, ref row))
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC8000008L), out cancel, ComponentMetaData.InputCollection[0].ID);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (string.IsNullOrEmpty(this.Table))
            {
                ErrorSupport.FireError(unchecked((int)0xC0202042L), out cancel);
                return DTSValidationStatus.VS_ISBROKEN;
            }

            if (m_connection != null)
            {
                if (ComponentMetaData.ValidateExternalMetadata)
                {
                    if (ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection.Count == 0)
                    {
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            if (input.InputColumnCollection.Count == 0)
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304L), out cancel, String.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
                return DTSValidationStatus.VS_ISBROKEN;
            }

            return status;
        }

        /// <summary>
        /// Builds the per-run state that ProcessInput relies on. It must run after
        /// AcquireConnections, because it creates the record through m_connector and looks up the
        /// table ID through m_connection.
        /// </summary>
        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            IDTSOutput90 outputErrors = ComponentMetaData.OutputCollection[0];

            // For error setting
            m_idxErrorDesc = m_helper.GetColumnBufferIndex(input.Buffer, outputErrors, Consts.ErrorDescription);

            int count = input.InputColumnCollection.Count;

            // memorize column to buffer index
            m_nameToIdx = new Hashtable();
            m_nameToSize = new Hashtable();

            for (int i = 0; i < count; i++)
            {
                IDTSInputColumn90 col = input.InputColumnCollection[i];

                // get external metadata for each mapped AX field
                IDTSExternalMetadataColumn90 colMeta
                    = input.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);

                // Keyed by the AX field name, not the input column name, so that _GetData can set
                // record fields directly.
                m_nameToIdx[colMeta.Name] = BufferManager.FindColumnByLineageID(input.Buffer, col.LineageID);

                // Falls back to 1, a plain field, when the ArraySize property is missing or not an
                // int. ReinitializeMetaData writes this property on each column it creates.
                int size = 1;

                try
                {
                    size = (int)colMeta.CustomPropertyCollection[Consts.ArraySize].Value;
                }
                catch
                {
                }

                m_nameToSize[colMeta.Name] = size;
            }

            // create the ax record
            m_axRecord = m_connector.CreateAxaptaRecord(Table);

            // bulk insert list, if no inheritance
            if (Action == ActionTypes.Create)
            {
                // Only creates are batched. For tables that support inheritance,
                // m_axRecordInsertList stays null and _ProcessCreate inserts row by row through
                // m_axRecord.
                int tableId = m_connection.GetTableId(Table);
                if (!_SupportInheritance(tableId))
                {
                    m_axRecordInsertList = m_connector.CreateAxaptaObject("RecordInsertList", new object[] { tableId });
                }
            }
        }

        /// <summary>
        /// Flushes queued creates with insertDatabase before disposal, so rows added in
        /// _ProcessCreate reach the table only here. It then disposes the wrappers and clears the
        /// per-run maps so that a later PreExecute starts fresh.
        /// </summary>
        public override void PostExecute()
        {
            base.PostExecute();

            // dispose bulk insert wrapper
            if (m_axRecordInsertList != null)
            {
                // insert
                m_axRecordInsertList.Call("insertDatabase", new object[0]);

                // Nulled so that a later run without bulk insert, where PreExecute leaves the
                // field unset, does not reuse the disposed list.
                m_axRecordInsertList.Dispose();
                m_axRecordInsertList = null;
            }

            // dispose ax wrapper
            if (m_axRecord != null)
            {
                m_axRecord.Dispose();
                m_axRecord = null;
            }

            // cleanup
            m_nameToIdx = null;
            m_nameToSize = null;
            m_idxErrorDesc = -1;
        }

        /// <summary>
        /// Looks up the connection slot named by Consts.AxConnection, acquires its connection as an
        /// IConnection and wraps the Connect result in the Axapta connector. Each of the three
        /// failure points reports an error and throws its own HRESULT.
        /// </summary>
        public override void AcquireConnections(object transaction)
        {
            // Cleared first so that a failed lookup of the slot or manager leaves no connection
            // set.
            m_connection = null;

            IDTSRuntimeConnection90 cm;

            try
            {
                cm = ComponentMetaData.RuntimeConnectionCollection[Consts.AxConnection];
            }
            catch (Exception)
            {
                // cancel will be ignored
                bool cancel;
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801AL), out cancel, Consts.AxConnection);
                throw new PipelineComponentHResultException(unchecked((int)0xC020801AL));
            }

            IDTSConnectionManager90 manager = cm.ConnectionManager;

            if (manager == null)
            {
                // cancel will be ignored
                bool cancel;
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC020801BL), out cancel, cm.ConnectionManagerID);
                throw new PipelineComponentHResultException(unchecked((int)0xC020801BL));
            }

            try
            {
                m_connection = (IConnection)(manager.AcquireConnection(null));
                m_connector = new Axapta((IDisposable)m_connection.Connect());
            }
            catch (Exception ex)
            {
                // cancel will be ignored
                bool cancel;
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC002F304L), out cancel, ex.Message);
                throw new PipelineComponentHResultException(unchecked((int)0xC020801CL));
            }
        }

        public override void ReleaseConnections()
        {
            //
            // Close the connection that was allocated by this component.
            if (m_connection != null)
            {
                m_connection.Close();
                m_connection = null;
            }
        }

        /// <summary>
        /// Defines the persisted shape that the other methods index by position: one runtime
        /// connection named DYNAMICS-AX, three custom properties, input 0, and an error output at
        /// OutputCollection[0] with one ErrorDescription column. Action defaults to Create and
        /// Table to an empty string, which Validate reports as broken until a table is chosen.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // Reset the component.
            RemoveAllInputsOutputsAndCustomProperties();

            //
            // API Extensions
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            //
            // Component
            ComponentMetaData.Description = Res.AxDestination.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; " +
                                            "WELRERIO LLC" + "; " +
                                            "SSIS+" + "; " +
                                            "© 2006-2018 WELRERIO LLC" + "; " +
                                            "All Rights Reserved" + "; " +
                                            "http://www.welrerio.example/" + ";" +
                                            0;

            //
            // Runtime connection
            IDTSRuntimeConnection90 connection = ComponentMetaData.RuntimeConnectionCollection.New();
            connection.Name = Consts.AxConnection;
            connection.Description = Res.AxDestination.ConnectionDescription;

            //
            // Required Properties
            IDTSCustomProperty90 p = null;

            p = ComponentMetaData.CustomPropertyCollection.New();
            p.Name = Consts.ComponentObject;
            p.Value = this;
            p.TypeConverter = "NOTBROWSABLE";
            p.Description = Res.AxDestination.Description;

            p = ComponentMetaData.CustomPropertyCollection.New();
            p.Name = Consts.Table;
            p.Value = string.Empty;
            p.TypeConverter = Utils.GetTableEditor();
            p.Description = Res.AxDestination.TableDescription;
            // CPET_NOTIFY lets the Table property be set by a property expression.
            p.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;

            p = ComponentMetaData.CustomPropertyCollection.New();
            p.Name = Consts.Action;
            p.Value = AxDestination.ActionTypes.Create;
            p.TypeConverter = typeof(AxDestination.ActionTypes).AssemblyQualifiedName;
            p.Description = Res.AxDestination.ActionDescription;

            //
            // Input 0
            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Res.AxDestination.InputName;
            // Marks the input as having side effects, so the data flow engine keeps the component
            // even though nothing downstream consumes its output.
            input.HasSideEffects = true;
            input.ExternalMetadataColumnCollection.IsUsed = true; // Needed to support upstream component reconciliation (reconciliation type is decided by upstream)

            //
            // Set properties for handling fail component errors.
            input.ErrorOrTruncationOperation = "Insert";
            input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;

            //
            // Output 0
            AddErrorOutput(Res.AxDestination.ErrorOutput, input.ID, 1);

            // AddErrorOutput made the error output the only output, so index 0 is that output;
            // PreExecute and ProcessInput rely on this position.
            IDTSOutput90 errors = ComponentMetaData.OutputCollection[0];
            IDTSOutputColumn90 desc = errors.OutputColumnCollection.New();
            desc.Name = Consts.ErrorDescription;
            // Holds up to 1024 Unicode characters of the failing row's exception message.
            desc.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);
        }

        /// <summary>
        /// Rebuilds the input's external metadata from the chosen table's fields, removing existing
        /// input and external columns, so mappings must be redone afterwards. Fields are sorted by
        /// name and filtered by action. Create keeps fields with Rights of at least 2, Update keeps
        /// those plus RECID, and Delete keeps only RECID. Each kept field takes its DTS type from
        /// Connection.GetDtsTypeFromField and gets an ArraySize property that PreExecute reads
        /// back.
        /// </summary>
        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();

            string tableId = Table;
            bool cancel;

            if (string.IsNullOrEmpty(tableId))
            {
                ErrorSupport.FireErrorWithArgs(unchecked((int)0xC02090A8L), out cancel, Consts.Table, ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(unchecked((int)0xC02090A8L));
            }

            // Metadata comes from the live connection, so AcquireConnections must have run first.
            if (m_connection == null)
            {
                throw new Exception(Res.Common.NoConnectionForMetadata);
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            // get table fields
            ITableField[] tableFields = m_connection.GetTableFields(tableId);

            // sort - to have the same order in both input and lookup
            Array.Sort<ITableField>(tableFields, delegate(ITableField x, ITableField y) { return x.Name.CompareTo(y.Name); });

            //
            // Delete all input and external metadata columns.
            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();

            ActionTypes action = Action;

            // rebuild fields
            for (int i = 0, c = tableFields.Length; i < c; i++)
            {
                ITableField tableField = tableFields[i];
                switch (action)
                {
                    case ActionTypes.Create:
                        // Example: a field with Rights 1 is skipped for Create; for Update it is
                        // kept only if its name is RECID in any casing.
                        if (tableField.Rights < 2)
                        {
                            continue;
                        }
                        break;
                    case ActionTypes.Update:
                        if (tableField.Rights < 2 && !tableField.Name.Equals(Consts.RecIdField, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        break;
                    case ActionTypes.Delete:
                        if (!tableField.Name.Equals(Consts.RecIdField, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, action));
                }

                //
                // Create external column
                DataType dataType = default(DataType);
                int length = 0;
                int precision = 0;
                int scale = 0;
                int codePage = 0;

                //
                Connection.GetDtsTypeFromField(tableField, out dataType, out length, out precision, out scale, out codePage);

                //
                IDTSExternalMetadataColumn90 extColumn = input.ExternalMetadataColumnCollection.New();
                extColumn.Name = tableField.Name;
                extColumn.DataType = dataType;
                extColumn.Length = length;
                extColumn.Precision = precision;
                extColumn.Scale = scale;
                extColumn.CodePage = codePage;

                //
                IDTSCustomProperty90 p = null;

                //
                p = extColumn.CustomPropertyCollection.New();
                // Read back in PreExecute to decide how _GetData splits the column's values.
                p.Name = Consts.ArraySize;
                p.Value = tableField.ArraySize;
            }
        }

        /// <summary>
        /// Lists table names for the editor, cached per connection manager ID and action, so a
        /// repeated call with the same key returns m_tables without reconnecting. It opens and
        /// closes its own connection instead of using m_connection. It maps the action to the code
        /// that GetTables expects and returns the names sorted. If the fetch throws, the cache key
        /// is not updated, so the next call fetches again.
        /// </summary>
        internal ArrayList GetTables(Microsoft.SqlServer.Dts.Runtime.ConnectionManager manager)
        {
            // Example: connection manager ID {abc} with Update gives the key "{abc}_Update",
            // because string.Format writes the enum's name.
            string key = string.Format("{0}_{1}",
                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID,
                Action);

            if (key == m_prevTablesID)
            {
                return m_tables;
            }

            m_tables = new ArrayList();

            IConnection connection = (IConnection)(manager.AcquireConnection(null));
            connection.Connect();

            try
            {
                int actionType = 0;

                switch (Action)
                {
                    case ActionTypes.Create:
                        actionType = 3;
                        break;
                    case ActionTypes.Update:
                        actionType = 2;
                        break;
                    case ActionTypes.Delete:
                        actionType = 4;
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }

                string[] tables = connection.GetTables(actionType);
                Array.Sort<string>(tables);

                // update
                m_tables.AddRange(tables);

                // reset
                m_prevTablesID = key;
            }
            finally
            {
                connection.Close();
            }

            return m_tables;
        }

        /// <summary>
        /// The single input and the error output are fixed by ProvideComponentProperties. This
        /// override and the five that follow each report an error and throw, refusing the change.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC020800EL), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC020800EL));
        }

        public override void DeleteInput(int inputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208010L), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208010L));
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC020800FL), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC020800FL));
        }

        public override void DeleteOutput(int outputID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208011L), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208011L));
        }

        public override IDTSOutputColumn90 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208019L), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208019L));
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            bool cancel;
            ErrorSupport.FireError(unchecked((int)0xC0208018L), out cancel);
            throw new PipelineComponentHResultException(unchecked((int)0xC0208018L));
        }

        /// <summary>
        /// Unlike the refusing overrides above, this applies the requested data type directly to
        /// the chosen output column without further checks.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(
                int outputID,
                int outputColumnID,
                DataType dataType,
                int length,
                int precision,
                int scale,
                int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);

            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.AxDestination.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.AxDestination.DisplayName; }
        }

        /// <summary>
        /// Empty when no table has been chosen; Validate and ReinitializeMetaData both check for
        /// that.
        /// </summary>
        internal string Table
        {
            get { return m_helper.GetPropertyAsString(Consts.Table); }
        }

        /// <summary>
        /// Returns Create whenever the property is missing or its value can't be cast, so callers
        /// never see an exception from this getter.
        /// </summary>
        internal ActionTypes Action
        {
            get
            {
                ActionTypes action = ActionTypes.Create;
                try
                {
                    action = (ActionTypes)m_helper.GetProperty(Consts.Action).Value;
                }
                catch (Exception /* ex*/)
                {
                }

                return action;
            }
        }

        #region Implementation

        /// <summary>
        /// Returns DBNull for null cells and turns blob columns into strings: DT_TEXT is decoded
        /// with the column's code page, DT_NTEXT as UTF-16, and DT_IMAGE as Base64, so bytes {1, 2,
        /// 3} become "AQID". Any other blob type throws, which ProcessInput handles as a row error.
        /// Values that are not blobs pass through as the buffer returns them.
        /// </summary>
        object _GetBufferValue(PipelineBuffer buffer, int index)
        {
            object objRes = DBNull.Value;

            if (buffer.IsNull(index) || buffer[index].Equals(DBNull.Value))
            {
                return objRes;
            }

            objRes = buffer[index];

            BlobColumn blob = objRes as BlobColumn;

            if (blob != null)
            {
                switch (blob.ColumnInfo.DataType)
                {
                    case DataType.DT_TEXT:
                        objRes = System.Text.Encoding.GetEncoding(blob.ColumnInfo.CodePage).GetString(blob.GetBlobData(0, (int)blob.Length));
                        break;
                    case DataType.DT_NTEXT:
                        objRes = System.Text.Encoding.Unicode.GetString(blob.GetBlobData(0, (int)blob.Length));
                        break;
                    case DataType.DT_IMAGE:
                        byte[] bytes = blob.GetBlobData(0, (int)blob.Length);
                        objRes = Convert.ToBase64String(bytes);
                        break;
                    default:
                        throw new Exception("Unhandled long data.");
                }
            }

            return objRes;
        }

        /// <summary>
        /// Clears the shared record so that values from the previous row don't carry over, then
        /// copies in this row's values. It queues the record in the insert list when one exists,
        /// otherwise it inserts the record at once. Queued rows are written only in PostExecute.
        /// </summary>
        void _ProcessCreate(PipelineBuffer buffer)
        {
            // clear prev data
            m_axRecord.Call("clear", new object[0]);

            // get new row for ax
            Hashtable data = _GetData(buffer);

            foreach (DictionaryEntry entry in data)
            {
                m_axRecord.set_Field((string)entry.Key, entry.Value);
            }

            // add row to bulk insert list
            if (m_axRecordInsertList != null)
            {
                m_axRecordInsertList.Call("add", new object[] { m_axRecord.Wrapped });
                return;
            }

            // insert row
            m_axRecord.Call("insert", new object[0]);
        }

        /// <summary>
        /// Needs a mapped RECID column. It selects that record for update inside a transaction,
        /// overwrites it with every mapped value, RECID included, and commits. A missing record or
        /// any failure aborts the transaction and rethrows, so ProcessInput treats the row as
        /// failed.
        /// </summary>
        void _ProcessUpdate(PipelineBuffer buffer)
        {
            Hashtable data = _GetData(buffer);

            //
            object key = data[Consts.RecIdField];

            // Null here means no RECID column is mapped, since a mapped RECID cell holding null
            // already fails in Convert.ToInt64 inside _GetData.
            if (key == null)
            {
                throw new Exception(String.Format(Res.Common.FailedGetField_1P, Consts.RecIdField));
            }

            m_connector.TTSBegin();

            try
            {
                // clear prev data
                m_axRecord.Call("clear", new object[0]);

                // run the update(locks the rows)
                m_axRecord.ExecuteStmt(string.Format(Consts.SelectUpdateStmt_1P, key));

                if (!m_axRecord.Found)
                {
                    throw new Exception(string.Format(Res.AxDestination.RecordNotFound_1P, key));
                }

                foreach (DictionaryEntry entry in data)
                {
                    m_axRecord.set_Field((string)entry.Key, entry.Value);
                }

                // update row
                m_axRecord.Call("update", new object[0]);

                m_connector.TTSCommit();
            }
            catch
            {
                m_connector.TTSAbort();
                throw;
            }
        }

        /// <summary>
        /// Reads every mapped column of the current row into a table keyed by field name. RECID,
        /// matched in any case, is renamed to RECID and converted to long. Array fields are split
        /// on CRLF into 1-based indexed names, and empty pieces are skipped. Example: Dimension
        /// holding "A\r\n\r\nC" gives Dimension[1]="A" and Dimension[3]="C". A null array cell
        /// becomes an empty string and sets nothing.
        /// </summary>
        Hashtable _GetData(PipelineBuffer buffer)
        {
            Hashtable data = new Hashtable();

            foreach (DictionaryEntry entry in m_nameToIdx)
            {
                string fieldName = (string)entry.Key;

                object value = _GetBufferValue(buffer, (int)entry.Value);

                int length = (int)m_nameToSize[fieldName];

                if (fieldName.Equals(Consts.RecIdField, StringComparison.OrdinalIgnoreCase))
                {
                    fieldName = Consts.RecIdField;
                    value = Convert.ToInt64(value);
                }

                if (length == 1)
                {
                    data[fieldName] = value;
                }
                else
                {
                    string[] values = value.ToString().Split(new string[] { "\r\n" }, StringSplitOptions.None);

                    for (int i = 0, c = values.Length; i < c; i++)
                    {
                        if (string.IsNullOrEmpty(values[i]))
                        {
                            continue;
                        }

                        string sfieldName = string.Format("{0}[{1}]", fieldName, 1 + i);

                        data[sfieldName] = values[i];
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Asks SysDictTable, created for the table ID, whether the table supports inheritance. A
        /// failing call counts as false, so the bulk insert list is used. The object is disposed
        /// either way, while a failure to create it propagates to PreExecute.
        /// </summary>
        bool _SupportInheritance(int tableId)
        {
            bool result = false;
            AxaptaObject axapta = m_connector.CreateAxaptaObject("SysDictTable", new object[] { tableId });
            try
            {
                result = (bool)axapta.Call("supportInheritance", new object[0]);
            }
            catch
            {
            }
            finally
            {
                if (axapta != null)
                {
                    axapta.Dispose();
                }
            }
            return result;
        }

        #endregion
    }
}

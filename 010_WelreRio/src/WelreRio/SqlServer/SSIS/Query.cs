/*
 * Implements an SSIS transform that runs a SQL query for each incoming row through a connection
 * manager and sends the query's result rows to an asynchronous output. ProvideComponentProperties
 * sets up one input, one output, a connection and the SqlCommand, SqlCommandColumn and
 * SequenceTerm properties. ReinitializeMetaData probes the query's result columns and brings both
 * sides' external metadata in line with them. At run time, AcquireConnections opens m_connection,
 * PreExecute builds a parameterised WHERE clause and an output index map, PrimeOutput captures the
 * output buffer, and ProcessInput executes the query per row. PostExecute and ReleaseConnections
 * clear that per-run state so the next run starts fresh.
 */
namespace WelreRio.SqlServer.SSIS
{
    #region Namespaces

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Pipeline.Design;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Res;

    #endregion

    /// <summary>
    /// Registers the class with the designer as a transform; the UI type named here supplies its
    /// editor.
    /// </summary>
    [DtsPipelineComponent(
        IconResource = "Query.Icon.ico",
        ComponentType = ComponentType.Transform,
        LocalizationType = typeof(Query),
        UITypeName = "WelreRio.SqlServer.SSIS.QueryUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Query : PipelineComponent
    {
        /// <summary>
        /// Names of the connection, custom properties, input and output, shared by design-time and
        /// run-time code; SelectTemplate_1P wraps SQL text in parentheses and gives it an alias, so
        /// the text can be used as a derived table in a FROM clause.
        /// </summary>
        internal class Consts
        {
            public const string ComponentObject = "ComponentObject";
            public const string DbConnection = "IDbConnection";
            public const string SqlCommand = "SqlCommand";
            public const string SqlCommandColumn = "SqlCommandColumn";
            public const string SequenceTerm = "SequenceTerm";
            public const string QueryInput = "Query Input";
            public const string QueryOutput = "Query Output";
            public const string SelectTemplate_1P = "({0}) Q42315";
        }

        #region Methods

        #region Design Time Methods

        #region Component Methods

        public override void ProvideComponentProperties()
        {
            base.ProvideComponentProperties();

            // External metadata is checked against the source during validation, and row
            // dispositions are enabled.
            ComponentMetaData.ValidateExternalMetadata = true;
            ComponentMetaData.UsesDispositions = true;

            // Reset the component.
            RemoveAllInputsOutputsAndCustomProperties();

            ComponentMetaData.Description = Res.Query.Description;
            ComponentMetaData.ContactInfo = ComponentMetaData.Description + "; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" + 0;

            // Create the database connection.
            IDTSRuntimeConnection90 conn = ComponentMetaData.RuntimeConnectionCollection.New();
            // AcquireConnections looks the connection up by this exact name, so the two must
            // match.
            conn.Name = Consts.DbConnection;
            conn.Description = Res.Query.ConnectionDescription;

            //
            // Create "Component Object" Custom Property
            // 
            IDTSCustomProperty90 prop = null;
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.ComponentObject;
            // Stores the live component instance; Initialize replaces it with the run-time
            // instance, and the NOTBROWSABLE converter keeps it out of the property grid.
            prop.Value = this;
            prop.TypeConverter = "NOTBROWSABLE";
            prop.Description = Res.Query.Description;
            //
            // Create "SqlCommand" Custom Property
            //
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.SqlCommand;
            prop.Value = string.Empty;
            // CPET_NOTIFY lets the command be set through a property expression.
            prop.ExpressionType = DTSCustomPropertyExpressionType.CPET_NOTIFY;
            //
            // Create "SqlCommandColumn" Custom Property
            //
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.SqlCommandColumn;
            // Empty means the fixed SqlCommand is used; otherwise this names an input column whose
            // value supplies the SQL text for each row (see PreExecute and ProcessInput).
            prop.Value = string.Empty;
            //
            // Create "SequenceTerm" Custom Property
            //
            prop = ComponentMetaData.CustomPropertyCollection.New();
            prop.Name = Consts.SequenceTerm;
            // When true, ProcessInput adds an extra row to the output after each input row's
            // results.
            prop.Value = true;
            //
            // Create "Query Input" Input
            //
            IDTSInput90 input = ComponentMetaData.InputCollection.New();
            input.Name = Consts.QueryInput;
            // The input carries external metadata columns, so its columns can be matched to the
            // query's result columns by name.
            input.ExternalMetadataColumnCollection.IsUsed = true;
            input.ErrorRowDisposition = DTSRowDisposition.RD_NotUsed;
            //
            // Create "Query Output" Output
            //
            IDTSOutput90 output = ComponentMetaData.OutputCollection.New();
            output.Name = Consts.QueryOutput;
            output.ExternalMetadataColumnCollection.IsUsed = true;
            output.ExclusionGroup = 0;
            // SynchronousInputID 0 makes the output asynchronous: it receives its own buffer in
            // PrimeOutput and must be ended with SetEndOfRowset.
            output.SynchronousInputID = 0;
        }

        public override void ReinitializeMetaData()
        {
            ComponentMetaData.RemoveInvalidInputColumns();
            base.ReinitializeMetaData();
            bool cancel;
            // Without a command there is nothing to probe, so an error is fired and the call
            // fails.
            if (string.IsNullOrEmpty(SqlCommand))
            {
                ErrorSupport.FireErrorWithArgs(
                    -1071607640,
                    out cancel,
                    Consts.SqlCommand,
                    ComponentMetaData.IdentificationString);
                throw new PipelineComponentHResultException(-1071607640);
            }

            // Needs m_connection from AcquireConnections. The command is wrapped as a derived
            // table: SELECT 1 AS A becomes (SELECT 1 AS A) followed by the alias. Its result
            // columns come back as SsisConnection.Column values keyed by name.
            SortedList resultList = m_connection.GetSortedColumns(true, string.Format(Consts.SelectTemplate_1P, SqlCommand));

            // Remove invalid external and input columns from input
            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            int columnCount = input.ExternalMetadataColumnCollection.Count;
            // Walks backwards so that removing an item by index does not shift the items not yet
            // visited.
            for (int o = columnCount - 1; o >= 0; o--)
            {
                IDTSExternalMetadataColumn90 col = input.ExternalMetadataColumnCollection[o];
                // An input external column is kept only when the result has a column of that name
                // with the same type, length, precision, scale and code page; otherwise it is
                // removed, together with any input column bound to it.
                if (resultList.Contains(col.Name))
                {
                    SsisConnection.Column resultColumn = (SsisConnection.Column)resultList[col.Name];
                    if (col.DataType == resultColumn.DataType &&
                        col.Length == resultColumn.Length &&
                        col.Precision == resultColumn.Precision &&
                        col.Scale == resultColumn.Scale &&
                        col.CodePage == resultColumn.CodePage)
                    {
                        continue;
                    }
                }
                IDTSInputColumn90 inputColumn = input.InputColumnCollection.GetInputColumnByExternalID(col.ID);
                if (inputColumn != null)
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                input.ExternalMetadataColumnCollection.RemoveObjectByIndex(o);
            }

            // Remove invalid external and output columns from output
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            columnCount = output.ExternalMetadataColumnCollection.Count;
            for (int o = columnCount - 1; o >= 0; o--)
            {
                IDTSExternalMetadataColumn90 col = output.ExternalMetadataColumnCollection[o];
                // Output external columns are removed only when their name is gone from the
                // result; type changes are not checked here. Output columns pointing at the
                // removed column are deleted first.
                if (!resultList.Contains(col.Name))
                {
                    int outputColumnCount = output.OutputColumnCollection.Count;
                    for (int oo = outputColumnCount - 1; oo >= 0; oo--)
                    {
                        IDTSOutputColumn90 outputColumn = output.OutputColumnCollection[oo];
                        if (outputColumn.ExternalMetadataColumnID == col.ID)
                        {
                            output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        }
                    }
                    output.ExternalMetadataColumnCollection.RemoveObjectByIndex(o);
                }
            }

            // Add missing external columns to I/O
            foreach (DictionaryEntry de in resultList)
            {
                IDTSExternalMetadataColumn90 col = null;

                // Add to input
                try
                {
                    // The indexer throws when no column has this name, and the catch then creates
                    // the column; the output block below works the same way.
                    col = input.ExternalMetadataColumnCollection[de.Key];
                }
                catch
                {
                    SsisConnection.Column resultColumn = (SsisConnection.Column)de.Value;
                    col = input.ExternalMetadataColumnCollection.New();
                    col.Name = resultColumn.Name;
                    col.DataType = resultColumn.DataType;
                    col.Length = resultColumn.Length;
                    col.Precision = resultColumn.Precision;
                    col.Scale = resultColumn.Scale;
                    col.CodePage = resultColumn.CodePage;
                }

                // Add to output
                try
                {
                    col = output.ExternalMetadataColumnCollection[de.Key];
                }
                catch
                {
                    SsisConnection.Column resultColumn = (SsisConnection.Column)de.Value;
                    col = output.ExternalMetadataColumnCollection.New();
                    col.Name = resultColumn.Name;
                    col.DataType = resultColumn.DataType;
                    col.Length = resultColumn.Length;
                    col.Precision = resultColumn.Precision;
                    col.Scale = resultColumn.Scale;
                    col.CodePage = resultColumn.CodePage;
                }
            }
        }

        public override DTSValidationStatus Validate()
        {
            DTSValidationStatus vs = base.Validate();
            // If the base returned that validation failed, respect that.
            if (vs == DTSValidationStatus.VS_ISCORRUPT)
                return vs;

            bool errorsFired;
            // Exactly one input and one output must exist; any other count is reported as corrupt.
            if (ComponentMetaData.InputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(
                    -1071636454, out errorsFired, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            if (ComponentMetaData.OutputCollection.Count != 1)
            {
                ErrorSupport.FireErrorWithArgs(
                    -1071636456, out errorsFired, 1);
                return DTSValidationStatus.VS_ISCORRUPT;
            }

            // A missing command is reported as needing new metadata rather than as corrupt, which
            // lets ReinitializeMetaData run.
            if (string.IsNullOrEmpty(SqlCommand))
            {
                m_helper.FireError(Res.Query.ErrSpecifySql);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            IDTSInput90 input = ComponentMetaData.InputCollection[0];
            // At least one input column must be selected; PreExecute turns each selected column
            // other than SqlCommandColumn into a WHERE parameter.
            if (input.InputColumnCollection.Count == 0)
            {
                m_helper.FireError(Res.Query.ErrInputColumnNotSpecified);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return vs;
        }

        /// <summary>
        /// The input and output set is fixed at one of each; this override and the three after it
        /// always fire an error and throw.
        /// </summary>
        public override IDTSInput90 InsertInput(DTSInsertPlacement insertPlacement, int inputID)
        {
            bool f;
            ErrorSupport.FireError(-1071611890, out f);
            throw new PipelineComponentHResultException(-1071611890);
        }

        public override void DeleteInput(int inputID)
        {
            bool f;
            ErrorSupport.FireError(-1071611888, out f);
            throw new PipelineComponentHResultException(-1071611888);
        }

        public override IDTSOutput90 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            bool f;
            ErrorSupport.FireError(-1071611889, out f);
            throw new PipelineComponentHResultException(-1071611889);
        }

        public override void DeleteOutput(int outputID)
        {
            bool f;
            ErrorSupport.FireError(-1071611887, out f);
            throw new PipelineComponentHResultException(-1071611887);
        }

        /// <summary>
        /// Lets the designer change an output column's type; the column is found by ID and the call
        /// is passed straight to SetDataTypeProperties with no checks.
        /// </summary>
        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID,
            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection.GetObjectByID(outputID);
            IDTSOutputColumn90 outputColumn = output.OutputColumnCollection.GetObjectByID(outputColumnID);
            outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
        }

        #endregion

        #endregion

        #region Runtime Methods

        #region Component Methods

        public override void AcquireConnections(object transaction)
        {
            IDTSRuntimeConnection90 runtimeConnection;
            bool f;
            // The collection indexer throws if no connection of this name exists.
            try
            {
                runtimeConnection = ComponentMetaData.RuntimeConnectionCollection[Consts.DbConnection];
            }
            catch (Exception)
            {
                ErrorSupport.FireErrorWithArgs(-1071611878, out f, Consts.DbConnection);
                throw new PipelineComponentHResultException(-1071611878);
            }

            Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager90 cm = runtimeConnection.ConnectionManager;
            if (cm == null)
            {
                ErrorSupport.FireErrorWithArgs(-1071611877, out f, runtimeConnection.ConnectionManagerID);
                throw new PipelineComponentHResultException(-1071611877);
            }
            // Any failure here, including Init returning false, lands in the catch below, so
            // callers always see that catch's HResult, with the original message in the fired
            // error.
            try
            {
                m_connection = new SsisConnection();
                m_connection.ConnectionManager = Utils.GetConnectionManager(cm);
                if (!m_connection.Init(false))
                {
                    throw new PipelineComponentHResultException(-1073573396);
                }
            }
            catch (Exception e)
            {
                ErrorSupport.FireErrorWithArgs(-1073548540, out f, e.Message);
                throw new PipelineComponentHResultException(-1071611876);
            }
        }

        /// <summary>
        /// Disposes and clears the connection; a second call finds null and does nothing.
        /// </summary>
        public override void ReleaseConnections()
        {
            if (m_connection != null)
            {
                m_connection.Dispose();
                m_connection = null;
            }
        }

        public override void PreExecute()
        {
            base.PreExecute();

            IDTSInput90 input = ComponentMetaData.InputCollection[0];

            ArrayList inputColumns = new ArrayList();
            // SqlCommandColumn is excluded because it carries SQL text, not a parameter value.
            foreach (IDTSInputColumn90 column in input.InputColumnCollection)
            {
                if (column.Name != SqlCommandColumn)
                {
                    inputColumns.Add(column);
                }
            }
            int n = inputColumns.Count;
            m_idxInput = new int[n];
            for (int i = 0; i < n; i++)
            {
                IDTSInputColumn90 column = (IDTSInputColumn90)inputColumns[i];
                // m_idxInput[i] holds the buffer index for parameter @p(i+1); _GetQueryParams
                // reads the values in this same order.
                m_idxInput[i] = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
                IDTSExternalMetadataColumn90 emColumn = input.ExternalMetadataColumnCollection.GetObjectByID(column.ExternalMetadataColumnID);

                if (!string.IsNullOrEmpty(m_whereClause))
                {
                    m_whereClause += " AND ";
                }
                // For two columns named A and B this gives "A = @p1 AND B = @p2", with each name
                // passed through MakeSqlBracket. m_whereClause must start empty, which its initial
                // value and PostExecute ensure.
                m_whereClause += string.Format("{0} = @p{1}", SsisConnection.MakeSqlBracket(emColumn.Name), 1 + i);
            }

            // m_sqlColumnIdx stays -1 when no SQL column is set, and ProcessInput reads -1 as "use
            // SqlCommand".
            if (!string.IsNullOrEmpty(SqlCommandColumn))
            {
                IDTSInputColumn90 column = input.InputColumnCollection[SqlCommandColumn];
                m_sqlColumnIdx = BufferManager.FindColumnByLineageID(input.Buffer, column.LineageID);
            }

            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            m_idxOutput = new Hashtable();
            n = output.OutputColumnCollection.Count;
            for (int i = 0; i < n; i++)
            {
                IDTSOutputColumn90 col = output.OutputColumnCollection[i];
                IDTSExternalMetadataColumn90 emColumn = output.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID);
                int idx = m_helper.GetColumnBufferIndex(output.Buffer, output, col.Name);
                // Maps an output buffer index to a result column name, for copying values in
                // ProcessInput.
                m_idxOutput[idx] = emColumn.Name;
            }
        }

        public override void PostExecute()
        {
            base.PostExecute();

            // Without this reset, the next PreExecute would append a second copy of the conditions
            // to the old clause.
            m_whereClause = string.Empty;
            m_sqlColumnIdx = -1;
            m_idxInput = null;
            m_outputBuffer = null;
            m_idxOutput = null;
        }

        public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
        {
            IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
            // If nothing is attached downstream, m_outputBuffer stays null; ProcessInput still
            // runs the queries but adds no rows.
            if(output.IsAttached)
                m_outputBuffer = buffers[0];
        }

        public override void ProcessInput(int inputID, PipelineBuffer buffer)
        {
            try
            {
                var s = string.Empty;
                var term = SequenceTerm;
                uint outputRows = 0;
                uint rowsSent = 0;
                while (buffer.NextRow())
                {
                    // With a fixed command, s is built once and reused for every row; with a SQL
                    // column it is cleared after each row, so each row's own text is used.
                    if (string.IsNullOrEmpty(s))
                    {
                        if (m_sqlColumnIdx == -1)
                        {
                            s = SqlCommand;
                        }
                        else
                        {
                            s = buffer.GetString(m_sqlColumnIdx);
                        }
                        if (!string.IsNullOrEmpty(m_whereClause))
                        {
                            // Gives SELECT * FROM (command) alias WHERE A = @p1 AND ..., which
                            // filters the command's results by the current row's values.
                            s = string.Format("SELECT * FROM {0} WHERE {1}", string.Format(Consts.SelectTemplate_1P, s), m_whereClause);
                        }
                    }
                    object[] p = _GetQueryParams(buffer);
                    // The parameters come from this row's input columns, in the same order as @p1
                    // to @pn.
                    DataRowCollection drc = m_connection.ExecuteQueryMulti(s, p, true);

                    if (m_sqlColumnIdx != -1)
                    {
                        s = string.Empty;
                    }

                    // outputRows counts input rows read and rowsSent counts rows added to the
                    // output; both are reported to the performance counters at the end.
                    outputRows++;
                    if (m_outputBuffer != null)
                    {
                        foreach (DataRow dr in drc)
                        {
                            m_outputBuffer.AddRow();
                            foreach (DictionaryEntry kvp in m_idxOutput)
                            {
                                var outputColumnIndex = (int)kvp.Key;
                                // Map entries whose buffer index is -1 are skipped; the others
                                // receive the value of the result column named in the map.
                                if (outputColumnIndex != -1)
                                {
                                    var val = dr[(string)kvp.Value];
                                    // DBNull is turned into null before it is written to the
                                    // buffer.
                                    if (val == DBNull.Value)
                                    {
                                        val = null;
                                    }
                                    try
                                    {
                                        m_outputBuffer[(int)outputColumnIndex] = val;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Wraps the failure with the value and the column name, so
                                        // the message shows which assignment failed.
                                        throw new Exception(string.Format(Res.Common.FailedToProcess_2P, val, kvp.Value), ex);
                                    }
                                }
                            }
                            rowsSent++;
                        }
                        // The extra row has no columns set and follows each input row's results,
                        // even when the query returned no rows.
                        if (term)
                        {
                            m_outputBuffer.AddRow();
                            rowsSent++;
                        }
                    }
                }
                // Because the output is asynchronous, it is ended here once the last input buffer
                // has been read.
                if (buffer.EndOfRowset && m_outputBuffer != null)
                {
                    m_outputBuffer.SetEndOfRowset();
                }
                ComponentMetaData.IncrementPipelinePerfCounter(101, (uint)outputRows);
                ComponentMetaData.IncrementPipelinePerfCounter(103, (uint)rowsSent);
            }
            catch (Exception ex)
            {
                bool ok;
                // Any failure is fired as an error with its message and rethrown as a
                // PipelineComponentHResultException.
                ErrorSupport.FireErrorWithArgs(-1073548540, out ok,ex.Message);
                throw new PipelineComponentHResultException(ex.Message, -1073548540);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            try
            {
                // An ApplicationException from these calls is fired as an error and rethrown with
                // an HResult.
                m_helper.CheckLicense();

                IDTSCustomProperty90 prop = null;
                prop = m_helper.GetProperty(Consts.ComponentObject);
                // Points ComponentObject at this run-time instance, replacing the one stored at
                // design time.
                prop.Value = this;
            }
            catch (ApplicationException ex)
            {
                bool ok;
                ErrorSupport.FireErrorWithArgs(
                    -1073548540,
                    out ok,
                    ex.Message);
                throw new PipelineComponentHResultException(-1073741774);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion

        #region Helpers

        private object[] _GetQueryParams(PipelineBuffer buffer)
        {
            int n = m_idxInput.Length;
            object[] p = new object[n];
            for (int i = 0; i < n; i++)
            {
                int idx = m_idxInput[i];
                if (!buffer.IsNull(idx) && ! buffer[idx].Equals(DBNull.Value) )
                {
                    object v = buffer[idx];
                    if (v is BlobColumn)
                    {
                        BufferColumn bc = buffer.GetColumnInfo(idx);
                        byte[] data = buffer.GetBlobData(idx, 0, (int)buffer.GetBlobLength(idx));
                        v = bc.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT
                            ? System.Text.Encoding.Unicode.GetString(data)
                            : System.Text.Encoding.GetEncoding(bc.CodePage).GetString(data);
                    }
                    p[i] = v;
                }
            }

            return p;
        }

        #endregion

        #endregion

        #region Members

        /// <summary>
        /// Static text for the designer, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.Query.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.Query.DisplayName; }
        }

        /// <summary>
        /// Read from the custom property on each access rather than cached; the two properties
        /// below work the same way.
        /// </summary>
        internal string SqlCommand
        {
            get { return m_helper.GetPropertyAsString(Consts.SqlCommand); }
        }

        internal string SqlCommandColumn
        {
            get { return m_helper.GetPropertyAsString(Consts.SqlCommandColumn); }
        }

        internal bool SequenceTerm
        {
            get { return (bool)m_helper.GetProperty(Consts.SequenceTerm).Value; }
        }

        /// <summary>
        /// Handles property reads, error firing, buffer index lookups and the check in Initialize;
        /// created in the constructor.
        /// </summary>
        private ComponentHelper m_helper;
        /// <summary>
        /// Set by AcquireConnections and cleared by ReleaseConnections; ReinitializeMetaData and
        /// ProcessInput use it while it is open.
        /// </summary>
        private SsisConnection m_connection;

        /// <summary>
        /// Per-run state filled by PreExecute and PrimeOutput and cleared by PostExecute.
        /// </summary>
        private int[] m_idxInput;
        private string m_whereClause = string.Empty;
        private int m_sqlColumnIdx = -1;
        private PipelineBuffer m_outputBuffer;
        private Hashtable m_idxOutput;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Creates a new instance of the component.
        /// </summary>
        public Query()
            : base()
        {
            // Created here so that every method, including design-time ones, can read properties
            // through it.
            m_helper = new ComponentHelper(this);
        }

        #endregion
    }
}

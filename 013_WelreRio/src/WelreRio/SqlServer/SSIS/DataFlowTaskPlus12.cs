/*
 * Rebuilds SSIS data flow component metadata at run time from a list of dynamic upstream columns,
 * using wrapper classes nested in DataFlowTaskPlus12. Each wrapper derives from a shared base
 * (destination, database destination, transform or database source). The Query, Sort and Import
 * Column wrappers override Setup, SetupThunk, Restore, AddColumn and RemoveColumn. In those three,
 * Setup does nothing when no dynamic columns exist; otherwise it binds input columns to upstream
 * columns through UseDynamicColumn and creates output columns. New outputs are recorded in
 * DynamicColumns, keyed by output ID, and announced through OnColumnAdded. The XML source instead
 * drives the stock adapter's nonpublic members by reflection to derive its columns from the XML
 * schema.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Controls.ProviderInfos;
using DTS = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus12 : IDataFlowTaskPlus
    {
        #region DynamicExcelDestination

        internal partial class DynamicExcelDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Copies the column name and the data type's enum name (for example "DT_WSTR") into a
            /// ColumnInfo. Length, precision and scale are stored only when they are greater than
            /// zero; otherwise they become DBNull. For a numeric column with precision 18 and scale
            /// 0, this gives NumericPrecision 18, NumericScale DBNull and CharacterMaximumLength
            /// DBNull.
            /// </summary>
            public static ColumnInfo _GetColumnInfo(IDTSInputColumn100 column)
            {
                ColumnInfo colInfo = new ColumnInfo();
                colInfo.ColumnName = column.Name;
                colInfo.DataType = column.DataType.ToString();

                if (column.Length > 0)
                    colInfo.CharacterMaximumLength = column.Length;
                else
                    colInfo.CharacterMaximumLength = System.DBNull.Value;

                if (column.Precision > 0)
                    colInfo.NumericPrecision = column.Precision;
                else
                    colInfo.NumericPrecision = System.DBNull.Value;

                if (column.Scale > 0)
                    colInfo.NumericScale = column.Scale;
                else
                    colInfo.NumericScale = System.DBNull.Value;

                return colInfo;
            }
        }

        #endregion

        #region DynamicDataReaderDestination

        /// <summary>
        /// Adds only a class identifier to the base destination; the constructor passes every
        /// argument to the base unchanged.
        /// </summary>
        internal class DynamicDataReaderDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Assembly-qualified type name, not a GUID string like the other identifiers in this
            /// file.
            /// </summary>
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderDestinationAdapter, Microsoft.SqlServer.DataReaderDest, Version=12.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";

            public DynamicDataReaderDestination(
                MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {}
        }
        #endregion

        #region DynamicSQLDestination

        /// <summary>
        /// Derives from DynamicDbDestination rather than DynamicDestinationComponent, so it uses
        /// the database-destination behaviour of its base.
        /// </summary>
        internal class DynamicSQLDestination : DynamicDbDestination
        {
            public const string Clsid = "{E6CBD480-2E7E-4419-A475-07A015FA2FF6}";

            public DynamicSQLDestination(
                MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            { }
        }

        #endregion

        #region DynamicRecordsetDestination

        internal class DynamicRecordsetDestination : DynamicDestinationComponent
        {
            public const string Clsid = "{B11B6C93-0A23-43DB-9AAB-1228D0EE314C}";

            public DynamicRecordsetDestination(
                MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {}
        }

        #endregion

        #region DynamicPdwDestination

        internal class DynamicPdwDestination : DynamicDestinationComponent
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.SQLPDWDestinationAdapter, Microsoft.SqlServer.ISSQLPDWDest, Version=12.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";

            public DynamicPdwDestination(
                MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {}
        }

        #endregion

        #region DynamicQuery

        /// <summary>
        /// Transform whose output columns come from the component's own external metadata,
        /// discovered by reinitializing it against live connections, while its inputs come from the
        /// dynamic columns.
        /// </summary>
        internal class DynamicQuery : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.Query, WelreRio.SSISPlus.2014, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            #region Constructor

            public DynamicQuery(
                MainPipe dataFlow, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #endregion

            #region Public

            /// <summary>
            /// Order matters here: connections are opened, metadata is reinitialized, and
            /// connections are released before the input is mapped. The output is then rebuilt from
            /// the output's external metadata columns.
            /// </summary>
            public override void Setup()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                // Reinitialize metadata to discover available columns.
                CManagedComponentWrapper i = ComponentMetaData.Instantiate();
                // InitializeConnections must run before AcquireConnections. The finally block
                // releases and closes the connections even when ReinitializeMetaData throws.
                InitializeConnections(); 
                i.AcquireConnections(null);
                try
                {
                    i.ReinitializeMetaData();
                }
                catch (System.Exception e)
                {
                    // The rethrown exception carries the component name and the original message,
                    // and keeps the original as its inner exception.
                    throw new System.Exception(string.Format(
                        Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, e.Message), e);
                }
                finally
                {
                    i.ReleaseConnections();
                    CloseConnections();
                }

                IDTSInput100 input = GetInput();

                IDTSOutputColumn100 out_column;
                IDTSInputColumn100 in_column;
                // Assign column ids by matching column names.
                foreach (IDTSExternalMetadataColumn100 col in input.ExternalMetadataColumnCollection)
                {
                    // Matching is by name against the dynamic column list. External columns with
                    // no dynamic column of the same name are left without an input column.
                    out_column = (IDTSOutputColumn100)dynamicColumns.Find(col.Name);
                    if (out_column != null)
                    {
                        // UseDynamicColumn returns the input column bound to the upstream column;
                        // that input column is then tied to the external column by ID.
                        in_column = UseDynamicColumn(out_column);

                        // Assign column id.
                        in_column.ExternalMetadataColumnID = col.ID;
                    }
                }

                // Create output based on external.
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                // AddColumn first creates each column as DT_WSTR of length 250. The lookup and
                // SetDataTypeProperties then replace that type with the external column's type,
                // length, precision, scale and code page. The lookup by name relies on the new
                // column's name being unique in the output.
                foreach (IDTSExternalMetadataColumn100 col in output.ExternalMetadataColumnCollection)
                {
                    AddColumn(col.Name);
                    out_column = output.OutputColumnCollection[col.Name];
                    out_column.ExternalMetadataColumnID = col.ID;
                    out_column.SetDataTypeProperties(col.DataType, col.Length, col.Precision, col.Scale, col.CodePage);
                }
            }

            /// <summary>
            /// Calls the base first. When the input has no columns, it binds the dynamic column
            /// named THUNK_COLUMN as an input and creates a same-named output through AddColumn,
            /// then reports true.
            /// </summary>
            public override bool SetupThunk()
            {
                bool requireThunk = false;

                base.SetupThunk();

                IDTSInput100 input = GetInput();

                // Requires thunk
                if (input.InputColumnCollection.Count == 0)
                {
                    // Add thunk flag.
                    requireThunk = true;
                    // Relies on the dynamic column list holding an entry named THUNK_COLUMN.
                    IDTSOutputColumn100 col = GetDynamicColumns().Get("THUNK_COLUMN");
                    UseDynamicColumn(col);
                    AddColumn(col.Name);
                }

                return requireThunk;
            }

            /// <summary>
            /// Removes only the input columns whose names are in the dynamic column list. Output
            /// columns are cleared as a side effect of RemoveColumn.
            /// </summary>
            protected override void Restore()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();

                int inputCount = input.InputColumnCollection.Count;
                // Walks backward because RemoveColumn shrinks the same collection. Going forward
                // with dynamic columns A and B would remove A at index 0, shift B to index 0, and
                // then skip it.
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }
            }

            /// <summary>
            /// Creates the DynamicColumns list for this output on first use. Every column added
            /// here starts as DT_WSTR with length 250 and zero precision, scale and code page.
            /// </summary>
            public override void AddColumn(string colName)
            {
                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                ListColumns columns = (ListColumns)DynamicColumns[output.ID];
                if (columns == null)
                {
                    columns = new ListColumns();
                    DynamicColumns[output.ID] = columns;
                }

                IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                col.Name = colName;
                col.SetDataTypeProperties(
                    DataType.DT_WSTR,
                    250,
                    0, 0, 0);
                columns.Add(col);

                OnColumnAdded(false, col.Name);
            }

            /// <summary>
            /// Removes the named input column, then clears all output columns and all external
            /// metadata columns of the first output, not only the named one. Setup recreates the
            /// output columns from external metadata afterwards.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                IDTSInput100 input = GetInput();

                IDTSInputColumn100 inputColumn = input.InputColumnCollection[colName];

                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);

                IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
                output.OutputColumnCollection.RemoveAll();
                output.ExternalMetadataColumnCollection.RemoveAll();
            }

            #endregion
        }

        #endregion

        #region Consts

        internal class Consts
        {
            public const string TaskCategoryGuid = "43AB3286-A5A7-4115-B091-C3127AA23AB3";
        }

        #endregion

        #region DynamicSort

        /// <summary>
        /// Sort transform whose sort keys are chosen at run time from a variable listing column
        /// names.
        /// </summary>
        internal class DynamicSort : DynamicTransformComponent
        {
            public const string Clsid = "{5C680814-BA33-4C2E-86E2-E36F74189C1D}";

            #region Const

            internal static class Consts
            {
                /// <summary>
                /// Name of the component property whose value is itself the name of a variable.
                /// That variable holds the comma-separated sort column list.
                /// </summary>
                public const string SortColsVariable = "SortColumnsVariable";
            }

            #endregion

            #region Constructor

            public DynamicSort(
                MainPipe dataFlow, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #endregion

            #region Public

            /// <summary>
            /// Setup component.
            /// </summary>
            public override void Setup()
            {
                // Every dynamic column is added to both the input and the output, but only those
                // named in the sort variable become sort keys.
                ListColumns dynamicColumns = GetDynamicColumns();

                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                string sortCols = (string)GetProperty(Consts.SortColsVariable);

                string siteVariable = sortCols;
                // The variable's value is converted to a string and split on commas; entries are
                // trimmed later, during matching.
                string[] split = GetVariable(siteVariable).ToString().Split(new char[] { ',' });

                if (split.Length == 0)
                    throw new ApplicationException(String.Format(
                        Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, Consts.SortColsVariable,
                        "> 0", "= 0"));

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();
                // Key positions follow the order in which dynamic columns are enumerated, not the
                // order in the variable. With the variable "City, Name" and dynamic columns Name,
                // Age, City, Name gets position 1 and City gets position 2, while Age stays
                // unsorted.
                int sortKeyPosition = 1;
                int pos;
                IDTSInputColumn100 inputColumn;

                foreach (IDTSOutputColumn100 dynamicColumn in dynamicColumns)
                {
                    AddColumn(dynamicColumn.Name);

                    IDTSOutputColumn100 outColumn = output.OutputColumnCollection[dynamicColumn.Name];

                    // Is this column in sort list.
                    pos = Array.FindIndex(split,
                        delegate(string item) { return item.Trim().Equals(outColumn.Name, StringComparison.OrdinalIgnoreCase); });

                    // If column is present in Sort Columns variable, then it's designated as a sorting key.
                    if (pos != -1)
                    {
                        inputColumn = input.InputColumnCollection[outColumn.Name];
                        // NewSortKeyPosition was created with value 0 in AddColumn. The input
                        // property and the output SortKeyPosition receive the same number so they
                        // stay consistent.
                        inputColumn.CustomPropertyCollection["NewSortKeyPosition"].Value = sortKeyPosition;

                        outColumn.SortKeyPosition = sortKeyPosition;
                        WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicSortCol_1P, outColumn.Name));
                        sortKeyPosition++;
                    }
                }
            }

            /// <summary>
            /// Create thunk input columns.
            /// </summary>
            /// <returns>Returns true if thunk was required.</returns>
            public override bool SetupThunk()
            {
                // When the input is empty, THUNK_COLUMN is added through AddColumn and made sort
                // key 1 on both the input and the output, so the component still has a sort key.
                bool requireThunk = false;

                base.SetupThunk();

                IDTSInput100 input = GetInput();

                if (input.InputColumnCollection.Count == 0)
                {
                    // Add thunk flag.
                    requireThunk = true;
                    string THUNK_COL = "THUNK_COLUMN";

                    AddColumn(THUNK_COL);

                    IDTSInputColumn100 inColumn = input.InputColumnCollection[THUNK_COL];
                    inColumn.CustomPropertyCollection["NewSortKeyPosition"].Value = 1;

                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 outColumn = output.OutputColumnCollection[THUNK_COL];

                    outColumn.SortKeyPosition = 1;
                }

                return requireThunk;
            }

            /// <summary>
            /// Restore users changes.
            /// </summary>
            protected override void Restore()
            {
                // Unlike the Query and Import Column versions, this clears every input and output
                // column, not only the dynamic ones.
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                GetInput().InputColumnCollection.RemoveAll();
                GetOutput().OutputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Add new column.
            /// </summary>
            public override void AddColumn(string colName)
            {
                // colName must name an existing dynamic column. The input gets NewComparisonFlags
                // and NewSortKeyPosition set to 0, so the column is not a sort key until Setup
                // assigns a position.
                IDTSOutputColumn100 outColumn = GetDynamicColumns().Get(colName);

                // Get input rows.
                IDTSInputColumn100 column = UseDynamicColumn(outColumn);

                // Create input properties for this new column.
                IDTSCustomProperty100 prop = null;
                prop = column.CustomPropertyCollection.New();
                prop.Name = "NewComparisonFlags";
                prop.Value = 0;
                prop = column.CustomPropertyCollection.New();
                prop.Name = "NewSortKeyPosition";
                prop.Value = 0;

                // create output rows.
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                col.Name = colName;
                // The output column takes the upstream column's data type, length, precision,
                // scale and code page.
                SetColumnType(colName, outColumn.DataType, outColumn.Length, outColumn.Precision, outColumn.Scale, outColumn.CodePage);

                // Create custom property.
                prop = col.CustomPropertyCollection.New();
                prop.Name = "SortColumnId";
                // Stores the upstream dynamic column's ID on the output column, pairing the output
                // with its source column.
                prop.Value = outColumn.ID;

                // Same lazy creation of the per-output list in DynamicColumns as in the other
                // AddColumn overrides.
                ListColumns columns = (ListColumns)DynamicColumns[output.ID];
                if (columns == null)
                {
                    columns = new ListColumns();
                    DynamicColumns[output.ID] = columns;
                }
                columns.Add(col);

                OnColumnAdded(false, col.Name);
            }

            /// <summary>
            /// Remove column.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // Remove from Input
                IDTSInput100 input = GetInput();
                // Removes the named column from both the input and the output, looking up each by
                // name and removing it by ID.
                IDTSInputColumn100 inColumn = input.InputColumnCollection[colName];
                input.InputColumnCollection.RemoveObjectByID(inColumn.ID);

                // Remove from Output.
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outColumn = output.OutputColumnCollection[colName];
                output.OutputColumnCollection.RemoveObjectByID(outColumn.ID);
            }

            #endregion
        }

        #endregion

        #region DynamicImportCol

        /// <summary>
        /// Import Column transform in which each configured dynamic input column gets its own
        /// DT_NTEXT result column.
        /// </summary>
        internal class DynamicImportCol : DynamicTransformComponent
        {
            public const string Clsid = "{22DF5994-EFB6-4299-BDD6-82077BBF00BC}";

            #region Const

            static class Consts
            {
                /// <summary>
                /// Configuration keys read per column: the result column name and whether a byte
                /// order mark is expected.
                /// </summary>
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigBOM = "ExpectBOM";
            }

            #endregion

            #region Constructor

            public DynamicImportCol(
                MainPipe dataFlow, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            #endregion

            #region Public

            /// <summary>
            /// Setup component.
            /// </summary>
            public override void Setup()
            {
                // Dynamic columns with no entry in the column configuration are skipped entirely,
                // so they get neither an input binding nor an output column.
                ListColumns dynamicColumns = GetDynamicColumns();

                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                Hashtable columnConfiguration = GetColumnConfiguration();

                IDTSOutput100 output = GetOutput();
                ListColumns columns = (ListColumns)DynamicColumns[output.ID];
                if (columns == null)
                {
                    columns = new ListColumns();
                    DynamicColumns[output.ID] = columns;
                }

                Hashtable configuration;
                string outColumn;
                bool expectBOM;
                foreach (IDTSOutputColumn100 column in dynamicColumns)
                {
                    configuration = (Hashtable)columnConfiguration[column.Name];
                    if (configuration != null)
                    {
                        outColumn = (string)GetConfiguration(configuration, Consts.ConfigResultCol);
                        // IsValueTrue interprets the stored ExpectBOM value, which is then copied
                        // onto the input column's ExpectBOM property.
                        expectBOM = IsValueTrue(configuration[Consts.ConfigBOM]);

                        // Create new Output column.
                        IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                        col.Name = outColumn;
                        // The result column is DT_NTEXT with zero length, precision, scale and
                        // code page.
                        col.SetDataTypeProperties(DTS.DataType.DT_NTEXT, 0, 0, 0, 0);
                        columns.Add(col);

                        // The output column is created before the input column is bound, because
                        // the input's FileDataColumnID property needs the new output column's ID.
                        OnColumnAdded(false, col.Name);

                        // Assign custom properties to input column.
                        IDTSInputColumn100 inColumn = UseDynamicColumn(column);
                        IDTSCustomProperty100 prop = null;
                        prop = inColumn.CustomPropertyCollection.New();
                        prop.Name = "FileDataColumnID";
                        prop.Value = col.ID;
                        prop = inColumn.CustomPropertyCollection.New();
                        prop.Name = "ExpectBOM";
                        prop.Value = expectBOM;
                    }
                }
            }

            /// <summary>
            /// Create thunk input columns.
            /// </summary>
            /// <returns>Returns true if thunk was required.</returns>
            public override bool SetupThunk()
            {
                // Import Column does not support propagation.
                return false;
            }

            /// <summary>
            /// Restore users changes.
            /// </summary>
            protected override void Restore()
            {
                // Removes only input columns named in the dynamic list, walking backward because
                // RemoveColumn shrinks the collection being iterated.
                ListColumns dynamicColumns = GetDynamicColumns();

                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                int inputCount = input.InputColumnCollection.Count;
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }
            }

            /// <summary>
            /// Change column type and length.
            /// </summary>
            public override void SetColumnType(
                string column, DTS.DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // Not supported by this component type.
            }

            /// <summary>
            /// Add new column.
            /// </summary>
            public override void AddColumn(string colName)
            {
            }

            /// <summary>
            /// Remove column.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // Finds the paired result column through the FileDataColumnID that Setup stored on
                // the input column. The output column is removed before the input column.
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 column = input.InputColumnCollection[colName];

                int outID = (int)column.CustomPropertyCollection["FileDataColumnID"].Value;
                IDTSOutput100 output = GetOutput();
                output.OutputColumnCollection.RemoveObjectByID(outID);

                input.InputColumnCollection.RemoveObjectByID(column.ID);
            }

            #endregion
        }

        #endregion

        #region DynamicXmlSource

        /// <summary>
        /// XML source that drives a private instance of the stock XML source adapter to derive its
        /// output columns from the XML schema.
        /// </summary>
        internal class DynamicXmlSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.XmlSourceAdapter, Microsoft.SqlServer.XmlSrc, Version=12.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";

            /// <summary>
            /// Stock adapter instance created by reflection. Its internal fields are set to this
            /// wrapper's metadata, variable dispenser and error support, so its nonpublic methods
            /// act on this component.
            /// </summary>
            private Microsoft.SqlServer.Dts.Pipeline.PipelineComponent m_sourceAdapter;

            public DynamicXmlSource(
                MainPipe dataFlow, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                // Resolves the assembly-qualified name in Clsid and looks up a public
                // parameterless instance constructor.
                ConstructorInfo constructorInfo = Type.GetType(Clsid).GetConstructor(
                    BindingFlags.Public | BindingFlags.Instance, null, new Type[] { }, null);

                m_sourceAdapter = (Microsoft.SqlServer.Dts.Pipeline.PipelineComponent)constructorInfo.Invoke(new object[] { });

                // Utils.SetField writes these fields by name on the adapter instance.
                Utils.SetField(m_sourceAdapter, "m_ComponentMetaData", ComponentMetaData);
                Utils.SetField(m_sourceAdapter, "m_VariableDispenser", variableDispenser);
                Utils.SetField(m_sourceAdapter, "m_ErrorSupport", ErrorSupport);
            }

            /// <summary>
            /// Unlike the transforms, this has no early return when there are no dynamic columns.
            /// For each output, it finds the error output with the same RowsetID and the schema
            /// table whose RowsetID extended property matches. It then adds the missing columns to
            /// both outputs and registers the regular output's new column names as source columns.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                // Read schemas.
                System.Data.DataSet dataSet = _SetupXmlSchemaDataSet();
                System.Data.DataTable dataTable;

                // Setup output/error columns.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    string rowsetId = (string)output.CustomPropertyCollection["RowsetID"].Value;

                    IDTSOutput100 eoutput = null;
                    foreach (IDTSOutput100 eo in ComponentMetaData.OutputCollection)
                    {
                        string ro = (string)eo.CustomPropertyCollection["RowsetID"].Value;
                        if (ro == rowsetId && eo.IsErrorOut)
                        {
                            eoutput = eo;
                            break;
                        }
                    }

                    // Get columns for output/error outputs.
                    dataTable = null;
                    foreach (System.Data.DataTable dt in dataSet.Tables)
                    {
                        string rd = (string)dt.ExtendedProperties["RowsetID"];
                        if (rd == rowsetId)
                        {
                            dataTable = dt;
                            break;
                        }
                    }
                    System.Collections.ArrayList outCols =  _SetupColumns(output, false, dataTable);
                    _SetupColumns(eoutput, true, dataTable);

                    // Only the names added to the regular output are passed on, after FilterSource
                    // processes them.
                    SetSourceColumns(output.ID, FilterSource(outCols.ToArray()));
                }
            }

            /// <summary>
            /// Invokes the adapter's nonpublic SetupXmlSchemaDataSet and discards its return value.
            /// The data set is then read from the adapter's m_dataSet field.
            /// </summary>
            private System.Data.DataSet _SetupXmlSchemaDataSet()
            {
                DataSet ds = null;
                m_sourceAdapter.GetType().InvokeMember("SetupXmlSchemaDataSet",
                    BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                    null, m_sourceAdapter, new object[] { });
                ds = (DataSet)Utils.GetField(m_sourceAdapter, "m_dataSet");
                return ds;
            }

            /// <summary>
            /// Adds a column for each schema column not already in the output and not named
            /// THUNK_COLUMN (compared without case). It returns the names it added. An error output
            /// has IsErrorOut cleared while columns are added and set back before returning.
            /// </summary>
            private ArrayList _SetupColumns(IDTSOutput100 output, bool isErrorOutput, System.Data.DataTable dataTable)
            {
                // We'll return column names here.
                ArrayList columns = new ArrayList();

                if (isErrorOutput)
                    output.IsErrorOut = false;

                Hashtable outputColumns = GetExistingColumns(output.OutputColumnCollection);
                foreach (DataColumn c in dataTable.Columns)
                {
                    if (!outputColumns.Contains(c.ColumnName) && !c.ColumnName.Equals("THUNK_COLUMN", StringComparison.OrdinalIgnoreCase))
                    {
                        // basic steps
                        IDTSOutputColumn100 outputColumn;
                        IDTSExternalMetadataColumn100 externalColumn;

                        outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = c.ColumnName;

                        externalColumn = output.ExternalMetadataColumnCollection.New();
                        externalColumn.Name = c.ColumnName;

                        if (isErrorOutput)
                            externalColumn.DataType = DataType.DT_IMAGE;
                        else
                        {
                            // when SetExternalColumnDataTypeInfo is called the XML format gets taken into account
                            m_sourceAdapter.GetType().InvokeMember("SetExternalMetadataColumnDataTypeInfo",
                                BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                                null, m_sourceAdapter, new object[] { c, externalColumn, outputColumn });
                        }

                        // after SetExternalColumnDataTypeInfo call we need to map the external column data type to its respective output column so SetExternalColumnDataTypeInfo can determine length, precision, etc.
                        // otherwise the output column's data type will be set DT_EMPTY which will result in the outcome that the output column has no specific properties set length, precision, etc
                        m_sourceAdapter.GetType().InvokeMember("SetOutputColumnDataTypeInfo",
                            BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                            null, m_sourceAdapter, new object[] { externalColumn, outputColumn });


                        if (!isErrorOutput)
                        {
                            // Only regular outputs get an error/truncation description, and both
                            // error and truncation are set to fail the component.
                            outputColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                            outputColumn.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                            outputColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        }

                        OnColumnAdded(false, outputColumn.Name);

                        // Collects the schema column name. The caller registers these names only
                        // for the regular output.
                        columns.Add(c.ColumnName);
                    }
                }

                if (isErrorOutput)
                    output.IsErrorOut = true;

                return columns;
            }
        }

        #endregion

        #region DynamicAggregate

        internal partial class DynamicAggregate : DynamicTransformComponent
        {
            /// <summary>
            /// This part declares only the class identifier and a constructor that passes every
            /// argument to the transform base.
            /// </summary>
            public const string Clsid = "{5ADC3E0D-2722-4394-9195-0543C18AB53A}";

            public DynamicAggregate(
                MainPipe dataFlow, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log,
                DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }
        }

        #endregion
    }
}

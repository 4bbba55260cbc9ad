/*
 * Builds the metadata for four dynamic transforms that run inside the extended data flow task:
 * fuzzy grouping, fuzzy lookup, import column and pivot. Each one turns the task's dynamic
 * columns, plus an optional per-column configuration table, into input columns and output columns
 * on an SSIS component, setting data types and custom properties on them. Output columns carry
 * tags such as InputId, SourceInputColumnLineageID, CopyFromReferenceColumn, FileDataColumnID or
 * SourceColumn, and the matching RemoveColumn or Restore uses those tags to find and delete every
 * column that depends on an input. In the Setup methods shown, the work is skipped when there are
 * no dynamic columns, and RemoveThunk runs before any real column is built. SetupThunk adds a
 * placeholder THUNK_COLUMN when the input has no columns yet, and it reports whether it did so.
 */
using System;
using System.Collections;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Wrap = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using RuntimeWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A regular Data Flow task extension that adds additional source and transformations
    /// </summary>
    public partial class DataFlowTaskPlus : 
        IDataFlowTaskPlus
        , RuntimeWrap.IDTSTaskInit90
        , RuntimeWrap.IDTSComponentPersist90
        , RuntimeWrap.IDTSTask90
        , Wrap.MainPipe
        , ISupportErrorInfo
    {
        internal partial class DynamicFuzzyGrouping : DynamicTransformComponent
        {
            /// <summary>
            /// Key names looked up in the per-column configuration table; any key that is absent
            /// leaves the matching default in place.
            /// </summary>
            private static class Consts
            {
                /// <summary>
                /// Name of output that will hold the 'cleaned' column data
                /// </summary>
                public const string ConfigResultCol = "ResultColumn";

                /// <summary>
                /// Type of comparison to perform
                /// </summary>
                public const string ConfigMatchType = "MatchType";

                /// <summary>
                /// Numeric processing
                /// </summary>
                public const string ConfigNumerals = "Numerals";

                /// <summary>
                /// Minimum similarity  
                /// </summary>
                public const string ConfigMinSimilarity = "MinSimilarity";

                /// <summary>
                /// Fuzzy comparison flags
                /// </summary>
                public const string ConfigCompFlags = "FuzzyComparisonFlags";

                /// <summary>
                /// Name of output with the cleaned, grouped column values
                /// </summary>
                public const string ConfigGroupCol = "GroupColumn";

                /// <summary>
                /// Name of output with similarity values
                /// </summary>
                public const string ConfigSimCol = "SimilarityColumn";
            }

            /// <summary>
            /// Builds up to three output columns for one dynamic column, all tied to its input
            /// column through InputId. These are a straight copy, a cleaned column and a DT_R4
            /// similarity column. With no configuration entry, only the copy is made. For a column
            /// "Name" whose configuration sets no names, the outputs are "Name", "Name_clean" and
            /// "_Similarity_Name".
            /// </summary>
            public override void AddColumn(string colName)
            {
                Wrap.IDTSOutputColumn90 col = GetDynamicColumns().Get(colName);                
                // The input column supplies the type, length, precision, scale and code page that
                // the copy column and the cleaned column reuse.
                Wrap.IDTSInputColumn90 inColumn = UseDynamicColumn(col);

                Wrap.IDTSOutputColumn90 outCol = _AddOutputCol(colName);
                outCol.SetDataTypeProperties(
                    inColumn.DataType,
                    inColumn.Length,
                    inColumn.Precision,
                    inColumn.Scale,
                    inColumn.CodePage);
                // InputId holds the input lineage ID, and RemoveColumn matches on it to drop every
                // output built here.
                outCol.CustomPropertyCollection["ColumnType"].Value = 5;
                outCol.CustomPropertyCollection["InputId"].Value = inColumn.LineageID;

                // The table is looked up by the dynamic column name, not by any renamed output
                // name.
                Hashtable config = (Hashtable)m_configs[col.Name];
                if (config == null)
                {
                    // An empty table still creates all five input properties, each with its
                    // default value.
                    _SetupInputColProps(inColumn, new Hashtable());
                    OnColumnAdded(outCol);
                    return;
                }

                _SetupInputColProps(inColumn, config);

                // The copy column is renamed only after _AddOutputCol has registered it under the
                // original name.
                if (config.Contains(Consts.ConfigResultCol))
                    outCol.Name = (string)config[Consts.ConfigResultCol];
                OnColumnAdded(outCol);

                // output column for cleaned column data values
                Wrap.IDTSOutputColumn90 matchCol = null;
                // Default name for the cleaned output; the GroupColumn setting replaces it.
                string matchColName = string.Format("{0}_clean", col.Name);
                if (config.Contains(Consts.ConfigGroupCol))
                    matchColName = (string)config[Consts.ConfigGroupCol];
                matchCol = _AddOutputCol(matchColName);
                matchCol.SetDataTypeProperties(
                    inColumn.DataType,
                    inColumn.Length,
                    inColumn.Precision,
                    inColumn.Scale,
                    inColumn.CodePage);
                matchCol.CustomPropertyCollection["ColumnType"].Value = 6;
                matchCol.CustomPropertyCollection["InputId"].Value = inColumn.LineageID;
                OnColumnAdded(matchCol);

                // output column with similarity value
                string simColName = string.Format("_Similarity_{0}", col.Name);
                if (config.Contains(Consts.ConfigSimCol))
                    simColName = (string)config[Consts.ConfigSimCol];
                // The matchCol variable is reused for the similarity column; the cleaned column
                // has already been announced through OnColumnAdded.
                matchCol = _AddOutputCol(simColName);
                // DT_R4 is a fixed-width float, so length, precision, scale and code page are all
                // zero.
                matchCol.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
                matchCol.CustomPropertyCollection["ColumnType"].Value = 4;
                matchCol.CustomPropertyCollection["InputId"].Value = inColumn.LineageID;
                OnColumnAdded(matchCol);
            }

            /// <summary>
            /// Removes an input column together with every output column whose InputId equals that
            /// input's lineage ID.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                Wrap.IDTSInput90 input = GetInput();
                Wrap.IDTSInputColumn90 inputCol = input.InputColumnCollection[colName];

                // remove dependent output columns                
                Wrap.IDTSOutput90 output = GetOutput();
                int colCount = output.OutputColumnCollection.Count;
                // The loop runs from the last index down, so a removal never shifts a column that
                // has not been visited yet.
                for (int index = colCount - 1; index >= 0; index--)
                {
                    Wrap.IDTSOutputColumn90 outCol = output.OutputColumnCollection[index];
                    // The value is cast straight to int, so every output column checked here must
                    // carry an InputId property.
                    int inID = (int)outCol.CustomPropertyCollection["InputId"].Value;
                    if (inID == inputCol.LineageID)
                        output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                }

                // remove input column
                input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
            }

            /// <summary>
            /// Creates five custom properties on the input column and gives each a default that the
            /// configuration can override. ToBeCleaned is true only when the table has an
            /// "InputColumn" key, so the empty table gives false. For example, a table of
            /// {MatchType: "1"} gives ExactFuzzy 1, LeadingTrailingNumeralsSignificant 0,
            /// MinSimilarity 0 and FuzzyComparisonFlags 1.
            /// </summary>
            private void _SetupInputColProps(Wrap.IDTSInputColumn90 inColumn, Hashtable config)
            {
                Wrap.IDTSCustomProperty90 prop = null;

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "ToBeCleaned";
                prop.Value = config.Contains("InputColumn");

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "ExactFuzzy";
                prop.Value = 2;
                if (config.Contains(Consts.ConfigMatchType))
                    prop.Value = Convert.ToInt32(config[Consts.ConfigMatchType]);

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "LeadingTrailingNumeralsSignificant";
                prop.Value = 0;
                if (config.Contains(Consts.ConfigNumerals))
                    prop.Value = Convert.ToInt32(config[Consts.ConfigNumerals]);

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "MinSimilarity";
                // The float literal keeps the default the same type as the value Convert.ToSingle
                // gives.
                prop.Value = 0f;
                if (config.Contains(Consts.ConfigMinSimilarity))
                    prop.Value = Convert.ToSingle(config[Consts.ConfigMinSimilarity]);

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "FuzzyComparisonFlags";
                prop.Value = 1;
                if (config.Contains(Consts.ConfigCompFlags))
                    prop.Value = Convert.ToInt32(config[Consts.ConfigCompFlags]);                    
            }

            /// <summary>
            /// Creates and names a new output column, and seeds ColumnType 0 and InputId -1 so that
            /// every column has both properties before the caller overwrites them. It also records
            /// the column in DynamicColumns under the output's ID, creating that list on first use.
            /// </summary>
            private Wrap.IDTSOutputColumn90 _AddOutputCol(string colName)
            {
                Wrap.IDTSOutput90 output = GetOutput();
                Wrap.IDTSOutputColumn90 outCol = output.OutputColumnCollection.New();
                outCol.Name = colName;

                Wrap.IDTSCustomProperty90 prop = null;

                prop = outCol.CustomPropertyCollection.New();
                prop.Name = "ColumnType";
                prop.Value = 0;

                prop = outCol.CustomPropertyCollection.New();
                prop.Name = "InputId";
                prop.Value = -1;

                // track the output id
                ListColumns outCols = (ListColumns)DynamicColumns[output.ID];
                if (outCols == null)
                {
                    outCols = new ListColumns();
                    DynamicColumns[output.ID] = outCols;
                }
                outCols.Add(outCol);

                return outCol;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal class DynamicFuzzyLookup : DynamicTransformComponent
        {
            /// <summary>
            /// CLSID of the runtime object that will be used to host the transformation
            /// </summary>
            public const string Clsid = "{9F4EB4D4-AD71-496D-B70B-31ECE1139884}";

            /// <summary>
            /// Cached list of reference columns. This gets setup based on reference table support.
            /// </summary>
            private XmlNodeList m_refCols;

            /// <summary>
            /// Cache the configuration dictionary. Reference columns will be pulled from here.
            /// </summary>
            private Hashtable m_configs;

            /// <summary>
            /// RefTableVariable and MatchIndexVariable are component property names whose values
            /// name package variables; the other constants are keys in the per-column configuration
            /// table.
            /// </summary>
            internal static class Consts
            {
                /// <summary>
                /// Variable name for getting the reference table name.
                /// </summary>
                public const string RefTableVariable = "ReferenceTableVariable";

                /// <summary>
                /// Variable name for getting the match index name.
                /// </summary>
                public const string MatchIndexVariable = "MatchIndexNameVariable";

                /// <summary>
                /// The name of the reference column this column will join against
                /// </summary>
                public const string ConfigRefColumn = "JoinToReferenceColumn";

                /// <summary>
                /// Output/result column setting.
                /// </summary>
                public const string ConfigResultCol = "ResultColumn";

                /// <summary>
                /// Type of join to perform.
                /// </summary>
                public const string ConfigJoinType = "JoinType";

                /// <summary>
                /// Minimum similarity, between 0 and 1.
                /// </summary>
                public const string ConfigMinSimilarity = "MinSimilarity";

                /// <summary>
                /// Fuzzy comparison flags.
                /// </summary>
                public const string ConfigCompFlags = "FuzzyComparisonFlags";

                /// <summary>
                /// Extended fuzzy comparison flags.
                /// </summary>
                public const string ConfigCompFlagsEx = "FuzzyComparisonFlagsEx";
            }

            /// <summary>
            /// Hands all runtime services to the base class; the two caches stay null until Setup
            /// or SetupThunk fills them.
            /// </summary>
            public DynamicFuzzyLookup(Wrap.MainPipe dataFlow, RuntimeWrap.IDTSConnections90 connections, RuntimeWrap.IDTSVariableDispenser90 variableDispenser, RuntimeWrap.IDTSComponentEvents90 events, RuntimeWrap.IDTSLogging90 log, DynamicComponentProperties props) 
                : base(dataFlow, connections, variableDispenser, events , log , props)
            {
            }

            /// <summary>
            /// The order of steps matters here. Variable values are copied into the component
            /// first, and the design-time object then re-reads the external metadata through live
            /// connections. The reference columns are parsed from ReferenceMetadataXml, and only
            /// then is each dynamic column added. AddColumn depends on both m_refCols and m_configs
            /// being set.
            /// </summary>
            public override void Setup()
            {
                ListColumns outCols = GetDynamicColumns();
                if (outCols.Count == 0)
                    return;

                RemoveThunk();

                // update the runtime table name and index with available variable values
                string tableNameVal = Convert.ToString(GetVariable((string)GetProperty(Consts.RefTableVariable)));
                if (!string.IsNullOrEmpty(tableNameVal))
                    ComponentMetaData.CustomPropertyCollection["ReferenceTableName"].Value = tableNameVal;
                string indexNameVal = Convert.ToString(GetVariable((string)GetProperty(Consts.MatchIndexVariable)));
                if (!string.IsNullOrEmpty(indexNameVal))
                    ComponentMetaData.CustomPropertyCollection["MatchIndexName"].Value = indexNameVal;

                // External metadata validation is switched on only for the reinitialization and is
                // turned off again in the finally block.
                ComponentMetaData.ValidateExternalMetadata = true;
                Wrap.CManagedComponentWrapper designtimeObj = ComponentMetaData.Instantiate();
                
                InitializeConnections();
                // Connections are acquired before the try, so the finally block releases them only
                // when the acquisition succeeded.
                designtimeObj.AcquireConnections(null);
                try
                {
                    try
                    {
                        designtimeObj.ReinitializeMetaData();
                    }
                    catch (Exception ex)
                    {
                        // The failure is rethrown with the component name, and the original
                        // exception is kept as the inner exception.
                        throw new Exception(String.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, 
                            ComponentMetaData.Name , ex.Message) , ex);
                    }
                }
                finally
                {
                    designtimeObj.ReleaseConnections();
                    CloseConnections();
                    ComponentMetaData.ValidateExternalMetadata = false;
                }

                XmlDocument refXml = new XmlDocument();
                // The XML is read after ReinitializeMetaData so that it describes the reference
                // table named above.
                refXml.LoadXml((string)ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value);
                m_refCols = refXml.SelectNodes("/referenceMetadata/referenceColumns/referenceColumn");
                
                // Must run before the loop because AddColumn reads m_configs for each column.
                m_configs = GetColumnConfiguration();                
                foreach (Wrap.IDTSOutputColumn90 col in outCols)
                    AddColumn(col.Name);
            }

            /// <summary>
            /// When the input has no columns, builds a one-column reference description and a
            /// configuration that joins THUNK_COLUMN to itself, and then adds it like a real
            /// column. With the default JoinType of 2, this produces "THUNK_COLUMN",
            /// "THUNK_COLUMN_ResultColumn" and "_Similarity_THUNK_COLUMN". Returns true only when
            /// this placeholder was added.
            /// </summary>
            public override bool SetupThunk()
            {
                bool bThunk = false;
                base.SetupThunk();

                // add the dummy input column to support the dynamic component lineage
                Wrap.IDTSInput90 input = GetInput();
                if (input.InputColumnCollection.Count == 0)
                {
                    bThunk = true;

                    string colName = "THUNK_COLUMN";
                    // The XML is written to the component property and read back, so the same
                    // property that Setup parses describes the placeholder.
                    ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value
                        = string.Format("<referenceMetadata><referenceColumns><referenceColumn name=\"{0}\" dataType=\"DT_BOOL\" length=\"0\" precision=\"0\" scale=\"0\" codePage=\"0\"/></referenceColumns></referenceMetadata>", colName);                    
                    XmlDocument refXml = new XmlDocument();
                    refXml.LoadXml((string)ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value);
                    m_refCols = refXml.SelectNodes("/referenceMetadata/referenceColumns/referenceColumn");

                    // Case-insensitive keys, so the placeholder's configuration is found however
                    // its column name is cased.
                    Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    config["InputColumn"] = colName;
                    config[Consts.ConfigRefColumn] = colName;
                    config[Consts.ConfigResultCol] = colName + "_ResultColumn";
                    
                    m_configs = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    m_configs[colName] = config;

                    AddColumn(colName);
                }

                return bThunk;
            }

            /// <summary>
            /// Walks the input columns backwards and removes each one whose name matches a dynamic
            /// column; RemoveColumn also drops its dependent outputs.
            /// </summary>
            protected override void Restore()
            {
                ListColumns outCols = GetDynamicColumns();
                if (outCols.Count == 0)
                    return;

                Wrap.IDTSInput90 input = GetInput();

                // remove input columns
                int colCount = input.InputColumnCollection.Count;
                for (int index = colCount - 1; index >= 0; index--)
                {
                    Wrap.IDTSInputColumn90 inCol = input.InputColumnCollection[index];
                    if (outCols.Exists(inCol.Name))
                        RemoveColumn(inCol.Name);
                }
            }

            /// <summary>
            /// Adds a copy output tied to the input through SourceInputColumnLineageID. With a
            /// configuration entry, it also sets the lookup properties on the input, adds a lookup
            /// output typed from the reference column's XML, and adds a DT_R4 similarity output
            /// unless JoinType is 0. For input "City" joined to reference "CityName" with no
            /// ResultColumn, the outputs are "City", "CityName" and "_Similarity_CityName".
            /// </summary>
            public override void AddColumn(string colName)
            {
                // extract column properties                
                Wrap.IDTSOutputColumn90 relCol = GetDynamicColumns().Get(colName);
                Wrap.IDTSInputColumn90 inColumn = UseDynamicColumn(relCol);

                // add the straight copy output
                Wrap.IDTSOutputColumn90 outCol = null;
                outCol = _AddOutputCol(relCol.Name);
                outCol.SetDataTypeProperties(
                    inColumn.DataType,
                    inColumn.Length,
                    inColumn.Precision,
                    inColumn.Scale,
                    inColumn.CodePage);
                outCol.CustomPropertyCollection["SourceInputColumnLineageID"].Value = inColumn.LineageID;
                outCol.CustomPropertyCollection["ColumnType"].Value = 0;
                OnColumnAdded(outCol);

                // get the config for this specific "fuzzified" column
                Hashtable config = (Hashtable)m_configs[relCol.Name];
                if (config == null)
                    return;

                // setup properties                
                _SetupInputColLookupProps(inColumn, config);

                // add the lookup output
                string refCol = (string)GetConfiguration(config, Consts.ConfigRefColumn);
                // ResultColumn is read directly from the table, and a missing or empty value falls
                // back to the reference column name.
                string resultCol = (string)config[Consts.ConfigResultCol];
                if (string.IsNullOrEmpty(resultCol))
                    resultCol = refCol;

                XmlElement refColXml = _FindReferenceCol(refCol);
                // The reference column is matched without regard to case; when no name matches,
                // adding fails with an exception.
                if (refColXml == null)
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.RefColumnNotFound_1P, refCol));

                outCol = _AddOutputCol(resultCol);
                // The type comes from the reference XML attributes. For example, dataType
                // "DT_BOOL" parses to DataType.DT_BOOL. A missing numeric attribute reads as an
                // empty string, and int.Parse then throws a FormatException.
                outCol.SetDataTypeProperties(
                    (DataType)Enum.Parse(typeof(DataType), refColXml.GetAttribute("dataType")),
                    int.Parse(refColXml.GetAttribute("length")),
                    int.Parse(refColXml.GetAttribute("precision")),
                    int.Parse(refColXml.GetAttribute("scale")),
                    int.Parse(refColXml.GetAttribute("codePage")));
                // CopyFromReferenceColumn is the tag that RemoveColumn uses to find this lookup
                // output again.
                outCol.CustomPropertyCollection["CopyFromReferenceColumn"].Value = refCol;
                outCol.CustomPropertyCollection["ColumnType"].Value = 0;
                OnColumnAdded(outCol);

                // add the similarity output
                if ((int)inColumn.CustomPropertyCollection["JoinType"].Value != 0)
                {
                    // The similarity column is named from the reference column, not from the
                    // result column name.
                    outCol = _AddOutputCol(string.Format("_Similarity_{0}", refCol));
                    outCol.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
                    outCol.CustomPropertyCollection["SourceInputColumnLineageID"].Value = inColumn.LineageID;
                    outCol.CustomPropertyCollection["ColumnType"].Value = 3;
                    OnColumnAdded(outCol);
                }
            }

            /// <summary>
            /// Removes an input column and its dependents. Outputs whose SourceInputColumnLineageID
            /// equals the input lineage (the copy and similarity columns) are removed, and so are
            /// outputs whose CopyFromReferenceColumn equals the joined reference name (the lookup
            /// column).
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                Wrap.IDTSInput90 input = GetInput();
                Wrap.IDTSInputColumn90 inputCol = input.InputColumnCollection[colName];

                // the reference output is tagged with the joined reference column name
                Wrap.IDTSCustomProperty90 joinProp = inputCol.CustomPropertyCollection.GetObjectByName("JoinToReferenceColumn");
                string refName = (joinProp != null) ? Convert.ToString(joinProp.Value) : null;
                // An empty join name, which is the case after JoinType 0 clears it, falls back to
                // the input column's own name.
                if (string.IsNullOrEmpty(refName))
                    refName = colName;

                // remove dependent output columns                
                Wrap.IDTSOutput90 output = GetOutput();
                int colCount = output.OutputColumnCollection.Count;
                for (int index = colCount - 1; index >= 0; index--)
                {
                    Wrap.IDTSOutputColumn90 outCol = output.OutputColumnCollection[index];

                    Wrap.IDTSCustomProperty90 prop = null;
                    prop = outCol.CustomPropertyCollection.GetObjectByName("SourceInputColumnLineageID");
                    // On the lookup output this property was never given a value, and
                    // Convert.ToInt32(null) returns 0, so that column falls through to the else
                    // branch.
                    if ((prop != null) && (Convert.ToInt32(prop.Value) == inputCol.LineageID))
                    {
                        output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                    }
                    else
                    {
                        prop = outCol.CustomPropertyCollection.GetObjectByName("CopyFromReferenceColumn");
                        // This comparison with == is ordinal and case-sensitive.
                        if ((prop != null) && (Convert.ToString(prop.Value) == refName))
                        {
                            output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                        }
                    }
                }

                // remove input column
                input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
            }

            /// <summary>
            /// Creates five lookup properties on the input column, with configuration overrides.
            /// JoinToReferenceColumn must be created first because the JoinType branch clears it by
            /// name when the join type is 0. These defaults differ from fuzzy grouping:
            /// FuzzyComparisonFlags defaults to 0 here, and FuzzyComparisonFlagsEx is an unsigned
            /// int.
            /// </summary>
            private void _SetupInputColLookupProps(Wrap.IDTSInputColumn90 inColumn, Hashtable config)
            {
                Wrap.IDTSCustomProperty90 prop = null;

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "JoinToReferenceColumn";
                prop.Value = (string)GetConfiguration(config, Consts.ConfigRefColumn);

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "JoinType";
                prop.Value = 2;
                if (config.Contains(Consts.ConfigJoinType))
                {
                    prop.Value = Convert.ToInt32(config[Consts.ConfigJoinType]);
                    if ((int)prop.Value == 0)
                        inColumn.CustomPropertyCollection["JoinToReferenceColumn"].Value = string.Empty;
                }

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "MinSimilarity";
                prop.Value = 0f;
                if (config.Contains(Consts.ConfigMinSimilarity))
                    prop.Value = Convert.ToSingle(config[Consts.ConfigMinSimilarity]);

                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "FuzzyComparisonFlags";
                prop.Value = 0;
                if (config.Contains(Consts.ConfigCompFlags))
                    prop.Value = Convert.ToInt32(config[Consts.ConfigCompFlags]);
                                    
                prop = inColumn.CustomPropertyCollection.New();
                prop.Name = "FuzzyComparisonFlagsEx";
                // The unsigned literal keeps the default the same type as the value
                // Convert.ToUInt32 gives.
                prop.Value = 0U;
                if (config.Contains(Consts.ConfigCompFlagsEx))
                    prop.Value = Convert.ToUInt32(config[Consts.ConfigCompFlagsEx]);
            }

            /// <summary>
            /// Creates and names an output column, then adds three internal properties without
            /// values; each caller sets only the ones it needs. The column is also tracked in
            /// DynamicColumns under the output ID, and that list is created on first use.
            /// </summary>
            private Wrap.IDTSOutputColumn90 _AddOutputCol(string colName)
            {
                Wrap.IDTSOutput90 output = GetOutput();
                Wrap.IDTSOutputColumn90 outCol = output.OutputColumnCollection.New();
                outCol.Name = colName;

                // some system properties we use internally
                Wrap.IDTSCustomProperty90 prop = null;
                prop = outCol.CustomPropertyCollection.New();
                prop.Name = "CopyFromReferenceColumn";
                prop = outCol.CustomPropertyCollection.New();
                prop.Name = "SourceInputColumnLineageID";
                prop = outCol.CustomPropertyCollection.New();
                prop.Name = "ColumnType";                

                // track the output column
                ListColumns outCols = (ListColumns)DynamicColumns[output.ID];
                if (outCols == null)
                {
                    outCols = new ListColumns();
                    DynamicColumns[output.ID] = outCols;
                }
                outCols.Add(outCol);

                return outCol;
            }

            /// <summary>
            /// Scans m_refCols in order and returns the first element whose name attribute matches
            /// without regard to case, or null when none does. m_refCols must already be loaded by
            /// Setup or SetupThunk.
            /// </summary>
            private XmlElement _FindReferenceCol(string search)
            {
                XmlElement retCol = null;

                string name;
                foreach (XmlElement refCol in m_refCols)
                {
                    name = refCol.GetAttribute("name");
                    if (name.Equals(search, StringComparison.OrdinalIgnoreCase))
                    {
                        retCol = refCol;
                        break;
                    }
                }

                return retCol;
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal class DynamicImportCol : DynamicTransformComponent
        {
            /// <summary>
            /// CLSID of the runtime host provider
            /// </summary>
            public const string Clsid = "{B0779BAF-39EA-44A1-B7EA-C2FAF97E0AB8}";

            /// <summary>
            /// Keys in each column's configuration table.
            /// </summary>
            private static class Consts
            {
                /// <summary>
                /// Output column that will contain the file data
                /// </summary>
                public const string ConfigResultCol = "ResultColumn";

                /// <summary>
                /// Config value that identifies whether to expect a BOM in the imported file.
                /// </summary>
                public const string ConfigBOM = "ExpectBOM";
            }

            /// <summary>
            /// Hands all runtime services to the base class.
            /// </summary>
            public DynamicImportCol(Wrap.MainPipe dataFlow, RuntimeWrap.IDTSConnections90 connections, RuntimeWrap.IDTSVariableDispenser90 variableDispenser, RuntimeWrap.IDTSComponentEvents90 events, RuntimeWrap.IDTSLogging90 log, DynamicComponentProperties props) 
                : base(dataFlow, connections, variableDispenser, events , log , props)
            {
            }

            /// <summary>
            /// Builds every column here rather than in AddColumn. For each dynamic column that has
            /// configuration, it adds a DT_NTEXT output named by ResultColumn and marks the input
            /// column with that output's ID and the ExpectBOM flag. Dynamic columns without
            /// configuration are skipped, so they get no input column.
            /// </summary>
            public override void Setup()
            {
                ListColumns outCols = GetDynamicColumns();
                if (outCols.Count == 0)
                    return;

                RemoveThunk();

                Hashtable config = (Hashtable)GetColumnConfiguration();
                Wrap.IDTSOutput90 output = GetOutput();
                // Columns are tracked under the output ID, just as the _AddOutputCol helpers of
                // the other components track theirs.
                ListColumns columns = (ListColumns)DynamicColumns[output.ID];
                if (columns == null)
                {
                    columns = new ListColumns();
                    DynamicColumns[output.ID] = columns;
                }

                foreach (Wrap.IDTSOutputColumn90 col in outCols)
                {
                    Hashtable colConfig = (Hashtable)config[col.Name];
                    if (colConfig != null)
                    {
                        string outColName = (string)GetConfiguration(colConfig, Consts.ConfigResultCol);
                        bool expectBOM = DynamicTransformComponent.IsValueTrue(colConfig[Consts.ConfigBOM]);

                        // create the new output column
                        Wrap.IDTSOutputColumn90 fileDataCol = output.OutputColumnCollection.New();
                        fileDataCol.Name = outColName;
                        // DT_NTEXT is a stream type, so length and the other size arguments are
                        // zero.
                        fileDataCol.SetDataTypeProperties(DataType.DT_NTEXT, 0, 0, 0, 0);
                        columns.Add(fileDataCol);
                        OnColumnAdded(fileDataCol);

                        // add custom properties
                        Wrap.IDTSInputColumn90 inCol = UseDynamicColumn(col);
                        Wrap.IDTSCustomProperty90 prop = null;
                        prop = inCol.CustomPropertyCollection.New();
                        prop.Name = "FileDataColumnID";
                        // RemoveColumn reads this ID to find and delete the output that holds the
                        // file data.
                        prop.Value = fileDataCol.ID;
                        prop = inCol.CustomPropertyCollection.New();
                        prop.Name = "ExpectBOM";
                        prop.Value = expectBOM;
                    }
                }
            }

            /// <summary>
            /// Never adds a placeholder column and does not call the base implementation.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Walks the input columns backwards and removes each one whose name matches a dynamic
            /// column, together with its file-data output.
            /// </summary>
            protected override void Restore()
            {
                ListColumns outCols = GetDynamicColumns();
                if (outCols.Count == 0)
                    return;

                Wrap.IDTSInput90 input = GetInput();
                Wrap.IDTSOutput90 output = GetOutput();

                int colCount = input.InputColumnCollection.Count;
                for (int index = colCount - 1; index >= 0; index--)
                {
                    Wrap.IDTSInputColumn90 inCol = input.InputColumnCollection[index];
                    if (outCols.Exists(inCol.Name))
                        RemoveColumn(inCol.Name);
                }
            }            

            /// <summary>
            /// Output types are fixed at DT_NTEXT, so requested type changes are ignored.
            /// </summary>
            public override void SetColumnType(string column, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
                // ignore, we use fixed types
            }

            /// <summary>
            /// Columns are created only by Setup, from configuration.
            /// </summary>
            public override void AddColumn(string colName)
            {
                // do nothing, configuration based only
            }

            /// <summary>
            /// Removes the file-data output and then the input column itself. The input must carry
            /// FileDataColumnID, and only Setup adds that property.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                Wrap.IDTSInput90 input = GetInput();
                Wrap.IDTSInputColumn90 inCol = input.InputColumnCollection[colName];
                // The value is cast to int, so the property must hold the ID that Setup stored.
                int fileDataColId = (int)inCol.CustomPropertyCollection["FileDataColumnID"].Value;

                Wrap.IDTSOutput90 output = GetOutput();
                output.OutputColumnCollection.RemoveObjectByID(fileDataColId);
                input.InputColumnCollection.RemoveObjectByID(inCol.ID);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        internal partial class DynamicPivot : DynamicTransformComponent
        {
            /// <summary>
            /// CLSID of the runtime object that will be used to host the transformation
            /// </summary>
            public const string Clsid = "{49EB1DDB-8127-47C6-8B28-B97F7685DD59}";

            /// <summary>
            /// Hands all runtime services to the base class.
            /// </summary>
            public DynamicPivot(Wrap.MainPipe dataFlow, RuntimeWrap.IDTSConnections90 connections, RuntimeWrap.IDTSVariableDispenser90 variableDispenser, RuntimeWrap.IDTSComponentEvents90 events, RuntimeWrap.IDTSLogging90 log, DynamicComponentProperties props) 
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            /// <summary>
            /// Needs at least three dynamic columns, whose roles are set by position. The pivot
            /// keys come from a comma-separated variable, and each trimmed key becomes one output
            /// built from the data input column. For example, "Q1, Q2,Q3" gives outputs "Q1", "Q2"
            /// and "Q3", each with its key as PivotKeyValue. An entry that is empty after trimming,
            /// such as the middle one in "Q1,,Q2" or the only entry of an empty variable, throws an
            /// exception.
            /// </summary>
            public override void Setup()
            {
                ListColumns outCols = GetDynamicColumns();
                if (outCols.Count == 0)
                    return;

                RemoveThunk();

                // The count is checked after RemoveThunk, so the placeholder column is not
                // counted.
                if (outCols.Count < 3)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, "Dynamic columns", ">= 3", outCols.Count));

                // get the pivot keys
                string keysVariable = (string)GetProperty("PivotKeysVariable");
                string[] pivotKeys = Convert.ToString(GetVariable(keysVariable))
                    .Split(',');
                if (pivotKeys.Length == 0)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, "PivotKeysVariable", "> 0", "= 0"));

                // extract the first three names, those must be the RowId, Column and Data columns
                Wrap.IDTSInputColumn90 inRowId = _AddInputCol(outCols[0]);
                inRowId.CustomPropertyCollection["PivotUsage"].Value = 1;
                WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotRowId_1P, inRowId.Name));

                Wrap.IDTSInputColumn90 inColumn = _AddInputCol(outCols[1]);
                inColumn.CustomPropertyCollection["PivotUsage"].Value = 2;
                WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotCol_1P, inColumn.Name));

                Wrap.IDTSInputColumn90 inData = _AddInputCol(outCols[2]);
                inData.CustomPropertyCollection["PivotUsage"].Value = 3;
                WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotData_1P, inData.Name));

                // add the rowID output
                Wrap.IDTSOutputColumn90 outRowId = null;                
                // The row-id output is announced to downstream before any key column.
                outRowId = _AddOutputCol(inRowId);
                outRowId.CustomPropertyCollection["PivotKeyValue"].Value = "1";
                OnColumnAdded(outRowId);

                // add the pivot column outputs                
                Wrap.IDTSOutputColumn90 outData = null;
                string cleanKeyName;
                foreach (string keyName in pivotKeys)
                {
                    cleanKeyName = keyName.Trim();
                    if (string.IsNullOrEmpty(cleanKeyName))
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                            ComponentMetaData.Name, "PivotKeysVariable", "Value", "Empty"));

                    // Each key column starts as a copy of the data input's output and is then
                    // renamed to its key.
                    outData = _AddOutputCol(inData);
                    outData.Name = cleanKeyName;
                    outData.CustomPropertyCollection["PivotKeyValue"].Value = cleanKeyName;
                    OnColumnAdded(outData);
                }
            }

            /// <summary>
            /// When the input has no columns, adds THUNK_COLUMN through AddColumn so that
            /// downstream components have a column to bind to. Returns true only in that case.
            /// </summary>
            public override bool SetupThunk()
            {
                bool bThunk = false;
                base.SetupThunk();
                
                // add dummy column to establish downstream
                Wrap.IDTSInput90 input = GetInput();
                if (input.InputColumnCollection.Count == 0)
                {
                    bThunk = true;
                    AddColumn("THUNK_COLUMN");
                }

                return bThunk;
            }

            /// <summary>
            /// Removes the first three input columns by the dynamic column names, keeping their
            /// lineage IDs as keys in a table. It then removes, from the last index down, every
            /// output whose SourceColumn is one of those IDs. For example, a data input with
            /// lineage 42 causes every output whose SourceColumn is 42 to be removed.
            /// </summary>
            protected override void Restore()
            {
                ListColumns outCols = GetDynamicColumns();
                if (outCols.Count == 0)
                    return;

                Wrap.IDTSInput90 input = GetInput();
                Wrap.IDTSOutput90 output = GetOutput();
                Hashtable inputIds = new Hashtable();

                // remove input columns
                for (int index = 0; index < 3; index++)
                {
                    Wrap.IDTSOutputColumn90 outCol = outCols[index];                    
                    Wrap.IDTSInputColumn90 inCol = input.InputColumnCollection[outCol.Name];
                    // Only the keys are used; boxed ints compare by value, so Contains matches the
                    // SourceColumn value.
                    inputIds[inCol.LineageID] = null;
                    input.InputColumnCollection.RemoveObjectByID(inCol.ID);
                }

                // remove output columns
                int colCount = output.OutputColumnCollection.Count;
                for (int index = colCount - 1; index >= 0; index--)
                {
                    Wrap.IDTSOutputColumn90 outCol = output.OutputColumnCollection[index];
                    if (inputIds.Contains(outCol.CustomPropertyCollection["SourceColumn"].Value))
                        output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                }
            }

            /// <summary>
            /// Creates one input column for a dynamic column with PivotUsage 2, and one output
            /// built from it. SourceColumn -1 and PivotKeyValue "0" are set on that output.
            /// SetupThunk uses this method for the placeholder column.
            /// </summary>
            public override void AddColumn(string colName)
            {
                Wrap.IDTSOutputColumn90 outCol = GetDynamicColumns().Get(colName);
                
                // create the input column, marked as the pivot data
                Wrap.IDTSInputColumn90 inCol = _AddInputCol(outCol);
                inCol.CustomPropertyCollection["PivotUsage"].Value = 2;

                // create the output column
                Wrap.IDTSOutputColumn90 dataCol = _AddOutputCol(inCol);
                dataCol.CustomPropertyCollection["SourceColumn"].Value = -1;
                dataCol.CustomPropertyCollection["PivotKeyValue"].Value = "0";
            }
        }
    }
}

/*
 * Defines three dynamic data-flow components nested in the DataFlowTaskPlus partial class, each
 * rebuilding its SSIS inputs and outputs from a set of dynamic column names.
 * DynamicTableDifference pairs a same-named column from the NEW and OLD inputs. It records that
 * column's settings in parallel array custom properties that share one index per column, and adds
 * a matching column to every output. DynamicUnpivot reads its settings from package variables,
 * passes non-key columns straight through and folds all pivot key columns into one destination
 * column plus a pivot-name column. DynamicXmlSource creates an XML source adapter by reflection
 * and calls its non-public schema methods to build output and error-output columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.XPath;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.TxScript;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Ciloci.Flee;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus 
        : IDataFlowTaskPlus
        , IDTSTaskInit100
        , IDTSComponentPersist100
        , IDTSTask100
        , MainPipe
        , IDTSPipeline100
        , IDTSObjectModel100
        , IDTSHasInternalProperties100
        , ISupportErrorInfo
    {
        #region Extended Dynamic Components

        internal partial class DynamicTableDifference : DynamicTransformComponent
        {
            /// <summary>
            /// Keys into a column's config Hashtable; the KeyOrder and UpdateID names with an "s"
            /// appended also name the matching parallel array properties.
            /// </summary>
            static class Consts
            {
                public const string ConfigKeyOrder = "KeyOrder";
                public const string ConfigUpdateID = "UpdateID";
                public const string ConfigOption = "Option";
            };

            /// <summary>
            /// Orders column names by key order, then by update ID, then by name ignoring case,
            /// with a zero key order or update ID sorting after any nonzero one.
            /// </summary>
            class CompareColumns : IComparer
            {
                /// <summary>
                /// Supplies the config Hashtable for a column name; a missing KeyOrder or UpdateID
                /// entry is null, which Convert.ToInt32 turns into 0.
                /// </summary>
                public delegate Hashtable GetConfig(string colName);

                GetConfig m_GetConfig;
                public CompareColumns(GetConfig getConfig)
                {
                    m_GetConfig = getConfig;
                }
                public int Compare(object x, object y)
                {
                    string first;
                    string second;

                    int xKeyOrder;
                    int xUpdateID;
                    int yKeyOrder;
                    int yUpdateID;

                    Hashtable xConfig;
                    Hashtable yConfig;

                    first = (string)x;
                    second = (string)y;

                    xConfig = m_GetConfig(first);
                    xKeyOrder = Convert.ToInt32(xConfig[Consts.ConfigKeyOrder]);
                    xUpdateID = Convert.ToInt32(xConfig[Consts.ConfigUpdateID]);

                    yConfig = m_GetConfig(second);
                    yKeyOrder = Convert.ToInt32(yConfig[Consts.ConfigKeyOrder]);
                    yUpdateID = Convert.ToInt32(yConfig[Consts.ConfigUpdateID]);

                    // Example: key orders 1 and 1 with update IDs 0 and 3 reach the check on x,
                    // return 1, and the column with update ID 3 comes first.
                    if (xKeyOrder == yKeyOrder)
                    {
                        if (xUpdateID == yUpdateID)
                            return string.Compare(first, second, true);
                        else
                        {
                            if (yUpdateID == 0)
                                return -1;
                            if (xUpdateID == 0)
                                return 1;
                            return xUpdateID.CompareTo(yUpdateID);
                        }
                    }
                    else
                    {
                        // Zero means no key position, so such a column goes last; for key orders 0
                        // and 2 the check on x returns 1, while 1 and 2 fall through to the
                        // numeric compare and return -1.
                        if (yKeyOrder == 0)
                            return -1;
                        if (xKeyOrder == 0)
                            return 1;
                        return xKeyOrder.CompareTo(yKeyOrder);
                    }
                }
            }

            /// <summary>
            /// Adds the column only if a dynamic column of that name exists on both the NEW and the
            /// OLD input; otherwise it returns without changing anything.
            /// </summary>
            public override void AddColumn(string colName)
            {
                int defaultWorkflowType;
                int updateWorkflowType;
                int options;

                IDTSInput100 newInput = _GetInput("NEW");
                IDTSOutputColumn100 newCol = GetDynamicColumns(newInput.ID).Find(colName);

                IDTSInput100 oldInput = _GetInput("OLD");
                IDTSOutputColumn100 oldCol = GetDynamicColumns(oldInput.ID).Find(colName);

                if (newCol == null || oldCol == null)
                    return;

                UseDynamicColumn(newCol, newInput, DTSUsageType.UT_READONLY);
                UseDynamicColumn(oldCol, oldInput, DTSUsageType.UT_READONLY);

                // The config comes from _GetColumnConfig, so a column without saved settings gets
                // defaults derived from its sort key position.
                Hashtable colConfig = _GetColumnConfig(colName);

                // A config without KeyOrder or UpdateID counts that setting as 0.
                defaultWorkflowType = 0;
                if (colConfig.Contains(Consts.ConfigKeyOrder))
                    defaultWorkflowType = Convert.ToInt32(colConfig[Consts.ConfigKeyOrder]);

                updateWorkflowType = 0;
                if (colConfig.Contains(Consts.ConfigUpdateID))
                    updateWorkflowType = Convert.ToInt32(colConfig[Consts.ConfigUpdateID]);

                options = Convert.ToInt32(GetConfiguration(colConfig, Consts.ConfigOption));

                IDTSOutput100[] outputs = _GetOutput("Updated");
                // A column with neither a key order nor an update ID takes the UpdateId of the
                // first Updated output, and the value is written back to the cached config so
                // later reads agree.
                if (defaultWorkflowType == 0 && updateWorkflowType == 0 && outputs.Length > 0)
                {
                    updateWorkflowType = (int)outputs[0].CustomPropertyCollection["UpdateId"].Value;
                    colConfig[Consts.ConfigUpdateID] = updateWorkflowType;
                }

                // The six arrays are appended in step so one index names the same column in each;
                // the index returned here (the old array length, e.g. 3 when three columns exist)
                // is stored on each new output column as OutputColumnType.
                int id = _AddToArrayProp("NewInputLineageIDs", newCol.ID);
                _AddToArrayProp("OldInputLineageIDs", oldCol.ID);
                _AddToArrayProp(Consts.ConfigKeyOrder + "s", defaultWorkflowType);
                _AddToArrayProp(Consts.ConfigUpdateID + "s", updateWorkflowType);
                _AddToArrayProp("CheckOptions", options);
                _AddToArrayProp("Names", colName);

                // Every output, whatever its type, gets a column of this name with the NEW
                // column's data type; the DynamicColumns list for an output ID is created on first
                // use.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    DynamicComponent.ListColumns cols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                    if (cols == null)
                    {
                        cols = new DynamicComponent.ListColumns();
                        DynamicColumns[output.ID] = cols;
                    }

                    IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                    col.Name = colName;
                    col.SetDataTypeProperties(newCol.DataType, newCol.Length, newCol.Precision, newCol.Scale, newCol.CodePage);

                    IDTSCustomProperty100 prop = null;

                    cols.Add(col);

                    prop = col.CustomPropertyCollection.New();
                    prop.Name = "OutputColumnType";
                    prop.Value = id;

                    OnColumnAdded(col);
                }

                WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicTblDiffCol_6P, colName, newCol.ID, oldCol.ID, defaultWorkflowType, updateWorkflowType, options));
            }

            /// <summary>
            /// Uses the column's position in the Names array, matched ignoring case, to remove the
            /// paired NEW and OLD input columns and the entry at that position in every parallel
            /// array; an unknown name returns without change.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                string[] names = (string[])ComponentMetaData.CustomPropertyCollection["Names"].Value;

                int index = Array.FindIndex(names, (item) =>
                {
                    return(item.Equals(colName, StringComparison.OrdinalIgnoreCase));
                });
                if (index == -1)
                    return;

                IDTSInput100 newInput = _GetInput("NEW");

                int[] newCols = (int[])ComponentMetaData.CustomPropertyCollection["NewInputLineageIDs"].Value;
                // The array holds lineage IDs, so each is resolved to its input column before
                // removal by that column's own ID.
                newInput.InputColumnCollection.RemoveObjectByID(newInput.InputColumnCollection.GetInputColumnByLineageID(newCols[index]).ID);

                IDTSInput100 oldInput = _GetInput("OLD");

                int[] oldCols = (int[])ComponentMetaData.CustomPropertyCollection["OldInputLineageIDs"].Value;
                oldInput.InputColumnCollection.RemoveObjectByID(oldInput.InputColumnCollection.GetInputColumnByLineageID(oldCols[index]).ID);

                // Removing the same index from all six arrays keeps them aligned with each other,
                // as AddColumn appended them together.
                _RemoveFromArrayProp("NewInputLineageIDs", index);
                _RemoveFromArrayProp("OldInputLineageIDs", index);
                _RemoveFromArrayProp("KeyOrders", index);
                _RemoveFromArrayProp("UpdateIDs", index);
                _RemoveFromArrayProp("CheckOptions", index);
                _RemoveFromArrayProp("Names", index);

                // Output columns are removed by name from every output, matching the one added to
                // each output in AddColumn.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                    output.OutputColumnCollection.RemoveObjectByIndex(colName);

            }

            /// <summary>
            /// Returns the first input whose InputType property equals the given type ignoring
            /// case, or null when none matches.
            /// </summary>
            IDTSInput100 _GetInput(string type)
            {
                IDTSInput100 input = null;
                foreach (IDTSInput100 loopInput in ComponentMetaData.InputCollection)
                {
                    IDTSCustomProperty100 inputType = loopInput.CustomPropertyCollection["InputType"];
                    if (inputType.Value.ToString().Equals(type, StringComparison.OrdinalIgnoreCase))
                    {
                        input = loopInput;
                        break;
                    }
                }
                return input;
            }

            /// <summary>
            /// Unlike _GetInput, collects every output whose OutputType matches and returns them as
            /// an array, which is empty when none match.
            /// </summary>
            IDTSOutput100[] _GetOutput(string type)
            {
                ArrayList list = new ArrayList();

                IDTSCustomProperty100 outputType;
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    outputType = output.CustomPropertyCollection["OutputType"];
                    if (outputType.Value.ToString().Equals(type, StringComparison.OrdinalIgnoreCase))
                        list.Add(output);
                }

                return (IDTSOutput100[])list.ToArray(typeof(IDTSOutput100));
            }

            /// <summary>
            /// Loads the column configuration once into m_colsConfig; a column with no entry gets a
            /// default Hashtable, stored so later calls return the same object.
            /// </summary>
            Hashtable _GetColumnConfig(string colName)
            {
                if (m_colsConfig == null)
                    m_colsConfig = GetColumnConfiguration();

                if (!m_colsConfig.Contains(colName))
                {
                    Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    config[Consts.ConfigUpdateID] = 0;

                    IDTSOutputColumn100 refColumn = GetDynamicColumns().Get(colName);
                    config[Consts.ConfigKeyOrder] = refColumn.SortKeyPosition;
                    // A sorted column defaults to option 0, any other to 1: SortKeyPosition 2
                    // gives KeyOrder 2 and Option 0, while 0 or a negative position gives Option
                    // 1.
                    config[Consts.ConfigOption] = (refColumn.SortKeyPosition > 0 ? 0 : 1);

                    m_colsConfig[colName] = config;

                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDefaultColumnConfig_1P, colName));
                }

                return (Hashtable)m_colsConfig[colName];
            }

            /// <summary>
            /// Copies the array property into an ArrayList, appends the value and writes back a new
            /// array typed after the value, returning the index of the added element.
            /// </summary>
            int _AddToArrayProp(string arrName, object value)
            {
                ArrayList temp = new ArrayList((ICollection)ComponentMetaData.CustomPropertyCollection[arrName].Value);
                int ret = temp.Add(value);
                ComponentMetaData.CustomPropertyCollection[arrName].Value = temp.ToArray(value.GetType());
                return ret;
            }

            /// <summary>
            /// Rebuilds the array without the element at the index, using the type of the first
            /// element as the element type of the array written back.
            /// </summary>
            void _RemoveFromArrayProp(string arrName, int index)
            {
                ArrayList temp = new ArrayList((ICollection)ComponentMetaData.CustomPropertyCollection[arrName].Value);
                Type type = temp[0].GetType();
                temp.RemoveAt(index);
                ComponentMetaData.CustomPropertyCollection[arrName].Value = temp.ToArray(type);
            }

        }


        /// <summary>
        /// Columns named in the pivot keys variable feed one shared destination column, with their
        /// names going into a pivot column; all other dynamic columns pass through unchanged.
        /// </summary>
        internal class DynamicUnpivot : DynamicTransformComponent
        {
            public const string Clsid = "{8F25687E-2ACA-4EF3-88A3-53099FDAAF43}";

            public DynamicUnpivot(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            /// <summary>
            /// Does nothing when there are no dynamic columns; otherwise it drops the thunk column
            /// and throws ApplicationException if the pivot column name, destination column name or
            /// key list is empty.
            /// </summary>
            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicCols = GetDynamicColumns();
                if (dynamicCols.Count == 0)
                    return;

                RemoveThunk();

                string pivotColumn = Convert.ToString(GetVariable((string)GetProperty("PivotColumnVariable")));
                if (string.IsNullOrEmpty(pivotColumn))
                    throw new ApplicationException(String.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, "PivotColumnVariable", "Value", "Empty"));

                string destinationColumn = Convert.ToString(GetVariable((string)GetProperty("DestinationColumnVariable")));
                if (string.IsNullOrEmpty(destinationColumn))
                    throw new ApplicationException(String.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, "DestinationColumnVariable", "Value", "Empty"));

                string pivotKeysVariable = (string)GetProperty("PivotKeysVariable");
                // Empty entries are dropped, so an empty variable gives no key and fails here.
                string[] pivotKeys = Convert.ToString(GetVariable(pivotKeysVariable)).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (pivotKeys.Length == 0)
                    throw new ApplicationException(String.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, "PivotKeysVariable", "> 0", "= 0"));

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // First pass: each non-key column gets an input column and an output column of the
                // same type, linked by storing the output column's ID in DestinationColumn; keys
                // are trimmed, so "Q1, Q2" matches columns Q1 and Q2.
                foreach (IDTSOutputColumn100 dynamicCol in dynamicCols)
                {
                    bool param = Array.Exists(pivotKeys, delegate(string item)
                    {
                        return item.Trim().Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
                    });

                    if (!param)
                    {
                        IDTSInputColumn100 inputCol = _AddInputCol(dynamicCol);
                        IDTSOutputColumn100 outputCol = _AddOutputCol(inputCol.Name);
                        outputCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length, inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                        inputCol.CustomPropertyCollection["DestinationColumn"].Value = outputCol.ID;
                        OnColumnAdded(outputCol);
                    }
                }

                // The pivot column is always a 250-character Unicode string flagged as the pivot
                // key, whatever the key names are.
                IDTSOutputColumn100 pivotColOut = _AddOutputCol(pivotColumn);
                pivotColOut.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                pivotColOut.CustomPropertyCollection["PivotKey"].Value = true;
                OnColumnAdded(pivotColOut);

                // Second pass: the destination column is created for the first key column in
                // dynamic-column order and takes that column's data type; later key columns reuse
                // its ID.
                IDTSOutputColumn100 destinationCol = null;
                foreach (IDTSOutputColumn100 dynamicCol in dynamicCols)
                {
                    bool param = Array.Exists(pivotKeys, delegate(string item)
                    {
                        return item.Trim().Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
                    });

                    if (param)
                    {
                        IDTSInputColumn100 inputCol = _AddInputCol(dynamicCol);

                        // PivotKeyValue is set to the source column's own name.
                        inputCol.CustomPropertyCollection["PivotKeyValue"].Value = dynamicCol.Name;
                        if (destinationCol == null)
                        {
                            destinationCol = _AddOutputCol(destinationColumn);
                            destinationCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length, inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                            OnColumnAdded(destinationCol);
                        }

                        inputCol.CustomPropertyCollection["DestinationColumn"].Value = destinationCol.ID;
                    }
                }
            }

            static class Consts
            {
                public const string PivotColVariable = "PivotColumnVariable";
                public const string DestColVariable = "DestinationColumnVariable";
                public const string PivotKeysVariable = "PivotKeysVariable";
            }

            /// <summary>
            /// After the base setup, adds THUNK_COLUMN through AddColumn when the input has no
            /// columns and returns true only in that case.
            /// </summary>
            public override bool SetupThunk()
            {
                bool ret = false;

                base.SetupThunk();

                IDTSInput100 input = GetInput();
                if (input.InputColumnCollection.Count == 0)
                {
                    ret = true;
                    AddColumn("THUNK_COLUMN");
                }

                return ret;
            }

            /// <summary>
            /// Clears every input and output column, but only when dynamic columns exist.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicCols = GetDynamicColumns();
                if (dynamicCols.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                input.InputColumnCollection.RemoveAll();

                IDTSOutput100 output = GetOutput();
                output.OutputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Builds a one-column unpivot: a PivotColumn key output, an input column tagged with
            /// its own name as pivot value, and a destination output column of the same name and
            /// type.
            /// </summary>
            public override void AddColumn(string colName)
            {
                IDTSOutputColumn100 outputCol = GetDynamicColumns().Get(colName);

                IDTSOutputColumn100 pivotKeyOut = _AddOutputCol("PivotColumn");
                pivotKeyOut.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                pivotKeyOut.CustomPropertyCollection["PivotKey"].Value = true;

                IDTSInputColumn100 pivotKeyValueInVal = _AddInputCol(outputCol);
                pivotKeyValueInVal.CustomPropertyCollection["PivotKeyValue"].Value = outputCol.Name;

                IDTSOutputColumn100 destinationColOut = _AddOutputCol(outputCol.Name);
                destinationColOut.SetDataTypeProperties(pivotKeyValueInVal.DataType, pivotKeyValueInVal.Length, pivotKeyValueInVal.Precision, pivotKeyValueInVal.Scale, pivotKeyValueInVal.CodePage);
                pivotKeyValueInVal.CustomPropertyCollection["DestinationColumn"].Value = destinationColOut.ID;
            }

            /// <summary>
            /// Ignores the name and clears every input and output column.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                IDTSInput100 input = GetInput();
                input.InputColumnCollection.RemoveAll();

                IDTSOutput100 output = GetOutput();
                output.OutputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Uses the dynamic column as an input and adds empty DestinationColumn and
            /// PivotKeyValue properties, which callers fill in by name afterwards.
            /// </summary>
            IDTSInputColumn100 _AddInputCol(IDTSOutputColumn100 dynamicCol)
            {
                IDTSInputColumn100 newCol = null;

                newCol = UseDynamicColumn(dynamicCol);

                IDTSCustomProperty100 p = null;

                p = newCol.CustomPropertyCollection.New();
                p.Name = "DestinationColumn";

                p = newCol.CustomPropertyCollection.New();
                p.Name = "PivotKeyValue";

                return newCol;
            }

            /// <summary>
            /// Creates a named output column with PivotKey false and records it in the
            /// DynamicColumns list for the output's ID, creating that list on first use.
            /// </summary>
            IDTSOutputColumn100 _AddOutputCol(string colName)
            {
                IDTSOutputColumn100 ret = null;

                IDTSOutput100 output = GetOutput();
                ret = output.OutputColumnCollection.New();

                ret.Name = colName;

                IDTSCustomProperty100 prop = null;
                prop = ret.CustomPropertyCollection.New();
                prop.Name = "PivotKey";
                prop.Value = false;

                DynamicComponent.ListColumns cols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (cols == null)
                {
                    cols = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = cols;
                }
                cols.Add(ret);

                return ret;
            }
        }

        /// <summary>
        /// Drives an XML source adapter through reflection and uses its schema methods to build
        /// this component's columns.
        /// </summary>
        internal class DynamicXmlSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.XmlSourceAdapter, Microsoft.SqlServer.XmlSrc, Version=10.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91";

            PipelineComponent m_sourceAdapter;

            public DynamicXmlSource(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
                // Loads the adapter type by its assembly-qualified name and calls its public
                // parameterless constructor.
                ConstructorInfo ci = Type.GetType(Clsid).GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new Type[] { }, null);
                m_sourceAdapter = (PipelineComponent)ci.Invoke(new object[] { });

                // Hands this component's metadata, variable dispenser and error support to the
                // adapter under its field names, so the reflected calls below act on this
                // component's outputs.
                Utils.SetField(m_sourceAdapter, "m_ComponentMetaData", ComponentMetaData);
                Utils.SetField(m_sourceAdapter, "m_VariableDispenser", variableDispenser);
                Utils.SetField(m_sourceAdapter, "m_ErrorSupport", ErrorSupport);
            }

            /// <summary>
            /// For each output, finds the error output and the schema table with the same RowsetID
            /// and adds the missing columns to both. The new regular column names are then passed
            /// through FilterSource and registered as the output's source columns.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                DataSet dataSet = _SetupXmlSchemaDataSet();
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    string rowsetID = (string)output.CustomPropertyCollection["RowsetID"].Value;
                    IDTSOutput100 errorOutput = null;
                    foreach (IDTSOutput100 loopOutput in ComponentMetaData.OutputCollection)
                    {
                        string loppRowsetID = (string)loopOutput.CustomPropertyCollection["RowsetID"].Value;
                        if (loppRowsetID == rowsetID && loopOutput.IsErrorOut)
                        {
                            errorOutput = loopOutput;
                            break;
                        }
                    }

                    DataTable dataTable = null;
                    foreach (DataTable loopTable in dataSet.Tables)
                    {
                        string tableRowsetID = (string)loopTable.ExtendedProperties["RowsetID"];
                        if (tableRowsetID == rowsetID)
                        {
                            dataTable = loopTable;
                            break;
                        }
                    }

                    ArrayList columns = _SetupColumns(output, false, dataTable);
                    _SetupColumns(errorOutput, true, dataTable);

                    SetSourceColumns(output.ID, FilterSource(columns.ToArray()));
                }
            }

            /// <summary>
            /// Runs the adapter's non-public SetupXmlSchemaDataSet and then reads the DataSet it
            /// built from the adapter's m_dataSet field.
            /// </summary>
            DataSet _SetupXmlSchemaDataSet()
            {
                DataSet dataSet = null;

                m_sourceAdapter.GetType().InvokeMember("SetupXmlSchemaDataSet", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, m_sourceAdapter, new Object[] { });

                dataSet = (DataSet)Utils.GetField(m_sourceAdapter, "m_dataSet");

                return dataSet;
            }

            /// <summary>
            /// Adds an output column and an external metadata column for each table column that is
            /// not already present and not named THUNK_COLUMN, and returns the names it added.
            /// </summary>
            ArrayList _SetupColumns(IDTSOutput100 output, bool isErrorOutput, DataTable dataTable)
            {
                ArrayList columns = new ArrayList();

                // IsErrorOut is switched off while columns are added and set back to true at the
                // end.
                if (isErrorOutput)
                    output.IsErrorOut = false;

                Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);

                foreach (System.Data.DataColumn dataCol in dataTable.Columns)
                {
                    if (!existingColumns.Contains(dataCol.ColumnName) && !dataCol.ColumnName.Equals("THUNK_COLUMN", StringComparison.OrdinalIgnoreCase))
                    {
                        IDTSOutputColumn100 outputCol = output.OutputColumnCollection.New();
                        outputCol.Name = dataCol.ColumnName;

                        IDTSExternalMetadataColumn100 externalCol = output.ExternalMetadataColumnCollection.New();
                        externalCol.Name = dataCol.ColumnName;

                        // Error-output external columns are fixed as DT_NTEXT, while regular ones
                        // take the adapter's type mapping from the DataColumn.
                        if (isErrorOutput)
                        {
                            externalCol.DataType = DataType.DT_NTEXT;
                        }
                        else
                        {
                            m_sourceAdapter.GetType().InvokeMember("SetExternalMetadataColumnDataTypeInfo", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance, null, m_sourceAdapter, new Object[] { dataCol, externalCol, outputCol });
                        }

                        m_sourceAdapter.GetType().InvokeMember("SetOutputColumnDataTypeInfo", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance, null, m_sourceAdapter, new Object[] { externalCol, outputCol });

                        // Regular output columns fail the component on a conversion error or
                        // truncation.
                        if (!isErrorOutput)
                        {
                            outputCol.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;
                            outputCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                            outputCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        }

                        OnColumnAdded(outputCol);

                        columns.Add(dataCol.ColumnName);
                    }
                }

                if (isErrorOutput)
                    output.IsErrorOut = true;

                return columns;
            }
        }
        #endregion
    }
}

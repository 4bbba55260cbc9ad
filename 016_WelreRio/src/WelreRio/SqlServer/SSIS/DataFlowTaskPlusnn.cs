/*
 * Defines nested adapters inside DataFlowTaskPlus for SSIS pipeline components whose columns are
 * only known at run time. Each one derives from a dynamic-component base and overrides some of
 * Setup, SetupThunk, Restore, AddColumn and RemoveColumn. When an input or output has no columns,
 * SetupThunk adds a placeholder column. Setup calls RemoveThunk and then wires in the columns
 * returned by GetDynamicColumns, and Restore takes those columns out again. The shared
 * DynamicColumns table, keyed by output ID, records which output columns were added dynamically.
 * The REST destination also runs script templates through the connection's Jurassic engine to
 * create or alter a remote resource before the base setup runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelreRio.Common;
using WelreRio.Rest;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

// ReSharper disable once CheckNamespace
namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        #region DynamicParquetDestination

        /// <summary>
        /// Destination that maps every dynamic column onto its input and builds a JSON schema
        /// description from the column types, storing it in the "schemaDef" custom property.
        /// </summary>
        internal sealed class DynamicParquetDestination : DynamicDestinationComponent
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.ParquetDestination";

            public DynamicParquetDestination(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log, DynamicComponentProperties dcp)
            : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            { }

            /// <summary>
            /// Each dynamic column becomes an input column with a matching external metadata
            /// column. Its type description is also gathered into a SchemaNode, and the node list
            /// is serialized once at the end.
            /// </summary>
            public override void Setup()
            {
                var columns = GetDynamicColumns();

                // With no dynamic columns the component keeps its current metadata, and schemaDef
                // is not rewritten.
                if (columns.Count == 0)
                    return;

                // The placeholder column is removed before the real columns are mapped, so it does
                // not end up in the input or the schema.
                RemoveThunk();

                var inputObject = GetInput();

                // The design-time wrapper is instantiated and its connections are acquired before
                // columns are added; the components' external metadata is attached below.
                var managedComponentWrapper = ComponentMetaData.Instantiate();
                InitializeConnections();
                ((IDTSDesigntimeComponent100)managedComponentWrapper).AcquireConnections(null);

                var nodes = new List<SchemaNode>();
                foreach (IDTSOutputColumn100 columnInfo in columns)
                {
                    var inputColumnInfo = UseDynamicColumn(columnInfo, inputObject);

                    // NOTE: Without it we get "ValidationStatus_ExceptionOccurred", "MessageId_ExternalMetadataNotExist".
                    var externalMetadata = inputObject.ExternalMetadataColumnCollection.New();
                    externalMetadata.Name = columnInfo.Name;
                    externalMetadata.DataType = columnInfo.DataType;
                    externalMetadata.Length = columnInfo.Length;
                    externalMetadata.Precision = columnInfo.Precision;
                    externalMetadata.Scale = columnInfo.Scale;
                    // Links the input column to the external metadata column just created, so each
                    // input column has exactly one external counterpart with the same name and
                    // type properties.
                    inputColumnInfo.ExternalMetadataColumnID = externalMetadata.ID;

                    DataType dataType = columnInfo.DataType;
                    // Only the schema type is remapped; the input and external metadata columns
                    // keep the original type. For example, a DT_STR column of length 50 is
                    // described as "DT_WSTR" with length 50, and DT_NTEXT is described as
                    // "DT_TEXT".
                    if (columnInfo.DataType == DataType.DT_STR) 
                        dataType = DataType.DT_WSTR;
                    else if (columnInfo.DataType == DataType.DT_NTEXT) 
                        dataType = DataType.DT_TEXT;

                    var schemaNode = new SchemaNode
                    {
                        name = columnInfo.Name,
                        type = dataType.ToString(),
                        length = columnInfo.Length,
                        precision = columnInfo.Precision,
                        scale = columnInfo.Scale
                    };
                    nodes.Add(schemaNode);
                }
                // Replaces any earlier schemaDef value with the schema for the current column set.
                ComponentMetaData.CustomPropertyCollection["schemaDef"].Value = BaseFileHelper.GetSchemaJsonFromNodes(nodes);
            }

        }

        #endregion

        #region DynamicPdwDestination

        internal sealed class DynamicPdwDestination : DynamicDbDestination
        {
            public new const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.SQLPDWDestinationAdapter, " +
                                            "Microsoft.SqlServer.ISSQLPDWDest";

            public DynamicPdwDestination(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log, DynamicComponentProperties dcp)
            : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            {}
        }

        #endregion

        #region DynamicPivot

        /// <summary>
        /// Pivot transform driven by dynamic columns. The first three columns are the pass-through,
        /// pivot key and pivot value inputs. The output gets one pass-through column plus one
        /// column per key listed in a package variable.
        /// </summary>
        internal sealed class DynamicPivot : DynamicTransformComponent
        {
            public new const string Clsid = "{F06DDBB9-5521-4A80-9F42-6F4B8C42A4D0}";

            internal static class Consts
            {
                public const string PivotKeysVariable = "PivotKeysVariable";
            }

            public DynamicPivot(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log, DynamicComponentProperties dcp)
            : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            {}

            /// <summary>
            /// The order of the dynamic columns matters: index 0 is the pass-through, 1 is the
            /// pivot key and 2 is the pivot value. Each of these input columns gets a custom
            /// property set to 1, 2 or 3 to mark its role. Any columns after the third are not
            /// mapped here.
            /// </summary>
            public override void Setup()
            {
                var columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                RemoveThunk();

                // validations & preprocessing
                if (columns.Count < 3)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, af.S.A.bme(1616409852), af.S.A.bme(1616398286), columns.Count));

                var keysVarName = (string) GetProperty(af.S.A.bme(1616409814));
                // The key list is read from the variable named by a component property and split
                // on commas. For example, "A, B ,C" yields three output columns named A, B and C
                // after trimming.
                var keyValues = Convert.ToString(GetVariable(keysVarName)).Split(new char[] {','});

                if (keyValues.Length == 0)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                        ComponentMetaData.Name, af.S.A.bme(1616409814), af.S.A.bme(1616409624), af.S.A.bme(1616409606)));

                // Pass-Thru
                var inputObject = UsePivotColumn(columns[0]);
                {
                    inputObject.CustomPropertyCollection[af.S.A.bme(1616409806)].Value = 1;
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotRowId_1P, inputObject.Name));

                }

                // Pivot Key
                var pivotKey = UsePivotColumn(columns[1]);
                {
                    pivotKey.CustomPropertyCollection[af.S.A.bme(1616409806)].Value = 2;
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotCol_1P, pivotKey.Name));
                }

                // Pivot Value
                var pivotValue = UsePivotColumn(columns[2]);
                {
                    pivotValue.CustomPropertyCollection[af.S.A.bme(1616409806)].Value = 3;
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotData_1P, pivotValue.Name));
                }

                // Pass-Thru column
                IDTSOutputColumn100 output = null;
                // The pass-through output column copies the name and data type of the first input
                // column and stores that column's lineage ID. Its second custom property gets a
                // fixed value.
                output = AddPivotOutputColumn(inputObject);
                output.CustomPropertyCollection[af.S.A.bme(1616409789)].Value = af.S.A.bme(1616461850);
                var outputObject = GetOutput();
                OnColumnAdded(outputObject.Name, output);

                // Variable keys --> Output columns
                foreach (var keyNameRaw in keyValues)
                {
                    // Blank entries such as the middle one in "A,,B" stop setup with an exception
                    // instead of creating an unnamed column.
                    var keyName = keyNameRaw.Trim();
                    if (string.IsNullOrEmpty(keyName))
                        throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                            ComponentMetaData.Name, af.S.A.bme(1616409814), af.S.A.bme(1616476616), af.S.A.bme(1616397909)));

                    // Every key column is built from the pivot value input, so all key columns
                    // share its data type, length, precision, scale and code page, and its lineage
                    // ID. The key name is used both as the column name and as the value of the
                    // second custom property.
                    var outputColumnInfo = AddPivotOutputColumn(pivotValue);
                    {
                        outputColumnInfo.Name = keyName;
                        outputColumnInfo.CustomPropertyCollection[af.S.A.bme(1616409789)].Value = keyName;
                        OnColumnAdded(outputObject.Name, outputColumnInfo);
                    }
                }
            }

            /// <summary>
            /// Adds the named placeholder column only when the input has no columns. The return
            /// value reports only whether this override added it.
            /// </summary>
            public override bool SetupThunk()
            {
                var isModified = false;

                base.SetupThunk();

                if (GetInput().InputColumnCollection.Count == 0)
                {
                    isModified = true;
                    AddColumn(af.S.A.bme(1616399296));
                }

                return isModified;
            }

            /// <summary>
            /// Reverses Setup. The first three dynamic input columns are removed and their lineage
            /// IDs are recorded; then every output column whose stored source lineage matches one
            /// of them is removed. The pass-through and all key columns carry the lineage of input
            /// 0 or input 2, so they are all caught. The placeholder from AddColumn stores -1 and
            /// is kept.
            /// </summary>
            protected override void Restore()
            {
                var columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                var input = GetInput();
                var output = GetOutput();
                var lineageMap = new Hashtable();
                // Relies on the same three-column layout that Setup requires.
                for (var i = 0; i < 3; i++)
                {
                    // 0 - Pass Trhough
                    // 1 - Pivot Key
                    // 2 - Pivot Value
                    var columnInfo = columns[i];

                    // Remove the input & keep the lineage to remove the output
                    var inputColumnInfo = input.InputColumnCollection[columnInfo.Name];
                    // Only the keys of the lineage map are used; the null values serve as a set.
                    lineageMap[inputColumnInfo.LineageID] = null;
                    input.InputColumnCollection.RemoveObjectByID(inputColumnInfo.ID);
                }

                // Remove the rest of the outputs
                for (var i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    var outputColumnInfo = output.OutputColumnCollection[i];
                    // The property value is a boxed integer. Hashtable compares keys with Equals,
                    // so it matches the lineage ID recorded above by value.
                    if (lineageMap.Contains(outputColumnInfo.CustomPropertyCollection[af.S.A.bme(1616409745)].Value))
                        output.OutputColumnCollection.RemoveObjectByID(outputColumnInfo.ID);
                }
            }

            /// <summary>
            /// Creates the placeholder used by SetupThunk. The input column is marked with role
            /// value 2, and its output column stores -1 as its lineage, so Restore does not remove
            /// it by lineage.
            /// </summary>
            public override void AddColumn(string name)
            {
                var columnInfo = GetDynamicColumns().Get(name);

                var inputColumnInfo = UsePivotColumn(columnInfo);
                inputColumnInfo.CustomPropertyCollection[af.S.A.bme(1616409806)].Value = 2;

                IDTSOutputColumn100 outputColumnInfo =
                    AddPivotOutputColumn(inputColumnInfo);
                outputColumnInfo.CustomPropertyCollection[af.S.A.bme(1616409745)].Value = -1; // No lineage
                outputColumnInfo.CustomPropertyCollection[af.S.A.bme(1616409789)].Value = af.S.A.bme(1616462624);
            }

            /// <summary>
            /// Removes the input and output columns that share the given name. This works because
            /// AddPivotOutputColumn names each output column after its input column.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                var inputObject = GetInput();
                var inputColumnInfo = inputObject.InputColumnCollection[name];
                inputObject.InputColumnCollection.RemoveObjectByID(inputColumnInfo.ID);

                var outputObject = GetOutput();
                var outputColumnInfo = outputObject.OutputColumnCollection[name];
                outputObject.OutputColumnCollection.RemoveObjectByID(outputColumnInfo.ID);
            }

            /// <summary>
            /// Maps a dynamic column onto the input and adds the empty role property that callers
            /// then set to 1, 2 or 3.
            /// </summary>
            IDTSInputColumn100 UsePivotColumn(IDTSOutputColumn100 column)
            {
                var inputColumn = UseDynamicColumn(column);
                var property = inputColumn.CustomPropertyCollection.New();
                property.Name = af.S.A.bme(1616409806);
                return inputColumn;
            }

            /// <summary>
            /// Creates an output column that copies the input column's name and full data type. It
            /// adds two custom properties: the first holds the source lineage ID that Restore
            /// matches on, and the second is left for the caller to fill. The column is also
            /// recorded as dynamic for this output.
            /// </summary>
            IDTSOutputColumn100 AddPivotOutputColumn(IDTSInputColumn100 inputColumn)
            {
                IDTSOutputColumn100 outputColumn = null;

                var output = GetOutput();
                outputColumn =  output.OutputColumnCollection.New();

                outputColumn.Name = inputColumn.Name;
                outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);

                var property = outputColumn.CustomPropertyCollection.New();
                property.Name = af.S.A.bme(1616409745);
                property.Value = inputColumn.LineageID;

                var property2 = outputColumn.CustomPropertyCollection.New();
                property2.Name = af.S.A.bme(1616409789);

                // The list for this output is created on first use, so repeated calls add to the
                // same ListColumns entry.
                var ColumnInfos = (ListColumns)DynamicColumns[output.ID];
                if (ColumnInfos == null)
                {
                    ColumnInfos = new ListColumns();
                    DynamicColumns[(object)output.ID] = ColumnInfos;
                }
                ColumnInfos.Add(outputColumn);

                return outputColumn;
            }
        }

        #endregion

        #region DynamicQuery

        /// <summary>
        /// Transform whose output columns come from the external metadata that the component itself
        /// produces. Input columns are matched to external metadata by name.
        /// </summary>
        internal sealed class DynamicQuery : DynamicTransformComponent
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.Query";

            public DynamicQuery(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log, DynamicComponentProperties dcp)
            : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            { }

            /// <summary>
            /// After the placeholder is removed, ReinitializeMetadata refreshes the component's
            /// external metadata. Input columns are then linked to input external metadata by name,
            /// and one output column is created for each output external metadata column.
            /// </summary>
            public override void Setup()
            {
                var dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();
                ReinitializeMetadata();

                // make sure we sort out fields mappings
                foreach (IDTSExternalMetadataColumn100 metaDataColumn in GetInput().ExternalMetadataColumnCollection)
                {
                    var columnInfo = dynamicColumns.Find(metaDataColumn.Name);
                    // External metadata with no dynamic column of the same name is left unlinked
                    // and does not stop setup.
                    if (columnInfo == null) continue; // no way to properly handle this situation
                    UseDynamicColumn(columnInfo).ExternalMetadataColumnID = metaDataColumn.ID;
                }

                var outputObject = ComponentMetaData.OutputCollection[0];
                foreach (IDTSExternalMetadataColumn100 metaDataColumn in outputObject.ExternalMetadataColumnCollection)
                {
                    // AddColumn first creates the column as DT_WSTR of length 250. The lines below
                    // link it to its metadata and overwrite that type with the metadata's own
                    // type, length, precision, scale and code page.
                    AddColumn(metaDataColumn.Name);
                    var outputColumn = outputObject.OutputColumnCollection[metaDataColumn.Name];
                    outputColumn.ExternalMetadataColumnID = metaDataColumn.ID;
                    outputColumn.SetDataTypeProperties(metaDataColumn.DataType, metaDataColumn.Length,
                        metaDataColumn.Precision, metaDataColumn.Scale, metaDataColumn.CodePage);
                }
            }

            /// <summary>
            /// When the input has no columns, the named placeholder is mapped to the input and a
            /// matching output column is added; true is returned only in that case.
            /// </summary>
            public override bool SetupThunk()
            {
                bool updated = false;

                base.SetupThunk();

                // no columns -> addded failed component with at least one column
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    updated = true;
                    var c = GetDynamicColumns().Get(af.S.A.bme(1616399296));
                    UseDynamicColumn(c);
                    AddColumn(c.Name);
                }

                return updated;
            }

            /// <summary>
            /// Removes every input column that has a dynamic column of the same name. Input columns
            /// that are not dynamic stay in place.
            /// </summary>
            protected override void Restore()
            {
                var dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                var inputObject = GetInput();
                // Walks backwards because RemoveColumn deletes from the collection being iterated.
                for (var i = inputObject.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 vic = inputObject.InputColumnCollection[i];
                    if (dynamicColumns.Exists(vic.Name))
                        RemoveColumn(vic.Name);
                }
            }

            /// <summary>
            /// Adds one output column to the first output and records it in the DynamicColumns list
            /// for that output, creating the list on first use. The default type is a Unicode
            /// string of length 250 with code page 0.
            /// </summary>
            public override void AddColumn(string name)
            {
                var outputObject = ComponentMetaData.OutputCollection[0];
                var ColumnInfos = (ListColumns)DynamicColumns[outputObject.ID];
                if (ColumnInfos == null)
                {
                    ColumnInfos = new ListColumns();
                    DynamicColumns[(object)outputObject.ID] = ColumnInfos;
                }

                var newOutputColumn = outputObject.OutputColumnCollection.New();
                newOutputColumn.Name = name;
                newOutputColumn.SetDataTypeProperties(DataType.DT_WSTR, 250, 0, 0, 0);
                
                ColumnInfos.Add(newOutputColumn);

                OnColumnAdded(outputObject.Name, newOutputColumn);
            }

            /// <summary>
            /// Removes only the named input column. All output columns and all output external
            /// metadata are then cleared, so one call empties the whole output.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                var inputObject = GetInput();
                var inputColumn  = inputObject.InputColumnCollection[name];
                inputObject.InputColumnCollection.RemoveObjectByID(inputColumn.ID);

                var outputObject = ComponentMetaData.OutputCollection[0];
                outputObject.OutputColumnCollection.RemoveAll();
                outputObject.ExternalMetadataColumnCollection.RemoveAll();
            }

        }

        #endregion

        #region DynamicRecordsetDestination

        /// <summary>
        /// Recordset destination that adds nothing to the dynamic destination base beyond its
        /// component identifier.
        /// </summary>
        internal sealed class DynamicRecordsetDestination : DynamicDestinationComponent
        {
            public new const string Clsid = "{1D85E797-CA0B-4CE3-934C-4FE7EA589235}";

            public DynamicRecordsetDestination(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
                IDTSLogging100 log, DynamicComponentProperties dcp)
                : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            { }
        }

        #endregion

        #region DynamicRestDestination

        /// <summary>
        /// REST destination that can create or alter the remote resource described by a
        /// configuration variable. It updates the resource's field list from the upstream columns
        /// before running the base column setup.
        /// </summary>
        internal sealed class DynamicRestDestination : DynamicResultsDestination
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.RestDestination";

            public static class Consts
            {
                public const string CreateConfigurationVariable = "CreateConfigurationVariable";

                public const string CreateResourceIfMissing = "CreateResourceIfMissing";

                public const string AddMissingFields = "AddMissingFields";

                public const string NewlyAddedFieldsResult = "NewlyAddedFieldsResult";
            }

            public DynamicRestDestination(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log, DynamicComponentProperties dcp)
            : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            {}

            /// <summary>
            /// Without a configured variable, or if the variable's value is null, only base.Setup
            /// runs. Otherwise a script object and a template string are prepared. If the resource
            /// has an Alter template, that template is used with a fresh object holding the
            /// resource name. If not, the variable is evaluated into an object and the connection's
            /// first external CreateOrAlter template is used. An empty template string returns
            /// without calling base.Setup.
            /// </summary>
            public override void Setup()
            {
                var connection = (Connection)ConnectionManager.AcquireConnection(null);

                var scriptEngine = connection.Engine;

                var configurationProperty = ComponentMetaData.CustomPropertyCollection.FindByName(af.S.A.bme(1616409734));

                var resource = connection.GetResource(configurationProperty.Value.ToString());

                var evalConfigVariableTemplate = HasProperty(af.S.A.bme(1616409980)) ? GetVariable((string) GetProperty(af.S.A.bme(1616409980))) : null;
                if (evalConfigVariableTemplate == null)
                {
                    base.Setup();
                    return;
                }

                var createConfigurationVariable = HasProperty(af.S.A.bme(1616409922)) ? (bool)GetProperty(af.S.A.bme(1616409922)) : false;
                var createResourceIfMissing = HasProperty(af.S.A.bme(1616409916)) ? (bool)GetProperty(af.S.A.bme(1616409916)) : false;

                var outputVariableName = HasProperty(af.S.A.bme(1616409877)) ? GetProperty(af.S.A.bme(1616409877)).ToString() : null;

                // Get component parameter mapping
                var parameterMapping = (uint)ComponentMetaData.CustomPropertyCollection.GetValue<int>(af.S.A.bme(1616505751), 1);

                var resourceParametersString = ComponentMetaData.CustomPropertyCollection.GetValueAsString(af.S.A.bme(1616410096), string.Empty)
                    .Replace(af.S.A.bme(1616502670), af.S.A.bme(1616471120));
                var parametersArray = Connection.GetParametersArray(resourceParametersString);

                var resourceParameters = ((ResourceManager)connection.GetResourceManager(configurationProperty.Value.ToString()))._GetParameters(parametersArray);

                var parameters = new Hashtable
                {
                    {af.S.A.bme(1616454025), evalConfigVariableTemplate}
                };

                ObjectInstance templateEval;

                string evalTemplateString;
                // A non-empty Alter template takes priority over evaluating the configuration
                // variable.
                if (!string.IsNullOrEmpty(resource.Configuration.Alter))
                {
                    templateEval = scriptEngine.Object.Construct();
                    evalTemplateString = resource.Configuration.Alter;
                    templateEval[af.S.A.bme(1616449962)] = resource.Configuration.Name;
                }
                else
                {
                    try
                    {
                        templateEval = (ObjectInstance)connection.EvaluateTemplate(af.S.A.bme(1616410080), parameters);
                    }
                    catch (Exception ex)
                    {
                        // Only the inner exception of the evaluation failure is kept; the message
                        // names the variable value that could not be parsed.
                        throw new FormatException(string.Format(Res.DataFlowTaskPlus.RestParsingConfigVariableFailed_1P, evalConfigVariableTemplate.ToString()), ex.InnerException);
                    }
                    evalTemplateString = connection.GetConfiguration().Resources?.External[0]?.CreateOrAlter;
                }

                if (string.IsNullOrEmpty(evalTemplateString)) return;

                var evalResourceName = templateEval[af.S.A.bme(1616449962)]?.ToString();
                // The evaluated object must supply a resource name; an empty or missing name stops
                // setup.
                if (string.IsNullOrEmpty(evalResourceName))
                {
                    throw new ArgumentNullException(string.Format(Res.DataFlowTaskPlus.RestConfigVariableMissingKeyName_1P, evalConfigVariableTemplate.ToString()));
                }

                // The resource list is requested with the mapping plus one; for example, the
                // default mapping 1 requests list 2.
                var isResourceExisting = connection.GetResourceList(parameterMapping + 1).Contains(evalResourceName);
                configurationProperty = ComponentMetaData.CustomPropertyCollection.FindByName(af.S.A.bme(1616409734));
                // The component's configuration property is switched to the evaluated resource
                // name before any create or alter step, so base.Setup works against that resource.
                configurationProperty.Value = evalResourceName;

                // Exactly one of the two flags is sent to the template. An existing resource uses
                // createResourceIfMissing and forces createConfigurationVariable off, or falls
                // back to plain base.Setup when that flag is off. A missing resource needs
                // createConfigurationVariable, and then forces createResourceIfMissing off.
                if (isResourceExisting)
                {
                    if (!createResourceIfMissing)
                    {
                        base.Setup();
                        return;
                    }
                    createConfigurationVariable = false;
                }
                else
                {
                    if (!createConfigurationVariable)
                    {
                        throw new ArgumentException(string.Format(Res.DataFlowTaskPlus.RestNonExistentResource_1P, evalResourceName));
                    }
                    createResourceIfMissing = false;
                }

                // The script object passed to the template receives both flags, the upstream
                // column descriptions and the resolved resource parameters.
                var inputColumnsArray = GetInputColumnsArray(scriptEngine);
                templateEval[af.S.A.bme(1616410058)] = createResourceIfMissing;
                templateEval[af.S.A.bme(1616496854)] = createConfigurationVariable;
                templateEval[af.S.A.bme(1616410038)] = inputColumnsArray;
                templateEval[af.S.A.bme(1616466122)] = resourceParameters;

                var templateParams = new Hashtable
                {
                    {af.S.A.bme(1616454025),  templateEval}
                };

                // The template's result must be a boolean; true means the remote resource changed.
                bool updated = (bool) connection.EvaluateTemplate(evalTemplateString, templateParams);

                var newMemberArray = new Hashtable
                {
                    {af.S.A.bme(1616410038), inputColumnsArray}
                };

                // A second template builds the new field list from the same column descriptions.
                // That list is written to the optional output variable and into the resource
                // configuration.
                var newFieldListForOutputVariable = connection.EvaluateTemplate(af.S.A.bme(1616410016), newMemberArray);

                // Set output variable
                if (!string.IsNullOrEmpty(outputVariableName))
                {
                    SetVariableValue(outputVariableName, newFieldListForOutputVariable);
                }

                // Clear cache
                if (updated)
                    connection.ClearResourceCache();

                var evalResource = connection.GetResource(evalResourceName);

                // Change resource configuration
                evalResource.Configuration.Fields.External[0].List = $"{af.S.A.bme(1616409988)}{newFieldListForOutputVariable}{af.S.A.bme(1616502095)}";
                evalResource.Configuration.Fields.External[0].Field = null;

                LogDiagnosticMessagesOnCreatingResource(evalResourceName, createConfigurationVariable, createResourceIfMissing, newFieldListForOutputVariable);

                base.Setup();
            }

            /// <summary>
            /// Writes at most one log entry. The message for creating a configuration variable
            /// takes precedence; when both flags are false, nothing is logged.
            /// </summary>
            private void LogDiagnosticMessagesOnCreatingResource(string resourceKey, bool createConfigurationVariable, bool createResourceIfMissing, object newFieldListForOutputVariable)
            {
                if (createConfigurationVariable)
                {
                    this.WriteLog(string.Format(af.S.A.bme(1616410226), resourceKey, newFieldListForOutputVariable.ToString()));
                    return;
                }

                if (createResourceIfMissing)
                {
                    this.WriteLog(string.Format(af.S.A.bme(1616410191), resourceKey, newFieldListForOutputVariable.ToString()));
                }
            }

            /// <summary>
            /// Builds a script array with one object per virtual input column, which covers every
            /// upstream column whether or not it is selected. Each object holds the name and the
            /// data type text. Scale, precision and length are added only when non-zero, and the
            /// description only when non-empty. For example, a DT_WSTR column of length 50 with no
            /// description yields just name, type and length 50.
            /// </summary>
            private ArrayInstance GetInputColumnsArray(ScriptEngine engine)
            {
                ArrayInstance arrayInstance = engine.Array.Construct(Array.Empty<object>());
                int i = 0;

                foreach (IDTSVirtualInputColumn100 idtsvirtualInputColumn in GetInput().GetVirtualInput().VirtualInputColumnCollection)
                {
                    ObjectInstance objectInstance = engine.Object.Construct();
                    objectInstance[af.S.A.bme(1616449962)] = idtsvirtualInputColumn.Name;
                    objectInstance[af.S.A.bme(1616454100)] = idtsvirtualInputColumn.DataType.ToString();
                    if (idtsvirtualInputColumn.Scale != 0)
                    {
                        objectInstance[af.S.A.bme(1616453925)] = idtsvirtualInputColumn.Scale;
                    }
                    if (idtsvirtualInputColumn.Precision != 0)
                    {
                        objectInstance[af.S.A.bme(1616453941)] = idtsvirtualInputColumn.Precision;
                    }
                    if (idtsvirtualInputColumn.Length != 0)
                    {
                        objectInstance[af.S.A.bme(1616453962)] = idtsvirtualInputColumn.Length;
                    }
                    if (idtsvirtualInputColumn.Scale != 0)
                    {
                        objectInstance[af.S.A.bme(1616453925)] = idtsvirtualInputColumn.Scale;
                    }
                    if (!string.IsNullOrEmpty(idtsvirtualInputColumn.Description))
                    {
                        objectInstance[af.S.A.bme(1616490599)] = idtsvirtualInputColumn.Description;
                    }

                    ((ObjectInstance)arrayInstance)[i] = objectInstance;

                    i++;
                }
                
                return arrayInstance;
            }
        }

        #endregion

        #region DynamicResultsDestination
        internal partial class DynamicResultsDestination : DynamicMappingsDestination
        {
            /// <summary>
            /// For each attached output, keyed by output ID, a set of the column names that existed
            /// before base.Setup ran. It is filled in Setup and reset to null in Restore.
            /// </summary>
            private Hashtable m_excludeColumns;

            public new const string Clsid = "DESTINATION CLSID NOT USED";

            public DynamicResultsDestination(MainPipe executionWrapper, IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents,
                IDTSLogging100 log, DynamicComponentProperties dcp)
            : base(executionWrapper, connections, variableDispenser, componentEvents, log, dcp)
            { }

            /// <summary>
            /// For each asynchronous output (SynchronousInputID of 0), the named placeholder column
            /// is looked up. If it is missing, a new DT_BOOL placeholder is created and announced.
            /// Either way, the output's dynamic list is replaced with just the placeholder, and the
            /// result is always true when at least one such output exists.
            /// </summary>
            public override bool SetupThunk()
            {
                var isModified = base.SetupThunk();

                foreach (IDTSOutput100 outputObject in ComponentMetaData.OutputCollection)
                {
                    if (outputObject.SynchronousInputID != 0) continue;
                    try
                    {
                        // The column collection indexer throws when the name is absent; the catch
                        // below treats that as "placeholder missing" and creates it.
                        var columnInfo = outputObject.OutputColumnCollection[af.S.A.bme(1616399296)];
                        isModified = true;

                        var columnInfos = new ListColumns();
                        columnInfos.Add(columnInfo);
                        DynamicColumns[(object)outputObject.ID] = columnInfos;
                    }
                    catch
                    {
                        isModified = true;

                        // add obligatory fields
                        IDTSOutputColumn100 columnInfo = outputObject.OutputColumnCollection.New();
                        columnInfo.Name = af.S.A.bme(1616399296);
                        columnInfo.SetDataTypeProperties(DataType.DT_BOOL, 0, 0, 0, 0);
                        OnColumnAdded(outputObject.Name, columnInfo);

                        var columnInfos = new ListColumns();
                        columnInfos.Add(columnInfo);
                        DynamicColumns[(object)outputObject.ID] = columnInfos;
                    }
                }

                return isModified;
            }

            /// <summary>
            /// Takes a snapshot of the column IDs and names on each attached output, runs
            /// base.Setup, and records only the columns that appeared since as dynamic. For
            /// example, if an output has columns with IDs 5 and 6 and base.Setup adds 9 and 10, its
            /// dynamic list becomes [9, 10].
            /// </summary>
            public override void Setup()
            {
                // make a list of all dynamic columns to not reinitialize these
                var lineageMaps = new Hashtable();
                m_excludeColumns = new Hashtable();
                foreach (IDTSOutput100 outputObject in ComponentMetaData.OutputCollection)
                {
                    if (!outputObject.IsAttached)
                        continue;

                    var lineageMap = new Hashtable();
                    var nameMap = new Hashtable();
                    foreach (IDTSOutputColumn100 columnInfo in outputObject.OutputColumnCollection)
                    {
                        // The set is keyed by column ID, not lineage ID, despite its name; the
                        // null values are unused.
                        lineageMap[columnInfo.ID] = null;
                        nameMap[columnInfo.Name] = null;
                    }
                    lineageMaps[(object)outputObject.ID] = lineageMap;
                    m_excludeColumns[(object)outputObject.ID] = nameMap;
                }

                base.Setup();

                // remove all dynamic columns from dynamic columns listing
                foreach (IDTSOutput100 outputObject in ComponentMetaData.OutputCollection)
                {
                    if (!outputObject.IsAttached)
                        continue;

                    // Outputs that were not attached before base.Setup are skipped here as well,
                    // so the snapshot lookup always finds an entry.
                    var lineageMap = (Hashtable)lineageMaps[(object)outputObject.ID];
                    var columnInfos = new ListColumns();
                    foreach (IDTSOutputColumn100 columnInfo in outputObject.OutputColumnCollection)
                    {
                        if (!lineageMap.Contains(columnInfo.ID))
                            columnInfos.Add(columnInfo);
                    }

                    // Any earlier list for the output, such as the placeholder list from
                    // SetupThunk, is replaced by the newly added columns.
                    DynamicColumns[(object)outputObject.ID] = columnInfos;
                }
            }

            /// <summary>
            /// Removes every recorded dynamic column by name, then drops both the dynamic-column
            /// table and the name snapshot, so a later Setup starts from nothing.
            /// </summary>
            protected override void Restore()
            {
                var columns = GetDynamicColumns();
                if (columns.Count == 0) return;  // already restored

                {
                    foreach (IDTSOutputColumn100 columnInfo in columns)
                        RemoveColumn(columnInfo.Name);
                }

                // make sure we don't have dynamic columns
                DynamicColumns = null;
                m_excludeColumns = null;
            }
        }

        #endregion

    }
}

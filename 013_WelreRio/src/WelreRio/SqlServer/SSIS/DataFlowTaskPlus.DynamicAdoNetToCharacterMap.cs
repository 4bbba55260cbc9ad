/*
 * Turns columns that are only known at run time into SSIS pipeline metadata by driving a wrapped
 * component object through its design-time interfaces. The ADO.NET source reads a schema-only
 * result from the wrapped component's own query and adds output columns. The aggregate and
 * character-map transforms read configuration rows from a variable and add input and output
 * columns for each dynamic column. The Avro destination adds external metadata columns and a JSON
 * schema. The shared base class holds the pipeline context every subclass works with. The Setup
 * methods that change metadata call RemoveThunk before doing so, and Restore removes dynamic input
 * columns in reverse index order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using Microsoft.SqlServer.Dts.ManagedMsg;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
    {
        internal sealed partial class DynamicAdoNetSource : DynamicDbSource
        {
            /// <summary>
            /// Adds an output column for each column in the result of the wrapped component's
            /// query, except names the output already has. It then sets the added names, filtered
            /// by FilterSource, as source columns on both the regular output and the error output.
            /// The connection acquired here is released in the finally block on success and on any
            /// exception thrown after it was acquired.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();
                ComponentMetaData.Instantiate();
                InitializeConnections();
                // A connection manager that returns anything other than an IDbConnection yields
                // null here and ends Setup on the next check.
                IDbConnection dbConnection = ConnectionManager.AcquireConnection(null) as IDbConnection;
                if (dbConnection == null)
                {
                    // Without an ADO.NET connection no column is added, and the exception goes to
                    // the caller.
                    throw new PipelineComponentHResultException(-1071611873);
                }
                try
                {
                    IDTSOutput100 output = GetOutput();
                    // Names already present on the output are skipped below, so running Setup
                    // again does not add a second column with the same name.
                    Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);
                    // The private m_dbConnection field is set only for the duration of the
                    // ProduceReaderCommand call and cleared right after, so component does not keep a
                    // reference to a connection that is released in the finally block.
                    Utils.SetField(component, "m_dbConnection", dbConnection);
                    // Calls the wrapped component's non-public ProduceReaderCommand by reflection
                    // with no arguments and treats its result as the SQL text. It has to run while
                    // m_dbConnection is set.
                    string query = (string)((object)component).GetType().InvokeMember("ProduceReaderCommand", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, component, new object[0]);
                    Utils.SetField(component, "m_dbConnection", null);
                    // The property value is unboxed straight to int, so a value of another type
                    // throws InvalidCastException.
                    int commandTimeout = (int)ComponentMetaData.CustomPropertyCollection["Command timeout"].Value;
                    IDbCommand dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = query;
                    // A provider that rejects CommandTimeout with NotSupportedException keeps its
                    // default timeout, and Setup goes on.
                    try
                    {
                        dbCommand.CommandTimeout = commandTimeout;
                    }
                    catch (NotSupportedException)
                    {
                    }
                    // SchemaOnly asks the provider for column information only, so the query's
                    // rows are not fetched just to learn its shape.
                    IDataReader dataReader = dbCommand.ExecuteReader(CommandBehavior.SchemaOnly);
                    // The reader kind is passed on to the wrapped component's GetColumnInfo for
                    // each row.
                    bool isSqlReader = IsSqlDataReader(dataReader);
                    DataTable schemaTable = dataReader.GetSchemaTable();
                    ArrayList addedColumns = new ArrayList();
                    // Each schema row describes one result column. A row with a null or empty
                    // ColumnName aborts the whole Setup, including columns that were already
                    // added.
                    for (int i = 0; i < schemaTable.Rows.Count; i++)
                    {
                        DataRow dataRow = schemaTable.Rows[i];
                        string columnName = dataRow["ColumnName"] as string;
                        if (string.IsNullOrEmpty(columnName))
                        {
                            throw new PipelineComponentHResultException(-1071615978);
                        }
                        if (!existingColumns.Contains(columnName))
                        {
                            DataType dataType;
                            int length;
                            int precision;
                            int scale;
                            int codepage;
                            // Type information is worked out before AddColumn, and SetColumnType
                            // then finds the new column by the same name.
                            GetColumnInfo(dataRow, isSqlReader, out dataType, out length, out precision, out scale, out codepage);
                            AddColumn(columnName);
                            SetColumnType(columnName, dataType, length, precision, scale, codepage);
                            // Only names that are new in this run are collected, so columns that
                            // already existed are not passed to SetSourceColumns.
                            addedColumns.Add(columnName);
                        }
                    }
                    // The schema table, the reader and the command are closed before the source
                    // columns are set. The connection itself stays open until the finally block.
                    schemaTable.Dispose();
                    dataReader.Close();
                    dataReader.Dispose();
                    dbCommand.Dispose();
                    // The same filtered array goes to both outputs, so the error output lists the
                    // same source columns as the main output.
                    string[] sourceColumns = FilterSource(addedColumns.ToArray());
                    SetSourceColumns(output.ID, sourceColumns);
                    SetSourceColumns(GetErrorOutput().ID, sourceColumns);
                }
                finally
                {
                    // The connection goes back to the connection manager before CloseConnections
                    // is called.
                    ConnectionManager.ReleaseConnection(dbConnection);
                    CloseConnections();
                }
            }

            /// <summary>
            /// True only when the ADO.NET provider produced a SqlClient reader.
            /// </summary>
            private bool IsSqlDataReader(IDataReader reader)
            {
                return reader is SqlDataReader;
            }

            /// <summary>
            /// Calls the wrapped component's non-public GetColumnInfo by reflection with eight
            /// arguments: the schema row, the reader flag, true, and five null slots. InvokeMember
            /// copies out and ref results back into the args array, so the values are read from
            /// that array after the call. Slot 3 holds the data type, 4 the length, 5 the
            /// precision, 6 the scale and 7 the code page.
            /// </summary>
            private void GetColumnInfo(DataRow schemaColumn, bool isSqlReader, out DataType column_datatype, out int column_length, out int column_precision, out int column_scale, out int column_codepage)
            {
                object[] args = new object[8] { schemaColumn, isSqlReader, true, null, null, null, null, null };
                int firstOutSlot = 3;
                ((object)component).GetType().InvokeMember("GetColumnInfo", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, component, args);
                column_datatype = (DataType)args[firstOutSlot];
                column_length = (int)args[firstOutSlot + 1];
                column_precision = (int)args[firstOutSlot + 2];
                column_scale = (int)args[firstOutSlot + 3];
                column_codepage = (int)args[firstOutSlot + 4];
            }
        }
        /// <summary>
        /// Builds aggregate metadata from rows of the AggregateConfigurationVariable configuration.
        /// Each row is a Hashtable that names an input column, a target output and an aggregation
        /// type. Each row that matches a dynamic column becomes one output column linked to its
        /// input column by lineage ID, and Restore and RemoveColumn use that link to find and
        /// remove it.
        /// </summary>
        internal sealed class DynamicAggregate : DynamicTransformComponent
        {
            public const string Clsid = "{5ADC3E0D-2722-4394-9195-0543C18AB53A}";
            /// <summary>
            /// Key names of the configuration rows. Setup and AddOutputColumn read the rows by the
            /// same literal strings.
            /// </summary>
            internal static class Consts
            {
                public const string AggConfigVariable = "AggregateConfigurationVariable";

                public const string ConfigInputCol = "InputColumn";

                public const string ConfigOutput = "Output";

                public const string ConfigAggType = "AggregationType";

                public const string ConfigIsBig = "IsBig";

                public const string ConfigAggCompFlags = "AggregationComparisonFlags";

                public const string ConfigCountDistinctScale = "CountDistinctScale";

                public const string ConfigCountDistinctKeys = "CountDistinctKeys";
            }

            public DynamicAggregate(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                // With no dynamic columns, Setup returns before RemoveThunk, so the component's
                // metadata stays as it was.
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                RemoveThunk();
                Hashtable[] configuration = GetConfiguration("AggregateConfigurationVariable");
                GetInput();
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    // Matching is ordinal and ignores case, so a row naming "AMOUNT" matches a
                    // dynamic column named "Amount". A dynamic column with no matching row is
                    // never used.
                    Hashtable[] configRows = Array.FindAll(configuration, (Hashtable ht) => ((string)ht["InputColumn"]).Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase));
                    foreach (Hashtable outputCol in configRows)
                    {
                        // UseDynamicColumn runs once for each matching row, so a column with two
                        // rows is used before each of its two output columns is added.
                        UseDynamicColumn(dynamicCol);
                        AddOutputColumn(outputCol);
                    }
                }
            }

            /// <summary>
            /// Calls the base thunk setup. If the input then has no columns, it adds a placeholder
            /// column named DummyCol. The result is true exactly when that placeholder was added.
            /// </summary>
            public override bool SetupThunk()
            {
                bool result = false;
                base.SetupThunk();
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    result = true;
                    AddColumn("DummyCol");
                }
                return result;
            }

            /// <summary>
            /// Removes every input column whose name is a dynamic column, along with the output
            /// columns RemoveColumn finds for it. The loop walks backwards because each removal
            /// shifts the indexes above it.
            /// </summary>
            protected override void Restore()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                IDTSInput100 input = GetInput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(inputColumn.Name))
                    {
                        RemoveColumn(inputColumn.Name);
                    }
                }
            }

            /// <summary>
            /// Left empty because output column types come from the aggregation type in
            /// AddOutputColumn, not from the source column type.
            /// </summary>
            public override void SetColumnType(string name, DataType dataType, int length, int precision, int scale, int codepage)
            {
            }

            /// <summary>
            /// Adds a column with a default configuration row of aggregation type 1, which
            /// AddOutputColumn maps to DT_UI8. Only outputs that have no columns yet receive it.
            /// For example, with an empty output A and an output B that already has columns, only A
            /// gets the new column.
            /// </summary>
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 dynamicCol = GetDynamicColumns().Get(name);
                UseDynamicColumn(dynamicCol);
                Hashtable configRow = new Hashtable();
                configRow["InputColumn"] = name;
                configRow["AggregationType"] = 1;
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.OutputColumnCollection.Count == 0)
                    {
                        configRow["Output"] = output.Name;
                        AddOutputColumn(configRow);
                    }
                }
            }

            /// <summary>
            /// Removes the input column named here and, in every output, each output column whose
            /// SourceInputColumnLineageID equals that column's lineage ID. The output columns go
            /// first so none is left pointing at a lineage ID that no longer exists.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    for (int j = output.OutputColumnCollection.Count - 1; j >= 0; j--)
                    {
                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];
                        if ((int)outputColumn.CustomPropertyCollection["SourceInputColumnLineageID"].Value == inputColumn.LineageID)
                        {
                            // Every matching column is removed; the loop runs backwards so indexes
                            // stay valid.
                            output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        }
                    }
                }
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            /// <summary>
            /// Creates one output column from a configuration row, in the output the row names,
            /// with the same name as its input column. Six custom properties are always added: the
            /// source lineage ID, the aggregation type, and four settings that take defaults when
            /// the row lacks their key. The column is then added to the list kept for that output's
            /// ID in DynamicColumns and announced through OnColumnAdded.
            /// </summary>
            private IDTSOutputColumn100 AddOutputColumn(Hashtable column)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[(string)GetConfiguration(column, "InputColumn")];
                IDTSOutput100 output = ComponentMetaData.OutputCollection[(string)GetConfiguration(column, "Output")];
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = inputColumn.Name;
                IDTSCustomProperty100 property = null;
                property = outputColumn.CustomPropertyCollection.New();
                property.Name = "SourceInputColumnLineageID";
                property.Value = inputColumn.LineageID;
                // Convert.ToInt32 accepts an int, a numeric string or another convertible value
                // from the row. Type 1 is stored as an int by AddColumn.
                int aggregationType = Convert.ToInt32(GetConfiguration(column, "AggregationType"));
                property = outputColumn.CustomPropertyCollection.New();
                property.Name = "AggregationType";
                property.Value = aggregationType;
                // Picks the output type from the aggregation type. Types 0, 6 and 7 copy the input
                // type and 1 gives DT_UI8. Type 3 gives DT_UI4, while 4 and 5 depend on the input
                // type. Any other value, including 2, throws. For example, type 4 on a DT_I2
                // column gives DT_I8, and type 5 on a DT_I4 column gives DT_R8.
                switch (aggregationType)
                {
                    case 0:
                    case 6:
                    case 7:
                        outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                        break;
                    case 1:
                        outputColumn.SetDataTypeProperties(DataType.DT_UI8, 0, 0, 0, 0);
                        break;
                    case 3:
                        outputColumn.SetDataTypeProperties(DataType.DT_UI4, 0, 0, 0, 0);
                        break;
                    case 4:
                        // Small signed integers are widened to DT_I8 and small unsigned ones to
                        // DT_UI8. Every other input type, such as DT_I8 or DT_R8, is kept with its
                        // length, precision, scale and code page.
                        switch (inputColumn.DataType)
                        {
                            case DataType.DT_I1:
                            case DataType.DT_I2:
                            case DataType.DT_I4:
                                outputColumn.SetDataTypeProperties(DataType.DT_I8, 0, 0, 0, 0);
                                break;
                            case DataType.DT_UI1:
                            case DataType.DT_UI2:
                            case DataType.DT_UI4:
                                outputColumn.SetDataTypeProperties(DataType.DT_UI8, 0, 0, 0, 0);
                                break;
                            default:
                                outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                                break;
                        }
                        break;
                    case 5:
                        // Currency, decimal and numeric inputs keep their exact type and
                        // precision. Every other input type becomes DT_R8.
                        switch (inputColumn.DataType)
                        {
                            case DataType.DT_CY:
                            case DataType.DT_DECIMAL:
                            case DataType.DT_NUMERIC:
                                outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                                break;
                            default:
                                outputColumn.SetDataTypeProperties(DataType.DT_R8, 0, 0, 0, 0);
                                break;
                        }
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, aggregationType));
                }
                // The property is stored as ComparisonFlags but read from the row key
                // AggregationComparisonFlags. It defaults to 1 when the row does not have that
                // key.
                property = outputColumn.CustomPropertyCollection.New();
                property.Name = "ComparisonFlags";
                property.Value = 1;
                if (column.Contains("AggregationComparisonFlags"))
                {
                    property.Value = Convert.ToInt32(column["AggregationComparisonFlags"]);
                }
                property = outputColumn.CustomPropertyCollection.New();
                property.Name = "CountDistinctScale";
                // CountDistinctScale is stored as an int, while CountDistinctKeys and KeyScale
                // below are stored as uint, matching the Convert call used for each.
                property.Value = 0;
                if (column.Contains("CountDistinctScale"))
                {
                    property.Value = Convert.ToInt32(column["CountDistinctScale"]);
                }
                property = outputColumn.CustomPropertyCollection.New();
                property.Name = "CountDistinctKeys";
                property.Value = 0u;
                if (column.Contains("CountDistinctKeys"))
                {
                    property.Value = Convert.ToUInt32(column["CountDistinctKeys"]);
                }
                property = outputColumn.CustomPropertyCollection.New();
                property.Name = "KeyScale";
                property.Value = 0u;
                if (column.Contains("KeyScale"))
                {
                    property.Value = Convert.ToUInt32(column["KeyScale"]);
                }
                // The list for this output is created on first use and stored under the output's
                // ID, so later columns for the same output join it.
                ListColumns listColumns = (ListColumns)base.DynamicColumns[output.ID];
                if (listColumns == null)
                {
                    listColumns = new ListColumns();
                    base.DynamicColumns[output.ID] = listColumns;
                }
                listColumns.Add(outputColumn);
                OnColumnAdded(output.Name, outputColumn);
                return outputColumn;
            }
        }
        /// <summary>
        /// Adds a read-only input column for each dynamic column, each with an external metadata
        /// column that copies its name, type, length, precision and scale. It also writes the
        /// matching list of schema nodes as JSON into the SchemaAsJson property.
        /// </summary>
        internal sealed class DynamicAvroDestination : DynamicDestinationComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.AvroDestination";

            public DynamicAvroDestination(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                // With no dynamic columns, Setup returns before RemoveThunk, instantiating the
                // component or acquiring connections.
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                RemoveThunk();
                IDTSInput100 input = GetInput();
                // The design-time wrapper returned by Instantiate is the object whose
                // AcquireConnections is called after the connection managers are initialized.
                CManagedComponentWrapper cManagedComponentWrapper = ComponentMetaData.Instantiate();
                InitializeConnections();
                ((IDTSDesigntimeComponent100)cManagedComponentWrapper).AcquireConnections(null);
                List<SchemaNode> list = new List<SchemaNode>();
                foreach (IDTSOutputColumn100 item in dynamicColumns)
                {
                    IDTSInputColumn100 inputColumn = UseDynamicColumn(item, input, DTSUsageType.UT_READONLY);
                    IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.New();
                    externalColumn.Name = item.Name;
                    externalColumn.DataType = item.DataType;
                    externalColumn.Length = item.Length;
                    externalColumn.Precision = item.Precision;
                    externalColumn.Scale = item.Scale;
                    // Links the input column to its external column, which is what ties the two
                    // together in the component metadata.
                    inputColumn.ExternalMetadataColumnID = externalColumn.ID;
                    DataType dataType = item.DataType;
                    // Only the schema node is widened: DT_STR becomes DT_WSTR and DT_TEXT becomes
                    // DT_NTEXT, while the external column keeps the original type. For example, a
                    // DT_STR column of length 50 gives an external DT_STR 50 column and a schema
                    // node of type "DT_WSTR" with length 50.
                    if (item.DataType == DataType.DT_STR)
                    {
                        dataType = DataType.DT_WSTR;
                    }
                    else if (item.DataType == DataType.DT_TEXT)
                    {
                        dataType = DataType.DT_NTEXT;
                    }
                    SchemaNode schemaNode = new SchemaNode
                    {
                        name = item.Name,
                        type = dataType.ToString(),
                        length = item.Length,
                        precision = item.Precision,
                        scale = item.Scale
                    };
                    list.Add(schemaNode);
                }
                // The property is written once, after the loop, from the full list of nodes.
                ComponentMetaData.CustomPropertyCollection["SchemaAsJson"].Value = BaseFileHelper.GetSchemaJsonFromNodes(list);
            }
        }
        /// <summary>
        /// Adds only its Clsid constant and takes all other behavior from DynamicDbDestination.
        /// </summary>
        internal sealed class DynamicAzbDestination : DynamicDbDestination
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.CloudComponents.Destination.AzBlobDest, Microsoft.SqlServer.IntegrationService.CloudComponents";

            public DynamicAzbDestination(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }
        }
        /// <summary>
        /// Adds only its Clsid constant and takes all other behavior from DynamicDbSource.
        /// </summary>
        internal sealed class DynamicAzbSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.CloudComponents.Source.AzBlobSrc, Microsoft.SqlServer.IntegrationService.CloudComponents";

            public DynamicAzbSource(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }
        }
        /// <summary>
        /// Adds only its Clsid constant and takes all other behavior from DynamicDbDestination.
        /// </summary>
        internal sealed class DynamicAzdlDestination : DynamicDbDestination
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.AdlsComponents.Destination.HdfsDest, Microsoft.SqlServer.IntegrationService.Cloud.AdlsComponents";

            public DynamicAzdlDestination(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }
        }
        /// <summary>
        /// Adds only its Clsid constant and takes all other behavior from DynamicDbSource.
        /// </summary>
        internal sealed class DynamicAzdlSource : DynamicDbSource
        {
            public const string Clsid = "Microsoft.SqlServer.IntegrationService.AdlsComponents.Source.HdfsSource, Microsoft.SqlServer.IntegrationService.Cloud.AdlsComponents";

            public DynamicAzdlSource(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }
        }
        /// <summary>
        /// Adds only its Clsid constant and takes all other behavior from
        /// DynamicSameSchemaOutputsSource.
        /// </summary>
        internal sealed class DynamicCdcSource : DynamicSameSchemaOutputsSource
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.CDCSourcePlus";

            public DynamicCdcSource(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }
        }
        /// <summary>
        /// Builds character-map metadata from rows of the CharacterConfigurationVariable
        /// configuration. A row whose result name equals its input column's name, ignoring case,
        /// maps the column in place. Any other row adds a new output column of the same type,
        /// linked to its input by lineage ID.
        /// </summary>
        internal sealed class DynamicCharacterMap : DynamicTransformComponent
        {
            public const string Clsid = "{B8706948-9D67-4E81-9C88-24EED2F1BC4A}";

            internal static class Consts
            {
                public const string CharConfigVariable = "CharacterConfigurationVariable";

                public const string ConfigInputCol = "InputColumn";

                public const string ConfigResultCol = "ResultColumn";

                public const string ConfigMapFlags = "MapFlags";
            }

            public DynamicCharacterMap(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                RemoveThunk();
                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();
                Hashtable[] configuration = GetConfiguration("CharacterConfigurationVariable");
                // The list for the output is created before the loop, so it is registered under
                // the output's ID even when every row maps its column in place.
                ListColumns listColumns = (ListColumns)base.DynamicColumns[output.ID];
                if (listColumns == null)
                {
                    listColumns = new ListColumns();
                    base.DynamicColumns[output.ID] = listColumns;
                }
                foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
                {
                    Hashtable[] configRows = Array.FindAll(configuration, (Hashtable ht) => ((string)ht["InputColumn"]).Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase));
                    foreach (Hashtable configRow in configRows)
                    {
                        string resultName = (string)configRow["ResultColumn"];
                        // An empty or missing result name means the column is mapped in place. For
                        // example, a row for "City" with an empty ResultColumn changes City
                        // itself, while ResultColumn "CityUpper" adds a new column named
                        // CityUpper.
                        if (string.IsNullOrEmpty(resultName))
                        {
                            resultName = dynamicCol.Name;
                        }
                        uint mapFlags = Convert.ToUInt32(GetConfiguration(configRow, "MapFlags"));
                        bool inPlace = resultName.Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
                        // In-place mapping needs the input column read-write because the values
                        // are changed in the buffer. A separate result column only needs to read
                        // its input.
                        IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicCol, input, inPlace ? DTSUsageType.UT_READWRITE : DTSUsageType.UT_READONLY);
                        if (inPlace)
                        {
                            IDTSCustomProperty100 inputFlagsProperty = inputColumn.CustomPropertyCollection.New();
                            inputFlagsProperty.Name = "MapFlags";
                            inputFlagsProperty.Value = mapFlags;
                            // An in-place column keeps its MapFlags on the input column and gets
                            // no output column, so Restore later finds no output column to remove
                            // for it.
                            continue;
                        }
                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = resultName;
                        // The new column copies the input column's type, length, precision, scale
                        // and code page.
                        outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                        outputColumn.ErrorOrTruncationOperation = "Conversion";
                        // Truncation in this column fails the component.
                        outputColumn.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                        listColumns.Add(outputColumn);
                        IDTSCustomProperty100 outputFlagsProperty = outputColumn.CustomPropertyCollection.New();
                        outputFlagsProperty.Name = "MapFlags";
                        outputFlagsProperty.Value = mapFlags;
                        IDTSCustomProperty100 lineageProperty = outputColumn.CustomPropertyCollection.New();
                        lineageProperty.Name = "SourceInputColumnLineageID";
                        lineageProperty.Value = inputColumn.LineageID;
                        OnColumnAdded(output.Name, outputColumn);
                    }
                }
            }

            /// <summary>
            /// Always false, and unlike the aggregate no placeholder column is ever added.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Walks the input columns backwards and skips any that are not dynamic. For each
            /// dynamic one, it removes the output columns linked to it by
            /// SourceInputColumnLineageID and then the input column itself.
            /// </summary>
            protected override void Restore()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }
                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (!dynamicColumns.Exists(inputColumn.Name))
                    {
                        continue;
                    }
                    // As in the aggregate, every output column derived from the input is removed,
                    // not just the first, so this inner loop also runs backwards.
                    for (int j = output.OutputColumnCollection.Count - 1; j >= 0; j--)
                    {
                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[j];
                        if ((int)outputColumn.CustomPropertyCollection["SourceInputColumnLineageID"].Value == inputColumn.LineageID)
                        {
                            output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        }
                    }
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                }
            }

            /// <summary>
            /// Left empty because this component's columns come only from the configuration rows
            /// read in Setup.
            /// </summary>
            public override void AddColumn(string name)
            {
            }

            /// <summary>
            /// Left empty, and Restore does its own removal of input and output columns.
            /// </summary>
            public override void RemoveColumn(string name)
            {
            }
        }
        internal abstract partial class DynamicComponent : IDisposable
        {
            /// <summary>
            /// Per-instance pipeline context, set once in the constructor and read by the
            /// subclasses through the base class.
            /// </summary>
            private ColumnAddedHandler m_columnAddedHandler;

            private SourceInfoHandler m_sourceInfoHandler;

            private MainPipe m_instance;

            private IDTSConnections100 m_connections;

            private IDTSVariableDispenser100 m_dispenser;

            private IDTSComponentEvents100 m_events;

            private IDTSLogging100 m_log;

            private DynamicComponentProperties m_properties;

            private Hashtable m_dynamicColumns;

            /// <summary>
            /// Static, so one types cache is shared by every instance of every subclass.
            /// </summary>
            private static DynamicTypesCache g_typesCache;

            /// <summary>
            /// Created once in the static constructor and shared by all instances. Subclasses can
            /// reach it because it is protected.
            /// </summary>
            protected static object g_syncRoot;

            private ErrorSupport m_errorSupport;

            /// <summary>
            /// Each concrete component fills these in. Setup changes metadata for the dynamic
            /// columns, SetupThunk reports whether it added a placeholder column, and Restore
            /// removes the dynamic columns again.
            /// </summary>
            public abstract void Setup();

            public abstract bool SetupThunk();

            protected abstract void Restore();

            public abstract void SetColumnType(string name, DataType dataType, int length, int precision, int scale, int codepage);

            public abstract void AddColumn(string name);

            public abstract void RemoveColumn(string name);

            /// <summary>
            /// Runs once, before the first use of the type, so the shared object and types cache
            /// exist before any constructor runs.
            /// </summary>
            static DynamicComponent()
            {
                g_syncRoot = new object();
                g_typesCache = new DynamicTypesCache(typeof(DynamicComponent));
            }

            /// <summary>
            /// Stores the pipeline context for the subclasses. The error support object is built
            /// over the same events interface that m_events holds.
            /// </summary>
            public DynamicComponent(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
            {
                m_instance = instance;
                m_connections = connections;
                m_dispenser = dispenser;
                m_events = events;
                m_log = log;
                m_properties = properties;
                m_errorSupport = new ErrorSupport(events);
            }
        }
    }
}

/*
 * Adapts SQL Server Integration Services pipeline components so a data flow task can wire columns
 * into them at run time. An abstract base declares the operations every adapter provides (setup,
 * thunk setup, restore, and column add, remove and retype), and holds shared state, including a
 * type cache built once for all instances. The ADO.NET source runs the source's own query in
 * schema-only mode and adds any result column the output lacks. The Aggregate, Avro destination
 * and Character Map adapters take the columns from GetDynamicColumns, do nothing when there are
 * none, and otherwise remove the thunk and bind each column to the component's input. New output
 * columns are stored in DynamicColumns under their output's ID and reported through OnColumnAdded,
 * while the Restore methods later remove them by matching a "LineageID" custom property against
 * the input column. The remaining adapters only pair a component identifier with the base
 * constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.ManagedMsg;
using System.Reflection;
using System.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Pipeline.Transform;
using System.Linq;
using System.Data.OleDb;
using WelreRio.SqlServer.SSIS.Components;
using WelreRio.SqlServer.SSIS.View;
using WelreRio.SqlServer.SSIS.UI;

namespace WelreRio.SqlServer.SSIS
{
	partial class DataFlowTaskPlus
	{
        #region Dynamic Components and it's private members

        abstract partial class DynamicComponent : IDisposable
	    {
		    /// <summary>
		    /// Builds the component's column layout; the transform and destination overrides shown
		    /// return at once when GetDynamicColumns is empty and otherwise call RemoveThunk before
		    /// changing any metadata.
		    /// </summary>
		    public abstract void Setup();
            /// <summary>
            /// Returns whether the override added a placeholder column; the Aggregate adapter
            /// returns true only when its input had no columns.
            /// </summary>
            public abstract bool SetupThunk();
            /// <summary>
            /// Reverses what Setup added; the overrides shown walk the input columns from last to
            /// first so that removals do not shift the indexes still to be visited.
            /// </summary>
            protected abstract void Restore();
            /// <summary>
            /// The locale argument carries the code page; the ADO.NET source passes codePage in
            /// this position.
            /// </summary>
            public abstract void SetColumnType(string colName, DataType newType, int length, int precision, int scale, int locale);

            public abstract void AddColumn(string colName);
		    public abstract void RemoveColumn(string colName);
		
		    ColumnAddedHandler    columnAddedHandler;
		    SourceInfoHandler     sourceInfoHandler;
		    MainPipe              mainPipe;
		    IDTSConnections100    connections;
		
		    IDTSVariableDispenser100 variableDispenser;
		    IDTSComponentEvents100   componentEvents;
		    IDTSLogging100           logging;
		    DynamicComponentProperties properties;
		
		    Hashtable columns = new Hashtable();	
		
		    /// <summary>
		    /// Static, so every adapter instance shares the single cache built in the static
		    /// constructor.
		    /// </summary>
		    static DynamicTypesCache typesCache;		
            /// <summary>
            /// Static lock object shared by all adapter instances and subclasses.
            /// </summary>
            protected static object g_syncRoot = new object();
		    ErrorSupport errorSupport;

            static DynamicComponent()
		    {
			    typesCache = new DynamicTypesCache(typeof(DynamicComponent));
		    }
	    }

        #endregion Dynamic Components and it's private members


        #region Dynamic Components implementations

        sealed partial class DynamicAdoNetSource : DynamicDbSource
	    {
            public override void Setup()
            {
                // Unlike the transform adapters, this runs without checking for dynamic columns,
                // because the columns come from the source query itself.
                RemoveThunk();
                ComponentMetaData.Instantiate();
                InitializeConnections();
                // The connection must implement IDbConnection, because the schema query below is
                // built from IDbCommand; any other connection object ends in the HRESULT
                // exception.
                IDbConnection conn = ConnectionManager.AcquireConnection(null) as IDbConnection;
                if (conn == null)
                    throw new PipelineComponentHResultException(-1071611873);
                try
                {
                    IDTSOutput100 output = GetOutput();
                    // Names already on the output are skipped below, so running Setup again only
                    // adds columns the query gained since the last run.
                    Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);
                    // The wrapped component's private GetSqlCommandText reads its m_connection
                    // field, so the connection is placed there for the call and cleared right
                    // after it.
                    Utils.SetField(fuo, "m_connection", conn);
                    string text = (string)((object)fuo).GetType().InvokeMember("GetSqlCommandText", 
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, fuo, new object[0]);
                    Utils.SetField(fuo, "m_connection", null);
                    int commandTimeout = (int)ComponentMetaData.CustomPropertyCollection["CommandTimeout"].Value;
                    IDbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = text;
                    // Some ADO.NET providers reject CommandTimeout with NotSupportedException; in
                    // that case the provider's default timeout is kept and the schema query still
                    // runs.
                    try
                    {
                        cmd.CommandTimeout = commandTimeout;
                    }
                    catch (NotSupportedException)
                    {
                    }
                    // SchemaOnly returns column metadata without fetching rows, so this is cheap
                    // even for a large query.
                    IDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
                    // The SqlClient flag is passed to the wrapped component's metadata mapper,
                    // which receives it for SqlDataReader results.
                    bool isSqlCommand = IsSqlClientReader(reader);
                    DataTable schemaTable = reader.GetSchemaTable();
                    ArrayList arrayList = new ArrayList();
                    int count = schemaTable.Rows.Count;
                    for (int i = 0; i < count; i++)
                    {
                        DataRow dataRow = schemaTable.Rows[i];
                        string text2 = dataRow["ColumnName"] as string;
                        // A result column without a name, such as an unaliased expression, cannot
                        // become an output column, so Setup stops with an error instead of
                        // skipping it.
                        if (string.IsNullOrEmpty(text2))
                        {
                            throw new PipelineComponentHResultException(-1071615978);
                        }
                        else
                        {
                            if (!existingColumns.Contains(text2))
                            {
                                DataType t = DataType.DT_EMPTY;
                                int length = 0;
                                int precision = 0;
                                int scale = 0;
                                int codePage = 0;
                                // Reads type, length, precision, scale and code page from the
                                // schema row before the column exists, so SetColumnType can apply
                                // them right after AddColumn.
                                GetColumnMetaData(dataRow, isSqlCommand, out t, out length, out precision, out scale, out codePage);
                                AddColumn(text2);
                                SetColumnType(text2, t, length, precision, scale,
                                    codePage);
                                arrayList.Add(text2);
                            }
                        }
                    }
                    schemaTable.Dispose();
                    reader.Close();
                    reader.Dispose();
                    cmd.Dispose();
                    // Only the columns added in this run are passed on, after FilterSource, and
                    // the same list is applied to the regular and the error output so the two stay
                    // aligned.
                    string[] error_columns = FilterSource((string[])arrayList.ToArray(typeof(string)));
                    SetSourceColumns(output.ID, error_columns);
                    SetSourceColumns(GetErrorOutput().ID, error_columns);
                }
                finally
                {
                    // Runs on success and on error, so the acquired connection is always handed
                    // back and the component's connections closed.
                    ConnectionManager.ReleaseConnection(conn);
                    CloseConnections();
                }
            }
		    bool IsSqlClientReader(IDataReader reader)
		    {
			    return reader is SqlDataReader;
		    }
		    void GetColumnMetaData(DataRow schemaRow, bool isSqlClient, out DataType dataType, out int length, out int precision, out int scale, out int codePage)
		    {
			    // Slots 0 to 2 are inputs; slots 3 to 7 are by-reference out parameters, which
			    // InvokeMember writes back into this array after the call.
			    object[] array = new object[] { schemaRow, isSqlClient, true, null, null, null, null, null };
			    int num = 3;
			    ((object)fuo).GetType().InvokeMember("GetMetaData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, fuo, array);
			    // The outputs are read at offsets 3 to 7 in parameter order: data type, length,
			    // precision, scale, code page.
			    dataType = (DataType)array[num];
			    length = (int)array[num + 1];
			    precision = (int)array[num + 2];
			    scale = (int)array[num + 3];
			    codePage = (int)array[num + 4];
            }
        }

	    sealed class DynamicAggregate : DynamicTransformComponent
	    {
		    /// <summary>
		    /// Keys read from each configuration Hashtable; only InputColumn, Output and
		    /// AggregationType are used in this file.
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

		    public const string Clsid = "{C0FF41D9-3C8A-479F-A931-ECF1BF3587AB}";

		    public DynamicAggregate(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties i)
			    : base(o, c, v, e, l, i)
		    {
		    }

		    /// <summary>
		    /// Each dynamic column gets one aggregation output column per configuration entry whose
		    /// InputColumn matches its name, ignoring case; a column with no matching entry is left
		    /// unused.
		    /// </summary>
		    public override void Setup()
		    {
			    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();

			    if (dynamicColumns.Count == 0)
				    return;

			    RemoveThunk();
			    Hashtable[] configuration = GetConfiguration(DynamicAggregate.Consts.AggConfigVariable);
			    // The returned input is not kept here; AddAggregationColumn and the other members
			    // fetch it again when they need it.
			    GetInput();
			    foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
			    {
				    foreach (Hashtable h in Array.FindAll(configuration, delegate(Hashtable config) { return ((string)config[DynamicAggregate.Consts.ConfigInputCol]).Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase); }))
				    {
					    UseDynamicColumn(dynamicCol);
					    AddAggregationColumn(h);
				    }
			    }
		    }

		    public override bool SetupThunk()
		    {
			    bool flag = false;

			    // Force thunk creation if there is no inputs. If we don't do it the transform will fail.
			    base.SetupThunk();
			    // With no input columns, a column named "OriginalRows" is bound through AddColumn,
			    // which also gives an empty output an aggregation column of type 1.
			    if (GetInput().InputColumnCollection.Count == 0)
			    {
				    flag = true;
				    AddColumn("OriginalRows");
			    }
			    return flag;
		    }

		    /// <summary>
		    /// Creates one output column named after the input column in the output named by the
		    /// configuration; required keys go through GetConfiguration, optional ones use defaults
		    /// when absent.
		    /// </summary>
		    IDTSOutputColumn100 AddAggregationColumn(Hashtable config)
		    {
			    IDTSInputColumn100 ia = GetInput().InputColumnCollection[(string)GetConfiguration(config, DynamicAggregate.Consts.ConfigInputCol)];
			    IDTSOutput100 oo = ComponentMetaData.OutputCollection[(string)GetConfiguration(config, DynamicAggregate.Consts.ConfigOutput)];

			    IDTSOutputColumn100 c = oo.OutputColumnCollection.New();
			    c.Name = ia.Name;

			    IDTSCustomProperty100 p;

			    p = c.CustomPropertyCollection.New();
			    p.Name = "LineageID";
			    // This property links the output column back to its source column; RemoveColumn
			    // looks it up to find the columns to delete.
			    p.Value = ia.LineageID;

			    int type = Convert.ToInt32(GetConfiguration(config, DynamicAggregate.Consts.ConfigAggType));
			    p = c.CustomPropertyCollection.New();
			    p.Name = DynamicAggregate.Consts.ConfigAggType;
			    p.Value = type;

			    // Types 0, 6 and 7 keep the input column's type; 1 gives DT_UI8 and 3 gives
			    // DT_UI4; any value not listed throws.
			    switch (type)
			    {
				    case 0:
				    case 6:
				    case 7:
					    c.SetDataTypeProperties(ia.DataType, ia.Length, ia.Precision, ia.Scale, ia.CodePage);
					    break;
				    case 1:
					    c.SetDataTypeProperties(DataType.DT_UI8, 0, 0, 0, 0);
					    break;
				    case 3:
					    c.SetDataTypeProperties(DataType.DT_UI4, 0, 0, 0, 0);
					    break;
                    // Type 4 widens 1, 2 and 4 byte integers to 8 bytes with the same signedness,
                    // for example DT_I2 becomes DT_I8 and DT_UI4 becomes DT_UI8, while every other
                    // type is kept.
                    case 4:
                        switch (ia.DataType)
                        {
                            case DataType.DT_I1:
                            case DataType.DT_I2:
                            case DataType.DT_I4:
                                c.SetDataTypeProperties(DataType.DT_I8, 0, 0, 0, 0);
                                break;

                            case DataType.DT_UI1:
                            case DataType.DT_UI2:
                            case DataType.DT_UI4:
                                c.SetDataTypeProperties(DataType.DT_UI8, 0, 0, 0, 0);
                                break;

                            default:
                                c.SetDataTypeProperties(ia.DataType, ia.Length, ia.Precision, ia.Scale, ia.CodePage);
                                break;
					    }
					    break;
				    // Type 5 keeps currency, decimal and numeric inputs exactly and turns every
				    // other type, integers included, into DT_R8.
				    case 5:
                    {
                        switch (ia.DataType)
					    {
						    case DataType.DT_CY:
						    case DataType.DT_DECIMAL:
						    case DataType.DT_NUMERIC:
							    c.SetDataTypeProperties(ia.DataType, ia.Length, ia.Precision, ia.Scale, ia.CodePage);
							    break;
						    default:
							    c.SetDataTypeProperties(DataType.DT_R8, 0, 0, 0, 0);
							    break;
					    }
				    }
					    break;

				    default:
					    throw new Exception(string.Format(Res.Common.UnhandledType_1P, type));
			    }

			    p = c.CustomPropertyCollection.New();
			    p.Name = "IsDescending";
			    // Defaults to 1 when the configuration has no IsDescending entry.
			    p.Value = 1;
			    if (config.Contains("IsDescending"))
				    p.Value = Convert.ToInt32(config["IsDescending"]);

			    p = c.CustomPropertyCollection.New();
			    p.Name = "PartialThreshold";
			    p.Value = 0;
			    if (config.Contains("PartialThreshold"))
				    p.Value = Convert.ToInt32(config["PartialThreshold"]);

			    p = c.CustomPropertyCollection.New();
			    p.Name = "DistinctThreshold";
			    // The two distinct properties are stored as unsigned values (0u,
			    // Convert.ToUInt32), unlike the signed PartialThreshold above.
			    p.Value = 0u;
			    if (config.Contains("DistinctThreshold"))
				    p.Value = Convert.ToUInt32(config["DistinctThreshold"]);

			    p = c.CustomPropertyCollection.New();
			    p.Name = "DistinctReserve";
			    p.Value = 0u;
			    if (config.Contains("DistinctReserve"))
				    p.Value = Convert.ToUInt32(config["DistinctReserve"]);

			    // The list for this output is created on first use, so columns from several
			    // outputs are tracked separately by output ID.
			    DynamicComponent.ListColumns listColumns = (DynamicComponent.ListColumns)base.DynamicColumns[oo.ID];
			    if (listColumns == null)
			    {
				    listColumns = new DynamicComponent.ListColumns();
				    base.DynamicColumns[oo.ID] = listColumns;
			    }

			    listColumns.Add(c);
			    OnColumnAdded(oo.Name, c);
			    return c;
		    }

		    /// <summary>
		    /// Does nothing: aggregation output types are set in AddAggregationColumn from the
		    /// aggregation type and the input column.
		    /// </summary>
		    public override void SetColumnType(string colName, DataType newType, int length, int precision, int scale, int locale)
		    {
		    }

		    /// <summary>
		    /// Binds the named dynamic column and adds an aggregation column of type 1 to each
		    /// output that has no columns yet; for example, with outputs holding 3 and 0 columns,
		    /// only the second gets one.
		    /// </summary>
		    public override void AddColumn(string colName)
		    {
			    IDTSOutputColumn100 iDTSOutputColumn = GetDynamicColumns().Get(colName);
			    UseDynamicColumn(iDTSOutputColumn);
			    Hashtable hashtable = new Hashtable();
                hashtable[DynamicAggregate.Consts.ConfigInputCol] = colName;
                hashtable[DynamicAggregate.Consts.ConfigAggType] = 1;
			    foreach (IDTSOutput100 current in ComponentMetaData.OutputCollection)
			    {
				    if (current.OutputColumnCollection.Count == 0)
				    {
					    hashtable[DynamicAggregate.Consts.ConfigOutput] = current.Name;
					    AddAggregationColumn(hashtable);
				    }
			    }
		    }

		    /// <summary>
		    /// Output columns are matched by their LineageID custom property and deleted first,
		    /// while the input column still exists; the input column itself is removed last.
		    /// </summary>
		    public override void RemoveColumn(string colName)
		    {
			    IDTSInput100 iDTSInput = GetInput();
			    IDTSInputColumn100 iDTSInputColumn = iDTSInput.InputColumnCollection[colName];
			    foreach (IDTSOutput100 current in ComponentMetaData.OutputCollection)
			    {
				    for (int j = current.OutputColumnCollection.Count - 1; j >= 0; j--)
				    {
					    IDTSOutputColumn100 current2 = current.OutputColumnCollection[j];
					    if ((int)current2.CustomPropertyCollection["LineageID"].Value == iDTSInputColumn.LineageID)
					    {
						    current.OutputColumnCollection.RemoveObjectByID(current2.ID);
						    // Every output column with a matching LineageID is removed from each
						    // output; the loop runs backwards so indexes stay valid.
					    }
				    }
			    }
			    iDTSInput.InputColumnCollection.RemoveObjectByID(iDTSInputColumn.ID);
		    }

		    /// <summary>
		    /// Only input columns whose names appear among the dynamic columns are removed, so
		    /// columns bound by other means stay.
		    /// </summary>
		    protected override void Restore()
		    {
			    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();

			    if (dynamicColumns.Count == 0)
				    return;

			    IDTSInput100 iDTSInput = GetInput();
			    for (int i = iDTSInput.InputColumnCollection.Count - 1; i >= 0; i--)
			    {
				    IDTSInputColumn100 iDTSInputColumn = iDTSInput.InputColumnCollection[i];
				    if (dynamicColumns.Exists(iDTSInputColumn.Name))
				    {
					    RemoveColumn(iDTSInputColumn.Name);
				    }
			    }
		    }
	    }

	    sealed class DynamicAvroDestination : DynamicDestinationComponent
	    {
		    public const string Clsid = "WelreRio.SqlServer.SSIS.AvroDestination";

		    public DynamicAvroDestination(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }

		    /// <summary>
		    /// Each dynamic column is bound read-only, given a matching external metadata column,
		    /// and described in a schema that is stored as JSON in the "Schema" custom property.
		    /// </summary>
		    public override void Setup()
		    {
			    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
			    if (dynamicColumns.Count == 0)
			    {
				    return;
			    }
			    RemoveThunk();
			    IDTSInput100 input = GetInput();
			    CManagedComponentWrapper instance = ComponentMetaData.Instantiate();
			    InitializeConnections();
			    // The component's connections are acquired before columns are bound; no matching
			    // release call follows in this method.
			    instance.AcquireConnections(null);
			    List<SchemaNode> nodes = new List<SchemaNode>();
			    foreach (IDTSOutputColumn100 col in dynamicColumns)
			    {
				    IDTSInputColumn100 inputCol = UseDynamicColumn(col, input, DTSUsageType.UT_READONLY);
				    IDTSExternalMetadataColumn100 externalMetaDataColumn = input.ExternalMetadataColumnCollection.New();
				    externalMetaDataColumn.Name = col.Name;
				    // The external metadata keeps the column's own type; only the schema node
				    // below is widened.
				    externalMetaDataColumn.DataType = col.DataType;
				    externalMetaDataColumn.Length = col.Length;
				    externalMetaDataColumn.Precision = col.Precision;
				    externalMetaDataColumn.Scale = col.Scale;
				    inputCol.ExternalMetadataColumnID = externalMetaDataColumn.ID;

				    DataType dataType = col.DataType;
				    // Code-page strings become Unicode in the schema: DT_STR is written as DT_WSTR
				    // and DT_TEXT as DT_NTEXT, while other types keep their name from
				    // DataType.ToString().
				    if (col.DataType == DataType.DT_STR)
				    {
					    dataType = DataType.DT_WSTR;
				    }
				    else if (col.DataType == DataType.DT_TEXT)
				    {
					    dataType = DataType.DT_NTEXT;
				    }

				    SchemaNode node = new SchemaNode()
				    {
					    name = col.Name,
					    type = dataType.ToString(),
					    length = col.Length,
					    precision = col.Precision,
					    scale = col.Scale
				    };
				    nodes.Add(node);
			    }
			    // The schema is rebuilt from this run's dynamic columns alone, so the previous
			    // property value is replaced.
			    ComponentMetaData.CustomPropertyCollection["Schema"].Value = BaseFileHelper.GetSchemaJsonFromNodes(nodes);
		    }
	    }

	    sealed class DynamicAzbDestination : DynamicDbDestination
	    {
		    /// <summary>
		    /// Assembly-qualified type name used as the component identifier; this adapter adds
		    /// nothing to DynamicDbDestination.
		    /// </summary>
		    public const string Clsid = "Microsoft.SqlServer.IntegrationService.CloudComponents.Destination.AzBlobDest, Microsoft.SqlServer.IntegrationService.CloudComponents";

		    public DynamicAzbDestination(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }
	    }

	    sealed class DynamicAzbSource : DynamicDbSource
	    {
		    /// <summary>
		    /// Assembly-qualified type name used as the component identifier; this adapter adds
		    /// nothing to DynamicDbSource.
		    /// </summary>
		    public const string Clsid = "Microsoft.SqlServer.IntegrationService.CloudComponents.Source.AzBlobSrc, Microsoft.SqlServer.IntegrationService.CloudComponents";

		    public DynamicAzbSource(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }
    }

	    sealed class DynamicAzdlDestination : DynamicDbDestination
	    {
		    /// <summary>
		    /// Assembly-qualified type name used as the component identifier; this adapter adds
		    /// nothing to DynamicDbDestination.
		    /// </summary>
		    public const string Clsid = "Microsoft.SqlServer.IntegrationService.AdlsComponents.Destination.HdfsDest, Microsoft.SqlServer.IntegrationService.Cloud.AdlsComponents";

		    public DynamicAzdlDestination(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }
	    }

	    sealed class DynamicAzdlSource : DynamicDbSource
	    {
		    /// <summary>
		    /// Assembly-qualified type name used as the component identifier; this adapter adds
		    /// nothing to DynamicDbSource.
		    /// </summary>
		    public const string Clsid = "Microsoft.SqlServer.IntegrationService.AdlsComponents.Source.HdfsSource, Microsoft.SqlServer.IntegrationService.Cloud.AdlsComponents";

		    public DynamicAzdlSource(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }
	    }

	    sealed class DynamicCdcSource : DynamicSameSchemaOutputsSource
	    {
		    /// <summary>
		    /// Column handling comes entirely from DynamicSameSchemaOutputsSource; only the
		    /// identifier is set here.
		    /// </summary>
		    public const string Clsid = "WelreRio.SqlServer.SSIS.CDCSourcePlus";

		    public DynamicCdcSource(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }
	    }

	    sealed class DynamicCharacterMap : DynamicTransformComponent
	    {
		    /// <summary>
		    /// Keys read from each Character Map configuration Hashtable.
		    /// </summary>
		    internal static class Consts
		    {
			    public const string CharConfigVariable = "CharacterConfigurationVariable";

			    public const string ConfigInputCol = "InputColumn";
			    public const string ConfigResultCol = "ResultColumn";
			    public const string ConfigMapFlags = "MapFlags";
		    }

		    public const string Clsid = "{DFC6B332-0813-4B47-9BF0-E6091BFB4F46}";

		    public DynamicCharacterMap(MainPipe o, IDTSConnections100 c, IDTSVariableDispenser100 v, IDTSComponentEvents100 e, IDTSLogging100 l, DynamicComponentProperties prop)
			    : base(o, c, v, e, l, prop)
		    {
		    }

		    /// <summary>
		    /// Each matching configuration entry maps the column either in place or into a new
		    /// output column, depending on whether its result name equals the input name.
		    /// </summary>
		    public override void Setup()
		    {
			    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();

			    if (dynamicColumns.Count == 0)
				    return;

			    RemoveThunk();
			    IDTSInput100 input = GetInput();
			    IDTSOutput100 output = GetOutput();
                Hashtable[] configuration = GetConfiguration(DynamicCharacterMap.Consts.CharConfigVariable);
			    // New output columns are tracked in this list under the output's ID, created here
			    // if it does not yet exist.
			    DynamicComponent.ListColumns list = (DynamicComponent.ListColumns)base.DynamicColumns[output.ID];
			    if (list == null)
			    {
				    list = new DynamicComponent.ListColumns();
				    base.DynamicColumns[output.ID] = list;
			    }

			    foreach (IDTSOutputColumn100 dynamicCol in dynamicColumns)
			    {
				    // Configuration entries are matched on the "InputColumn" key, ignoring case,
				    // the same value as this class's ConfigInputCol.
				    foreach (Hashtable h in Array.FindAll(configuration, delegate(Hashtable config) { return ((string)config[DynamicAggregate.Consts.ConfigInputCol]).Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase); }))
				    {
					    string mapedColumn = (string)h[DynamicCharacterMap.Consts.ConfigResultCol];
					    // A missing or empty ResultColumn means in-place mapping: the result takes
					    // the input column's own name.
					    if (string.IsNullOrEmpty(mapedColumn))
						    mapedColumn = dynamicCol.Name;

					    uint flags = Convert.ToUInt32(GetConfiguration(h, DynamicCharacterMap.Consts.ConfigMapFlags));

					    // In-place when the result name equals the input name, ignoring case: for
					    // "Name" with result "" or "NAME" the input column becomes read-write and
					    // carries the flags, while result "NameUpper" yields a new output column.
					    bool isFlag = mapedColumn.Equals(dynamicCol.Name, StringComparison.OrdinalIgnoreCase);
					    IDTSInputColumn100 ia = UseDynamicColumn(dynamicCol, input, isFlag ? DTSUsageType.UT_READWRITE : DTSUsageType.UT_READONLY);
					    if (isFlag)
					    {
						    IDTSCustomProperty100 p = ia.CustomPropertyCollection.New();
						    p.Name = DynamicCharacterMap.Consts.ConfigMapFlags;
						    p.Value = flags;
					    }
					    else
					    {
						    IDTSOutputColumn100 oo = output.OutputColumnCollection.New();
						    oo.Name = mapedColumn;
						    // The new column copies the input's type, length, precision, scale and
						    // code page; truncation fails the component.
						    oo.SetDataTypeProperties(ia.DataType, ia.Length, ia.Precision, ia.Scale, ia.CodePage);
						    oo.ErrorOrTruncationOperation = Res.Common.Conversion;
						    oo.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;

						    list.Add(oo);
						    IDTSCustomProperty100 p = oo.CustomPropertyCollection.New();
						    p.Name = DynamicCharacterMap.Consts.ConfigMapFlags;
						    p.Value = flags;

						    IDTSCustomProperty100 py = oo.CustomPropertyCollection.New();
						    py.Name = "LineageID";
						    // Stores the source column's lineage ID so Restore can find this
						    // output column again.
						    py.Value = ia.LineageID;
						    OnColumnAdded(output.Name, oo);
					    }
				    }
			    }
		    }

		    /// <summary>
		    /// Never creates a thunk.
		    /// </summary>
		    public override bool SetupThunk()
		    {
			    return false;
		    }

		    /// <summary>
		    /// In-place mappings leave no output column, so for them only the input column is
		    /// removed; mapped copies are found by their LineageID property and deleted before it.
		    /// </summary>
		    protected override void Restore()
		    {
			    DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();

			    if (dynamicColumns.Count == 0)
				    return;

			    IDTSInput100 iDTSInput = GetInput();
			    IDTSOutput100 iDTSOutput = GetOutput();
			    for (int i = iDTSInput.InputColumnCollection.Count - 1; i >= 0; i--)
			    {
				    IDTSInputColumn100 iDTSInputColumn = iDTSInput.InputColumnCollection[i];
				    if (dynamicColumns.Exists(iDTSInputColumn.Name))
				    {
					    for (int j = iDTSOutput.OutputColumnCollection.Count - 1; j >= 0; j--)
					    {
						    IDTSOutputColumn100 iDTSOutputColumn = iDTSOutput.OutputColumnCollection[j];
						    if ((int)iDTSOutputColumn.CustomPropertyCollection["LineageID"].Value == iDTSInputColumn.LineageID)
						    {
							    iDTSOutput.OutputColumnCollection.RemoveObjectByID(iDTSOutputColumn.ID);
						    }
					    }
					    iDTSInput.InputColumnCollection.RemoveObjectByID(iDTSInputColumn.ID);
				    }
			    }
		    }


		    /// <summary>
		    /// Does nothing: columns for this component are added only through Setup.
		    /// </summary>
		    public override void AddColumn(string colName)
		    {
		    }

		    /// <summary>
		    /// Does nothing: removal for this component is handled in Restore.
		    /// </summary>
		    public override void RemoveColumn(string colName)
		    {
		    }
	    }
#endregion Dynamic Components implementations
    }
}

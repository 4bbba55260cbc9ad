/*
 * Drives a LookupPlus transform from a configuration variable. Each configuration row whose
 * InputColumn matches a dynamic column becomes a lookup definition, with its connection, query,
 * result column and OnNull and NoMatch settings. All definitions are serialized into the
 * ReferenceColumns property through SaveConfig. SetupThunk seeds a placeholder "Reference" input
 * and output with one definition when the input has no columns. Setup removes that placeholder and
 * then stores the definitions that GetConfig builds. Restore removes the dynamic input columns
 * together with their lookups and result columns. AddColumn and RemoveColumn do nothing, so
 * columns change only through these methods.
 */
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicLookupPlus : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.LookupPlus";
            /// <summary>
            /// ColConfigVariable names the component property that GetConfiguration reads. The
            /// other constants are keys looked up in each configuration row.
            /// </summary>
            private static class Consts
            {
                public const string ColConfigVariable = "ColumnConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
                public const string ConfigLookupConn = "LookupConnection";
                public const string ConfigLookupQry = "LookupQuery";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigOnNull = "OnNull";
                public const string ConfigNoMatch = "NoMatch";
            }

            public DynamicLookupPlus(
                MainPipe dataFlowTask,
                IDTSConnections100 connections,
                IDTSVariableDispenser100 variableDispenser,
                IDTSComponentEvents100 componentEvents,
                IDTSLogging100 log,
                DynamicComponentProperties dynamicComponentProperties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, dynamicComponentProperties)
            {
            }

            public override void Setup()
            {
                // With no dynamic columns, the placeholder configuration from SetupThunk stays in
                // place.
                if (GetDynamicColumns().Count == 0)
                    return;

                // Delete the dynamic column

                DeleteDynamicColumn();

                // Save config

                SaveConfig(GetConfig());
            }

            public override bool SetupThunk()
            {
                bool available = false;

                base.SetupThunk();

                // Only an input with no columns gets the placeholder, and then the method returns
                // true.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    available = true;

                    const string columnName = "Reference";

                    // Create input column using the dynamic source column

                    IDTSOutputColumn100 dynamicOutputColumn = GetDynamicColumns().Get(columnName);
                    // The dynamic column "Reference" becomes the placeholder's input column.
                    IDTSInputColumn100 dynamicInputColumn = UseDynamicColumn(dynamicOutputColumn);

                    // Create lookup definition

                    LookupPlus.LookupDef newLookupDef = new LookupPlus.LookupDef();

                    // Set input column

                    newLookupDef.InputColumnName = dynamicInputColumn.Name;

                    // Set reference properties

                    newLookupDef.Reference = new LookupPlus.ReferenceDef();
                    // The placeholder uses the first runtime connection, so at least one must
                    // exist.
                    newLookupDef.Reference.RuntimeConnectionName = ComponentMetaData.RuntimeConnectionCollection[0].Name;
                    newLookupDef.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Query;
                    // A fixed query that yields the literal 'Reference', which makes a valid
                    // reference source for the placeholder.
                    newLookupDef.Reference.Source = "SELECT DISTINCT 'Reference' FROM [SSISDB].[SYS].[DM_OS_SYS_INFO]";

                    // Create output column

                    IDTSOutputColumn100 resultColumn = GetOutput().OutputColumnCollection.New();
                    resultColumn.Name = columnName;
                    // The placeholder result is a Unicode string column of the default dynamic
                    // column length.
                    resultColumn.SetDataTypeProperties(DataType.DT_WSTR, DynamicComponent.Consts.DefaultColumnLen, 0, 0, 0);

                    // Set result properties

                    newLookupDef.Result = new LookupPlus.ResultDef();
                    // The result definition copies the name, type and length of the output column
                    // just created.
                    newLookupDef.Result.Name =  resultColumn.Name;
                    newLookupDef.Result.DataType = resultColumn.DataType;
                    newLookupDef.Result.Length = resultColumn.Length;

                    // Save definitions

                    LookupPlus.LookupsList lookupsList = new LookupPlus.LookupsList();
                    lookupsList.Add(newLookupDef);

                    // The list holds only this definition and replaces whatever configuration was
                    // stored before.
                    SaveConfig(lookupsList);
                }

                return available;
            }

            protected override void Restore()
            {
                // Read configuration

                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // The stored lookup definitions are read so that those tied to removed inputs can
                // be dropped.
                LookupPlus.LookupsList lookupsList = LookupPlus.DeserializeLookupMetadata(ComponentMetaData, null);
                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // Remove dynamic columns
                // Iterate in reverse to preserve the GetObjectByIndex from RemoveObjectByID

                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    // Get input column

                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];

                    // Input columns that are not dynamic keep their lookups.
                    if (!dynamicColumns.Exists(inputColumn.Name))
                        continue;

                    // Remove now unused lookups & matching output columns

                    for (int j = lookupsList.Count - 1; j >= 0; j--)
                        if (lookupsList[j].InputColumnName.Equals(inputColumn.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // Remove output column

                            output.OutputColumnCollection.RemoveObjectByID(output.OutputColumnCollection[lookupsList[j].Result.Name].ID);

                            // Remove lookup

                            lookupsList.RemoveAt(j);
                        }

                    // Remove input column

                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                }

                // Save configuration

                SaveConfig(lookupsList);
            }

            public override void AddColumn(string name)
            { }

            public override void RemoveColumn(string name)
            { }

            /// <summary>
            /// Retrieve configuration xml
            /// </summary>
            /// <returns>
            /// List of parameters for the lookups
            /// </returns>
            private LookupPlus.LookupsList GetConfig()
            {
                // Initialize list of lookup definitions with the definitions

                LookupPlus.LookupsList lookupsList = LookupPlus.DeserializeLookupMetadata(ComponentMetaData, null);

                // Read configuration

                Hashtable[] configurationsByOutput = GetConfiguration(Consts.ColConfigVariable);

                // Iterate configured input columns

                IDTSOutput100 output = GetOutput();
                // Dynamic output columns are tracked per output ID. An empty list is registered
                // when none exists yet, so the new result columns can be recorded.
                DynamicComponent.ListColumns dynamicOutputColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (dynamicOutputColumns == null)
                {
                    dynamicOutputColumns = new DynamicComponent.ListColumns();
                    this.DynamicColumns[output.ID] = dynamicOutputColumns;
                }

                // A dynamic column can match several configuration rows, ignoring case. Each row
                // adds its own lookup definition and result column, and a column that matches no
                // row adds nothing.
                foreach (IDTSOutputColumn100 dynamicColumn in GetDynamicColumns())
                {
                    // Locate configuration

                    foreach (Hashtable configuration in Array.FindAll<Hashtable>(configurationsByOutput,
                        delegate(Hashtable cc) { return ((string)cc[Consts.ConfigInputCol]).Equals(dynamicColumn.Name, StringComparison.OrdinalIgnoreCase); } ))
                    {
                        // Add input column

                        LookupPlus.LookupDef newLookupDef = new LookupPlus.LookupDef();
                        newLookupDef.InputColumnName = UseDynamicColumn(dynamicColumn).Name;
                        string connectionManagerName = Convert.ToString(configuration[Consts.ConfigLookupConn]);
                        // An unknown connection name falls back to the component's default
                        // connection manager.
                        Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager = GetConnectionManagerSafe(connectionManagerName);
                        newLookupDef.Reference = new LookupPlus.ReferenceDef();
                        newLookupDef.Reference.ConnectionType = connectionManager.CreationName;
                        // The definition refers to a runtime connection of this component, which
                        // is reused when one exists for the manager and created otherwise.
                        newLookupDef.Reference.RuntimeConnectionName = GetRuntimeConnectionSafe(connectionManager).Name;
                        newLookupDef.Reference.SourceType = LookupPlus.ReferenceDef.SourceTypes.Query;
                        newLookupDef.Reference.Source = (string)GetConfiguration(configuration, Consts.ConfigLookupQry);

                        // Add reference output column
                        string outputColumnName = (string)GetConfiguration(configuration, Consts.ConfigResultCol);
                        // The result column takes its type, length, precision, scale and code page
                        // from the second column of the lookup query's metadata.
                        SsisConnection.Column referenceColumn = GetReferenceColumnSafe(connectionManager, newLookupDef.Reference.Source);
                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = outputColumnName;
                        outputColumn.SetDataTypeProperties(referenceColumn.DataType, referenceColumn.Length, referenceColumn.Precision, referenceColumn.Scale, referenceColumn.CodePage);

                        // Keep the dynamic columns

                        dynamicOutputColumns.Add(outputColumn);

                        // Notify

                        OnColumnAdded(output.Name, outputColumn);

                        // Add lookup definition

                        newLookupDef.Result = new LookupPlus.ResultDef();
                        newLookupDef.Result.Name = outputColumn.Name;
                        // A row that lacks OnNull or NoMatch yields a null from the Hashtable,
                        // which Convert.ToString turns into an empty string.
                        newLookupDef.OnNull = Convert.ToString(configuration[Consts.ConfigOnNull]);
                        newLookupDef.NoMatch = Convert.ToString(configuration[Consts.ConfigNoMatch]);
                        lookupsList.Add(newLookupDef);

                        // Log

                        WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicLookupCol_6P, dynamicColumn.Name,
                            connectionManager.Name, newLookupDef.Reference.Source, newLookupDef.Result.Name,
                            newLookupDef.OnNull, newLookupDef.NoMatch));
                    }
                }

                // Return configuration

                return lookupsList;
            }

            /// <summary>
            /// Retrieve configuration connection
            /// </summary>
            /// <returns>
            /// SSIS connection according to the configuration.
            /// </returns>
            private Microsoft.SqlServer.Dts.Runtime.ConnectionManager GetConnectionManagerSafe(string connectionManagerName)
            {
                // Get connection manager

                Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager = GetConnectionManager(connectionManagerName);
                // The requested name is logged when the default manager stands in, so the fallback
                // can be seen in the log.
                if (connectionManager == null)
                {
                    // Use default general purpose connection

                    connectionManager = this.ConnectionManager;

                    // Log

                    this.WriteLog(string.Format(Res.DataFlowTaskPlus.LogDefaultManager_1P, connectionManagerName));
                }

                return connectionManager;
            }

            /// <summary>
            /// Get runtime connection for SSIS connection.
            /// </summary>
            /// <param name="connectionManager"></param>
            /// <returns></returns>
            private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 GetRuntimeConnectionSafe(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager)
            {
                // Locate existing runtime connection

                Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 runtimeConnection = null;
                // The first runtime connection bound to the manager's ID is reused.
                foreach (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSRuntimeConnection100 tempConnection in ComponentMetaData.RuntimeConnectionCollection)
                    if (tempConnection.ConnectionManagerID == connectionManager.ID)
                    {
                        runtimeConnection = tempConnection;
                        break;
                    }

                // Create new one

                if (runtimeConnection == null)
                {
                    // New runtime connection

                    runtimeConnection = ComponentMetaData.RuntimeConnectionCollection.New();
                    // The new connection is named before it is bound to the manager.
                    runtimeConnection.Name = GetNewRuntimeConnectionName(ComponentMetaData.RuntimeConnectionCollection);
                    runtimeConnection.ConnectionManagerID = connectionManager.ID;
                }

                return runtimeConnection;
            }

            /// <summary>
            /// Generate a new runtime connection name.
            /// </summary>
            /// <param name="runtimeConnectionCollection"></param>
            /// <returns></returns>
            private string GetNewRuntimeConnectionName(IDTSRuntimeConnectionCollection100 runtimeConnectionCollection)
            {
                string newName = string.Empty;
                // The loop tries LookupPlusConn1, LookupPlusConn2 and so on, because the indexer
                // throws for a missing name; the first name that throws is returned. With Conn1
                // and Conn2 taken, the result is LookupPlusConn3.
                for (int i = 1;;i++)
                {
                    newName = string.Format(@"LookupPlusConn{0}", i);
                    try
                    {
                        runtimeConnectionCollection[newName].ToString();
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
                return newName;
            }

            /// <summary>
            /// Delete temporary dynamic column from dataflow. This is required because after metadata is rebuild out of the custom properties, the column
            /// mappings can not always be restored.
            /// </summary>
            private void DeleteDynamicColumn()
            {
                // Remove added "Reference" column

                try
                {
                    // Any exception ends the remaining steps silently. For example, with no
                    // "Reference" input column, the output columns and the stored definitions are
                    // left as they were.
                    IDTSInput100 input = GetInput();
                    IDTSInputColumn100 column = input.InputColumnCollection["Reference"];
                    input.InputColumnCollection.RemoveObjectByID(column.ID);
                    // Every output column is removed, not only the placeholder "Reference" output.
                    GetOutput().OutputColumnCollection.RemoveAll();

                    // Remove the lookup definitions

                    SaveConfig(new LookupPlus.LookupsList());
                }
                catch
                { }
            }

            /// <summary>
            /// Save lookup configuration.
            /// </summary>
            /// <param name="lookupsList"></param>
            private void SaveConfig(LookupPlus.LookupsList lookupsList)
            {
                string customProperty = LookupPlus.SerializeLookupMetadata(lookupsList);
                // The serialized list overwrites ReferenceColumns entirely, which is why callers
                // pass the complete list they want stored.
                ComponentMetaData.CustomPropertyCollection[DynamicComponent.CustomPropertyNames.ReferenceColumns].Value = customProperty;
            }
   
            /// <summary>
            /// Retrieve reference column. The query must return at least one column besides the
            /// auto-generated one.
            /// </summary>
            /// <param name="connectionManager"></param>
            /// <param name="sql"></param>
            /// <returns></returns>
            private SsisConnection.Column GetReferenceColumnSafe(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, string sql)
            {
                // Get referenced columns

                ArrayList referenceColumns = new ArrayList();

                // When Init returns false, the list stays empty and the count check below throws
                // with a count of 0.
                using (SsisConnection ss = new SsisConnection())
                {
                    ss.ConnectionManager = connectionManager;

                    // Check result

                    if (ss.Init(false))
                    {
                        // Get column meta data

                        referenceColumns = ss.GetColumns(false, sql);
                    }
                }

                // Check collumns

                if (referenceColumns.Count < 2)
                    throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, 
                        ComponentMetaData.Name, "Lookup query",
                        Res.DataFlowTaskPlus.LookupQueryInvalidColumnsCount,
                        (referenceColumns.Count).ToString() + Environment.NewLine + sql));

                // Return first column not auto-generated (eg RowNumber = 0) 

                return (SsisConnection.Column)referenceColumns[1];
            }
        }
    }
}

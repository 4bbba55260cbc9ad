using System;
using System.Collections;
using System.Data.OleDb;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using DTSPipeline=Microsoft.SqlServer.Dts.Pipeline;
using SMO=Microsoft.SqlServer.Dts.Runtime;
using Pipeline = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#if SRC2014
using DTSWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DTSPipelineWrap=Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#else
using DTSWrap = Microsoft.SqlServer.Dts.Runtime;
#endif

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal abstract class DynamicCompositeSource
        :DynamicSourceComponent
        {
            public DynamicCompositeSource(
#if SRC2014
                DTSPipelineWrap.MainPipe instance,
                DTSWrap.IDTSConnections100 connections,
                DTSWrap.IDTSVariableDispenser100 dispenser,
                DTSWrap.IDTSComponentEvents100 events,
                DTSWrap.IDTSLogging100 log,
#else
                MainPipe instance,
                SMO.Connections connections,
                SMO.VariableDispenser dispenser,
                SMO.IDTSComponentEvents events,
                SMO.IDTSLogging log,
#endif
                DynamicComponentProperties componentProperties)
            :base(instance, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void Setup()
            {
                foreach (Pipeline.IDTSCustomProperty100 property in
                    ComponentMetaData.CustomPropertyCollection)
                {
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P,
                        ComponentMetaData.Name, property.Name, property.Value));
                }

                int cnt = ComponentMetaData.OutputCollection.Count;
                for (int i = 0; i < cnt; i++)
                {
                    Pipeline.IDTSOutput100 output = ComponentMetaData.OutputCollection[i];
                    if (output.IsAttached
                        && null != output.OutputColumnCollection.FindByName("DummyColumn"))
                    {
                        RemoveColumn(output, "DummyColumn");
                    }
                }

                var existingColumnsMap = new Dictionary<int, Hashtable>();
                for (int i = 0; i < cnt; i++)
                {
                    Pipeline.IDTSOutput100 output = ComponentMetaData.OutputCollection[i];
                    if (output.IsAttached)
                        existingColumnsMap[output.ID] = GetExistingColumns(output.OutputColumnCollection);
                }

                ReinitializeMetadata();

                cnt = ComponentMetaData.OutputCollection.Count;
                for (int i = 0; i < cnt; i++)
                {
                    Pipeline.IDTSOutput100 output = ComponentMetaData.OutputCollection[i];
                    if (output.IsAttached)
                    {
                        int nrCols = output.OutputColumnCollection.Count;
                        string[] cols = new string[nrCols];
                        for (int j = 0; j < nrCols; j++)
                        {
                            Pipeline.IDTSOutputColumn100 column = output.OutputColumnCollection[j];
                            cols[j] = column.Name;
                            SetOutputColumnRowDisposition(column);

                            OnColumnAdded(output.Name, column);
                        }

                        var colls = FilterSource(GetDifference(cols, existingColumnsMap[output.ID]));
                        SetSourceColumns(output.ID, colls);
                    }
                }
            }

            public override bool SetupThunk()
            {
                bool setup = false;
                Pipeline.IDTSOutput100 output = GetOutput();
                Pipeline.IDTSOutput100 errorOutput = GetErrorOutput();
                int cnt = ComponentMetaData.OutputCollection.Count;
                for (int i = 0; i < cnt; i++) 
                {
                    Pipeline.IDTSOutput100 defaultOutput = ComponentMetaData.OutputCollection[i];
                    if (defaultOutput.IsAttached
                        && defaultOutput.OutputColumnCollection.Count == 0) 
                    {
                        setup = true;
                        AddColumn(defaultOutput, "DummyColumn");
                        SetColumnType(defaultOutput, "DummyColumn",
                            DTSWrap.DataType.DT_BOOL, 0, 0, 0, 0);

                        //Special: We may have an error port
                        if (defaultOutput.ID == output.ID)
                        {
                            if (null != errorOutput)
                            {
                                Pipeline.IDTSOutputColumn100 outCol = errorOutput.OutputColumnCollection.New();
                                outCol.Name = "DummyColumn";
                                outCol.SetDataTypeProperties(
                                    DTSWrap.DataType.DT_BOOL, 0, 0, 0, 0);
                            }
                        }
                    }
                }
                return setup;
            }

            protected override void Restore()
            {
                foreach (Pipeline.IDTSOutput100 output in
                    ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                        continue;

                    string[] cols = GetSourceColumns(output.ID);
                    int cnt = cols.Length;
                    for (int i = 0; i < cnt; i++ )
                    {
                        string column = cols[i];

                         try
                         {
                             RemoveColumn(output, column);
                         }
                         catch(Exception e)
                         {
                             throw new Exception(string.Format(
                                Res.DataFlowTaskPlus.FailedToRemoveColumn_2P,
                                 output.Name, column), e);
                         }

                         WriteLog(string.Format(
                             Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P,
                             output.Name, column));
                    }

                    SetSourceColumns(output.ID, new string[] { });
                }
            }
        }
    }
}

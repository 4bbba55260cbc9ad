using System;
using System.Collections;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Pipeline = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#if SRC2014
using DTSWrap = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DTSPipelineWrap = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
#else
using DTSWrap = Microsoft.SqlServer.Dts.Runtime;
#endif

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        internal sealed class DynamicDataFlowDestination : DynamicDestinationComponent
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.DataFlowDestination";

            public DynamicDataFlowDestination(
#if SRC2014
                DTSPipelineWrap.MainPipe instance,
                DTSWrap.IDTSConnections100 connections,
                DTSWrap.IDTSVariableDispenser100 dispenser,
                DTSWrap.IDTSComponentEvents100 events,
                DTSWrap.IDTSLogging100 log,
#else
                MainPipe instance,
                DTSWrap.Connections connections,
                DTSWrap.VariableDispenser dispenser,
                DTSWrap.IDTSComponentEvents events,
                DTSWrap.IDTSLogging log,
#endif
                DynamicComponentProperties componentProperties)
                : base(instance, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void SetColumnType(string name,
#if SRC2014
                DTSWrap.DataType dataType,
#else
                DTSWrap.DataType dataType,
#endif
                int length,
                int precision,
                int scale,
                int codePage
                )
            {
                // Do nothing - destination column types are not set
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (0 == dynamicColumns.Count)
                    return;

                IDTSInput100 input = GetInput();

                foreach (IDTSOutputColumn100 dynCol in dynamicColumns)
                {
                    string columnName = GetMappedColumn(dynCol.Name);
                    if (string.IsNullOrEmpty(columnName))
                        continue;

                    RemoveColumn(columnName);
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P,
                        input.Name, columnName));
                }

                DynamicColumns = null;
            }
        }

        internal sealed partial class DynamicDataReaderDestination : DynamicDestinationComponent
        {
            public new const string Clsid = "Microsoft.SqlServer.Dts.Pipeline.DataReaderDestinationAdapter, Microsoft.SqlServer.DataReaderDest";
        }

        internal sealed class DynamicDataFlowSource : DynamicDbSource
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.DataFlowSource";

            public DynamicDataFlowSource(
#if SRC2014
                DTSPipelineWrap.MainPipe instance,
                DTSWrap.IDTSConnections100 connections,
                DTSWrap.IDTSVariableDispenser100 dispenser,
                DTSWrap.IDTSComponentEvents100 events,
                DTSWrap.IDTSLogging100 log,
#else
                MainPipe instance,
                DTSWrap.Connections connections,
                DTSWrap.VariableDispenser dispenser,
                DTSWrap.IDTSComponentEvents events,
                DTSWrap.IDTSLogging log,
#endif
                DynamicComponentProperties componentProperties)
                : base(instance, connections, dispenser, events, log, componentProperties)
            {
            }

            public override void Setup()
            {
                RemoveThunk();

                //Setup similar columns and types
                Pipeline.CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                //Don't just assign - this is inout connection is should be accessible in the next sub
                InitializeConnections();
                wrapper.AcquireConnections(null);

                try
                {
                    IDTSOutput100 output = GetOutput();
                    Hashtable existingColumns = GetExistingColumns(output.OutputColumnCollection);

                    DataFlowDestination destination = ((DataFlowSource)ComponentMetaData.CustomPropertyCollection[Consts.DestinationProperty].Value).Destination;

                    destination.EventRead.WaitOne();
                    System.Data.DataTable schemaTable = destination.GetSchemaTable();
                    var arr = new System.Collections.ArrayList();
                    for (int i = schemaTable.Rows.Count, j = 0; j < i; j++)
                    {
                        System.Data.DataRow row = schemaTable.Rows[j];
                        string name = row[SchemaTableColumn.ColumnName] as string;
                        if (string.IsNullOrEmpty(name))
                            throw new PipelineComponentHResultException(unchecked((int)0xC0207016));
                        if (!existingColumns.Contains(name))
                        {
#if SRC2014
                            DTSWrap.DataType dtsType;
#else
                            DTSWrap.DataType dtsType;
#endif
                            int length,
                                precision,
                                scale,
                                codepage;

                            DataFlowSource.GetDtsTypeFromDataRecord(row, out dtsType, out length, out precision, out scale, out codepage);

                            AddColumn(name);
                            SetColumnType(name,
                                dtsType,
                                length,
                                precision,
                                scale,
                                codepage);

                            arr.Add(name);
                        }
                    }
                    schemaTable.Dispose();
                    SetSourceColumns(output.ID, FilterSource(arr.ToArray()));
                }
                finally
                {
                    wrapper.ReleaseConnections();
                    CloseConnections();
                }
            }
        }
    }
}

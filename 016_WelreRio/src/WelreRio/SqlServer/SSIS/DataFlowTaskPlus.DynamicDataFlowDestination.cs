/*
 * Single-input destination that removes its dynamic columns at run time. Restore maps each dynamic
 * column name, removes and logs each column with a non-empty mapping, then drops the
 * DynamicColumns reference. SetColumnType does nothing for this component.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicDataFlowDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Component clsid
            /// </summary>
            public const string Clsid = "WelreRio.SqlServer.SSIS.DataFlowDestination";

            public DynamicDataFlowDestination(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            public override void SetColumnType(string col, DataType type, int length, int precision, int scale, int codepage)
            {
            }

            /// <summary>
            /// Returns early with no dynamic columns, leaving DynamicColumns as it is.
            /// </summary>
            protected override void Restore()
            {
                ListColumns dynCols = GetDynamicColumns();
                if (dynCols.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                foreach (IDTSOutputColumn100 dynCol in dynCols)
                {
                    // A null or empty mapping means this dynamic column has no destination column,
                    // so it is skipped without logging.
                    string mappedName = GetMappedColumn(dynCol.Name);
                    if (String.IsNullOrEmpty(mappedName))
                        continue;

                    RemoveColumn(mappedName);
                    WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, input.Name, mappedName));
                }

                // Setting DynamicColumns to null discards this component's tracked columns once
                // they have been removed.
                DynamicColumns = null;
            }
        }
    }
}

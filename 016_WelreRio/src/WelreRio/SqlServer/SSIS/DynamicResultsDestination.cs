/*
 * Removing a dynamic column from this destination also deletes the matching columns from its error
 * output and its regular output. RemoveColumn first removes the mapped column through the base
 * class and logs it. It then looks up the virtual input column by the name it was given and passes
 * it to RemoveColumnFromOutput for each output. That method works out the output column name from
 * the per-output name table in outputColumnTables.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        // for 'Execute SQL Task Destination' passthrough change data loss
        internal partial class DynamicResultsDestination : DynamicMappingsDestination
        {
            public override void RemoveColumn(string name)
            {
                string mappedName = null;
                // Any failure in the mapping lookup or the base removal is swallowed, so the
                // output cleanup below still runs. A blank mapped name skips both the base removal
                // and the log entry.
                try
                {
                    mappedName = GetMappedColumn(name);
                    if (!string.IsNullOrWhiteSpace(mappedName))
                    {
                        base.RemoveColumn(mappedName);
                        WriteLog(String.Format(
                            Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P,
                            GetInput().Name,
                            mappedName));
                    }
                }
                catch { }

                IDTSVirtualInputColumn100 vInputColumn = GetInput().GetVirtualInput().VirtualInputColumnCollection[name];
                RemoveColumnFromOutput(vInputColumn, GetErrorOutput(), name);
                RemoveColumnFromOutput(vInputColumn, GetOutput(), name);
            }

            private void RemoveColumnFromOutput(IDTSVirtualInputColumn100 vInputColumn, IDTSOutput100 output, string inputColumnName)
            {
                // A component without an error output passes null here, and that output is
                // skipped.
                if (output == null)
                    return;

                try
                {
                    string columnName = vInputColumn.Name;
                    Hashtable hashColumns = null;
                    if (outputColumnTables != null)
                    {
                        hashColumns = outputColumnTables[output.ID] as Hashtable;
                    }
                    if (hashColumns != null)
                    {
                        // When the plain name is already in this output's name table, the lookup
                        // switches to "Upstream.Name" and appends "(1)", "(2)" and so on until the
                        // name is absent from the table. For example, with "Id" and "Src.Id" both
                        // present, the column looked up is "Src.Id(1)".
                        if (hashColumns.ContainsKey(columnName))
                        {
                            columnName = vInputColumn.UpstreamComponentName + "." + vInputColumn.Name;
                        }
                        string name = columnName;
                        int i = 1;
                        while (hashColumns.ContainsKey(columnName))
                        {
                            columnName = string.Format("{0}({1})", name, i);
                            i++;
                        }
                    }
                    // If no output column has the derived name, or anything else fails, the error
                    // is swallowed and the output is left unchanged.
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[columnName];
                    output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }
                catch
                { }
            }
        }
    }
}

/*
 * Copy column transform that adds copies of dynamic columns at run time, following a configuration
 * variable. Each configuration entry pairs an input column name with a result column name. Setup
 * brings the matching dynamic column into the input and creates an output column of the same type.
 * It tags the copy with a custom property holding the source lineage ID and records the copy under
 * the output's ID in DynamicColumns. Restore uses that lineage tag to find and remove every copy
 * of each dynamic input column, then removes the input column itself. AddColumn and RemoveColumn
 * do nothing for this component.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicCopyColumn : DynamicTransformComponent
        {
            /// <summary>
            /// Component clsid
            /// </summary>
            public const string Clsid = "{CE5AAA24-EF2F-4453-8CE6-5059FBBECA03}";

            public DynamicCopyColumn(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                ListColumns dynCols = GetDynamicColumns();
                // With no dynamic columns there is nothing to copy, and the output is left
                // unchanged.
                if (dynCols.Count == 0)
                    return;

                RemoveThunk();

                IDTSOutput100 output = GetOutput();

                Hashtable[] configuration = GetConfiguration(Consts.CopyConfigVariable);

                // Added columns are tracked under the output ID. The list is created on first use
                // and appended to after that.
                ListColumns addedCols = (ListColumns) DynamicColumns[output.ID];
                if (addedCols == null)
                {
                    addedCols = new ListColumns();
                    DynamicColumns[output.ID] = addedCols;
                }

                foreach (IDTSOutputColumn100 dynamicCol in dynCols)
                {
                    // Input names match case-insensitively. Several entries for one column produce
                    // one copy each.
                    Hashtable[] confs = Array.FindAll(configuration, delegate(Hashtable ht)
                                                                         {
                                                                             return (((string) ht[Consts.ConfigInputCol])
                                                                                         .Equals(
                                                                                             dynamicCol.Name,
                                                                                             StringComparison.
                                                                                                 OrdinalIgnoreCase));
                                                                         });
                    foreach (Hashtable conf in confs)
                    {
                        string resultCol = (string) GetConfiguration(conf, Consts.ConfigResultCol);

                        IDTSInputColumn100 inputCol = UseDynamicColumn(dynamicCol);

                        IDTSOutputColumn100 col = output.OutputColumnCollection.New();
                        col.Name = resultCol;
                        // The copy takes the data type, length, precision, scale and code page of
                        // the input column it reads.
                        col.SetDataTypeProperties(inputCol.DataType, inputCol.Length, inputCol.Precision,
                                                  inputCol.Scale, inputCol.CodePage);
                        addedCols.Add(col);

                        // The lineage ID tag is the only link Restore uses to find which copies
                        // belong to which input column.
                        IDTSCustomProperty100 prop = col.CustomPropertyCollection.New();
                        prop.Name = DataFlowTaskPlus.Consts.InputColLineageId;
                        prop.Value = inputCol.LineageID;

                        OnColumnAdded(output.Name, col);
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                ListColumns dynCols = GetDynamicColumns();
                if (dynCols.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // Both loops run backwards so that removing by ID does not skip the next item.
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputCol = input.InputColumnCollection[i];
                    if (dynCols.Exists(inputCol.Name))
                    {
                        for (int j = output.OutputColumnCollection.Count - 1; j >= 0; j--)
                        {
                            IDTSOutputColumn100 outputCol = output.OutputColumnCollection[j];
                            // Every output column tagged with this lineage is removed, so all
                            // copies of one input column go together.
                            if ((int) outputCol.CustomPropertyCollection[DataFlowTaskPlus.Consts.InputColLineageId].Value ==
                                inputCol.LineageID)
                                output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                        }

                        input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
                    }
                }
            }

            public override void AddColumn(string col)
            {
            }

            public override void RemoveColumn(string col)
            {
            }

            /// <summary>
            /// Keys looked up in each configuration entry, plus the name of the component property
            /// that names the variable.
            /// </summary>
            internal static class Consts
            {
                public const string CopyConfigVariable = "CopyConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
                public const string ConfigResultCol = "ResultColumn";
            }
        }
    }
}

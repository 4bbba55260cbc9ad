/*
 * Makes a transform carry dynamic columns through: each dynamic column becomes an input column,
 * plus a matching output column on every output. SetupThunk puts a single placeholder column on an
 * input that has none. Setup replaces that placeholder with the real dynamic columns, and Restore
 * removes them again. AddColumn ties each output column to its input column through a custom
 * property holding the input lineage ID, which RemoveColumn later matches on. AddColumn also
 * records every new output column in the shared DynamicColumns table, keyed by output ID.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed class DynamicRowSample : DynamicTransformComponent
        {
            public const string Clsid = "{2BC084ED-36D7-4D5F-85C0-1350ACBE19FC}";

            public DynamicRowSample(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 varDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging,
                DynamicComponentProperties componentProperties) : 
                base(mainPipe, connections, varDispenser, events, logging, componentProperties)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                // With no dynamic columns reaching this component, nothing is replaced and the
                // placeholder stays.
                if (dynamicColumns.Count == 0)
                {
                    return;
                }

                RemoveThunk();

                foreach (IDTSOutputColumn100 outputColumn in dynamicColumns)
                {
                    AddColumn(outputColumn.Name);
                }
            }

            public override bool SetupThunk()
            {
                bool updated = false;

                base.SetupThunk();

                // Returns true only when the placeholder had to be added because the input had no
                // columns. An input that already has columns is left as it is.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    updated = true;
                    AddColumn(Res.Common.Col_Dynamic);
                }

                return updated;
            }
            
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                {
                    return;
                }

                // go backwards because we're removing
                IDTSInput100 input = GetInput();
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    // Only input columns whose names are in the dynamic list are removed.
                    // RemoveColumn also drops the output columns derived from each one.
                    if (dynamicColumns.Exists(inputColumn.Name))
                    {
                        RemoveColumn(inputColumn.Name);
                    }
                }
            }

            public override void AddColumn(string name)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                
                IDTSOutputColumn100 dynamicOutputColumn = dynamicColumns.Get(name);
                
                // UseDynamicColumn returns the input column made for the dynamic column. Its data
                // type, length, precision, scale and code page are copied to each new output
                // column below.
                IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicOutputColumn);

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                    outputColumn.Name = dynamicOutputColumn.Name;
                    outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length,
                        inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);

                    // The list for this output is created on first use and stored back into the
                    // shared table. This lets the caller pass the new columns on to the next
                    // component.
                    DynamicComponent.ListColumns componentdynamicColumns = (DynamicComponent.ListColumns) base.DynamicColumns[output.ID];
                    if (componentdynamicColumns == null)
                    {
                        componentdynamicColumns = new DynamicComponent.ListColumns();
                        base.DynamicColumns[output.ID] = componentdynamicColumns;
                    }
                    componentdynamicColumns.Add(outputColumn);
                    
                    // This stored lineage ID is the only link RemoveColumn uses to find the output
                    // columns that came from an input column.
                    IDTSCustomProperty100 linageProp = outputColumn.CustomPropertyCollection.New();
                    linageProp.Name = DynamicComponent.CommonProperties.DynamicColumnLinage;
                    linageProp.Value = inputColumn.LineageID;

                    OnColumnAdded(output.Name, outputColumn);
                }
            }
            
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();

                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // go backwards because we're removing
                    for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                    {
                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];

                        // Every output column's lineage property is read and compared with the
                        // input column's lineage ID. Matches are removed from every output before
                        // the input column itself is dropped at the end.
                        if ((int) outputColumn.CustomPropertyCollection[DynamicComponent.CommonProperties.DynamicColumnLinage].Value == 
                            inputColumn.LineageID)
                        {
                            output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        }
                    }
                }
                
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }
        }
    }
}

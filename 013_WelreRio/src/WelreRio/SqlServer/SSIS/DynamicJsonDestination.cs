/*
 * Wires dynamic columns into the input of a destination and ties each one to an external metadata
 * column. Setup clears the cached format flag, so the first AddColumn after it recomputes the flag
 * from the input's existing external columns. When the flag is set, each added column is matched
 * by name to an existing external column. When it is not set, a new external column is created
 * with the dynamic column's type.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.VSTAHosting;
using System.Web;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicJsonDestination : DynamicCompositeDestination
        {
            #region Constructor

            /// <summary>
            /// Passes every argument unchanged to DynamicCompositeDestination and adds no state of
            /// its own.
            /// </summary>
            public DynamicJsonDestination(
            MainPipe dataFlowTask,
            IDTSConnections100 connections,
            IDTSVariableDispenser100 variableDispenser,
            IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log,
            DynamicComponentProperties dynamicComponentProperties)
            : base(dataFlowTask, connections, variableDispenser, componentEvents, log, dynamicComponentProperties)
            {
            }

            #endregion

            public override void Setup()
            {
                // Setting the flag to null makes the next AddColumn re-read the external metadata,
                // instead of reusing a decision made for an earlier schema.
                _jsonArrayFormat = null; // Force refresh on Setup
                base.Setup();
            }

            protected override void AddColumn(IDTSInput100 input, string name)
            {
                // Check if external metadata already exists
                if (!_jsonArrayFormat.HasValue)
                {
                    IDTSExternalMetadataColumnCollection100 externalMetadataColumnCollection = input.ExternalMetadataColumnCollection;
                    // Fixed-schema mode holds when external columns exist and they are not just
                    // the lone "Reference" placeholder. With no external columns the result is
                    // false, and with only "Reference" it is false. A single column named "Id", or
                    // any two columns, gives true.
                    _jsonArrayFormat = externalMetadataColumnCollection.Count > 0 && (externalMetadataColumnCollection.Count != 1 || !(externalMetadataColumnCollection[0].Name == "Reference"));
                }

                // Add column
                string mappedName = GetMappedName(input, name);
                IDTSOutputColumn100 dynamicColumn = GetDynamicColumns(input.ID).Get(name);
                IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READONLY);
                // The input column is renamed to the mapped name so that the lookup by name below
                // finds the matching external column.
                inputColumn.Name = mappedName;

                // Configure
                if (_jsonArrayFormat.Value)
                {
                    IDTSExternalMetadataColumn100 externalMetadataColumn = input.ExternalMetadataColumnCollection.FindByName(mappedName);
                    // A mapped name with no external column of that name is left unlinked.
                    if (externalMetadataColumn != null)
                    {
                        // If another input column already points at this external column, its link
                        // is cleared, so only the new input column refers to it.
                        if (externalMetadataColumn.MappedColumnID != 0)
                            input.InputColumnCollection.GetObjectByID(externalMetadataColumn.MappedColumnID).ExternalMetadataColumnID = 0;
                        // The link is written on both sides: the external column records the input
                        // column's ID and the input column records the external column's ID.
                        externalMetadataColumn.MappedColumnID = inputColumn.ID;
                        inputColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                    }
                }
                else
                {
                    // No fixed schema exists, so an external column is created that copies the
                    // dynamic column's data type, length, precision and scale, and the two are
                    // linked both ways.
                    IDTSExternalMetadataColumn100 externalMetadataColumn = input.ExternalMetadataColumnCollection.New();
                    externalMetadataColumn.Name = mappedName;
                    externalMetadataColumn.DataType = dynamicColumn.DataType;
                    externalMetadataColumn.Length = dynamicColumn.Length;
                    externalMetadataColumn.Precision = dynamicColumn.Precision;
                    externalMetadataColumn.Scale = dynamicColumn.Scale;
                    externalMetadataColumn.MappedColumnID = inputColumn.ID;
                    inputColumn.ExternalMetadataColumnID = externalMetadataColumn.ID;
                }
            }
        }
    }
}

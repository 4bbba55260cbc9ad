/*
 * Base class for destinations that map dynamic columns onto the external columns of a standard
 * destination. The constructor settles the mandatory-mapping mode, and List mode also loads the
 * required destination columns. Setup does its work only when dynamic columns exist. It saves the
 * current mappings of the input columns and reinitializes the wrapped component's metadata while
 * its connections are held. It then restores those mappings by name, maps each dynamic column, and
 * finally checks the mandatory mappings.
 */
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.VSTAHosting;
using System.Data.OleDb;


namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal abstract partial class DynamicMappingsDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// The mandatory-mapping mode, set once in the constructor.
            /// </summary>
            private MandatoryMappingTypes forceMandatoryMappings;
            /// <summary>
            /// Loaded only in List mode; in every other mode it stays null.
            /// </summary>
            private System.Collections.ArrayList destinationColumns;

            #region Constructor

            public DynamicMappingsDestination(
            MainPipe dataFlowTask,
            IDTSConnections100 connections,
            IDTSVariableDispenser100 variableDispenser,
            IDTSComponentEvents100 componentEvents,
            IDTSLogging100 log,
            DynamicComponentProperties dynamicComponentProperties)
            : base(dataFlowTask, connections, variableDispenser, componentEvents, log, dynamicComponentProperties)
            {
                // ForceMandatoryMappingsBool gives Source when true and None when false.
                // MandatoryMapping, when present, overrides it because it is read second.
                if (HasProperty(Consts.ForceMandatoryMappingsBool))
                    forceMandatoryMappings = ((bool)GetProperty(Consts.ForceMandatoryMappingsBool)) ? MandatoryMappingTypes.Source : MandatoryMappingTypes.None;
                if (HasProperty(Consts.MandatoryMapping))
                    forceMandatoryMappings = (MandatoryMappingTypes)GetProperty(Consts.MandatoryMapping);
                if (forceMandatoryMappings == MandatoryMappingTypes.List)
                    destinationColumns = GetMandatoryMappingList();
            }
            #endregion

            #region Methods

            public override void Setup()
            {
                // With no dynamic columns, the standard destination is left exactly as configured.
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Remove the column from the componentwhen setup is called on the standard destination.

                RemoveThunk();

                // Log the component properties
                foreach (IDTSCustomProperty100 customProperty in ComponentMetaData.CustomPropertyCollection)
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, customProperty.Name, customProperty.Value));

                IDTSInput100 input = GetInput();

                // Keys are input column names and values are external column names, or null for an
                // input column that has no external mapping.
                System.Collections.Hashtable mapList = GetExistingColumns(input);

                Microsoft.SqlServer.Dts.Pipeline.Wrapper.CManagedComponentWrapper instance = ComponentMetaData.Instantiate();
                InitializeConnections();
                // Connections are acquired before ReinitializeMetaData and released in finally,
                // even when reinitialization fails.
                instance.AcquireConnections(null);
                try
                {
                    instance.ReinitializeMetaData();
                }
                catch (System.Runtime.InteropServices.COMException e)
                {
                    bool stop = false;
                    // A COM failure is first reported through FireError and then rethrown, wrapped
                    // with the component name.
                    ErrorSupport.FireError(e.ErrorCode, out stop);
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, Utils.GetExceptionMessage(e, null)), e);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, e.Message), e);
                }
                finally
                {
                    instance.ReleaseConnections();

                    CloseConnections();
                }

                // Add MappedColumn IDs again after ReinitializeMetadata

                foreach (DictionaryEntry mapping in mapList)
                {
                    IDTSInputColumn100 inputColumn = UseStaticColumn((string)mapping.Key);

                    if (mapping.Value != null)
                    {
                        IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.FindByName((string)mapping.Value);
                        // A saved mapping whose external column no longer exists after
                        // reinitialization stops Setup.
                        if (externalColumn == null)
                            throw new Exception(string.Format(Res.DataFlowTaskPlus.ExternalColumnNotFound_1P, mapping.Value));
                        inputColumn.ExternalMetadataColumnID = externalColumn.ID;
                    }
                }
                // Map the dynamic columns
                foreach (IDTSOutputColumn100 dynamicColumn in dynamicColumns)
                {
                    try
                    {
                        // Add column
                        MapColumn(dynamicColumn.Name);
                    }
                    catch (Exception ex)
                    {
                        // The wrapped error names the input and the dynamic column whose mapping
                        // failed.
                        throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedColumnInitialize_3P, input.Name, dynamicColumn.Name, ex.Message), ex);
                    }
                }

                // A warning, not an error, so that a destination with nothing mapped can still
                // run.
                if (input.InputColumnCollection.Count == 0)
                    FireWarning(string.Format(Res.DataFlowTaskPlus.NoInputColumnsMapped_1P, input.Name));

                // Runs last, after both the static and the dynamic mappings are in place.
                CheckMandatoryMapping();
            }
            #endregion
        }
    }
}

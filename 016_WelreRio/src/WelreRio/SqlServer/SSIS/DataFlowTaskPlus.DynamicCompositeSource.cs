/*
 * Rebuilds the columns of a multi-output source at run time and remembers, per output, which
 * columns it added so they can be removed later. SetupThunk gives each attached output that has no
 * columns a single boolean column named Consts.RemoveColumn, and mirrors it on the error output
 * for the main output. Setup removes that column, snapshots each attached output's columns, and
 * calls ReinitializeMetadata. It then stores the newly appeared, filtered column names with
 * SetSourceColumns. Restore reads those lists back by output ID, removes each listed column and
 * empties the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal abstract class DynamicCompositeSource : DynamicSourceComponent
        {
            public DynamicCompositeSource(MainPipe instance, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(instance, connections, dispenser, events, log, properties)
            {
            }

            /// <summary>
            /// Logs every custom property with its value before changing the metadata.
            /// </summary>
            public override void Setup()
            {
                foreach (IDTSCustomProperty100 custProp in ComponentMetaData.CustomPropertyCollection)
                    WriteLog(String.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, custProp.Name, custProp.Value));

                // The temporary boolean column is removed first so it is neither captured in the
                // snapshot nor left next to the real columns.
                int outputCount = ComponentMetaData.OutputCollection.Count;
                for (int i = 0; i < outputCount; i++)
                {
                    IDTSOutput100 output = ComponentMetaData.OutputCollection[i];
                    if (output.IsAttached && output.OutputColumnCollection.FindByName(Consts.RemoveColumn) != null)
                        RemoveColumn(output, Consts.RemoveColumn);
                }

                // Keyed by output ID. Holds the columns present before reinitialization, so the
                // difference taken afterwards contains only the columns that ReinitializeMetadata
                // added.
                Dictionary<int, Hashtable> existingColumns = new Dictionary<int, Hashtable>();
                for (int i = 0; i < outputCount; i++)
                {
                    IDTSOutput100 output = ComponentMetaData.OutputCollection[i];
                    if (!output.IsAttached)
                        continue;

                    existingColumns[output.ID] = GetExistingColumns(output.OutputColumnCollection);
                }

                ReinitializeMetadata();

                // The count is read again because ReinitializeMetadata can change the output
                // collection.
                outputCount = ComponentMetaData.OutputCollection.Count;
                for (int i = 0; i < outputCount; i++)
                {
                    IDTSOutput100 output = ComponentMetaData.OutputCollection[i];
                    if (!output.IsAttached)
                        continue;

                    // Every column of the output, old or new, gets its row disposition and is
                    // reported through OnColumnAdded. Only the difference is recorded as
                    // removable.
                    int columnCount = output.OutputColumnCollection.Count;
                    string[] columns = new string[columnCount];
                    for (int j = 0; j < columnCount; j++)
                    {
                        IDTSOutputColumn100 col = output.OutputColumnCollection[j];
                        columns[j] = col.Name;

                        SetOutputColumnRowDisposition(col);

                        OnColumnAdded(output.Name, col);
                    }

                    // Names in the current list but not in the snapshot are the candidates.
                    // FilterSource narrows them, and the result becomes this output's list for
                    // Restore.
                    string[] diffColumns = GetDifference(columns, existingColumns[output.ID]);
                    string[] filteredColumns = FilterSource(diffColumns);
                    SetSourceColumns(output.ID, filteredColumns);
                }
            }

            /// <summary>
            /// Returns true only if at least one output received the boolean column. An output that
            /// already has columns is left alone.
            /// </summary>
            public override bool SetupThunk()
            {
                bool changed = false;
                IDTSOutput100 output = GetOutput();
                IDTSOutput100 errorOutput = GetErrorOutput();

                foreach (IDTSOutput100 sourceOutput in ComponentMetaData.OutputCollection)
                {
                    if (sourceOutput.IsAttached && sourceOutput.OutputColumnCollection.Count == 0)
                    {
                        changed = true;

                        AddColumn(sourceOutput, Consts.RemoveColumn);
                        SetColumnType(sourceOutput, Consts.RemoveColumn, DataType.DT_BOOL, 0, 0, 0, 0);

                        // The error output gets its own matching boolean column only when the
                        // empty output is the main output and an error output exists.
                        if (sourceOutput.ID == output.ID && errorOutput != null)
                        {
                            IDTSOutputColumn100 outputCol = errorOutput.OutputColumnCollection.New();
                            outputCol.Name = Consts.RemoveColumn;
                            outputCol.SetDataTypeProperties(DataType.DT_BOOL, 0, 0, 0, 0);
                        }
                    }
                }

                return changed;
            }

            /// <summary>
            /// Removes only the names recorded by Setup, so columns that existed before
            /// ReinitializeMetadata survive.
            /// </summary>
            protected override void Restore()
            {
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                        continue;

                    string[] columns = GetSourceColumns(output.ID);
                    int columnCount = columns.Length;
                    for (int i = 0; i < columnCount; i++)
                    {
                        string name = columns[i];
                        // A failure is rethrown with the output and column names, keeping the
                        // original exception as the inner exception.
                        try
                        {
                            RemoveColumn(output, name);
                        }
                        catch (Exception exc)
                        {
                            throw new Exception(String.Format(Res.DataFlowTaskPlus.FailedToRemoveColumn_2P, output.Name, name), exc);
                        }

                        WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, output.Name, name));
                    }

                    // Clearing the list makes a second Restore remove nothing for this output.
                    SetSourceColumns(output.ID, new string[0]);
                }
            }
        }
    }
}

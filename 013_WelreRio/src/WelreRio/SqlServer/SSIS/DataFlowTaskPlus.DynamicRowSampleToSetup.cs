/*
 * Defines nested pipeline wrappers inside DataFlowTaskPlus that reshape SSIS component metadata
 * when columns are added or removed at run time, together with DynamicSetup, which walks the
 * data-flow graph to drive them. DynamicSetup takes the configured dynamic components, picks those
 * with no inputs as sources and those with no attached outputs as targets, and enumerates routes
 * between every source/target pair. Route steps are grouped into ordered levels, and each level is
 * processed in turn: wrappers are created and set up, then columns are propagated downstream. A
 * single Hashtable of dynamic columns keyed by output ID passes from wrapper to wrapper, so each
 * one sees what upstream ones added. Wrappers built in normal mode are kept so Dispose can release
 * them in reverse creation order.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
	{
		internal sealed partial class DynamicRowSample : DynamicTransformComponent
		{
			/// <summary>
			/// Looks up the named dynamic column and binds it to this component's input. For every
			/// output it then creates a same-named output column that copies the input column's
			/// type, length, precision, scale and code page. It records the new column in the
			/// shared dynamic-column table for that output and tags it with a custom property
			/// holding the input column's lineage ID, which RemoveColumn later matches on.
			/// </summary>
			public override void AddColumn(string columnName)
			{
				IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(columnName);
				IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn);
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					IDTSOutputColumn100 outputColumn = item.OutputColumnCollection.New();
					outputColumn.Name = dynamicColumn.Name;
					outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);

					// The shared table may have no entry yet for an output that has not received
					// columns; one is created on demand so downstream components find it.
					DynamicComponent.ListColumns listColumns = (DynamicComponent.ListColumns)base.DynamicColumns[item.ID];
					if (listColumns == null)
					{
						listColumns = new DynamicComponent.ListColumns();
						base.DynamicColumns[item.ID] = listColumns;
					}
					listColumns.Add(outputColumn);
					IDTSCustomProperty100 property = outputColumn.CustomPropertyCollection.New();
					property.Name = global::AEeio.Gx7Ro.S(183709206);
					property.Value = inputColumn.LineageID;
					OnColumnAdded(item.Name, outputColumn);
				}
			}

			/// <summary>
			/// Removes every output column whose tag property equals the input column's lineage ID,
			/// then removes the input column itself.
			/// </summary>
			public override void RemoveColumn(string columnName)
			{
				IDTSInput100 input = GetInput();
				IDTSInputColumn100 inputColumn = input.InputColumnCollection[columnName];
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					// Iterates backwards so that removing a column does not shift the positions of
					// columns still to be checked.
					for (int i = item.OutputColumnCollection.Count - 1; i >= 0; i--)
					{
						IDTSOutputColumn100 outputColumn = item.OutputColumnCollection[i];
						// Every output column is expected to carry the custom property written by
						// AddColumn and to hold an int there, since the lookup and cast are
						// unguarded.
						if ((int)outputColumn.CustomPropertyCollection[global::AEeio.Gx7Ro.S(183709206)].Value == inputColumn.LineageID)
						{
							item.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
						}
					}
				}
				// The input column is removed only after the output columns tagged with its
				// lineage ID are gone, while its LineageID is still readable.
				input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
			}
		}
		/// <summary>
		/// Concrete destination wrapper; all behaviour comes from DynamicDbDestination, to which it
		/// passes its constructor arguments unchanged.
		/// </summary>
		internal sealed class DynamicSQLDestination : DynamicDbDestination
		{
			public const string Clsid = "{E6CBD480-2E7E-4419-A475-07A015FA2FF6}";
			public DynamicSQLDestination(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}
		}
		/// <summary>
		/// Source wrapper whose attached non-error outputs all share one column set. Every add,
		/// remove or type change is applied to each of those outputs and then to the error output,
		/// if there is one.
		/// </summary>
		internal abstract class DynamicSameSchemaOutputsSource : DynamicDbSource
		{
			/// <summary>
			/// Placeholder columns are removed first so that rebuilding the outputs does not carry
			/// them into the source column lists.
			/// </summary>
			public override void Setup()
			{
				RemoveThunk();
				AddOutputColumns();
			}

			/// <summary>
			/// Gives every attached non-error output that has no columns a boolean placeholder
			/// column. If any placeholder was added, the error output gets the same column (created
			/// only when absent) so the schemas stay aligned. Returns true when at least one
			/// placeholder was added.
			/// </summary>
			public override bool SetupThunk()
			{
				bool thunk = false;
				foreach (IDTSOutput100 output in GetAllOutputs())
				{
					if (output.OutputColumnCollection.Count <= 0)
					{
						thunk = true;
						AddOutputColumnLocal(output, "Thunk_ErrorCodeAndColumn");
						SetOutputColumnType(output, "Thunk_ErrorCodeAndColumn", DataType.DT_BOOL, 0, 0, 0, 0);
					}
				}
				if (thunk)
				{
					IDTSOutput100 errorOutput = GetErrorOutput();
					if (errorOutput != null)
					{
						// GetOutputColumn returns null instead of throwing, so the error output
						// ends up with at most one placeholder column.
						if (GetOutputColumn(errorOutput, "Thunk_ErrorCodeAndColumn") == null)
						{
							AddOutputColumnLocal(errorOutput, "Thunk_ErrorCodeAndColumn");
						}
						SetOutputColumnType(errorOutput, "Thunk_ErrorCodeAndColumn", DataType.DT_BOOL, 0, 0, 0, 0);
					}
				}
				return thunk;
			}

			public override void SetColumnType(string columnName, DataType dataType, int length, int precision, int scale, int codePage)
			{
				foreach (IDTSOutput100 output in GetAllOutputs())
				{
					SetOutputColumnType(output, columnName, dataType, length, precision, scale, codePage);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					SetOutputColumnType(errorOutput, columnName, dataType, length, precision, scale, codePage);
				}
			}

			public override void AddColumn(string columnName)
			{
				foreach (IDTSOutput100 output in GetAllOutputs())
				{
					AddOutputColumnLocal(output, columnName);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					AddOutputColumnLocal(errorOutput, columnName);
				}
			}

			public override void RemoveColumn(string columnName)
			{
				foreach (IDTSOutput100 output in GetAllOutputs())
				{
					RemoveOutputColumn(output, columnName);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					RemoveOutputColumn(errorOutput, columnName);
				}
			}

			protected DynamicSameSchemaOutputsSource(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}

			/// <summary>
			/// Undoes what Setup added. It gathers the recorded source column names of all outputs
			/// and the error output, removes each name once (RemoveColumn already fans out to every
			/// output), logs each removal, then empties every output's list.
			/// </summary>
			protected override void Restore()
			{
				List<IDTSOutput100> allOutputs = GetAllOutputs();
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					allOutputs.Add(errorOutput);
				}
				// Case-insensitive, so names such as "Id" and "ID" recorded on different outputs
				// count as one column and are removed once.
				HashSet<string> collector = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (IDTSOutput100 output in allOutputs)
				{
					string[] sourceColumns = GetSourceColumns(output.ID);
					if (sourceColumns == null)
					{
						continue;
					}
					foreach (string value in sourceColumns)
					{
						collector.Add(value);
					}
				}
				foreach (string columnName in collector)
				{
					RemoveColumn(columnName);
					WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, ComponentMetaData.Name, columnName));
				}
				// Empty lists are stored so that a second Restore finds nothing to remove.
				foreach (IDTSOutput100 output in allOutputs)
				{
					SetSourceColumns(output.ID, new string[0]);
				}
			}

			/// <summary>
			/// Snapshots the existing column names of each output before the metadata is rebuilt.
			/// Afterwards every column is given its row disposition and reported, and only names
			/// absent from the snapshot (passed through GetDifference and FilterSource) are stored
			/// as that output's source columns.
			/// </summary>
			private void AddOutputColumns()
			{
				Hashtable existingColumns = new Hashtable();
				foreach (IDTSOutput100 output in GetAllOutputs())
				{
					existingColumns[output.ID] = GetExistingColumns(output.OutputColumnCollection);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					existingColumns[errorOutput.ID] = GetExistingColumns(errorOutput.OutputColumnCollection);
				}
				ReintializeOutputs();
				foreach (IDTSOutput100 output in GetAllOutputs())
				{
					int count = output.OutputColumnCollection.Count;
					string[] columnNames = new string[count];
					for (int i = 0; i < count; i++)
					{
						IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
						columnNames[i] = outputColumn.Name;
						SetOutputColumnRowDisposition(outputColumn);
						OnColumnAdded(output.Name, outputColumn);
					}
					// An output with no snapshot, such as one that became attached during
					// reinitialization, gets an empty case-insensitive table, so all its columns
					// count as new.
					Hashtable existing = (Hashtable)existingColumns[output.ID] ?? new Hashtable(StringComparer.OrdinalIgnoreCase);
					string[] sourceColumns = FilterSource(GetDifference(columnNames, existing));
					SetSourceColumns(output.ID, sourceColumns);
				}
				if (errorOutput != null)
				{
					ArrayList errorColumnNames = new ArrayList();
					foreach (IDTSOutputColumn100 column in errorOutput.OutputColumnCollection)
					{
						// Columns with non-zero SpecialFlags are the error output's built-in error
						// columns, so they are left out of the comparison.
						if (column.SpecialFlags == 0)
						{
							errorColumnNames.Add(column.Name);
						}
					}
					Hashtable existing = (Hashtable)existingColumns[errorOutput.ID] ?? new Hashtable(StringComparer.OrdinalIgnoreCase);
					string[] sourceColumns = FilterSource(GetDifference((string[])errorColumnNames.ToArray(typeof(string)), existing));
					SetSourceColumns(errorOutput.ID, sourceColumns);
				}
			}

			/// <summary>
			/// Logs each custom property of the component before the metadata is rebuilt, so the
			/// log shows the settings that produced the new columns.
			/// </summary>
			private void ReintializeOutputs()
			{
				foreach (IDTSCustomProperty100 customProperty in ComponentMetaData.CustomPropertyCollection)
				{
					WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, customProperty.Name, customProperty.Value));
				}
				ReinitializeMetadata();
			}

			/// <summary>
			/// Returns a fresh list of attached, non-error outputs; callers handle the error output
			/// separately, and Restore may append to the list safely.
			/// </summary>
			private List<IDTSOutput100> GetAllOutputs()
			{
				List<IDTSOutput100> list = new List<IDTSOutput100>();
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					if (!item.IsErrorOut && item.IsAttached)
					{
						list.Add(item);
					}
				}
				return list;
			}

			/// <summary>
			/// When the output uses external metadata, a matching external column is created first
			/// and linked by ID. Row disposition and the ColumnAdded notification are applied only
			/// to non-error outputs.
			/// </summary>
			private void AddOutputColumnLocal(IDTSOutput100 output, string columnName)
			{
				IDTSExternalMetadataColumn100 externalColumn = null;
				if (output.ExternalMetadataColumnCollection.IsUsed)
				{
					externalColumn = output.ExternalMetadataColumnCollection.New();
					externalColumn.Name = columnName;
				}
				IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
				outputColumn.Name = columnName;
				if (externalColumn != null)
				{
					outputColumn.ExternalMetadataColumnID = externalColumn.ID;
				}
				if (!output.IsErrorOut)
				{
					SetOutputColumnRowDisposition(outputColumn);
					OnColumnAdded(output.Name, outputColumn);
				}
			}

			/// <summary>
			/// Sets the type on the output column and, if the column is linked to an external
			/// metadata column (a non-zero ID), copies the same type properties there so both stay
			/// in step.
			/// </summary>
			private void SetOutputColumnType(IDTSOutput100 output, string columnName, DataType dataType, int length, int precision, int scale, int codePage)
			{
				IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[columnName];
				outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
				if (outputColumn.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
					externalColumn.DataType = dataType;
					externalColumn.Length = length;
					externalColumn.Precision = precision;
					externalColumn.Scale = scale;
					externalColumn.CodePage = codePage;
				}
			}

			/// <summary>
			/// Turns any failed lookup by name into null, which lets callers test for a column's
			/// presence.
			/// </summary>
			private IDTSOutputColumn100 GetOutputColumn(IDTSOutput100 output, string columnName)
			{
				try
				{
					return output.OutputColumnCollection[columnName];
				}
				catch
				{
					return null;
				}
			}

			/// <summary>
			/// A missing column is a no-op. A linked external column is removed by ID; an unlinked
			/// one on a non-error output that uses external metadata is removed by name. The output
			/// column is removed last.
			/// </summary>
			private void RemoveOutputColumn(IDTSOutput100 output, string columnName)
			{
				IDTSOutputColumn100 outputColumn = GetOutputColumn(output, columnName);
				if (outputColumn != null)
				{
					if (outputColumn.ExternalMetadataColumnID != 0)
					{
						output.ExternalMetadataColumnCollection.RemoveObjectByID(outputColumn.ExternalMetadataColumnID);
					}
					else if (!output.IsErrorOut && output.ExternalMetadataColumnCollection.IsUsed)
					{
						output.ExternalMetadataColumnCollection.RemoveObjectByIndex(columnName);
					}
					output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
				}
			}
		}
		/// <summary>
		/// Concrete script wrapper; Clsid holds a type name string rather than a GUID.
		/// </summary>
		internal sealed class DynamicScriptComponent : DynamicScriptComponentBase
		{
			public const string Clsid = "WelreRio.SqlServer.SSIS.ScriptComponentHostPlus";
			public DynamicScriptComponent(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}
		}
		/// <summary>
		/// Transform wrapper in which upstream dynamic columns enter through the inputs as
		/// read/write columns. New output columns are found by comparing column IDs before and
		/// after the metadata is reinitialized.
		/// </summary>
		internal abstract class DynamicScriptComponentBase : DynamicTransformComponent
		{
			public DynamicScriptComponentBase(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}

			public override void Setup()
			{
				RemoveThunk();
				// Upstream dynamic columns are marked read/write on each input before
				// reinitialization so that they are part of the rebuilt metadata.
				foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
				{
					DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
					if (dynamicColumns.Count != 0)
					{
						foreach (IDTSOutputColumn100 dynamicColumn in dynamicColumns)
						{
							UseDynamicColumn(dynamicColumn, input, DTSUsageType.UT_READWRITE);
						}
					}
				}
				// Column IDs of attached outputs are stored as keys with null values; only key
				// membership is checked later.
				Hashtable existingColumnIds = new Hashtable();
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (output.IsAttached)
					{
						Hashtable columnIds = new Hashtable();
						foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
						{
							columnIds[column.ID] = null;
						}
						existingColumnIds[output.ID] = columnIds;
					}
				}
				ReinitializeMetadata();
				// After reinitialization, dynamic columns are rebound to the input's external
				// metadata columns with matching names; names with no dynamic column are left
				// alone.
				foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
				{
					DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
					if (dynamicColumns.Count != 0)
					{
						foreach (IDTSExternalMetadataColumn100 externalColumn in input.ExternalMetadataColumnCollection)
						{
							IDTSOutputColumn100 outputColumn = dynamicColumns.Find(externalColumn.Name);
							if (outputColumn != null)
							{
								UseDynamicColumn(outputColumn, input, DTSUsageType.UT_READWRITE).ExternalMetadataColumnID = externalColumn.ID;
							}
						}
					}
				}
				// Columns whose IDs were not in the snapshot become this output's dynamic columns
				// and replace any earlier entry. Example: an output with IDs 10 and 11 before and
				// 10, 11 and 15 after lists only column 15.
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (output.IsAttached)
					{
						Hashtable columnIds = (Hashtable)existingColumnIds[output.ID];
						DynamicComponent.ListColumns listColumns = new DynamicComponent.ListColumns();
						foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
						{
							if (!columnIds.Contains(column.ID))
							{
								listColumns.Add(column);
							}
						}
						base.DynamicColumns[output.ID] = listColumns;
					}
				}
			}

			/// <summary>
			/// For each input, removes the input column whose lineage ID equals each dynamic
			/// column's ID, then rebuilds the metadata without them.
			/// </summary>
			protected override void Restore()
			{
				foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
				{
					DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
					foreach (IDTSOutputColumn100 dynamicColumn in dynamicColumns)
					{
						IDTSInputColumn100 inputColumnByLineageID = input.InputColumnCollection.GetInputColumnByLineageID(dynamicColumn.ID);
						input.InputColumnCollection.RemoveObjectByID(inputColumnByLineageID.ID);
					}
				}
				ReinitializeMetadata();
			}

			/// <summary>
			/// For each asynchronous output (SynchronousInputID 0) that has a column with the fixed
			/// name, that column becomes the output's only dynamic column. A failed lookup is
			/// swallowed and the output skipped. Returns true when at least one output had the
			/// column.
			/// </summary>
			public override bool SetupThunk()
			{
				bool result = false;
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					if (item.SynchronousInputID == 0)
					{
						try
						{
							IDTSOutputColumn100 outputColumn = item.OutputColumnCollection[global::AEeio.Gx7Ro.S(183709342)];
							result = true;
							DynamicComponent.ListColumns listColumns = new DynamicComponent.ListColumns();
							listColumns.Add(outputColumn);
							base.DynamicColumns[item.ID] = listColumns;
						}
						catch
						{
						}
					}
				}
				return result;
			}

			/// <summary>
			/// No per-name handling; this wrapper's columns are rebuilt as a whole in Setup and
			/// Restore.
			/// </summary>
			public override void AddColumn(string columnName)
			{
			}

			public override void RemoveColumn(string columnName)
			{
			}
		}
		internal sealed partial class DynamicSetup : IDisposable
		{
			private DataFlowTaskPlus dataFlowPlusImpl;
			private IDTSConnections100 connections;
			private IDTSVariableDispenser100 dispenser;
			private IDTSComponentEvents100 events;
			private IDTSLogging100 logging;
			/// <summary>
			/// Wrappers created by Setup; Dispose releases them.
			/// </summary>
			private ArrayList dynamicComponents = new ArrayList();
			/// <summary>
			/// Method invoked through reflection on COM_dts whenever a wrapper reports an added
			/// column; when it is null, those notifications are dropped.
			/// </summary>
			private MethodInfo addRowColumnPropertyMethod;
			/// <summary>
			/// Recreated at the start of each GetPathsToFollow call.
			/// </summary>
			private Dictionary<int, int> pathVisitsCollection;

			public DynamicSetup(DataFlowTaskPlus dataFlowPlusImpl, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging)
			{
				this.dataFlowPlusImpl = dataFlowPlusImpl;
				this.connections = connections;
				this.dispenser = dispenser;
				this.events = events;
				this.logging = logging;
				InitializeColumnPropertyMethod();
			}

			public void Setup()
			{
				dynamicComponents = CreateDynamicComponents(bThunkMode: false);
			}

			/// <summary>
			/// Builds wrappers only so they can add placeholder columns; the returned list is not
			/// stored in dynamicComponents.
			/// </summary>
			public void SetupThunks()
			{
				CreateDynamicComponents(bThunkMode: true);
			}

			/// <summary>
			/// Disposes in reverse creation order, then clears the list so a second call does
			/// nothing.
			/// </summary>
			public void Dispose()
			{
				for (int i = dynamicComponents.Count - 1; i >= 0; i--)
				{
					((IDisposable)dynamicComponents[i]).Dispose();
				}
				dynamicComponents.Clear();
			}

			/// <summary>
			/// Does nothing without a logging sink; both the start and end time are the current
			/// time.
			/// </summary>
			private void WriteLog(string text)
			{
				if (logging != null)
				{
					byte[] dataCode = null;
					logging.Log(global::AEeio.Gx7Ro.S(183709617), null, null, null, null, null, text, DateTime.Now, DateTime.Now, 0, ref dataCode);
				}
			}

			/// <summary>
			/// Returns an empty list when no dynamic components are configured or when no source or
			/// no target is found. Otherwise it processes the route levels in order: wrappers for
			/// the dynamic components in each level are created and set up, then columns are
			/// propagated for every component in that level before the next level starts.
			/// </summary>
			private ArrayList CreateDynamicComponents(bool bThunkMode)
			{
				ArrayList components = new ArrayList();
				DynamicComponentProperties[] componentProperties = (DynamicComponentProperties[])dataFlowPlusImpl.DynamicComponents;
				if (componentProperties.Length == 0)
				{
					return components;
				}
				ArrayList sources = FindEndComponents(source: true); // componets with no inputs
				ArrayList targets = FindEndComponents(source: false); // componets with no outputs, OR those with inputs and no outputs are connected
				int sourceCount = sources.Count;
				int targetCount = targets.Count;
				if (sourceCount == 0 || targetCount == 0)
				{
					return components;
				}
				// Shared dynamic-column table keyed by output ID; it grows as wrappers add columns
				// and is passed from level to level.
				Hashtable dynamicColumns = new Hashtable();
				// outgoing paths (where the component is a start point) - per component id
				Hashtable outgoingPaths = GetOutgoingPaths();
				// all paths that we have to follow
				ArrayList pathsToFollow = GetPathsToFollow(outgoingPaths, sources, targets);
				int pathCount = pathsToFollow.Count;
				for (int i = 0; i < pathCount; i++)
				{
					Path[] paths = (Path[])pathsToFollow[i];
					Hashtable pathComponents = GetPathComponents(componentProperties, paths);
					foreach (DictionaryEntry entry in pathComponents)
					{
						int componentId = (int)entry.Key;
						DynamicComponentProperties dynamicComponentProperties = (DynamicComponentProperties)entry.Value;
						// A component on a route with no dynamic configuration only forwards the
						// columns it receives.
						if (dynamicComponentProperties == null)
						{
							PropagateColumns(componentId, paths, dynamicColumns);
							continue;
						}
						// A component reached by several routes or levels is set up only once.
						if (ContainsComponent(components, componentId))
						{
							continue;
						}
						WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicComponent dynamicComponent = WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicComponent.Create(dataFlowPlusImpl, connections, dispenser, events, logging, dynamicComponentProperties);
						// Forwards each added column to the reflected method so the host's
						// row/column bookkeeping learns of it.
						dynamicComponent.ColumnAdded += delegate (object sender, DynamicComponent.ColumnAddedEventArgs args)
						{
							if (addRowColumnPropertyMethod != null && dataFlowPlusImpl.COM_dts != null)
							{
								addRowColumnPropertyMethod.Invoke(dataFlowPlusImpl.COM_dts, new object[3]
								{
									args.Component,
									args.IsInput,
									args.Column
								});
							}
						};
						dynamicComponent.SourceInfo += OnSourceInfo;
						dynamicComponent.DynamicColumns = dynamicColumns;
						try
						{
							if (bThunkMode)
							{
								dynamicComponent.SetupThunk();
							}
							else
							{
								dynamicComponent.Setup();
							}
						}
						catch (ApplicationException ex)
						{
							// Only ApplicationException is wrapped, with the component name added
							// to the message; other exceptions pass through unchanged.
							throw new Exception(string.Format(global::AEeio.Gx7Ro.S(183709667), ex.Message, dynamicComponent.ComponentMetaData.Name), ex);
						}
						// The wrapper may replace the shared table, so it is read back to keep
						// later wrappers on the current one.
						dynamicColumns = dynamicComponent.DynamicColumns;
						components.Add(dynamicComponent);
					}
					// Propagation runs after every wrapper in the level is set up, including the
					// ones just created.
					foreach (DictionaryEntry entry in pathComponents)
					{
						int componentId = (int)entry.Key;
						PropagateColumns(componentId, paths, dynamicColumns);
					}
				}
				return components;
			}

			/// <summary>
			/// Only configured dynamic components are considered, and those whose ID is not in the
			/// pipeline are skipped. A target either has no outputs, or has inputs but none of its
			/// outputs attached; a component with no inputs and only unattached outputs is not a
			/// target.
			/// </summary>
			private ArrayList FindEndComponents(bool source)
			{
				ArrayList components = new ArrayList();
				IDTSComponentMetaDataCollection100 componentMetaDataCollection = ((IDTSPipeline100)dataFlowPlusImpl).ComponentMetaDataCollection;
				foreach (DynamicComponentProperties item in (DynamicComponentProperties[])dataFlowPlusImpl.DynamicComponents)
				{
					IDTSComponentMetaData100 component = (IDTSComponentMetaData100)Utils.GetObjectByID(componentMetaDataCollection, (int)item[global::AEeio.Gx7Ro.S(183709206)]);
					if (component == null)
					{
						continue;
					}
					if (source)
					{
						if (component.InputCollection.Count == 0)
						{
							components.Add(item);
						}
						continue;
					}
					if (component.OutputCollection.Count == 0)
					{
						components.Add(item);
						continue;
					}
					if (component.InputCollection.Count > 0)
					{
						bool noOutputAttached = true;
						foreach (IDTSOutput100 output in component.OutputCollection)
						{
							if (output.IsAttached)
							{
								noOutputAttached = false;
								break;
							}
						}
						if (noOutputAttached)
						{
							components.Add(item);
						}
					}
				}
				return components;
			}

			/// <summary>
			/// Maps each component ID in the level to its dynamic properties, or to null when the
			/// component is not configured. Null padding entries are skipped, and repeated IDs
			/// collapse into one key.
			/// </summary>
			private Hashtable GetPathComponents(DynamicComponentProperties[] components, Path[] path)
			{
				Hashtable result = new Hashtable();
				Path[] array = path;
				for (int i = 0; i < array.Length; i++)
				{
					Path section = array[i];
					if (section != null)
					{
						DynamicComponentProperties value = Array.Find(components, (DynamicComponentProperties properties) => (int)properties[global::AEeio.Gx7Ro.S(183709206)] == section.ComponentID);
						result[section.ComponentID] = value;
					}
				}
				return result;
			}

			/// <summary>
			/// Groups all pipeline paths by start component ID; a component with no outgoing path
			/// has no key.
			/// </summary>
			private Hashtable GetOutgoingPaths()
			{
				Hashtable result = new Hashtable();
				foreach (IDTSPath100 path in ((IDTSObjectModel100)dataFlowPlusImpl).PathCollection)
				{
					int startId = path.StartPoint.Component.ID;
					if (!result.Contains(startId))
					{
						result[startId] = new ArrayList();
					}
					((ArrayList)result[startId]).Add(path);
				}
				return result;
			}

			/// <summary>
			/// Sorts sources and targets by component order, then adds each step of every
			/// source-to-target route with a running ordinal that AddPathStep returns. The final
			/// step is passed again with false so the component at the route's end also gets an
			/// entry. Returns one Path array per level.
			/// </summary>
			private ArrayList GetPathsToFollow(Hashtable connectionMap, ArrayList sources, ArrayList targets)
			{
				ArrayList nodes = new ArrayList();
				pathVisitsCollection = new Dictionary<int, int>();
				IComparer cmp = (IComparer)new CompareComponents(GetComponentOrder(connectionMap, sources, targets));
				sources.Sort(cmp);
				targets.Sort(cmp);
				foreach (DynamicComponentProperties source in sources)
				{
					foreach (DynamicComponentProperties target in targets)
					{
						ArrayList routes = FindRoutes(connectionMap, source, target);
						int routeCount = routes.Count;
						for (int j = 0; j < routeCount; j++)
						{
							int ordinal = 0;
							IDTSPath100[] route = (IDTSPath100[])routes[j];
							int routeLength = route.Length;
							for (int k = 0; k < routeLength; k++)
							{
								ordinal = AddPathStep(nodes, ordinal, route[k], true);
								if (k == routeLength - 1)
								{
									AddPathStep(nodes, ordinal, route[k], false);
								}
							}
						}
					}
				}
				int levelCount = nodes.Count;
				for (int l = 0; l < levelCount; l++)
				{
					// Each level is converted to Path[] in place, which is the type
					// CreateDynamicComponents casts to.
					nodes[l] = ((ArrayList)nodes[l]).ToArray(typeof(Path));
				}
				return nodes;
			}

			/// <summary>
			/// Asks FindNextRoute for routes from the source's outgoing paths to the destination,
			/// stopping when none is found or when a route repeats the previous one. Shorter routes
			/// are padded with nulls so their steps line up with the longest one. Example: longest
			/// route steps starting at A, B, C and another starting at A, C become [A, null, C].
			/// </summary>
			private ArrayList FindRoutes(Hashtable paths, DynamicComponentProperties src, DynamicComponentProperties dst)
			{
				ArrayList routes = new ArrayList();
				int srcId = (int)src[global::AEeio.Gx7Ro.S(183709206)];
				int dstId = (int)dst[global::AEeio.Gx7Ro.S(183709206)];
				Hashtable visited = new Hashtable();
				Stack stack = new Stack();
				ArrayList longestRoute = null;
				while (FindNextRoute(paths, visited, stack, (ArrayList)paths[srcId], dstId))
				{
					ArrayList route = new ArrayList((ICollection)stack.ToArray());
					route.Reverse();
					if (routes.Count > 0 && IsSameRoute(route, (ArrayList)routes[routes.Count - 1]))
					{
						break;
					}
					routes.Add(route);
					// The stack is cleared for the next search, while the visited table carries
					// across iterations.
					stack.Clear();
					if (longestRoute == null || longestRoute.Count < route.Count)
					{
						longestRoute = route;
					}
				}
				// When no route was found, longestRoute stays null, but the loop body never runs.
				int count = routes.Count;
				for (int i = 0; i < count; i++)
				{
					ArrayList route = (ArrayList)routes[i];
					// Routes as long as the longest one are left unpadded, even when their steps
					// differ.
					if (route.Count == longestRoute.Count)
					{
						continue;
					}
					for (int j = 0; j < longestRoute.Count && j < route.Count; j++)
					{
						IDTSPath100 longestRouteStep = (IDTSPath100)longestRoute[j];
						IDTSPath100 step = (IDTSPath100)route[j];
						if (longestRouteStep.StartPoint.Component.ID != step.StartPoint.Component.ID)
						{
							route.Insert(j, null);
						}
					}
				}
				for (int k = 0; k < count; k++)
				{
					ArrayList route = (ArrayList)routes[k];
					routes[k] = route.ToArray(typeof(IDTSPath100));
				}
				return routes;
			}
		}
	}
}

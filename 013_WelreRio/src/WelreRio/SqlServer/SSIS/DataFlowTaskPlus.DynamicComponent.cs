/*
 * Wraps an SSIS pipeline component whose columns are added at run time, together with its event
 * argument types, a column list searched by name, a property bag and a multi-input destination
 * subclass. Create reads the component's metadata ID from the property bag, resolves a concrete
 * subclass through a class-ID type cache, and calls that subclass's six-argument constructor. The
 * base class gives subclasses helpers over the live metadata: variable access under dispenser
 * locks, binding connections around ReinitializeMetadata, mapping static and dynamic columns onto
 * inputs, and raising ColumnAdded and SourceInfo. Dynamic column lists are kept in the
 * DynamicColumns hashtable, keyed by input or output ID. In the subclass, Setup maps those lists
 * onto inputs after metadata is reinitialized, SetupThunk gives empty inputs a boolean
 * THUNK_COLUMN, and Restore, which Dispose runs, removes the mapped columns and clears the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using ADODB;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.ManagedMsg;
using System.Runtime.InteropServices.ComTypes;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
	{
		internal abstract partial class DynamicComponent : IDisposable
		{
			/// <summary>
			/// Describes one added column: the metadata of the component that received it, whether
			/// it went to an input (true) or an output, and its name. Only OnColumnAdded builds
			/// these.
			/// </summary>
			public sealed class ColumnAddedEventArgs : System.EventArgs
			{
				private IDTSComponentMetaData100 _component;

				private bool _isInput;

				private string _column;

				public IDTSComponentMetaData100 Component => _component;

				public bool IsInput => _isInput;

				public string Column => _column;

				public ColumnAddedEventArgs(IDTSComponentMetaData100 component, bool isInput, string column)
				{
					_component = component;
					_isInput = isInput;
					_column = column;
				}
			}

			/// <summary>
			/// Output columns are looked up by name without regard to case; Find returns the first
			/// match, so if two names differ only in case the earlier one wins.
			/// </summary>
			public sealed class ListColumns : List<IDTSOutputColumn100>
			{
				public ListColumns()
				{
				}

				/// <summary>
				/// Fills a new list with the entries of another list; later adds or removes on
				/// either list do not change the other.
				/// </summary>
				public ListColumns(ListColumns collection)
					: base(collection)
				{
				}

				/// <summary>
				/// Works like Find, but a missing name throws a resource-formatted exception
				/// instead of returning null, for callers that need the column to exist.
				/// </summary>
				public IDTSOutputColumn100 Get(string name)
				{
					IDTSOutputColumn100 column = Find(name);
					if (column == null)
					{
						throw new System.Exception(string.Format(Res.DataFlowTaskPlus.DynamicColumnNotFound_1P, name));
					}
					return column;
				}

				public bool Exists(string name)
				{
					return Find(name) != null;
				}

				public IDTSOutputColumn100 Find(string name)
				{
					// OrdinalIgnoreCase folds case without culture rules, so "Amount" matches
					// "AMOUNT" whatever the thread culture is.
					return base.Find((IDTSOutputColumn100 it) => it.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
				}
			}

			public delegate void ColumnAddedHandler(object sender, ColumnAddedEventArgs e);

			/// <summary>
			/// Passed to SourceInfo handlers with the ID of the input being asked about;
			/// SourceClsid can be set so a handler can hand a class ID back to whoever called
			/// OnSourceInfo.
			/// </summary>
			public sealed class SourceInfoEventArgs : System.EventArgs
			{
				private string _sourceClsid;

				private int _inputId;

				public int InputId => _inputId;

				public string SourceClsid
				{
					get
					{
						return _sourceClsid;
					}
					set
					{
						_sourceClsid = value;
					}
				}

				public SourceInfoEventArgs(int inputId)
				{
					_inputId = inputId;
				}
			}

			public delegate void SourceInfoHandler(object sender, SourceInfoEventArgs e);

			/// <summary>
			/// ID is the property-bag key that holds the component's metadata ID; ThunkColumn is
			/// the name of the boolean column that SetupThunk adds to empty inputs and that Setup
			/// and RemoveThunk take away.
			/// </summary>
			public static class Consts
			{
				public const string ID = "ID";

				public const int DefaultColumnLen = 250;

				public const string ThunkColumn = "THUNK_COLUMN";

				public const string Object = "DynamicComponent";

				// the column property holding the DynamicComponent that added the column (OnColumnAdded)
				public const string DynamicProperties = "Component";
			}

			/// <summary>
			/// Subscriptions need no lock: the handler is combined with the current chain and
			/// published with CompareExchange, and the loop retries if another thread changed the
			/// field in the meantime, so no concurrent add or remove is lost.
			/// </summary>
			public event ColumnAddedHandler ColumnAdded
			{
				add
				{
					ColumnAddedHandler current = m_columnAddedHandler;
					ColumnAddedHandler previous;
					do
					{
						previous = current;
						ColumnAddedHandler combined = (ColumnAddedHandler)System.Delegate.Combine(previous, value);
						current = System.Threading.Interlocked.CompareExchange(ref m_columnAddedHandler, combined, previous);
					}
					while (current != previous);
				}
				remove
				{
					ColumnAddedHandler current = m_columnAddedHandler;
					ColumnAddedHandler previous;
					do
					{
						previous = current;
						ColumnAddedHandler removed = (ColumnAddedHandler)System.Delegate.Remove(previous, value);
						current = System.Threading.Interlocked.CompareExchange(ref m_columnAddedHandler, removed, previous);
					}
					while (current != previous);
				}
			}

			/// <summary>
			/// Uses the same compare-and-swap loop as ColumnAdded, applied to the SourceInfo
			/// handler field.
			/// </summary>
			public event SourceInfoHandler SourceInfo
			{
				add
				{
					SourceInfoHandler current = m_sourceInfoHandler;
					SourceInfoHandler previous;
					do
					{
						previous = current;
						SourceInfoHandler combined = (SourceInfoHandler)System.Delegate.Combine(previous, value);
						current = System.Threading.Interlocked.CompareExchange(ref m_sourceInfoHandler, combined, previous);
					}
					while (current != previous);
				}
				remove
				{
					SourceInfoHandler current = m_sourceInfoHandler;
					SourceInfoHandler previous;
					do
					{
						previous = current;
						SourceInfoHandler removed = (SourceInfoHandler)System.Delegate.Remove(previous, value);
						current = System.Threading.Interlocked.CompareExchange(ref m_sourceInfoHandler, removed, previous);
					}
					while (current != previous);
				}
			}

			/// <summary>
			/// Dispose only runs Restore, which subclasses implement to undo the column changes
			/// made by Setup and SetupThunk, as DynamicCompositeDestination does below.
			/// </summary>
			public void Dispose()
			{
				Restore();
			}

			/// <summary>
			/// Looks up the metadata whose ID is stored under "ID", turns its class ID into a
			/// DynamicComponent subclass, and invokes that subclass's constructor taking (pipeline,
			/// connections, dispenser, events, logging, properties). An unknown class ID throws,
			/// and a subclass without exactly that constructor signature cannot be created here.
			/// </summary>
			public static DynamicComponent Create(MainPipe metaDataPipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
			{
				string componentClsid = Utils.GetComponentClsid(((IDTSPipeline100)metaDataPipeline).ComponentMetaDataCollection.GetObjectByID((int)properties["ID"]));
				Type classIdType = GetClsidType(componentClsid);
				if ((object)classIdType == null)
				{
					throw new System.Exception(string.Format(Res.DataFlowTaskPlus.ComponentClsidNotFound_1P, componentClsid));
				}
				return (DynamicComponent)classIdType.GetConstructor(new Type[]
				{
					typeof(MainPipe),
					typeof(IDTSConnections100),
					typeof(IDTSVariableDispenser100),
					typeof(IDTSComponentEvents100),
					typeof(IDTSLogging100),
					typeof(DynamicComponentProperties)
				}).Invoke(new object[]
				{
					metaDataPipeline,
					connections,
					variableDispenser,
					events,
					logging,
					properties
				});
			}

			/// <summary>
			/// Returns null when the shared type cache has no type for the class ID; Create turns
			/// that into an exception.
			/// </summary>
			public static Type GetClsidType(string clsid)
			{
				return g_typesCache.FindTypeByClsid(clsid);
			}

			/// <summary>
			/// The first input in the collection is treated as the main one;
			/// DynamicCompositeDestination uses it to decide which input the error output mirrors.
			/// </summary>
			public IDTSInput100 GetInput()
			{
				return ComponentMetaData.InputCollection[0];
			}

			/// <summary>
			/// Returns the first output that is not an error output and is attached, or null; a
			/// detached regular output is skipped even if it is the only one.
			/// </summary>
			public IDTSOutput100 GetOutput()
			{
				IDTSOutput100 result = null;
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (!output.IsErrorOut && output.IsAttached)
					{
						result = output;
						break;
					}
				}
				return result;
			}

			/// <summary>
			/// Unlike GetOutput, this ignores attachment and returns the first error output even
			/// when it is not connected, so callers test IsAttached themselves, as Setup does.
			/// </summary>
			public IDTSOutput100 GetErrorOutput()
			{
				IDTSOutput100 result = null;
				foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
				{
					if (output.IsErrorOut)
					{
						result = output;
						break;
					}
				}
				return result;
			}

			/// <summary>
			/// Re-read from the pipeline in m_instance on every access using the "ID" property, so
			/// each call sees the current metadata, including changes made by earlier calls.
			/// </summary>
			public IDTSComponentMetaData100 ComponentMetaData => ((IDTSPipeline100)m_instance).ComponentMetaDataCollection.GetObjectByID((int)GetProperty("ID"));

			/// <summary>
			/// Resolves the first runtime connection's manager ID against the connections
			/// collection, so the component must declare at least one runtime connection.
			/// </summary>
			protected Microsoft.SqlServer.Dts.Runtime.ConnectionManager ConnectionManager
			{
				get
				{
					string connectionManagerID = ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;
					return Utils.GetConnectionManager(m_connections[connectionManagerID]);
				}
			}

			protected ErrorSupport ErrorSupport => m_errorSupport;

			/// <summary>
			/// Before returning the table, tags with this component every column list stored under
			/// the ID of one of its outputs, through SetDynamicComponent. Lists under other keys
			/// are returned untagged. Restore sets this to null to discard every list.
			/// </summary>
			public virtual Hashtable DynamicColumns
			{
				get
				{
					Hashtable result;
					foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
					{
						if (m_dynamicColumns.Contains(output.ID))
						{
							ListColumns listColumns = m_dynamicColumns[output.ID] as ListColumns;
							if (listColumns != null)
							{
								SetDynamicComponent(listColumns);
							}
						}
					}
					result = m_dynamicColumns;
					return result;
				}
				set
				{
					m_dynamicColumns = value;
				}
			}

			protected IDTSConnections100 Connections => m_connections;

			/// <summary>
			/// Does nothing when no logging interface was supplied. Otherwise prefixes the message
			/// with the component name and stamps it with the current time as both start and end.
			/// </summary>
			protected void WriteLog(string message)
			{
				if (m_log != null)
				{
					message = string.Format("{0}: {1}", ComponentMetaData.Name, message);
					byte[] dataCode = null;
					m_log.Log("Information", null, null, null, null, null, message, System.DateTime.Now, System.DateTime.Now, 0, ref dataCode);
				}
			}

			/// <summary>
			/// Holds a read lock on the one variable only while its value is read. An empty name
			/// yields null without touching the dispenser, and a value whose runtime type is
			/// exactly System.Object is also returned as null. A log entry is written in every
			/// case.
			/// </summary>
			protected object GetVariable(string name)
			{
				object value = null;
				if (!string.IsNullOrEmpty(name))
				{
					IDTSVariables100 ppVariables = null;
					m_dispenser.LockOneForRead(name, ref ppVariables);
					value = ppVariables[name].Value;
					ppVariables.Unlock();
				}
				if (value != null && value.GetType() == typeof(object))
				{
					value = null;
				}
				WriteLog(string.Format(Res.DataFlowTaskPlus.LogGetVariable_2P, name, value));
				return value;
			}

			/// <summary>
			/// Fails up front when the name is empty or the dispenser does not contain it, then
			/// locks that one variable for writing; the finally block unlocks whether or not the
			/// assignment succeeded.
			/// </summary>
			protected void SetVariableValue(string name, object value)
			{
				if (string.IsNullOrEmpty(name) || !m_dispenser.Contains(name))
				{
					throw new System.ArgumentException("Variable '" + name + "' does not exist.");
				}
				IDTSVariables100 ppVariables = default(IDTSVariables100);
				m_dispenser.GetVariables(out ppVariables);
				try
				{
					m_dispenser.LockOneForWrite(name, ref ppVariables);
					ppVariables[name].Value = value;
				}
				catch (System.Exception ex)
				{
					throw ex;
				}
				finally
				{
					ppVariables.Unlock();
				}
			}

			/// <summary>
			/// The key can be either a reference ID or a name, matching what the connections
			/// collection accepts; an absent key returns null instead of throwing.
			/// </summary>
			protected Microsoft.SqlServer.Dts.Runtime.ConnectionManager GetConnectionManager(string refIdOrName)
			{
				Microsoft.SqlServer.Dts.Runtime.ConnectionManager result = null;
				if (m_connections.Contains(refIdOrName))
				{
					result = Utils.GetConnectionManager(m_connections[refIdOrName]);
				}
				return result;
			}

			/// <summary>
			/// Acquiring a file connection manager's connection yields its file path as a string;
			/// if no connection matches the name, GetConnectionManager returns null and this call
			/// throws.
			/// </summary>
			protected string GetFileConnection(string connectionName)
			{
				return (string)GetConnectionManager(connectionName).AcquireConnection(null);
			}

			/// <summary>
			/// Takes either an input or an output column, builds the log line from its name and
			/// type details, and raises ColumnAdded with the current metadata and the column name;
			/// any other object throws. Handlers run before the log line is written.
			/// </summary>
			protected void OnColumnAdded(string component, object col)
			{
				bool isInput = false;
				string ColumnName = string.Empty;
				string text = string.Empty;
				if (col is IDTSInputColumn100)
				{
					isInput = true;
					IDTSInputColumn100 inputColumn = (IDTSInputColumn100)col;
					ColumnName = inputColumn.Name;
					text = string.Format(Res.DataFlowTaskPlus.LogDynamicCol_8P, "input", component, inputColumn.Name, inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
				}
				else if (col is IDTSOutputColumn100)
				{
					IDTSOutputColumn100 outputColumn = (IDTSOutputColumn100)col;
					ColumnName = outputColumn.Name;
					text = string.Format(Res.DataFlowTaskPlus.LogDynamicCol_8P, "output", component, outputColumn.Name, outputColumn.DataType, outputColumn.Length, outputColumn.Precision, outputColumn.Scale, outputColumn.CodePage);
				}
				else
				{
					throw new System.Exception(string.Format(Res.Common.UnhandledType_1P, col));
				}
				if (m_columnAddedHandler != null)
				{
					ColumnAddedHandler columnAddedEvent = m_columnAddedHandler;
					ColumnAddedEventArgs e = new ColumnAddedEventArgs(ComponentMetaData, isInput, ColumnName);
					columnAddedEvent(this, e);
				}
				WriteLog(text);
			}

			/// <summary>
			/// Handlers run synchronously, so any SourceClsid a handler sets is already on e when
			/// this returns.
			/// </summary>
			protected void OnSourceInfo(SourceInfoEventArgs e)
			{
				if (m_sourceInfoHandler != null)
				{
					m_sourceInfoHandler(this, e);
				}
			}

			/// <summary>
			/// Binds each runtime connection that names a manager ID to the matching manager. This
			/// must happen before the wrapper's AcquireConnections, and CloseConnections undoes it.
			/// </summary>
			protected void InitializeConnections()
			{
				foreach (IDTSRuntimeConnection100 item in ComponentMetaData.RuntimeConnectionCollection)
				{
					string connectionManagerID = item.ConnectionManagerID;
					if (!string.IsNullOrEmpty(connectionManagerID))
					{
						item.ConnectionManager = m_connections[connectionManagerID];
					}
				}
			}

			/// <summary>
			/// Clears the manager from every runtime connection, including those
			/// InitializeConnections skipped.
			/// </summary>
			protected void CloseConnections()
			{
				IDTSRuntimeConnectionCollection100 runtimeConnectionCollection = ComponentMetaData.RuntimeConnectionCollection;
				foreach (IDTSRuntimeConnection100 item in runtimeConnectionCollection)
				{
					item.ConnectionManager = null;
				}
			}

			/// <summary>
			/// Any exception from RemoveColumn is swallowed, so this can be called whether or not
			/// SetupThunk added the column.
			/// </summary>
			protected void RemoveThunk()
			{
				try
				{
					RemoveColumn("THUNK_COLUMN");
				}
				catch
				{
				}
			}

			/// <summary>
			/// The lists for the main input are stored under that input's ID, so that ID is passed
			/// as the key here.
			/// </summary>
			protected ListColumns GetDynamicColumns()
			{
				IDTSInput100 input = GetInput();
				return GetDynamicColumns(input.ID);
			}

			/// <summary>
			/// A missing entry throws instead of returning null, so callers can loop over the
			/// result directly. Setup and Restore pass input IDs here.
			/// </summary>
			protected ListColumns GetDynamicColumns(int outputId)
			{
				ListColumns listColumns = (ListColumns)DynamicColumns[outputId];
				if (listColumns == null)
				{
					throw new System.Exception(string.Format(Res.DataFlowTaskPlus.MissingDynamicColumns_1P, outputId));
				}
				return listColumns;
			}

			/// <summary>
			/// ComponentMetaData depends on GetProperty("ID") to find this component in the
			/// pipeline.
			/// </summary>
			protected object GetProperty(string name)
			{
				return this.m_properties[name];
			}

			protected bool HasProperty(string name)
			{
				return this.m_properties.ContainsKey(name);
			}

			protected void AddProperty(string name, object value)
			{
				this.m_properties.Add(name, value);
			}

			/// <summary>
			/// Adds a "Component" custom property holding this object to each column whose property
			/// read throws, treating a failed read as absence. Errors while creating the property
			/// are swallowed so one column cannot stop the rest from being tagged.
			/// </summary>
			protected void SetDynamicComponent(ListColumns columns)
			{
				foreach (IDTSOutputColumn100 column in columns)
				{
					try
					{
						try
						{
							_ = column.CustomPropertyCollection["Component"];
						}
						catch
						{
							IDTSCustomProperty100 property = column.CustomPropertyCollection.New();
							property.Name = "Component";
							property.Value = this;
						}
					}
					catch
					{
					}
				}
			}

			protected void FireWarning(string message)
			{
				m_events.FireWarning(0, ComponentMetaData.Name, message, string.Empty, 0);
			}

			/// <summary>
			/// The dynamic column's ID serves as the lineage ID: setting its usage on the virtual
			/// input creates the input column, which is then fetched by that lineage and reported
			/// through OnColumnAdded.
			/// </summary>
			protected IDTSInputColumn100 UseDynamicColumn(IDTSOutputColumn100 column, IDTSInput100 input, DTSUsageType usage)
			{
				input.GetVirtualInput().SetUsageType(column.ID, usage);
				IDTSInputColumn100 inputColumnByLineageID = input.InputColumnCollection.GetInputColumnByLineageID(column.ID);
				OnColumnAdded(input.Name, inputColumnByLineageID);
				return inputColumnByLineageID;
			}

			protected IDTSInputColumn100 UseDynamicColumn(IDTSOutputColumn100 column)
			{
				return UseDynamicColumn(column, GetInput(), DTSUsageType.UT_READONLY);
			}

			/// <summary>
			/// Maps an upstream column by name through the virtual input. Any failure, including an
			/// unknown name, is replaced by a StaticColumnNotFound exception naming the column.
			/// Unlike UseDynamicColumn, this raises no ColumnAdded event.
			/// </summary>
			protected IDTSInputColumn100 UseStaticColumn(string name, IDTSInput100 input, DTSUsageType usage)
			{
				IDTSInputColumn100 result = null;
				try
				{
					IDTSVirtualInput100 virtualInput = input.GetVirtualInput();
					IDTSVirtualInputColumn100 virtualInputColumn = virtualInput.VirtualInputColumnCollection[name];
					virtualInput.SetUsageType(virtualInputColumn.LineageID, usage);
					result = input.InputColumnCollection.GetInputColumnByLineageID(virtualInputColumn.LineageID);
				}
				catch
				{
					throw new System.Exception(string.Format(Res.DataFlowTaskPlus.StaticColumnNotFound_1P, name));
				}
				return result;
			}

			protected IDTSInputColumn100 UseStaticColumn(string name)
			{
				return UseStaticColumn(name, GetInput(), DTSUsageType.UT_READONLY);
			}

			/// <summary>
			/// The order matters: connections are bound and acquired before ReinitializeMetaData,
			/// and the finally block releases and unbinds them even when reinitialization fails. A
			/// COM failure is first reported through ErrorSupport with its HRESULT. Every failure
			/// is then wrapped in a message naming the component.
			/// </summary>
			protected void ReinitializeMetadata()
			{
				CManagedComponentWrapper instantiate = ComponentMetaData.Instantiate();
				InitializeConnections();
				instantiate.AcquireConnections(null);
				try
				{
					instantiate.ReinitializeMetaData();
				}
				catch (System.Runtime.InteropServices.COMException ex)
				{
					bool pbCancel = false;
					ErrorSupport.FireError(ex.ErrorCode, out pbCancel);
					throw new System.Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, Utils.GetExceptionMessage(ex, null)), ex);
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, ex.Message), ex);
				}
				finally
				{
					instantiate.ReleaseConnections();
					CloseConnections();
				}
			}

			/// <summary>
			/// Files the column under the error output's ID, creating the list on first use, then
			/// raises ColumnAdded for it; the component must have an error output.
			/// </summary>
			protected void AddDynamicErrorColumn(IDTSOutputColumn100 column)
			{
				IDTSOutput100 errorOutput = GetErrorOutput();
				ListColumns listColumns = (ListColumns)DynamicColumns[errorOutput.ID];
				if (listColumns == null)
				{
					listColumns = new ListColumns();
					DynamicColumns[errorOutput.ID] = listColumns;
				}
				listColumns.Add(column);
				OnColumnAdded(errorOutput.Name, column);
			}
		}

		/// <summary>
		/// Property bag for one dynamic component; being serializable is what lets Clone deep-copy
		/// it.
		/// </summary>
		public class DynamicComponentProperties : SerializableDictionary<string, object>, System.ICloneable
		{
			// joins the parts of a hierarchical column name (ComponentHelper.GetLastTwoColumnNameParts splits on it)
			public const string ColumnNameSeparator = ".";

			public DynamicComponentProperties()
			{
			}

			/// <summary>
			/// Copies by a round trip: the bag is serialized into a throwaway "prop" element and
			/// deserialized as the same runtime type, giving a new bag rather than a shared
			/// reference.
			/// </summary>
			public object Clone()
			{
				XmlDocument xmlDocument = new XmlDocument();
				XmlElement xmlElement = xmlDocument.CreateElement("prop");
				xmlElement.InnerXml = Utils.SerializeObject(this, null);
				return Utils.DeserializeObject(xmlElement, base.GetType());
			}
		}

		internal abstract partial class DynamicCompositeDestination : DynamicDestinationComponent
		{
			protected DynamicCompositeDestination(MainPipe metaDataPipeline, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(metaDataPipeline, connections, variableDispenser, events, logging, properties)
			{
			}

			/// <summary>
			/// Steps in order: log the custom properties, drop THUNK_COLUMN from attached inputs,
			/// record each attached input's existing mappings, reinitialize metadata, then reapply
			/// the recorded mappings with their external metadata links. After that, mapped dynamic
			/// columns are added, copies go to an asynchronous error output, and ordinary error
			/// output columns are registered as dynamic error columns.
			/// </summary>
			public override void Setup()
			{
				foreach (IDTSCustomProperty100 item in ComponentMetaData.CustomPropertyCollection)
				{
					WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, item.Name, item.Value));
				}
				int count = ComponentMetaData.InputCollection.Count;
				for (int i = 0; i < count; i++)
				{
					IDTSInput100 currentInput = ComponentMetaData.InputCollection[i];
					// THUNK_COLUMN is removed before the mappings are recorded, so it is not
					// mapped again after ReinitializeMetadata.
					if (currentInput.IsAttached && currentInput.InputColumnCollection.FindByName("THUNK_COLUMN") != null)
					{
						RemoveColumn(currentInput, "THUNK_COLUMN");
					}
				}
				Hashtable[] existingColumns = new Hashtable[count];
				for (int j = 0; j < count; j++)
				{
					IDTSInput100 currentInput = ComponentMetaData.InputCollection[j];
					// Only attached inputs are read, so a detached input leaves a null entry in
					// the existingColumns; every later loop must skip detached inputs in the same way or the
					// foreach over that entry will throw.
					if (currentInput.IsAttached)
					{
						existingColumns[j] = GetExistingColumns(currentInput);
					}
				}
				ReinitializeMetadata();
				for (int k = 0; k < count; k++)
				{
					IDTSInput100 currentInput = ComponentMetaData.InputCollection[k];
					if (!currentInput.IsAttached)
					{
						continue;
					}
					// Each key is a column name mapped again as a read-only static column. A
					// non-null value names the external metadata column to link; if that column is
					// missing, the whole setup fails.
					foreach (DictionaryEntry entry in existingColumns[k])
					{
						IDTSInputColumn100 inputColumn = UseStaticColumn((string)entry.Key, currentInput, DTSUsageType.UT_READONLY);
						if (entry.Value != null)
						{
							IDTSExternalMetadataColumn100 externalColumn = currentInput.ExternalMetadataColumnCollection.FindByName((string)entry.Value);
							if (externalColumn == null)
							{
								throw new System.Exception(string.Format(Res.DataFlowTaskPlus.ExternalColumnNotFound_1P, entry.Value));
							}
							inputColumn.ExternalMetadataColumnID = externalColumn.ID;
						}
					}
				}
				IDTSInput100 input = GetInput();
				IDTSOutput100 errorOutput = GetErrorOutput();
				for (int l = 0; l < count; l++)
				{
					IDTSInput100 currentInput = ComponentMetaData.InputCollection[l];
					if (!currentInput.IsAttached)
					{
						continue;
					}
					foreach (IDTSOutputColumn100 dynamicColumn in GetDynamicColumns(currentInput.ID))
					{
						string name = dynamicColumn.Name;
						string mappedName = GetMappedName(currentInput, name);
						// Columns with no mapping, or mapped to THUNK_COLUMN, are skipped. Only
						// main-input columns are copied to the error output, and only when that
						// output has its own buffer (SynchronousInputID 0) and is attached. For
						// example, a mapped "Orders.Amount" on the main input gets both an input
						// column and an error column of that name.
						if (!string.IsNullOrEmpty(mappedName) && !(mappedName == "THUNK_COLUMN"))
						{
							AddColumn(currentInput, name);
							if (currentInput.ID == input.ID && errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
							{
								errorOutput.OutputColumnCollection.New().Name = name;
							}
						}
					}
					// Warns for each attached input that ended up with no columns, instead of
					// failing.
					if (currentInput.InputColumnCollection.Count == 0)
					{
						FireWarning(string.Format(Res.DataFlowTaskPlus.NoInputColumnsMapped_1P, currentInput.Name));
					}
				}
				if (errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
				{
					foreach (IDTSOutputColumn100 errorColumn in errorOutput.OutputColumnCollection)
					{
						// SpecialFlags <= 0 selects ordinary columns and leaves out the flagged
						// error columns such as ErrorCode and ErrorColumn.
						if (errorColumn.SpecialFlags <= 0)
						{
							AddDynamicErrorColumn(errorColumn);
						}
					}
				}
			}

			/// <summary>
			/// Returns true when at least one attached input had no columns once any old
			/// THUNK_COLUMN was removed. Each such input has its external columns cleared and gets
			/// a single DT_BOOL THUNK_COLUMN. On the main input, the column is also copied to an
			/// asynchronous, attached error output and registered there as a dynamic error column.
			/// </summary>
			public override bool SetupThunk()
			{
				bool result = false;
				IDTSInput100 input = GetInput();
				IDTSOutput100 errorOutput = GetErrorOutput();
				foreach (IDTSInput100 item in ComponentMetaData.InputCollection)
				{
					if (item.IsAttached)
					{
						if (item.InputColumnCollection.FindByName("THUNK_COLUMN") != null)
						{
							RemoveColumn(item, "THUNK_COLUMN");
						}
						if (item.InputColumnCollection.Count == 0)
						{
							result = true;
							item.ExternalMetadataColumnCollection.RemoveAll();
							AddColumn(item, "THUNK_COLUMN");
							SetColumnType(item, "THUNK_COLUMN", Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL, 0, 0, 0, 0);
							if (item.ID == input.ID && errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
							{
								IDTSOutputColumn100 errorColumn = errorOutput.OutputColumnCollection.New();
								errorColumn.Name = "THUNK_COLUMN";
								errorColumn.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL, 0, 0, 0, 0);
								AddDynamicErrorColumn(errorColumn);
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Reverses Setup: for each attached input it removes every dynamic column's mapped
			/// column, removes the matching error-output copy on the main input, and logs each
			/// removal, then discards the DynamicColumns table. The error column is looked up by
			/// the dynamic name, which is the name Setup gave it.
			/// </summary>
			protected override void Restore()
			{
				IDTSInput100 input = GetInput();
				IDTSOutput100 errorOutput = GetErrorOutput();
				foreach (IDTSInput100 item in ComponentMetaData.InputCollection)
				{
					if (item.IsAttached)
					{
						foreach (IDTSOutputColumn100 dynamicColumn in GetDynamicColumns(item.ID))
						{
							string name = dynamicColumn.Name;
							string mappedName = GetMappedName(item, name);
							if (!string.IsNullOrEmpty(mappedName))
							{
								RemoveColumn(item, mappedName);
								if (item.ID == input.ID && errorOutput != null && errorOutput.SynchronousInputID == 0 && errorOutput.IsAttached)
								{
									IDTSOutputColumn100 errorColumn = errorOutput.OutputColumnCollection[name];
									errorOutput.OutputColumnCollection.RemoveObjectByID(errorColumn.ID);
								}
								WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, item.Name, mappedName));
							}
						}
					}
				}
				base.DynamicColumns = null;
			}

			/// <summary>
			/// THUNK_COLUMN, in any case, is returned unchanged. Otherwise the base mapping
			/// applies, and null or empty means unmapped. If the base returned the name unchanged
			/// and it contains ".", the text up to the first dot is dropped: "Orders.Amount"
			/// becomes "Amount" and "A.B.C" becomes "B.C". A name the base mapped to something else
			/// is returned as the base mapped it.
			/// </summary>
			protected override string GetMappedColumn(string outputColumnName)
			{
				string mappedName = outputColumnName;
				if (mappedName.Equals("THUNK_COLUMN", StringComparison.OrdinalIgnoreCase))
				{
					return mappedName;
				}
				mappedName = base.GetMappedColumn(mappedName);
				if (string.IsNullOrEmpty(mappedName))
				{
					return mappedName;
				}
				GetInput();
				int dotIndex = outputColumnName.IndexOf(".");
				if (dotIndex != -1)
				{
					if (mappedName == outputColumnName)
					{
						mappedName = mappedName.Substring(dotIndex + 1);
					}
				}
				return mappedName;
			}
		}
	}
}

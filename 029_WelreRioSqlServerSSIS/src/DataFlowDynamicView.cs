/*
 * Presents every component of a DataFlowTaskPlus pipeline as a row in a property grid, lets each
 * row be enabled and configured, and writes the enabled settings back to the task. OnInitialize
 * builds a DynamicNode, whose LoadProps calls LoadComponents to wrap each component's metadata in
 * a DynamicComponent subclass picked by DynamicComponent.Create, keyed by name in a Hashtable. The
 * grid reads DynamicNode.GetProperties, which turns each wrapper into a
 * ComponentPropertyDescriptor, and each wrapper keeps its settings in one
 * DynamicComponentProperties dictionary. OnValidate and OnCommit reach that same table through
 * DynamicNode, so OnInitialize must run before them.
 */
using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections.Generic;
using WelreRio.SqlServer.SSIS.Attributes;
using SortPropertiesAttribute = Microsoft.DataTransformationServices.Controls.SortPropertiesAttribute;

namespace WelreRio.SqlServer.SSIS {
	/// <summary>
	/// Task UI view holding one BasePropertyGrid. The IDTSTaskUIView callbacks drive the grid, and
	/// the static routines further down move component settings between the task and the wrappers.
	/// </summary>
	public class DataFlowDynamicView : UserControl, IDisposable, IDTSTaskUIView 
	{
		/// <summary>
		/// Docked to fill the view. It is created in InitializeComponent and bound to the
		/// DynamicNode in OnInitialize, so it shows nothing before that call.
		/// </summary>
		private BasePropertyGrid m_grid;
		/// <summary>
		/// Null until OnInitialize. OnCommit, OnValidate, IsEmpty and IDisposable.Dispose all
		/// dereference it, so calling any of them first throws NullReferenceException.
		/// </summary>
		private DynamicNode m_dm;

		public DataFlowDynamicView()
		{
			// Creates m_grid, which OnInitialize later assigns the selected object to.
			InitializeComponent();
		}

		~DataFlowDynamicView()
		{
            Dispose();
        }

		#region IDTSTaskUIView Members

		/// <summary>
		/// The taskHost argument is not read. The write goes to the TaskHost that DynamicNode
		/// captured during OnInitialize.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			// Goes through StoreComponents, which replaces the task's DynamicComponents array with
			// the Properties of the enabled wrappers only.
			m_dm.StoreProps();
		}

		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			// Checked before the cast, because casting null to TaskHost succeeds and the failure
			// would otherwise only appear later, on InnerObject.
			if (taskHost == null) 
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
			
			// A non-TaskHost argument makes this cast throw InvalidCastException, not the
			// ArgumentException below.
			TaskHost th = (TaskHost)taskHost;

			// Only a host whose inner object is a DataFlowTaskPlus is accepted. LoadComponentsList
			// and StoreComponents cast InnerObject to that type, and LoadComponents casts it to
			// IDTSPipeline100.
			if (!(th.InnerObject is DataFlowTaskPlus)) 
			{
				throw new ArgumentException(Res.DataFlowTaskPlus.MustInitializeToTask, "taskHost");
			}

			// The connection service arrives as an untyped object. A null value becomes an
			// ApplicationException whose message names the connection service.
			if (connections == null)
			{
				throw new ApplicationException(String.Format(Res.Common.CantAccess, "ConnectionService"));
			}

			IDtsConnectionService vConnectionService = (IDtsConnectionService)connections;
			// DynamicNode also fetches the variable service from th.Site and throws if it is
			// absent, so construction can fail here even when all three arguments are valid.
			m_dm = new DynamicNode(th, vConnectionService);
			// Must come before the grid is bound, because DynamicNode.GetProperties enumerates the
			// Hashtable that LoadProps fills.
			m_dm.LoadProps();
			// Setting the selected object makes the grid ask DynamicNode for its properties, which
			// gives one row per component.
			m_grid.LocalizableSelectedObject = m_dm;
			// Expands every grid item so nested rows are open from the start instead of needing a
			// click each.
			m_grid.ExpandAllGridItems();
		}

		/// <summary>
		/// No leave-time checks run here, so bCanLeaveView keeps whatever value the host passed in.
		/// </summary>
		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		/// <summary>
		/// Nothing to refresh on selection, because the grid is bound once in OnInitialize.
		/// </summary>
		public void OnSelection()
		{
		}

		/// <summary>
		/// Only ever sets bViewIsValid to false, so the host's incoming value stands when every
		/// enabled component passes. reason receives the message of the first failing component
		/// that DynamicNode.Validate meets.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			if (!m_dm.Validate(ref reason)) 
			{
				bViewIsValid = false;
			}
		}

		/// <summary>
		/// True when the pipeline had no components at load time, counted as entries in the
		/// name-keyed Hashtable.
		/// </summary>
		public bool IsEmpty 
		{
			get
			{
				return m_dm.Components.Count == 0;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes the control and then the DynamicNode. It needs OnInitialize to have run,
		/// because m_dm is dereferenced without a check.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
			m_dm.Dispose();
		}

		#endregion

		#region Window Designer

		/// <summary>
		/// Container for designer-created components, released by Dispose(bool).
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Runs after a grid edit. When the edited row's old value was the disabled-component text,
		/// that component has just been switched on, and the keystrokes below move focus off the
		/// row, back onto it, and then press Right, which in a property grid expands the selected
		/// row so its new settings appear.
		/// </summary>
		private void grid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// The type test keeps the comparison to rows whose old value was text, not a component
			// object.
			if (e.OldValue is string && (string)e.OldValue == Res.DataFlowTaskPlus.DisabledComponent)
			{
				// SendKeys posts to whichever window has focus, so the three keys must follow in
				// this order: Tab away, Shift+Tab back onto the row, then Right to expand it.
				SendKeys.Send("{TAB}");
				SendKeys.Send("+{TAB}");
				SendKeys.Send("{RIGHT}");
			}
		}

		/// <summary>
		/// Releases the designer container only on an explicit dispose, then lets UserControl
		/// dispose its child controls and handle.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the grid in designer style: categorized sort, toolbar shown, commands hidden, and
		/// PropertyValueChanged wired to grid_PropertyValueChanged.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			m_grid = new WelreRio.SqlServer.SSIS.BasePropertyGrid();
			this.SuspendLayout();
			// 
			// grid
			// 
			m_grid.CommandsVisibleIfAvailable = false;
			m_grid.Dock = System.Windows.Forms.DockStyle.Fill;
			m_grid.LocalizableSelectedObject = null;
			m_grid.Location = new System.Drawing.Point(0, 0);
			m_grid.Name = "grid";
			m_grid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			m_grid.Size = new System.Drawing.Size(357, 376);
			m_grid.TabIndex = 1;
			m_grid.ToolbarVisible = true;
			m_grid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(grid_PropertyValueChanged);
			// 
			// DataFlowDynamicView
			// 
			this.Controls.Add(m_grid);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "DataFlowDynamicView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}
		#endregion

		#region Routines

		// A P I ___ U T I L S

		internal static Hashtable LoadComponents(TaskHost p_th) 
		{
			// Reads the component metadata straight from the pipeline inside the task host, so the
			// inner object must implement IDTSPipeline100.
			IDTSComponentMetaDataCollection100 components = ((IDTSPipeline100)p_th.InnerObject).ComponentMetaDataCollection;
			// Delegates to LoadComponentsList, so another caller with its own component set can
			// reuse the same matching logic.
			return LoadComponentsList(p_th, components);
		}

		/// <summary>
		/// Builds the name-keyed wrapper table. For each component it looks up the saved settings
		/// whose __ComponentID equals the component ID, clones them, and wraps the component.
		/// Example: saved entries for IDs 3 and 9 and components 3, 5 and 9 give three wrappers; 3
		/// and 9 are enabled with their settings, and 5 is disabled with fresh defaults. Two
		/// components with the same name make Hashtable.Add throw ArgumentException.
		/// </summary>
		public static Hashtable LoadComponentsList(TaskHost taskHost, IEnumerable components) 
		{
			Hashtable h = new Hashtable(); 

			// The task's persisted settings list holds entries only for components that were
			// enabled at the last commit, because StoreComponents writes nothing for disabled
			// ones.
			DataFlowTaskPlus.DynamicComponentProperties [] dc_list = (DataFlowTaskPlus.DynamicComponentProperties []) ((DataFlowTaskPlus)taskHost.InnerObject).DynamicComponents;

			foreach (IDTSComponentMetaData100 component in components) 
			{
				// Array.Find returns the first entry for which the predicate holds, or null. Each
				// entry must hold __ComponentID as a boxed int, because the unboxing cast throws
				// for any other type.
				DataFlowTaskPlus.DynamicComponentProperties dc = Array.Find<DataFlowTaskPlus.DynamicComponentProperties>(dc_list, delegate(DataFlowTaskPlus.DynamicComponentProperties p) {
					int cid = (int) p["__ComponentID"]; 
					return component.ID == cid;
				});
				
				// Grid edits go to the object Clone returns, not to the array entry itself. A null
				// result stays null, so the wrapper starts disabled with fresh defaults.
				if (dc != null) dc = (DataFlowTaskPlus.DynamicComponentProperties)dc.Clone();
				
				// Picks the wrapper subclass by clsid or by component kind, as described at
				// DynamicComponent.Create.
				DynamicComponent dynamicComponent = DynamicComponent.Create(component, dc);
				
				// The Host setter also pulls the connection collection from the host's site, which
				// the ConnectionManager property needs later.
				dynamicComponent.Host = taskHost;

				// Keyed by component name, the same name DynamicNode.GetProperties gives the grid
				// row.
				h.Add(dynamicComponent.Name, dynamicComponent); 
			}

			return h;
		}

		/// <summary>
		/// Rebuilds the task's DynamicComponents array from the wrappers. Enabled wrappers
		/// contribute their Properties dictionary and have external metadata validation turned off.
		/// Disabled wrappers are left out, so their settings are dropped on commit. A stock
		/// flat-file source on a Unicode connection turns validation back on and makes the task
		/// delay validation.
		/// </summary>
		internal static void StoreComponents(TaskHost p_th, Hashtable p_h) 
		{
			// Set by any qualifying flat-file source and applied once, after the loop.
			bool requiresDelayValidation = false;

			ArrayList dcList = new ArrayList();

			// Hashtable enumeration order is unspecified, so the saved array need not follow
			// pipeline order. Loading matches entries by __ComponentID, not by position.
			foreach (DictionaryEntry de in p_h) {
				DynamicComponent dc = (DynamicComponent) de.Value;

				// Disabled wrappers keep whatever ValidateExternalMetadata value their component
				// already had.
				if (dc.Enabled) {
					dc.Metadata.ValidateExternalMetadata = false;
					// Adds the same dictionary instance that the grid's typed properties edited.
					dcList.Add(dc.Properties);
				}

				// Runs for disabled wrappers too, and after the enabled branch, so for a matching
				// source it overrides the false set just above. The type test matches the sealed
				// DynamicFlatFileSource only, not DynamicFlatFileSourcePlus. GetUnicode is
				// evaluated only when that test passes.
				if (dc is DynamicFlatFileSource && FlatFileConnectionManagerUtils.GetUnicode(dc.ConnectionManager)) {
					dc.Metadata.ValidateExternalMetadata = true;
					requiresDelayValidation = true;
				}
			}
			((DataFlowTaskPlus)p_th.InnerObject).DynamicComponents = dcList.ToArray(typeof(DataFlowTaskPlus.DynamicComponentProperties));

			// Flat File Source
			if (requiresDelayValidation) {
				// Only ever switched on here. A DelayValidation that is already true is never
				// cleared.
				p_th.DelayValidation = true;
			}
		}
		#endregion

		#region Components

		/// <summary>
		/// Base wrapper around one component's metadata and its dynamic settings dictionary. A
		/// wrapper starts enabled exactly when saved settings were found for its component.
		/// Subclasses add their own keys with defaults and expose typed properties that read and
		/// write the dictionary, which StoreComponents later persists.
		/// </summary>
		internal abstract class DynamicComponent : ISelectionNode 
		{
			/// <summary>
			/// Set through Host, which also fills m_cons.
			/// </summary>
			private TaskHost m_th;

			protected IDTSComponentMetaData100 m_component;
			/// <summary>
			/// Resolved once in the constructor and looked up again by IsSupported.
			/// </summary>
			protected string m_clsid;
			private string m_name;
			/// <summary>
			/// The settings dictionary. Every typed property in the subclasses is a view onto one
			/// of its keys.
			/// </summary>
			protected DataFlowTaskPlus.DynamicComponentProperties m_props;
			private bool m_enabled;
			/// <summary>
			/// Connection collection captured when Host is set; ConnectionManager indexes it by ID.
			/// </summary>
			private Connections m_cons;

			/// <summary>
			/// p_props is null when the component had no saved settings. In that case a new
			/// dictionary holding only __ComponentID is created, so that after a commit
			/// LoadComponentsList can match it back to this component.
			/// </summary>
			public DynamicComponent(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) 
			{
				m_component = p_component;
				m_clsid = Utils.GetComponentClsid(m_component);

				m_name = m_component.Name;
				m_props = p_props;

				// Enabled follows from whether saved settings exist. The grid can switch it on
				// later through ComponentPropertyDescriptor.SetValue.
				if (m_props != null)
					m_enabled = true;
				else 
				{
					m_props = new DataFlowTaskPlus.DynamicComponentProperties();
					m_props.Add("__ComponentID", p_component.ID);
				}
			}

			#region Static API

			/// <summary>
			/// Shared by all wrappers; Create asks it to map a component clsid to a wrapper type.
			/// </summary>
			static DataFlowTaskPlus.DynamicTypesCache m_cache = new DataFlowTaskPlus.DynamicTypesCache(typeof(DynamicComponent));

			/// <summary>
			/// Chooses the wrapper. A type registered for the component's clsid wins. Otherwise the
			/// component's object type chooses between the generic source, database destination and
			/// transform wrappers.
			/// </summary>
			public static DynamicComponent Create(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) 
			{
				string clsid = Utils.GetComponentClsid(p_component);

				Type type = m_cache.FindTypeByClsid(clsid);

				// The reflective call needs a public constructor taking metadata and settings;
				// every wrapper type here declares one. A missing constructor makes GetConstructor
				// return null, and the Invoke call then throws NullReferenceException. Exceptions
				// thrown inside the constructor arrive wrapped in TargetInvocationException.
				if (type != null)
					return (DynamicComponent) type.GetConstructor(new Type[] {typeof(IDTSComponentMetaData100), typeof(DataFlowTaskPlus.DynamicComponentProperties) }).Invoke(new object [] { p_component, p_props });

				// Masks the object type to its low three bits, so only the values 1, 2 and 4 are
				// handled. Example: a value whose low bits are 2 yields DynamicDbDestination,
				// while low bits of 0, 3 or 5 reach the default branch.
				switch((int)p_component.ObjectType & 0x7)
				{
					case 1: // source
						return new DynamicSourceComponent(p_component, p_props);
					case 2: // destination
						return new DynamicDbDestination(p_component, p_props);
					case 4: // transformation
						return new DynamicTransformComponent(p_component, p_props);
					default:
						// An unmatched kind aborts loading the whole component list, because
						// LoadComponentsList does not catch this exception.
						throw new Exception("Unknown component type!");
				}
				
			}

			#endregion

			#region Validation ?

			/// <summary>
			/// Default accepts everything. Subclasses call it first, then check their own required
			/// settings, and fill p_reason only when a check fails.
			/// </summary>
			public virtual bool Validate(ref string p_reason) 
			{
				return true;
			}

			#endregion

			#region Static/Dynamic columns ?

			/// <summary>
			/// True as soon as any output column is neither the Thunk column nor a column that
			/// IsSpecialColumn marks. A component with no outputs yields false.
			/// </summary>
			public bool HasStaticColumnsInOutputs() 
			{
				foreach (IDTSOutput100 output in m_component.OutputCollection) 
				{
					foreach (IDTSOutputColumn100 column in output.OutputColumnCollection) 
					{
						if (column.Name != DataFlowTaskPlus.Thunk && !ExtensionMethods.IsSpecialColumn(column, m_component, output))
						{
							return true;
						}
					}
				}

				return false;
			}

			/// <summary>
			/// Reduces each output to a single Thunk column through ProcessOutputColumns. Flat-file
			/// wrappers then also trim the column list of their connection manager.
			/// </summary>
			public void ReplaceStaticColumnsWithThunkInOutputs() 
			{
				foreach (IDTSOutput100 output in m_component.OutputCollection) {
					ProcessOutputColumns(output);
				}

				// Flat-file components also keep columns in their connection manager, which
				// ProcessConnectionManagerColumns cuts down to one Thunk column.
				if (this is DynamicFlatFileSourceBase || this is DynamicFlatFileDestinationBase)
				{
					// Try to ensure we have at least column in our connection manager
					ProcessConnectionManagerColumns(ConnectionManager);
				}		  
			}

			/// <summary>
			/// Looks only at the external metadata columns of each input, not at its input columns.
			/// Any column not named Thunk counts as static.
			/// </summary>
			public bool HasStaticColumnsInInputs() 
			{
				foreach (IDTSInput100 input in m_component.InputCollection) 
				{
					foreach (IDTSExternalMetadataColumn100 column in input.ExternalMetadataColumnCollection) 
					{
						if (column.Name != DataFlowTaskPlus.Thunk)
							return true;
					}
				}

				return false;
			}

			/// <summary>
			/// Detaches every used, non-Thunk virtual column of each input from its external column
			/// and marks it ignored.
			/// </summary>
			public void UnmapNonThunkDestinationColumns() 
			{
				foreach (IDTSInput100 input in m_component.InputCollection) 
				{
					ReplaceMappedColumns(input);
				}
			}

			/// <summary>
			/// For each input whose external metadata is in use, keeps one Thunk external column.
			/// It then turns the upstream Thunk virtual column into a read-only input column, links
			/// that column to the Thunk external column, and copies its data type across.
			/// </summary>
			public void ReplaceStaticColumnsWithThunkInInputs() 
			{
				foreach (IDTSInput100 input in m_component.InputCollection) {
					// Passing -1 as the preferred ID means the first existing Thunk-named column
					// is kept, or a new one is created, unless some column really has ID -1. A
					// null result means this input keeps no external metadata, and the mapping
					// step is skipped.
					IDTSExternalMetadataColumn100 thunk = ProcessExternalMetadataColumns(input.ExternalMetadataColumnCollection, -1);

					if (thunk != null) {
						try 
						{
							// Any exception thrown from here to the end of the try block is caught
							// and ignored. That input is left as it stands and the loop moves on
							// to the next.
							IDTSVirtualInput100 vInput = input.GetVirtualInput();
							foreach (IDTSVirtualInputColumn100 vColumn in vInput.VirtualInputColumnCollection) 
							{
								if (vColumn.Name == DataFlowTaskPlus.Thunk) 
								{
									// Setting a usage type creates the input column for this
									// lineage, which the next line then fetches.
									vInput.SetUsageType(vColumn.LineageID, DTSUsageType.UT_READONLY);
									IDTSInputColumn100 input_column = input.InputColumnCollection.GetInputColumnByLineageID(vColumn.LineageID);
									input_column.ExternalMetadataColumnID = thunk.ID;
									// The external column takes the input column's data type,
									// replacing the DT_WSTR default that CreateThunkExternalColumn
									// sets.
									thunk.DataType = input_column.DataType;
									// Only the first virtual column named Thunk is mapped.
									break;
								}
							}
						}
						catch (Exception) { }
					}
				}

				if (this is DynamicFlatFileSourceBase || this is DynamicFlatFileDestinationBase)
				{
					// Try to ensure we have at least column in our connection manager
					ProcessConnectionManagerColumns(ConnectionManager);
				}
			}

			/// <summary>
			/// Clears the external mapping before marking the column ignored. Ignoring a virtual
			/// column removes its input column, so a lookup by lineage after that would find
			/// nothing.
			/// </summary>
			static void ReplaceMappedColumns(IDTSInput100 input) 
			{
				IDTSVirtualInput100 vinput = input.GetVirtualInput();

				foreach (IDTSVirtualInputColumn100 vcolumn in vinput.VirtualInputColumnCollection) 
				{
					// Columns that are already unused, and the Thunk column, are left alone.
					if (vcolumn.UsageType != DTSUsageType.UT_IGNORED && vcolumn.Name != DataFlowTaskPlus.Thunk) 
					{
						input.InputColumnCollection.GetInputColumnByLineageID(vcolumn.LineageID).ExternalMetadataColumnID = 0;
						vinput.SetUsageType(vcolumn.LineageID, DTSUsageType.UT_IGNORED);
					}
				}
			}

			/// <summary>
			/// Leaves a flat-file connection manager with exactly one column, named Thunk. Example:
			/// with three columns, columns[0] is removed twice, so the originally last column
			/// remains and is renamed. With none, one column is added. A null manager is left
			/// untouched.
			/// </summary>
			static void ProcessConnectionManagerColumns(ConnectionManager p_cm) 
			{
				if (p_cm == null) return;

				Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(p_cm);

				// make sure we have at least 1 column
				if (columns.Count == 0) {
					((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)columns.Add()).Name = DataFlowTaskPlus.Thunk;
					// The added column is already named, so the trimming and renaming below are
					// skipped.
					return;
				}

				// remove extra columns (that exceed 1 column)
				while (columns.Count > 1) columns.Remove(columns[0]);

				// pick last one
				((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)columns[0]).Name = DataFlowTaskPlus.Thunk;
			}

			/// <summary>
			/// Keeps one Thunk column per output and removes the other non-special columns.
			/// Example: columns A and B plus an error column, none named Thunk, end with A renamed
			/// Thunk, B removed, and the special column untouched. If only special columns exist, a
			/// new Thunk column is added instead.
			/// </summary>
			private void ProcessOutputColumns(IDTSOutput100 p_output) 
			{
				IDTSOutputColumn100 thunk = null;
				List<IDTSOutputColumn100> staticColumns = new List<IDTSOutputColumn100>();

				foreach (IDTSOutputColumn100 column in p_output.OutputColumnCollection) 
				{
					// Special columns are never removed and never become the Thunk column.
					if (ExtensionMethods.IsSpecialColumn(column, m_component, p_output))
						continue;

					// If several columns carry the Thunk name, the last one seen becomes the
					// tracked Thunk column.
					if (column.Name == DataFlowTaskPlus.Thunk)
						thunk = column;
					else
						staticColumns.Add(column);
				}

				// reuse the first static column as thunk
				if (thunk == null && staticColumns.Count > 0) 
				{
					// Renaming an existing column keeps its lineage and its external mapping, and
					// the external pass below prefers that mapped column.
					thunk = staticColumns[0];
					staticColumns.RemoveAt(0);
					thunk.Name = DataFlowTaskPlus.Thunk;
				}

				if (thunk == null) 
				{
					// No usable column existed, so a new Thunk column is created, together with an
					// external counterpart when the output uses external metadata.
					AddThunkOutputColumn(p_output);
				}
				else 
				{
					// Trims the external metadata to one Thunk column, preferring the column the
					// Thunk output column already maps to.
					IDTSExternalMetadataColumn100 external = ProcessExternalMetadataColumns(p_output.ExternalMetadataColumnCollection, thunk.ExternalMetadataColumnID);
					// Null when the output's external metadata is unused; in that case the
					// existing mapping is left as it is.
					if (external != null)
						thunk.ExternalMetadataColumnID = external.ID;
				}

				foreach (IDTSOutputColumn100 column in staticColumns) 
				{
					// Removal waits until enumeration has finished, so the collection is not
					// changed while it is being walked.
					p_output.OutputColumnCollection.RemoveObjectByID(column.ID);
				}
			}

			/// <summary>
			/// Trims an external metadata collection to a single Thunk column and returns that
			/// column. The order of choice is: the column with p_preferredID, renamed to Thunk;
			/// else the first column already named Thunk; else a new column at index 0. Example:
			/// IDs 5 (named A) and 7 (named Thunk) with preferred ID 5 keep 5, renamed Thunk, and
			/// remove 7. When the collection is not in use, it returns null and changes nothing.
			/// </summary>
			private IDTSExternalMetadataColumn100 ProcessExternalMetadataColumns(IDTSExternalMetadataColumnCollection100 p_columns, int p_preferredID) 
			{
				if (!p_columns.IsUsed) return null;

				// Starts with every ID marked for removal, then takes back the one to keep.
				List<int> removeIDs = new List<int>();
				IDTSExternalMetadataColumn100 existingThunk = null;
				IDTSExternalMetadataColumn100 preferred = null;

				foreach (IDTSExternalMetadataColumn100 column in p_columns) 
				{
					if (column.ID == p_preferredID)
						preferred = column;

					if (existingThunk == null && column.Name == DataFlowTaskPlus.Thunk)
						existingThunk = column;

					removeIDs.Add(column.ID);
				}

				if (preferred != null) 
				{
					preferred.Name = DataFlowTaskPlus.Thunk;
					removeIDs.Remove(preferred.ID);
				}
				else if (existingThunk != null) 
				{
					removeIDs.Remove(existingThunk.ID);
				}
				else 
				{
					// The new column is not in removeIDs, so all old columns are removed and only
					// the new one remains.
					preferred = CreateThunkExternalColumn(p_columns);
				}

				foreach (int id in removeIDs) 
				{
					p_columns.RemoveObjectByID(id);
				}

				// Returns whichever column survived.
				return preferred ?? existingThunk;
			}

			/// <summary>
			/// New Thunk output columns are Unicode strings of length 250, matching the external
			/// column that CreateThunkExternalColumn builds. The external link is made only when
			/// the output uses external metadata.
			/// </summary>
			private static void AddThunkOutputColumn(IDTSOutput100 p_output) 
			{
				IDTSOutputColumn100 column = p_output.OutputColumnCollection.New();
				column.Name = DataFlowTaskPlus.Thunk;
				// The arguments after the length are precision, scale and code page, all zero for
				// a DT_WSTR column.
				column.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 250, 0, 0, 0);

				if (p_output.ExternalMetadataColumnCollection.IsUsed) 
				{
					IDTSExternalMetadataColumn100 external = CreateThunkExternalColumn(p_output.ExternalMetadataColumnCollection);
					column.ExternalMetadataColumnID = external.ID;
				}
			}

			private static IDTSExternalMetadataColumn100 CreateThunkExternalColumn(IDTSExternalMetadataColumnCollection100 p_columns) 
			{
				// Inserted at position 0, ahead of any old columns still waiting to be removed.
				IDTSExternalMetadataColumn100 column = p_columns.NewAt(0);
				column.Name = DataFlowTaskPlus.Thunk;
				column.DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
				column.Length = 250;
				return column;
			}

			#endregion

			#region Properties

			/// <summary>
			/// Chooses the grid category in DynamicNode.GetProperties. The three direct subclasses
			/// answer source, destination and transform.
			/// </summary>
			[Browsable(false)]
			public abstract ComponentType ComponentType { get; }

			/// <summary>
			/// Hidden from the grid. Setting a non-null host caches its connections; setting null
			/// keeps the previously cached m_cons.
			/// </summary>
			[Browsable(false)]
			public TaskHost Host 
			{
				// A P I ___ P R O P E R T I E S

				get { return m_th; }

				set 
				{
					m_th = value;

					if (m_th != null) 
					{
						// The host's Site must be non-null and must offer IDtsConnectionService,
						// because the cast result is used without a null check.
						IDtsConnectionService svc = (IDtsConnectionService)m_th.Site.GetService(typeof(IDtsConnectionService));
						
						m_cons = svc.GetConnections();
					}
				}
			}

			/// <summary>
			/// Tells the grid that property values shown for this wrapper are read from the wrapper
			/// itself.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor propDesc) 
			{
				return this;
			}

			/// <summary>
			/// Refreshing all properties after a change makes the grid query the descriptors again,
			/// so rows that depend on the enabled state are rebuilt.
			/// </summary>
			[RefreshProperties(RefreshProperties.All)]
			public bool Enabled 
			{
				// U I D I T ___ P R O P E R T I E S

				get { return m_enabled; }

				set { m_enabled = value; }
			}

			/// <summary>
			/// The live pipeline metadata. StoreComponents changes its ValidateExternalMetadata
			/// flag.
			/// </summary>
			[Browsable(false)]
			public IDTSComponentMetaData100 Metadata 
			{
				get { return m_component; }
			}

			/// <summary>
			/// The dictionary StoreComponents writes to the task, the same instance the typed
			/// properties edit.
			/// </summary>
			[Browsable(false)]
			public DataFlowTaskPlus.DynamicComponentProperties Properties 
			{
				get { return m_props; }
			}

			[Browsable(false)]
			public string Name { get { return m_name; } }

			/// <summary>
			/// True when DataFlowTaskPlus knows a dynamic type for this clsid.
			/// ComponentPropertyDescriptor shows unsupported components as read-only text.
			/// </summary>
			[Browsable(false)]
			public bool IsSupported 
			{
				get { return DataFlowTaskPlus.DynamicComponent.GetClsidType(m_clsid) != null; }
			}

			/// <summary>
			/// The manager behind the component's first runtime connection. Host must be set first,
			/// and the component needs at least one runtime connection, or the indexing fails.
			/// </summary>
			[Browsable(false)]
			public Microsoft.SqlServer.Dts.Runtime.ConnectionManager ConnectionManager 
			{
				get 
				{ 
					// Index 0, so only the first runtime connection is considered.
					string ID = m_component.RuntimeConnectionCollection[0].ConnectionManagerID;
					return m_cons[ID];
				}
			}
			#endregion

			#region Descriptor helpers

			/// <summary>
			/// Joins the rows a base class exposes with the subclass rows in p_list, base rows
			/// first. Each class declares its own non-virtual GetProperties, so the base version is
			/// called by reflection on the chosen type. Example: for DynamicAggregate the default
			/// base is DynamicTransformComponent, which gives Enabled, followed by
			/// AggregateConfigurationVariable.
			/// </summary>
			protected PropertyDescriptorCollection AddProperties(ArrayList p_list, Attribute[] p_attributes, Type p_baseType = null) 
			{
				ICustomTypeDescriptor descriptor = (ICustomTypeDescriptor)this;

				// By default the type one level above the runtime type. The flat-file and results
				// classes pass a higher type so the walk skips their own level.
				if (p_baseType == null)
					p_baseType = descriptor.GetType().BaseType;

				// properties as the given base type describes them
				PropertyDescriptorCollection baseProperties = (PropertyDescriptorCollection)p_baseType.InvokeMember(
					nameof(ICustomTypeDescriptor.GetProperties),
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod,
					null, descriptor, new object[] { p_attributes });

				// One array sized for both lists: base rows fill the front, and subclass rows
				// follow in the order the caller added them.
				PropertyDescriptor[] all = new PropertyDescriptor[baseProperties.Count + p_list.Count];
				baseProperties.CopyTo(all, 0);
				p_list.CopyTo(all, baseProperties.Count);

				return new PropertyDescriptorCollection(all);
			}

			#endregion
		}

		// T Y P E S ___ H A N D L E R
		internal sealed class DynamicAggregate : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{5B201335-B360-485C-BB93-75C34E09B3D3}";

			/// <summary>
			/// Wrapper for the component registered under this class's clsid. Fresh settings get an
			/// empty AggregateConfigurationVariable; saved settings keep the value they already
			/// had.
			/// </summary>
			public DynamicAggregate(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("AggregateConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Fails, with p_reason naming the property and the component, when the variable name
			/// is null or empty. The transform base check runs first and accepts everything,
			/// because DynamicTransformComponent does not override Validate.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)AggregateConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "AggregateConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			/// <summary>
			/// Shows the transform base row, Enabled, followed by this component's single variable
			/// row.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("AggregateConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			/// <summary>
			/// The stored value is a variable name. VariableEditor is attached as the type
			/// converter, and the description text comes from resources.
			/// </summary>
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "AggConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string AggregateConfigurationVariable 
			{
				get { return (string)m_props["AggregateConfigurationVariable"]; }

				set { m_props["AggregateConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Wraps a character-map component that has a single required setting, stored under
		/// CharacterConfigurationVariable.
		/// </summary>
		internal sealed class DynamicCharacterMap : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{C86C867A-7D40-486A-8734-F0B6943A9DD4}";

			public DynamicCharacterMap(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("CharacterConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Returns false and sets p_reason when CharacterConfigurationVariable is null or
			/// empty; otherwise it returns true.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)CharacterConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "CharacterConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			/// <summary>
			/// The rows are Enabled from the transform base, then CharacterConfigurationVariable.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("CharacterConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "CharConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string CharacterConfigurationVariable 
			{
				get { return (string)m_props["CharacterConfigurationVariable"]; }

				set { m_props["CharacterConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Conditional-split wrapper with one required setting, OutputsExpressionVariable, added
		/// empty when the component had no saved settings.
		/// </summary>
		internal sealed class DynamicCondSplit : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{7F88F654-4E20-4D14-84F4-AF9C925D3087}";

			public DynamicCondSplit(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("OutputsExpressionVariable", string.Empty);
				}
			}

			/// <summary>
			/// Same pattern as the other single-variable transforms: base check first, then an
			/// empty name fails with a formatted reason.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)OutputsExpressionVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "OutputsExpressionVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			/// <summary>
			/// Adds only OutputsExpressionVariable after Enabled.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("OutputsExpressionVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "OutsExprVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string OutputsExpressionVariable 
			{
				get { return (string)m_props["OutputsExpressionVariable"]; }

				set { m_props["OutputsExpressionVariable"] = value; }
			}
			#endregion
		}

		/// <summary>
		/// Copy-column wrapper with one required variable setting, CopyConfigurationVariable.
		/// </summary>
		internal sealed class DynamicCopyColumn : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{D231ABC4-4754-481B-8F7A-CD4BD8D09832}";

			public DynamicCopyColumn(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("CopyConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// An empty CopyConfigurationVariable makes the whole view invalid while this component
			/// is enabled, because DynamicNode.Validate stops at the first failure.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)CopyConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "CopyConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("CopyConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "CopyConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string CopyConfigurationVariable 
			{
				get { return (string)m_props["CopyConfigurationVariable"]; }

				set { m_props["CopyConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Data-conversion wrapper, configured through a single ConvertConfigurationVariable.
		/// </summary>
		internal sealed class DynamicDataConvert : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{62B1106C-7DB8-4EC8-ADD6-4C664DFFC54A}";

			public DynamicDataConvert(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ConvertConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Requires ConvertConfigurationVariable to be non-empty; the reason text names the
			/// property and the component.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ConvertConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ConvertConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			/// <summary>
			/// Rows are Enabled followed by ConvertConfigurationVariable.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find("ConvertConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ConvertConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ConvertConfigurationVariable 
			{
				get { return (string)m_props["ConvertConfigurationVariable"]; }

				set { m_props["ConvertConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Destination wrapper whose four settings replace the normal destination rows instead of
		/// extending them. Its GetProperties builds its own list without AddProperties, so the
		/// mapping rows of DynamicDestinationComponent are not shown.
		/// </summary>
		[SortProperties(new string[] { "Enabled", "ConfigurationVariable", "CreateTableIfMissing", "AddMissingColumns", "ColumnDefinitionsVariable" })]
		internal sealed class DynamicDatabaseDestination : DynamicDestinationComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.DatabaseDestination";

			// Fills each of the three newer keys when it is missing from saved settings, so older
			// dictionaries load with false or empty defaults instead of failing on a cast.
			public DynamicDatabaseDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ConfigurationVariable", string.Empty);
					m_props.Add("CreateTableIfMissing", false);
					m_props.Add("AddMissingColumns", false);
					m_props.Add("ColumnDefinitionsVariable", string.Empty);
				}

				if (!m_props.ContainsKey("CreateTableIfMissing")) {
					m_props.Add("CreateTableIfMissing", false);
				}

				if (!m_props.ContainsKey("AddMissingColumns")) {
					m_props.Add("AddMissingColumns", false);
				}

				if (!m_props.ContainsKey("ColumnDefinitionsVariable")) {
					m_props.Add("ColumnDefinitionsVariable", string.Empty);
				}
			}

			// Accepts without calling base.Validate, so the mapping-variable check of
			// DynamicDestinationComponent does not run for this wrapper.
			public override bool Validate(ref string p_reason) 
			{ 
				return true;
			}

			// Exactly five rows, in this order, and nothing from the base classes.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find("Enabled", false));
				list.Add(pdc.Find("ConfigurationVariable", false));
				list.Add(pdc.Find("CreateTableIfMissing", false));
				list.Add(pdc.Find("AddMissingColumns", false));
				list.Add(pdc.Find("ColumnDefinitionsVariable", false));

				return new PropertyDescriptorCollection(
						(PropertyDescriptor[])
						list.ToArray(typeof(PropertyDescriptor))
					);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ConfigurationVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ConfigurationVariable 
			{
				get { return (string)m_props["ConfigurationVariable"]; }

				set { m_props["ConfigurationVariable"] = value; }
			}

			// A boolean presented as a pick list of true and false through ListConverter and
			// ListEditor.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "CreateTableIfMissingDescription"), TypeConverter(typeof(ListConverter)), WelreRio.SqlServer.SSIS.Attributes.List(new object[] { true, false }, false, true), Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public bool CreateTableIfMissing 
			{
				get { return (bool)m_props["CreateTableIfMissing"]; }

				set { m_props["CreateTableIfMissing"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "AddMissingColumnsDescription"), TypeConverter(typeof(ListConverter)), WelreRio.SqlServer.SSIS.Attributes.List(new object[] { true, false }, false, true), Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public bool AddMissingColumns 
			{
				get { return (bool)m_props["AddMissingColumns"]; }

				set { m_props["AddMissingColumns"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDefsVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnDefinitionsVariable 
			{
				get { return (string)m_props["ColumnDefinitionsVariable"]; }

				set { m_props["ColumnDefinitionsVariable"] = value; }
			}
			#endregion
		}

		/// <summary>
		/// Generic destination wrapper, used by Create for any destination without a registered
		/// type. It adds a mandatory-mapping mode, plus a list variable that is shown only in List
		/// mode.
		/// </summary>
		[SortProperties(new string[] { "MandatoryMapping", "MandatoryMappingList" })]
		internal class DynamicDbDestination : DynamicDestinationComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = null;

			public DynamicDbDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				// Saved settings that predate this mode get None and an empty list.
				if (!m_props.ContainsKey("MandatoryMapping")) {
					m_props.Add("MandatoryMapping", DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes.None);
					m_props.Add("MandatoryMappingList", string.Empty);
				}

				// Migrates an older boolean MappingRequired key: true becomes Required, false
				// becomes None, and the old key is removed so it is not saved again. Example:
				// saved {MappingRequired: true} loads as MandatoryMapping Required.
				if (m_props.ContainsKey("MappingRequired"))
				{
					m_props["MandatoryMapping"] = ((bool)m_props["MappingRequired"]) ? 
						DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes.Required : DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes.None;
					m_props.Remove("MappingRequired");
				}
			}

			// List mode needs a non-empty MandatoryMappingList. This check runs after the
			// destination check, which needs MappingVariable whenever IsMappingVariable is set.
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status)
				{
					status = false;
					if (MandatoryMapping == DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes.List &&
						string.IsNullOrEmpty((string)MandatoryMappingList)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "MandatoryMappingList", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				ArrayList list = _GetNewProperies(attributes);

				return AddProperties(list, attributes);
			}

			// Shared with DynamicResultsDestination so that class can attach the same rows to a
			// different base list.
			protected ArrayList _GetNewProperies(Attribute[] attributes)
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find("MandatoryMapping", false));
				// MandatoryMapping carries RefreshProperties.All, so changing the mode runs this
				// again and shows or hides the list row.
				if (MandatoryMapping == DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes.List)
					list.Add(pdc.Find("MandatoryMappingList", false));

				return list;
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MandatoryMappingDescription"), RefreshProperties(RefreshProperties.All)]
			public DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes MandatoryMapping
			{
				get { return (DataFlowTaskPlus.DynamicMappingsDestination.MandatoryMappingTypes) m_props["MandatoryMapping"]; }

				set { m_props["MandatoryMapping"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MandatoryMappingListDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string MandatoryMappingList 
			{
				get { return (string)m_props["MandatoryMappingList"]; }

				set { m_props["MandatoryMappingList"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Derived-column wrapper with one required DerivedConfigurationVariable.
		/// </summary>
		internal sealed class DynamicDerivedColumn : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{49928E82-9C4E-49F0-AABE-3812B82707EC}";

			public DynamicDerivedColumn(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("DerivedConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// The first failing check decides p_reason. The base accepts, so only the
			/// empty-variable test can fail.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)DerivedConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "DerivedConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("DerivedConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "DerivedConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string DerivedConfigurationVariable 
			{
				get { return (string)m_props["DerivedConfigurationVariable"]; }

				set { m_props["DerivedConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Base for destination wrappers: Enabled, a flag choosing between a connection mapping and
		/// a variable mapping, and one stored mapping string that both modes share.
		/// </summary>
		[SortProperties(new string[] { "Enabled", "IsMappingVariable", "MappingVariable", "Mapping" })]
		internal class DynamicDestinationComponent : DynamicComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = null;

			public DynamicDestinationComponent(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				// Defaults are added only for fresh settings; saved dictionaries are expected to
				// carry both keys already.
				if (p_props == null) {
					m_props.Add("IsMappingVariable", false);
					m_props.Add("Mapping", string.Empty);
				}
			}

			// Variable mode with an empty name fails. Connection mode is not checked.
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (IsMappingVariable &&
						string.IsNullOrEmpty(MappingVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "MappingVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			// I C U S T O M T Y P E D E S C I P T O R _________________________________________

			public AttributeCollection GetAttributes() 
			{
				// Each ICustomTypeDescriptor member defers to TypeDescriptor with noCustomTypeDesc
				// true, which reads the class's own metadata without calling back into this
				// descriptor.
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName() 
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName() 
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter() 
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent() 
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty() 
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType) 
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes) 
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents() 
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// Exactly three rows: Enabled, IsMappingVariable, and then MappingVariable or Mapping
			// depending on the flag. Both of the last two read the same key.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

				return new PropertyDescriptorCollection(
					(PropertyDescriptor[])
						new ArrayList() {
							pdc.Find("Enabled", false), 
							pdc.Find ("IsMappingVariable", false), 
							IsMappingVariable ? (PropertyDescriptor) pdc.Find ("MappingVariable", false) : (PropertyDescriptor) pdc.Find ("Mapping", false)
						}.ToArray(typeof(PropertyDescriptor))
					);
			}

			// The parameterless overload forwards with an empty filter array.
			public PropertyDescriptorCollection GetProperties() 
			{
				return GetProperties(new Attribute[0]);
			}

			#region Properties

			// Puts every destination wrapper under the destination category in DynamicNode.
			[Browsable(false)]
			public override ComponentType ComponentType 
			{
				get { return ComponentType.DestinationAdapter; }
			}

			// Switching modes clears Mapping, so a connection name is not later read as a variable
			// name or the reverse. Setting the current value again leaves Mapping intact.
			// RefreshProperties swaps the visible row.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsMappingVarDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public bool IsMappingVariable 
			{
				get { return (bool)m_props["IsMappingVariable"]; }

				set 
				{
					if (IsMappingVariable != value) {
						m_props["IsMappingVariable"] = value;
						m_props["Mapping"] = string.Empty;
					}
				}
			}

			// Alias for Mapping that carries the variable attributes; both names read and write
			// the Mapping key.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MappingVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string MappingVariable 
			{
				get { return Mapping; }

				set { Mapping = value; }
			}

			// The Connection attribute refers by name to the FileConnectionType property below.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MappingDescription"), TypeConverter(typeof(ConnectionEditor)), Connection("FileConnectionType")]
			public string Mapping 
			{
				get { return (string)m_props["Mapping"]; }

				set { m_props["Mapping"] = value; }
			}

			// Hidden from the grid. It returns the two flat-file connection-manager identifiers
			// that DataFlowTaskPlus defines.
			[Browsable(false)]
			public string [] FileConnectionType 
			{
				get { return new string [] { DataFlowTaskPlus.DynamicFlatFileSourcePlus.Cm, DataFlowTaskPlus.DynamicFlatFileSource.Cm }; }
			}
			#endregion
		}

		/// <summary>
		/// Adds a required Configuration connection setting. The key is added whenever it is
		/// missing, so older saved settings load as well.
		/// </summary>
		internal sealed class DynamicEdiDestination : DynamicDestinationComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.EDIDestination";

			public DynamicEdiDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (!m_props.ContainsKey("Configuration")) {
					m_props.Add("Configuration", string.Empty);
				}
			}

			/// <summary>
			/// Runs the destination mapping check first, then requires Configuration to be
			/// non-empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)Configuration)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "Configuration", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("Configuration", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.EDIDestination), "LoadConfigDescription"), TypeConverter(typeof(ConnectionEditor)), Connection("FileConnectionType")]
			public string Configuration 
			{
				get { return (string)m_props["Configuration"]; }

				set { m_props["Configuration"] = value; }
			}
			#endregion
		}

		/// <summary>
		/// Unlike the EDI destination, Configuration is added here only for fresh settings.
		/// </summary>
		internal sealed class DynamicEdiSource : DynamicSourceComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.EDISource";

			public DynamicEdiSource(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("Configuration", string.Empty);
				}
			}

			/// <summary>
			/// The source base accepts everything, so the result depends only on whether
			/// Configuration is empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)Configuration)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "Configuration", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find( "Configuration", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.EDISource), "LoadConfigDescription"), TypeConverter(typeof(ConnectionEditor)), Connection("FileConnectionType")]
			public string Configuration 
			{
				get { return (string)m_props["Configuration"]; }

				set { m_props["Configuration"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Export-column wrapper configured through ColumnConfigurationVariable.
		/// </summary>
		internal sealed class DynamicExportCol : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{A9823821-0085-4483-952F-36277F63FFC5}";

			public DynamicExportCol(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ColumnConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Requires ColumnConfigurationVariable; an empty value names that property and the
			/// component in p_reason.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ColumnConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("ColumnConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			/// <summary>
			/// The same key name is used by several other transform wrappers, but each wrapper has
			/// its own dictionary.
			/// </summary>
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColConfigVarDescription"), Variable, TypeConverter(typeof(VariableEditor))]
			public string ColumnConfigurationVariable 
			{
				get { return (string)m_props["ColumnConfigurationVariable"]; }

				set { m_props["ColumnConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Concrete flat-file destination for the stock component. All of its behaviour comes from
		/// DynamicFlatFileDestinationBase.
		/// </summary>
		internal sealed class DynamicFlatFileDestination : DynamicFlatFileDestinationBase 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{8DA75FED-1B7C-407D-B2AD-2B24209CCCA4}";

			public DynamicFlatFileDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {}
		}

		/// <summary>
		/// Shared flat-file destination logic. Which rows appear and what Validate demands depend
		/// on the format of the component's connection manager: delimited, fixed width or ragged
		/// right. Delimiter and width each have a literal form and a variable form that share one
		/// key.
		/// </summary>
		internal abstract class DynamicFlatFileDestinationBase : DynamicDestinationComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public DynamicFlatFileDestinationBase(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				// ColumnWidth starts as the int 0, which the string getter reads as "0".
				if (p_props == null) {
					m_props.Add("IsColumnDelimiterVariable", false);
					m_props.Add("ColumnDelimiter", string.Empty);
					m_props.Add("IsColumnWidthVariable", false);
					m_props.Add("ColumnWidth", (int)0);
				}

				// Older saved settings lack the mode flags, so both default to literal mode.
				// ColumnDelimiter and ColumnWidth are not added here.
				if (!m_props.ContainsKey("IsColumnDelimiterVariable")) 
				{
					m_props.Add("IsColumnDelimiterVariable", false);
					m_props.Add("IsColumnWidthVariable", false);
				}
			}

			/// <summary>
			/// Delimited files need a delimiter; fixed-width and ragged-right files need a width.
			/// An empty string fails, but the initial int 0 reads as "0" and passes. A width
			/// becomes empty after IsColumnWidthVariable is toggled, because the setter stores
			/// string.Empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (IsDelimited() && 
						string.IsNullOrEmpty(ColumnDelimiter))
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnDelimiter", m_component.Name);
					}
					else if ((IsFixedWidth() || IsRaggedRight()) && 
						string.IsNullOrEmpty(ColumnWidth))
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnWidth", m_component.Name);
					}
					else
						status = true;
				}
				return status;
			}

			/// <summary>
			/// Adds a flag row and the matching value row for the detected format. For any other
			/// format, only the destination rows remain.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				if (IsDelimited()) 
				{
					list.Add(pdc.Find("IsColumnDelimiterVariable", false));
					list.Add(IsColumnDelimiterVariable ? (PropertyDescriptor) pdc.Find("ColumnDelimiterVariable", false) : (PropertyDescriptor) pdc.Find("ColumnDelimiter", false));
				}
				else if (IsFixedWidth() || IsRaggedRight())
				{
					list.Add(pdc.Find ("IsColumnWidthVariable", false));
					list.Add(IsColumnWidthVariable ? (PropertyDescriptor) pdc.Find("ColumnWidthVariable", false) : (PropertyDescriptor) pdc.Find("ColumnWidth", false));
				}

				// Skips this class's own level: from a runtime type such as
				// DynamicFlatFileDestination, two BaseType steps reach
				// DynamicDestinationComponent, whose rows come first.
				return AddProperties(list, attributes, GetType().BaseType.BaseType);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsColumnDelimVarDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public bool IsColumnDelimiterVariable 
			{
				get { return (bool)m_props["IsColumnDelimiterVariable"]; }

				set 
				{
					// Changing the mode clears the delimiter, so a literal is not later read as a
					// variable name or the reverse.
					if (IsColumnDelimiterVariable != value) {
						m_props["IsColumnDelimiterVariable"] = value;
						m_props["ColumnDelimiter"] = string.Empty;
					}
				}
			}

			/// <summary>
			/// Destination delimiters are offered as verbatim strings with a real backslash, so
			/// \r\n is four characters. The source base uses brace tokens instead.
			/// </summary>
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDelimDescription"), TypeConverter(typeof(ListConverter)), WelreRio.SqlServer.SSIS.Attributes.List(new object[] { @"\r\n", @"\r", @"\n", ";", ":", ",", @"\t", "|" }, false, true), Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public string ColumnDelimiter 
			{
				get { return (string)m_props["ColumnDelimiter"]; }

				set { m_props["ColumnDelimiter"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDelimVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnDelimiterVariable 
			{
				get { return ColumnDelimiter; }

				set { ColumnDelimiter = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsColumnWidthDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public bool IsColumnWidthVariable 
			{
				get { return (bool)m_props["IsColumnWidthVariable"]; }

				set 
				{
					// Stores string.Empty where the constructor stored an int, so ColumnWidth
					// changes from "0" to empty.
					if (IsColumnWidthVariable != value) {
						m_props["IsColumnWidthVariable"] = value;
						m_props["ColumnWidth"] = string.Empty;
					}
				}
			}

			/// <summary>
			/// Exposed as text over a stored value that may be an int or a string; ToString handles
			/// both.
			/// </summary>
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnWidthDescription")]
			public string ColumnWidth 
			{
				get { return m_props["ColumnWidth"].ToString(); }

				set { m_props["ColumnWidth"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnWidthVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnWidthVariable 
			{
				get { return ColumnWidth; }

				set { ColumnWidth = value; }
			}
			#endregion

			#region Routines

			/// <summary>
			/// Each format test inspects ConnectionManager, so it needs Host set and a runtime
			/// connection present.
			/// </summary>
			private bool IsDelimited() 
			{
				return DataFlowTaskPlus.DynamicFlatFileUtils.IsDelimited(ConnectionManager);
			}

			private bool IsFixedWidth() 
			{
				return DataFlowTaskPlus.DynamicFlatFileUtils.IsFixedWidth(ConnectionManager);
			}
			private bool IsRaggedRight() 
			{
				return DataFlowTaskPlus.DynamicFlatFileUtils.IsRaggedRight(ConnectionManager);
			}
			#endregion
		}

		/// <summary>
		/// Flat-file destination registered under a string clsid, sharing all behaviour with the
		/// stock destination through the base class.
		/// </summary>
		internal sealed class DynamicFlatFileDestinationPlus : DynamicFlatFileDestinationBase
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.FlatFileDestination";

			public DynamicFlatFileDestinationPlus(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {}
		}


		/// <summary>
		/// Stock flat-file source wrapper. StoreComponents tests for this exact type when deciding
		/// on delayed validation.
		/// </summary>
		internal sealed class DynamicFlatFileSource : DynamicFlatFileSourceBase 
		{
			public const string Clsid = "{D23FD76B-F51D-420F-BBCB-19CBF6AC1AB4}";

			public DynamicFlatFileSource(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {}
		}

		/// <summary>
		/// Shared flat-file source logic. Rows and checks follow the connection manager's format,
		/// and fixed-width and ragged-right files also get a column count.
		/// </summary>
		internal abstract class DynamicFlatFileSourceBase : DynamicSourceComponent, ICustomTypeDescriptor 
		{
			public const string Clsid = "{D23FD76B-F51D-420F-BBCB-19CBF6AC1AB4}";

			public DynamicFlatFileSourceBase(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("IsColumnDelimiterVariable", false);
					m_props.Add("ColumnDelimiter", string.Empty);
					m_props.Add("IsColumnsCountVariable", false);
					m_props.Add("ColumnsCount", (int) 0);
					m_props.Add("IsColumnWidthVariable", false);
					m_props.Add("ColumnWidth", (int)0);
				}

				// Older settings get literal mode for delimiter and width, but variable mode for
				// the column count.
				if (!m_props.ContainsKey("IsColumnDelimiterVariable")) 
				{
					m_props.Add("IsColumnDelimiterVariable", false);
					m_props.Add("IsColumnsCountVariable", true);
					m_props.Add("IsColumnWidthVariable", false);
				}
			}

			/// <summary>
			/// Delimited sources pass with no checks. Fixed width needs ColumnsCountVariable to be
			/// non-empty; it reads the stored count as text, so the initial 0 gives "0" and passes.
			/// Ragged right needs ColumnWidth to be non-empty. Fixed width is tested first.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (IsFixedWidth() && 
						string.IsNullOrEmpty(ColumnsCountVariable))
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnsCountVariable", m_component.Name);
					}
					else if (IsRaggedRight() && 
						string.IsNullOrEmpty(ColumnWidth))
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnWidth", m_component.Name);
					}
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				// The first matching format decides the rows.
				if (IsDelimited()) 
				{
					list.Add(pdc.Find ("IsColumnDelimiterVariable", false));
					list.Add(IsColumnDelimiterVariable ? (PropertyDescriptor) pdc.Find ("ColumnDelimiterVariable", false) : (PropertyDescriptor) pdc.Find("ColumnDelimiter", false));
				}
				else if (IsFixedWidth())
				{
					// column width is first
					list.Add(pdc.Find ("IsColumnWidthVariable", false));
					list.Add(IsColumnWidthVariable ? (PropertyDescriptor) pdc.Find("ColumnWidthVariable", false) : (PropertyDescriptor) pdc.Find("ColumnWidth", false));

					// columns count is second
					list.Add(pdc.Find ("IsColumnsCountVariable", false));
					list.Add(IsColumnsCountVariable ? (PropertyDescriptor) pdc.Find("ColumnsCountVariable", false) : (PropertyDescriptor) pdc.Find("ColumnsCount", false));
				}
				else if (IsRaggedRight())
				{
					// column width is first
					list.Add(pdc.Find ("IsColumnWidthVariable", false));
					list.Add(IsColumnWidthVariable ? (PropertyDescriptor) pdc.Find("ColumnWidthVariable", false) : (PropertyDescriptor) pdc.Find("ColumnWidth", false));

					// columns count is second
					list.Add(pdc.Find ("IsColumnsCountVariable", false));
					list.Add(IsColumnsCountVariable ? (PropertyDescriptor) pdc.Find("ColumnsCountVariable", false) : (PropertyDescriptor) pdc.Find("ColumnsCount", false));
				}

				// From a runtime type such as DynamicFlatFileSource, two BaseType steps reach
				// DynamicSourceComponent, whose rows come first.
				return AddProperties(list, attributes, GetType().BaseType.BaseType);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsColumnDelimVarDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public bool IsColumnDelimiterVariable 
			{
				get { return (bool)m_props["IsColumnDelimiterVariable"]; }

				set 
				{
					if (IsColumnDelimiterVariable != value) {
						m_props["IsColumnDelimiterVariable"] = value;
						m_props["ColumnDelimiter"] = string.Empty;
					}
				}
			}

			/// <summary>
			/// Source delimiters are brace tokens, unlike the backslash strings of the destination
			/// base.
			/// </summary>
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDelimDescription"), TypeConverter(typeof(ListConverter)), WelreRio.SqlServer.SSIS.Attributes.List(new object[] {"{CR}{LF}", "{CR}", "{LF}", "{;}", "{:}", "{,}", "{t}", "{|}"}, false, true), Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public string ColumnDelimiter 
			{
				get { return (string)m_props["ColumnDelimiter"]; }

				set { m_props["ColumnDelimiter"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDelimVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnDelimiterVariable 
			{
				get { return ColumnDelimiter; }

				set { ColumnDelimiter = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsColumnsCountVarDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public bool IsColumnsCountVariable 
			{
				get { return (bool)m_props["IsColumnsCountVariable"]; }

				set 
				{
					if (IsColumnsCountVariable != value) {
						// Stores string.Empty, which ColumnsCount then reads back as 0.
						m_props["IsColumnsCountVariable"] = value;
						m_props["ColumnsCount"] = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnsCountDescription")]
			public int ColumnsCount 
			{
				// Treats an empty string as 0 and converts anything else. Example: a stored int 0
				// reads as 0, "12" as 12, and "" as 0. A stored variable name would make
				// Convert.ToInt32 throw FormatException.
				get { return string.Empty.Equals(m_props["ColumnsCount"]) ? 0 : Convert.ToInt32(m_props["ColumnsCount"]); }

				// Saves the number as text, so this key may hold either an int or a string.
				set { m_props["ColumnsCount"] = value.ToString(); }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnsCountVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnsCountVariable 
			{
				// Reads the same key as ColumnsCount, but as text. Both the variable row and the
				// fixed-width check use it.
				get { return Convert.ToString(m_props["ColumnsCount"]); }

				set { m_props["ColumnsCount"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsColumnWidthDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public bool IsColumnWidthVariable 
			{
				get { return (bool)m_props["IsColumnWidthVariable"]; }

				set 
				{
					if (IsColumnWidthVariable != value) {
						m_props["IsColumnWidthVariable"] = value;
						m_props["ColumnWidth"] = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnWidthDescription")]
			public string ColumnWidth 
			{
				get { return m_props["ColumnWidth"].ToString(); }

				set { m_props["ColumnWidth"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnWidthVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnWidthVariable 
			{
				get { return ColumnWidth; }

				set { ColumnWidth = value; }
			}
			#endregion

			#region Routines

			private bool IsDelimited() 
			{
				return DataFlowTaskPlus.DynamicFlatFileUtils.IsDelimited(ConnectionManager);
			}

			private bool IsFixedWidth() 
			{
				return DataFlowTaskPlus.DynamicFlatFileUtils.IsFixedWidth(ConnectionManager);
			}

			private bool IsRaggedRight() 
			{
				return DataFlowTaskPlus.DynamicFlatFileUtils.IsRaggedRight(ConnectionManager);
			}
			#endregion
		}

		/// <summary>
		/// Flat-file source registered under a string clsid, with all behaviour inherited from
		/// DynamicFlatFileSourceBase.
		/// </summary>
		internal sealed class DynamicFlatFileSourcePlus : DynamicFlatFileSourceBase
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.FlatFileSource";

			public DynamicFlatFileSourcePlus(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {}
		}

		/// <summary>
		/// Fuzzy-grouping wrapper with one required ColumnConfigurationVariable.
		/// </summary>
		internal sealed class DynamicFuzzyGrouping : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{836E0D0B-0358-45B4-B888-4ADCE9356D4E}";

			public DynamicFuzzyGrouping(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ColumnConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Fails only when ColumnConfigurationVariable is null or empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ColumnConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("ColumnConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnConfigurationVariable 
			{
				get { return (string)m_props["ColumnConfigurationVariable"]; }

				set { m_props["ColumnConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Three variable settings shown in the given order, but Validate requires only
		/// ColumnConfigurationVariable.
		/// </summary>
		[SortProperties(new string[] { "Enabled", "ReferenceTableVariable", "MatchIndexNameVariable", "ColumnConfigurationVariable" })]
		internal sealed class DynamicFuzzyLookup : DynamicTransformComponent, ICustomTypeDescriptor {
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{E4A5F949-EC93-45AB-8B36-B52936257EC2}";

			public DynamicFuzzyLookup(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {
				if (p_props == null) {
					m_props.Add("ReferenceTableVariable", string.Empty);
					m_props.Add("MatchIndexNameVariable", string.Empty);
					m_props.Add("ColumnConfigurationVariable", string.Empty);
				}
			}

			// ReferenceTableVariable and MatchIndexNameVariable may stay empty; only the column
			// configuration is checked.
			public override bool Validate(ref string p_reason) { 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ColumnConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			// Rows after Enabled: reference table, match index, column configuration.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find ("ReferenceTableVariable", false));
				list.Add(pdc.Find ("MatchIndexNameVariable", false));
				list.Add(pdc.Find ("ColumnConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "RefTableVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ReferenceTableVariable {
				get { return (string)m_props["ReferenceTableVariable"]; }

				set { m_props["ReferenceTableVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MatchIndexVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string MatchIndexNameVariable {
				get { return (string)m_props["MatchIndexNameVariable"]; }

				set { m_props["MatchIndexNameVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnConfigurationVariable {
				get { return (string)m_props["ColumnConfigurationVariable"]; }

				set { m_props["ColumnConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Import-column wrapper configured through ColumnConfigurationVariable.
		/// </summary>
		internal sealed class DynamicImportCol : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{9053CAE0-140B-48E4-AEEC-4E6A26E9E436}";

			public DynamicImportCol(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ColumnConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// An empty variable fails with the property and component named in p_reason.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ColumnConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("ColumnConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnConfigurationVariable 
			{
				get { return (string)m_props["ColumnConfigurationVariable"]; }

				set { m_props["ColumnConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Uses the same DerivedConfigurationVariable key as DynamicDerivedColumn, under a
		/// different clsid.
		/// </summary>
		internal sealed class DynamicJavaScriptDerived : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.DerivedColumnComponent";

			public DynamicJavaScriptDerived(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("DerivedConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Requires DerivedConfigurationVariable to be non-empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)DerivedConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "DerivedConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("DerivedConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "DerivedConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string DerivedConfigurationVariable 
			{
				get { return (string)m_props["DerivedConfigurationVariable"]; }

				set { m_props["DerivedConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Lookup wrapper whose single required setting is SqlCommandVariable.
		/// </summary>
		internal sealed class DynamicLookup : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{671046B0-AA63-4C9F-90E4-C06E0B710CE3}";

			public DynamicLookup(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("SqlCommandVariable", string.Empty);
				}
			}

			/// <summary>
			/// Fails when SqlCommandVariable is null or empty, naming it in p_reason.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)SqlCommandVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "SqlCommandVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("SqlCommandVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "SqlVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string SqlCommandVariable 
			{
				get { return (string)m_props["SqlCommandVariable"]; }

				set { m_props["SqlCommandVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Lookup wrapper under a string clsid, configured through ColumnConfigurationVariable
		/// instead of a SQL command variable.
		/// </summary>
		internal sealed class DynamicLookupPlus : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.LookupPlus";

			public DynamicLookupPlus(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ColumnConfigurationVariable", string.Empty);
				}
			}

			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ColumnConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ColumnConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("ColumnConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ColumnConfigurationVariable 
			{
				get { return (string)m_props["ColumnConfigurationVariable"]; }

				set { m_props["ColumnConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Adds nothing of its own. Its rows come from DynamicResultsDestination.GetProperties,
		/// which for this type resolves to the destination rows followed by the mandatory-mapping
		/// rows.
		/// </summary>
		internal sealed class DynamicMongoDbDestination : DynamicResultsDestination, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.MongoDbDestination";

			public DynamicMongoDbDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {}
		}

		/// <summary>
		/// Root object shown in the grid, with one row per component wrapper grouped by kind. It
		/// owns the name-keyed wrapper table and forwards loading, storing and validation to the
		/// view's static routines.
		/// </summary>
		[SortProperties(new string[] { })]
		internal sealed class DynamicNode : IDisposable, ICustomTypeDescriptor, ISelectionNode {
			private TaskHost m_th;
			private IDtsConnectionService m_CS;
			private IDtsVariableService m_vs;
			// Filled by LoadProps and null before that, so GetProperties, Validate and StoreProps
			// need LoadProps to have run first.
			private Hashtable m_h;

			// Takes the connection service as an object and the variable service from the host's
			// site; either one missing throws ArgumentNullException.
			public DynamicNode(TaskHost p_th, object o) 
			{
				m_th = p_th;

				// A non-null object of another type makes this cast throw InvalidCastException. A
				// null passes the cast and is caught by the check below.
				IDtsConnectionService p_cs = (IDtsConnectionService)o;
				if (p_cs == null) 
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "ConnectionService"));
				}
				m_CS = p_cs;

				// as yields null both for a missing service and for a service of another type.
				m_vs = p_th.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (m_vs == null)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "VariableService"));
				}
			}

			~DynamicNode() 
			{
				Dispose();
			}

			public void LoadProps() 
			{
				// Replaces any previous table, so edits made in the old wrappers are discarded.
				m_h = DataFlowDynamicView.LoadComponents(m_th);
			}

			public void StoreProps() 
			{
				// Writes the enabled wrappers' settings back into the task.
				DataFlowDynamicView.StoreComponents(m_th, m_h);
			}

			// Stops at the first enabled wrapper that fails, so p_message carries a single reason;
			// disabled wrappers are skipped. When several fail, Hashtable order decides which
			// failure is reported.
			public bool Validate(ref string p_message) 
			{
				bool hasSucceeded = true;

				foreach (DictionaryEntry de in m_h) {
					DynamicComponent dc = (DynamicComponent) de.Value;

					if (dc.Enabled && !dc.Validate(ref p_message)) {
						hasSucceeded = false;
						break;
					}
				}
				
				return hasSucceeded;
			}

			public TaskHost Host {
				get { return m_th; }
			}

			// I D I S P O S A B L E ___________________________________________________

			public void Dispose() 
			{
			}

			// I C U S T O M T Y P E D E S C I P T O R _________________________________________

			public AttributeCollection GetAttributes() 
			{
				// Same TypeDescriptor delegation as the wrapper classes, with noCustomTypeDesc
				// true.
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName() 
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName() 
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter() 
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent() 
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty() 
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType) 
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes) 
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents() 
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// Builds one ComponentPropertyDescriptor per wrapper, named after the component and
			// placed in the source, destination or transform category. A list attribute offers the
			// enabled and disabled texts. Disabled rows use ListConverter, and enabled rows switch
			// to BaseComplexConverter.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				TypeDescriptor.GetProperties(this, attributes, true);

				ArrayList list = new ArrayList();

				foreach (DictionaryEntry de in m_h) 
				{
					DynamicComponent dc = (DynamicComponent) de.Value;

					// New attribute instances are made for each row, so rows share no attribute
					// objects.
					EditorAttribute ea = new EditorAttribute(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor));
					TypeConverterAttribute tca = new TypeConverterAttribute(typeof(ListConverter));
					// The converter is chosen at query time. RefreshProperties.All makes the grid
					// query again after a change, which swaps the converter once a component is
					// enabled.
					if (dc.Enabled)
						tca = new TypeConverterAttribute(typeof(BaseComplexConverter));

					PropertyDescriptor pd = null;

					switch(dc.ComponentType)
					{
						case ComponentType.SourceAdapter:
							pd = new ComponentPropertyDescriptor(dc, dc.Name, new Attribute [] { 
																										new CategoryAttribute(Res.DataFlowTaskPlus.SourceCategory), 
																										new DescriptionAttribute(Res.DataFlowTaskPlus.EnableDynamicDescription), 
																										new RefreshPropertiesAttribute(RefreshProperties.All), 
																										new WelreRio.SqlServer.SSIS.Attributes.ListAttribute(new object[] { Res.DataFlowTaskPlus.EnabledComponent, Res.DataFlowTaskPlus.DisabledComponent }), 
																										ea, tca
																									});
							break;
						case ComponentType.DestinationAdapter:
							pd = new ComponentPropertyDescriptor(dc, dc.Name, new Attribute [] { 
																										new CategoryAttribute(Res.DataFlowTaskPlus.DestCategory), 	
																										new DescriptionAttribute(Res.DataFlowTaskPlus.EnableDynamicDescription), 
																										new RefreshPropertiesAttribute(RefreshProperties.All), 
																										new WelreRio.SqlServer.SSIS.Attributes.ListAttribute(new object[] { Res.DataFlowTaskPlus.EnabledComponent, Res.DataFlowTaskPlus.DisabledComponent }), 
																										ea, tca
																									});
							break;
						case ComponentType.Transform:
							pd = new ComponentPropertyDescriptor(dc, dc.Name, new Attribute [] { 
																										new CategoryAttribute(Res.DataFlowTaskPlus.TransformCategory), 
																										new DescriptionAttribute(Res.DataFlowTaskPlus.EnableDynamicDescription), 
																										new RefreshPropertiesAttribute(RefreshProperties.All), 
																										new WelreRio.SqlServer.SSIS.Attributes.ListAttribute(new object[] { Res.DataFlowTaskPlus.EnabledComponent, Res.DataFlowTaskPlus.DisabledComponent }), 
																										ea, tca
																									});
							break;
						default:
							// A ComponentType outside the three handled kinds aborts building the
							// whole row list.
							throw new Exception("Unknown component type!");
					}
					list.Add(pd);
				}

				PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(
					(PropertyDescriptor [])
						list.ToArray(typeof(PropertyDescriptor))
					);
				return pdc;
			}

			public PropertyDescriptorCollection GetProperties() 
			{
				return GetProperties(new Attribute[0]);
			}

			// Values of the component rows are read against this node; ComponentPropertyDescriptor
			// ignores its component argument anyway.
			public object GetPropertyOwner(PropertyDescriptor propDesc) 
			{
				return this;
			}

			// Exposes the table to the view's IsEmpty; it is null before LoadProps.
			internal Hashtable Components
			{
				get { return m_h; }
			}
		}

		/// <summary>
		/// OLE DB command wrapper whose single required setting is ParameterColumnsVariable.
		/// </summary>
		internal sealed class DynamicOleDbCmd : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{93FFEC66-CBC8-4C7F-9C6A-CB1C17A7567D}";

			public DynamicOleDbCmd(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ParameterColumnsVariable", string.Empty);
				}
			}

			/// <summary>
			/// Fails when ParameterColumnsVariable is null or empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ParameterColumnsVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ParameterColumnsVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("ParameterColumnsVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ParamColsVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ParameterColumnsVariable 
			{
				get { return (string)m_props["ParameterColumnsVariable"]; }

				set { m_props["ParameterColumnsVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Pivot wrapper with one required PivotKeysVariable.
		/// </summary>
		internal sealed class DynamicPivot : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{AEB2AFAE-2201-48B1-B290-42BB8C9149DD}";

			public DynamicPivot(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("PivotKeysVariable", string.Empty);
				}
			}

			/// <summary>
			/// An empty PivotKeysVariable fails, naming that property and the component.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)PivotKeysVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "PivotKeysVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("PivotKeysVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "PivotVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string PivotKeysVariable 
			{
				get { return (string)m_props["PivotKeysVariable"]; }

				set { m_props["PivotKeysVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Destination with four resource settings added after the results-destination rows.
		/// Missing keys are filled one by one, whether the settings are fresh or saved.
		/// </summary>
		[WelreRio.SqlServer.SSIS.Attributes.SortProperties(new string[] { "Enabled", "CreateConfigurationVariable", "CreateResourceIfMissing", "AddMissingFields", "NewlyAddedFieldsResult" })]
		internal sealed class DynamicRestDestination : DynamicResultsDestination, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.RestDestination";

			public DynamicRestDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("CreateConfigurationVariable", string.Empty);
					m_props.Add("CreateResourceIfMissing", false);
					m_props.Add("AddMissingFields", false);
					m_props.Add("NewlyAddedFieldsResult", string.Empty);
				}
				else
				{
					if(!m_props.ContainsKey("CreateConfigurationVariable")) m_props.Add("CreateConfigurationVariable", string.Empty);
					if(!m_props.ContainsKey("CreateResourceIfMissing")) m_props.Add("CreateResourceIfMissing", false);
					if(!m_props.ContainsKey("AddMissingFields")) m_props.Add("AddMissingFields", false);
					if(!m_props.ContainsKey("NewlyAddedFieldsResult")) m_props.Add("NewlyAddedFieldsResult", string.Empty);
				}
			}

			// Accepts without running any base checks, so neither the mapping-variable nor the
			// mandatory-list requirement applies to this wrapper.
			public override bool Validate(ref string p_reason) 
			{ 
				return true;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

				ArrayList list = new ArrayList()
				{
					pdc.Find("CreateConfigurationVariable", false), 
					pdc.Find("CreateResourceIfMissing", false),
					pdc.Find("AddMissingFields", false),
					pdc.Find("NewlyAddedFieldsResult", false)
				};

				// The default base is DynamicResultsDestination. Its GetProperties runs with this
				// runtime type and steps three levels up, to DynamicDestinationComponent. The
				// resulting order is: destination rows, MandatoryMapping (plus its list in List
				// mode), then these four rows.
				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "RestCreateConfigurationVariableDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string CreateConfigurationVariable 
			{
				get { return (string)m_props["CreateConfigurationVariable"]; }

				set { m_props["CreateConfigurationVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "RestCreateResourceIfMissingDescription"), TypeConverter(typeof(ListConverter)), WelreRio.SqlServer.SSIS.Attributes.List(new object[] { true, false }, false, true), Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public bool CreateResourceIfMissing 
			{
				get { return (bool)m_props["CreateResourceIfMissing"]; }

				set { m_props["CreateResourceIfMissing"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "RestAddMissingFieldsDescription"), TypeConverter(typeof(ListConverter)), WelreRio.SqlServer.SSIS.Attributes.List(new object[] { true, false }, false, true), Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public bool AddMissingFields 
			{
				get { return (bool)m_props["AddMissingFields"]; }

				set { m_props["AddMissingFields"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "RestNewlyAddedFieldsResultDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string NewlyAddedFieldsResult 
			{
				get { return (string)m_props["NewlyAddedFieldsResult"]; }

				set { m_props["NewlyAddedFieldsResult"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Intermediate destination that keeps the mandatory-mapping rows of DynamicDbDestination
		/// but attaches them to the plain destination rows.
		/// </summary>
		internal class DynamicResultsDestination : DynamicDbDestination, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = null;

			public DynamicResultsDestination(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props){ }

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				ArrayList list = _GetNewProperies(attributes);

				// For a direct subclass such as DynamicMongoDbDestination, three BaseType steps go
				// to DynamicResultsDestination, then DynamicDbDestination, then
				// DynamicDestinationComponent, landing on the destination base.
				return AddProperties(list, attributes, GetType().BaseType.BaseType.BaseType);
			}			
		}

		/// <summary>
		/// Sort wrapper with one required SortColumnsVariable.
		/// </summary>
		internal sealed class DynamicSort : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{5B1A3FF5-D366-4D75-AD1F-F19A36FCBEDB}";

			public DynamicSort(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("SortColumnsVariable", string.Empty);
				}
			}

			/// <summary>
			/// Fails when SortColumnsVariable is null or empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)SortColumnsVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "SortColumnsVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("SortColumnsVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "SortVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string SortColumnsVariable 
			{
				get { return (string)m_props["SortColumnsVariable"]; }

				set { m_props["SortColumnsVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Sort wrapper under a string clsid, using the same SortColumnsVariable key and the same
		/// check as DynamicSort.
		/// </summary>
		internal sealed class DynamicSortPlus : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.SortPlus";

			public DynamicSortPlus(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("SortColumnsVariable", string.Empty);
				}
			}

			/// <summary>
			/// Identical rule: an empty sort variable makes this component invalid.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)SortColumnsVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "SortColumnsVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("SortColumnsVariable", false));

				return AddProperties(list, attributes);
			}
			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "SortVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string SortColumnsVariable 
			{
				get { return (string)m_props["SortColumnsVariable"]; }

				set { m_props["SortColumnsVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Generic source wrapper, used by Create for sources without a registered type. It holds
		/// row-disposition settings and an optional filter whose row depends on the filter type.
		/// </summary>
		[SortProperties(new string[] { "Enabled", "ErrorRowDisposition", "TruncationRowDisposition", "IsFilterVariable", "FilterDirect", "FilterFile", "FilterVariable" })]
		internal class DynamicSourceComponent : DynamicComponent , ICustomTypeDescriptor, IComponentSelectionNode 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = null;

			public DynamicSourceComponent(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				// Fresh settings start with no filter and empty filter text.
				if (p_props == null) {
					m_props.Add("FilterType", DataFlowTaskPlus.DynamicSourceComponent.FilterTypes.None);
					m_props.Add("FilterDirect", string.Empty);
				}

				// Dispositions are added whenever they are missing, including for older saved
				// settings: FailComponent when the component uses dispositions, NotUsed otherwise.
				if (!m_props.ContainsKey("ErrorRowDisposition")) 
				{
					if (p_component.UsesDispositions) 
					{
						m_props.Add("ErrorRowDisposition", DTSRowDisposition.RD_FailComponent);
						m_props.Add("TruncationRowDisposition", DTSRowDisposition.RD_FailComponent);
					}
					else 
					{
						m_props.Add("ErrorRowDisposition", DTSRowDisposition.RD_NotUsed);
						m_props.Add("TruncationRowDisposition", DTSRowDisposition.RD_NotUsed);
					}
				}
			}

			// I C U S T O M T Y P E D E S C I P T O R _________________________________________

			public AttributeCollection GetAttributes() 
			{
				// TypeDescriptor delegation with noCustomTypeDesc true, reading this class's own
				// metadata without calling back into it.
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName() 
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName() 
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter() 
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent() 
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty() 
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType) 
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes) 
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents() 
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// Rows are Enabled, the two dispositions and FilterType, then FilterDirect for Direct
			// or FilterFile for File. None adds no filter row, and so does any filter type the
			// switch does not list.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find("Enabled", false));
				list.Add(pdc.Find("ErrorRowDisposition", false));
				list.Add(pdc.Find("TruncationRowDisposition", false));
				list.Add(pdc.Find("FilterType", false));

				object filterPI = null;

				switch (FilterType) 
				{
					case DataFlowTaskPlus.DynamicSourceComponent.FilterTypes.None:
						filterPI = null;
						break;
					case DataFlowTaskPlus.DynamicSourceComponent.FilterTypes.Direct:
						filterPI = pdc.Find("FilterDirect", false);
						break;
					case DataFlowTaskPlus.DynamicSourceComponent.FilterTypes.File:
						filterPI = pdc.Find("FilterFile", false);
						break;
				}
				if (filterPI != null)
					list.Add((PropertyDescriptor)filterPI);
			
				return new PropertyDescriptorCollection(
					(PropertyDescriptor [])
						list.ToArray(typeof(PropertyDescriptor))
					);
			}

			// The parameterless overload forwards with an empty filter array.
			public PropertyDescriptorCollection GetProperties() 
			{
				return GetProperties(new Attribute[0]);
			}

			// Returns the same metadata object as Metadata.
			public IDTSComponentMetaData100 ComponentMetaData
			{
				get { return m_component; }
			}

			#region Properties

			// Puts every source wrapper under the source category in DynamicNode.
			[Browsable(false)]
			public override ComponentType ComponentType 
			{
				get { return ComponentType.SourceAdapter; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ErrorRowDispositionDescription")]
			public DTSRowDisposition ErrorRowDisposition 
			{
				get { return (DTSRowDisposition)m_props["ErrorRowDisposition"]; }

				set { m_props["ErrorRowDisposition"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "TruncationRowDispositionDescription")]
			public DTSRowDisposition TruncationRowDisposition 
			{
				get { return (DTSRowDisposition)m_props["TruncationRowDisposition"]; }

				set { m_props["TruncationRowDisposition"] = value; }
			}

			// Changing the filter type clears the stored filter text, because FilterDirect,
			// FilterFile and FilterVariable all share that one key.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterTypeDescription"), RefreshProperties(RefreshProperties.All), NonEssential]
			public DataFlowTaskPlus.DynamicSourceComponent.FilterTypes FilterType 
			{
				get { return (DataFlowTaskPlus.DynamicSourceComponent.FilterTypes)m_props["FilterType"]; }

				set 
				{
					if (FilterType != value) {
						m_props["FilterType"] = value;
						m_props["FilterDirect"] = string.Empty;
					}
				}
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterDescription"), Editor(typeof(RegularExpressionDialogEditor), typeof(System.Drawing.Design.UITypeEditor)), RegularExpressionDialog]
			public string FilterDirect 
			{
				get { return (string)m_props["FilterDirect"]; }

				set { m_props["FilterDirect"] = value; }
			}

			// Alias over FilterDirect that carries connection attributes; in this form the stored
			// text is a connection name.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterFileDescription"), Connection("FileConnectionType"), TypeConverter(typeof(ConnectionEditor))]
			public string FilterFile 
			{
				get { return FilterDirect; }

				set { FilterDirect = value; }
			}

			// Alias over FilterDirect that carries variable attributes; in this form the stored
			// text is a variable name.
			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string FilterVariable 
			{
				get { return FilterDirect; }

				set { FilterDirect = value; }
			}

			[Browsable(false)]
			public string [] FileConnectionType 
			{
				get { return new string [] { DataFlowTaskPlus.DynamicFlatFileSourcePlus.Cm, DataFlowTaskPlus.DynamicFlatFileSource.Cm }; }
			}
			#endregion

		}

		/// <summary>
		/// Has no Validate override, so an empty ColumnConfigurationVariable still passes.
		/// </summary>
		internal sealed class DynamicTableDifference : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.TableDifference";

			public DynamicTableDifference(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ColumnConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Rows are Enabled followed by ColumnConfigurationVariable.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("ColumnConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "DiffConfigVarDescription"), Variable, TypeConverter(typeof(VariableEditor))]
			public string ColumnConfigurationVariable 
			{
				get { return (string)m_props["ColumnConfigurationVariable"]; }

				set { m_props["ColumnConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Template wrapper with one required TemplateConfigurationVariable.
		/// </summary>
		internal sealed class DynamicTemplate : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "WelreRio.SqlServer.SSIS.Template";

			public DynamicTemplate(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("TemplateConfigurationVariable", string.Empty);
				}
			}

			/// <summary>
			/// Fails when TemplateConfigurationVariable is null or empty.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)TemplateConfigurationVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "TemplateConfigurationVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();
				
				list.Add(pdc.Find ("TemplateConfigurationVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "TemplateConfigVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string TemplateConfigurationVariable 
			{
				get { return (string)m_props["TemplateConfigurationVariable"]; }

				set { m_props["TemplateConfigurationVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Only ExtractionColumnVariable is required; the two exclusion settings may stay empty.
		/// </summary>
		[SortProperties(new string[] { "Enabled", "ExtractionColumnVariable", "ExclusionTableVariable", "ExclusionColumnVariable" })]
		internal sealed class DynamicTermExtraction : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{056F53D1-8081-4D07-8134-1D4DAC244BB2}";

			public DynamicTermExtraction(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("ExtractionColumnVariable", string.Empty);
					m_props.Add("ExclusionTableVariable", string.Empty);
					m_props.Add("ExclusionColumnVariable", string.Empty);
				}
			}

			// Only the extraction column is checked, even though three variables are stored.
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)ExtractionColumnVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ExtractionColumnVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			// Rows after Enabled: extraction column, exclusion table, exclusion column.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find ("ExtractionColumnVariable", false));
				list.Add(pdc.Find ("ExclusionTableVariable", false));
				list.Add(pdc.Find ("ExclusionColumnVariable", false));

				return AddProperties(list, attributes);
			}
			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ExtractColVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ExtractionColumnVariable 
			{
				get { return (string)m_props["ExtractionColumnVariable"]; }

				set { m_props["ExtractionColumnVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ExclTableVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ExclusionTableVariable 
			{
				get { return (string)m_props["ExclusionTableVariable"]; }

				set { m_props["ExclusionTableVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ExclColVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ExclusionColumnVariable 
			{
				get { return (string)m_props["ExclusionColumnVariable"]; }

				set { m_props["ExclusionColumnVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// All three variables are required. They are checked in the order lookup column, reference
		/// table, reference column, and the first empty one is reported.
		/// </summary>
		[SortProperties(new string[] { "Enabled", "LookupColumnVariable", "ReferenceTableVariable", "ReferenceColumnVariable" })]
		internal sealed class DynamicTermLookup : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{ACCC729A-823D-49A7-B16D-F1999AEB1D4C}";

			public DynamicTermLookup(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("LookupColumnVariable", string.Empty);
					m_props.Add("ReferenceTableVariable", string.Empty);
					m_props.Add("ReferenceColumnVariable", string.Empty);
				}
			}

			// Example: with only ReferenceTableVariable empty, p_reason names
			// ReferenceTableVariable; with all three empty, it names LookupColumnVariable.
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)LookupColumnVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "LookupColumnVariable", m_component.Name);
					} 
					else if (string.IsNullOrEmpty((string)ReferenceTableVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ReferenceTableVariable", m_component.Name);
					} 
					else if (string.IsNullOrEmpty((string)ReferenceColumnVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "ReferenceColumnVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find ("LookupColumnVariable", false));
				list.Add(pdc.Find ("ReferenceTableVariable", false));
				list.Add(pdc.Find ("ReferenceColumnVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "LookupColVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string LookupColumnVariable 
			{
				get { return (string)m_props["LookupColumnVariable"]; }

				set { m_props["LookupColumnVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "TermRefTableVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ReferenceTableVariable 
			{
				get { return (string)m_props["ReferenceTableVariable"]; }

				set { m_props["ReferenceTableVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "RefColVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string ReferenceColumnVariable 
			{
				get { return (string)m_props["ReferenceColumnVariable"]; }

				set { m_props["ReferenceColumnVariable"] = value; }
			}

			#endregion
		}

		/// <summary>
		/// Base of all transform wrappers. Its only row is Enabled, which AddProperties places
		/// before each subclass's rows.
		/// </summary>
		[SortProperties(new string[] { "Enabled" })]
		internal class DynamicTransformComponent : DynamicComponent , ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = null;

			public DynamicTransformComponent(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) {}

			// I C U S T O M T Y P E D E S C I P T O R _________________________________________

			public AttributeCollection GetAttributes() 
			{
				// TypeDescriptor delegation with noCustomTypeDesc true, the same as in the source
				// and destination bases.
				return TypeDescriptor.GetAttributes(this, true);
			}

			public string GetClassName() 
			{
				return TypeDescriptor.GetClassName(this, true);
			}

			public string GetComponentName() 
			{
				return TypeDescriptor.GetComponentName(this, true);
			}

			public TypeConverter GetConverter() 
			{
				return TypeDescriptor.GetConverter(this, true);
			}

			public EventDescriptor GetDefaultEvent() 
			{
				return TypeDescriptor.GetDefaultEvent(this, true);
			}

			public PropertyDescriptor GetDefaultProperty() 
			{
				return TypeDescriptor.GetDefaultProperty(this, true);
			}

			public object GetEditor(Type editorBaseType) 
			{
				return TypeDescriptor.GetEditor(this, editorBaseType, true);
			}

			public EventDescriptorCollection GetEvents(Attribute[] attributes) 
			{
				return TypeDescriptor.GetEvents(this, attributes, true);
			}

			public EventDescriptorCollection GetEvents() 
			{
				return TypeDescriptor.GetEvents(this, true);
			}

			// Returns a single row, Enabled, whatever the attribute filter is.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

				return new PropertyDescriptorCollection(
					(PropertyDescriptor[])
						new ArrayList() {
											pdc.Find ("Enabled", false)
										}.ToArray(typeof(PropertyDescriptor))
					);
			}

			public PropertyDescriptorCollection GetProperties() 
			{
				return GetProperties(new Attribute[0]);
			}

			#region Properties

			// Puts every transform wrapper under the transform category in DynamicNode.
			[Browsable(false)]
			public override ComponentType ComponentType 
			{
				get { return ComponentType.Transform; }
			}
			#endregion
		}

		/// <summary>
		/// Unpivot wrapper with three required variables.
		/// </summary>
		internal sealed class DynamicUnpivot : DynamicTransformComponent, ICustomTypeDescriptor 
		{
			// U I D I T ___ M A N A G E R

			public const string Clsid = "{B8B094A9-8809-4E06-8874-5C55606A9FDF}";

			public DynamicUnpivot(IDTSComponentMetaData100 p_component, DataFlowTaskPlus.DynamicComponentProperties p_props) : base (p_component, p_props) 
			{
				if (p_props == null) {
					m_props.Add("PivotColumnVariable", string.Empty);
					m_props.Add("DestinationColumnVariable", string.Empty);
					m_props.Add("PivotKeysVariable", string.Empty);
				}
			}

			/// <summary>
			/// Checks the three variables in order and reports the first empty one. Example: with
			/// only PivotKeysVariable empty, p_reason names PivotKeysVariable.
			/// </summary>
			public override bool Validate(ref string p_reason) 
			{ 
				bool status = base.Validate(ref p_reason);
				if (status) 
				{
					status = false;
					if (string.IsNullOrEmpty((string)PivotColumnVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "PivotColumnVariable", m_component.Name);
					} 
					else if (string.IsNullOrEmpty((string)DestinationColumnVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "DestinationColumnVariable", m_component.Name);
					} 
					else if (string.IsNullOrEmpty((string)PivotKeysVariable)) 
					{
						p_reason = string.Format(Res.DataFlowTaskPlus.InvalidParameter_2P, "PivotKeysVariable", m_component.Name);
					} 
					else
						status = true;
				}
				return status;
			}

			/// <summary>
			/// Rows after Enabled: pivot column, destination column, pivot keys.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes) 
			{
				PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList list = new ArrayList();

				list.Add(pdc.Find ("PivotColumnVariable", false));
				list.Add(pdc.Find ("DestinationColumnVariable", false));
				list.Add(pdc.Find ("PivotKeysVariable", false));

				return AddProperties(list, attributes);
			}

			#region Properties

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "PivotColVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string PivotColumnVariable 
			{
				get { return (string)m_props["PivotColumnVariable"]; }

				set { m_props["PivotColumnVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "DestColVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string DestinationColumnVariable 
			{
				get { return (string)m_props["DestinationColumnVariable"]; }

				set { m_props["DestinationColumnVariable"] = value; }
			}

			[LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "PivotVarDescription"), TypeConverter(typeof(VariableEditor)), Variable]
			public string PivotKeysVariable 
			{
				get { return (string)m_props["PivotKeysVariable"]; }

				set { m_props["PivotKeysVariable"] = value; }
			}
			#endregion
		}
		#endregion

		// P R O P E R T Y    D E S C R I P T O R

		#region ComponentPropertyDescriptor
		sealed class ComponentPropertyDescriptor : PropertyDescriptor 
		{
			/// <summary>
			/// The wrapper this row stands for. Every member reads it instead of the component
			/// argument.
			/// </summary>
			DynamicComponent m_dc;

			/// <summary>
			/// The name is the component name; the attributes come from DynamicNode.GetProperties.
			/// </summary>
			public ComponentPropertyDescriptor(DynamicComponent p_dc, string p_name, params Attribute [] attrs) : base(p_name, attrs) 
			{
				m_dc = p_dc;
			}

			#region PropertyDescriptor Members

			public override bool CanResetValue(object component) 
			{
				// return false to prevent its display
				return false;
			}

			/// <summary>
			/// Reports the wrapper's runtime type as the owning type.
			/// </summary>
			public override Type ComponentType 
			{
				get { return m_dc.GetType(); }
			}

			/// <summary>
			/// Unsupported text takes priority over disabled text. Only an enabled, supported
			/// wrapper is returned as itself.
			/// </summary>
			public override object GetValue(object component) 
			{
				object result;

				if (!m_dc.IsSupported) 
				{
					result = Res.DataFlowTaskPlus.NotSupportedComponent;
				}
				else if (!m_dc.Enabled) 
				{
					result = Res.DataFlowTaskPlus.DisabledComponent;
				}
				else 
				{
					result = m_dc; 
				}
				return result;
			}

			/// <summary>
			/// Unsupported components cannot be switched on from the grid.
			/// </summary>
			public override bool IsReadOnly 
			{
				get { return !m_dc.IsSupported; }
			}

			/// <summary>
			/// Disabled rows are typed as string, so the list of enabled and disabled texts applies
			/// to them. Enabled rows take the wrapper's type.
			/// </summary>
			public override Type PropertyType 
			{
				get 
				{
					Type result = null;

					if (!m_dc.Enabled) 
					{
						result = typeof(string);
					}
					else 
					{
						result = m_dc.GetType(); 
					}
					return result;
				}
			}

			/// <summary>
			/// Resetting is not offered. Since CanResetValue returns false, this throw is reached
			/// only by callers that ignore that answer.
			/// </summary>
			public override void ResetValue(object component) 
			{
				throw new Exception("Cannot reset for now!");
			}

			/// <summary>
			/// Acts only while the wrapper is disabled: choosing the enabled text switches it on,
			/// and any other text leaves it off. Once the wrapper is enabled, calls are ignored, so
			/// this row cannot switch a component back off. The cast requires a string value.
			/// </summary>
			public override void SetValue(object component, object value) 
			{
				if (!m_dc.Enabled) 
				{
					m_dc.Enabled = ((String) value == Res.DataFlowTaskPlus.EnabledComponent);
				}
			}

			public override bool ShouldSerializeValue(object component) 
			{
				// return false to prevent its display
				return false;
			}

			#endregion
		}
		#endregion
	}
}

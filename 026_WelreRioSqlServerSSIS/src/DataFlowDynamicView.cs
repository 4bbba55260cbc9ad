/*
 * Builds the task-editor page that lets the user choose which data-flow sources and destinations
 * get dynamic settings, and edit those settings in a property grid. OnInitialize creates a
 * DynamicNode, whose LoadProps calls LoadComponents to wrap each non-error source output and each
 * destination in a DynamicComponent subclass chosen by class id, seeded from a clone of any
 * matching entry in the task's DynamicComponents array. The grid reads the node through
 * ICustomTypeDescriptor. It shows one row per component, either as an enable/disable list or, once
 * enabled, expanded through DynamicComponentConverter into that component's filtered properties.
 * Edits land in each component's property bag. OnValidate asks every enabled component to check
 * itself, and OnCommit calls StoreProps, which writes back only the enabled components' bags
 * through StoreComponents.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Design;
using Microsoft.SqlServer.Design;
using Microsoft.DataTransformationServices.Controls;
using System;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Editor page that the task UI host drives through the IDTSTaskUIView calls: OnInitialize
    /// first, then OnValidate and OnCommit.
    /// </summary>
    [HelpContext("http://www.welrerio.com/ssis/data-flow-task")]
    public class DataFlowDynamicView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// Designer container, released by Dispose(bool) only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private LocalizablePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Created in OnInitialize. OnCommit, OnValidate and the IDisposable.Dispose path all
        /// dereference it, so they need OnInitialize to have run first.
        /// </summary>
        private DynamicNode m_dynNode;

        /// <summary>
        /// Only builds the controls; no task data is loaded until OnInitialize.
        /// </summary>
        public DataFlowDynamicView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// By C# name lookup, this call binds to the inherited public Component.Dispose(), not to
        /// the explicit IDisposable.Dispose below.
        /// </summary>
        ~DataFlowDynamicView()
        {
            Dispose();
        }

		/// <summary>
		/// Reached only through an IDisposable reference. It disposes the control first, which runs
		/// Dispose(true), and then the node.
		/// </summary>
		void System.IDisposable.Dispose()
		{
            base.Dispose();
			m_dynNode.Dispose();
		}

        /// <summary>
        /// Standard dispose pattern: the designer container is released only on the disposing path,
        /// then the base control cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: one property grid fills the control, sorted by category with the
        /// toolbar hidden, and its PropertyValueChanged event drives the keystroke helper below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.propertyGridGeneral = new LocalizablePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGridGeneral
            // 
            this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
            this.propertyGridGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridGeneral.LocalizableSelectedObject = null;
            this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
            this.propertyGridGeneral.Name = "propertyGridGeneral";
            this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
            this.propertyGridGeneral.TabIndex = 1;
            this.propertyGridGeneral.ToolbarVisible = false;
            this.propertyGridGeneral.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGridGeneral_PropertyValueChanged);
            // 
            // DataFlowDynamicView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DataFlowDynamicView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds the table that the grid shows, keyed by DynamicComponent.Name. Each source
        /// contributes one entry per non-error output, and each destination contributes one entry
        /// for its first input. A stored bag is reused only when its ID, CLSID and, for sources,
        /// Output all match. A component with no match starts disabled with fresh default
        /// properties.
        /// </summary>
        internal static Hashtable LoadComponents(TaskHost taskHost)
        {
            Hashtable components = new Hashtable();
            // InnerObject must be a DataFlowTaskPlus10; OnInitialize checks this before the node
            // ever calls here.
            DataFlowTaskPlus10 task = (DataFlowTaskPlus10)taskHost.InnerObject;
            // The same task object also serves as the pipeline, and its metadata collection lists
            // every component in the data flow.
            IDTSComponentMetaDataCollection100 metadata = ((IDTSPipeline100)task).ComponentMetaDataCollection;
            // Previously committed settings, one bag per enabled component, as written by
            // StoreComponents.
            DataFlowTaskPlus10.DynamicComponentProperties[] stored = (DataFlowTaskPlus10.DynamicComponentProperties[])task.DynamicComponents;

            foreach (IDTSComponentMetaData100 component in metadata)
            {
                // This is a bit test on the flags value. Because the destination test sits in the
                // else branch, a component flagged as both is handled here as a source.
                if ((component.ObjectType & DTSObjectType.Source) != 0)
                {
                    // One entry for each regular output of the source.
                    int count = component.OutputCollection.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IDTSOutput100 output = component.OutputCollection[i];
                        // Error outputs never get a dynamic entry and are not counted in a
                        // source's output total either.
                        if (!output.IsErrorOut)
                        {
                            // Array.Find returns the first matching bag or null. For example, a
                            // stored bag {ID=5, Output="A", CLSID=c} matches only output "A" of
                            // component 5, and only if that component's class id is still c.
                            DataFlowTaskPlus10.DynamicComponentProperties props = Array.Find<DataFlowTaskPlus10.DynamicComponentProperties>(stored,
                                delegate(DataFlowTaskPlus10.DynamicComponentProperties item)
                                {
                                    int id = (int)item["ID"];
                                    // Entries without an Output key give null here, so they can
                                    // only match an output whose name is also null.
                                    string outputName = item.ContainsKey("Output") ? (string)item["Output"] : null;
                                    string clsid = (string)item["CLSID"];
                                    return component.ID == id && output.Name == outputName && UtilsUI.GetComponentClsid(component) == clsid;
                                });
                            // The grid works on the result of Clone rather than on the instance in
                            // the stored array; the original is replaced only when StoreComponents
                            // writes a new array.
                            if (props != null)
                                props = (DataFlowTaskPlus10.DynamicComponentProperties)props.Clone();

                            // A non-null props makes the new wrapper start enabled; null makes its
                            // constructor build default keys.
                            DynamicComponent dynComponent = DynamicComponent.Create(component, output.Name, props);
                            // Host must be set before anything reads ConnectionManager, which
                            // depends on the connections fetched in the Host setter.
                            dynComponent.Host = taskHost;
                            // Hashtable.Add throws ArgumentException if two wrappers produce the
                            // same Name.
                            components.Add(dynComponent.Name, dynComponent);
                        }
                    }
                }
                else if ((component.ObjectType & DTSObjectType.Destination) != 0)
                {
                    // Destination bags are matched on ID and CLSID only, because each destination
                    // yields a single entry.
                    DataFlowTaskPlus10.DynamicComponentProperties props = Array.Find<DataFlowTaskPlus10.DynamicComponentProperties>(stored,
                        delegate(DataFlowTaskPlus10.DynamicComponentProperties item)
                        {
                            int id = (int)item["ID"];
                            string clsid = (string)item["CLSID"];
                            return component.ID == id && UtilsUI.GetComponentClsid(component) == clsid;
                        });
                    if (props != null)
                        props = (DataFlowTaskPlus10.DynamicComponentProperties)props.Clone();

                    // Only the first input's name is recorded; any further inputs get no entry of
                    // their own.
                    DynamicComponent dynComponent = DynamicComponent.Create(component, component.InputCollection[0].Name, props);
                    dynComponent.Host = taskHost;
                    components.Add(dynComponent.Name, dynComponent);
                }
            }
            return components;
        }

        /// <summary>
        /// Writes back a bag for each enabled component and drops disabled ones, so disabling a
        /// component discards its settings at commit.
        /// </summary>
        internal static void StoreComponents(TaskHost taskHost, Hashtable components)
        {
            ArrayList enabled = new ArrayList();
            foreach (DictionaryEntry c in components)
            {
                DynamicComponent component = (DynamicComponent)c.Value;
                if (component.Enabled)
                {
                    // This flag is set on the package's component metadata itself, not on the bag,
                    // and nothing here sets it back when the component is later disabled.
                    component.Metadata.ValidateExternalMetadata = false;
                    enabled.Add(component.Properties);
                }
            }

            DataFlowTaskPlus10 task = (DataFlowTaskPlus10)taskHost.InnerObject;
            // This replaces the whole array. Its order follows Hashtable enumeration, which is not
            // defined, so LoadComponents matches entries by key fields rather than by position.
            task.DynamicComponents = enabled.ToArray(typeof(DataFlowTaskPlus10.DynamicComponentProperties));
        }

        /// <summary>
        /// The taskHost argument is not consulted; the node already holds the TaskHost it loaded
        /// from.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            // Save all data before we apply to the Task Host.
            m_dynNode.StoreProps();
        }

        /// <summary>
        /// Argument checks run in order: a null host, a host that wraps another task type, then a
        /// missing connection service. Each throws before any state is created.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            TaskHost thost = (TaskHost)taskHost;
            // The cast to TaskHost throws InvalidCastException for other types; this test then
            // rejects hosts wrapping a different task.
            if (!(thost.InnerObject is DataFlowTaskPlus10))
                throw new ArgumentException(Res.DataFlowTaskPlus.MustInitializeToTask, "taskHost"); // specialized Data Flow Task msg is used.

            if (connections == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

            IDtsConnectionService cs = (IDtsConnectionService)connections;

            // The node also fetches IDtsVariableService from the host's site and throws if that
            // service is absent.
            m_dynNode = new DynamicNode(thost, cs);
            // LoadProps must run before the node reaches the grid, because the node's
            // GetProperties enumerates the table that LoadProps fills.
            m_dynNode.LoadProps();

            propertyGridGeneral.LocalizableSelectedObject = m_dynNode;
            // Expanding all items opens every enabled component, since only enabled rows carry the
            // expandable converter.
            propertyGridGeneral.ExpandAllGridItems();
        }

        /// <summary>
        /// Leaves bCanLeaveView as the host passed it, so this view never blocks navigation.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Only ever clears bViewIsValid; when every check passes, the caller's value stays as it
        /// was.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            if (!m_dynNode.Validate(ref reason))
                bViewIsValid = false;
        }


        /// <summary>
        /// The old value equals the Disabled text only when a component row has just moved off the
        /// disabled state. The test compares localized strings, so it relies on GetValue returning
        /// that same resource text.
        /// </summary>
        private void propertyGridGeneral_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // This is a simple trick to let us know when the user has changed the value of the enable/disabled property.
            // In that scenario, we want to do a few things for the user:
            // 1. Expand the changed property automatically.
            // 2. Switch to property editing of the component filter so that there's no need to mouse over the property and click to dropdown.
            //    This is accomplished by SendKeys: ALT-Numpad Plus for dropdown (+), DOWN to select editing, TAB to shift focus to value column.
            if (e.OldValue is String && (string)e.OldValue == Res.DataFlowTaskPlus.DisabledComponent)
            {
                // The three keystrokes go to whatever control has focus, which is expected to be
                // the grid row just edited.
                SendKeys.Send("{+}");
                SendKeys.Send("{DOWN}");
                SendKeys.Send("{TAB}");
            }
        }

        /// <summary>
        /// Presents one DynamicComponent as one top-level grid row. The row's value and type switch
        /// between a plain string when disabled or unsupported and the component object itself when
        /// enabled. The component argument of each override is ignored, and m_component is used
        /// throughout.
        /// </summary>
        private class ComponentPropertyDescriptor : PropertyDescriptor
        {
            private DynamicComponent m_component;
            public ComponentPropertyDescriptor(DynamicComponent component, string name, params Attribute[] attributes)
                : base(name, attributes)
            {
                m_component = component;
            }

            /// <summary>
            /// Returning false keeps the grid's reset command unavailable for these rows.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                return false;
            }

            /// <summary>
            /// The type of the wrapped component rather than of DynamicNode, even though the node
            /// is what the grid selected.
            /// </summary>
            public override Type ComponentType
            {
                get { return m_component.GetType(); }
            }

            /// <summary>
            /// Unsupported is checked before enabled, so an unsupported component always shows the
            /// not-supported text. Otherwise a disabled row shows the disabled text, and an enabled
            /// row returns the component, which the grid expands through DynamicComponentConverter.
            /// </summary>
            public override object GetValue(object component)
            {
                object val = null;
                if (!m_component.IsSupported)
                    val = Res.DataFlowTaskPlus.NotSupportedComponent;
                else if (!m_component.Enabled)
                    val = Res.DataFlowTaskPlus.DisabledComponent;
                else
                    val = m_component;
                return val;
            }
            /// <summary>
            /// Unsupported components cannot be switched on from the grid.
            /// </summary>
            public override bool IsReadOnly
            {
                get { return !m_component.IsSupported; }
            }
            /// <summary>
            /// Switches the reported type so that a disabled row edits like a string list while an
            /// enabled row exposes the component type.
            /// </summary>
            public override Type PropertyType
            {
                get
                {
                    Type type = null;
                    if (!m_component.Enabled)
                        type = typeof(string);
                    else
                        type = m_component.GetType();
                    return type;
                }
            }
            public override void ResetValue(object component)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            /// <summary>
            /// The value is the text picked from the Enabled/Disabled list. Picking the Disabled
            /// text leaves the flag false. Once enabled, values are ignored here, and disabling
            /// goes through the component's own Enabled sub-property, which its GetProperties lists
            /// first.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                // UI can only change enabled/disabled state.
                if (!m_component.Enabled)
                    m_component.Enabled = (string)value == Res.DataFlowTaskPlus.EnabledComponent;
            }
            /// <summary>
            /// False means the grid never shows these rows in bold as changed from default.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }

        // This converter replaces ListConverter so that the type is not converted to its string form.
        // Return value of string for the property grid is required so that we can substitute disabled text.
        private class DynamicComponentConverter : TypeConverter
        {
            public DynamicComponentConverter()
            {
            }

            /// <summary>
            /// A blank string fills the value cell of an enabled row, so only its expanded children
            /// carry information.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return string.Empty;
                return base.ConvertTo(context, culture, value, destinationType);
            }

            /// <summary>
            /// Refusing string input stops the user typing into the expanded row, while other
            /// sources are still accepted.
            /// </summary>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return false;
                return true;
            }

            /// <summary>
            /// Hands off to the component's ICustomTypeDescriptor, so the children shown depend on
            /// the component's current filter or mapping mode.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(value, attributes);
            }

            /// <summary>
            /// Returning true makes enabled rows expandable in the grid.
            /// </summary>
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// Base wrapper pairing one pipeline component with its property bag and enabled flag.
        /// Subclasses add typed properties stored under bag keys and their own Validate checks.
        /// </summary>
        internal abstract class DynamicComponent : ISelectionNode
        {
            #region Static
            /// <summary>
            /// Maps a class-id string to the wrapper type registered for it. It is filled once by
            /// the static constructor and only read afterwards.
            /// </summary>
            private static Hashtable g_dynamicTypes;
            /// <summary>
            /// Scans this assembly for concrete DynamicComponent subclasses and reads each one's
            /// public static Clsid field. A type whose Clsid is null or empty is not registered, so
            /// DynamicSourceComponent and DynamicDestinationComponent are reached only through the
            /// fallback in Create.
            /// </summary>
            static DynamicComponent()
            {
                // Register specialized components.
                g_dynamicTypes = new Hashtable();
                Type tdc = typeof(DynamicComponent);
                Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                foreach (Type t in types)
                {
                    if (!t.IsAbstract && t.IsSubclassOf(tdc))
                    {
                        // A const is a public static field, so GetField with these flags reads the
                        // value that a subclass declares with new const.
                        string clsid = (string)t.InvokeMember("Clsid", BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public, null, null, new Object[0] { });
                        if (!string.IsNullOrEmpty(clsid))
                            g_dynamicTypes[clsid] = t;
                    }
                }
            }

            /// <summary>
            /// Picks the most specific wrapper for a component. A registered class id wins;
            /// otherwise the Source or Destination flag chooses a generic base wrapper.
            /// </summary>
            public static DynamicComponent Create(IDTSComponentMetaData100 component, string ioName, DataFlowTaskPlus10.DynamicComponentProperties props)
            {
                string clsid = UtilsUI.GetComponentClsid(component);

                if (g_dynamicTypes.Contains(clsid))
                {
                    Type t = (Type)g_dynamicTypes[clsid];
                    // Every registered type must declare a public constructor taking exactly these
                    // three parameter types, in this order.
                    System.Reflection.ConstructorInfo ci = t.GetConstructor(new Type[] { typeof(IDTSComponentMetaData100), typeof(string), typeof(DataFlowTaskPlus10.DynamicComponentProperties) });
                    return (DynamicComponent)ci.Invoke(new object[] { component, ioName, props });
                }
                else
                {
                    // Fallback to a base class.
                    DTSObjectType compType = component.ObjectType & (DTSObjectType.Source | DTSObjectType.Destination);
                    // Masking keeps only the two role bits. A value with both bits set, or with
                    // neither, matches no case and throws.
                    switch (compType)
                    {
                        case DTSObjectType.Source:
                            return new DynamicSourceComponent(component, ioName, props);
                        case DTSObjectType.Destination:
                            return new DynamicDestinationComponent(component, ioName, props);
                        default:
                            throw new Exception("Unhandled component type.");
                    }
                }
            }
            #endregion

            /// <summary>
            /// Pipeline metadata for the wrapped component, reused for naming, outputs and the
            /// runtime connection.
            /// </summary>
            protected IDTSComponentMetaData100 m_component;
            /// <summary>
            /// Class id cached at construction and used for IsSupported and the bag's CLSID key.
            /// </summary>
            protected string m_clsid;
            private String m_name;
            /// <summary>
            /// Property bag that is stored back to the task when the component is enabled. Every
            /// typed property of the subclasses reads and writes a key in it.
            /// </summary>
            protected DataFlowTaskPlus10.DynamicComponentProperties m_props;
            /// <summary>
            /// Defaults to false unless the constructor received an existing bag.
            /// </summary>
            private bool m_enabled;
            private TaskHost m_taskHost;
            /// <summary>
            /// Set only by the Host setter; ConnectionManager resolves ids against it.
            /// </summary>
            private Connections m_connections;

            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_taskHost; }
                set
                {
                    m_taskHost = value;
                    if (m_taskHost != null)
                    {
                        IDtsConnectionService cs = (IDtsConnectionService)m_taskHost.Site.GetService(typeof(IDtsConnectionService));
                        m_connections = cs.GetConnections();
                    }
                }
            }

            /// <summary>
            /// A non-null bag means settings were previously stored, so the component starts
            /// enabled with that bag. With null, a new bag is seeded with the ID and CLSID keys
            /// that LoadComponents later matches on, and subclasses add their own defaults.
            /// </summary>
            public DynamicComponent(IDTSComponentMetaData100 component, DataFlowTaskPlus10.DynamicComponentProperties props)
            {
                m_component = component;
                m_clsid = UtilsUI.GetComponentClsid(m_component);
                m_name = m_component.Name;
                m_props = props;
                if (m_props != null)
                {
                    // Already enabled if the component has properties.
                    m_enabled = true;
                }
                else
                {
                    // Set up initial properties.
                    m_props = new DataFlowTaskPlus10.DynamicComponentProperties();
                    m_props.Add("ID", component.ID);
                    m_props.Add("CLSID", m_clsid);
                }
            }

            /// <summary>
            /// Returning the component itself means grid edits of its properties land on this
            /// object.
            /// </summary>
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            /// <summary>
            /// RefreshProperties.All makes the grid re-query the node, so the row switches between
            /// its disabled string form and its expanded form after a change.
            /// </summary>
            [RefreshProperties(RefreshProperties.All)]
            public bool Enabled
            {
                get { return m_enabled; }
                set { m_enabled = value; }
            }

            [Browsable(false)]
            public IDTSComponentMetaData100 Metadata
            {
                get { return m_component; }
            }

            [Browsable(false)]
            public abstract ComponentType ComponentType { get; }

            [Browsable(false)]
            public DataFlowTaskPlus10.DynamicComponentProperties Properties
            {
                get { return m_props; }
            }

            [Browsable(false)]
            public virtual string Name
            {
                get { return m_name; }
            }

            /// <summary>
            /// The decision rests only on the cached class id.
            /// </summary>
            [Browsable(false)]
            public bool IsSupported
            {
                get { return DataFlowTaskPlus10.DynamicComponent.IsSupported(m_clsid); }
            }

            /// <summary>
            /// Resolves the first runtime connection's manager id against the connections fetched
            /// when Host was set. For example, a flat file source whose first runtime connection
            /// points at manager id X returns Connections[X]. It therefore needs Host to have been
            /// set.
            /// </summary>
            [Browsable(false)]
            protected ConnectionManager ConnectionManager
            {
                get
                {
                    string id = m_component.RuntimeConnectionCollection[0].ConnectionManagerID;
                    return m_connections[id];
                }
            }

            /// <summary>
            /// Convenience method to add additional properties to existing properties.
            /// e.g. add additional file type properties to flat file source component.
            /// </summary>
            /// <param name="addProps"></param>
            /// <param name="attributes"></param>
            /// <returns></returns>
            protected PropertyDescriptorCollection AddProperties(ArrayList addProps, Attribute[] attributes)
            {
                // Get base properties.
                ICustomTypeDescriptor this_ = (ICustomTypeDescriptor)this;
                // The subclasses hide GetProperties with new rather than override it, so
                // reflecting on the runtime type's base type runs the parent's list-building on
                // this instance. This is one level above the calling class only when that class is
                // the runtime type.
                PropertyDescriptorCollection baseProps = (PropertyDescriptorCollection)this_.GetType().BaseType.InvokeMember("GetProperties", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this_, new Object[] { attributes });

                // Create new array of appropriate size.
                int baseCount = baseProps.Count;
                int customCount = addProps.Count;
                // Base entries come first, then the added ones. For example, four base rows plus
                // one delimiter row give an array of five.
                PropertyDescriptor[] props = new PropertyDescriptor[baseCount + customCount];
                // Copy base properties first.
                baseProps.CopyTo(props, 0);
                // Copy our additional properties.
                for (int i = 0; i < customCount; i++)
                {
                    props[baseCount + i] = (PropertyDescriptor)addProps[i];
                }
                // Return the new array of properties.
                return new PropertyDescriptorCollection(props);
            }

            /// <summary>
            /// Required validation for components.
            /// </summary>
            /// <param name="message"></param>
            /// <returns></returns>
            public virtual bool Validate(ref string message)
            {
                // No checks at this level, so subclasses that chain to it always go on to their
                // own tests.
                return true;
            }
        }

        /// <summary>
        /// Generic source wrapper. It stores an output name and a filter whose meaning depends on
        /// FilterType: a regular expression, a file connection, or a variable, all kept under the
        /// single Filter key.
        /// </summary>
        [SortProperties(new string[] { "Enabled", "Output",
                                       "IsFilterVariable", "FilterDirect", "FilterFile", "FilterVariable" })]
        internal class DynamicSourceComponent : DynamicComponent, ICustomTypeDescriptor, IComponentSelectionNode
        {
            // Null keeps this generic class out of the class-id registry.
            public const string Clsid = null;
            // Number of non-error outputs, counted once at construction. When more than one
            // exists, Name is qualified with the output name.
            private int m_outCount;

            // Defaults are added only for a new bag; a stored bag is assumed to already hold
            // Output, FilterType and Filter.
            public DynamicSourceComponent(IDTSComponentMetaData100 component, String output, DataFlowTaskPlus10.DynamicComponentProperties props)
                : base(component, props)
            {
                if (props == null)
                {
                    // Set up additional custom properties.
                    m_props.Add("Output", output);
                    m_props.Add("FilterType", DataFlowTaskPlus10.FilterTypes.Direct);
                    m_props.Add("Filter", string.Empty);
                }
                m_outCount = _GetOutputCount();
            }

            private int _GetOutputCount()
            {
                int count = 0;
                int total = m_component.OutputCollection.Count;
                for (int i = 0; i < total; i++)
                {
                    if (!m_component.OutputCollection[i].IsErrorOut)
                        count++;
                }
                return count;
            }

            // With File or Variable filtering, an empty filter fails and the message names the
            // component. With Direct filtering, an empty filter passes.
            public override bool Validate(ref string message)
            {
                bool valid = base.Validate(ref message);
                if (valid)
                {
                    // Reset valid to false.
                    valid = false;

                    // Validate our custom properties.
                    if ((FilterType == DataFlowTaskPlus10.FilterTypes.File || FilterType == DataFlowTaskPlus10.FilterTypes.Variable) &&
                        string.IsNullOrEmpty(FilterDirect))
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidFilter_1P, m_component.Name);
                    }
                    else
                        valid = true;
                }
                return valid;
            }

        #region ICustomTypeDescriptor Members

            // These members pass true for noCustomTypeDesc, so TypeDescriptor reflects over the
            // class directly instead of calling back into this ICustomTypeDescriptor
            // implementation, which would recurse.
            public AttributeCollection GetAttributes()
            {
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

            /// <summary>
            /// Generate custom property list based on the filter type.
            /// </summary>
            /// <param name="attributes"></param>
            /// <returns></returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Reflection lists every public browsable property, and from those only Enabled,
                // Output, FilterType and the single filter view matching FilterType are kept.
                PropertyDescriptorCollection defProps = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList props = new ArrayList();
                props.Add(defProps.Find("Enabled", false));
                props.Add(defProps.Find("Output", false));
                props.Add(defProps.Find("FilterType", false));
                object filter = null;
                // The three filter views share one bag value, so exactly one is shown at a time.
                // For example, FilterType Variable shows FilterVariable with the variable picker.
                switch (FilterType)
                {
                    case DataFlowTaskPlus10.FilterTypes.Direct:
                        filter = defProps.Find("FilterDirect", false);
                        break;
                    case DataFlowTaskPlus10.FilterTypes.File:
                        filter = defProps.Find("FilterFile", false);
                        break;
                    case DataFlowTaskPlus10.FilterTypes.Variable:
                        filter = defProps.Find("FilterVariable", false);
                        break;
                }
                props.Add(filter);
                PropertyDescriptor[] attrs = (PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(attrs);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

        #endregion

            // Exposes the raw metadata object, which the grid also lists unless it is filtered
            // out.
            public IDTSComponentMetaData100 ComponentMetaData
            {
                get { return m_component; }
            }

            // Read-only, so the row shows which output these settings belong to.
            public string Output
            {
                get { return (string)m_props["Output"]; }
            }

            [Browsable(false)]
            public override ComponentType ComponentType
            {
                get { return ComponentType.SourceAdapter; }
            }

            // For example, a source "Src" with regular outputs "A" and "B" yields the names "Src
            // (A)" and "Src (B)". With a single output, the name stays "Src". These names are the
            // Hashtable keys.
            [Browsable(false)]
            public override string Name
            {
                get
                {
                    string name = base.Name;
                    if (m_outCount > 1)
                    {
                        name = string.Format("{0} ({1})", base.Name, m_props["Output"]);
                    }
                    return name;
                }
            }

            // RefreshProperties.All makes the grid re-run GetProperties after a change so that the
            // matching filter row appears.
            [RefreshProperties(RefreshProperties.All),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterTypeDescription")]
            public DataFlowTaskPlus10.FilterTypes FilterType
            {
                get { return (DataFlowTaskPlus10.FilterTypes)m_props["FilterType"]; }
                set
                {
                    // The old filter text is cleared on any real change, because a regular
                    // expression, a connection name and a variable name are not interchangeable.
                    // Re-selecting the same type keeps the text.
                    if (FilterType != value)
                    {
                        m_props["FilterType"] = value;
                        m_props["Filter"] = string.Empty;
                    }
                }
            }

            // The Direct view of the shared Filter value, edited with a regular-expression dialog.
            [Editor(typeof(RegularExpressionDialogEditor), typeof(System.Drawing.Design.UITypeEditor)),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterDescription"),
            WelreRio.SqlServer.SSIS.Attributes.RegularExpressionDialog()]
            public string FilterDirect
            {
                get { return (string)m_props["Filter"]; }
                set { m_props["Filter"] = value; }
            }

            // The File view of the same Filter key. The Connection attribute names
            // FileConnectionType as the list of allowed connection kinds.
            [TypeConverter(typeof(ConnectionEditor)),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterFileDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            public string FilterFile
            {
                get { return FilterDirect; }
                set { FilterDirect = value; }
            }

            // The Variable view of the same Filter key, edited through the variable picker.
            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "FilterVarDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Variable()]
            [TypeConverter(typeof(VariableEditor))]
            public string FilterVariable
            {
                get { return FilterDirect; }
                set { FilterDirect = value; }
            }

            // Hidden from the grid. It is the property named by the Connection attributes on
            // FilterFile and Mapping.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new string[] { "FILE", "FLATFILE" }; }
            }
        }

        /// <summary>
        /// Source wrapper registered for one specific class id. It adds a required Configuration
        /// connection to the base source rows. Re-listing ICustomTypeDescriptor maps the
        /// interface's GetProperties(Attribute[]) to the new method declared here.
        /// </summary>
        internal class DynamicEdiSource : DynamicSourceComponent, ICustomTypeDescriptor
        {
            /// <summary>
            /// Hiding the base null value with new const lets the static scan register this class
            /// under this string.
            /// </summary>
            public new const string Clsid = "WelreRio.SqlServer.SSIS.EDISource, WelreRio.SSISPlus.2008, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            /// <summary>
            /// The base constructor runs first, so the filter defaults exist before Configuration
            /// is added to a new bag.
            /// </summary>
            public DynamicEdiSource(IDTSComponentMetaData100 component, string output, DataFlowTaskPlus10.DynamicComponentProperties props)
                : base(component, output, props)
            {
                if (props == null)
                {
                    // Set up additional custom properties.
                    m_props.Add("Configuration", string.Empty);
                }
            }

            /// <summary>
            /// EDI source adds the configuration property.
            /// </summary>
            /// <param name="attributes"></param>
            /// <returns></returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Reflects over this class only to find the Configuration descriptor; the base
                // rows are added by AddProperties.
                PropertyDescriptorCollection defProps = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList props = new ArrayList();
                props.Add(defProps.Find("Configuration", false));
                return AddProperties(props, attributes);
            }


            /// <summary>
            /// Configuration is chosen from the package's FILE or FLATFILE connections through the
            /// inherited FileConnectionType list.
            /// </summary>
            [TypeConverter(typeof(ConnectionEditor)),
            LocalizablePropertyDescription(typeof(Res.EDISource), "LoadConfigDescription"),
            WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
            public string Configuration
            {
                get { return (string)m_props["Configuration"]; }
                set { m_props["Configuration"] = value; }
            }

            /// <summary>
            /// Runs the base filter check first; when that passes, an empty Configuration fails
            /// with a message naming the component.
            /// </summary>
            public override bool Validate(ref string message)
            {
                bool valid = base.Validate(ref message);
                if (valid)
                {
                    // Reset valid to false.
                    valid = false;

                    // Validate our custom properties.
                    if (string.IsNullOrEmpty(Configuration))
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidEDIConfiguration_1P, m_component.Name);
                    }
                    else
                        valid = true;
                }
                return valid;
            }
        }

        /// <summary>
        /// Flat-file source wrapper whose extra rows and checks depend on the format of its
        /// connection manager, which is read again each time the list is built or validated.
        /// </summary>
        internal class DynamicFlatFileSource : DynamicSourceComponent, ICustomTypeDescriptor
        {
            public new const string Clsid = "{5ACD952A-F16A-41D8-A681-713640837664}";

            /// <summary>
            /// ColumnsCount holds a variable name, so its default is an empty string, while
            /// ColumnWidth holds a number that defaults to 0.
            /// </summary>
            public DynamicFlatFileSource(IDTSComponentMetaData100 component, String output, DataFlowTaskPlus10.DynamicComponentProperties props)
                : base(component, output, props)
            {
                if (props == null)
                {
                    // Set up additional custom properties.
                    m_props.Add("ColumnDelimiter", string.Empty);
                    m_props.Add("ColumnsCount", string.Empty);
                    m_props.Add("ColumnWidth", 0);
                }
            }

            /// <summary>
            /// Flat file source custom properties are dependent on the connection type.
            /// </summary>
            /// <param name="attributes"></param>
            /// <returns></returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection defProps = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList props = new ArrayList();
                // The format tests run in order: delimited, then fixed width, then ragged right. A
                // connection that matches none of them gets only the base source rows.
                if (this._IsDelimited())
                {
                    // Flat file has the delimiter character.
                    props.Add(defProps.Find("ColumnDelimiter", false));
                }
                else if (this._IsFixedWidth())
                {
                    // No fixed width properties available for flat file.
                    props.Add(defProps.Find("ColumnsCountVariable", false));
                }
                else if (this._IsRaggedRight())
                {
                    // Ragged right has the delimiter character and fixed widths properties.
                    // We need to ask the user for the column widths.
                    props.Add(defProps.Find("ColumnWidth", false));
                    // Ragged right shows both the width and the column-count variable rows.
                    props.Add(defProps.Find("ColumnsCountVariable", false));
                }
                return AddProperties(props, attributes);
            }

            /// <summary>
            /// The list entries are escape text rather than control characters, so choosing the
            /// first one stores the four characters backslash, r, backslash, n. Users cannot edit
            /// the list, but the converter may accept values not in it.
            /// </summary>
            [WelreRio.SqlServer.SSIS.Attributes.List(new object[]{ "\\r\\n"/*CR, LF*/,  
                                                        "\\r",    /*CR*/
                                                        "\\n",    /*LF*/
                                                        ";",
                                                        ":",
                                                        ",", 
                                                        "\\t",    /*Tab*/
                                                        "|", 
                                                        },
                                                        false /*User can't edit the list */, true /* Converter can create new items. */),
            TypeConverter(typeof(ListConverter)),
            Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDelimDescription")]
            public string ColumnDelimiter
            {
                get { return (string)m_props["ColumnDelimiter"]; }
                set { m_props["ColumnDelimiter"] = value; }
            }

            /// <summary>
            /// The grid name differs from the bag key: this property is stored under ColumnsCount.
            /// </summary>
            [WelreRio.SqlServer.SSIS.Attributes.Variable(),
            TypeConverter(typeof(VariableEditor)),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnsCountVarDescription")]
            public string ColumnsCountVariable
            {
                get { return (string)m_props["ColumnsCount"]; }
                set { m_props["ColumnsCount"] = value; }
            }

            /// <summary>
            /// Must be above zero for ragged-right files. The default of 0 fails Validate until the
            /// user sets a width.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnWidthDescription")]
            public int ColumnWidth
            {
                get { return (int)m_props["ColumnWidth"]; }
                set { m_props["ColumnWidth"] = value; }
            }

            /// <summary>
            /// The checks run in the same order as the format tests, so only the first matching
            /// format is validated. For example, a ragged-right connection with ColumnWidth 0 gives
            /// the InvalidColumnWidth message.
            /// </summary>
            public override bool Validate(ref string message)
            {
                bool valid = base.Validate(ref message);
                if (valid)
                {
                    // Reset valid to false.
                    valid = false;

                    // Validate our custom properties.
                    if (this._IsDelimited() && string.IsNullOrEmpty(ColumnDelimiter))
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidColumnDelimiter_1P, m_component.Name);
                    }
                    else if (this._IsFixedWidth() && string.IsNullOrEmpty(ColumnsCountVariable))
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidColumnsCountVar_1P, m_component.Name);
                    }
                    else if (this._IsRaggedRight() && ColumnWidth <= 0)
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidColumnWidth_1P, m_component.Name);
                    }
                    else
                        valid = true;
                }
                return valid;
            }

            /// <summary>
            /// Each helper resolves ConnectionManager on every call, so the result follows the
            /// current connection format.
            /// </summary>
            private bool _IsDelimited()
            {
                return DataFlowTaskPlus10.DynamicFlatFileSource.IsDelimited(ConnectionManager);
            }

            private bool _IsFixedWidth()
            {
                return DataFlowTaskPlus10.DynamicFlatFileSource.IsFixedWidth(ConnectionManager);
            }

            private bool _IsRaggedRight()
            {
                return DataFlowTaskPlus10.DynamicFlatFileSource.IsRaggedRight(ConnectionManager);
            }
        }

        /// <summary>
        /// Generic destination wrapper. It stores its input name and a Mapping value that is either
        /// a file connection or a variable name, depending on IsMappingVariable.
        /// </summary>
        [SortProperties(new string[] { "Enabled", "IsMappingVariable" , "MappingVariable", "Mapping" })]
        internal class DynamicDestinationComponent : DynamicComponent, ICustomTypeDescriptor
        {
            // Null keeps this generic class out of the class-id registry.
            public const string Clsid = null;

            // Defaults are added only for a new bag: mapping from a connection with an empty
            // value.
            public DynamicDestinationComponent(IDTSComponentMetaData100 component, String input, DataFlowTaskPlus10.DynamicComponentProperties props)
                : base(component, props)
            {
                if (props == null)
                {
                    // Set up additional custom properties.
                    m_props.Add("Input", input);
                    m_props.Add("IsMappingVariable", false);
                    m_props.Add("Mapping", string.Empty);
                }
            }

            // Only variable mode requires a non-empty mapping; connection mode accepts an empty
            // one.
            public override bool Validate(ref string message)
            {
                bool valid = base.Validate(ref message);
                if (valid)
                {
                    // Reset valid to false.
                    valid = false;

                    // Validate our custom properties.
                    if (IsMappingVariable && string.IsNullOrEmpty(MappingVariable))
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidMappingVar_1P, m_component.Name);
                    }
                    else
                        valid = true;
                }
                return valid;
            }

            #region ICustomTypeDescriptor Members

            // As with the source wrapper, passing true bypasses this descriptor when reflecting,
            // which avoids infinite recursion.
            public AttributeCollection GetAttributes()
            {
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

            // Always three rows: Enabled, IsMappingVariable, then MappingVariable or Mapping,
            // depending on the current mode.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection defProps = TypeDescriptor.GetProperties(this, attributes, true);
                PropertyDescriptor[] attrs = (PropertyDescriptor[])new ArrayList(new PropertyDescriptor[]{
                                                                                  defProps.Find("Enabled", false),
                                                                                  defProps.Find("IsMappingVariable", false),
                                                                                  IsMappingVariable ? defProps.Find("MappingVariable", false) : defProps.Find("Mapping", false)}).
                                                                                    ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(attrs);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            #endregion

            [Browsable(false)]
            public override ComponentType ComponentType
            {
                get { return ComponentType.DestinationAdapter; }
            }

            // A change clears Mapping, since a connection name and a variable name are not
            // interchangeable. RefreshProperties swaps the row that GetProperties shows.
            [RefreshProperties(RefreshProperties.All),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "IsMappingVarDescription")]
            public bool IsMappingVariable
            {
                get { return (bool)m_props["IsMappingVariable"]; }
                set
                {
                    if (IsMappingVariable != value)
                    {
                        m_props["IsMappingVariable"] = value;
                        m_props["Mapping"] = string.Empty;
                    }
                }
            }

            // The variable-picker view of the same Mapping key.
            [WelreRio.SqlServer.SSIS.Attributes.Variable(),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MappingVarDescription"),
            TypeConverter(typeof(VariableEditor))]
            public string MappingVariable
            {
                get { return Mapping; }
                set { Mapping = value; }
            }

            // The connection-picker view, limited to the kinds listed in FileConnectionType.
            [WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType"),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "MappingDescription"),
            TypeConverter(typeof(ConnectionEditor))]
            public string Mapping
            {
                get { return (string)m_props["Mapping"]; }
                set { m_props["Mapping"] = value; }
            }

            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new string[] { "FILE", "FLATFILE" }; }
            }
        }

        /// <summary>
        /// Flat-file destination wrapper with format-dependent rows. It has delimited and
        /// ragged-right cases only, and any other format shows just the base destination rows.
        /// </summary>
        internal class DynamicFlatFileDestination : DynamicDestinationComponent, ICustomTypeDescriptor
        {
            /// <summary>
            /// Registered under this class-id string in place of the base null value.
            /// </summary>
            public new const string Clsid = "{D658C424-8CF0-441C-B3C4-955E183B7FBA}";

            /// <summary>
            /// Adds the delimiter and width defaults after the base mapping defaults, again only
            /// for a new bag.
            /// </summary>
            public DynamicFlatFileDestination(IDTSComponentMetaData100 component, String input, DataFlowTaskPlus10.DynamicComponentProperties props)
                : base(component, input, props)
            {
                if (props == null)
                {
                    // Set up additional custom properties.
                    m_props.Add("ColumnDelimiter", string.Empty);
                    m_props.Add("ColumnWidth", 0);
                }
            }

            /// <summary>
            /// Flat file destination custom properties are dependent on the connection type.
            /// </summary>
            /// <param name="attributes"></param>
            /// <returns></returns>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Delimited is tested before ragged right, so exactly one extra row or none is
                // appended after the three base rows.
                PropertyDescriptorCollection defProps = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList props = new ArrayList();
                if (_IsDelimited())
                {
                    // Flat file has the delimiter character.
                    props.Add(defProps.Find("ColumnDelimiter", false));
                }
                else if (_IsRaggedRight())
                {
                    // Ragged right has the delimiter character and fixed widths properties.
                    // We need to ask the user for the column widths.
                    props.Add(defProps.Find("ColumnWidth", false));
                }
                return AddProperties(props, attributes);
            }

            /// <summary>
            /// The same escape-text delimiter list as the flat-file source. Values are stored as
            /// written, such as backslash followed by t for tab.
            /// </summary>
            [WelreRio.SqlServer.SSIS.Attributes.List(new object[]{ "\\r\\n"/*CR, LF*/,  
                                                        "\\r",    /*CR*/
                                                        "\\n",    /*LF*/
                                                        ";",
                                                        ":",
                                                        ",", 
                                                        "\\t",    /*Tab*/
                                                        "|", },
                                                        false /*User can't edit the list */, true /* Converter can create new items. */),
            TypeConverter(typeof(ListConverter)),
            Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor)),
            LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnDelimDescription")]
            public string ColumnDelimiter
            {
                get { return (string)m_props["ColumnDelimiter"]; }
                set { m_props["ColumnDelimiter"] = value; }
            }

            /// <summary>
            /// A ragged-right destination needs a value above zero; the default of 0 fails
            /// Validate.
            /// </summary>
            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ColumnWidthDescription")]
            public int ColumnWidth
            {
                get { return (int)m_props["ColumnWidth"]; }
                set { m_props["ColumnWidth"] = value; }
            }

            /// <summary>
            /// Runs the base mapping check first, then the format checks in the same order as
            /// GetProperties.
            /// </summary>
            public override bool Validate(ref string message)
            {
                bool valid = base.Validate(ref message);
                if (valid)
                {
                    // Reset valid to false.
                    valid = false;

                    // Validate our custom properties.
                    if (_IsDelimited() && string.IsNullOrEmpty(ColumnDelimiter))
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidColumnDelimiter_1P, m_component.Name);
                    }
                    else if (this._IsRaggedRight() && ColumnWidth <= 0)
                    {
                        message = string.Format(Res.DataFlowTaskPlus.InvalidColumnWidth_1P, m_component.Name);
                    }
                    else
                        valid = true;
                }
                return valid;
            }

            /// <summary>
            /// Format tests go through the shared static helpers, using the component's first
            /// runtime connection.
            /// </summary>
            private bool _IsDelimited()
            {
                return DataFlowTaskPlus10.DynamicFlatFileDestination.IsDelimited(ConnectionManager);
            }

            private bool _IsRaggedRight()
            {
                return DataFlowTaskPlus10.DynamicFlatFileDestination.IsRaggedRight(ConnectionManager);
            }
        }

        /// <summary>
        /// Object selected into the grid. Each wrapped component appears as one top-level property,
        /// and the node owns the component table between LoadProps and StoreProps.
        /// </summary>
        [SortProperties(new string[] { })]
        internal class DynamicNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            private TaskHost m_taskHost;
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;
            private Hashtable m_components;

            // The connection service is required, and the variable service is fetched from the
            // task host's site. Either one missing throws before the node can be used.
            public DynamicNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                IDtsConnectionService cs = (IDtsConnectionService)connections;
                if (null == cs)
                    throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                m_connService = cs;

                // The as cast yields null when the site returns no service or a different type,
                // and both cases fall into the throw below.
                m_varService = m_taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (null == m_varService)
                    throw new System.ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

		    // Calls the node's own Dispose, which holds no work.
		    ~DynamicNode()
		    {
			    Dispose();
		    }

            // Must run before GetProperties, Validate or StoreProps, which all enumerate
            // m_components.
            public void LoadProps()
            {
                // Get psedo enumeration of a collection of valid components to expose.
                m_components = LoadComponents(m_taskHost);
            }

            // Commits the current enabled/disabled state and bag contents back to the task.
            public void StoreProps()
            {
                StoreComponents(m_taskHost, m_components);
            }

            // Checks every enabled component and stops at the first failure, so the
            // message holds only that component's error.
            public bool Validate(ref string message)
            {
                bool valid = true;
                foreach (DictionaryEntry c in m_components)
                {
                    DynamicComponent component = (DynamicComponent)c.Value;
                    if (component.Enabled && !component.Validate(ref message))
                    {
                        valid = false;
                        break;
                    }
                }
                return valid;
            }

            public TaskHost Host { get { return m_taskHost; } }

			#region IDisposable Members

			public void Dispose()
			{
			}

			#endregion

            #region ICustomTypeDescriptor Members

            public AttributeCollection GetAttributes()
            {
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

            // Builds one descriptor per component, named by its Name and placed in a Source or
            // Destination category. An enabled component gets the expandable converter, while a
            // disabled one keeps the list converter offering the Enabled and Disabled texts.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                ArrayList descriptors = new ArrayList();
                foreach (DictionaryEntry c in m_components)
                {
                    DynamicComponent component = (DynamicComponent)c.Value;
                    // The list editor supplies the dropdown that the keystroke helper opens after
                    // a component is enabled.
                    EditorAttribute attribEditor = new EditorAttribute(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor));
                    TypeConverterAttribute attribConverter = new TypeConverterAttribute(typeof(ListConverter));
                    // The converter is chosen from the current state, which is why the Enabled
                    // properties use RefreshProperties.All to force this list to be rebuilt.
                    if (component.Enabled)
                        attribConverter = new TypeConverterAttribute(typeof(DynamicComponentConverter));

                    // Generate the descriptor.
                    PropertyDescriptor desc = null;
                    // Only the two adapter types are produced by the wrappers' ComponentType
                    // overrides; any other value throws.
                    switch (component.ComponentType)
                    {
                        case ComponentType.SourceAdapter:
                            desc = new ComponentPropertyDescriptor(component, component.Name,
                                new CategoryAttribute(Res.DataFlowTaskPlus.SourceCategory),
                                new DescriptionAttribute(Res.DataFlowTaskPlus.EnableDynamicDescription),
                                new RefreshPropertiesAttribute(RefreshProperties.All),
                                new WelreRio.SqlServer.SSIS.Attributes.List(new object[] { Res.DataFlowTaskPlus.EnabledComponent,
                                                                                          Res.DataFlowTaskPlus.DisabledComponent}),
                                attribEditor,
                                attribConverter);
                            break;
                        case ComponentType.DestinationAdapter:
                            desc = new ComponentPropertyDescriptor(component, component.Name,
                                new CategoryAttribute(Res.DataFlowTaskPlus.DestCategory),
                                new DescriptionAttribute(Res.DataFlowTaskPlus.EnableDynamicDescription),
                                new RefreshPropertiesAttribute(RefreshProperties.All),
                                new WelreRio.SqlServer.SSIS.Attributes.List(new object[] { Res.DataFlowTaskPlus.EnabledComponent, 
                                                                                          Res.DataFlowTaskPlus.DisabledComponent}),
                                attribEditor,
                                attribConverter);
                            break;
                        default:
                            throw new Exception("Unhandled component type.");
                    }

                    descriptors.Add(desc);
                }
                PropertyDescriptor[] attrs = (PropertyDescriptor[])descriptors.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(attrs);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            // Edits made through any top-level row are attributed to the node itself.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion
        }
    }
}

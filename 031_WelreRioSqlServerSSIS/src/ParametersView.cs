/*
 * Serves as a base property-grid page whose editable settings come from a script object that a
 * subclass supplies through GetScriptObject. ParametersNode creates that object lazily, optionally
 * replacing it with one deserialized from XML. The node shows the node's own properties together
 * with the script object's declared properties, and it sorts, filters and extends them with extra
 * editors. Values move in stages: OnInitialize fills the node's Init table through
 * UtilsUI.LoadPropsFromVars, OnSelection closes any open script IDE and then LoadProps pushes Init
 * into the script object, and StoreProps copies edits back into Init on losing selection or
 * commit. OnCommit then writes Init out through UtilsUI.StorePropsToVars.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using System.ComponentModel;
using Utils = WelreRio.SqlServer.SSIS.Utils;
using System.Collections;
using System.Reflection;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataWarehouse.Controls;
using EnvDTE80;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A subclass must implement GetScriptObject and set LocalDT before the page is selected or
    /// validated.
    /// </summary>
    internal abstract class ParametersView : UserControl, IDTSTaskUIView
    {

        public delegate void PropertyGridDataSourceChangedHandler(object sender, object newDataSource);

        /// <summary>
        /// Backing field for PropertyGridDataSourceChanged. The nested node invokes it directly in
        /// LoadProps, passing the script object, which can be null.
        /// </summary>
        private PropertyGridDataSourceChangedHandler m_plgChanged;

        /// <summary>
        /// Read without a null check by UnlockIDE and IsDTEMaximized, so it must be assigned before
        /// OnSelection or OnValidate runs.
        /// </summary>
        public VSTAScriptingEngine LocalDT;
        TaskHost m_th;
        BasePropertyGrid m_plg;
        ParametersNode m_pNode;
        /// <summary>
        /// Null unless a subclass sets it. UnlockIDE reads its custom properties when LocalDT is a
        /// component scripting engine.
        /// </summary>
        protected IDTSComponentMetaData100 m_componentMetaData = null;
        private System.ComponentModel.IContainer components = null;
        #region Properties

        public TaskHost TaskHost
        {
            get { return m_th; }
        }

        public ParametersNode ParamsNode
        {
            get { return m_pNode; }
        }

        public IDTSComponentMetaData100 ComponentMetaData
        {
            get { return m_componentMetaData; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Explicit accessors over m_plgChanged let the nested ParametersNode raise the event by
        /// invoking the field.
        /// </summary>
        public event PropertyGridDataSourceChangedHandler PropertyGridDataSourceChanged
        {
            add { m_plgChanged += value; }
            remove { m_plgChanged -= value; }
        }

        #endregion

        #region Constructors

        public ParametersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The finalizer disposes only the node's setup object: it touches no control, and the
        /// node is null if OnInitialize never ran.
        /// </summary>
        ~ParametersView()
        {
            // Disposes the script object, which is a no-op if none was ever created.
            if (m_pNode != null)
                m_pNode.Dispose();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clears the grid's selection before disposing the node's script object. This stops the
        /// grid from querying the node, whose SetupObject getter would otherwise build a new script
        /// object right after disposal.
        /// </summary>
        public virtual void DisposeScript()
        {
            // free resorces
            m_plg.LocalizableSelectedObject = null;
            ParamsNode.Dispose();
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// StoreProps must run first so Init holds the latest edits; writing Init out first would
        /// persist the values from the previous store.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            ParamsNode.StoreProps();

            UtilsUI.StorePropsToVars(TaskHost, ParamsNode.Init);
        }

        public virtual void OnInitialize(IDTSTaskUIHost host, TreeNode taskNode, object taskHost, object metadata)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // A null metadata throws here; a non-null object that isn't an IDtsConnectionService
            // fails at the cast in the node's constructor.
            if (metadata == null)
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

           // Must be set before the node is built, because the node's constructor reads
           // TaskHost.Site for the variable service.
           m_th  = (TaskHost)taskHost;

            m_pNode = new ParametersNode(this, metadata);

            // Replaces the node's empty Init table with the values loaded for this task host. They
            // are pushed into the script object only on the next OnSelection.
            ParamsNode.Init = UtilsUI.LoadPropsFromVars(TaskHost);
        }

        /// <summary>
        /// Stores edits into Init but leaves bCanLoseSelection unchanged, so leaving the page is
        /// never refused here.
        /// </summary>
        public virtual void OnLoseSelection(ref bool bCanLoseSelection, ref string message)
        {
            ParamsNode.StoreProps();
        }

        /// <summary>
        /// Stops if the user declines to close the open script IDE. The grid is given the node only
        /// when LoadProps reports that a script object exists.
        /// </summary>
        public virtual void OnSelection()
        {
            if (!UnlockIDE())
                return;

            if (ParamsNode.LoadProps())
            {
                m_plg.LocalizableSelectedObject = ParamsNode;
                
                // disable dynamic loading of non-essential properties when 
                // toolbar button is not enabled
                m_plg.ToolbarVisible = ParamsNode.HasNonEssential;

                // Makes the grid rebuild its rows, so the node's GetProperties runs again and
                // recomputes HasNonEssential.
                m_plg.Refresh();
            }
        }

        public virtual void OnValidate(ref bool bViewIsValid, ref string message)
        {
            // Its result is not checked, so validation continues whether or not the user agrees to
            // close the IDE.
            UnlockIDE();

            // Reading SetupObject can create the script object here. When none exists it returns
            // the node, and the node's type carries no ValidatePropertiesAttribute.
            object[] attrs = ParamsNode.SetupObject.GetType().GetCustomAttributes(typeof(ValidatePropertiesAttribute), true);

            if (attrs != null && attrs.Length != 0)
            {
                ValidatePropertiesAttribute attr = (ValidatePropertiesAttribute)attrs[0];

                // The message is passed in an array so that a ref or out string parameter of the
                // validation method comes back in args[0].
                object[] args = new object[] { message };

                try
                {
                    // Invokes the public instance method named by the attribute, which must return
                    // a bool. Any exception marks the view invalid and reports that exception's
                    // message.
                    bViewIsValid = (bool)ParamsNode.SetupObject.GetType().InvokeMember(attr.Method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, ParamsNode.SetupObject, args);

                    message = (string)args[0];
                }
                catch (Exception e)
                {
                    bViewIsValid = false;
                    message      = e.Message;
                }
            }
        }
        #endregion

        #region IDTScode Methods

        /// <summary>
        /// Returning null makes SetupObject fall back to the node itself and makes LoadProps return
        /// false, so the grid stays empty.
        /// </summary>
        public abstract object GetScriptObject(Connections connections);

        #endregion

        #region scripting IDE methods

        /// <summary>
        /// Returns whether the IDE's main window is visible; it reads no window state beyond that.
        /// </summary>
        private bool IsDTEMaximized
        {
            get
            {
                // DTE at this point has to exist
                return UtilsUI.GetDteObject(LocalDT.VstaHelper).MainWindow.Visible;
            }
        }

        /// <summary>
        /// Does nothing and returns true when no VSTA helper exists. If the IDE window is visible,
        /// the user must confirm with OK, and otherwise the method returns false with the helper
        /// untouched. A component engine closes its project through a non-public method found by
        /// reflection, and its metadata checksum is removed from the component's custom properties.
        /// Any other engine saves its project to storage. Both paths then dispose the helper.
        /// </summary>
        private bool UnlockIDE()
        {
            if (LocalDT.IsVstaHelperCreated)
            {
                if(IsDTEMaximized)
                {
                    if (MessageBox.Show(Res.ScriptTaskPlus.CloseIDE,
                                             Res.ScriptTaskPlus.Task,
                                             MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        return false;
                }

                if (LocalDT is Microsoft.SqlServer.Dts.Pipeline.VSTAComponentScriptingEngine)
                {
                    LocalDT.GetType().InvokeMember(
                        "CloseProjectWindowAndFiles",
                        BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic,
                        null,
                        LocalDT,
                        null);
                    // ComponentMetaData must be non-null on this path.
                    ScriptComponentHostPlus.RemoveMetadataChecksum(ComponentMetaData.CustomPropertyCollection);
                }
                else
                {
                    LocalDT.SaveProjectToStorage();
                }

                LocalDT.DisposeVstaHelper();
            }

            return true;
        }
        #endregion

        #region Overridden methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.m_plg = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // m_plg
            // 
            this.m_plg.CommandsVisibleIfAvailable = false;
            this.m_plg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_plg.LocalizableSelectedObject = null;
            this.m_plg.Location = new System.Drawing.Point(0, 0);
            this.m_plg.Name = nameof(m_plg);
            this.m_plg.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.m_plg.Size = new System.Drawing.Size(357, 376);
            this.m_plg.TabIndex = 0;
            this.m_plg.ToolbarVisible = false;
            // 
            // ParametersView
            // 
            this.Controls.Add(this.m_plg);
            this.Font = new System.Drawing.Font(Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = nameof(ParametersView);
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        #endregion

        #region ParametersNode Class

        /// <summary>
        /// Derives from MarshalByRefObject, so it is passed by reference if it crosses an
        /// application-domain boundary. It forwards most descriptor queries to the script object.
        /// </summary>
        public sealed class ParametersNode : MarshalByRefObject, IDisposable, ICustomTypeDescriptor, IComponentSelectionNode, ISelectionNode
        {
            // This is workaround to be used in C# scripts.
            // In C# scripts we can not have public fields. Public fields are 
            // shown through settings object. 
            // So we use this one to store XML init string to be used to deserialize
            // later.
            internal string m_scriptInit;

            ParametersView m_pv;
            IDtsConnectionService m_svc;
            IDtsVariableService m_svcVar;
            
            /// <summary>
            /// Null until the SetupObject getter creates it, and set back to null by Dispose.
            /// </summary>
            object m_oSetupScript;

            /// <summary>
            /// Recomputed on each GetProperties call and read by OnSelection to show or hide the
            /// grid toolbar.
            /// </summary>
            bool m_bHasNonEssential;

            #region Constructors

            /// <summary>
            /// Maps property names to values, ignoring case under the current culture, so "MaxRows"
            /// and "maxrows" are one key.
            /// </summary>
            public Hashtable Init = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

            public ParametersNode(ParametersView pv, object metadata)
            {
                m_pv = pv;
                m_oSetupScript = null;

                IDtsConnectionService svc = (IDtsConnectionService)metadata;

                if (svc == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

                m_svc = svc;
                IDtsVariableService svcVar = pv.TaskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;

                if (svcVar == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));

                m_svcVar = svcVar;
            }

            ~ParametersNode()
            {
                Dispose();
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Sets the field to null after disposal, so repeated calls do nothing and the next
            /// SetupObject read builds a new script object.
            /// </summary>
            public void Dispose()
            {
                if (m_oSetupScript != null)
                {
                    if (m_oSetupScript is IDisposable)
                        ((IDisposable)m_oSetupScript).Dispose();

                    m_oSetupScript = null;
                }
            }

            #endregion

            #region ICustomTypeDescriptor Members

            public AttributeCollection GetAttributes()
            {
                // These two calls pass true and use plain reflection on the script object. The
                // calls that pass false below let the script object's own ICustomTypeDescriptor
                // answer.
                return TypeDescriptor.GetAttributes(SetupObject, true);
            }

            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(SetupObject, true);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(SetupObject, false);
            }

            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(SetupObject, false);
            }

            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(SetupObject, false);
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(SetupObject, false);
            }

            public object GetEditor(Type editorType)
            {
                // Editors are looked up on the node itself, not on the script object.
                return TypeDescriptor.GetEditor(this, editorType, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(SetupObject, attributes, false);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(SetupObject, false);
            }

            /// <summary>
            /// Starts with the node's own properties, found by reflection, and then adds the script
            /// object's sorted properties. It keeps only those whose ComponentType equals the
            /// script object's runtime type and that pass the filter list.
            /// </summary>
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                ArrayList lstProps = new ArrayList();

                // first add own properties
                PropertyDescriptorCollection pdcOwn = TypeDescriptor.GetProperties(this, attributes, true);

                foreach (PropertyDescriptor pdOwn in pdcOwn)
                    lstProps.Add(pdOwn);
                // then amend with setup object properties
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(m_oSetupScript, attributes, false);

                // apply sorting if needed
                pdc = sortProperties(pdc);

                string[] props = getFilterProperties();

                Type setupType = null;

                if (m_oSetupScript != null)
                    setupType = m_oSetupScript.GetType();

                // Reset before the loop and set by any declared property carrying
                // NonEssentialAttribute. The check runs before the filter, so a filtered-out
                // property still turns it on.
                m_bHasNonEssential = false;

                Type attrType = typeof(NonEssentialAttribute);

                foreach (PropertyDescriptor prop in pdc)
                {
                    // go for properties declared in provided object
                    if (prop.ComponentType == setupType)
                    {
                        if (prop.Attributes[attrType] != null)
                            m_bHasNonEssential = true;

                        // A null filter list keeps every declared property; otherwise a name must
                        // match an entry exactly, with case counted.
                        if (props == null || Array.FindIndex(props, delegate(string m) { return m == prop.Name; }) != -1)
                        {
                            // handle IEditor
                            IEditor editor = (IEditor)prop.Attributes[typeof(IEditor)];

                            if (editor != null)
                            {
                                Attribute[] attrs = getEditorAttributes(editor);

                                Attribute[] temp = new Attribute[prop.Attributes.Count + attrs.Length];

                                prop.Attributes.CopyTo(temp, 0);
                                attrs.CopyTo(temp, prop.Attributes.Count);

                                UtilsUI.SetProperty(prop, "Attributes", temp);
                            }

                            lstProps.Add(prop);
                        }
                    }
                }

                return new PropertyDescriptorCollection(lstProps.ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] { });
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                object owner = null;

                // Descriptors declared on ParametersNode belong to the node. Any other
                // descriptor's owner comes from the script object's own descriptor if it has one,
                // or else is the script object itself.
                if (pd != null && pd.ComponentType == typeof(ParametersNode))
                    owner = this;
                else if (m_oSetupScript is ICustomTypeDescriptor)
                    owner = ((ICustomTypeDescriptor)m_oSetupScript).GetPropertyOwner(pd);
                else
                    owner = m_oSetupScript;

                return owner;
            }

            #endregion

            /// <summary>
            /// Reading SetupObject here can create the script object. Each writable, browsable
            /// property starts from its DefaultValueAttribute, an Init entry of the same name
            /// overrides that, and the result passes through Utils.GetTypedPropertyValue. A null
            /// result leaves the property as it is. For example, a default of 10 with Init holding
            /// 5 sets 5.
            /// </summary>
            public bool LoadProps()
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(SetupObject, false);

                foreach (PropertyDescriptor pd in pdc)
                {
                    if (!pd.IsReadOnly && pd.IsBrowsable)
                    {
                        object value = null;

                        DefaultValueAttribute difAttr = (DefaultValueAttribute)pd.Attributes[typeof(DefaultValueAttribute)];

                        if (difAttr != null)
                            value = difAttr.Value;

                        if (Init.Contains(pd.Name))
                            value = Init[pd.Name];

                        value = Utils.GetTypedPropertyValue(pd, value);

                        if (value != null)
                            pd.SetValue(SetupObject, value);
                    }
                }

                // Raised even when no script object exists, in which case the argument is null.
                m_pv.m_plgChanged?.Invoke(m_pv, m_oSetupScript);

                // False means the view has no script object and SetupObject is the node itself.
                return m_oSetupScript != null;
            }

            public void StoreProps()
            {
                // pasivate only if script object exists
                if (m_oSetupScript != null)
                {
                    // Clearing first drops any key whose property now reads as null or throws on
                    // read, so Init holds only current non-null values.
                    Init.Clear();

                    PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(SetupObject, false);

                    foreach (PropertyDescriptor pd in pdc)
                    {
                        // including CustomTypeConverterProperty property for UITypeEditor
                        if (!pd.IsReadOnly && pd.IsBrowsable)
                        {
                            object value = null;

                            try
                            {
                                value = pd.GetValue(SetupObject);
                            }
                            catch (Exception)
                            {
                            }

                            if (value != null)
                            {
                                // Converts the value to the property's declared type before it is
                                // stored.
                                value = Convert.ChangeType(value, pd.PropertyType.UnderlyingSystemType);

                                Init[pd.Name] = value;
                            }
                        }
                    }
                }
            }

            #region properties

            [Browsable(false)]
            public object SetupObject
            {
                // Creates the script object on first read under a wait cursor. If creation yields
                // null, the node returns itself so descriptor calls still have a target, and the
                // field stays null, so the next read tries again.
                get
                {
                    if (m_oSetupScript == null)
                    {
                        // wrap in wait cursor
                        using (new WaitCursor())
                        {
                            m_oSetupScript = getSetupScript(m_pv);
                        }
                    }

                    if (m_oSetupScript == null)
                        return this;
                    else
                        return m_oSetupScript;
                }
            }

            [Browsable(false)]
            public bool HasNonEssential
            {
                get { return m_bHasNonEssential; }
            }

            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_pv.TaskHost; }
            }

            [Browsable(false)]
            public IDTSComponentMetaData100 ComponentMetaData
            {
                get { return m_pv.ComponentMetaData; }
            }

            #endregion

            #region private property xpand methods

            /// <summary>
            /// Leaves the order unchanged when no script object exists. Otherwise the names in the
            /// script type's SortPropertiesAttribute come first, followed by the rest in
            /// alphabetical order; without the attribute the whole collection is sorted
            /// alphabetically.
            /// </summary>
            PropertyDescriptorCollection sortProperties(PropertyDescriptorCollection pdc)
            {
                PropertyDescriptorCollection retVal = pdc;

                if (m_oSetupScript != null)
                {
                    // Sorting
                    object[] attrs = m_oSetupScript.GetType().GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.SortPropertiesAttribute), true);

                    if (attrs != null && attrs.Length != 0)
                    {
                        WelreRio.SqlServer.SSIS.Attributes.SortPropertiesAttribute attr = (WelreRio.SqlServer.SSIS.Attributes.SortPropertiesAttribute)attrs[0];

                        retVal = retVal.Sort(attr.SortOrder);
                    }
                    else
                    {
                        retVal = retVal.Sort();
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Calls the public method named by FilterPropertiesAttribute, which must return a
            /// string array. On an exception the error is shown and null is returned, which
            /// GetProperties treats as no filter.
            /// </summary>
            string[] getFilterProperties()
            {
                string[] props = null;

                if (m_oSetupScript != null)
                {
                    object[] attrs = m_oSetupScript.GetType().GetCustomAttributes(typeof(FilterPropertiesAttribute), true);

                    if (attrs != null && attrs.Length != 0)
                    {
                        FilterPropertiesAttribute attr = (FilterPropertiesAttribute)attrs[0];

                        try
                        {
                            props = (string[])m_oSetupScript.GetType().InvokeMember(attr.Method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, m_oSetupScript, null);
                        }
                        catch (Exception e)
                        {
                            UtilsUI.ShowException(e);
                        }
                    }

                }

                return props;
            }

            /// <summary>
            /// Gets a fresh object from the view, using the connections from the connection
            /// service. If m_scriptInit holds XML, that object is replaced by one deserialized into
            /// the same type. If deserialization fails, the fresh object is kept and m_scriptInit
            /// is emptied, so the next creation skips the XML.
            /// </summary>
            object getSetupScript(ParametersView view)
            {
                object scriptObject = null;

                // prepare project
                scriptObject = view.GetScriptObject(((IDtsConnectionBaseService)m_svc).GetConnections());

                if (scriptObject != null)
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(m_scriptInit))
                        {
                            System.Xml.Serialization.XmlSerializer xmlSr = new System.Xml.Serialization.XmlSerializer(scriptObject.GetType());
                            System.IO.StringReader reader = new System.IO.StringReader(m_scriptInit);

                            scriptObject = xmlSr.Deserialize(reader);
                        }
                    }
                    catch (Exception e)
                    {
                        m_scriptInit = String.Empty;

                        UtilsUI.ShowException(e);
                    }
                }

                return scriptObject;
            }

            /// <summary>
            /// Maps each editor type to an attribute, checking TypeConverter before UITypeEditor.
            /// Any other type throws, and the exception propagates out of GetProperties.
            /// </summary>
            Attribute[] getEditorAttributes(IEditor a)
            {
                int nLen = a.Editor.Length;
                Attribute[] attrs = new Attribute[nLen];

                for (int n = 0; n < nLen; n++)
                {
                    Type t = a.Editor[n];

                    Attribute attr = null;

                    if (typeof(TypeConverter).IsAssignableFrom(t))
                        attr = new TypeConverterAttribute(t);
                    else if (typeof(UITypeEditor).IsAssignableFrom(t))
                        attr = new EditorAttribute(t, typeof(UITypeEditor));
                    else
                        throw new ApplicationException("Property can be editor only for UITypeEditor or Type converter!");

                    attrs[n] = attr;
                }

                return attrs;
            }

            #endregion
        }
        #endregion
    }

}

/*
 * Presents a ZipTask's settings as an editable page in the task editor, using a property grid
 * bound to a nested ZipNode. OnInitialize checks the task host, builds the node, copies the task's
 * current values into it with LoadProps, and hands it to the grid. While the user edits, the
 * node's GetProperties decides which rows appear, based on Action, CompressionType and the two
 * variable flags, and RefreshProperties makes the grid ask again when those change. OnValidate
 * checks the node's values, and OnCommit writes them back with StoreProps. OnInitialize must run
 * before the other view methods, since they all use the node it creates.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO.Compression;
using Microsoft.SqlServer.Dts.Runtime;
using DRD = Microsoft.SqlServer.Dts.Runtime.Design;
using DTSControls = Microsoft.DataTransformationServices.Controls;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/zip-task")]
    class ZipView : UserControl, IDisposable, DTSControls.IDTSTaskUIView
    {
        #region Nested: ZipNode

        /// <summary>
        /// Fixes the order of the grid rows by property name. GetProperties below still decides
        /// which of these rows actually appear.
        /// </summary>
        [DTSControls.SortPropertiesAttribute(new string[] {
            "Name",
            "Description",
            "Action",
            "CompressionType",
            "CompressionLevel",
            "Password",
            "IsSourceVariable",
            "Source",
            "SourceVariable",
            "IncludeSubFolders",
            "RemoveSource",
            "IsTargetVariable",
            "Target",
            "TargetVariable",
            "OverwriteExisting"})]
        class ZipNode :  IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            // The task whose values LoadProps reads and StoreProps writes. It also supplies the
            // Site that the variable service is requested from.
            private TaskHost m_taskHost;
            private DRD.IDtsConnectionService m_connService;
            private DRD.IDtsVariableService m_varService;

            // These fields hold editable copies of the settings. Grid edits change only these
            // fields until StoreProps copies them to the task.
            private string m_name;
            private string m_description;
            private CompressionMode m_action;
            private ZipTask.CompressionTypes m_compressionType;
            private string m_compressionLevel;
            private string m_password;
            private bool m_isSourceVariable;
            // Both Source and SourceVariable read and write this field, as Target and
            // TargetVariable do with m_target. The same string is a connection name or a variable
            // name, depending on the matching Is...Variable flag.
            private string m_source;
            private string m_target = "";
            private bool m_includeSubfolders;
            private bool m_removeSource;
            private bool m_isTargetVariable;
            private bool m_overwriteExisting;

            // The connections object must be an IDtsConnectionService: a null fails the check
            // below, and an object of another type makes the cast throw. The variable service is
            // fetched from the task host's Site, so the host must be sited.
            public ZipNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;
                m_connService = (DRD.IDtsConnectionService)connections;
                if (m_connService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                }
                m_varService =
                    taskHost.Site.GetService(typeof(DRD.IDtsVariableService)) as DRD.IDtsVariableService;
                if (m_varService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
                }
            }

            ~ZipNode()
            {
                this.Dispose();
            }

            // Supplies the choices for CompressionLevel, and its result depends on the current
            // CompressionType. For Zip it returns Zip.Compressions unchanged. For any other type
            // it returns the names of the Tar.CompressionTypes enum members as strings, one entry
            // per member.
            public object[] GetCompressionLevels()
            {
                object[] ret = null;
                if (CompressionType == ZipTask.CompressionTypes.Zip)
                {
                    ret = Zip.Compressions;
                }
                else
                {
                    Array arr = Enum.GetValues(typeof(Tar.CompressionTypes));
                    int cnt = arr.Length;
                    ret = new object[cnt];
                    for (int i = 0; i < cnt; i++)
                    {
                        ret[i] = arr.GetValue(i).ToString();
                    }
                }

                return ret;
            }

            // The order matters because the setters of Action, CompressionType, IsSourceVariable
            // and IsTargetVariable clear dependent fields when their value changes. Example:
            // m_action starts as CompressionMode's zero value, Decompress, so loading a task whose
            // Action is Compress would blank Source and Target. That is why Source, Target,
            // CompressionLevel and Password are assigned after the settings that could clear them.
            // Name and Description come from the TaskHost, and the other values come from the
            // inner ZipTask.
            public void LoadProps()
            {
                Name = m_taskHost.Name;
                Description = m_taskHost.Description;

                ZipTask z = (ZipTask)m_taskHost.InnerObject;

                Action = z.Action;
                CompressionType = z.CompressionType;
                CompressionLevel = z.CompressionLevel;
                Password = z.Password;
                IsSourceVariable = z.IsSourceVariable;
                Source = z.Source;
                IncludeSubfolders = z.IncludeSubfolders;
                RemoveSource = z.RemoveSource;
                IsTargetVariable = z.IsTargetVariable;
                Target = z.Target;
                OverwriteExisting = z.OverwriteExisting;
            }

            // Does the reverse of LoadProps, copying every field back: Name and Description go to
            // the TaskHost, and the rest go to the ZipTask. The cast relies on OnInitialize having
            // checked that the inner object is a ZipTask.
            public void StoreProps()
            {
                m_taskHost.Name = Name;
                m_taskHost.Description = Description;
                ZipTask z = (ZipTask)m_taskHost.InnerObject;

                z.Action = Action;
                z.CompressionType = CompressionType;
                z.CompressionLevel = CompressionLevel;
                z.Password = Password;
                z.IsSourceVariable = IsSourceVariable;
                z.Source = Source;
                z.IncludeSubfolders = IncludeSubfolders;
                z.RemoveSource = RemoveSource;
                z.IsTargetVariable = IsTargetVariable;
                z.Target = Target;
                z.OverwriteExisting = OverwriteExisting;
            }

            #region ICustomTypeDescriptor Members

            public void Dispose()
            {
            }

            // Each descriptor member hands off to TypeDescriptor with noCustomTypeDesc set to
            // true. This makes TypeDescriptor use plain reflection on the class instead of calling
            // back into this ICustomTypeDescriptor, which would recurse forever.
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

            // Builds the rows the grid shows from the full reflected set, in a fixed order.
            // Example: with Action Decompress, CompressionType Zip, IsSourceVariable false and
            // IsTargetVariable true, the result is Name, Description, Action, CompressionType,
            // Password, IsSourceVariable, Source, IsTargetVariable, TargetVariable and
            // OverwriteExisting.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection c = TypeDescriptor.GetProperties(this, attributes, true);

                System.Collections.ArrayList arr = new System.Collections.ArrayList();

                arr.Add(c.Find("Name", false));
                arr.Add(c.Find("Description", false));
                arr.Add(c.Find("Action", false));
                arr.Add(c.Find("CompressionType", false));

                // The Password row is offered only for the Zip type.
                if (CompressionType == ZipTask.CompressionTypes.Zip)
                {
                    arr.Add(c.Find("Password", false));
                }

                arr.Add(c.Find("IsSourceVariable", false));

                // Exactly one of Source and SourceVariable is shown, and both edit the same field.
                if (IsSourceVariable)
                {
                    arr.Add(c.Find("SourceVariable", false));
                }
                else
                {
                    arr.Add(c.Find("Source", false));
                }

                arr.Add(c.Find("IsTargetVariable", false));

                if (IsTargetVariable)
                {
                    arr.Add(c.Find("TargetVariable", false));
                }
                else
                {
                    arr.Add(c.Find("Target", false));
                }

                // Compress shows the level and RemoveSource, and shows IncludeSubfolders for every
                // type except Bzip2. Decompress shows the level for every type except Zip, and
                // always shows OverwriteExisting.
                switch (Action)
                {
                    case CompressionMode.Compress:

                        arr.Add(c.Find("CompressionLevel", false));

                        if (CompressionType != ZipTask.CompressionTypes.Bzip2)
                        {
                            arr.Add(c.Find("IncludeSubfolders", false));
                        }

                        arr.Add(c.Find("RemoveSource", false));

                        break;
                    case CompressionMode.Decompress:

                        if (CompressionType != ZipTask.CompressionTypes.Zip)
                        {
                            arr.Add(c.Find("CompressionLevel", false));
                        }
                        arr.Add(c.Find("OverwriteExisting", false));

                        break;
                }

                // The PropertyDescriptorCollection constructor needs a typed PropertyDescriptor
                // array, so the untyped list is converted here.
                PropertyDescriptor[] pd = (PropertyDescriptor[])arr.ToArray(typeof(PropertyDescriptor));

                PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(pd);
                return pdc;
            }

            // Passing an empty attribute filter means that callers using this overload get the
            // same filtered rows.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] { });
            }

            // Returning the node makes the grid get and set every property on this object, not on
            // the task.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            #region General


            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            #endregion

            #region Settings


            // A real change of action clears Source and Target, so the user must pick them again.
            // RefreshProperties.All makes the grid call GetProperties again, which swaps the
            // compress rows for the decompress rows. Setting the same value leaves both paths
            // alone.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "ActionDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public CompressionMode Action
            {
                get { return m_action; }
                set
                {
                    if (m_action != value)
                    {
                        m_action = value;
                        Source = "";
                        Target = "";
                    }
                }
            }

            // A change of type clears CompressionLevel and Password. The level choices differ by
            // type in GetCompressionLevels, so an old level may not be in the new list. The grid
            // then refreshes, which shows or hides Password and the level and subfolder rows.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "CompressionTypeDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public ZipTask.CompressionTypes CompressionType
            {
                get { return m_compressionType; }
                set
                {
                    if (m_compressionType != value)
                    {
                        m_compressionType = value;
                        CompressionLevel = "";
                        Password = "";
                    }
                }
            }

            // ListAttribute names GetCompressionLevels, so the choices follow the current
            // CompressionType. OnValidate rejects an empty value when compressing.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "CompressionLevelDescription")]
            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [ListAttribute("GetCompressionLevels")]
            public string CompressionLevel
            {
                get { return m_compressionLevel; }
                set { m_compressionLevel = value; }
            }

            // PasswordPropertyText makes the property grid mask the value as it is typed and
            // shown.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SettingsCategory")]
            [PasswordPropertyText(true)]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "PasswordDescription")]
            public string Password
            {
                get { return m_password; }
                set { m_password = value; }
            }

            #endregion

            #region Source


            // A change of this flag clears the shared source string, because a connection name is
            // not a variable name. The grid refresh then swaps the Source row for the
            // SourceVariable row.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "IsSourceDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSourceVariable
            {
                get { return m_isSourceVariable; }
                set
                {
                    if (m_isSourceVariable != value)
                    {
                        m_isSourceVariable = value;
                        Source = "";
                    }
                }
            }

            // ConnectionAttribute names the FileConnectionType property below, which lists the
            // connection types this row accepts.
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "SourceDescription")]
            [ConnectionAttribute("FileConnectionType")]
            public string Source
            {
                get { return m_source; }
                set { m_source = value; }
            }

            // This row is the variable view of the same m_source string that Source edits.
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "SourceVarDescription")]
            [VariableAttribute]
            public string SourceVariable
            {
                get { return m_source; }
                set { m_source = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "IncludeSubDescription")]
            public bool IncludeSubfolders
            {
                get { return m_includeSubfolders; }
                set { m_includeSubfolders = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "RemoveFileDescription")]
            public bool RemoveSource
            {
                get { return m_removeSource; }
                set { m_removeSource = value; }
            }

            #endregion

            #region Target


            // This flag mirrors IsSourceVariable for the target side: a change clears the target
            // string and swaps the Target row for the TargetVariable row.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "IsTargetDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsTargetVariable
            {
                get { return m_isTargetVariable; }
                set
                {
                    if (m_isTargetVariable != value)
                    {
                        m_isTargetVariable = value;
                        Target = "";
                    }
                }
            }

            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "TargetDescription")]
            [ConnectionAttribute("FileConnectionType")]
            public string Target
            {
                get { return m_target; }
                set { m_target = value; }
            }

            // This row is the variable view of the same m_target string that Target edits.
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "TargetVarDescription")]
            [VariableAttribute]
            public string TargetVariable
            {
                get { return m_target; }
                set { m_target = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Zip), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Zip), "OverwriteDescription")]
            public bool OverwriteExisting
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            #endregion

            #region Connections

            // Hidden from the grid. It is read by name through the ConnectionAttribute on Source
            // and Target, and a new array is built on each read.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
                    return new string[] {
                        "FILE",
                        "FLATFILE",
                    };
                }
            }

            #endregion

            // Hidden from the grid, and exposes the task host that the node edits.
            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_taskHost; }
            }
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private DTSControls.LocalizablePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Null until OnInitialize creates it, so the view methods that use it need initialization
        /// first.
        /// </summary>
        private ZipNode m_zipNode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.propertyGridGeneral = new DTSControls.LocalizablePropertyGrid();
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
            this.propertyGridGeneral.TabIndex = 0;
            this.propertyGridGeneral.ToolbarVisible = false;
            // 
            // ZipView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ZipView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors & Destructors

        /// <summary>
        /// Only builds the grid. No task is attached until the host calls OnInitialize.
        /// </summary>
        internal ZipView()
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
        }

        ~ZipView()
        {
            this.Dispose();
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// Disposes the control and its components through Component.Dispose, then disposes the
        /// node.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            this.Dispose();

            m_zipNode.Dispose();
        }

        /// <summary>
        /// Copies the node's values into the task through the TaskHost the node was built with.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_zipNode.StoreProps();
        }

        /// <summary>
        /// The host object must be a TaskHost whose inner object is a ZipTask. A null host throws
        /// ArgumentNullException, and a host of another type makes the cast throw.
        /// </summary>
        public void OnInitialize(DTSControls.IDTSTaskUIHost treeHost, TreeNode viewNode,
            object taskHost, object connections)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            TaskHost iTaskHost = (TaskHost)taskHost;
            if (!(iTaskHost.InnerObject is ZipTask))
            {
                throw new ArgumentException(Res.Zip.MustInitializeToTask, "taskHost");
            }

            // The node is built and loaded before the grid gets it, so the grid's first query
            // already sees the task's stored values.
            m_zipNode = new ZipNode(iTaskHost, connections);
            m_zipNode.LoadProps();

            propertyGridGeneral.LocalizableSelectedObject = m_zipNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }
        public void OnSelection()
        {
        }
        /// <summary>
        /// The checks run in order and the first failure is the one reported. Example: compressing
        /// with an empty level and an empty Source reports only the level. Decompress skips the
        /// level check. Source and Target read the shared strings, so variable-based paths are
        /// checked the same way, and a null value fails just like an empty one.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            if (m_zipNode.Action == CompressionMode.Compress && string.IsNullOrEmpty(m_zipNode.CompressionLevel))
            {
                bViewIsValid = false;
                reason = Res.Zip.CompressionLevelInvalid;
                return;
            }

            if (string.IsNullOrEmpty(m_zipNode.Source))
            {
                bViewIsValid = false;
                reason = Res.Zip.SourceInvalid;
                return;
            }

            if (string.IsNullOrEmpty(m_zipNode.Target))
            {
                bViewIsValid = false;
                reason = Res.Zip.TargetInvalid;
                return;
            }
        }

        #endregion
    }
}

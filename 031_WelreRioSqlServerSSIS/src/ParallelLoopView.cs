/*
 * Lets a user edit a parallel-loop task's settings in a property grid inside the SSIS task editor.
 * OnInitialize checks that the host wraps a ParallelLoopTask, builds a ParallelLoopNode, copies
 * the task's values into it with LoadProps and hands the node to the grid. The user then edits
 * only the node. OnValidate checks the node's values, and OnCommit copies them back onto the
 * TaskHost and the task with StoreProps. The node reports its own descriptors in a fixed order so
 * the grid shows the six settings consistently.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// One property grid fills the whole control and edits a ParallelLoopNode; the task itself is
    /// written only when OnCommit runs.
    /// </summary>
    [
    HelpContext("http://www.vendor.example/ssis/parallel-loop-task")
    ]
    internal sealed class ParallelLoopView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// Created in InitializeComponent; its selected object stays null until OnInitialize
        /// assigns the node.
        /// </summary>
        private BasePropertyGrid m_plg;
        
        /// <summary>
        /// Null until OnInitialize, while OnCommit and OnValidate dereference it without a check,
        /// so they depend on OnInitialize having run first.
        /// </summary>
        private ParallelLoopNode m_node;

        private System.ComponentModel.IContainer components = null;
        #region Constructors

        internal ParallelLoopView()
        {
            InitializeComponent();
        }

        ~ParallelLoopView()
        {
            Dispose();
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// Calls Component.Dispose first, which reaches Dispose(bool) below and releases the
        /// designer container, then disposes the node.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();

            // m_node is created only in OnInitialize, so a view that was never
            // initialized has no node to dispose.
            if (m_node != null)
                m_node.Dispose();
        }

        /// <summary>
        /// Writes through the TaskHost the node captured in OnInitialize, not through the taskHost
        /// argument.
        /// </summary>
        public void OnCommit(object taskHost)
        {
            m_node.StoreProps();
        }

        /// <summary>
        /// The order is required: the node must exist and hold the task's values before the grid
        /// receives it, or the grid would show the field defaults instead.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost host, TreeNode taskNode, object taskHost, object metadata)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // A non-null argument of another type makes this cast throw InvalidCastException
            // before the task check below.
            TaskHost th = (TaskHost)taskHost;

            if (!(th.InnerObject is ParallelLoopTask))
                throw new ArgumentException(Res.ParallelLoop.MustInitializeToTask, "taskHost");

            // metadata must be an IDtsConnectionService; the node's constructor throws otherwise.
            m_node = new ParallelLoopNode(th, metadata);

            m_node.LoadProps();

            m_plg.LocalizableSelectedObject = m_node;
        }

        /// <summary>
        /// Empty: switching pages neither blocks nor moves values, since values reach the task only
        /// in OnCommit.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLoseSelection, ref string message)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// The checks run in order, and the first one that fails sets the message and returns. When
        /// every check passes, bViewIsValid is left as the caller set it.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string message)
        {
            if (String.IsNullOrEmpty(m_node.PackageConnection))
            {
                bViewIsValid = false;
                message = Res.ParallelLoop.ConnectionInvalid;

                return;
            }

            if (String.IsNullOrEmpty(m_node.ForEachLoop))
            {
                bViewIsValid = false;
                message = Res.ParallelLoop.LoopInvalid;

                return;
            }

            // Accepts -1 or any positive number. For example, -1 and 4 pass, while 0 and -2 fail.
            if (m_node.MaxExecutables < -1 || m_node.MaxExecutables == 0)
            {
                bViewIsValid = false;
                message = Res.ParallelLoop.MaxExecsInvalid;

                return;
            }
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
            this.m_plg.ToolbarVisible = true;
            // 
            // ParallelLoopView
            // 
            this.Controls.Add(this.m_plg);
            this.Font = new System.Drawing.Font(Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = nameof(ParallelLoopView);
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }

        #endregion

        #region ParallelLoopNode Class

        /// <summary>
        /// Holds copies of the task's settings between LoadProps and StoreProps; the grid reads and
        /// writes these properties, never the task.
        /// </summary>
        [
        HelpContext("http://www.vendor.example/ssis/parallel-loop-task"),
        Microsoft.DataTransformationServices.Controls.SortProperties(new string[] {
            "Name", "Description",
            "StopOnFailure",
            "PackageConnection",
            "ForEachLoop",
            "MaxExecutables"
        })
        ]
        internal sealed class ParallelLoopNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            string m_sName;
            string m_sDescription;

            TaskHost m_th;
            // Both services are fetched in the constructor, so a missing service throws before the
            // grid ever shows the node.
            IDtsConnectionService m_dts;
            IDtsVariableService m_dtss;

            // These defaults apply only until LoadProps overwrites them with the task's values.
            bool m_bStopOnFailure        = true;

            string m_sPkgConnection      = String.Empty;
            string m_sFeLoop             = String.Empty;
            int m_nMaxThreads            = -1;
            #region Constructors

            public ParallelLoopNode(TaskHost th, object metadata)
            {
                m_th = th;

                // A null metadata gives null here and reaches the ArgumentNullException below. A
                // non-null object of another type throws InvalidCastException at this cast
                // instead.
                IDtsConnectionService dts = (IDtsConnectionService)metadata;

                if (dts == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

                m_dts = dts;

                // The variable service comes from the task host's site, not from metadata.
                IDtsVariableService dtss = th.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;

                if (dtss == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));

                m_dtss = dtss;
            }

            ~ParallelLoopNode()
            {
                Dispose();
            }

            #endregion
            
            #region Load\Store members

            // PackageConnection must be assigned before ForEachLoop. Its setter clears ForEachLoop
            // when the value changes; for example, going from "" to a connection name would wipe a
            // loop that had already been loaded.
            public void LoadProps()
            {
                Name        = m_th.Name;
                Description = m_th.Description;

                ParallelLoopTask t = (ParallelLoopTask)m_th.InnerObject;

                StopOnFailure      = t.StopOnFailure;
                this.PackageConnection    = t.PackageConnection;
                ForEachLoop = t.ForEachLoop;
                MaxExecutables = t.MaxExecutables;
            }

            public void StoreProps()
            {
                m_th.Name        = this.Name;
                m_th.Description = this.Description;

                ParallelLoopTask t = (ParallelLoopTask)m_th.InnerObject;
                
                t.StopOnFailure      = StopOnFailure;
                t.PackageConnection    = this.PackageConnection;
                t.ForEachLoop = this.ForEachLoop;
                t.MaxExecutables = MaxExecutables;
            }

            #endregion

            #region IDisposable Members

            // Empty: the node releases nothing here, so disposing it from the view or its
            // finalizer has no effect.
            public void Dispose()
            {
            }

            #endregion

            #region ICustomTypeDescriptor Members

            // These methods pass true for noCustomTypeDesc, so TypeDescriptor reflects over the
            // class instead of calling back into this ICustomTypeDescriptor, which would recurse.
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

            public object GetEditor(Type editorType)
            {
                return TypeDescriptor.GetEditor(this, editorType, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            // Builds the result from exactly these six names in this order. Properties outside the
            // list, such as PkgConnectionType and Host, are left out.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

                // re-order
                return new PropertyDescriptorCollection(
                   (new ArrayList() { 
                       pdc.Find("Name", false),
                       pdc.Find("Description", false),
                       pdc.Find("StopOnFailure", false),
                       pdc.Find("PackageConnection", false),
                       pdc.Find("ForEachLoop", false),
                       pdc.Find("MaxExecutables", false)
                    }).ToArray(typeof(PropertyDescriptor)) as PropertyDescriptor[]);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // An empty attribute array applies no filter.
                return GetProperties(new Attribute[] { });
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Every descriptor handed out describes this node, so the node owns every
                // property.
                return this;
            }

            #endregion

            #region properties
            
            [
            LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory"),
            LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")
            ]
            public string Name
            {
                get { return m_sName; }
                set { m_sName = value; }
            }

            [
            LocalizablePropertyDescription(typeof(Res.Common), "DescDescription"),
            LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")
            ]
            public string Description
            {
                get { return m_sDescription; }
                set { m_sDescription = value; }
            }

            [
            LocalizablePropertyDescription(typeof(Res.ParallelLoop), "StopOnFailDescription"),
            LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory")
            ]
            public bool StopOnFailure
            {
                get { return m_bStopOnFailure; }
                set { m_bStopOnFailure = value; }
            }

            // The Connection attribute names PkgConnectionType, the hidden property that lists the
            // connection types allowed here.
            [
            TypeConverter(typeof(ConnectionEditor)),
            LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory"),
            LocalizablePropertyDescription(typeof(Res.ParallelLoop), "PkgConnectionDescription"),
            Connection("PkgConnectionType")
            ]
            public string PackageConnection
            {
                get { return m_sPkgConnection; }
                // ForEachLoop depends on PackageConnection, as the LinkedTaskDialog attribute on
                // ForEachLoop names it, so a changed connection clears the loop. Assigning the
                // same value keeps the loop.
                set 
                { 
                    if (m_sPkgConnection != value)
                    {
                        m_sPkgConnection = value;
                        ForEachLoop = String.Empty;
                    }
                }
            }

            // Edited through LinkedTaskEditor, whose dialog attribute names PackageConnection as
            // the source and ForEachLoop as the target.
            [
            LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory"),
            LinkedTaskDialog("PackageConnection", "ForEachLoop", typeof(Res.ParallelLoop), null, null), 
            Editor(typeof(LinkedTaskEditor), typeof(UITypeEditor)),
            LocalizablePropertyDescription(typeof(Res.ParallelLoop), "ForEachLoopDescription")
            ]
            public string ForEachLoop
            {
                get { return m_sFeLoop; }
                set { m_sFeLoop = value; }
            }

            [
            LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory"),
            LocalizablePropertyDescription(typeof(Res.ParallelLoop), "MaxExecsDescription")
            ]
            public int MaxExecutables
            {
                get { return m_nMaxThreads; }
                set { m_nMaxThreads = value; }
            }

            // Hidden from the grid; it is named by the Connection attribute on PackageConnection
            // and returns a single connection type.
            [
            Browsable(false)
            ]
            public string[] PkgConnectionType
            {
                get
                {
                    return new string[] { "ADO.NET" };
                }
            }

            // Hidden from the grid; exposes the TaskHost captured in the constructor.
            [
            Browsable(false)
            ]
            public TaskHost Host
            {
                get { return m_th; }
            }
            #endregion
        }

        #endregion
    }
}

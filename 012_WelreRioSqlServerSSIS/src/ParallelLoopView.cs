/*
 * Provides the SSIS designer view for the parallel loop task: one property grid that edits a
 * buffered copy of the task's settings. OnInitialize builds a ParallelLoopNode from the TaskHost
 * and connection service, fills it from the task with LoadProps, and hands it to the grid, so the
 * grid edits only the node. OnValidate checks the node's values, and OnCommit writes them back to
 * the host and task through StoreProps, so OnInitialize has to run before the other view calls.
 * The node is also its own type descriptor, which fixes the six properties the grid shows and
 * their order.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using System.Design;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/parallel-loop-task")]
    class ParallelLoopView : UserControl, IDisposable, IDTSTaskUIView
    {
        //form props
        BasePropertyGrid propertyGridGeneral;

        /// <summary>
        /// Stays null until OnInitialize creates it, and the view reads and writes the task only
        /// through it.
        /// </summary>
        ParallelLoopNode m_plNode;
        private System.ComponentModel.IContainer components;

        internal ParallelLoopView()
        {
            InitializeComponent();
        }

        ~ParallelLoopView()
        {
            base.Dispose();
        }

        void IDisposable.Dispose()
        {
            base.Dispose();
            m_plNode.Dispose();
        }

        #region IDTSTaskUIView Members

        /// <summary>
        /// Copies the node's values into the task host and task; until this runs, grid edits stay
        /// in the node. The taskHost argument is not read, because the node already holds the host
        /// it was built from.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_plNode.StoreProps();
        }

        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // An argument that is not a TaskHost fails here with an InvalidCastException, before
            // the inner-object check below runs.
            TaskHost th = (TaskHost)taskHost;

            if (!(th.InnerObject is ParallelLoopTask))
                throw new ArgumentException(Res.ParallelLoop.MustInitializeToTask, "taskHost");
            //create a node for use with the property grid
            m_plNode = new ParallelLoopNode(th, connections);
            //store props in a way to be consumed by property browser
            m_plNode.LoadProps();
            //show it to the world!
            propertyGridGeneral.LocalizableSelectedObject = m_plNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// The checks run in order and only the first failure is reported; when all of them pass,
        /// the ref arguments keep the values the host passed in.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // evaluate the task properly
            if (string.IsNullOrEmpty(m_plNode.PackageConnection))
            {
                bViewIsValid = false;
                reason = Res.ParallelLoop.ConnectionInvalid;
            }
            else if (string.IsNullOrEmpty(m_plNode.ForEachLoop))
            {
                bViewIsValid = false;
                reason = Res.ParallelLoop.LoopInvalid;
            }
            else if(m_plNode.MaxExecutables < -1 || m_plNode.MaxExecutables == 0)
            {
                bViewIsValid = false;
                reason = Res.ParallelLoop.MaxExecsInvalid;
            }
        }

        #endregion

        #region Designer generated code
        /////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Contained components are released only on explicit disposal, while the base call
            // runs in both cases.
            if (disposing)
                if (components != null)
                    components.Dispose();

            base.Dispose(disposing);
        }

        /////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Init the component.  DO NOT MODIFY THIS GUY
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
	        this.AutoScaleMode = AutoScaleMode.Font;
            propertyGridGeneral = new BasePropertyGrid();
            this.SuspendLayout();
            // propertyGridGeneral
            propertyGridGeneral.CommandsVisibleIfAvailable = false;
            propertyGridGeneral.Dock = DockStyle.Fill;
            propertyGridGeneral.LocalizableSelectedObject = null;
            propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
            propertyGridGeneral.Name = "propertyGridGeneral";
            propertyGridGeneral.PropertySort = PropertySort.Categorized;
            propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
            propertyGridGeneral.TabIndex = 0;
            propertyGridGeneral.ToolbarVisible = true;
            // ParallelLoopView
            this.Controls.Add(propertyGridGeneral);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ParallelLoopView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
        #endregion

        #region Internal classes
        /// <summary>
        /// Lists the same six names, in the same order, that GetProperties looks up below.
        /// </summary>
        [SortPropertiesAttribute(new string[] {"Name", "Description", "StopOnFailure", "PackageConnection", "ForEachLoop", "MaxExecutables"})]
        internal class ParallelLoopNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            // Set once by the constructor; LoadProps and StoreProps read and write the task
            // through this host.
            private TaskHost m_taskHost;
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;
            //props
            string m_name;
            string m_description;
            // These defaults hold until LoadProps replaces them; -1 for m_maxExecs is one of the
            // values OnValidate accepts.
            bool m_stopOnFail = true;
            string m_pkgConnection = String.Empty;
            string m_forEachLoop = String.Empty;
            int m_maxExecs = -1;

            // Both services are required: a null connections object throws ArgumentNullException,
            // a non-null object of another type fails the cast, and a site without the variable
            // service also throws.
            public ParallelLoopNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                IDtsConnectionService connService = (IDtsConnectionService)connections;
                if (connService == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

                m_connService = connService;

                // The host's Site supplies the variable service, and the as-cast turns a wrong
                // type into null, so that case reaches the same throw.
                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                    throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsVariableService"));
            }

            ~ParallelLoopNode()
            {
                Dispose();
            }
            //load props
            public void LoadProps()
            {
                //base props
                this.Name = m_taskHost.Name;
                this.Description = m_taskHost.Description;
                //my props
                ParallelLoopTask task = (ParallelLoopTask)m_taskHost.InnerObject; 

                this.StopOnFailure = task.StopOnFailure;
                // PackageConnection has to be assigned before ForEachLoop, because its setter
                // clears ForEachLoop whenever the connection changes. For example, with a task
                // connection "A" and loop "L", setting "A" over the empty default clears the loop,
                // and then "L" is set; in the reverse order "L" would be lost on every load.
                this.PackageConnection = task.PackageConnection;
                this.ForEachLoop = task.ForEachLoop;
                this.MaxExecutables = task.MaxExecutables;
            }
            //store props
            public void StoreProps()
            {
                //base props
                m_taskHost.Name = this.Name;
                m_taskHost.Description = this.Description;
                //my props
                ParallelLoopTask task = (ParallelLoopTask)m_taskHost.InnerObject; 

                task.StopOnFailure = this.StopOnFailure;
                task.PackageConnection = this.PackageConnection;
                task.ForEachLoop = this.ForEachLoop;
                task.MaxExecutables = this.MaxExecutables;
            }

            #region IDisposable Members
            public void Dispose()
            {
            }
            #endregion

            #region ICustomTypeDescriptor Members
            // Each descriptor member delegates to TypeDescriptor with noCustomTypeDesc set to
            // true, which reads this class's own metadata instead of calling back into this
            // ICustomTypeDescriptor and recursing.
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

            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // order and filter(order alone ignores props not in list)
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
                // Looking each property up by name fixes the grid's order and drops everything
                // else, such as PkgConnectionType and Host. The attribute filter is applied first,
                // to build pdc, so the grid's own filtering still takes effect.
                PropertyDescriptor[] propsToShow = (PropertyDescriptor[])new ArrayList(new PropertyDescriptor[] {
                    pdc.Find("Name", false),
                    pdc.Find("Description", false),
                    pdc.Find("StopOnFailure", false),
                    pdc.Find("PackageConnection", false),
                    pdc.Find("ForEachLoop", false),
                    pdc.Find("MaxExecutables", false)
                }).ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(propsToShow);
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // An empty attribute array applies no filter, so all six named properties are
                // looked up.
                return GetProperties(new Attribute[]{});
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Every property is declared on this node, so it owns every descriptor.
                return this;
            }
            #endregion

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get
                {
                    return m_name;
                }
                set
                {
                    m_name = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get
                {
                    return m_description;
                }
                set
                {
                    m_description = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ParallelLoop), "StopOnFailDescription")]
            public bool StopOnFailure
            {
                get
                {
                    return m_stopOnFail;
                }
                set
                {
                    m_stopOnFail = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ParallelLoop), "PkgConnectionDescription")]
            [ConnectionAttribute("PkgConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string PackageConnection
            {
                get
                {
                    return m_pkgConnection;
                }
                set
                {
                    // A new connection invalidates the chosen loop, so the loop is cleared, while
                    // assigning the same value keeps it. For example, going from "A" to "B"
                    // empties ForEachLoop, but "A" to "A" leaves it.
                    if (m_pkgConnection != value)
                    {
                        m_pkgConnection = value;
                        ForEachLoop = String.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ParallelLoop), "ForEachLoopDescription")]
            [Editor(typeof(LoopEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string ForEachLoop
            {
                get
                {
                    return m_forEachLoop;
                }
                set
                {
                    m_forEachLoop = value;
                }
            }

            // Not checked here; OnValidate rejects 0 and values below -1 before a commit.
            [LocalizablePropertyCategory(typeof(Res.ParallelLoop), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.ParallelLoop), "MaxExecsDescription")]
            public int MaxExecutables
            {
                get
                {
                    return m_maxExecs;
                }
                set
                {
                    m_maxExecs = value;
                }
            }

            // Hidden from the grid; the ConnectionAttribute on PackageConnection names this
            // property, and it offers only the PACKAGE connection type.
            [Browsable(false)]
            public string[] PkgConnectionType
            {
                get
                {
                    return new string[] {"PACKAGE"};
                }
            }

            // Hidden from the grid, this exposes the task host the node was built from.
            [Browsable(false)]
            public TaskHost Host
            {
                get
                {
                    return m_taskHost;
                }
            }
        }
        #endregion
    }
}

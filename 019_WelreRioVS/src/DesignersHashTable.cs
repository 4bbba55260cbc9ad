/*
 * A Hashtable subclass that, for each entry whose key is a TaskHost wrapping a DataFlowTaskPlus,
 * swaps private internals by reflection: the host's object host is wrapped in
 * DataFlowTaskObjectHostHack and the designer's task UI in DataFlowTaskPlusUIHack. Patching runs
 * over all entries at construction and again on each indexed read that finds a value, so entries
 * added later are patched when first looked up. Both wrappers pass calls through to the wrapped
 * object except when DoDefaultActionForTask is on the call stack: then InnerObject returns null
 * and GetView builds a DataFlowTaskPlusUI view instead.
 */
using System.Collections;
using System.Reflection;

using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using WelreRio.SqlServer.SSIS;

using System.Windows.Forms;

namespace WelreRio.VS
{
    class DesignersHashTable : Hashtable
    {
        /// <summary>
        /// base(d) copies the entries first, so the loop walks the copy; the patches change fields
        /// inside keys and values, never the table, so the enumeration is not disturbed.
        /// </summary>
        public DesignersHashTable(IDictionary d) : base(d)
        {
            foreach (DictionaryEntry de in this)
            {
                var host = de.Key as TaskHost;
                if (host != null && host.InnerObject is DataFlowTaskPlus)
                {
                    _PatchHost(host);

                    var designer = (DtsBaseDesigner)de.Value;
                    _PatchDesigner(designer);
                }
            }
        }

        /// <summary>
        /// Only reads through this indexer patch anything; values stored through set, or reached by
        /// enumeration, are left as they are until looked up here.
        /// </summary>
        public override object this[object key]
        {
            get
            {
                object value = base[key];
                // A null value means the key is absent, so there is nothing to patch.
                if (value != null)
                {
                    var host = key as TaskHost;
                    if (host != null && host.InnerObject is DataFlowTaskPlus)
                    {
                        _PatchHost(host);

                        var designer = (DtsBaseDesigner)value;
                        _PatchDesigner(designer);
                    }
                }
                return value;
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Reaches two private levels: the TaskHost's m_hostImpl, then that object's m_host, which
        /// is the IDTSObjectHost100 that gets replaced.
        /// </summary>
        void _PatchHost(TaskHost host)
        {
            var  objectHost = (IDTSObjectHost)host.GetType().InvokeMember("m_hostImpl", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, host, null);
            var idtsObjectHost90 = (Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectHost100)objectHost.GetType().InvokeMember("m_host", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, objectHost, null);
            // This type check makes the patch idempotent, so the repeated calls from every indexed
            // read wrap the host only once.
            if (!(idtsObjectHost90 is DataFlowTaskObjectHostHack))
            {
                // wrap the current object host
                var newObjectHost = new DataFlowTaskObjectHostHack(idtsObjectHost90);
                // patch host
                objectHost.GetType().InvokeMember("m_host", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, objectHost, new object[] { newObjectHost });
            }
        }

        /// <summary>
        /// The members are looked up on BaseType because non-public reflection on the designer's
        /// runtime type does not find private members declared on its parent class.
        /// </summary>
        void _PatchDesigner(DtsBaseDesigner designer)
        {
            // kill old task UI
            designer.GetType().BaseType.InvokeMember("InitializeTaskUI", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, designer, new object[] { true });

            // get old task UI
            var taskUI = (IDtsTaskUI)designer.GetType().BaseType.InvokeMember("taskUI", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, designer, null);

            // As in _PatchHost, the check stops later lookups from wrapping an already wrapped
            // task UI.
            if (!(taskUI is DataFlowTaskPlusUIHack))
            {
                // create new task UI hack
                var newTaskUI = new DataFlowTaskPlusUIHack(taskUI);

                // inject new task UI
                designer.GetType().BaseType.InvokeMember("taskUI", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, designer, new object[] { newTaskUI });
            }
        }
    }

    class DataFlowTaskObjectHostHack : Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectHost100
    {
        public DataFlowTaskObjectHostHack(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectHost100 originalHost)
        {
            m_originalHost = originalHost;
        }

        #region IDTSObjectHost100 Members

        public bool DelayValidation
        {
            get
            {
                return m_originalHost.DelayValidation;
            }
            set
            {
                m_originalHost.DelayValidation = value;
            }
        }

        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSObjectHostType HostType
        {
            get { return m_originalHost.HostType; }
        }

        /// <summary>
        /// Frame 0 is this getter and frame 1 its caller, so frame 3 is three calls further up; if
        /// that method is named DoDefaultActionForTask the getter returns null, otherwise the
        /// wrapped host's InnerObject.
        /// </summary>
        public object InnerObject
        {
            get
            {
                object innerObject = null;
                var st = new System.Diagnostics.StackTrace();

                if (st.GetFrame(3).GetMethod().Name != "DoDefaultActionForTask")
                    innerObject = m_originalHost.InnerObject;

                return innerObject;
            }
        }

        #endregion

        private Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSObjectHost100 m_originalHost;
    }

    /// <summary>
    /// Every member except GetView forwards to the wrapped task UI.
    /// </summary>
    [TaskUILifetimeHint(TaskUILifetimeHint.PerTask)]
    class DataFlowTaskPlusUIHack : IDtsTaskUI, System.IDisposable
    {
        #region IDtsTaskUI Members

        public void Delete(IWin32Window parentWindow)
        {
            m_originalTaskUI.Delete(parentWindow);
        }

        public System.Windows.Forms.ContainerControl GetView()
        {
            System.Windows.Forms.ContainerControl view = null;

            // Unlike InnerObject, this check searches the whole stack, not one fixed frame.
            if (Utils.HasMethodInStack("DoDefaultActionForTask"))
            {
                // The wrapped UI's non-public PipelineTaskWrapper and DesignerHost properties
                // supply the same task and host that the replacement UI is initialized with.
                var pipelineTaskWrapper = (TaskHost)m_originalTaskUI.GetType().InvokeMember("PipelineTaskWrapper", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, m_originalTaskUI, null);
                var designerHost = (System.ComponentModel.Design.IDesignerHost)m_originalTaskUI.GetType().InvokeMember("DesignerHost", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, m_originalTaskUI, null);

                // create new designer
                m_newTaskUI = new DataFlowTaskPlusUI();
                m_newTaskUI.Initialize(pipelineTaskWrapper, designerHost);

                view = m_newTaskUI.GetView();
            }
            else
            {
                view = m_originalTaskUI.GetView();
            }

            return view;
        }

        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            m_originalTaskUI.Initialize(taskHost, serviceProvider);
        }

        public void New(IWin32Window parentWindow)
        {
            m_originalTaskUI.New(parentWindow);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The replacement UI is disposed only if it implements IDisposable; the wrapped original
        /// is disposed in every case.
        /// </summary>
        public void Dispose()
        {
            if (m_newTaskUI != null)
            {
                var newDisposable = m_newTaskUI as System.IDisposable;
                if (newDisposable != null)
                    newDisposable.Dispose();
                m_newTaskUI = null;
            }

            ((System.IDisposable)m_originalTaskUI).Dispose();
        }

        #endregion

        public DataFlowTaskPlusUIHack(IDtsTaskUI originalTaskUI)
        {
            m_originalTaskUI = originalTaskUI;
        }

        IDtsTaskUI m_originalTaskUI;
        IDtsTaskUI m_newTaskUI;
    }
}

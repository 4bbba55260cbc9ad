/*
 * Replaces the stock editor of DataFlowTaskPlus tasks with DataFlowTaskPlusUI when the task is
 * opened by double-click, by swapping private fields of SSIS designer objects through reflection.
 * DiagramObjectsHashTable and DesignersHashTable take the place of the designer's own tables, and
 * patch entries as they arrive. They wrap each DataFlowTaskPlus host's inner object host and each
 * designer's task UI. The wrappers forward to the originals, except that InnerObject and GetView
 * look for DoDefaultActionForTask on the call stack and then return null or the new editor's view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Task = Microsoft.SqlServer.Dts.Runtime.Task;
using Microsoft.DataTransformationServices.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace WelreRio.VS
{
	#region TaskInfoHack
	/// <summary>
	/// Forwards every IDTSTaskInfo90 member to the wrapped object except UITypeName, which returns
	/// the name given to the constructor.
	/// </summary>
	class TaskInfoHack : IDTSTaskInfo90
	{
		private IDTSTaskInfo90 _tiOriginal;
		private String _UITypeName;

		public TaskInfoHack(IDTSTaskInfo90 tiOriginal, String UITypeName)
		{
			_tiOriginal = tiOriginal;
			_UITypeName = UITypeName;
		}

		public string FileName
		{
			get { return _tiOriginal.FileName; }
		}

		public string FileNameVersionString
		{
			get { return _tiOriginal.FileNameVersionString; }
		}

		public string IconFile
		{
			get { return _tiOriginal.IconFile; }
		}

		public string IconResource
		{
			get { return _tiOriginal.IconResource; }
		}

		public string TaskContact
		{
			get { return _tiOriginal.TaskContact; }
		}

		public string TaskType
		{
			get { return _tiOriginal.TaskType; }
		}

		public string UITypeName
		{
			get { return _UITypeName; }
		}
	}
	#endregion

	#region DiagramObjectsHashTable
	class DiagramObjectsHashTable : Hashtable
	{
		public DiagramObjectsHashTable()
		{
		}

		/// <summary>
		/// Only TaskHosts whose inner object is a DataFlowTaskPlus are touched: the private
		/// m_hostImpl and then its m_host field are read, and m_host is replaced with a
		/// DataFlowTaskObjectHostHack around the old value. The key and value are stored unchanged
		/// either way.
		/// </summary>
		public override void Add(object key, object value)
		{
			if (value is TaskHost)
			{
				TaskHost th = (TaskHost)value;
				if (th.InnerObject is DataFlowTaskPlus)
				{
					IDTSObjectHost iDtsHost = (IDTSObjectHost)th.GetType().InvokeMember(
						"m_hostImpl",
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
						null,
						th,
						new object[] { });

					IDTSObjectHost90 idtsHost = (IDTSObjectHost90)iDtsHost.GetType().InvokeMember(
						"m_host",
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
						null,
						iDtsHost,
						new object[] { });

					IDTSObjectHost90 idtsHostNew = new DataFlowTaskObjectHostHack(idtsHost);
					iDtsHost.GetType().InvokeMember(
						"m_host",
						BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
						null,
						iDtsHost,
						new object[] { idtsHostNew });
				}
			}
			base.Add(key, value);
		}
	}
	#endregion

	#region DesignersHashTable

	class DesignersHashTable : Hashtable
	{
    /// <summary>
    /// base(d) copies all entries first, so enumerating this visits the copied designers; each one
    /// belonging to a DataFlowTaskPlus host is patched at once.
    /// </summary>
    public DesignersHashTable(IDictionary d) : base(d)
		{
      foreach( DictionaryEntry kvp in this )
      {
        TaskHost th = kvp.Key as TaskHost;
        if (th != null && th.InnerObject is DataFlowTaskPlus)
        {
          DtsBaseDesigner designer = (DtsBaseDesigner)kvp.Value;
          _PatchDesigner(designer);
        }
      }
		}

    public override object this[object key]
    {
      get
      {
        return base[key];
      }
      // The entry is stored before patching, and the designer is initialized with its TaskHost key
      // before _PatchDesigner runs; a value that is not a DtsBaseDesigner throws on the cast after
      // it is already stored.
      set
      {
        base[key] = value;
        TaskHost th = key as TaskHost;
        if (th != null && th.InnerObject is DataFlowTaskPlus)
        {
          DtsBaseDesigner designer = (DtsBaseDesigner)value;
          designer.Initialize((System.ComponentModel.IComponent)key);
          _PatchDesigner(designer);
        }
      }
    }

    /// <summary>
    /// The private members are looked up on the designer's immediate base type, so the designer's
    /// concrete class must derive directly from the class declaring them. InitializeTaskUI runs
    /// first so the taskUI field is filled before it is read.
    /// </summary>
    private void _PatchDesigner(DtsBaseDesigner designer)
    {
      designer.GetType().BaseType.InvokeMember(
        "InitializeTaskUI",
        BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic,
        null,
        designer,
        new object[] { });

      IDtsTaskUI taskUI = 
          (IDtsTaskUI)designer.GetType().BaseType.InvokeMember(
          "taskUI",
          BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic,
          null,
          designer,
          new object[] { });

      // Skipping UIs that are already wrapped keeps repeated patches of one designer, such as the
      // constructor and a later indexer write, from nesting wrappers.
      if (!(taskUI is DataFlowTaskPlusUIHack))
      {
        // wrap the lame UI class with our UI hack
        IDtsTaskUI newTaskUI = new DataFlowTaskPlusUIHack(taskUI);

        designer.GetType().BaseType.InvokeMember(
          "taskUI",
          BindingFlags.SetField | BindingFlags.Instance | BindingFlags.NonPublic,
          null,
          designer,
          new object[] { newTaskUI });
      }
    }

	}

	#endregion

	#region DataFlowTaskObjectHostHack

	class DataFlowTaskObjectHostHack : IDTSObjectHost90
	{
		private IDTSObjectHost90 m_originalHost;

		public DataFlowTaskObjectHostHack(IDTSObjectHost90 originalHost)
		{
			m_originalHost = originalHost;
		}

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

		public DTSObjectHostType HostType
		{
			get
			{
				return m_originalHost.HostType;
			}
		}

		public object InnerObject
		{
			get
			{
				object ob = null;

				StackTrace st = new StackTrace();
				// Frame 4 counts from this getter, so the check depends on the exact call depth
				// between DoDefaultActionForTask and this property; with any other method in that
				// frame the real inner object is returned.
				StackFrame sf = st.GetFrame(4);
				MethodBase mb = sf.GetMethod();
				if (mb.Name != "DoDefaultActionForTask")
				{
					ob = m_originalHost.InnerObject;
				}

				return ob;
			}
		}
	}
	#endregion

	#region DataFlowTaskPlusUIHack
	/// <summary>
	/// The PerInvocation hint asks the designer for a fresh task UI on each use, so m_newTaskUI
	/// lives for one invocation.
	/// </summary>
	[TaskUILifetimeHint(TaskUILifetimeHint.PerInvocation)]
	class DataFlowTaskPlusUIHack : IDtsTaskUI, IDisposable
	{
		private IDtsTaskUI m_originalTaskUI;
		private IDtsTaskUI m_newTaskUI;

		public DataFlowTaskPlusUIHack(IDtsTaskUI originalTaskUI)
		{
			m_originalTaskUI = originalTaskUI;
		}

		/// <summary>
		/// The replacement UI is disposed and cleared first, so a second Dispose does not repeat
		/// it; the original must implement IDisposable or the cast throws.
		/// </summary>
		public void Dispose()
		{
			if (m_newTaskUI != null)
			{
				((IDisposable)m_newTaskUI).Dispose();
				m_newTaskUI = null;
			}

			((IDisposable)m_originalTaskUI).Dispose();
		}

		public void Delete(System.Windows.Forms.IWin32Window parentWindow)
		{
			m_originalTaskUI.Delete(parentWindow);
		}

		public ContainerControl GetView()
		{
			ContainerControl ret = null;

			// Unlike InnerObject, this searches the whole stack, so call depth does not matter.
			// TaskHost and designer host come from the original UI's private properties, and the
			// new UI is kept so Dispose can release it.
			if (Utils.HasMethodInStack("DoDefaultActionForTask"))
			{
				// we are double clicking

				// scavenge for references
				TaskHost th =
					(TaskHost)m_originalTaskUI.GetType().InvokeMember(
						"PipelineTaskWrapper",
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
						null,
						m_originalTaskUI,
						new object[] { });

				IDesignerHost dh =
					(IDesignerHost)m_originalTaskUI.GetType().InvokeMember(
						"DesignerHost",
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
						null,
						m_originalTaskUI,
						new object[] { });

				m_newTaskUI = new DataFlowTaskPlusUI();
				m_newTaskUI.Initialize(th, dh);
				ret = m_newTaskUI.GetView();
			}
			else
			{
				ret = m_originalTaskUI.GetView();
			}

			return ret;
		}

		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			m_originalTaskUI.Initialize(taskHost, serviceProvider);
		}

		public void New(System.Windows.Forms.IWin32Window parentWindow)
		{
			m_originalTaskUI.New(parentWindow);
		}
	}
	#endregion

}

namespace WelreRio.SqlServer.SSIS
{
	using EnvDTE;
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
	using Microsoft.Vsa;
	using Microsoft.SqlServer.VSAHosting;
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	
	/// <summary>
	/// Designer UI for DataFlowTaskPlus. Each instance owns its own ScriptDesignTime, while a code
	/// provider and a design time object are shared across all instances through static fields.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataFlowTaskPlusUI : IDtsTaskUI
	{
		// Run the class constructors of all types in this assembly
		static DataFlowTaskPlusUI()
		{
			// Every static constructor in the assembly runs before the shared design time objects
			// are created, so type initialization happens here rather than at first use.
			foreach (Type _type in Assembly.GetExecutingAssembly().GetTypes())
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(_type.TypeHandle);
			
			m_globalCP = new ScriptTaskCodeProvider();
			m_globalDT = new ScriptDesignTime();
		}
		
		public DataFlowTaskPlusUI()
		{
			m_localDT = new ScriptDesignTime(); 
		}
		
		public void Dispose()
		{
			// The DTE is only read when an engine exists. With no engines, dte stays null, and
			// saving the project and collecting breakpoints are both skipped.
			_DTE dte = null;
			
			// Get DTE
			if (m_localDT.VsaEngines.Count != 0)
				dte = (_DTE) m_localDT.ExtensibilityObject;
			
			// Save the script project if it has unsaved changes.
			if (dte != null)
			{
				_Solution solution = dte.Solution;
				Projects projects = solution.Projects;
				// COM collections are 1-based, so Item(1) is the first project in the solution.
				Project project = projects.Item(1);

				if (!project.Saved)
					project.Save(null);
	
				// Each COM object is released as soon as it is no longer used, so the IDE does not
				// hold on to the project or the solution.
				Marshal.ReleaseComObject(project);
				Marshal.ReleaseComObject(projects);
				Marshal.ReleaseComObject(solution);

				//
				// Retrieve the breakpoints from the VSA solution and store them
				// in the script task.
				//
				Debugger debugger = dte.Debugger;
				Breakpoints breakpoints = debugger.Breakpoints;
				int breakpointCount = breakpoints.Count;
	
				((ScriptTask)m_task.ScriptTask).Breakpoints.Clear();
				
				// The breakpoint list was cleared above, so after this loop it holds exactly the
				// breakpoints the IDE reports. Indexing starts at 1 and goes up to Count, because
				// the COM collection is 1-based.
				for (int i = 1; i <= breakpointCount; i++)
				{
					Breakpoint breakpoint = breakpoints.Item(i);
	
					ScriptBreakpointInfo breakpointInfo = new ScriptBreakpointInfo();
					breakpointInfo.LoadFromBreakpoint(breakpoint);
	
					((ScriptTask)m_task.ScriptTask).Breakpoints.Add(breakpointInfo);
	
					Marshal.ReleaseComObject(breakpoint);
				}
	
				((ScriptTask)m_task.ScriptTask).ReportBreakpointChanges();
	
				Marshal.ReleaseComObject(breakpoints);
				Marshal.ReleaseComObject(debugger);
				Marshal.ReleaseComObject(dte);
			}
			
			// This step runs after the project save and breakpoint capture above, which need the
			// engine that is removed at the end of this block.
			if (m_localDT.VsaEngines.Count != 0)
			{
				// Clear any binary information
				((ScriptTask)m_task.ScriptTask).CodeProvider.ClearBinaryCode();
				
				// Precompile if required
				if (((ScriptTask)m_task.ScriptTask).PreCompile)
					try { ((IVsaEngine) m_localDT.VsaEngines[_Moniker]).Compile(); m_localDT.SaveEngineCompiledState(_Moniker, ((ScriptTask)m_task.ScriptTask).VsaProjectName); }
					catch(Exception) {}
	
				// Remove the engine from the collection
				m_localDT.VsaEngines.Remove(_Moniker);
			}
		}
		
		public void Delete(IWin32Window parentWindow)
		{
		}

		ContainerControl IDtsTaskUI.GetView()
		{
			// Initialize must have run first, because the view is built from the task host and
			// connection service captured there.
			if (m_task == null)
				throw new Exception(Res.DataFlowTaskPlus.TaskNotInitialized);

			m_taskForm = new DataFlowTaskForm(m_taskHost, this, m_connectionService);
			return m_taskForm;
		}

		void IDtsTaskUI.Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			// Only hosts that wrap a DataFlowTaskPlus are accepted, since later members cast
			// InnerObject to that type without checking.
			if (!(taskHost.InnerObject is DataFlowTaskPlus))
				throw new ArgumentException(Res.DataFlowTaskPlus.MustInitializeToTask, "taskHost");
			if (serviceProvider == null)
				throw new ApplicationException(Res.Common.ServiceProviderRequired);

			m_serviceProvider = serviceProvider;

			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (m_connectionService == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

			m_taskHost = taskHost;
			m_task = (DataFlowTaskPlus) m_taskHost.InnerObject;

			// Set the local engine code provider to the stored one.
			m_localDT.SetCodeProviderLocal(((ScriptTask)m_task.ScriptTask).CodeProvider);
		}
		
		// Create a unique project name (for VSA) each time an instance is pasted
		public void New(IWin32Window parentWindow)
		{
			IDtsClipboardService srvClip = m_serviceProvider.GetService(typeof(IDtsClipboardService)) as IDtsClipboardService;
			if (srvClip != null)
				if (srvClip.IsPasteActive)
					m_task.ScriptTask.SetUniqueVsaProjectName();
		}
		
		/// <summary>
		/// The script is disposed before the language changes, so this requires GetView to have
		/// already created m_taskForm.
		/// </summary>
		public void ApplyChanges(string scriptLanguage, bool saveBinaries)
		{
			// Release the engines because the language change might've stopped them.
			m_taskForm.DisposeScript();

			// Setup the engine
			((ScriptTask)m_task.ScriptTask).ScriptLanguage = scriptLanguage;
			((ScriptTask)m_task.ScriptTask).PreCompile = saveBinaries;
		}
		
		public void ShowIDE()
		{
			// Create the VSA engine only if it hasn't been already
			m_localDT.CreateDesignTimeEngine(((ScriptTask)m_task.ScriptTask).ScriptLanguageInfo, ((ScriptTask)m_task.ScriptTask).VsaProjectName, _Moniker, ((ScriptTask)m_task.ScriptTask).ScriptLoaded);
			m_localDT.ShowIDE(true);
			// If the script is loaded this will restore the command objects
			m_localDT.InitializeIDE((ScriptTask)m_task.ScriptTask);
		}
		
		// Use this relative moniker so that the instance can be cloned
		private string _Moniker { get { return "dts://Scripts/" + ((ScriptTask)m_task.ScriptTask).VsaProjectName; } }
		
		// The service provider object
		private IServiceProvider m_serviceProvider;
		// The task host
		private TaskHost m_taskHost;
		// The task itself
		private DataFlowTaskPlus m_task;
		// The connection service
		private IDtsConnectionService m_connectionService;
		// Global design time objects used in some places
		private static ScriptTaskCodeProvider m_globalCP;
		private static ScriptDesignTime m_globalDT;
		// The local document
		private ScriptDesignTime m_localDT;
		private DataFlowTaskForm m_taskForm;
	}
}

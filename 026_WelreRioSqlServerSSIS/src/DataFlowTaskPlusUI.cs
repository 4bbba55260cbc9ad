using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using Microsoft.SqlServer.Management.UI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.VSTAHosting;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataFlowTaskPlusUI : IDtsTaskUI
    {
        /// <summary>
        /// Task host containing task.
        /// </summary>
        internal TaskHost m_taskHost;

        /// <summary>
        /// Scripting engine.
        /// </summary>
        internal VSTATaskScriptingEngine m_localDT;

        /// <summary>
        /// Service Provider of the hosting environment.
        /// </summary>
        private IServiceProvider m_serviceProvider;

        /// <summary>
        /// Represents the task that this UI is editing through the DTS task object model.
        /// </summary>
        internal DataFlowTaskPlus10 m_task;

        /// <summary>
        /// Connection service (used to manage the DTS connections collection).
        /// </summary>
        private IDtsConnectionService m_connectionService;

        /// <summary>
        /// Main form that we work within.
        /// </summary>
        private DataFlowTaskForm m_taskForm;

        /// <summary>
        /// static initializer - runs the static constructors of all types in the assembly.
        /// </summary>
        static DataFlowTaskPlusUI()
        {
            // Forces every static constructor in this assembly to run once, when this UI type is
            // first used.
            System.Type[] types = Assembly.GetExecutingAssembly().GetTypes();
            foreach (Type t in types)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
        }

        /// <summary>
        /// Constructor for DataFlowTaskPlusUI.
        /// </summary>
        public DataFlowTaskPlusUI()
        {
        }

        /// <summary>
        /// Drops the current script before switching languages, so the old script is not kept under
        /// the new language.
        /// </summary>
        public void ApplyChanges(VSTAScriptLanguageInfoBasic langInfo)
        {
            m_taskForm.DisposeScript();
            ((ScriptTask)m_task.ScriptTask).ScriptLanguage = langInfo.DisplayName;
        }

        /// <summary>
        /// Called before the task is deleted.
        /// </summary>
        /// <param name="parentWindow">parent window</param>
        public void Delete(IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Close the IDE if it's open.
        /// </summary>
        public void Dispose()
        {
            // Assumes Initialize has run. Closes the script IDE without saving, then passes
            // breakpoint changes back to the script task.
            m_localDT.CloseIDE(false);

            ((ScriptTask)m_task.ScriptTask).ReportBreakpointChanges();
        }

        /// <summary>
        /// Returns the view.
        /// </summary>
        /// <returns>Control representing the UI for the task</returns>
        public System.Windows.Forms.ContainerControl GetView()
        {
            // The cast to DtsObject means this null test uses DtsObject's comparison.
            if ((DtsObject)m_taskHost == null)
            {
                throw new Exception(Res.DataFlowTaskPlus.TaskNotInitialized);
            }

            // A new form is made on every call, and m_taskForm always points to the most recent
            // one.
            m_taskForm = new DataFlowTaskForm(m_taskHost,
                                  this,
                                  m_connectionService);
            return m_taskForm;
        }

        /// <summary>
        /// Initialize the UI for the Task.
        /// </summary>
        /// <param name="taskHost">Task editor, task manager and access to required interfaces.</param>
        /// <param name="serviceProvider">Saved to reference in the UI for further VSTA actions</param>
        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            // Checks run in this order: task host, task type, then services. Nothing is stored
            // until all of them pass.
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // Check to make sure the caller has given us a valid task.
            if (!(taskHost.InnerObject is DataFlowTaskPlus10))
            {
                throw new ArgumentException(Res.DataFlowTaskPlus.MustInitializeToTask, "taskHost");
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            m_serviceProvider = serviceProvider;

            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }
            m_taskHost = taskHost;
            // Safe to cast here because the type was checked above.
            m_task = (DataFlowTaskPlus10)taskHost.InnerObject;

            // give the scriptTask a default scriptlanguage to display
            if (!((ScriptTask)m_task.ScriptTask).ScriptLoaded)
                ((ScriptTask)m_task.ScriptTask).ScriptLanguage = VSTAScriptLanguages.GetDefaultLanguageInfo(serviceProvider).DisplayName;

            m_localDT = new VSTATaskScriptingEngine(((ScriptTask)m_task.ScriptTask).ScriptStorage);
        }

        /// <summary>
        /// Called when this is a new task that has just been dragged onto the design surface.
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        public void New(IWin32Window parentWindow)
        {
            // A pasted task gets a unique script project name.
            IDtsClipboardService clipboardService = m_serviceProvider.GetService(typeof(IDtsClipboardService)) as IDtsClipboardService;

            // A task that is pasted, and not newly dropped, gets a unique script project name so
            // it does not clash with the copy it came from.
            if (clipboardService != null && clipboardService.IsPasteActive)
            {
                ((ScriptTask)m_task.ScriptTask).SetUniqueScriptProjectName();
            }
        }

        /// <summary>
        /// Shows the script IDE.
        /// </summary>
        public void ShowIDE()
        {
            try
            {
                // Load or create the script if this is the first time entering
                if (m_bShowIDEFirstTime == true)
                {
                    if (((ScriptTask)m_task.ScriptTask).ScriptLoaded)
                    {
                        m_localDT.LoadScriptFromStorage();
                    }
                    else
                    {
                        VSTAScriptLanguageInfoBasic li =
                            VSTAScriptLanguages.GetLanguageInfoByDisplayName(((ScriptTask)m_task.ScriptTask).ScriptLanguage);
                        m_localDT.InitNewScript(li.InternalName, ((ScriptTask)m_task.ScriptTask).ScriptProjectName, li.ProjectFileExtension);
                    }
                    // Cleared only after a successful load, so a failure means the next call tries
                    // again.
                    m_bShowIDEFirstTime = false;
                }
                m_localDT.ShowDesigner(true);
            }
            catch (Exception ex)
            {
                // Failures are wrapped and shown to the user, not thrown to the caller.
                Exception dtsex = new ApplicationException(Res.DataFlowTaskPlus.CouldNotShowVSTAIDE, ex);
                UtilsUI.ShowException(dtsex);
            }
        }

        /// <summary>
        /// Resets the first-call check in ShowIDE, so that the script is loaded again on the next call.
        /// </summary>
        public void ResetShowIDE()
        {
            m_bShowIDEFirstTime = true;
        }

        // true until the script has been loaded or created
        private bool m_bShowIDEFirstTime = true;

        /// <summary>
        /// Provides access to the task this UI is associated with.
        /// </summary>
        /// <value>Task being handled by this UI.</value>
        public DataFlowTaskPlus10 AssociatedTask
        {
            get
            {
                return m_task;
            }
        }
    }
}

#region Using Directives
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.VSTAHosting;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VSLangProj;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// DataFlowTaskPlusUI contains the logic to create the UI the user interacts.
    /// GetView - Opens the custom designer view.
    /// ApplyChanges - Applies changes that were done in the custom designer view.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataFlowTaskPlusUI : IDtsTaskUI
    {
        /// <summary>
        /// Forces every static constructor in this assembly to run once, before any instance of
        /// this class exists. Types that fail to load are not in the array from
        /// Utils.GetLoadedTypes, so they are never reached here.
        /// </summary>
        static DataFlowTaskPlusUI()
        {
            Type[] typeArr = Utils.GetLoadedTypes(System.Reflection.Assembly.GetExecutingAssembly());
            foreach (Type type in typeArr)
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }

        /// <summary>
        /// Set only by Initialize. GetView throws while it is still null.
        /// </summary>
        internal TaskHost m_taskHost;
        internal VSTATaskScriptingEngine m_localDT;
        IServiceProvider m_serviceProvider;
        internal DataFlowTaskPlus m_task;
        /// <summary>
        /// Cleared after the first ShowIDE loads a project. ResetShowIDE sets it again, so the next
        /// ShowIDE loads the project a second time.
        /// </summary>
        private bool m_firstTimeShowIDE = true;
        IDtsConnectionService m_dtsConnectionService;
        DataFlowTaskForm m_dlg;
        //*****************************************************************************
        //
        //     ApplyChanges applies changes that were done in the designer view.
        //
        //*****************************************************************************
        /// <summary>
        /// ApplyChanges is called when the designer's parent will apply his changes.
        /// </summary>
        public void ApplyChanges(VSTAScriptLanguageInfoBasic langInfo)
        {
            //dispose the dialog devoted to this task
            m_dlg.DisposeScript();
            // Set the selected value
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptLanguage = langInfo.DisplayName;
        }

        //*****************************************************************************
        //
        //     Delete method of the IDtsTaskUI interface implementation.
        //     This is called when the task is deleted.
        //
        //*****************************************************************************
        public void Delete(IWin32Window parentWindow)
        {
            //
            // Required by the IDtsTaskUI interface.  
            //
        }

        //*****************************************************************************
        //
        //     Dispose is called to return any resources taken by the designer.
        //
        //*****************************************************************************
        public void Dispose()
        {
            // Releases the VSTA helper before breakpoint changes are reported on the inner script
            // task.
            m_localDT.DisposeVstaHelper();
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ReportBreakpointChanges();
        }

        //*****************************************************************************
        //
        //     GetView returns custom designer dialog.
        //
        //*****************************************************************************
        /// <summary>
        /// GetView is called to obtain a dialog to show the customer designer view.
        /// This method is part of the IDtsTaskUI interface implementation.
        /// </summary>
        /// <returns>ContainerControl that represents the custom designer.</returns>
        public ContainerControl GetView()
        {
            // Initialize must run first, because the form needs the task host.
            if (m_taskHost == null)
                throw new System.Exception(Res.DataFlowTaskPlus.TaskNotInitialized);

            // A new form is built on every call, and the field keeps only the newest one.
            // ApplyChanges disposes the script of that newest form.
            m_dlg = new DataFlowTaskForm(m_taskHost, this, this.m_dtsConnectionService, m_serviceProvider);
            return m_dlg;
        }

        //*****************************************************************************
        //
        //     Initialize is called when designer initialize the task designer view.
        //
        //*****************************************************************************
        /// <summary>
        /// The Initialize method takes place of a constructor for this class.
        /// Usually initialization in a constructor cannot be done, because
        /// the classes are automatically created by the DLL loader.
        /// This method is part of the IDtsTaskUI interface implementation.
        ///  
        /// The method initializes class fields. In addition, it loads the
        /// custom property information and persists the information to the
        /// class fields, as well as connection information.
        /// </summary>
        /// <param name="taskHost">
        /// The Task that will be affected by the designer.
        /// </param>
        /// <param name="serviceProvider">
        /// Access informations about connections.
        /// </param>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            // The checks run in this order so the first missing or wrong argument is the one
            // reported. No field is assigned until all three checks pass.
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            if (!(taskHost.InnerObject is DataFlowTaskPlus))
                throw new ArgumentException(Res.DataFlowTaskPlus.MustInitializeToTask, "taskHost");

            if (serviceProvider == null)
                throw new System.ApplicationException(Res.Common.ServiceProviderRequired);

            m_serviceProvider = serviceProvider;
            // Connection service lookup. Without it the form cannot list connections, so
            // Initialize fails early.
            m_dtsConnectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_dtsConnectionService == null)
                throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            m_taskHost = taskHost;
            m_task = (DataFlowTaskPlus)taskHost.InnerObject;

            // A task whose script has never been loaded has no language yet. It gets the default
            // language from the non-public static GetDefaultScriptLanguage of ScriptTaskUI, which
            // is called by reflection.
            if (!((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptLoaded)
            {
                object[] args = new object[] { serviceProvider };
                VSTAScriptLanguageInfoBasic langInfo = (VSTAScriptLanguageInfoBasic)typeof(ScriptTaskUI).InvokeMember("GetDefaultScriptLanguage", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic, null, null, args);
                // Set the selected value
                ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptLanguage = langInfo.DisplayName;
            }

            // The scripting engine shares the script storage of the inner script task, so loads
            // and saves go through that task.
            m_localDT = new VSTATaskScriptingEngine(((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptStorage);
        }

        //*****************************************************************************
        //
        //     New method of the IDtsTaskUI interface implementation.
        //     Called when the Add Task dialog finished and is about to open the
        //     custom dialog.
        //
        //*****************************************************************************
        /// <summary>
        /// The New method is called when a new task is created. It is useful in
        /// preparing a taskHost. This method is part of the IDtsTaskUI interface implementation.
        /// </summary>
        /// <param name="parentWindow"></param>
        public void New(IWin32Window parentWindow)
        {
            // A pasted task is a copy of another task's script project. It gets a unique project
            // name so the two projects do not collide.
            if (UtilsUI.IsPasteActive(m_serviceProvider))
                ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).SetUniqueScriptProjectName();
        }

        //*****************************************************************************
        //
        // ShowScript
        //
        //*****************************************************************************
        /// <summary>
        /// Handles when the user has clicked the Edit Script command button.
        /// </summary>
        public void ShowIDE()
        {
            // Every failure here, including project load or reference add, is shown to the user in
            // a message box and is not rethrown.
            try
            {
                // we shouldn't be loading up the solution until the user hits the edit button, 
                // so this check is here to ensure that we only load the project if it's needed.  
                bool firstTimeLoaded = m_firstTimeShowIDE && (!((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptLoaded);
                // The project is loaded only once per designer instance. Later calls only bring
                // the IDE back up.
                if (m_firstTimeShowIDE)
                {
                    // Name of the project is not needed since we're defaulting or using the name saved in scripting task.
                    // The temporary project directory should not be set because we're delegating storage / persistence
                    // of this information to the parent task (script task) and it has already been determined in
                    // the initialize method.
                    if (((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptLoaded)
                        m_localDT.LoadProjectFromStorage();
                    else
                        m_localDT.VstaHelper.LoadNewProject(
                            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ProjectTemplatePath,
                            null,
                            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).ScriptProjectName);
                    // Cleared only after a successful load. If loading throws, the next call tries
                    // to load again.
                    m_firstTimeShowIDE = false;
                }
                // The default choice for scripting style is script entry main
                m_localDT.VstaHelper.ShowIde(((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)m_task.ScriptTask).DefaultActiveItem);

                //where we don't import script project, we add reference to out assembly so we can compile this
                if (firstTimeLoaded)
                    ((VSProject)UtilsUI.GetDteObject(m_localDT.VstaHelper).ActiveWindow.Project.Object).
                        References.Add(typeof(WelreRio.SqlServer.SSIS.Attributes.InputAttribute).Assembly.FullName);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(new System.ApplicationException(Res.DataFlowTaskPlus.CouldNotShowVSTAIDE, ex));
            }
        }

        /// <summary>
        /// Makes the next ShowIDE reload the project from storage or from the template.
        /// </summary>
        public void ResetShowIDE()
        {
            m_firstTimeShowIDE = true;
        }

        /// <summary>
        /// The task passed to Initialize. It is null until then.
        /// </summary>
        public DataFlowTaskPlus AssociatedTask { get { return m_task; } }
    }
}

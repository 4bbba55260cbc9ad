/*
 * Plugs the custom script task form into the SSIS designer as the task's editor. Initialize
 * validates and stores the task host and connection service, and GetView then wraps the stock view
 * in a ScriptTaskForm. New gives the task a unique project name when it comes from a paste.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScriptTaskPlusUI : ScriptTaskUI, IDtsTaskUI
    {
        private IServiceProvider m_serviceProvider;
        private TaskHost m_task;
        private IDtsConnectionService m_connectionService;

        /// <summary>
        /// Runs the static constructor of every type in this assembly once, before this class is
        /// first used.
        /// </summary>
        static ScriptTaskPlusUI()
        {
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            }
        }

        public ScriptTaskPlusUI()
        {
        }

        /// <summary>
        /// Needs Initialize first; the stock view is passed to the custom form for reuse.
        /// </summary>
        ContainerControl IDtsTaskUI.GetView()
        {
            if (m_task == null)
				throw new Exception(Res.ScriptTaskPlus.TaskNotInitialized);

        	return new ScriptTaskForm(m_task, m_connectionService, (DTSBaseTaskUI)(object)base.GetView());
        }

        void IDtsTaskUI.Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			if(!(taskHost.InnerObject is global::Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask))
				throw new ArgumentException(Res.ScriptTaskPlus.MustInitializeToTask, "taskHost");
			
			// Requires a service provider that supplies IDtsConnectionService; the base class is
			// initialized only after all checks pass.
			if (serviceProvider == null)
				throw new ApplicationException(Res.Common.ServiceProviderRequired);

        	m_serviceProvider = serviceProvider;
			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

			m_task = taskHost;
            base.Initialize(taskHost, serviceProvider);
        }

        public void New(IWin32Window parentWindow)
        {
            // Check if this is due to a paste within the same package
            if (UtilsUI.IsPasteActive(m_serviceProvider))
            {
                // Create a unique project name
                ScriptTaskPlus t = (ScriptTaskPlus)m_task.InnerObject;
                // A pasted copy keeps the source's project name, so it is made unique here.
                t.SetUniqueVsaProjectName();
            }
        }
    }
}

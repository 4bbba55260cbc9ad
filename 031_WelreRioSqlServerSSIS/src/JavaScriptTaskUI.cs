/*
 * Serves as the design-time entry point for the JavaScript task editor. Initialize checks the task
 * host and service provider, then fetches the connection service, the development environment
 * object and the project of its active document. GetView then builds a new JavaScriptForm from
 * these on every call.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using EnvDTE80;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	public class JavaScriptTaskUI : IDtsTaskUI
	{
        private TaskHost taskHost = null;
        private IServiceProvider serviceProvider = null;
        private IDtsConnectionService service = null;
        private DTE2 dte2Object = null;
        private EnvDTE.Project containingProject = null;

        public JavaScriptTaskUI()
        {
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            if (!(taskHost.InnerObject is JavaScriptTask))
                throw new ArgumentException(Res.JavaScript.MustInitializeToTask, "taskHost");

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            service = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (service == null)
            {
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            dte2Object = serviceProvider.GetService(typeof(EnvDTE.DTE)) as DTE2;
            if (dte2Object == null)
            {
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "EnvDTE.DTE"));
            }

            // The containing project comes from whichever document is active when Initialize runs.
            containingProject = dte2Object.ActiveDocument.ProjectItem.ContainingProject;

            // Host and provider are stored only after every check passes. If Initialize fails,
            // taskHost stays null and GetView throws.
            this.taskHost = taskHost;
            this.serviceProvider = serviceProvider;
        }

        public ContainerControl GetView()
        {
            if (taskHost == null)
                throw new Exception(Res.JavaScript.TaskNotInitialized);
            return new JavaScriptForm(taskHost, service, dte2Object, containingProject, serviceProvider);
        }

        /// <summary>
        /// New and Delete do nothing for this task.
        /// </summary>
        public void New(IWin32Window parentWindow)
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }
	}
}

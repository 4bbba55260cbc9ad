using EnvDTE;
using EnvDTE80;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptTaskUI : IDtsTaskUI
    {
        private TaskHost taskHost;
        private IServiceProvider serviceProvider;
        private IDtsConnectionService connections;
        private DTE2 dte;
        private Project project;

        /// <summary>
        /// Initializes the UI extensions and supporting UI framework.
        /// This method is called after the user interface for the extension has been created.
        /// </summary>
        /// <param name="taskHost">The parent task.</param>
        /// <param name="serviceProvider"> Service provider for connection managers.</param>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            // Only this task type is accepted, since GetView and the views cast the inner object
            // to it.
            if (!(taskHost.InnerObject is JavaScriptTask))
                throw new ArgumentException(Res.JavaScript.MustInitializeToTask, "taskHost");
            if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            connections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connections == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "connections"));
            // The development environment is required; the form receives it with the containing
            // project.
            dte = serviceProvider.GetService(typeof(EnvDTE.DTE)) as DTE2;
            if (dte == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "dte"));
            // The project is taken from the active document, so Initialize assumes the task is
            // being edited in an open document.
            project = dte.ActiveDocument.ProjectItem.ContainingProject;

            this.taskHost = taskHost;
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Supports the DTSTaskUI infrastructure.
        /// Creates the view of the user interface for the initialized task.
        /// </summary>
        public ContainerControl GetView()
        {
            // GetView works only after Initialize, which is the only place the task host is set.
            if (taskHost == null)
                throw new Exception(Res.JavaScript.TaskNotInitialized);
            return new JavaScriptForm(taskHost, connections, dte, project, serviceProvider);
        }

        /// <summary>
        /// Tasks no longer have a New method. Using dslPackageWithTaskMoniker DslPackage attribute,
        /// tasks can now be created inside the dsl editor/designer.
        /// 
        /// For legacy code: 
        /// Typically, the user interface creates an instance of the Task that it manages.
        /// The New method of a task-specific UI is called as part of the process of adding a task to a package.
        /// </summary>
        public void New(IWin32Window parentWindow)
        {
            // Tasks no longer have a New method. Using dslPackageWithTaskMoniker DslPackage attribute, 
            // tasks can now be created inside the dsl editor/designer.
        }

        /// <summary>
        /// Supports the DTSTaskUI infrastructure.
        /// This method is called before the task is deleted. The Delete method allows the user interface
        /// to roll back anything that it created in the New method, such as a user interface.
        /// </summary>
        public void Delete(IWin32Window parentWindow)
        {
        }
    }
}

/*
 * Supplies the design-time editor for PowerShellTask. Initialize checks the task host, then gets
 * the connection service, the DTE2 automation object and the active document's containing project
 * from the service provider. GetView later hands all of these to a new PowerShellForm, so
 * Initialize must succeed before GetView is called.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using EnvDTE;
using EnvDTE80;

namespace WelreRio.SqlServer.SSIS
{
    public class PowerShellTaskUI : IDtsTaskUI
    {
        private TaskHost _taskHost;
        private IServiceProvider _serviceProvider;
        private IDtsConnectionService _connectionService;
        private DTE2 _dte;
        private EnvDTE.Project _project;

        public PowerShellTaskUI()
        {
        }

        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            if (null == taskHost) throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            // Rejects hosts that wrap any other task type, since the form is built only for
            // PowerShellTask.
            if (!(taskHost.InnerObject is PowerShellTask)) throw new ArgumentException(Res.PowerShell.MustInitializeToTask, "taskDescriptor");
            if (null == serviceProvider) throw new System.ApplicationException(Res.Common.ServiceProviderRequired);

            _connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (null == _connectionService) throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "'IDtsConnectionService'"));

            _dte = serviceProvider.GetService(typeof(EnvDTE.DTE)) as EnvDTE80.DTE2;
            if (null == _dte) throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "'DTE'"));

            // The project is taken from whichever document is active when the editor opens.
            _project = _dte.ActiveDocument.ProjectItem.ContainingProject;

            // _taskHost is assigned only after every lookup succeeds, so GetView's null check also
            // catches an Initialize call that threw part way.
            _taskHost = taskHost;
            _serviceProvider = serviceProvider;
        }

        public ContainerControl GetView()
        {
            if (null == _taskHost) throw new Exception(Res.PowerShell.TaskNotInitialized);

            return new PowerShellForm(_taskHost, _connectionService, _dte, _project, _serviceProvider);
        }

        public void New(IWin32Window parentWindow) { }

        public void Delete(IWin32Window parentWindow) { }
    }
}

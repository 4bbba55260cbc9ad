/*
 * Connects the Excel task to the package designer's task-editing interface. Initialize must
 * succeed before GetView: it checks that the host wraps an Excel task, then obtains the designer's
 * connection service. Both are stored for GetView, which passes them to the editor form. Delete
 * and New do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelTaskUI : IDtsTaskUI {
        private TaskHost taskHost;
        private IDtsConnectionService connectionService;

        public ExcelTaskUI() {
        }

        public void Delete(IWin32Window parentWindow) {
        }

        /// <summary>
        /// Each call creates a new form that shares the stored task host and connection service.
        /// </summary>
        public ContainerControl GetView() {
            if (taskHost == null)
                throw new Exception(Res.Excel.TaskNotInitialized);

            return new ExcelForm(taskHost, connectionService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider) {
            if (taskHost == null)
                throw new ArgumentNullException(i.S.A.ha(1031323767), Res.Common.CantInitializeToNull);

            if (!(taskHost.InnerObject is ExcelTask))
                throw new ArgumentException(Res.Excel.MustInitializeToTask, i.S.A.ha(1031323754));

            if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connectionService == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, i.S.A.ha(1031303014)));
            
            // The host is stored only after every check passes, so a failed first initialization
            // leaves GetView throwing.
            this.taskHost = taskHost;
        }

        public void New(IWin32Window parentWindow) {
        }
    }
}

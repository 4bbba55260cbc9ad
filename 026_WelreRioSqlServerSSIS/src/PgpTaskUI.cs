using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Extend task UI
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PgpTaskUI : IDtsTaskUI
    {
        /// <summary>
        /// Null until Initialize succeeds; GetView checks this.
        /// </summary>
        TaskHost m_task;
		IDtsConnectionService m_connectionService;

        /// <summary>
        /// Constructor
        /// </summary>
        public PgpTaskUI()
        {
        }

        /// <summary>
        /// Initialize the UITask class.
        /// </summary>
        /// <param name="taskHost">The task with which is associated this user interface</param>
        /// <param name="serviceProvider">An instance of the service description</param>
        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            // Fails fast on a wrong host or missing services so GetView never builds a form
            // without a task and connection service.
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            if (!(taskHost.InnerObject is PgpTask))
            {
                throw new ArgumentException(Res.Pgp.MustInitializeToTask, "taskHost");
            }

			if(serviceProvider == null)
			{
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}

			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (m_connectionService == null)
			{
				throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

            m_task = taskHost;
        }

        /// <summary>
        /// Get a reference to the editor user interface.
        /// </summary>
        /// <returns>Return the editor user interface component reference</returns>
        public ContainerControl GetView()
        {
            if (m_task == null)
            {
                // GetView before Initialize is an error.
                throw new Exception(Res.Pgp.TaskNotInitialized);
            }

            return new PgpForm(m_task, m_connectionService);
        }

        /// <summary>
        /// Delete the task editor reference.
        /// </summary>
        /// <param name="parentWindow">Handle to the parent window.</param>
        public void Delete(IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Creates the task editor.
        /// </summary>
        /// <param name="parentWindow">Handle to the parent window.</param>
        public void New(IWin32Window parentWindow)
        {
        }
    }
}

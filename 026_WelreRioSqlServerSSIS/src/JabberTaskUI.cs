namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using Microsoft.DataWarehouse.Controls;
    using Microsoft.DataWarehouse.Design;
    using Microsoft.DataTransformationServices.Controls;

    /// <summary>
    /// TaskUI class is the entry point of the UI for Jabber task.
    /// This class implements the IDtsTaskUI interface that enables editing and creating tasks.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]    
	public class JabberTaskUI : IDtsTaskUI
	{
        #region Member variables

        private TaskHost        m_task = null;
        private IDtsConnectionService m_connectionService = null;

        #endregion

        #region IDtsTaskUI Members

        /// <summary>
        /// Called when the task is deleted.
        /// </summary>    
        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Returns a ContainerControl to use as the user interface for modifying the task's properties.
        /// </summary>
        /// <returns>A dialog box to be displayed when opening the editor from the 
        /// SSIS designer or SQL Server Management Studio.</returns>
        public ContainerControl GetView()
        {
			// Initialize must have succeeded before the editor can be shown.
			if (m_task == null)
			{
				throw new Exception(Res.Jabber.TaskNotInitialized);
			}

            return new JabberForm(m_task, m_connectionService);
        }

        /// <summary>
        /// Initializes the UI.
        /// </summary>
        /// <param name="taskHost">Reference to the task host for accessing 
        /// the task properties. </param>
        /// <param name="serviceProvider">Reference to the service provider for acquiring 
        /// SSIS services. </param>
        public void Initialize(
            TaskHost taskHost, 
            IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // Only a host that wraps a JabberTask is accepted.
            if (! (taskHost.InnerObject is JabberTask))
            {
                throw new ArgumentException(Res.Jabber.MustInitializeToTask, "taskHost");
            }               

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // Get the connection service
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

            // The connection service is required because the form is built with it.
            if (m_connectionService == null)
            {
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // The host is stored last, so GetView still throws if any check above failed.
            m_task = taskHost;
        }

        /// <summary>
        /// Called when the task is created.
        /// </summary>
        public void New(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        #endregion
    }
}

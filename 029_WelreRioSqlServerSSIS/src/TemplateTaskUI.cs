namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Microsoft.SqlServer.Dts.Runtime;
    using System.ComponentModel;

    /// <summary>
    /// This is a user interface task class called by Business Intelligence Studio when the user
    /// chooses to edit the custom task. This allows editing of the custom task properties.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class TemplateTaskUI : IDtsTaskUI
    {
        /// <summary>
        /// Set only by Initialize, which leaves it null whenever a check fails; GetView relies on
        /// that to detect a designer that never initialized the task.
        /// </summary>
        TaskHost host;
        IDtsConnectionService connectionService;

        /// <summary>
        /// Constructor
        /// </summary>
        public TemplateTaskUI()
        {
        }

        /// <summary>
        /// This method is called when this class is loaded.
        /// </summary>
        public ContainerControl GetView()
        {
            // Check if a task has been loaded
            if (host == null)
            {
                // Notify the user
                throw new Exception(Res.Template.TaskNotInitialized);
            }

            // Pass the host and connection properties to the user interface dialog.
            return new StringTemplateForm(host, connectionService);
        }

        /// <summary>
        /// Add data to the blank task user interface and connect it to the custom task object.
        /// </summary>
        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            // Check the input parameters
            if (taskHost == null)
            {
                // The host is checked before the service provider, so a null host is reported even
                // when both arguments are missing.
                throw new ArgumentNullException("TaskHost", Res.Common.CantInitializeToNull);
            }

            // Only TemplateTask hosts are accepted, so the form built in GetView can always assume
            // that inner object type.
            if (!(taskHost.InnerObject is TemplateTask))
			{
				throw new ArgumentException(Res.Template.MustInitializeToTask, "TaskHost");
			}

			// Check if the service provider has been set
			if (serviceProvider == null)
			{
				// Serive provider not set - throw an exception
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}

			// Check if the service provider has a connection service
			this.connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			// Without the connection service the form could not list or create connections, so
			// initialization stops here rather than failing later inside the dialog.
			if (this.connectionService == null)
			{
				// We didn't get a proper connectin service - throw an exception
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IdtsConnectionService"));
			}

            // Initialize the object
            this.host = taskHost;


        }

        /// <summary>
        /// Called when the task is deleted.
        /// </summary>
        public void Delete(IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Called when a new task is created.
        /// </summary>
        public void New(IWin32Window parentWindow)
        {
        }
    }
}

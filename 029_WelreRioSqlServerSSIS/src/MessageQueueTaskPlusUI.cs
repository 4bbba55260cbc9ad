using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Custom user-interface class that implements IDtsTaskUI.  It services
    /// the Message Queue Task's custom user-interface.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MessageQueueTaskPlusUI : IDtsTaskUI
    {
        /// <summary>
        /// Reference to the TaskHost that encapulsates our task object
        /// </summary>
        private TaskHost _taskHost;

        /// <summary>
        /// Held as the service provider handed to the form; GetView passes it where the form
        /// expects a provider, so it must be set before GetView.
        /// </summary>
        private IDtsConnectionService _connections;



        /// <summary>
        /// Constructor for our custom user-interface class.
        /// </summary>
        public MessageQueueTaskPlusUI()
        {
     
        }

        /// <summary>
        /// Called on deletion of the task that the UI services.  Any custom
        /// clean-up code can go here.
        /// </summary>
        /// <param name="parentWindow">
        /// An IWin32Window passed in that can be passed to Form.ShowDialog
        /// to show a modal dialog
        /// </param>
        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Called in order to retrieve an instance of the form that services the Message Queue Task's
        /// custom user-interface.
        /// </summary>
        /// <returns></returns>
        public ContainerControl GetView()
        {
            // Initialize must run first; it is the only place that sets the task host.
            if (_taskHost == null)
            {
                throw new Exception(Res.MessageQueue.TaskNotInitialized);
            }
            else
            {
                // A new form is built on every call; nothing is cached between views.
                return new MessageQueueTaskPlusForm(_taskHost, _connections);
            }
        }

        /// <summary>
        /// Perform any initialization of the UI object.
        /// </summary>
        /// <param name="taskHost">
        /// Reference to the TaskHost that encapulates the task object
        /// </param>
        /// <param name="serviceProvider">
        /// IServices reference that gives us access to several Integration services
        /// </param>
        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            // Checks run in order: null host, wrong inner task type, missing provider, then the
            // connection service lookup.
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }
            else if (!(taskHost.InnerObject is MessageQueueTaskPlus))
            {
                throw new ArgumentException(Res.MessageQueue.MustInitializeToTask, "taskHost");
            }
            else if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }
            // The cast yields null rather than throwing when the provider lacks the service, which
            // the next check turns into an exception.
            _connections = serviceProvider.GetService(typeof(IDtsConnectionService))
                as IDtsConnectionService;
            // make sure we have the connection service and it is happy
            if (_connections == null)
            {
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }
            // Assigned last so a failed Initialize leaves the UI uninitialized and GetView keeps
            // throwing.
            this._taskHost = taskHost;
        }

        /// <summary>
        /// Called in order to perform any custom initialization of the object.  This
        /// is only called when a new task is created.
        /// </summary>
        /// <param name="parentWindow">
        /// An IWin32Window passed in that can be passed to Form.ShowDialog
        /// to show a modal dialog
        /// </param>
        public void New(IWin32Window parentWindow)
        {
        }
    }
}

using System;
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;
using DRD = Microsoft.SqlServer.Dts.Runtime.Design;
using DCM = System.ComponentModel;
using DTSControls = Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    // interface for task design-time behaviors
    [DCM.EditorBrowsable(DCM.EditorBrowsableState.Never)]
    public class StreamTaskUI : DRD.IDtsTaskUI
    {
        private TaskHost m_task;
        private DRD.IDtsConnectionService m_connectionService;

        // constructor for IDtsTaskUI
        public StreamTaskUI()
        {
        }

        // called when task is deleted
        public void Delete(IWin32Window parentWindow)
        {
        }

        // called to get a view (User Interface) to initialize (like a pseudo constructor)
        public ContainerControl GetView()   
        {
            // abort if there's no task to run on
            if (m_task == null)
            {
                throw new Exception(Res.Stream.TaskNotInitialized);
            }

            // return the view
            return new StreamForm(m_task, m_connectionService);
        }

        // called when the task's UI is initializing (like a pseudo constructor)
        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // Get the inner object
            if (!(taskHost.InnerObject is StreamTask))
            {
                throw new ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");
            }

            // The connection service is obtained from this provider, so a missing provider cannot
            // be allowed through.
            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // Get IDtsConnectionService
            m_connectionService = serviceProvider.GetService(typeof(DRD.IDtsConnectionService)) as DRD.IDtsConnectionService;
            if (m_connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // cache the TaskHost
            m_task = taskHost;
        }

        // called when a new instance of a task is being created
        public void New(IWin32Window parentWindow)
        {
        }
    }

    // Task's design-time dialog box user interface
    class StreamForm : BaseTaskUI
    {
        // constructor
        public StreamForm(TaskHost task, object connections)
            : base(Res.Stream.Title, Res.Stream.TaskIcon, Res.Stream.Description, task, connections)
        {
            // Runs after the base constructor has already received task and connections.
            if (task == null || !(task.InnerObject is StreamTask)) 
            {
                throw new ArgumentNullException("task", Res.Stream.CantInitializeNonTask); 
            }
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            // Adds the General tab. StreamView must implement IDTSTaskUIView for this cast.
            DTSTaskUIHost.AddView(Res.Stream.GeneralTab, (DTSControls.IDTSTaskUIView)new StreamView(), null);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        /// <summary>
        /// Closes the dialog without running the base cancel handling.
        /// </summary>
        protected override void OnCancel(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Left empty so the base class closing behaviour does not run.
        /// </summary>
        protected override void OnClosing(DCM.CancelEventArgs e)
        {
        }
    }
}

/*
 * Connects the Excel task to the SSIS designer's task editor. Initialize must run first: it checks
 * that the host wraps an ExcelTask, gets the connection service from the service provider and
 * stores both. GetView then builds an ExcelForm from that stored state. Delete and New do nothing.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The user interface for the Excel task.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelTaskUI : IDtsTaskUI
    {
        #region Local data
        private TaskHost m_task = null;
        private IDtsConnectionService m_connectionService = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        public ExcelTaskUI()
        {
        }
        #endregion

        #region Implementation of IDtsTaskUI
        /// <summary>
        /// A delete event.
        /// </summary>
        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
            // Nothing to do here.
        }

        /// <summary>
        /// Builds a new form on each call, passing the stored connection service as the form's
        /// connections argument.
        /// </summary>
        public ContainerControl GetView()
        {
            if (m_task == null)
                throw (new Exception(Res.Excel.TaskNotInitialized));

            return new ExcelForm(m_task, m_connectionService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw (new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull));
            }
            if (!(taskHost.InnerObject is ExcelTask))
            {
                throw (new ArgumentException(Res.Excel.MustInitializeToTask, "taskHost"));
            }
            if (serviceProvider == null)
            {
                throw (new ApplicationException(Res.Common.ServiceProviderRequired));
            }
            // The as cast yields null instead of throwing when the service is absent or of another
            // type, so the check below covers both cases.
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

            if (m_connectionService == null)
            {
                throw (new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService")));
            }

            // Assigned last so that, if any check above throws on a first call, m_task stays null
            // and GetView refuses to build a view.
            m_task = taskHost;
        }

        /// <summary>
        /// A new event.
        /// </summary>
        public void New(IWin32Window parentWindow)
        {
        }
        #endregion

    }
}

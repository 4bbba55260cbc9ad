namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using Microsoft.DataTransformationServices.Controls;

	using lj.Tokens;
	using lj;
	using lj.ExtSystem;
	using System.ComponentModel;

	using WelreRio.SqlServer.SSIS.Properties;
	using WelreRio.SqlServer.SSIS.Tokens;
	using Microsoft.DataTransformationServices.Design;


	/// <summary>
	/// Design-time editor for SendMailTask; the designer calls Initialize first, then GetView to
	/// build the dialog.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class SendMailTaskUI : IDtsTaskUI
    {
        #region IDtsTaskUI Members

        //Our variables
        private TaskHost _host = null;
        private IDtsConnectionService _srv = null;

        //Empty constructor
        public SendMailTaskUI()
        { 
        }

        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        //Create and return the windows form when we want to edit our task
        public System.Windows.Forms.ContainerControl GetView()
        {
            // GetView depends on Initialize having stored the host, so it must not be called
            // before Initialize succeeds.
            if (_host == null)
            {
                throw new Exception(Res.SendMail.TaskNotInitialized);
            }

            //This is where we create and return an instance of our custom task UI
            return new SendMailForm(_host, _srv);
        }

        //This is called to initialize the UI when it is first opened
        //It has the task host and also a service provider which we can ask for additional services
        public void Initialize(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // Only a host wrapping SendMailTask is accepted, since SendMailForm rejects any other
            // inner object as well.
            if (!(taskHost.InnerObject is SendMailTask))
            {
                throw new ArgumentException(Res.SendMail.MustInitializeToTask, "taskHost");
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            //The connection service is required to edit the task
            _srv = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

            // The connection service is passed on to SendMailForm, which refuses a null
            // connections object, so a missing service fails here instead.
            if (_srv == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // The host is stored last, so a failed check leaves _host null and GetView keeps
            // throwing.
            _host = taskHost;
        }

        public void New(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        #endregion
    }
}

namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.DataTransformationServices.Controls;

	using WelreRio.SqlServer.SSIS.Properties;
	using WelreRio.SqlServer.SSIS.Tokens;

	sealed class SendMailForm : BaseTaskUI
    { 
        /// <summary>
        /// The base class gets the host and connections before the checks below run, so a null or
        /// wrong host may already fail inside the base constructor.
        /// </summary>
        internal SendMailForm(TaskHost taskHost, object connections) : base(Res.SendMail.Title, Res.SendMail.TaskIcon, Res.SendMail.Description, taskHost, connections)
        {
            // A non-null host wrapping another task type is also reported as
            // ArgumentNullException.
            if (taskHost == null || !(taskHost.InnerObject is SendMailTask))
            {
                throw new ArgumentNullException("taskHost", Res.SendMail.CantInitializeNonTask);
            }

            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            //This is how we add tabs to the task editor.  There are multiple view kinds for varying needs.  
            //The task host should be a control that supports IDTSPropertiesProvider.  The CategorizedPropertiesControl can be helpful
            TreeNode generalTab = DTSTaskUIHost.AddView(Res.SendMail.GeneralTab, new SendMailView(), null);

            //We want our general tab to show up by default.  
            TreeView treeview = this.Controls["splitContainer"].Controls["tvTabList"] as TreeView;
            // The node returned by AddView is selected so the general tab opens first; the lookup
            // by control name returns null if those names change.
            treeview.SelectedNode = generalTab;
        }

        //OnOk is the click event handler that is called when the user presses the OK
        //The dialog result will be automatically reported but we could have changed it prior to
        //closing to report OK or Cancel
        protected override void OnOK(object sender, EventArgs e)
        {
            //Call this to make the base class go and save the UI to the task host.  
            base.OnOK(sender, e);
        }

        //OnCancel is the click event handler that is called when the user presses the Cancel
        protected override void OnCancel(object sender, EventArgs e)
        {
            //Don't need to do anything special as we haven't touched the task here, just close the window
            this.Close();

        }

        //Called when the window is closing
        protected override void OnClosing(CancelEventArgs e)
        {
            //You can cancel the close if you wish by setting e.Cancel = true
            //We don't need to do anything here
        }
    }
}

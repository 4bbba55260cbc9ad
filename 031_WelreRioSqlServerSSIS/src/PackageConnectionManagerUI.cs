using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    using IWin32Window = System.Windows.Forms.IWin32Window;
    using DialogResult = System.Windows.Forms.DialogResult;
    using ConnectionManagerUIArgs = Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Design;

    /// <summary>
    /// Class implementing ConnectionManagerUI for the package connection manager.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PackageConnectionManagerUI : ConnectionManagerUI
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PackageConnectionManagerUI()
            : base()
        {
        }

        /// <summary>
        /// Launch the frame that defines the connectionmanager
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        /// <param name="connections">The rest of the connections already defined (may be needed for reference)</param>
        /// <param name="connectionUIArg">managed connection properties</param>
        /// <returns>True if we click OK; False otherwise</returns>
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return EditConnection(parentWindow);
        }

        /// <summary>
        /// Launch the frame that will create the connectionmanager
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        /// <param name="connections">The rest of the connections already defined (may be needed for reference)</param>
        /// <param name="connectionUIArg">managed connection properties</param>
        /// <returns>True if we click OK; False otherwise</returns>
        public override bool New(IWin32Window parentWindow, Connections connections,
                ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste the copied connection already holds its settings, so the dialog is
            // skipped and the paste is reported as successful.
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
            {
                return true;
            }

            // A display name is given before the dialog opens, so the new connection has a name
            // even if the user cancels.
            UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.PackageDisplayName);
            return EditConnection(parentWindow);
        }


        /// <summary>
        /// Build up and launch the custom connection manager form.
        /// Edits the connection properties.
        /// Updates to the connection's properties are made in place.
        /// </summary>
        /// <param name="parentWindow">The parent window.</param>
        /// <returns>boolean to indicate if dialog text retrieved was OK.</returns>
        private bool EditConnection(IWin32Window parentWindow)
        { 
            bool bResults = false;

            // The using block disposes the form after it closes, whatever the result. Changes to
            // scm are made in place, so a cancel after a location change may already have changed
            // the manager.
            using (PackageConnectionManagerForm childDialog = new PackageConnectionManagerForm(this.ServiceProvider))
            {
                PackageConnectionManager scm = (PackageConnectionManager)this.ConnectionManager.InnerObject;

                childDialog.Manager = scm;

                // Launch the modal editor dialog, and persist connection 
                // string if user clicked OK.
                if (DesignUtils.ShowDialog(childDialog, parentWindow, 
                        this.ServiceProvider) == DialogResult.OK)
                {
                    bResults = true;
                }
            }
            return bResults;
        }
    }

}

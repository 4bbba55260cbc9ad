/*
 * Builds the task's editor dialog. After checking its arguments, it adds one ZipView page through
 * the base task UI host and selects that page's tree node so the page shows. OK is left to the
 * base class, Cancel only closes the form, and closing runs none of the base handling.
 */
using System;
using System.IO.Compression;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    sealed internal class ZipForm : BaseTaskUI
    {
        internal ZipForm(TaskHost taskHost, object connections)
            : base(Res.Zip.Title, Res.Zip.TaskIcon, Res.Zip.Description, taskHost, connections)
        {
            #region check arguments

            if (taskHost == null || !(taskHost.InnerObject is ZipTask))
                throw new ArgumentNullException("taskHost", Res.Zip.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            #endregion

            // AddView returns the tree node of the new page. It is kept so the line below can
            // select it; that line relies on the base form holding a child named innerPanel with a
            // tree view named _treeView.
            TreeNode zipNode =
                DTSTaskUIHost.AddView(Res.Zip.GeneralTab, new ZipView(), null);
            
            // Need a second call so page/form would actually show
            (Controls["innerPanel"].Controls["_treeView"] as TreeView).SelectedNode = zipNode;
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            // Closes the form without calling the base OnCancel.
            Close();
        }

        /// <summary>
        /// The body is empty and does not call the base implementation, so none of the base class's
        /// closing logic runs.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}

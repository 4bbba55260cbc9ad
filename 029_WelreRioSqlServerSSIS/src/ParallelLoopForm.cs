/*
 * Hosts the editor dialog for ParallelLoopTask inside the SSIS task UI frame. The constructor
 * checks that the host wraps that task, registers one ParallelLoopView under the general tab and
 * selects its tree node. Cancel closes the form directly, and OnClosing is overridden without
 * calling the base method.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    ///	<summary>
    ///	The Editor's form
    ///	</summary>
    internal sealed class ParallelLoopForm : BaseTaskUI
    {
        internal ParallelLoopForm(TaskHost taskHost, object serviceProvider) : base(Res.ParallelLoop.Title, 
            Res.ParallelLoop.TaskIcon, Res.ParallelLoop.Description, taskHost, serviceProvider)
        {
            #region Assert preconditions
            // A null host and a host wrapping another task type both raise ArgumentNullException.
            if (null == taskHost || !(taskHost.InnerObject is ParallelLoopTask))
            {
                throw new ArgumentNullException(nameof(taskHost), Res.ParallelLoop.CantInitializeNonTask);
            }
            if (null == serviceProvider)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }
            #endregion

            var view = new ParallelLoopView();

            // The returned node is selected in the frame's tree so the view is shown when the form
            // opens.
            var node = DTSTaskUIHost.AddView(Res.ParallelLoop.GeneralTab, view, null);

            (Controls["menuStrip"].Controls["treeView"] as TreeView).SelectedNode = node;
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
        }
    }
}

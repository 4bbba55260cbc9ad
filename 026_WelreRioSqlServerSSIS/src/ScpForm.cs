/*
 * Builds the task editor window. BaseTaskUI extends the DTS base task form with a white header
 * band and a thin 3D rule beneath it, moving the base form's icon and description label into the
 * band; ScpForm validates the task host and registers one general view.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	#region BaseTaskUI

	internal class BaseTaskUI : Microsoft.DataTransformationServices.Controls.DTSBaseTaskUI
	{
		private System.Windows.Forms.Panel topBox;
		private System.Windows.Forms.Label labelDecoration;
		public BaseTaskUI(string title, System.Drawing.Icon icon, string description, object taskHost, object connections)
			: base(title, icon, description, taskHost, connections, true)
		{
			_SetupTop();
		}

		/// <summary>
		/// Creates a header panel 53 pixels tall across the full width, anchored top, left and
		/// right so it stretches with the form, with the one-pixel rule directly below at y 53;
		/// layout stays suspended while controls are added and re-parented.
		/// </summary>
		private void _SetupTop()
		{
			this.topBox = new System.Windows.Forms.Panel();
			this.labelDecoration = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// topBox
			// 
			this.topBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.topBox.BackColor = System.Drawing.Color.White;
			this.topBox.Location = new System.Drawing.Point(0, 0);
			this.topBox.Name = "topBox";
			this.topBox.Size = new System.Drawing.Size(this.Width+1, 53);
			this.topBox.TabIndex = 0;

			// 
			// labelDecoration
			// 
			this.labelDecoration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelDecoration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelDecoration.Location = new System.Drawing.Point(-1, 53);
			this.labelDecoration.Name = "labelDecoration";
            this.labelDecoration.Size = new System.Drawing.Size(this.Width+ 1, 1);
			this.labelDecoration.TabIndex = 1;

			this.Controls.Add(this.topBox);
			this.Controls.Add(this.labelDecoration);
			// Controls are looked up by name, so these lines depend on the base form having
			// children named taskIcon and labelTaskDesc; re-parenting moves them onto the panel so
			// they draw over its white background.
			this.Controls["taskIcon"].Parent = this.topBox;
			// 
			// labelTaskDesc
			// 
			Control labelTaskDesc = this.Controls["labelTaskDesc"];
			labelTaskDesc.Parent = topBox;

			this.ResumeLayout(false);
		}
	}

	#endregion BaseTaskUI

	#region ScpForm
	internal class ScpForm : BaseTaskUI
	{
        /// <summary>
        /// Rejects a host whose inner object is not an ScpTask, and null connections, before adding
        /// ScpView as the single tab.
        /// </summary>
        internal ScpForm(TaskHost task, object connections) : base(Res.Scp.Title, Res.Scp.TaskIcon, Res.Scp.Description, task, connections)
		{
            if (task == null || !(task.InnerObject is ScpTask))
				throw new ArgumentNullException ("task", Res.Scp.CantInitializeNonTask);
            if (connections == null)
                throw new ArgumentNullException("connections");

			this.DTSTaskUIHost.AddView(Res.Scp.GeneralTab, new ScpView(), null);
		}
		
		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			// Cancel closes the form directly instead of calling the base handler.
			this.Close();
		}
		
		/// <summary>
		/// Empty override, so the base OnClosing logic does not run.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
		}
	}
	#endregion ScpForm
}

/*
 * Modal prompt with two buttons that report the user's choice through DialogResult: OK from the
 * upgrade button, Cancel from the change-account button, which Enter and Escape also trigger.
 */
using System.Drawing;
using System.Windows.Forms;
using i.S;

namespace WelreRio.VS.Forms.Deploy_to_Cloud
{
	public class UpgradeDetectedForm : Form
	{
		private System.ComponentModel.IContainer components = (System.ComponentModel.IContainer)null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnUpgradePackages;
		private Button btnChangeAccount;

		public UpgradeDetectedForm()
		{
			this.InitializeComponent();
		}

		private void btnUpgradePackages_Click(object sender, System.EventArgs e)
		{
			// On a form shown with ShowDialog, setting DialogResult closes it and returns this
			// value.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void btnChangeAccount_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(UpgradeDetectedForm));
			this.label1 = new System.Windows.Forms.Label();
			this.btnUpgradePackages = new System.Windows.Forms.Button();
			this.btnChangeAccount = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 27);
			this.label1.Name = A.ag(-1124665448);
			this.label1.Size = new System.Drawing.Size(262, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = A.ag(-1124665540);
			this.btnUpgradePackages.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnUpgradePackages.Location = new Point(171, 70);
			this.btnUpgradePackages.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btnUpgradePackages.Name = A.ag(-1124665650);
			this.btnUpgradePackages.Size = new Size(85, 30);
			this.btnUpgradePackages.TabIndex = 1;
			this.btnUpgradePackages.Text = A.ag(-1124665602);
			this.btnUpgradePackages.UseVisualStyleBackColor = true;
			this.btnUpgradePackages.Click += new System.EventHandler(this.btnUpgradePackages_Click);
			this.btnChangeAccount.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnChangeAccount.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnChangeAccount.Location = new Point(262, 70);
			this.btnChangeAccount.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.btnChangeAccount.Name = A.ag(-1124665629);
			this.btnChangeAccount.Size = new Size(85, 30);
			this.btnChangeAccount.TabIndex = 3;
			this.btnChangeAccount.Text = A.ag(-1124665709);
			this.btnChangeAccount.UseVisualStyleBackColor = true;
			this.btnChangeAccount.Click += new System.EventHandler(this.btnChangeAccount_Click);
			this.AcceptButton = (IButtonControl)this.btnUpgradePackages;
			this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = (IButtonControl)this.btnChangeAccount;
			this.ClientSize = new Size(359, 111);
			this.Controls.Add((Control)this.btnChangeAccount);
			this.Controls.Add((Control)this.btnUpgradePackages);
			this.Controls.Add((Control)this.label1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)componentResourceManager.GetObject(A.ag(-1124665525));
			this.Margin = new Padding(3, 2, 3, 2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(377, 158);
			this.Name = A.ag(-1124665724);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = A.ag(-1124665667);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

/*
 * Dialog that wraps MultipleListEditorControl with OK and Cancel buttons. Init passes the list,
 * current value and separator to the control. Value returns the control's Checked string, and the
 * buttons only set the DialogResult.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class MultipleListSelectionDlg : Form
	{
		private IContainer components;
		private Button btnOk;
		private Button btnCancel;
		private MultipleListEditorControl msl;

		public MultipleListSelectionDlg()
		{
			this.InitializeComponent();
		}
		public void Init(string[] list, string value, string separator)
		{
			this.msl.Init(list, value, separator);
		}
		public string Value
		{
			get
			{
				return this.msl.Checked;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.msl = new MultipleListEditorControl();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(216, 326);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(297, 326);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// msl
			// 
			this.msl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.msl.Location = new System.Drawing.Point(13, 13);
			this.msl.Name = "msl";
			this.msl.Size = new System.Drawing.Size(359, 307);
			this.msl.TabIndex = 1;
			// 
			// MultipleListSelectionDlg
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 361);
			this.Controls.Add(this.msl);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "MultipleListSelectionDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Multiple Selection";
			this.ResumeLayout(false);
		}
	}
}

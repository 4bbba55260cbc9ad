/*
 * Modal dialog around MultipleListEditorControl. Call Init with the items, the current value and
 * the separator before showing it, then read Value, the editor's joined result. OK and Cancel
 * close the dialog with their DialogResult. Value reflects the checks made even after Cancel, so
 * the caller uses the DialogResult to tell the two cases apart.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class MultipleListSelectionDlg : Form
    {
        private IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private MultipleListEditorControl multipleListEditor;

        public MultipleListSelectionDlg()
        {
            InitializeComponent();
        }

        public void Init(string[] items, string currentValue, string separator)
        {
            this.multipleListEditor.Init(items, currentValue, separator);
        }

        public string Value { get { return this.multipleListEditor.Checked; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        	this.btnOK = new System.Windows.Forms.Button();
        	this.btnCancel = new System.Windows.Forms.Button();
        	this.multipleListEditor = new WelreRio.SqlServer.SSIS.MultipleListEditorControl();
        	this.SuspendLayout();
        	// 
        	// btnOK
        	// 
        	this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        	this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        	this.btnOK.Location = new System.Drawing.Point(216, 326);
        	this.btnOK.Name = "btnOK";
        	this.btnOK.Size = new System.Drawing.Size(75, 23);
        	this.btnOK.TabIndex = 2;
        	this.btnOK.Text = "OK";
        	this.btnOK.UseVisualStyleBackColor = true;
        	// 
        	// btnCancel
        	// 
        	this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        	this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        	this.btnCancel.Location = new System.Drawing.Point(297, 326);
        	this.btnCancel.Name = "btnCancel";
        	this.btnCancel.Size = new System.Drawing.Size(75, 23);
        	this.btnCancel.TabIndex = 3;
        	this.btnCancel.Text = "Cancel";
        	this.btnCancel.UseVisualStyleBackColor = true;
        	// 
        	// multipleListEditor
        	// 
        	this.multipleListEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        	            | System.Windows.Forms.AnchorStyles.Left) 
        	            | System.Windows.Forms.AnchorStyles.Right)));
        	this.multipleListEditor.Location = new System.Drawing.Point(13, 13);
        	this.multipleListEditor.Name = "multipleListEditor";
        	this.multipleListEditor.Size = new System.Drawing.Size(359, 307);
        	this.multipleListEditor.TabIndex = 1;
        	// 
        	// MultipleListSelectionDlg
        	// 
        	this.AcceptButton = this.btnOK;
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.CancelButton = this.btnCancel;
        	this.ClientSize = new System.Drawing.Size(384, 361);
        	this.Controls.Add(this.multipleListEditor);
        	this.Controls.Add(this.btnCancel);
        	this.Controls.Add(this.btnOK);
        	this.MinimizeBox = false;
        	this.MinimumSize = new System.Drawing.Size(300, 300);
        	this.Name = "MultipleListSelectionDlg";
        	this.ShowIcon = false;
        	this.ShowInTaskbar = false;
        	this.Text = "Select Items";
        	this.ResumeLayout(false);
        }
    }
}

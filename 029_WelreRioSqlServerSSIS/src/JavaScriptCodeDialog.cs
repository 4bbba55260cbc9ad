/*
 * Modal form that hosts a JavaScriptEditor above OK and Cancel buttons, whose DialogResult values
 * close it. Callers hand the editor a task host, parameter storage and Mode through write-only
 * properties. They read the edited script back through TextResult. On Load the editor loads its
 * control data and then evaluates with parameters, so the setters must run before the form is
 * shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptCodeDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private JavaScriptEditor Editor;
        private Button OKButton;
        private Button CancelButton;

        public JavaScriptCodeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to Load in InitializeComponent, so it runs once, after the caller's setters have
        /// been applied.
        /// </summary>
        private void Initialize(object sender, EventArgs e)
        {
            Editor.LoadControlData();
            Editor.EvaluateWithParameters();
        }

        public string TextResult
        {
            get { return Editor.Text; }
            set { Editor.Text = value; }
        }

        public TaskHost Host
        {
            set { Editor.TaskHost = value; }
        }

        public JavaScriptParametersValuesStorage Storage
        {
            set { Editor.ParamsStorage = value; }
        }

        public string Mode
        {
            set { Editor.Mode = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Private Methods

        private void InitializeComponent()
        {
            OKButton = new System.Windows.Forms.Button();
            CancelButton = new System.Windows.Forms.Button();
            Editor = new WelreRio.SqlServer.SSIS.JavaScriptEditor();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            OKButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            OKButton.Location = new System.Drawing.Point(684, 596);
            OKButton.Name = "OKButton";
            OKButton.Size = new System.Drawing.Size(110, 31);
            OKButton.TabIndex = 1;
            OKButton.Text = "OK";
            OKButton.UseVisualStyleBackColor = true;
            // 
            // CancelButton
            // 
            CancelButton.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            CancelButton.Location = new System.Drawing.Point(812, 596);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new System.Drawing.Size(110, 31);
            CancelButton.TabIndex = 2;
            CancelButton.Text = "Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            // 
            // Editor
            // 
            Editor.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            Editor.ColumnDataType = null;
            Editor.Input = null;
            Editor.Location = new System.Drawing.Point(0, 0);
            Editor.Mode = null;
            Editor.Name = "Editor";
            Editor.Size = new System.Drawing.Size(929, 588);
            Editor.TabIndex = 0;
            Editor.TaskHost = null;
            Editor.VirtualColumns = null;
            // 
            // JavaScriptCodeDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(929, 636);
            this.Controls.Add(CancelButton);
            this.Controls.Add(OKButton);
            this.Controls.Add(Editor);
            this.Name = "JavaScriptCodeDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "JavaScriptCodeDialog";
            this.Load += new System.EventHandler(Initialize);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

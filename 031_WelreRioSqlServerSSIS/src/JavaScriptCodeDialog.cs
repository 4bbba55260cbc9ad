/*
 * A modal WinForms dialog that shows a JavaScriptEditor above OK and Cancel buttons. Callers pass
 * the task host, parameter storage and mode to the editor through write-only properties, show the
 * dialog, and read the edited script back through TextResult. When the form loads, the editor
 * loads its control data and then evaluates with parameters. Because of that, the setters must be
 * called before the dialog is shown.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptCodeDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private JavaScriptEditor javaScriptEditor;
        private Button okButton;
        private Button cancelButton;

        public JavaScriptCodeDialog()
        {
            InitializeComponents();
        }

        #region Property Init

        /// <summary>
        /// The form keeps no copy of the script: reading or writing TextResult goes straight to the
        /// editor's Text.
        /// </summary>
        public string TextResult { get => javaScriptEditor.Text; set => javaScriptEditor.Text = value; }

        /// <summary>
        /// Write-only pass-through to the editor. Like Storage and Mode, it has to be set before
        /// Load so the Load handler can use it.
        /// </summary>
        public Microsoft.SqlServer.Dts.Runtime.TaskHost Host{ set => javaScriptEditor.TaskHost = value; }

        public JavaScriptParametersValuesStorage Storage { set => javaScriptEditor.ParamsStorage = value; }

        public string Mode { set => javaScriptEditor.Mode = value; }

        #endregion

        /// <summary>
        /// Disposes the components container only when disposing is true, then lets the Form base
        /// class dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponents()
        {
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.javaScriptEditor = new WelreRio.SqlServer.SSIS.JavaScriptEditor();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // Giving the button a DialogResult makes a click close a modal dialog with OK without
            // a click handler. Cancel works the same way.
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(684, 596);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(110, 31);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(812, 596);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(110, 31);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // javaScriptEditor
            // 
            this.javaScriptEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // These editor inputs start as null. The dialog's property setters fill in the host,
            // storage and mode later.
            this.javaScriptEditor.ColumnDataType = null;
            this.javaScriptEditor.Input = null;
            this.javaScriptEditor.Location = new System.Drawing.Point(0, 0);
            this.javaScriptEditor.Mode = null;
            this.javaScriptEditor.Name = "javaScriptEditor";
            this.javaScriptEditor.Size = new System.Drawing.Size(929, 588);
            this.javaScriptEditor.TabIndex = 0;
            this.javaScriptEditor.TaskHost = null;
            this.javaScriptEditor.VirtualColumns = null;
            // 
            // JavaScriptCodeDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            // The client height of 636 leaves a 48-pixel strip below the 588-pixel editor. The
            // buttons sit at y 596, are 31 pixels tall, and end at 627.
            this.ClientSize = new System.Drawing.Size(929, 636);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.javaScriptEditor);
            this.Name = "JsTransform";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "JsTransform";
            // Order matters here: control data is loaded before evaluation, so evaluation sees the
            // host, storage and mode supplied by the caller.
            this.Load += (a, b) => { javaScriptEditor.LoadControlData(); javaScriptEditor.EvaluateWithParameters(); };
            this.ResumeLayout(false);
        }
    }
}

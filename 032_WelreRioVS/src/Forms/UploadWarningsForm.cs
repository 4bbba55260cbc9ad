/*
 * A fixed-size dialog that lists upload warnings in a read-only multiline text box and lets the
 * user continue or cancel. Callers set Warnings, show the dialog and read DialogResult: OK from
 * Continue or Enter, Cancel from Cancel or Escape.
 */
namespace WelreRio.VS.Forms
{
    using System.Drawing;
    using System.Windows.Forms;

    public class UploadWarningsForm : Form
    {
        #region Private fields

        private System.ComponentModel.IContainer components = null;

        private Label warningsLabel;

        private Button cancelButton;

        private Button okButton;

        private TextBox warningsTextBox;

        #endregion

        #region Public constructors

        public UploadWarningsForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Write-only property that replaces the text box contents with one warning per line, so
        /// {"a","b"} shows a and b on separate lines.
        /// </summary>
        public string[] Warnings { set => this.warningsTextBox.Text = string.Join(System.Environment.NewLine, value); }

        #endregion

        #region Protected methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Continue has no DialogResult of its own, so this assignment is what closes the dialog
        /// with OK.
        /// </summary>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadWarningsForm));
            this.warningsLabel = new Label();
            this.cancelButton = new Button();
            this.okButton = new Button();
            this.warningsTextBox = new TextBox();
            this.SuspendLayout();
            //
            // warningsLabel
            //
            this.warningsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.warningsLabel.Location = new Point(9, 12);
            this.warningsLabel.Margin = new Padding(2, 0, 2, 0);
            this.warningsLabel.Name = "warningsLabel";
            this.warningsLabel.Size = new Size(426, 27);
            this.warningsLabel.TabIndex = 1;
            this.warningsLabel.Text = "The package upload produced the following warnings:";
            this.warningsLabel.UseCompatibleTextRendering = true;
            //
            // cancelButton
            //
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(375, 180);
            this.cancelButton.Margin = new Padding(2);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(56, 24);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            //
            // okButton
            //
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(259, 180);
            this.okButton.Margin = new Padding(2);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(112, 24);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Continue";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            //
            // warningsTextBox
            //
            this.warningsTextBox.Location = new Point(12, 42);
            this.warningsTextBox.Multiline = true;
            this.warningsTextBox.Name = "warningsTextBox";
            this.warningsTextBox.ReadOnly = true;
            this.warningsTextBox.ScrollBars = ScrollBars.Vertical;
            this.warningsTextBox.Size = new Size(418, 110);
            this.warningsTextBox.TabIndex = 3;
            //
            // UploadWarningsForm
            //
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(442, 215);
            this.Controls.Add(this.warningsTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.warningsLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(262, 205);
            this.Name = "UploadWarningsForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Upload Warnings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

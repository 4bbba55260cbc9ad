/*
 * A fixed-layout modal form that wraps an EditBox with OK and Cancel buttons. Callers set
 * TextResult, Format, Variables and PropertyName before showing it and read TextResult afterwards.
 * Clicking OK runs any subscribed validators in turn, and a failing one keeps the form open and
 * shows its error text.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog for editing text values.
    /// </summary>
    internal sealed class TextDlg : Form
    {
        /// <summary>Format names the callers give the dialog's edit box.</summary>
        public static class Formats
        {
            public const string Json = "JSON";
        }

        #region Delegates

        /// <summary>
        /// Validates the text.
        /// </summary>
        public delegate bool TextValidationEventHandler(string text, ref string error);

        /// <summary>
        /// Validates the text of the named property.
        /// </summary>
        public delegate bool TextValidationPNEventHandler(string propertyName, string text, ref string error);

        #endregion

        #region Fields

        private EditBox editBox;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// Set by the caller before showing; passed unchanged as the first argument of
        /// OnTextValidatePN.
        /// </summary>
        private string propertyName;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextDlg()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised to validate the text.
        /// </summary>
        public event TextValidationEventHandler OnTextValidate;

        /// <summary>
        /// Raised to validate the text of the named property.
        /// </summary>
        public event TextValidationPNEventHandler OnTextValidatePN;

        #endregion

        #region Properties

        /// <summary>
        /// Read-only mode.
        /// </summary>
        public bool ReadOnly
        {
            // Read-only state is inferred from the OK button's visibility.
            get { return !okButton.Visible; }
            set
            {
                // With OK hidden, the Cancel button is relabelled "OK"; it still closes with
                // DialogResult.Cancel, so a read-only view never reports a change.
                okButton.Visible = !value;
                cancelButton.Text = "OK";
                editBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// Edited text.
        /// </summary>
        public string TextResult
        {
            get { return editBox.Text; }
            set { editBox.Text = value; }
        }

        /// <summary>
        /// Text format.
        /// </summary>
        public string Format
        {
            set
            {
                // Null is ignored and keeps the default "Text" format with its selector; any other
                // value fixes the format and hides the selector.
                if (value != null)
                {
                    editBox.ShowFormat = false;
                    editBox.Format = value;
                }
            }
        }

        /// <summary>
        /// Name of the edited property.
        /// </summary>
        public string PropertyName
        {
            get { return propertyName; }
            set { propertyName = value; }
        }

        /// <summary>
        /// Available variables.
        /// </summary>
        public string[] Variables
        {
            set { editBox.Variables = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds nothing to base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.editBox = new EditBox();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.ImeMode = ImeMode.NoControl;
            this.okButton.Location = new Point(192, 268);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(88, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.ImeMode = ImeMode.NoControl;
            this.cancelButton.Location = new Point(285, 268);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(88, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            // 
            // editBox
            // 
            this.editBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editBox.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.editBox.Format = "Text";
            this.editBox.Location = new Point(12, 12);
            this.editBox.MinimumSize = new Size(300, 150);
            this.editBox.Name = "editBox";
            this.editBox.ShowFormat = true;
            this.editBox.Size = new Size(361, 250);
            this.editBox.TabIndex = 0;
            // 
            // TextDlg
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(384, 300);
            this.Controls.Add(this.editBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(336, 336);
            this.Name = "TextDlg";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "Text";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Validates the text before closing the dialog.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // The OK button's DialogResult is OK, so setting None after a failed check is what
            // keeps the form from closing.
            if (OnTextValidate != null)
            {
                // Validators report failures by filling this text through the ref parameter.
                string error = string.Empty;
                if (!OnTextValidate(editBox.Text, ref error))
                {
                    editBox.Focus();
                    DialogResult = DialogResult.None;
                    UtilsUI.ShowException(error);
                    return;
                }
            }

            // The named-property validator runs only after the plain validator, if any, has
            // passed.
            if (OnTextValidatePN != null)
            {
                string error = string.Empty;
                if (!OnTextValidatePN(propertyName, editBox.Text, ref error))
                {
                    editBox.Focus();
                    DialogResult = DialogResult.None;
                    UtilsUI.ShowException(error);
                    return;
                }
            }

            // Reached only when every subscribed validator accepts the text.
            DialogResult = DialogResult.OK;
        }

        #endregion

    } // TextDlg
}

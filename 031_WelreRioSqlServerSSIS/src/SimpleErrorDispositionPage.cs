/*
 * Dialog page that shows and edits the error row disposition of one SSIS data-flow input or output
 * through three radio buttons. The host passes the input or output through InputOutput, adds the
 * page with InitializePage, and calls ShowPage, which loads the current setting into the buttons.
 * Each CheckedChanged then writes the whole group's selection straight back to the bound object,
 * so saving has nothing left to do. Validation, hiding and saving always succeed with an empty
 * message.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Design;
    using System.Drawing;

    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.DataTransformationServices.DataFlowUI;

    /// <summary>
    /// The error disposition page show the current Error row disposition setting
    /// for a given input or output.
    /// </summary>
    public class SimpleErrorDispositionPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
    {
        #region Private state

        // Inputs and outputs that the page is associated with.
        private IDTSInput100 input = null;
        /// <summary>
        /// Only one of these is assigned per InputOutput call, and neither is ever cleared, so a
        /// second call with the other kind leaves both set and both updated.
        /// </summary>
        private IDTSOutput100 output = null;

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose finds it null and skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox grpDisposition;
        private System.Windows.Forms.RadioButton rbIgnore;
        private System.Windows.Forms.RadioButton rbErrorOutput;
        private System.Windows.Forms.RadioButton rbFail;

        #endregion

        /// <summary>
        /// EventHandler for ValidationStateChanged.
        /// </summary>
        public event ValidationStateChangedEventHandler ValidationStateChanged;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimpleErrorDispositionPage()
            : base()
        {
            InitializeComponent();
        }

        #region ISupportSaveInvalidState Members

        /// <summary>
        /// Property set by the UI form.
        /// </summary>
        public object InputOutput
        {
            set
            {
                // check for input
                IDTSInput100 maybeInput = value as IDTSInput100;
                // A null value fails this test and is cast to null, so output becomes null. Any
                // non-null value that is not an input must be an IDTSOutput100, or the cast throws
                // InvalidCastException.
                if (maybeInput != null)
                {
                    input = maybeInput;
                    return;
                }

                // otherwise it must be an output
                output = (IDTSOutput100)value;
            }
        }

        #endregion

        #region IDataFlowComponentPage Members

        /// <summary>
        /// IDataFlowComponentPage implementation.
        /// </summary>
        /// <param name="parentControl"></param>
        public void InitializePage(Control parentControl)
        {
            this.Dock = DockStyle.Fill;
            // Fill docking gives the page its parent's size, which ShowPage relies on when it
            // widens the group box.
            parentControl.Controls.Add(this);
        }

        /// <summary>
        /// IDataFlowComponentPage implementation.
        /// </summary>
        public void ShowPage()
        {
            // Stretches the group box to the page's right edge on every show, since the page may
            // have been resized; for example, width 300 with X at 3 gives 297.
            this.grpDisposition.Width = this.Width - this.grpDisposition.Location.X;
            // Setting Checked while reading raises CheckedChanged, so the value just read is also
            // written back through UpdateRowDisposition.
            ReadRowDisposition();
            this.Visible = true;
        }

        public bool HidePage()
        {
            this.Visible = false;
            return true;
        }

        /// <summary>
        /// IDataFlowComponentPage implementation.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public PageValidationStatus ValidatePage(out string msg)
        {
            msg = String.Empty;
            return PageValidationStatus.PageValid;
        }

        /// <summary>
        /// Save the page.
        /// </summary>
        /// <returns></returns>
        public bool SavePage()
        {
            return true;
        }

        /// <summary>
        /// IDataFlowComponentPage implementation.
        /// </summary>
        public void CancelPage()
        {
            // nothing to undo
        }

        public bool HidePage(out string msg)
        {
            msg = String.Empty;
            return true;
        }

        public bool SavePage(bool pageIsValid, out string msg)
        {
            msg = string.Empty;

            return true;
        }

        #endregion

        protected void DummyEventExec()
        {
            // The null check skips raising the event when nothing has subscribed, which would
            // otherwise throw NullReferenceException.
            if (ValidationStateChanged != null)
            {
                ValidationStateChanged(this, EventArgs.Empty);
            }
        }

        private void ReadRowDisposition()
        {
            // check for input
            if (input != null)
            {
                // Fail and Redirect map to their own buttons, and any other disposition value is
                // shown as Ignore.
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                {
                    rbFail.Checked = true;
                }
                else if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    rbErrorOutput.Checked = true;
                }
                else
                {
                    rbIgnore.Checked = true;
                }
            }

            // check for output
            if (output != null)
            {
                // If both input and output are set, this block runs second, so the output's value
                // decides which button ends up checked.
                if (output.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                {
                    rbFail.Checked = true;
                }
                else if (output.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    rbErrorOutput.Checked = true;
                }
                else
                {
                    rbIgnore.Checked = true;
                }
            }
        }

        private void UpdateRowDisposition()
        {
            // check for input
            if (input != null)
            {
                // The else branch also covers the case where no button is checked, so that case
                // writes RD_IgnoreFailure.
                if (rbFail.Checked)
                {
                    input.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                }
                else if (rbErrorOutput.Checked)
                {
                    input.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                }
                else
                {
                    input.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
                }
            }

            // check for output
            if (output != null)
            {
                if (rbFail.Checked)
                {
                    output.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                }
                else if (rbErrorOutput.Checked)
                {
                    output.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                }
                else
                {
                    output.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
                }
            }
        }

        /// <summary>
        /// Updates the row disposition whenever the user changes the selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Runs for the button being cleared as well as the one being checked. Because it
            // rewrites from the group state rather than from the sender, the last call leaves the
            // final selection in place.
            UpdateRowDisposition();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Releases the container's components before the base class disposes the controls.
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpDisposition = new System.Windows.Forms.GroupBox();
            this.rbIgnore = new System.Windows.Forms.RadioButton();
            this.rbErrorOutput = new System.Windows.Forms.RadioButton();
            this.rbFail = new System.Windows.Forms.RadioButton();
            this.grpDisposition.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDisposition
            // 
            this.grpDisposition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpDisposition.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpDisposition.Controls.Add(this.rbIgnore);
            this.grpDisposition.Controls.Add(this.rbErrorOutput);
            this.grpDisposition.Controls.Add(this.rbFail);
            this.grpDisposition.Location = new System.Drawing.Point(3, 3);
            this.grpDisposition.Name = "grpDisposition";
            this.grpDisposition.Size = new System.Drawing.Size(294, 96);
            this.grpDisposition.TabIndex = 0;
            this.grpDisposition.TabStop = false;
            this.grpDisposition.Text = "When this component encounters a failure:";
            // 
            // rbFail
            // 
            this.rbFail.AutoSize = true;
            this.rbFail.Location = new System.Drawing.Point(7, 20);
            this.rbFail.Name = "rbFail";
            this.rbFail.Size = new System.Drawing.Size(80, 17);
            this.rbFail.TabIndex = 0;
            this.rbFail.TabStop = true;
            this.rbFail.Text = "Fail Job (&C)";
            this.rbFail.UseVisualStyleBackColor = true;
            this.rbFail.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // rbErrorOutput
            // 
            this.rbErrorOutput.AutoSize = true;
            this.rbErrorOutput.Location = new System.Drawing.Point(6, 43);
            this.rbErrorOutput.Name = "rbErrorOutput";
            this.rbErrorOutput.Size = new System.Drawing.Size(159, 17);
            this.rbErrorOutput.TabIndex = 1;
            this.rbErrorOutput.TabStop = true;
            this.rbErrorOutput.Text = "Redirect Row (&T) to Error Output";
            this.rbErrorOutput.UseVisualStyleBackColor = true;
            this.rbErrorOutput.CheckedChanged += new System.EventHandler((object s, System.EventArgs e) => { OnCheckedChanged(s, e); });
            // 
            // rbIgnore
            // 
            this.rbIgnore.AutoSize = true;
            this.rbIgnore.Location = new System.Drawing.Point(6, 66);
            this.rbIgnore.Name = "rbIgnore";
            this.rbIgnore.Size = new System.Drawing.Size(79, 17);
            this.rbIgnore.TabIndex = 2;
            this.rbIgnore.TabStop = true;
            this.rbIgnore.Text = "Ignore (&I)";
            this.rbIgnore.UseVisualStyleBackColor = true;
            this.rbIgnore.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // SimpleErrorDispositionPage
            // 
            this.Controls.Add(this.grpDisposition);
            this.Name = "SimpleErrorDispositionPage";
            this.Size = new System.Drawing.Size(300, 425);
            this.grpDisposition.ResumeLayout(false);
            this.grpDisposition.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Provides an error-row page for a data flow component editor, with a choice to fail, redirect or
 * ignore. The host passes an input or output through InputOutput, docks the page with
 * InitializePage, then calls ShowPage to load the current ErrorRowDisposition into the radio
 * buttons. Each radio change writes the choice straight back to the stored input or output, so
 * SavePage and CancelPage do no work of their own and validation always passes.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class SimpleErrorDispositionPage :
        UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
    {
        #region Fields

        private ValidationStateChangedEventHandler validationStateChangedHandler;
        private IDTSInput100 dtsInput;
        private IDTSOutput100 dtsOuput;

        private IContainer components;
        private GroupBox gbErrorRowDisposition;
        private RadioButton rbIgnoreFailure;
        private RadioButton rbRedirectRow;
        private RadioButton rbFailOperation;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SimpleErrorDispositionPage class.
        /// </summary>
        public SimpleErrorDispositionPage()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Anything that is not an IDTSInput100 is cast to IDTSOutput100, so a different type
        /// throws InvalidCastException, and null clears dtsOuput. Setting one side never clears the
        /// other, so the page can hold both.
        /// </summary>
        public object InputOutput
        {
            set
            {
                if (value is IDTSInput100)
                    dtsInput = (IDTSInput100)value;
                else
                    dtsOuput = (IDTSOutput100)value;
            }
        }

        #endregion Properties

        #region IDataFlowComponentPage Members

        public event ValidationStateChangedEventHandler ValidationStateChanged
        {
            add
            {
                validationStateChangedHandler = (ValidationStateChangedEventHandler)Delegate.Combine(validationStateChangedHandler, value);
            }
            remove
            {
                validationStateChangedHandler = (ValidationStateChangedEventHandler)Delegate.Remove(validationStateChangedHandler, value);
            }
        }

        public void InitializePage(Control parentControl)
        {
            Dock = DockStyle.Fill;
            // The page fills the host container for its whole life. ShowPage and HidePage then
            // only toggle Visible.
            parentControl.Controls.Add(this);
        }
        
        public void ShowPage()
        {
            // Stretches the group box to the page's right edge. For example, a page 300 wide with
            // the box at X 3 gives a width of 297.
            gbErrorRowDisposition.Width = Width - gbErrorRowDisposition.Location.X;
            // When loading changes a button's state, CheckedChanged fires and
            // SetErrorRowDisposition runs, so the loaded choice is written back at once.
            GetErrorRowDisposition();
            Visible = true;
        }
         
        public bool HidePage()
        {
            Visible = false;
            return true;
        }

        public PageValidationStatus ValidatePage(out string msg)
        {
            msg = string.Empty;
            return PageValidationStatus.ValidOk;
        }

        public bool SavePage()
        {
            return true;
        }

        public void CancelPage()
        {
        }

        #endregion IDataFlowComponentPage Members

        #region ISupportSaveInvalidState Members

        /// <summary>
        /// The ISupportSaveInvalidState overloads also succeed unconditionally with an empty
        /// message, like the parameterless HidePage and SavePage.
        /// </summary>
        public bool HidePage(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public bool SavePage(bool pageIsValid, out string msg)
        {
            msg = string.Empty;
            return true;
        }

        #endregion ISupportSaveInvalidState Members

        #region Methods

        /// <summary>
        /// Raises ValidationStateChanged with empty arguments, and returns without work when
        /// nothing is subscribed.
        /// </summary>
        protected void DummyEventExec()
        {
            if (validationStateChangedHandler == null)
                return;

            validationStateChangedHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fail and redirect have their own buttons, and any other value, such as RD_NotUsed,
        /// selects Ignore error. Through the CheckedChanged round-trip, that other value can end up
        /// stored as RD_IgnoreFailure. When an input and an output are both held, the output is
        /// applied last and decides the checked button.
        /// </summary>
        private void GetErrorRowDisposition()
        {
            if (dtsInput != null)
            {
                if (dtsInput.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    rbFailOperation.Checked = true;
                else if (dtsInput.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                    rbRedirectRow.Checked = true;
                else
                    rbIgnoreFailure.Checked = true;
            }
            if (dtsOuput != null)
            {
                if (dtsOuput.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    rbFailOperation.Checked = true;
                else if (dtsOuput.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                    rbRedirectRow.Checked = true;
                else
                    rbIgnoreFailure.Checked = true;
            }
        }

        /// <summary>
        /// Writes the checked button to every held input or output, falling back to
        /// RD_IgnoreFailure when neither fail nor redirect is checked. The shown code changes the
        /// component's disposition only here.
        /// </summary>
        private void SetErrorRowDisposition()
        {
            if (dtsInput != null)
            {
                if (rbFailOperation.Checked)
                    dtsInput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                else if (rbRedirectRow.Checked)
                    dtsInput.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                else
                    dtsInput.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
            }
            if (dtsOuput != null)
            {
                if (rbFailOperation.Checked)
                    dtsOuput.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                else if (rbRedirectRow.Checked)
                    dtsOuput.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
                else
                    dtsOuput.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbErrorRowDisposition = new System.Windows.Forms.GroupBox();
            this.rbIgnoreFailure = new System.Windows.Forms.RadioButton();
            this.rbRedirectRow = new System.Windows.Forms.RadioButton();
            this.rbFailOperation = new System.Windows.Forms.RadioButton();
            this.gbErrorRowDisposition.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbErrorRowDisposition
            // 
            this.gbErrorRowDisposition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbErrorRowDisposition.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbErrorRowDisposition.Controls.Add(this.rbIgnoreFailure);
            this.gbErrorRowDisposition.Controls.Add(this.rbRedirectRow);
            this.gbErrorRowDisposition.Controls.Add(this.rbFailOperation);
            this.gbErrorRowDisposition.Location = new System.Drawing.Point(3, 3);
            this.gbErrorRowDisposition.Name = "gbErrorRowDisposition";
            this.gbErrorRowDisposition.Size = new System.Drawing.Size(294, 96);
            this.gbErrorRowDisposition.TabIndex = 0;
            this.gbErrorRowDisposition.TabStop = false;
            this.gbErrorRowDisposition.Text = "Error Row Disposition";
            // 
            // rbIgnoreFailure
            // 
            this.rbIgnoreFailure.AutoSize = true;
            this.rbIgnoreFailure.Location = new System.Drawing.Point(6, 66);
            this.rbIgnoreFailure.Name = "rbIgnoreFailure";
            this.rbIgnoreFailure.Size = new System.Drawing.Size(79, 17);
            this.rbIgnoreFailure.TabIndex = 2;
            this.rbIgnoreFailure.TabStop = true;
            this.rbIgnoreFailure.Text = "Ignore error";
            this.rbIgnoreFailure.UseVisualStyleBackColor = true;
            this.rbIgnoreFailure.CheckedChanged += new System.EventHandler(this.rbIgnoreFailure_CheckedChanged);
            // 
            // rbRedirectRow
            // 
            this.rbRedirectRow.AutoSize = true;
            this.rbRedirectRow.Location = new System.Drawing.Point(6, 43);
            this.rbRedirectRow.Name = "rbRedirectRow";
            this.rbRedirectRow.Size = new System.Drawing.Size(159, 17);
            this.rbRedirectRow.TabIndex = 1;
            this.rbRedirectRow.TabStop = true;
            this.rbRedirectRow.Text = "Redirect row";
            this.rbRedirectRow.UseVisualStyleBackColor = true;
            this.rbRedirectRow.CheckedChanged += new System.EventHandler(this.rbRedirectRow_CheckedChanged);
            // 
            // rbFailOperation
            // 
            this.rbFailOperation.AutoSize = true;
            this.rbFailOperation.Location = new System.Drawing.Point(7, 20);
            this.rbFailOperation.Name = "rbFailOperation";
            this.rbFailOperation.Size = new System.Drawing.Size(80, 17);
            this.rbFailOperation.TabIndex = 0;
            this.rbFailOperation.TabStop = true;
            this.rbFailOperation.Text = "Fail operation";
            this.rbFailOperation.UseVisualStyleBackColor = true;
            this.rbFailOperation.CheckedChanged += new System.EventHandler(this.rbFailOperation_CheckedChanged);
            // 
            // ErrorDispositionPage
            // 
            this.Controls.Add(this.gbErrorRowDisposition);
            this.Name = "ErrorDispositionPage";
            this.Size = new System.Drawing.Size(300, 425);
            this.gbErrorRowDisposition.ResumeLayout(false);
            this.gbErrorRowDisposition.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// All three handlers call the same writer. Switching buttons raises CheckedChanged on both
        /// the button being cleared and the one being checked, so one click can write more than
        /// once.
        /// </summary>
        private void rbIgnoreFailure_CheckedChanged(object sender, EventArgs e)
        {
            SetErrorRowDisposition();
        }

        private void rbFailOperation_CheckedChanged(object sender, EventArgs e)
        {
            SetErrorRowDisposition();
        }

        private void rbRedirectRow_CheckedChanged(object sender, EventArgs e)
        {
            SetErrorRowDisposition();
        }
        #endregion Methods
    }
}

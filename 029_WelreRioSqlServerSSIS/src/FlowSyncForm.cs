/*
 * Modal designer dialog that edits a data-flow component's Skip, Measure and MaxTimeout custom
 * properties. The constructor fills the Boolean variable list, reads the three properties and puts
 * Measure into either the path box or the variable list, depending on Skip. The two radio buttons'
 * CheckedChanged handlers switch which of those two inputs is enabled. OK_Click writes the values
 * back through an instantiated component wrapper and closes the form, and the button's
 * DialogResult of OK is what the caller checks.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Design;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;

    [HelpContext("http://www.vendor.example/ssis/flow-synchronization")]
    internal sealed class FlowSyncForm : BaseForm
    {
        private Microsoft.DataTransformationServices.Design.DtsComponentUI projectInfo;
        private IContainer components;
        private RadioButton rbSkip;
        private RadioButton rbVariable;
        private ComboBox cbVariables;
        private TextBox tbPath;
        private GroupBox gbCondition;
        private GroupBox gbOptions;
        private Label lblTimeout;
        private TextBox tbMaxTimeout;
        private Button bOk;
        private Button bCancel;
        private ErrorProvider epError;
        private Button bHelp;
        private Label hbLine;
        private LinkLabel llMoreInfo;
        private Label lMoreInfo;

        public FlowSyncForm(Microsoft.DataTransformationServices.Design.DtsComponentUI project) : base(Res.FlowSync.Icon, Res.FlowSync.DescriptionUI, BaseForm.OnLoadHandling.None)
        {
            this.InitializeComponent();
            this.projectInfo = project;
            foreach (Microsoft.SqlServer.Dts.Runtime.Variable variable in this.projectInfo.Variables)
            {
                // Only user-defined Boolean variables are offered, so the variable choice can only
                // name one of them.
                if ((variable.DataType == TypeCode.Boolean) && !variable.SystemVariable)
                {
                    this.cbVariables.Items.Add(variable.Name);
                }
            }
            // These are the same three custom property names that OK_Click writes, so the dialog
            // reads and writes one set of properties.
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomPropertyCollection100 customPropertyCollection = this.projectInfo.ComponentObject.CustomPropertyCollection;
            this.tbMaxTimeout.Text = customPropertyCollection["MaxTimeout"].Value.ToString();
            string str = customPropertyCollection["Measure"].Value.ToString();
            // The unboxing cast requires the stored Skip value to be a bool. True means Measure
            // holds a variable name; false means it holds a path.
            bool flag = (bool)customPropertyCollection["Skip"].Value;
            if (flag)
            {
                this.cbVariables.Text = str;
            }
            else
            {
                this.tbPath.Text = str;
            }
            // Setting Checked raises CheckedChanged, so these two assignments also set which of
            // tbPath and cbVariables is enabled.
            this.rbSkip.Checked = !flag;
            this.rbVariable.Checked = flag;
            this.ScaleByDpi();
        }

        /// <summary>
        /// The handler does not read Checked. It runs whenever rbSkip changes and always enables
        /// the path box and disables the variable list; the rbVariable handler in
        /// InitializeComponent does the reverse.
        /// </summary>
        private void RadioButtonSkip_CheckedChanged(object sender, EventArgs e)
        {
            this.tbPath.Enabled = true;
            this.cbVariables.Enabled = false;
        }

        private void OK_Click(object sender, EventArgs e)
        {
            // Properties are set through the wrapper from Instantiate rather than through the
            // property collection read in the constructor.
            Microsoft.SqlServer.Dts.Pipeline.Wrapper.CManagedComponentWrapper componentOuter = this.projectInfo.ComponentObject.Instantiate();
            if (this.rbVariable.Checked)
            {
                componentOuter.SetComponentProperty("Skip", true);
                componentOuter.SetComponentProperty("Measure", this.cbVariables.Text);
            }
            else
            {
                componentOuter.SetComponentProperty("Skip", false);
                // The path is stored upper-cased, so "c:\data" is saved as "C:\DATA".
                componentOuter.SetComponentProperty("Measure", this.tbPath.Text.ToUpper());
            }
            try
            {
                // Convert.ToInt32 throws on empty, non-numeric or out-of-range text. For example,
                // "abc" or "" reaches the catch and stores 0x186a0 (100000).
                componentOuter.SetComponentProperty("MaxTimeout", Convert.ToInt32(this.tbMaxTimeout.Text));
            }
            catch
            {
                componentOuter.SetComponentProperty("MaxTimeout", 0x186a0);
            }
            // bOk has DialogResult.OK, so closing here still reports OK to the caller.
            base.Close();
        }

        private void bCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void llMoreInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Failures in launching the link text are shown to the user instead of propagating
                // out of the event.
                Process.Start(this.llMoreInfo.Text);
            }
            catch (Exception exception)
            {
                UtilsUI.ShowException(exception);
            }
        }

        private void bHelp_Click(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
        }

        /// <summary>
        /// components owns epError, so disposing it releases the error provider along with the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls. rbSkip starts checked and cbVariables starts disabled, so path
        /// mode is the default until the constructor applies the stored Skip value.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.rbSkip = new RadioButton();
            this.rbVariable = new RadioButton();
            this.cbVariables = new ComboBox();
            this.tbPath = new TextBox();
            this.gbCondition = new GroupBox();
            this.gbOptions = new GroupBox();
            this.lblTimeout = new Label();
            this.tbMaxTimeout = new TextBox();
            this.bOk = new Button();
            this.bCancel = new Button();
            this.epError = new ErrorProvider(this.components);
            this.bHelp = new Button();
            this.hbLine = new Label();
            this.llMoreInfo = new LinkLabel();
            this.lMoreInfo = new Label();
            this.gbCondition.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.epError.BeginInit();
            base.SuspendLayout();
            this.rbSkip.AutoSize = true;
            this.rbSkip.Checked = true;
            this.rbSkip.Location = new System.Drawing.Point(13, 20);
            this.rbSkip.Name = "rbSkip";
            this.rbSkip.Size = new System.Drawing.Size(52, 17);
            this.rbSkip.TabIndex = 1;
            this.rbSkip.TabStop = true;
            this.rbSkip.Text = "Path:";
            this.rbSkip.UseVisualStyleBackColor = true;
            this.rbSkip.CheckedChanged += new EventHandler(this.RadioButtonSkip_CheckedChanged);
            this.rbVariable.AutoSize = true;
            this.rbVariable.Location = new System.Drawing.Point(13, 44);
            this.rbVariable.Name = "rbVariable";
            this.rbVariable.Size = new System.Drawing.Size(122, 17);
            this.rbVariable.TabIndex = 3;
            this.rbVariable.Text = "Boolean Variable:";
            this.rbVariable.UseVisualStyleBackColor = true;
            this.rbVariable.CheckedChanged += delegate (object s, EventArgs e)
            {
                this.cbVariables.Enabled = true;
                this.tbPath.Enabled = false;
            };
            this.cbVariables.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbVariables.Enabled = false;
            this.cbVariables.FormattingEnabled = true;
            this.cbVariables.Location = new System.Drawing.Point(137, 43);
            this.cbVariables.Name = "cbSkipEnableVariable";
            this.cbVariables.Size = new System.Drawing.Size(232, 0x15);
            this.cbVariables.TabIndex = 4;
            this.tbPath.CharacterCasing = CharacterCasing.Upper;
            this.tbPath.Location = new System.Drawing.Point(0x89, 0x13);
            this.tbPath.Name = "tbPath";
            this.tbPath.Size = new System.Drawing.Size(0xe8, 0x15);
            this.tbPath.TabIndex = 2;
            this.gbCondition.Controls.Add(this.rbSkip);
            this.gbCondition.Controls.Add(this.tbPath);
            this.gbCondition.Controls.Add(this.cbVariables);
            this.gbCondition.Controls.Add(this.rbVariable);
            this.gbCondition.Location = new System.Drawing.Point(12, 12);
            this.gbCondition.Name = "gbCondition";
            this.gbCondition.Size = new System.Drawing.Size(0x179, 0x4c);
            this.gbCondition.TabIndex = 0;
            this.gbCondition.TabStop = false;
            this.gbCondition.Text = "Skip when:";
            this.gbOptions.Controls.Add(this.lblTimeout);
            this.gbOptions.Controls.Add(this.tbMaxTimeout);
            this.gbOptions.Location = new System.Drawing.Point(12, 95);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(0xbc, 0x3d);
            this.gbOptions.TabIndex = 5;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            this.lblTimeout.AutoSize = true;
            this.lblTimeout.Location = new System.Drawing.Point(6, 0x21);
            this.lblTimeout.Name = "lblTimeout";
            this.lblTimeout.Size = new System.Drawing.Size(58, 0x0d);
            this.lblTimeout.TabIndex = 6;
            this.lblTimeout.Text = "Max Timeout";
            this.tbMaxTimeout.Location = new System.Drawing.Point(0x5f, 30);
            this.tbMaxTimeout.Name = "tbMaxTimeout";
            this.tbMaxTimeout.Size = new System.Drawing.Size(0x4a, 0x15);
            this.tbMaxTimeout.TabIndex = 7;
            this.bOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bOk.DialogResult = DialogResult.OK;
            this.bOk.Location = new System.Drawing.Point(0xe9, 0xb9);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(0x4b, 0x17);
            this.bOk.TabIndex = 10;
            this.bOk.Text = "&OK";
            this.bOk.UseVisualStyleBackColor = true;
            this.bOk.Click += new EventHandler(this.OK_Click);
            this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(0x13a, 0xb9);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(0x4b, 0x17);
            this.bCancel.TabIndex = 11;
            this.bCancel.Text = "&Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            this.bCancel.Click += new EventHandler(this.bCancel_Click);
            this.epError.ContainerControl = this;
            this.bHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.bHelp.Location = new System.Drawing.Point(12, 0xb9);
            this.bHelp.Name = "bHelp";
            this.bHelp.Size = new System.Drawing.Size(0x4b, 0x17);
            this.bHelp.TabIndex = 9;
            this.bHelp.Text = "&Help";
            this.bHelp.UseVisualStyleBackColor = true;
            this.bHelp.Click += new EventHandler(this.bHelp_Click);
            this.hbLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.hbLine.BorderStyle = BorderStyle.Fixed3D;
            this.hbLine.Location = new System.Drawing.Point(12, 0xac);
            this.hbLine.Name = "hbLine";
            this.hbLine.Size = new System.Drawing.Size(0x177, 2);
            this.hbLine.TabIndex = 8;
            this.llMoreInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.llMoreInfo.AutoSize = true;
            this.llMoreInfo.ImeMode = ImeMode.NoControl;
            this.llMoreInfo.Location = new System.Drawing.Point(280, 0xa5);
            this.llMoreInfo.Name = "llMoreInfo";
            this.llMoreInfo.Size = new System.Drawing.Size(0x6f, 0x0d);
            this.llMoreInfo.TabIndex = 14;
            this.llMoreInfo.TabStop = true;
            this.llMoreInfo.Text = "www.vendor.example";
            this.llMoreInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llMoreInfo_LinkClicked);
            this.lMoreInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.lMoreInfo.AutoSize = true;
            this.lMoreInfo.Location = new System.Drawing.Point(0xb8, 0xa5);
            this.lMoreInfo.Name = "lMoreInfo";
            this.lMoreInfo.Size = new System.Drawing.Size(0x54, 0x0d);
            this.lMoreInfo.TabIndex = 15;
            this.lMoreInfo.Text = "More Info at ";
            base.AcceptButton = this.bOk;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.bCancel;
            base.ClientSize = new System.Drawing.Size(0x191, 0xdc);
            base.Controls.Add(this.llMoreInfo);
            base.Controls.Add(this.lMoreInfo);
            base.Controls.Add(this.hbLine);
            base.Controls.Add(this.bHelp);
            base.Controls.Add(this.bCancel);
            base.Controls.Add(this.bOk);
            base.Controls.Add(this.gbOptions);
            base.Controls.Add(this.gbCondition);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FlowSyncForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Flow Synchronization";
            this.gbCondition.ResumeLayout(false);
            this.gbCondition.PerformLayout();
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.epError.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}

/*
 * Dialog that collects a pagination setup: a strategy from a four-entry list, a property path that
 * is turned into a read-only check expression, and how the page and page-size parameter names are
 * to be used. Choosing a strategy rewrites the labels and path text, which in turn rebuilds the
 * expression, while choosing a usage radio button enables or disables the name boxes. On OK,
 * closing is cancelled when a required name is blank or still shows its placeholder. A name clash
 * with existing endpoint parameters or resource properties only asks whether to replace them.
 * Callers read the results through the public properties after the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using InfoBox;

namespace WelreRio.SqlServer.SSIS
{
    public class PaginationSetupForm : Form
    {
        /// <summary>
        /// Used only to test whether any resource properties already exist when that usage is
        /// chosen; the constructor turns null into an empty string.
        /// </summary>
        private readonly string resourceProperties;
        /// <summary>
        /// Existing endpoint read parameters; their names are compared against the chosen page and
        /// page-size names.
        /// </summary>
        private readonly List<RestParameter> endpointReadRestParameters;
        /// <summary>
        /// Set only when the user confirms the clash prompt in ValidateInput, and false otherwise.
        /// </summary>
        private bool replaceExitingParameters;

        private System.ComponentModel.IContainer components;
        private Label labelExpression;
        private ToolTip toolTip;
        private ComboBox comboStrategy;
        private Label labelStrategy;
        private Label labelPropertyExpression;
        private TextBox textPropertyExpression;
        private TextBox textExpression;
        private Label labelMax;
        private Button buttonCancel;
        private Button buttonOK;
        private TextBox textPageParameter;
        private TextBox textPageSizeParameter;
        private GroupBox groupUsage;
        private FlowLayoutPanel flowUsage;
        private GroupBox groupExpression;
        private FlowLayoutPanel flowExpression;
        private Panel panelPropertyExpression;
        private Panel panelExpression;
        private Panel panelPageParameter;
        private Label labelPageParameter;
        private Panel panelPageSizeParameter;
        private Label labelPageSizeParameter;
        private RadioButton radioDoNothing;
        private RadioButton radioAddParameters;
        private RadioButton radioSubstituteProperties;

        public PaginationSetupForm(string resourceProperties, List<RestParameter> endpointReadRestParameters)
        {
            InitializeComponent();
            // Runs after designer setup so the handlers it wires and its SelectedIndex assignment
            // find every control in place; the placeholder fields are field initializers and are
            // already set here.
            InitializeCustomControls();
            this.resourceProperties    = resourceProperties ?? string.Empty;
            this.endpointReadRestParameters = endpointReadRestParameters;
        }

        public string Expression
        {
            get { return textExpression.Text.Trim(); }
        }

        public string PageParameter
        {
            // The placeholder text counts as no value, so an untouched box yields an empty string
            // that validation then reports.
            get { return textPageParameter.Text != textPageParameter_Empty ? textPageParameter.Text.Trim() : string.Empty; }
        }

        public string PageSizeParameter
        {
            // Empty whenever the box is disabled (strategy index 1 or Do Nothing); otherwise empty
            // while it still shows its placeholder.
            get { return textPageSizeParameter.Enabled ? textPageSizeParameter.Text != textPageSizeParameter_Empty ? textPageSizeParameter.Text.Trim() : string.Empty : string.Empty; }
        }

        public bool ReplaceExitingParameters
        {
            get { return replaceExitingParameters; }
        }

        private void SetReplaceExitingParameters(bool value)
        {
            this.replaceExitingParameters = value;
        }

        public PaginationUsage PaginationUsage
        {
            get
            {
                // radioAddParameters is never tested directly: any state where the other two are
                // unchecked maps to AddRestParams.
                return radioDoNothing.Checked            ? PaginationUsage.DoNothing        :
                       radioSubstituteProperties.Checked ? PaginationUsage.AddResourceProps : PaginationUsage.AddRestParams;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PaginationSetupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only closes with an OK result are validated; Cancel closes pass straight through.
            if (DialogResult == DialogResult.OK)
            {
                // Cancelling the close keeps the dialog open so the user can correct the names.
                e.Cancel = !ValidateInput();
            }
        }

        private void textPropertyExpression_TextChanged(object sender, EventArgs e)
        {
            UpdateExpression();
        }

        private void InitializeCustomControls()
        {
            // Moving from no selection to index 0 raises SelectedIndexChanged, which fills the
            // labels, the path text and the expression before the dialog is shown.
            comboStrategy.SelectedIndex       = 0;

            // Gray placeholder text stands in for an empty box; textBox_Enter and textBox_Leave
            // swap it out and back in.
            textPageParameter.Text            = textPageParameter_Empty;
            textPageParameter.ForeColor       = SystemColors.GrayText;
            textPageParameter.Enter += textBox_Enter;
            textPageParameter.Leave += textBox_Leave;

            textPageSizeParameter.Text        = textPageSizeParameter_Empty;
            textPageSizeParameter.ForeColor   = SystemColors.GrayText;
            textPageSizeParameter.Enter += textBox_Enter;
            textPageSizeParameter.Leave += textBox_Leave;

            radioDoNothing.CheckedChanged        += radioButton_CheckedChanged;
            radioAddParameters.CheckedChanged    += radioButton_CheckedChanged;
            radioSubstituteProperties.CheckedChanged += radioButton_CheckedChanged;
        }

        private bool ValidateInput()
        {
            switch (PaginationUsage)
            {
                case PaginationUsage.DoNothing:
                    return true;

                case PaginationUsage.AddRestParams:
                case PaginationUsage.AddResourceProps:
                    var parameters = new Dictionary<string, string>
                    {
                        { Res.PaginationSetupForm.PageParameterName,     PageParameter     },
                    };

                    // Strategy index 1 has no page-size parameter, so only the page name is
                    // required there, matching the disabled box in UpdateControlsState.
                    if (comboStrategy.SelectedIndex != 1)
                    {
                        parameters[Res.PaginationSetupForm.PageSizeParameterName] = PageSizeParameter;
                    }

                    if (!CheckForEmptyParameter(parameters, out var info))
                    {
                        InformationBox.Show(info, Res.PaginationSetupForm.InformationBox_ValidationTitle, InformationBoxIcon.Warning);
                        return false;
                    }

                    // Rest-parameter usage checks each chosen name against the endpoint's
                    // parameters; resource-property usage only checks whether any properties
                    // exist.
                    if (!CheckParameterName(parameters.Values, PaginationUsage == PaginationUsage.AddRestParams, out info))
                    {
                        // A clash does not block closing: OK records that existing entries are to
                        // be replaced, Cancel leaves the flag false, and validation passes either
                        // way.
                        if (InformationBox.Show(info, Res.PaginationSetupForm.InformationBox_WarningTitle, InformationBoxIcon.Question, InformationBoxButtons.OKCancel)
                            == InformationBoxResult.OK)
                        {
                            SetReplaceExitingParameters(true);
                        }
                    }
                    return true;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsState();
        }

        private void textBox_Enter(object sender, EventArgs e)
        {
            if (!(sender is TextBox textBox)) return;

            // Both text boxes share this handler, so the sender decides which placeholder to
            // compare with.
            var defaultText = textBox == textPageParameter ? textPageParameter_Empty : textPageSizeParameter_Empty;

            if (textBox.Text == defaultText)
            {
                textBox.Text = string.Empty;
                textBox.ForeColor = SystemColors.WindowText;
            }
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            if (!(sender is TextBox textBox)) return;

            var defaultText = textBox == textPageParameter ? textPageParameter_Empty : textPageSizeParameter_Empty;

            // Whitespace-only input is treated as empty and replaced by the placeholder.
            if (textBox.Text.Trim() == string.Empty)
            {
                textBox.Text = defaultText;
                textBox.ForeColor = SystemColors.GrayText;
            }
        }

        /// <summary>
        /// Instance field initializers, so they hold their resource text before the constructor
        /// body calls InitializeCustomControls.
        /// </summary>
        private string textPageParameter_Empty = Res.PaginationSetupForm.Empty;

        private string textPageSizeParameter_Empty = Res.PaginationSetupForm.EmptyPageSize;

        private void UpdateExpression()
        {
            // Wraps the strategy-specific check from Salesforce between fixed opening and closing
            // resource strings.
            textExpression.Text = Res.PaginationSetupForm.EvaluateAsTrue + Salesforce() + Res.PaginationSetupForm.EvaluateAsTrue_Ending;
        }

        private void UpdateLabel()
        {
            // Indexes follow the four Strategy_Item entries added in InitializeComponent; 1 and 2
            // share labels and differ only in the expression suffix chosen by Salesforce.
            switch (comboStrategy.SelectedIndex)
            {
                case 0:
                    labelPropertyExpression.Text = Res.PaginationSetupForm.Label_PropertyExpression;
                    // Replacing the path text raises TextChanged and rebuilds the expression; the
                    // explicit UpdateExpression below covers the case where the new text equals
                    // the old one and no event fires.
                    textPropertyExpression.Text  = Res.PaginationSetupForm.Label_EndpointPath;
                    labelMax.Text                = Res.PaginationSetupForm.Label_Max;
                    break;

                case 1:
                case 2:
                    labelPropertyExpression.Text = Res.PaginationSetupForm.Label_PropertyExpression2;
                    textPropertyExpression.Text  = Res.PaginationSetupForm.Label_EndpointPath2;
                    labelMax.Text                = Res.PaginationSetupForm.Label_HasMore;
                    break;

                case 3:
                    labelPropertyExpression.Text = Res.PaginationSetupForm.Label_PropertyExpression3;
                    textPropertyExpression.Text  = Res.PaginationSetupForm.Label_EndpointPath3;
                    // Strategy 3 shows no hint text.
                    labelMax.Text                = string.Empty;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            UpdateExpression();
        }

        private void UpdateControlsState()
        {
            switch (PaginationUsage)
            {
                case PaginationUsage.DoNothing:

                    labelPageParameter.Enabled     = false;
                    textPageParameter.Enabled      = false;
                    labelPageSizeParameter.Enabled = false;
                    textPageSizeParameter.Enabled  = false;
                    break;

                case PaginationUsage.AddRestParams:
                case PaginationUsage.AddResourceProps:
                    labelPageParameter.Enabled     = true;
                    textPageParameter.Enabled      = true;
                    // Page size is disabled for strategy 1, and PageSizeParameter then reports it
                    // as empty.
                    labelPageSizeParameter.Enabled = comboStrategy.SelectedIndex != 1;
                    textPageSizeParameter.Enabled  = comboStrategy.SelectedIndex != 1;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private string Salesforce()
        {
            switch (comboStrategy.SelectedIndex)
            {
                case 0: return SalesforceToJson();
                case 1: return Res.PaginationSetupForm.ExpressionToCheck + textPropertyExpression.Text + Res.PaginationSetupForm.SalesforceComplete;
                case 2: return Res.PaginationSetupForm.ExpressionToCheck + textPropertyExpression.Text + Res.PaginationSetupForm.SalesforceFailed;
                case 3: return Res.PaginationSetupForm.ExpressionToAccepted + textPropertyExpression.Text + Res.PaginationSetupForm.PathFalse;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private string SalesforceToJson()
        {
            // For a path such as a.b the loop builds First+Second+a, then First+Second+a+Second+b,
            // and joins them with SalesforceToJson_And, giving one entry per prefix of the path;
            // an empty path still yields one empty part.
            var parts = textPropertyExpression.Text.Split('.');
            var result = new List<string>();
            var first  = Res.PaginationSetupForm.SalesforceToJson_First;

            foreach (var part in parts)
            {
                first = first + Res.PaginationSetupForm.SalesforceToJson_Second + part;
                result.Add(first);
            }
            return string.Join(Res.PaginationSetupForm.SalesforceToJson_And, result.ToArray());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree: strategy combo at the top, the expression group with path,
        /// expression and hint label, the usage group with three radio buttons and two name panels,
        /// then OK and Cancel; the combo's SelectedIndexChanged handler refreshes both the labels
        /// and the enabled states.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            labelExpression = new Label();
            toolTip = new ToolTip(components);
            comboStrategy = new ComboBox();
            labelStrategy = new Label();
            labelPropertyExpression = new Label();
            textPropertyExpression = new TextBox();
            textExpression = new TextBox();
            labelMax = new Label();
            buttonCancel = new Button();
            buttonOK = new Button();
            textPageParameter = new TextBox();
            textPageSizeParameter = new TextBox();
            groupUsage = new GroupBox();
            flowUsage = new FlowLayoutPanel();
            radioDoNothing = new RadioButton();
            radioAddParameters = new RadioButton();
            radioSubstituteProperties = new RadioButton();
            panelPageParameter = new Panel();
            labelPageParameter = new Label();
            panelPageSizeParameter = new Panel();
            labelPageSizeParameter = new Label();
            groupExpression = new GroupBox();
            flowExpression = new FlowLayoutPanel();
            panelPropertyExpression = new Panel();
            panelExpression = new Panel();
            groupUsage.SuspendLayout();
            flowUsage.SuspendLayout();
            panelPageParameter.SuspendLayout();
            panelPageSizeParameter.SuspendLayout();
            groupExpression.SuspendLayout();
            flowExpression.SuspendLayout();
            panelPropertyExpression.SuspendLayout();
            panelExpression.SuspendLayout();
            SuspendLayout();
            // 
            // labelExpression
            // 
            labelExpression.AutoSize = true;
            labelExpression.Location = new Point(4, 6);
            labelExpression.Margin = new Padding(4, 0, 4, 0);
            labelExpression.Name = "labelExpression";
            labelExpression.Size = new Size(104, 13);
            labelExpression.TabIndex = 0;
            labelExpression.Text = Res.PaginationSetupForm.Label_Expression;
            // 
            // comboStrategy
            // 
            comboStrategy.DropDownStyle = ComboBoxStyle.DropDownList;
            comboStrategy.FormattingEnabled = true;
            comboStrategy.Items.AddRange(new object[]
            {
                Res.PaginationSetupForm.Strategy_Item0,
                Res.PaginationSetupForm.Strategy_Item1,
                Res.PaginationSetupForm.Strategy_Item2,
                Res.PaginationSetupForm.Strategy_Item3
            });
            comboStrategy.Location = new Point(122, 12);
            comboStrategy.Name = "comboStrategy";
            comboStrategy.Size = new Size(189, 21);
            comboStrategy.TabIndex = 1;
            comboStrategy.SelectedIndexChanged += (sender, e) =>
            {
                UpdateLabel();
                UpdateControlsState();
            };
            // 
            // labelStrategy
            // 
            labelStrategy.AutoSize = true;
            labelStrategy.Location = new Point(13, 16);
            labelStrategy.Margin = new Padding(4, 0, 4, 0);
            labelStrategy.Name = "labelStrategy";
            labelStrategy.Size = new Size(72, 13);
            labelStrategy.TabIndex = 0;
            labelStrategy.Text = Res.PaginationSetupForm.Label_Strategy;
            // 
            // labelPropertyExpression
            // 
            labelPropertyExpression.AutoSize = true;
            labelPropertyExpression.Location = new Point(5, 6);
            labelPropertyExpression.Margin = new Padding(4, 0, 4, 0);
            labelPropertyExpression.Name = "labelPropertyExpression";
            labelPropertyExpression.Size = new Size(99, 13);
            labelPropertyExpression.TabIndex = 0;
            labelPropertyExpression.Text = Res.PaginationSetupForm.Label_PropertyExpression_Initial;
            // 
            // textPropertyExpression
            // 
            textPropertyExpression.Location = new Point(128, 3);
            textPropertyExpression.Name = "textPropertyExpression";
            textPropertyExpression.Size = new Size(200, 21);
            textPropertyExpression.TabIndex = 1;
            textPropertyExpression.TextChanged += textPropertyExpression_TextChanged;
            // 
            // textExpression
            // 
            textExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textExpression.Location = new Point(111, 3);
            textExpression.Name = "textExpression";
            textExpression.ReadOnly = true;
            textExpression.Size = new Size(456, 21);
            textExpression.TabIndex = 1;
            // 
            // labelMax
            // 
            labelMax.AutoSize = true;
            labelMax.BackColor = SystemColors.Info;
            labelMax.Location = new Point(2, 62);
            labelMax.Margin = new Padding(2, 4, 0, 0);
            labelMax.MaximumSize = new Size(600, 0);
            labelMax.Name = "labelMax";
            labelMax.Size = new Size(74, 13);
            labelMax.TabIndex = 2;
            labelMax.Text = Res.PaginationSetupForm.Label_Max_Initial;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.ImeMode = ImeMode.NoControl;
            buttonCancel.Location = new Point(510, 349);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(88, 23);
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = Res.PaginationSetupForm.Button_Cancel;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.ImeMode = ImeMode.NoControl;
            buttonOK.Location = new Point(416, 349);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(88, 23);
            buttonOK.TabIndex = 4;
            buttonOK.Text = Res.PaginationSetupForm.Button_OK;
            buttonOK.Click += buttonOK_Click;
            // 
            // textPageParameter
            // 
            textPageParameter.Location = new Point(117, 3);
            textPageParameter.Name = "textPageParameter";
            textPageParameter.Size = new Size(210, 21);
            textPageParameter.TabIndex = 1;
            // 
            // textPageSizeParameter
            // 
            textPageSizeParameter.Location = new Point(117, 3);
            textPageSizeParameter.Name = "textPageSizeParameter";
            textPageSizeParameter.Size = new Size(210, 21);
            textPageSizeParameter.TabIndex = 1;
            // 
            // groupUsage
            // 
            groupUsage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupUsage.Controls.Add(flowUsage);
            groupUsage.Location = new Point(16, 185);
            groupUsage.Name = "groupUsage";
            groupUsage.Size = new Size(582, 154);
            groupUsage.TabIndex = 3;
            groupUsage.TabStop = false;
            groupUsage.Text = Res.PaginationSetupForm.Group_Usage;
            // 
            // flowUsage
            // 
            flowUsage.Controls.Add(radioDoNothing);
            flowUsage.Controls.Add(radioAddParameters);
            flowUsage.Controls.Add(radioSubstituteProperties);
            flowUsage.Controls.Add(panelPageParameter);
            flowUsage.Controls.Add(panelPageSizeParameter);
            flowUsage.FlowDirection = FlowDirection.TopDown;
            flowUsage.Location = new Point(7, 21);
            flowUsage.Margin = new Padding(0);
            flowUsage.Name = "flowUsage";
            flowUsage.Size = new Size(569, 126);
            flowUsage.TabIndex = 0;
            // 
            // radioDoNothing
            // 
            radioDoNothing.AutoSize = true;
            radioDoNothing.Checked = true;
            radioDoNothing.Location = new Point(3, 3);
            radioDoNothing.Name = "radioDoNothing";
            radioDoNothing.Size = new Size(77, 17);
            radioDoNothing.TabIndex = 0;
            radioDoNothing.TabStop = true;
            radioDoNothing.Text = Res.PaginationSetupForm.Radio_DoNothing;
            radioDoNothing.UseVisualStyleBackColor = true;
            // 
            // radioAddParameters
            // 
            radioAddParameters.AutoSize = true;
            radioAddParameters.Location = new Point(3, 26);
            radioAddParameters.Name = "radioAddParameters";
            radioAddParameters.Size = new Size(213, 17);
            radioAddParameters.TabIndex = 1;
            radioAddParameters.TabStop = true;
            radioAddParameters.Text = Res.PaginationSetupForm.Radio_AddParameters;
            radioAddParameters.UseVisualStyleBackColor = true;
            // 
            // radioSubstituteProperties
            // 
            radioSubstituteProperties.AutoSize = true;
            radioSubstituteProperties.Location = new Point(3, 49);
            radioSubstituteProperties.Name = "radioSubstituteProperties";
            radioSubstituteProperties.Size = new Size(332, 17);
            radioSubstituteProperties.TabIndex = 2;
            radioSubstituteProperties.TabStop = true;
            radioSubstituteProperties.Text = Res.PaginationSetupForm.Radio_SubstituteProperties;
            radioSubstituteProperties.UseVisualStyleBackColor = true;
            // 
            // panelPageParameter
            // 
            panelPageParameter.Controls.Add(labelPageParameter);
            panelPageParameter.Controls.Add(textPageParameter);
            panelPageParameter.Location = new Point(0, 69);
            panelPageParameter.Margin = new Padding(0);
            panelPageParameter.Name = "panelPageParameter";
            panelPageParameter.Size = new Size(566, 27);
            panelPageParameter.TabIndex = 3;
            // 
            // labelPageParameter
            // 
            labelPageParameter.AutoSize = true;
            labelPageParameter.Location = new Point(1, 6);
            labelPageParameter.Name = "labelPageParameter";
            labelPageParameter.Size = new Size(88, 13);
            labelPageParameter.TabIndex = 0;
            labelPageParameter.Text = Res.PaginationSetupForm.Label_PageParameter;
            // 
            // panelPageSizeParameter
            // 
            panelPageSizeParameter.Controls.Add(labelPageSizeParameter);
            panelPageSizeParameter.Controls.Add(textPageSizeParameter);
            panelPageSizeParameter.Location = new Point(0, 96);
            panelPageSizeParameter.Margin = new Padding(0);
            panelPageSizeParameter.Name = "panelPageSizeParameter";
            panelPageSizeParameter.Size = new Size(566, 27);
            panelPageSizeParameter.TabIndex = 4;
            // 
            // labelPageSizeParameter
            // 
            labelPageSizeParameter.AutoSize = true;
            labelPageSizeParameter.Location = new Point(1, 6);
            labelPageSizeParameter.Name = "labelPageSizeParameter";
            labelPageSizeParameter.Size = new Size(110, 13);
            labelPageSizeParameter.TabIndex = 0;
            labelPageSizeParameter.Text = Res.PaginationSetupForm.Label_PageSizeParameter;
            // 
            // groupExpression
            // 
            groupExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupExpression.Controls.Add(flowExpression);
            groupExpression.Location = new Point(16, 50);
            groupExpression.Name = "groupExpression";
            groupExpression.Size = new Size(582, 120);
            groupExpression.TabIndex = 2;
            groupExpression.TabStop = false;
            groupExpression.Text = Res.PaginationSetupForm.Group_Expression;
            // 
            // flowExpression
            // 
            flowExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            flowExpression.Controls.Add(panelPropertyExpression);
            flowExpression.Controls.Add(panelExpression);
            flowExpression.Controls.Add(labelMax);
            flowExpression.FlowDirection = FlowDirection.TopDown;
            flowExpression.Location = new Point(6, 20);
            flowExpression.Name = "flowExpression";
            flowExpression.Size = new Size(570, 92);
            flowExpression.TabIndex = 0;
            // 
            // panelPropertyExpression
            // 
            panelPropertyExpression.Controls.Add(labelPropertyExpression);
            panelPropertyExpression.Controls.Add(textPropertyExpression);
            panelPropertyExpression.Location = new Point(0, 0);
            panelPropertyExpression.Margin = new Padding(0);
            panelPropertyExpression.Name = "panelPropertyExpression";
            panelPropertyExpression.Size = new Size(570, 27);
            panelPropertyExpression.TabIndex = 0;
            // 
            // panelExpression
            // 
            panelExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelExpression.Controls.Add(labelExpression);
            panelExpression.Controls.Add(textExpression);
            panelExpression.Location = new Point(0, 31);
            panelExpression.Margin = new Padding(0, 4, 0, 0);
            panelExpression.Name = "panelExpression";
            panelExpression.Size = new Size(570, 27);
            panelExpression.TabIndex = 1;
            // 
            // PaginationSetupForm
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(607, 384);
            Controls.Add(groupExpression);
            Controls.Add(groupUsage);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(labelStrategy);
            Controls.Add(comboStrategy);
            Font = new Font(Res.PaginationSetupForm.FontName, 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Margin = new Padding(4);
            MaximizeBox = false;
            MaximumSize = new Size(800, 423);
            MinimizeBox = false;
            MinimumSize = new Size(623, 423);
            Name = "PaginationSetupForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Res.PaginationSetupForm.Title;
            FormClosing += PaginationSetupForm_FormClosing;
            groupUsage.ResumeLayout(false);
            flowUsage.ResumeLayout(false);
            flowUsage.PerformLayout();
            panelPageParameter.ResumeLayout(false);
            panelPageParameter.PerformLayout();
            panelPageSizeParameter.ResumeLayout(false);
            panelPageSizeParameter.PerformLayout();
            groupExpression.ResumeLayout(false);
            flowExpression.ResumeLayout(false);
            flowExpression.PerformLayout();
            panelPropertyExpression.ResumeLayout(false);
            panelPropertyExpression.PerformLayout();
            panelExpression.ResumeLayout(false);
            panelExpression.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Collects one line per key whose value is null or empty, and an empty message means
        /// success; for example a blank page name with a filled page-size name gives one line
        /// naming PageParameterName and returns false.
        /// </summary>
        internal static bool CheckForEmptyParameter(Dictionary<string, string> parameters, out string info)
        {
            var messageBuilder = new StringBuilder();
            foreach (var parameter in parameters)
            {
                if (string.IsNullOrEmpty(parameter.Value))
                {
                    messageBuilder.AppendLine(string.Format(Res.PaginationSetupForm.CheckForEmptyParameter, parameter.Key));
                }
            }
            info = messageBuilder.ToString();
            return info == string.Empty;
        }

        private bool CheckParameterName(IEnumerable<string> parameters, bool checkParameters, out string info)
        {
            var count = 0;
            var messageBuilder = new StringBuilder();

            if (checkParameters)
            {
                foreach (var parameter in parameters)
                {
                    // Exact, case-sensitive name match; each chosen name adds at most one line,
                    // however many endpoint entries share it.
                    if (endpointReadRestParameters.Any(g => g.Name == parameter))
                    {
                        messageBuilder.AppendLine(string.Format(Res.PaginationSetupForm.CheckParameterName_Parameter, parameter));
                        ++count;
                    }
                }
            }
            else
            {
                // Any non-empty resource property text counts as one clash, whatever names were
                // chosen.
                if (!string.IsNullOrEmpty(resourceProperties))
                {
                    messageBuilder.AppendLine(Res.PaginationSetupForm.CheckParameterName_Properties);
                    ++count;
                }
            }

            if (count > 0)
            {
                // A count of 1 picks the singular wording and more picks the plural; both page and
                // page-size names already present gives a count of 2.
                messageBuilder.AppendLine(Res.PaginationSetupForm.CheckParameterName_Tip + (count == 1 ? Res.PaginationSetupForm.CheckParameterName_It : Res.PaginationSetupForm.CheckParameterName_They) + Res.PaginationSetupForm.CheckParameterName_Exist);
            }
            info = messageBuilder.ToString();
            return info == string.Empty;
        }
    }
}

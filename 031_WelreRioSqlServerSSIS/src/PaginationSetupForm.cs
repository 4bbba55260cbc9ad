/*
 * A modal dialog that turns a chosen paging type and a user-entered name into a pagination
 * expression string, and collects page and page-size parameter names with a choice of how to use
 * them. Changing the combo box or the name text box rebuilds the read-only expression through
 * SetExpressionGroup, UpdateExpression and ConvertToExpression. The radio buttons and the paging
 * type decide which parameter inputs are enabled. On closing with OK, ValidateFormValues checks
 * the names, compares them with the endpoint's REST parameters or the resource properties string,
 * and can keep the dialog open. The public properties expose the results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public class PaginationSetupForm : Form
    {
        /// <summary>
        /// Resource properties passed in, with null turned into an empty string; IsUnique only
        /// tests whether it is non-empty.
        /// </summary>
        readonly string orgResourceProperties;
        /// <summary>
        /// Searched by name in IsUnique when AddRestParams is chosen, so it must not be null in
        /// that case.
        /// </summary>
        readonly List<RestParameter> endpointReadRestParameters;
        /// <summary>
        /// Set only when the user accepts the replace prompt and never reset, so once true it stays
        /// true for this form.
        /// </summary>
        bool replaceExitingParameters;

        IContainer components;
        Label labelExpression;
        ToolTip toolTip;
        ComboBox comboBoxPagingType;
        Label labelPagingType;
        Label labelPageOrValueUrl;
        TextBox textBoxPageUpdateExpression;
        TextBox textBoxExpression;
        Label labelNotes;
        Button buttonCancel;
        Button buttonOK;
        TextBox textBoxPageParameter;
        TextBox textBoxNumberOfRecordsParameter;
        GroupBox groupBoxUsage;
        FlowLayoutPanel flowLayoutPanelUsage;
        GroupBox groupBoxExpression;
        FlowLayoutPanel flowLayoutPanelExpression;
        Panel panelPageUrl;
        Panel panelExpression;
        Panel panelPageParameter;
        Label labelPageParameter;
        Panel panelPageSizeParameter;
        Label labelPageSizeParameter;
        RadioButton radioButtonDoNothing;
        RadioButton radioButtonAddRestParameters;
        RadioButton radioButtonAddResourceProperties;

        #region Initialize

        /// <summary>
        /// InitializeComponent must run first because InitializeLocal touches its controls; setting
        /// SelectedIndex there fires SelectedIndexChanged, which fills the expression group before
        /// the fields below are assigned.
        /// </summary>
        public PaginationSetupForm(string resourceProperties, List<RestParameter> endpointReadRestParameters)
        {
            InitializeComponent();
            InitializeLocal();
            this.orgResourceProperties = resourceProperties ?? string.Empty;
            this.endpointReadRestParameters = endpointReadRestParameters;
        }

        #endregion Initialize

        #region Properties

        public string Expression
        {
            // Trimmed text of the read-only box that UpdateExpression fills.
            get { return textBoxExpression.Text.Trim(); }
        }

        public string PageParameter
        {
            // The placeholder is compared before trimming, so a box still showing its gray example
            // text reads as empty.
            get { return textBoxPageParameter.Text == "(Example: $pageNumber)" ? string.Empty : textBoxPageParameter.Text.Trim(); }
        }

        public string PageSizeParameter
        {
            get
            { 
                // Empty when the box is disabled (Do nothing, or paging type index 1); otherwise
                // follows the same placeholder rule as PageParameter.
                return textBoxNumberOfRecordsParameter.Enabled 
                    ? textBoxNumberOfRecordsParameter.Text == "(Example: $pageSize)" 
                        ? string.Empty 
                        : textBoxNumberOfRecordsParameter.Text.Trim() 
                    : string.Empty;
            }
        }

        public bool ReplaceExitingParameters
        {
            get { return replaceExitingParameters; }
            private set { replaceExitingParameters = value; }
        }

        /// <summary>
        /// Falls back to AddRestParams when neither of the other two buttons is checked.
        /// </summary>
        public PaginationUsage PaginationUsage
        {
            get
            {
                if (radioButtonDoNothing.Checked)
                    return PaginationUsage.DoNothing;

                if (radioButtonAddResourceProperties.Checked)
                    return PaginationUsage.AddResourceProps;

                return PaginationUsage.AddRestParams;
            }
        }

        #endregion Properties

        #region Event Handlers

        /// <summary>
        /// Only an OK result is validated; any other result closes without checks, and setting
        /// e.Cancel keeps the dialog open.
        /// </summary>
        void PaginationSetupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                e.Cancel = !ValidateFormValues();
        }

        /// <summary>
        /// The usage group reads SelectedIndex to decide whether the page-size input is enabled.
        /// </summary>
        void comboBoxPagingType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetExpressionGroup();
            SetPaginationUsageGroup();
        }

        void textBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox;
            if ((textBox = sender as TextBox) == null)
                return;

            // Any box other than the page box gets the page-size placeholder.
            string defaultText = textBox == textBoxPageParameter ? "(Example: $pageNumber)" : "(Example: $pageSize)";
            // Only exact placeholder text is cleared, so anything the user typed stays.
            if (textBox.Text == defaultText)
            {
                textBox.Text = string.Empty;
                textBox.ForeColor = SystemColors.WindowText;
            }
        }

        void textBox_Leave(object sender, EventArgs e)
        {
            TextBox textBox;
            if ((textBox = sender as TextBox) == null)
                return;

            string defaultText = textBox == textBoxPageParameter ? "(Example: $pageNumber)" : "(Example: $pageSize)";
            // Empty or whitespace-only input brings back the gray placeholder.
            if (textBox.Text.Trim() == string.Empty)
            {
                textBox.Text = defaultText;
                textBox.ForeColor = SystemColors.GrayText;
            }
        }

        /// <summary>
        /// Runs on each edit, and also when SetExpressionGroup assigns a new default name.
        /// </summary>
        void textBoxPageUpdateExpression_TextChanged(object sender, EventArgs e)
        {
            UpdateExpression();
        }

        void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            SetPaginationUsageGroup();
        }

        #endregion Event Handlers

        #region Form Control Methods

        /// <summary>
        /// Puts gray placeholders in both parameter boxes and wires their focus handlers; the radio
        /// buttons share one handler so any change re-applies the enabled state.
        /// </summary>
        void InitializeLocal()
        {
            comboBoxPagingType.SelectedIndex = 0;
            textBoxPageParameter.Text = "(Example: $pageNumber)";
            textBoxPageParameter.ForeColor = SystemColors.GrayText;
            textBoxPageParameter.Enter += textBox_Enter;
            textBoxPageParameter.Leave += textBox_Leave;

            textBoxNumberOfRecordsParameter.Text = "(Example: $pageSize)";
            textBoxNumberOfRecordsParameter.ForeColor = SystemColors.GrayText;
            textBoxNumberOfRecordsParameter.Enter += textBox_Enter;
            textBoxNumberOfRecordsParameter.Leave += textBox_Leave;

            radioButtonDoNothing.CheckedChanged += radioButton_CheckedChanged;
            radioButtonAddRestParameters.CheckedChanged += radioButton_CheckedChanged;
            radioButtonAddResourceProperties.CheckedChanged += radioButton_CheckedChanged;
        }

        /// <summary>
        /// Returns false only when a required name is empty; name clashes lead to a question but
        /// never block closing.
        /// </summary>
        bool ValidateFormValues()
        {
            switch (this.PaginationUsage)
            {
                case PaginationUsage.DoNothing:
                    return true;
                
                case PaginationUsage.AddRestParams:
                case PaginationUsage.AddResourceProps:
                    Dictionary<string, string> parametersToCheck = new Dictionary<string, string>
                    {
                        {"PageParameter", this.PageParameter}
                    };

                    // Index 1 (Query Parameter) has no page-size input, matching
                    // SetPaginationUsageGroup; for example Query Parameter with page "$p" checks
                    // only PageParameter.
                    if (comboBoxPagingType.SelectedIndex != 1)
                        parametersToCheck["PageSizeParameter"] = this.PageSizeParameter;

                    string errors;
                    if (!ValidateParameters(parametersToCheck, out errors))
                    {
                        InfoBox.InformationBox.Show(errors, "Parameet", InfoBox.InformationBoxIcon.Warning);
                        return false;
                    }

                    // With AddRestParams the names are matched against the endpoint's REST
                    // parameters; with AddResourceProps only the presence of any resource
                    // properties counts.
                    if (!IsUnique(parametersToCheck.Values, this.PaginationUsage == PaginationUsage.AddRestParams, out errors))
                    {
                        // OK sets ReplaceExitingParameters and Cancel leaves it as it was; in both
                        // cases the method goes on to return true.
                        if(InfoBox.InformationBox.Show(errors, "Pagination Setup", InfoBox.InformationBoxIcon.Question, InfoBox.InformationBoxButtons.OKCancel) == InfoBox.InformationBoxResult.OK)
                            ReplaceExitingParameters = true;
                    }
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return true;
        }

        void SetPaginationUsageGroup()
        {
            switch (this.PaginationUsage)
            {
                case PaginationUsage.DoNothing:
                    labelPageParameter.Enabled = false;
                    textBoxPageParameter.Enabled = false;
                    labelPageSizeParameter.Enabled = false;
                    textBoxNumberOfRecordsParameter.Enabled = false;
                    break;
                case PaginationUsage.AddRestParams:
                case PaginationUsage.AddResourceProps:
                    labelPageParameter.Enabled = true;
                    textBoxPageParameter.Enabled = true;
                    // Index 1 disables the page-size input; the PageSizeParameter getter then
                    // returns empty.
                    labelPageSizeParameter.Enabled = comboBoxPagingType.SelectedIndex != 1;
                    textBoxNumberOfRecordsParameter.Enabled = comboBoxPagingType.SelectedIndex != 1;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Indices 1 and 2 share a label and the default name "page"; assigning the name text fires
        /// TextChanged, which rebuilds the expression.
        /// </summary>
        void SetExpressionGroup()
        {
            switch (comboBoxPagingType.SelectedIndex)
            {
                case 0:
                    labelPageOrValueUrl.Text = "Page Url:";
                    textBoxPageUpdateExpression.Text = "nextPageUrl";
                    labelNotes.Text = "Each page returned by REST endpoint is searched for occurrences like this. New url will be assigned each time when found.";
                    break;
                case 1:
                case 2:
                    labelPageOrValueUrl.Text = "Link to next:";
                    textBoxPageUpdateExpression.Text = "page";
                    labelNotes.Text = "Per page, New [rel]:next has to be modified to make pagination work.";
                    break;
                case 3:
                    labelPageOrValueUrl.Text = "Match to keep:";
                    textBoxPageUpdateExpression.Text = "pageToken";
                    labelNotes.Text = string.Empty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Still needed when the assigned name equals the current one, e.g. switching from
            // index 1 to 2, because TextChanged does not fire then.
            UpdateExpression();
        }

        void UpdateExpression()
        {
            // Doubled braces in the format give literal braces; the fragment from
            // ConvertToExpression goes in right after "resource".
            textBoxExpression.Text = string.Format("(ICollection<string>)JSONPath.JsonPath(Read(endpoint, resource{0}), \"$..links[?(@.rel=='next')].href\".Split(new[] {{','}}, StringSplitOptions.RemoveEmptyEntries).ToList(), OutputFormat.ValuesOnly)", ConvertToExpression());
        }

        string ConvertToExpression()
        {
            switch (comboBoxPagingType.SelectedIndex)
            {
                case 0:
                    return ConvertUrlPath();
                case 1:
                    // With name "page" the pattern keeps "?page=", "&page=" or ";page=" in group 1
                    // and replaces the value up to the next &, ; or end with pageNumberStr.
                    return "Regex.Replace(pageUrl, \"([?&;]" + textBoxPageUpdateExpression.Text + "=)[^&;]*?(?=&|;|$)\", match => match.Groups[1] + pageNumberStr, RegexOptions.Compiled)";
                case 2:
                    // Like the query case but matches "/page/" and also stops at a slash, for a
                    // value held in a path segment.
                    return "Regex.Replace(pageUrl, \"(/" + textBoxPageUpdateExpression.Text + "/)[^&;]*?(?=&|;|/|$)\", match => match.Groups[1] + pageNumberStr, RegexOptions.Compiled)";
                case 3:
                    // Picks the first entry whose type is "pageToken" and whose name matches the
                    // entered text; the null-conditional yields null when none matches.
                    return "((JsonData)pageToken).FirstOrDefault(j => j[\"type\"].ToString() == \"pageToken\" && j[\"name\"].ToString() == \"" + textBoxPageUpdateExpression.Text + "\")?[\"value\"].ToString()";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Each dot-separated part adds a deeper recursive step, and every prefix is joined with "
        /// &amp;&amp; ": "data.next" gives "$..data &amp;&amp; $..data..next"; empty text gives
        /// "$..".
        /// </summary>
        string ConvertUrlPath()
        {
            string[] parts = textBoxPageUpdateExpression.Text.Split('.');
            List<string> subParts = new List<string>();
            string jsonPath = "$";
            foreach (string part in parts)
            {
                jsonPath += ".." + part;
                subParts.Add(jsonPath);
            }
            return string.Join(" && ", subParts.ToArray());
        }

        #endregion Form Control Methods

        #region Value Check Methods

        /// <summary>
        /// Adds one "is not defined" line per null or empty value, in dictionary order, and
        /// succeeds only when no line was added.
        /// </summary>
        internal static bool ValidateParameters(Dictionary<string, string> parameters, out string errors)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var parameter in parameters)
            {
                if (string.IsNullOrEmpty(parameter.Value))
                    sb.AppendLine(string.Format("{0} is not defined.", parameter.Key));
            }

            errors = sb.ToString();
            return errors == string.Empty;
        }

        /// <summary>
        /// Succeeds only when no message was built; the clash count picks "it" or "them", e.g. two
        /// existing names give two lines plus "REST will replace them."
        /// </summary>
        bool IsUnique(IEnumerable<string> parameters, bool ofKind, out string errors)
        {
            int existingParamCount = 0;

            StringBuilder sb = new StringBuilder();
            if (ofKind)
            {
                foreach (string parameter in parameters)
                {
                    // Exact, case-sensitive name match.
                    if (endpointReadRestParameters.Any(g => g.Name == parameter))
                    {
                        sb.AppendLine(string.Format("A REST Parameter \'{0}\' already exists in the Resource.", parameter));
                        existingParamCount++;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(orgResourceProperties))
            {
                // Any non-empty resource properties string counts as one clash, whatever it holds.
                sb.AppendLine("Resource already has Resource Properties.");
                existingParamCount++;
            }

            if (existingParamCount > 0)
                sb.AppendLine("REST will replace " + (existingParamCount == 1 ? "it" : "them") + ".");

            errors = sb.ToString();
            return errors == string.Empty;
        }

        #endregion Value Check Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// The components container owns the ToolTip, so disposing it releases that too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the combo box items sets the indices 0 to 3 that every switch on
        /// SelectedIndex relies on. The OK button's click sets DialogResult and calls Close, which
        /// goes through the FormClosing validation. DoNothing starts checked.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
            labelExpression = new Label();
            toolTip = new ToolTip(components);
            comboBoxPagingType = new ComboBox();
            labelPagingType = new Label();
            labelPageOrValueUrl = new Label();
            textBoxPageUpdateExpression = new TextBox();
            textBoxExpression = new TextBox();
            labelNotes = new Label();
            buttonCancel = new Button();
            buttonOK = new Button();
            textBoxPageParameter = new TextBox();
            textBoxNumberOfRecordsParameter = new TextBox();
            groupBoxUsage = new GroupBox();
            flowLayoutPanelUsage = new FlowLayoutPanel();
            radioButtonDoNothing = new RadioButton();
            radioButtonAddRestParameters = new RadioButton();
            radioButtonAddResourceProperties = new RadioButton();
            panelPageParameter = new Panel();
            labelPageParameter = new Label();
            panelPageSizeParameter = new Panel();
            labelPageSizeParameter = new Label();
            groupBoxExpression = new GroupBox();
            flowLayoutPanelExpression = new FlowLayoutPanel();
            panelPageUrl = new Panel();
            panelExpression = new Panel();
            groupBoxUsage.SuspendLayout();
            flowLayoutPanelUsage.SuspendLayout();
            panelPageParameter.SuspendLayout();
            panelPageSizeParameter.SuspendLayout();
            groupBoxExpression.SuspendLayout();
            flowLayoutPanelExpression.SuspendLayout();
            panelPageUrl.SuspendLayout();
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
            labelExpression.Text = "Expression:";
            // 
            // comboBoxPagingType
            // 
            comboBoxPagingType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxPagingType.FormattingEnabled = true;
            comboBoxPagingType.Items.AddRange(new object[] { "Page Url", "Query Parameter", "Path Segment", "Page Token" });
            comboBoxPagingType.Location = new Point(122, 12);
            comboBoxPagingType.Name = "comboBoxPagingType";
            comboBoxPagingType.Size = new Size(189, 21);
            comboBoxPagingType.TabIndex = 1;
            comboBoxPagingType.SelectedIndexChanged += comboBoxPagingType_SelectedIndexChanged;
            // 
            // labelPagingType
            // 
            labelPagingType.AutoSize = true;
            labelPagingType.Location = new Point(13, 16);
            labelPagingType.Margin = new Padding(4, 0, 4, 0);
            labelPagingType.Name = "labelPagingType";
            labelPagingType.Size = new Size(72, 13);
            labelPagingType.TabIndex = 0;
            labelPagingType.Text = "Paging Type:";
            // 
            // labelPageOrValueUrl
            // 
            labelPageOrValueUrl.AutoSize = true;
            labelPageOrValueUrl.Location = new Point(5, 6);
            labelPageOrValueUrl.Margin = new Padding(4, 0, 4, 0);
            labelPageOrValueUrl.Name = "labelPageOrValueUrl";
            labelPageOrValueUrl.Size = new Size(99, 13);
            labelPageOrValueUrl.TabIndex = 0;
            labelPageOrValueUrl.Text = "Page Url:";
            // 
            // textBoxPageUpdateExpression
            // 
            textBoxPageUpdateExpression.Location = new Point(128, 3);
            textBoxPageUpdateExpression.Name = "textBoxPageUpdateExpression";
            textBoxPageUpdateExpression.Size = new Size(200, 21);
            textBoxPageUpdateExpression.TabIndex = 1;
            textBoxPageUpdateExpression.TextChanged += textBoxPageUpdateExpression_TextChanged;
            // 
            // textBoxExpression
            // 
            textBoxExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxExpression.Location = new Point(111, 3);
            textBoxExpression.Name = "textBoxExpression";
            textBoxExpression.ReadOnly = true;
            textBoxExpression.Size = new Size(456, 21);
            textBoxExpression.TabIndex = 1;
            // 
            // labelNotes
            // 
            labelNotes.AutoSize = true;
            labelNotes.BackColor = SystemColors.Info;
            labelNotes.Location = new Point(2, 62);
            labelNotes.Margin = new Padding(2, 4, 0, 0);
            labelNotes.MaximumSize = new Size(600, 0);
            labelNotes.Name = "labelNotes";
            labelNotes.Size = new Size(74, 13);
            labelNotes.TabIndex = 2;
            labelNotes.Text = "Notes";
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
            buttonCancel.Text = "Cancel";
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
            buttonOK.Text = "OK";
            buttonOK.Click += (sender, e) =>
            {
                DialogResult = DialogResult.OK;
                Close();
            };
            // 
            // textBoxPageParameter
            // 
            textBoxPageParameter.Location = new Point(117, 3);
            textBoxPageParameter.Name = "textBoxPageParameter";
            textBoxPageParameter.Size = new Size(210, 21);
            textBoxPageParameter.TabIndex = 1;
            // 
            // textBoxNumberOfRecordsParameter
            // 
            textBoxNumberOfRecordsParameter.Location = new Point(117, 3);
            textBoxNumberOfRecordsParameter.Name = "textBoxNumberOfRecordsParameter";
            textBoxNumberOfRecordsParameter.Size = new Size(210, 21);
            textBoxNumberOfRecordsParameter.TabIndex = 1;
            // 
            // groupBoxUsage
            // 
            groupBoxUsage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxUsage.Controls.Add(flowLayoutPanelUsage);
            groupBoxUsage.Location = new Point(16, 185);
            groupBoxUsage.Name = "groupBoxUsage";
            groupBoxUsage.Size = new Size(582, 154);
            groupBoxUsage.TabIndex = 3;
            groupBoxUsage.TabStop = false;
            groupBoxUsage.Text = "Pagination Usage";
            // 
            // flowLayoutPanelUsage
            // 
            flowLayoutPanelUsage.Controls.Add(radioButtonDoNothing);
            flowLayoutPanelUsage.Controls.Add(radioButtonAddRestParameters);
            flowLayoutPanelUsage.Controls.Add(radioButtonAddResourceProperties);
            flowLayoutPanelUsage.Controls.Add(panelPageParameter);
            flowLayoutPanelUsage.Controls.Add(panelPageSizeParameter);
            flowLayoutPanelUsage.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelUsage.Location = new Point(7, 21);
            flowLayoutPanelUsage.Margin = new Padding(0);
            flowLayoutPanelUsage.Name = "flowLayoutPanelUsage";
            flowLayoutPanelUsage.Size = new Size(569, 126);
            flowLayoutPanelUsage.TabIndex = 0;
            // 
            // radioButtonDoNothing
            // 
            radioButtonDoNothing.AutoSize = true;
            radioButtonDoNothing.Checked = true;
            radioButtonDoNothing.Location = new Point(3, 3);
            radioButtonDoNothing.Name = "radioButtonDoNothing";
            radioButtonDoNothing.Size = new Size(77, 17);
            radioButtonDoNothing.TabIndex = 0;
            radioButtonDoNothing.TabStop = true;
            radioButtonDoNothing.Text = "Do nothing";
            radioButtonDoNothing.UseVisualStyleBackColor = true;
            // 
            // radioButtonAddRestParameters
            // 
            radioButtonAddRestParameters.AutoSize = true;
            radioButtonAddRestParameters.Location = new Point(3, 26);
            radioButtonAddRestParameters.Name = "radioButtonAddRestParameters";
            radioButtonAddRestParameters.Size = new Size(213, 17);
            radioButtonAddRestParameters.TabIndex = 1;
            radioButtonAddRestParameters.TabStop = true;
            radioButtonAddRestParameters.Text = "Add REST parameters to the endpoint";
            radioButtonAddRestParameters.UseVisualStyleBackColor = true;
            // 
            // radioButtonAddResourceProperties
            // 
            radioButtonAddResourceProperties.AutoSize = true;
            radioButtonAddResourceProperties.Location = new Point(3, 49);
            radioButtonAddResourceProperties.Name = "radioButtonAddResourceProperties";
            radioButtonAddResourceProperties.Size = new Size(332, 17);
            radioButtonAddResourceProperties.TabIndex = 2;
            radioButtonAddResourceProperties.TabStop = true;
            radioButtonAddResourceProperties.Text = "Add resource properties to the resource";
            radioButtonAddResourceProperties.UseVisualStyleBackColor = true;
            // 
            // panelPageParameter
            // 
            panelPageParameter.Controls.Add(labelPageParameter);
            panelPageParameter.Controls.Add(textBoxPageParameter);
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
            labelPageParameter.Text = "Page parameter:";
            // 
            // panelPageSizeParameter
            // 
            panelPageSizeParameter.Controls.Add(labelPageSizeParameter);
            panelPageSizeParameter.Controls.Add(textBoxNumberOfRecordsParameter);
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
            labelPageSizeParameter.Text = "Page size parameter:";
            // 
            // groupBoxExpression
            // 
            groupBoxExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxExpression.Controls.Add(flowLayoutPanelExpression);
            groupBoxExpression.Location = new Point(16, 50);
            groupBoxExpression.Name = "groupBoxExpression";
            groupBoxExpression.Size = new Size(582, 120);
            groupBoxExpression.TabIndex = 2;
            groupBoxExpression.TabStop = false;
            groupBoxExpression.Text = "Expression";
            // 
            // flowLayoutPanelExpression
            // 
            flowLayoutPanelExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanelExpression.Controls.Add(panelPageUrl);
            flowLayoutPanelExpression.Controls.Add(panelExpression);
            flowLayoutPanelExpression.Controls.Add(labelNotes);
            flowLayoutPanelExpression.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelExpression.Location = new Point(6, 20);
            flowLayoutPanelExpression.Name = "flowLayoutPanelExpression";
            flowLayoutPanelExpression.Size = new Size(570, 92);
            flowLayoutPanelExpression.TabIndex = 0;
            // 
            // panelPageUrl
            // 
            panelPageUrl.Controls.Add(labelPageOrValueUrl);
            panelPageUrl.Controls.Add(textBoxPageUpdateExpression);
            panelPageUrl.Location = new Point(0, 0);
            panelPageUrl.Margin = new Padding(0);
            panelPageUrl.Name = "panelPageUrl";
            panelPageUrl.Size = new Size(570, 27);
            panelPageUrl.TabIndex = 0;
            // 
            // panelExpression
            // 
            panelExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelExpression.Controls.Add(labelExpression);
            panelExpression.Controls.Add(textBoxExpression);
            panelExpression.Location = new Point(0, 31);
            panelExpression.Margin = new Padding(0, 4, 0, 0);
            panelExpression.Name = "panelExpression";
            panelExpression.Size = new Size(570, 27);
            panelExpression.TabIndex = 1;
            // 
            // PaginationSetupForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(607, 384);
            Controls.Add(groupBoxExpression);
            Controls.Add(groupBoxUsage);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOK);
            Controls.Add(labelPagingType);
            Controls.Add(comboBoxPagingType);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Margin = new Padding(4);
            MaximizeBox = false;
            MaximumSize = new Size(800, 423);
            MinimizeBox = false;
            MinimumSize = new Size(623, 423);
            Name = "PaginationSetupForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Pagination Setup";
            FormClosing += PaginationSetupForm_FormClosing;
            groupBoxUsage.ResumeLayout(false);
            flowLayoutPanelUsage.ResumeLayout(false);
            flowLayoutPanelUsage.PerformLayout();
            panelPageParameter.ResumeLayout(false);
            panelPageParameter.PerformLayout();
            panelPageSizeParameter.ResumeLayout(false);
            panelPageSizeParameter.PerformLayout();
            groupBoxExpression.ResumeLayout(false);
            flowLayoutPanelExpression.ResumeLayout(false);
            flowLayoutPanelExpression.PerformLayout();
            panelPageUrl.ResumeLayout(false);
            panelPageUrl.PerformLayout();
            panelExpression.ResumeLayout(false);
            panelExpression.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}

/*
 * Edits one RestParameter on a configuration page. The DataObject setter takes the parameter,
 * DisplayData copies its fields into the controls, and ApplyEdits writes them back. All fields
 * except name and type pass through CompactTextValue on the way back. On load, the three
 * expression boxes get extra variable names, chosen by which enclosing pages the Mediator reports.
 * Choosing the File type shows the file name and MIME type rows, and the XML button lets the user
 * edit the whole parameter as XML.
 */
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace WelreRio.SqlServer.SSIS
{
    public class RestParameterPage : BaseRestConfigurationPage
    {
        private RestParameter _restParameter;

        private IContainer components;
        private Label lblMimeType;
        private Label lblFileName;
        private Label lblDocumentation;
        private ExpressionTextBox txtParameterValue;
        private Label lblParameterValue;
        private TextBox txtParameterName;
        private Label lblParameterName;
        private Label lblDefaultValue;
        private ComboBox cboParameterType;
        private Label lblParameterType;
        private TextBox txtDefaultValue;
        private ExpressionTextBox txtFileName;
        private ExpressionTextBox txtMimeType;
        private RichTextBox textDocumentation;
        private Button btnXmlEdit;

        public RestParameterPage()
        {
            InitializeComponent();

            // Binding to the enum values makes each item a RestParameterType, so SelectedItem can
            // be cast straight back in ApplyEdits and in the change handler.
            cboParameterType.DataSource = Enum.GetValues(typeof(RestParameterType));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UpdateContextAwareVariables();
        }

        /// <summary>
        /// Updates custom expression editors to include context specific variables.
        /// </summary>
        void UpdateContextAwareVariables()
        {
            // Each matching context adds its variables; with no match the boxes get an empty
            // array, not null.
            var list = new List<string>();

            if (Mediator.IsWithinAuthenticationWithTokenContext())
            {
                list.Add("@[User::XRestResponse]");
            }

            if (Mediator.IsWithinContext(typeof(ActionEndpointPage)))
            {
                list.Add("@[User::XRestActionStatusCode]");
                list.Add("@[User::XRestActionStatusText]");
            }

            if (Mediator.IsWithinContext(typeof(GetPage)))
            {
                list.Add("@[User::XRestGetTotalCount]");
                list.Add("@[User::XRestGetPageToken]");
            }

            // The same array is handed to all three expression boxes.
            string[] variables = list.ToArray();
            txtParameterValue.ContextSpecificVariables = variables;
            txtFileName.ContextSpecificVariables = variables;
            txtMimeType.ContextSpecificVariables = variables;
        }

        public override object DataObject
        {
            get
            {
                return _restParameter;
            }
            set
            {
                _restParameter = (RestParameter)value;
            }
        }

        public override void DisplayData()
        {
            txtParameterName.Text = _restParameter.Name;
            txtParameterValue.Text = _restParameter.Value;
            txtDefaultValue.Text = _restParameter.Default;
            // Setting SelectedItem raises SelectedIndexChanged when the index changes, which shows
            // or hides the file name and MIME type rows for this parameter's type.
            cboParameterType.SelectedItem = _restParameter.Type;
            textDocumentation.Text = _restParameter.Documentation;
            txtFileName.Text = _restParameter.FileName;
            txtMimeType.Text = _restParameter.MimeType;
        }

        public override void ApplyEdits()
        {
            // Name and Type are stored as they are; every other text field goes through
            // CompactTextValue.
            _restParameter.Name = txtParameterName.Text;
            _restParameter.Value = CompactTextValue(txtParameterValue.Text);
            _restParameter.Default = CompactTextValue(txtDefaultValue.Text);
            _restParameter.Type = (RestParameterType)cboParameterType.SelectedItem;
            _restParameter.Documentation = CompactTextValue(textDocumentation.Text);
            _restParameter.FileName = CompactTextValue(txtFileName.Text);
            _restParameter.MimeType = CompactTextValue(txtMimeType.Text);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return txtParameterName;
        }

        private void btnXmlEdit_Click(object sender, EventArgs e)
        {
            // Pending control values are written first so the XML editor sees them; otherwise
            // typed changes would be overwritten when DisplayData reloads the controls.
            ApplyEdits();

            var editor = new ConfigElementXmlEditByUser<RestParameter>
            {
                RootElementToRename = "Parameter",
                RootElementNewName = "Name",
            };

            // The controls are refreshed only when EditObjectAsXml returns true.
            if (editor.EditObjectAsXml(_restParameter, "Name"))
            {
                DisplayData();
            }
        }

        private void cboParameterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only File shows the file rows; hidden boxes keep their text and ApplyEdits still
            // stores it.
            bool custom = (RestParameterType)cboParameterType.SelectedItem == RestParameterType.File;

            lblFileName.Visible =
            lblMimeType.Visible =
            txtFileName.Visible =
            txtMimeType.Visible = custom;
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
        /// Designer layout; the type combo's change handler and the XML button's click handler are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMimeType = new Label();
            this.lblFileName = new Label();
            this.lblDocumentation = new Label();
            this.txtParameterValue = new ExpressionTextBox();
            this.lblParameterValue = new Label();
            this.txtParameterName = new TextBox();
            this.lblParameterName = new Label();
            this.lblDefaultValue = new Label();
            this.cboParameterType = new ComboBox();
            this.lblParameterType = new Label();
            this.txtDefaultValue = new TextBox();
            this.txtFileName = new ExpressionTextBox();
            this.txtMimeType = new ExpressionTextBox();
            this.textDocumentation = new RichTextBox();
            this.btnXmlEdit = new Button();
            this.SuspendLayout();
            // 
            // lblMimeType
            // 
            this.lblMimeType.AutoSize = true;
            this.lblMimeType.Location = new Point(6, 203);
            this.lblMimeType.Name = "lblMimeType";
            this.lblMimeType.Size = new Size(58, 13);
            this.lblMimeType.TabIndex = 36;
            this.lblMimeType.Text = "Mime type:";
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new Point(6, 174);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new Size(52, 13);
            this.lblFileName.TabIndex = 34;
            this.lblFileName.Text = "File name:";
            // 
            // lblDocumentation
            // 
            this.lblDocumentation.AutoSize = true;
            this.lblDocumentation.Location = new Point(6, 119);
            this.lblDocumentation.Name = "lblDocumentation";
            this.lblDocumentation.Size = new Size(29, 13);
            this.lblDocumentation.TabIndex = 30;
            this.lblDocumentation.Text = "Docs:";
            // 
            // txtParameterValue
            // 
            this.txtParameterValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtParameterValue.Location = new Point(93, 32);
            this.txtParameterValue.Name = "txtParameterValue";
            this.txtParameterValue.Size = new Size(494, 20);
            this.txtParameterValue.TabIndex = 1;
            // 
            // lblParameterValue
            // 
            this.lblParameterValue.AutoSize = true;
            this.lblParameterValue.Location = new Point(6, 35);
            this.lblParameterValue.Name = "lblParameterValue";
            this.lblParameterValue.Size = new Size(34, 13);
            this.lblParameterValue.TabIndex = 28;
            this.lblParameterValue.Text = "Value:";
            // 
            // txtParameterName
            // 
            this.txtParameterName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtParameterName.Location = new Point(93, 6);
            this.txtParameterName.Name = "txtParameterName";
            this.txtParameterName.Size = new Size(494, 20);
            this.txtParameterName.TabIndex = 0;
            // 
            // lblParameterName
            // 
            this.lblParameterName.AutoSize = true;
            this.lblParameterName.Location = new Point(6, 9);
            this.lblParameterName.Name = "lblParameterName";
            this.lblParameterName.Size = new Size(35, 13);
            this.lblParameterName.TabIndex = 25;
            this.lblParameterName.Text = "Name:";
            // 
            // lblDefaultValue
            // 
            this.lblDefaultValue.AutoSize = true;
            this.lblDefaultValue.Location = new Point(6, 63);
            this.lblDefaultValue.Name = "lblDefaultValue";
            this.lblDefaultValue.Size = new Size(71, 13);
            this.lblDefaultValue.TabIndex = 32;
            this.lblDefaultValue.Text = "Default value:";
            // 
            // cboParameterType
            // 
            this.cboParameterType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboParameterType.FormattingEnabled = true;
            this.cboParameterType.ItemHeight = 13;
            this.cboParameterType.Location = new Point(93, 89);
            this.cboParameterType.Name = "cboParameterType";
            this.cboParameterType.Size = new Size(137, 21);
            this.cboParameterType.TabIndex = 3;
            this.cboParameterType.SelectedIndexChanged += new EventHandler(this.cboParameterType_SelectedIndexChanged);
            // 
            // lblParameterType
            // 
            this.lblParameterType.AutoSize = true;
            this.lblParameterType.Location = new Point(6, 93);
            this.lblParameterType.Name = "lblParameterType";
            this.lblParameterType.Size = new Size(31, 13);
            this.lblParameterType.TabIndex = 37;
            this.lblParameterType.Text = "Type:";
            // 
            // txtDefaultValue
            // 
            this.txtDefaultValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtDefaultValue.Location = new Point(93, 60);
            this.txtDefaultValue.Name = "txtDefaultValue";
            this.txtDefaultValue.Size = new Size(494, 20);
            this.txtDefaultValue.TabIndex = 2;
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtFileName.Location = new Point(93, 173);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new Size(494, 20);
            this.txtFileName.TabIndex = 5;
            // 
            // txtMimeType
            // 
            this.txtMimeType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtMimeType.Location = new Point(93, 199);
            this.txtMimeType.Name = "txtMimeType";
            this.txtMimeType.Size = new Size(494, 20);
            this.txtMimeType.TabIndex = 6;
            // 
            // textDocumentation
            // 
            this.textDocumentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textDocumentation.Location = new Point(93, 119);
            this.textDocumentation.Name = "textDocumentation";
            this.textDocumentation.Size = new Size(494, 49);
            this.textDocumentation.TabIndex = 4;
            this.textDocumentation.Text = "";
            // 
            // btnXmlEdit
            // 
            this.btnXmlEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnXmlEdit.Image = Properties.Resources.xml_16x16;
            this.btnXmlEdit.Location = new Point(6, 236);
            this.btnXmlEdit.Name = "btnXmlEdit";
            this.btnXmlEdit.Size = new Size(24, 24);
            this.btnXmlEdit.TabIndex = 38;
            this.btnXmlEdit.UseVisualStyleBackColor = true;
            this.btnXmlEdit.Click += new EventHandler(this.btnXmlEdit_Click);
            // 
            // RestParameterPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnXmlEdit);
            this.Controls.Add(this.textDocumentation);
            this.Controls.Add(this.txtMimeType);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.txtDefaultValue);
            this.Controls.Add(this.cboParameterType);
            this.Controls.Add(this.lblParameterType);
            this.Controls.Add(this.lblMimeType);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.lblDefaultValue);
            this.Controls.Add(this.lblDocumentation);
            this.Controls.Add(this.txtParameterValue);
            this.Controls.Add(this.lblParameterValue);
            this.Controls.Add(this.txtParameterName);
            this.Controls.Add(this.lblParameterName);
            this.Name = "RestParameterPage";
            this.Size = new Size(600, 263);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

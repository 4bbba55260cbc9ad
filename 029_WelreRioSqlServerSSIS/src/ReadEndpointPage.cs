/*
 * Edits one Read element of a REST resource configuration. The host sets DataObject with the Read,
 * the resource's field list and the resource. DisplayData then copies the Read's values into the
 * controls, and ApplyEdits writes them back through CompactTextValue. The XML and test buttons
 * call ApplyEdits first, so their dialogs see the current control values. The link labels pass the
 * same Read object to the mediator for the parameter, user and iterator pages.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.Rest.Configuration;
    using WelreRio.SSISPlus;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public class ReadEndpointPage : BaseRestConfigurationPage
    {
        private IContainer components;
        private Label label10;
        private GroupBox gbEndpoint;
        private Label lblMethod;
        private ComboBox cbMethod;
        private Label lblUrl;
        private ExpressionTextBox txtUrl;
        private Label lblParameters;
        private Label lblReadResult;
        private LinkLabel linkLabelParameters;
        private ExpressionTextBox txtReadResult;
        private RichTextBox txtDocumentation;
        /// <summary>
        /// Holds the reference passed in through DataObject, so DisplayData, ApplyEdits and the
        /// mediator pages all change the caller's object rather than a copy.
        /// </summary>
        private WelreRio.Rest.Configuration.Read _readConfig;
        /// <summary>
        /// The names of these fields become the result box's field suggestions each time DataObject
        /// is set.
        /// </summary>
        private List<WelreRio.Rest.Configuration.Field> _resourceFieldsAll;
        private LinkLabel linkLabelIterator;
        private Label lblHTTPUser;
        private LinkLabel linkLabelUser;
        private Label lbl;
        private TextBox txtPrefix;
        private Label label1;
        private TextBox txtLabel;
        private Label label3;
        private Button btnTest;
        private Button btnXmlDialog;
        /// <summary>
        /// Passed to the iterator page together with the Read, which is separate from the resource
        /// that GetParentResource fetches for the test form.
        /// </summary>
        private WelreRio.Rest.Configuration.Resource _resource;

        public ReadEndpointPage()
        {
            InitializeComponent();

            // DisplayData falls back to index 0 when the Read has no method. ApplyEdits clears
            // MethodSpecified when GetValueOrNull returns null for the selected item.
            cbMethod.DataSource = NullableComboBoxHelper.GetNullableEnumArray(typeof(methodType));

            SetSyntaxBoxSuggestedVariablesTokens();

            SetControlToolTip(btnTest, Resources.EditConfigElementXml_ToolTip);
        }

        private void SetSyntaxBoxSuggestedVariablesTokens()
        {
            // Each expression box is offered only its own context variable as a suggestion.
            txtUrl.ContextSpecificVariables = new[] { "@Url" };
            txtReadResult.ContextSpecificVariables = new[] { "@Resource[@Result]" };
        }

        /// <summary>
        /// Lets DataObject carry three values as one object; the getter builds a new wrapper on
        /// each call around the same three references.
        /// </summary>
        public class EndpointExtended
        {
            public Read EndpointRead;
            public List<Field> AllResourceFields;
            public Resource Resource;
        }

        public override object DataObject
        {
            get
            {
                return new EndpointExtended
                {
                    EndpointRead = _readConfig,
                    AllResourceFields  = _resourceFieldsAll,
                    Resource = _resource
                };
            }
            set
            {
                // Any other object type makes this cast throw, and a null AllResourceFields makes
                // the Select below throw.
                var extended = (EndpointExtended)value;

                _readConfig = extended.EndpointRead;
                _resourceFieldsAll = extended.AllResourceFields;
                _resource = extended.Resource;

                txtReadResult.Fields = _resourceFieldsAll.Select(a => a.Name).ToList();
            }
        }

        public override void DisplayData()
        {
            txtPrefix.Text = _readConfig.Id;
            txtLabel.Text = _readConfig.Label;

            // When MethodSpecified is false, the stored Method is ignored and the first combo item
            // is shown.
            if (_readConfig.MethodSpecified)
                cbMethod.SelectedItem = _readConfig.Method;
            else
                cbMethod.SelectedIndex = 0;

            txtUrl.Text = _readConfig.Url;

            txtReadResult.Text = _readConfig.Result;
            txtDocumentation.Text = _readConfig.Documentation;
            linkLabelParameters.Text = GetTextForLinkToArrayPage(_readConfig.Parameters, null);

            linkLabelUser.Text = GetTextForLinkToArrayPage(_readConfig.User, null);

            // An empty Iterator is set to null before the link text is built. Clicking the
            // iterator link creates a new Iterator if it is still null.
            if (_readConfig.Iterator.IsEmpty())
                _readConfig.Iterator = null;
            linkLabelIterator.Text = GetTextForLinkToObjectPage(_readConfig.Iterator);
        }

        public override void ApplyEdits()
        {
            _readConfig.Id = CompactTextValue(txtPrefix.Text);
            _readConfig.Label = CompactTextValue(txtLabel.Text);

            // For example, picking a method stores it and sets MethodSpecified to true. A
            // selection that maps to null only sets MethodSpecified to false and leaves the old
            // Method value in place.
            var method = NullableComboBoxHelper.GetValueOrNull(cbMethod.SelectedItem);
            if (method == null)
                _readConfig.MethodSpecified = false;
            else
            {
                _readConfig.MethodSpecified = true;
                _readConfig.Method = (methodType)method;
            }
            _readConfig.Url = CompactTextValue(txtUrl.Text);

            _readConfig.Result = CompactTextValue(txtReadResult.Text);
            _readConfig.Documentation = CompactTextValue(txtDocumentation.Text);
        }

        private void linkLabelUserParameters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowUserParametersList(_readConfig);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return txtPrefix;
        }

        private void btnXmlDialog_Click(object sender, EventArgs e)
        {
            // Without this, edits made in the controls since DisplayData would be missing from the
            // XML; after a confirmed edit, DisplayData reloads the controls from the changed Read.
            ApplyEdits();

            var editor = new ConfigElementXmlEditByUser<Read>();
            if (editor.EditObjectAsXml(_readConfig, Resources.EditConfigElementXml_PromptMessage))
                DisplayData();
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // The test form receives _readConfig directly, so the control values must be written
            // into it before the form opens.
            ApplyEdits();

            using (var form = new RestActionTestForm())
            {
                form.EmbeddedConfiguration = Mediator.ConfigurationXml;
                form.ReadConfig = _readConfig;
                // The resource name comes from the ResourcePage's object through the mediator, not
                // from the _resource field.
                form.ResourceName = GetParentResource().Name;

                form.ShowDialog(ParentForm);
            }
        }

        private Resource GetParentResource()
        {
            // The cast throws if the mediator returns an object of another type.
            return (Resource)Mediator.GetParentObjectByPageType(typeof(ResourcePage));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label10 = new System.Windows.Forms.Label();
            this.gbEndpoint = new System.Windows.Forms.GroupBox();
            this.lbl = new System.Windows.Forms.Label();
            this.linkLabelIterator = new System.Windows.Forms.LinkLabel();
            this.linkLabelUser = new System.Windows.Forms.LinkLabel();
            this.lblHTTPUser = new System.Windows.Forms.Label();
            this.lblMethod = new System.Windows.Forms.Label();
            this.cbMethod = new System.Windows.Forms.ComboBox();
            this.lblUrl = new System.Windows.Forms.Label();
            this.txtUrl = new ExpressionTextBox();
            this.lblParameters = new System.Windows.Forms.Label();
            this.lblReadResult = new System.Windows.Forms.Label();
            this.linkLabelParameters = new System.Windows.Forms.LinkLabel();
            this.txtReadResult = new ExpressionTextBox();
            this.txtDocumentation = new System.Windows.Forms.RichTextBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtLabel = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnXmlDialog = new System.Windows.Forms.Button();
            this.gbEndpoint.SuspendLayout();
            this.SuspendLayout();
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 247);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(29, 13);
            this.label10.TabIndex = 5;
            this.label10.Text = "Docs";
            // 
            // gbEndpoint
            // 
            this.gbEndpoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbEndpoint.Controls.Add(this.lbl);
            this.gbEndpoint.Controls.Add(this.linkLabelIterator);
            this.gbEndpoint.Controls.Add(this.linkLabelUser);
            this.gbEndpoint.Controls.Add(this.lblHTTPUser);
            this.gbEndpoint.Controls.Add(this.lblMethod);
            this.gbEndpoint.Controls.Add(this.cbMethod);
            this.gbEndpoint.Controls.Add(this.lblUrl);
            this.gbEndpoint.Controls.Add(this.txtUrl);
            this.gbEndpoint.Controls.Add(this.lblParameters);
            this.gbEndpoint.Controls.Add(this.lblReadResult);
            this.gbEndpoint.Controls.Add(this.linkLabelParameters);
            this.gbEndpoint.Controls.Add(this.txtReadResult);
            this.gbEndpoint.Location = new System.Drawing.Point(6, 65);
            this.gbEndpoint.Name = "gbEndpoint";
            this.gbEndpoint.Size = new System.Drawing.Size(543, 173);
            this.gbEndpoint.TabIndex = 4;
            this.gbEndpoint.TabStop = false;
            this.gbEndpoint.Text = "Search";
            // 
            // lbl
            // 
            this.lbl.AutoSize = true;
            this.lbl.Location = new System.Drawing.Point(9, 148);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(57, 13);
            this.lbl.TabIndex = 11;
            this.lbl.Text = "Extraction";
            // 
            // linkLabelIterator
            // 
            this.linkLabelIterator.AutoSize = true;
            this.linkLabelIterator.Location = new System.Drawing.Point(96, 147);
            this.linkLabelIterator.Name = "linkLabelIterator";
            this.linkLabelIterator.Size = new System.Drawing.Size(41, 13);
            this.linkLabelIterator.TabIndex = 12;
            this.linkLabelIterator.TabStop = true;
            this.linkLabelIterator.Text = "Specify";
            this.linkLabelIterator.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((object a, System.Windows.Forms.LinkLabelLinkClickedEventArgs b) =>
            {
                if (this._readConfig.Iterator == null)
                {
                    this._readConfig.Iterator = new Iterator();
                }
                Mediator.ShowIterator(this._readConfig, this._resource);
            });
            // 
            // linkLabelUser
            // 
            this.linkLabelUser.AutoSize = true;
            this.linkLabelUser.Location = new System.Drawing.Point(97, 92);
            this.linkLabelUser.Name = "linkLabelUser";
            this.linkLabelUser.Size = new System.Drawing.Size(41, 13);
            this.linkLabelUser.TabIndex = 8;
            this.linkLabelUser.TabStop = true;
            this.linkLabelUser.Text = "Specify";
            this.linkLabelUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUserParameters_LinkClicked);
            // 
            // lblHTTPUser
            // 
            this.lblHTTPUser.AutoSize = true;
            this.lblHTTPUser.Location = new System.Drawing.Point(9, 93);
            this.lblHTTPUser.Name = "lblHTTPUser";
            this.lblHTTPUser.Size = new System.Drawing.Size(85, 13);
            this.lblHTTPUser.TabIndex = 7;
            this.lblHTTPUser.Text = "HTTP Connection";
            // 
            // lblMethod
            // 
            this.lblMethod.AutoSize = true;
            this.lblMethod.Location = new System.Drawing.Point(9, 26);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new System.Drawing.Size(43, 13);
            this.lblMethod.TabIndex = 1;
            this.lblMethod.Text = "Method";
            // 
            // cbMethod
            // 
            this.cbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMethod.DropDownWidth = 60;
            this.cbMethod.FormattingEnabled = true;
            this.cbMethod.ItemHeight = 13;
            this.cbMethod.Location = new System.Drawing.Point(96, 23);
            this.cbMethod.Name = "cbMethod";
            this.cbMethod.Size = new System.Drawing.Size(76, 21);
            this.cbMethod.TabIndex = 2;
            // 
            // lblUrl
            // 
            this.lblUrl.AutoSize = true;
            this.lblUrl.Location = new System.Drawing.Point(9, 50);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(29, 13);
            this.lblUrl.TabIndex = 3;
            this.lblUrl.Text = "URL";
            // 
            // txtUrl
            // 
            this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUrl.Location = new System.Drawing.Point(96, 47);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(441, 20);
            this.txtUrl.TabIndex = 4;
            // 
            // lblParameters
            // 
            this.lblParameters.AutoSize = true;
            this.lblParameters.Location = new System.Drawing.Point(9, 122);
            this.lblParameters.Name = "lblParameters";
            this.lblParameters.Size = new System.Drawing.Size(87, 13);
            this.lblParameters.TabIndex = 9;
            this.lblParameters.Text = "Search Parameters";
            // 
            // lblReadResult
            // 
            this.lblReadResult.AutoSize = true;
            this.lblReadResult.Location = new System.Drawing.Point(9, 72);
            this.lblReadResult.Name = "lblReadResult";
            this.lblReadResult.Size = new System.Drawing.Size(60, 13);
            this.lblReadResult.TabIndex = 5;
            this.lblReadResult.Text = "Search Path";
            // 
            // linkLabelParameters
            // 
            this.linkLabelParameters.AutoSize = true;
            this.linkLabelParameters.Location = new System.Drawing.Point(96, 71);
            this.linkLabelParameters.Name = "linkLabelParameters";
            this.linkLabelParameters.Size = new System.Drawing.Size(41, 13);
            this.linkLabelParameters.TabIndex = 6;
            this.linkLabelParameters.TabStop = true;
            this.linkLabelParameters.Text = "Specify";
            this.linkLabelParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler((object a, System.Windows.Forms.LinkLabelLinkClickedEventArgs b) =>
            {
                Mediator.ShowRestParametersList(this._readConfig);
            });
            // 
            // txtReadResult
            // 
            this.txtReadResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReadResult.Location = new System.Drawing.Point(96, 118);
            this.txtReadResult.Name = "txtReadResult";
            this.txtReadResult.RequireTemplateExpression = true;
            this.txtReadResult.ShowInitSampleButton = true;
            this.txtReadResult.Size = new System.Drawing.Size(441, 20);
            this.txtReadResult.TabIndex = 10;
            // 
            // txtDocumentation
            // 
            this.txtDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDocumentation.Location = new System.Drawing.Point(65, 244);
            this.txtDocumentation.Name = "txtDocumentation";
            this.txtDocumentation.Size = new System.Drawing.Size(484, 49);
            this.txtDocumentation.TabIndex = 6;
            this.txtDocumentation.Text = "";
            // 
            // txtPrefix
            // 
            this.txtPrefix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPrefix.Location = new System.Drawing.Point(102, 11);
            this.txtPrefix.Name = "txtPrefix";
            this.txtPrefix.Size = new System.Drawing.Size(447, 20);
            this.txtPrefix.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Tag Prefix";
            // 
            // txtLabel
            // 
            this.txtLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLabel.Location = new System.Drawing.Point(102, 37);
            this.txtLabel.Name = "txtLabel";
            this.txtLabel.Size = new System.Drawing.Size(447, 20);
            this.txtLabel.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Display Label";
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTest.Image = ((System.Drawing.Image)(Properties.Resources.lab_16x16));
            this.btnTest.Location = new System.Drawing.Point(6, 301);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(24, 24);
            this.btnTest.TabIndex = 46;
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnXmlDialog
            // 
            this.btnXmlDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnXmlDialog.Image = ((System.Drawing.Image)(Properties.Resources.xml_16x16));
            this.btnXmlDialog.Location = new System.Drawing.Point(36, 301);
            this.btnXmlDialog.Name = "btnXmlDialog";
            this.btnXmlDialog.Size = new System.Drawing.Size(24, 24);
            this.btnXmlDialog.TabIndex = 47;
            this.btnXmlDialog.UseVisualStyleBackColor = true;
            this.btnXmlDialog.Click += new System.EventHandler(this.btnXmlDialog_Click);
            // 
            // ReadEndpointPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnXmlDialog);
            this.Controls.Add(this.txtLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPrefix);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtDocumentation);
            this.Controls.Add(this.gbEndpoint);
            this.Controls.Add(this.label10);
            this.Name = "ReadEndpointPage";
            this.Size = new System.Drawing.Size(563, 328);
            this.gbEndpoint.ResumeLayout(false);
            this.gbEndpoint.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

/*
 * Edits the token-request part of a REST connection configuration: request method, endpoint URL,
 * result location, documentation, and links to the parameter, authorization and refresh sub-pages.
 * DataObject must hold a TokenAuthentication before DisplayData or ApplyEdits runs, because both
 * dereference it without a check. DisplayData copies the object's values into the controls and
 * ApplyEdits copies them back. The link handlers pass sub-objects to Mediator and create them when
 * they are missing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.UI;

namespace WelreRio.SqlServer.SSIS
{
    public class TokenPage : BaseRestConfigurationPage
    {
        /// <summary>
        /// Object being edited; it stays null until DataObject is assigned.
        /// </summary>
        TokenAuthentication _token;

        public TokenPage()
        {
            InitializeComponent();
            
            // The items are methodType values, so ApplyEdits can cast SelectedItem straight back
            // to the enum.
            cbRequestMethod.DataSource = Enum.GetValues(typeof(methodType));

            SetupContextVariables();
        }

        void SetupContextVariables()
        {
            tbEndpointUrl.ContextSpecificVariables = new string[] { Constants.variable_App_InstancePath };
            tbResultLocation.ContextSpecificVariables = new string[] { 
                Constants.variable_Response_All, Constants.variable_App_InstancePath };
        }

        public override object DataObject
        {
            get { return _token; }
            set { _token = (TokenAuthentication)value; }
        }

        public override void DisplayData()
        {
            tbEndpointUrl.Text = _token.Url;
            cbRequestMethod.SelectedItem = _token.Method;
            tbResultLocation.Text = _token.Result;
            rtbDocumentation.Text = _token.Documentation;
            lnkReqParams.Text = GetTextForLinkToArrayPage(_token.Parameters, null);

            // An empty authorization block is set to null before the link text is built from it.
            // Clicking the link later creates a fresh one through GetOrCreateAuthorized.
            if (_token.Authorized.IsEmpty())
                _token.Authorized = null;
            lnkAuthorization.Text = GetTextForLinkToObjectPage(_token.Authorized);

            // Same treatment for the refresh block, which GetOrCreateTokenRefresh recreates on
            // demand.
            if (_token.Refresh.IsEmpty())
                _token.Refresh = null;
            lnkAuthRefresh.Text = GetTextForLinkToObjectPage(_token.Refresh);
        }

        public override void ApplyEdits()
        {
            _token.Url = tbEndpointUrl.Text;
            _token.Method = (methodType)cbRequestMethod.SelectedItem;
            // The method counts as specified only when its underlying enum value is non-zero. The
            // enum member with value 0 leaves MethodSpecified false.
            _token.MethodSpecified = (uint)(methodType)_token.Method != 0;
            _token.Result = tbResultLocation.Text;
            _token.Documentation = CompactTextValue(rtbDocumentation.Text);
        }

        public override void ValidateContent(BaseRestConfigurationPage.ValidationContext context)
        {
            // Required fields are checked only when the token holds something, so an unused token
            // section passes validation.
            if (!_token.IsEmpty())
            {
                ValidateRequiredField(lblEndpointURL.Text, tbEndpointUrl.Text);
                ValidateRequiredField(lblResultLocation.Text, tbResultLocation.Text);
            }
        }

        private void lnkAuthRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) 
        {
            Mediator.ShowRefreshToken(_token.GetOrCreateTokenRefresh());
        }

        private void lnkAuthorization_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowAuthorizedHandling(_token.GetOrCreateAuthorized());
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return tbEndpointUrl;
        }

        private void bEditXml_Click(object sender, EventArgs e)
        {
            // Pending control edits go into the object first, so the XML editor starts from what
            // the user sees. DisplayData then refreshes the controls only if the XML edit is
            // accepted.
            ApplyEdits();

            ConfigElementXmlEditByUser<TokenAuthentication> xmlEdit = new ConfigElementXmlEditByUser<TokenAuthentication>();
            if (xmlEdit.EditObjectAsXml(_token, "Restconnection:Token"))
            {
                // Update the view.
                DisplayData();
            }
        }

        private void bClearToken_Click(object sender, EventArgs e)
        {
            DeleteDataObjectAndGoBack();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblDocumentation = new System.Windows.Forms.Label();
            this.lnkAuthorization = new System.Windows.Forms.LinkLabel();
            this.lblAuthorization = new System.Windows.Forms.Label();
            this.lnkAuthRefresh = new System.Windows.Forms.LinkLabel();
            this.tbResultLocation = new ExpressionTextBox();
            this.lnkReqParams = new System.Windows.Forms.LinkLabel();
            this.cbRequestMethod = new System.Windows.Forms.ComboBox();
            this.tbEndpointUrl = new ExpressionTextBox();
            this.lblAuthRefresh = new System.Windows.Forms.Label();
            this.lblReqParams = new System.Windows.Forms.Label();
            this.lblRequestMethod = new System.Windows.Forms.Label();
            this.lblEndpointURL = new System.Windows.Forms.Label();
            this.lblResultLocation = new System.Windows.Forms.Label();
            this.gbRequest = new System.Windows.Forms.GroupBox();
            this.rtbDocumentation = new System.Windows.Forms.RichTextBox();
            this.bEditXml = new System.Windows.Forms.Button();
            this.bClearToken = new System.Windows.Forms.Button();
            this.gbRequest.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDocumentation
            // 
            this.lblDocumentation.AutoSize = true;
            this.lblDocumentation.Location = new System.Drawing.Point(6, 193);
            this.lblDocumentation.Name = "lblDocumentation";
            this.lblDocumentation.Size = new System.Drawing.Size(29, 13);
            this.lblDocumentation.TabIndex = 32;
            this.lblDocumentation.Text = "Docs";
            // 
            // lnkAuthorization
            // 
            this.lnkAuthorization.AutoSize = true;
            this.lnkAuthorization.Location = new System.Drawing.Point(102, 144);
            this.lnkAuthorization.Name = "lnkAuthorization";
            this.lnkAuthorization.Size = new System.Drawing.Size(41, 13);
            this.lnkAuthorization.TabIndex = 8;
            this.lnkAuthorization.TabStop = true;
            this.lnkAuthorization.Text = "(none)";
            this.lnkAuthorization.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAuthorization_LinkClicked);
            // 
            // lblAuthorization
            // 
            this.lblAuthorization.AutoSize = true;
            this.lblAuthorization.Location = new System.Drawing.Point(6, 144);
            this.lblAuthorization.Name = "lblAuthorization";
            this.lblAuthorization.Size = new System.Drawing.Size(74, 13);
            this.lblAuthorization.TabIndex = 9;
            this.lblAuthorization.Text = "Authorization";
            // 
            // lnkAuthRefresh
            // 
            this.lnkAuthRefresh.AutoSize = true;
            this.lnkAuthRefresh.Location = new System.Drawing.Point(102, 167);
            this.lnkAuthRefresh.Name = "lnkAuthRefresh";
            this.lnkAuthRefresh.Size = new System.Drawing.Size(41, 13);
            this.lnkAuthRefresh.TabIndex = 10;
            this.lnkAuthRefresh.TabStop = true;
            this.lnkAuthRefresh.Text = "(none)";
            this.lnkAuthRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAuthRefresh_LinkClicked);
            // 
            // tbResultLocation
            // 
            this.tbResultLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbResultLocation.Location = new System.Drawing.Point(99, 100);
            this.tbResultLocation.Name = "tbResultLocation";
            this.tbResultLocation.RequireTemplateExpression = true;
            this.tbResultLocation.Size = new System.Drawing.Size(418, 20);
            this.tbResultLocation.TabIndex = 3;
            // 
            // lnkReqParams
            // 
            this.lnkReqParams.AutoSize = true;
            this.lnkReqParams.Location = new System.Drawing.Point(96, 71);
            this.lnkReqParams.Name = "lnkReqParams";
            this.lnkReqParams.Size = new System.Drawing.Size(41, 13);
            this.lnkReqParams.TabIndex = 2;
            this.lnkReqParams.TabStop = true;
            this.lnkReqParams.Text = "(none)";
            this.lnkReqParams.LinkClicked += delegate
                {
                    Mediator.ShowRestParametersList(_token);
                };
            // 
            // cbRequestMethod
            // 
            this.cbRequestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRequestMethod.DropDownWidth = 60;
            this.cbRequestMethod.FormattingEnabled = true;
            this.cbRequestMethod.ItemHeight = 13;
            this.cbRequestMethod.Location = new System.Drawing.Point(99, 23);
            this.cbRequestMethod.Name = "cbRequestMethod";
            this.cbRequestMethod.Size = new System.Drawing.Size(73, 21);
            this.cbRequestMethod.TabIndex = 0;
            // 
            // tbEndpointUrl
            // 
            this.tbEndpointUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEndpointUrl.Location = new System.Drawing.Point(99, 47);
            this.tbEndpointUrl.Name = "tbEndpointUrl";
            this.tbEndpointUrl.Size = new System.Drawing.Size(418, 20);
            this.tbEndpointUrl.TabIndex = 1;
            // 
            // lblAuthRefresh
            // 
            this.lblAuthRefresh.AutoSize = true;
            this.lblAuthRefresh.Location = new System.Drawing.Point(6, 167);
            this.lblAuthRefresh.Name = "lblAuthRefresh";
            this.lblAuthRefresh.Size = new System.Drawing.Size(78, 13);
            this.lblAuthRefresh.TabIndex = 5;
            this.lblAuthRefresh.Text = "Token Refresh";
            // 
            // lblReqParams
            // 
            this.lblReqParams.AutoSize = true;
            this.lblReqParams.Location = new System.Drawing.Point(9, 72);
            this.lblReqParams.Name = "lblReqParams";
            this.lblReqParams.Size = new System.Drawing.Size(60, 13);
            this.lblReqParams.TabIndex = 4;
            this.lblReqParams.Text = "Parameters";
            // 
            // lblRequestMethod
            // 
            this.lblRequestMethod.AutoSize = true;
            this.lblRequestMethod.Location = new System.Drawing.Point(9, 26);
            this.lblRequestMethod.Name = "lblRequestMethod";
            this.lblRequestMethod.Size = new System.Drawing.Size(43, 13);
            this.lblRequestMethod.TabIndex = 3;
            this.lblRequestMethod.Text = "Method";
            // 
            // lblEndpointURL
            // 
            this.lblEndpointURL.AutoSize = true;
            this.lblEndpointURL.Location = new System.Drawing.Point(9, 50);
            this.lblEndpointURL.Name = "lblEndpointURL";
            this.lblEndpointURL.Size = new System.Drawing.Size(29, 13);
            this.lblEndpointURL.TabIndex = 2;
            this.lblEndpointURL.Text = "URL";
            // 
            // lblResultLocation
            // 
            this.lblResultLocation.AutoSize = true;
            this.lblResultLocation.Location = new System.Drawing.Point(9, 105);
            this.lblResultLocation.Name = "lblResultLocation";
            this.lblResultLocation.Size = new System.Drawing.Size(87, 13);
            this.lblResultLocation.TabIndex = 1;
            this.lblResultLocation.Text = "Result Location";
            // 
            // gbRequest
            // 
            this.gbRequest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbRequest.Controls.Add(this.lblRequestMethod);
            this.gbRequest.Controls.Add(this.cbRequestMethod);
            this.gbRequest.Controls.Add(this.lblEndpointURL);
            this.gbRequest.Controls.Add(this.tbEndpointUrl);
            this.gbRequest.Controls.Add(this.lblResultLocation);
            this.gbRequest.Controls.Add(this.lblReqParams);
            this.gbRequest.Controls.Add(this.lnkReqParams);
            this.gbRequest.Controls.Add(this.tbResultLocation);
            this.gbRequest.Location = new System.Drawing.Point(6, 3);
            this.gbRequest.Name = "gbRequest";
            this.gbRequest.Size = new System.Drawing.Size(523, 130);
            this.gbRequest.TabIndex = 0;
            this.gbRequest.TabStop = false;
            this.gbRequest.Text = "Token Request";
            // 
            // rtbDocumentation
            // 
            this.rtbDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbDocumentation.Location = new System.Drawing.Point(105, 193);
            this.rtbDocumentation.Name = "rtbDocumentation";
            this.rtbDocumentation.Size = new System.Drawing.Size(424, 49);
            this.rtbDocumentation.TabIndex = 39;
            this.rtbDocumentation.Text = "";
            // 
            // bEditXml
            // 
            this.bEditXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bEditXml.Image = Properties.Resources.xml_16x16;
            this.bEditXml.Location = new System.Drawing.Point(6, 254);
            this.bEditXml.Name = "bEditXml";
            this.bEditXml.Size = new System.Drawing.Size(24, 24);
            this.bEditXml.TabIndex = 43;
            this.bEditXml.UseVisualStyleBackColor = true;
            this.bEditXml.Click += new System.EventHandler(this.bEditXml_Click);
            // 
            // bClearToken
            // 
            this.bClearToken.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bClearToken.Image = Properties.Resources.erase_16x16;
            this.bClearToken.Location = new System.Drawing.Point(36, 254);
            this.bClearToken.Name = "bClearToken";
            this.bClearToken.Size = new System.Drawing.Size(24, 24);
            this.bClearToken.TabIndex = 44;
            this.bClearToken.UseVisualStyleBackColor = true;
            this.bClearToken.Click += new System.EventHandler(this.bClearToken_Click);
            // 
            // TokenPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bEditXml);
            this.Controls.Add(this.bClearToken);
            this.Controls.Add(this.rtbDocumentation);
            this.Controls.Add(this.gbRequest);
            this.Controls.Add(this.lblDocumentation);
            this.Controls.Add(this.lnkAuthorization);
            this.Controls.Add(this.lblAuthorization);
            this.Controls.Add(this.lnkAuthRefresh);
            this.Controls.Add(this.lblAuthRefresh);
            this.Name = "TokenPage";
            this.Size = new System.Drawing.Size(541, 281);
            this.gbRequest.ResumeLayout(false);
            this.gbRequest.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label lblAuthRefresh;
        private Label lblReqParams;
        private Label lblRequestMethod;
        private Label lblEndpointURL;
        private Label lblResultLocation;
        private ExpressionTextBox tbEndpointUrl;
        private ComboBox cbRequestMethod;
        private LinkLabel lnkReqParams;
        private LinkLabel lnkAuthRefresh;
        private ExpressionTextBox tbResultLocation;
        private LinkLabel lnkAuthorization;
        private Label lblAuthorization;
        private Label lblDocumentation;
        private GroupBox gbRequest;
        private RichTextBox rtbDocumentation;
        private Button bEditXml;
        private Button bClearToken;
    }
}

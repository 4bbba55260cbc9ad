/*
 * A property page that edits one TokenAuthentication object, which the host passes in through
 * DataObject. DisplayData copies its fields into the controls, and ApplyEdits copies them back.
 * ValidateContent requires a URL and a result variable name unless the object is empty. The link
 * labels hand the parameter list, the authorized handling and the refresh sub-objects to Mediator
 * so each can be edited on its own page. The XML button round-trips the whole object through a
 * text editor.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class TokenPage : BaseRestConfigurationPage
	{
        private TokenAuthentication tokenAuthentication;

        public TokenPage()
        {
            InitializeComponent();
            // The list holds every methodType value, so SelectedItem is a boxed methodType and
            // ApplyEdits can cast it back directly.
            this.comboBoxMethod.DataSource = Enum.GetValues(typeof(methodType));
            InitExpressions();
        }

        private void InitExpressions()
        {
            // Each expression box gets its own reserved-variable list: one name for the URL box,
            // two for the result-name box.
            this.txtRequestUrl.ContextSpecificVariables = new string[] { ReservedVariableNames.RestToken };
            this.textBoxTokenName.ContextSpecificVariables = new string[] { ReservedVariableNames.RestTokenName, ReservedVariableNames.RestToken };
        }

        public override object DataObject
        {
            get { return tokenAuthentication; }
            set { tokenAuthentication = (TokenAuthentication)value; }
        }

        public override void DisplayData()
        {
            txtRequestUrl.Text = tokenAuthentication.Url;
            comboBoxMethod.SelectedItem = tokenAuthentication.Method;

            textBoxTokenName.Text = tokenAuthentication.Result;
            description.Text = tokenAuthentication.Documentation;

            linkLabelParametersList.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(tokenAuthentication.Parameters, null);
            // Empty Authorized and Refresh elements are replaced by null before their link text is
            // built, so an empty element and a missing one are handled the same.
            if (tokenAuthentication.Authorized.IsEmpty())
                tokenAuthentication.Authorized = null;
            linkLabelTokenHandling.Text = BaseRestConfigurationPage.GetTextForLinkToObjectPage(tokenAuthentication.Authorized);
            if (tokenAuthentication.Refresh.IsEmpty())
                tokenAuthentication.Refresh = null;
            linkLabelTokenRefresh.Text = BaseRestConfigurationPage.GetTextForLinkToObjectPage(tokenAuthentication.Refresh);
        }

        public override void ApplyEdits()
        {
            tokenAuthentication.Url = txtRequestUrl.Text;
            tokenAuthentication.Method = (methodType) comboBoxMethod.SelectedItem;
            // GET leaves MethodSpecified false, and any other value, such as POST, sets it true.
            tokenAuthentication.MethodSpecified = tokenAuthentication.Method != methodType.GET;
            tokenAuthentication.Result = textBoxTokenName.Text;
            tokenAuthentication.Documentation = BaseRestConfigurationPage.CompactTextValue(description.Text);
        }

        public override void ValidateContent(ValidationContext context)
        {
            // An empty object skips both checks, so a page left blank passes validation.
            if (!this.tokenAuthentication.IsEmpty())
            {
                ValidateRequiredField(labelRequestUrl.Text, txtRequestUrl.Text);
                ValidateRequiredField(labelTokenName.Text, textBoxTokenName.Text);
            }
        }

        private void linkLabelParametersList_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowRestParametersList(tokenAuthentication);
        }

        private void linkLabelTokenRefresh_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
        {
            // GetOrCreate ensures the sub-object exists before its page opens, so the first click
            // on the link creates it.
            Mediator.ShowRefreshToken(tokenAuthentication.GetOrCreateTokenRefresh());
        }

        private void linkLabelTokenHandling_LinkClicked(object sender,
            LinkLabelLinkClickedEventArgs e)
        {
            // Works like the refresh link: the authorized handling object is created if absent,
            // then shown.
            Mediator.ShowAuthorizedHandling(tokenAuthentication.GetOrCreateAuthorized());
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return txtRequestUrl;
        }

        private void toolStripButtonXml_Click(object sender, EventArgs e)
        {
            // Pending control edits are applied first so the XML editor starts from the current
            // values. A true result reloads the controls from the edited object.
            ApplyEdits();
            ConfigElementXmlEditByUser<TokenAuthentication> cxe = new ConfigElementXmlEditByUser<TokenAuthentication>();
            if(cxe.EditObjectAsXml(tokenAuthentication, Res.CommonUI.LabelToken))
                DisplayData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires the delete button through an inline delegate to
        /// DeleteDataObjectAndGoBack.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelDocumentation = new System.Windows.Forms.Label();
            this.linkLabelTokenHandling = new System.Windows.Forms.LinkLabel();
            this.labelTokenHandling = new System.Windows.Forms.Label();
            this.linkLabelTokenRefresh = new System.Windows.Forms.LinkLabel();
            this.textBoxTokenName = new WelreRio.SqlServer.SSIS.ExpressionTextBox();
            this.linkLabelParametersList = new System.Windows.Forms.LinkLabel();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.txtRequestUrl = new WelreRio.SqlServer.SSIS.ExpressionTextBox();
            this.labelRefreshToken = new System.Windows.Forms.Label();
            this.labelParametersList = new System.Windows.Forms.Label();
            this.labelMethod = new System.Windows.Forms.Label();
            this.labelRequestUrl = new System.Windows.Forms.Label();
            this.labelTokenName = new System.Windows.Forms.Label();
            this.groupBoxMethodDef = new System.Windows.Forms.GroupBox();
            this.description = new System.Windows.Forms.RichTextBox();
            this.toolStripButtonXml = new System.Windows.Forms.Button();
            this.toolStripButtonDelete = new System.Windows.Forms.Button();
            this.groupBoxMethodDef.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelDocumentation
            // 
            this.labelDocumentation.AutoSize = true;
            this.labelDocumentation.Location = new System.Drawing.Point(6, 193);
            this.labelDocumentation.Name = "labelDocumentation";
            this.labelDocumentation.Size = new System.Drawing.Size(29, 13);
            this.labelDocumentation.TabIndex = 32;
            this.labelDocumentation.Text = "Doc:";
            // 
            // linkLabelTokenHandling
            // 
            this.linkLabelTokenHandling.AutoSize = true;
            this.linkLabelTokenHandling.Location = new System.Drawing.Point(102, 144);
            this.linkLabelTokenHandling.Name = "linkLabelTokenHandling";
            this.linkLabelTokenHandling.Size = new System.Drawing.Size(41, 13);
            this.linkLabelTokenHandling.TabIndex = 8;
            this.linkLabelTokenHandling.TabStop = true;
            this.linkLabelTokenHandling.Text = "Define";
            this.linkLabelTokenHandling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTokenHandling_LinkClicked);
            // 
            // linkLabelTokenRefresh
            // 
            this.labelTokenHandling.AutoSize = true;
            this.labelTokenHandling.Location = new System.Drawing.Point(6, 144);
            this.labelTokenHandling.Name = "linkLabelTokenRefresh";
            this.labelTokenHandling.Size = new System.Drawing.Size(74, 13);
            this.labelTokenHandling.TabIndex = 9;
            this.labelTokenHandling.Text = "Token Refresh";
            // 
            // linkLabelRefreshToken
            // 
            this.linkLabelTokenRefresh.AutoSize = true;
            this.linkLabelTokenRefresh.Location = new System.Drawing.Point(102, 167);
            this.linkLabelTokenRefresh.Name = "linkLabelRefreshToken";
            this.linkLabelTokenRefresh.Size = new System.Drawing.Size(41, 13);
            this.linkLabelTokenRefresh.TabIndex = 10;
            this.linkLabelTokenRefresh.TabStop = true;
            this.linkLabelTokenRefresh.Text = "Define";
            this.linkLabelTokenRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTokenRefresh_LinkClicked);
            // 
            // txtRequestUrl
            // 
            this.textBoxTokenName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTokenName.Location = new System.Drawing.Point(99, 100);
            this.textBoxTokenName.Name = "txtRequestUrl";
            this.textBoxTokenName.RequireTemplateExpression = true;
            this.textBoxTokenName.Size = new System.Drawing.Size(418, 20);
            this.textBoxTokenName.TabIndex = 3;
            // 
            // linkLabelParametersList
            // 
            this.linkLabelParametersList.AutoSize = true;
            this.linkLabelParametersList.Location = new System.Drawing.Point(96, 71);
            this.linkLabelParametersList.Name = "linkLabelParametersList";
            this.linkLabelParametersList.Size = new System.Drawing.Size(41, 13);
            this.linkLabelParametersList.TabIndex = 2;
            this.linkLabelParametersList.TabStop = true;
            this.linkLabelParametersList.Text = "Define";
            this.linkLabelParametersList.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelParametersList_LinkClicked);
            // 
            // comboBoxMethod
            // 
            this.comboBoxMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMethod.DropDownWidth = 60;
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.ItemHeight = 13;
            this.comboBoxMethod.Location = new System.Drawing.Point(99, 23);
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(73, 21);
            this.comboBoxMethod.TabIndex = 0;
            // 
            // txtResultTargetName
            // 
            this.txtRequestUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRequestUrl.Location = new System.Drawing.Point(99, 47);
            this.txtRequestUrl.Name = "txtResultTargetName";
            this.txtRequestUrl.Size = new System.Drawing.Size(418, 20);
            this.txtRequestUrl.TabIndex = 1;
            // 
            // labelRefreshToken
            // 
            this.labelRefreshToken.AutoSize = true;
            this.labelRefreshToken.Location = new System.Drawing.Point(6, 167);
            this.labelRefreshToken.Name = "labelRefreshToken";
            this.labelRefreshToken.Size = new System.Drawing.Size(78, 13);
            this.labelRefreshToken.TabIndex = 5;
            this.labelRefreshToken.Text = "Refresh Token:";
            // 
            // labelParametersList
            // 
            this.labelParametersList.AutoSize = true;
            this.labelParametersList.Location = new System.Drawing.Point(9, 72);
            this.labelParametersList.Name = "labelParametersList";
            this.labelParametersList.Size = new System.Drawing.Size(60, 13);
            this.labelParametersList.TabIndex = 4;
            this.labelParametersList.Text = "Parameters:";
            // 
            // labelMethod
            // 
            this.labelMethod.AutoSize = true;
            this.labelMethod.Location = new System.Drawing.Point(9, 26);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(43, 13);
            this.labelMethod.TabIndex = 3;
            this.labelMethod.Text = "Method:";
            // 
            // labelRequestUrl
            // 
            this.labelRequestUrl.AutoSize = true;
            this.labelRequestUrl.Location = new System.Drawing.Point(9, 50);
            this.labelRequestUrl.Name = "labelRequestUrl";
            this.labelRequestUrl.Size = new System.Drawing.Size(29, 13);
            this.labelRequestUrl.TabIndex = 2;
            this.labelRequestUrl.Text = "URL:";
            // 
            // labelResult
            // 
            this.labelTokenName.AutoSize = true;
            this.labelTokenName.Location = new System.Drawing.Point(9, 105);
            this.labelTokenName.Name = "labelResult";
            this.labelTokenName.Size = new System.Drawing.Size(87, 13);
            this.labelTokenName.TabIndex = 1;
            this.labelTokenName.Text = "Result Var Name:";
            // 
            // groupBoxRequestDef
            // 
            this.groupBoxMethodDef.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMethodDef.Controls.Add(this.labelMethod);
            this.groupBoxMethodDef.Controls.Add(this.comboBoxMethod);
            this.groupBoxMethodDef.Controls.Add(this.labelRequestUrl);
            this.groupBoxMethodDef.Controls.Add(this.txtRequestUrl);
            this.groupBoxMethodDef.Controls.Add(this.labelTokenName);
            this.groupBoxMethodDef.Controls.Add(this.labelParametersList);
            this.groupBoxMethodDef.Controls.Add(this.linkLabelParametersList);
            this.groupBoxMethodDef.Controls.Add(this.textBoxTokenName);
            this.groupBoxMethodDef.Location = new System.Drawing.Point(6, 3);
            this.groupBoxMethodDef.Name = "groupBoxRequestDef";
            this.groupBoxMethodDef.Size = new System.Drawing.Size(523, 130);
            this.groupBoxMethodDef.TabIndex = 0;
            this.groupBoxMethodDef.TabStop = false;
            this.groupBoxMethodDef.Text = " Token Requestor Properties ";
            // 
            // txtResultName
            // 
            this.description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.description.Location = new System.Drawing.Point(105, 193);
            this.description.Name = "txtResultName";
            this.description.Size = new System.Drawing.Size(424, 49);
            this.description.TabIndex = 39;
            this.description.Text = string.Empty;
            // 
            // toolStripButtonXml
            // 
            this.toolStripButtonXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.toolStripButtonXml.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
            this.toolStripButtonXml.Location = new System.Drawing.Point(6, 254);
            this.toolStripButtonXml.Name = "toolStripButtonXml";
            this.toolStripButtonXml.Size = new System.Drawing.Size(24, 24);
            this.toolStripButtonXml.TabIndex = 43;
            this.toolStripButtonXml.UseVisualStyleBackColor = true;
            this.toolStripButtonXml.Click += new System.EventHandler(this.toolStripButtonXml_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.toolStripButtonDelete.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.erase_16x16;
            this.toolStripButtonDelete.Location = new System.Drawing.Point(36, 254);
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(24, 24);
            this.toolStripButtonDelete.TabIndex = 44;
            this.toolStripButtonDelete.UseVisualStyleBackColor = true;
            this.toolStripButtonDelete.Click += new System.EventHandler(delegate(object sender, EventArgs e) 
                       { DeleteDataObjectAndGoBack(); });
            // 
            // TokenPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripButtonXml);
            this.Controls.Add(this.toolStripButtonDelete);
            this.Controls.Add(this.description);
            this.Controls.Add(this.groupBoxMethodDef);
            this.Controls.Add(this.labelDocumentation);
            this.Controls.Add(this.linkLabelTokenHandling);
            this.Controls.Add(this.labelTokenHandling);
            this.Controls.Add(this.linkLabelTokenRefresh);
            this.Controls.Add(this.labelRefreshToken);
            this.Name = "TokenPage";
            this.Size = new System.Drawing.Size(541, 281);
            this.groupBoxMethodDef.ResumeLayout(false);
            this.groupBoxMethodDef.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelRefreshToken;
        private System.Windows.Forms.Label labelParametersList;
        private System.Windows.Forms.Label labelMethod;
        private System.Windows.Forms.Label labelRequestUrl;
        private System.Windows.Forms.Label labelTokenName;
        private WelreRio.SqlServer.SSIS.ExpressionTextBox txtRequestUrl;
        private System.Windows.Forms.ComboBox comboBoxMethod;
        private System.Windows.Forms.LinkLabel linkLabelParametersList;
        private System.Windows.Forms.LinkLabel linkLabelTokenRefresh;
        private WelreRio.SqlServer.SSIS.ExpressionTextBox textBoxTokenName;
        private System.Windows.Forms.LinkLabel linkLabelTokenHandling;
        private System.Windows.Forms.Label labelTokenHandling;
        private System.Windows.Forms.Label labelDocumentation;
        private System.Windows.Forms.GroupBox groupBoxMethodDef;
        private System.Windows.Forms.RichTextBox description;
        private System.Windows.Forms.Button toolStripButtonXml;
        private System.Windows.Forms.Button toolStripButtonDelete;
	}
}

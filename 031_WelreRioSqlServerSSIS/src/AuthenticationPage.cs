/*
 * Edits a single Authentication: its name, cache flag, documentation and an optional test request
 * made of a URL and an HTTP method. Links to user parameters, parameters, the script module and
 * the token open other pages through Mediator. DisplayData copies the object into the controls,
 * and ApplyEdits copies the control values back. The XML button runs ApplyEdits before opening the
 * editor and calls DisplayData after it, so unsaved input is not lost either way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public class AuthenticationPage : BaseRestConfigurationPage
    {
        public AuthenticationPage()
        {
            InitializeComponent();
            // The combo items are the methodType values themselves. This lets ApplyEdits cast
            // SelectedItem straight back and lets DisplayData select an item with a methodType
            // value.
            cmbTestMethod.DataSource = Enum.GetValues(typeof (methodType));
        }

        #region Fields

        private Authentication _dataobject;

        private Module _scriptModule;
        private LinkLabel linkLabelEditParameters1;
        private Label lParams;
        private Label lParams0;
        private CheckBox checkCache;
        private Label lName;
        private TextBox textBoxName;
        private LinkLabel linkLabelEditParameters;
        private IContainer components;
        private Label lAuthentication2;
        private ExpressionTextBox expressionTextBoxUrl;
        private LinkLabel linkLabelEditToken;
        private Label lParams2;
        private LinkLabel linkLabelEditScript;
        private Label lAuthentication7;
        private GroupBox groupBoxTest;
        private Label lAuthentication10;
        private ComboBox cmbTestMethod;
        private Button buttonEditXML;
        private RichTextBox rtbDocumentation;
        private Label lDocumentation;
        #endregion

        #region Methods

        public override object DataObject
        {
            get => _dataobject;
            set => _dataobject = (Authentication) value;
        }

        public override void DisplayData()
        {
            linkLabelEditParameters.Text = GetTextForLinkToArrayPage(_dataobject.User);
            linkLabelEditParameters1.Text = GetTextForLinkToArrayPage(_dataobject.Parameters);

            // The module is kept in a field because the script link handler checks it to decide
            // whether to ask before editing.
            _scriptModule = Mediator.GetScriptModuleRelatedToAuthentication(_dataobject);
            linkLabelEditScript.Text = GetTextForLinkToObjectPage(_scriptModule);

            // A token that IsEmpty reports as empty is set to null. The link then shows it as
            // absent, and the token link handler creates a new one only when it is clicked.
            if (_dataobject.Token.IsEmpty())
                _dataobject.Token = null;
            linkLabelEditToken.Text = GetTextForLinkToObjectPage(_dataobject.Token);

            textBoxName.Text = _dataobject.Name;
            checkCache.Checked = _dataobject.Cached;
            rtbDocumentation.Text = _dataobject.Documentation;

            // test
            expressionTextBoxUrl.Text = _dataobject.Test?.Url;
            // When there is no test, the `?? 0` selects the methodType member whose numeric value
            // is 0.
            cmbTestMethod.SelectedItem = _dataobject.Test?.Method ?? 0;
        }

        public override void ApplyEdits()
        {
            _dataobject.Name = textBoxName.Text;
            _dataobject.Cached = checkCache.Checked;
            _dataobject.Documentation = rtbDocumentation.Text;

            // test
            var testUrl = CompactTextValue(expressionTextBoxUrl.Text);
            // A blank URL, after CompactTextValue, removes the whole test, so the chosen method is
            // discarded.
            if(string.IsNullOrEmpty(testUrl))
                _dataobject.Test = null;
            else
            {
                var method = (methodType) cmbTestMethod.SelectedItem;
                // An existing TestRequest is reused, so any of its other members keep their
                // values.
                var test = _dataobject.Test ?? new TestRequest();
                test.Url = testUrl;
                test.Method = method;
                // MethodSpecified is cleared for GET and set for every other method. Under the
                // XmlSerializer "Specified" convention, this leaves Method out of the XML when it
                // is GET.
                test.MethodSpecified = method != methodType.GET;
                _dataobject.Test = test;
            }
        }

        void linkLabelEditParameters1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowRestParametersList(_dataobject);
        }

        void linkLabelEditScript_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The user is asked for confirmation only when no module was found at the last
            // DisplayData. Any answer other than OK stops without calling Mediator.
            if (_scriptModule == null)
            {
                var confirmation = MessageBox.Show(Res.CustomRestConfig.AuthenticationPage_CreateLinkedScript,
                                                   "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (confirmation != DialogResult.OK)
                    return;
            }

            Mediator.EditAuthenticationScriptModule(_dataobject);
        }

        void linkLabelEditToken_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A token is created here on demand, which undoes DisplayData's nulling of an empty
            // token once the user opens it.
            if (_dataobject.Token == null)
                _dataobject.Token = new TokenAuthentication();
            Mediator.ShowToken(_dataobject.Token);
        }

        void buttonEditXML_Click(object sender, EventArgs e)
        {
            // Control values that have not been applied yet are written to _dataobject first, so
            // the XML editor sees them.
            ApplyEdits();
            var h = new ConfigElementXmlEditByUser<Authentication>();
            // The controls are refreshed only when the editor returns true.
            if (h.EditObjectAsXml(_dataobject, Res.CustomRestConfig.AuthenticationList_ColumnHeaderText))
                DisplayData();
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return textBoxName;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.linkLabelEditScript = new System.Windows.Forms.LinkLabel();
            this.lAuthentication7 = new System.Windows.Forms.Label();
            this.linkLabelEditParameters = new System.Windows.Forms.LinkLabel();
            this.lParams2 = new System.Windows.Forms.Label();
            this.lName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.checkCache = new System.Windows.Forms.CheckBox();
            this.lParams = new System.Windows.Forms.Label();
            this.expressionTextBoxUrl = new WelreRio.SqlServer.SSIS.ExpressionTextBox();
            this.linkLabelEditParameters1 = new System.Windows.Forms.LinkLabel();
            this.lParams0 = new System.Windows.Forms.Label();
            this.linkLabelEditToken = new System.Windows.Forms.LinkLabel();
            this.lAuthentication2 = new System.Windows.Forms.Label();
            this.groupBoxTest = new System.Windows.Forms.GroupBox();
            this.cmbTestMethod = new System.Windows.Forms.ComboBox();
            this.lAuthentication10 = new System.Windows.Forms.Label();
            this.buttonEditXML = new System.Windows.Forms.Button();
            this.rtbDocumentation = new System.Windows.Forms.RichTextBox();
            this.lDocumentation = new System.Windows.Forms.Label();
            this.groupBoxTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkLabelEditScript
            // 
            this.linkLabelEditScript.AutoSize = true;
            this.linkLabelEditScript.Location = new System.Drawing.Point(98, 81);
            this.linkLabelEditScript.Name = "linkLabelEditScript";
            this.linkLabelEditScript.Size = new System.Drawing.Size(41, 13);
            this.linkLabelEditScript.TabIndex = 3;
            this.linkLabelEditScript.TabStop = true;
            this.linkLabelEditScript.Text = "[Empty]";
            this.linkLabelEditScript.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelEditScript_LinkClicked);
            // 
            // lAuthentication7
            // 
            this.lAuthentication7.AutoSize = true;
            this.lAuthentication7.Location = new System.Drawing.Point(6, 81);
            this.lAuthentication7.Name = "lAuthentication7";
            this.lAuthentication7.Size = new System.Drawing.Size(34, 13);
            this.lAuthentication7.TabIndex = 8;
            this.lAuthentication7.Text = "Script";
            // 
            // linkLabelEditParameters
            // 
            this.linkLabelEditParameters.AutoSize = true;
            this.linkLabelEditParameters.Location = new System.Drawing.Point(97, 38);
            this.linkLabelEditParameters.Name = "linkLabelEditParameters";
            this.linkLabelEditParameters.Size = new System.Drawing.Size(41, 13);
            this.linkLabelEditParameters.TabIndex = 1;
            this.linkLabelEditParameters.TabStop = true;
            this.linkLabelEditParameters.Text = "[Empty]";
            this.linkLabelEditParameters.LinkClicked += delegate {
                Mediator.ShowUserParametersList(_dataobject);
            };
            // 
            // lParams2
            // 
            this.lParams2.AutoSize = true;
            this.lParams2.Location = new System.Drawing.Point(6, 38);
            this.lParams2.Name = "lParams2";
            this.lParams2.Size = new System.Drawing.Size(85, 13);
            this.lParams2.TabIndex = 7;
            this.lParams2.Text = "User Parameters ";
            // 
            // lName
            // 
            this.lName.AutoSize = true;
            this.lName.Location = new System.Drawing.Point(6, 15);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(35, 13);
            this.lName.TabIndex = 6;
            this.lName.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(100, 12);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(432, 20);
            this.textBoxName.TabIndex = 0;
            // 
            // checkCache
            // 
            this.checkCache.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkCache.AutoSize = true;
            this.checkCache.Location = new System.Drawing.Point(342, 99);
            this.checkCache.Name = "checkCache";
            this.checkCache.Size = new System.Drawing.Size(199, 17);
            this.checkCache.TabIndex = 5;
            this.checkCache.Text = "Cache authentication token across runs";
            this.checkCache.UseVisualStyleBackColor = true;
            // 
            // lParams
            // 
            this.lParams.AutoSize = true;
            this.lParams.Location = new System.Drawing.Point(13, 55);
            this.lParams.Name = "lParams";
            this.lParams.Size = new System.Drawing.Size(29, 13);
            this.lParams.TabIndex = 4;
            this.lParams.Text = "Test";
            // 
            // expressionTextBoxUrl
            // 
            this.expressionTextBoxUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.expressionTextBoxUrl.Location = new System.Drawing.Point(88, 52);
            this.expressionTextBoxUrl.Name = "expressionTextBoxUrl";
            this.expressionTextBoxUrl.Size = new System.Drawing.Size(432, 20);
            this.expressionTextBoxUrl.TabIndex = 2;
            // 
            // linkLabelEditParameters1
            // 
            this.linkLabelEditParameters1.AutoSize = true;
            this.linkLabelEditParameters1.Location = new System.Drawing.Point(98, 60);
            this.linkLabelEditParameters1.Name = "linkLabelEditParameters1";
            this.linkLabelEditParameters1.Size = new System.Drawing.Size(41, 13);
            this.linkLabelEditParameters1.TabIndex = 2;
            this.linkLabelEditParameters1.TabStop = true;
            this.linkLabelEditParameters1.Text = "[Empty]";
            this.linkLabelEditParameters1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelEditParameters1_LinkClicked);
            // 
            // lParams0
            // 
            this.lParams0.AutoSize = true;
            this.lParams0.Location = new System.Drawing.Point(6, 60);
            this.lParams0.Name = "lParams0";
            this.lParams0.Size = new System.Drawing.Size(60, 13);
            this.lParams0.TabIndex = 0;
            this.lParams0.Text = "Parameters ";
            // 
            // linkLabelEditToken
            // 
            this.linkLabelEditToken.AutoSize = true;
            this.linkLabelEditToken.Location = new System.Drawing.Point(98, 101);
            this.linkLabelEditToken.Name = "linkLabelEditToken";
            this.linkLabelEditToken.Size = new System.Drawing.Size(41, 13);
            this.linkLabelEditToken.TabIndex = 4;
            this.linkLabelEditToken.TabStop = true;
            this.linkLabelEditToken.Text = "[Empty]";
            this.linkLabelEditToken.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelEditToken_LinkClicked);
            // 
            // lAuthentication2
            // 
            this.lAuthentication2.AutoSize = true;
            this.lAuthentication2.Location = new System.Drawing.Point(6, 101);
            this.lAuthentication2.Name = "lAuthentication2";
            this.lAuthentication2.Size = new System.Drawing.Size(38, 13);
            this.lAuthentication2.TabIndex = 10;
            this.lAuthentication2.Text = "Token";
            // 
            // groupBoxTest
            // 
            this.groupBoxTest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTest.Controls.Add(this.cmbTestMethod);
            this.groupBoxTest.Controls.Add(this.lAuthentication10);
            this.groupBoxTest.Controls.Add(this.expressionTextBoxUrl);
            this.groupBoxTest.Controls.Add(this.lParams);
            this.groupBoxTest.Location = new System.Drawing.Point(6, 177);
            this.groupBoxTest.Name = "groupBoxTest";
            this.groupBoxTest.Size = new System.Drawing.Size(526, 83);
            this.groupBoxTest.TabIndex = 7;
            this.groupBoxTest.TabStop = false;
            this.groupBoxTest.Text = "Test";
            // 
            // cmbTestMethod
            // 
            this.cmbTestMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTestMethod.FormattingEnabled = true;
            this.cmbTestMethod.ItemHeight = 13;
            this.cmbTestMethod.Location = new System.Drawing.Point(88, 23);
            this.cmbTestMethod.Name = "cmbTestMethod";
            this.cmbTestMethod.Size = new System.Drawing.Size(76, 21);
            this.cmbTestMethod.TabIndex = 1;
            // 
            // lAuthentication10
            // 
            this.lAuthentication10.AutoSize = true;
            this.lAuthentication10.Location = new System.Drawing.Point(12, 27);
            this.lAuthentication10.Name = "lAuthentication10";
            this.lAuthentication10.Size = new System.Drawing.Size(43, 13);
            this.lAuthentication10.TabIndex = 6;
            this.lAuthentication10.Text = "Method";
            // 
            // buttonEditXML
            // 
            this.buttonEditXML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditXML.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
            this.buttonEditXML.Location = new System.Drawing.Point(6, 275);
            this.buttonEditXML.Name = "buttonEditXML";
            this.buttonEditXML.Size = new System.Drawing.Size(24, 24);
            this.buttonEditXML.TabIndex = 46;
            this.buttonEditXML.UseVisualStyleBackColor = true;
            this.buttonEditXML.Click += new System.EventHandler(this.buttonEditXML_Click);
            // 
            // rtbDocumentation
            // 
            this.rtbDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbDocumentation.Location = new System.Drawing.Point(94, 122);
            this.rtbDocumentation.Name = "rtbDocumentation";
            this.rtbDocumentation.Size = new System.Drawing.Size(438, 49);
            this.rtbDocumentation.TabIndex = 6;
            this.rtbDocumentation.Text = "";
            // 
            // lDocumentation
            // 
            this.lDocumentation.AutoSize = true;
            this.lDocumentation.Location = new System.Drawing.Point(6, 125);
            this.lDocumentation.Name = "lDocumentation";
            this.lDocumentation.Size = new System.Drawing.Size(29, 13);
            this.lDocumentation.TabIndex = 47;
            this.lDocumentation.Text = "Documentation";
            // 
            // AuthenticationPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rtbDocumentation);
            this.Controls.Add(this.lDocumentation);
            this.Controls.Add(this.buttonEditXML);
            this.Controls.Add(this.groupBoxTest);
            this.Controls.Add(this.linkLabelEditToken);
            this.Controls.Add(this.lAuthentication2);
            this.Controls.Add(this.linkLabelEditScript);
            this.Controls.Add(this.lAuthentication7);
            this.Controls.Add(this.lName);
            this.Controls.Add(this.linkLabelEditParameters);
            this.Controls.Add(this.lParams0);
            this.Controls.Add(this.lParams2);
            this.Controls.Add(this.linkLabelEditParameters1);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.checkCache);
            this.Name = "AuthenticationPage";
            this.Size = new System.Drawing.Size(541, 302);
            this.groupBoxTest.ResumeLayout(false);
            this.groupBoxTest.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

/*
 * A configuration page that edits one AuthorizedAuthentication object, which must be assigned
 * through DataObject before any other member is used. DisplayData copies the object's Id,
 * LocalListenUrl, Result and Documentation into the controls, and ApplyEdits writes them back. The
 * XML button chains ApplyEdits, the XML editor and DisplayData so edits made on either side are
 * kept.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using WelreRio.Rest.Configuration;

    /// <summary>
    /// Configuration page for authorized token authentication.
    /// </summary>
    public class TokenAuthorizedPage : BaseRestConfigurationPage
    {
        #region Fields

        private AuthorizedAuthentication authentication;
        private System.ComponentModel.IContainer components;
        private Label documentationLabel;
        private ExpressionTextBox resultTextBox;
        private Label resultLabel;
        private ExpressionTextBox idTextBox;
        private Label idLabel;
        private Label localListenUrlLabel;
        private RichTextBox localListenUrlTextBox;
        private RichTextBox documentationTextBox;
        private Button editXmlButton;
        private Button deleteButton;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public TokenAuthorizedPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Edited authentication.
        /// </summary>
        public override object DataObject
        {
            get { return authentication; }
            // Any object that is not an AuthorizedAuthentication makes this cast throw.
            set { authentication = (AuthorizedAuthentication)value; }
        }

        #endregion

        #region Methods

        public override void DisplayData()
        {
            idTextBox.Text = authentication.Id;
            localListenUrlTextBox.Text = authentication.LocalListenUrl;
            resultTextBox.Text = authentication.Result;
            documentationTextBox.Text = authentication.Documentation;
        }

        public override void ApplyEdits()
        {
            authentication.Id = idTextBox.Text;
            // The Id is stored as typed; the other three fields pass through CompactTextValue
            // first.
            authentication.LocalListenUrl = CompactTextValue(localListenUrlTextBox.Text);
            authentication.Result = CompactTextValue(resultTextBox.Text);
            authentication.Documentation = CompactTextValue(documentationTextBox.Text);
        }

        public override void ValidateContent(BaseRestConfigurationPage.ValidationContext context)
        {
            // The ID is required only when the authentication is not empty, so a blank page passes
            // validation.
            if (!RestConfigurationExtensions.IsEmpty(authentication))
            {
                ValidateRequiredField(idLabel.Text, idTextBox.Text);
            }
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return idTextBox;
        }

        private void editXmlButton_Click(object sender, EventArgs e)
        {
            // Pending edits are flushed first so the XML editor sees the current text; the fields
            // are refreshed only if the XML edit is accepted.
            ApplyEdits();

            ConfigElementXmlEditByUser<AuthorizedAuthentication> editor = new ConfigElementXmlEditByUser<AuthorizedAuthentication>();
            if (editor.EditObjectAsXml(authentication, "Authorized Authentication"))
            {
                DisplayData();
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteDataObjectAndGoBack();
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
        /// Tab order runs ID, Local Listen URL, Result, then Doc. The Result box requires a
        /// template expression, and the XML and delete buttons are anchored bottom left.
        /// </summary>
        private void InitializeComponent()
        {
            this.documentationLabel = new Label();
            this.resultTextBox = new ExpressionTextBox();
            this.resultLabel = new Label();
            this.idTextBox = new ExpressionTextBox();
            this.idLabel = new Label();
            this.localListenUrlLabel = new Label();
            this.localListenUrlTextBox = new RichTextBox();
            this.documentationTextBox = new RichTextBox();
            this.editXmlButton = new Button();
            this.deleteButton = new Button();
            this.SuspendLayout();
            // 
            // documentationLabel
            // 
            this.documentationLabel.AutoSize = true;
            this.documentationLabel.Location = new Point(6, 261);
            this.documentationLabel.Name = "documentationLabel";
            this.documentationLabel.Size = new Size(29, 13);
            this.documentationLabel.TabIndex = 30;
            this.documentationLabel.Text = "Doc:";
            // 
            // resultTextBox
            // 
            this.resultTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.resultTextBox.Location = new Point(110, 58);
            this.resultTextBox.Name = "resultTextBox";
            this.resultTextBox.RequireTemplateExpression = true;
            this.resultTextBox.Size = new Size(476, 195);
            this.resultTextBox.TabIndex = 2;
            // 
            // resultLabel
            // 
            this.resultLabel.AutoSize = true;
            this.resultLabel.Location = new Point(6, 61);
            this.resultLabel.Name = "resultLabel";
            this.resultLabel.Size = new Size(37, 13);
            this.resultLabel.TabIndex = 28;
            this.resultLabel.Text = "Result:";
            // 
            // idTextBox
            // 
            this.idTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.idTextBox.Location = new Point(109, 6);
            this.idTextBox.Name = "idTextBox";
            this.idTextBox.Size = new Size(477, 20);
            this.idTextBox.TabIndex = 0;
            // 
            // idLabel
            // 
            this.idLabel.AutoSize = true;
            this.idLabel.Location = new Point(6, 9);
            this.idLabel.Name = "idLabel";
            this.idLabel.Size = new Size(29, 13);
            this.idLabel.TabIndex = 25;
            this.idLabel.Text = "ID:";
            // 
            // localListenUrlLabel
            // 
            this.localListenUrlLabel.AutoSize = true;
            this.localListenUrlLabel.Location = new Point(6, 34);
            this.localListenUrlLabel.Name = "localListenUrlLabel";
            this.localListenUrlLabel.Size = new Size(89, 13);
            this.localListenUrlLabel.TabIndex = 32;
            this.localListenUrlLabel.Text = "Local Listen URL:";
            // 
            // localListenUrlTextBox
            // 
            this.localListenUrlTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.localListenUrlTextBox.Location = new Point(110, 31);
            this.localListenUrlTextBox.Multiline = false;
            this.localListenUrlTextBox.Name = "localListenUrlTextBox";
            this.localListenUrlTextBox.Size = new Size(476, 20);
            this.localListenUrlTextBox.TabIndex = 1;
            this.localListenUrlTextBox.Text = string.Empty;
            // 
            // documentationTextBox
            // 
            this.documentationTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.documentationTextBox.Location = new Point(110, 261);
            this.documentationTextBox.Name = "documentationTextBox";
            this.documentationTextBox.Size = new Size(476, 49);
            this.documentationTextBox.TabIndex = 39;
            this.documentationTextBox.Text = string.Empty;
            // 
            // editXmlButton
            // 
            this.editXmlButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.editXmlButton.Image = Properties.Resources.xml_16x16;
            this.editXmlButton.Location = new Point(6, 318);
            this.editXmlButton.Name = "editXmlButton";
            this.editXmlButton.Size = new Size(24, 24);
            this.editXmlButton.TabIndex = 47;
            this.editXmlButton.UseVisualStyleBackColor = true;
            this.editXmlButton.Click += new EventHandler(this.editXmlButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.deleteButton.Image = Properties.Resources.erase_16x16;
            this.deleteButton.Location = new Point(37, 318);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(24, 24);
            this.deleteButton.TabIndex = 48;
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            // 
            // TokenAuthorizedPage
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.editXmlButton);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.documentationTextBox);
            this.Controls.Add(this.localListenUrlTextBox);
            this.Controls.Add(this.localListenUrlLabel);
            this.Controls.Add(this.documentationLabel);
            this.Controls.Add(this.resultTextBox);
            this.Controls.Add(this.resultLabel);
            this.Controls.Add(this.idTextBox);
            this.Controls.Add(this.idLabel);
            this.Name = "TokenAuthorizedPage";
            this.Size = new Size(600, 345);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    } // TokenAuthorizedPage
}

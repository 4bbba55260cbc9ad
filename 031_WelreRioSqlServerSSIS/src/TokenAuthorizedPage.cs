/*
 * Configuration page that edits one AuthorizedAuthentication object through an ID box, a local
 * listen URL box, a result expression box and a documentation box. The host assigns DataObject,
 * then DisplayData copies the model into the controls, and ApplyEdits copies the text back. The
 * XML button saves pending edits, lets the user edit the object as XML and redisplays it on
 * success. The delete button removes the object through the base page.
 */
namespace WelreRio.SqlServer.SSIS
{
  using WelreRio.Rest.Configuration;
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  public class TokenAuthorizedPage: BaseRestConfigurationPage
  {
    private AuthorizedAuthentication authorized = null;

    private IContainer components = null;
    private Label labelDocumentation;
    private ExpressionTextBox resultExpression;
    private Label labelResult;
    private ExpressionTextBox authorizedId;
    private Label labelAuthorizedId;
    private Label labelLocalListenUrl;
    private RichTextBox localListenUrl;
    private RichTextBox authorizedDocumentation;
    private Button xmlButton;
    private Button deleteButton;

    public TokenAuthorizedPage()
    {
      InitializeComponent();
    }

    #region IBaseConfigurationPage implementation

    public override object DataObject
    {
      set
      {
        // The cast throws InvalidCastException for any other type; DisplayData and ApplyEdits both
        // read this field.
        authorized = (AuthorizedAuthentication)value;
      }
      get
      {
        return authorized;
      }
    }

    public override void DisplayData()
    {
      authorizedId.Text = authorized.Id;
      localListenUrl.Text = authorized.LocalListenUrl;
      resultExpression.Text = authorized.Result;
      authorizedDocumentation.Text = authorized.Documentation;
    }
    public override void ApplyEdits()
    {
      // The ID is stored as typed, while the other three fields pass through CompactTextValue.
      authorized.Id = authorizedId.Text;
      authorized.LocalListenUrl = CompactTextValue(localListenUrl.Text);
      authorized.Result = CompactTextValue(resultExpression.Text);
      authorized.Documentation = CompactTextValue(authorizedDocumentation.Text);
    }
    public override void ValidateContent(ValidationContext context)
    {
      // The ID is required only once the object holds some data, so an untouched empty entry
      // passes validation.
      if (!authorized.IsEmpty())
      {
        ValidateRequiredField(labelAuthorizedId.Text, authorizedId.Text);
      }
    }

    public override Control GetDefaultControlToFocusOn()
    {
      return authorizedId;
    }

    #endregion
    #region Event handlers

    private void xmlButton_Click(object sender, EventArgs e)
    {
      // Pending control text is written to the object first so that the XML editor starts from
      // what the user currently sees.
      ApplyEdits();
      ConfigElementXmlEditByUser<AuthorizedAuthentication> e1 = new ConfigElementXmlEditByUser<AuthorizedAuthentication>();
      if (e1.EditObjectAsXml(authorized, Res.BaseRestFilterConfig.AuthorizedParametersXmlTag))
      {
        // The controls are refreshed only when the XML edit reports success; otherwise they keep
        // their current text.
        DisplayData();
      }
    }

    private void deleteButton_Click(object sender, EventArgs e)
    {
      DeleteDataObjectAndGoBack();
    }

    #endregion
    #region Auto Generated Code

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the page's controls; the result box requires a template expression, and the two
    /// buttons are anchored bottom-left.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelDocumentation = new Label();
      this.resultExpression = new ExpressionTextBox();
      this.labelResult = new Label();
      this.authorizedId = new ExpressionTextBox();
      this.labelAuthorizedId = new Label();
      this.labelLocalListenUrl = new Label();
      this.localListenUrl = new RichTextBox();
      this.authorizedDocumentation = new RichTextBox();
      this.xmlButton = new Button();
      this.deleteButton = new Button();
      this.SuspendLayout();
      // 
      // labelDocumentation
      // 
      this.labelDocumentation.AutoSize = true;
      this.labelDocumentation.Location = new Point(6, 261);
      this.labelDocumentation.Name = "labelDocumentation";
      this.labelDocumentation.Size = new Size(29, 13);
      this.labelDocumentation.TabIndex = 30;
      this.labelDocumentation.Text = "Docs:";
      // 
      // resultExpression
      // 
      this.resultExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.resultExpression.Location = new Point(110, 58);
      this.resultExpression.Name = "resultExpression";
      this.resultExpression.RequireTemplateExpression = true;
      this.resultExpression.Size = new Size(476, 195);
      this.resultExpression.TabIndex = 2;
      // 
      // labelResult
      // 
      this.labelResult.AutoSize = true;
      this.labelResult.Location = new Point(6, 61);
      this.labelResult.Name = "labelResult";
      this.labelResult.Size = new Size(37, 13);
      this.labelResult.TabIndex = 28;
      this.labelResult.Text = "Result:";
      // 
      // authorizedId
      // 
      this.authorizedId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.authorizedId.Location = new Point(109, 6);
      this.authorizedId.Name = "authorizedId";
      this.authorizedId.Size = new Size(477, 20);
      this.authorizedId.TabIndex = 0;
      // 
      // labelAuthorizedId
      // 
      this.labelAuthorizedId.AutoSize = true;
      this.labelAuthorizedId.Location = new Point(6, 9);
      this.labelAuthorizedId.Name = "labelAuthorizedId";
      this.labelAuthorizedId.Size = new Size(29, 13);
      this.labelAuthorizedId.TabIndex = 25;
      this.labelAuthorizedId.Text = "ID:";
      // 
      // labelLocalListenUrl
      // 
      this.labelLocalListenUrl.AutoSize = true;
      this.labelLocalListenUrl.Location = new Point(6, 34);
      this.labelLocalListenUrl.Name = "labelLocalListenUrl";
      this.labelLocalListenUrl.Size = new Size(89, 13);
      this.labelLocalListenUrl.TabIndex = 32;
      this.labelLocalListenUrl.Text = "Local Listen URL:";
      // 
      // localListenUrl
      // 
      this.localListenUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.localListenUrl.Location = new Point(110, 31);
      this.localListenUrl.Multiline = false;
      this.localListenUrl.Name = "localListenUrl";
      this.localListenUrl.Size = new Size(476, 20);
      this.localListenUrl.TabIndex = 1;
      this.localListenUrl.Text = string.Empty;
      // 
      // authorizedDocumentation
      // 
      this.authorizedDocumentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.authorizedDocumentation.Location = new Point(110, 261);
      this.authorizedDocumentation.Name = "authorizedDocumentation";
      this.authorizedDocumentation.Size = new Size(476, 49);
      this.authorizedDocumentation.TabIndex = 39;
      this.authorizedDocumentation.Text = string.Empty;
      // 
      // xmlButton
      // 
      this.xmlButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.xmlButton.Image = Properties.Resources.xml_16x16;
      this.xmlButton.Location = new Point(6, 318);
      this.xmlButton.Name = "xmlButton";
      this.xmlButton.Size = new Size(24, 24);
      this.xmlButton.TabIndex = 47;
      this.xmlButton.UseVisualStyleBackColor = true;
      this.xmlButton.Click += new EventHandler(this.xmlButton_Click);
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
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.xmlButton);
      this.Controls.Add(this.deleteButton);
      this.Controls.Add(this.authorizedDocumentation);
      this.Controls.Add(this.localListenUrl);
      this.Controls.Add(this.labelLocalListenUrl);
      this.Controls.Add(this.labelDocumentation);
      this.Controls.Add(this.resultExpression);
      this.Controls.Add(this.labelResult);
      this.Controls.Add(this.authorizedId);
      this.Controls.Add(this.labelAuthorizedId);
      this.Name = "TokenAuthorizedPage";
      this.Size = new Size(600, 345);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}

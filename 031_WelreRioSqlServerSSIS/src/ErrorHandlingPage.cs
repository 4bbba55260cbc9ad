/*
 * Configuration page that edits one ErrorHandling object, assigned through DataObject. DisplayData
 * copies its properties into the text boxes, and ApplyEdits writes them back, so DataObject must
 * be set before either is called. The page also lets the user edit the same object as XML or
 * delete it through the base page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class ErrorHandlingPage : BaseRestConfigurationPage
	{
		private WelreRio.Rest.Configuration.ErrorHandling errorHandling;

		private System.ComponentModel.IContainer components;

		private Label documentationLabel;

		private ExpressionTextBox listTextBox;

		private Label listLabel;

		private ExpressionTextBox statusTextBox;

		private Label statusLabel;

		private ExpressionTextBox successMessageTextBox;

		private Label successMessageLabel;

		private ExpressionTextBox errorMessageTextBox;

		private Label errorMessageLabel;

		private ExpressionTextBox codeTextBox;

		private Label codeLabel;

		private RichTextBox documentationTextBox;

		private Button editXmlButton;

		private Button deleteButton;

		public override object DataObject
		{
			get
			{
				return errorHandling;
			}
			set
			{
				errorHandling = (WelreRio.Rest.Configuration.ErrorHandling)value;
			}
		}

		public ErrorHandlingPage()
		{
			InitializeComponent();
			InitializeContextVariables();
		}

		private void InitializeContextVariables()
		{
			// The status and list boxes get one context-specific variable. The code, error message
			// and success message boxes get a second one as well, listed first.
			string[] contextSpecificVariables = new string[1]
			{
				i.S.A.ha(-1439905223)
			};
			statusTextBox.ContextSpecificVariables = contextSpecificVariables;
			listTextBox.ContextSpecificVariables = contextSpecificVariables;
			contextSpecificVariables = new string[2]
			{
				i.S.A.ha(-1439905181),
				i.S.A.ha(-1439905223)
			};
			codeTextBox.ContextSpecificVariables = contextSpecificVariables;
			errorMessageTextBox.ContextSpecificVariables = contextSpecificVariables;
			successMessageTextBox.ContextSpecificVariables = contextSpecificVariables;
		}

		public override void DisplayData()
		{
			statusTextBox.Text = errorHandling.Status;
			listTextBox.Text = errorHandling.List;
			codeTextBox.Text = errorHandling.Code;
			errorMessageTextBox.Text = errorHandling.ErrorMessage;
			successMessageTextBox.Text = errorHandling.SuccessMessage;
			documentationTextBox.Text = errorHandling.Documentation;
		}

		public override void ApplyEdits()
		{
			// Status, code, success message and documentation are passed through CompactTextValue.
			// List and error message are stored exactly as typed.
			errorHandling.Status = CompactTextValue(statusTextBox.Text);
			errorHandling.List = listTextBox.Text;
			errorHandling.Code = CompactTextValue(codeTextBox.Text);
			errorHandling.ErrorMessage = errorMessageTextBox.Text;
			errorHandling.SuccessMessage = CompactTextValue(successMessageTextBox.Text);
			errorHandling.Documentation = CompactTextValue(documentationTextBox.Text);
		}

		public override void ValidateContent(BaseRestConfigurationPage.ValidationContext context)
		{
			// List and error message are required only when the object is not empty, so a blank
			// section passes validation.
			if (!WelreRio.Rest.Configuration.RestConfigurationExtensions.IsEmpty(errorHandling))
			{
				ValidateRequiredField(listLabel.Text, listTextBox.Text);
				ValidateRequiredField(errorMessageLabel.Text, errorMessageTextBox.Text);
			}
		}

		private void OnEditXmlClick(object sender, EventArgs e)
		{
			// Edits are applied first so the XML editor starts from what is on screen. The text
			// boxes are refreshed only when the editor returns true.
			ApplyEdits();
			ConfigElementXmlEditByUser<WelreRio.Rest.Configuration.ErrorHandling> configElementXmlEditByUser = new ConfigElementXmlEditByUser<WelreRio.Rest.Configuration.ErrorHandling>();
			if (configElementXmlEditByUser.EditObjectAsXml(errorHandling, i.S.A.ha(-1439934956)))
			{
				DisplayData();
			}
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return statusTextBox;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			documentationLabel = new Label();
			listTextBox = new ExpressionTextBox();
			listLabel = new Label();
			statusTextBox = new ExpressionTextBox();
			statusLabel = new Label();
			successMessageTextBox = new ExpressionTextBox();
			successMessageLabel = new Label();
			errorMessageTextBox = new ExpressionTextBox();
			errorMessageLabel = new Label();
			codeTextBox = new ExpressionTextBox();
			codeLabel = new Label();
			documentationTextBox = new RichTextBox();
			editXmlButton = new Button();
			deleteButton = new Button();
			SuspendLayout();
			documentationLabel.AutoSize = true;
			documentationLabel.Location = new Point(6, 142);
			documentationLabel.Name = i.S.A.ha(-1439904879);
			documentationLabel.Size = new Size(29, 13);
			documentationLabel.TabIndex = 30;
			documentationLabel.Text = i.S.A.ha(-1439904865);
			listTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			listTextBox.Location = new Point(106, 32);
			listTextBox.Name = i.S.A.ha(-1439934862);
			listTextBox.RequireTemplateExpression = true;
			listTextBox.Size = new Size(482, 20);
			listTextBox.TabIndex = 1;
			listLabel.AutoSize = true;
			listLabel.Location = new Point(6, 35);
			listLabel.Name = i.S.A.ha(-1439934912);
			listLabel.Size = new Size(53, 13);
			listLabel.TabIndex = 28;
			listLabel.Text = i.S.A.ha(-1439934898);
			statusTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			statusTextBox.Location = new Point(106, 6);
			statusTextBox.Name = i.S.A.ha(-1439934560);
			statusTextBox.RequireTemplateExpression = true;
			statusTextBox.Size = new Size(482, 20);
			statusTextBox.TabIndex = 0;
			statusLabel.AutoSize = true;
			statusLabel.Location = new Point(6, 9);
			statusLabel.Name = i.S.A.ha(-1439934544);
			statusLabel.Size = new Size(37, 13);
			statusLabel.TabIndex = 25;
			statusLabel.Text = i.S.A.ha(-1439934592);
			successMessageTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			successMessageTextBox.Location = new Point(106, 115);
			successMessageTextBox.Name = i.S.A.ha(-1439934579);
			successMessageTextBox.RequireTemplateExpression = true;
			successMessageTextBox.Size = new Size(482, 20);
			successMessageTextBox.TabIndex = 4;
			successMessageLabel.AutoSize = true;
			successMessageLabel.Location = new Point(6, 118);
			successMessageLabel.Name = i.S.A.ha(-1439934491);
			successMessageLabel.Size = new Size(94, 13);
			successMessageLabel.TabIndex = 32;
			successMessageLabel.Text = i.S.A.ha(-1439934467);
			errorMessageTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			errorMessageTextBox.Location = new Point(106, 89);
			errorMessageTextBox.Name = i.S.A.ha(-1439934509);
			errorMessageTextBox.RequireTemplateExpression = true;
			errorMessageTextBox.Size = new Size(482, 20);
			errorMessageTextBox.TabIndex = 3;
			errorMessageLabel.AutoSize = true;
			errorMessageLabel.Location = new Point(6, 92);
			errorMessageLabel.Name = i.S.A.ha(-1439934679);
			errorMessageLabel.Size = new Size(75, 13);
			errorMessageLabel.TabIndex = 34;
			errorMessageLabel.Text = i.S.A.ha(-1439934657);
			codeTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			codeTextBox.Location = new Point(106, 60);
			codeTextBox.Name = i.S.A.ha(-1439934701);
			codeTextBox.RequireTemplateExpression = true;
			codeTextBox.Size = new Size(482, 20);
			codeTextBox.TabIndex = 2;
			codeLabel.AutoSize = true;
			codeLabel.Location = new Point(6, 63);
			codeLabel.Name = i.S.A.ha(-1439934623);
			codeLabel.Size = new Size(57, 13);
			codeLabel.TabIndex = 36;
			codeLabel.Text = i.S.A.ha(-1439934609);
			documentationTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			documentationTextBox.Location = new Point(106, 139);
			documentationTextBox.Name = i.S.A.ha(-1439905588);
			documentationTextBox.Size = new Size(482, 49);
			documentationTextBox.TabIndex = 5;
			documentationTextBox.Text = string.Empty;
			editXmlButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			editXmlButton.Image = Properties.Resources.xml_16x16;
			editXmlButton.Location = new Point(6, 209);
			editXmlButton.Name = i.S.A.ha(-1439905309);
			editXmlButton.Size = new Size(24, 24);
			editXmlButton.TabIndex = 49;
			editXmlButton.UseVisualStyleBackColor = true;
			editXmlButton.Click += OnEditXmlClick;
			deleteButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			deleteButton.Image = Properties.Resources.erase_16x16;
			deleteButton.Location = new Point(35, 209);
			deleteButton.Name = i.S.A.ha(-1439905292);
			deleteButton.Size = new Size(24, 24);
			deleteButton.TabIndex = 50;
			deleteButton.UseVisualStyleBackColor = true;
			deleteButton.Click += delegate
			{
				DeleteDataObjectAndGoBack();
			};
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(editXmlButton);
			base.Controls.Add(deleteButton);
			base.Controls.Add(documentationTextBox);
			base.Controls.Add(codeTextBox);
			base.Controls.Add(codeLabel);
			base.Controls.Add(errorMessageTextBox);
			base.Controls.Add(errorMessageLabel);
			base.Controls.Add(successMessageTextBox);
			base.Controls.Add(successMessageLabel);
			base.Controls.Add(documentationLabel);
			base.Controls.Add(listTextBox);
			base.Controls.Add(listLabel);
			base.Controls.Add(statusTextBox);
			base.Controls.Add(statusLabel);
			base.Name = i.S.A.ha(-1439934656);
			base.Size = new Size(600, 236);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

/*
 * Edits a Get configuration object handed in through DataObject. DisplayData copies the URL, item,
 * value and documentation into the text boxes and shows a summary on the parameters link.
 * ApplyEdits writes the compacted text back. Parameters are not edited on this page; the link
 * opens a separate list through Mediator. The XML button opens an XML editor on the same object.
 */
using System.Windows.Forms;
using System;
using System.ComponentModel;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class GetPage : BaseRestConfigurationPage
	{
		private WelreRio.Rest.Configuration.Get config;

		public GetPage() : base()
		{
			InitializeComponent();
			InitExpressions();
		}

		private void InitExpressions()
		{
			txtRequestURI.ContextSpecificVariables = new string[] { i.S.A.ha(-1439905181), i.S.A.ha(-1439905240), i.S.A.ha(-1439927394) };
			txtResultValue.ContextSpecificVariables = new string[] { i.S.A.ha(-1439905223), i.S.A.ha(-1439927312), i.S.A.ha(-1439913082), i.S.A.ha(-1439905240) };
			txtResultName.ContextSpecificVariables = new string[] { i.S.A.ha(-1439905181), i.S.A.ha(-1439905223) };
		}

		public override object DataObject
		{
			get
			{
				return config;
			}
			set
			{
				// This is a direct cast: null is accepted, but any other type throws
				// InvalidCastException.
				config = (WelreRio.Rest.Configuration.Get)value;
			}
		}

		public override void DisplayData()
		{
			// DataObject must be assigned first, because every line here reads from config.
			txtRequestURI.Text = config.Url;
			linkParameters.Text = GetTextForLinkToArrayPage(config.Parameters, null);
			txtResultName.Text = config.Item;
			txtResultValue.Text = config.Value;
			txtDocumentation.Text = config.Documentation;
		}

		public override void ApplyEdits()
		{
			// Parameters are left out here, since the link handler edits them directly on config.
			config.Value = CompactTextValue(txtResultValue.Text);
			config.Url = CompactTextValue(txtRequestURI.Text);
			config.Item = CompactTextValue(txtResultName.Text);
			config.Documentation = CompactTextValue(txtDocumentation.Text);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return this.txtRequestURI;
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			// Typed edits are applied first so the XML editor sees them. The boxes reload only
			// when EditObjectAsXml returns true.
			ApplyEdits();
			var edit = new ConfigElementXmlEditByUser<WelreRio.Rest.Configuration.Get>();
			if (edit.EditObjectAsXml(config, i.S.A.ha(-1439927300)))
				DisplayData();
		}

		private void linkParameters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowRestParametersList(config);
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

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtRequestURI = new ExpressionTextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtResultName = new ExpressionTextBox();
			this.txtDocumentation = new System.Windows.Forms.RichTextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.txtResultValue = new ExpressionTextBox();
			this.button5 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.linkParameters = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 119);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Note";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(29, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "URI";
			// 
			// txtRequestURI
			// 
			this.txtRequestURI.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtRequestURI.Location = new System.Drawing.Point(78, 9);
			this.txtRequestURI.Name = "txtRequestURI";
			this.txtRequestURI.Size = new System.Drawing.Size(471, 20);
			this.txtRequestURI.TabIndex = 1;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 57);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(27, 13);
			this.label6.TabIndex = 4;
			this.label6.Text = "Item";
			// 
			// txtResultName
			// 
			this.txtResultName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtResultName.Location = new System.Drawing.Point(78, 57);
			this.txtResultName.Name = "txtResultName";
			this.txtResultName.RequireTemplateExpression = true;
			this.txtResultName.Size = new System.Drawing.Size(471, 20);
			this.txtResultName.TabIndex = 5;
			// 
			// txtDocumentation
			// 
			this.txtDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDocumentation.Location = new System.Drawing.Point(78, 116);
			this.txtDocumentation.Name = "txtDocumentation";
			this.txtDocumentation.Size = new System.Drawing.Size(471, 49);
			this.txtDocumentation.TabIndex = 9;
			this.txtDocumentation.Text = "";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(6, 85);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(34, 13);
			this.label13.TabIndex = 6;
			this.label13.Text = "Value";
			// 
			// txtResultValue
			// 
			this.txtResultValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtResultValue.Location = new System.Drawing.Point(78, 85);
			this.txtResultValue.Name = "txtResultValue";
			this.txtResultValue.RequireTemplateExpression = true;
			this.txtResultValue.Size = new System.Drawing.Size(471, 20);
			this.txtResultValue.TabIndex = 7;
			// 
			// button5
			// 
			this.button5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button5.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
			this.button5.Location = new System.Drawing.Point(6, 179);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(24, 24);
			this.button5.TabIndex = 10;
			this.button5.UseVisualStyleBackColor = true;
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// button3
			// 
			this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button3.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.erase_16x16;
			this.button3.Location = new System.Drawing.Point(36, 179);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(24, 24);
			this.button3.TabIndex = 11;
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler((object sender, EventArgs e) => DeleteDataObjectAndGoBack());
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(6, 33);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(60, 13);
			this.label7.TabIndex = 2;
			this.label7.Text = "Parameters";
			// 
			// linkParameters
			// 
			this.linkParameters.AutoSize = true;
			this.linkParameters.Location = new System.Drawing.Point(75, 33);
			this.linkParameters.Name = "linkParameters";
			this.linkParameters.Size = new System.Drawing.Size(41, 13);
			this.linkParameters.TabIndex = 3;
			this.linkParameters.TabStop = true;
			this.linkParameters.Text = "<none>";
			this.linkParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkParameters_LinkClicked);
			// 
			// GetPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label7);
			this.Controls.Add(this.linkParameters);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtResultName);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.txtRequestURI);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtResultValue);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.txtDocumentation);
			this.Controls.Add(this.label3);
			this.Name = "GetPage";
			this.Size = new System.Drawing.Size(563, 206);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private ExpressionTextBox txtRequestURI;
		private System.Windows.Forms.Label label6;
		private ExpressionTextBox txtResultName;
		private System.Windows.Forms.RichTextBox txtDocumentation;
		private System.Windows.Forms.Label label13;
		private ExpressionTextBox txtResultValue;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.LinkLabel linkParameters;
	}
}

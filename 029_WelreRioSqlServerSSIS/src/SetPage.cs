/*
 * A WinForms page that edits one `Set` request element. The `DataObject` setter supplies the
 * `Set`, `DisplayData` copies its fields into the controls, and `ApplyEdits` writes the control
 * values back, passing text through `CompactTextValue`. The XML button first applies the pending
 * edits, lets the user edit the element as XML, and reloads the controls only when that edit
 * succeeds. The constructor fills the method combo from the `methodType` enum and gives each
 * expression box its own context variables.
 */
using System;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	public class SetPage : BaseRestConfigurationPage
	{
		Set requestSet;

		System.ComponentModel.IContainer components;
		Label labelDocumentation;
		Label labelUrl;
		ExpressionTextBox textUrl;
		Label labelItem;
		ExpressionTextBox textItem;
		RichTextBox textDocumentation;
		Label labelValue;
		ExpressionTextBox textValue;
		Button buttonEditXml;
		Button buttonDelete;
		Label labelParameters;
		LinkLabel linkParameters;
		Label labelMethod;
		ComboBox comboMethod;
		CheckBox checkNotRegular;

		public SetPage()
		{
			InitializeComponent();
			// Binding to the enum values makes `SelectedItem` a `methodType`, which is why
			// `ApplyEdits` can cast it directly.
			comboMethod.DataSource = Enum.GetValues(typeof(methodType));
			SetupContextVariables();
		}

		void SetupContextVariables()
		{
			textUrl.ContextSpecificVariables = new[] { i.S.A.ha(1031300863), i.S.A.ha(1031300788) };
			textValue.ContextSpecificVariables = new[] { i.S.A.ha(1031300773), i.S.A.ha(1031331692), i.S.A.ha(1031276314), i.S.A.ha(1031300788) };
			textItem.ContextSpecificVariables = new[] { i.S.A.ha(1031300863), i.S.A.ha(1031300773) };
		}

		public override object DataObject
		{
			get { return requestSet; }
			set { requestSet = (Set)value; }
		}

		public override void DisplayData()
		{
			// An unspecified method is shown as POST, which matches `ApplyEdits` storing POST as
			// "not specified".
			comboMethod.SelectedItem = requestSet.MethodSpecified ? requestSet.Method : methodType.POST;
			textUrl.Text = requestSet.Url;
			linkParameters.Text = GetTextForLinkToArrayPage(requestSet.Parameters, null);
			textItem.Text = requestSet.Item;
			textValue.Text = requestSet.Value;
			// The box is checked only when `Regular` was explicitly set to false. An unspecified
			// `Regular` shows unchecked.
			checkNotRegular.Checked = requestSet.RegularSpecified && !requestSet.Regular;
			textDocumentation.Text = requestSet.Documentation;
		}

		public override void ApplyEdits()
		{
			var method = (methodType)comboMethod.SelectedItem;

			// POST is stored as unspecified, with `Method` parked at GET. For example, choosing
			// PUT stores `MethodSpecified` true and PUT, while choosing POST stores false and GET,
			// which `DisplayData` shows as POST again.
			requestSet.MethodSpecified = method != methodType.POST;
			requestSet.Method = requestSet.MethodSpecified ? method : methodType.GET;
			requestSet.Value = CompactTextValue(textValue.Text);

			requestSet.Url = CompactTextValue(textUrl.Text);

			requestSet.Item = CompactTextValue(textItem.Text);

			// Unchecking leaves `Regular` true but unspecified.
			requestSet.RegularSpecified = checkNotRegular.Checked;
			requestSet.Regular = !checkNotRegular.Checked;

			requestSet.Documentation = CompactTextValue(textDocumentation.Text);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return comboMethod;
		}

		void OnEditXmlClick(object sender, EventArgs e)
		{
			// The editor must see the current control values, not the last saved ones.
			ApplyEdits();

			var editor = new ConfigElementXmlEditByUser<Set>();

			if (editor.EditObjectAsXml(requestSet, i.S.A.ha(1031342387)))
				DisplayData();
		}

		void OnDeleteClick(object sender, EventArgs e)
		{
			DeleteDataObjectAndGoBack();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.labelDocumentation = new System.Windows.Forms.Label();
			this.labelUrl = new System.Windows.Forms.Label();
			this.textUrl = new ExpressionTextBox();
			labelItem = new System.Windows.Forms.Label();
			textItem = new ExpressionTextBox();
			textDocumentation = new System.Windows.Forms.RichTextBox();
			labelValue = new System.Windows.Forms.Label();
			textValue = new ExpressionTextBox();
			buttonEditXml = new System.Windows.Forms.Button();
			buttonDelete = new System.Windows.Forms.Button();
			labelParameters = new System.Windows.Forms.Label();
			linkParameters = new System.Windows.Forms.LinkLabel();
			labelMethod = new System.Windows.Forms.Label();
			comboMethod = new System.Windows.Forms.ComboBox();
			checkNotRegular = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelDocumentation
			// 
			labelDocumentation.AutoSize = true;
			labelDocumentation.Location = new System.Drawing.Point(6, 175);
			labelDocumentation.Name = i.S.A.ha(1031300877);
			labelDocumentation.Size = new System.Drawing.Size(29, 13);
			labelDocumentation.TabIndex = 8;
			labelDocumentation.Text = i.S.A.ha(1031300867);
			// 
			// labelUrl
			// 
			labelUrl.AutoSize = true;
			labelUrl.Location = new System.Drawing.Point(6, 37);
			labelUrl.Name = i.S.A.ha(1031301098);
			labelUrl.Size = new System.Drawing.Size(29, 13);
			labelUrl.TabIndex = 0;
			labelUrl.Text = i.S.A.ha(1031301087);
			// 
			// textUrl
			// 
			textUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textUrl.Location = new System.Drawing.Point(78, 35);
			textUrl.Name = i.S.A.ha(1031301073);
			textUrl.Size = new System.Drawing.Size(471, 20);
			textUrl.TabIndex = 1;
			// 
			// labelItem
			// 
			labelItem.AutoSize = true;
			labelItem.Location = new System.Drawing.Point(6, 86);
			labelItem.Name = i.S.A.ha(1031331660);
			labelItem.Size = new System.Drawing.Size(27, 13);
			labelItem.TabIndex = 4;
			labelItem.Text = i.S.A.ha(1031331650);
			// 
			// textItem
			// 
			textItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textItem.Location = new System.Drawing.Point(78, 86);
			textItem.Name = i.S.A.ha(1031331765);
			textItem.RequireTemplateExpression = true;
			textItem.Size = new System.Drawing.Size(471, 20);
			textItem.TabIndex = 5;
			// 
			// textDocumentation
			// 
			textDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textDocumentation.Location = new System.Drawing.Point(78, 172);
			textDocumentation.Name = i.S.A.ha(1031300176);
			textDocumentation.Size = new System.Drawing.Size(471, 49);
			textDocumentation.TabIndex = 9;
			textDocumentation.Text = "";
			// 
			// labelValue
			// 
			labelValue.AutoSize = true;
			labelValue.Location = new System.Drawing.Point(6, 114);
			labelValue.Name = i.S.A.ha(1031331755);
			labelValue.Size = new System.Drawing.Size(34, 13);
			labelValue.TabIndex = 6;
			labelValue.Text = i.S.A.ha(1031303414);
			// 
			// textValue
			// 
			textValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			textValue.Location = new System.Drawing.Point(78, 114);
			textValue.Name = i.S.A.ha(1031331738);
			textValue.RequireTemplateExpression = true;
			textValue.Size = new System.Drawing.Size(471, 20);
			textValue.TabIndex = 7;
			// 
			// buttonEditXml
			// 
			buttonEditXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			buttonEditXml.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
			buttonEditXml.Location = new System.Drawing.Point(6, 235);
			buttonEditXml.Name = i.S.A.ha(1031300479);
			buttonEditXml.Size = new System.Drawing.Size(24, 24);
			buttonEditXml.TabIndex = 10;
			buttonEditXml.UseVisualStyleBackColor = true;
			buttonEditXml.Click += new System.EventHandler(OnEditXmlClick);
			// 
			// buttonDelete
			// 
			buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			buttonDelete.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.erase_16x16;
			buttonDelete.Location = new System.Drawing.Point(36, 235);
			buttonDelete.Name = i.S.A.ha(1031300456);
			buttonDelete.Size = new System.Drawing.Size(24, 24);
			buttonDelete.TabIndex = 11;
			buttonDelete.UseVisualStyleBackColor = true;
			buttonDelete.Click += new System.EventHandler(OnDeleteClick);
			// 
			// labelParameters
			// 
			labelParameters.AutoSize = true;
			labelParameters.Location = new System.Drawing.Point(6, 62);
			labelParameters.Name = i.S.A.ha(1031331721);
			labelParameters.Size = new System.Drawing.Size(60, 13);
			labelParameters.TabIndex = 2;
			labelParameters.Text = i.S.A.ha(1031300107);
			// 
			// linkParameters
			// 
			linkParameters.AutoSize = true;
			linkParameters.Location = new System.Drawing.Point(75, 62);
			linkParameters.Name = i.S.A.ha(1031300212);
			linkParameters.Size = new System.Drawing.Size(41, 13);
			linkParameters.TabIndex = 3;
			linkParameters.TabStop = true;
			linkParameters.Text = i.S.A.ha(1031300958);
			linkParameters.LinkClicked += (sender, e) => Mediator.ShowRestParametersList(requestSet);
			// 
			// labelMethod
			// 
			labelMethod.AutoSize = true;
			labelMethod.Location = new System.Drawing.Point(6, 9);
			labelMethod.Name = i.S.A.ha(1031342367);
			labelMethod.Size = new System.Drawing.Size(43, 13);
			labelMethod.TabIndex = 12;
			labelMethod.Text = i.S.A.ha(1031301003);
			// 
			// comboMethod
			// 
			comboMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboMethod.DropDownWidth = 60;
			comboMethod.FormattingEnabled = true;
			comboMethod.ItemHeight = 13;
			comboMethod.Location = new System.Drawing.Point(78, 6);
			comboMethod.Name = i.S.A.ha(1031301112);
			comboMethod.Size = new System.Drawing.Size(76, 21);
			comboMethod.TabIndex = 13;
			// 
			// checkNotRegular
			// 
			checkNotRegular.AutoSize = true;
			checkNotRegular.Location = new System.Drawing.Point(9, 141);
			checkNotRegular.Name = i.S.A.ha(1031342351);
			checkNotRegular.Size = new System.Drawing.Size(258, 17);
			checkNotRegular.TabIndex = 14;
			checkNotRegular.Text = i.S.A.ha(1031342450);
			checkNotRegular.UseVisualStyleBackColor = true;
			// 
			// SetPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(checkNotRegular);
			this.Controls.Add(labelMethod);
			this.Controls.Add(comboMethod);
			this.Controls.Add(labelParameters);
			this.Controls.Add(linkParameters);
			this.Controls.Add(labelItem);
			this.Controls.Add(textItem);
			this.Controls.Add(buttonEditXml);
			this.Controls.Add(textUrl);
			this.Controls.Add(buttonDelete);
			this.Controls.Add(labelUrl);
			this.Controls.Add(textValue);
			this.Controls.Add(labelValue);
			this.Controls.Add(textDocumentation);
			this.Controls.Add(labelDocumentation);
			this.Name = i.S.A.ha(1031342521);
			this.Size = new System.Drawing.Size(563, 262);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

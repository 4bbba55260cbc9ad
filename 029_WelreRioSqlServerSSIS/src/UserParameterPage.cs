/*
 * Edits one UserParameter on a configuration page. DisplayData copies its name, default, type,
 * docs, editor expression and, when shown, its enumerable flag into the controls, and ApplyEdits
 * copies them back. DataObject must be set to a UserParameter before either method is called. The
 * XML button first applies pending edits, then lets the user edit the object as XML, and reloads
 * the controls if that edit is accepted. The mediator decides on each display whether the
 * enumerable row is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class UserParameterPage : BaseRestConfigurationPage
	{
		/// <summary>
		/// Parameter being edited; ApplyEdits writes straight into this object.
		/// </summary>
		private UserParameter obj;
		private IContainer components;
		private Label labelName;
		private TextBox textBoxName;
		private Label labelType;
		private Label labelDefault;
		private ComboBox comboBoxType;
		private Label labelFormat;
		private TextBox textBoxDefault;
		private Label labelDocs;
		private RichTextBox richTextBoxDocs;
		private ComboBox comboBoxEnumerable;
		private Button buttonOpenConfig;
		private Label labelEditor;
		private ExpressionTextBox textBoxExpression;

		public UserParameterPage () {
			InitializeComponent();
			MakeUIAdjustments();
			// The type list holds the enum's values, so ApplyEdits can cast SelectedItem back to
			// UserParameterType.
			comboBoxType.DataSource = Enum.GetValues(typeof(UserParameterType));
			// Only false and true are offered, so ApplyEdits can unbox SelectedItem to bool.
			comboBoxEnumerable.DataSource = new[] {false, true};
		}

		public override object DataObject {
			get { return obj; }
			// A value of another type throws InvalidCastException here. Null is accepted, but
			// DisplayData and ApplyEdits then fail when they dereference it.
			set { obj = (UserParameter)value; }
		}

		[Browsable(false)]
		internal bool EnumerableVisible {
			// Label and combo are toggled together, so the label's visibility is read as the state
			// of both.
			get { return labelFormat.Visible; }
			set { labelFormat.Visible = comboBoxEnumerable.Visible = value; }
		}

		public override void DisplayData () {
			// Visibility is decided anew on each display, and ApplyEdits uses this same flag to
			// decide whether to write the enumerable value.
			EnumerableVisible = Mediator.ShouldShowEnumerableInUserParameters();
			textBoxName.Text = obj.Name;
			textBoxDefault.Text = obj.Default;
			// Selection is matched against the enum values bound in the constructor.
			comboBoxType.SelectedItem = obj.Type;
			richTextBoxDocs.Text = obj.Documentation;
			textBoxExpression.Text = obj.Editor;
			if(EnumerableVisible) {
				// This shows the enumerable value, treating an unspecified value as false.
				// ApplyEdits writes the same choice to both, so they stay in step.
				comboBoxEnumerable.SelectedItem = obj.EnumerableSpecified && obj.Enumerable;
			}
		}

		public override void ApplyEdits () {
			obj.Name = textBoxName.Text;
			// Default, docs and editor pass through CompactTextValue; the name is stored exactly
			// as typed.
			obj.Default = CompactTextValue(textBoxDefault.Text);
			obj.Type = (UserParameterType)comboBoxType.SelectedItem;
			obj.Documentation = CompactTextValue(richTextBoxDocs.Text);
			obj.Editor = CompactTextValue(textBoxExpression.Text);
			// When the row is hidden, the stored Enumerable and EnumerableSpecified values stay as
			// they were.
			if(EnumerableVisible) {
				obj.Enumerable = obj.EnumerableSpecified = (bool)comboBoxEnumerable.SelectedItem;
			}
		}

		public override Control GetDefaultControlToFocusOn () {
			return textBoxName;
		}

		private void MakeUIAdjustments () {
			// Makes Name available as a variable in the editor expression box.
			textBoxExpression.ContextSpecificVariables = new[] {"Name"};
		}

		private void buttonOpenConfig_Click (object sender, EventArgs e) {
			// Pending edits are written first, so the XML editor starts from what the user sees
			// rather than from the last saved values.
			ApplyEdits();
			// The helper is told to rename the root element between userParameter and Parameter
			// while the object is edited as XML.
			ConfigElementXmlEditByUser<UserParameter> editByUser = new ConfigElementXmlEditByUser<UserParameter> { RootElementToRename = "userParameter", RootElementNewName = "Parameter" };
			// Controls are reloaded only when the XML edit reports success; otherwise they keep
			// the values just applied.
			if(editByUser.EditObjectAsXml(obj, Res.TreeView.UserParameterPage4)) {
				DisplayData();
			}
		}

		protected override void Dispose (bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent () {
			labelDocs = new Label();
			textBoxName = new TextBox();
			labelName = new Label();
			labelDefault = new Label();
			comboBoxType = new ComboBox();
			labelType = new Label();
			textBoxDefault = new TextBox();
			labelFormat = new Label();
			richTextBoxDocs = new RichTextBox();
			comboBoxEnumerable = new ComboBox();
			buttonOpenConfig = new Button();
			labelEditor = new Label();
			textBoxExpression = new ExpressionTextBox();
			SuspendLayout();
			// labelDocs
			labelDocs.AutoSize = true;
			labelDocs.Location = new Point(6, 148);
			labelDocs.Name = "labelDocs";
			labelDocs.Size = new Size(29, 13);
			labelDocs.TabIndex = 30;
			labelDocs.Text = "Docs:";
			// textBoxName
			textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxName.Location = new Point(92, 6);
			textBoxName.Name = "textBoxName";
			textBoxName.Size = new Size(496, 20);
			textBoxName.TabIndex = 0;
			// labelName
			labelName.AutoSize = true;
			labelName.Location = new Point(6, 9);
			labelName.Name = "labelName";
			labelName.Size = new Size(35, 13);
			labelName.TabIndex = 25;
			labelName.Text = "Name:";
			// labelDefault
			labelDefault.AutoSize = true;
			labelDefault.Location = new Point(6, 62);
			labelDefault.Name = "labelDefault";
			labelDefault.Size = new Size(71, 13);
			labelDefault.TabIndex = 32;
			labelDefault.Text = "Default value:";
			// comboBoxType
			comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxType.FormattingEnabled = true;
			comboBoxType.ItemHeight = 13;
			comboBoxType.Location = new Point(92, 32);
			comboBoxType.Name = "comboBoxType";
			comboBoxType.Size = new Size(98, 21);
			comboBoxType.TabIndex = 1;
			// labelType
			labelType.AutoSize = true;
			labelType.Location = new Point(6, 35);
			labelType.Name = "labelType";
			labelType.Size = new Size(31, 13);
			labelType.TabIndex = 37;
			labelType.Text = "Type:";
			// textBoxDefault
			textBoxDefault.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxDefault.Location = new Point(92, 59);
			textBoxDefault.Name = "textBoxDefault";
			textBoxDefault.Size = new Size(496, 20);
			textBoxDefault.TabIndex = 2;
			// labelFormat
			labelFormat.AutoSize = true;
			labelFormat.Location = new Point(6, 88);
			labelFormat.Name = "labelFormat";
			labelFormat.Size = new Size(63, 13);
			labelFormat.TabIndex = 38;
			labelFormat.Text = "Enumerable:";
			// richTextBoxDocs
			richTextBoxDocs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			richTextBoxDocs.Location = new Point(92, 148);
			richTextBoxDocs.Name = "richTextBoxDocs";
			richTextBoxDocs.Size = new Size(496, 49);
			richTextBoxDocs.TabIndex = 3;
			richTextBoxDocs.Text = String.Empty;
			// comboBoxEnumerable
			comboBoxEnumerable.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxEnumerable.FormattingEnabled = true;
			comboBoxEnumerable.ItemHeight = 13;
			comboBoxEnumerable.Location = new Point(92, 85);
			comboBoxEnumerable.Name = "comboBoxEnumerable";
			comboBoxEnumerable.Size = new Size(98, 21);
			comboBoxEnumerable.TabIndex = 4;
			// buttonOpenConfig
			buttonOpenConfig.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			buttonOpenConfig.Image = Properties.Resources.xml_16x16;
			buttonOpenConfig.Location = new Point(6, 203);
			buttonOpenConfig.Name = "buttonOpenConfig";
			buttonOpenConfig.Size = new Size(24, 24);
			buttonOpenConfig.TabIndex = 5;
			buttonOpenConfig.UseVisualStyleBackColor = true;
			buttonOpenConfig.Click += new EventHandler(buttonOpenConfig_Click);
			// labelEditor
			labelEditor.AutoSize = true;
			labelEditor.Location = new Point(6, 115);
			labelEditor.Name = "labelEditor";
			labelEditor.Size = new Size(34, 13);
			labelEditor.TabIndex = 39;
			labelEditor.Text = "Editor:";
			// textBoxExpression
			textBoxExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxExpression.Fields = null;
			textBoxExpression.Location = new Point(92, 112);
			textBoxExpression.Name = "textBoxExpression";
			textBoxExpression.Size = new Size(496, 20);
			textBoxExpression.TabIndex = 40;
			// UserParameterPage
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(textBoxExpression);
			Controls.Add(labelEditor);
			Controls.Add(buttonOpenConfig);
			Controls.Add(comboBoxEnumerable);
			Controls.Add(richTextBoxDocs);
			Controls.Add(labelFormat);
			Controls.Add(textBoxDefault);
			Controls.Add(comboBoxType);
			Controls.Add(labelType);
			Controls.Add(labelDefault);
			Controls.Add(labelDocs);
			Controls.Add(textBoxName);
			Controls.Add(labelName);
			Name = "UserParameterPage";
			Size = new Size(600, 230);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

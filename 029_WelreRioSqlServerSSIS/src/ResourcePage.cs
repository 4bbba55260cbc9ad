/*
 * Property page for editing a single REST Resource configuration object in Windows Forms. The
 * DataObject setter must run before DisplayData, which copies the resource's name, template,
 * properties, documentation and five permission strings into the controls and builds the link
 * texts; ApplyEdits copies the controls back into the resource. DisplayData also changes the data:
 * it sets empty Fields and empty Create, Update, Delete and Upsert actions to null. The XML edit
 * button applies pending edits first and redisplays only when the XML editor returns true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Configuration.Management;
using WelreRio.Rest.Configuration.Meta;

namespace WelreRio.SqlServer.SSIS
{
	public class ResourcePage : BaseRestConfigurationPage
	{
		/// <summary>
		/// Resource being edited; it is shared by every display, apply, validate and link handler,
		/// so it must be set through DataObject before any of them runs.
		/// </summary>
		private WelreRio.Rest.Configuration.Resource ResourceData;
		private IContainer components;

		private TextBox txtName;

		private Label label1;

		private Label label2;

		private ExpressionTextBox PropertiesText;

		private Label label3;

		private ComboBox cboTemplate;

		private RichTextBox Documentation;

		private Label label5;

		private GroupBox gbMethods;

		private CheckBox chkAllowUpsert;

		private CheckBox chkAllowDelete;

		private CheckBox chkAllowUpdate;

		private CheckBox chkAllowCreate;

		private CheckBox chkAllowRead;

		private LinkLabel lnkRead;

		private LinkLabel lnkCreate;

		private LinkLabel lnkUpdate;

		private LinkLabel lnkDelete;

		private LinkLabel lnkUpsert;

		private LinkLabel lnkFields;

		private Label label4;

		private Button btnXmlEditResource;

		public override object DataObject
		{
			get
			{
				return this.ResourceData;
			}
			set
			{
				// A direct cast, so assigning an object that is not a Resource throws
				// InvalidCastException, while null is stored as is.
				this.ResourceData = (WelreRio.Rest.Configuration.Resource)value;
			}
		}

		public ResourcePage()
		{
			this.InitializeComponent();
			this.InitUI();
		}

		private void InitUI()
		{
			this.PropertiesText.ContextSpecificVariables = new string[1] {"CONTEXT_RESOURCE"};
		}

		public override void DisplayData()
		{
			// Converts a stored permission string to a checkbox state: only the Disallow value
			// unchecks, and null or any other string checks. ApplyEdits writes the reverse, so
			// after one display and apply round trip any other stored value becomes null.
			Func<string, bool?> action = new Func<string, bool?>((a =>
			{
				return new bool?(a != Elements.Actions.Element_Disallow);
			}));
			this.txtName.Text = this.ResourceData.Name;
			this.PropertiesText.Text = this.ResourceData.Properties;
			this.Documentation.Text = this.ResourceData.Documentation;
			// Templates must be loaded before the fields link text is built, because
			// GetTextForLinkToFieldsPage reads cboTemplate.SelectedItem.
			this.LoadTemplates();
			// An empty Fields element is replaced by null here, so simply displaying the page can
			// change the resource.
			if (this.ResourceData.Fields.IsEmpty())
				this.ResourceData.Fields = (Fields)null;
			this.lnkFields.Text = this.GetTextForLinkToFieldsPage(this.ResourceData.Fields);
			this.chkAllowRead.Checked = (bool)action(this.ResourceData.CanRead);
			this.chkAllowUpsert.Checked = (bool)action(this.ResourceData.CanUpsert);
			this.chkAllowDelete.Checked = (bool)action(this.ResourceData.CanDelete);
			this.chkAllowUpdate.Checked = (bool)action(this.ResourceData.CanUpdate);
			this.chkAllowCreate.Checked = (bool)action(this.ResourceData.CanCreate);
			// Read only gets its link text; the other four actions go through ManageLinkForAction,
			// which also drops them when empty.
			this.lnkRead.Text = BaseRestConfigurationPage.GetTextForLinkToArrayPage(this.ResourceData.Read, Elements.Actions.Element_Read);
			this.ManageLinkForAction(this.lnkCreate, this.ResourceData.Create, new System.Action(this.ClearCreate));
			this.ManageLinkForAction(this.lnkUpdate, this.ResourceData.Update, new System.Action(this.ClearUpdate));
			this.ManageLinkForAction(this.lnkDelete, this.ResourceData.Delete, new System.Action(this.ClearDelete));
			this.ManageLinkForAction(this.lnkUpsert, this.ResourceData.Upsert, new System.Action(this.ClearUpsert));
		}

		private void LoadTemplates()
		{
			// The blank first entry stands for no template, and the resource's own name is removed
			// so it cannot pick itself. Example: templates A and B on a resource named A give the
			// list blank and B, and the combo stays enabled because the count is 2. A stored
			// template that is not in the list falls back to index 0, the blank entry.
			List<string> items = new List<string>() { string.Empty };
			items.AddRange(Mediator.GetTemplateResourceNames());
			if (!string.IsNullOrEmpty(this.ResourceData.Name))
				items.Remove(this.ResourceData.Name);
			this.cboTemplate.DataSource = (object)items;
			if(items.Contains(ResourceData.Template))
				this.cboTemplate.SelectedItem = (object)ResourceData.Template;
			else
				this.cboTemplate.SelectedIndex = 0;
			this.cboTemplate.Enabled = items.Count > 1;
		}

		private void ManageLinkForAction(LinkLabel link, WelreRio.Rest.Configuration.Action action, System.Action clearAction)
		{
			// Reassigning the parameter only affects the link text, so the stored property is
			// cleared through the clearAction callback.
			if (action.IsEmpty())
			{
				clearAction();
				action = (WelreRio.Rest.Configuration.Action)null;
			}
			link.Text = BaseRestConfigurationPage.GetTextForLinkToObjectPage((object)action);
		}

		private string GetTextForLinkToFieldsPage(Fields fields)
		{
			if (fields == null)
				return Res.Elements.Properties.Element_UseTemplateFields;
			// The total adds the resource's own fields, the components of the field template named
			// by fields.Template, and the fields of the resource template selected in the combo,
			// with failed lookups counting as 0. Example: 2 own and 3 templated give 5 with the
			// plus-templated suffix, and 0 own with 3 templated gives 3 with the templated suffix.
			int length1 = fields.Field != null ? fields.Field.Length : 0;
			int? length2 = Mediator.GetTemplateFieldByName(fields.Template)?.Component?.Length;
			int num1 = length2.HasValue ? length2.GetValueOrDefault() : 0;
			length2 = Mediator.GetTemplateResourceByName((string)this.cboTemplate.SelectedItem)?.Fields?.Field?.Length;
			int num2 = length2.HasValue ? length2.GetValueOrDefault() : 0;
			// The three ints are added first, because + is evaluated left to right, and only then
			// joined to the string.
			string str = length1 + num1 + num2 + BaseRestConfigurationPage._(1031350197);
			if (num1 > 0 || num2 > 0)
				str += length1 <= 0 ? " (" + Res.RestProperties.PropertyPage_Templated + ")" : " (" + Res.RestProperties.PropertyPage_PlusTemplated + ")";
			return str;
		}

		public override void ApplyEdits()
		{
			// An unchecked box stores the Disallow value and a checked one stores null.
			Func<bool, string> action = new Func<bool, string>((a =>
			{
				if (!a)
					return Elements.Actions.Element_Disallow;
				return (string)null;
			}));
			this.ResourceData.Name = this.txtName.Text;
			this.ResourceData.Template = BaseRestConfigurationPage.CompactTextValue((string)this.cboTemplate.SelectedItem);
			this.ResourceData.Properties = BaseRestConfigurationPage.CompactTextValue(this.PropertiesText.Text);
			this.ResourceData.Documentation = BaseRestConfigurationPage.CompactTextValue(this.Documentation.Text);
			this.ResourceData.CanRead = action(this.chkAllowRead.Checked);
			this.ResourceData.CanCreate = action(this.chkAllowCreate.Checked);
			this.ResourceData.CanUpdate = action(this.chkAllowUpdate.Checked);
			this.ResourceData.CanDelete = action(this.chkAllowDelete.Checked);
			this.ResourceData.CanUpsert = action(this.chkAllowUpsert.Checked);
		}

		public override void ValidateContent(BaseRestConfigurationPage.ValidationContext context)
		{
			// A resource that reports itself empty skips all validation.
			if (this.ResourceData.IsEmpty())
				return;
			BaseRestConfigurationPage.ValidateRequiredField(this.label1.Text, this.txtName.Text);
			RestConfigValidator.AssertResourceNameIsValid(this.txtName.Text);
			// LoadTemplates removes the name from the list only when the page is displayed, so a
			// name typed later can still match the selected template and is rejected here.
			if ((string)this.cboTemplate.SelectedItem == this.txtName.Text)
				throw new Exception(Res.CustomRestConfig.ResourcePage_InvalidTemplate);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return (Control)this.txtName;
		}

		private void btnXmlEditResource_Click(object sender, EventArgs e)
		{
			// Pending control values are applied first so the XML editor sees them; the controls
			// are refreshed only when the XML edit succeeds.
			this.ApplyEdits();
			ConfigElementXmlEditByUser<WelreRio.Rest.Configuration.Resource> elementXmlEditByUser = new ConfigElementXmlEditByUser<WelreRio.Rest.Configuration.Resource>();
			if (!elementXmlEditByUser.EditObjectAsXml((object)this.ResourceData, Elements.List.Resources_Element_Resource))
				return;
			this.DisplayData();
		}

		private void lnkRead_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowReadEndpoints(this.ResourceData);
		}

		private void lnkUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// GetOrCreateUpdate adds an Update action if there is none; if it is still empty on
			// the next DisplayData, ManageLinkForAction removes it again.
			Mediator.EditActionEndpoint(this.ResourceData.GetOrCreateUpdate(), this._GetAllFields(this.ResourceData));
		}

		private void lnkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.EditActionEndpoint(this.ResourceData.GetOrCreateDelete(), this._GetAllFields(this.ResourceData));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The Upsert, Create and Fields links are wired with inline lambdas. The Fields link
		/// passes the fields of the selected template resource, or null when none is found,
		/// together with the resource's own fields, which are created on demand.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtName = new TextBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.PropertiesText = new ExpressionTextBox();
			this.label3 = new Label();
			this.cboTemplate = new ComboBox();
			this.Documentation = new RichTextBox();
			this.label5 = new Label();
			this.gbMethods = new GroupBox();
			this.lnkUpsert = new LinkLabel();
			this.lnkDelete = new LinkLabel();
			this.lnkUpdate = new LinkLabel();
			this.lnkCreate = new LinkLabel();
			this.lnkRead = new LinkLabel();
			this.chkAllowUpsert = new CheckBox();
			this.chkAllowDelete = new CheckBox();
			this.chkAllowUpdate = new CheckBox();
			this.chkAllowCreate = new CheckBox();
			this.chkAllowRead = new CheckBox();
			this.lnkFields = new LinkLabel();
			this.label4 = new Label();
			this.btnXmlEditResource = new Button();
			this.gbMethods.SuspendLayout();
			this.SuspendLayout();
			this.txtName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtName.Location = new System.Drawing.Point(64, 6);
			this.txtName.Name = BaseRestConfigurationPage._(1031305134);
			this.txtName.Size = new System.Drawing.Size(497, 20);
			this.txtName.TabIndex = 1;
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 9);
			this.label1.Name = BaseRestConfigurationPage._(1031305144);
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = Res.Elements.Properties.Element_Name;
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 37);
			this.label2.Name = BaseRestConfigurationPage._(1031326159);
			this.label2.Size = new System.Drawing.Size(51, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = Res.Elements.Properties.Element_Template;
			this.PropertiesText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.PropertiesText.Location = new System.Drawing.Point(70, 211);
			this.PropertiesText.Name = BaseRestConfigurationPage._(1031350267);
			this.PropertiesText.Size = new System.Drawing.Size(494, 20);
			this.PropertiesText.TabIndex = 7;
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 213);
			this.label3.Name = BaseRestConfigurationPage._(1031350247);
			this.label3.Size = new System.Drawing.Size(54, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = Res.Elements.Properties.Element_Properties;
			this.cboTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboTemplate.FormattingEnabled = true;
			this.cboTemplate.Location = new System.Drawing.Point(64, 34);
			this.cboTemplate.Name = BaseRestConfigurationPage._(1031326173);
			this.cboTemplate.Size = new System.Drawing.Size(163, 21);
			this.cboTemplate.TabIndex = 3;
			this.Documentation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.Documentation.Location = new System.Drawing.Point(70, 239);
			this.Documentation.Name = BaseRestConfigurationPage._(1031300176);
			this.Documentation.Size = new System.Drawing.Size(494, 49);
			this.Documentation.TabIndex = 9;
			this.Documentation.Text = string.Empty;
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 239);
			this.label5.Name = BaseRestConfigurationPage._(1031300877);
			this.label5.Size = new System.Drawing.Size(29, 13);
			this.label5.TabIndex = 8;
			this.label5.Text = Res.Elements.Properties.Element_Documentation;
			this.gbMethods.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.gbMethods.Controls.Add((Control)this.lnkUpsert);
			this.gbMethods.Controls.Add((Control)this.lnkDelete);
			this.gbMethods.Controls.Add((Control)this.lnkUpdate);
			this.gbMethods.Controls.Add((Control)this.lnkCreate);
			this.gbMethods.Controls.Add((Control)this.lnkRead);
			this.gbMethods.Controls.Add((Control)this.chkAllowUpsert);
			this.gbMethods.Controls.Add((Control)this.chkAllowDelete);
			this.gbMethods.Controls.Add((Control)this.chkAllowUpdate);
			this.gbMethods.Controls.Add((Control)this.chkAllowCreate);
			this.gbMethods.Controls.Add((Control)this.chkAllowRead);
			this.gbMethods.Location = new System.Drawing.Point(3, 92);
			this.gbMethods.Name = BaseRestConfigurationPage._(1031350227);
			this.gbMethods.Size = new System.Drawing.Size(555, 111);
			this.gbMethods.TabIndex = 5;
			this.gbMethods.TabStop = false;
			this.gbMethods.Text = Res.RestProperties.PropertyPage_Actions;
			this.lnkUpsert.AutoSize = true;
			this.lnkUpsert.Location = new System.Drawing.Point(244, 78);
			this.lnkUpsert.Name = BaseRestConfigurationPage._(1031349295);
			this.lnkUpsert.Size = new System.Drawing.Size(41, 13);
			this.lnkUpsert.TabIndex = 9;
			this.lnkUpsert.TabStop = true;
			this.lnkUpsert.Text = Res.RestProperties.PropertyPage_LinkToMethodParams;
			this.lnkUpsert.LinkClicked += (LinkLabelLinkClickedEventHandler)((a, b) => Mediator.EditActionEndpoint(this.ResourceData.GetOrCreateUpsert(), this._GetAllFields(this.ResourceData)));
			this.lnkDelete.AutoSize = true;
			this.lnkDelete.Location = new System.Drawing.Point(65, 77);
			this.lnkDelete.Name = BaseRestConfigurationPage._(1031349267);
			this.lnkDelete.Size = new System.Drawing.Size(41, 13);
			this.lnkDelete.TabIndex = 7;
			this.lnkDelete.TabStop = true;
			this.lnkDelete.Text = Res.RestProperties.PropertyPage_LinkToMethodParams;
			this.lnkDelete.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkDelete_LinkClicked);
			this.lnkUpdate.AutoSize = true;
			this.lnkUpdate.Location = new System.Drawing.Point(243, 54);
			this.lnkUpdate.Name = BaseRestConfigurationPage._(1031349367);
			this.lnkUpdate.Size = new System.Drawing.Size(41, 13);
			this.lnkUpdate.TabIndex = 5;
			this.lnkUpdate.TabStop = true;
			this.lnkUpdate.Text = Res.RestProperties.PropertyPage_LinkToMethodParams;
			this.lnkUpdate.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkUpdate_LinkClicked);
			this.lnkCreate.AutoSize = true;
			this.lnkCreate.Location = new System.Drawing.Point(64, 54);
			this.lnkCreate.Name = BaseRestConfigurationPage._(1031349339);
			this.lnkCreate.Size = new System.Drawing.Size(41, 13);
			this.lnkCreate.TabIndex = 3;
			this.lnkCreate.TabStop = true;
			this.lnkCreate.Text = Res.RestProperties.PropertyPage_LinkToMethodParams;
			this.lnkCreate.LinkClicked += (LinkLabelLinkClickedEventHandler)((a, b) => Mediator.EditActionEndpoint(this.ResourceData.GetOrCreateCreate(), this._GetAllFields(this.ResourceData)));
			this.lnkRead.AutoSize = true;
			this.lnkRead.Location = new System.Drawing.Point(62, 24);
			this.lnkRead.Name = BaseRestConfigurationPage._(1031349439);
			this.lnkRead.Size = new System.Drawing.Size(62, 13);
			this.lnkRead.TabIndex = 1;
			this.lnkRead.TabStop = true;
			this.lnkRead.Text = Res.RestProperties.PropertyPage_LinkToEndpoint;
			this.lnkRead.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkRead_LinkClicked);
			this.chkAllowUpsert.AutoSize = true;
			this.chkAllowUpsert.Location = new System.Drawing.Point(183, 77);
			this.chkAllowUpsert.Name = BaseRestConfigurationPage._(1031349388);
			this.chkAllowUpsert.Size = new System.Drawing.Size(57, 17);
			this.chkAllowUpsert.TabIndex = 8;
			this.chkAllowUpsert.Text = Res.RestProperties.PropertyPage_Upsert;
			this.chkAllowUpsert.UseVisualStyleBackColor = true;
			this.chkAllowDelete.AutoSize = true;
			this.chkAllowDelete.Location = new System.Drawing.Point(10, 77);
			this.chkAllowDelete.Name = BaseRestConfigurationPage._(1031349503);
			this.chkAllowDelete.Size = new System.Drawing.Size(57, 17);
			this.chkAllowDelete.TabIndex = 6;
			this.chkAllowDelete.Text = Res.RestProperties.PropertyPage_Delete;
			this.chkAllowDelete.UseVisualStyleBackColor = true;
			this.chkAllowUpdate.AutoSize = true;
			this.chkAllowUpdate.Location = new System.Drawing.Point(183, 54);
			this.chkAllowUpdate.Name = BaseRestConfigurationPage._(1031349482);
			this.chkAllowUpdate.Size = new System.Drawing.Size(61, 17);
			this.chkAllowUpdate.TabIndex = 4;
			this.chkAllowUpdate.Text = Res.RestProperties.PropertyPage_Update;
			this.chkAllowUpdate.UseVisualStyleBackColor = true;
			this.chkAllowCreate.AutoSize = true;
			this.chkAllowCreate.Location = new System.Drawing.Point(10, 54);
			this.chkAllowCreate.Name = BaseRestConfigurationPage._(1031349461);
			this.chkAllowCreate.Size = new System.Drawing.Size(57, 17);
			this.chkAllowCreate.TabIndex = 2;
			this.chkAllowCreate.Text = Res.RestProperties.PropertyPage_Create;
			this.chkAllowCreate.UseVisualStyleBackColor = true;
			this.chkAllowRead.AutoSize = true;
			this.chkAllowRead.Location = new System.Drawing.Point(10, 23);
			this.chkAllowRead.Name = BaseRestConfigurationPage._(1031349440);
			this.chkAllowRead.Size = new System.Drawing.Size(52, 17);
			this.chkAllowRead.TabIndex = 0;
			this.chkAllowRead.Text = Res.RestProperties.PropertyPage_Read;
			this.chkAllowRead.UseVisualStyleBackColor = true;
			this.lnkFields.AutoSize = true;
			this.lnkFields.Location = new System.Drawing.Point(61, 64);
			this.lnkFields.Name = BaseRestConfigurationPage._(1031349540);
			this.lnkFields.Size = new System.Drawing.Size(29, 13);
			this.lnkFields.TabIndex = 1;
			this.lnkFields.TabStop = true;
			this.lnkFields.Text = Res.RestProperties.PropertyPage_LinkToObject;
			this.lnkFields.LinkClicked += (LinkLabelLinkClickedEventHandler)((a, b) =>
			{
				WelreRio.Rest.Configuration.Resource templateResourceByName = Mediator.GetTemplateResourceByName((string)this.cboTemplate.SelectedItem);
				Mediator.ShowResourceFields(this.ResourceData.GetOrCreateFields(), templateResourceByName?.Fields);
			});
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 64);
			this.label4.Name = BaseRestConfigurationPage._(1031349515);
			this.label4.Size = new System.Drawing.Size(34, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = Res.RestProperties.PropertyPage_Fields;
			this.btnXmlEditResource.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnXmlEditResource.Image = (System.Drawing.Image)Properties.Resources.xml_16x16;
			this.btnXmlEditResource.Location = new System.Drawing.Point(6, 281);
			this.btnXmlEditResource.Name = BaseRestConfigurationPage._(1031300479);
			this.btnXmlEditResource.Size = new System.Drawing.Size(24, 24);
			this.btnXmlEditResource.TabIndex = 10;
			this.btnXmlEditResource.UseVisualStyleBackColor = true;
			this.btnXmlEditResource.Click += new EventHandler(this.btnXmlEditResource_Click);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add((Control)this.btnXmlEditResource);
			this.Controls.Add((Control)this.gbMethods);
			this.Controls.Add((Control)this.Documentation);
			this.Controls.Add((Control)this.cboTemplate);
			this.Controls.Add((Control)this.label4);
			this.Controls.Add((Control)this.label2);
			this.Controls.Add((Control)this.lnkFields);
			this.Controls.Add((Control)this.label5);
			this.Controls.Add((Control)this.txtName);
			this.Controls.Add((Control)this.label1);
			this.Controls.Add((Control)this.label3);
			this.Controls.Add((Control)this.PropertiesText);
			this.Name = BaseRestConfigurationPage._(1031349627);
			this.Size = new System.Drawing.Size(572, 312);
			this.gbMethods.ResumeLayout(false);
			this.gbMethods.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The four Clear methods are the callbacks that ManageLinkForAction runs for empty
		/// actions.
		/// </summary>
		private void ClearCreate()
		{
			this.ResourceData.Create = (Create)null;
		}

		private void ClearUpdate()
		{
			this.ResourceData.Update = (Update)null;
		}

		private void ClearDelete()
		{
			this.ResourceData.Delete = (Delete)null;
		}

		private void ClearUpsert()
		{
			this.ResourceData.Upsert = (Upsert)null;
		}
	}
}

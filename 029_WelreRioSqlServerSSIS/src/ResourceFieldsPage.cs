/*
 * Edits one resource's field list, field template and documentation, with the data held as two
 * Fields objects taken in through DataObject. DisplayData copies the resource's Field array into
 * the working list fieldsData, which the items editor, Add and Delete change in place; ApplyEdits
 * writes the list, template and documentation back. The XML and Json actions call ApplyEdits first
 * and call DisplayData again after a successful dialog, so the list is rebuilt from the edited
 * object. Base resource fields plus the chosen template's components form the context fields used
 * by the Json import and the sample generator.
 */
using WelreRio.Rest.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public partial class ResourceFieldsPage : BaseRestConfigurationPage
	{
		private Fields resourceFields;
		/// <summary>
		/// Working copy edited by the page; resourceFields.Field only changes when ApplyEdits runs.
		/// </summary>
		private List<Field> fieldsData;
		private Fields baseResourceFields;

		public ResourceFieldsPage()
		{
			InitializeComponent();
		}

		public override object DataObject
		{
			get { return new ResourceRelatedFields() { ResourceFields = resourceFields, BaseResourceFields = baseResourceFields }; }
			set
			{
				ResourceRelatedFields f = (ResourceRelatedFields)value;
				baseResourceFields = f.BaseResourceFields;
				resourceFields = f.ResourceFields;
			}
		}

		public override void DisplayData()
		{
			FillFieldTemplates();
			// A null Field array becomes an empty list, so Add and Delete always have a list to
			// work on.
			fieldsData = new List<Field>(resourceFields.Field ?? new Field[0]);
			itemsEditor.SetItems(fieldsData, RestConfigurationExtensions.GetDescription);
			txtDocumentation.Text = resourceFields.Documentation;
		}

		private void FillFieldTemplates()
		{
			// The leading empty entry stands for no template and is the fallback when the saved
			// name is not offered.
			List<string> fieldTemplates = new List<string> { string.Empty };
			fieldTemplates.AddRange(Mediator.GetNamesOfCompoundTemplateFields());
			ddlFieldTemplate.DataSource = fieldTemplates;
			string template = resourceFields.Template;
			if (fieldTemplates.Contains(template))
			{
				ddlFieldTemplate.SelectedItem = template;
			}
			else
			{
				ddlFieldTemplate.SelectedIndex = 0;
			}
			// Enabled only if at least one real template name exists beside the empty entry.
			ddlFieldTemplate.Enabled = fieldTemplates.Count > 1;
		}

		public override void ApplyEdits()
		{
			resourceFields.Template = CompactTextValue((string)ddlFieldTemplate.SelectedItem);
			// An empty list is stored as null, the reverse of the null-to-empty step in
			// DisplayData.
			resourceFields.Field = fieldsData.Count == 0 ? null : fieldsData.ToArray();
			resourceFields.Documentation = CompactTextValue(txtDocumentation.Text);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return btnAdd;
		}

		public override void ValidateContent(ValidationContext context)
		{
			// Skipped on GoNext; otherwise checks resourceFields.Field, so edits count only after
			// ApplyEdits.
			if (context != ValidationContext.GoNext)
			{
				RestConfigValidator.AssertFieldsValidRecursive(string.Empty, resourceFields.Field, Mediator.GetTemplateFieldNames());
			}
		}

		private void btnManageAsXml_Click(object sender, EventArgs e)
		{
			// Pushes pending edits into resourceFields so the XML editor sees them.
			ApplyEdits();
			ConfigElementXmlEditByUser<Fields> xmlEditor = new ConfigElementXmlEditByUser<Fields>();
			if (xmlEditor.EditObjectAsXml(resourceFields, "Manage Fields as XML"))
			{
				DisplayData();
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			Mediator.NewField(fieldsData);
		}

		private void itemsEditor_ItemDeleted(object item)
		{
			fieldsData.Remove((Field)item);
		}

		private void itemsEditor_ItemClicked(object item)
		{
			Mediator.EditField((Field)item, false);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			DeleteDataObjectAndGoBack();
		}

		private void btnFromJson_Click(object sender, EventArgs e)
		{
			ApplyEdits();
			using (UpdateFieldsFromJsonForm f = new UpdateFieldsFromJsonForm())
			{
				// Context fields go in as base fields and the working list as resource fields.
				f.BaseFields = GetContextFields().ToArray();
				f.ResourceFields = fieldsData.ToArray();
				if (f.ShowDialog(ParentForm) == DialogResult.OK)
				{
					// The dialog result replaces the Field array; DisplayData then rebuilds
					// fieldsData from it.
					resourceFields.Field = f.ResultFields;
					DisplayData();
				}
			}
		}

		private List<Field> GetContextFields()
		{
			List<Field> contextFields = new List<Field>();
			// Base fields come first, then the template's components; each source is optional, so
			// 2 base fields and a 3-component template give 5.
			if (baseResourceFields?.Field != null)
			{
				contextFields.AddRange(baseResourceFields.Field);
			}
			Field templateField = Mediator.GetTemplateFieldByName((string)ddlFieldTemplate.SelectedItem);
			if (templateField?.Component != null)
			{
				contextFields.AddRange(templateField.Component);
			}
			return contextFields;
		}

		private void btnGenerateJsonSample_Click(object sender, EventArgs e)
		{
			List<Field> resultFields = GetContextFields();
			resultFields.AddRange(fieldsData);
			// With no context fields and an empty list there is nothing to sample, so only a
			// message is shown.
			if (resultFields.Count == 0)
			{
				MessageBox.Show(Res.CustomRestConfig.ResourceFieldsPage_NoFieldsSpecified, "Rest Transform", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			string jsonSample;
			try
			{
				ResourceSampleJsonGenerator generator = new ResourceSampleJsonGenerator(Mediator.GetTemplateFieldByName);
				jsonSample = generator.GenerateSampleJson(resultFields.ToArray());
			}
			catch (Exception x)
			{
				UtilsUI.ShowException(x);
				return;
			}
			using (TextDlg dlg = new TextDlg())
			{
				dlg.Height = 600;
				dlg.Width = 800;
				dlg.ReadOnly = true;
				dlg.Format = "Json";
				dlg.TextResult = jsonSample;
				dlg.Text = "Generated sample Json";
				dlg.ShowDialog();
			}
		}

		public class ResourceRelatedFields
		{
			public Fields ResourceFields;
			public Fields BaseResourceFields;
		}
	}
}

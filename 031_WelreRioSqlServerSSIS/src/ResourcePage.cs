/*
 * Edits one Resource on a configuration page: DisplayData copies the resource into the controls,
 * ApplyEdits writes the controls back, and ValidateContent checks the name and the template
 * choice. The action check boxes mirror the resource's Can* values, where only
 * ActionAttribute.Scripted_NotAllowed shows as unchecked. Link labels summarize the fields and
 * endpoints and pass them to the Mediator for editing. The template combo box must be filled
 * before the fields label is built, because the field count reads its selected item.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using WelreRio.Rest.Configuration;


	public partial class ResourcePage: BaseRestConfigurationPage
	{
		private Resource _dataObject;

		public ResourcePage()
		{
			InitializeComponent();

			// Offers "@resource" as an extra variable name in the properties expression box.
			textBoxProperties.ContextSpecificVariables = new[] {"@resource"};
		}

		public override object DataObject
		{
			get { return _dataObject; }
			// This is a direct cast, so a value of any other type throws InvalidCastException.
			set { _dataObject = (Resource) value; }
		}

		public override void DisplayData()
		{
			bool CanDoAction(string value) => value != ActionAttribute.Scripted_NotAllowed;

			textBoxName.Text = _dataObject.Name;
			textBoxProperties.Text = _dataObject.Properties;
			richTextBoxDocumentation.Text = _dataObject.Documentation;

			DisplayTemplateNames();

			// An empty fields element is set to null, so the link shows "(empty)" instead of a
			// count.
			if (_dataObject.Fields.IsEmpty())
			{
				_dataObject.Fields = null;
			}

			linkLabelFields.Text = GetLinkLabelText_Fields(_dataObject.Fields);
			checkBoxRead.Checked = CanDoAction(_dataObject.CanRead);
			checkBoxCreate.Checked = CanDoAction(_dataObject.CanCreate);
			checkBoxUpdate.Checked = CanDoAction(_dataObject.CanUpdate);
			checkBoxDelete.Checked = CanDoAction(_dataObject.CanDelete);
			checkBoxUpsert.Checked = CanDoAction(_dataObject.CanUpsert);
			linkLabelRead.Text = GetTextForLinkToArrayPage(_dataObject.Read, Res.CustomRestConfig.ReadEndpointsLinkText);
			// Empty endpoints are also cleared on the resource itself, through the setter lambdas.
			DisplayActionEndpoint(linkLabelCreate, _dataObject.Create, () => _dataObject.Create = null);
			DisplayActionEndpoint(linkLabelUpdate, _dataObject.Update, () => _dataObject.Update = null);
			DisplayActionEndpoint(linkLabelDelete, _dataObject.Delete, () => _dataObject.Delete = null);
			DisplayActionEndpoint(linkLabelUpsert, _dataObject.Upsert, () => _dataObject.Upsert = null);
		}

		private void DisplayTemplateNames()
		{
			// The leading empty string lets the user pick no template, and it is also the fallback
			// selection.
			var names = new List<string> {string.Empty};
			names.AddRange(Mediator.GetTemplateResourceNames());
			// The resource's own name is removed so that it cannot choose itself as its template.
			if (!string.IsNullOrEmpty(_dataObject.Name))
				names.Remove(_dataObject.Name);
			comboBoxTemplate.DataSource = names;

			if (names.Contains(_dataObject.Template))
				comboBoxTemplate.SelectedItem = _dataObject.Template;
			else
				comboBoxTemplate.SelectedIndex = 0;

			// When only the empty entry is left there is nothing to choose, so the box is
			// disabled.
			comboBoxTemplate.Enabled = names.Count > 1;
		}

		private void DisplayActionEndpoint(LinkLabel link, Action item, System.Action deleteItem)
		{
			if (item.IsEmpty())
			{
				deleteItem();
				item = null;
			}
			link.Text = GetTextForLinkToObjectPage(item);
		}

		private string GetLinkLabelText_Fields(Fields fields)
		{
			if (fields == null)
				return "(empty)";

			// The count adds the resource's own fields, the components of the template field named
			// by fields.Template, and the fields of the selected template resource. For example,
			// 2, 3 and 1 give "6 entrie(s); template fields inheritted", while 0, 3 and 1 give "4
			// entrie(s); all template fields inheritted".
			int c1 = fields?.Field?.Length ?? 0;
			int c2 = Mediator.GetTemplateFieldByName(fields.Template)?.Component?.Length ?? 0;
			int c3 = Mediator.GetTemplateResourceByName((string) comboBoxTemplate.SelectedItem)?.Fields?.Field?.Length ?? 0;

			var result = $"{c1 + c2 + c3} entrie(s)";
			if (c2 > 0 || c3 > 0)
				result += c1 > 0 ? "; template fields inheritted" : "; all template fields inheritted";

			return result;
		}

		public override void ApplyEdits()
		{
			// This is the inverse of CanDoAction: a checked box stores null and an unchecked box
			// stores Scripted_NotAllowed.
			string ToActionExpression(bool value) => value ? null : ActionAttribute.Scripted_NotAllowed;

			_dataObject.Name = textBoxName.Text;
			_dataObject.Template = CompactTextValue((string) comboBoxTemplate.SelectedItem);
			_dataObject.Properties = CompactTextValue(textBoxProperties.Text);
			_dataObject.Documentation = CompactTextValue(richTextBoxDocumentation.Text);
			_dataObject.CanRead = ToActionExpression(checkBoxRead.Checked);
			_dataObject.CanCreate = ToActionExpression(checkBoxCreate.Checked);
			_dataObject.CanUpdate = ToActionExpression(checkBoxUpdate.Checked);
			_dataObject.CanDelete = ToActionExpression(checkBoxDelete.Checked);
			_dataObject.CanUpsert = ToActionExpression(checkBoxUpsert.Checked);
		}

		public override void ValidateContent(ValidationContext context)
		{
			if (!_dataObject.IsEmpty())
			{
				ValidateRequiredField(label2.Text, textBoxName.Text);
				RestConfigValidator.AssertResourceNameIsValid(textBoxName.Text);

				// The list leaves out the stored name, but the name box can be edited afterwards
				// to match the selected template, so the check is repeated here.
				if ((string) comboBoxTemplate.SelectedItem == textBoxName.Text)
					throw new System.Exception(Res.CustomRestConfig.ResourcePage_InvalidTemplate);
			}
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return textBoxName;
		}

		private void buttonXmlEdit_Click(object sender, System.EventArgs e)
		{
			// Edits are applied first so the XML editor starts from what the controls show. A true
			// result refreshes the controls.
			ApplyEdits();
			var xmlEditor = new ConfigElementXmlEditByUser<Resource>();
			if (xmlEditor.EditObjectAsXml(_dataObject, "Resource"))
			{
				DisplayData();
			}
		}

		private void linkLabelFields_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The selected template's fields, if any, are passed together with the resource's own
			// fields, which are created when they are missing.
			Resource templateResource = Mediator.GetTemplateResourceByName((string) comboBoxTemplate.SelectedItem);

			Mediator.ShowResourceFields(
				_dataObject.GetOrCreateFields(),
				templateResource?.Fields);
		}

		private void linkLabelRead_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.ShowReadEndpoints(_dataObject);
		}

		private void linkLabelCreate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.EditActionEndpoint(_dataObject.GetOrCreateCreate(), _GetAllFields(_dataObject));
		}

		private void linkLabelUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.EditActionEndpoint(_dataObject.GetOrCreateUpdate(), _GetAllFields(_dataObject));
		}

		private void linkLabelDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.EditActionEndpoint(_dataObject.GetOrCreateDelete(), _GetAllFields(_dataObject));
		}

		private void linkLabelUpsert_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Mediator.EditActionEndpoint(_dataObject.GetOrCreateUpsert(), _GetAllFields(_dataObject));
		}
	}
}

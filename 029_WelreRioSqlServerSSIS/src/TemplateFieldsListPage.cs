/*
 * Edits the list of fields of a REST configuration template on a configuration page. Assigning
 * DataObject copies the template's Field array into a working list. The list, the new/edit buttons
 * and the XML editor all change that list, and ApplyEdits writes it back. Validation checks the
 * template's stored fields against the names in the working list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Configuration = WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class TemplateFieldsListPage : BaseRestConfigurationPage
	{
		private Configuration.Template template;

		private List<Configuration.Field> fields;

		private IContainer components;

		private Button bNew;

		private Panel pPanel;

		private ItemsListEditor fieldsList;

		private Button bEditXml;

		public TemplateFieldsListPage()
		{
			InitializeComponent();
		}

		public override object DataObject
		{
			get
			{
				return template;
			}
			set
			{
				template = (Configuration.Template)value;
				// A missing Field array becomes an empty list, so the page never holds a null
				// list.
				fields = new List<Configuration.Field>(template.Field ?? new Configuration.Field[0]);
			}
		}

		public override void DisplayData()
		{
			// Fields judged empty, for example ones left blank after a cancelled new-field edit,
			// are pruned on every redisplay. ToArray snapshots them so removal does not disturb
			// the enumeration.
			foreach (Configuration.Field item in fields.Where((Configuration.Field a) => a.IsEmpty()).ToArray())
			{
				fields.Remove(item);
			}
			fieldsList.SetItems(fields, (Configuration.Field a) => a.GetDescription());
		}

		public override void ApplyEdits()
		{
			// An empty list is stored as null rather than an empty array, mirroring how the
			// DataObject setter accepts a null array.
			template.Field = ((fields.Count != 0) ? fields.ToArray() : null);
		}

		private void bNew_Click(object sender, EventArgs e)
		{
			Mediator.NewField(fields);
		}

		private void fieldsList_ItemDeleted(object item)
		{
			fields.Remove((Configuration.Field)item);
		}

		private void fieldsList_ItemClicked(object item)
		{
			Mediator.EditField((Configuration.Field)item, add: false);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return fieldsList;
		}

		public override void ValidateContent(ValidationContext context)
		{
			// Skipped when moving to the next page, so validation runs only for the other
			// contexts.
			if (context != ValidationContext.GoNext)
			{
				RestConfigValidator.AssertFieldsValidRecursive(string.Empty, template.Field, fields.Select((Configuration.Field a) => a.Name).ToArray());
			}
		}

		private void bEditXml_Click(object sender, EventArgs e)
		{
            // XML elements named "Field" are renamed to "input" for the editor; the list is
            // redisplayed only when the edit reports a change.
            if (new ConfigElementXmlEditByUser<Configuration.Field>
            {
                RootElementToRename = "Field",
                RootElementNewName = "input"
            }.EditListAsXml(fields, "fields"))
            {
                DisplayData();
            }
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
            bNew = new Button();
			pPanel = new Panel();
			fieldsList = new ItemsListEditor();
			bEditXml = new Button();
			pPanel.SuspendLayout();
			SuspendLayout();
			bNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			bNew.Location = new Point(225, 276);
			bNew.Name = "bNew";
			bNew.Size = new Size(93, 23);
			bNew.TabIndex = 2;
			bNew.Text = "&New Field";
			bNew.UseVisualStyleBackColor = true;
			bNew.Click += bNew_Click;
			pPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			pPanel.Controls.Add(fieldsList);
			pPanel.Location = new Point(6, 4);
			pPanel.Name = "pPanel";
			pPanel.Size = new Size(312, 266);
			pPanel.TabIndex = 3;
			fieldsList.Dock = DockStyle.Fill;
			fieldsList.ItemColumnHeaderText = "Field Name";
			fieldsList.Location = new Point(0, 0);
			fieldsList.Name = "fieldsList";
			fieldsList.Size = new Size(312, 266);
			fieldsList.TabIndex = 0;
			fieldsList.ItemClicked += new ItemsListEditor.ItemClickedHandler(fieldsList_ItemClicked);
			fieldsList.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(fieldsList_ItemDeleted);
			bEditXml.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			bEditXml.Image = Properties.Resources.xml_16x16;
			bEditXml.Location = new Point(6, 275);
			bEditXml.Name = "bEditXml";
			bEditXml.Size = new Size(24, 24);
			bEditXml.TabIndex = 1;
			bEditXml.UseVisualStyleBackColor = true;
			bEditXml.Click += bEditXml_Click;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(bEditXml);
			Controls.Add(pPanel);
			Controls.Add(bNew);
			Name = "templateFieldsListPage";
			Size = new Size(324, 302);
			pPanel.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}

/*
 * Edits the Field array of a Template on a configuration page through a working list. Setting
 * DataObject copies the array into the list, and DisplayData drops empty fields before binding the
 * list to the editor. Add, edit, delete and XML editing act on the list only, and ApplyEdits
 * writes the list back to the template.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using WelreRio.Rest.Configuration;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	public class TemplateFieldsListPage : BaseRestConfigurationPage
	{
		#region Private Fields

		private Template m_template;
		private List<Field> m_fieldsList;

		private IContainer components = null;
		private Button m_buttonAdd;
		private Panel m_panel;
		private ItemsListEditor m_fieldListEditor;
		private Button m_buttonEditInXml;

		#endregion

		#region Public Properties

		public override object DataObject
		{
			set
			{
				m_template = (Template) value;
				// A null array becomes an empty list; edits stay off the template until
				// ApplyEdits.
				m_fieldsList = new List<Field>(m_template.Field ?? new Field[0]);
			}

			get { return m_template; }
		}

		#endregion

		public TemplateFieldsListPage()
		{
			InitializeComponent();
		}

		#region Overridden Methods

		public override void DisplayData()
		{
			// ToArray takes a snapshot so the list is not changed while being enumerated.
			foreach (Field emptyField in m_fieldsList.Where(a => a.IsEmpty()).ToArray())
				m_fieldsList.Remove(emptyField);

			m_fieldListEditor.SetItems(m_fieldsList, RestConfigurationExtensions.GetDescription);
		}

		public override void ApplyEdits()
		{
			// An empty list is stored as null rather than as an empty array.
			m_template.Field = m_fieldsList.Count == 0 ? null : m_fieldsList.ToArray();
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return m_fieldListEditor;
		}

		public override void ValidateContent(ValidationContext context)
		{
			// Runs for every context except GoNext. It checks the template's stored fields against
			// the names in the working list.
			if (context != ValidationContext.GoNext)
				RestConfigValidator.AssertFieldsValidRecursive(string.Empty, m_template.Field,
					m_fieldsList.Select(a => a.Name).ToArray());
		}

		#endregion

		#region Private Methods - handling events

		private void m_buttonAdd_Click(object sender, EventArgs e)
		{
			Mediator.NewField(m_fieldsList);
		}

		private void m_fieldListEditor_ItemClicked(object item)
		{
			Mediator.EditField((Field) item, false);
		}

		private void m_fieldListEditor_ItemDeleted(object item)
		{
			// Removes the field from the working list only; the template keeps it until
			// ApplyEdits.
			m_fieldsList.Remove((Field) item);
		}

		private void m_buttonEditInXml_Click(object sender, EventArgs e)
		{
			// The list is redisplayed only when the XML editor reports a change.
			if (new ConfigElementXmlEditByUser<Field> { RootElementToRename = "Template", RootElementNewName = "TemplateFields" }.EditListAsXml(m_fieldsList, "Template Fields"))
				DisplayData();
		}

		#endregion

		#region Component Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_buttonAdd = new Button();
			this.m_panel = new Panel();
			this.m_fieldListEditor = new ItemsListEditor();
			this.m_buttonEditInXml = new Button();
			this.m_panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_buttonAdd
			// 
			this.m_buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_buttonAdd.Location = new Point(225, 276);
			this.m_buttonAdd.Name = "m_buttonAdd";
			this.m_buttonAdd.Size = new Size(93, 23);
			this.m_buttonAdd.TabIndex = 2;
			this.m_buttonAdd.Text = "Add Field...";
			this.m_buttonAdd.UseVisualStyleBackColor = true;
			this.m_buttonAdd.Click += new EventHandler(this.m_buttonAdd_Click);
			// 
			// m_panel
			// 
			this.m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.m_panel.Controls.Add(this.m_fieldListEditor);
			this.m_panel.Location = new Point(6, 4);
			this.m_panel.Name = "m_panel";
			this.m_panel.Size = new Size(312, 266);
			this.m_panel.TabIndex = 3;
			// 
			// m_fieldListEditor
			// 
			this.m_fieldListEditor.Dock = DockStyle.Fill;
			this.m_fieldListEditor.ItemColumnHeaderText = "Field";
			this.m_fieldListEditor.Location = new Point(0, 0);
			this.m_fieldListEditor.Name = "m_fieldListEditor";
			this.m_fieldListEditor.Size = new Size(312, 266);
			this.m_fieldListEditor.TabIndex = 0;
			this.m_fieldListEditor.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.m_fieldListEditor_ItemClicked);
			this.m_fieldListEditor.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.m_fieldListEditor_ItemDeleted);
			// 
			// m_buttonEditInXml
			// 
			this.m_buttonEditInXml.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_buttonEditInXml.Image = Properties.Resources.xml_16x16;
			this.m_buttonEditInXml.Location = new Point(6, 275);
			this.m_buttonEditInXml.Name = "m_buttonEditInXml";
			this.m_buttonEditInXml.Size = new Size(24, 24);
			this.m_buttonEditInXml.TabIndex = 1;
			this.m_buttonEditInXml.UseVisualStyleBackColor = true;
			this.m_buttonEditInXml.Click += new EventHandler(this.m_buttonEditInXml_Click);
			// 
			// TemplateFieldsListPage
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.m_buttonEditInXml);
			this.Controls.Add(this.m_panel);
			this.Controls.Add(this.m_buttonAdd);
			this.Name = "TemplateFieldsListPage";
			this.Size = new Size(324, 302);
			this.m_panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}

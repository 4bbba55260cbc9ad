/*
 * Property page listing the Resource array of a configuration object. The DataObject setter copies
 * that array into a working list, which DisplayData, the New button, item deletes and XML editing
 * all change. ApplyEdits writes the list back as an array and stores null when it is empty.
 */
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Configuration.Management;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class ResourcesListPage : BaseRestConfigurationPage
	{
		private object ConfigItem;

		private List<Resource> Resources;

		private IContainer components;

		private Button btnNew;

		private Panel panel1;

		private ItemsListEditor ResourcesList;

		private Button btnXmlEdit;

		public override object DataObject
		{
			get
			{
				return this.ConfigItem;
			}
			set
			{
				this.ConfigItem = value;
				// A missing property or one that is not a Resource[] gives an empty list. Because
				// the list is a new copy, changes reach ConfigItem only through ApplyEdits.
				this.Resources = new List<Resource>((IEnumerable<Resource>)(Utils.GetProperty(this.ConfigItem, Elements.List.Resources_Element_Resource) as Resource[] ?? new Resource[0]));
			}
		}

		public ResourcesListPage()
		{
			this.InitializeComponent();
		}

		public override void DisplayData()
		{
			// ToArray takes a snapshot first, since removing items while the Where query is still
			// enumerating the list would throw InvalidOperationException.
			foreach (Resource resource in ((IEnumerable<Resource>)this.Resources.Where<Resource>((Func<Resource, bool>)(a => a.IsEmpty())))
				.ToArray<Resource>())
			{
				this.Resources.Remove(resource);
			}
			this.ResourcesList.SetItems<Resource>(this.Resources, (a =>
			{
				// Each row shows the name alone, or the name followed by a separator and the
				// template when one is set.
				if (string.IsNullOrEmpty(a.Template))
					return a.Name;
				return a.Name + BaseRestConfigurationPage._(1031349606) + a.Template;
			}));
		}

		public override void ApplyEdits()
		{
			// An empty list is stored as null, not as a zero-length array.
			Utils.SetProperty(this.ConfigItem, Elements.List.Resources_Element_Resource, (object)(this.Resources.Count == 0 ? (Resource[])null : this.Resources.ToArray()));
		}

		private void btnNew_Click(object sender, EventArgs e)
		{
			// The working list itself is passed, not a copy.
			Mediator.NewResource(this.Resources);
		}

		private void ResourcesList_ItemDeleted(object item)
		{
			// Removes by reference, so only the first matching entry is taken out.
			this.Resources.Remove((Resource)item);
		}

		private void ResourcesList_ItemClicked(object item)
		{
			Mediator.EditResource((Resource)item);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return (Control)this.ResourcesList;
		}

		private void btnXmlEdit_Click(object sender, EventArgs e)
		{
			ConfigElementXmlEditByUser<Resource> elementXmlEditByUser = new ConfigElementXmlEditByUser<Resource>()
			{
				RootElementToRename = BaseRestConfigurationPage._(1031349592),
				RootElementNewName = BaseRestConfigurationPage._(1031349574)
			};
			// Edits the working list in place; on success DisplayData rebuilds the rows and drops
			// empty resources.
			if (!elementXmlEditByUser.EditListAsXml(this.Resources, BaseRestConfigurationPage._(1031349574)))
				return;
			this.DisplayData();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnNew = new Button();
			this.panel1 = new Panel();
			this.ResourcesList = new ItemsListEditor();
			this.btnXmlEdit = new Button();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			this.btnNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnNew.Location = new System.Drawing.Point(209, 274);
			this.btnNew.Name = BaseRestConfigurationPage._(1031327556);
			this.btnNew.Size = new System.Drawing.Size(109, 23);
			this.btnNew.TabIndex = 2;
			this.btnNew.Text = Res.RestProperties.PropertyPage_New;
			this.btnNew.UseVisualStyleBackColor = true;
			this.btnNew.Click += new EventHandler(this.btnNew_Click);
			this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.panel1.Controls.Add((Control)this.ResourcesList);
			this.panel1.Location = new System.Drawing.Point(6, 4);
			this.panel1.Name = BaseRestConfigurationPage._(1031304864);
			this.panel1.Size = new System.Drawing.Size(312, 264);
			this.panel1.TabIndex = 3;
			this.ResourcesList.Dock = DockStyle.Fill;
			this.ResourcesList.ItemColumnHeaderText = Elements.List.Resources_Element_Resource;
			this.ResourcesList.Location = new System.Drawing.Point(0, 0);
			this.ResourcesList.Name = BaseRestConfigurationPage._(1031349666);
			this.ResourcesList.Size = new System.Drawing.Size(312, 264);
			this.ResourcesList.TabIndex = 0;
			this.ResourcesList.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.ResourcesList_ItemClicked);
			this.ResourcesList.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.ResourcesList_ItemDeleted);
			this.btnXmlEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnXmlEdit.Image = (System.Drawing.Image)Properties.Resources.xml_16x16;
			this.btnXmlEdit.Location = new System.Drawing.Point(6, 274);
			this.btnXmlEdit.Name = BaseRestConfigurationPage._(1031300479);
			this.btnXmlEdit.Size = new System.Drawing.Size(24, 24);
			this.btnXmlEdit.TabIndex = 1;
			this.btnXmlEdit.UseVisualStyleBackColor = true;
			this.btnXmlEdit.Click += new EventHandler(this.btnXmlEdit_Click);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add((Control)this.btnXmlEdit);
			this.Controls.Add((Control)this.panel1);
			this.Controls.Add((Control)this.btnNew);
			this.Name = BaseRestConfigurationPage._(1031349646);
			this.Size = new System.Drawing.Size(324, 302);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}

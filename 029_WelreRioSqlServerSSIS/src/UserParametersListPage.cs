/*
 * Lists the user parameters of a configuration object and lets the user add, open, delete or
 * XML-edit them. Setting DataObject reads the object's userParameters array into a working list.
 * The list editor and the mediator work on that list, and ApplyEdits writes it back as an array.
 * DisplayData drops empty parameters before showing the rest by name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
	public class UserParametersListPage : BaseRestConfigurationPage
	{
		/// <summary>
		/// Owner object, read and written only through its userParameters property.
		/// </summary>
		private object obj;
		private List<UserParameter> objects;
		private System.ComponentModel.IContainer components;
		private Button buttonAddNew;
		private Panel panel1;
		private ItemsListEditor editUserParameters;
		private Button buttonOpenConfig;

		public UserParametersListPage () {
			InitializeComponent();
		}

		public override object DataObject {
			get { return obj; }
			// A missing value, or one that is not a UserParameter array, gives an empty list. The
			// list is new, so additions and removals stay in it until ApplyEdits.
			set { obj = value; objects = new List<UserParameter>(Utils.GetProperty(obj, "userParameters") as UserParameter[] ?? new UserParameter[0]); }
		}

		public override void DisplayData () {
			// ToArray takes a snapshot of the empty entries first, because removing from objects
			// while enumerating it directly would throw.
			foreach(var param in objects.Where(a => a.IsEmpty()).ToArray())
				objects.Remove(param);
			editUserParameters.SetItems(objects, a => a.Name);
		}

		public override void ApplyEdits () {
			// An empty list is stored as null rather than as an empty array.
			Utils.SetProperty(obj, "userParameters", objects.Count == 0 ? null : objects.ToArray());
		}

		private void editUserParameters_ItemDeleted (object item) {
			// Removes the item the editor reports, keeping the working list in step with what the
			// list shows.
			objects.Remove((UserParameter)item);
		}

		private void editUserParameters_ItemClicked (object item) {
			Mediator.EditUserParameter((UserParameter)item);
		}

		private void buttonAddNew_Click (object sender, EventArgs e) {
			// The working list itself is handed to the mediator along with the request for a new
			// parameter.
			Mediator.NewUserParameter(objects);
		}

		public override Control GetDefaultControlToFocusOn () {
			return editUserParameters;
		}

		private void buttonOpenConfig_Click (object sender, EventArgs e) {
			ConfigElementXmlEditByUser<UserParameter> editByUser = new ConfigElementXmlEditByUser<UserParameter> { RootElementToRename = "userParameters", RootElementNewName = "userParameters", ChildElementToRename = "userParameter", ChildElementNewName = "Parameter" };
			// The working list is edited as XML, with root and child element names passed to the
			// helper; the display is refreshed only when that edit succeeds.
			if(editByUser.EditListAsXml(objects, Res.TreeView.UserParametersListPage_2)) {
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
			buttonAddNew = new Button();
			panel1 = new Panel();
			editUserParameters = new ItemsListEditor();
			buttonOpenConfig = new Button();
			panel1.SuspendLayout();
			SuspendLayout();
			// buttonAddNew
			buttonAddNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			buttonAddNew.Location = new Point(188, 274);
			buttonAddNew.Name = "buttonAddNew";
			buttonAddNew.Size = new Size(130, 23);
			buttonAddNew.TabIndex = 2;
			buttonAddNew.Text = "Add New Parameter";
			buttonAddNew.UseVisualStyleBackColor = true;
			buttonAddNew.Click += new EventHandler(buttonAddNew_Click);
			// panel1
			panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			panel1.Controls.Add(editUserParameters);
			panel1.Location = new Point(6, 4);
			panel1.Name = "panel1";
			panel1.Size = new Size(312, 264);
			panel1.TabIndex = 3;
			// editUserParameters
			editUserParameters.Dock = DockStyle.Fill;
			editUserParameters.ItemColumnHeaderText = Res.TreeView.UserParameterPage4;
			editUserParameters.Location = new Point(0, 0);
			editUserParameters.Name = "editUserParameters";
			editUserParameters.Size = new Size(312, 264);
			editUserParameters.TabIndex = 0;
			editUserParameters.ItemClicked += new ItemsListEditor.ItemClickedHandler(editUserParameters_ItemClicked);
			editUserParameters.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(editUserParameters_ItemDeleted);
			// buttonOpenConfig
			buttonOpenConfig.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			buttonOpenConfig.Image = Properties.Resources.xml_16x16;
			buttonOpenConfig.Location = new Point(6, 274);
			buttonOpenConfig.Name = "buttonOpenConfig";
			buttonOpenConfig.Size = new Size(24, 24);
			buttonOpenConfig.TabIndex = 1;
			buttonOpenConfig.UseVisualStyleBackColor = true;
			buttonOpenConfig.Click += new EventHandler(buttonOpenConfig_Click);
			// UserParametersListPage
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(buttonOpenConfig);
			Controls.Add(panel1);
			Controls.Add(buttonAddNew);
			Name = "UserParametersListPage";
			Size = new Size(324, 302);
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}

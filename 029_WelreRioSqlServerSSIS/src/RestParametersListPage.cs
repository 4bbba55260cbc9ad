/*
 * Edits the Parameters array of whatever object is set as DataObject, reading and writing it by
 * property name through Utils. The setter copies the array into a working list, and the list
 * editor shows that list by name. Deletes, new entries and XML edits all act on the list, and
 * ApplyEdits writes it back. Clicking an item passes it to the Mediator for editing.
 */
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class RestParametersListPage : BaseRestConfigurationPage
    {
        private object _dataObject;
        List<RestParameter> _restParameters;

        private IContainer components;
        private Button btnNewParameter;
        private Panel panel1;
        private ItemsListEditor itemsListEditor1;
        private Button btnXmlEdit;

        public RestParametersListPage()
        {
            InitializeComponent();
        }

        public override object DataObject
        {
            set
            {
                _dataObject = value;

                // The as-cast gives null for a missing value or a value of another type, and ??
                // turns that into an empty list, so later code never sees a null list.
                _restParameters = new List<RestParameter>((Utils.GetProperty(_dataObject, "Parameters") as RestParameter[]) ?? new RestParameter[0]);
            }
            get
            {
                return _dataObject;
            }
        }

        public override void DisplayData()
        {
            // ToArray snapshots the matches so the list can be changed during the loop; entries
            // whose IsEmpty returns true are dropped each time data is shown.
            foreach (var item in _restParameters.Where(a => a.IsEmpty()).ToArray())
            {
                // remove empty entries
                _restParameters.Remove(item);
            }

            itemsListEditor1.SetItems<RestParameter>(_restParameters, a => a.Name);
        }

        public override void ApplyEdits()
        {
            // An empty list is stored as null rather than as an empty array.
            Utils.SetProperty(_dataObject, "Parameters", _restParameters.Count == 0 ? null : _restParameters.ToArray());
        }

        private void itemsListEditor1_ItemDeleted(object sender)
        {
            // The editor passes the deleted RestParameter as sender, so it is removed from the
            // working list too.
            _restParameters.Remove((RestParameter)sender);
        }

        private void itemsListEditor1_ItemClicked(object sender)
        {
            Mediator.EditRestParameter((RestParameter)sender);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return itemsListEditor1;
        }

        private void btnXmlEdit_Click(object sender, EventArgs e)
        {
            var editor = new ConfigElementXmlEditByUser<RestParameter>
            {
                RootElementToRename = "HttpHeaders",
                RootElementNewName = "Parameters",
                ChildElementToRename = "Parameter",
                ChildElementNewName = "Name",
            };

            // EditListAsXml works on the working list itself; the display is rebuilt only when it
            // returns true.
            if (editor.EditListAsXml(_restParameters, "Parameters"))
            {
                DisplayData();
            }
        }

        private void btnNewParameter_Click(object sender, EventArgs e)
        {
            // The working list itself is handed over, not a copy.
            Mediator.NewRestParameter(_restParameters);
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
            this.btnNewParameter = new Button();
            this.panel1 = new Panel();
            this.itemsListEditor1 = new ItemsListEditor();
            this.btnXmlEdit = new Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNewParameter
            // 
            this.btnNewParameter.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNewParameter.Location = new Point(216, 274);
            this.btnNewParameter.Name = "btnNewParameter";
            this.btnNewParameter.Size = new Size(102, 23);
            this.btnNewParameter.TabIndex = 2;
            this.btnNewParameter.Text = "New Parameter";
            this.btnNewParameter.UseVisualStyleBackColor = true;
            this.btnNewParameter.Click += new EventHandler(this.btnNewParameter_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.Controls.Add(this.itemsListEditor1);
            this.panel1.Location = new Point(6, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(312, 264);
            this.panel1.TabIndex = 3;
            // 
            // itemsListEditor1
            // 
            this.itemsListEditor1.Dock = DockStyle.Fill;
            this.itemsListEditor1.ItemColumnHeaderText = "Name";
            this.itemsListEditor1.Location = new Point(0, 0);
            this.itemsListEditor1.Name = "itemsListEditor1";
            this.itemsListEditor1.Size = new Size(312, 264);
            this.itemsListEditor1.TabIndex = 0;
            this.itemsListEditor1.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.itemsListEditor1_ItemClicked);
            this.itemsListEditor1.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.itemsListEditor1_ItemDeleted);
            // 
            // btnXmlEdit
            // 
            this.btnXmlEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnXmlEdit.Image = Properties.Resources.xml_16x16;
            this.btnXmlEdit.Location = new Point(6, 274);
            this.btnXmlEdit.Name = "btnXmlEdit";
            this.btnXmlEdit.Size = new Size(24, 24);
            this.btnXmlEdit.TabIndex = 1;
            this.btnXmlEdit.UseVisualStyleBackColor = true;
            this.btnXmlEdit.Click += new EventHandler(this.btnXmlEdit_Click);
            // 
            // RestParametersListPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnXmlEdit);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnNewParameter);
            this.Name = "RestParametersListPage";
            this.Size = new Size(324, 302);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

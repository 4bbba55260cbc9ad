/*
 * Shows and maintains the list of Read endpoints for one resource. Setting DataObject copies the
 * resource's Read array into a working list. The list editor, the add and edit mediator calls and
 * the XML dialog all work on that list. ApplyEdits writes the list back to the resource, storing
 * null when the list is empty.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.Rest.Configuration;
    using WelreRio.SSISPlus;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public class ReadEndpointsListPage : BaseRestConfigurationPage
    {
        private IContainer components;
        private Button btnAdd;
        private Panel panel1;
        private ItemsListEditor ipeItems;
        private Button btnXmlDialog;
        private WelreRio.Rest.Configuration.Resource _resource;
        private List<WelreRio.Rest.Configuration.Read> _resourceReads;

        public ReadEndpointsListPage()
        {
            InitializeComponent();
        }

        public override object DataObject
        {
            get
            {
                return _resource;
            }
            set
            {
                _resource = (WelreRio.Rest.Configuration.Resource)value;
                // A null Read array becomes an empty list; because this is a copy, additions and
                // removals reach the resource only through ApplyEdits.
                _resourceReads = new List<Read>(_resource.Read ?? new WelreRio.Rest.Configuration.Read[0]);
            }
        }

        public override void DisplayData()
        {
            // ToArray takes a snapshot of the empty entries first, so removing them does not
            // change the list while it is being enumerated.
            foreach (var read in _resourceReads.Where(a => a.IsEmpty()).ToArray())
                _resourceReads.Remove(read);

            ipeItems.SetItems(_resourceReads, a => a.GetDescription());
        }

        public override void ApplyEdits()
        {
            // For example, once every endpoint has been deleted, Read becomes null rather than an
            // empty array.
            _resource.Read = _resourceReads.Count == 0 ? null : _resourceReads.ToArray();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The mediator gets the working list itself, not a copy, along with the fields from
            // _GetAllFields.
            Mediator.NewReadEndpoint(_resourceReads, _GetAllFields(_resource), _resource);
        }

        private void ipeItems_ItemDeleted(object item)
        {
            // Only the working list changes here; the resource keeps its old array until
            // ApplyEdits runs.
            _resourceReads.Remove((Read)item);
        }

        private void ipeItems_ItemClicked(object item)
        {
            Mediator.EditReadEndpoint((Read)item, _GetAllFields(_resource), _resource);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return ipeItems;
        }

        private void btnXmlDialog_Click(object sender, EventArgs e)
        {
            // The editor is told to rename an Endpoint root element to Read.
            var editor = new ConfigElementXmlEditByUser<Read>
            {
                RootElementToRename = "Endpoint",
                RootElementNewName = "Read"
            };

            // The list is edited in place. DisplayData then refreshes the editor and drops any
            // entries that became empty.
            if (editor.EditListAsXml(_resourceReads, Resources.EditConfigElementXml_PromptMessage))
                DisplayData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnAdd = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ipeItems = new ItemsListEditor();
            this.btnXmlDialog = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(217, 274);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(101, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "New Endpoint...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.ipeItems);
            this.panel1.Location = new System.Drawing.Point(6, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(312, 264);
            this.panel1.TabIndex = 3;
            // 
            // ipeItems
            // 
            this.ipeItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ipeItems.ItemColumnHeaderText = "Endpoint";
            this.ipeItems.Location = new System.Drawing.Point(0, 0);
            this.ipeItems.Name = "ipeItems";
            this.ipeItems.Size = new System.Drawing.Size(312, 264);
            this.ipeItems.TabIndex = 0;
            this.ipeItems.ItemDeleted += new ItemsListEditor.ItemDeletedHandler(this.ipeItems_ItemDeleted);
            this.ipeItems.ItemClicked += new ItemsListEditor.ItemClickedHandler(this.ipeItems_ItemClicked);
            // 
            // btnXmlDialog
            // 
            this.btnXmlDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnXmlDialog.Image = ((System.Drawing.Image)(Properties.Resources.xml_16x16));
            this.btnXmlDialog.Location = new System.Drawing.Point(6, 273);
            this.btnXmlDialog.Name = "btnXmlDialog";
            this.btnXmlDialog.Size = new System.Drawing.Size(24, 24);
            this.btnXmlDialog.TabIndex = 1;
            this.btnXmlDialog.UseVisualStyleBackColor = true;
            this.btnXmlDialog.Click += new System.EventHandler(this.btnXmlDialog_Click);
            // 
            // ReadEndpointsListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnXmlDialog);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAdd);
            this.Name = "ReadEndpointsListPage";
            this.Size = new System.Drawing.Size(324, 302);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}

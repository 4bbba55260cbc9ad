/*
 * Lists the read endpoints of one resource and lets the user add, edit, delete or XML-edit them.
 * The DataObject setter copies resource.Read into a working list. DisplayData drops empty
 * endpoints before showing that list, and ApplyEdits writes it back to the resource. Adding and
 * editing go through Mediator together with the resource's fields.
 */
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    public class ReadEndpointsListPage : BaseRestConfigurationPage
    {
        #region Data Declarations
        /// <summary>
        /// Returned as-is by the DataObject getter, so its Read array changes only when ApplyEdits
        /// runs.
        /// </summary>
        private Resource  resource;

        private List<Read> allEndpoints;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Panel  pnl;
        private ItemsListEditor itemsList;
        private Button btnAdvanced;

        #endregion


        /// <summary>
        /// Creates a new ReadEndpointsListPage instance.
        /// </summary>
        public ReadEndpointsListPage()
        {
            InitializeComponent();
        }

        public override object DataObject
        {
            get
            {
                return resource;
            }
            set
            {
                resource     = (Resource) value;
                // The list constructor copies the array, and a null Read becomes an empty list, so
                // adds and removes don't touch resource.Read before ApplyEdits.
                allEndpoints = new List<Read>(resource.Read ?? new Read[0]);
            }
        }

        public override void DisplayData()
        {
            // ToArray snapshots the matches first, so the list can be changed while looping over
            // them.
            foreach (var read in allEndpoints.Where(a => a.IsEmpty()).ToArray())
                allEndpoints.Remove(read);

            itemsList.SetItems(allEndpoints, a => a.GetDescription());
        }

        public override void ApplyEdits()
        {
            // An empty list is stored as null rather than a zero-length array; for example, 2
            // endpoints become an array of 2.
            resource.Read =  allEndpoints.Count == 0 ? null : allEndpoints.ToArray();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Passes the working list itself, along with the fields and the resource.
            Mediator.NewReadEndpoint(allEndpoints, _GetAllFields(resource), resource);
        }

        private void itemsList_ItemClicked(object obj)
        {
            Mediator.EditReadEndpoint((Read)obj, _GetAllFields(resource), resource);
        }

        private void itemsList_ItemDeleted(object obj)
        {
            allEndpoints.Remove((Read)obj);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return itemsList;
        }

        private void btnAdvanced_Click(object sender, EventArgs e)
        {
            var configOm = new ConfigElementXmlEditByUser<Read>
            {
                RootElementToRename = "Page",
                RootElementNewName = "Read"
            };

            // The whole working list is edited as XML, and it is shown again only when the editor
            // returns true.
            if (configOm.EditListAsXml(allEndpoints, Res.CommonUI.ReadsConfigurationDialogCaption))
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

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.btnAdd = new System.Windows.Forms.Button();
            this.pnl = new System.Windows.Forms.Panel();
            this.itemsList = new WelreRio.SqlServer.SSIS.ItemsListEditor();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.Location = new System.Drawing.Point(217, 274);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(101, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "New Endpoint";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // pnl
            // 
            this.pnl.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnl.Controls.Add(this.itemsList);
            this.pnl.Location = new System.Drawing.Point(6, 4);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(312, 264);
            this.pnl.TabIndex = 3;
            // 
            // itemsList
            // 
            this.itemsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemsList.ItemColumnHeaderText = "Endpoint";
            this.itemsList.Location = new System.Drawing.Point(0, 0);
            this.itemsList.Name = "itemsList";
            this.itemsList.Size = new System.Drawing.Size(312, 264);
            this.itemsList.TabIndex = 0;
            this.itemsList.ItemClicked += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemClickedHandler(this.itemsList_ItemClicked);
            this.itemsList.ItemDeleted += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemDeletedHandler(this.itemsList_ItemDeleted);
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdvanced.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.xml_16x16;
            this.btnAdvanced.Location = new System.Drawing.Point(6, 273);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(24, 24);
            this.btnAdvanced.TabIndex = 1;
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // ReadEndpointsListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.btnAdd);
            this.Name = "ReadEndpointsListPage";
            this.Size = new System.Drawing.Size(324, 302);
            this.pnl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

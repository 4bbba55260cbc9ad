/*
 * Edits the list of Authentication entries held by a ConnectionManager. Setting DataObject copies
 * the manager's array into a working list. The grid shows item names from that list, and deleting
 * a row removes the item from it. Adding from the template combo and editing as XML both work on
 * the same list, and ApplyEdits writes it back to the manager as an array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using WelreRio.Rest.Configuration;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class AuthenticationListPage : BaseRestConfigurationPage
    {
        public AuthenticationListPage()
        {
            InitializeComponent();
        }

        #region Fields

        private ConnectionManager _dataobject;
        private List<Authentication> _list;
        private ComboBox comboBoxWhat2Add;
        private Button buttonEditXML;
        private IContainer components;
        private Panel panelTable;
        private ItemsListEditor table;
        private Label lAuthenticationList2;
        #endregion

        #region Methods

        public override object DataObject
        {
            get => _dataobject;
            set
            {
                _dataobject = (ConnectionManager) value;
                // A null array becomes an empty list, so Remove, ToArray and the grid need no null
                // checks later. The page edits this copy, and the manager's array changes only
                // when the list is assigned back to it.
                _list = new List<Authentication>(_dataobject.Authentication ?? new Authentication[0]);
            }
        }

        public override void DisplayData()
        {
            table.SetItems(_list, b => b.Name);
        }

        public override void ApplyEdits()
        {
            _dataobject.Authentication = _list.ToArray();
        }

        void table_ItemClicked(object sender)
        {
            Mediator.EditAuthentication((Authentication) sender);
        }

        void comboBoxWhat2Add_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Index 0 is "(no template)", so choosing it passes null. Any other entry passes its
            // visible text, for example "OAuth".
            var templateName = comboBoxWhat2Add.SelectedIndex > 0 ? comboBoxWhat2Add.Text : null;
            Mediator.NewAuthentication(_list, templateName);
            // The list is written back right away, so an item created from a template reaches the
            // manager even if ApplyEdits is never called.
            _dataobject.Authentication = _list.ToArray();
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return table;
        }

        void buttonEditXML_Click(object sender, EventArgs e)
        {
            var h = new ConfigElementXmlEditByUser<Authentication>
            {
                RootElementToRename = "ROOT_ELEMENT_TO_RENAME",
                RootElementNewName = "ROOT_ELEMENT_NEW_NAME"
            };
            // The grid is reloaded from _list only when the editor returns true, and the same list
            // is passed as the one shown.
            if (h.EditListAsXml(_list, "ROOT_ELEMENT_NEW_NAME"))
                DisplayData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.comboBoxWhat2Add = new System.Windows.Forms.ComboBox();
            this.panelTable = new System.Windows.Forms.Panel();
            this.table = new WelreRio.SqlServer.SSIS.ItemsListEditor();
            this.lAuthenticationList2 = new System.Windows.Forms.Label();
            this.buttonEditXML = new System.Windows.Forms.Button();
            this.panelTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxWhat2Add
            // 
            this.comboBoxWhat2Add.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.comboBoxWhat2Add.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWhat2Add.FormattingEnabled = true;
            this.comboBoxWhat2Add.ItemHeight = 13;
            this.comboBoxWhat2Add.Items.AddRange(new object[] {
            "(no template)",
            "Basic",
            "OAuth",
            "OAuth 2.0 Resource Owner",
            "OAuth 2.0 Client Credentials",
            "OAuth 2.0 OpenID Connect DPoP"});
            this.comboBoxWhat2Add.Location = new System.Drawing.Point(297, 276);
            this.comboBoxWhat2Add.Name = "comboBoxWhat2Add";
            this.comboBoxWhat2Add.Size = new System.Drawing.Size(141, 21);
            this.comboBoxWhat2Add.TabIndex = 2;
            this.comboBoxWhat2Add.SelectionChangeCommitted += new System.EventHandler(this.comboBoxWhat2Add_SelectionChangeCommitted);
            // 
            // panelTable
            // 
            this.panelTable.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.panelTable.Controls.Add(this.table);
            this.panelTable.Location = new System.Drawing.Point(6, 4);
            this.panelTable.Name = "panelTable";
            this.panelTable.Size = new System.Drawing.Size(432, 265);
            this.panelTable.TabIndex = 3;
            // 
            // table
            // 
            this.table.Dock = System.Windows.Forms.DockStyle.Fill;
            this.table.ItemColumnHeaderText = Res.CustomRestConfig.AuthenticationList_ColumnHeaderText;
            this.table.Location = new System.Drawing.Point(0, 0);
            this.table.Name = "table";
            this.table.Size = new System.Drawing.Size(432, 265);
            this.table.TabIndex = 0;
            this.table.ItemClicked += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemClickedHandler(this.table_ItemClicked);
            this.table.ItemDeleted += new WelreRio.SqlServer.SSIS.ItemsListEditor.ItemDeletedHandler(delegate(Object sender) {
                _list.Remove((Authentication) sender);
            });
            // 
            // lAuthenticationList2
            // 
            this.lAuthenticationList2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.lAuthenticationList2.AutoSize = true;
            this.lAuthenticationList2.Location = new System.Drawing.Point(80, 281);
            this.lAuthenticationList2.Name = "lAuthenticationList2";
            this.lAuthenticationList2.Size = new System.Drawing.Size(214, 13);
            this.lAuthenticationList2.TabIndex = 4;
            this.lAuthenticationList2.Text = "Create a new element in the list based on template:";
            // 
            // buttonEditXML
            // 
            this.buttonEditXML.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonEditXML.Image = Properties.Resources.xml_16x16;
            this.buttonEditXML.Location = new System.Drawing.Point(6, 275);
            this.buttonEditXML.Name = "buttonEditXML";
            this.buttonEditXML.Size = new System.Drawing.Size(24, 24);
            this.buttonEditXML.TabIndex = 1;
            this.buttonEditXML.UseVisualStyleBackColor = true;
            this.buttonEditXML.Click += new System.EventHandler(this.buttonEditXML_Click);
            // 
            // AuthenticationListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonEditXML);
            this.Controls.Add(this.lAuthenticationList2);
            this.Controls.Add(this.panelTable);
            this.Controls.Add(this.comboBoxWhat2Add);
            this.Name = "AuthenticationListPage";
            this.Size = new System.Drawing.Size(443, 302);
            this.panelTable.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

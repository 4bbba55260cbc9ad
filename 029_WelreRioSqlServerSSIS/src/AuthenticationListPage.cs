/*
 * Lets the user manage the Authentication entries of a REST ConnectionManager. Setting DataObject
 * copies the manager's array into a working list. The list editor shows that list and deletes
 * items from it, and new entries come from the template combo. ApplyEdits writes the list back as
 * an array. Clicking an item or choosing a template hands the work off to Mediator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using WelreRio.SSISPlus;

namespace WelreRio.SqlServer.SSIS
{
    public partial class AuthenticationListPage : BaseRestConfigurationPage
    {
        private WelreRio.Rest.Configuration.ConnectionManager obj;
        private List<Authentication> list;

        public AuthenticationListPage()
        {
            InitializeComponent();
        }

        public override object DataObject
        {
            get { return obj; }
            set
            {
                obj = (WelreRio.Rest.Configuration.ConnectionManager) value;
                // A null array becomes an empty list. The list is a copy, so deletions only reach
                // obj when ApplyEdits runs. DataObject must be set before DisplayData or
                // ApplyEdits are called.
                list = new List<Authentication>(obj.Authentication ?? new Authentication[0]);
            }
        }

        public override void DisplayData()
        {
            authenticationsEditor.SetItems(list, a => a.Name);
        }

        public override void ApplyEdits()
        {
            obj.Authentication = list.ToArray();
        }

        private void authenticationsEditor_ItemDeleted(object item)
        {
            list.Remove((Authentication) item);
        }

        private void authenticationsEditor_ItemClicked(object item)
        {
            Mediator.EditAuthentication((Authentication) item);
        }

        private void cbCreateNew_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Index 0 is the "-select-" entry, so picking it passes null instead of its text.
            string clsid = cbCreateNew.SelectedIndex > 0 ? cbCreateNew.Text : null;
            Mediator.NewAuthentication(list, clsid);
            // Writes the list back at once, so obj holds the added entry without waiting for
            // ApplyEdits.
            obj.Authentication = list.ToArray();
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return authenticationsEditor;
        }

        private void _btnXml_Click(object sender, EventArgs e)
        {
            var c =
                new ConfigElementXmlEditByUser<Authentication>()
                {
                    RootElementToRename = Res.CustomRestConfig.CollectionOfUserResMessageInvalidAuthenticationXmlRoot,
                    RootElementNewName = Res.CustomRestConfig.CollectionOfUserResMessageInvalidAuthenticationXmlRootRenameTo
                };
            if (c.EditListAsXml(list,
                Res.CustomRestConfig.CollectionOfUserResMessageInvalidAuthenticationXmlRootRenameTo))
            {
                DisplayData();
            }
        }
    }
}

/*
 * Edits the list of user parameters that the data object holds as an array property. Setting
 * DataObject copies that array into a list. The New, click and delete handlers work on that list,
 * and ApplyEdits writes it back to the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public partial class UserParametersListPage : BaseRestConfigurationPage
    {
        public UserParametersListPage()
        {
            InitializeComponent();
        }

        public override object DataObject
        {
            get { return dataObject; }
            set
            {
                dataObject = value;
                // A missing, null or non-array property becomes an empty list. The list is a
                // separate copy, so changes reach the object only through ApplyEdits.
                userParameters = new List<UserParameter>(Utils.GetProperty(dataObject, _S.A.ha(-1439897800)) as UserParameter[] ?? new UserParameter[0]);
            }
        }

        private object dataObject;
        private List<UserParameter> userParameters;

        public override void DisplayData()
        {
            // ToArray takes a snapshot first, because removing items while the Where query is
            // still enumerating the list would throw InvalidOperationException.
            foreach (UserParameter emptyUserParameter in userParameters.Where(a => a.IsEmpty()).ToArray())
                userParameters.Remove(emptyUserParameter);

            itemsListEditorUserParameters.SetItems(userParameters, a => a.Name);
        }

        public override void ApplyEdits()
        {
            // An empty list is stored as null, not as an empty array.
            Utils.SetProperty(dataObject, _S.A.ha(-1439897800), userParameters.Count == 0 ? null : userParameters.ToArray());
        }

        private void buttonNew_Click(object sender, EventArgs e)
        {
            // The mediator receives the live list, so anything it adds is written back on
            // ApplyEdits.
            Mediator.NewUserParameter(userParameters);
        }

        private void itemsListEditorUserParameters_ItemClicked(object item)
        {
            Mediator.EditUserParameter((UserParameter) item);
        }

        private void itemsListEditorUserParameters_ItemDeleted(object item)
        {
            userParameters.Remove((UserParameter) item);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return itemsListEditorUserParameters;
        }

        private void buttonEditXml_Click(object sender, EventArgs e)
        {
            var configElementXmlEditByUser = new ConfigElementXmlEditByUser<UserParameter>
            {
                RootElementToRename = _S.A.ha(-1439870267),
                RootElementNewName = _S.A.ha(-1439897800),
                ChildElementToRename = _S.A.ha(-1439869668),
                ChildElementNewName = _S.A.ha(-1439853537)
            };
            // DisplayData runs only after a successful edit. It also drops any empty parameters
            // that the XML edit produced.
            if (configElementXmlEditByUser.EditListAsXml(userParameters, _S.A.ha(-1439904989)))
                DisplayData();
        }
    }
}

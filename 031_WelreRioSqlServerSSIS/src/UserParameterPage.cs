/*
 * Edits a single UserParameter. DisplayData copies its values into the controls and ApplyEdits
 * copies them back. DataObject must be set to a UserParameter before either call. The XML button
 * applies pending edits, edits the whole object as XML and redisplays it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public partial class UserParameterPage : BaseRestConfigurationPage
    {
        public UserParameterPage()
        {
            InitializeComponent();

            SetExpressionHelpers();

            comboBoxType.DataSource = Enum.GetValues(typeof(UserParameterType));
            // The enumerable combo holds real bools, so SelectedItem can be set from and cast back
            // to bool.
            comboBoxEnumerable.DataSource = new bool[] {false, true};
        }

        public override object DataObject
        {
            get { return userParameter; }
            // A value that is not a UserParameter throws InvalidCastException.
            set { userParameter = (UserParameter)value; }
        }
        private UserParameter userParameter;

        [Browsable(false)]
        internal bool EnumerableVisible
        {
            get { return labelEnumerable.Visible; }
            // The label and the combo share one visibility; the getter reads only the label's.
            set { labelEnumerable.Visible = comboBoxEnumerable.Visible = value; }
        }

        public override void DisplayData()
        {
            // Visibility is decided again on each display, so the mediator's answer can change
            // between displays.
            EnumerableVisible = Mediator.ShouldShowEnumerableInUserParameters();

            textBoxName.Text = userParameter.Name;
            textBoxDefault.Text = userParameter.Default;
            comboBoxType.SelectedItem = userParameter.Type;
            textBoxDocumentation.Text = userParameter.Documentation;
            expressionTextBoxEditor.Text = userParameter.Editor;

            if (EnumerableVisible)
                comboBoxEnumerable.SelectedItem = userParameter.EnumerableSpecified && userParameter.Enumerable;
        }

        public override void ApplyEdits()
        {
            userParameter.Name = textBoxName.Text;
            userParameter.Default = CompactTextValue(textBoxDefault.Text);
            userParameter.Type = (UserParameterType) comboBoxType.SelectedItem;
            userParameter.Documentation = CompactTextValue(textBoxDocumentation.Text);
            userParameter.Editor = CompactTextValue(expressionTextBoxEditor.Text);

            if (EnumerableVisible)
                userParameter.Enumerable = userParameter.EnumerableSpecified = (bool) comboBoxEnumerable.SelectedItem;
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return textBoxName;
        }

        private void SetExpressionHelpers()
        {
            expressionTextBoxEditor.ContextSpecificVariables = new[] {_S.A.ha(-1439905240)};
        }

        private void buttonEditXml_Click(object sender, EventArgs e)
        {
            // Applying first makes the XML editor see unsaved control changes. The controls are
            // refreshed only when the edit reports success.
            ApplyEdits();

            var configElementXmlEditByUser = new ConfigElementXmlEditByUser<UserParameter>
            {
                RootElementToRename = _S.A.ha(-1439869668),
                RootElementNewName = _S.A.ha(-1439853537)
            };

            if (configElementXmlEditByUser.EditObjectAsXml(userParameter, _S.A.ha(-1439869584)))
                DisplayData();
        }
    }
}

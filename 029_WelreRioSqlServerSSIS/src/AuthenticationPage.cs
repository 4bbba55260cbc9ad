/*
 * Edits a single Authentication. DisplayData copies its fields into the controls, and ApplyEdits
 * copies them back. The link labels hand the object or its parts to Mediator for other pages. The
 * XML button applies pending edits, lets the user edit the object as XML, and reloads the controls
 * when that edit is accepted.
 */
using System;
using System.Windows.Forms;
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    public partial class AuthenticationPage : BaseRestConfigurationPage
    {
        private WelreRio.Rest.Configuration.Authentication obj;
        private WelreRio.Rest.Configuration.Module scriptModule;

        public AuthenticationPage()
        {
            InitializeComponent();

            // Binding the enum values makes SelectedItem a boxed methodType, which the cast in
            // ApplyEdits relies on.
            cbMethod.DataSource = Enum.GetValues(typeof (methodType));
        }

        public override object DataObject
        {
            get { return obj; }
            set { obj = (WelreRio.Rest.Configuration.Authentication) value; }
        }

        public override void DisplayData()
        {
            linkUserParameters.Text = GetTextForLinkToArrayPage(obj.User, null);
            linkRestParameters.Text = GetTextForLinkToArrayPage(obj.Parameters, null);

            scriptModule = Mediator.GetScriptModuleRelatedToAuthentication(obj);
            linkLabelLinkedScript.Text = GetTextForLinkToObjectPage(scriptModule);

            // An empty token is dropped from obj here, so the link shows no object instead of an
            // empty one.
            if (obj.Token.IsEmpty())
            {
                obj.Token = null;
            }
            linkLabelToken.Text = GetTextForLinkToObjectPage(obj.Token);

            textBoxName.Text = obj.Name;
            checkBoxIsCached.Checked = obj.Cached;

            testRichTextBoxDocumentation.Text = obj.Documentation;

            expressionTextBoxURL.Text = obj.Test?.Url;
            // With no test request, the method defaults to Get.
            cbMethod.SelectedItem = obj.Test?.Method ?? methodType.Get;
        }

        public override void ApplyEdits()
        {
            obj.Name = textBoxName.Text;
            obj.Cached = checkBoxIsCached.Checked;
            obj.Documentation = testRichTextBoxDocumentation.Text;

            string url = CompactTextValue(expressionTextBoxURL.Text);
            // A blank URL removes the whole test request, discarding the chosen method.
            if (string.IsNullOrEmpty(url))
            {
                obj.Test = null;
            }
            else
            {
                var method = (methodType)cbMethod.SelectedItem;
                // An existing TestRequest is reused, so any of its fields not set here are kept.
                var test = obj.Test ?? new TestRequest();
                test.Url = url;
                test.Method = method;
                // The flag is true only when the method's numeric value is not zero.
                test.MethodSpecified = (uint)method != 0;
                obj.Test = test;
            }
        }

        private void linkUserParameters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowUserParametersList(obj);
        }

        private void linkRestParameters_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Mediator.ShowRestParametersList(obj);
        }

        private void linkLabelToken_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (obj.Token == null)
            {
                // A token is created on demand for the token page. If it stays empty, the next
                // DisplayData sets it back to null.
                obj.Token = new TokenAuthentication();
            }
            Mediator.ShowToken(obj.Token);
        }

        private void linkLabelLinkedScript_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Without a linked script, Mediator is only called after the user confirms with OK.
            if (scriptModule == null &&
                DialogResult.OK !=
                MessageBox.Show(Res.CustomRestConfig.AuthenticationPage_CreateLinkedScript, "Ambiguous action",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                return;
            }
            Mediator.EditAuthenticationScriptModule(obj);
        }

        public override Control GetDefaultControlToFocusOn()
        {
            return textBoxName;
        }

        private void buttonXml_Click(object sender, EventArgs e)
        {
            // Applying first makes the XML include edits still held in the controls.
            ApplyEdits();
            var c = new ConfigElementXmlEditByUser<Authentication>();
            if (c.EditObjectAsXml(obj, "Authentication"))
            {
                DisplayData();
            }
        }
    }
}

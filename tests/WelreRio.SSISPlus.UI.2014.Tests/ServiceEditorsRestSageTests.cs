using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Design.Host;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class ServiceEditorsRestSageTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static System.Collections.Generic.IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static EditorHost Load(string type, string connectionString)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-restsage-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"C\" Type=\"" + type + "\" ConnectionString=\"" + connectionString + "\" /></Package>");
            return EditorHost.Load(file, "C");
        }

        // Behind the licence check: the connection editor's form gets a connection made here (as AcquireConnection
        // hands it), one text box is changed and OK is pressed; returns the message a box showed, if any.
        static string EditInForm(string formName, object[] args, object connection, string textBox, string text, DialogResult result = DialogResult.OK)
        {
            Type formType = typeof(PostgreSQLConnectionManagerUI).Assembly.GetType("WelreRio.SqlServer.SSIS." + formName, true);
            string message = null;
            using (Form form = (Form)Activator.CreateInstance(formType, Any, null, args, null))
            {
                formType.GetProperty("Connection", Any).SetValue(form, connection);
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                    message = message ?? (string)box?.GetType().GetField("msgbox_text", Any)?.GetValue(box) ?? box?.Text;
                    box?.Close();
                };
                timer.Start();
                form.Show();
                Application.DoEvents();
                All(form).Single(c => c.Name == textBox).Text = text;
                ((Button)form.AcceptButton).PerformClick();
                Application.DoEvents();
                timer.Dispose();
                Assert.Equal(result, form.DialogResult);
            }
            return message;
        }

        [Fact]
        public void ImapEditorStoresTheChangedHostAndKeepsTheRuntimesAuthenticationType()
        {
            EditorHost host = Load("IMAP", "");
            Type type = typeof(ImapConnectionManager).Assembly.GetType("WelreRio.SqlServer.SSIS.ImapConnection", true);
            object connection = Activator.CreateInstance(type, true);
            type.GetProperty("ServerHost").SetValue(connection, "mail.local");
            type.GetProperty("ServerPort").SetValue(connection, 10143);
            type.GetProperty("ServerUser").SetValue(connection, "imap");
            type.GetProperty("ServerPassword").SetValue(connection, "secret");
            type.GetProperty("ConnectionType").SetValue(connection, ImapConnectionManager.ConnectionTypes.Unsecure);
            type.GetProperty("AuthenticationType").SetValue(connection, ImapConnectionManager.AuthenticationTypes.Plain);

            Assert.Null(EditInForm("ImapConnectionManagerForm", new object[] { host.Target, host }, connection, "tbServerHost", "127.0.0.1"));
            Assert.Equal("127.0.0.1", type.GetProperty("ServerHost").GetValue(connection));
            Assert.Equal(ImapConnectionManager.AuthenticationTypes.Plain, type.GetProperty("AuthenticationType").GetValue(connection));
            Assert.Contains("serverHost=127.0.0.1", (string)type.GetField("m_connectionString", Any).GetValue(connection));

            // the settings the form stored reach Dovecot on the loopback (127.0.0.1:10143, imap/secret)
            type.GetMethod("Connect").Invoke(connection, null);
            Assert.Contains("INBOX", ((string[])type.GetMethod("GetFolders").Invoke(connection, new object[] { "" })).Select(f => f.ToUpperInvariant()));
            ((IDisposable)connection).Dispose();
        }

        // An emptied proxy port is refused at OK with its message, the form stays open and the connection keeps its port.
        [Theory]
        [InlineData("IMAP", "ImapConnectionManagerForm", "tbProxyPort")]
        [InlineData("WelreRio.SqlServer.SSIS.Pop3ConnectionManager, WelreRio.SSISPlus.2014", "Pop3ConnectionManagerForm", "txtProxyPort")]
        public void MailEditorRefusesAnEmptyProxyPort(string managerType, string formName, string proxyPortBox)
        {
            EditorHost host = Load(managerType, "");
            Type type = typeof(PostgreSQLConnectionManagerUI).Assembly.GetType("WelreRio.SqlServer.SSIS." + formName, true).BaseType.GetGenericArguments()[0];
            object connection = Activator.CreateInstance(type, true);
            type.GetProperty("ServerHost").SetValue(connection, "mail.local");
            type.GetProperty("ProxyPort").SetValue(connection, 8080);

            Assert.Equal("InvalidProxyPort", EditInForm(formName, new object[] { host.Target, host }, connection, proxyPortBox, "", DialogResult.None));
            Assert.Equal(8080, type.GetProperty("ProxyPort").GetValue(connection));
        }

        [Fact]
        public void SageEditorStoresTheChangedApplicationAndTheConnectionReachesTheSDataService()
        {
            const string schema = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' xmlns:sme='http://schemas.sage.com/sdata/sme/2007' targetNamespace='urn:sage:gcrm'>" +
                "<xs:element name='tradingAccount' type='tradingAccount--type' sme:role='resourceKind' sme:pluralName='tradingAccounts' sme:canGet='true'/>" +
                "<xs:complexType name='tradingAccount--type'><xs:all><xs:element name='name' type='xs:string'/></xs:all></xs:complexType></xs:schema>";
            using (var server = new SageSDataServer.SageSDataServer("sage", "secret", "accounts50", "GCRM", "-", schema))
            {
                EditorHost host = Load("SAGE", "");
                Type type = typeof(SageConnectionManager).Assembly.GetType("WelreRio.Sage.Connection", true);
                object connection = Activator.CreateInstance(type, true);
                foreach (var setting in new[] { new[] { "ServerHost", server.Host }, new[] { "ApplicationName", "accounts" }, new[] { "ContractName", "GCRM" }, new[] { "DataSet", "-" }, new[] { "ServerUser", "sage" }, new[] { "ServerPassword", "secret" } })
                    type.GetProperty(setting[0]).SetValue(connection, setting[1]);

                Assert.Null(EditInForm("SageConnectionManagerForm", new object[] { host.Target, host }, connection, "tbApplication", "accounts50"));
                Assert.Equal("accounts50", type.GetProperty("ApplicationName").GetValue(connection));
                type.GetMethod("Connect").Invoke(connection, null);
                Assert.Equal(new[] { "tradingAccount" }, type.GetMethod("GetEntityList").Invoke(connection, new object[] { 0u }));
            }
        }

        // The REST editor's authentication expression: a checked parameter refers to the package parameter that Apply
        // creates, or, exposed as variables, to the user variable.
        [Fact]
        public void RestAuthenticationExpressionRefersToTheExposedParameterOrVariable()
        {
            var parameters = new System.Collections.Generic.List<WelreRio.Rest.AuthenticationParameter> { new WelreRio.Rest.AuthenticationParameter { Name = "token" } };
            using (var dialog = new WelreRio.Rest.UserConfigurationExpressionDlg { ConnectionManager = (Microsoft.SqlServer.Dts.Runtime.ConnectionManager)Load("REST", "").Target, AuthParameters = parameters })
            {
                dialog.Show();
                Application.DoEvents();
                Control expression = All(dialog).Single(c => c.Name == "txtExpr");
                Assert.Contains("token: @[$Package::token]", expression.Text);
                ((RadioButton)All(dialog).Single(c => c.Name == "radioParent")).Checked = true;
                Assert.Contains("token: @[User::token]", expression.Text);
            }
        }

        [Fact]
        public void EdiEditorStoresTheChangedFilePathInTheConnection()
        {
            EditorHost host = Load("EDI", "");
            Type type = typeof(ImapConnectionManager).Assembly.GetType("WelreRio.EDI.Connection", true);
            object connection = Activator.CreateInstance(type, true);
            string map = Path.Combine(Path.GetTempPath(), "ui-restsage-edi.xml");

            Assert.Null(EditInForm("EDIConnectionManagerForm", new object[] { host }, connection, "textBox_FilePath", map));
            Assert.Equal(map, type.GetProperty("FilePath").GetValue(connection));

            // a column length of 1 (below the spin box's designer minimum of 1.1) opens too, and keeps its length
            type.GetProperty("ColumnLength").SetValue(connection, 1);
            Assert.Null(EditInForm("EDIConnectionManagerForm", new object[] { host }, connection, "textBox_FilePath", map + "2"));
            Assert.Equal(1, type.GetProperty("ColumnLength").GetValue(connection));
        }
        // A package with the component over the REST or Sage connection.
        static string Package(string component)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-restsage-" + Path.GetRandomFileName() + ".xml");
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(typeof(ImapConnectionManager).Assembly.Location), "REST"));
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"rest\" Type=\"REST\" ConnectionString=\"ServerHost=http://127.0.0.1:8080/api;\" />" +
                "<Connection Name=\"sage\" Type=\"SAGE\" ConnectionString=\"ServerHost=127.0.0.1:5493;ApplicationName=accounts50;\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS." + component + ", WelreRio.SSISPlus.2014\" Reinitialize=\"false\">" +
                "<Connection Manager=\"" + (component.StartsWith("Sage") ? "sage" : "rest") + "\" /></Component></DataFlow></Package>");
            return file;
        }

        // The component editor opens its form; the general page then stops where it asks the designer for the services
        // whose types it names by hidden strings (ErrorEditingServices), before the REST page reaches the connection's
        // script engine; the form is cancelled.
        [Fact]
        public void RestSourceEditorOpensItsFormAndStopsAtTheHiddenServiceTypes()
        {
            string file = Package("RestSource");
            EditorHost host = EditorHost.Load(file, "c");
            Assert.False(EditorStop.Open(host, "BaseComponentForm", out string boxText, out string formType));
            File.Delete(file);
            Assert.Equal("ErrorEditingServices", boxText.Trim());
            Assert.Equal("BaseComponentForm", formType);
        }

        // Behind that stop the destination's general page writes the action chosen in its list to the runtime's property
        // (it then lists the action's resources or entities over the designer's connection service, which it never got).
        [Theory]
        [InlineData("RestDestination", "icmbActionType")]
        [InlineData("SageDestination", "cbAction")]
        public void DestinationPageWritesTheChosenActionBack(string component, string list)
        {
            string file = Package(component);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            var md = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(BaseDataFlowComponentPage).Assembly.GetType("WelreRio.SqlServer.SSIS." + component + "GeneralPage", true), true);
            Assert.Equal("ErrorEditingServices", Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host)).Message);

            Record.Exception(() => ((ComboBox)page.GetType().GetField(list, Any).GetValue(page)).SelectedIndex = 2);
            Assert.Equal(2, Convert.ToInt32(md.CustomPropertyCollection["Action"].Value));
            host.SaveChanges(file, before);
            Assert.Contains((string)System.Xml.Linq.XDocument.Load(file).Descendants("Property").Single(p => (string)p.Attribute("Name") == "Action").Attribute("Value"), new[] { "2", "Delete" });
            File.Delete(file);
        }

        // Behind that stop no connection is selected, so a chosen resource has no action: choosing one still clears and
        // refills the page's parameters, as it does offline.
        [Fact]
        public void RestDestinationPageTakesAResourceWhoseActionCannotBeRead()
        {
            string file = Package("RestDestination");
            EditorHost host = EditorHost.Load(file, "c");
            var md = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(BaseDataFlowComponentPage).Assembly.GetType("WelreRio.SqlServer.SSIS.RestDestinationGeneralPage", true), true);
            Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));

            var resources = (ComboBox)page.GetType().GetField("icmbTable", Any).GetValue(page);
            resources.Items.Add("customers");
            resources.SelectedIndex = 0;
            File.Delete(file);
        }

        // The token box of the IMAP, Exchange and Salesforce forms: picking its "Database..." command and cancelling the
        // dialog keeps the stored database token; the command's text is no hand-typed file path.
        [Fact]
        public void TokenBoxKeepsTheDatabaseTokenWhenItsDatabaseDialogIsCancelled()
        {
            using (var form = new Form())
            {
                var box = new TokenBox { TokenStoreType = "Database", FileOrId = "token1 (db.local)" };
                form.Controls.Add(box);
                form.Show();
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "SelectDatabaseToken").ToList().ForEach(f => f.Close());
                timer.Start();
                ((ComboBox)All(box).Single(c => c is ComboBox)).SelectedIndex = 2;
                Application.DoEvents();
                timer.Dispose();

                Assert.Equal("Database", box.TokenStoreType);
                Assert.Equal("token1 (db.local)", box.FileOrId);
            }
        }

        // The parameters grid of the REST pages: the link cell of the blank row for a new parameter removes nothing, as that
        // row is not committed, instead of throwing.
        [Fact]
        public void RestParametersGridKeepsItsBlankNewRowWhenItsLinkIsClicked()
        {
            using (var form = new Form())
            {
                var parameters = new WelreRio.SqlServer.SSIS.UI.Rest.ParametersUserControl();
                form.Controls.Add(parameters);
                form.Show();
                Application.DoEvents();
                var grid = (DataGridView)All(parameters).Single(c => c.Name == "dgvParameters");
                typeof(DataGridView).GetMethod("OnCellContentClick", Any).Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["colOpenEditorParameters"].Index, grid.NewRowIndex) });

                Assert.Equal(1, grid.Rows.Count);
            }
        }

        // The REST configuration's fields-from-JSON dialog: a resource field that the sample lacks stays in the result
        // handed back when the user answers Yes to keeping it.
        [Fact]
        public void FieldsFromJsonDialogKeepsTheUnusedResourceFieldsWhenAskedTo()
        {
            using (var dialog = new UpdateFieldsFromJsonForm { ResourceFields = new[] { new WelreRio.Rest.Configuration.Field { Name = "old" } } })
            {
                bool started = false;
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        box.DialogResult = DialogResult.Yes;
                        return;
                    }
                    if (started || !dialog.Visible)
                        return;
                    started = true;
                    ((Control)dialog.GetType().GetField("editBoxInput", Any).GetValue(dialog)).Text = "{\"id\": 1}";
                    // clicked after this tick returns, so that the timer ticks again while the question is shown
                    dialog.BeginInvoke(new Action(() =>
                    {
                        ((Button)dialog.GetType().GetField("buttonAnalyze", Any).GetValue(dialog)).PerformClick();
                        ((Button)dialog.GetType().GetField("buttonAccept", Any).GetValue(dialog)).PerformClick();
                    }));
                };
                timer.Start();
                DialogResult result = dialog.ShowDialog();
                timer.Dispose();

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(new[] { "id", "old" }, dialog.ResultFields.Select(f => f.Name));
            }
        }

        // The same dialog: an analysis that fails after one that succeeded leaves nothing to accept, not the earlier result.
        [Fact]
        public void FieldsFromJsonDialogOffersNoAcceptAfterAFailedAnalysis()
        {
            using (var dialog = new UpdateFieldsFromJsonForm())
            {
                var input = (Control)dialog.GetType().GetField("editBoxInput", Any).GetValue(dialog);
                var analyze = (Button)dialog.GetType().GetField("buttonAnalyze", Any).GetValue(dialog);
                var accept = (Button)dialog.GetType().GetField("buttonAccept", Any).GetValue(dialog);
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible).ToList().ForEach(f => f.Close());
                timer.Start();
                dialog.Show();
                input.Text = "{\"id\": 1}";
                analyze.PerformClick();
                Assert.True(accept.Visible);

                input.Text = "{\"id\": ";
                analyze.PerformClick();
                timer.Dispose();
                Assert.False(accept.Visible);
            }
        }
    }
}

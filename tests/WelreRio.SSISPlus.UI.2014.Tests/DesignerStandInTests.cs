using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Runtime;
using LicenseException = WelreRio.SqlServer.SSIS.LicenseException;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    /// <summary>The built editors as the designer example opens them: EditorHost on a package file.</summary>
    public class DesignerStandInTests
    {
        static string WritePackage(string body)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-design-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" + body + "</Package>");
            return file;
        }

        // The SCP task's editor (found in the frame under its other tree name): a changed property reaches
        // the task on OK and the designer writes it into the package file.
        [Fact]
        public void ScpTaskEditorOpensAndOkWritesTheChangedPropertyBack()
        {
            const string property = "Remote", value = "/srv/in";
            string file = WritePackage("<Task Name=\"T\" Type=\"WelreRio.SqlServer.SSIS.ScpTask, WelreRio.SSISPlus.2014\">" +
                "<Property Name=\"ScpConnection\" Value=\"S\" /><Property Name=\"Local\" Value=\"/tmp/in\" /><Property Name=\"Remote\" Value=\"/srv/old\" /></Task>");
            EditorHost host = EditorHost.Load(file, "T");
            var before = host.Snapshot();
            using (Form form = host.CreateTaskEditorForm())
            {
                form.Show();
                Application.DoEvents();

                EditorGrid.Set(form, property, value);
                ((Button)form.Controls["buttonOK"]).PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            Assert.Equal(1, host.SaveChanges(file, before));
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal(value, ((XmlElement)doc.SelectSingleNode("//Task[@Name='T']/Property[@Name='" + property + "']")).GetAttribute("Value"));
            File.Delete(file);
        }

        // The DB Partitions editor (a SQL Server task: its OK looks the database up in the server's
        // catalog, so a write-back needs a SQL Server, which CI has not): with no server that lists the
        // database, OK is refused with the invalid-database message and nothing reaches the package file.
        [Fact]
        public void DBPartitionsEditorRefusesOkWhenNoServerListsTheDatabase()
        {
            string file = WritePackage("<Task Name=\"T\" Type=\"WelreRio.SqlServer.SSIS.DBPartitions, WelreRio.SSISPlus.2014\"><Property Name=\"Database\" Value=\"sales\" /></Task>");
            EditorHost host = EditorHost.Load(file, "T");
            var before = host.Snapshot();
            using (Form form = host.CreateTaskEditorForm())
            {
                form.Show();
                Application.DoEvents();

                EditorGrid.Set(form, "Description", "monthly");
                ((Button)form.Controls.Find("buttonOK", true)[0]).PerformClick();
                Application.DoEvents();

                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                var strings = new System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Common", typeof(WelreRio.SqlServer.SSIS.DBPartitionsUI).Assembly);
                Assert.Equal(strings.GetString("InvalidDatabase"), form.Controls.Find("_errorText", true)[0].Text);
            }
            Assert.Equal(0, host.SaveChanges(file, before));
            File.Delete(file);
        }

        // The package connection's editor: an emptied path is refused at OK and the form stays open for the user to
        // correct it; the path changed in its form reaches the manager on OK, the designer writes it into the package
        // file, and the form shows it when the package is opened again.
        [Fact]
        public void PackageConnectionEditorWritesTheChangedPackagePathBack()
        {
            string child = WritePackage(""), other = WritePackage("");
            string file = WritePackage("<Connection Name=\"C\" Type=\"WelreRio.SqlServer.SSIS.PackageConnectionManager, WelreRio.SSISPlus.2014\">" +
                "<Property Name=\"Location\" Value=\"File\" /><Property Name=\"PathToPackage\" Value=\"" + child + "\" /></Connection>");
            EditorHost host = EditorHost.Load(file, "C");
            var before = host.Snapshot();
            bool closedAtRefusal = true;

            bool edited = DataFlowEditorsTests.Edit(host, "PackageConnectionManagerForm",
                form =>
                {
                    Control location = form.Controls.Find("packageLocationControlEx", true)[0];
                    location.GetType().GetProperty("PackagePath").SetValue(location, "");
                    bool closed = false;
                    form.FormClosed += (s, e) => closed = true;
                    using (var timer = new Timer { Interval = 200, Enabled = true })
                    {
                        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                        ((Button)form.AcceptButton).PerformClick();
                    }
                    closedAtRefusal = closed;
                    location.GetType().GetProperty("PackagePath").SetValue(location, other);
                }, out string error);

            Assert.Null(error);
            Assert.False(closedAtRefusal);
            Assert.True(edited);
            Assert.True(host.SaveChanges(file, before) > 0);
            string shown = null;
            DataFlowEditorsTests.Edit(EditorHost.Load(file, "C"), "PackageConnectionManagerForm",
                form =>
                {
                    Control location = form.Controls.Find("packageLocationControlEx", true)[0];
                    shown = (string)location.GetType().GetProperty("PackagePath").GetValue(location);
                    form.Close();
                }, out error);
            Assert.Equal(other, shown);
            File.Delete(file);
        }

        // A location changed in the package connection's editor lists the other package's variables; Cancel leaves
        // the manager as it was, the variable values included.
        [Fact]
        public void PackageConnectionEditorCancelKeepsTheManagersVariables()
        {
            string child = WritePackage("<Variable Name=\"V\" Value=\"0\" />"), other = WritePackage("<Variable Name=\"V\" Value=\"0\" />");
            string file = WritePackage("<Connection Name=\"C\" Type=\"WelreRio.SqlServer.SSIS.PackageConnectionManager, WelreRio.SSISPlus.2014\">" +
                "<Property Name=\"Location\" Value=\"File\" /><Property Name=\"PathToPackage\" Value=\"" + child + "\" /></Connection>");
            EditorHost host = EditorHost.Load(file, "C");
            var manager = (WelreRio.SqlServer.SSIS.PackageConnectionManager)host.Package.Connections["C"].InnerObject;

            bool edited = DataFlowEditorsTests.Edit(host, "PackageConnectionManagerForm",
                form =>
                {
                    ((DataGridView)form.Controls.Find("dataGridViewPackageParameter", true)[0]).Rows.Add("V", "1");
                    Control location = form.Controls.Find("packageLocationControlEx", true)[0];
                    location.GetType().GetProperty("PackagePath").SetValue(location, other);
                    ((Button)form.CancelButton).PerformClick();
                }, out string error);

            Assert.Null(error);
            Assert.False(edited);
            Assert.Equal(child, manager.PathToPackage);
            Assert.Empty(manager.Variables);
            File.Delete(file);
        }

        // The package connection's editor on a package kept in a file: its location control, told that the package is not
        // on SQL Server, keeps the file system selected.
        [Fact]
        public void PackageConnectionEditorKeepsTheFileLocationWhenToldItIsNotOnSqlServer()
        {
            string child = WritePackage("");
            string file = WritePackage("<Connection Name=\"C\" Type=\"WelreRio.SqlServer.SSIS.PackageConnectionManager, WelreRio.SSISPlus.2014\">" +
                "<Property Name=\"Location\" Value=\"File\" /><Property Name=\"PathToPackage\" Value=\"" + child + "\" /></Connection>");
            bool onSql = true, inFile = false;

            DataFlowEditorsTests.Edit(EditorHost.Load(file, "C"), "PackageConnectionManagerForm",
                form =>
                {
                    Control location = form.Controls.Find("packageLocationControlEx", true)[0];
                    location.GetType().GetProperty("DestinationSql").SetValue(location, false);
                    onSql = (bool)location.GetType().GetProperty("DestinationSql").GetValue(location);
                    inFile = (bool)location.GetType().GetProperty("DestinationFile").GetValue(location);
                    ((Button)form.CancelButton).PerformClick();
                }, out string error);

            Assert.Null(error);
            Assert.False(onSql);
            Assert.True(inFile);
            File.Delete(file);
        }

        // The connection editors that acquire their connection before showing it stop at the licence
        // refusal, with the error out of the editor (the designer shows it and goes on).
        [Theory]
        [InlineData("Ftps")]
        [InlineData("Sforce")]
        [InlineData("Ssh")]
        [InlineData("SharePoint")]
        [InlineData("Rest")]
        [InlineData("Ax")]
        [InlineData("Crm")]
        [InlineData("Exchange")]
        [InlineData("Jabber")]
        [InlineData("Ldap")]
        [InlineData("Nav")]
        [InlineData("NetSuite")]
        [InlineData("OpenAir")]
        [InlineData("Pop3")]
        [InlineData("Postgres")]
        [InlineData("RabbitMq")]
        [InlineData("Smtp")]
        public void ConnectionEditorEndsAtTheLicenceRefusal(string kind)
        {
            string file = WritePackage("<Connection Name=\"C\" Type=\"WelreRio.SqlServer.SSIS." + kind + "ConnectionManager, WelreRio.SSISPlus.2014\" />");
            EditorHost host = EditorHost.Load(file, "C");
            Assert.Throws<LicenseException>(() => host.Edit(null));
            File.Delete(file);
        }
    }
}

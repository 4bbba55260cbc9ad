using System.ComponentModel;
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

        static PropertyGrid FindGrid(Control parent) =>
            parent.Controls.OfType<PropertyGrid>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(FindGrid).FirstOrDefault(g => g != null);

        static GridItem Find(GridItem item, string name) =>
            item.PropertyDescriptor?.Name == name ? item : item.GridItems.Cast<GridItem>().Select(i => Find(i, name)).FirstOrDefault(i => i != null);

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

                PropertyGrid grid = FindGrid(form);
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                GridItem item = Find(root, property);
                object owner = grid.SelectedObject is ICustomTypeDescriptor d ? d.GetPropertyOwner(item.PropertyDescriptor) : grid.SelectedObject;
                item.PropertyDescriptor.SetValue(owner, value);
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

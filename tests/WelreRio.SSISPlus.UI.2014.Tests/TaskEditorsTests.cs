using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    /// <summary>The task editors: each opens on a package holding its task, a setting is changed in its grid, OK writes it back into the file.</summary>
    public class TaskEditorsTests
    {
        static GridItem Find(GridItem item, string name) =>
            item.PropertyDescriptor?.Name == name ? item : item.GridItems.Cast<GridItem>().Select(i => Find(i, name)).FirstOrDefault(i => i != null);

        static PropertyGrid FindGrid(Control parent) =>
            parent.Controls.OfType<PropertyGrid>().FirstOrDefault(g => g.Visible) ?? parent.Controls.Cast<Control>().Select(FindGrid).FirstOrDefault(g => g != null);

        [Theory]
        [InlineData("SendMailTask", "<Property Name=\"From\" Value=\"a@example.org\" /><Property Name=\"Delivery\" Value=\"File\" /><Property Name=\"Target\" Value=\"out.eml\" />", "From", "From", "b@example.org")]
        public void EditorWritesChangedSettingBack(string task, string properties, string gridProperty, string taskProperty, string value)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-task-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Task Name=\"T\" Type=\"WelreRio.SqlServer.SSIS." + task + ", WelreRio.SSISPlus.2014\">" + properties + "</Task></Package>");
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
                GridItem item = Find(root, gridProperty);
                Assert.NotNull(item);
                object owner = ((ICustomTypeDescriptor)grid.SelectedObject).GetPropertyOwner(item.PropertyDescriptor);
                item.PropertyDescriptor.SetValue(owner, item.PropertyDescriptor.Converter.ConvertFromInvariantString(value));
                ((Button)form.Controls["buttonOK"]).PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            Assert.True(host.SaveChanges(file, before) >= 1);
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal(value, ((XmlElement)doc.SelectSingleNode("//Task[@Name='T']/Property[@Name='" + taskProperty + "']")).GetAttribute("Value"));
            File.Delete(file);
        }
    }
}

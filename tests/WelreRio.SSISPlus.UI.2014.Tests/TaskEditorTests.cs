using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class TaskEditorTests
    {
        const string TaskType = "WelreRio.SqlServer.SSIS.ZipTask, WelreRio.SSISPlus.2014";
        const string Property = "Target";

        static string WritePackage()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-editor-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"in\" Type=\"FILE\" /><Connection Name=\"before\" Type=\"FILE\" /><Connection Name=\"after\" Type=\"MULTIFILE\" />" +
                "<Task Name=\"T\" Type=\"" + TaskType + "\"><Property Name=\"Source\" Value=\"in\" /><Property Name=\"CompressionLevel\" Value=\"Fastest compression\" /><Property Name=\"" + Property + "\" Value=\"before\" /></Task>" +
                "</Package>");
            return file;
        }

        [Fact]
        public void EditorChangesTaskPropertyAndDesignerWritesItBack()
        {
            string file = WritePackage();
            EditorHost host = EditorHost.Load(file, "T");
            var before = host.Snapshot();
            using (Form form = host.CreateTaskEditorForm())
            {
                form.Show();
                Application.DoEvents();

                // the connection is chosen in the row's list of the package's file connections
                EditorGrid.Choose(form, Property, "after");
                ((Button)form.Controls["buttonOK"]).PerformClick();
                Application.DoEvents();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            TaskHost task = (TaskHost)host.Target;
            Assert.Equal("after", task.Properties[Property].GetValue(task));

            Assert.Equal(1, host.SaveChanges(file, before));
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("after", ((XmlElement)doc.SelectSingleNode("//Task[@Name='T']/Property[@Name='" + Property + "']")).GetAttribute("Value"));
            File.Delete(file);
        }
    }
}

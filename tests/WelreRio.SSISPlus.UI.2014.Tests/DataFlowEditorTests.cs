using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class DataFlowEditorTests
    {
        static Control FindByType(Control parent, string typeName) =>
            parent.Controls.Cast<Control>().FirstOrDefault(c => c.GetType().Name == typeName) ?? parent.Controls.Cast<Control>().Select(c => FindByType(c, typeName)).FirstOrDefault(c => c != null);

        [Fact]
        public void SortPlusEditorChangesComponentPropertiesAndDesignerWritesThemBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-sortplus-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"sort\" Type=\"WelreRio.SqlServer.SSIS.SortPlus, WelreRio.SSISPlus.2014\" /></DataFlow>" +
                "</Package>");
            EditorHost host = EditorHost.Load(file, "sort");
            var before = host.Snapshot();
            string error = null;

            // The editor is modal, as the designer opens it: a timer plays the user once it shows.
            var timer = new Timer { Interval = 200 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && FindByType(f, "SortPlusGeneralPage") != null);
                if (form == null && ++ticks < 50)
                    return;
                timer.Stop();
                if (form == null)
                    return;
                try
                {
                    Control page = FindByType(form, "SortPlusGeneralPage");
                    object node = page.GetType().GetField("node", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
                    node.GetType().GetProperty("MaxThreadsAllowed").SetValue(node, 3);
                    node.GetType().GetProperty("RemoveDuplicateEntries").SetValue(node, true);
                    ((Button)form.AcceptButton).PerformClick();
                    if (form.Visible)
                        error = form.Controls["_error_label"].Text;
                }
                catch (System.Exception ex)
                {
                    error = ex.ToString();
                }
                if (form.Visible)
                    form.Close();
            };
            timer.Start();
            bool edited = host.Edit(null);
            timer.Dispose();

            Assert.Null(error);
            Assert.True(edited);
            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal(3, md.CustomPropertyCollection["MaxThreads"].Value);
            Assert.Equal(true, md.CustomPropertyCollection["RemoveDuplicates"].Value);

            Assert.Equal(2, host.SaveChanges(file, before));
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("3", ((XmlElement)doc.SelectSingleNode("//Component[@Name='sort']/Property[@Name='MaxThreads']")).GetAttribute("Value"));
            File.Delete(file);
        }
    }
}

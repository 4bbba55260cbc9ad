using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class SourceEditorTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static Control FindByType(Control parent, string typeName) =>
            parent.Controls.Cast<Control>().FirstOrDefault(c => c.GetType().Name == typeName) ?? parent.Controls.Cast<Control>().Select(c => FindByType(c, typeName)).FirstOrDefault(c => c != null);

        static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Private).GetValue(owner);

        [Fact]
        public void ParquetSourceEditorSwitchesToAVariableSourceAndDesignerWritesItBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-parquet-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Variable Name=\"data\" Namespace=\"User\" Type=\"String\" Value=\"\" ReadOnly=\"false\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.ParquetSource, WelreRio.SSISPlus.2014\" Reinitialize=\"false\" /></DataFlow>" +
                "</Package>");
            EditorHost host = EditorHost.Load(file, "src");
            var before = host.Snapshot();
            string error = null;

            // The editor is modal, as the designer opens it: a timer plays the user once it shows.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<DataFlowComponentForm>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                Control page = FindByType(form, "ParquetSourceGeneralPage");
                Field<ComboBox>(page, "cbType").SelectedItem = WelreRio.SqlServer.SSIS.DataFileSource.DataFileSourceType.Variable;
                Field<ComboBox>(page, "cbVariables").SelectedItem = "User::data";
                Field<Control>(page, "edtFormat").Text = "[{\"name\":\"id\",\"type\":\"DT_I4\"}]";
                ((Button)form.AcceptButton).PerformClick();
                if (form.Visible)
                {
                    error = form.Controls["_error_label"].Text;
                    form.Close();
                }
            };
            timer.Start();
            bool edited = host.Edit(null);
            timer.Dispose();

            Assert.Null(error);
            Assert.True(edited);
            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal("User::data", md.CustomPropertyCollection["SourceVariable"].Value);
            Assert.Equal("id", md.OutputCollection[0].OutputColumnCollection[0].Name);

            Assert.True(host.SaveChanges(file, before) >= 2);
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("User::data", ((XmlElement)doc.SelectSingleNode("//Component[@Name='src']/Property[@Name='SourceVariable']")).GetAttribute("Value"));
            File.Delete(file);
        }
    }
}

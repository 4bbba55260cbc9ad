using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Avro;
using Avro.File;
using Avro.Generic;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    // The data-flow component editors of issue 21, each opened as the designer opens it (modal; a timer plays the user).
    public class DataFlowEditorsTests
    {
        static string TempFile(string name) => Path.Combine(Path.GetTempPath(), "ui-df-" + Path.GetRandomFileName() + "-" + name);

        // An Avro file the transforms' upstream source reads its columns from.
        static string WriteAvroPeople()
        {
            string file = TempFile("people.avro");
            var schema = (RecordSchema)Schema.Parse("{\"type\":\"record\",\"name\":\"person\",\"fields\":[{\"name\":\"id\",\"type\":\"int\"},{\"name\":\"name\",\"type\":\"string\"}]}");
            using (var writer = DataFileWriter<GenericRecord>.OpenWriter(new GenericDatumWriter<GenericRecord>(schema), file))
            {
                var record = new GenericRecord(schema);
                record.Add("id", 1);
                record.Add("name", "Ann");
                writer.Append(record);
            }
            return file;
        }

        // A package whose data flow reads Avro files (one source per input) into the component under test.
        static string PackageWithInput(string componentType, int inputs = 1)
        {
            string file = TempFile("package.xml");
            string sources = "", paths = "";
            for (int i = 0; i < inputs; i++)
            {
                sources += "<Connection Name=\"f" + i + "\" Type=\"FILE\" ConnectionString=\"" + WriteAvroPeople() + "\" />";
                paths += "<Component Name=\"src" + i + "\" Type=\"WelreRio.SqlServer.SSIS.AvroSource, WelreRio.SSISPlus.2014\"><Connection Manager=\"f" + i + "\" /></Component>";
            }
            for (int i = 0; i < inputs; i++)
                paths += (i == 0 ? "<Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS." + componentType + ", WelreRio.SSISPlus.2014\" />" : "") + "<Path From=\"src" + i + "\" To=\"c\" />";
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" + sources + "<DataFlow Name=\"df\">" + paths + "</DataFlow></Package>");
            return file;
        }

        /// <summary>Opens the editor; once the form named formType shows, play runs on it, then OK is pressed. Message boxes fail the test.</summary>
        internal static bool Edit(EditorHost host, string formType, Action<Form> play, out string error)
        {
            string failure = null;
            var timer = new Timer { Interval = 200 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    failure = failure ?? string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text));
                    box.Close();
                    return;
                }
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formType);
                if (form == null && ++ticks < 75)
                    return;
                timer.Stop();
                if (form == null)
                {
                    failure = failure ?? formType + " not shown";
                    return;
                }
                try
                {
                    play(form);
                    ((Button)form.AcceptButton).PerformClick();
                }
                catch (Exception ex)
                {
                    failure = ex.ToString();
                }
                if (form.Visible)
                    form.Close();
            };
            timer.Start();
            bool edited = host.Edit(null);
            timer.Dispose();
            error = failure;
            return edited;
        }

        static string SavedProperty(string file, string component, string property)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return ((XmlElement)doc.SelectSingleNode("//Component[@Name='" + component + "']/Property[@Name='" + property + "']"))?.GetAttribute("Value");
        }

        [Fact]
        public void LookupPlusEditorKeepsTheDescriptionAndWritesTheLookupsBack()
        {
            string file = PackageWithInput("LookupPlus");
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();

            bool edited = Edit(host, "LookupPlusForm", form => form.Controls.Find("m_DescriptionTextBox", true)[0].Text = "Customers by id", out string error);

            Assert.Null(error);
            Assert.True(edited);
            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal("Customers by id", md.Description);
            Assert.Equal(1, host.SaveChanges(file, before));
            Assert.Equal("<lookups />", SavedProperty(file, "c", "LookupMetadataXml"));
        }

        [Fact]
        public void TableDifferenceEditorWritesAComparisonOptionBack()
        {
            string file = PackageWithInput("TableDifference", 2);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();

            bool edited = Edit(host, "TableDifferenceForm", form =>
            {
                var tabs = (TabControl)form.Controls.Find("tabControl", true)[0];
                tabs.SelectedIndex = 3;
                ((CheckBox)form.Controls.Find("checkBoxStringCompareIgnoreCase", true)[0]).Checked = true;
            }, out string error);

            Assert.Null(error);
            Assert.True(edited);
            Assert.Equal(true, ((IDTSComponentMetaData100)host.Target).CustomPropertyCollection["TDIgnoreCase"].Value);
            Assert.True(host.SaveChanges(file, before) > 0);
            Assert.Equal("True", SavedProperty(file, "c", "TDIgnoreCase"));
        }

        [Fact]
        public void LookupPlusEditorGivesALookupResultItsOutputColumnWithTheResultType()
        {
            string file = PackageWithInput("LookupPlus");
            var doc = new XmlDocument();
            doc.Load(file);
            var property = (XmlElement)doc.SelectSingleNode("//Component[@Name='c']").AppendChild(doc.CreateElement("Property"));
            property.SetAttribute("Name", "LookupMetadataXml");
            property.SetAttribute("Value", "<lookups><lookup inputColumnName='id'><result columnName='city' /><reference runtimeConnectionName='' sourceType='Table' /></lookup></lookups>");
            doc.Save(file);
            // loaded as the runner loads it, so the source has read its columns and the lookup's input column id is used
            var package = new Microsoft.SqlServer.Dts.Runtime.Application().LoadPackage(file, null);
            var dataFlow = (Microsoft.SqlServer.Dts.Runtime.TaskHost)package.Executables[0];
            var host = new EditorHost(package, ((IDTSPipeline100)dataFlow.InnerObject).ComponentMetaDataCollection[1], dataFlow);

            bool edited = Edit(host, "LookupPlusForm", form => { }, out string error);

            Assert.Null(error);
            Assert.True(edited);
            // the result has no column yet, so its definition keeps its defaults (DT_WSTR, 250), which the column takes
            IDTSOutputColumn100 city = ((IDTSComponentMetaData100)host.Target).OutputCollection[0].OutputColumnCollection["city"];
            Assert.Equal(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, city.DataType);
            Assert.Equal(250, city.Length);
        }
    }
}

using System;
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
    // The Lookup Plus and Table Difference editors, each opened as the designer opens it (modal; a timer plays the user).
    public class DataFlowEditorsTests
    {
        static string TempFile(string name) => Path.Combine(Path.GetTempPath(), "ui-df-" + Path.GetRandomFileName() + "-" + name);

        // A package whose data flow reads JSON sources (one per input, designed at load) into the component under test.
        static string PackageWithInput(string componentType, int inputs = 1)
        {
            string file = TempFile("package.xml");
            string paths = "<Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS." + componentType + ", WelreRio.SSISPlus.2014\" />";
            for (int i = inputs - 1; i >= 0; i--)
                paths = "<Component Name=\"src" + i + "\" Type=\"WelreRio.SqlServer.SSIS.JsonSource, WelreRio.SSISPlus.2014\" Reinitialize=\"true\">" +
                    "<Property Name=\"JsonString\" Value=\"[{&quot;id&quot;:1,&quot;name&quot;:&quot;Ann&quot;}]\" /></Component>" + paths + "<Path From=\"src" + i + "\" To=\"c\" />";
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><DataFlow Name=\"df\">" + paths + "</DataFlow></Package>");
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

        // The input columns offered are the source's; a new description and name are written, and the path follows the name.
        [Fact]
        public void LookupPlusEditorWritesTheDescriptionAndANewNameThatThePathFollows()
        {
            string file = PackageWithInput("LookupPlus");
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            object[] offered = null;

            bool edited = Edit(host, "LookupPlusForm", form =>
            {
                var lookups = (DataGridView)form.Controls.Find("m_listLookups", true)[0];
                offered = lookups.Enabled ? (object[])((DataGridViewComboBoxColumn)lookups.Columns["Column_InputColumn"]).DataSource : null;
                form.Controls.Find("m_DescriptionTextBox", true)[0].Text = "Customers by id";
                form.Controls.Find("m_ComponentNameTextBox", true)[0].Text = "customers";
            }, out string error);

            Assert.Null(error);
            Assert.True(edited);
            Assert.Equal(new object[] { "id", "name" }, offered);
            Assert.Equal(3, host.SaveChanges(file, before));
            Assert.Equal("<lookups />", SavedProperty(file, "customers", "LookupMetadataXml"));
            var reloaded = (IDTSComponentMetaData100)EditorHost.Load(file, "customers").Target;
            Assert.Equal("Customers by id", reloaded.Description);
            Assert.Equal(2, reloaded.InputCollection[0].GetVirtualInput().VirtualInputColumnCollection.Count);
        }

        [Fact]
        public void TableDifferenceEditorListsTheSourcesColumnsAndWritesAComparisonOptionBack()
        {
            string file = PackageWithInput("TableDifference", 2);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();

            bool edited = Edit(host, "TableDifferenceForm", form =>
            {
                // the Input tab's grid
                var columns = (DataGridView)form.Controls.Find("dataGridViewOutputColumns", true)[0];
                Assert.Equal(new[] { "id", "name" }, columns.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].FormattedValue));
                // the check column holds the column's option, which unlocks its CheckInput and Value cells
                Assert.Equal("Compare", columns.Rows[0].Cells[1].Value?.ToString());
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

        // A result renamed only in letter case renames its output column instead of adding a second one beside it.
        [Fact]
        public void LookupPlusEditorRenamesTheOutputColumnOfAResultRenamedInCase()
        {
            string file = PackageWithInput("LookupPlus");
            var host = EditorHost.Load(file, "c");
            var metadata = (IDTSComponentMetaData100)host.Target;
            const string lookup = "<lookups><lookup inputColumnName='id'><result columnName='{0}' /><reference runtimeConnectionName='' sourceType='Table' /></lookup></lookups>";
            metadata.CustomPropertyCollection["LookupMetadataXml"].Value = string.Format(lookup, "city");
            Assert.True(Edit(host, "LookupPlusForm", form => { }, out string error));
            Assert.Null(error);

            metadata.CustomPropertyCollection["LookupMetadataXml"].Value = string.Format(lookup, "City");
            Assert.True(Edit(host, "LookupPlusForm", form => { }, out error));

            Assert.Null(error);
            Assert.Equal(new[] { "City" }, metadata.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToArray());
        }

        // A lookup whose result is a time (as Refresh types a time value column) has its On Null default checked when the
        // row is left (the grid's row validation, raised here by hand: Mono's grid never raises it), instead of throwing.
        [Fact]
        public void LookupPlusEditorChecksTheDefaultOfATimeResult()
        {
            string file = PackageWithInput("LookupPlus");
            var host = EditorHost.Load(file, "c");
            var metadata = (IDTSComponentMetaData100)host.Target;
            metadata.CustomPropertyCollection["LookupMetadataXml"].Value = "<lookups><lookup inputColumnName='id'><result columnName='at' />" +
                "<reference runtimeConnectionName='' sourceType='FromVariable' source='User::times' /></lookup></lookups>";
            Assert.True(Edit(host, "LookupPlusForm", form => { }, out string error));
            metadata.OutputCollection[0].OutputColumnCollection["at"].SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2, 0, 0, 0, 0);
            var rowErrors = new System.Collections.Generic.List<string>();

            bool edited = Edit(host, "LookupPlusForm", form =>
            {
                var lookups = (DataGridView)form.Controls.Find("m_listLookups", true)[0];
                lookups.CurrentCell = lookups.Rows[0].Cells[3];
                foreach (string onNull in new[] { "soon", "10:30:00" })
                {
                    lookups.Rows[0].Cells[3].Value = onNull;
                    var args = new DataGridViewCellCancelEventArgs(3, 0);
                    form.GetType().GetMethod("OnRowValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { lookups, args });
                    rowErrors.Add(args.Cancel + " " + (lookups.Rows[0].ErrorText != ""));
                }
            }, out error);

            Assert.Null(error);
            Assert.True(edited);
            Assert.Equal(new[] { "True True", "False False" }, rowErrors);
        }
    }
}

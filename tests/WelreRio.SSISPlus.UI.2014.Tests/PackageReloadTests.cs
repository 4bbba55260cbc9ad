using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.UI.Tests
{
    // A package saved from an editor that adds custom properties loads again through the package loader.
    public class PackageReloadTests
    {
        static IDTSComponentMetaData100 Component(Package package, string name) =>
            ((IDTSPipeline100)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection.Cast<IDTSComponentMetaData100>().First(m => m.Name == name);

        [Fact]
        public void TableDifferenceEditorsSavedPackageLoadsAgainWithItsProperties()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-reload-" + Path.GetRandomFileName() + ".xml");
            const string source = "Type=\"WelreRio.SqlServer.SSIS.AvroSource, WelreRio.SSISPlus.2014\" Reinitialize=\"false\"";
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><DataFlow Name=\"df\">" +
                "<Component Name=\"new\" " + source + " /><Component Name=\"old\" " + source + " />" +
                "<Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS.TableDifference, WelreRio.SSISPlus.2014\" />" +
                "<Path From=\"new\" To=\"c\" /><Path From=\"old\" To=\"c\" /></DataFlow></Package>");
            EditorHost host = EditorHost.Load(file, "c");
            // the inputs' key column, as their sources would give it (sorted)
            foreach (string side in new[] { "new", "old" })
            {
                IDTSOutputColumn100 column = Component(host.Package, side).OutputCollection[0].OutputColumnCollection.New();
                column.Name = "id";
                column.SetDataTypeProperties(DataType.DT_I4, 0, 0, 0, 0);
                column.SortKeyPosition = 1;
            }
            var before = host.Snapshot();

            bool edited = DataFlowEditorsTests.Edit(host, "TableDifferenceForm", form =>
            {
                ((TabControl)form.Controls.Find("tabControl", true)[0]).SelectedIndex = 3;
                ((CheckBox)form.Controls.Find("checkBoxStringCompareIgnoreCase", true)[0]).Checked = true;
            }, out string error);

            Assert.Null(error);
            Assert.True(edited);
            Assert.True(host.SaveChanges(file, before) > 0);
            var saved = ((IDTSComponentMetaData100)host.Target).CustomPropertyCollection;
            Assert.NotEmpty((int[])saved["TDNewInputColumns"].Value);

            IDTSComponentMetaData100 reloaded = Component(new Microsoft.SqlServer.Dts.Runtime.Application().LoadPackage(file, null), "c");
            foreach (string name in new[] { "TDNewInputColumns", "TDOldInputColumns", "TDKeyOrders", "TDUpdateIDs", "TDCheckOptions", "TDOldNames", "TDIgnoreCase", "TDUseCulture" })
                Assert.Equal(saved[name].Value, reloaded.CustomPropertyCollection[name].Value);
        }
    }
}

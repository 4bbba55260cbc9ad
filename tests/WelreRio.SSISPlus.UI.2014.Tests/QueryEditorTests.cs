using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design.Host;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class QueryEditorTests
    {
        /// <summary>
        /// The Query component's editor (over a SQLite ODBC connection) opens its form; its general page then stops where it
        /// asks the designer for the services whose types it names by hidden strings (ErrorEditingServices), before the
        /// columns page is added, and Cancel leaves the package as it was.
        /// </summary>
        [Fact]
        public void QueryEditorOpensItsFormAndStopsAtTheHiddenServiceTypes()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-query-" + Path.GetRandomFileName() + ".xml");
            string package = "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"db\" Type=\"ADO.NET:" + System.Security.SecurityElement.Escape(typeof(System.Data.Odbc.OdbcConnection).AssemblyQualifiedName) +
                "\" ConnectionString=\"Driver=SQLite3;Database=" + file + ".db\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"q\" Type=\"WelreRio.SqlServer.SSIS.Query, WelreRio.SSISPlus.2014\">" +
                "<Property Name=\"SqlCommand\" Value=\"select name from people\" /><Connection Manager=\"db\" /></Component></DataFlow></Package>";
            File.WriteAllText(file, package);
            EditorHost host = EditorHost.Load(file, "q");
            bool edited = EditorStop.Open(host, "BaseComponentForm", out string boxText, out string formType);

            Assert.False(edited);
            Assert.Equal("BaseComponentForm", formType);
            Assert.Contains("ErrorEditingServices", boxText);
            Assert.Equal(package, File.ReadAllText(file));
            File.Delete(file);
        }

        // The Sort editor's header takes the frame's outer panel as the band beside its icon; its page stays in the body below.
        [Fact]
        public void SortEditorShowsItsPageBelowTheHeaderBand()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-sort-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"sort\" Type=\"WelreRio.SqlServer.SSIS.SortPlus, WelreRio.SSISPlus.2014\" /></DataFlow></Package>");
            Rectangle page = Rectangle.Empty, header = Rectangle.Empty;

            bool edited = DataFlowEditorsTests.Edit(EditorHost.Load(file, "sort"), "BaseComponentForm", form =>
            {
                Control general = form.Controls.Find("SortPlusGeneralPage", true)[0], top = form.Controls["panelTop"];
                page = form.RectangleToClient(general.RectangleToScreen(general.ClientRectangle));
                header = top.Bounds;
            }, out string error);
            File.Delete(file);

            Assert.Null(error);
            Assert.True(edited);
            Assert.True(page.Top >= header.Bottom && page.Height > 200, page + " under " + header);
        }
    }
}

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
    }
}

using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design.Host;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class DatabaseDestinationEditorTests
    {
        /// <summary>
        /// The editor opens its form over the runtime's mappings; its general page then stops where it asks the designer
        /// for the services whose types it names by hidden strings (ErrorEditingServices), and Cancel leaves the package as it was.
        /// </summary>
        [Fact]
        public void DatabaseDestinationEditorOpensItsFormAndStopsAtTheHiddenServiceTypes()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-dbdest-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"pg\" Type=\"ADO.NET:Npgsql.NpgsqlConnection, Npgsql\" ConnectionString=\"Host=127.0.0.1;Port=5432;Username=postgres;Database=postgres\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"dst\" Type=\"WelreRio.SqlServer.SSIS.DatabaseDestination, WelreRio.SSISPlus.2014\"><Connection Manager=\"pg\" /></Component></DataFlow>" +
                "</Package>");
            EditorHost host = EditorHost.Load(file, "dst");
            bool edited = EditorStop.Open(host, "DatabaseDestinationForm", out string boxText, out string formType);
            File.Delete(file);

            Assert.False(edited);
            Assert.Equal("DatabaseDestinationForm", formType);
            Assert.Contains("ErrorEditingServices", boxText);
        }
    }
}

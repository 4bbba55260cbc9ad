using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class DatabaseDestinationEditorTests
    {
        /// <summary>
        /// The Database Destination's editor is its UITypeName's; behind its general page's stop the page's Identity Insert
        /// box sets the runtime's IdentityInsert, and the designer writes it to the package.
        /// </summary>
        [Fact]
        public void DatabaseDestinationPageWritesIdentityInsertToThePackage()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-dbdest-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file,
                "<Package Name=\"P\">" +
                "<Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"pg\" Type=\"ADO.NET:Npgsql.NpgsqlConnection, Npgsql\" ConnectionString=\"Host=127.0.0.1;Port=5432;Username=postgres;Database=postgres\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"dst\" Type=\"WelreRio.SqlServer.SSIS.DatabaseDestination, WelreRio.SSISPlus.2014\"><Connection Manager=\"pg\" /></Component></DataFlow>" +
                "</Package>");
            EditorHost host = EditorHost.Load(file, "dst");
            var before = host.Snapshot();
            Assert.IsType<DatabaseDestinationUI>(host.CreateEditor());
            var md = (IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(DatabaseDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.DatabaseDestinationGeneralPage", true), true);
            Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));

            ((CheckBox)page.GetType().GetField("_identityInsert", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)).Checked = true;

            Assert.Equal(1, host.SaveChanges(file, before));
            Assert.Contains(XDocument.Load(file).Descendants("Property"), p => (string)p.Attribute("Name") == "IdentityInsert" && (string)p.Attribute("Value") == "True");
            File.Delete(file);
        }
    }
}

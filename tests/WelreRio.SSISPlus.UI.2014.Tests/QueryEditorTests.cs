using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class QueryEditorTests
    {
        /// <summary>
        /// The Query component's editor (over a SQLite ODBC connection) is its UITypeName's; behind its general page's stop
        /// the page's command sets the runtime's SqlCommand, and the designer writes it to the package.
        /// </summary>
        [Fact]
        public void QueryPageWritesTheCommandToThePackage()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-query-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" +
                "<Connection Name=\"db\" Type=\"ADO.NET:" + System.Security.SecurityElement.Escape(typeof(System.Data.Odbc.OdbcConnection).AssemblyQualifiedName) +
                "\" ConnectionString=\"Driver=SQLite3;Database=" + file + ".db\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"q\" Type=\"WelreRio.SqlServer.SSIS.Query, WelreRio.SSISPlus.2014\">" +
                "<Property Name=\"SqlCommand\" Value=\"select name from people\" /><Connection Manager=\"db\" /></Component></DataFlow></Package>");
            EditorHost host = EditorHost.Load(file, "q");
            var before = host.Snapshot();
            Assert.IsType<QueryUI>(host.CreateEditor());
            var md = (IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.QueryGeneralPage", true), true);
            Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));

            page.GetType().GetMethod("SetSqlCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { "select id from people" });

            Assert.Equal(1, host.SaveChanges(file, before));
            Assert.Contains(XDocument.Load(file).Descendants("Property"), p => (string)p.Attribute("Name") == "SqlCommand" && (string)p.Attribute("Value") == "select id from people");
            File.Delete(file);
        }

        /// <summary>The query's edit box takes a dropped variable name as a reference; a dropped file, which holds no text, leaves it as it was.</summary>
        [Fact]
        public void QueryBoxIgnoresADroppedFile()
        {
            Type boxType = typeof(QueryUI).Assembly.GetType("WelreRio.SqlServer.SSIS.EditBox", true);
            using (var box = (System.Windows.Forms.Control)Activator.CreateInstance(boxType, true))
            {
                box.Text = "select 1";
                var drop = new System.Windows.Forms.DragEventArgs(new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.FileDrop, new[] { "people.csv" }),
                    0, 0, 0, System.Windows.Forms.DragDropEffects.Copy, System.Windows.Forms.DragDropEffects.Copy);
                boxType.GetMethod("syntaxBoxControl1_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { box, drop });
                Assert.Equal("select 1", box.Text);
            }
        }
    }
}

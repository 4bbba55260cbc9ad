using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    public class NetSuiteDestinationEditorTests
    {
        /// <summary>
        /// The NetSuite destination's editor (its UITypeName, 012's) opens its frame and stops, as the QuickBooks destination's,
        /// where its general page asks the designer for the services it names by hidden strings (ErrorEditingServices). Behind
        /// that stop the page's action, record and batch size set the runtime's Action, DestinationRecord and BatchSize, and
        /// the designer writes them to the package.
        /// </summary>
        [Fact]
        public void NetSuiteDestinationPageWritesTheActionRecordAndBatchSize()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-ns-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"NS\" Type=\"NETSUITE\" ConnectionString=\"\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS.NetSuiteDestination, WelreRio.SSISPlus.2014\"><Connection Manager=\"NS\" /></Component></DataFlow></Package>");
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            Assert.False(EditorStop.Open(host, "BaseComponentForm", out string boxText, out string title));
            Assert.Equal("ErrorEditingServices", boxText.Trim());
            Assert.Equal("BaseComponentForm", title);

            var md = (IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(QbDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.NetSuiteDestinationGeneralPage", true), true);
            var stop = Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));
            Assert.Equal("ErrorEditingServices", stop.Message);

            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            page.GetType().GetProperty("Action", Private).SetValue(page, NetSuiteDestination.ActionTypes.Upsert);
            page.GetType().GetProperty("Record", Private).SetValue(page, "customer");
            page.GetType().GetProperty("BatchSize", Private).SetValue(page, 50);

            Assert.Equal(3, host.SaveChanges(file, before));
            var doc = new XmlDocument();
            doc.Load(file);
            File.Delete(file);
            foreach (var (name, value) in new[] { ("Action", ((int)NetSuiteDestination.ActionTypes.Upsert).ToString()), ("DestinationRecord", "customer"), ("BatchSize", "50") })
                Assert.Equal(value, ((XmlElement)doc.SelectSingleNode("//Component[@Name='c']/Property[@Name='" + name + "']")).GetAttribute("Value"));
        }
    }
}

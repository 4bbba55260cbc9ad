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
    public class GpDestinationEditorTests
    {
        /// <summary>
        /// The Dynamics GP destination's editor (its UITypeName) is made; its general page stops where it asks the designer for
        /// the services it names by hidden strings (ErrorEditingServices). Behind that stop the page's action and destination
        /// object set the runtime's Action and DestinationObject, and the designer writes them to the package.
        /// </summary>
        [Fact]
        public void GpDestinationPageWritesTheActionAndObjectToTheRuntimesProperties()
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-gp-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"GP\" Type=\"DYNAMICS-GP\" ConnectionString=\"\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS.GpDestination, WelreRio.SSISPlus.2014\"><Connection Manager=\"GP\" /></Component></DataFlow></Package>");
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            Assert.IsType<GpDestinationUI>(host.CreateEditor());

            var md = (IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(GpDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS.GpDestinationGeneralPage", true), true);
            var stop = Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));
            Assert.Equal("ErrorEditingServices", stop.Message);

            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            page.GetType().GetProperty("DestinationAction", Private).SetValue(page, GpDestination.ActionTypes.Void);
            page.GetType().GetProperty("ObjectName", Private).SetValue(page, "Customer");

            Assert.Equal(GpDestination.ActionTypes.Void, (GpDestination.ActionTypes)md.CustomPropertyCollection["Action"].Value);
            Assert.Equal(2, host.SaveChanges(file, before));
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal("Customer", ((XmlElement)doc.SelectSingleNode("//Component[@Name='c']/Property[@Name='DestinationObject']")).GetAttribute("Value"));
            File.Delete(file);
        }
    }
}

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
    public class DestinationPagesTests
    {
        /// <summary>
        /// The Dynamics GP, QuickBooks and NetSuite destinations' editors are their UITypeNames'; each general page stops where it
        /// asks the designer for the services it names by hidden strings (as the REST source's test shows). Behind that stop
        /// the page's settings set the runtime's properties, and the designer writes them to the package.
        /// </summary>
        [Theory]
        [InlineData("GpDestination", "DYNAMICS-GP", "DestinationAction=Void;ObjectName=Customer", "Action=3;DestinationObject=Customer")]
        [InlineData("QbDestination", "QUICKBOOKS", "ActionType=Void;SelectedObjectName=Invoice;StageBatchSize=50", "Action=3;DestinationObject=Invoice;BatchSize=50")]
        [InlineData("NetSuiteDestination", "NETSUITE", "Action=Upsert;Record=customer;BatchSize=50", "Action=3;DestinationRecord=customer;BatchSize=50")]
        public void DestinationPageWritesItsSettingsToTheRuntimesProperties(string component, string connectionType, string pageSettings, string written)
        {
            string file = Path.Combine(Path.GetTempPath(), "ui-dst-" + Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" /><Connection Name=\"cm\" Type=\"" + connectionType + "\" ConnectionString=\"\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS." + component + ", WelreRio.SSISPlus.2014\"><Connection Manager=\"cm\" /></Component></DataFlow></Package>");
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            Assert.Equal("WelreRio.SqlServer.SSIS." + component + "UI", host.CreateEditor().GetType().FullName);

            var md = (IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(GpDestinationUI).Assembly.GetType("WelreRio.SqlServer.SSIS." + component + "GeneralPage", true), true);
            Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));
            foreach (string[] setting in pageSettings.Split(';').Select(s => s.Split('=')))
            {
                PropertyInfo property = page.GetType().GetProperty(setting[0], BindingFlags.NonPublic | BindingFlags.Instance);
                property.SetValue(page, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, setting[1]) : Convert.ChangeType(setting[1], property.PropertyType));
            }

            string[] expected = written.Split(';');
            Assert.Equal(expected.Length, host.SaveChanges(file, before));
            var saved = XDocument.Load(file).Descendants("Property").ToDictionary(p => (string)p.Attribute("Name"), p => (string)p.Attribute("Value"));
            File.Delete(file);
            Assert.Equal(expected, expected.Select(e => e.Split('=')[0] + "=" + saved[e.Split('=')[0]]));
        }
    }
}

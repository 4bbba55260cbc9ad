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
    // The XML source and destination and the MongoDB source editors. Their General page takes the designer's
    // services only under type names that are hidden strings, so in the designer each stops there (ErrorEditingServices).
    public class XmlJsonEditorsTests
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static string TempFile(string name) => Path.Combine(Path.GetTempPath(), "ui-xj-" + Path.GetRandomFileName() + "-" + name);

        static string SamplePeople()
        {
            string file = TempFile("people.xml");
            File.WriteAllText(file, "<people><person id=\"a1\"><name>Ann</name></person><person id=\"b2\"><name>Bob</name></person></people>");
            return file;
        }

        static string Package(string body)
        {
            string file = TempFile("package.xml");
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" + body + "</Package>");
            return file;
        }

        static Type UiType(string name) => typeof(WelreRio.SqlServer.SSIS.XsdEditor).Assembly.GetType("WelreRio.SqlServer.SSIS." + name, true);

        /// <summary>
        /// Opens the editor as the designer does: it shows its own frame (its General page then stops at the services, as the
        /// REST source's test sees). Each custom property name of the editor's constants class must be one the runtime's component created.
        /// </summary>
        [Theory]
        [InlineData("xmldst", "PropertyNames")]
        [InlineData("xmlsrc", "Prop")]
        [InlineData("mongo", "MongoDbSourcePropertyNames")]
        [InlineData("json", null)]
        [InlineData("address", null)]
        public void EditorShowsItsFrameAndNamesTheRuntimesProperties(string component, string constants)
        {
            string file = Package(
                "<Connection Name=\"f\" Type=\"FILE\" ConnectionString=\"" + SamplePeople() + "\" />" +
                "<Connection Name=\"out\" Type=\"FILE\" ConnectionString=\"" + TempFile("out.xml") + "\" />" +
                // the editor stops before it connects: no server needs to answer here
                "<Connection Name=\"m\" Type=\"MONGODB\" ConnectionString=\"mongodb://127.0.0.1:1/test\" />" +
                "<DataFlow Name=\"df\">" +
                "<Component Name=\"xmlsrc\" Type=\"WelreRio.SqlServer.SSIS.XmlSource, WelreRio.SSISPlus.2014\"><Connection Manager=\"f\" /></Component>" +
                "<Component Name=\"xmldst\" Type=\"WelreRio.SqlServer.SSIS.XmlDestination, WelreRio.SSISPlus.2014\"><Connection Manager=\"out\" /></Component>" +
                "<Component Name=\"mongo\" Type=\"WelreRio.SqlServer.SSIS.MongoDbSource, WelreRio.SSISPlus.2014\"><Connection Manager=\"m\" /></Component>" +
                "<Component Name=\"json\" Type=\"WelreRio.SqlServer.SSIS.JsonSource, WelreRio.SSISPlus.2014\"><Property Name=\"JsonString\" Value=\"[{&quot;name&quot;:&quot;Ann&quot;}]\" /></Component>" +
                "<Component Name=\"address\" Type=\"WelreRio.SqlServer.SSIS.AddressParse, WelreRio.SSISPlus.2014\" />" +
                "<Path From=\"xmlsrc\" To=\"xmldst\" /></DataFlow>");
            EditorHost host = EditorHost.Load(file, component);
            EditorStop.Open(host, "BaseComponentForm", out _, out string formType);
            Assert.Equal("BaseComponentForm", formType);
            var md = (IDTSComponentMetaData100)host.Target;
            var created = md.CustomPropertyCollection.Cast<IDTSCustomProperty100>().Select(p => p.Name).ToList();
            // (PropertyNames.XmlPath names the XPath property of the destination's external columns, not one of the component)
            foreach (FieldInfo name in constants == null ? new FieldInfo[0] : UiType(constants).GetFields(Any).Where(f => f.Name != "XmlPath"))
                Assert.Contains((string)name.GetValue(null), created);
        }

        /// <summary>
        /// Behind the stop: the General page's XSD editor infers the XML source's model from a sample file; the runtime's
        /// source reads that model (an output with the sample's columns), and stored under the page's model property it is
        /// written to the package. (The source's ReinitializeMetaData then reads the outputs' path properties under
        /// hidden-string names, which the schema importer writes under plain ones: it stops there.)
        /// </summary>
        [Fact]
        public void XsdEditorInfersTheXmlSourceModelThatTheRuntimeReadsAndItIsWrittenBack()
        {
            string sample = SamplePeople();
            string file = Package("<Connection Name=\"f\" Type=\"FILE\" ConnectionString=\"" + sample + "\" />" +
                "<DataFlow Name=\"df\"><Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.XmlSource, WelreRio.SSISPlus.2014\"><Connection Manager=\"f\" /></Component></DataFlow>");
            EditorHost host = EditorHost.Load(file, "src");
            var snapshot = host.Snapshot();
            var md = (IDTSComponentMetaData100)host.Target;

            var editor = new WelreRio.SqlServer.SSIS.XsdEditor();
            Type mode = typeof(WelreRio.SqlServer.SSIS.XmlSource).Assembly.GetType("WelreRio.SqlServer.SSIS.ComponentMode", true);
            typeof(WelreRio.SqlServer.SSIS.XsdEditor).GetProperty("Mode", Any).SetValue(editor, Enum.Parse(mode, "Source"));
            Type fileType = typeof(WelreRio.SqlServer.SSIS.XsdEditor).GetNestedType("SchemaFileType", Any);
            typeof(WelreRio.SqlServer.SSIS.XsdEditor).GetMethod("LoadSchema", Any, null, new[] { fileType, typeof(string), typeof(string) }, null).Invoke(editor, new object[] { Enum.Parse(fileType, "Xml"), sample, "" });
            string model = (string)typeof(WelreRio.SqlServer.SSIS.XsdEditor).GetProperty("Model", Any).GetValue(editor);

            Type reader = typeof(WelreRio.SqlServer.SSIS.XmlSource).GetNestedType("XmlReaderModel", Any);
            object parsed = reader.GetMethod("Parse", Any).Invoke(null, new object[] { model });
            var columns = ((System.Collections.IEnumerable)reader.GetProperty("Outputs", Any).GetValue(parsed)).Cast<object>()
                .SelectMany(o => ((System.Collections.IEnumerable)o.GetType().GetField("Columns", Any).GetValue(o)).Cast<object>());
            Assert.Contains(columns, c => (string)c.GetType().GetField("Name", Any).GetValue(c) == "person/name");

            string modelProperty = (string)UiType("Prop").GetField("DataModel", Any).GetValue(null);
            md.Instantiate().SetComponentProperty(modelProperty, model);
            Assert.True(host.SaveChanges(file, snapshot) > 0);
            var doc = new XmlDocument();
            doc.Load(file);
            Assert.Equal(model, ((XmlElement)doc.SelectSingleNode("//Component[@Name='src']/Property[@Name='" + modelProperty + "']")).GetAttribute("Value"));
        }
    }
}

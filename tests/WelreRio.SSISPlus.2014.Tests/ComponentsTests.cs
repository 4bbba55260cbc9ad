using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>Tasks, data-flow components, connection managers and the log provider of the runtime.</summary>
    public class ComponentsTests
    {
        sealed class InfoEvents : IDTSComponentEvents
        {
            public readonly List<string> Errors = new List<string>();

            public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
            {
                Errors.Add(description);
                return false;
            }

            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { }

            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }

            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }

            public bool FireQueryCancel() { return false; }

            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }

            public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        }

        static ConnectionManager AddFileConnection(Package package, string name, string path)
        {
            var cm = package.Connections.Add("FILE");
            cm.Name = name;
            cm.ConnectionString = path;
            return cm;
        }

        /// <summary>Initializes the task's helper as its Validate/Execute do; the licence check at its end refuses.</summary>
        static void InitHelperBehindRefusedLicence(object task, string field, Package package, InfoEvents events)
        {
            var helper = (TaskHelper)task.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);
            Assert.ThrowsAny<Exception>(() => helper.Init(package.Connections, package.VariableDispenser, events, null, false));
        }

        static bool RunPrivate(object task, string method)
        {
            return (bool)task.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);
        }

        [Fact]
        public void PgpTask_EncryptsForAPublicKeyAndDecryptsWithTheSecretKey()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pgptask-" + Guid.NewGuid().ToString("N"))).FullName;
            var rsa = new RsaKeyPairGenerator();
            rsa.Init(new RsaKeyGenerationParameters(BigInteger.ValueOf(0x10001), new SecureRandom(), 1024, 12));
            var keyRings = new PgpKeyRingGenerator(PgpSignature.DefaultCertification,
                new PgpKeyPair(PublicKeyAlgorithmTag.RsaGeneral, rsa.GenerateKeyPair(), DateTime.UtcNow), "test",
                SymmetricKeyAlgorithmTag.Aes256, "secret".ToCharArray(), true, null, null, new SecureRandom());
            File.WriteAllBytes(Path.Combine(dir, "pub.pgp"), keyRings.GeneratePublicKeyRing().GetEncoded());
            File.WriteAllBytes(Path.Combine(dir, "sec.pgp"), keyRings.GenerateSecretKeyRing().GetEncoded());
            File.WriteAllText(Path.Combine(dir, "plain.txt"), "hello pgp");
            var package = new Package();
            foreach (var name in new[] { "pub.pgp", "sec.pgp", "plain.txt", "enc.pgp", "dec.txt" })
                AddFileConnection(package, name, Path.Combine(dir, name));
            var task = (PgpTask)((TaskHost)package.Executables.Add(typeof(PgpTask).AssemblyQualifiedName)).InnerObject;
            var events = new InfoEvents();

            Assert.Equal(DTSExecResult.Failure, package.Execute(null));
            InitHelperBehindRefusedLicence(task, "m_taskHelper", package, events);
            task.Action = PgpTask.ActionTypes.Encrypt;
            task.PublicKeyRing = "pub.pgp";
            task.Source = "plain.txt";
            task.Target = "enc.pgp";
            Assert.True(RunPrivate(task, "ExecuteAction"), string.Join("; ", events.Errors));
            task.Action = PgpTask.ActionTypes.Decrypt;
            task.SecretKeyRing = "sec.pgp";
            task.Password = "secret";
            task.Source = "enc.pgp";
            task.Target = "dec.txt";
            Assert.True(RunPrivate(task, "ExecuteAction"), string.Join("; ", events.Errors));
            // Verifying a file that holds no signature fails instead of waiting forever.
            task.Action = PgpTask.ActionTypes.VerifySignature;
            task.Target = "enc.pgp";
            var verify = System.Threading.Tasks.Task.Run(() => RunPrivate(task, "ExecuteAction"));
            Assert.True(verify.Wait(30000) && !verify.Result);

            Assert.NotEqual("hello pgp", File.ReadAllText(Path.Combine(dir, "enc.pgp")));
            Assert.Equal("hello pgp", File.ReadAllText(Path.Combine(dir, "dec.txt")));
        }

        static PipelineComponentEx NewComponent(Type type)
        {
            var metaData = new MainPipeClass().ComponentMetaDataCollection.New();
            metaData.ComponentClassID = type.AssemblyQualifiedName;
            var design = metaData.Instantiate();
            design.ProvideComponentProperties();
            return (PipelineComponentEx)design.GetType().GetField("Component", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(design);
        }

        [Fact]
        public void JsonSource_ReinitializeMetaData_MakesAColumnPerFieldOfTheLayout()
        {
            var source = NewComponent(typeof(JsonSource));
            source.SetComponentProperty("JsonString", "[{\"name\": \"id\", \"type\": \"DT_I4\"}, {\"name\": \"name\", \"type\": \"DT_WSTR\", \"length\": 50}]");

            source.ReinitializeMetaData();

            var columns = source.ComponentMetaData.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name + " " + c.DataType + " " + c.Length).ToList();
            Assert.Equal(new[] { "id DT_I4 0", "name DT_WSTR 50" }, columns);
        }

        [Fact]
        public void XmlDestination_TemplateHoldsEachElementOnceWithItsAttributes()
        {
            var destination = NewComponent(typeof(XmlDestination));
            const string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Orders'><xs:complexType><xs:sequence>" +
                "<xs:element name='Order' maxOccurs='unbounded'><xs:complexType><xs:sequence><xs:element name='Id' type='xs:int'/>" +
                "<xs:element name='Date' type='xs:date'/></xs:sequence><xs:attribute name='Status' type='xs:string'/></xs:complexType></xs:element>" +
                "</xs:sequence></xs:complexType></xs:element></xs:schema>";

            var template = (XDocument)typeof(XmlDestination).GetMethod("CreateTemplateDocument", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(destination, new object[] { xsd, "yyyy-MM-dd" });

            var order = Assert.Single(template.Root.Elements("Order"));
            Assert.NotNull(order.Attribute("Status"));
            Assert.Equal(new[] { "Id", "Date" }, order.Elements().Select(e => e.Name.LocalName).ToArray());
        }

        static string[] ImportXsd(string xsd, params string[] includedFiles)
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xsd-" + Guid.NewGuid().ToString("N"))).FullName;
            for (int i = 0; i < includedFiles.Length; i += 2)
                File.WriteAllText(Path.Combine(dir, includedFiles[i]), includedFiles[i + 1]);
            File.WriteAllText(Path.Combine(dir, "main.xsd"), xsd);
            var importer = new XsdSchemaImporter(false) { Mode = ComponentMode.Destination };
            Assert.True(importer.ImportXsdSchema(importer.ReadSchema(Path.Combine(dir, "main.xsd")), dir));
            return importer.Inputs.Select(i => i.Name + ": " + string.Join(", ", i.Columns.Select(c => c.Name))).ToArray();
        }

        const string XsdHead = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>";

        [Fact]
        public void XsdSchemaImporter_MergesNestedIncludesByBareFileName_AndPassesImports()
        {
            var inputs = ImportXsd(XsdHead + "<xs:import namespace='urn:other'/><xs:include schemaLocation='a.xsd'/>" +
                "<xs:element name='Orders'><xs:complexType><xs:sequence><xs:element ref='Order' maxOccurs='unbounded'/>" +
                "</xs:sequence></xs:complexType></xs:element></xs:schema>",
                "a.xsd", XsdHead + "<xs:include schemaLocation='b.xsd'/></xs:schema>",
                "b.xsd", XsdHead + "<xs:element name='Order'><xs:complexType><xs:sequence><xs:element name='Id' type='xs:int'/></xs:sequence></xs:complexType></xs:element></xs:schema>");

            Assert.Contains("OrdersOrder: Order/Id", inputs);
        }

        [Fact]
        public void XsdSchemaImporter_GivesMixedContentOutsideAnyInputAColumnOfTheRootInput()
        {
            var inputs = ImportXsd(XsdHead +
                "<xs:element name='Doc'><xs:complexType><xs:sequence><xs:element name='Para'><xs:complexType mixed='true'><xs:sequence>" +
                "<xs:element name='B' type='xs:string'/></xs:sequence></xs:complexType></xs:element>" +
                "</xs:sequence></xs:complexType></xs:element></xs:schema>");

            Assert.Contains("Root Name: Doc/Para, Doc/Para/B", inputs);
        }

        [Fact]
        public void XsdSchemaImporter_MergesTheBaseTypesElementsIntoAnExtensionThatAddsOnlyAttributes()
        {
            var inputs = ImportXsd(XsdHead +
                "<xs:complexType name='Base'><xs:sequence><xs:element name='Id' type='xs:int'/></xs:sequence></xs:complexType>" +
                "<xs:complexType name='Derived'><xs:complexContent><xs:extension base='Base'><xs:attribute name='Kind' type='xs:string'/>" +
                "</xs:extension></xs:complexContent></xs:complexType><xs:element name='Item' type='Derived'/></xs:schema>");

            Assert.Contains("Root Name: Item!Kind, Item/Id", inputs);
        }

        [Fact]
        public void ZipTask_IsRefusedWithoutLicence_AndBehindTheCheckZipsTheSourceFile()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ziptask-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "a.txt"), "hello zip");
            var package = new Package();
            AddFileConnection(package, "src", Path.Combine(dir, "a.txt"));
            AddFileConnection(package, "dst", Path.Combine(dir, "out.zip"));
            var host = (TaskHost)package.Executables.Add(typeof(ZipTask).AssemblyQualifiedName);
            var task = (ZipTask)host.InnerObject;
            var events = new InfoEvents();

            // The package run stops at the licence check.
            Assert.Equal(DTSExecResult.Failure, package.Execute(null));

            task.CompressionType = ZipTask.CompressionTypes.Zip;
            task.Action = System.IO.Compression.CompressionMode.Compress;
            task.CompressionLevel = "Fastest compression";
            task.EncryptionType = ZipTask.EncryptionTypes.Zip2;
            task.Source = "src";
            task.Target = "dst";
            InitHelperBehindRefusedLicence(task, "m_helper", package, events);

            Assert.True(RunPrivate(task, "_ExecuteAction"), string.Join("; ", events.Errors));
            using (var zip = new ZipFile(Path.Combine(dir, "out.zip")))
            using (var reader = new StreamReader(zip.GetInputStream(zip.GetEntry("a.txt"))))
                Assert.Equal("hello zip", reader.ReadToEnd());
        }

        [Fact]
        public void JsonLogger_Validate_AcceptsOnlyAFileConnectionManagerWithAPath()
        {
            var package = new Package();
            var file = package.Connections.Add("FILE");
            file.Name = "log";
            file.ConnectionString = Path.Combine(Path.GetTempPath(), "json-logger-test.txt");
            var flatFile = package.Connections.Add("FLATFILE");
            flatFile.Name = "flat";
            flatFile.ConnectionString = "data.csv";
            var events = new InfoEvents();
            var logger = new JsonLogger();
            logger.InitializeLogProvider(package.Connections, events, null);

            logger.ConfigString = "missing";
            Assert.Equal(DTSExecResult.Failure, logger.Validate(events));
            logger.ConfigString = "flat";
            Assert.Equal(DTSExecResult.Failure, logger.Validate(events));
            logger.ConfigString = "log";
            Assert.Equal(DTSExecResult.Success, logger.Validate(events));
            Assert.Equal(2, events.Errors.Count);
        }
    }
}

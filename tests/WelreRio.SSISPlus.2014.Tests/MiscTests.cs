using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using Avro;
using Avro.File;
using Avro.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Sas;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The SAS and Avro sources, the mail and FTPS connection managers, the partition and SFTP tasks, Sort Plus, the package connection.</summary>
    public class MiscTests
    {
        static string TempFile(string name)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "misc-" + Guid.NewGuid().ToString("N"))).FullName, name);
        }

        // people.avro: records of (id int, name string), one of them.
        static string WriteAvroPeople()
        {
            var file = TempFile("people.avro");
            var schema = (RecordSchema)Schema.Parse("{\"type\":\"record\",\"name\":\"person\",\"fields\":[{\"name\":\"id\",\"type\":\"int\"},{\"name\":\"name\",\"type\":\"string\"}]}");
            using (var writer = DataFileWriter<GenericRecord>.OpenWriter(new GenericDatumWriter<GenericRecord>(schema), file))
            {
                var record = new GenericRecord(schema);
                record.Add("id", 1);
                record.Add("name", "Ann");
                writer.Append(record);
            }
            return file;
        }

        // The source designs its columns from the file (name:type), the package runs as run says, and the source reads its
        // rows ("|" between values).
        static string[] DesignAndRead<T>(string file, DTSExecResult run) where T : PipelineComponent
        {
            var flow = new Flow<T>("<Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>", "<Connection Manager='f'/>");
            flow.Component.AcquireConnections(null);
            flow.Design.ReinitializeMetaData();
            flow.Component.ReleaseConnections();
            Assert.Equal(run, flow.Package.Execute());
            return flow.Md.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name + ":" + c.DataType)
                .Concat(flow.Read().Select(r => string.Join("|", r))).ToArray();
        }

        sealed class Events : IDTSComponentEvents
        {
            public readonly List<string> Errors = new List<string>(), Warnings = new List<string>();
            public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext) { Errors.Add(description); return false; }
            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { Warnings.Add(description); }
            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }
            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }
            public bool FireQueryCancel() { return false; }
            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }
            public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        }

        // Designing the flow gives a column per SAS variable (character as Unicode text, numeric as float); without a
        // licence the SAS library reads up to its trial limit (a warning), so a small data set runs through.
        [Fact]
        public void SasDataSource_TakesItsColumnsFromTheDataSet_AndReadsItsObservationsUnderTheTrialLimit()
        {
            var file = TempFile("people.sas7bdat");
            var data = new SasDataSet("people");
            data.AddVariable("name", SasVariableType.Character, 12);
            data.AddVariable("age", SasVariableType.Numeric);
            data.AddObservation(new object[] { "Ann", 34d });
            data.Save(file);

            Assert.Equal(new[] { "age:DT_R8", "name:DT_WSTR", "34|Ann" }, DesignAndRead<SasDataSource>(file, DTSExecResult.Success));
        }

        // Designing the flow gives a column per field of the Avro file's schema; the run stops at the licence, behind which
        // it reads a row per record.
        [Fact]
        public void AvroSource_TakesItsColumnsFromTheFileSchema_AndReadsARowPerRecordBehindTheLicence()
        {
            Assert.Equal(new[] { "id:DT_I4", "name:DT_WSTR", "1|Ann" }, DesignAndRead<AvroSource>(WriteAvroPeople(), DTSExecResult.Failure));
        }

        // A field holding an array of records whose record has a nullable field (a union with null): the item record's
        // union is flattened as a top-level record's is, to one node of the field's name.
        [Fact]
        public void AvroSource_ReadsTheSchemaOfAnArrayOfRecordsWithANullableField()
        {
            var schema = (RecordSchema)Schema.Parse("{\"type\":\"record\",\"name\":\"order\",\"fields\":[{\"name\":\"lines\",\"type\":{\"type\":\"array\"," +
                "\"items\":{\"type\":\"record\",\"name\":\"line\",\"fields\":[{\"name\":\"note\",\"type\":[\"null\",\"string\"]}]}}}]}");
            var lines = AvroFileHelper.ConvertRecordSchemaToSchemaNodes(schema).Single();
            Assert.Equal("lines", lines.name);
            Assert.Equal(new[] { "note" }, lines.list.Select(n => n.name));
        }

        // The package keeps the SMTP manager as XML: server and user in the connection string, the password in its own
        // element, all back after a load; a connection is refused without a licence.
        [Fact]
        public void SmtpConnectionManager_SaveAndLoadXml_KeepsItsSettings_AndAcquireIsRefusedWithoutLicence()
        {
            var manager = new SmtpConnectionManager { ServerHost = "mail.example.test", ServerPort = 2525, ServerUser = "ann;ops", ServerPassword = "s3cret" };
            var saved = new XmlDocument();
            manager.SaveToXML(saved, null);

            var loaded = new SmtpConnectionManager();
            loaded.LoadFromXML(saved.DocumentElement, null);
            var resaved = new XmlDocument();
            loaded.SaveToXML(resaved, null);

            Assert.Contains(";serverHost=mail.example.test;serverPort=2525;", saved.DocumentElement.GetAttribute("ConnectionString"));
            Assert.DoesNotContain("s3cret", saved.DocumentElement.GetAttribute("ConnectionString"));
            Assert.Equal("ann;opss3cret", saved.DocumentElement.InnerText);
            Assert.Equal(saved.OuterXml, resaved.OuterXml);
            Assert.Throws<LicenseException>(() => loaded.AcquireConnection(null));
        }

        // The FTPS manager keeps its three passwords outside the connection string and gets them back; no connection without a licence.
        [Fact]
        public void FtpsConnectionManager_SaveAndLoadXml_KeepsThePasswords_AndAcquireIsRefusedWithoutLicence()
        {
            var manager = new FtpsConnectionManager { ServerPassword = "pw1", ProxyPassword = "pw2", CertificatePassword = "pw3" };
            var saved = new XmlDocument();
            manager.SaveToXML(saved, null);

            var loaded = new FtpsConnectionManager();
            loaded.LoadFromXML(saved.DocumentElement, null);
            var resaved = new XmlDocument();
            loaded.SaveToXML(resaved, null);

            Assert.DoesNotContain("pw1", saved.DocumentElement.GetAttribute("ConnectionString"));
            Assert.Equal("pw1pw2pw3", saved.DocumentElement.InnerText);
            Assert.Equal("pw1pw2pw3", resaved.DocumentElement.InnerText);
            Assert.Throws<LicenseException>(() => loaded.AcquireConnection(null));
        }

        // The partition task stops at the licence check before it touches a database.
        [Fact]
        public void DBPartitions_IsRefusedWithoutLicence()
        {
            var package = new Package();
            var task = (DBPartitions)((TaskHost)package.Executables.Add(typeof(DBPartitions).AssemblyQualifiedName)).InnerObject;
            var events = new Events();

            Assert.Equal(DTSExecResult.Failure, task.Execute(package.Connections, package.VariableDispenser, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));
        }

        // The deprecated SFTP task warns on every run, then works as the File Transfer task (refused without a licence).
        [Fact]
        public void SftpTask_WarnsItIsDeprecated_ThenIsRefusedWithoutLicence()
        {
            var package = new Package();
            var task = (SftpTask)((TaskHost)package.Executables.Add(typeof(SftpTask).AssemblyQualifiedName)).InnerObject;
            var events = new Events();

            Assert.Equal(DTSExecResult.Failure, task.Execute(package.Connections, package.VariableDispenser, events, null, null));
            Assert.Equal("The SFTP Task is deprecated: use the File Transfer Task instead.", events.Warnings.Single());
        }

        // Attaching a path to Sort Plus leaves a new empty input for the next one (it merges several sorted inputs);
        // the run stops at the licence check.
        [Fact]
        public void SortPlus_AttachedInputGetsASpareInput_AndTheRunIsRefusedWithoutLicence()
        {
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(WriteAvroPeople()) + "'/>" +
                "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(AvroSource).AssemblyQualifiedName) + "'><Connection Manager='f'/></Component>" +
                "<Component Name='sort' Type='" + SecurityElement.Escape(typeof(WelreRio.SqlServer.SSIS.SortPlus).AssemblyQualifiedName) + "'/>" +
                "<Path From='src' To='sort'/></DataFlow></Package>", null);

            var sort = ((MainPipe)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection[1];
            var inputs = sort.InputCollection.Cast<IDTSInput100>().ToArray();

            Assert.Equal(2, inputs.Length);
            Assert.True(inputs[0].IsAttached);
            Assert.False(inputs[1].IsAttached);
            Assert.Equal(DTSExecResult.Failure, package.Execute());
        }

        // Behind the licence check, Sort Plus writes the sorted rows into an output buffer whose columns lie in another
        // order than the output's; a null goes to its own column.
        [Fact]
        public void SortPlus_WritesANullIntoItsOwnColumn_WhenTheOutputBufferOrdersColumnsOtherwise()
        {
            var flow = new Flow<WelreRio.SqlServer.SSIS.SortPlus>("", "");
            var output = flow.Md.OutputCollection[0];
            var name = output.OutputColumnCollection.New();
            name.Name = "name";
            name.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 10, 0, 0, 0);
            name.SortKeyPosition = 1;
            var number = output.OutputColumnCollection.New();
            number.Name = "n";
            number.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4, 0, 0, 0, 0);
            var input = flow.Input(new[] { "name:DT_WSTR:10", "n:DT_I4" }, new object[] { "b", 2 }, new object[] { "a", null });
            input.SetEndOfRowset();
            // the output goes downstream, in a buffer that holds the output's columns last to first
            flow.Pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, flow.Pipe.ComponentMetaDataCollection.New().InputCollection.New());
            var buffer = OutputBuffers.NewOutputBuffer(flow.Pipe, flow.Component, output);
            var set = typeof(PipelineBuffer).GetField("Set", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(buffer);
            Array.Reverse((Array)set.GetType().GetField("Columns").GetValue(set));

            flow.Component.PreExecute();
            flow.Component.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
            flow.Component.ProcessInput(flow.Md.InputCollection[0].ID, input);
            flow.Component.PostExecute();

            var rows = new List<string>();
            for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                rows.Add(buffer[1] + ":" + (buffer.IsNull(0) ? "null" : buffer[0].ToString()));
            Assert.Equal(new[] { "a:null", "b:2" }, rows);
        }

        // The package connection loads a package file (through the runner's option parser) and finds a component
        // inside it by its path; the manager hands out no connection without a licence.
        [Fact]
        public void PackageConnection_FindsAComponentOfAPackageFile_AndTheManagerIsRefusedWithoutLicence()
        {
            var file = TempFile("child.dtsx");
            File.WriteAllText(file, "<Package Name='child'><DataFlow Name='Load'><Component Name='Compare' Reinitialize='false' Type='" +
                SecurityElement.Escape(typeof(TableDifference).AssemblyQualifiedName) + "'/></DataFlow></Package>");
            var connection = new PackageConnection { Location = PackageConnectionManager.LocationTypes.File, PackagePath = file };

            var component = (IDTSComponentMetaData100)connection.GetObjectFromPackage(@"Load\Compare");

            Assert.Equal("Compare", component.Name);
            Assert.Throws<LicenseException>(() => new PackageConnectionManager().AcquireConnection(null));
        }
    }
}

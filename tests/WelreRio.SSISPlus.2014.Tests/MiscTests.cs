using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Security;
using System.Xml;
using Avro;
using Avro.File;
using Avro.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using WelreRio.Sas;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The SAS and Avro sources, the mail and FTPS connection managers, the partition and SFTP tasks, Table Difference.</summary>
    public class MiscTests
    {
        static string TempFile(string name)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "misc-" + Guid.NewGuid().ToString("N"))).FullName, name);
        }

        // A package whose data flow holds one source reading the file through a FILE connection.
        static Package SourcePackage(Type source, string file)
        {
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>" +
                "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(source.AssemblyQualifiedName) + "'>" +
                "<Connection Manager='f'/></Component></DataFlow></Package>", null);
            return package;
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

        static IDTSOutputColumn100[] RegularOutputColumns(Package package)
        {
            var source = ((MainPipe)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection[0];
            return source.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut).OutputColumnCollection.Cast<IDTSOutputColumn100>().ToArray();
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
        public void SasDataSource_TakesItsColumnsFromTheDataSet_AndReadsItUnderTheTrialLimit()
        {
            var file = TempFile("people.sas7bdat");
            var data = new SasDataSet("people");
            data.AddVariable("name", SasVariableType.Character, 12);
            data.AddVariable("age", SasVariableType.Numeric);
            data.AddObservation(new object[] { "Ann", 34d });
            data.Save(file);

            var package = SourcePackage(typeof(SasDataSource), file);

            var columns = RegularOutputColumns(package).ToDictionary(c => c.Name, c => c.DataType);
            Assert.Equal(2, columns.Count);
            Assert.Equal(DataType.DT_WSTR, columns["name"]);
            Assert.Equal(DataType.DT_R8, columns["age"]);
            Assert.Equal(DTSExecResult.Success, package.Execute());
        }

        // Designing the flow gives a column per field of the Avro file's schema; the run stops at the licence.
        [Fact]
        public void AvroSource_TakesItsColumnsFromTheFileSchema_AndTheRunIsRefusedWithoutLicence()
        {
            var package = SourcePackage(typeof(AvroSource), WriteAvroPeople());

            var columns = RegularOutputColumns(package).ToDictionary(c => c.Name, c => c.DataType);
            Assert.Equal(2, columns.Count);
            Assert.Equal(DataType.DT_I4, columns["id"]);
            Assert.Equal(DataType.DT_WSTR, columns["name"]);
            Assert.Equal(DTSExecResult.Failure, package.Execute());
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

            Assert.DoesNotContain("s3cret", saved.DocumentElement.GetAttribute("ConnectionString"));
            Assert.Contains("s3cret", saved.DocumentElement.InnerText);
            Assert.Equal("mail.example.test", loaded.ServerHost);
            Assert.Equal(2525, loaded.ServerPort);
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

        // A new Table Difference gets its two inputs, each marked new or old by its input-type property.
        [Fact]
        public void TableDifference_NewComponentHasANewAndAnOldInput()
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><DataFlow Name='df'><Component Name='td' Reinitialize='false' Type='" +
                SecurityElement.Escape(typeof(TableDifference).AssemblyQualifiedName) + "'/></DataFlow></Package>", null);
            var md = ((MainPipe)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection[0];

            var inputs = md.InputCollection.Cast<IDTSInput100>().Select(i => i.Name + ": " + i.CustomPropertyCollection["TableDifferenceInputTypeProp"].Value).ToArray();

            Assert.Equal(new[] { "TableDifferenceNewInput: TableDifferenceNEW", "TableDifferenceOldInput: TableDifferenceOLD" }, inputs);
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
            Assert.Contains(events.Warnings, w => w.Contains("deprecated"));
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

        // The S3 connection lists the account's buckets when it connects and a bucket's objects by wildcard, through
        // signed S3 REST calls (a loopback server answers as S3 does); the manager is refused without a licence.
        [Fact]
        public void AmazonS3Connection_ListsBucketsAndMatchingObjects_AndTheManagerIsRefusedWithoutLicence()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var requests = new List<string>();
            var serve = new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var ctx = listener.GetContext();
                    requests.Add(ctx.Request.Url.PathAndQuery + " " + ctx.Request.Headers["Authorization"]);
                    string body = ctx.Request.Url.AbsolutePath == "/"
                        ? "<ListAllMyBucketsResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><Buckets><Bucket><Name>data</Name><CreationDate>2024-01-02T03:04:05.000Z</CreationDate></Bucket></Buckets></ListAllMyBucketsResult>"
                        : "<ListBucketResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><IsTruncated>false</IsTruncated>" +
                          "<Contents><Key>in/a.csv</Key><LastModified>2024-01-02T03:04:05.000Z</LastModified><Size>3</Size></Contents>" +
                          "<Contents><Key>in/b.txt</Key><LastModified>2024-01-02T03:04:05.000Z</LastModified><Size>4</Size></Contents></ListBucketResult>";
                    var bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            serve.Start();
            var connection = new AmazonS3Connection { ServerHost = "127.0.0.1:" + port, ServerSecure = false, ServerRegularCalling = true, ServerUser = "AKID", ServerPassword = "secret" };

            connection.Connect();
            var files = connection.GetListing("data/in/*.csv", true, false, false, null);
            serve.Join(5000);
            listener.Stop();

            Assert.Equal(new[] { "data/" }, connection.GetBucketsList());
            Assert.Equal(new[] { "a.csv" }, files.Select(f => f.Name).ToArray());
            Assert.StartsWith("/data/?marker=&prefix=in%2F AWS AKID:", requests[1]);
            Assert.Throws<LicenseException>(() => new AmazonS3ConnectionManager().AcquireConnection(null));
        }
    }
}

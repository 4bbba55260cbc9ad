using System;
using System.Collections;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Reflection;
using Avro.File;
using Avro.Generic;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The file sources and destinations, on files the tests make and read back.</summary>
    public class FileJobsTests
    {
        static string TempFile(string name)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "filejobs-" + Guid.NewGuid().ToString("N"))).FullName, name);
        }

        static string FileConnection(string path) { return "<Connection Name='f' Type='FILE' ConnectionString='" + System.Security.SecurityElement.Escape(path) + "'/>"; }

        [Fact]
        public void AvroDestination_WritesTheInputRowsAsRecordsOfTheSchemaItMadeFromTheInput()
        {
            var file = TempFile("staff.avro");
            var flow = new Flow<AvroDestination>(FileConnection(file), "<Connection Manager='f'/>");
            Assert.False(File.Exists(file));

            var rows = flow.Input(new[] { "Name:DT_WSTR:50", "Age:DT_I4" }, new object[] { "Ann", 31 }, new object[] { "Bob", 42 });
            flow.Component.AcquireConnections(null);
            flow.Component.PreExecute();
            Flow<AvroDestination>.Enqueue(((Hashtable)typeof(DataFileDestination).GetField("m_procs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flow.Component))[flow.Md.InputCollection[0].ID], rows);
            flow.Component.PostExecute();

            using (var reader = DataFileReader<GenericRecord>.OpenReader(file))
                Assert.Equal(new[] { "Ann:31", "Bob:42" }, reader.NextEntries.Select(r => r["Name"] + ":" + r["Age"]).ToArray());
        }

        [Fact]
        public void Asn1Source_ReadsARowPerRecordOfABerFile()
        {
            var file = TempFile("people.ber");
            var writer = new AsnWriter(AsnEncodingRules.BER);
            using (writer.PushSequence())
                foreach (var person in new[] { ("Ann", 31), ("Bob", 42) })
                    using (writer.PushSequence())
                    {
                        writer.WriteCharacterString(UniversalTagNumber.UTF8String, person.Item1);
                        writer.WriteInteger(person.Item2);
                    }
            File.WriteAllBytes(file, writer.Encode());
            var flow = new Flow<Asn1Source>(FileConnection(file), "<Connection Manager='f'/>");

            var rows = flow.Component.DataFileHelper.GetDataFileReaderInstance(file).ReadData()
                .Select(r => string.Join("|", r.DataFields.Select(f => f.ColumnName + "=" + f.Value))).ToArray();
            Assert.Equal(new[] { "UTF8String=Ann|Integer=31", "UTF8String=Bob|Integer=42" }, rows);
        }
    }
}

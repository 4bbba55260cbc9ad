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
            rows.SetEndOfRowset();
            flow.Write(rows);

            using (var reader = DataFileReader<GenericRecord>.OpenReader(file))
                Assert.Equal(new[] { "Ann:31", "Bob:42" }, reader.NextEntries.Select(r => r["Name"] + ":" + r["Age"]).ToArray());
        }

        // With the Variable destination type and an Object variable, the records go out through an in-memory stream
        // that the variable holds.
        [Fact]
        public void AvroDestination_WritesTheInputRowsToAStreamInAnObjectVariable()
        {
            var flow = new Flow<AvroDestination>(FileConnection(TempFile("unused.avro")), "<Connection Manager='f'/>");
            flow.Package.Variables.Add("Output", false, "User", null);
            flow.Design.SetComponentProperty("DestinationType", DataFileDestination.DataFileDestinationType.Variable);
            flow.Design.SetComponentProperty("DestinationVariable", "User::Output");

            var rows = flow.Input(new[] { "Name:DT_WSTR:50", "Age:DT_I4" }, new object[] { "Ann", 31 }, new object[] { "Bob", 42 });
            rows.SetEndOfRowset();
            flow.Write(rows);

            var written = new MemoryStream();
            ((Stream)flow.Package.Variables["User::Output"].Value).CopyTo(written);
            written.Position = 0;
            using (var reader = DataFileReader<GenericRecord>.OpenReader(written))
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

        [Fact]
        public void Asn1Source_ReadsEnumeratedAndLargeIntegerFields()
        {
            var file = TempFile("counters.ber");
            var writer = new AsnWriter(AsnEncodingRules.BER);
            using (writer.PushSequence())
                using (writer.PushSequence())
                {
                    writer.WriteEnumeratedValue(UniversalTagNumber.Boolean);
                    writer.WriteInteger(5000000000L);
                }
            File.WriteAllBytes(file, writer.Encode());
            var flow = new Flow<Asn1Source>(FileConnection(file), "<Connection Manager='f'/>");

            var rows = flow.Component.DataFileHelper.GetDataFileReaderInstance(file).ReadData()
                .Select(r => string.Join("|", r.DataFields.Select(f => f.ColumnName + "=" + f.Value))).ToArray();
            Assert.Equal(new[] { "Enumerated=1|Integer=5000000000" }, rows);
        }

        // The rows of a .der file are read by DER's rules, as its schema is: a file written by CER's rules (indefinite
        // lengths) is refused, while a true DER file reads.
        [Fact]
        public void Asn1Source_ReadsTheRowsOfADerFileByDerRules()
        {
            var rows = new System.Collections.Generic.List<string>();
            foreach (var rules in new[] { AsnEncodingRules.DER, AsnEncodingRules.CER })
            {
                var file = TempFile("people.der");
                var writer = new AsnWriter(rules);
                using (writer.PushSequence())
                    using (writer.PushSequence())
                    {
                        writer.WriteCharacterString(UniversalTagNumber.UTF8String, "Ann");
                        writer.WriteInteger(31);
                    }
                File.WriteAllBytes(file, writer.Encode());
                var flow = new Flow<Asn1Source>(FileConnection(file), "<Connection Manager='f'/>");
                var reader = flow.Component.DataFileHelper.GetDataFileReaderInstance(file);
                try { rows.Add(rules + ": " + string.Join("|", reader.ReadData().SelectMany(r => r.DataFields.Select(f => f.ColumnName + "=" + f.Value)))); }
                catch (AsnContentException) { rows.Add(rules + ": refused"); }
            }
            Assert.Equal(new[] { "DER: UTF8String=Ann|Integer=31", "CER: refused" }, rows);
        }

        // An extension in lower case, as people.ber, is one of the source's formats.
        [Fact]
        public void Asn1Source_TakesAFileWithALowerCaseExtension()
        {
            var file = TempFile("people.ber");
            File.WriteAllBytes(file, new byte[] { 0x30, 0 });
            var flow = new Flow<Asn1Source>(FileConnection(file), "<Connection Manager='f'/>");
            Assert.True(flow.Component.DataFileHelper.GetDataFileReaderInstance(file).IsFileInCorrectFormat());
        }

        const string EdiMapping = "<medi:edimap xmlns:medi='http://www.milyn.org/schema/edi-message-mapping-1.0.xsd'><medi:description name='Orders' version='1.0'/>" +
            "<medi:delimiters segment='&apos;' field='+' component=':' sub-component='~'/><medi:segments xmltag='Order'>" +
            "<medi:segment segcode='HDR' xmltag='Header'><medi:field xmltag='Number'/><medi:field xmltag='Customer'/></medi:segment>" +
            "<medi:segment segcode='ITM' xmltag='Item' minOccurs='0' maxOccurs='-1'><medi:field xmltag='Sku'/><medi:field xmltag='Quantity'/></medi:segment>" +
            "</medi:segments></medi:edimap>";

        /// <summary>The EDI connection manager of the flow, loaded from its saved form with the mapping; behind its licence
        /// check, the connection it hands out (the mapping and file path it holds).</summary>
        static WelreRio.EDI.IConnection EdiConnection<T>(Flow<T> flow, string file) where T : Microsoft.SqlServer.Dts.Pipeline.PipelineComponent
        {
            var manager = (EDIConnectionManager)flow.Package.Connections["edi"].InnerObject;
            var saved = new System.Xml.XmlDocument();
            saved.LoadXml("<EDIConnection FilePath='" + System.Security.SecurityElement.Escape(file) + "' Configuration='" + System.Security.SecurityElement.Escape(EdiMapping) + "'/>");
            manager.LoadFromXML(saved.DocumentElement, null);
            Assert.ThrowsAny<Exception>(() => manager.AcquireConnection(null));
            return (WelreRio.EDI.IConnection)typeof(EDIConnectionManager).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
        }

        [Fact]
        public void EdiSource_ReadsARowPerRepeatedSegmentOfTheMapping()
        {
            var file = TempFile("order.edi");
            File.WriteAllText(file, "HDR+1001+Acme'ITM+A1+2'ITM+B2+5'");
            var flow = new Flow<EDISource>("<Connection Name='edi' Type='" + Flow<EDISource>.Type<EDIConnectionManager>() + "'/>", "<Connection Manager='edi'/>");
            flow.Set("connection", EdiConnection(flow, file));
            flow.Design.ReinitializeMetaData();

            int item = flow.Md.OutputCollection.Cast<Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100>().ToList().FindIndex(o => o.Name == "Item");
            var rows = flow.Read(item, acquire: false).Select(r => string.Join("|", r)).ToArray();
            Assert.Equal(new[] { "A1|2", "B2|5" }, rows);
        }

        // The parser reads a segment's fields once for each segment model it tries on it; every read gives the same fields.
        [Fact]
        public void EdiSegmentReader_GivesTheSameFieldsOnEveryRead()
        {
            var edi = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("ITM+B2+5?'?''"));
            var reader = new SegmentReader(edi, 28591, new WelreRio.EDI.options { escape = "?" }, new WelreRio.EDI.delimiters { segment = "'", field = "+" });
            Assert.True(reader.moveToNextSegment());
            var first = string.Join("|", reader.getCurrentSegmentFields());
            Assert.Equal(first, string.Join("|", reader.getCurrentSegmentFields()));
        }

        [Fact]
        public void EdiDestination_WritesASegmentPerRowOfItsInput()
        {
            var file = TempFile("order.edi");
            var flow = new Flow<EDIDestination>("<Connection Name='edi' Type='" + Flow<EDIDestination>.Type<EDIConnectionManager>() + "'/>", "<Connection Manager='edi'/>");
            flow.Set("m_connection", EdiConnection(flow, file));
            flow.Design.ReinitializeMetaData();
            var inputs = flow.Md.InputCollection.Cast<Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSInput100>().ToDictionary(i => i.Name);
            var header = flow.Input(inputs["Header"], new[] { "Number:DT_WSTR:10", "Customer:DT_WSTR:20" }, new object[] { "1001", "Acme" });
            var items = flow.Input(inputs["Item"], new[] { "Sku:DT_WSTR:10", "Quantity:DT_WSTR:5" }, new object[] { "A1", "2" }, new object[] { "B2", "5" });
            header.SetEndOfRowset();
            items.SetEndOfRowset();
            flow.Component.PreExecute();
            flow.Component.ProcessInput(inputs["Header"].ID, header);
            flow.Component.ProcessInput(inputs["Item"].ID, items);
            flow.Component.PostExecute();

            Assert.Equal("HDR+1001+Acme'ITM+A1+2'ITM+B2+5'", File.ReadAllText(file).Replace("\r", "").Replace("\n", ""));
        }

        /// <summary>Writes the rows of the given columns to the file through a SAS data destination.</summary>
        static void WriteSas(string file, string[] columns, params object[][] rows)
        {
            var flow = new Flow<SasDataDestination>(FileConnection(file), "<Connection Manager='f'/>");
            flow.Write(flow.Input(columns, rows));
        }

        [Fact]
        public void SasDataDestination_WritesAnObservationPerRow()
        {
            var file = TempFile("people.sas7bdat");

            WriteSas(file, new[] { "name:DT_WSTR:12", "age:DT_R8" }, new object[] { "Ann", 34d }, new object[] { "Bob", 27d });

            var written = new WelreRio.Sas.SasDataSet();
            written.Load(file);
            Assert.Equal(new[] { "Ann:34", "Bob:27" }, written.Observations.Select(o => ((string)o["name"].Value).Trim() + ":" + o["age"].Value).ToArray());
        }

        // A long text (DT_NTEXT) column's values are written as the variable's text.
        [Fact]
        public void SasDataDestination_WritesALongTextColumn()
        {
            var file = TempFile("notes.sas7bdat");

            WriteSas(file, new[] { "note:DT_NTEXT" }, new object[] { "first note" });

            var written = new WelreRio.Sas.SasDataSet();
            written.Load(file);
            Assert.Equal(new[] { "first note" }, written.Observations.Select(o => ((string)o["note"].Value).Trim()).ToArray());
        }

        // A data set written over the larger one of an earlier run is the same size as one written to a new file.
        [Fact]
        public void SasDataDestination_OverALargerFile_LeavesNoneOfItsBytes()
        {
            var file = TempFile("people.sas7bdat");
            var fresh = TempFile("people.sas7bdat");
            WriteSas(file, new[] { "name:DT_WSTR:12" }, Enumerable.Range(0, 2000).Select(i => new object[] { "Row " + i }).ToArray());
            foreach (var path in new[] { file, fresh })
                WriteSas(path, new[] { "name:DT_WSTR:12" }, new object[] { "Ann" });

            Assert.Equal(new FileInfo(fresh).Length, new FileInfo(file).Length);
        }

        // A date column (DT_DATE) carries a time of day: it is written as a SAS datetime (seconds since 1960), not as days.
        [Fact]
        public void SasDataDestination_WritesADateColumnWithItsTimeOfDay()
        {
            var file = TempFile("times.sas7bdat");

            WriteSas(file, new[] { "at:DT_DATE" }, new object[] { new DateTime(1960, 1, 2, 12, 0, 0) });

            var written = new WelreRio.Sas.SasDataSet();
            written.Load(file);
            Assert.Equal(129600d, Convert.ToDouble(written.Observations.Single()["at"].Value));
        }

        // A numeric column's Avro schema carries the column's own precision and scale.
        [Fact]
        public void AvroDestination_GivesANumericColumnItsPrecisionAndScale()
        {
            var schema = Avro.Schema.Parse(AvroFileHelper.GetAvroTypeFromDataType(new SchemaNode { name = "amount", type = "DT_NUMERIC", precision = 18, scale = 2 }));

            Assert.Equal(new[] { "18", "2" }, new[] { schema.GetProperty("precision"), schema.GetProperty("scale") });
        }

        /// <summary>A flat file manager over the file with the given delimited columns, its names in the first row; the
        /// columns are the package's, read by the runner's package reader (the last one's delimiter ends the row).</summary>
        static Flow<T> FlatFileFlow<T>(string file, params string[] columns) where T : Microsoft.SqlServer.Dts.Pipeline.PipelineComponent
        {
            var layout = string.Concat(columns.Select(name => "<Column Name='" + name + "' DataType='DT_STR' MaximumWidth='50' ColumnDelimiter='" + (name == columns.Last() ? "&#13;&#10;" : ",") + "'/>"));
            return FlatFileLayoutFlow<T>(file, layout);
        }

        /// <summary>A flat file manager over the file with the given layout (its Column elements), its names in the first row.</summary>
        static Flow<T> FlatFileLayoutFlow<T>(string file, string layout) where T : Microsoft.SqlServer.Dts.Pipeline.PipelineComponent
        {
            return new Flow<T>("<Connection Name='f' Type='FLATFILE' ConnectionString='" + System.Security.SecurityElement.Escape(file) + "'>" +
                "<Property Name='ColumnNamesInFirstDataRow' Value='true'/>" + layout + "</Connection>", "<Connection Manager='f'/>");
        }

        // The destination writes the header of its manager's columns, then each row from the input buffer's native memory
        // (its column pointers and descriptors).
        [Fact]
        public void FlatFileDestination_WritesTheHeaderAndARowPerInputRow()
        {
            var file = TempFile("people.csv");
            var flow = FlatFileFlow<FlatFileDestination>(file, "Name", "City");
            flow.Component.AcquireConnections(null);
            flow.Design.ReinitializeMetaData();
            var rows = flow.Input(new[] { "Name:DT_STR:50", "City:DT_STR:50" }, new object[] { "Ann", "Oslo" }, new object[] { "Bob", "Bergen" });
            flow.Component.PreExecute();
            flow.Component.ProcessInput(flow.Md.InputCollection[0].ID, rows);
            flow.Component.PostExecute();

            Assert.Equal("Name,City\r\n\"Ann\",\"Oslo\"\r\n\"Bob\",\"Bergen\"", File.ReadAllText(file).TrimEnd());
        }

        // A timestamp is written with its milliseconds.
        [Fact]
        public void FlatFileDestination_WritesATimestampWithItsMilliseconds()
        {
            var file = TempFile("times.csv");
            var flow = FlatFileFlow<FlatFileDestination>(file, "At");
            flow.Component.AcquireConnections(null);
            flow.Design.ReinitializeMetaData();
            flow.Write(flow.Input(new[] { "At:DT_DBTIMESTAMP" }, new object[] { new DateTime(2024, 1, 2, 3, 4, 5, 678) }), acquire: false);

            Assert.Contains("03:04:05.678", File.ReadAllText(file));
        }

        // The source designs its output from its flat file connection's columns (the locale's code page comes from
        // kernel32's GetLocaleInfo, which the host's native stand-in, stubs/Win32, answers under Mono), then writes each
        // row it reads into the output buffer's native rows (its fast reader).
        [Fact]
        public void FlatFileSource_DesignsItsOutputFromTheConnectionsColumns_AndReadsARowPerLine()
        {
            var file = TempFile("people.csv");
            File.WriteAllText(file, "Name,City\r\nAnn,Oslo\r\nBob,Bergen\r\n");
            var flow = FlatFileFlow<FlatFileSource>(file, "Name", "City");
            flow.Component.AcquireConnections(null);
            flow.Design.ReinitializeMetaData();

            Assert.Equal(new[] { "Name", "City" }, flow.Md.OutputCollection[0].OutputColumnCollection.Cast<Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100>().Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "Ann|Oslo", "Bob|Bergen" }, flow.Read().Select(r => string.Join("|", r)).ToArray());
        }

        // The fast reader writes a numeric value at its column's scale (5 with scale 2 is 5.00) and keeps a decimal's sign.
        [Fact]
        public void FlatFileSource_ReadsNumericAtTheColumnScale_AndNegativeDecimals()
        {
            var file = TempFile("amounts.csv");
            File.WriteAllText(file, "Amount,Delta\r\n5,-5\r\n");
            var flow = FlatFileLayoutFlow<FlatFileSource>(file, "<Column Name='Amount' DataType='DT_NUMERIC' DataPrecision='18' DataScale='2' ColumnDelimiter=','/>" +
                "<Column Name='Delta' DataType='DT_DECIMAL' DataScale='0' ColumnDelimiter='&#13;&#10;'/>");
            flow.Component.AcquireConnections(null);
            flow.Design.ReinitializeMetaData();

            Assert.Equal(new object[] { 5m, -5m }, flow.Read().Single());
        }

        // With a column whose errors are redirected, the fast reader adds each row through the managed buffer and writes its
        // values into the native memory of the row added last (m_internalNextBufferAddress).
        [Fact]
        public void FlatFileSource_WithARedirectedColumn_WritesEachRowIntoTheRowItAdded()
        {
            var file = TempFile("people.csv");
            File.WriteAllText(file, "Name,City\r\nAnn,Oslo\r\n");
            var flow = FlatFileFlow<FlatFileSource>(file, "Name", "City");
            flow.Component.AcquireConnections(null);
            flow.Design.ReinitializeMetaData();
            flow.Md.OutputCollection[0].OutputColumnCollection[1].ErrorRowDisposition = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_RedirectRow;

            Assert.Equal(new[] { "Ann|Oslo" }, flow.Read().Select(r => string.Join("|", r)).ToArray());
        }
    }
}

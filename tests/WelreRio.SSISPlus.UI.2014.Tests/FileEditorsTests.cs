using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Avro;
using Avro.File;
using Avro.Generic;
using Microsoft.SqlServer.Dts.Design.Host;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.UI.Tests
{
    /// <summary>
    /// The PDF source and the Excel, flat file and Parquet destination editors. Each General page stops where it asks the
    /// designer for the services it names by hidden type names (ErrorEditingServices); behind that point the page's own
    /// settings write the runtime component's properties, and the designer writes them back to the package.
    /// </summary>
    public class FileEditorsTests
    {
        static string TempFile(string name) => Path.Combine(Path.GetTempPath(), "ui-file-" + Path.GetRandomFileName() + "-" + name);

        // A package holding the component c over connection "out" (a source's metadata is not read at load); a destination
        // reads an Avro file's id and name.
        static string Package(string componentType, string connectionType, string connectionString, bool destination)
        {
            string file = TempFile("package.xml");
            string connections = "<Connection Name=\"out\" Type=\"" + connectionType + "\" ConnectionString=\"" + connectionString + "\" />";
            string component = "<Component Name=\"c\" Type=\"WelreRio.SqlServer.SSIS." + componentType + ", WelreRio.SSISPlus.2014\"" + (destination ? "" : " Reinitialize=\"false\"") + "><Connection Manager=\"out\" /></Component>";
            if (destination)
            {
                string avro = TempFile("people.avro");
                var schema = (RecordSchema)Schema.Parse("{\"type\":\"record\",\"name\":\"person\",\"fields\":[{\"name\":\"id\",\"type\":\"int\"},{\"name\":\"name\",\"type\":\"string\"}]}");
                using (var writer = DataFileWriter<GenericRecord>.OpenWriter(new GenericDatumWriter<GenericRecord>(schema), avro))
                {
                    var record = new GenericRecord(schema);
                    record.Add("id", 1);
                    record.Add("name", "Ann");
                    writer.Append(record);
                }
                connections += "<Connection Name=\"in\" Type=\"FILE\" ConnectionString=\"" + avro + "\" />";
                component = "<Component Name=\"src\" Type=\"WelreRio.SqlServer.SSIS.AvroSource, WelreRio.SSISPlus.2014\"><Connection Manager=\"in\" /></Component>" + component + "<Path From=\"src\" To=\"c\" />";
            }
            File.WriteAllText(file, "<Package Name=\"P\"><Assembly Path=\"WelreRio.SSISPlus.2014.dll\" />" + connections + "<DataFlow Name=\"df\">" + component + "</DataFlow></Package>");
            return file;
        }

        /// <summary>The editor named by the component's UITypeName, and its General page initialized as the editor does it, up to its stop.</summary>
        static BaseDataFlowComponentPage GeneralPage(EditorHost host, string pageType)
        {
            Assert.NotNull(host.CreateEditor());
            var md = (IDTSComponentMetaData100)host.Target;
            var page = (BaseDataFlowComponentPage)Activator.CreateInstance(typeof(BaseDataFlowComponentPage).Assembly.GetType("WelreRio.SqlServer.SSIS." + pageType, true), true);
            var stop = Assert.Throws<ApplicationException>(() => page.Initialize(null, md, md.Instantiate(), host));
            Assert.Equal("ErrorEditingServices", stop.Message);
            return page;
        }

        static void Set(object page, string property, object value) =>
            page.GetType().GetProperty(property, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, value);

        static object Property(IDTSComponentMetaData100 md, string name) => md.CustomPropertyCollection[name].Value;

        static string SavedProperty(string file, string property)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return ((XmlElement)doc.SelectSingleNode("//Component[@Name='c']/Property[@Name='" + property + "']"))?.GetAttribute("Value");
        }

        [Fact]
        public void PdfSourcePageFindsTheTableByARowRegexInTheRuntimesProperties()
        {
            string file = Package("PdfSource", "FILE", TempFile("people.pdf"), false);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            var page = GeneralPage(host, "PdfSourceGeneralPage");

            Set(page, "TableFindBy", PdfSource.FindTableBy.RowRegex);
            Set(page, "TableFindCriteria", "^Name");

            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal(PdfSource.FindTableBy.RowRegex, (PdfSource.FindTableBy)Property(md, "TableFindType"));
            Assert.Equal(2, host.SaveChanges(file, before));
            Assert.Equal("^Name", SavedProperty(file, "TableFind"));
        }

        [Fact]
        public void ExcelDestinationPageWritesTheSheetAndStartRowToTheRuntimesProperties()
        {
            string file = Package("ExcelDestination", "EXCEL+", TempFile("out.xlsx"), true);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            var page = GeneralPage(host, "ExcelDestinationGeneralPage");

            Set(page, "FilenameExpression", "People");
            Set(page, "StartOnRow", 3);

            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal(3, Property(md, "StartRow"));
            Assert.Equal(2, host.SaveChanges(file, before));
            Assert.Equal("People", SavedProperty(file, "Worksheet"));
        }

        [Fact]
        public void FlatFileDestinationPageWritesTheWriteModeAndSplittingToTheRuntimesProperties()
        {
            string file = Package("FlatFileDestination", "FLATFILE", TempFile("out.csv"), true);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            var page = GeneralPage(host, "FlatFileDestinationGeneralPage");

            Set(page, "WriteModeMetadata", FlatFileDestination.WriteModes.Append);
            Set(page, "SplittingModeValueMetadata", "100");

            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal(FlatFileDestination.WriteModes.Append, (FlatFileDestination.WriteModes)Convert.ToInt32(Property(md, "WriteMode")));
            Assert.Equal(2, host.SaveChanges(file, before));
            Assert.Equal("100", SavedProperty(file, "OutputSplitArgument"));
        }

        [Fact]
        public void ParquetDestinationPageWritesTheCompressionToTheRuntimesProperties()
        {
            string file = Package("ParquetDestination", "FILE", TempFile("out.parquet"), true);
            EditorHost host = EditorHost.Load(file, "c");
            var before = host.Snapshot();
            var page = GeneralPage(host, "ParquetDestinationGeneralPage");

            page.GetType().GetMethod("SetCompressionMethod", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { ParquetDestination.CompressionMethod.Gzip });

            var md = (IDTSComponentMetaData100)host.Target;
            Assert.Equal(ParquetDestination.CompressionMethod.Gzip, (ParquetDestination.CompressionMethod)Convert.ToInt32(Property(md, "CompressionMethod")));
            Assert.Equal(1, host.SaveChanges(file, before));
            Assert.NotNull(SavedProperty(file, "CompressionMethod"));
        }
    }
}

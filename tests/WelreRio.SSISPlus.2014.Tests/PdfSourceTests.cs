using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The PDF source reading a table of a PDF page (text placed in columns, as a report prints it).</summary>
    public class PdfSourceTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void PdfSource_DesignsFromTheHeaderRow_AndReadsTheDataRows()
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
            page.AddText("Staff of the year", 14, new PdfPoint(50, 780), font);
            string[][] lines = { new[] { "Name", "City", "Age" }, new[] { "Ann Lee", "Oslo", "31" }, new[] { "Bob", "New York", "42" } };
            for (int row = 0; row < lines.Length; row++)
                for (int column = 0; column < 3; column++)
                    page.AddText(lines[row][column], 10, new PdfPoint(50 + 120 * column, 740 - 16 * row), font);
            // A closing line whose text runs over the first two columns: an incomplete bottom row.
            page.AddText("Two people counted in all of the rows", 10, new PdfPoint(50, 740 - 16 * 3), font);
            page.AddText("2", 10, new PdfPoint(290, 740 - 16 * 3), font);
            var pdf = Path.Combine(Path.GetTempPath(), "pdfsource-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllBytes(pdf, builder.Build());

            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='pdf' Type='FILE' ConnectionString='" + SecurityElement.Escape(pdf) + "'/>" +
                "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(PdfSource).AssemblyQualifiedName) + "'>" +
                "<Property Name='TableFind' Value='0'/><Connection Manager='pdf'/></Component></DataFlow></Package>", null);

            // Designing reads the table's header row into the output's columns.
            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var output = md.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
            Assert.Equal(new[] { "Name", "City", "Age" }, output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToArray());

            // Running it stops at the licence check.
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            // Behind the check: the data rows, without the header and the incomplete bottom row.
            var design = md.Instantiate();
            var source = (PdfSource)design.GetType().GetField("Component", Private).GetValue(design);
            design.AcquireConnections(null);
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, pipe.ComponentMetaDataCollection.New().InputCollection.New());
            var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
            source.PreExecute();
            source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
            var rows = new List<string>();
            for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                rows.Add(buffer[0] + "|" + buffer[1] + "|" + buffer[2]);
            Assert.Equal(new[] { "Ann Lee|Oslo|31", "Bob|New York|42" }, rows.ToArray());
        }

    }
}

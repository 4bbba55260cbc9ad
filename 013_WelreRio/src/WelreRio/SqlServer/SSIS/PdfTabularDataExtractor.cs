/*
 * Turns PDF files into lists of top-level tables and string cell rows, then picks one table to
 * read. LoadPdfFile builds a document model, and GetTablesFromPdf collects the tables that are not
 * nested inside other tables. LocateAndPrepareTableForReading passes those tables through
 * ProcessTables, which wraps them or merges them and sets the header flag on each. It then selects
 * a result by index, by a start regex, or by both. GetTableData and GetTableRowsValues give each
 * row's trimmed cell text.
 */
namespace WelreRio.SqlServer.SSIS
{
    using GemBox.Document;
    using GemBox.Document.Tables;
    using GemBox.Pdf;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal sealed class PdfTabularDataExtractor
    {
        static PdfTabularDataExtractor() => Utils.LicenseGemBox();

        public PdfTabularDataExtractor()
        {
        }

        internal static DocumentModel LoadPdfFile(string filePath, string password = null)
        {
            // Any failure of the direct load falls back to a GemBox.Pdf round trip: the file is
            // re-saved into memory with a table cross-reference and no encryption, so the second
            // load needs no password.
            try
            {
                return DocumentModel.Load(filePath, new GemBox.Document.PdfLoadOptions { Password = password });
            }
            catch
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    PdfDocument doc = password != null
                        ? PdfDocument.Load(filePath, new GemBox.Pdf.PdfLoadOptions { Password = password })
                        : PdfDocument.Load(filePath);
                    doc.SaveOptions.CrossReferenceType = PdfCrossReferenceType.Table;
                    doc.SaveOptions.Encryption = null;
                    doc.Save(stream);
                    stream.Position = 0;
                    return DocumentModel.Load(stream);
                }
            }
        }

        /// <summary>
        /// With index -1, a regex and three tables where only the second matches, the second table
        /// is returned. An index at or past the count throws, and so does the case where neither
        /// locator is given.
        /// </summary>
        public static PdfTable LocateAndPrepareTableForReading(
            List<Table> pdfTableList, bool mergeSpreadTables, bool useHeaderRows, int index, string tableStartRegex)
        {
            List<PdfTable> pdfTables = ProcessTables(pdfTableList, mergeSpreadTables, useHeaderRows);
            PdfTable pdfTable = null;
            if (index >= 0)
            {
                if (pdfTables.Count <= index)
                {
                    throw new Exception(string.Format(Res.PdfSource.TableIndexOutOfRange_2P, index, pdfTables.Count));
                }
                pdfTable = pdfTables[index];
            }
            if (!string.IsNullOrEmpty(tableStartRegex))
            {
                if (pdfTable != null)
                {
                    // When an index is given, the regex must match inside that table; other tables
                    // are not tried.
                    if (!pdfTable.SetCustomStart(tableStartRegex))
                    {
                        throw new Exception(Res.PdfSource.TableStartRegexMatchedNoRows);
                    }
                }
                else
                {
                    foreach (PdfTable table in pdfTables)
                    {
                        if (table.SetCustomStart(tableStartRegex))
                        {
                            pdfTable = table;
                            break;
                        }
                    }
                    if (pdfTable == null)
                    {
                        throw new Exception(Res.PdfSource.TableStartRegexMatchedNoRows);
                    }
                }
            }
            if (pdfTable == null)
            {
                throw new Exception(Res.PdfSource.TableLocatorSettingsNotSpecified);
            }
            return pdfTable;
        }

        /// <summary>
        /// Every resulting table gets the same header-row flag, whether or not the tables were
        /// merged.
        /// </summary>
        public static List<PdfTable> ProcessTables(List<Table> pdfTableList, bool mergeSpreadTables, bool useHeaderRows)
        {
            bool hasHeaderRows = useHeaderRows;
            List<PdfTable> list = !mergeSpreadTables
                ? pdfTableList.Select<Table, PdfTable>((Func<Table, PdfTable>)(t => new PdfTable(t))).ToList<PdfTable>()
                : MergeTables(pdfTableList);
            list.ForEach((Action<PdfTable>)(t => t.HasHeaderRow = hasHeaderRows));
            return list;
        }

        /// <summary>
        /// Only consecutive tables are merged, and only when the column count matches the current
        /// group. Column counts 3, 3, 5, 3 give three groups: [3,3], [5], [3]. Empty input gives an
        /// empty list.
        /// </summary>
        public static List<PdfTable> MergeTables(List<Table> pdfTableList)
        {
            List<PdfTable> list = new List<PdfTable>();
            PdfTable item = null;
            foreach (Table table in pdfTableList)
            {
                if (item == null)
                {
                    item = new PdfTable(table);
                    list.Add(item);
                    continue;
                }
                if (table.Columns.Count == item.ColumnsCount)
                {
                    item.AddNextTable(table);
                    continue;
                }
                item = new PdfTable(table);
                list.Add(item);
            }
            return list;
        }

        internal static List<Table> GetTablesFromPdf(DocumentModel model)
        {
            List<Table> list = new List<Table>();
            foreach (Section section in model.Sections)
            {
                // The recursive search also returns tables nested inside cells, so IsTopLevelTable
                // filters those out.
                foreach (Element child in ((Element)section).GetChildElements(true, ElementType.Table))
                {
                    if (IsTopLevelTable((Table)child))
                    {
                        list.Add((Table)child);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Walks every ancestor, not just the direct parent, so a table at any depth inside another
        /// table is excluded.
        /// </summary>
        private static bool IsTopLevelTable(Table thisTable)
        {
            for (Element parent = ((Element)thisTable).Parent; parent != null; parent = parent.Parent)
            {
                if (parent is Table)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one array per row, so rows with different cell counts give arrays of different
        /// lengths.
        /// </summary>
        internal static List<string[]> GetTableData(Table myTable)
        {
            List<string[]> list = new List<string[]>();
            foreach (TableRow tableRow in myTable.Rows)
            {
                list.Add(GetTableRowsValues(tableRow));
            }
            return list;
        }

        public static string[] GetTableRowsValues(TableRow row)
        {
            // A null row gives null rather than an empty array.
            if (row == null)
            {
                return null;
            }
            List<string> list = new List<string>();
            foreach (TableCell cell in row.Cells)
            {
                list.Add(((Element)cell).Content.ToString().Trim());
            }
            return list.ToArray();
        }
    }
}

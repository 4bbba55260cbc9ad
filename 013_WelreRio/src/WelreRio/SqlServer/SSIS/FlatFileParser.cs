using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Reads the start of the file of a flat file connection to guess its delimiters and to read
    /// the column names of its first row.
    /// </summary>
    internal sealed class FlatFileParser
    {
        const int SampleChars = 64 * 1024;
        const int SampleRows = 20;

        static readonly string[] RowDelimiters = { "\r\n", "\n", "\r" };
        static readonly string[] ColumnDelimiters = { ",", ";", "\t", "|" };

        public ConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// The row delimiter is the first of CRLF, LF, CR found in the file; the column delimiter
        /// is the candidate found in every sampled row the same number of times, most often.
        /// </summary>
        public void GuessDelimiters(out string columnDelimiter, out string rowDelimiter)
        {
            string sample = ReadSample();

            rowDelimiter = RowDelimiters.FirstOrDefault(d => sample.Contains(d)) ?? RowDelimiters[0];

            string[] rows = sample.Split(new[] { rowDelimiter }, StringSplitOptions.RemoveEmptyEntries);
            // The last row of the sample may be cut off.
            if (rows.Length > 1 && sample.Length >= SampleChars)
                rows = rows.Take(rows.Length - 1).ToArray();
            rows = rows.Take(SampleRows).ToArray();

            columnDelimiter = null;
            int best = 0;
            foreach (string candidate in ColumnDelimiters)
            {
                int[] counts = rows.Select(r => Count(r, candidate)).ToArray();
                if (counts.Length == 0 || counts[0] == 0 || counts.Any(c => c != counts[0]))
                    continue;
                if (counts[0] > best)
                {
                    best = counts[0];
                    columnDelimiter = candidate;
                }
            }

            if (columnDelimiter == null)
                columnDelimiter = ColumnDelimiters[0];
        }

        /// <summary>
        /// Splits the first row by the column delimiter; values enclosed in the text qualifier lose it.
        /// </summary>
        public string[] ParseFirstRowColumnsFromDelimitedFile(string rowDelimiter, string columnsDelimiter)
        {
            string sample = ReadSample();
            int end = string.IsNullOrEmpty(rowDelimiter) ? -1 : sample.IndexOf(rowDelimiter, StringComparison.Ordinal);
            string firstRow = end >= 0 ? sample.Substring(0, end) : sample;

            string qualifier = FlatFileConnectionManagerUtils.GetTextQualifier(ConnectionManager);
            var columns = new List<string>();
            foreach (string value in firstRow.Split(new[] { columnsDelimiter }, StringSplitOptions.None))
            {
                string column = value;
                if (!string.IsNullOrEmpty(qualifier) && column.Length >= 2 * qualifier.Length
                    && column.StartsWith(qualifier, StringComparison.Ordinal) && column.EndsWith(qualifier, StringComparison.Ordinal))
                    column = column.Substring(qualifier.Length, column.Length - 2 * qualifier.Length);
                columns.Add(column);
            }
            return columns.ToArray();
        }

        private string ReadSample()
        {
            string fileName = FlatFileConnectionManagerUtils.AcquireFirstConnection(ConnectionManager);
            Encoding encoding = FlatFileConnectionManagerUtils.GetEncoding(ConnectionManager);
            using (var reader = new StreamReader(fileName, encoding, true))
            {
                var chars = new char[SampleChars];
                int read = reader.ReadBlock(chars, 0, chars.Length);
                string sample = new string(chars, 0, read);

                // Header rows to skip are not column names.
                int skip = FlatFileConnectionManagerUtils.GetHeaderRowsToSkip(ConnectionManager);
                string headerDelimiter = FlatFileConnectionManagerUtils.GetHeaderRowDelimiter(ConnectionManager);
                for (int i = 0; i < skip && !string.IsNullOrEmpty(headerDelimiter); i++)
                {
                    int at = sample.IndexOf(headerDelimiter, StringComparison.Ordinal);
                    if (at < 0)
                        break;
                    sample = sample.Substring(at + headerDelimiter.Length);
                }
                return sample;
            }
        }

        private static int Count(string text, string value)
        {
            int count = 0;
            for (int at = text.IndexOf(value, StringComparison.Ordinal); at >= 0; at = text.IndexOf(value, at + value.Length, StringComparison.Ordinal))
                count++;
            return count;
        }
    }
}

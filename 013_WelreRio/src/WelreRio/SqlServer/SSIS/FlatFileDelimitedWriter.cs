using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    ///     Flatfile writer for the delimited format.
    /// </summary>
    internal sealed class FlatFileDelimitedWriter : FlatFileWriter
    {
        public FlatFileDelimitedWriter(
            FlatFileFastUtils fileFastUtils,
            Stream stream,
            List<ColumnMapping> columns)
            : base(fileFastUtils, stream, columns)
        {
        }

        /// <summary>
        ///     Writes the column names as the header.
        /// </summary>
        public override void WriteHeader()
        {
            // -1 when there are no columns: the loop and the last-column write are skipped, but
            // the row delimiter is still written.
            var last_column_index = m_columns.Count - 1;
            for (var i = 0; i < last_column_index; i++)
            {
                // Write column name.
                WriteObjectName(i);

                // Write column delimiter - remember last column does not use column delimiter.
                m_stream.Write(m_delimiters[i], 0, m_delimiters[i].Length);
            }

            // Write last column without trailing delimiter.
            if (last_column_index >= 0)
                WriteObjectName(last_column_index);

            // Write row delimiter.
            m_stream.Write(m_rowDelimiter, 0, m_rowDelimiter.Length);
        }

        /// <summary>
        ///     Write the row to the file.
        /// </summary>
        /// <param name="pipelineBuffer">buffer pointing at a particular row.</param>
        public override void WriteRow(PipelineBuffer pipelineBuffer, FlatFileColumnData flatFileColumnData, int columnMask)
        {
            int i;
            // The last column gets no column delimiter; only the row delimiter follows it.
            var last_column_index = m_columns.Count - 1;
            for (i = 0; i < last_column_index; i++)
            {
                // Get FlatFileColumnData with value.
                FlatFileColumnData column_data = _ReadData(pipelineBuffer, i, flatFileColumnData, columnMask);

                // Write value.
                WriteValue(column_data, m_textQualified[i]);

                // Write column delimiter.
                m_stream.Write(m_delimiters[i], 0, m_delimiters[i].Length);
            }

            // Get FlatFileColumnData with values for last column.  Last column does not have trailing delimiter.
            if (last_column_index >= 0)
            {
                FlatFileColumnData column_data = _ReadData(pipelineBuffer, last_column_index, flatFileColumnData,
                    columnMask);

                // Write value.
                WriteValue(column_data, m_textQualified[last_column_index]);
            }


            // Write row delimiter.
            m_stream.Write(m_rowDelimiter, 0, m_rowDelimiter.Length);
        }

        /// <summary>
        /// Column names are written without text qualification, even for text-qualified columns.
        /// </summary>
        private void WriteObjectName(int i)

        {
            string columnName = ((IDTSName100)m_columns[i]).Name;
            byte[] b_columnName = m_fileFastUtils.GetBytes(columnName);
            m_stream.Write(b_columnName, 0, b_columnName.Length);
        }

        /// <summary>
        ///     Translate FlatFileColumnData into a binary representation (if necessary) and write it to the stream.
        /// </summary>
        /// <param name="writeData">data (with length) stored with enough information to do a quick binary translation.</param>
        /// <param name="tq">whether the value is enclosed in the text qualifier.</param>
        private void WriteValue(FlatFileColumnData writeData, bool tq)
        {
            // Qualified values double each embedded qualifier before being wrapped in qualifiers;
            // for example, with qualifier " the value a"b becomes "a""b". They are then encoded as
            // a string rather than written as raw column bytes.
            if (tq)
            {
                var str = m_fileFastUtils.GetStringValue(writeData)
                    .Replace(m_textQualifier, m_textQualifier + m_textQualifier);
                var cTmp = m_textQualifier + str + m_textQualifier;
                var bTmp = m_fileFastUtils.GetBytes(cTmp);
                m_stream.Write(bTmp, 0, bTmp.Length);
            }
            else
            {
                _WriteFlatFileData(writeData);
            }
        }
    }
}

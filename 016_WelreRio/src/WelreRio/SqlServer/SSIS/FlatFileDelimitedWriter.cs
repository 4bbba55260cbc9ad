/*
 * Writes delimited flat-file output to a stream. The header of column names and each data row
 * follow the same layout: every column but the last is followed by its own delimiter bytes, and
 * the last column by the row delimiter. Row values are read through the base class, and columns
 * flagged in m_textQualified are wrapped in the text qualifier.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.IO;
    using System.Text;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using System.Collections.Generic;
    internal sealed class FlatFileDelimitedWriter : FlatFileWriter
    {
        public FlatFileDelimitedWriter(FlatFileFastUtils fileFastUtils, Stream stream, List<ColumnMapping> arrMapping) : base(fileFastUtils, stream, arrMapping)
        {
        }

        /// <summary>
        /// Column names are written without text qualification. With no columns iMax is -1, so only
        /// the row delimiter is written.
        /// </summary>
        public override void WriteHeader()
        {
            int iMax = m_columns.Count - 1;
            for (int i = 0; i < iMax; i++)       // loop through all columns except last
            {
                _WriteColumnName(i);
                m_stream.Write(m_delimiters[i], 0, m_delimiters[i].Length);
            }
            if (iMax >= 0)
            {
                _WriteColumnName(iMax);    // last column
            }
            m_stream.Write(m_rowDelimiter, 0, m_rowDelimiter.Length);
        }

        /// <summary>
        /// Same layout as WriteHeader, but each value is read with _ReadData for row iRow and
        /// written qualified or raw according to that column's flag.
        /// </summary>
        public override void WriteRow(PipelineBuffer buffer, FlatFileColumnData columnData, int iRow)
        {
            int iMax = m_columns.Count - 1;
            for (int iCol = 0; iCol < iMax; iCol++)
            {
                FlatFileColumnData data = _ReadData(buffer, iCol, columnData, iRow);
                _WriteTextQualifiedData(data, m_textQualified[iCol]);
                m_stream.Write(m_delimiters[iCol], 0, m_delimiters[iCol].Length);
            }
            if (iMax >= 0)          // last column
            {
                FlatFileColumnData data = _ReadData(buffer, iMax, columnData, iRow);
                _WriteTextQualifiedData(data, m_textQualified[iMax]);
            }
            m_stream.Write(m_rowDelimiter, 0, m_rowDelimiter.Length);
        }
        private void _WriteColumnName(int iCol)
        {
            string sColumnName = ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100)(object)m_columns[iCol]).Name;
            byte[] bName = m_fileFastUtils.GetBytes(sColumnName);
            m_stream.Write(bName, 0, bName.Length);
        }
        /// <summary>
        /// Doubles every qualifier inside the value and then wraps the value in the qualifier, so
        /// with qualifier " the value a"b is written as "a""b". Unqualified data goes through the
        /// base class writer unchanged.
        /// </summary>
        private void _WriteTextQualifiedData(/*[in]*/ FlatFileColumnData data, bool isTextQualified)
        {
            if (isTextQualified)
            {
                string column = m_fileFastUtils.GetStringValue(data).Replace(m_textQualifier, m_textQualifier + m_textQualifier);
                string s = m_textQualifier + column + m_textQualifier;
                byte[] bytes = m_fileFastUtils.GetBytes(s);
                m_stream.Write(bytes, 0, bytes.Length);
            }
            else
            {
                _WriteFlatFileData(data);
            }
        }

    }
}

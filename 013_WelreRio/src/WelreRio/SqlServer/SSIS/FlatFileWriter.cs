using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Base of the flat file writers (delimited, fixed width, ragged right): holds the file format
    /// of the connection, reads a row's column values and writes their bytes to the stream it owns.
    /// </summary>
    internal abstract unsafe class FlatFileWriter : IDisposable
    {
        protected readonly FlatFileFastUtils m_fileFastUtils;
        protected readonly Stream m_stream;
        protected readonly List<ColumnMapping> m_mappings;
        protected readonly List<IDTSConnectionManagerFlatFileColumn100> m_columns = new List<IDTSConnectionManagerFlatFileColumn100>();
        protected readonly byte[][] m_delimiters;
        protected readonly byte[] m_rowDelimiter;
        protected readonly bool[] m_textQualified;
        protected readonly string m_textQualifier;

        private IntPtr* m_columnDataPointers;
        private DTP_BUFFCOL* m_columnDescriptors;

        protected FlatFileWriter(FlatFileFastUtils fileFastUtils, Stream stream, List<ColumnMapping> columns)
        {
            m_fileFastUtils = fileFastUtils;
            m_stream = stream;
            m_mappings = columns;

            IDTSConnectionManagerFlatFileColumns100 fileColumns = fileFastUtils.FileColumns;
            for (int i = 0; i < fileColumns.Count; i++)
                m_columns.Add(fileColumns[i]);

            m_delimiters = fileFastUtils.Delimiters;
            m_rowDelimiter = fileFastUtils.RowDelimiter;
            m_textQualified = fileFastUtils.TextQualified;
            m_textQualifier = fileFastUtils.TextQualifier;
        }

        public abstract void WriteHeader();

        public abstract void WriteRow(PipelineBuffer buffer, FlatFileColumnData data, int column);

        /// <summary>
        /// The buffer's row pointers and column descriptors, read again for every buffer.
        /// </summary>
        public void SetPointers(IntPtr* columnDataPointers, DTP_BUFFCOL* columnDescriptors)
        {
            m_columnDataPointers = columnDataPointers;
            m_columnDescriptors = columnDescriptors;
        }

        /// <summary>
        /// Reads the value of file column i of the current row into data (reused for every column).
        /// </summary>
        protected FlatFileColumnData _ReadData(PipelineBuffer buffer, int i, FlatFileColumnData data, int column)
        {
            data.GetBufferValue(buffer, i < m_mappings.Count ? m_mappings[i] : null, m_columnDataPointers, m_columnDescriptors);
            return data;
        }

        protected void _WriteFlatFileData(FlatFileColumnData data)
        {
            switch (data.Mode)
            {
                case FlatFileColumnMode.String:
                    byte[] bytes = m_fileFastUtils.GetBytes(data.StringValue);
                    m_stream.Write(bytes, 0, bytes.Length);
                    break;
                case FlatFileColumnMode.Byte:
                    m_stream.Write(data.ByteValue, 0, data.ByteValue.Length);
                    break;
                case FlatFileColumnMode.ByteCopy:
                    m_stream.Write(data.ByteCopyValue, 0, data.ByteCopyLength);
                    break;
            }
        }

        /// <summary>
        /// Writes the value padded with spaces to the column's width (in characters).
        /// </summary>
        protected void _WriteFixedValue(FlatFileColumnData data, IDTSConnectionManagerFlatFileColumn100 column)
        {
            string value = m_fileFastUtils.GetStringValue(data);
            byte[] bytes = m_fileFastUtils.GetBytes(value.PadRight(column.ColumnWidth));
            m_stream.Write(bytes, 0, bytes.Length);
        }

        public void Flush()
        {
            m_stream.Flush();
        }

        public void Dispose()
        {
            m_stream.Dispose();
        }
    }
}

/*
 * Writes ragged-right flat file rows to a stream: every column but the last is written at its
 * fixed width, while the last is written unpadded and followed by the row delimiter. WriteHeader
 * lays out column names the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    sealed class FlatFileRaggedWriter : FlatFileWriter
    {
        public FlatFileRaggedWriter(FlatFileFastUtils fileFastUtils, Stream stream, List<ColumnMapping> columns) :
            base(fileFastUtils, stream, columns)
        {
        }

        public override void WriteHeader()
        {
            // With no columns max is -1, so both the loop and the last-column write are skipped
            // and only the row delimiter is written.
            int max = m_columns.Count - 1;
            for (int i = 0; i < max; i++)
                _WriteHeaderFiledName(i, true);
            if (max >= 0)
                _WriteHeaderFiledName(max, false);
            m_stream.Write(m_rowDelimiter, 0, m_rowDelimiter.Length);
        }

        public override void WriteRow(PipelineBuffer buffer, FlatFileColumnData templateData, int nColumns)
        {
            int max = m_columns.Count - 1;
            for (int i = 0; i < max; i++)
            {
                var data = _ReadData(buffer, i, templateData, nColumns);
                _WriteFixedValue(data, m_columns[i]);
            }
            if (max >= 0)
            {
                var data = _ReadData(buffer, max, templateData, nColumns);
                // The last column goes through the unpadded writer, so its width varies per row;
                // with three columns, indexes 0 and 1 are fixed and 2 is ragged.
                _WriteFlatFileData(data);
            }
            m_stream.Write(m_rowDelimiter, 0, m_rowDelimiter.Length);
        }

        void _WriteHeaderFiledName(int i, bool isFixedWidth)
        {
            IDTSConnectionManagerFlatFileColumn100 c = m_columns[i];
            var max = c.ColumnWidth;
            var title = ((IDTSName100)c).Name;
            if (isFixedWidth)
            {
                // A name wider than its column would shift every later column, so it throws
                // instead of padding.
                if (title.Length > max)
                {
                    throw new Exception(string.Format(Res.FlatFileDestination.LongerColumnName_1P, title));
                }
                title = title.PadRight(max);
            }
            var bytes = m_fileFastUtils.GetBytes(title);
            m_stream.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using Microsoft.SqlServer.Dts.Pipeline;
	using System;
	using System.Collections.Generic;
	using System.IO;
	
	/// <summary>
	/// A flat file writer for Fixed Width format files.
	/// </summary>
	internal sealed class FlatFileFixedWriter : FlatFileWriter
	{
		/// <summary>
		/// Creates a fixed width file writer.
		/// </summary>
		/// <param name="fileFastUtils">The file utility functions.</param>
		/// <param name="stream">The output stream.</param>
		/// <param name="columns">The ordered list of column mappings.</param>
		public FlatFileFixedWriter(FlatFileFastUtils fileFastUtils, Stream stream, List<ColumnMapping> columns)
			: base(fileFastUtils, stream, columns)
		{
		}
		/// <summary>
		/// Writes the column names in the header row.
		/// </summary>
		public override void WriteHeader()
		{
			for (int i = 0; i < m_columns.Count; ++i)
				_WriteFixedColumnName(i);
		}
		/// <summary>
		/// Writes the current row of data.
		/// </summary>
		/// <param name="buffer">The pipeline buffer.</param>
		/// <param name="objFFCD">The FlatFileColumnData object.</param>
		/// <param name="row">The current row index.</param>
		public override void WriteRow(PipelineBuffer buffer, FlatFileColumnData objFFCD, int row)
		{
			for (int i = 0; i < m_columns.Count; ++i)
			{
				FlatFileColumnData fc = _ReadData(buffer, i, objFFCD, row);
				_WriteFixedValue(fc, m_columns[i]);
			}
		}
		private void _WriteFixedColumnName(int pos)
		{
			IDTSConnectionManagerFlatFileColumn100 fc = m_columns[pos];
			int width = fc.ColumnWidth;
			// PadRight only lengthens a name, so a name longer than the width stays long and is
			// rejected below.
			string name = ((IDTSName100)fc).Name.PadRight(width);
			if (name.Length > width)
				throw new Exception(string.Format(Res.FlatFileDestination.LongerColumnName_1P, name));
			// The width counts characters; in a multi-byte encoding the number of bytes written
			// can be larger than the width.
			byte[] b = m_fileFastUtils.GetBytes(name);
			m_stream.Write(b, 0, b.Length);
		}
	}
}

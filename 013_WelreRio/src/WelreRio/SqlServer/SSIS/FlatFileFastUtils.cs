namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// Flat file utility functions to use with the Flat File Fast Destination Adapter.
	/// </summary>
	internal sealed class FlatFileFastUtils
	{
		private readonly ConnectionManager m_connectionManager;
		private readonly string m_format;
		private readonly bool m_isDelimited;
		private readonly bool m_isFixedWidth;
		private readonly bool m_isRaggedRight;
		private readonly int m_codePage;
		private readonly Encoding m_encoding;
		private readonly bool m_useBinaryFormat;
		private readonly bool m_isUnicode;
		private readonly int m_localeId;
		private readonly CultureInfo m_culture;
		private readonly byte[][] m_columnDelimiters;
		private readonly byte[] m_rowDelimiter;
		private readonly byte[] m_quoteBytes;
		private readonly byte[] m_headerRowDelimiter;
		private readonly int[] m_columnWidths;
		private readonly byte m_decimalSeparator;
		private readonly IDTSConnectionManagerFlatFileColumns100 m_columns;
		private readonly int m_columnCount;
		private readonly bool[] m_textQualified;
		private readonly string m_textQualifier;
		private readonly int m_headerRowsToSkip;
		private readonly int m_dataRowsToSkip;
		private readonly bool m_alwaysCheckForRowDelimiters;
		/// <summary>
		/// Creates a new FlatFileFastUtils object for the specified flat file connection manager.
		/// </summary>
		/// <param name="connectionManager">The flat file connection manager.</param>
		public FlatFileFastUtils(ConnectionManager connectionManager)
		{
			m_connectionManager = connectionManager;
			m_format = FlatFileConnectionManagerUtils.GetFormat(connectionManager);
			m_isDelimited = (m_format == ControlsSR.FormatDelimited);
			m_isFixedWidth = (m_format == ControlsSR.FormatFixedWidth);
			m_isRaggedRight = (m_format == ControlsSR.FormatRaggedRight);

			m_codePage = FlatFileConnectionManagerUtils.GetCodePage(connectionManager);
			m_encoding = FlatFileConnectionManagerUtils.GetEncoding(connectionManager);
			m_isUnicode = FlatFileConnectionManagerUtils.GetUnicode(connectionManager);
			m_useBinaryFormat = IsAsciiCYGRK(m_encoding);
			m_localeId = FlatFileConnectionManagerUtils.GetLocaleID(connectionManager);
			m_culture = CultureInfo.GetCultureInfo(m_localeId);

			m_columns = FlatFileConnectionManagerUtils.GetColumns(connectionManager);
			m_columnCount = m_columns.Count;
			if (m_isDelimited)
			{
				string[] delims = FlatFileConnectionManagerUtils.GetColumnDelimiters(connectionManager);
				// One delimiter sits between each pair of columns, so the array holds one fewer
				// entry than there are columns; a column count of zero makes this size negative
				// and throws.
				m_columnDelimiters = new byte[m_columnCount - 1][];
				for (int i = 0; i < delims.Length; ++i)
					m_columnDelimiters[i] = GetBytes(delims[i]);
				string tq = FlatFileConnectionManagerUtils.GetTextQualifier(connectionManager);
				// The comparison ignores case, so any spelling of the none qualifier leaves the
				// qualifier and quote bytes null.
				if (!string.Equals(tq, ControlsSR.NoneQualifier, System.StringComparison.OrdinalIgnoreCase))
				{
					m_textQualifier = tq;
					m_quoteBytes = GetBytes(tq);
				}
			}
			else
			{
				m_columnWidths = FlatFileConnectionManagerUtils.GetColumnCharacterWidths(connectionManager);
				// For ragged right the last column's delimiter ends the row, but the row delimiter
				// computed below always replaces this value.
				if (m_isRaggedRight)
					m_rowDelimiter = GetBytes(m_columns[m_columnCount - 1].ColumnDelimiter);
			}
			string rd = FlatFileConnectionManagerUtils.GetRowDelimiter(connectionManager);
			// An empty row delimiter falls back to the last column's delimiter, which requires at
			// least one column.
			if (string.IsNullOrEmpty(rd))
				rd = m_columns[m_columnCount - 1].ColumnDelimiter;
			rd = FlatFileConnectionManagerUtils.DelimiterToValue(rd);
			m_rowDelimiter = GetBytes(rd);
			m_textQualified = new bool[m_columnCount];
			// Columns count as text qualified only when a qualifier is set; otherwise every entry
			// stays false.
			if (m_textQualifier != null)
				for (int i = 0; i < m_columnCount; i++)
					m_textQualified[i] = m_columns[i].TextQualified;
			m_headerRowDelimiter = GetBytes(FlatFileConnectionManagerUtils.GetHeaderRowDelimiter(connectionManager));
			// With no separate header row delimiter, the header rows end with the data row
			// delimiter.
			if (m_headerRowDelimiter.Length == 0)
				m_headerRowDelimiter = m_rowDelimiter;
			// The default separator is the ASCII period, used when the culture's separator cannot
			// be stored in one byte.
			m_decimalSeparator = 46;
			if (m_useBinaryFormat)
			{
				// When the encoding writes ASCII letters as single matching bytes, the separator
				// is taken as its first encoded byte.
				m_decimalSeparator = GetBytes(m_culture.NumberFormat.NumberDecimalSeparator)[0];
			}
			else
			{
				string numberDecimalSeparator = m_culture.NumberFormat.NumberDecimalSeparator;
				// In other encodings only a first character whose code fits in a byte is used;
				// wider characters keep the period.
				if (numberDecimalSeparator.Length > 0 && numberDecimalSeparator[0] <= 255)
					m_decimalSeparator = (byte)numberDecimalSeparator[0];
			}

			m_headerRowsToSkip = FlatFileConnectionManagerUtils.GetHeaderRowsToSkip(connectionManager);
			m_dataRowsToSkip = FlatFileConnectionManagerUtils.GetDataRowsToSkip(connectionManager);
			if (FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(connectionManager))
				++m_dataRowsToSkip;
			m_alwaysCheckForRowDelimiters = FlatFileConnectionManagerUtils.GetAlwaysCheckForRowDelimiters(connectionManager);
		}
		/// <summary>
		/// The encoding is treated as ASCII compatible only when each sample letter becomes exactly
		/// one byte equal to its character code; a multi-byte or remapped encoding fails either
		/// check.
		/// </summary>
		private static bool IsAsciiCYGRK(Encoding encoding)
		{
			byte[] cygrk_bytes = encoding.GetBytes("CYGRK");
			if (cygrk_bytes.Length != "CYGRK".Length)
				return false;
			for (int i = 0; i < cygrk_bytes.Length; ++i)
				if (cygrk_bytes[i] != (byte) "CYGRK"[i])
					return false;
			return true;
		}
		/// <summary>
		/// Returns the bytes from the specified string using the file's encoding.
		/// </summary>
		/// <param name="s">The string.</param>
		/// <returns>The bytes from the string.</returns>
		public byte[] GetBytes(string s)
		{
			// Null and empty strings give an empty array, so callers can test the length instead
			// of checking for null.
			if (string.IsNullOrEmpty(s))
				return new byte[0];
			return m_encoding.GetBytes(s);
		}

		/// <summary>
		/// Return the string representation of the data.
		/// </summary>
		/// <param name="fc">The column data</param>
		/// <returns>The string.</returns>
		public string GetStringValue(FlatFileColumnData fc)
		{
			// An unrecognized mode gives an empty string.
			string s = string.Empty;
			if (fc.Mode == FlatFileColumnMode.String)
				s = fc.StringValue;
			else if (fc.Mode == FlatFileColumnMode.Byte)
				s = m_encoding.GetString(fc.ByteValue);
			else if (fc.Mode == FlatFileColumnMode.ByteCopy)
				s = m_encoding.GetString(fc.ByteCopyValue, 0, fc.ByteCopyLength);
			return s;
		}

		/// <summary>
		/// The list of columns.
		/// </summary>
		public IDTSConnectionManagerFlatFileColumns100 FileColumns
		{
			get { return m_columns; }
		}
		/// <summary>
		/// The number of columns.
		/// </summary>
		public int FileColumnCount
		{
			get { return m_columnCount; }
		}
		/// <summary>
		/// Whether the encoding is ASCII compatible.
		/// </summary>
		public bool AsciiCompatibleEncoding
		{
			get { return m_useBinaryFormat; }
		}
		/// <summary>
		/// The file format.
		/// </summary>
		public string Format
		{
			get { return m_format; }
		}
		/// <summary>
		/// True if the format is Fixed Width.
		/// </summary>
		public bool IsFixedWidth
		{
			get { return m_isFixedWidth; }
		}
		/// <summary>
		/// True if the format is Ragged Right.
		/// </summary>
		public bool IsRaggedRight
		{
			get { return m_isRaggedRight; }
		}
		/// <summary>
		/// The column widths in characters.
		/// </summary>
		public int[] ColumnWidths
		{
			get { return m_columnWidths; }
		}
		/// <summary>
		/// Array of byte arrays for each column delimiter.
		/// </summary>
		public byte[][] Delimiters
		{
			get { return m_columnDelimiters; }
		}
		/// <summary>
		/// The row delimiter byte array.
		/// </summary>
		public byte[] RowDelimiter
		{
			get { return m_rowDelimiter; }
		}
		/// <summary>
		/// The text qualifier byte array.
		/// </summary>
		public byte[] QuoteBytes
		{
			get { return m_quoteBytes; }
		}
		/// <summary>
		/// An array of boolean that indicates whether the ith column is text qualified.
		/// </summary>
		public bool[] TextQualified
		{
			get { return m_textQualified; }
		}
		/// <summary>
		/// The text qualifier.
		/// </summary>
		public string TextQualifier
		{
			get { return m_textQualifier; }
		}
		/// <summary>
		/// The decimal separator character byte.
		/// </summary>
		public byte DecimalSeparator
		{
			get { return m_decimalSeparator; }
		}
		/// <summary>
		/// Whether to always check for row delimiters.
		/// </summary>
		public bool AlwaysCheckForRowDelimiters
		{
			get { return m_alwaysCheckForRowDelimiters; }
		}
		/// <summary>
		/// The number of rows to skip at the beginning of the file.
		/// </summary>
		public int HeaderRowsToSkip
		{
			get { return m_headerRowsToSkip; }
		}
		/// <summary>
		/// The number of data rows to skip.
		/// </summary>
		public int DataRowsToSkip
		{
			get { return m_dataRowsToSkip; }
		}
		/// <summary>
		/// The byte array for the header row delimiter.
		/// </summary>
		public byte[] HeaderRowDelimiter
		{
			get { return m_headerRowDelimiter; }
		}
		/// <summary>
		/// The file encoding.
		/// </summary>
		public Encoding Encoding
		{
			get { return m_encoding; }
		}
		/// <summary>
		/// Whether the connection manager is unicode native, not neccessarily the encoding.
		/// </summary>
		public bool IsUnicode
		{
			get { return m_isUnicode; }
		}
		/// <summary>
		/// The CultureInfo of the locale id.
		/// </summary>
		public CultureInfo Culture
		{
			get { return m_culture; }
		}
		/// <summary>
		/// The code page of the file.
		/// </summary>
		public int CodePage
		{
			get { return m_codePage; }
		}
	}
}

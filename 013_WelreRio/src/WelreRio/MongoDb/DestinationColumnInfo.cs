/*
 * Describes one destination column: its buffer index, SSIS data type, BSON type text, and a column
 * name split on a fixed separator into the nested document names it maps to. CompareTo sorts by
 * nesting depth and then by name, and like NestingLevelsDepth it needs ColumnName to be set.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.MongoDb
{
	[System.Diagnostics.DebuggerDisplay("{m_columnName}")]
	public class DestinationColumnInfo : System.IComparable
	{
		private string m_columnName;

		private string[] m_docNames;

		private int m_bufferColumnIndex;

		private DataType m_dataType;

		private string m_bsonType;

		public DestinationColumnInfo()
		{
		}

		public int BufferColumnIndex
		{
			get
			{
				return m_bufferColumnIndex;
			}
			set
			{
				m_bufferColumnIndex = value;
			}
		}

		public string[] DocNames
		{
			get
			{
				return m_docNames;
			}
		}

		public DataType DataType
		{
			get
			{
				return m_dataType;
			}
			set
			{
				m_dataType = value;
			}
		}

		public string BsonType
		{
			get
			{
				return m_bsonType;
			}
			set
			{
				m_bsonType = value;
			}
		}

		public int NestingLevelsDepth
		{
			get
			{
				// Number of name segments, so a name without a separator gives 1; reading it
				// before ColumnName is set throws.
				return m_docNames.Length;
			}
		}

		public string ColumnName
		{
			get
			{
				return m_columnName;
			}
			set
			{
				m_columnName = value;
				// Each character of the separator text is a split point; a null name throws here.
				m_docNames = value.Split(af.S.A.bme(-516170093).ToCharArray());
			}
		}

		public override string ToString()
		{
			return System.Convert.ToString(BufferColumnIndex) + af.S.A.bme(-516170088) + ColumnName + af.S.A.bme(-516170088) + DataType;
		}

		public int CompareTo(object obj)
		{
			// Depth is the length removed when the separator text is deleted from the name. Names
			// with fewer separators sort first, and equal depths fall back to culture-sensitive
			// string order. obj must be a DestinationColumnInfo whose ColumnName is set.
			DestinationColumnInfo destinationColumnInfo = (DestinationColumnInfo)obj;
			int length = destinationColumnInfo.ColumnName.Length;
			int otherDepth = length - destinationColumnInfo.ColumnName.Replace(af.S.A.bme(-516170093), string.Empty).Length;
			length = ColumnName.Length;
			int depth = length - ColumnName.Replace(af.S.A.bme(-516170093), string.Empty).Length;
			if (otherDepth > depth)
			{
				return -1;
			}
			if (depth > otherDepth)
			{
				return 1;
			}
			return ColumnName.CompareTo(destinationColumnInfo.ColumnName);
		}
	}
}

/*
 * Describes one destination column: its buffer index, data type, BSON type, and its name split
 * into nested document segments. CompareTo orders columns by nesting depth, shallowest first, and
 * then by name, so that sorting a list of these places parent levels before deeper ones.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.MongoDb
{
    /// <summary>
    /// Column information we need for the buffer for smart way for debatching
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{m_columnName}")]
    public class DestinationColumnInfo : System.IComparable
    {
        private string m_columnName;
        /// <summary>
        /// Filled only by the ColumnName setter, so DocNames and NestingLevelsDepth are null or
        /// throw until a name has been set.
        /// </summary>
        private string[] m_docNames;
        private int m_bufferColumnIndex;
        private DataType m_dataType;
        private string m_bsonType;

        public DestinationColumnInfo() { }
        public int BufferColumnIndex { get => m_bufferColumnIndex; set => m_bufferColumnIndex = value; }
        public string[] DocNames => m_docNames;
        public DataType DataType { get => m_dataType; set => m_dataType = value; }
        public string BsonType { get => m_bsonType; set => m_bsonType = value; }

        /// <summary>
        /// Counts name segments, not separators, so a top-level column has depth 1.
        /// </summary>
        public int NestingLevelsDepth { get => m_docNames.Length; }

        public string ColumnName
        {
            get => m_columnName;
            set
            {
                m_columnName = value;
                // Splitting on ToCharArray() treats every character of the separator as a split
                // point, not the separator string as a whole.
                m_docNames = value.Split(App.DOCUMENT_SEPARATOR.ToCharArray());
            }
        }

        public override string ToString()
        {
            return $"{BufferColumnIndex}@{ColumnName}@{DataType}";
        }

        /// <summary>
        /// Compare column info for proper sorting
        /// </summary>
        public int CompareTo(object obj)
        {
            // Throws InvalidCastException when obj is not a DestinationColumnInfo.
            DestinationColumnInfo obj2 = (DestinationColumnInfo)obj;

            // Counts separators as the number of characters removed by Replace. For example, with
            // a one-character separator S, "aSbSc" counts 2 and "x" counts 0, so "x" sorts first.
            int compareNestingLevels = obj2.ColumnName.Length - obj2.ColumnName.Replace(App.DOCUMENT_SEPARATOR, string.Empty).Length;
            int thisNestingLevels = this.ColumnName.Length - this.ColumnName.Replace(App.DOCUMENT_SEPARATOR, string.Empty).Length;
            //compare nesting levels to get the lower nesting level first
            if (compareNestingLevels > thisNestingLevels)
                return -1;
            if (thisNestingLevels > compareNestingLevels)
                return 1;

            // Columns at equal depth are ordered by string.CompareTo, which uses the current
            // culture.
            return this.ColumnName.CompareTo(obj2.ColumnName);
        }
    }
}

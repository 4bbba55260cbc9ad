// Stand-in for the ADO recordset (ADODB COM interop, not served): the rows of a DataTable walked with a cursor.
using System.Collections;
using System.Data;

namespace ADODB
{
    public enum ObjectStateEnum
    {
        adStateClosed = 0,
        adStateOpen = 1,
    }

    public interface _Recordset
    {
        Fields Fields { get; }
        bool BOF { get; }
        bool EOF { get; }
        int State { get; }
        object Filter { get; set; }
        void MoveFirst();
        void MoveNext();
    }

    public class Recordset : _Recordset
    {
        private readonly DataTable table;
        private DataRow[] rows;
        private object filter = string.Empty;
        private int position;

        public Recordset() : this(new DataTable()) { }

        public Recordset(DataTable table)
        {
            this.table = table;
            rows = table.Select();
            Fields = new Fields(this);
        }

        internal DataTable Table { get { return table; } }
        internal DataRow Row { get { return rows[position]; } }

        public Fields Fields { get; }
        public bool BOF { get { return rows.Length == 0 || position < 0; } }
        public bool EOF { get { return position >= rows.Length; } }
        public int State { get { return (int)ObjectStateEnum.adStateOpen; } }

        /// <summary>A filter text (DataTable.Select syntax) limits the rows; an empty one shows them all. Setting it moves to the first row.</summary>
        public object Filter
        {
            get { return filter; }
            set
            {
                filter = value ?? string.Empty;
                string text = filter as string;
                rows = string.IsNullOrEmpty(text) ? table.Select() : table.Select(text);
                position = 0;
            }
        }

        public void MoveFirst() { position = 0; }
        public void MoveNext() { position++; }
    }

    public class Fields : IEnumerable
    {
        private readonly Recordset recordset;

        internal Fields(Recordset recordset) { this.recordset = recordset; }

        public int Count { get { return recordset.Table.Columns.Count; } }

        public Field this[object index]
        {
            get
            {
                DataColumn column = index is string name ? recordset.Table.Columns[name] : recordset.Table.Columns[System.Convert.ToInt32(index)];
                return new Field(recordset, column);
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (DataColumn column in recordset.Table.Columns)
                yield return new Field(recordset, column);
        }
    }

    public class Field
    {
        private readonly Recordset recordset;
        private readonly DataColumn column;

        internal Field(Recordset recordset, DataColumn column) { this.recordset = recordset; this.column = column; }

        public string Name { get { return column.ColumnName; } }
        public object Value { get { return recordset.Row[column]; } }
    }
}

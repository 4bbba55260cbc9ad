// Stand-in for the ADO recordset (ADODB COM interop, not served): rows of a DataTable walked with a cursor.
using System.Collections;
using System.Data;

namespace ADODB
{
    public class Recordset
    {
        private readonly DataTable table;
        private int position;

        public Recordset() : this(new DataTable()) { }

        public Recordset(DataTable table)
        {
            this.table = table;
            Fields = new Fields(this);
        }

        internal DataTable Table { get { return table; } }
        internal int Position { get { return position; } }

        public Fields Fields { get; }
        public bool BOF { get { return table.Rows.Count == 0 || position < 0; } }
        public bool EOF { get { return position >= table.Rows.Count; } }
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
        public object Value { get { return recordset.Table.Rows[recordset.Position][column]; } }
    }
}

// Stand-in for Excel's interop types: an in-memory application with workbooks, worksheets and cell ranges.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public bool DisplayAlerts { get; set; } = true;
        public bool Interactive { get; set; } = true;
        public bool ScreenUpdating { get; set; } = true;
        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }
        public object ActiveSheet { get { return ActiveWorkbook?.ActiveSheet; } }
        public Sheets Worksheets { get { return ActiveWorkbook?.Worksheets; } }

        /// <summary>The selected cell of the active sheet (A1 unless the host selects another).</summary>
        public Range ActiveCell
        {
            get
            {
                Worksheet sheet = (Worksheet)ActiveSheet;
                return sheet == null ? null : new Range(sheet, sheet.SelectedRow, sheet.SelectedColumn, 1, 1);
            }
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly Application _application;
        private readonly List<Workbook> _items = new List<Workbook>();

        internal Workbooks(Application application)
        {
            _application = application;
        }

        public int Count { get { return _items.Count; } }

        /// <summary>Adds a workbook with one empty sheet and makes it the active one.</summary>
        public Workbook Add(object template = null)
        {
            Workbook workbook = new Workbook(_application);
            _items.Add(workbook);
            _application.ActiveWorkbook = workbook;
            return workbook;
        }

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class Workbook
    {
        internal Workbook(Application application)
        {
            Application = application;
            Worksheets = new Sheets(this);
            Worksheets.Add();
        }

        public Application Application { get; }
        public Sheets Worksheets { get; }
        public object ActiveSheet { get; internal set; }
    }

    public class Sheets : IEnumerable
    {
        private readonly Workbook _workbook;
        private readonly List<Worksheet> _items = new List<Worksheet>();

        internal Sheets(Workbook workbook)
        {
            _workbook = workbook;
        }

        public int Count { get { return _items.Count; } }

        /// <summary>A sheet by its 1-based position or by its name.</summary>
        public object this[object index]
        {
            get
            {
                if (index is string)
                    return _items.Find(s => string.Equals(s.Name, (string)index, StringComparison.OrdinalIgnoreCase));
                return _items[Convert.ToInt32(index) - 1];
            }
        }

        /// <summary>Adds a sheet named SheetN and makes it the active one.</summary>
        public object Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            Worksheet sheet = new Worksheet(_workbook, "Sheet" + (_items.Count + 1));
            _items.Add(sheet);
            _workbook.ActiveSheet = sheet;
            return sheet;
        }

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class Worksheet
    {
        internal readonly Dictionary<long, object> Values = new Dictionary<long, object>();
        internal readonly Dictionary<long, object> Formats = new Dictionary<long, object>();

        internal Worksheet(Workbook workbook, string name)
        {
            Parent = workbook;
            Name = name;
            Cells = new Range(this, 1, 1, 1048576, 16384);
        }

        public Workbook Parent { get; }
        public string Name { get; set; }
        public Range Cells { get; }
        internal int SelectedRow { get; set; } = 1;
        internal int SelectedColumn { get; set; } = 1;

        /// <summary>The range from the first to the last used row and column (A1 when the sheet is empty).</summary>
        public Range UsedRange
        {
            get
            {
                if (Values.Count == 0)
                    return new Range(this, 1, 1, 1, 1);
                int top = int.MaxValue, left = int.MaxValue, bottom = 0, right = 0;
                foreach (long key in Values.Keys)
                {
                    int row = (int)(key >> 20), column = (int)(key & 0xFFFFF);
                    top = Math.Min(top, row); left = Math.Min(left, column);
                    bottom = Math.Max(bottom, row); right = Math.Max(right, column);
                }
                return new Range(this, top, left, bottom - top + 1, right - left + 1);
            }
        }

        /// <summary>Makes the given cell the active cell.</summary>
        public void Select(int row, int column)
        {
            SelectedRow = row;
            SelectedColumn = column;
        }

        internal static long Key(int row, int column) { return ((long)row << 20) | (uint)column; }
    }

    public class Range : IEnumerable
    {
        private readonly Worksheet _sheet;
        private readonly int _rows;
        private readonly int _columns;

        internal Range(Worksheet sheet, int row, int column, int rows, int columns)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            _rows = rows;
            _columns = columns;
        }

        public Worksheet Worksheet { get { return _sheet; } }
        public int Row { get; }
        public int Column { get; }
        public int Count { get { return _rows * _columns; } }
        public Range Rows { get { return new Range(_sheet, Row, Column, _rows, 1); } }
        public Range Columns { get { return new Range(_sheet, Row, Column, 1, _columns); } }
        public Range Cells { get { return this; } }

        /// <summary>The cell at a 1-based row and column inside this range.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(_sheet, Row + Convert.ToInt32(RowIndex) - 1, Column + Convert.ToInt32(ColumnIndex) - 1, 1, 1); }
        }

        /// <summary>The value of the range's first cell; null when empty.</summary>
        public object Value2
        {
            get
            {
                object value;
                return _sheet.Values.TryGetValue(Worksheet.Key(Row, Column), out value) ? value : null;
            }
            set
            {
                for (int r = 0; r < _rows; r++)
                    for (int c = 0; c < _columns; c++)
                    {
                        long key = Worksheet.Key(Row + r, Column + c);
                        if (value == null || (value is string && ((string)value).Length == 0))
                            _sheet.Values.Remove(key);
                        else
                            _sheet.Values[key] = value is DateTime ? (object)((DateTime)value).ToOADate() : value;
                    }
            }
        }

        public object NumberFormat
        {
            get
            {
                object format;
                return _sheet.Formats.TryGetValue(Worksheet.Key(Row, Column), out format) ? format : "General";
            }
            set
            {
                for (int r = 0; r < _rows; r++)
                    for (int c = 0; c < _columns; c++)
                        _sheet.Formats[Worksheet.Key(Row + r, Column + c)] = value;
            }
        }

        public object get_Value(object RangeValueDataType = null) { return Value2; }

        public void set_Value(object RangeValueDataType, object value) { Value2 = value; }

        public IEnumerator GetEnumerator()
        {
            for (int r = 0; r < _rows; r++)
                for (int c = 0; c < _columns; c++)
                    yield return new Range(_sheet, Row + r, Column + c, 1, 1);
        }
    }
}

// Stand-in for GemBox.Document's table model (paid, not served): tables, rows, cells and columns as PdfPageTables finds them.
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Document.Tables
{
	public sealed class Table : Element
	{
		private readonly List<TableRow> _rows;
		private readonly List<TableColumn> _columns;

		internal Table(IEnumerable<TableRow> rows, int columnCount)
		{
			_rows = rows.ToList();
			foreach (TableRow row in _rows)
				row.Parent = this;
			_columns = Enumerable.Range(0, columnCount).Select(i => new TableColumn()).ToList();
		}

		public override ElementType ElementType
		{
			get { return ElementType.Table; }
		}

		internal override IEnumerable<Element> Children
		{
			get { return _rows; }
		}

		public IList<TableRow> Rows
		{
			get { return _rows; }
		}

		public IList<TableColumn> Columns
		{
			get { return _columns; }
		}
	}

	public sealed class TableColumn
	{
		internal TableColumn()
		{
		}
	}

	public sealed class TableRow : Element
	{
		private readonly List<TableCell> _cells;

		internal TableRow(IEnumerable<TableCell> cells)
		{
			_cells = cells.ToList();
			foreach (TableCell cell in _cells)
				cell.Parent = this;
		}

		public override ElementType ElementType
		{
			get { return ElementType.TableRow; }
		}

		internal override IEnumerable<Element> Children
		{
			get { return _cells; }
		}

		internal override string Text
		{
			get { return string.Join("\t", _cells.Select(c => c.Text)); }
		}

		public IList<TableCell> Cells
		{
			get { return _cells; }
		}
	}

	/// <summary>A cell: its text; a cell spanning several columns stands once in its row.</summary>
	public sealed class TableCell : Element
	{
		private readonly string _text;

		internal TableCell(string text)
		{
			_text = text;
		}

		public override ElementType ElementType
		{
			get { return ElementType.TableCell; }
		}

		internal override IEnumerable<Element> Children
		{
			get { return Enumerable.Empty<Element>(); }
		}

		internal override string Text
		{
			get { return _text; }
		}
	}
}

// Stand-in for FlexCel.Core (paid, not served): the value and range types the Excel connection uses, formatting handed on to NPOI.
using System;
using System.Globalization;
using NPOI.SS.UserModel;

namespace FlexCel.Core
{
	public enum TFileFormats
	{
		Automatic,
		Xls,
		Xlsx,
		Xlsm,
		Pxl
	}

	public enum TXlsSheetVisible
	{
		Visible,
		Hidden,
		VeryHidden
	}

	/// <summary>How the cells around a deleted range move into its place.</summary>
	public enum TFlxInsertMode
	{
		/// <summary>Cells below the range, in its columns, move up.</summary>
		ShiftRangeDown,
		/// <summary>Cells right of the range, in its rows, move left.</summary>
		ShiftRangeRight
	}

	public static class FlxConsts
	{
		public const int Max_Rows = 1048576;
		public const int Max_Columns = 16384;
	}

	public struct TUIColor
	{
		public static readonly TUIColor Empty = new TUIColor();
	}

	/// <summary>A formula cell: its text (with the leading '=') and its last computed result.</summary>
	public class TFormula
	{
		public TFormula(string text) : this(text, null) { }

		public TFormula(string text, object result)
		{
			Text = text;
			Result = result;
		}

		public string Text { get; private set; }
		public object Result { get; private set; }

		public override string ToString()
		{
			return Result == null ? Text : Convert.ToString(Result, CultureInfo.InvariantCulture);
		}
	}

	public class TRichString
	{
		public TRichString(string value)
		{
			Value = value ?? string.Empty;
		}

		public string Value { get; private set; }

		public override string ToString()
		{
			return Value;
		}
	}

	/// <summary>A cell format: its number format text.</summary>
	public class TFlxFormat
	{
		public TFlxFormat(string format)
		{
			Format = format;
		}

		public string Format { get; private set; }
	}

	public static class TFlxNumberFormat
	{
		/// <summary>Gives a value as it shows in a cell with the given number format.</summary>
		public static TRichString FormatValue(object value, string format, ref TUIColor color, FlexCel.XlsAdapter.XlsFile workbook)
		{
			TFormula formula = value as TFormula;
			if (formula != null)
			{
				value = formula.Result;
			}
			if (value == null)
			{
				return new TRichString(string.Empty);
			}
			if (value is bool)
			{
				return new TRichString((bool)value ? "TRUE" : "FALSE");
			}
			if (value is DateTime)
			{
				value = DateUtil.GetExcelDate((DateTime)value);
			}
			if (value is string)
			{
				return new TRichString((string)value);
			}
			double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			return new TRichString(new DataFormatter(CultureInfo.CurrentCulture).FormatRawCellContents(number, -1, string.IsNullOrEmpty(format) ? "General" : format));
		}
	}

	/// <summary>A block of cells, 1-based and inclusive.</summary>
	public class TXlsCellRange
	{
		public TXlsCellRange(int top, int left, int bottom, int right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		public int Top { get; protected set; }
		public int Left { get; protected set; }
		public int Bottom { get; protected set; }
		public int Right { get; protected set; }
	}

	/// <summary>A defined name: SheetIndex 0 for a workbook-level name, else the 1-based sheet it belongs to.</summary>
	public class TXlsNamedRange : TXlsCellRange
	{
		public TXlsNamedRange(string name, int sheetIndex, string rangeFormula, int top, int left, int bottom, int right)
			: base(top, left, bottom, right)
		{
			Name = name;
			SheetIndex = sheetIndex;
			RangeFormula = rangeFormula;
		}

		public string Name { get; private set; }
		public int SheetIndex { get; private set; }
		public string RangeFormula { get; private set; }
	}

	public class TCellAddress
	{
		public TCellAddress(int row, int col, bool rowAbsolute, bool colAbsolute)
		{
			Row = row;
			Col = col;
			RowAbsolute = rowAbsolute;
			ColAbsolute = colAbsolute;
		}

		public int Row { get; private set; }
		public int Col { get; private set; }
		public bool RowAbsolute { get; private set; }
		public bool ColAbsolute { get; private set; }
	}

	public class THyperLink
	{
		public string Description { get; set; }
		public string Address { get; set; }
	}

	/// <summary>A table (list object) of a sheet.</summary>
	public class TTableDefinition
	{
		public TTableDefinition(string name, TXlsCellRange range)
		{
			Name = name;
			Range = range;
		}

		public string Name { get; private set; }
		public TXlsCellRange Range { get; private set; }
	}
}

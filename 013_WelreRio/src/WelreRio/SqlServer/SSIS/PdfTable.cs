using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Document.Tables;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Encapsulates table rows, header (first row) and remembers any found repeats of the header in subsequent rows 
	/// </summary>
	internal sealed class PdfTable
	{
		/// <summary>
		/// Holds the first table and any tables merged after it; the first table fixes the column
		/// count.
		/// </summary>
		private readonly List<GemBox.Document.Tables.Table> _tables = new List<GemBox.Document.Tables.Table>();
		private readonly string[] _firstRow;
		private string[] _headerRow;

		private int _firstTableIndex;
		private int _firstRowIndex;
		private bool _hasCustomStart;

		internal bool HasHeaderRow;

		internal PdfTable(GemBox.Document.Tables.Table firstTable)
		{
			_tables.Add(firstTable);
			// The first table must have at least one row.
			_firstRow = PdfTabularDataExtractor.GetTableRowsValues(firstTable.Rows[0]);
			_headerRow = _firstRow;
		}

		/// <summary>
		/// Returns data rows from the start table onward, dropping header rows, incomplete rows as
		/// requested, and a count of trailing rows.
		/// </summary>
		public List<string[]> GetDataRows(PdfSource.SkipIncompleteRowsScope skipIncompleteRowsScope, int lastRowsToSkip)
		{
			List<string[]> dataRows = new List<string[]>();

			bool isFirstTable = true;
			foreach (var gtable in _tables.Skip(_firstTableIndex))
			{
				List<string[]> tableRows = new List<string[]>();
				var tableData = PdfTabularDataExtractor.GetTableData(gtable);
				bool isFirstRow = true;
				// The row offset applies only to the start table; merged tables are read from
				// their first row.
				foreach (string[] rowValues in tableData.Skip(isFirstTable ? _firstRowIndex : 0))
				{
					if (isFirstRow)
					{
						isFirstRow = false; // Next rows really are data rows
						// In merged tables the first row is dropped only when it repeats the
						// header exactly, so a page that continues without a repeated header keeps
						// its first row.
						if (HasHeaderRow && (isFirstTable || _headerRow.SequenceEqual(rowValues)))
							continue; // Skip header row
					}

					tableRows.Add(rowValues);
				}

				// If any incomplete rows have to be skipped, do so.
				OmitIncompleteRows(tableRows, skipIncompleteRowsScope);

				dataRows.AddRange(tableRows);

				isFirstTable = false;
			}

			// If any last rows have to be skipped, do so based on the count.
			if (lastRowsToSkip > 0)
			{
				// Skipping more rows than exist leaves an empty list rather than a negative count.
				dataRows = dataRows.Take(Math.Max(dataRows.Count - lastRowsToSkip, 0)).ToList();
			}

			return dataRows;
		}

		private void OmitIncompleteRows(List<string[]> dataRows, PdfSource.SkipIncompleteRowsScope skipIncompleteRowsScope)
		{
			var incompleteRowsIndices = new List<int>();

			// Scanning from the bottom lets BottomRows stop at the first complete row, and
			// collects indices in descending order so each RemoveAt leaves the remaining indices
			// valid.
			for (int i = dataRows.Count - 1; i >= 0; i--)
			{
				// A row is incomplete when it has fewer cells than the first table's columns.
				if (dataRows[i].Length < ColumnsCount)
				{
					// Incomplete row found, mark as incomplete. 
					if (skipIncompleteRowsScope != PdfSource.SkipIncompleteRowsScope.None)
						incompleteRowsIndices.Add(i);
					continue;
				}
				// If skipping incomplete rows only in the bottom, stop the loop when first non-incomplete row is reached.
				if (skipIncompleteRowsScope == PdfSource.SkipIncompleteRowsScope.BottomRows)
					break;
			}
			// Skip marked incomplete rows in reverse order.
			foreach (int index in incompleteRowsIndices)
				dataRows.RemoveAt(index);
		}

		internal void AddNextTable(GemBox.Document.Tables.Table diffHeaderTable)
		{
			_tables.Add(diffHeaderTable);
		}

		/// <returns>True if row found</returns>
		internal bool SetCustomStart(string tableStartRegex)
		{
			// The regex is matched against each row's cells joined by single spaces, across all
			// held tables; the first matching row becomes both the start and the header.
			var startRegex = new Regex(tableStartRegex, RegexOptions.Compiled);
			for (int tableNo = 0; tableNo < _tables.Count; tableNo++)
			{
				GemBox.Document.Tables.Table table = _tables[tableNo];
				for (int rowNo = 0; rowNo < table.Rows.Count; rowNo++)
				{
					string[] rowVals = PdfTabularDataExtractor.GetTableRowsValues(table.Rows[rowNo]);
					string rowText = String.Join(" ", rowVals);
					if (!startRegex.IsMatch(rowText)) continue;

					_firstTableIndex = tableNo;
					_firstRowIndex = rowNo;
					_headerRow = rowVals;
					_hasCustomStart = true;
					return true;
				}
			}

			_hasCustomStart = false;
			return false;
		}

		internal string[] HeaderRow
		{
			get
			{
				return _headerRow;
			}
		}

		internal int ColumnsCount
		{
			get
			{
				return _tables[0].Columns.Count;
			}
		}

		internal bool HasCustomStart { get { return _hasCustomStart; } }
	}
}

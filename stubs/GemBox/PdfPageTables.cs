// Part of the GemBox.Document stand-in: finds the tables of a PDF page from the positions of its words (read by PdfPig).
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document.Tables;
using Pig = UglyToad.PdfPig;

namespace GemBox.Document
{
	/// <summary>
	/// Words on one baseline make a line; within a line, words closer than <see cref="CellGap"/> (in font sizes) make
	/// one cell. Consecutive lines of two cells or more make a table; a line of one cell, or a gap of more than
	/// <see cref="RowGap"/> font sizes between baselines, ends it. The columns are the cell extents of the table's
	/// widest rows; a cell covering several columns spans them (its row has fewer cells), a column with no text
	/// gives an empty cell.
	/// </summary>
	internal static class PdfPageTables
	{
		private const double CellGap = 0.8;
		private const double RowGap = 3.0;

		private sealed class Chunk
		{
			public double Left, Right;
			public string Text;
		}

		private sealed class Line
		{
			public double Baseline, Size;
			public readonly List<Chunk> Chunks = new List<Chunk>();
		}

		public static IEnumerable<Table> Find(Pig.Content.Page page)
		{
			var block = new List<Line>();
			foreach (Line line in Lines(page.GetWords()))
			{
				bool joins = line.Chunks.Count >= 2 && (block.Count == 0 || block[block.Count - 1].Baseline - line.Baseline <= RowGap * line.Size);
				if (!joins && block.Count > 0)
				{
					yield return MakeTable(block);
					block = new List<Line>();
				}
				if (line.Chunks.Count >= 2)
					block.Add(line);
			}
			if (block.Count > 0)
				yield return MakeTable(block);
		}

		/// <summary>The page's lines from top to bottom, each with its cells from left to right.</summary>
		private static List<Line> Lines(IEnumerable<Pig.Content.Word> pageWords)
		{
			var lines = new List<Line>();
			var words = pageWords.Where(w => w.Letters.Count > 0 && !string.IsNullOrWhiteSpace(w.Text))
				.Select(w => new { Word = w, Baseline = w.Letters[0].StartBaseLine.Y, Size = Size(w) })
				.OrderByDescending(w => w.Baseline).ToList();
			int i = 0;
			while (i < words.Count)
			{
				var line = new Line { Baseline = words[i].Baseline, Size = words[i].Size };
				var onLine = new List<Pig.Content.Word>();
				for (; i < words.Count && line.Baseline - words[i].Baseline <= 0.3 * line.Size; i++)
					onLine.Add(words[i].Word);
				Chunk chunk = null;
				foreach (Pig.Content.Word word in onLine.OrderBy(w => w.BoundingBox.Left))
				{
					if (chunk != null && word.BoundingBox.Left - chunk.Right <= CellGap * line.Size)
					{
						chunk.Text += " " + word.Text;
						chunk.Right = Math.Max(chunk.Right, word.BoundingBox.Right);
						continue;
					}
					chunk = new Chunk { Left = word.BoundingBox.Left, Right = word.BoundingBox.Right, Text = word.Text };
					line.Chunks.Add(chunk);
				}
				lines.Add(line);
			}
			return lines;
		}

		private static double Size(Pig.Content.Word word)
		{
			double size = word.Letters[0].PointSize;
			return size > 0 ? size : Math.Max(word.BoundingBox.Height, 1);
		}

		private static Table MakeTable(List<Line> lines)
		{
			int count = lines.Max(l => l.Chunks.Count);
			List<Line> widest = lines.Where(l => l.Chunks.Count == count).ToList();
			double[] lefts = Enumerable.Range(0, count).Select(j => widest.Min(l => l.Chunks[j].Left)).ToArray();
			double[] rights = Enumerable.Range(0, count).Select(j => widest.Max(l => l.Chunks[j].Right)).ToArray();

			var rows = new List<TableRow>();
			foreach (Line line in lines)
			{
				// Spans of columns [first, last] with their text; a chunk overlapping a span already taken joins it.
				var spans = new List<Tuple<int, int, string>>();
				foreach (Chunk chunk in line.Chunks)
				{
					var hit = Enumerable.Range(0, count).Where(j => chunk.Left < rights[j] && chunk.Right > lefts[j]).ToList();
					if (hit.Count == 0)
					{
						double middle = (chunk.Left + chunk.Right) / 2;
						hit.Add(Enumerable.Range(0, count).OrderBy(j => Math.Min(Math.Abs(middle - lefts[j]), Math.Abs(middle - rights[j]))).First());
					}
					int first = hit.Min(), last = hit.Max();
					var previous = spans.Count > 0 ? spans[spans.Count - 1] : null;
					if (previous != null && first <= previous.Item2)
						spans[spans.Count - 1] = Tuple.Create(previous.Item1, Math.Max(last, previous.Item2), previous.Item3 + " " + chunk.Text);
					else
						spans.Add(Tuple.Create(first, last, chunk.Text));
				}

				var cells = new List<TableCell>();
				for (int column = 0; column < count;)
				{
					var span = spans.FirstOrDefault(s => s.Item1 == column);
					cells.Add(new TableCell(span != null ? span.Item3 : string.Empty));
					column = span != null ? span.Item2 + 1 : column + 1;
				}
				rows.Add(new TableRow(cells));
			}
			return new Table(rows, count);
		}
	}
}

// Stand-in for GemBox.Document's document model (paid, not served): a PDF's pages as sections holding the tables found in their text, read by PdfPig.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pig = UglyToad.PdfPig;

namespace GemBox.Document
{
	public enum ElementType
	{
		Section,
		Table,
		TableRow,
		TableCell
	}

	/// <summary>A node of the document: its parent, its kind, its child nodes and its text.</summary>
	public abstract class Element
	{
		public Element Parent { get; internal set; }

		public abstract ElementType ElementType { get; }

		internal abstract IEnumerable<Element> Children { get; }

		public ContentRange Content
		{
			get { return new ContentRange(Text); }
		}

		internal virtual string Text
		{
			get { return string.Join("\n", Children.Select(c => c.Text)); }
		}

		/// <summary>The child nodes of the given kind; recursively, their descendants too.</summary>
		public IEnumerable<Element> GetChildElements(bool recursively, ElementType elementType)
		{
			foreach (Element child in Children)
			{
				if (child.ElementType == elementType)
					yield return child;
				if (recursively)
					foreach (Element descendant in child.GetChildElements(true, elementType))
						yield return descendant;
			}
		}
	}

	/// <summary>The text of an element.</summary>
	public sealed class ContentRange
	{
		private readonly string _text;

		internal ContentRange(string text)
		{
			_text = text;
		}

		public override string ToString()
		{
			return _text;
		}
	}

	/// <summary>One page of the PDF, with the tables found on it.</summary>
	public sealed class Section : Element
	{
		private readonly List<Tables.Table> _tables = new List<Tables.Table>();

		internal Section(IEnumerable<Tables.Table> tables)
		{
			foreach (Tables.Table table in tables)
			{
				table.Parent = this;
				_tables.Add(table);
			}
		}

		public override ElementType ElementType
		{
			get { return ElementType.Section; }
		}

		internal override IEnumerable<Element> Children
		{
			get { return _tables; }
		}
	}

	public sealed class PdfLoadOptions
	{
		public string Password { get; set; }
	}

	public sealed class DocumentModel
	{
		private readonly List<Section> _sections = new List<Section>();

		private DocumentModel(Pig.PdfDocument pdf)
		{
			foreach (Pig.Content.Page page in pdf.GetPages())
				_sections.Add(new Section(PdfPageTables.Find(page)));
		}

		public IList<Section> Sections
		{
			get { return _sections; }
		}

		public static DocumentModel Load(string path, PdfLoadOptions options)
		{
			var parsing = new Pig.ParsingOptions();
			if (options != null && options.Password != null)
				parsing.Password = options.Password;
			using (Pig.PdfDocument pdf = Pig.PdfDocument.Open(path, parsing))
				return new DocumentModel(pdf);
		}

		public static DocumentModel Load(Stream stream)
		{
			using (Pig.PdfDocument pdf = Pig.PdfDocument.Open(stream))
				return new DocumentModel(pdf);
		}
	}
}

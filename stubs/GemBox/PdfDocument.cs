// Stand-in for GemBox.Pdf's document (paid, not served): loads a PDF through PdfPig and saves its pages again, unencrypted, with PdfPig's writer.
using System.IO;
using Pig = UglyToad.PdfPig;

namespace GemBox.Pdf
{
	public enum PdfCrossReferenceType
	{
		Table,
		Stream
	}

	public sealed class PdfLoadOptions
	{
		public string Password { get; set; }
	}

	/// <summary>The save settings; the writer always writes a cross-reference table and no encryption.</summary>
	public sealed class PdfSaveOptions
	{
		public PdfCrossReferenceType CrossReferenceType { get; set; }

		public object Encryption { get; set; }
	}

	public sealed class PdfDocument
	{
		private readonly Pig.PdfDocument _pdf;
		private readonly PdfSaveOptions _saveOptions = new PdfSaveOptions();

		private PdfDocument(Pig.PdfDocument pdf)
		{
			_pdf = pdf;
		}

		public PdfSaveOptions SaveOptions
		{
			get { return _saveOptions; }
		}

		public static PdfDocument Load(string path)
		{
			return new PdfDocument(Pig.PdfDocument.Open(path));
		}

		public static PdfDocument Load(string path, PdfLoadOptions options)
		{
			var parsing = new Pig.ParsingOptions();
			if (options.Password != null)
				parsing.Password = options.Password;
			return new PdfDocument(Pig.PdfDocument.Open(path, parsing));
		}

		public void Save(Stream stream)
		{
			var builder = new Pig.Writer.PdfDocumentBuilder();
			for (int page = 1; page <= _pdf.NumberOfPages; page++)
				builder.AddPage(_pdf, page);
			byte[] bytes = builder.Build();
			stream.Write(bytes, 0, bytes.Length);
			// The caller reads the stream from its start.
			stream.Position = 0;
		}
	}
}

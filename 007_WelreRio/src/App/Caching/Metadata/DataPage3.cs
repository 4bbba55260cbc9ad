/*
 * Models one data page of a SAS dataset file: it keeps the page's file position and length,
 * decodes a fixed header from the parent dataset's raw stream, and cuts the page bytes into
 * fixed-width observation records that are parsed and appended to the parent's observation list.
 * Parent must be set before ReadObservations is called, because both the header read and the
 * record width come from it. The record width is taken from the first chunk of the parent's first
 * data page, so that chunk must already be read.
 */
using App.Formats;
using WelreRio.Sas;
using Sas.Binary.Pages.Chunks;

namespace App.Caching.Metadata
{
	internal abstract class DataPage3
	{
		private string id;

		private long start;

		private int length;

		private string name;

		private string description;

		private MetaDataMode pageContentType;

		private int pageId;

		private byte[] rawData;

		private int dataStartByte;

		private int totalFillerSpace;

		private int totalObservationsOnPage;

		private int unknown01;

		private int unknown02;

		private int unknown03;

		private SasDataSet parent;

		internal string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		internal long Start
		{
			get
			{
				return start;
			}
			set
			{
				start = value;
			}
		}

		internal int Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}

		internal string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		internal string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		internal MetaDataMode PageContentType
		{
			get
			{
				return pageContentType;
			}
			set
			{
				pageContentType = value;
			}
		}

		internal int PageId
		{
			get
			{
				return pageId;
			}
			set
			{
				pageId = value;
			}
		}

		internal byte[] RawData
		{
			get
			{
				return rawData;
			}
			set
			{
				rawData = value;
			}
		}

		internal int DataStartByte
		{
			get
			{
				return dataStartByte;
			}
			set
			{
				dataStartByte = value;
			}
		}

		internal int TotalFillerSpace
		{
			get
			{
				return totalFillerSpace;
			}
			set
			{
				totalFillerSpace = value;
			}
		}

		internal int TotalObsOnPage
		{
			get
			{
				return totalObservationsOnPage;
			}
			set
			{
				totalObservationsOnPage = value;
			}
		}

		internal int Unknown01
		{
			get
			{
				return unknown01;
			}
			set
			{
				unknown01 = value;
			}
		}

		internal int Unknown02
		{
			get
			{
				return unknown02;
			}
			set
			{
				unknown02 = value;
			}
		}

		internal int Unknown03
		{
			get
			{
				return unknown03;
			}
			set
			{
				unknown03 = value;
			}
		}

		internal SasDataSet Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		/// <summary>
		/// Only stores position and size; the header fields stay at their defaults until
		/// ReadObservations runs ReadPageInfo.
		/// </summary>
		internal DataPage3(long start, int length)
		{
			Name = Resources2.ReadLatinString("");
			Description = Resources2.ReadLatinString("");
			Start = start;
			Length = length;
		}

		/// <summary>
		/// Reads pageInfoLength bytes at start from the parent's raw stream and decodes fields from
		/// slices beginning at bytes 0, 4, 8, 16 and 20; bytes 18 and 19 are not read into any
		/// field.
		/// </summary>
		private void ReadPageInfo(long start, int pageInfoLength)
		{
			byte[] bytes = BinaryHelpers.ReadHex(Parent.RawStream, start, pageInfoLength);
			PageId = ValueConverter.GetIntValue(BinaryHelpers.Subset(bytes, 0, 4));
			Unknown01 = ValueConverter.GetIntValue(BinaryHelpers.Subset(bytes, 4, 8));
			Unknown02 = ValueConverter.GetIntValue(BinaryHelpers.Subset(bytes, 8, 8));
			PageContentType = (MetaDataMode)ValueConverter.GetShortValue(BinaryHelpers.Subset(bytes, 16, 2));
			Unknown03 = ValueConverter.GetShortValue(BinaryHelpers.Subset(bytes, 20, 2));
		}

		internal void ReadObservations(int dataStartByte, byte[] page)
		{
			// The header is always read from Start with a fixed length of 28, whatever
			// dataStartByte is passed.
			ReadPageInfo(Start, 28);
			// Every record on the page has this one width, taken from the header chunk at index 0
			// of the first data page.
			int length = ((DatasetHeaderChunk2)Parent.FirstDataPage.Chunks[0]).ObservationLength;
			int offset = dataStartByte;
			int totalObservationsOnPage = TotalObsOnPage;
			// Records are taken back to back with no gaps: with a 40-byte observation length and
			// dataStartByte 24, records start at 24, 64, 104 and so on. When TotalObsOnPage is
			// zero nothing is added.
			for (int i = 0; i < totalObservationsOnPage; i++)
			{
				byte[] data = BinaryHelpers.Subset(page, offset, length);
				offset += length;
				Observation observation = new Observation();
				// Parent is set before InitializeCells and ParseRecord run, and each observation
				// is appended to the parent's list in page order.
				observation.Parent = Parent;
				observation.InitializeCells();
				observation.ParseRecord(data);
				Parent.Observations.Add(observation);
			}
		}
	}
}

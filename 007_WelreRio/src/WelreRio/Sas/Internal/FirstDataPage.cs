using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using WelreRio.Sas.Internal;
using WelreRio.Sas.Internal.Sections;

namespace  WelreRio.Sas.Internal 
{
	/// <remarks>The first page of SAS7bdat file. It contains metadata
	/// and the first dataset. These included <see cref="Section"/> objects,
	/// variables, labels, formats, and creation information.
	/// </remarks>
	class FirstDataPage : Page
	{
		//some important variables.
		class ChunkPosition
		{
			private int _chunkNumber;
			/// <summary>
			/// The 0 based chunk number.
			/// </summary>
			internal int ChunkNumber
			{
				get { return _chunkNumber; }
				set { _chunkNumber = value; }
			}
			private int _start;
			/// <summary>
			/// Offset for the start of the chunk sans header offset.
			/// </summary>
			internal int Start
			{
				get { return _start; }
				set { _start = value; }
			}
			private int _length;
			/// <summary>
			/// The length of the chunk
			/// </summary>
			internal int Length
			{
				get { return _length; }
				set { _length = value; }
			}
			/*always stores 255 and is probably an unused field or a byte split used for large chunk length.*/
			private int _unknown;
			internal int Unknown
			{
				get { return _unknown; }
				set { _unknown = value; }
			}
		}		
		/// <summary>
		/// The positions of the chunks
		/// </summary>
		private List<ChunkPosition> ChunkPositions;
		#region Properties
		/// <summary>
		/// The processed chunks. Stores the object and the type to allow us to reference each chunk by its type.</summary>
		private List<Section> _chunks;

		internal List<Section> Chunks
		{
			get { return _chunks; }
			set { _chunks = value; }
		}
		

		private List<VariableChunk> _variableChunks;

		internal List<VariableChunk> VariableChunks
		{

			get { return _variableChunks; }
			set { _variableChunks = value; }
		}
		/// <summary>
		/// Most important variable. Defines where the rows start.
		/// </summary>
		private int _totalItems;

		internal int TotalItems
		{
			get { return _totalItems; }
			set { _totalItems = value; }
		}
		private int _totalCoreChunks;

		internal int TotalCoreChunks
		{
			get { return _totalCoreChunks; }
			set { _totalCoreChunks = value; }
		}
		private int _totalHostChunks;

		internal int TotalHostChunks
		{
			get { return _totalHostChunks; }
			set { _totalHostChunks = value; }
		}
		private int _totalCoreAndHostChunks;

		internal int TotalCoreAndHostChunks
		{
			get { return _totalCoreAndHostChunks; }
			set { _totalCoreAndHostChunks = value; }
		}
		private int _totalVariableChunks;

		internal int TotalVariableChunks
		{
			get { return _totalVariableChunks; }
			set { _totalVariableChunks = value; }
		}
		private int _totalChunks;

		internal int TotalChunks
		{
			get { return _totalChunks; }
			set { _totalChunks = value; }
		}
		private List<int> _footerArray;

		internal List<int> FooterArray
		{
			get { return _footerArray; }
			set { _footerArray = value; }
		}
		private int _unk_0022;
		/// <summary>
		/// Appears to always be value 64.
		/// </summary>
		internal int Unk_0022
		{
			get { return _unk_0022; }
			set { _unk_0022 = value; }
		}
		#endregion
		/// <summary>
		/// Initializes a new instance of the <see cref="FirstDataPage"/> class.
		/// </summary>
		/// <param name="start">The start.</param>
		/// <param name="length">The length.</param>
		internal FirstDataPage(int start, int length)
			: base(start, length)
		{
			this.Name = "First Data Page";
			this.Description = "Contains the metadata found in the first data page not covered in other chunks.";

		}
		#region Write
		/// <summary>
		/// This must be called after the headers have been established.
		/// </summary>
		internal void InitializeWriteValues()
		{
			//core are those chunks that are always in first data page.
			this.TotalCoreChunks = 4;
			//hosts are those chunks that are sometimes in the first data page, but will fall to a metadata page if necessary.
			this.TotalHostChunks = 3;
			//the total of both above
			this.TotalCoreAndHostChunks = this.TotalCoreChunks + this.TotalHostChunks;//
			//how many variables are there, each of these variable chunks go to a metadata page if necessary
			this.TotalVariableChunks = this.Parent.Variables.Count;
			//the sum of all chunks, (always 7 plus the total variables) 
			this.TotalChunks = this.TotalCoreAndHostChunks + this.TotalVariableChunks;
			this.PageId = this.Parent.SasHeader.PageId ^ 1;
			//initalize collection
			this.VariableChunks = new List<VariableChunk>();
		}
		#endregion
		#region Read
		/// <summary>
		/// This method properly sets the variables used in the <see cref="FirstDataPage"/> class when reading a <see cref="SasDataSet"/>.
		/// </summary>
		/// <remarks>This area parses the <see cref="FirstDataPage"/> to determine all the important variables needed to read the rest of the file.</remarks>
		internal void InitializeReadValues()
		{
			this.RawData = Binary.ReadHex(this.Parent.RawStream, this.Start, this.Length);
			//core are those chunks that are always in first data page.
			this.TotalCoreChunks = 4;
			//hosts are those chunks that are sometimes in the first data page, but will fall to a metadata page if necessary.
			this.TotalHostChunks = 3;
			//the total of both above
			this.TotalCoreAndHostChunks = this.TotalCoreChunks + this.TotalHostChunks;//
			//how many variables were there.
			//the total variables indicator is the 4 bytes after the first occurence of the marker F6 F6 F6 F6
			var varStartArray = Binary.GetFirstOccurrence(this.RawData, BitConverter.GetBytes((uint)4143380214));
			this.TotalVariableChunks = Standard.GetIntValue(Binary.Subset(this.RawData, varStartArray + 4, 4));
			//the sum of all chunks, (always 7 plus the total variables) The chunks are at the start of first data page.
			this.TotalChunks = this.TotalCoreAndHostChunks + this.TotalVariableChunks;
			this.PageId = this.Parent.SasHeader.PageId ^ 1;
			//initalize collection
			this.VariableChunks = new List<VariableChunk>();

		}
		/// <summary>
		/// Sets the default variables based on <see cref="FirstDataPage.RawData"/>.
		/// </summary>
		/// <remarks>Not all variables are set because some variables
		/// rely on having read all pages. Those variables are set in
		/// <see cref="InitializeReadValues"/>
		/// </remarks>
		private void InitializeRead()
		{
			this.Id = BitConverter.ToString(Binary.Subset(this.RawData, 0, 4));
			this.Parent.WorkingData = this.RawData;
			//pageId is the first 4 bytes
			this.PageId = Standard.GetIntValue(Binary.Subset(this.RawData, 0, 4));
			//bytes 12-16.
			this.TotalFillerSpace = Standard.GetIntValue(Binary.Subset(this.RawData, 12, 4));
			//this should always be 512
			this.PageContentType = (PageType)Standard.GetIntValue(Binary.Subset(this.RawData, 16, 2));

			this.TotalItems = Standard.GetIntValue(Binary.Subset(this.RawData, 18, 2));
			//the 64 value start.
			this.Unk_0022 = Standard.GetIntValue(Binary.Subset(this.RawData, 22, 2));
			//initialize collection
			this.Chunks = new List<Section>();
			//initalize collection
			this.VariableChunks = new List<VariableChunk>();

		}
		/// <summary>
		/// Parses the rest of the <see cref="FirstDataPage"/> that is
		/// not done in <see cref="InitializeRead"/>.
		/// </summary>
		internal void ProcessRead()
		{
			this.InitializeRead();
			this.DetermineChunkPositions();
			this.ReadCoreChunks();
			this.ReadVariableChunks();
			this.ReadHostChunks();
			this.TotalObsOnPage = ((Chunk0)this.Chunks[0]).ObservationsInFirstDataPage;
			this.OrderVariables();
			this.ReadData(this.DataStartByte, this.RawData);
		}

		private void OrderVariables()
		{
			this.Parent.VariablesInReadOrder = new List<SasVariable>();
			foreach (var variable in this.Parent.Variables.FindAll(sv => sv.VariableType == SasVariableType.Numeric))
			{
				this.Parent.VariablesInReadOrder.Add(variable);
			}
			foreach (var variable in this.Parent.Variables.FindAll(sv => sv.VariableType == SasVariableType.Character))
			{
				this.Parent.VariablesInReadOrder.Add(variable);
			}
		}
		/// <summary>
		/// Determines the chunk positions (as well as 
		/// total footer array items and datastart).
		/// </summary>
		private void DetermineChunkPositions()
		{
			//chunk positions stored at 24+, the total is at 20.
			this.ChunkPositions = new List<ChunkPosition>();
			int total = Standard.GetIntValue(Binary.Subset(this.RawData, 20, 4));
			var start = 24;
			for (int i = 0; i < total && start + 12 <= this.RawData.Length; i++)
			{
				var chunkstart = Standard.GetIntValue(Binary.Subset(this.RawData, start, 4));
				var chunklength = Standard.GetIntValue(Binary.Subset(this.RawData, start + 4, 4));
				var unknown = Standard.GetIntValue(Binary.Subset(this.RawData, start + 8, 4));
				//store
				ChunkPosition cp = new ChunkPosition();
				cp.ChunkNumber = i;
				cp.Start = chunkstart;
				cp.Length = chunklength;
				cp.Unknown = unknown;
				//update start
				start += 12;
				this.ChunkPositions.Add(cp);

			}
			//multiply by 12, data starts on a byte bounds of 4, be safe and make it 8.
			this.DataStartByte = start + start % 8;
		}
		/// <summary>
		/// Reads the variable chunks at the top of first data page.
		/// </summary>
		private void ReadVariableChunks()
		{
			int i = 0;
			//loop over the variable chunks until they are all processed.
			for (int chunks = this.TotalCoreAndHostChunks; chunks < this.TotalChunks; chunks++)
			{
				var vc = (VariableChunk)this.ReadSection<VariableChunk>("VariableChunk", chunks, this.VariableChunks);
				vc.Name = chunks.ToString("0000") + " - Variable";
				this.VariableChunks.Add(vc);
				i++;
			}
			if (this.Parent.TotalMetadataObsPages > 0)
			{
				int start = this.Parent.HeaderSize + this.Parent.PageSize;
				this.ReadMetadataPages(start);
			}
		}
		/// <summary>
		/// Reads the metadata pages.
		/// </summary>
		private void ReadMetadataPages(int start)
		{
			for (int metapage = 0; metapage < this.Parent.TotalMetadataOnlyPages; metapage++)
			{
				MetaDataPage mdp = new MetaDataPage(start, this.Parent.PageSize);
				mdp.Parent = this.Parent;
				mdp.InitializeReadValues();
				mdp.ProcessRead();
				start += this.Parent.PageSize;

			}
			for (int metapage = 0; metapage < this.Parent.TotalMetadataObsPages; metapage++)
			{
				MetaDataAndObsPage mdp = new MetaDataAndObsPage(start, this.Parent.PageSize);
				mdp.Parent = this.Parent;
				mdp.InitializeReadValues();
				mdp.ProcessRead();
				start += this.Parent.PageSize;

			}
		}
		/// <summary>
		/// Reads the host chunks.
		/// </summary>
		private void ReadHostChunks()
		{
			//Chunks 8,9,10 cannot be processed without knowing variables. The variables could not be known until until 4,5, &6 are read.
			//Chunk 2 has information to read the variables out.
			//this is an optomization between reprocessing and memory.
			//the chunks are the same pattern for every file, so it is safe to do it this way.
			var processedArray = ((Chunk2)(this.Chunks[2])).ChunkProcessingOrder;
			if (processedArray == null) { return; }
			//reverse the chunks, this way we go from 10 backwards.
			processedArray.Reverse();
			foreach (var i in processedArray)
			{
				this.ReadSection<Section>("Chunk" + i, i, this.Chunks);
			}


		}
		/// <summary>
		/// Reads the core chunks.
		/// </summary>
		private void ReadCoreChunks()
		{
			//read the chunk 0, then 1 and 2
			this.ReadSection<Section>("Chunk0", 0, this.Chunks);
			for (int chunk = 1; chunk < 3; chunk++)
			{
				this.ReadSection<Section>("Chunk" + chunk, chunk, this.Chunks);
			}


		}
		/// <summary>
		/// This method reads and stores the section.
		/// </summary>
		/// <param name="chunkType">Type of the chunk.</param>
		/// <param name="chunkNumber">The chunk number.</param>
		/// <param name="chunks">The chunks.</param>
		private Section ReadSection<T>(string chunkType, int chunkNumber, List<T> chunks)
		{
			Section section = null;
			switch (chunkType)
			{
				case "Chunk0":
					section = new Chunk0();
					break;
				case "Chunk1":
					section = new Chunk1();
					break;
				case "Chunk2":
					section = new Chunk2();
					break;
				case "Chunk3":
					section = new Chunk3();
					break;
				case "Chunk4":
					section = new Chunk4();
					break;
				case "Chunk5":
					section = new Chunk5();
					break;
				case "Chunk6":
					section = new Chunk6();
					break;
				case "VariableChunk":
					section = new VariableChunk();
					break;
			}
			if (section != null)
			{
				section.Parent = this.Parent;
				var cp = this.GetChunkPosition(chunkNumber);
				if (cp != null)
				{
					section.Start = cp.Start + this.Parent.HeaderSize;
					section.Length = cp.Length;
					if (section.Length > 0)
					{
						if (cp.Start >= 0 && cp.Start <= this.Length - cp.Length)
						{
							section.ReadSection();
						}
						else
						{
							Logging.WriteLogMessage("Chunk position was outside the page for chunk number " + chunkNumber);
						}
					}
				}
				else
				{
					Logging.WriteLogMessage("Chunk position was null for chunk number " + chunkNumber);
				}
				this.Chunks.Add(section);
			}
			else
			{
				Logging.WriteLogMessage("Tried to create type of " + chunkType + " but failed.");
			}
			return section;
		}
		/// <summary>
		/// Gets the chunk position relative to chunkNumber.
		/// </summary>
		private ChunkPosition GetChunkPosition(int chunkNumber)
		{
			foreach (var c in this.ChunkPositions)
			{
				if (c.ChunkNumber == chunkNumber)
				{
					return c;
				}

			}
			return null;
		} 
		#endregion
		#region WriteSection
		/// <summary>
		/// Writes a FirstDataPage and optionall 1 page of observations.
		/// </summary>
		internal byte[] WriteSection(bool writeData)
		{

			//get the mdp.
			this.Parent.FirstDataPage = this;
			using (MemoryStream ms = new MemoryStream(this.Length))
			{
				using (BinaryWriter bw = new BinaryWriter(ms))
				{
					bw.Write(new byte[this.Length], 0, this.Length);
					Binary.WriteHex(bw, 0, this.PageId);
					Binary.WriteHex(bw, 12, (short)0);
					Binary.WriteHex(bw, 16, (short)512);
					Binary.WriteHex(bw, 18, (short)this.TotalChunks + this.Parent.NumberOfObservationsInFirstDataPage + 1);
					Binary.WriteHex(bw, 20, (short)this.TotalChunks + 1);
						this.CreateChunks();
						this.WriteChunks(bw);
						this.WriteChunkMetaDataTable(bw);
						if (writeData) { this.WriteData(bw); }

					return ms.ToArray();
				}
			}
		}
		private void WriteMessage(BinaryWriter bw)
		{
			var start = this.Chunks[this.Chunks.Count - 1].Start - 50;
			string mess = this.Parent.SasHeader.Company + " " + this.Parent.SasHeader.Version + " DATASET";
			Binary.WriteHex(bw, start, mess.Length);
			Binary.WriteString(bw, start + 2, mess.PadRight(36));
		}
		/// <summary>
		/// Write the first page of observations.
		/// </summary>
		private void WriteData(BinaryWriter bw)
		{
			int obsPerPage = Math.Min(this.Parent.NumberOfObservationsInFirstDataPage, this.Parent.Observations.Count);
			var dp = new DataPage(this.Parent.PageSize, this.Parent.PageSize) { Parent = this.Parent };
			dp.WriteData(bw, obsPerPage, 0, this.DataStartByte);
		}
		/// <summary>
		/// Writes the chunk meta data table.
		/// </summary>
		/// <param name="bw">The BinaryWriter.</param>
		private void WriteChunkMetaDataTable(BinaryWriter bw)
		{
			int startChunkMeta = 24;
			//where 0-3 is position, 4-7 is length, and of the chunks that can be on host, 8-11 is the value 256
			foreach (var c in this.Chunks)
			{
				Binary.WriteHex(bw, startChunkMeta, (int)c.Start);
				Binary.WriteHex(bw, startChunkMeta + 4, c.Length);
				if (c.ChunkType == ChunkType.HostDependent)
				{
					Binary.WriteHex(bw, startChunkMeta + 8, 256);
				}
				startChunkMeta += 12;
			}
			//this is the record of the footer records, which are started at start - 12 relative to current chunk (6)
			Binary.WriteHex(bw, startChunkMeta, (int)this.Chunks[this.Chunks.Count - 1].Start);
			Binary.WriteHex(bw, startChunkMeta + 8, 1);

			startChunkMeta += 12;
			int extra = 0;
			if (this.Parent.Variables.Count % 2 != 0) { extra = 4; }
			this.DataStartByte = startChunkMeta + extra;


		}
		/// <summary>
		/// Writes the chunks.
		/// </summary>
		/// <param name="bw">The BinaryWriter.</param>
		private void WriteChunks(BinaryWriter bw)
		{
			foreach (var c in this.Chunks)
			{
				Binary.WriteHex(bw, c.Start, c.RawData);
				if (c.ChunkType == ChunkType.Variable)
				{
					this.VariableChunks.Add((VariableChunk)c);
				}
			}
		}
		/// <summary>
		/// This handles all the calculations neccessary to create all the chunks.
		/// </summary>
		private void CreateChunks()
		{
			//1 chunk for each variable: assign positions once all are initialized.

			this.Chunks = new List<Section>();
			//for each variable, make a chunk for it. all variables have their length, labellength, and formatlength delcared set already.
			//6 = 32+len(metadata)
			//this should always be withing this page.

			Chunk6 chunk6 = new Chunk6();
			chunk6.Parent = this.Parent;
			chunk6.Length = 32 + (4 * this.Parent.Variables.Count);
			chunk6.PertinentBytes = chunk6.Length - 20;
			chunk6.NumberOfVariables = this.Parent.Variables.Count;
			this.Chunks.Add(chunk6);

			Chunk5 chunk5 = new Chunk5();
			chunk5.Parent = this.Parent;
			chunk5.Length = 20 + (this.Parent.Variables.Count * 12);
			this.Chunks.Add(chunk5);

			Chunk4 chunk4 = new Chunk4();
			chunk4.Parent = this.Parent;
			chunk4.Length = (this.Parent.Variables.Count * (4 + 2 + 2)) + 12 + 8;
			this.Chunks.Add(chunk4);

			Chunk3 chunk3 = new Chunk3();
			chunk3.Parent = this.Parent;
			chunk3.Length = chunk3.CalculatePertinentBytes() + 12;
			chunk3.DataStepMarker = DataStepType.DataStep;

			this.Chunks.Add(chunk3);

			Chunk2 chunk2 = new Chunk2();
			chunk2.Parent = this.Parent;
			chunk2.Length = 304;
			//hardcode for 4... we will probably never write to head chunks except chunk1,2.
			chunk2.TotalUsedHostChunks = 4;
			chunk2.TotalUsedCoreAndHostChunks = this.TotalCoreAndHostChunks;

			this.Chunks.Add(chunk2);

			Chunk1 chunk1 = new Chunk1();
			chunk1.Parent = this.Parent;
			chunk1.Length = 12;
			this.Chunks.Add(chunk1);


			//this should always be withing this page.
			Chunk0 chunk0 = new Chunk0();
			chunk0.Length = 480;
			chunk0.Parent = this.Parent;
			//initialize some settings with header information.
			chunk0.InitializeValues();
			this.Chunks.Add(chunk0);


			//IN REVERSE CHUNK ORDER:  CHUNK-0,1,2,3,4,5,6, and each variable chunk -- many chunks are dependant on length so same as port library.

			// 6: both pertient bytes and total length are linked list: 32 + 4 * TotalVariables
			// 5: is just total length linked list: 20 + (TotalVariables * 12)
			// 4: same ideal as 5: 12 + (TotalVariables * 8) + 8 = 20 + TotalVariables * 8
			// 2: total length: 304, 1: 12
			// 0: specific.
			int counter = 10;//the variables id

			#region InitializeChunksPositions and total lengths


			//start our math for chunk starts.


			//chunk0 is at the end of the page.
			int position = this.Length - chunk0.Length;
			chunk0.WriteSection(position);
			//chunk1
			position -= chunk1.Length;
			chunk1.WriteSection(position);

			//chunk2
			position -= chunk2.Length;
			chunk2.WriteSection(position);

			position -= chunk3.Length;
			//chunk3 starts after 2.
			chunk3.WriteSection(position);

			position -= chunk4.Length;
			chunk4.WriteSection(position);

			position -= chunk5.Length;
			chunk5.WriteSection(position);

			position -= chunk6.Length;
			chunk6.WriteSection(position);

			#endregion

			#region VariableChunks
			foreach (var sasvariable in this.Parent.Variables)
			{
				//all variable chunks writes should go next.
				VariableChunk varchunk = new VariableChunk();
				varchunk.Parent = this.Parent;
				varchunk.Length = 52;
				varchunk.currentVariable = sasvariable;
				//the more chunks that are written, the more up it crawls.
				varchunk.Start = position = position - varchunk.Length;
				varchunk.ChunkType = ChunkType.Variable;
				varchunk.WriteSection(varchunk.Start);
				//we need each variable to have its own id that is greater than the chunk meta info.
				varchunk.Id = counter;
				counter++;
				this.Chunks.Add(varchunk);


			}





			//sort by ids.
			this.Chunks.Sort(delegate(Section s1, Section s2) { return s1.Id.CompareTo(s2.Id); });

			#endregion




		}


		#endregion
	}
}

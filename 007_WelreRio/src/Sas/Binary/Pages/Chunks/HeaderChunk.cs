/*
 * Models the chunk with Id 6: ReadSection loads the raw bytes, takes five 2-byte header values
 * from Parent.AddMetaData at fixed offsets, then uses the last of them as the count of 2-byte mini
 * chunk identifiers starting at offset 30. WriteSection rebuilds RawData in a fresh memory stream
 * from the marker, a size derived from Length and two of the read values. MiniChunks is created
 * only in ReadSection, so it stays null on an instance that was never read.
 */
namespace Sas.Binary.Pages.Chunks
{
	using System.Collections.Generic;
	using System.IO;

	using App.Formats;

	internal class HeaderChunk : SasChunk
	{
		List<MiniChunkEntry> _miniChunks;
		int _pertinentBytes;
		int _bytesWithData;
		int _unk01;
		int _numberOfVariables;
		int _numberOfMiniChunksIncludingDividers;

		internal List<MiniChunkEntry> MiniChunks
		{
			get { return this._miniChunks; }
			set { this._miniChunks = value; }
		}

		internal int PertinentBytes
		{
			get { return this._pertinentBytes; }
			set { this._pertinentBytes = value; }
		}

		internal int BytesWithData
		{
			get { return this._bytesWithData; }
			set { this._bytesWithData = value; }
		}

		internal int Unk01
		{
			get { return this._unk01; }
			set { this._unk01 = value; }
		}

		internal int NumberOfVariables
		{
			get { return this._numberOfVariables; }
			set { this._numberOfVariables = value; }
		}

		internal int NumberOfMiniChunksIncludingDividers
		{
			get { return this._numberOfMiniChunksIncludingDividers; }
			set { this._numberOfMiniChunksIncludingDividers = value; }
		}

		internal HeaderChunk()
		{
			this.Id = 6;
			this.Name = "";
			this.Description = "";
			this.ChunkType = FormatCategory.HostDependent;
		}

		internal override void ReadSection()
		{
			LoadRawData();

			this.MiniChunks = new List<MiniChunkEntry>();

			// These values must be read before GetMiniChunks runs, because it takes its loop count
			// from NumberOfMiniChunksIncludingDividers.
			this.PertinentBytes = this.Parent.AddMetaData("", 4, 2, App.Formats.ChunkType.Core, 0);
			this.Unk01 = this.Parent.AddMetaData("", 6, 2, App.Formats.ChunkType.Core, 0);
			this.BytesWithData = this.Parent.AddMetaData("", 12, 2, App.Formats.ChunkType.Core, 0);
			this.NumberOfVariables = this.Parent.AddMetaData("", 16, 2, App.Formats.ChunkType.Core, 0);
			this.NumberOfMiniChunksIncludingDividers = this.Parent.AddMetaData("", 18, 2, App.Formats.ChunkType.Core, 0);

			this.GetMiniChunks();
		}

		private void GetMiniChunks()
		{
			// Identifiers sit back to back from offset 30, so a count of 3 reads offsets 30, 32
			// and 34, and a count of zero or less leaves the list empty.
			int address = 30;

			int numberOfMiniChunksIncludingDividers = this.NumberOfMiniChunksIncludingDividers;

			 for (int i = 0; i < numberOfMiniChunksIncludingDividers; i++)
			 {
				 MiniChunkEntry miniChunk = new MiniChunkEntry();
				 miniChunk.Identifier = this.Parent.AddMetaData("", address, 2, App.Formats.ChunkType.MiniChunk, 0);

				 this.MiniChunks.Add(miniChunk);

				 address += 2;
			 }
		}

		internal override void WriteSection(long position)
		{
			this.Start = position;
            
			this.Marker = "";

			using (MemoryStream memStream = new MemoryStream(this.Length))
			{
				using (BinaryWriter writer = new BinaryWriter(memStream))
				{
					BinaryHelpers.WriteHex(writer, 0, this.Marker);

					// Each of these values goes through the int overload and so takes 4 bytes; a
					// Length of 100 stores 88 at offset 4.
					BinaryHelpers.WriteHex(writer, 4, this.Length - 0x0C);
					BinaryHelpers.WriteHex(writer, 12, this.PertinentBytes);
					BinaryHelpers.WriteHex(writer, 16, this.NumberOfVariables);

					this.RawData = memStream.ToArray();
				}
			}
		}

		internal class MiniChunkEntry
		{
			int _identifier;

			internal int Identifier
			{
				get { return this._identifier; }
				set { this._identifier = value; }
			}
		}
	}
}

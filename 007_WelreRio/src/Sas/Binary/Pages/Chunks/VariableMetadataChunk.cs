/*
 * Reads and writes the chunk holding one 12-byte record per variable: length, indexed flag,
 * version-6 byte, type, transcoded flag and the next write position. Reading derives the record
 * count from the size field, decodes records from offset 16 on, and copies each record onto the
 * parent's variable at the same position. Writing works the other way, building a fresh MiniChunks
 * list and RawData in memory from the parent's variables.
 */
using System.Collections.Generic;
using System.IO;
using App.Caching.Metadata;
using App.Formats;
using WelreRio.Sas;

namespace Sas.Binary.Pages.Chunks
{
    internal class VariableMetadataChunk : SasChunk
    {
        private List<VariableRecord> miniChunks;

        private int pertinentBytes;

        private int startingByteOfFirstCharacterVariable;

        internal VariableMetadataChunk()
		{
			Id = 5;
			Name = Resources2.StringTable[27];
			Description = Resources2.StringTable[28];
            ChunkType = FormatCategory.HostDependent;
        }

        internal List<VariableRecord> MiniChunks { get => miniChunks; set => miniChunks = value; }
        internal int PertinentBytes { get => pertinentBytes; set => pertinentBytes = value; }
        internal int StartingByteOfFirstCharacterVariable { get => startingByteOfFirstCharacterVariable; set => startingByteOfFirstCharacterVariable = value; }

        internal override void ReadSection()
        {
            LoadRawData();
            MiniChunks = new List<VariableRecord>();
            // The size field sits at offset 4 and the start byte of the first character variable
            // at offset 12, both 2 bytes.
            PertinentBytes = Parent.AddMetaData(Resources2.StringTable[30], 4, 2, App.Formats.ChunkType.Core, 0);
            StartingByteOfFirstCharacterVariable = Parent.AddMetaData(Resources2.StringTable[29], 12, 2, App.Formats.ChunkType.Core, 0);
            ParseMiniChunks();
        }

		private void ParseMiniChunks()
		{
			// Each record is 12 bytes and the remainder is dropped: a PertinentBytes of 44 gives 3
			// records, starting at 16, 28 and 40.
			int recordCount = PertinentBytes / 12;
			int offset = 16;
			int recordIndex = 0;
			while (recordIndex < recordCount)
			{
				VariableRecord miniChunk = new VariableRecord();
				// Layout within a record: bytes 0-3 length, 4 indexed, 5 version-6 byte, 6 type, 7
				// transcoded, 8-11 next write position.
				miniChunk.VariableLength = Parent.AddMetaData(Resources2.StringTable[31], offset, 4, App.Formats.ChunkType.MiniChunk, 0);
				miniChunk.IsIndexed = Parent.AddMetaData(Resources2.StringTable[32], offset + 4, 1, App.Formats.ChunkType.MiniChunk, false);
				// The byte is read as an int, so the int overload applies: values up to 4 count as
				// compatible and larger ones do not, and WriteSection writes 4 or 8 to match.
				miniChunk.V6Compatible = ParseV6Compatible(Parent.AddMetaData(Resources2.StringTable[36], offset + 5, 1, App.Formats.ChunkType.MiniChunk, 0));
				miniChunk.VariableType = ParseVariableType(offset + 6);
				miniChunk.Transcoded = Parent.AddMetaData(Resources2.StringTable[33], offset + 7, 1, App.Formats.ChunkType.MiniChunk, false);
				miniChunk.NextWritePosition = Parent.AddMetaData(Resources2.StringTable[34], offset + 8, 4, App.Formats.ChunkType.MiniChunk, 0);
				ApplyMiniChunk(recordIndex, miniChunk);
				MiniChunks.Add(miniChunk);
				offset += 12;
                recordIndex++;
			}
		}

		/// <summary>
		/// Copies a record onto the variable at the same index; records past the variable count
		/// stay in MiniChunks but reach no variable.
		/// </summary>
		private void ApplyMiniChunk(int varCounter, VariableRecord mChunk)
		{
			int count = Parent.Variables.Count;
			if (varCounter < count)
			{
				SasVariable sasVariable = Parent.Variables[varCounter];
				sasVariable.Length = mChunk.VariableLength;
				sasVariable.Indexed = mChunk.IsIndexed;
				sasVariable.Version6Compatible = mChunk.V6Compatible;
				sasVariable.VariableType = mChunk.VariableType;
				sasVariable.Transcoded = mChunk.Transcoded;
			}
		}

        /// <summary>
        /// A type byte of 1 means numeric and any other value, 0 included, means character. In
        /// place of an AddMetaData call, it registers a one-byte ColumnDescriptor at this offset in
        /// the parent's metadata.
        /// </summary>
        private SasVariableType ParseVariableType(int offset)
        {
            SasVariableType result;
            byte typeCode = BinaryHelpers.Subset(RawData, offset, 1)[0];
            if (typeCode == 1)
            {
                result = SasVariableType.Numeric;
            }
            else
            {
                result = SasVariableType.Character;
            }
            ColumnDescriptor metaData = new ColumnDescriptor();
            metaData.Name = Resources2.StringTable[35];
            metaData.Length = 1;
            metaData.MetaDataType = App.Formats.ChunkType.MiniChunk;
            metaData.Start = offset;
            metaData.TypeOfVariable = typeof(SasVariableType);
            Parent.MetaData.Add(metaData);
            return result;
        }

        private bool ParseV6Compatible(int rawData)
        {
            bool result = true;
            if (rawData > 4)
            {
                return false;
            }
            return result;
        }

        /// <summary>
        /// Any nonzero byte counts as not compatible.
        /// </summary>
        private bool ParseV6Compatible(byte rawData)
        {
            bool result = true;
            if (rawData > 0)
            {
                return false;
            }
            return result;
        }

        internal override void WriteSection(long position)
		{
			Start = position;
			Marker = Resources2.StringTable[26];
			MiniChunks = new List<VariableRecord>();
			MemoryStream memoryStream = new MemoryStream(Length);
			try
			{
				BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
				try
				{
					BinaryHelpers.WriteHex(binaryWriter, 0L, Marker);
					int offset = 16;
					// The size field is 12 bytes per variable plus 8, so 3 variables give 44,
					// which ParseMiniChunks reads back as 3 records.
					int value = Parent.Variables.Count * 12 + 8;
					BinaryHelpers.WriteHex(binaryWriter, 4L, value);
					// Offset 12 gets 0 when the first variable is numeric, else 8 bytes per
					// numeric variable: a character first variable with 2 numeric variables writes
					// 16. An empty variable list throws at Variables[0].
					int count = Parent.Variables.FindAll((SasVariable x) => x.VariableType == SasVariableType.Numeric).Count;
					SasVariableType variableType = Parent.Variables[0].VariableType;
					switch (variableType)
					{
						case SasVariableType.Numeric:
							BinaryHelpers.WriteHex(binaryWriter, 12L, 0);
							break;
						default:
							BinaryHelpers.WriteHex(binaryWriter, 12L, count * 8);
							break;
					}
					for (int i = 0; i < Parent.Variables.Count; i++)
					{
						SasVariable sasVariable = Parent.Variables[i];
						VariableRecord miniChunk = new VariableRecord();
						miniChunk.IsIndexed = sasVariable.Indexed;
						miniChunk.VariableLength = sasVariable.Length;
						miniChunk.V6Compatible = sasVariable.Version6Compatible;
						miniChunk.VariableType = sasVariable.VariableType;
						miniChunk.Transcoded = sasVariable.Transcoded;
						// The pre-increments put the fields at record offsets 0, 4, 5, 6, 7 and 8,
						// the same layout ParseMiniChunks reads.
						BinaryHelpers.WriteHex(binaryWriter, offset, miniChunk.VariableLength);
						BinaryHelpers.WriteHex(binaryWriter, offset += 4, miniChunk.IsIndexed);
						if (miniChunk.V6Compatible)
						{
							BinaryHelpers.WriteHex(binaryWriter, offset += 1, 4);
						}
						else
						{
							BinaryHelpers.WriteHex(binaryWriter, offset += 1, 8);
						}
						BinaryHelpers.WriteHex(binaryWriter, offset += 1, (int)miniChunk.VariableType);
						BinaryHelpers.WriteHex(binaryWriter, offset += 1, miniChunk.Transcoded);
						// The next write position is the following variable's
						// StartByteInObservation; the last variable gets 0.
						if (i != Parent.Variables.Count - 1)
						{
							BinaryHelpers.WriteHex(binaryWriter, offset += 1, Parent.Variables[i + 1].StartByteInObservation);
						}
						else
						{
							BinaryHelpers.WriteHex(binaryWriter, offset += 1, 0);
						}
						// Moves past the 4-byte position field, so offset points at the next
						// record, 12 bytes on.
						offset += 4;
						MiniChunks.Add(miniChunk);
					}
					// Writes 0 again into the last record's position field, four bytes back from
					// the final offset.
					BinaryHelpers.WriteHex(binaryWriter, offset - 4, 0);
					RawData = memoryStream.ToArray();
				}
				finally
				{
					if (binaryWriter != null)
					{
						binaryWriter.Dispose();
					}
				}
			}
			finally
			{
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
			}
		}

		/// <summary>
		/// Decoded form of one 12-byte record; WriteSection also builds one per variable to mirror
		/// what it wrote.
		/// </summary>
		internal class VariableRecord
		{
			private int variableLength;

			private bool isIndexed;

			private bool v6Compatible;

			private SasVariableType variableType;

			private bool transcoded;

			private int nextWritePosition;

            internal int VariableLength { get => variableLength; set => variableLength = value; }
            internal bool IsIndexed { get => isIndexed; set => isIndexed = value; }
            internal bool V6Compatible { get => v6Compatible; set => v6Compatible = value; }
            internal SasVariableType VariableType { get => variableType; set => variableType = value; }
            internal bool Transcoded { get => transcoded; set => transcoded = value; }
            internal int NextWritePosition { get => nextWritePosition; set => nextWritePosition = value; }
        }
	}
}

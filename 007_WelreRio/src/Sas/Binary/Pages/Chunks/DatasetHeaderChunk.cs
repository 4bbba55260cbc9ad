/*
 * Reads and writes a dataset header chunk. On read it loads the chunk bytes, records the size
 * field and a procedure marker as metadata, then copies each variable's name, format, informat and
 * label out of the raw data using offsets from the variable name chunk and from each variable's
 * mini chunk. On write it lays the dataset label and each variable's strings end to end after a
 * fixed 40-byte prefix and stores the offsets it used back into each variable's mini chunk.
 */
using System;
using System.IO;
using App.Formats;
using WelreRio.Sas;

namespace Sas.Binary.Pages.Chunks
{
	internal class DatasetHeaderChunk : SasChunk
	{
		private int pertinentBytes;

		private ProcedureType dataStepMarker;

        internal int PertinentBytes { get => pertinentBytes; set => pertinentBytes = value; }
        internal ProcedureType DataStepMarker { get => dataStepMarker; set => dataStepMarker = value; }

        internal DatasetHeaderChunk()
		{
			Id = 3;
			Name = Resources2.StringTable[12];
			Description = Resources2.StringTable[13];
            ChunkType = FormatCategory.HostDependent;
        }

		internal override void ReadSection()
		{
			LoadRawData();
			PertinentBytes = Parent.AddMetaData(Resources2.StringTable[15], 4, 2, App.Formats.ChunkType.Core, 0);
			ProcedureType? parsedMarker = null;
			// When the 8 bytes at offset 32 do not parse, parsedMarker stays null and the default
			// ProcedureType is stored.
			ValueConverter.TryParse<ProcedureType?>(Parent.AddMetaData(Resources2.StringTable[17], 32, 8, App.Formats.ChunkType.Core, string.Empty), out parsedMarker);
			if (parsedMarker.HasValue)
			{
				DataStepMarker = parsedMarker.Value;
			}
			else
			{
				DataStepMarker = default(ProcedureType);
			}
			ParseContextInformation();
			ApplyVariableNames();
		}

		private void ParseContextInformation()
		{
		}

		internal void ApplyVariableNames()
		{
			VariableNameChunk nameChunk = null;
			foreach (SasChunk chunk in Parent.FirstDataPage.Chunks)
			{
				// The loop does not stop at a match, so when several chunks match, the last one is
				// used.
				if (chunk.Name.Split(' ')[0] == Resources2.ReadLatinString(""))
				{
					nameChunk = (VariableNameChunk)chunk;
				}
			}
			// With no matching name chunk, no variable gets a name, format, informat or label
			// here.
			if (nameChunk == null)
			{
				return;
			}
			for (int i = 0; i < nameChunk.MiniChunks.Count; i++)
			{
				VariableNameChunk.VariableNameEntry entry = nameChunk.MiniChunks[i];
				// Values are applied only when the variable list holds at least as many entries as
				// there are name entries; otherwise every entry is skipped.
				if (Parent.Variables.Count < nameChunk.MiniChunks.Count)
				{
					continue;
				}
				SasVariable variable = Parent.Variables[i];
				// Stored offsets are shifted by 4 before reading: a NameStart of 36 reads the name
				// from offset 40.
				int nameStart = entry.NameStart + 4;
				variable.Id = i;
				variable.Name = Parent.AddMetaData(Resources2.ReadLatinString(""), nameStart, entry.NameLength, App.Formats.ChunkType.MiniChunk, string.Empty);
				// Format, informat and label positions come from the variable's own MiniChunk, not
				// from the name entry, so that mini chunk must already be set.
				variable.FormatName = Parent.AddMetaData(Resources2.ReadLatinString(""), variable.MiniChunk.FormatNameOffset + 4, variable.MiniChunk.FormatNameLength, App.Formats.ChunkType.MiniChunk, string.Empty);
				variable.InformatName = Parent.AddMetaData(Resources2.ReadLatinString(""), variable.MiniChunk.InformatNameOffset + 4, variable.MiniChunk.InformatNameLength, App.Formats.ChunkType.MiniChunk, string.Empty);
				variable.Label = Parent.AddMetaData(Resources2.ReadLatinString(""), variable.MiniChunk.LabelOffset + 4, variable.MiniChunk.LabelLength, App.Formats.ChunkType.MiniChunk, string.Empty);
			}
		}
        
        /// <summary>
        /// Builds the whole chunk in memory and keeps it in RawData; position is only recorded in
        /// Start.
        /// </summary>
        internal override void WriteSection(long position)
		{
			Start = position;
			Marker = Resources2.StringTable[11];
			BinaryWriter writer;
			using (MemoryStream stream = new MemoryStream(Length))
			using (writer = new BinaryWriter(stream))
			{
				BinaryHelpers.WriteHex(writer, 0L, Marker);
				BinaryHelpers.WriteHex(writer, 4L, ComputeHeaderSize());
				BinaryHelpers.WriteHex(writer, 14L, 15872);
				BinaryHelpers.WriteString(writer, 16L, new string(' ', 16));
				// Strings begin at 32 with the 8-byte string, then the optional dataset label,
				// then each variable's strings; offset advances by ChunkLengthOf, not by the raw
				// string length.
				int offset = 32;
				BinaryHelpers.WriteString(writer, offset, Resources2.StringTable[16]);
				offset += 8;
				if (Parent.Label != null)
				{
					BinaryHelpers.WriteString(writer, offset, Parent.Label);
					offset += Parent.ChunkLengthOf(Parent.Label);
				}
				foreach (SasVariable variable in Parent.Variables)
				{
					if (variable.Name != null)
					{
						BinaryHelpers.WriteString(writer, offset, variable.Name);
						offset += Parent.ChunkLengthOf(variable.Name);
					}
					// A label is skipped when it is empty or equal to the name, and then its
					// offset in the mini chunk is left unchanged.
					if (!string.IsNullOrEmpty(variable.Label) && variable.Label != variable.Name)
					{
						BinaryHelpers.WriteString(writer, offset, variable.Label);
						variable.MiniChunk.LabelOffset = offset;
						offset += Parent.ChunkLengthOf(variable.Label);
					}
					if (variable.FormatName != null)
					{
						BinaryHelpers.WriteString(writer, offset, variable.FormatName);
						variable.MiniChunk.FormatNameOffset = offset;
						offset += Parent.ChunkLengthOf(variable.FormatName);
					}
					if (variable.InformatName != null)
					{
						BinaryHelpers.WriteString(writer, offset, variable.InformatName);
						variable.MiniChunk.InformatNameOffset = offset;
						offset += Parent.ChunkLengthOf(variable.InformatName);
					}
				}
				// An 8-space string closes the chunk after the last variable's strings.
				BinaryHelpers.WriteString(writer, offset, new string(' ', 8));
				RawData = stream.ToArray();
			}
		}

		/// <summary>
		/// The header size is 28 + record size + 8, so a record size of 100 gives 136; the value is
		/// also kept in PertinentBytes.
		/// </summary>
		internal int ComputeHeaderSize()
		{
			int recordSize = Parent.Chunk3RecordSize;
			PertinentBytes = 28 + recordSize + 8;
			return PertinentBytes;
		}
	}
}

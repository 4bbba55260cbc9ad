/*
 * Reads and writes the chunk that locates each variable's name: an 8-byte entry per variable
 * holding the name's start and length, plus two fields kept as they are. Reading takes the entry
 * count from the second chunk of the parent's first data page, so that chunk must be read first,
 * and DatasetHeaderChunk.ApplyVariableNames later pulls names through these entries. Writing
 * rebuilds the entries from the parent's variables, placing each name after the previous
 * variable's strings.
 */
using System.Collections.Generic;
using System.IO;
using App.Formats;
using WelreRio.Sas;

namespace Sas.Binary.Pages.Chunks
{
    internal class VariableNameChunk : SasChunk
    {
        private List<VariableNameEntry> miniChunks;

        private int pertinentBytes;

        internal List<VariableNameEntry> MiniChunks { get => miniChunks; set => miniChunks = value; }
        internal int PertinentBytes { get => pertinentBytes; set => pertinentBytes = value; }

        internal VariableNameChunk()
        {
            Id = 4;
            Name = Resources2.ReadLatinString("");
            Description = Resources2.ReadLatinString("");
            ChunkType = FormatCategory.HostDependent;
        }

        internal override void ReadSection()
        {
            LoadRawData();
            MiniChunks = new List<VariableNameEntry>();
            PertinentBytes = Parent.AddMetaData(Resources2.ReadLatinString(""), 4, 2, App.Formats.ChunkType.Core, 0);
            ReadVariableNames();
        }

        internal void ReadVariableNames()
        {
            // The count comes from the chunk at index 1, which must be a VariableCountChunk or the
            // cast throws.
            int numberOfVariables = ((VariableCountChunk)Parent.FirstDataPage.Chunks[1]).NumberOfVariables;
            // Entries start at 12 and take 8 bytes each: bytes 0-1 and 6-7 unknown, 2-3 name
            // start, 4-5 name length, so the third entry sits at 28.
            int offset = 12;
            for (int i = 0; i < numberOfVariables; i++)
            {
                VariableNameEntry entry = new VariableNameEntry();
                entry.Unknown01 = Parent.AddMetaData(Resources2.ReadLatinString(""), offset, 2, App.Formats.ChunkType.MiniChunk, 0);
                entry.NameStart = Parent.AddMetaData(Resources2.ReadLatinString(""), offset + 2, 2, App.Formats.ChunkType.MiniChunk, 0);
                entry.NameLength = Parent.AddMetaData(Resources2.ReadLatinString(""), offset + 4, 2, App.Formats.ChunkType.MiniChunk, 0);
                entry.Unknown02 = Parent.AddMetaData(Resources2.ReadLatinString(""), offset + 6, 2, App.Formats.ChunkType.MiniChunk, 0);
                MiniChunks.Add(entry);
                offset += 8;
            }
        }

        internal override void WriteSection(long position)
        {
            Marker = Resources2.ReadLatinString("");
            Start = position;
            MiniChunks = new List<VariableNameEntry>();
            using (MemoryStream stream = new MemoryStream(Length))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                BinaryHelpers.WriteHex(writer, 0L, Marker);
                int offset = 12;
                // The size field is 8 bytes per variable plus 8, matching the entry size.
                BinaryHelpers.WriteHex(writer, 4L, Parent.Variables.Count * 8 + 8);
                // Name offsets start at 36; each variable moves the next start past all of its
                // padded strings.
                int nameStart = 36;
                foreach (SasVariable variable in Parent.Variables)
                {
                    VariableNameEntry entry = new VariableNameEntry();
                    // Name must not be null here, and NameLength is its character count, not the
                    // padded length.
                    entry.NameLength = variable.Name.Length;
                    entry.NameStart = nameStart;
                    entry.Unknown01 = 0;
                    entry.Unknown02 = 0;
                    BinaryHelpers.WriteHex(writer, offset, entry.Unknown01);
                    BinaryHelpers.WriteHex(writer, offset += 2, entry.NameStart);
                    BinaryHelpers.WriteHex(writer, offset += 2, entry.NameLength);
                    BinaryHelpers.WriteHex(writer, offset += 2, entry.Unknown02);
                    offset += 2;
                    MiniChunks.Add(entry);
                    nameStart += GetTextLength(variable);
                }
                RawData = stream.ToArray();
            }
        }

        /// <summary>
        /// Sums ChunkLengthOf over name, label, format and informat, so the next name starts past
        /// all four strings.
        /// </summary>
        private int GetTextLength(SasVariable variable)
        {
            int length = 0;
            length += Parent.ChunkLengthOf(variable.Name);
            length += Parent.ChunkLengthOf(variable.Label);
            length += Parent.ChunkLengthOf(variable.FormatName);
            length += Parent.ChunkLengthOf(variable.InformatName);
            return length;
        }

        internal class VariableNameEntry
        {
            private int unknown01;

            private int nameStart;

            private int nameLength;

            private int unknown02;

            internal int Unknown01 { get => unknown01; set => unknown01 = value; }
            internal int NameStart { get => nameStart; set => nameStart = value; }
            internal int NameLength { get => nameLength; set => nameLength = value; }
            internal int Unknown02 { get => unknown02; set => unknown02 = value; }
        }
    }
}

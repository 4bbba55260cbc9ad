/*
 * Reads and writes a section made of one 8-byte entry per variable, each giving where that
 * variable's name starts and how long it is, plus two 2-byte fields. Reading loads the raw bytes,
 * takes a 2-byte count at offset 4, then walks the entries from offset 12. The number of entries
 * comes from the Chunk1 of the first data page, not from that count, so that chunk must already be
 * read. Writing rebuilds the entries from Parent.Variables and places the name starts one after
 * another from 36.
 */
using System.Collections.Generic;

namespace WelreRio.Sas.Internal.Sections
{
    class Chunk4 : Section
    {
        private List<MiniChunk> _miniChunks;
        /// <summary>
        /// On write this is not set; the value written at offset 4 is Variables.Count * 8 + 8.
        /// </summary>
        private int _pertinentBytes;

        internal List<MiniChunk> MiniChunks
        {
            get { return _miniChunks; }
            set { _miniChunks = value; }
        }

        internal int PertinentBytes
        {
            get { return _pertinentBytes; }
            set { _pertinentBytes = value; }
        }


        internal Chunk4()
        {
            this.Id = 4;
            this.Name = "04 - Variable Table Metadata";
            this.Description = "Describes chunk 3.";
            this.ChunkType = Sas.ChunkType.HostDependent;
        }

        internal override void ReadSection()
        {
            // Loads this section's raw bytes first; every field below is then read at a fixed
            // offset.
            GetRawData();
            MiniChunks = new List<MiniChunk>();
            PertinentBytes = Parent.GetValue("Pertinent Bytes", 4, 2, MetaDataType.Core, 0);
            GetMiniChunks();
        }

        internal void GetMiniChunks()
        {
            // Chunks[1] must hold a Chunk1, or the cast throws InvalidCastException. With n = 3
            // the entries are read at offsets 12, 20 and 28.
            int n = ((Chunk1)Parent.FirstDataPage.Chunks[1]).NumberOfVariables;
            int i = 12;
            for (int j = 0; j < n; j++)
            {
                MiniChunk m = new MiniChunk();
                // Each entry is four 2-byte fields at i, i + 2, i + 4 and i + 6.
                m.Unknown01 = Parent.GetValue("Unknown 1", i, 2, MetaDataType.MiniChunk, 0);
                m.NameStart = Parent.GetValue("Name Start", i + 2, 2, MetaDataType.MiniChunk, 0);
                m.NameLength = Parent.GetValue("Name Length", i + 4, 2, MetaDataType.MiniChunk, 0);
                m.Unknown02 = Parent.GetValue("Unknown 2", i + 6, 2, MetaDataType.MiniChunk, 0);
                MiniChunks.Add(m);

                i += 8;
            }        
        }

        internal override void WriteSection(long start)
        {
            Marker = "FFFFFFFF";
            Start = start;
            // The list is rebuilt from scratch, so any entries kept from an earlier read are
            // dropped.
            MiniChunks = new List<MiniChunk>();
            // Length only sets the stream's starting capacity; ToArray returns the bytes the
            // stream actually holds.
            using (System.IO.MemoryStream m = new System.IO.MemoryStream(Length))
            {
                using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(m))
                {
                    Binary.WriteHex(w, 0, Marker);

                    int i = 12;

                    // With 3 variables this writes 3 * 8 + 8 = 32.
                    Binary.WriteHex(w, 4, (Parent.Variables.Count * 8) + 8);

                    // The first name starts at 36, and each later start is moved on by the
                    // previous variable's AdjustChunk3StartByte total. With totals of 8 and 12,
                    // the starts are 36, 44 and 56.
                    int baseNameLength = 36;

                    foreach (SasVariable v in Parent.Variables)
                    {
                        MiniChunk newChunk = new MiniChunk();
                        newChunk.NameLength = v.Name.Length;
                        newChunk.NameStart = baseNameLength;
                        newChunk.Unknown01 = 0;
                        newChunk.Unknown02 = 0;

                        Binary.WriteHex(w, i, newChunk.Unknown01);
                        // Each i += 2 runs before its write, so the first entry's fields land at
                        // 12, 14, 16 and 18. The i += 2 after them moves the next entry to 20.
                        Binary.WriteHex(w, i += 2, newChunk.NameStart);
                        Binary.WriteHex(w, i += 2, newChunk.NameLength);
                        Binary.WriteHex(w, i += 2, newChunk.Unknown02);
                        i += 2;

                        MiniChunks.Add(newChunk);

                        baseNameLength += AdjustChunk3StartByte(v);
                    }

                    RawData = m.ToArray();
                }
            }
        }

        /// <summary>
        /// Adds up Parent.GetByteAdjustment for the variable's name, label, format name and
        /// informat name. The result is the space those four strings take, which sets where the
        /// next variable's name starts.
        /// </summary>
        private int AdjustChunk3StartByte(SasVariable v)
        {
            int addition = 0;
            addition += Parent.GetByteAdjustment(v.Name);
            addition += Parent.GetByteAdjustment(v.Label);
            addition += Parent.GetByteAdjustment(v.FormatName);
            addition += Parent.GetByteAdjustment(v.InformatName);
            
            return addition;
        }
        

        /// <summary>
        /// One entry of this section. The values are kept as int, but each is read from and written
        /// to a 2-byte field.
        /// </summary>
        internal class MiniChunk
        {
            private int _unknown01;

            internal int Unknown01
            {
                get { return _unknown01; }
                set { _unknown01 = value; }
            }
            private int _nameStart;

            internal int NameStart
            {
                get { return _nameStart; }
                set { _nameStart = value; }
            }
            private int _nameLength;

            internal int NameLength
            {
                get { return _nameLength; }
                set { _nameLength = value; }
            }
            private int _unknown02;

            internal int Unknown02
            {
                get { return _unknown02; }
                set { _unknown02 = value; }
            }

        }
    }
}

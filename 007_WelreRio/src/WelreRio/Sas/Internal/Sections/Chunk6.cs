/*
 * Reads a section holding 2-byte header fields at offsets 4, 6, 12, 16 and 18, followed by a run
 * of 2-byte identifiers from offset 30. The value at 18 sets how many identifiers are read.
 * Writing lays down the marker, Length - 12 at offset 4, PertinentBytes at 12 and
 * NumberOfVariables at 16. Those properties and Length must therefore be set, for example by
 * ReadSection, before WriteSection runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.Sas.Internal.Sections
{
    class Chunk6 : Section
    {
        private List<MiniChunk> _miniChunks;
        private int _pertinentBytes;
        private int _bytesWithData;
        private int _unk01;
        private int _numberOfVariables;
        /// <summary>
        /// Read from offset 18; GetMiniChunks uses it as the number of identifiers to read.
        /// </summary>
        private int _numberOfMiniChunksIncludingDividers;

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

        internal int BytesWithData
        {
            get { return _bytesWithData; }
            set { _bytesWithData = value; }
        }

        internal int Unk01
        {
            get { return _unk01; }
            set { _unk01 = value; }
        }

        internal int NumberOfVariables
        {
            get { return _numberOfVariables; }
            set { _numberOfVariables = value; }
        }

        internal int NumberOfMiniChunksIncludingDividers
        {
            get { return _numberOfMiniChunksIncludingDividers; }
            set { _numberOfMiniChunksIncludingDividers = value; }
        }


        internal Chunk6()
        {
            this.Id = 6;
            this.Name = "06 - Unknown";
            this.Description = "Appears related to the variable sizes.";
            this.ChunkType = Sas.ChunkType.HostDependent;
            
        }

        internal override void ReadSection()
        {
            GetRawData();
            this.MiniChunks = new List<MiniChunk>();
            PertinentBytes = Parent.GetValue("Pertinent Bytes", 4, 2, MetaDataType.Core, 0);
            Unk01 = Parent.GetValue("Unknown", 6, 2, MetaDataType.Core, 0);
            BytesWithData = Parent.GetValue("Bytes With Data", 12, 2, MetaDataType.Core, 0);
            NumberOfVariables = Parent.GetValue("Number Of Variables", 16, 2, MetaDataType.Core, 0);
            NumberOfMiniChunksIncludingDividers = Parent.GetValue("Number Of Mini Chunks (Includes Dividers)", 18, 2, MetaDataType.Core, 0);
            GetMiniChunks();
        }

        private void GetMiniChunks()
        {
            // Identifiers sit back to back from 30; a count of 4 reads them at 30, 32, 34 and 36.
            int i = 30;
            int nMiniChunks = NumberOfMiniChunksIncludingDividers;
            
            for (int j = 0; j < nMiniChunks; j++)
            {
                MiniChunk m = new MiniChunk();
                m.Identifier = Parent.GetValue("Identifier", i, 2, MetaDataType.MiniChunk, 0);
                MiniChunks.Add(m);
                i += 2;
            }        
        }

       

        internal override void WriteSection(long start)
        {
            Start = start;
            Marker = "FEFFFFFF";
            // Length only sets the stream's starting capacity; ToArray returns the bytes the
            // stream actually holds.
            using (System.IO.MemoryStream m = new System.IO.MemoryStream(Length))
            {
                using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(m))
                {                    
                    Binary.WriteHex(w, 0, Marker);
                    // With Length 100 this writes 88.
                    Binary.WriteHex(w, 4, Length-12);
                    Binary.WriteHex(w, 12, PertinentBytes);
                    Binary.WriteHex(w, 16, NumberOfVariables);

                    RawData = m.ToArray();
                }
            }
        }

        internal class MiniChunk
        {
            private int _identifier;

            internal int Identifier
            {
                get { return _identifier; }
                set { _identifier = value; }
            }
        }
    }
}

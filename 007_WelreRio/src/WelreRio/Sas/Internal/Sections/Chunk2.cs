/*
 * Handles the chunk directory: the counts of host and core chunks and, for each chunk, an
 * identifier, presence flags and array positions. ReadSection reads the counts and copies them to
 * Parent.FirstDataPage. It then walks fixed 20-byte records from offset 64 to build MiniChunks and
 * ChunkProcessingOrder. WriteSection instead replaces MiniChunks with seven fixed records. It also
 * pulls a byte count from the Chunk3 at index 3 of FirstDataPage.Chunks, so that count must be
 * calculated before this chunk is written.
 */
namespace WelreRio.Sas.Internal.Sections
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    internal class Chunk2 : Section
    {
        #region MiniChunk

        /// <summary>
        /// One directory record. When read, it occupies 20 bytes as five four-byte fields in the
        /// order Identifier, IsExisting, ArrayNumber, IsExisting2, ArrayNumber2.
        /// </summary>
        internal class MiniChunk
        {
            #region Properties

            internal int Identifier { get { return this._identifier; } set { this._identifier = value; } }
            private int _identifier;

            internal bool IsExisting { get { return this._isExisting; } set { this._isExisting = value; } }
            private bool _isExisting;

            internal int ArrayNumber { get { return this._arrayNumber; } set { this._arrayNumber = value; } }
            private int _arrayNumber;

            internal bool IsExisting2 { get { return this._isExisting2; } set { this._isExisting2 = value; } }
            private bool _isExisting2;

            internal int ArrayNumber2 { get { return this._arrayNumber2; } set { this._arrayNumber2 = value; } }
            private int _arrayNumber2;

            #endregion Properties

            #region Constructor

            internal MiniChunk()
            {
            }

            internal MiniChunk(int id, int arrayNumber, int arrayNumber2, bool isExisting, bool isExisting2)
            {
                this.Identifier = id;
                this.ArrayNumber = arrayNumber;
                this.ArrayNumber2 = arrayNumber2;
                this.IsExisting = isExisting;
                this.IsExisting2 = isExisting2;
            }

            #endregion Constructor
        }

        #endregion

        #region Constructor

        internal Chunk2()
            : base()
        {
            this.Name = "02 - Chunk Processing Description";
            this.Id = 2;
            this.Description = "Describes chunk ids, whether they exist, and what order to process them in.";
            this.ChunkType = ChunkType.Core;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Filled only by ReadSection. It holds the zero-based ArrayNumber of each record flagged
        /// as existing, in the order the records appear.
        /// </summary>
        internal List<int> ChunkProcessingOrder { get { return this._chunkProcessingOrder; } set { this._chunkProcessingOrder = value; } }
        private List<int> _chunkProcessingOrder;

        internal int BytesInChunk3ForVariables { get { return this._bytesInChunk3ForVariables; } set { this._bytesInChunk3ForVariables = value; } }
        private int _bytesInChunk3ForVariables;

        internal int TotalUsedHostChunks { get { return this._totalUsedHostChunks; } set { this._totalUsedHostChunks = value; } }
        private int _totalUsedHostChunks;

        internal int TotalUsedCoreAndHostChunks { get { return this._totalUsedCoreAndHostChunks; } set { this._totalUsedCoreAndHostChunks = value; } }
        private int _totalUsedCoreAndHostChunks;

        internal List<MiniChunk> MiniChunks { get { return this._miniChunks; } set { this._miniChunks = value; } }
        private List<MiniChunk> _miniChunks;

        #endregion Properties

        #region Public Methods

        internal override void ReadSection()
        {
            this.GetRawData();
            
            this.ChunkProcessingOrder = new List<int>();
            this.MiniChunks = new List<MiniChunk>();

            this.TotalUsedHostChunks = this.Parent.GetValue("Total Used Host Chunks", 8, 4, MetaDataType.Core, 0);
            this.TotalUsedCoreAndHostChunks = this.Parent.GetValue("Total Used Core And Host Chunks", 12, 4, MetaDataType.Core, 0);
            
            this.Parent.FirstDataPage.TotalHostChunks = (short)this.TotalUsedHostChunks;
            this.Parent.FirstDataPage.TotalCoreAndHostChunks = (short)this.TotalUsedCoreAndHostChunks;
            // The core count is the difference of the two totals read above. For example, 7 core
            // and host chunks with 3 host chunks give 4 core chunks.
            this.Parent.FirstDataPage.TotalCoreChunks = (short)(this.TotalUsedCoreAndHostChunks - this.TotalUsedHostChunks);
            
            this.GetMiniChunks();
        }

        /// <summary>
        /// Reads one record per chunk counted in TotalUsedCoreAndHostChunks. Record i starts at 64
        /// + 20 * i, so the third record begins at offset 104. A count of zero or less reads no
        /// records.
        /// </summary>
        private void GetMiniChunks()
        {
            int offset = 64;

            for (int i = 0; i < this.TotalUsedCoreAndHostChunks; i++)
            {
                MiniChunk miniChunk = new MiniChunk();

                miniChunk.Identifier = this.Parent.GetValue("Identifier", offset, 4, MetaDataType.MiniChunk, 0);
                // A flag is true only when the stored value is exactly 1. Zero or any other value
                // gives false.
                miniChunk.IsExisting = this.Parent.GetValue("Is Existing", offset + 4, 4, MetaDataType.MiniChunk, 0) == 1;
                miniChunk.ArrayNumber = this.Parent.GetValue("Array Number", offset + 8, 4, MetaDataType.MiniChunk, 0);
                miniChunk.IsExisting2 = this.Parent.GetValue("Is Existing 2", offset + 12, 4, MetaDataType.MiniChunk, 0) == 1;
                miniChunk.ArrayNumber2 = this.Parent.GetValue("Array Number 2", offset + 16, 4, MetaDataType.MiniChunk, 0);

                // Converts positions from one-based to zero-based, keyed on ArrayNumber alone. A
                // stored 6 becomes 5, and a stored 0 stays 0. Both numbers drop by one together,
                // so ArrayNumber2 becomes -1 if it was stored as 0 while ArrayNumber was positive.
                if (miniChunk.ArrayNumber > 0)
                {
                    miniChunk.ArrayNumber -= 1;
                    miniChunk.ArrayNumber2 -= 1;
                }

                if (miniChunk.IsExisting)
                {
                    this.ChunkProcessingOrder.Add(miniChunk.ArrayNumber);
                }

                this.MiniChunks.Add(miniChunk);

                offset += 20;
            }
        }

        /// <summary>
        /// Each call rebuilds MiniChunks, which discards any records loaded by ReadSection.
        /// </summary>
        internal override void WriteSection(long start)
        {
            this.Start = start;
            this.Marker = "00FCFFFF";

            this.MiniChunks = new List<MiniChunk>();
            // Four records are marked existing, with array positions 6, 4, 5 and 7. The last three
            // are marked absent, with positions 0.
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFFC"), 6, 6, true, true));
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFFD"), 4, 4, true, true));
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFFF"), 5, 5, true, true));
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFFE"), 7, 7, true, true));
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFFB"), 0, 0, false, false));
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFFA"), 0, 0, false, false));
            this.MiniChunks.Add(new MiniChunk(Binary.ConvertHexToInt32("FFFFFFF9"), 0, 0, false, false));
            

            using (MemoryStream ms = new MemoryStream(this.Length))
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    Binary.WriteHex(bw, 0, this.Marker);
                    Binary.WriteHex(bw, 4, this.GetChunk3Bytes());
                    // Both counts are written as this object currently holds them. In this class,
                    // only ReadSection assigns them.
                    Binary.WriteHex(bw, 8, this.TotalUsedHostChunks);
                    Binary.WriteHex(bw, 12, this.TotalUsedCoreAndHostChunks);
                    Binary.WriteHex(bw, 56, "0C");
                    Binary.WriteHex(bw, 57, this.TotalUsedCoreAndHostChunks);

                    this.WriteMiniChunks(bw, 64);

                    RawData = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Takes the section by position, at index 3, not by Id. The cast throws
        /// InvalidCastException if that slot holds another section type. The result is whatever
        /// PertinentBytes currently holds, so Chunk3.CalculatePertinentBytes must have run for it
        /// to be current.
        /// </summary>
        private int GetChunk3Bytes()
        {
            Chunk3 chunk = (Chunk3)this.Parent.FirstDataPage.Chunks[3];

            return chunk.PertinentBytes;
        }

        /// <summary>
        /// Uses the same 20-byte stride and field order that GetMiniChunks reads, starting from the
        /// given offset.
        /// </summary>
        private void WriteMiniChunks(BinaryWriter bw, long start)
        {
            foreach (MiniChunk miniChunk in this.MiniChunks)
            {
                Binary.WriteHex(bw, start, miniChunk.Identifier);
                Binary.WriteHex(bw, start + 4, miniChunk.IsExisting);
                Binary.WriteHex(bw, start + 8, miniChunk.ArrayNumber);
                Binary.WriteHex(bw, start + 12, miniChunk.IsExisting2);
                Binary.WriteHex(bw, start + 16, miniChunk.ArrayNumber2);

                start += 20;
            }
        }

        #endregion
    }
}

/*
 * Reads and writes the metadata chunk of a dataset's first page, which holds host and core chunk
 * counts followed by a table of 20-byte mini chunk records. ReadSection loads the raw bytes and
 * reads the two counts at offsets 8 and 12. It copies those counts onto the parent's
 * FirstDataPage, then ReadMiniChunks decodes one record per counted chunk and collects the array
 * numbers of existing ones in ChunkProcessingOrder. WriteSection replaces MiniChunks with a fixed
 * list of seven records, then serialises the marker, byte total, counts and records into RawData.
 * GetTotalBytesInChunk needs the parent's first data page to be populated before WriteSection
 * runs.
 */
namespace Sas.Binary.Pages.Chunks
{
    using System;
    using System.Collections.Generic;

    using App.Formats;
    using WelreRio.Sas;

    internal class ChunkTableSection : SasChunk
    {
        #region Fields
        /// <summary>
        /// Array numbers, after the minus-one adjustment, of mini chunks whose IsExisting flag is
        /// set, in the order their records appear; only ReadSection fills it.
        /// </summary>
        private List<Int32> chunkProcessingOrder;

        private Int32 bytesInChunk3ForVariables;
        /// <summary>
        /// The two counts come from offsets 8 and 12, and their difference is the core chunk count.
        /// WriteSection writes them back as they stand, so a caller building a new file must set
        /// both before writing.
        /// </summary>
        private Int32 totalUsedHostChunks;
        private Int32 totalUsedCoreAndHostChunks;

        /// <summary>
        /// On read this holds one entry per counted record; on write it always holds the seven
        /// hard-coded entries.
        /// </summary>
        private List<MiniChunk> miniChunks;
        #endregion

        #region Object Properties
        internal List<Int32> ChunkProcessingOrder
        {
            get { return this.chunkProcessingOrder; }
            set { this.chunkProcessingOrder = value; }
        }

        internal Int32 BytesInChunk3ForVariables
        {
            get { return this.bytesInChunk3ForVariables; }
            set { this.bytesInChunk3ForVariables = value; }
        }
        internal Int32 TotalUsedHostChunks
        {
            get { return this.totalUsedHostChunks; }
            set { this.totalUsedHostChunks = value; }
        }
        internal Int32 TotalUsedCoreAndHostChunks
        {
            get { return this.totalUsedCoreAndHostChunks; }
            set { this.totalUsedCoreAndHostChunks = value; }
        }

        internal List<MiniChunk> MiniChunks
        {
            get { return this.miniChunks; }
            set { this.miniChunks = value; }
        }
        #endregion

        /// <summary>
        /// Id 2 and the core category identify this section to the parent; Name and Description
        /// share one label.
        /// </summary>
        internal ChunkTableSection()
        {
            this.Name = "PAGE_META_DATA";
            this.Id = 2;

            this.Description = "PAGE_META_DATA";
            this.ChunkType = FormatCategory.Core;
        }

        #region Abstract Member Implementation
        internal override void ReadSection()
        {
            base.LoadRawData();
            // Both lists are recreated, so a repeated read does not append to the results of an
            // earlier one.
            this.ChunkProcessingOrder = new List<Int32>();
            this.MiniChunks = new List<MiniChunk>();

            // The values AddMetaData returns for offsets 8 and 12 become the two counts.
            this.TotalUsedHostChunks = this.Parent.AddMetaData("0000008", 8, 4, App.Formats.ChunkType.Core, 0);
            this.TotalUsedCoreAndHostChunks = this.Parent.AddMetaData("0000012", 12, 4, App.Formats.ChunkType.Core, 0);

            this.Parent.FirstDataPage.TotalHostChunks = (Int16)this.TotalUsedHostChunks;
            this.Parent.FirstDataPage.TotalCoreAndHostChunks = (Int16)this.TotalUsedCoreAndHostChunks;
            // The core count is derived by subtraction: for example, a total of 7 with 0 host
            // chunks gives 7 core chunks. The Int16 casts keep only the low 16 bits in the default
            // unchecked context.
            this.Parent.FirstDataPage.TotalCoreChunks = (Int16)(this.TotalUsedCoreAndHostChunks - this.TotalUsedHostChunks);

            // Must run after TotalUsedCoreAndHostChunks is set, because that count bounds its
            // loop; a count of zero or less reads no records.
            ReadMiniChunks();
        }

        private void ReadMiniChunks()
        {
            //Mini chunks start at byte 64
            Int32 currentByte = 0x00040;

            //For Every Mini Chunk that we expect to have in this header
            for (Int32 i = 0; i < TotalUsedCoreAndHostChunks; i++)
            {
                //Read in a Mini Chunk
                MiniChunk miniChunk = new MiniChunk();
                // Record i starts at 64 + 20*i. For example, the third record (i = 2) spans bytes
                // 104 to 123, with its five 4-byte fields at 104, 108, 112, 116 and 120.
                miniChunk.Identifier = Parent.AddMetaData("0000000", currentByte, 4, App.Formats.ChunkType.MiniChunk, 0);

                //Identifier Column
                miniChunk.IsExisting = Parent.AddMetaData("0000000", currentByte + 4, 4, App.Formats.ChunkType.MiniChunk, 0) == 1;
                // The flags compare against exactly 1, so any other stored value, such as 2, reads
                // as false.
                miniChunk.ArrayNumber = Parent.AddMetaData("0000000", currentByte + 8, 4, App.Formats.ChunkType.MiniChunk, 0);

                //Offset Length
                miniChunk.IsExisting2 = Parent.AddMetaData("0000000", currentByte + 12, 4, App.Formats.ChunkType.MiniChunk, 0) == 1;
                miniChunk.ArrayNumber2 = Parent.AddMetaData("0000000", currentByte + 16, 4, App.Formats.ChunkType.MiniChunk, 0);

                //To find actual array indexes we have to subtract one since it is a relative value
                if (miniChunk.ArrayNumber > 0)
                {
                    // Only ArrayNumber decides the adjustment. A stored ArrayNumber of 6 becomes
                    // 5, and ArrayNumber2 is lowered with it even when it was 0, giving -1. A
                    // stored ArrayNumber of 0 leaves both values unchanged.
                    miniChunk.ArrayNumber -= 1;
                    miniChunk.ArrayNumber2 -= 1;
                }
                if (miniChunk.IsExisting)
                {
                    // Records with IsExisting false still go into MiniChunks but are left out of
                    // the processing order.
                    ChunkProcessingOrder.Add(miniChunk.ArrayNumber);
                }

                //Add to Array
                this.MiniChunks.Add(miniChunk);

                //Each mini chunk takes up 20 bytes
                currentByte += 20;
            }
        }

        internal override void WriteSection(Int64 byteLocation)
        {
            // Start records where the section is placed; the write offsets below are relative to
            // this section's own buffer, not to byteLocation.
            this.Start = byteLocation;
            this.Marker = BaseConstants.HEADER_METADATA_MARKER;

            //Hard Code Ordering
            this.MiniChunks = new List<MiniChunk>();
            // These values are written as stored, before the minus-one adjustment ReadMiniChunks
            // applies. Reading this output back would give array numbers 5, 3, 4 and 6 for the
            // first four records. The last three records have both flags false and zero array
            // numbers.
            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_DATA_ROW_LENGTH), 0x0006, 0x0006, true, true));
            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_COLUMN_LIST), 0x0004, 0x0004, true, true));
            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_ROW_RECORD_COUNT), 0x0005, 0x0005, true, true));
            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_COLUMN_STRING_LIST), 0x0007, 0x0007, true, true));

            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_COMMENT), 0x0000, 0x0000, false, false));
            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_UNKNOWN), 0x0000, 0x0000, false, false));
            this.MiniChunks.Add(new MiniChunk(
                BinaryHelpers.ConvertHexToInt32(CalculateConstants.HEADER_PAGE_LOCK_RECORD), 0x0000, 0x0000, false, false));
            
            // The constructor argument is only the initial capacity. ms.ToArray returns just the
            // bytes written, so RawData's size follows the furthest write rather than Length.
            using (var ms = new System.IO.MemoryStream(this.Length))
            {
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    //Marker
                    BinaryHelpers.WriteHex(bw, 00000, this.Marker);

                    //Total Bytes In Chunk
                    BinaryHelpers.WriteHex(bw, 00004, GetTotalBytesInChunk());

                    // The counts come from the properties as they stand; they are not recomputed
                    // from the seven mini chunks written below.
                    BinaryHelpers.WriteHex(bw, 00008, this.TotalUsedHostChunks);
                    BinaryHelpers.WriteHex(bw, 00012, this.TotalUsedCoreAndHostChunks);

                    BinaryHelpers.WriteHex(bw, 00056, "00");
                    // The combined count is written a second time here, after the value written at
                    // 56.
                    BinaryHelpers.WriteHex(bw, 00057, this.TotalUsedCoreAndHostChunks);

                    //Now the chunks: 64 - 204
                    WriteMiniChunks(bw, 0x00040);
                    
                    this.RawData = ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Takes the byte total from the chunk at index 3 of the parent's FirstDataPage chunk list.
        /// If that slot holds any type other than DatasetHeaderChunk, the cast throws
        /// InvalidCastException.
        /// </summary>
        private Int32 GetTotalBytesInChunk()
        {
            DatasetHeaderChunk datasetHeader = (DatasetHeaderChunk)this.Parent.FirstDataPage.Chunks[3];
            return datasetHeader.PertinentBytes;
        }

        /// <summary>
        /// Writes each record in list order at byteLocation + 20*k, using the same five-field
        /// layout ReadMiniChunks reads. Seven records starting at 64 end at byte 204.
        /// </summary>
        private void WriteMiniChunks(System.IO.BinaryWriter bw, Int64 byteLocation)
        {
            foreach (MiniChunk miniChunk in this.MiniChunks)
            {
                BinaryHelpers.WriteHex(bw, byteLocation, miniChunk.Identifier);
                BinaryHelpers.WriteHex(bw, byteLocation + 0004, miniChunk.IsExisting);
                BinaryHelpers.WriteHex(bw, byteLocation + 0008, miniChunk.ArrayNumber);

                BinaryHelpers.WriteHex(bw, byteLocation + 0012, miniChunk.IsExisting2);
                BinaryHelpers.WriteHex(bw, byteLocation + 0016, miniChunk.ArrayNumber2);

                //Add Bytes to Next Offset
                byteLocation += 20;
            }
        }
        #endregion

        /// <summary>
        /// One 20-byte record made of an identifier followed by two flag and array-number pairs,
        /// each field four bytes wide.
        /// </summary>
        internal class MiniChunk
        {
            #region Fields
            /// <summary>
            /// Field order matches the on-disk order: identifier, flag, array number, second flag,
            /// second array number.
            /// </summary>
            private Int32 identifier;

            private Boolean isExisting;
            private Int32 arrayNumber;

            private Boolean isExisting2;
            private Int32 arrayNumber2;
            #endregion

            #region Object Properties
            /// <summary>
            /// Identifies the Chunk as to What it is!
            /// </summary>
            internal Int32 Identifier
            {
                get { return this.identifier; }
                set { this.identifier = value; }
            }

            /// <summary>
            /// Tell if Column Qualified
            /// </summary>
            internal Boolean IsExisting
            {
                get { return this.isExisting; }
                set { this.isExisting = value; }
            }
            /// <summary>
            /// Index of the Column
            /// </summary>
            internal Int32 ArrayNumber
            {
                get { return this.arrayNumber; }
                set { this.arrayNumber = value; }
            }

            /// <summary>
            /// Tell if There is Data
            /// </summary>
            internal Boolean IsExisting2
            {
                get { return this.isExisting2; }
                set { this.isExisting2 = value; }
            }
            /// <summary>
            /// Index of the Data
            /// </summary>
            internal Int32 ArrayNumber2
            {
                get { return this.arrayNumber2; }
                set { this.arrayNumber2 = value; }
            }
            #endregion

            internal MiniChunk()
            {
            }

            /// <summary>
            /// The parameters list both array numbers before both flags, unlike the on-disk layout.
            /// For example, (id, 6, 6, true, true) sets both array numbers to 6 and both flags to
            /// true.
            /// </summary>
            internal MiniChunk(Int32 id, Int32 arrayNumber, Int32 arrayNumber2, Boolean isExisting, Boolean isExisting2)
            {
                Identifier = id;
                ArrayNumber = arrayNumber;
                ArrayNumber2 = arrayNumber2;
                IsExisting = isExisting;
                IsExisting2 = isExisting2;
            }
        }
    }
}

/*
 * Reads and writes the first data page of a dataset, which holds the metadata chunks ahead of the
 * first rows. On read, LoadCounts loads the raw page and the variable count. Read then parses the
 * fixed header, the 12-byte chunk pointer table at byte 24, the core, variable and ordered chunks,
 * any further metadata pages, and finally the observations that follow the pointer table. On
 * write, InitializeCounts sets the counts, and WriteSection builds the chunks backward from the
 * end of the page, then writes their bytes, the pointer table and, optionally, the first rows.
 * Both paths share the Chunks list and DataStartByte, and later steps rely on the order in which
 * earlier steps filled them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using App.Formats;
using Sas.Binary.Pages.Chunks;
using WelreRio.Sas;

namespace App.Caching.Metadata
{
    class DataPage2 : DataPage3
    {
        /// <summary>
        /// Filled by ReadChunkPointers; FindChunkPointer walks this list, so it must be read before
        /// any chunk is read.
        /// </summary>
        List<ChunkPointer> chunkPointers;

        internal DataPage2(int start, int length)
            : base(start, length)
        {
            // Starts Name and Description as empty strings rather than null.
            Name = "";
            Description = "";
        }

        internal List<SasChunk> Chunks { get { return chunks; } set { chunks = value; } }
        private List<SasChunk> chunks;

        internal List<VariableChunk> VariableChunks { get { return variableChunks; } set { variableChunks = value; } }
        private List<VariableChunk> variableChunks;

        /// <summary>
        /// The item count read from offset 0x12 of the page header.
        /// </summary>
        internal int TotalItems { get { return totalItems; } set { totalItems = value; } }
        private int totalItems;

        internal int TotalCoreChunks { get { return totalCoreChunks; } set { totalCoreChunks = value; } }
        private int totalCoreChunks;

        internal int TotalHostChunks { get { return totalHostChunks; } set { totalHostChunks = value; } }
        private int totalHostChunks;

        internal int TotalCoreAndHostChunks { get { return totalCoreAndHostChunks; } set { totalCoreAndHostChunks = value; } }
        private int totalCoreAndHostChunks;

        internal int TotalVariableChunks { get { return totalVariableChunks; } set { totalVariableChunks = value; } }
        private int totalVariableChunks;

        internal int TotalChunks { get { return totalChunks; } set { totalChunks = value; } }
        private int totalChunks;

        internal List<int> FooterArray { get { return footerArray; } set { footerArray = value; } }
        private List<int> footerArray;

        internal int HeaderFlags { get { return headerFlags; } set { headerFlags = value; } }
        /// <summary>
        /// The two bytes read from offset 0x16 of the page header.
        /// </summary>
        private int headerFlags;

        /// <summary>
        /// Only be used when creating new file for write
        /// </summary>
        internal void InitializeCounts()
        {
            // Chunk numbers 0 to 6 are the seven core and host chunks, and each variable adds one
            // more, so 5 variables give TotalChunks = 12.
            TotalCoreChunks = 4;
            TotalHostChunks = 3;
            TotalCoreAndHostChunks = TotalCoreChunks + TotalHostChunks;
            TotalVariableChunks = Parent.Variables.Count;
            TotalChunks = TotalCoreAndHostChunks + TotalVariableChunks;
            // Flipping the lowest bit of the file header's page id means an id of 6 gives 7 and an
            // id of 7 gives 6.
            PageId = Parent.SasHeader.PageId ^ 1;
            // Starts an empty list that WriteVariableChunks fills during WriteSection.
            VariableChunks = new List<VariableChunk>();
        }

        internal void LoadCounts()
        {
            // Loads this page's bytes into RawData, which Read and ReadHeader then parse, so
            // LoadCounts must run before Read.
            RawData = BinaryHelpers.ReadHex(Parent.RawStream, Start, Length);
            TotalCoreChunks = 4;
            TotalHostChunks = 3;
            TotalCoreAndHostChunks = TotalCoreChunks + TotalHostChunks;

            // Finds the first place in the page where this fixed 4-byte pattern occurs; the 4
            // bytes right after it hold the number of variable chunks.
            int variable = BinaryHelpers.GetFirstOccurrence(RawData, BitConverter.GetBytes(4143380214u));
            TotalVariableChunks = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, variable + 4, 4));

            TotalChunks = TotalCoreAndHostChunks + TotalVariableChunks;
            // ReadHeader later replaces this with the id stored in the page itself.
            PageId = Parent.SasHeader.PageId ^ 1;
            VariableChunks = new List<VariableChunk>();
        }

        private void ReadHeader()
        {
            // The same first 4 bytes are kept twice: once as hex text in Id and once as a number
            // in PageId.
            Id = BitConverter.ToString(BinaryHelpers.Subset(RawData, 0, 4));
            // Shares this page's buffer with the parent while the chunks are being read.
            Parent.WorkingData = RawData;

            PageId = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, 0, 4));
            TotalFillerSpace = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, 0x0C, 4));
            PageContentType = (MetaDataMode)ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, 0x10, 2));
            TotalItems = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, 0x12, 2));
            HeaderFlags = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, 0x16, 2));

            // Both lists are reset here so that ReadCoreChunks' first three adds land at indexes 0
            // to 2, which Read and ReadOrderedChunks cast by position.
            Chunks = new List<SasChunk>();
            VariableChunks = new List<VariableChunk>();
        }

        internal void Read()
        {
            // The order matters. The pointer table must exist before any chunk is read, and the
            // chunk table at Chunks[2] must exist before ReadOrderedChunks uses it.
            ReadHeader();
            ReadChunkPointers();
            ReadCoreChunks();
            ReadVariableChunks();
            ReadOrderedChunks();

            // Chunks[0] is always the DatasetHeaderChunk2 that ReadCoreChunks adds first.
            TotalObsOnPage = ((DatasetHeaderChunk2)Chunks[0]).ObservationsInFirstDataPage;

            OrderVariables();

            // Observations begin at the 8-byte-aligned offset that ReadChunkPointers computed
            // right after the pointer table.
            ReadObservations(DataStartByte, RawData);
        }

        private void OrderVariables()
        {

            // Puts numeric variables first and character variables after them, each group keeping
            // its original order. For example, [A char, B num, C char] becomes [B, A, C].
            Parent.VariablesInReadOrder = new List<SasVariable>();
            List<SasVariable> nums = Parent.Variables.FindAll(v => v.VariableType == SasVariableType.Numeric);
            foreach (SasVariable num in nums)
            {
                Parent.VariablesInReadOrder.Add(num);
            }
            List<SasVariable> chars = Parent.Variables.FindAll(v => v.VariableType == SasVariableType.Character);
            foreach (SasVariable character in chars)
            {
                Parent.VariablesInReadOrder.Add(character);
            }
        }

        private void ReadChunkPointers()
        {
            chunkPointers = new List<ChunkPointer>();

            // The pointer count is stored at byte 20. Each 12-byte entry from byte 24 holds a
            // start, a length and a third value that is kept as read.
            int metaToDataAddrsInt = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, 20, 4));
            int curStartCursor = 24;
            // The long arithmetic keeps a huge count from overflowing before the check against the
            // page size. For example, 3 pointers need bytes 24 to 59.
            if (metaToDataAddrsInt < 0 || curStartCursor + (long)metaToDataAddrsInt * 12 > RawData.Length)
                throw new InvalidDataException("Chunk pointer count exceeds the page size.");
            int curChunkNumber = 0;
            for (; curChunkNumber < metaToDataAddrsInt; curChunkNumber++)
            {
                int start = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, curStartCursor, 4));
                int len = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, curStartCursor + 4, 4));
                int unk = ValueConverter.GetIntValue(BinaryHelpers.Subset(RawData, curStartCursor + 8, 4));
                // Each chunk must lie inside this page's Length; long arithmetic keeps start plus
                // length from overflowing.
                if (start < 0 || len < 0 || (long)start + len > Length)
                    throw new InvalidDataException("Chunk pointer lies outside the page.");

                ChunkPointer header = new ChunkPointer();
                header.ChunkNumber = curChunkNumber;
                header.Start = start;
                header.Length = len;
                header.Unknown = unk;

                curStartCursor = curStartCursor + 12;
                chunkPointers.Add(header);
            }
            // The cursor is 24 + 12n, so its remainder mod 8 is either 0 or 4, and adding it
            // rounds up to a multiple of 8. For example, 3 pointers give 60, and 60 + 4 = 64.
            DataStartByte = curStartCursor + curStartCursor % 8;
        }

        private void ReadVariableChunks()
        {
            int variableNumber = 0;
            // Rejects a negative count, or a count larger than the whole pointer table, before the
            // loop casts chunks.
            if (TotalVariableChunks < 0 || TotalVariableChunks > chunkPointers.Count)
                throw new InvalidDataException("Variable chunk count exceeds the chunk pointer count.");
            // Variable chunks follow the seven fixed chunk numbers. For example, 3 variables read
            // chunk numbers 7, 8 and 9 and name them "7_", "8_" and "9_".
            for (int curChunkNumber = TotalCoreAndHostChunks; curChunkNumber < TotalChunks; curChunkNumber++)
            {
                // ReadSection already adds the chunk to Chunks, so each variable chunk ends up in
                // both Chunks and VariableChunks.
                VariableChunk variable = (VariableChunk)ReadSection<VariableChunk>("Variable", curChunkNumber, VariableChunks);
                variable.Name = curChunkNumber.ToString() + "_";
                VariableChunks.Add(variable);
                variableNumber++;
            }

            // Further metadata pages, including metadata-only ones, are read only when at least
            // one metadata page with observations is present.
            if (Parent.TotalMetadataObsPages > 0)
            {
                // The next page starts after the file header and this page.
                ReadMetadataPages(Parent.HeaderSize + Parent.PageSize);
            }
        }

        private void ReadMetadataPages(int updatedStart)
        {
            // All metadata-only pages come first, then the metadata pages with observations; each
            // page starts one PageSize after the previous one.
            for (int ii = 0; ii < Parent.TotalMetadataOnlyPages; ii++)
            {
                DataPage metadataOnlyPage = new DataPage(updatedStart, Parent.PageSize);
                metadataOnlyPage.Parent = Parent;
                metadataOnlyPage.LoadRaw();
                metadataOnlyPage.ReadPage();
                updatedStart = updatedStart + Parent.PageSize;
            }
            for (int i = 0; i < Parent.TotalMetadataObsPages; i++)
            {
                SasMetadataPage metadataObsPage = new SasMetadataPage(updatedStart, Parent.PageSize);
                metadataObsPage.Parent = Parent;
                metadataObsPage.LoadRawPage();
                metadataObsPage.Read();
                updatedStart = updatedStart + Parent.PageSize;
            }
        }

        private void ReadOrderedChunks()
        {
            // The processing order comes from the chunk table, which is always at Chunks[2] after
            // ReadCoreChunks.
            List<int> chunks = ((ChunkTableSection)Chunks[2]).ChunkProcessingOrder;
            if (chunks != null)
            {
                // Reverse works in place, so the chunk table's own list stays reversed after this
                // call.
                chunks.Reverse();
                foreach (int chunk in chunks)
                    ReadSection<SasChunk>("Chunk" + chunk, chunk, Chunks);
            }
        }

        private void ReadCoreChunks()
        {
            // Reads chunk numbers 0, 1 and 2 as the dataset header, the variable count and the
            // chunk table, in that order, which fixes their list positions.
            ReadSection<SasChunk>("Chunk0", 0, Chunks);
            for (int ii = 1; ii < 3; ii++)
                ReadSection<SasChunk>("Chunk" + ii, ii, Chunks);
        }

        /// <summary>
        /// Builds the chunk type chosen by the section name, places it with the pointer for
        /// chunkNumber and reads it. The chunk is always added to Chunks, whatever targetList is
        /// passed. For a name outside the table, it logs the skip and returns null.
        /// </summary>
        private SasChunk ReadSection<T>(string sectionName, int chunkNumber, List<T> targetList)
        {
            SasChunk chunk = null;

            Dictionary<string, int> values = new Dictionary<string, int>
            {
                { "Chunk0", 0 },
                { "Chunk1", 1 },
                { "Chunk2", 2 },
                { "Chunk3", 3 },
                { "Chunk4", 4 },
                { "Chunk5", 5 },
                { "Chunk6", 6 },
                { "Variable", 7 },
            };

            int number;
            // Names "Chunk0" to "Chunk6" pick fixed chunk types by number, and "Variable" picks
            // VariableChunk.
            if (sectionName != null && values.TryGetValue(sectionName, out number))
            {
                switch (number)
                {
                    case 0:
                        chunk = new DatasetHeaderChunk2();
                        break;
                    case 1:
                        chunk = new VariableCountChunk();
                        break;
                    case 2:
                        chunk = new ChunkTableSection();
                        break;
                    case 3:
                        chunk = new DatasetHeaderChunk();
                        break;
                    case 4:
                        chunk = new VariableNameChunk();
                        break;
                    case 5:
                        chunk = new VariableMetadataChunk();
                        break;
                    case 6:
                        chunk = new HeaderChunk();
                        break;
                    case 7:
                        chunk = new VariableChunk();
                        break;
                    default:
                        break;
                }
            }
            if (chunk != null)
            {
                chunk.Parent = Parent;
                // When no pointer has this number, the chunk is still added, but with no position,
                // and it is not read.
                ChunkPointer header = FindChunkPointer(chunkNumber);
                if (header != null)
                {
                    // The stored offset is relative to the page; adding HeaderSize gives the file
                    // offset, the same base that ReadMetadataPages uses for the page after this
                    // one.
                    chunk.Start = header.Start + Parent.HeaderSize;
                    chunk.Length = header.Length;

                    // Zero-length chunks keep their position but are not parsed.
                    if (chunk.Length > 0)
                    {
                        chunk.ReadSection();
                    }
                }
                Chunks.Add(chunk);
            }
            else
            {
                Logging.WriteLog("Skipping " + sectionName + " is empty.");
            }
            return chunk;
        }

        private ChunkPointer FindChunkPointer(int chunkNumber)
        {
            foreach (ChunkPointer header in chunkPointers)
            {
                if (header.ChunkNumber == chunkNumber)
                    return header;
            }
            return null;
        }

        /// <summary>
        /// WriteChunks must run first, since it rebuilds Chunks and their starts. WriteChunkOffset
        /// sets DataStartByte, which WriteFirstDataRow uses; with forMetaToCompare set, no rows are
        /// written.
        /// </summary>
        internal byte[] WriteSection(bool forMetaToCompare)
        {
            Parent.FirstDataPage = this;
            using (MemoryStream stream = new MemoryStream(Length))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // Zero-fills the whole page first, so any byte that is not written later stays
                    // 0.
                    writer.Write(new byte[Length], 0, Length);

                    BinaryHelpers.WriteHex(writer, 0, PageId);
                    BinaryHelpers.WriteHex(writer, 12, (short)0);

                    BinaryHelpers.WriteHex(writer, 16, (short)512);

                    // The cast binds only to TotalChunks, so the sum is computed as int. For
                    // example, 10 chunks and 5 first-page observations give 16.
                    BinaryHelpers.WriteHex(writer, 18, (short)TotalChunks + Parent.NumberOfObservationsInFirstDataPage + 1);
                    // The pointer count is one more than TotalChunks, matching the extra entry
                    // that WriteChunkOffset writes after the chunk entries.
                    BinaryHelpers.WriteHex(writer, 20, (short)TotalChunks + 1);

                    WriteChunks();
                    WriteVariableChunks(writer);
                    WriteChunkOffset(writer);
                    if (!forMetaToCompare)
                        WriteFirstDataRow(writer);
                    return stream.ToArray();
                }
            }
        }

        private void WriteFooter(BinaryWriter writer)
        {
            // Writes the length of the version text 50 bytes before the start of the last chunk in
            // the list, then the text padded to 36 characters 2 bytes later.
            long location = Chunks[Chunks.Count - 1].Start - 50;
            String verString = Parent.SasHeader.Company + " " + Parent.SasHeader.Version + " ";
            BinaryHelpers.WriteHex(writer, location, verString.Length);
            BinaryHelpers.WriteString(writer, location + 2, verString.PadRight(36));
        }

        private void WriteFirstDataRow(BinaryWriter writer)
        {
            // Writes no more rows than actually exist, even if the first page could hold more.
            int limit = Math.Min(Parent.NumberOfObservationsInFirstDataPage, Parent.Observations.Count);
            PageWriter dataObs = new PageWriter(Parent.PageSize, Parent.PageSize);
            dataObs.Parent = Parent;
            dataObs.WriteObservations(writer, limit, 0, DataStartByte);
        }

        private void WriteChunkOffset(BinaryWriter writer)
        {
            // The entries match the layout ReadChunkPointers expects: start, length, then a third
            // field that is 256 for host-dependent chunks and otherwise left as written.
            int pointer = 24;
            foreach (SasChunk chunk in Chunks)
            {
                BinaryHelpers.WriteHex(writer, pointer, (int)chunk.Start);
                BinaryHelpers.WriteHex(writer, pointer + 4, chunk.Length);
                if (chunk.ChunkType == FormatCategory.HostDependent)
                {
                    BinaryHelpers.WriteHex(writer, pointer + 8, 256);
                }
                pointer += 12;
            }

            // The extra final entry repeats the last chunk's start with 1 in its third field; its
            // length field is not written.
            BinaryHelpers.WriteHex(writer, pointer, (int)Chunks[Chunks.Count - 1].Start);
            BinaryHelpers.WriteHex(writer, pointer + 8, 1);
            pointer += 12;

            // Entries total 8 + n for n variables, so the pointer ends at 120 + 12n. An odd n
            // leaves it 4 short of a multiple of 8; for example, 3 variables give 156, padded to
            // 160.
            var tweak = Parent.Variables.Count % 2 == 0 ? 0 : 4;
            DataStartByte = pointer + tweak;
        }

        private void WriteVariableChunks(BinaryWriter writer)
        {
            foreach (SasChunk chunk in Chunks)
            {
                // Copies every chunk's raw bytes into the page at its start, not just the variable
                // chunks.
                BinaryHelpers.WriteHex(writer, chunk.Start, chunk.RawData);
                if (chunk.ChunkType != FormatCategory.Variable)
                    continue;
                VariableChunks.Add((VariableChunk)chunk);
            }
        }

        private void WriteChunks()
        {
            // Core chunks are built in a fixed order, then laid out backward from the end of the
            // page, each ending where the one after it starts.
            Chunks = new List<SasChunk>();

            HeaderChunk headerChunk = new HeaderChunk();
            headerChunk.Parent = Parent;
            // Sizes depend on the variable count n: 32 + 4n here, 20 + 12n for metadata, and 8n +
            // 20 for names.
            headerChunk.Length = 32 + Parent.Variables.Count * 4;
            headerChunk.PertinentBytes = headerChunk.Length - 20;
            headerChunk.NumberOfVariables = Parent.Variables.Count;
            Chunks.Add(headerChunk);

            VariableMetadataChunk metadataChunk = new VariableMetadataChunk();
            metadataChunk.Parent = Parent;
            metadataChunk.Length = 20 + Parent.Variables.Count * 12;
            Chunks.Add(metadataChunk);

            VariableNameChunk nameChunk = new VariableNameChunk();
            nameChunk.Parent = Parent;
            nameChunk.Length = Parent.Variables.Count * 8 + 12 + 8;
            Chunks.Add(nameChunk);

            DatasetHeaderChunk datasetHeaderChunk = new DatasetHeaderChunk();
            datasetHeaderChunk.Parent = Parent;
            datasetHeaderChunk.Length = datasetHeaderChunk.ComputeHeaderSize() + 12;
            datasetHeaderChunk.DataStepMarker = ProcedureType.DataStep;
            Chunks.Add(datasetHeaderChunk);

            ChunkTableSection chunkTable = new ChunkTableSection();
            chunkTable.Parent = Parent;
            chunkTable.Length = 304;
            chunkTable.TotalUsedHostChunks = 4;
            chunkTable.TotalUsedCoreAndHostChunks = TotalCoreAndHostChunks;
            Chunks.Add(chunkTable);

            VariableCountChunk countChunk = new VariableCountChunk();
            countChunk.Parent = Parent;
            countChunk.Length = 12;
            Chunks.Add(countChunk);

            DatasetHeaderChunk2 datasetHeader = new DatasetHeaderChunk2();
            datasetHeader.Length = 480;
            datasetHeader.Parent = Parent;
            datasetHeader.InitializeHeader();
            Chunks.Add(datasetHeader);

            int chunkId = 10;
            // For a 4096-byte page, the dataset header starts at 3616, the count chunk at 3604,
            // and the chunk table at 3300.
            int chunkStart = Length - datasetHeader.Length;
            datasetHeader.WriteSection(chunkStart);
            countChunk.WriteSection(chunkStart = chunkStart - countChunk.Length);
            chunkTable.WriteSection(chunkStart = chunkStart - chunkTable.Length);
            datasetHeaderChunk.WriteSection(chunkStart = chunkStart - datasetHeaderChunk.Length);
            nameChunk.WriteSection(chunkStart = chunkStart - nameChunk.Length);
            metadataChunk.WriteSection(chunkStart = chunkStart - metadataChunk.Length);
            headerChunk.WriteSection(chunkStart = chunkStart - headerChunk.Length);

            // Each variable adds a 52-byte chunk below the previous one, with ids from 10 upward
            // in variable order.
            foreach (SasVariable current in Parent.Variables)
            {
                VariableChunk variableChunk = new VariableChunk();

                variableChunk.Parent = Parent;
                variableChunk.Length = 52;
                variableChunk.Record = current;
                variableChunk.Start = chunkStart = chunkStart - variableChunk.Length;
                variableChunk.ChunkType = FormatCategory.Variable;
                variableChunk.WriteSection(variableChunk.Start);
                variableChunk.Id = chunkId;
                chunkId++;
                Chunks.Add(variableChunk);
            }
            // Sorting by Id sets the order in which WriteVariableChunks and WriteChunkOffset walk
            // the chunks, and so the order of the pointer table.
            Chunks.Sort((s1, s2) => s1.Id.CompareTo(s2.Id));
        }

        /// <summary>
        /// One 12-byte pointer table entry. ChunkNumber is its position in the table, and Start is
        /// relative to the page.
        /// </summary>
        private class ChunkPointer
        {
            internal int ChunkNumber { get { return chunkNumber; } set { chunkNumber = value; } }
            private int chunkNumber;

            internal int Start { get { return start; } set { start = value; } }
            private int start;

            internal int Length { get { return length; } set { length = value; } }
            private int length;

            internal int Unknown { get { return unknown; } set { unknown = value; } }
            private int unknown;
        }
    }
}

/*
 * Reads and writes a paged binary data-set file made of a header, a first page that holds metadata
 * and the first observations, and further pages of fixed-length observation records. Reading goes
 * OpenPhysicalFile, then ReadFirstPage, then either ReadAllMetaData (Load) or lazy enumeration
 * over RawStream (Open, then GetEnumerator). Writing works either all at once from the in-memory
 * Observations list (Save) or by streaming (BeginWrite, then Write for each observation, then
 * EndWrite). Both write paths first run ComputeLayout, which sizes records and pages from
 * Variables. The enumerator and the streaming writer share PagePosition as a per-page observation
 * counter. A licence check caps observations and pages when it fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using WelreRio.Sas.SqlQuery;
using System.Text.RegularExpressions;
using Utilities = WelreRio.Sas.Utilities;
using App.Formats;
using App.Caching.Metadata;
using Sas.Binary.Pages.Chunks;

namespace WelreRio.Sas
{
    public class SasDataSet : IDisposable
    {
        #region "Class variables"

        /// <summary>
        /// Trial cap on observations: AddObservation stops adding at this count, and Write stops
        /// writing once the count written exceeds it.
        /// </summary>
        internal const int ObservationBatchLimit = 1000;
        internal const int RequiredLicenseLevel = 2;
        internal int HeaderPadding;
        internal int HeaderOffset;
        internal int TrailerPadding;

        /// <summary>
        /// Static, so the default constructor serializes across all instances, which guards the
        /// shared Logging setup.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private FormatValidator Validator;
        private BinaryWriter Bw;
        private FileStream Hs;
        /// <summary>
        /// Running count for the streaming writer; BeginWrite resets it and Write increments it
        /// once per observation accepted.
        /// </summary>
        private int ObservationsWritten;
        /// <summary>
        /// Observations left to read on the current page while enumerating, or observations already
        /// written on the current page while streaming.
        /// </summary>
        private int PagePosition;
        /// <summary>
        /// Number of pages, counting the first, that the streaming writer has started; EndWrite
        /// writes it into the header and the header chunk.
        /// </summary>
        private int LastObservationPageWritten;
        /// <summary>
        /// Variables sorted by WriteOrder (numerics first), so WriteObservation emits fields in
        /// on-disk byte order.
        /// </summary>
        private List<SasVariable> SasVariablesInBytePosition;
        private byte[] PageBuffer;
        /// <summary>
        /// True until the first observation overflows the first page; Write uses it to patch the
        /// first-page count and start page two exactly once.
        /// </summary>
        private bool FirstDataPageWriteFlag = true;
        /// <summary>
        /// Starts true and is overwritten only by HandleLicenseResult, so it keeps the last result
        /// the licence callback reported.
        /// </summary>
        private bool LicenseValidFlag = true;

        #endregion

        #region "Properties"

        internal FileInfo RawFile { get; set; }
        internal FileStream RawStream { get; set; }
        internal DataPage2 FirstDataPage { get; set; }
        internal SasFileHeader SasHeader { get; set; }
        internal int HeaderSize { get; set; }
        internal int RandomMarker { get; set; }
        internal double SasStartTime { get; set; }
        internal DateTime StartTime { get; set; }
        internal int StartOfDataByteInLastMetadataPage { get; set; }
        public string DataSetName { get; set; }
        public string Label { get; set; }
        public List<SasVariable> Variables { get; set; }
        public List<Observation> Observations { get; set; }
        public SasEncoding Encoding { get; set; }
        public DateTime CreationDateTime { get; set; }
        public DateTime ModificationDateTime { get; set; }
        public int PageSize { get; set; }
        public int NumberOfPages { get; set; }
        public string ReleaseCreated { get; set; }
        public string HostCreated { get; set; }
        public DateTime AccessedDateTime { get; set; }
        public bool LossLess { get; set; }
        public EndianType OutputEndian { get; set; }
        public string InputFileName { get; set; }
        internal List<ColumnDescriptor> MetaData { get; set; }
        internal byte[] WorkingData { get; set; }
        internal List<Cell> ObservationTemplate { get; set; }
        internal List<SasVariable> VariablesInReadOrder { get; set; }
        internal int TotalObservations { get; set; }
        internal int NumberOfObservationsInFirstDataPage { get; set; }
        internal int MaximumNumberOfObservationsInFirstDataPage { get; set; }
        internal int NumberOfObservationsInDataPage { get; set; }
        internal int NumberOfObservationsInDataPageAfterFirst { get; set; }
        internal int LargestVariableNameSize { get; set; }
        internal int LargestVariableLabelSize { get; set; }
        internal int Chunk3RecordSize { get; set; }
        internal int ObservationPadding { get; set; }
        internal int ObservationLength { get; set; }
        internal int HalfTime { get; set; }
        public int TotalMetadataOnlyPages { get; set; }
        public int TotalMetadataObsPages { get; set; }

        #endregion

        #region "Constructors"

        /// <summary>
        /// The lock covers Initialization, which may create the shared log file; the named
        /// constructor below runs Initialization without it.
        /// </summary>
        public SasDataSet()
        {
            lock (SyncRoot)
            {
                Initialization();

            }
        }

        public void SetStartDateTime(DateTime dt)
        {
            StartTime = dt;
        }

        public SasDataSet(string dataSetName)
        {
            DataSetName = dataSetName;
            Initialization();
        }

        /// <summary>
        /// Constructors call this before HostCreated is assigned, so the switch sees null and takes
        /// the default branch, giving HeaderSize 1024 until a file read replaces it.
        /// </summary>
        private void Initialization()
        {
            // Per-instance random value; nothing in this class reads it after setting it.
            RandomMarker = new Random().Next();

            if (Logging.Log == null)
            {
                Logging.LogPhysicalFile = System.IO.Path.GetTempFileName();
                Logging.Log = new StreamWriter(Logging.LogPhysicalFile);
            }

            Logging.WriteLog("");

            StartTime = System.DateTime.Now;


            switch (HostCreated)
            {
                case "":
                    HeaderSize = 8192 ;
                break;

                default:
                    HeaderSize = 1024;
                break;
            }

            Utilities.InitializeFormats();
            Validator = new FormatValidator();
            Variables = new List<SasVariable>();
            Observations = new List<Observation>();
            MetaData = new List<ColumnDescriptor>();
            StartTime = System.DateTime.Now;
            OutputEndian = EndianType.LittleEndian;
        }
        #endregion

        #region "Methods"

        /// <summary>
        /// Looks up each requested name case-insensitively, trimming the request but not the stored
        /// name; a name with no match yields -1 at that position, so the result always has one
        /// entry per input name.
        /// </summary>
        public List<int> GetVariableIndex(string[] varNames)
        {
            List<int> index = new List<int>();
            foreach (string varName in varNames)
            {
                int foundIndex = -1;
                foundIndex = Variables.FindIndex(delegate(SasVariable Var) { return Var.Name.ToLower() == varName.ToLower().Trim(); });

                index.Add(foundIndex);
            }

            return index;
        }

        #region "IDisposable Support"

        public void Dispose()
        {
            ClearResources();
        }

        #endregion

        /// <summary>
        /// Copies the parsed or freshly built header into the public properties; both Load and Save
        /// call it after the header exists.
        /// </summary>
        internal void CopyHeaderFields()
        {
            Encoding = SasHeader.Encoding;
            DataSetName = SasHeader.DataSetName;
            CreationDateTime = SasHeader.CreationDateTime;
            ModificationDateTime = SasHeader.ModificationDateTime;
            ReleaseCreated = SasHeader.ReleaseCreated;
            HostCreated = SasHeader.HostCreated;
            AccessedDateTime = SasHeader.AccessedDateTime;
        }

        /// <summary>
        /// The order matters: name, label and format lengths feed Chunk3RecordSize, which together
        /// with ObservationLength sets FirstPageUsedLength. PageSize is then derived from that, and
        /// both page capacities and the page count depend on PageSize.
        /// </summary>
        internal void ComputeLayout()
        {
            ComputeLargestNameSize();
            ComputeLargestLabelSize();
            ComputeChunk3Length();
            ComputeObservationLength();
            CalculatePageSize();
            ComputeFirstPageCapacity();
            ComputeObservationsPerPage();
            CalculateNumberOfPages();
        }

        /// <summary>
        /// The 24 matches the page-header length skipped in GetEnumerator and WriteToEmptyPage.
        /// Example: PageSize 4096 and ObservationLength 16 give (4096 - 64) / 16 = 252 observations
        /// per later page; Math.Max guards against dividing by zero when there are no variables.
        /// </summary>
        internal void ComputeObservationsPerPage()
        {
            NumberOfObservationsInDataPage = (PageSize - 24 - 40) / Math.Max(ObservationLength,1) ;
            NumberOfObservationsInDataPageAfterFirst = Math.Min(Observations.Count - NumberOfObservationsInFirstDataPage, NumberOfObservationsInDataPage);
        }

        /// <summary>
        /// Uses the larger of the streamed count and the in-memory count, so it serves both Save
        /// and EndWrite. Example: PageSize 4096, used length 1256 and record length 16 give (4096 -
        /// 1256) / 16 = 177 slots, with the actual first-page count clamped to the observations
        /// present.
        /// </summary>
        internal void ComputeFirstPageCapacity()
        {
            int firstPageLength = FirstPageUsedLength();
            int numberObservationsFirstPage = (PageSize - firstPageLength) / Math.Max(ObservationLength,1);
            NumberOfObservationsInFirstDataPage = Math.Min(numberObservationsFirstPage, Math.Max(ObservationsWritten, Observations.Count));
            MaximumNumberOfObservationsInFirstDataPage = numberObservationsFirstPage;
        }

        /// <summary>
        /// Bytes taken on the first page before observation data, grown with the variable count.
        /// Example: 2 variables, Chunk3RecordSize 8 and ObservationLength 16 give 1076 + 40 + 120 +
        /// 4 + 16 = 1256.
        /// </summary>
        private int FirstPageUsedLength()
        {
            int firstPageLength = 844 + Chunk3RecordSize + 28 + (Variables.Count - 1) * 8 + 32 + (Variables.Count - 1) * 12 + 32 + Variables.Count * 4 + 52 * Variables.Count;
            firstPageLength += 40;

            firstPageLength += 12 * (8 + Variables.Count);

            firstPageLength += 4;

            firstPageLength += ObservationLength;

            return firstPageLength;
        }

        /// <summary>
        /// One page for the first; the remaining observations divide into full later pages, plus 2.
        /// Example: 1000 observations with 177 on the first page and 252 per page leave 823, so 823
        /// / 252 = 3 and 3 + 2 = 5 pages.
        /// </summary>
        private void CalculateNumberOfPages()
        {
            int numberObservationsRemaining = Observations.Count - NumberOfObservationsInFirstDataPage;

            if(numberObservationsRemaining <= 0 )
            {
                NumberOfPages = 1; 
                return;
            }

            int numberOfPages = (numberObservationsRemaining / NumberOfObservationsInDataPage) + 2;

            NumberOfPages = numberOfPages;
        }

        /// <summary>
        /// Sizes the page so that the first-page overhead plus 52 records fit, rounded up to a
        /// multiple of 4096. Example: 1256 + 16 * 52 = 2088 rounds up to 4096.
        /// </summary>
        private void CalculatePageSize()
        {

            int firstPageLength =FirstPageUsedLength();

            int numberOfBytesRequiredForOneObservation = ObservationLength * 52;
            int numberOfBytesRequiredForMinimumPageSize = numberOfBytesRequiredForOneObservation + firstPageLength;
            //find the nearest 4096 multiple to this size
            PageSize = (int)Math.Ceiling(numberOfBytesRequiredForMinimumPageSize / 4096d) * 4096;

        }

        /// <summary>
        /// Rounds up to a multiple of four using decimal arithmetic: 13 becomes 16 and 12 stays 12.
        /// </summary>
        internal int RoundUpToFour(int inputNumber)
        {
            decimal temp = (decimal)inputNumber;
            return (int)Math.Ceiling(temp / new decimal(4)) * 4;
        }

        /// <summary>
        /// Seconds elapsed since the epoch in the code; one day after it gives 86400. Earlier times
        /// give negative values.
        /// </summary>
        internal double ToSasTime(DateTime theDate)
        {
            return (theDate - new DateTime(1960, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Sums the byte lengths of all variables. Only when some numeric is shorter than 8 bytes
        /// is padding added to reach RoundToNearestFactor of the total; the padding is stored in
        /// ObservationPadding so WriteObservation can skip those bytes after each record.
        /// </summary>
        internal int ComputeObservationLength()
        {
            int observationLength = 0;
            bool foundShortNumeric = false;
            ObservationPadding = 0;
            foreach (SasVariable v in Variables)
            {
                observationLength += v.Length;
                switch (v.VariableType)
                {
                    case SasVariableType.Numeric:
                        if (v.Length != 8) { foundShortNumeric = true; }
                        break;
                }
            }

            if (foundShortNumeric)
            {
                ObservationPadding = ValueConverter.RoundToNearestFactor(observationLength, 8) - observationLength;
                observationLength += ObservationPadding;
            }

            ObservationLength = observationLength;
            return observationLength;
        }

        /// <summary>
        /// Zero when there are no variables; the value is used by other layout code.
        /// </summary>
        internal void ComputeLargestNameSize()
        {
            int largestVariableNameSize = 0;
            foreach (SasVariable var in Variables)
            {
                largestVariableNameSize = Math.Max(var.Name.Length, largestVariableNameSize);
            }
            LargestVariableNameSize = largestVariableNameSize;
        }

        /// <summary>
        /// Null labels are skipped; AddVariable leaves Label null when it equals the name.
        /// </summary>
        internal void ComputeLargestLabelSize()
        {
            int largestVariableLabelSize = 0;
            foreach (SasVariable var in Variables)
            {
                if (var.Label != null)
                {
                    largestVariableLabelSize = Math.Max(var.Label.Length, largestVariableLabelSize);
                }
            }
            LargestVariableLabelSize = largestVariableLabelSize;
        }

        /// <summary>
        /// Sums each variable's name, label, format and informat strings, each rounded up to four
        /// bytes; empty or null strings add nothing.
        /// </summary>
        internal void ComputeChunk3Length()
        {
            int chunk3RecordSize = 0;
            foreach (SasVariable v in Variables)
            {
                chunk3RecordSize += ChunkLengthOf(v.Name);
                chunk3RecordSize += ChunkLengthOf(v.Label);
                chunk3RecordSize += ChunkLengthOf(v.FormatName);
                chunk3RecordSize += ChunkLengthOf(v.InformatName);
            }
            Chunk3RecordSize = chunk3RecordSize;
        }

        /// <summary>
        /// The guarded case takes any non-empty string, and null or empty falls to zero. Example:
        /// "Age" (3 chars) gives 4 and "Income" (6) gives 8.
        /// </summary>
        internal int ChunkLengthOf(string varName)
        {
            switch (varName)
            {
                case var value when !string.IsNullOrEmpty(varName):
                    double temp = varName.Length / (double)4;
                    int tempInt = (int)Math.Ceiling(temp);
                    return tempInt * 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each AddMetaData overload reads length bytes at start from WorkingData, records a
        /// ColumnDescriptor in MetaData, and returns the parsed value. The value argument only
        /// picks the overload and the recorded type. This one uses only the first byte of the
        /// slice.
        /// </summary>
        internal int AddMetaData(string columnName, int start, int length, ChunkType metadataType, byte value)
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = columnName;
            md.Length = length;
            md.MetaDataType = metadataType;
            md.Start = start;
            md.TypeOfVariable = value.GetType();
            byte columnValue = BinaryHelpers.Subset(WorkingData, start, length)[0];
            md.Value = ValueConverter.GetIntValue(columnValue);
            MetaData.Add(md);
            return (int)md.Value;
        }

        internal int AddMetaData(string columnName, int start, int length, ChunkType metadataType, int value)
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = columnName;
            md.Length = length;
            md.MetaDataType = metadataType;
            md.Start = start;
            md.TypeOfVariable = value.GetType();
            int columnValue = ValueConverter.GetIntValue(BinaryHelpers.Subset(WorkingData, start, length));
            md.Value = columnValue;
            MetaData.Add(md);
            return columnValue;
        }

        internal string AddMetaData(string columnName, int start, int length, ChunkType metadataType, string value)
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = columnName;
            md.Length = length;
            md.MetaDataType = metadataType;
            md.Start = start;
            md.TypeOfVariable = typeof(string);
            string columnValue = ValueConverter.GetStringValue(BinaryHelpers.Subset(WorkingData, start, length));
            md.Value = columnValue;
            MetaData.Add(md);
            return columnValue;
        }

        /// <summary>
        /// Same as the string overload, but it also stores guessName on the descriptor.
        /// </summary>
        internal string AddMetaData(string columnName, string guessName, int start, int length, ChunkType metadataType, string value)
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = columnName;
            md.Length = length;
            md.MetaDataType = metadataType;
            md.Start = start;
            md.TypeOfVariable = typeof(string);
            string columnValue = ValueConverter.GetStringValue(BinaryHelpers.Subset(WorkingData, start, length));
            md.Value = columnValue;
            md.Guess = guessName;
            MetaData.Add(md);
            return columnValue;
        }

        internal DateTime AddMetaData(string columnName, int start, int length, ChunkType metadataType, DateTime value)
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = columnName;
            md.Length = length;
            md.MetaDataType = metadataType;
            md.Start = start;
            md.TypeOfVariable = value.GetType();
            DateTime columnValue = Utilities.GetSasDateTimeValue(BinaryHelpers.Subset(WorkingData, start, length));
            md.Value = columnValue;
            MetaData.Add(md);
            return columnValue;
        }

        internal bool AddMetaData(string columnName, int start, int length, ChunkType metadataType, bool value)
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = columnName;
            md.Length = length;
            md.MetaDataType = metadataType;
            md.Start = start;
            md.TypeOfVariable = value.GetType();
            bool columnValue = ValueConverter.GetBoolValue(BinaryHelpers.Subset(WorkingData, start, length));
            md.Value = columnValue;
            MetaData.Add(md);
            return columnValue;
        }

        /// <summary>
        /// Records the first four bytes of WorkingData as uppercase hex with the dashes removed;
        /// bytes 0A 1B 2C 3D give "0A1B2C3D".
        /// </summary>
        internal string AddSignatureMetaData()
        {
            ColumnDescriptor md = new ColumnDescriptor();
            md.Name = "Handle";
            md.Length = 4;
            md.MetaDataType = ChunkType.Core;
            md.Start = 0;
            md.TypeOfVariable = "".GetType();
            string handle = BitConverter.ToString(BinaryHelpers.Subset(WorkingData, 0, 4)).Replace("-", "");
            md.Value = handle;
            MetaData.Add(md);
            return handle;
        }

        /// <summary>
        /// True from page index 2 onward; ReadAllMetaData checks it only when the licence fails.
        /// </summary>
        private bool ReachedTrialPageLimit(int pageIndex)
        {
            if (pageIndex >= 2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The finally clause closes RawStream even on success, so a loaded data set cannot be
        /// enumerated afterwards; Open keeps the stream open for that.
        /// </summary>
        public void Load(string filePath)
        {
            
            try
            {
                OpenPhysicalFile(filePath);
                ReadAllMetaData();
                CopyHeaderFields();
                RawFile = new System.IO.FileInfo(filePath);
                Logging.WriteLog("Read file " + filePath + "/");
                            
            }
            catch (IOException ex)
            {
                Logging.WriteLog("");
                Logging.WriteLog("Unable to read. IO Error " + ex.ToString());
                throw;
            }
            catch (Exception ex)
            {
                Logging.WriteLog("Unable to read. Error Below " + ex.ToString());

                throw;
            }
            finally
            {
                ClearResources();
            }
        }

        /// <summary>
        /// Reads host text at byte 224, then a 2-byte value at 68. When that value is 51,
        /// HeaderOffset 4 moves the header-size field from byte 196 to 200. The size is
        /// range-checked before the header section is parsed, and the PageSize left by the header
        /// read is then checked against the bytes remaining.
        /// </summary>
        private void OpenPhysicalFile(string filePath)
        {
            InputFileName = filePath;
            Logging.WriteLog("Open for read " + filePath + "-->");
            // FileMode.Open throws if the file is missing; the stream stays open for the later
            // page reads and is closed only by ClearResources.
            RawStream = new FileStream(filePath, FileMode.Open);
            byte[] fileContents = BinaryHelpers.ReadHex(RawStream, 224, 8);
            HostCreated = ValueConverter.GetStringValue(fileContents);
            int initialOSType = ValueConverter.GetIntValue(BinaryHelpers.ReadHex(RawStream, 68, 2));
            int OSType = 51;
            switch (initialOSType)
            {
                case var @case when @case == OSType:
                    HeaderOffset = 4;
                    break;
            }
            fileContents = BinaryHelpers.ReadHex(RawStream, 196 + HeaderOffset, 4);
            HeaderSize = ValueConverter.GetIntValue(fileContents);
            if (HeaderSize <= 0 || HeaderSize > RawStream.Length)
            {
                throw new InvalidDataException("The header size " + HeaderSize + " does not fit in the file.");
            }
            SasHeader = new SasFileHeader();
            SasHeader.Parent = this;
            SasHeader.Start = 0;
            SasHeader.Length = HeaderSize;
            SasHeader.HeaderSize = HeaderSize;
            SasHeader.ReadSection();
            if (PageSize > RawStream.Length - HeaderSize)
            {
                throw new InvalidDataException("The page size " + PageSize + " does not fit in the file.");
            }
        }

        /// <summary>
        /// Walks pages 1 to NumberOfPages - 1, each starting PageSize bytes after the previous, and
        /// assigns each page the lesser of the observations still unread and the per-page maximum
        /// from the header chunk. Example: 600 remaining with 252 per page gives 252, 252 and 96.
        /// </summary>
        private void ReadAllMetaData()
        {
            int partialPageLength;
            int observationsReadFromFirstPage;

            if (PageSize <= 0) { return; }

            ReadFirstPage(out partialPageLength, out observationsReadFromFirstPage);
            for (int i = 1; i < NumberOfPages; i++)
            {
                PageWriter dataPage = new PageWriter(partialPageLength, PageSize);
                dataPage.Parent = this;
                // Chunks[0] is assumed to be the dataset header chunk; the cast throws if the
                // first chunk is of another type.
                int observationsInPage = Math.Min(observationsReadFromFirstPage, ((DatasetHeaderChunk2)FirstDataPage.Chunks[0]).MaximumObservationsPerPage);
                dataPage.TotalObsOnPage = observationsInPage;
                dataPage.ReadPage();
                partialPageLength += PageSize;
                observationsReadFromFirstPage -= observationsInPage;
                // Without a licence, reading stops after the page at index 2.
                if (!LicenseValid() && ReachedTrialPageLimit(i)) { return; }
            }
        }

        /// <summary>
        /// Outputs the byte offset where page two begins (header plus the first page length) and
        /// how many observations remain beyond the first page.
        /// </summary>
        private void ReadFirstPage(out int remainingBytesOnPartialFirstPage, out int obsCountRead)
        {
            CreateMetaDataHoldersForDataSetHeadersTotal();
            FirstDataPage = new DataPage2(SasHeader.HeaderSize, PageSize);
            FirstDataPage.Parent = this;
            FirstDataPage.LoadCounts();
            FirstDataPage.Read();
            remainingBytesOnPartialFirstPage = SasHeader.HeaderSize + FirstDataPage.Length;
            DatasetHeaderChunk2 headerChunk = (DatasetHeaderChunk2)FirstDataPage.Chunks[0];
            obsCountRead = headerChunk.TotalObservations - headerChunk.ObservationsInFirstDataPage;
        }

        /// <summary>
        /// Scans at most the first 10 pages by reading the 2-byte type at offset 16 of each. Type 0
        /// counts as metadata-only; the first type-512 page counts as mixed and ends the scan. The
        /// final decrement excludes one page, so types 0, 0, 512 give 1 metadata-only page and 1
        /// mixed page.
        /// </summary>
        private void CreateMetaDataHoldersForDataSetHeadersTotal()
        {
            TotalMetadataOnlyPages = 0;
            TotalMetadataObsPages = 0;

            for (int i = 0; i < Math.Min(10, NumberOfPages); i++)
            {
                int partialPageTest = i * PageSize + HeaderSize;
                // PageBuffer is overwritten on each iteration; only the page currently being
                // tested is kept.
                PageBuffer = BinaryHelpers.ReadHex(RawStream, partialPageTest, PageSize);
                int pageContentTest = ValueConverter.GetIntValue(BinaryHelpers.Subset(PageBuffer, 16, 2));
                if (pageContentTest == 512)
                {
                    TotalMetadataObsPages += 1;
                    break;
                }
                if (pageContentTest == 0)
                {
                    TotalMetadataOnlyPages += 1;
                }
            }

            TotalMetadataOnlyPages -= 1;
        }
        /// <summary>
        /// Reads header and first page but leaves RawStream open, which GetEnumerator requires; z
        /// and y are discarded.
        /// </summary>
        public void Open(string filePath)
        {
            OpenPhysicalFile(filePath);
            int z;
            int y;
            ReadFirstPage(out z, out y);
        }
        #region "Enumerator"

        /// <summary>
        /// Both shorter overloads delegate to the full one with no column selection and, here, no
        /// filter.
        /// </summary>
        public IEnumerator<Observation> GetEnumerator()
        {
            IEnumerator<Observation> observations = this.GetEnumerator(null, null);
            while (observations.MoveNext())
            {
                yield return observations.Current;
            }
        }

        public IEnumerator<Observation> GetEnumerator(List<WhereClause> whereClauses)
        {
            IEnumerator<Observation> observations = this.GetEnumerator(null, whereClauses);
            while (observations.MoveNext())
            {
                yield return observations.Current;
            }
        }

        /// <summary>
        /// Reads sequentially from the header end. The BinaryReader is disposed at the end, which
        /// closes RawStream, so the file can be enumerated only once per Open. Each page sets
        /// PagePosition to the observation count expected on it, and the inner loop slices that
        /// many fixed-length records off the front of the page data.
        /// </summary>
        public IEnumerator<Observation> GetEnumerator(string[] variables, List<WhereClause> whereClauses)
        {
            List<int> varIndex;
            Observation observation;
            int observationLenth;
            int startPosition;
            int pageHeaderLength;
            int formatByte;
            byte[] tempHeaderData;
            int w;
            PageWriter dp;

            observationLenth = ObservationLength;
            formatByte = 24;
            RawStream.Position = HeaderSize;
            varIndex = new List<int>();
            if(variables !=null) { varIndex = GetVariableIndex(variables); }
            using (BinaryReader br = new BinaryReader(RawStream))
            {
                for(w = 0; w <  NumberOfPages; w++)
                {
                    if(w == 0)
                    {
                        // The first page's leading bytes up to DataStartByte are metadata, so they
                        // are skipped and the rest of the page is taken as records.
                        startPosition = FirstDataPage.DataStartByte;
                        br.ReadBytes(startPosition);
                        PagePosition = NumberOfObservationsInFirstDataPage;
                        dp = new PageWriter(startPosition, PageSize);
                        dp.RawData = br.ReadBytes(PageSize - startPosition);
                    }
                    else
                    {
                        // Later pages start with a 24-byte header; the Int16 at offset 16 is the
                        // page type and the one at 18 is the observation count.
                        tempHeaderData = br.ReadBytes(formatByte);
                        PagePosition = BitConverter.ToInt16(tempHeaderData, 18);
                        dp = new PageWriter(formatByte, PageSize);
                        int pageType = BitConverter.ToInt16(tempHeaderData, 16);
                        dp.PageContentType = (MetaDataMode)pageType;
                        //is this a meta data page
                        switch (pageType)
                        {
                            // Types 1024 and 0 carry no records here, so the page is consumed and
                            // nothing is yielded.
                            case 1024:
                            case 0:
                                PagePosition = 0;
                                dp.RawData = br.ReadBytes(PageSize - formatByte);
                                break;
                            case 512:
                                // A type-512 page mixes metadata and records: the count comes from
                                // the header chunk, and the bytes before
                                // StartOfDataByteInLastMetadataPage are skipped.
                                PagePosition = ((DatasetHeaderChunk2)FirstDataPage.Chunks[0]).ObservationsInLastMetadataPage;
                                pageHeaderLength = StartOfDataByteInLastMetadataPage - formatByte;
                                br.ReadBytes(pageHeaderLength);
                                int fileDataLength = PageSize - StartOfDataByteInLastMetadataPage;
                                dp.RawData = br.ReadBytes(fileDataLength);
                                break;
                            default:
                                dp.RawData = br.ReadBytes(PageSize - formatByte);
                                break;
                        }
                    }

                    while (PagePosition > 0)
                    {
                        observation = new Observation();
                        observation.Parent = this;
                        byte[] workingBytes = BinaryHelpers.Subset(dp.RawData, 0, observationLenth);
                        observation.ParseRecord(workingBytes);
                        // Dropping the consumed record copies the rest of the page each time, so a
                        // page of n records costs on the order of n squared bytes copied.
                        dp.RawData = BinaryHelpers.Subset(dp.RawData, observationLenth, dp.RawData.Length - observationLenth);

                        PagePosition--;

                        if(variables == null)
                        {
                            if(CompressWhereSatisfies(observation, whereClauses))
                            {
                                yield return observation;

                            }
                        }
                        else
                        {
                            // The where clause reads cells by variable position, so it runs before
                            // the cells that are not selected are dropped.
                            if (CompressWhereSatisfies(observation, whereClauses))
                            {
                                observation.Cells.RemoveAll(cell=>!varIndex.Contains(cell.Column));
                                yield return observation;
                            }
                        }
                    }
                    // Without a licence, enumeration stops after the page at index 11 has been
                    // processed.
                    if (!LicenseValid())
                    {
                        if (w > 10) { break; }                
                    }
                }
            }

        }

        /// <summary>
        /// With no clauses every observation passes. Each clause compares the named cell with the
        /// clause value, numerically or as trimmed text. A failing clause with no conditional
        /// rejects at once, and a passing clause marked AND or OR accepts at once; otherwise the
        /// loop continues and the last clause's result is returned.
        /// </summary>
        private bool CompressWhereSatisfies(Observation obs, List<WhereClause> whereClauses)
        {
            bool result = true;

            if (whereClauses != null)
            {
                foreach (WhereClause whereClause in whereClauses)
                {
                    string op = whereClause.ComparisonOperator;
                    switch (op)
                    {
                        case "?":
                            result = (ValueConverter.GetDoubleValue(obs[whereClause.Variable].Value) > ValueConverter.GetDoubleValue(whereClause.Value) ? 1 : 0) != 0;
                            break;
                        case "=":
                            result = (ValueConverter.GetDoubleValue(obs[whereClause.Variable].Value) < ValueConverter.GetDoubleValue(whereClause.Value) ? 1 : 0) != 0; ;
                            break;
                        case "<ļ":
                            result = (ValueConverter.GetDoubleValue(obs[whereClause.Variable].Value) >= ValueConverter.GetDoubleValue(whereClause.Value) ? 1 : 0) != 0;
                            break;
                        case ">ļ":
                            result = (ValueConverter.GetDoubleValue(obs[whereClause.Variable].Value) <= ValueConverter.GetDoubleValue(whereClause.Value) ? 1 : 0) != 0;
                            break;
                        case "<":
                            Regex daysRegex = new Regex(@"");
                            if (daysRegex.IsMatch(obs[whereClause.Variable].Value.ToString()))
                            {
                                result = (ValueConverter.GetDoubleValue(obs[whereClause.Variable].Value) == ValueConverter.GetDoubleValue(whereClause.Value) ? 1 : 0) != 0;
                            }
                            else
                            {
                                result = (obs[whereClause.Variable].Value.ToString().Trim() == whereClause.Value.ToString().Trim(new char[] { '\'', ' ' })) ? 1 != 0 : 0 != 0;
                            }
                            break;
                    }

                    if (whereClause.Conditional == WhereConditional.None && result == false)
                    {
                        return false;
                    }
                    else if (whereClause.Conditional == WhereConditional.AND && result == true)
                    {
                        return true;
                    }
                    else if (whereClause.Conditional == WhereConditional.OR && result == true)
                    {
                        return true;
                    }
                }
            }

            return result;
        }

        #endregion

        #region "Writing"
        /// <summary>
        /// Writes everything in one pass from the in-memory Observations list; the finally clause
        /// closes the file whether or not the write succeeds.
        /// </summary>
        public void Save(string filePath)
        {
            try
            {
                //open physical file
                FileInfo f = new FileInfo(filePath);
                string outsideName = f.Name;
                // Takes the text before the first dot, so "a.b.sas7bdat" logs as "a".
                string shortName = outsideName.Split('.')[0];
                Logging.WriteLog("Write: " + shortName + " " + filePath + "-->");
                //compile the metadata
                ComputeLayout();
                //create the output folder if it doesn't exist
                if (!new System.IO.FileInfo(filePath).Directory.Exists)
                {
                    new System.IO.FileInfo(filePath).Directory.Create();
                }
                // FileMode.Create truncates any existing file at this path.
                Hs = new FileStream(filePath, FileMode.Create);
                Bw = new BinaryWriter(Hs);
                //write the header
                PrepareHeader();
                Bw.Write(SasHeader.RawData);
                WriteTheMetaData(true);
                WriteMiscObservationPages();
                CopyHeaderFields();
                RawFile = new System.IO.FileInfo(filePath);
                Logging.WriteLog("Saved:" + shortName + " " + filePath + "/");
            }
            catch (Exception ex)
            {
                Logging.WriteLog("Unable to write. Error Below " + ex.ToString());
                throw;
            }
            finally
            {
                ClearResources();
            }
        }

        /// <summary>
        /// Streaming start: writes the header and first page, then positions the writer at the
        /// first page's record area. The writer wraps the caller's stream, and EndWrite closes it
        /// through ClearResources. The layout is computed from the variables and whatever is in
        /// Observations at this point.
        /// </summary>
        public void BeginWrite(Stream outputStream)
        {
            if (outputStream is FileStream)
            {
                RawFile = new System.IO.FileInfo(((FileStream)outputStream).Name);
            }
            Logging.WriteLog("Writing " + DataSetName);
            ObservationsWritten = 0;
            PagePosition = 0;
            Bw = new BinaryWriter(outputStream);
            FirstDataPageWriteFlag = true;
            ComputeLayout();
            PrepareHeader();
            Bw.Write(SasHeader.RawData);
            WriteTheMetaData(false);
            Bw.BaseStream.Position = HeaderSize + FirstDataPage.DataStartByte;
            // A copy is sorted so the order of Variables is left unchanged.
            SasVariablesInBytePosition = new List<SasVariable>(Variables);
            SasVariablesInBytePosition.Sort(CompareByteStart);
        }

        /// <summary>
        /// Returns the running count written, or ObservationBatchLimit without writing once an
        /// unlicensed writer has passed that limit. Records fill the first page up to its capacity;
        /// after that the first page's count is patched and later pages are used.
        /// </summary>
        public int Write(Observation newObs)
        {
            if (!LicenseValid() && ObservationsWritten > ObservationBatchLimit)
            {
                return ObservationBatchLimit;
            }
            if (ObservationsWritten < MaximumNumberOfObservationsInFirstDataPage)
            {
                WriteObservation(Bw, newObs);
                FirstDataPage.TotalObsOnPage += 1;
            }
            else
            {
                if(FirstDataPageWriteFlag == true)
                {
                    System.IO.Stream workingStream = Bw.BaseStream;
                    // Offset 18 of the first page holds its Int16 count; the provisional value
                    // written here is replaced in EndWrite.
                    workingStream.Position = HeaderSize + 18;
                    //Stick a dummy one which will be overwritten upon closure
                    Bw.Write((short)(ObservationsWritten + FirstDataPage.TotalChunks + 1));
                    Bw.BaseStream.Position = HeaderSize + FirstDataPage.Length;

                    FirstDataPageWriteFlag = false;
                    // The increment here plus the one in WriteToEmptyPage leaves the counter at 2
                    // once page two exists, so it counts the first page too.
                    LastObservationPageWritten += 1;
                    WriteToEmptyPage();
                }
                WriteToPage(newObs);
            }
            ObservationsWritten += 1;
            Bw.Flush();
            return ObservationsWritten;
        }



        /// <summary>
        /// When the current page has room the record is appended. When it is full, the page's Int16
        /// count at offset 18 is back-patched, a blank page is appended, and the record becomes the
        /// first on it (PagePosition 0, then 1 after the final increment).
        /// </summary>
        private void WriteToPage(Observation newObs)
        {
            if (PagePosition < NumberOfObservationsInDataPage)
            {
                WriteObservation(Bw, newObs);
            }
            else
            {
                //We are full
                long pagePageObsPoint = HeaderSize + (LastObservationPageWritten - 1L) * PageSize + 18L;
                Bw.BaseStream.Position = pagePageObsPoint;
                Bw.Write((short)PagePosition);
                //Set our position
                Bw.BaseStream.Position = HeaderSize + (long)LastObservationPageWritten * PageSize;
                //Make us a new page
                WriteToEmptyPage();
                WriteObservation(Bw, newObs);
                PagePosition = 0;
            }
            PagePosition += 1;
        }

        /// <summary>
        /// Writes a whole blank page and then seeks back to just past its 24-byte header, so
        /// records overwrite the blank body. The page id XORs the header id with the 1-based page
        /// number, matching WriteMiscObservationPages.
        /// </summary>
        private void WriteToEmptyPage()
        {
            PageWriter testDataPage = new PageWriter(((int)Bw.BaseStream.Position), PageSize);
            testDataPage.PageId = SasHeader.PageId ^ (LastObservationPageWritten + 1);
            byte[] NewObservationPage = testDataPage.CreateEmptyPage();
            Bw.Write(NewObservationPage);
            Bw.BaseStream.Position = Bw.BaseStream.Position - PageSize + 24;
            LastObservationPageWritten += 1;
        }

        /// <summary>
        /// Back-patches the counts that were unknown while streaming: the first-page count, the
        /// page count in the file header at byte 204, the observation total, the chunk total and
        /// the page count in the header chunk, and the last page's observation count. Closing the
        /// writer also closes the caller's stream.
        /// </summary>
        public void EndWrite()
        {
            // With no overflow only the first page exists, so the page count written must be at
            // least 1.
            if (LastObservationPageWritten == 0)
            {
                LastObservationPageWritten = 1;
            }
            Bw.BaseStream.Position = HeaderSize + 18;
            ComputeFirstPageCapacity();
            Bw.Write((short)(NumberOfObservationsInFirstDataPage + FirstDataPage.TotalChunks + 1));
            Bw.BaseStream.Position = 204;
            Bw.Write(LastObservationPageWritten);
            DatasetHeaderChunk2 headerChunk = (DatasetHeaderChunk2)FirstDataPage.Chunks[0];
            Bw.BaseStream.Position = headerChunk.Start + HeaderSize + 24L;
            Bw.Write(ObservationsWritten);
            Bw.BaseStream.Position = headerChunk.Start + HeaderSize + 284L;
            Bw.Write(FirstDataPage.TotalChunks + 2);
            Bw.BaseStream.Position = headerChunk.Start + HeaderSize + 288L;
            Bw.Write(LastObservationPageWritten);
            Bw.BaseStream.Position = headerChunk.Start + HeaderSize + 448L;
            Bw.Write(ObservationsWritten);
            if (LastObservationPageWritten > 1)
            {
                Bw.BaseStream.Position = HeaderSize + (LastObservationPageWritten - 1L) * PageSize + 18L;
                Bw.Write((short)PagePosition);
            }
            Bw.Flush();
            ClearResources();
            Logging.WriteLog("Finished writing " + DataSetName);
        }

        /// <summary>
        /// Fields are written in WriteOrder, not declaration order, but each value is fetched by
        /// the variable's Id. Text is padded or cut to the field length: "abc" in 5 bytes becomes
        /// "abc  " and "abcdefg" becomes "abcde". The padding bytes are skipped by seeking rather
        /// than written.
        /// </summary>
        private void WriteObservation(BinaryWriter bw, Observation observation)
        {
            for (int i = 0; i < SasVariablesInBytePosition.Count; i++)
            {
                SasVariable sasVariable = SasVariablesInBytePosition[i];
                switch (sasVariable.VariableType)
                {
                    case SasVariableType.Numeric:
                        BinaryHelpers.WriteDouble(bw, ValueConverter.GetDoubleValue(observation.Cells[sasVariable.Id].Value), sasVariable.Length);
                        break;
                    default:
                        string foundString = observation.Cells[sasVariable.Id].Value.ToString();
                        int outputLength = (sasVariable.Length > 0 ? sasVariable.Length : 1);
                        BinaryHelpers.WriteString(bw, foundString.PadRight(outputLength).Substring(0, outputLength));
                        break;
                }

            }
            if (ObservationPadding != 0)
            {
                bw.BaseStream.Position += ObservationPadding;
            }
        }

        private void WriteHeader()
        {
            SasHeader = new SasFileHeader();
            SasHeader.HeaderSize = HeaderSize;
            SasHeader.DataSetName = DataSetName;
            SasHeader.Parent = this;
            SasHeader.InitializeDefaults();
            SasHeader.WriteSection(0);
        }

        /// <summary>
        /// Lays out each record with all numerics first, then all characters, each group in
        /// declaration order. Example: A char 10, B num 8, C num 4 places B at 0, C at 8 and A at
        /// 12.
        /// </summary>
        private void PrepareHeader()
        {
            SasStartTime = ToSasTime(StartTime);
            // HalfTime keeps the first four bytes of the double in BitConverter byte order.
            HalfTime = BitConverter.ToInt32(BinaryHelpers.Subset(BitConverter.GetBytes(SasStartTime), 0, 4), 0);
            WriteHeader();
            int writeOrder = 0;
            int startByte = 0;
            foreach (SasVariable v in Variables)
            {
                if (v.VariableType == SasVariableType.Numeric)
                {
                    v.WriteOrder = writeOrder;
                    v.StartByteInObservation = startByte;
                    startByte += v.Length;
                    writeOrder++;
                }
            }
            foreach (SasVariable v in Variables)
            {
                if (v.VariableType == SasVariableType.Character)
                {
                    v.WriteOrder = writeOrder;
                    v.StartByteInObservation = startByte;
                    startByte += v.Length;
                    writeOrder++;
                }
            }
        }

        /// <summary>
        /// Each stream is closed only if it was ever opened; Dispose, Load, Save and EndWrite all
        /// end here.
        /// </summary>
        private void ClearResources()
        {            
            if (Hs != null)
            {
                Hs.Close();
            }

            //dispose the binary writer
            if (Bw != null)
            {
                Bw.Close();
            }


            //close the output file
            if (RawStream != null)
            {
                RawStream.Close();
            }
        }

        /// <summary>
        /// The flag passed to WriteSection is the inverse of returnAll: Save passes true and
        /// BeginWrite passes false.
        /// </summary>
        private void WriteTheMetaData(bool returnAll)
        {
            DataPage2 metaDataPage = new DataPage2(HeaderSize, PageSize);
            metaDataPage.Parent = this;
            metaDataPage.InitializeCounts();
            byte[] metaDataPageTemp = metaDataPage.WriteSection(!returnAll);
            Bw.Write(metaDataPageTemp);
        }

        /// <summary>
        /// Writes pages 1 onward from Observations, starting right after the first page. Example:
        /// 823 observations left with 252 per page give pages of 252, 252, 252 and 67, and the
        /// cursor advances by each page's count.
        /// </summary>
        private void WriteMiscObservationPages()
        {
            int startPosition = HeaderSize + PageSize;
            int observationsLeftToWrite = Observations.Count - NumberOfObservationsInFirstDataPage;
            int observationCursor = NumberOfObservationsInFirstDataPage;
            int pageCount = SasHeader.PageId;
            for (int w = 1; w < NumberOfPages; w++)
            {
                PageWriter remainderDataPage = new PageWriter(startPosition, PageSize);
                remainderDataPage.Parent = this;
                remainderDataPage.PageId = pageCount ^ (w+1);
                int numberOfObsThisPage = Math.Min(observationsLeftToWrite, NumberOfObservationsInDataPage);
                byte[] remainderTemp = remainderDataPage.WriteSection(numberOfObsThisPage, observationCursor);
                Bw.Write(remainderTemp);
                startPosition += PageSize;
                observationsLeftToWrite -= numberOfObsThisPage;
                observationCursor += numberOfObsThisPage;
            }
        }

        /// <summary>
        /// XOR of the two 32-bit halves of the start time's double bytes.
        /// </summary>
        internal int ComputeStartTimeHash()
        {
            byte[] timeBytes = BitConverter.GetBytes(SasStartTime);
            int lowWord = BitConverter.ToInt32(BinaryHelpers.Subset(timeBytes, 0, 4), 0);
            int highWord = BitConverter.ToInt32(BinaryHelpers.Subset(timeBytes, 4, 4), 0);
            return highWord ^ lowWord;
        }

        private bool ReachedObservationLimit(int observationCount)
        {
            if (observationCount >= ObservationBatchLimit)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region "Editing"

        /// <summary>
        /// Without a licence, adding stops silently at ObservationBatchLimit. Values go to cells by
        /// position, so items must follow Variables order.
        /// </summary>
        public void AddObservation(object[] items)
        {
            if (!LicenseValid() && ReachedObservationLimit(Observations.Count))
            {
                return;
            }

            Observation obs = new Observation();
            obs.Parent = this;
            obs.InitializeCells();

            for (int j = 0; j < items.Length; j++)
            {
                obs.Cells[j].Value = items[j];                
            }
            Observations.Add(obs);
        }

        /// <summary>
        /// The supplied cells replace the initialized ones entirely, and their order and Column
        /// values are taken as given.
        /// </summary>
        public void AddObservation(List<Cell> items)
        {
            if (!LicenseValid() && ReachedObservationLimit(Observations.Count))
            {
                return;
            }

            Observation obs = new Observation();
            obs.Parent = this;
            obs.InitializeCells();
            obs.Cells.Clear();
            foreach (var i in items)
            {
                obs.Cells.Add(i);
            }

            Observations.Add(obs);
        }

        /// <summary>
        /// Keys must run 0 to Count - 1, since items[j] throws KeyNotFoundException for a missing
        /// key. Only the first Options.NumberOfVariableValidationsOnWrite observations are
        /// validated; the values array follows dictionary enumeration order.
        /// </summary>
        public void AddObservation(int dictionaryId, Dictionary<int, object> items)
        {
            if (!LicenseValid() && ReachedObservationLimit(Observations.Count))
            {
                return;
            }

            Observation obs = new Observation();
            obs.Parent = this;
            obs.InitializeCells();

            for (int j = 0; j < items.Count; j++)
            {
                if (Observations.Count < Options.NumberOfVariableValidationsOnWrite)
                {
                    DictionaryStringAddition(dictionaryId, new List<object>(items.Values).ToArray(), j);
                }
                KeyValuePair<int, object> writeValue = new KeyValuePair<int, object>(j, items[j]);
                Cell tempCell = new Cell();
                tempCell.Column = writeValue.Key;
                tempCell.Value = writeValue.Value;
                obs.Cells[writeValue.Key] = tempCell;
            }
            Observations.Add(obs);
        }

        /// <summary>
        /// Names are matched case-sensitively here, unlike VarDuplicateName. One unknown name drops
        /// the whole observation without error.
        /// </summary>
        public void AddObservation(int dictionaryId, Dictionary<string, object> items)
        {
            if (!LicenseValid() && ReachedObservationLimit(Observations.Count))
            {
                return;
            }

            Observation obs = new Observation();
            obs.Parent = this;
            obs.InitializeCells();

            foreach (var item in items)
            {                
                var atColumn = SasVariableFromName(item.Key);
                if (atColumn == null) { return; }
                if (Observations.Count < Options.NumberOfVariableValidationsOnWrite)
                {
                    DictionaryStringAddition(dictionaryId, new List<object>(items.Values).ToArray(), atColumn.Id);
                }
                Cell tempCell = new Cell();
                tempCell.Column = atColumn.Id;
                tempCell.Value = item.Value;
                obs.Cells[atColumn.Id] = tempCell;
            }
            Observations.Add(obs);
        }

        private SasVariable SasVariableFromName(string name)
        {
            foreach (SasVariable item in Variables)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Only numeric columns are checked; a value the validator rejects raises an Exception
        /// naming the dictionary id, the value and the column.
        /// </summary>
        private void DictionaryStringAddition(int dictionaryId, object[] items, int column)
        {
            if (items == null) { return; }

            var variable = Variables[column];
            bool validated = true;
            var variableType = variable.VariableType;
            switch (variableType)
            {
                case SasVariableType.Numeric:
                    validated = Validator.IsValidValue(items[column]);
                    break;
            }
            if (!validated) { throw new Exception("Value is not in the dictionary  " + dictionaryId + " variable " + items[column] + " column " + column); }
        }

        /// <summary>
        /// A numeric length outside 3 to 8 becomes 8, so 2 and 12 both give 8 and 4 stays 4. The
        /// label is stored only when it differs from the name. An invalid name or a
        /// case-insensitive duplicate is dropped silently. The Id equals the variable's index in
        /// Variables once it is added.
        /// </summary>
        public void AddVariable(string variableName, string variableLabel, int length, SasVariableType variableType, string inputFormat, string outputFormat)
        {
            switch (variableType)
            {
                case SasVariableType.Numeric:
                    if( length >8  || length < 3 ) { length = 8; }
                    break;
            }

            
            SasVariable var = new SasVariable(Variables.Count);
            var.Name = variableName;
            if (var.Name != variableLabel)
            {
                var.Label = variableLabel;
            }
            var.Length = length;
            var.VariableType = variableType;
            // Names of up to 8 characters are flagged as Version6Compatible.
            if (var.Name.Length > 8)
            {
                var.Version6Compatible = false;
            }
            else
            {
                var.Version6Compatible = true;
            }
            FormatNameFromString(inputFormat, outputFormat, var);
            var validName = Validator.MatchesValuePattern(variableName);
            if(!validName) { return; }
            var duplicateName = VarDuplicateName(variableName.ToLower());
            switch (duplicateName)
            {
                case true:
                    break;
                default:
                    Variables.Add(var);
                    break;
            }
        }

        private bool VarDuplicateName(string varName)
        {
            foreach (SasVariable item in Variables)
            {
                if (item.Name.ToLower() == varName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first argument fills the Format fields and the second the Informat fields. A string
        /// that fails validation is blanked before its lengths and name are taken.
        /// </summary>
        private void FormatNameFromString(string inputFormat, string outputFormat, SasVariable var)
        {
            System.Text.RegularExpressions.Regex regexText = new System.Text.RegularExpressions.Regex(@"\d.");
            Regex regexTextDec = new Regex(@"(?<=\d)\.(\d)?$");
            Regex regNoMatch = new Regex(@"\D?");

            if (!string.IsNullOrEmpty(inputFormat))
            {
                if (!Validator.IsValidFormat(inputFormat))
                {
                    inputFormat = string.Empty;
                }

                Match match = regexText.Match(inputFormat);
                if (match.Success)
                {
                    var.FormatLengthInteger = ValueConverter.GetIntValue(match.Groups[1].Value);
                }

                Match matchDec = regexTextDec.Match(inputFormat);
                if (matchDec.Success)
                {
                    var.FormatLengthDecimal = ValueConverter.GetIntValue(matchDec.Groups[1].Value);
                }

                var.FormatName = regNoMatch.Replace(inputFormat, string.Empty).Trim();
            }

            if (!string.IsNullOrEmpty(outputFormat))
            {
                if (!Validator.IsValidInformat(outputFormat))
                {
                    outputFormat = string.Empty;
                }

                Match match = regexText.Match(outputFormat);
                if (match.Success)
                {
                    var.InformatLengthInteger = ValueConverter.GetIntValue(match.Groups[1].Value);
                }

                Match matchDec = regexTextDec.Match(outputFormat);
                if (matchDec.Success)
                {
                    var.InformatLengthDecimal = ValueConverter.GetIntValue(matchDec.Groups[1].Value);
                }

                var.InformatName = regNoMatch.Replace(outputFormat, string.Empty).Trim();
            }
        }

        public void AddVariable(string variableName, string variableLabel, int length, SasVariableType variableType)
        {
            AddVariable(variableName, variableLabel, length, variableType, string.Empty, string.Empty);
        }

        public void AddVariable(string variableName, string variableLabel)
        {
            AddVariable(variableName, variableLabel, 8, SasVariableType.Numeric);
        }

        public void AddVariable(string variableName)
        {
            AddVariable(variableName, variableName, 8, SasVariableType.Numeric);
        }

        /// <summary>
        /// Only the duplicate check applies here; name, length and Id are taken as supplied.
        /// </summary>
        public void AddVariable(SasVariable newVariable)
        {
            var duplicateName = VarDuplicateName(newVariable.Name.ToLower());
            switch (duplicateName)
            {
                case true:
                    break;
                default:
                    Variables.Add(newVariable);
                    break;
            }
        }

        public void AddVariable(string variableName, SasVariableType type)
        {
            switch (type)
            {                
                case SasVariableType.Character:
                    // Character variables default to Options.DefaultLengthOfCharacterVariables;
                    // every other type gets 8.
                    AddVariable(variableName, variableName, Options.DefaultLengthOfCharacterVariables, type, string.Empty, string.Empty);
                    break;
                default :
                    AddVariable(variableName, variableName, 8, type, string.Empty, string.Empty);
                    break;
            }
        }

        public void AddVariable(string variableName, SasVariableType type, int length)
        {
            AddVariable(variableName, variableName, length, type, string.Empty, string.Empty);
        }
        #region "Licensing"

        public delegate void LogHandler(Exception ex, string message);
        private LogHandler _licenseHandler;
        public LogHandler LicenseHandler { set => _licenseHandler = value; }

        /// <summary>
        /// The most observations that the licence allows to be read or written at a time: the trial
        /// limit without a licence, no limit with one.
        /// </summary>
        public int GetMaxObservations()
        {
            return LicenseValid() ? int.MaxValue : ObservationBatchLimit;
        }

        /// <summary>
        /// Whether the licence check passes.
        /// </summary>
        public bool _IsLicensed()
        {
            return LicenseValid();
        }

        /// <summary>
        /// Runs the licence check on every call; HandleLicenseResult stores the outcome before the
        /// flag is returned.
        /// </summary>
        private bool LicenseValid()
        {
            License.Check(HandleLicenseResult);
            return LicenseValidFlag;
        }

        /// <summary>
        /// The caller's handler sees the exception and version first; then an absent exception
        /// marks the licence valid.
        /// </summary>
        private void HandleLicenseResult(Exception ex, string versionNumber)
        {
            _licenseHandler?.Invoke(ex, versionNumber);
            LicenseValidFlag = ex == null;
        }
        #endregion
        /// <summary>
        /// Orders by WriteOrder as set in PrepareHeader, so the sort follows the record layout.
        /// </summary>
        private static int CompareByteStart(SasVariable x, SasVariable y)
        {
            return x.WriteOrder.CompareTo(y.WriteOrder);
        }
        #endregion

        #endregion

    }
}

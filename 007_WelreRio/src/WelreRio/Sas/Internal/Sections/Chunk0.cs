/*
 * Holds the dataset-wide counts at the head of the metadata chunks and moves them between the
 * parent dataset and a fixed byte layout. On read, ReadSection loads the section bytes and pulls
 * each field from a fixed offset through Parent.GetValue. It then derives the first-page
 * observation count and copies four values back onto Parent. On write, InitializeValues must run
 * first to fill the fields from the parent's variables, observations, page size and first data
 * page. WriteSection then refreshes the page figures through CalculateAdjustments and lays the
 * fields out at fixed offsets into RawData.
 */
namespace WelreRio.Sas.Internal.Sections
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.IO;

    internal class Chunk0 : Section
    {
        #region Constructor

        internal Chunk0()
            : base()
        {
            // The first space-separated token of Name is what name-based lookups compare against,
            // as Chunk3.AddMiniChunks does with "04", so the leading "00" should stay as it is.
            this.Name = "00 - DataSet Metadata";
            this.Id = 0;
            this.Description = "Describes the overall dataset such as number of variables and obs details";
            this.ChunkType = ChunkType.Core;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// For most UnkNNNN properties the digits match the byte offset WriteSection writes them
        /// to. The exceptions are Unk0276, Unk0284 and Unk0288, which WriteSection does not write.
        /// </summary>
        internal int Unk0004 { get { return this._unk0004; } set { this._unk0004 = value; } }
        private int _unk0004;

        internal int Unk0016 { get { return this._unk0016; } set { this._unk0016 = value; } }
        private int _unk0016;

        internal int Unk0018 { get { return this._unk0018; } set { this._unk0018 = value; } }
        private int _unk0018;

        internal int Unk0064 { get { return this._unk0064; } set { this._unk0064 = value; } }
        private int _unk0064;

        internal int Unk0068 { get { return this._unk0068; } set { this._unk0068 = value; } }
        private int _unk0068;

        internal int Unk0264 { get { return this._unk0264; } set { this._unk0264 = value; } }
        private int _unk0264;

        internal int Unk0268 { get { return this._unk0268; } set { this._unk0268 = value; } }
        private int _unk0268;

        internal int Unk0272 { get { return this._unk0272; } set { this._unk0272 = value; } }
        private int _unk0272;

        internal int Unk0276 { get { return this._unk0276; } set { this._unk0276 = value; } }
        private int _unk0276;

        internal int Unk0280 { get { return this._unk0280; } set { this._unk0280 = value; } }
        private int _unk0280;

        internal int Unk0284 { get { return this._unk0284; } set { this._unk0284 = value; } }
        private int _unk0284;

        internal int Unk0288 { get { return this._unk0288; } set { this._unk0288 = value; } }
        private int _unk0288;

        internal int Unk0296 { get { return this._unk0296; } set { this._unk0296 = value; } }
        private int _unk0296;

        internal int Unk0300 { get { return this._unk0300; } set { this._unk0300 = value; } }
        private int _unk0300;

        internal int Unk0346 { get { return this._unk0346; } set { this._unk0346 = value; } }
        private int _unk0346;

        internal int Unk0348 { get { return this._unk0348; } set { this._unk0348 = value; } }
        private int _unk0348;

        internal int Unk0358 { get { return this._unk0358; } set { this._unk0358 = value; } }
        private int _unk0358;

        internal int Unk0360 { get { return this._unk0360; } set { this._unk0360 = value; } }
        private int _unk0360;

        internal int Unk0370 { get { return this._unk0370; } set { this._unk0370 = value; } }
        private int _unk0370;

        internal int Unk0372 { get { return this._unk0372; } set { this._unk0372 = value; } }
        private int _unk0372;

        internal int Unk0376 { get { return this._unk0376; } set { this._unk0376 = value; } }
        private int _unk0376;

        internal int Unk0378 { get { return this._unk0378; } set { this._unk0378 = value; } }
        private int _unk0378;

        internal int Unk0416 { get { return this._unk0416; } set { this._unk0416 = value; } }
        private int _unk0416;

        internal int Unk0418 { get { return this._unk0418; } set { this._unk0418 = value; } }
        private int _unk0418;

        internal int Unk0420 { get { return this._unk0420; } set { this._unk0420 = value; } }
        private int _unk0420;

        internal int Unk0466 { get { return this._unk0466; } set { this._unk0466 = value; } }
        private int _unk0466;

        internal int TotalPossibleChunks { get { return this._totalPossibleChunks; } set { this._totalPossibleChunks = value; } }
        private int _totalPossibleChunks;

        internal int TotalChunks { get { return this._totalChunks; } set { this._totalChunks = value; } }
        private int _totalChunks;

        internal int ObservationLength { get { return this._observationLength; } set { this._observationLength = value; } }
        private int _observationLength;

        /// <summary>
        /// Held as a long, yet ReadSection fetches only four bytes at offset 24, and WriteSection
        /// writes it at both offset 24 and offset 448.
        /// </summary>
        internal long TotalObservations { get { return this._totalObservations; } set { this._totalObservations = value; } }
        private long _totalObservations;

        /// <summary>
        /// Read as two bytes at offset 292. WriteSection writes a fixed hex string at that offset
        /// instead of this value.
        /// </summary>
        internal int TotalObservationsInDataPageAfterFirst { get { return this._totalObservationsInDataPageAfterFirst; } set { this._totalObservationsInDataPageAfterFirst = value; } }
        private int _totalObservationsInDataPageAfterFirst;
        
        internal long TotalDeletedObservations { get { return this._totalDeletedObservations; } set { this._totalDeletedObservations = value; } }
        private long _totalDeletedObservations;

        internal int NumberOfVariables { get { return this._numberOfVariables; } set { this._numberOfVariables = value; } }
        private int _numberOfVariables;

        internal int TotalLengthOfVariableNames { get { return this._totalLengthOfVariableNames; } set { this._totalLengthOfVariableNames = value; } }
        private int _totalLengthOfVariableNames;

        internal int ObservationsInFirstDataPage { get { return this._observationsInFirstDataPage; } set { this._observationsInFirstDataPage = value; } }
        private int _observationsInFirstDataPage;

        internal int ObservationsInLastMetadataPage { get { return this._observationsInLastMetadataPage; } set { this._observationsInLastMetadataPage = value; } }
        private int _observationsInLastMetadataPage;

        internal int DataSetPageSize { get { return this._dataSetPageSize; } set { this._dataSetPageSize = value; } }
        private int _dataSetPageSize;

        internal int NumberOfDataSetPages { get { return this._numberOfDataSetPages; } set { this._numberOfDataSetPages = value; } }
        private int _numberOfDataSetPages;

        internal int MaximumObservationsPerPage { get { return this._maximumObservationsPerPage; } set { this._maximumObservationsPerPage = value; } }
        private int _maximumObservationsPerPage;

        internal int LargestVariableNameSize { get { return this._largestVariableNameSize; } set { this._largestVariableNameSize = value; } }
        private int _largestVariableNameSize;

        internal int LargestVariableLabelSize { get { return this._largestVariableLabelSize; } set { this._largestVariableLabelSize = value; } }
        private int _largestVariableLabelSize;

        internal int EndMarker { get { return this._endMarker; } set { this._endMarker = value; } }
        private int _endMarker;

        /// <summary>
        /// Read from offset 44. CalculateAdjustments sets it back to zero before every write, so a
        /// value read from a file is not carried into output.
        /// </summary>
        internal int PertinentBytesInChunk6 { get { return this._pertinentBytesInChunk6; } set { this._pertinentBytesInChunk6 = value; } }
        private int _pertinentBytesInChunk6;

        #endregion

        /// <summary>
        /// Prepares the fields for a fresh write from Parent. Parent.Variables, Parent.Observations
        /// and Parent.FirstDataPage must all be non-null before the call. The fixed values pass
        /// through Binary.ConvertHexToInt32, and the remaining fields are counts taken from the
        /// dataset.
        /// </summary>
        internal void InitializeValues()
        {
            this.Unk0004 = Binary.ConvertHexToInt32("F0");
            this.Unk0016 = Binary.ConvertHexToInt32("3011");
            this.Unk0018 = Binary.ConvertHexToInt32("0022");
            this.Unk0064 = Binary.ConvertHexToInt32("FFFFFFFF");
            this.Unk0068 = Binary.ConvertHexToInt32("FFFFFFFF");
            this.Unk0264 = Binary.ConvertHexToInt32("01");
            this.Unk0268 = Binary.ConvertHexToInt32("02");
            this.Unk0272 = Binary.ConvertHexToInt32("01");
            this.Unk0280 = Binary.ConvertHexToInt32("01");
            this.Unk0288 = Binary.ConvertHexToInt32("01");
            this.Unk0296 = Binary.ConvertHexToInt32("01");
            this.Unk0300 = Binary.ConvertHexToInt32("08");
            this.Unk0346 = Binary.ConvertHexToInt32("08");
            this.Unk0348 = Binary.ConvertHexToInt32("04");
            this.Unk0358 = Binary.ConvertHexToInt32("14");
            this.Unk0360 = Binary.ConvertHexToInt32("08");
            this.Unk0370 = Binary.ConvertHexToInt32("0C");
            this.Unk0372 = Binary.ConvertHexToInt32("08");
            this.Unk0376 = Binary.ConvertHexToInt32("1C");
            this.Unk0378 = Binary.ConvertHexToInt32("08");
            this.Unk0416 = Binary.ConvertHexToInt32("04");
            this.Unk0418 = Binary.ConvertHexToInt32("01");
            this.Unk0420 = Binary.ConvertHexToInt32("01");
            // The value depends only on whether the variable count is even. For example, 4
            // variables give 256 and 3 variables give 1280.
            this.Unk0466 = this.Parent.Variables.Count % 2 == 0 ? 256 : 1280;

            this.ObservationLength = this.Parent.ObservationLength;
            // Both totals grow one-for-one with the variable count. With 5 variables,
            // TotalPossibleChunks is 15, TotalChunks is 12 and Unk0284 is 14.
            this.TotalPossibleChunks = 10 + this.Parent.Variables.Count;
            this.TotalChunks = 7 + this.Parent.Variables.Count;
            this.Unk0284 = this.TotalChunks + 2;
            this.TotalObservations = this.Parent.Observations.Count;
            this.TotalDeletedObservations = 0;
            this.NumberOfVariables = this.Parent.Variables.Count;
            this.TotalLengthOfVariableNames = this.DetermineVariableNameLengths();
            // These zeros and the single page are placeholders. CalculateAdjustments replaces the
            // first-page count, the last-metadata-page count, the per-page maximum and the page
            // count when WriteSection runs.
            this.ObservationsInFirstDataPage = 0;
            this.ObservationsInLastMetadataPage = 0;
            this.DataSetPageSize = this.Parent.PageSize;
            this.NumberOfDataSetPages = 1;
            this.MaximumObservationsPerPage = 0;
            this.LargestVariableNameSize = this.Parent.LargestVariableNameSize;
            this.LargestVariableLabelSize = this.Parent.LargestVariableLabelSize;
            this.TotalObservationsInDataPageAfterFirst = Parent.NumberOfObservationsInDataPageAfterFirst;
            // Requires the first data page to exist and to already carry its PageId.
            this.EndMarker = this.Parent.FirstDataPage.PageId;
        }

        /// <summary>
        /// Sums name lengths in characters, not encoded bytes. For example, "AGE", "SEX" and
        /// "WEIGHT" give 3 + 3 + 6 = 12. Every variable must have a non-null Name, and an empty
        /// variable list gives 0.
        /// </summary>
        private int DetermineVariableNameLengths()
        {
            int length = 0;

            foreach (SasVariable variable in this.Parent.Variables)
            {
                length += variable.Name.Length;
            }

            return length;
        }

        internal override void ReadSection()
        {
            // Loads the section bytes before any field is fetched. The second argument of each
            // GetValue call is the field's offset, and the third is its length.
            this.GetRawData();

            this.Unk0004 = this.Parent.GetValue("Trancode=NO adjusts", 4, 4, MetaDataType.Core, 0);
            this.TotalPossibleChunks = this.Parent.GetValue("Total Possible Chunks", 8, 4, MetaDataType.Core, 0);
            this.ObservationLength = this.Parent.GetValue("Observation Length", 20, 4, MetaDataType.Core, 0);
            this.TotalObservations = this.Parent.GetValue("Total Observations", 24, 4, MetaDataType.Core, 0);
            this.TotalDeletedObservations = this.Parent.GetValue("Total Deleted Observations", 28, 4, MetaDataType.Core, 0);
            this.NumberOfVariables = this.Parent.GetValue("Number Of Variables", 36, 4, MetaDataType.Core, 0);
            this.PertinentBytesInChunk6 = this.Parent.GetValue("Pert Bytes in Chunk6", 44, 4, MetaDataType.Core, 0);
            this.TotalLengthOfVariableNames = this.Parent.GetValue("Total Length Of Variable Names", 48, 4, MetaDataType.Core, 0);
            this.DataSetPageSize = this.Parent.GetValue("DataSet Page Size", 52, 4, MetaDataType.Core, 0);
            this.ObservationsInLastMetadataPage = this.Parent.GetValue("Observations In Last Metadata Page", 60, 4, MetaDataType.Core, 0);
            this.EndMarker = this.Parent.GetValue("End Marker", 220, 4, MetaDataType.Core, 0);
            this.TotalChunks = this.Parent.GetValue("Total Chunks", 276, 4, MetaDataType.Core, 0);            
            this.NumberOfDataSetPages = this.Parent.GetValue("Number Of DataSet Pages", 288, 4, MetaDataType.Core, 0);
            this.TotalObservationsInDataPageAfterFirst = this.Parent.GetValue("Total Observations In Data Page After 1st", 292, 2, MetaDataType.Core, 0);
            this.LargestVariableNameSize = this.Parent.GetValue("Largest Variable Name Size", 422, 1, MetaDataType.Core, 0);
            this.LargestVariableLabelSize = this.Parent.GetValue("Largest Variable Label Size", 424, 1, MetaDataType.Core, 0);
            // This offset shifts by Parent.pad4, while every other offset in this method is fixed.
            this.MaximumObservationsPerPage = this.Parent.GetValue("Maximum Observations Per Page", 438 + this.Parent.pad4, 4, MetaDataType.Core, 0);
            // Depends on TotalObservations and ObservationsInLastMetadataPage, so it must stay
            // after both of those reads.
            this.ObservationsInFirstDataPage = DetermineObsInFirstDataPage();
            
            this.GetUnknowns();
            // Runs last so that Parent receives the derived first-page count along with the values
            // read above.
            this.SetParentValues();
        }

        /// <summary>
        /// Copies the observation length, total and per-page counts onto Parent, where code outside
        /// this class reads them.
        /// </summary>
        private void SetParentValues()
        {
            this.Parent.ObservationLength = this.ObservationLength;
            this.Parent.TotalObservations = this.TotalObservations;
            this.Parent.NumberOfObservationsInFirstDataPage = this.ObservationsInFirstDataPage;
            this.Parent.NumberOfObservationsInDataPageAfterFirst = this.TotalObservationsInDataPageAfterFirst;
        }

        /// <summary>
        /// Looks for properties whose names start with "unk" in any letter case. It takes an offset
        /// from each such name and fetches a two-byte value there, using a default that matches the
        /// property's type.
        /// </summary>
        private void GetUnknowns()
        {
            // GetProperties with no binding flags returns only public properties.
            PropertyInfo[] properties = this.GetType().GetProperties();
            int offset;
            Type propertyType;

            foreach (PropertyInfo property in properties)
            {
                if (property.Name.ToLower().StartsWith("unk") == true)
                {
                    // The offset is the text after the first underscore in the property name,
                    // parsed as an integer.
                    offset = int.Parse(property.Name.Split('_')[1]);
                    propertyType = property.PropertyType;

                    // Only Int32 and String properties are assigned. A property of any other type
                    // is left untouched.
                    switch (propertyType.Name)
                    {
                        case "Int32":
                            property.SetValue(this, this.Parent.GetValue("Unknown " + offset, offset, 2, MetaDataType.Core, 0), null);
                            break;
                        case "String":
                            property.SetValue(this, this.Parent.GetValue("Unknown " + offset, offset, 2, MetaDataType.Core, string.Empty), null);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the first-page count in three steps. First, it returns 0 when metadata
        /// observation pages exist and no observations are recorded. Next, it returns the whole
        /// total when the total is 64 or fewer, so 30 observations give 30. Otherwise it returns
        /// the smaller of the total and the last-metadata-page count, so 100 observations with 40
        /// on that page give 40.
        /// </summary>
        private int DetermineObsInFirstDataPage()
        {
            if (this.Parent.TotalMetadataObsPages != 0 && this.TotalObservations == 0)
            {
                return 0;
            }

            if (this.TotalObservations <= 64)
            {
                return (int)this.TotalObservations;
            }

            return (int)Math.Min(this.TotalObservations, this.ObservationsInLastMetadataPage);
        }

        internal override void WriteSection(long start)
        {
            this.Start = start;
            this.Marker = "F7F7F7F7";

            // Must run before any field is written, because it sets the page counts and
            // PertinentBytesInChunk6 that are written below.
            this.CalculateAdjustments(start);

            // Length is only the initial capacity. RawData's size comes from what is actually
            // written, not from Length.
            using (MemoryStream ms = new MemoryStream(this.Length))
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    Binary.WriteHex(bw, 0, this.Marker);
                    Binary.WriteHex(bw, 4, this.Unk0004);
                    Binary.WriteHex(bw, 8, this.TotalPossibleChunks);
                    Binary.WriteHex(bw, 16, this.Unk0016);
                    Binary.WriteHex(bw, 18, this.Unk0018);
                    Binary.WriteHex(bw, 20, this.ObservationLength);
                    Binary.WriteHex(bw, 24, this.TotalObservations);
                    Binary.WriteHex(bw, 28, this.TotalDeletedObservations);
                    Binary.WriteHex(bw, 36, this.NumberOfVariables);
                    Binary.WriteHex(bw, 44, this.PertinentBytesInChunk6);
                    Binary.WriteHex(bw, 48, this.TotalLengthOfVariableNames);
                    Binary.WriteHex(bw, 52, this.DataSetPageSize);
                    Binary.WriteHex(bw, 60, this.ObservationsInLastMetadataPage);
                    Binary.WriteHex(bw, 64, this.Unk0064);
                    Binary.WriteHex(bw, 68, this.Unk0068);
                    Binary.WriteHex(bw, 220, this.EndMarker);
                    Binary.WriteHex(bw, 264, this.Unk0264);
                    Binary.WriteHex(bw, 268, this.Unk0268);
                    Binary.WriteHex(bw, 272, this.Unk0272);
                    Binary.WriteHex(bw, 276, this.TotalChunks);
                    Binary.WriteHex(bw, 280, this.Unk0280);
                    // Offset 284 is recomputed from TotalChunks rather than taken from Unk0284, so
                    // it follows any change made to TotalChunks after InitializeValues.
                    Binary.WriteHex(bw, 284, this.TotalChunks + 2);
                    Binary.WriteHex(bw, 288, this.NumberOfDataSetPages);
                    Binary.WriteHex(bw, 292, "FFFF");
                    Binary.WriteHex(bw, 296, this.Unk0296);
                    Binary.WriteHex(bw, 300, this.Unk0300);
                    Binary.WriteHex(bw, 346, this.Unk0346);
                    Binary.WriteHex(bw, 348, this.Unk0348);
                    Binary.WriteHex(bw, 358, this.Unk0358);
                    Binary.WriteHex(bw, 360, this.Unk0360);
                    Binary.WriteHex(bw, 370, this.Unk0370);
                    Binary.WriteHex(bw, 372, this.Unk0372);
                    Binary.WriteHex(bw, 376, this.Unk0376);
                    Binary.WriteHex(bw, 378, this.Unk0378);
                    Binary.WriteHex(bw, 416, this.Unk0416);
                    Binary.WriteHex(bw, 418, this.Unk0418);
                    Binary.WriteHex(bw, 420, this.Unk0420);
                    Binary.WriteHex(bw, 422, this.LargestVariableNameSize);
                    Binary.WriteHex(bw, 424, this.LargestVariableLabelSize);
                    Binary.WriteHex(bw, 438, this.MaximumObservationsPerPage);
                    Binary.WriteHex(bw, 448, this.TotalObservations);
                    Binary.WriteHex(bw, 466, this.Unk0466);
                }

                // MemoryStream.ToArray still works after the writer's disposal closes the stream.
                this.RawData = ms.ToArray();
            }
        }

        /// <summary>
        /// Pulls the page figures from Parent and recomputes the data-page count. It needs a
        /// non-zero NumberOfObservationsInDataPage to give a usable result.
        /// </summary>
        internal void CalculateAdjustments(long firstByteOfChunkTable)
        {
            this.ObservationsInFirstDataPage = this.Parent.NumberOfObservationsInFirstDataPage;

            // The last-metadata-page field is filled from Parent's maximum first-data-page count.
            this.ObservationsInLastMetadataPage = this.Parent.MaximumNumberOfObservationsInFirstDataPage;
            this.MaximumObservationsPerPage = this.Parent.NumberOfObservationsInDataPage;
            // Computes the pages needed after the first, plus one. For example, 250 observations
            // with 50 in the first page and 100 per page give ceil(200 / 100) + 1 = 3. When every
            // observation fits in the first page, the quotient is zero or negative, its ceiling is
            // 0 and the result is 1.
            this.NumberOfDataSetPages = (int)Math.Ceiling((double)(this.Parent.Observations.Count - this.ObservationsInLastMetadataPage) / (double)this.MaximumObservationsPerPage) + 1;

            this.PertinentBytesInChunk6 = 0;
        }
    }
}

/*
 * Models one header chunk of a dataset file for both reading and writing. On read, ReadSection
 * pulls each field from a fixed byte offset through Parent.AddMetaData, derives the
 * first-data-page count, and copies four counts back onto Parent. On write, InitializeHeader seeds
 * fixed defaults and counts taken from Parent; WriteSection then calls PrepareCounts and lays each
 * field at its offset into a byte buffer kept in RawData. Parent is the shared state for both
 * paths, so it must be populated before either runs.
 */
using System;
using System.IO;
using App.Formats;
using WelreRio.Sas;

namespace Sas.Binary.Pages.Chunks
{
  internal class DatasetHeaderChunk2 : SasChunk
  {
    /// <summary>
    /// Each ReservedNNNN name carries the decimal form of the byte offset WriteSection uses for it;
    /// for example, Reserved0264 goes to 0x108 and Reserved0420 to 0x1a4.
    /// </summary>
    int headerVersion;
    int headerAlignmentFlag;
    int headerSecondaryFlag;
    int primaryEncodingFlag;
    int secondaryEncodingFlag;
    int reserved0264;
    int reserved0268;
    int reserved0272;
    int reserved0276;
    int reserved0280;
    int extendedChunkCount;
    int reserved0288;
    int reserved0296;
    int reserved0300;
    int reserved0346;
    int reserved0348;
    int reserved0358;
    int reserved0360;
    int reserved0370;
    int reserved0372;
    int reserved0376;
    int reserved0378;
    int reserved0416;
    int reserved0418;
    int reserved0420;
    int pageSizeCode;
    int totalPossibleChunks;
    int totalChunks;
    int observationLength;
    int totalObservations;
    int totalObservationsInDataPageAfterFirst;
    int totalDeletedObservations;
    int numberOfVariables;
    int totalLengthOfVariableNames;
    int observationsInFirstDataPage;
    int observationsInLastMetadataPage;
    int dataSetPageSize;
    int numberOfDataSetPages;
    int maximumObservationsPerPage;
    int largestVariableNameSize;
    int largestVariableLabelSize;
    int endMarker;
    /// <summary>
    /// Read from offset 44 and written at 0x2c, but PrepareCounts resets it to zero before each
    /// write, so a value read in does not reach the output.
    /// </summary>
    int pertinentBytesInChunk6;

    /// <summary>
    /// Sets the identity fields inherited from SasChunk; every data field stays at its default zero
    /// until InitializeHeader or ReadSection fills it.
    /// </summary>
    internal DatasetHeaderChunk2()
    {
      Name           = "part2ll";
      Id             = 0;
      Description    = "";
      ChunkType      = FormatCategory.Core;
    }

    internal int HeaderVersion
    {
      get { return headerVersion; }
      set { headerVersion = value; }
    }

    internal int HeaderAlignmentFlag
    {
      get { return headerAlignmentFlag; }
      set { headerAlignmentFlag = value; }
    }

    internal int HeaderSecondaryFlag
    {
      get { return headerSecondaryFlag; }
      set { headerSecondaryFlag = value; }
    }

    internal int PrimaryEncodingFlag
    {
      get { return primaryEncodingFlag; }
      set { primaryEncodingFlag = value; }
    }

    internal int SecondaryEncodingFlag
    {
      get { return secondaryEncodingFlag; }
      set { secondaryEncodingFlag = value; }
    }

    internal int Reserved0264
    {
      get { return reserved0264; }
      set { reserved0264 = value; }
    }

    internal int Reserved0268
    {
      get { return reserved0268; }
      set { reserved0268 = value; }
    }

    internal int Reserved0272
    {
      get { return reserved0272; }
      set { reserved0272 = value; }
    }

    internal int Reserved0276
    {
      get { return reserved0276; }
      set { reserved0276 = value; }
    }

    internal int Reserved0280
    {
      get { return reserved0280; }
      set { reserved0280 = value; }
    }

    internal int ExtendedChunkCount
    {
      get { return extendedChunkCount; }
      set { extendedChunkCount = value; }
    }

    internal int Reserved0288
    {
      get { return reserved0288; }
      set { reserved0288 = value; }
    }

    internal int Reserved0296
    {
      get { return reserved0296; }
      set { reserved0296 = value; }
    }

    internal int Reserved0300
    {
      get { return reserved0300; }
      set { reserved0300 = value; }
    }

    internal int Reserved0346
    {
      get { return reserved0346; }
      set { reserved0346 = value; }
    }

    internal int Reserved0348
    {
      get { return reserved0348; }
      set { reserved0348 = value; }
    }

    internal int Reserved0358
    {
      get { return reserved0358; }
      set { reserved0358 = value; }
    }

    internal int Reserved0360
    {
      get { return reserved0360; }
      set { reserved0360 = value; }
    }

    internal int Reserved0370
    {
      get { return reserved0370; }
      set { reserved0370 = value; }
    }

    internal int Reserved0372
    {
      get { return reserved0372; }
      set { reserved0372 = value; }
    }

    internal int Reserved0376
    {
      get { return reserved0376; }
      set { reserved0376 = value; }
    }

    internal int Reserved0378
    {
      get { return reserved0378; }
      set { reserved0378 = value; }
    }

    internal int Reserved0416
    {
      get { return reserved0416; }
      set { reserved0416 = value; }
    }

    internal int Reserved0418
    {
      get { return reserved0418; }
      set { reserved0418 = value; }
    }

    internal int Reserved0420
    {
      get { return reserved0420; }
      set { reserved0420 = value; }
    }

    internal int PageSizeCode
    {
      get { return pageSizeCode; }
      set { pageSizeCode = value; }
    }

    internal int TotalPossibleChunks
    {
      get { return totalPossibleChunks; }
      set { totalPossibleChunks = value; }
    }

    internal int TotalChunks
    {
      get { return totalChunks; }
      set { totalChunks = value; }
    }

    internal int ObservationLength
    {
      get { return observationLength; }
      set { observationLength = value; }
    }

    internal int TotalObservations
    {
      get { return totalObservations; }
      set { totalObservations = value; }
    }

    internal int TotalObservationsInDataPageAfterFirst
    {
      get { return totalObservationsInDataPageAfterFirst; }
      set { totalObservationsInDataPageAfterFirst = value; }
    }

    internal int TotalDeletedObservations
    {
      get { return totalDeletedObservations; }
      set { totalDeletedObservations = value; }
    }

    internal int NumberOfVariables
    {
      get { return numberOfVariables; }
      set { numberOfVariables = value; }
    }

    internal int TotalLengthOfVariableNames
    {
      get { return totalLengthOfVariableNames; }
      set { totalLengthOfVariableNames = value; }
    }

    internal int ObservationsInFirstDataPage
    {
      get { return observationsInFirstDataPage; }
      set { observationsInFirstDataPage = value; }
    }

    internal int ObservationsInLastMetadataPage
    {
      get { return observationsInLastMetadataPage; }
      set { observationsInLastMetadataPage = value; }
    }

    internal int DataSetPageSize
    {
      get { return dataSetPageSize; }
      set { dataSetPageSize = value; }
    }

    internal int NumberOfDataSetPages
    {
      get { return numberOfDataSetPages; }
      set { numberOfDataSetPages = value; }
    }

    internal int MaximumObservationsPerPage
    {
      get { return maximumObservationsPerPage; }
      set { maximumObservationsPerPage = value; }
    }

    internal int LargestVariableNameSize
    {
      get { return largestVariableNameSize; }
      set { largestVariableNameSize = value; }
    }

    internal int LargestVariableLabelSize
    {
      get { return largestVariableLabelSize; }
      set { largestVariableLabelSize = value; }
    }

    internal int EndMarker
    {
      get { return endMarker; }
      set { endMarker = value; }
    }

    internal int PertinentBytesInChunk6
    {
      get { return pertinentBytesInChunk6; }
      set { pertinentBytesInChunk6 = value; }
    }

    /// <summary>
    /// Prepares the chunk for writing a new file: fixed header values first, then counts taken from
    /// Parent. Parent must already hold its Variables, Observations and FirstDataPage, since each
    /// is dereferenced here.
    /// </summary>
    internal void InitializeHeader()
    {
      //
      // Default values for this part
      //

      HeaderVersion = BinaryHelpers.ConvertHexToInt32("13");
      HeaderAlignmentFlag = BinaryHelpers.ConvertHexToInt32("7c");
      HeaderSecondaryFlag = BinaryHelpers.ConvertHexToInt32("4c");
      PrimaryEncodingFlag = BinaryHelpers.ConvertHexToInt32("01");
      SecondaryEncodingFlag = BinaryHelpers.ConvertHexToInt32("20");
      Reserved0264 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0268 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0272 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0280 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0288 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0296 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0300 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0346 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0348 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0358 = BinaryHelpers.ConvertHexToInt32("33");
      Reserved0360 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0370 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0372 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0376 = BinaryHelpers.ConvertHexToInt32("33");
      Reserved0378 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0416 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0418 = BinaryHelpers.ConvertHexToInt32("32");
      Reserved0420 = BinaryHelpers.ConvertHexToInt32("32");
      // The code depends only on the parity of the variable count: 4 variables give 0x100 and 5
      // give 0x500.
      PageSizeCode = Parent.Variables.Count % 2 == 0 ? 0x100 : 0x500;

      //
      // Variable values changed by file content
      //

      ObservationLength = Parent.ObservationLength;
      // The chunk totals grow by one per variable; with 5 variables, TotalPossibleChunks is 15,
      // TotalChunks is 12 and ExtendedChunkCount is 14.
      TotalPossibleChunks = 10 + Parent.Variables.Count;
      TotalChunks = 7 + Parent.Variables.Count;
      // This must follow TotalChunks because it is computed from it; WriteSection writes
      // TotalChunks + 2 at 0x11c directly rather than reading this property.
      ExtendedChunkCount = TotalChunks + 2;
      TotalObservations = Parent.Observations.Count;
      TotalDeletedObservations = 0;
      NumberOfVariables = Parent.Variables.Count;
      TotalLengthOfVariableNames = GetTotalVariableNameLength();
      // ObservationsInFirstDataPage, ObservationsInLastMetadataPage, NumberOfDataSetPages and
      // MaximumObservationsPerPage are replaced by PrepareCounts from Parent at the start of
      // WriteSection, so the values set here do not reach the output.
      ObservationsInFirstDataPage = 0;
      ObservationsInLastMetadataPage = 0;
      DataSetPageSize = Parent.PageSize;
      NumberOfDataSetPages = 1;
      MaximumObservationsPerPage = 0;
      LargestVariableNameSize = Parent.LargestVariableNameSize;
      LargestVariableLabelSize = Parent.LargestVariableLabelSize;
      TotalObservationsInDataPageAfterFirst = Parent.NumberOfObservationsInDataPageAfterFirst;
      // EndMarker takes the first data page's id, so FirstDataPage must already have its PageId
      // assigned.
      EndMarker = Parent.FirstDataPage.PageId;
    }

    /// <summary>
    /// Sums the character lengths of every variable name: names AGE and NAME give 3 + 4 = 7. An
    /// empty list gives 0, and a null name throws.
    /// </summary>
    private int GetTotalVariableNameLength()
    {
      int r = 0;
      foreach (SasVariable s in Parent.Variables)
      {
        r += s.Name.Length;
      }

      return r;
    }

    internal override void ReadSection()
    {
      // Runs first, ahead of every AddMetaData read below.
      LoadRawData();

      // 1
      HeaderVersion = Parent.AddMetaData("44", 4, 4, App.Formats.ChunkType.Core, 0);

      // 2
      TotalPossibleChunks = Parent.AddMetaData("3c", 8, 4, App.Formats.ChunkType.Core, 0);

      // 3
      ObservationLength = Parent.AddMetaData("3c", 20, 4, App.Formats.ChunkType.Core, 0);

      // 4
      TotalObservations = Parent.AddMetaData("3c", 24, 4, App.Formats.ChunkType.Core, 0);
      TotalDeletedObservations = Parent.AddMetaData("3c", 28, 4, App.Formats.ChunkType.Core, 0);

      // 5
      NumberOfVariables = Parent.AddMetaData("3c", 36, 4, App.Formats.ChunkType.Core, 0);

      // 6
      PertinentBytesInChunk6 = Parent.AddMetaData("3c", 44, 4, App.Formats.ChunkType.Core, 0);
      TotalLengthOfVariableNames = Parent.AddMetaData("3c", 48, 4, App.Formats.ChunkType.Core, 0);
      DataSetPageSize = Parent.AddMetaData("3c", 52, 4, App.Formats.ChunkType.Core, 0);
      ObservationsInLastMetadataPage = Parent.AddMetaData("3c", 60, 4, App.Formats.ChunkType.Core, 0);

      // 7
      EndMarker = Parent.AddMetaData("3c", 220, 4, App.Formats.ChunkType.Core, 0);

      // 8
      TotalChunks = Parent.AddMetaData("54", 276, 4, App.Formats.ChunkType.Core, 0);

      // 9
      NumberOfDataSetPages = Parent.AddMetaData("3c", 288, 4, App.Formats.ChunkType.Core, 0);
      // This field is read as 2 bytes rather than 4, and the name and label sizes below as 1 byte
      // each.
      TotalObservationsInDataPageAfterFirst = Parent.AddMetaData("3c", 292, 2, App.Formats.ChunkType.Core, 0);

      // 10
      LargestVariableNameSize = Parent.AddMetaData("3c", 422, 1, App.Formats.ChunkType.Core, 0);
      LargestVariableLabelSize = Parent.AddMetaData("3c", 424, 1, App.Formats.ChunkType.Core, 0);

      // 11
      MaximumObservationsPerPage = Parent.AddMetaData("3c", 438 + Parent.HeaderOffset, 4, App.Formats.ChunkType.Core, 0);

      // This value is computed, not read, so it has to run after TotalObservations and
      // ObservationsInLastMetadataPage are set above.
      ObservationsInFirstDataPage = GetObservationsInFirstDataPage();

      ReadUnknownProperties();
      // Runs last so that Parent receives the values just read and derived.
      UpdateParent();
    }

    private void UpdateParent()
    {
      Parent.ObservationLength = ObservationLength;
      Parent.TotalObservations = TotalObservations;
      Parent.NumberOfObservationsInFirstDataPage = ObservationsInFirstDataPage;
      Parent.NumberOfObservationsInDataPageAfterFirst = TotalObservationsInDataPageAfterFirst;
    }

    /// <summary>
    /// Fills properties by reflection. A property whose lower-cased name starts with unk must be
    /// named prefix_number, where the part after the first underscore is the offset. Two bytes are
    /// read there for Int32 and String properties, and other types are skipped. A name without an
    /// underscore, or with a non-numeric part, throws. Type.GetProperties() with no binding flags
    /// returns public instance properties only.
    /// </summary>
    private void ReadUnknownProperties()
    {
      System.Reflection.PropertyInfo[] properties = this.GetType().GetProperties();
      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        if (pi.Name.ToLower().StartsWith("unk"))
        {
          int offset = int.Parse(pi.Name.Split('_')[1]);
          Type t = pi.PropertyType;
          switch (t.Name)
          {
            case "Int32":
              pi.SetValue(this, Parent.AddMetaData(offset.ToString(), offset, 2, App.Formats.ChunkType.Core, 0), null);
              break;

            case "String":
              pi.SetValue
              (
                this,
                Parent.AddMetaData(offset.ToString(), offset, 2, App.Formats.ChunkType.Core, string.Empty),
                null
              );
              break;

            default:
              break;
          }
        }
      }
    }

    /// <summary>
    /// Up to 64 observations all count as the first data page's; beyond that the count is capped by
    /// ObservationsInLastMetadataPage. So 100 observations with 40 there give 40, while 30
    /// observations give 30.
    /// </summary>
    private int GetObservationsInFirstDataPage()
    {
      return
      (TotalObservations <= 64) ? TotalObservations :
      Math.Min(TotalObservations, ObservationsInLastMetadataPage);
    }

    /// <summary>
    /// Builds RawData for this chunk at file position offset. PrepareCounts runs before any write
    /// so the page counts reflect Parent's current layout. Each WriteHex call places a value at the
    /// given byte offset inside the buffer.
    /// </summary>
    internal override void WriteSection(long offset)
    {
      Start = offset;
      Marker = "f8";

      PrepareCounts(offset);

      // Length is only the initial capacity; ToArray returns bytes up to the stream's length,
      // which grows to the furthest byte written.
      using (MemoryStream ms = new MemoryStream(Length))
      {
        using (BinaryWriter bw = new BinaryWriter(ms))
        {
          bw.WriteHex(0x00, Marker);
          bw.WriteHex(0x04, HeaderVersion);
          bw.WriteHex(0x08, TotalPossibleChunks);

          bw.WriteHex(0x10, HeaderAlignmentFlag);
          bw.WriteHex(0x12, HeaderSecondaryFlag);

          bw.WriteHex(0x14, ObservationLength);
          bw.WriteHex(0x18, TotalObservations);
          bw.WriteHex(0x1c, TotalDeletedObservations);
          bw.WriteHex(0x24, NumberOfVariables);
          bw.WriteHex(0x2c, PertinentBytesInChunk6);
          bw.WriteHex(0x30, TotalLengthOfVariableNames);
          bw.WriteHex(0x34, DataSetPageSize);
          bw.WriteHex(0x3c, ObservationsInLastMetadataPage);
          bw.WriteHex(0x40, PrimaryEncodingFlag);
          bw.WriteHex(0x44, SecondaryEncodingFlag);

          bw.WriteHex(0xdc, EndMarker);

          bw.WriteHex(0x108, Reserved0264);
          bw.WriteHex(0x10c, Reserved0268);
          bw.WriteHex(0x110, Reserved0272);

          // TotalChunks at 0x114 matches the read offset 276, and 0x11c receives TotalChunks + 2
          // computed in place.
          bw.WriteHex(0x114, TotalChunks);

          bw.WriteHex(0x118, Reserved0280);

          bw.WriteHex(0x11c, TotalChunks + 2);

          bw.WriteHex(0x120, NumberOfDataSetPages);
          bw.WriteHex(0x124, "01");

          bw.WriteHex(0x128, Reserved0296);
          bw.WriteHex(0x12c, Reserved0300);

          bw.WriteHex(0x15a, Reserved0346);
          bw.WriteHex(0x15c, Reserved0348);

          bw.WriteHex(0x166, Reserved0358);
          bw.WriteHex(0x168, Reserved0360);

          bw.WriteHex(0x172, Reserved0370);
          bw.WriteHex(0x174, Reserved0372);
          bw.WriteHex(0x178, Reserved0376);
          bw.WriteHex(0x17a, Reserved0378);

          bw.WriteHex(0x1a0, Reserved0416);
          bw.WriteHex(0x1a2, Reserved0418);
          bw.WriteHex(0x1a4, Reserved0420);

          bw.WriteHex(0x1a6, LargestVariableNameSize);
          bw.WriteHex(0x1a8, LargestVariableLabelSize);

          bw.WriteHex(0x1b6, MaximumObservationsPerPage);

          // TotalObservations is written a second time here, in addition to 0x18.
          bw.WriteHex(0x1c0, TotalObservations);

          bw.WriteHex(0x1d2, PageSizeCode);
        }

        RawData = ms.ToArray();
      }
    }

    /// <summary>
    /// Pulls the layout counts from Parent and derives the page total as ceil((observations −
    /// ObservationsInLastMetadataPage) / MaximumObservationsPerPage) + 1. With 1000 observations,
    /// 100 in the first page and 300 per page, this is ceil(900 / 300) + 1 = 4; with 50
    /// observations it is ceil(−50 / 300) + 1 = 1. MaximumObservationsPerPage must be above zero
    /// for the division to be finite.
    /// </summary>
    internal void PrepareCounts(long offset)
    {
      ObservationsInFirstDataPage = Parent.NumberOfObservationsInFirstDataPage;
      ObservationsInLastMetadataPage = Parent.MaximumNumberOfObservationsInFirstDataPage;
      MaximumObservationsPerPage = Parent.NumberOfObservationsInDataPage;
      NumberOfDataSetPages = (int)Math.Ceiling((double)(Parent.Observations.Count - ObservationsInLastMetadataPage) / MaximumObservationsPerPage) + 1;
      PertinentBytesInChunk6 = 0;
    }
  }
}

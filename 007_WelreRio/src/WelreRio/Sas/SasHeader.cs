/*
 * Holds the fixed-layout header at the start of a SAS dataset file and moves it between bytes and
 * properties. For reading, Start and Length pick the section out of the parent SasDataSet's raw
 * stream, GetRawData makes those bytes the parent's WorkingData, and ReadSection then pulls each
 * field through Parent.GetValue at fixed byte offsets, shifted by the parent's pad4 for files
 * written with extra padding. For writing, Initialize fills default values and WriteSection lays
 * them into a zero-filled byte array of Length bytes kept in RawData. Parent must be set before
 * any of these, and HeaderSize before Initialize, since Length is copied from it. The hash and
 * three password fields decide the protection flags through one shared XOR constant.
 */
using System;
using System.Text;
using System.IO;

namespace WelreRio.Sas
{
    // chunk types
    internal enum ChunkType
    {
        Core = 0,
        HostDependent = 1,
        Variable = 2,
        Other = 3
    }

    internal enum ContentType
    {
        Char = 0,
        Date = 1,
        DateTime = 2
    }

    internal enum DataStepType
    {
        DataStep = 0,
        Sort = 1
    }

    internal enum FormatType
    {
        Format = 0,
        Informat = 1
    }

    internal enum MetaDataType
    {
        Core = 0,
        MiniChunk = 1
    }

    internal enum PageType
    {
        MetaDataOnly = 0,
        ObsOnly = 256,
        ObsAndMetaData = 512,
        ExtendedMetadata = 1024
    }
    
    internal class SasHeader
    {
        /// <summary>
        /// WriteSection stores HalfTime at 288 and HalfTime XOR this value at 292, 296 and 300, so
        /// SetProtectionLevels computes h ^ (h ^ value) = value for each and leaves all three
        /// protection flags false.
        /// </summary>
        private const uint PasswordXorValue = 0x6563614Cu;  // 1701793356
        /// <summary>
        /// Total header size in bytes: Initialize copies it into Length, WriteSection stores it at
        /// offset 196, and ReadSection reads the filler up to it.
        /// </summary>
        private int _headerSize;

        internal int HeaderSize
        {
            get { return _headerSize; }
            set { _headerSize = value; }
        }
        
        private EndianType _endian;
        internal EndianType Endian
        {
            get { return _endian; }
            set { _endian = value; }
        }

        private SasEncoding _encoding;
        internal SasEncoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; }
        }

        private Int16 _defaultHostPageSize;     // Byte address: 72
        internal Int16 DefaultHostPageSize
        {
            get { return _defaultHostPageSize; }
            set { _defaultHostPageSize = value; }
        }
	
        private string _sasFileValidator;
        internal string SasFileValidator
        {
            get { return _sasFileValidator; }
            set { _sasFileValidator = value; }
        }
	
        /// <summary>
        /// Read from the 64 bytes at 92; WriteSection pads it with spaces to 64 characters before
        /// writing.
        /// </summary>
        private string _dataSetName;
        internal string DataSetName
        {
            get { return _dataSetName; }
            set { _dataSetName = value; }
        }

        /// <summary>
        /// Comes from the 8 bytes at 156, converted by GetMemberType.
        /// </summary>
        private SasMemberType _memberType;
        internal SasMemberType MemberType
        {
            get { return _memberType; }
            set { _memberType = value; }
        }
	
        private DateTime _creationDateTime;					
        internal DateTime CreationDateTime
        {
            get { return _creationDateTime; }
            set { _creationDateTime = value; }
        }
	
	
        private DateTime _modificationDateTime;				
        internal DateTime ModificationDateTime
        {
            get { return _modificationDateTime; }
            set { _modificationDateTime = value; }
        }
	
        /// <summary>
        /// One byte read at 187 plus pad.
        /// </summary>
        private int _startOfDataBytes;
        internal int StartOfDataBytes
        {
            get { return _startOfDataBytes; }
            set { _startOfDataBytes = value; }
        }

        private string _releaseCreated;
        internal string ReleaseCreated
        {
            get { return _releaseCreated; }
            set { _releaseCreated = value; }
        }
	
        private string _hostCreated;
        internal string HostCreated
        {
            get { return _hostCreated; }
            set { _hostCreated = value; }
        }
	
        private string _hash;
        internal string Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }
	
        private string _readPassword;
        internal string ReadPassword
        {
            get { return _readPassword; }
            set { _readPassword = value; }
        }

        private string _writePassword;
        internal string WritePassword
        {
            get { return _writePassword; }
            set { _writePassword = value; }
        }

        private string _modifyPassword;
        internal string ModifyPassword
        {
            get { return _modifyPassword; }
            set { _modifyPassword = value; }
        }
	
        private bool _readProtected;
        internal bool ReadProtected
        {
            get { return _readProtected; }
            set { _readProtected = value; }
        }
	
        private bool _writeProtected;
        internal bool WriteProtected
        {
            get { return _writeProtected; }
            set { _writeProtected = value; }
        }
	
        private bool _modifyProtected;
        internal bool ModifyProtected
        {
            get { return _modifyProtected; }
            set { _modifyProtected = value; }
        }
	
        private int _maximumNumberOfGenerations;
        internal int MaximumNumberOfGenerations
        {
            get { return _maximumNumberOfGenerations; }
            set { _maximumNumberOfGenerations = value; }
        }
	
        private int _generationNumber;
        internal int GenerationNumber
        {
            get { return _generationNumber; }
            set { _generationNumber = value; }
        }
	
        private int _pageId;
        internal int PageId
        {
            get { return _pageId; }
            set { _pageId = value; }
        }
		
        private DateTime _accessedDateTime;
        internal DateTime AccessedDateTime
        {
            get { return _accessedDateTime; }
            set { _accessedDateTime = value; }
        }


        // OS specific data
        private string _company;
        internal string Company
        {
            get { return _company; }
            set { _company = value; }
        }
	
        private string _version;
        internal string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        private string _filler;
        internal string Filler
        {
            get { return _filler; }
            set { _filler = value; }
        }
  
        #region Parameters used for managing the data in the collections
        private int _id;
        internal int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _marker;
        internal string Marker
        {
            get { return _marker; }
            set { _marker = value; }
        }

        /// <summary>
        /// Byte offset of this section in Parent.RawStream; GetRawData reads Length bytes from
        /// here.
        /// </summary>
        private int _start;
        internal int Start
        {
            get { return _start; }
            set { _start = value; }
        }

        /// <summary>
        /// Section size: bounds the read in GetRawData and sizes the zero-filled buffer in
        /// WriteSection; Initialize sets it to HeaderSize.
        /// </summary>
        private int _length;
        internal int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        private string _name;
        internal string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        private string _description;
        internal string Description
        {
            get { return _description; }
            set { _description = value; }
        }
       
        private byte[] _rawData;
        internal byte[] RawData
        {
            get { return _rawData; }
            set { _rawData = value; }
        }
        
        private ChunkType _chunkType;
        internal ChunkType ChunkType
        {
            get { return _chunkType; }
            set { _chunkType = value; }
        }
        #endregion

        /// <summary>
        /// Supplies the raw stream, the GetValue readers, pad4, and the times and page counts used
        /// when writing; every read and write method dereferences it, so it must be set first.
        /// </summary>
        private SasDataSet _parent;
        internal SasDataSet Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
            }
        }
   
        /// <summary>
        /// GetRawData runs first so the parent's WorkingData holds this section's bytes before any
        /// GetValue call below.
        /// </summary>
        internal void ReadSection()
        {
            // read this section
            GetRawData();

            int pad = this.Parent.pad4;     // necessary because some sas files are written slightly different
            // Starts from the parent's value and is replaced by the eight bytes read at 224 plus
            // pad further down.
            this.HostCreated = this.Parent.HostCreated;

            // Replaces the marker GetRawData just took from GetMarkerValue with a fixed value for
            // the header.
            this.Marker = "NOT_APPL";
            
            this.Endian = (EndianType)Parent.GetValue("Endian", 39, 1, MetaDataType.Core, (byte)0x00);
            this.Encoding = (SasEncoding)Parent.GetValue("Encoding", 70, 1, MetaDataType.Core, (byte)0x00);
            this.DefaultHostPageSize = (Int16)Parent.GetValue("Default Host Page Size", 72, 2, MetaDataType.Core, 0);
            this.SasFileValidator = Parent.GetValue("Sas File Validator", 84, 8, MetaDataType.Core, String.Empty);
            this.DataSetName = Parent.GetValue("DataSet Name", 92, 64, MetaDataType.Core, String.Empty);
            this.MemberType = this.GetMemberType();
            // From here on the offsets move by pad; with pad 4, Creation DateTime is read at 168
            // instead of 164 and Number Of Pages at 208 instead of 204.
            this.CreationDateTime = Parent.GetValue("Creation DateTime", 164 + pad, 8, MetaDataType.Core, DateTime.MinValue);
            this.ModificationDateTime = Parent.GetValue("Modification DateTime", 172 + pad, 8, MetaDataType.Core, DateTime.MinValue);
            this.StartOfDataBytes = Parent.GetValue("Start Of Data Bytes", 187 + pad, 1, MetaDataType.Core, (byte)0x00);
            // Page size and page count are stored on the parent, which is also where WriteSection
            // reads them back for offsets 200 and 204.
            this.Parent.PageSize = Parent.GetValue("Page Size", 200 + pad, 4, MetaDataType.Core, (int)0x00000000);
            this.Parent.NumberOfPages = Parent.GetValue("Number Of Pages", 204 + pad, 4, MetaDataType.Core, (int)0x00000000);
            
            // Some SAS files are written with a 4 byte pad after Number of Pages,
            // and some are written with no pad.  So adjust accordingly
            if (pad == 4)
                pad += 4;
      
            // With pad raised to 8 above, Release Created comes from 224 and Host Created from
            // 232; with pad 0 they stay at 216 and 224.
            this.ReleaseCreated = Parent.GetValue("Release Created", 216 + pad, 8, MetaDataType.Core, String.Empty);
            this.HostCreated = Parent.GetValue("Host Created", 224 + pad, 8, MetaDataType.Core, String.Empty);
            // The hash and the three passwords are 4-byte integers kept as lowercase hex text;
            // SetProtectionLevels turns them back into integers.
            this.Hash = Parent.GetValue("DateTime Hash Value", 288 + pad, 4, MetaDataType.Core, (int)0x00000000).ToString("x");
            this.WritePassword = Parent.GetValue("Write Password", 292 + pad, 4, MetaDataType.Core, (int)0x00000000).ToString("x");
            this.ReadPassword = Parent.GetValue("Read Password", 296 + pad, 4, MetaDataType.Core, (int)0x00000000).ToString("x");
            this.ModifyPassword = Parent.GetValue("Modify Password", 300 + pad, 4, MetaDataType.Core, (int)0x00000000).ToString("x");
            
            // Must follow the four reads above, since it compares the hash with each password.
            this.SetProtectionLevels();
            this.MaximumNumberOfGenerations = Parent.GetValue("Maximum Number of Generations", 304 + pad, 4, MetaDataType.Core, (int)0x00000000);
            this.GenerationNumber = Parent.GetValue("Generation Number", 308 + pad, 4, MetaDataType.Core, (int)0x00000000);
            this.PageId = Parent.GetValue("Page ID", 320 + pad, 4, MetaDataType.Core, (int)0x00000000);
            this.AccessedDateTime = Parent.GetValue("Accessed DateTime", 328 + pad, 8, MetaDataType.Core, DateTime.MinValue);
            // Filler runs from 336 plus pad for HeaderSize minus 336 bytes; with a HeaderSize of
            // 1024 that is 688 bytes.
            this.Filler = Parent.GetValue("Filler", "Random SAS Help File", 336 + pad, (this.HeaderSize - 336), MetaDataType.Core, String.Empty);
            
        }

        /// <summary>
        /// Each flag is only ever set to true here and never cleared, so a flag that is already
        /// true stays true on a second call.
        /// </summary>
        private void SetProtectionLevels()
        {
            // The stored hash xor each stored password equals PasswordXorValue
            // when that kind of access is not protected
            int raw = (Binary.ConvertHexToInt32(this.Hash) ^ Binary.ConvertHexToInt32(this.ReadPassword));
            if (raw != PasswordXorValue)
                this.ReadProtected = true;

            raw = (Binary.ConvertHexToInt32(this.Hash) ^ Binary.ConvertHexToInt32(this.WritePassword));
            if (raw != PasswordXorValue)
                this.WriteProtected = true;

            raw = (Binary.ConvertHexToInt32(this.Hash) ^ Binary.ConvertHexToInt32(this.ModifyPassword));
            if (raw != PasswordXorValue)
                this.ModifyProtected = true;

        }

        /// <summary>
        /// Marker is read only after WorkingData is replaced, so GetMarkerValue is called with this
        /// section's bytes in place.
        /// </summary>
        internal void GetRawData()
        {
            // get raw data from byte stream
            this.RawData = Binary.ReadHex(this.Parent.RawStream, this.Start, this.Length);

            // store raw data in working data
            this.Parent.WorkingData = this.RawData;

            // set the mini-chunk parent the section's marker value
            this.Marker = this.Parent.GetMarkerValue();
        }

        /// <summary>
        /// The 8-byte text at 156 has its case normalized by Standard.UpperCaseFirstLetters before
        /// Enum.Parse; any failure in that conversion, including an empty or unknown value, leaves
        /// the default Data.
        /// </summary>
        private SasMemberType GetMemberType()
        {
            SasMemberType sasMemberType = SasMemberType.Data;
            
            // get type value
            string value = Parent.GetValue("Member Type", 156, 8, MetaDataType.Core, String.Empty);

            // get the member type from the raw data, and make sure that the 
            // first letter is in uppercase and the rest are lowercase
            try
            {
                sasMemberType = (SasMemberType)Enum.Parse(typeof(SasMemberType), Standard.UpperCaseFirstLetters(value));
            }
            catch
            {
                // continue with a default of Data
            }

            return sasMemberType;
        }
   
        /// <summary>
        /// Builds the section in memory only, leaving the result in RawData; all offsets used here
        /// are the unpadded ones that ReadSection reads when pad4 is 0.
        /// </summary>
        internal void WriteSection(int start)
        {
            // Create a binary writer to write content to a byte array
            using (MemoryStream writeBuffer = new MemoryStream(this.Length))
            {
                using (BinaryWriter writer = new BinaryWriter(writeBuffer))
                {
                    // the length of RawData must be the same as the length of the section
                    byte[] emptyArray = new byte[this.Length];
                    // Filling Length zero bytes first gives the stream its full size, so untouched
                    // bytes stay zero. The fixed 16-byte rows covering 0 to 79 must come before
                    // the field writes at 39, 70 and 72, which overwrite bytes inside those rows;
                    // swapping the order would let the rows erase those fields.
                    writer.Write(emptyArray, 0, this.Length);

                    // Header write section: 0000
                    Binary.WriteHex(writer, 0, "00 00 00 00 00 00 00 00 00 00 00 00 C2 EA 81 60");

                    // Header write section: 0010
                    Binary.WriteHex(writer, 16, "B3 14 11 CF BD 92 08 00 09 C7 31 8C 18 1F 10 11");

                    // Header write section: 0020
                    Binary.WriteHex(writer, 32, "22 22 00 32 22 01 02 32 04 00 00 00 00 00 00 00");

                    // Header write section: 0030
                    Binary.WriteHex(writer, 48, "00 00 03 01 18 1F 10 11 22 22 00 32 22 01 02 32");
                    
                    // Header write section: 0040
                    Binary.WriteHex(writer, 64, "04 32 01 22 22 00 3E 00 00 10 03 01 00 00 00 00");

                    // Matching Endian
                    Binary.WriteHex(writer, 39, (Int16)this.Endian);

                    // Encoding
                    Binary.WriteHex(writer, 70, (Int16)this.Encoding);

                    // Default Host Page Size
                    Binary.WriteHex(writer, 72, this.DefaultHostPageSize);

                    // Sas File Validator
                    Binary.WriteString(writer, 84, this.SasFileValidator);

                    // Dataset name: padded to 64
                    Binary.WriteString(writer, 92, this.DataSetName.PadRight(64, ' '));

                    // Dataset label: written right after the dataset name
                    Binary.WriteString(writer, (92 + this.DataSetName.Length), this.Parent.Label);

                    // Member type (convert Data to DATA - CASE SENSITIVE)
                    string memberType = Enum.GetName(typeof(SasMemberType), this.MemberType).ToUpper();
                    // For Data this writes "DATA" into 156 to 159, and the four spaces at 160
                    // complete the eight bytes GetMemberType reads back.
                    Binary.WriteString(writer, 156, memberType);

                    // 4 space padding
                    Binary.WriteString(writer, 160, new String(' ', 4));

                    // Created DateTime: Timestamp
                    Binary.WriteHex(writer, 164, this.Parent.SasStartTime);

                    // Modified DateTime: Timestamp
                    Binary.WriteHex(writer, 172, this.Parent.SasStartTime);

                    // MAKE UP NUMBER
                    Binary.WriteHex(writer, 184, "0018D5C0");

                    // MAKE UP NUMBER
                    Binary.WriteHex(writer, 192, "0018D5C0");

                    // Header length
                    Binary.WriteHex(writer, 196, this.HeaderSize);

                    // Page size
                    Binary.WriteHex(writer, 200, this.Parent.PageSize);

                    // Pages
                    Binary.WriteHex(writer, 204, this.Parent.NumberOfPages);

                    // Release created (8 bytes)
                    Binary.WriteString(writer, 216, this.ReleaseCreated);

                    // Host created, e.g. WIN_PRO (8 bytes)
                    Binary.WriteString(writer, 224, this.HostCreated.ToString());

                    // Raw time value
                    Binary.WriteHex(writer, 288, this.Parent.HalfTime);

                    // Raw XOR pad value 1: raw ^ PasswordXorValue
                    Binary.WriteHex(writer, 292, (uint)(this.Parent.HalfTime ^ PasswordXorValue));

                    // Raw XOR pad value 2: raw ^ PasswordXorValue
                    Binary.WriteHex(writer, 296, (uint)(this.Parent.HalfTime ^ PasswordXorValue));

                    // Raw XOR pad value 3: raw ^ PasswordXorValue
                    Binary.WriteHex(writer, 300, (uint)(this.Parent.HalfTime ^ PasswordXorValue));

                    // Important - this contains a flag that points to whether or not the file 
                    // has metadata or just obs.  Since we are creating metadata pages, it cannot
                    // be 0 and should usually be 512.
                    Binary.WriteHex(writer, 320, (uint)this.Parent.SasHeader.PageId);

                    // Accessed Time
                    Binary.WriteHex(writer, 328, this.Parent.SasStartTime);

                    // OS specific data
                    Binary.WriteString(writer, 1008, this.Company);

                    // The version follows the company text directly: with Company "WELRERIO" (8
                    // characters) it starts at 1016.
                    Binary.WriteString(writer, (1008 + this.Company.Length), this.Version);
                }

                // Taken after the writer's using block has closed the stream; MemoryStream.ToArray
                // still returns the contents of a closed stream.
                this.RawData = writeBuffer.ToArray();
            }
        }

        /// <summary>
        /// Prepares a new header for WriteSection; Parent and HeaderSize must already be set, since
        /// Length is copied from HeaderSize and PageId comes from Parent.DeterminePageId.
        /// </summary>
        internal void Initialize()
        {
            CreationDateTime = DateTime.Now;
            ModificationDateTime = DateTime.Now;
            AccessedDateTime = DateTime.Now;

            this.Length = this.HeaderSize;

            // make up a data set name from the current ticks when none is set
            this.DataSetName = string.IsNullOrEmpty(this.DataSetName) ?
                "WELRERIO_" + Math.Abs((int)DateTime.Now.Ticks) : this.DataSetName;

            this.Company = "WELRERIO";

            // Get the version
            this.Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", String.Empty);

            this.SasFileValidator = "SAS FILE";
            this.Endian = EndianType.LittleEndian;
            this.MemberType = SasMemberType.Data;
            this.Encoding = SasEncoding.WindowsWesternLatin1;
            this.ReleaseCreated = "9.0101M3";
            this.HostCreated = "WIN_PRO";
            this.PageId = Parent.DeterminePageId();
            this.DefaultHostPageSize = 4096;
            this.StartOfDataBytes = 64;
        }
    }
}

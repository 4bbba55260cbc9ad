/*
 * Reads the fixed-size file header field by field from fixed byte offsets into properties. Endian
 * and encoding bytes become enums, and the member-type and host texts go through Enum.Parse.
 * Writing zero-fills Length bytes, lays down fixed byte rows, then writes values at the same
 * offsets it reads. The timestamps come from Parent.SasStartTime, the field at 288 holds
 * Parent.HalfTime, and the three password fields hold HalfTime XORed with a constant. The
 * constructor's header size of 1024 and page size of 4096 hold until ReadSection overwrites them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace WelreRio.Sas.Internal.Sections
{
    class SasHeader : Section
    {
        /// <summary>
        /// XORed with Parent.HalfTime on write to fill the three password fields.
        /// </summary>
        private const uint PasswordXorValue = 1701793356;

        /// <summary>
        /// Defaults to 1024 and is replaced on read by the 2 bytes at offset 196.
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
        private short _defaultHostPageSize;

        internal short DefaultHostPageSize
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
        private string _dataSetName;

        internal string DataSetName
        {
            get { return _dataSetName; }
            set { _dataSetName = value; }
        }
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
        private int _startOfDataBytes;

        internal int StartOfDataBytes
        {
            get { return _startOfDataBytes; }
            set { _startOfDataBytes = value; }
        }

        private int _pageSize;

        internal int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private int _numberOfPages;

        internal int NumberOfPages
        {
            get { return _numberOfPages; }
            set { _numberOfPages = value; }
        }
        private string _releaseCreated;

        internal string ReleaseCreated
        {
            get { return _releaseCreated; }
            set { _releaseCreated = value; }
        }
        private HostValue _hostCreated;

        internal HostValue HostCreated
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


        internal SasHeader()
        {
            InitializeValues();
        }

        private void InitializeValues()
        {
            HeaderSize = 1024;
            DefaultHostPageSize = 4096;
        }
        

        internal override void ReadSection()
        {
            GetRawData();
            // The header gets a fixed text marker rather than one read from its bytes.
            this.Marker = "NOT_APPL";
            // A single byte is cast to the enum; C# allows a value that matches no member, so any
            // byte is accepted.
            Endian = (EndianType)Parent.GetValue("Endian", 39, 1, MetaDataType.Core, (byte)0);
            Encoding = (SasEncoding)Parent.GetValue("Encoding", 70, 1, MetaDataType.Core, (byte)0);
            DefaultHostPageSize = (Int16)Parent.GetValue("Default Host Page Size", 72, 2, MetaDataType.Core, 0);
            SasFileValidator = Parent.GetValue("Sas File Validator", 84, 8, MetaDataType.Core, string.Empty);
            DataSetName = Parent.GetValue("DataSet Name", 92, 64, MetaDataType.Core, string.Empty);
            MemberType = GetMemberType();
            CreationDateTime = Parent.GetValue("Creation DateTime", 164, 8, MetaDataType.Core, DateTime.MinValue);
            ModificationDateTime = Parent.GetValue("Modification DateTime", 172, 8, MetaDataType.Core, DateTime.MinValue);
            // Only the one byte at offset 187 is read.
            StartOfDataBytes = Parent.GetValue("Start Of Data Bytes", 187, 1, MetaDataType.Core, (byte)0);
            PageSize = Parent.GetValue("Page Size", 200, 4, MetaDataType.Core, 0);
            NumberOfPages = Parent.GetValue("Number Of Pages", 204, 4, MetaDataType.Core, 0);
            ReleaseCreated = Parent.GetValue("Release Created", 216, 8, MetaDataType.Core, string.Empty);
            // Enum.Parse throws ArgumentException when the 8 bytes read at 224 do not parse as a
            // HostValue.
            HostCreated = (HostValue)Enum.Parse(typeof(HostValue), Parent.GetValue("Host Created", 224, 8, MetaDataType.Core, string.Empty));
            // Replaces the constructor's default of 1024 with the value stored at 196.
            HeaderSize = Parent.GetValue("Header Size", 196, 2, MetaDataType.Core, 0);
            // The four 4-byte values from 288 to 303 are kept as lowercase hex text; for example,
            // 255 becomes "ff".
            Hash = Parent.GetValue("DateTime Hash Value", 288, 4, MetaDataType.Core, 0).ToString("x");
            WritePassword = Parent.GetValue("Write Password", 292, 4, MetaDataType.Core, 0).ToString("x");
            ReadPassword = Parent.GetValue("Read Password", 296, 4, MetaDataType.Core, 0).ToString("x");
            ModifyPassword = Parent.GetValue("Modify Password", 300, 4, MetaDataType.Core, 0).ToString("x");
            MaximumNumberOfGenerations = Parent.GetValue("Maximum Number of Generations", 304, 4, MetaDataType.Core, 0);
            GenerationNumber = Parent.GetValue("Generation Number", 308, 4, MetaDataType.Core, 0);
            PageId = Parent.GetValue("Page ID", 320, 4, MetaDataType.Core, 0);
            AccessedDateTime = Parent.GetValue("Accessed DateTime", 328, 8, MetaDataType.Core, DateTime.MinValue);
            // The 688 bytes from 336 run to offset 1024, the end of a 1024-byte header.
            Filler = Parent.GetValue("Filler", "Random SAS Help File", 336, 688, MetaDataType.Core, string.Empty);
        }

        /// <summary>
        /// The writer stores the member name upper-cased, so the text read at 156 goes through
        /// Standard.UpperCaseFirstLetters before Enum.Parse. The parse is case-sensitive and throws
        /// ArgumentException when no SasMemberType name matches.
        /// </summary>
        private SasMemberType GetMemberType()
        {
            string str = Parent.GetValue("Member Type", 156, 8, MetaDataType.Core, string.Empty);
            SasMemberType mt = (SasMemberType)Enum.Parse(typeof(SasMemberType), 
                Standard.UpperCaseFirstLetters(str));
            
            return mt;
        }

        
        internal override void WriteSection(long start)
        {
            string memberType;
            // Written as hex at both 184 and 192.
            string dateTimeSet = "0018D5C0";
            using (System.IO.MemoryStream m = new System.IO.MemoryStream(this.Length))
            {
                using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(m))
                {
                    // Zero-fills the whole header first, so any byte not written below stays 0.
                    w.Write(new byte[this.Length], 0, this.Length);                    
                    // These fixed rows cover the first 80 bytes. The writes at 39, 70 and 72 land
                    // inside them, so the rows must be written first.
                    Binary.WriteHex(w, 0, "00 00 00 00 00 00 00 00 00 00 00 00 C2 EA 81 60");
                    Binary.WriteHex(w, 16, "B3 14 11 CF BD 92 08 00 09 C7 31 8C 18 1F 10 11");
                    Binary.WriteHex(w, 32, "22 22 00 32 22 01 02 32 04 00 00 00 00 00 00 00");
                    Binary.WriteHex(w, 48, "00 00 03 01 18 1F 10 11 22 22 00 32 22 01 02 32");
                    Binary.WriteHex(w, 64, "04 32 01 22 22 00 3E 00 00 10 03 01 00 00 00 00");
                    Binary.WriteHex(w, 39, (short)Endian);
                    Binary.WriteHex(w, 70, (short)Encoding);
                    Binary.WriteHex(w, 72, DefaultHostPageSize);
                    Binary.WriteString(w, 84, SasFileValidator);
                    Binary.WriteString(w, 92, DataSetName);
                    // Blank-fills the rest of the 64-byte name field, to byte 155.
                    Binary.WriteString(w, 92 + DataSetName.Length, new string(' ', Math.Max(0, 64 - DataSetName.Length)));
                    // The enum member's name is written upper-cased into the 4 bytes at 156.
                    memberType = Enum.GetName(typeof(SasMemberType), MemberType).ToUpper();
                    Binary.WriteString(w, 156, memberType);
                    // Four spaces fill offsets 160 to 163 after the member type.
                    Binary.WriteString(w, 160, new string(' ', 4));
                    // Creation, modification and, at 328, access times all get
                    // Parent.SasStartTime; the DateTime properties are not written.
                    Binary.WriteHex(w, 164, Parent.SasStartTime);
                    Binary.WriteHex(w, 172, Parent.SasStartTime);
                    Binary.WriteHex(w, 184, dateTimeSet);
                    Binary.WriteHex(w, 192, dateTimeSet);
                    Binary.WriteHex(w, 196, HeaderSize);
                    Binary.WriteHex(w, 200, PageSize);
                    Binary.WriteHex(w, 204, NumberOfPages);
                    Binary.WriteString(w, 216, ReleaseCreated);
                    Binary.WriteString(w, 224, HostCreated.ToString());
                    Binary.WriteHex(w, 288, Parent.HalfTime);
                    // All three password fields get the same value, HalfTime XORed with
                    // PasswordXorValue.
                    Binary.WriteHex(w, 292, (uint)(Parent.HalfTime ^ PasswordXorValue));
                    Binary.WriteHex(w, 296, (uint)(Parent.HalfTime ^ PasswordXorValue));
                    Binary.WriteHex(w, 300, (uint)(Parent.HalfTime ^ PasswordXorValue));
                    // The page ID is taken from Parent.SasHeader.
                    Binary.WriteHex(w, 320, (uint)Parent.SasHeader.PageId);
                    Binary.WriteHex(w, 328, Parent.SasStartTime);
                    // Company and Version go into the last 16 bytes of a 1024-byte header, at 1008
                    // and 1016.
                    Binary.WriteString(w, 1008, Company);
                    Binary.WriteString(w, 1016, Version);
                    
                }
                // The writer's dispose also closes the MemoryStream, but ToArray still works on a
                // closed MemoryStream.
                RawData = m.ToArray();
            }
        }


    }
}

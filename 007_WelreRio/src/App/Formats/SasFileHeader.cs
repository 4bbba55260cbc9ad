/*
 * Reads and writes the fixed-layout header block of a dataset file, keeping each field as a
 * property. ReadSection first loads this block's bytes into the parent's working buffer, then
 * pulls each field out through Parent.AddMetaData at a fixed byte position. Positions from 164 on
 * are shifted by the parent's HeaderOffset. ParsePasswords then derives the three protection flags
 * from the hash and password fields. InitializeDefaults fills in values for a new file, including
 * Length, and WriteSection builds the block from a zeroed buffer of Length bytes and keeps the
 * bytes in RawData; every method needs Parent set first.
 */
using System;
using System.IO;
using System.Text;

using WelreRio.Sas;

namespace App.Formats
{
    internal class SasFileHeader
    {
        int _headerSize;
        EndianType _endian = EndianType.LittleEndian;
        SasEncoding _encoding;
        short _defaultHostPageSize;
        string _sasFileValidator;
        string _datasetName;
        SasMemberType _memberType;
        DateTime _creationDateTime;
        DateTime _modificationDateTime;
        int _startOfDataBytes;
        string _releaseCreated;
        string _hostCreated;
        /// <summary>
        /// The hash and the three password fields hold the raw 32-bit values as eight-digit
        /// lowercase hex strings, so ParsePasswords converts them back to integers before
        /// comparing.
        /// </summary>
        string _hash;
        string _readPassword;
        string _writePassword;
        string _modifyPassword;
        bool _readProtected;
        bool _writeProtected;
        bool _modifyProtected;
        int _maximumNumberOfGenerations;
        int _generationNumber;
        int _pageId;
        DateTime _accessedDateTime;
        string _company;
        string _version;
        string _filler;
        int _id;
        string _marker;
        /// <summary>
        /// Start and Length give the byte range of this block within Parent.RawStream; Length also
        /// sizes the buffer that WriteSection builds.
        /// </summary>
        int _start;
        int _length;
        string _name;
        string _description;
        byte[] _rawData;

        FormatCategory _chunkType;

        // Reference to the parent dataset.
        SasDataSet _parent;

        internal int HeaderSize {
            get { return _headerSize; }
            set { _headerSize = value; }
        }
        internal EndianType Endian {
            get { return _endian; }
            set { _endian = value; }
        }
        internal SasEncoding Encoding {
            get { return _encoding; }
            set { _encoding = value; }
        }
        internal short DefaultHostPageSize {
            get { return _defaultHostPageSize; }
            set { _defaultHostPageSize = value; }
        }
        internal string SasFileValidator {
            get { return _sasFileValidator; }
            set { _sasFileValidator = value; }
        }
        internal string DataSetName {
            get { return _datasetName; }
            set { _datasetName = value; }
        }
        internal SasMemberType MemberType {
            get { return _memberType; }
            set { _memberType = value; }
        }
        internal DateTime CreationDateTime {
            get { return _creationDateTime; }
            set { _creationDateTime = value; }
        }
        internal DateTime ModificationDateTime {
            get { return _modificationDateTime; }
            set { _modificationDateTime = value; }
        }
        internal int StartOfDataBytes {
            get { return _startOfDataBytes; }
            set { _startOfDataBytes = value; }
        }
        internal string ReleaseCreated {
            get { return _releaseCreated; }
            set { _releaseCreated = value; }
        }
        internal string HostCreated {
            get { return _hostCreated; }
            set { _hostCreated = value; }
        }
        internal string Hash {
            get { return _hash; }
            set { _hash = value; }
        }
        internal string ReadPassword {
            get { return _readPassword; }
            set { _readPassword = value; }
        }
        internal string WritePassword {
            get { return _writePassword; }
            set { _writePassword = value; }
        }
        internal string ModifyPassword {
            get { return _modifyPassword; }
            set { _modifyPassword = value; }
        }
        internal bool ReadProtected {
            get { return _readProtected; }
            set { _readProtected = value; }
        }
        internal bool WriteProtected {
            get { return _writeProtected; }
            set { _writeProtected = value; }
        }
        internal bool ModifyProtected {
            get { return _modifyProtected; }
            set { _modifyProtected = value; }
        }
        internal int MaximumNumberOfGenerations {
            get { return _maximumNumberOfGenerations; }
            set { _maximumNumberOfGenerations = value; }
        }
        internal int GenerationNumber {
            get { return _generationNumber; }
            set { _generationNumber = value; }
        }
        internal int PageId {
            get { return _pageId; }
            set { _pageId = value; }
        }
        internal DateTime AccessedDateTime {
            get { return _accessedDateTime; }
            set { _accessedDateTime = value; }
        }
        internal string Company {
            get { return _company; }
            set { _company = value; }
        }
        internal string Version {
            get { return _version; }
            set { _version = value; }
        }
        internal string Filler {
            get { return _filler; }
            set { _filler = value; }
        }
        internal int Id {
            get { return _id; }
            set { _id = value; }
        }
        internal string Marker {
            get { return _marker; }
            set { _marker = value; }
        }
        internal int Start {
            get { return _start; }
            set { _start = value; }
        }
        internal int Length {
            get { return _length; }
            set { _length = value; }
        }
        internal string Name {
            get { return _name; }
            set { _name = value; }
        }
        internal string Description {
            get { return _description; }
            set { _description = value; }
        }
        internal byte[] RawData {
            get { return _rawData; }
            set { _rawData = value; }
        }
        internal FormatCategory ChunkType {
            get { return _chunkType; }
            set { _chunkType = value; }
        }
        internal SasDataSet Parent {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// XOR mask linking the hash to each password field: a field counts as unprotected when
        /// hash XOR field equals this mask, and WriteSection writes exactly hash XOR mask into all
        /// three fields.
        /// </summary>
        const uint xBinaryHalfTime = 0x656F4E4C;

        internal void ReadSection()
        {
            // Must run first, because it points Parent.WorkingData at this block and the
            // AddMetaData calls below read from that buffer.
            LoadRawData();

            // Fields up to the member type sit at fixed positions, while later ones move by
            // HeaderOffset; with HeaderOffset 4 the creation time is read at 168 instead of 164.
            int offset = Parent.HeaderOffset;

            HostCreated = Parent.HostCreated;
            Marker = "ID";
            // Each AddMetaData call takes a name, byte position, width, category and default, and
            // returns a value of the default's type; the one-byte reads are cast to the enums.
            Endian = (EndianType)Parent.AddMetaData("MAGIC", 39, 1, App.Formats.ChunkType.Core, (byte)0);
            Encoding = (SasEncoding)Parent.AddMetaData("MAGIC", 70, 1, App.Formats.ChunkType.Core, (byte)0);
            DefaultHostPageSize = (short)Parent.AddMetaData("MAGIC", 72, 2, App.Formats.ChunkType.Core, 0);
            SasFileValidator = Parent.AddMetaData("MAGIC", 84, 8, App.Formats.ChunkType.Core, string.Empty);
            DataSetName = Parent.AddMetaData("MAGIC", 92, 64, App.Formats.ChunkType.Core, string.Empty);
            MemberType = GetMemberType();
            CreationDateTime = Parent.AddMetaData("MAGIC", 164 + offset, 8, App.Formats.ChunkType.Core, DateTime.MinValue);
            ModificationDateTime = Parent.AddMetaData("MAGIC", 172 + offset, 8, App.Formats.ChunkType.Core, DateTime.MinValue);
            StartOfDataBytes = (int)Parent.AddMetaData("MAGIC", 187 + offset, 1, App.Formats.ChunkType.Core, (byte)0);
            // Page size and page count are stored on the parent dataset rather than on this
            // header.
            Parent.PageSize = Parent.AddMetaData("MAGIC", 200 + offset, 4, App.Formats.ChunkType.Core, 0);
            Parent.NumberOfPages = Parent.AddMetaData("MAGIC", 204 + offset, 4, App.Formats.ChunkType.Core, 0);

            // From the release field onward the shift doubles when HeaderOffset is 4: the release
            // is read at 216 + 8 = 224.
            if (Parent.HeaderOffset == 4) offset += 4;

            ReleaseCreated = Parent.AddMetaData("MAGIC", 216 + offset, 8, App.Formats.ChunkType.Core, string.Empty);
            HostCreated = Parent.AddMetaData("MAGIC", 224 + offset, 8, App.Formats.ChunkType.Core, string.Empty);
            // Formatted with "x8", so a raw value of 255 becomes "000000ff".
            Hash = Parent.AddMetaData("MAGIC", 288 + offset, 4, App.Formats.ChunkType.Core, 0).ToString("x8");
            WritePassword = Parent.AddMetaData("MAGIC", 292 + offset, 4, App.Formats.ChunkType.Core, 0).ToString("x8");
            ReadPassword = Parent.AddMetaData("MAGIC", 296 + offset, 4, App.Formats.ChunkType.Core, 0).ToString("x8");
            ModifyPassword = Parent.AddMetaData("MAGIC", 300 + offset, 4, App.Formats.ChunkType.Core, 0).ToString("x8");

            // Has to follow the four reads above, since it works from the hex strings they set.
            ParsePasswords();

            MaximumNumberOfGenerations = Parent.AddMetaData("MAGIC", 304 + offset, 4, App.Formats.ChunkType.Core, 0);
            GenerationNumber = Parent.AddMetaData("MAGIC", 308 + offset, 4, App.Formats.ChunkType.Core, 0);
            PageId = Parent.AddMetaData("MAGIC", 320 + offset, 4, App.Formats.ChunkType.Core, 0);
            AccessedDateTime = Parent.AddMetaData("MAGIC", 328 + offset, 8, App.Formats.ChunkType.Core, DateTime.MinValue);
            // The rest of the header after the accessed time is kept as filler of HeaderSize - 336
            // bytes; with a HeaderSize of 1024 that is 688 bytes.
            Filler = Parent.AddMetaData("MAGIC", "BYTE", 336 + offset, HeaderSize - 336, App.Formats.ChunkType.Core, string.Empty);
        }

        void ParsePasswords()
        {
            // A flag is raised when hash XOR password differs from the mask; for example, hash
            // 0x00000001 with password 0x656F4E4D gives exactly the mask, so that flag stays
            // false. Flags are only ever set to true here, never cleared.
            if ((BinaryHelpers.ConvertHexToInt32(Hash) ^ BinaryHelpers.ConvertHexToInt32(ReadPassword)) != xBinaryHalfTime) ReadProtected = true;
            if ((BinaryHelpers.ConvertHexToInt32(Hash) ^ BinaryHelpers.ConvertHexToInt32(WritePassword)) != xBinaryHalfTime) WriteProtected = true;
            if ((BinaryHelpers.ConvertHexToInt32(Hash) ^ BinaryHelpers.ConvertHexToInt32(ModifyPassword)) != xBinaryHalfTime) ModifyProtected = true;
        }

        internal void LoadRawData()
        {
            // Reads Length bytes starting at Start, then shares the same array as the parent's
            // working buffer so later metadata reads come from this block.
            RawData = BinaryHelpers.ReadHex(Parent.RawStream, Start, Length);
            Parent.WorkingData = RawData;

            // Retrieve the "ID" marker
            Marker = Parent.AddSignatureMetaData();
        }

        SasMemberType GetMemberType()
        {
            // Read at 156, a position that never moves with HeaderOffset.
            string memberType = Parent.AddMetaData("MAGIC", 156, 8, App.Formats.ChunkType.Core, string.Empty);
            // Enum.Parse throws ArgumentException when the converted text names no member, which
            // aborts ReadSection.
            return (SasMemberType)Enum.Parse(typeof(SasMemberType), ValueConverter.UpperCaseFirstLetters(memberType));
        }

        internal void WriteSection(int minChunkSize)
        {
            // Initial capacity only; the stream still grows if a write runs past Length.
            using(MemoryStream s = new MemoryStream(Length))
            {
                using (BinaryWriter bw = new BinaryWriter(s))
                {
                    // Zero-fills the whole block first, so every position that no later write
                    // touches stays zero.
                    bw.Write(new byte[Length], 0, Length);

                    // The fixed byte runs covering the first 80 bytes must come before the field
                    // writes, because Endian, Encoding and the default page size at 39, 70 and 72
                    // overwrite bytes inside these runs.
                    BinaryHelpers.WriteHex(bw, 0, "60ff 2222 0003 0000 0000 00c2 0328 7ba7");
                    BinaryHelpers.WriteHex(bw, 16, "6e49 4123 5524 3c2b 0000 0003 0000 0000");
                    BinaryHelpers.WriteHex(bw, 32, "6336 2406 0000 0033 0000 0000 0000 0000");
                    BinaryHelpers.WriteHex(bw, 48, "a479 4832 3042 f300 0000 0002 00c0 0a00");
                    BinaryHelpers.WriteHex(bw, 64, "017c 3d95 c720 60b7 0100 c00f 2774 0000");

                    BinaryHelpers.WriteHex(bw, 39, (short)Endian);
                    BinaryHelpers.WriteHex(bw, 70, (short)Encoding);
                    BinaryHelpers.WriteHex(bw, 72, DefaultHostPageSize);
                    BinaryHelpers.WriteString(bw, 84, SasFileValidator);
                    // The name is padded to 64 bytes, then the label overwrites part of that
                    // padding starting right after the unpadded name; a name of "DATA1" puts the
                    // label at 97.
                    BinaryHelpers.WriteString(bw, 92, DataSetName.PadRight(64, ' '));
                    BinaryHelpers.WriteString(bw, 92 + DataSetName.Length, Parent.Label);
                    // Written in upper case, so Data becomes "DATA" at 156, and four spaces fill
                    // the rest of the eight-byte field at 160.
                    string memberType = Enum.GetName(typeof(SasMemberType), (SasMemberType)MemberType).ToUpper();
                    BinaryHelpers.WriteString(bw, 156, memberType);
                    BinaryHelpers.WriteString(bw, 160, new string(' ', 4));
                    // The creation and modification times both take Parent.SasStartTime, not the
                    // CreationDateTime or ModificationDateTime properties.
                    BinaryHelpers.WriteHex(bw, 164, Parent.SasStartTime);
                    BinaryHelpers.WriteHex(bw, 172, Parent.SasStartTime);
                    BinaryHelpers.WriteHex(bw, 184, "0000 0000 0000 0000 0000 0000 0000 0000");
                    BinaryHelpers.WriteHex(bw, 192, "0000 0000 0000 0000");
                    // The writer always uses the unshifted positions, so the output matches a
                    // HeaderOffset of 0 when read back.
                    BinaryHelpers.WriteHex(bw, 196, HeaderSize);
                    BinaryHelpers.WriteHex(bw, 200, Parent.PageSize);
                    BinaryHelpers.WriteHex(bw, 204, Parent.NumberOfPages);
                    BinaryHelpers.WriteString(bw, 216, ReleaseCreated);
                    BinaryHelpers.WriteString(bw, 224, HostCreated.ToString());

                    // Each password field gets HalfTime XOR mask, so on reading back hash XOR
                    // field equals (H ^ M) ^ H = M and all three protection flags stay false.
                    BinaryHelpers.WriteHex(bw, 288, Parent.HalfTime);
                    BinaryHelpers.WriteHex(bw, 292, (uint)(Parent.HalfTime ^ xBinaryHalfTime));
                    BinaryHelpers.WriteHex(bw, 296, (uint)(Parent.HalfTime ^ xBinaryHalfTime));
                    BinaryHelpers.WriteHex(bw, 300, (uint)(Parent.HalfTime ^ xBinaryHalfTime));

                    // The page id comes from Parent.SasHeader rather than from this instance's
                    // PageId.
                    BinaryHelpers.WriteHex(bw, 320, (uint)Parent.SasHeader.PageId);
                    BinaryHelpers.WriteHex(bw, 328, Parent.SasStartTime);

                    BinaryHelpers.WriteString(bw, 1008, Company);
                    BinaryHelpers.WriteString(bw, 1008 + Company.Length, Version);
                }

                // Company and version run past the header's last byte: the header keeps its size.
                RawData = BinaryHelpers.Subset(s.ToArray(), 0, Length);
            }
        }

        internal void InitializeDefaults()
        {
            // Each timestamp calls DateTime.Now separately, so the three values can differ by a
            // few ticks.
            CreationDateTime = DateTime.Now;
            ModificationDateTime = DateTime.Now;
            AccessedDateTime = DateTime.Now;

            // Ties the block length to HeaderSize, so HeaderSize must be set before this runs and
            // WriteSection then builds exactly one header's worth of bytes.
            Length = HeaderSize;
            // Without a name, it builds one from the absolute value of the low 32 bits of the tick
            // count: ticks that cast to -12345 give "DATA12345". Math.Abs throws OverflowException
            // if the cast yields int.MinValue.
            DataSetName = string.IsNullOrEmpty(DataSetName) ? "DATA" + Math.Abs((int)DateTime.Now.Ticks) : DataSetName;
            Company = "WelreRio LLC.";
            Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", string.Empty);
            SasFileValidator = "WelreRio";
            Endian = EndianType.LittleEndian;
            MemberType = SasMemberType.Data;
            Encoding = SasEncoding.WindowsWesternLatin1;
            ReleaseCreated = "9001000";
            HostCreated = "X64_8PRO";
            // Calls into the parent dataset, so Parent must already be set.
            PageId = Parent.ComputeStartTimeHash();
            DefaultHostPageSize = 4096;
            StartOfDataBytes = 64;
        }
    }
}

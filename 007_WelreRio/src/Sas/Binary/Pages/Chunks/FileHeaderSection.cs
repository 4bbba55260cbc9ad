/*
 * Reads and writes the fixed-layout leading header of a dataset file. It holds byte order,
 * encoding, dataset name, member type, timestamps, page geometry, release and host strings, and
 * four 4-byte values kept as hex text. ReadSection loads the raw bytes and pulls each field from a
 * fixed offset through Parent.GetObject, passing a typed default for each read. WriteSection
 * builds a zero-filled buffer of Length bytes and writes fields at the same offsets. It takes the
 * timestamps, the four 4-byte values and the page id from the parent rather than from the
 * properties. Parent must be set before either method is called.
 */
namespace Sas.Binary.Pages.Chunks
{
    using System;

    using App.Formats;
    using WelreRio.Sas;

    internal class FileHeaderSection : SasChunk
    {
        /// <summary>
        /// XOR operand combined with Parent.HalfTime to produce the three values written at offsets
        /// 292, 296 and 300.
        /// </summary>
        private const uint BITWISE_OPERAND = 1701793356;

        #region Fields
        private Int32 headerSize;

        private EndianType endian;
        private SasEncoding encoding;
        private Int16 defaultHostPageSize;

        private String sasFileValidator;
        private String dataSetName;
        private SasMemberType memberType;

        private DateTime creationDateTime;
        private DateTime modificationDateTime;

        private Int32 startOfDataBytes;
        private Int32 pageSize;
        private Int32 numberOfPages;

        private String releaseCreated;
        private HostValue hostCreated;

        /// <summary>
        /// Hash and the three password fields hold uppercase hex text of the 4-byte values read
        /// from 288 to 303; WriteSection does not use any of them.
        /// </summary>
        private String hash;

        private String readPassword;
        private String writePassword;
        private String modifyPassword;
        private Int32 maximumNumberOfGenerations;
        private Int32 generationNumber;

        private Int32 pageId;
        private DateTime accessedDateTime;

        private String company;
        private String version;
        private String filler;
        #endregion

        #region Object Properties

        #region Header 1 and 2 Properties

        internal Int32 HeaderSize
        {
            get { return this.headerSize; }
            set { this.headerSize = value; }
        }
        internal EndianType Endian
        {
            get { return this.endian; }
            set { this.endian = value; }
        }
        internal SasEncoding Encoding
        {
            get { return this.encoding; }
            set { this.encoding = value; }
        }
        internal Int16 DefaultHostPageSize
        {
            get { return this.defaultHostPageSize; }
            set { this.defaultHostPageSize = value; }
        }

        internal String SasFileValidator
        {
            get { return this.sasFileValidator; }
            set { this.sasFileValidator = value; }
        }
        internal String DataSetName
        {
            get { return this.dataSetName; }
            set { this.dataSetName = value; }
        }
        internal SasMemberType MemberType
        {
            get { return this.memberType; }
            set { this.memberType = value; }
        }

        internal DateTime CreationDateTime
        {
            get { return this.creationDateTime; }
            set { this.creationDateTime = value; }
        }
        internal DateTime ModificationDateTime
        {
            get { return this.modificationDateTime; }
            set { this.modificationDateTime = value; }
        }

        internal Int32 StartOfDataBytes
        {
            get { return this.startOfDataBytes; }
            set { this.startOfDataBytes = value; }
        }
        internal Int32 PageSize
        {
            get { return this.pageSize; }
            set { this.pageSize = value; }
        }
        internal Int32 NumberOfPages
        {
            get { return this.numberOfPages; }
            set { this.numberOfPages = value; }
        }

        internal String ReleaseCreated
        {
            get { return this.releaseCreated; }
            set { this.releaseCreated = value; }
        }
        internal HostValue HostCreated
        {
            get { return this.hostCreated; }
            set { this.hostCreated = value; }
        }

        internal String Hash
        {
            get { return this.hash; }
            set { this.hash = value; }
        }

        internal String ReadPassword
        {
            get { return this.readPassword; }
            set { this.readPassword = value; }
        }
        internal String WritePassword
        {
            get { return this.writePassword; }
            set { this.writePassword = value; }
        }
        internal String ModifyPassword
        {
            get { return this.modifyPassword; }
            set { this.modifyPassword = value; }
        }
        internal Int32 MaximumNumberOfGenerations
        {
            get { return this.maximumNumberOfGenerations; }
            set { this.maximumNumberOfGenerations = value; }
        }
        internal Int32 GenerationNumber
        {
            get { return this.generationNumber; }
            set { this.generationNumber = value; }
        }

        internal Int32 PageId
        {
            get { return this.pageId; }
            set { this.pageId = value; }
        }
        internal DateTime AccessedDateTime
        {
            get { return this.accessedDateTime; }
            set { this.accessedDateTime = value; }
        }

        internal String Company
        {
            get { return this.company; }
            set { this.company = value; }
        }
        internal String Version
        {
            get { return this.version; }
            set { this.version = value; }
        }
        internal String Filler
        {
            get { return this.filler; }
            set { this.filler = value; }
        }
        #endregion
        #endregion

        internal FileHeaderSection()
        {
            SetDefaultValues();
        }

        private void SetDefaultValues()
        {
            // These defaults apply only to a header built for writing, because ReadSection
            // replaces both with the file's values. 1024 matches the end of the Filler read: 336 +
            // 688.
            this.HeaderSize = 1024;
            this.DefaultHostPageSize = 4096;
        }

        #region Abstract Member Implementation
        internal override void ReadSection()
        {
            base.LoadRawData();
            this.Marker = BaseConstants.HEADER_ONE_MARKER;
            // Byte 39 holds the byte order and byte 70 the encoding, each a single byte cast
            // straight to its enum. An enum cast does not check its input, so a value with no
            // named member is kept as is.
            this.Endian = (EndianType)this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 39, 1, App.Formats.ChunkType.Core, (Byte)0);
            this.Encoding = (SasEncoding)this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 70, 1, App.Formats.ChunkType.Core, (Byte)0);
            // The 2-byte value at 72 replaces the 4096 default.
            this.DefaultHostPageSize = (Int16)this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 72, 2, App.Formats.ChunkType.Core, 0);

            this.SasFileValidator = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 84, 8, App.Formats.ChunkType.Core, String.Empty);
            this.DataSetName = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 92, 64, App.Formats.ChunkType.Core, String.Empty);
            // Reads the 8-byte text at 156, which lies between the name field (92 to 155) and the
            // creation time at 164.
            this.MemberType = ReadMemberType();

            this.CreationDateTime = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 164, 8, App.Formats.ChunkType.Core, DateTime.MinValue);
            this.ModificationDateTime = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 172, 8, App.Formats.ChunkType.Core, DateTime.MinValue);

            // Only one byte is read here, so the value lies in 0 to 255.
            this.StartOfDataBytes = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 187, 1, App.Formats.ChunkType.Core, (Byte)0);
            this.PageSize = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 200, 4, App.Formats.ChunkType.Core, 0);
            this.NumberOfPages = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 204, 4, App.Formats.ChunkType.Core, 0);

            this.ReleaseCreated = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 216, 8, App.Formats.ChunkType.Core, String.Empty);
            // Enum.Parse throws ArgumentException when the 8 bytes at 224 name no HostValue
            // member. An unknown host therefore stops ReadSection here and leaves every later
            // property unset.
            this.HostCreated = (HostValue)Enum.Parse(typeof(HostValue), 
                this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 224, 8, App.Formats.ChunkType.Core, String.Empty));

            this.HeaderSize = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 196, 2, App.Formats.ChunkType.Core, 0);

            // Each 4-byte value is formatted with "X", uppercase hex without leading zeros: 255
            // becomes "FF" and -1 becomes "FFFFFFFF". The reads map 292 to WritePassword and 296
            // to ReadPassword.
            this.Hash = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 288, 4, App.Formats.ChunkType.Core, 0).ToString("X");
            this.WritePassword = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 292, 4, App.Formats.ChunkType.Core, 0).ToString("X");
            this.ReadPassword = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 296, 4, App.Formats.ChunkType.Core, 0).ToString("X");
            this.ModifyPassword = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 300, 4, App.Formats.ChunkType.Core, 0).ToString("X");

            this.MaximumNumberOfGenerations = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 304, 4, App.Formats.ChunkType.Core, 0);
            this.GenerationNumber = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 308, 4, App.Formats.ChunkType.Core, 0);

            this.PageId = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 320, 4, App.Formats.ChunkType.Core, 0);

            this.AccessedDateTime = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 328, 8, App.Formats.ChunkType.Core, DateTime.MinValue);

            // Uses the overload with the extra "0002" argument and reads 688 bytes from 336,
            // ending at byte 1024, the default HeaderSize.
            this.Filler = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, "0002", 336, 688, App.Formats.ChunkType.Core, String.Empty);
        }

        /// <summary>
        /// Enum.Parse is case-sensitive by default, so the text must equal a SasMemberType member
        /// name after ValueConverter.UpperCaseFirstLetters; otherwise it throws ArgumentException.
        /// </summary>
        private SasMemberType ReadMemberType()
        {
            String sasMemberType = this.Parent.GetObject(BaseConstants.HEADER_ONE_MARKER, 156, 8, App.Formats.ChunkType.Core, String.Empty);
            SasMemberType memberType = (SasMemberType)Enum.Parse(typeof(SasMemberType), ValueConverter.UpperCaseFirstLetters(sasMemberType));
            return memberType;
        }

        internal override void WriteSection(Int64 byteLocation)
        {
            using (var ms = new System.IO.MemoryStream(this.Length))
            {
                using (var bw = new System.IO.BinaryWriter(ms))
                {
                    // Pre-filling Length zero bytes makes RawData at least Length bytes long and
                    // leaves every byte that no later write touches at zero.
                    bw.Write(new Byte[this.Length], 0, this.Length);

                    BinaryHelpers.WriteHex(bw, 00000, "0000000000000000");
                    BinaryHelpers.WriteHex(bw, 00016, "0000000000000000");
                    BinaryHelpers.WriteHex(bw, 00032, "0000000000000000");
                    BinaryHelpers.WriteHex(bw, 00048, "0000000000000000");
                    BinaryHelpers.WriteHex(bw, 00064, "00");

                    BinaryHelpers.WriteHex(bw, 39, (Int16)this.Endian);
                    BinaryHelpers.WriteHex(bw, 70, (Int16)this.Encoding);
                    BinaryHelpers.WriteHex(bw, 72, this.DefaultHostPageSize);

                    BinaryHelpers.WriteString(bw, 84, this.SasFileValidator);
                    BinaryHelpers.WriteString(bw, 92, this.DataSetName);
                    // Pads the name field with spaces to 64 bytes; a 4-character name gets 60
                    // spaces from offset 96 to 155. Math.Max prevents a negative count for names
                    // over 64 characters, and a null DataSetName throws NullReferenceException at
                    // .Length.
                    BinaryHelpers.WriteString(bw, 92 + this.DataSetName.Length, new String(' ', Math.Max(0, 64 - this.DataSetName.Length)));

                    // The enum name is uppercased for the file; ReadMemberType maps it back
                    // through UpperCaseFirstLetters before parsing.
                    String memberType = Enum.GetName(typeof(SasMemberType), this.MemberType).ToUpper();
                    BinaryHelpers.WriteString(bw, 156, memberType);
                    // Fills 160 to 163 with spaces, so a four-character member type completes the
                    // 8-byte field read at 156.
                    BinaryHelpers.WriteString(bw, 0160, new string(' ', 4));

                    // Creation (164), modification (172) and accessed (328) times all come from
                    // Parent.SasStartTime, not from the DateTime properties, so all three are
                    // equal in the output.
                    BinaryHelpers.WriteHex(bw, 164, Parent.SasStartTime);
                    BinaryHelpers.WriteHex(bw, 172, Parent.SasStartTime);
                    BinaryHelpers.WriteHex(bw, 0184, "0000000000000000");
                    BinaryHelpers.WriteHex(bw, 0192, "0000000000000000");

                    // HeaderSize, PageSize and NumberOfPages come from the properties, and the
                    // caller must set them; only HeaderSize has a default.
                    BinaryHelpers.WriteHex(bw, 196, this.HeaderSize);
                    BinaryHelpers.WriteHex(bw, 200, this.PageSize);
                    BinaryHelpers.WriteHex(bw, 204, this.NumberOfPages);

                    // HostCreated is written by name, which is the text ReadSection passes to
                    // Enum.Parse.
                    BinaryHelpers.WriteString(bw, 216, this.ReleaseCreated);
                    BinaryHelpers.WriteString(bw, 224, this.HostCreated.ToString());

                    // Parent.HalfTime fills the slot that is read back as Hash. Each of the next
                    // three slots holds that value XORed with BITWISE_OPERAND, so the three are
                    // identical and the password properties are never written.
                    BinaryHelpers.WriteHex(bw, 288, Parent.HalfTime);
                    BinaryHelpers.WriteHex(bw, 292, (UInt32)(Parent.HalfTime ^ BITWISE_OPERAND));
                    BinaryHelpers.WriteHex(bw, 296, (UInt32)(Parent.HalfTime ^ BITWISE_OPERAND));
                    BinaryHelpers.WriteHex(bw, 300, (UInt32)(Parent.HalfTime ^ BITWISE_OPERAND));

                    // The page id comes from Parent.SasHeader, not from this.PageId.
                    BinaryHelpers.WriteHex(bw, 320, (UInt32)this.Parent.SasHeader.PageId);

                    BinaryHelpers.WriteHex(bw, 328, Parent.SasStartTime);

                    // Company and Version go at 1008 and 1016, inside the area ReadSection loads
                    // as Filler; they are not read back as separate fields.
                    BinaryHelpers.WriteString(bw, 1008, this.Company);
                    BinaryHelpers.WriteString(bw, 1016, this.Version);
                }

                // RawData is copied after the writer's using block has disposed the stream;
                // MemoryStream.ToArray still works on a disposed stream, so this order is valid.
                this.RawData = ms.ToArray();
            }
        }
        #endregion
    }
}

/*
 * Holds a fixed 25-byte identifier record and helpers that convert numbers to and from byte
 * fields, validate field text and combine buffers. OftpIdCode splits an identifier into a
 * one-character code, a 4-character designator, a 14-character organization and a 6-character
 * subaddress. It is read from a string or a byte buffer and written back space-padded by PutBytes,
 * which GetBytes and Length size to 25 bytes. Tools provides ASCII decimal and big-endian binary
 * number coding, and reflection-based field checks against regular expressions. It also handles
 * buffer padding and concatenation, plus small mappings between bool, Confirmation and
 * TransferMode values.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace OftpConnector.data
{
    /// <summary>
    /// Layout: byte 0 is the identifier, bytes 1-4 the designator, 5-18 the organization and 19-24
    /// the subaddress, 25 bytes in all.
    /// </summary>
    [DebuggerDisplay("OftpId: {Identifier,nq}-{Designator,nq}-{Organization,nq}-{SubAddress,nq}")]
    public struct OftpIdCode : IOftpType, IEquatable<OftpIdCode>
    {
        private readonly char                   _id;
        private readonly string                 _des;
        private readonly string                 _org;
        private readonly string                 _sub;

        /// <summary>
        /// Needs at least 25 characters; shorter input makes Substring throw
        /// ArgumentOutOfRangeException. Fields are sliced as they stand, keeping trailing spaces,
        /// unlike the byte-buffer constructor.
        /// </summary>
        public          OftpIdCode              (
                                                string                  fullIdCode)
        {
            _id                                 = fullIdCode[0];
            _des                                = fullIdCode.Substring( 1, 4);
            _org                                = fullIdCode.Substring( 5, 14);
            _sub                                = fullIdCode.Substring(19,  6);
        }
        public          OftpIdCode              (
                                                char                    id,
                                                string                  designator,
                                                string                  organization,
                                                string                  subAddress)
        {
            _id                                 = id;
            _des                                = designator;
            _org                                = organization;
            _sub                                = subAddress;
        }

        /// <summary>
        /// Reads the same layout starting at offset and trims trailing spaces from each text field,
        /// so an organization of "AB" plus twelve spaces becomes "AB".
        /// </summary>
        public          OftpIdCode              (
                                                byte[]                  buffer,
                                                int                     offset,
                                                int                     length)
        {
            // The byte becomes a char directly, with no decoding.
            _id                                 = (char)buffer[offset];

            _des                                = Encoding.ASCII
                                                    .GetString(buffer, offset+1,  4)
                                                    .TrimEnd();

            _org                                = Encoding.ASCII
                                                    .GetString(buffer, offset+5, 14)
                                                    .TrimEnd();

            _sub                                = Encoding.ASCII
                                                    .GetString(buffer, offset+19, 6)
                                                    .TrimEnd();
        }

        public          char                    Identifier 
                                                {   get { return _id; }
                                                }
        public          string                  Designator 
                                                {   get { return _des; }
                                                }
        public          string                  Organization 
                                                {   get { return _org; }
                                                }
        public          string                  SubAddress 
                                                {   get { return _sub; }
                                                }
        public          byte[]                  GetBytes (
                                                )
        {
            byte[]                              retVal = new byte[25];

            PutBytes(retVal, 0);

            return retVal;
        }

        /// <summary>
        /// Fields are compared as strings, so trailing spaces count: an id built from a padded
        /// string is not equal to the same id read from bytes.
        /// </summary>
        public          bool                    Equals (
                                                OftpIdCode              other)
        {
            return true
                && Identifier                   .Equals(other.Identifier  )
                && Designator                   .Equals(other.Designator  )
                && Organization                 .Equals(other.Organization)
                && SubAddress                   .Equals(other.SubAddress  )
                ;
        }
        /// <summary>
        /// Writes 25 bytes at offset. Each text field is right-padded with spaces to its width, and
        /// a longer value is cut because only the first width characters are encoded.
        /// </summary>
        public          void                    PutBytes (
                                                byte[]                  buf,
                                                int                     offset)
        {
            // The cast keeps only the low 8 bits of the char.
            buf[offset] = (byte)Identifier;

            Encoding.ASCII.GetBytes(
                                                Designator.PadRight(4, ' '),
                                                0,
                                                4,
                                                buf,
                                                offset+1);

            Encoding.ASCII.GetBytes(
                                                Organization.PadRight(14, ' '),
                                                0,
                                                14,
                                                buf,
                                                offset+5);

            Encoding.ASCII.GetBytes(
                                                SubAddress.PadRight(6, ' '),
                                                0,
                                                6,
                                                buf,
                                                offset+19);
        }

        public          int                     Length 
        {
            get { return 25; }
        }
    }


    internal sealed class Tools
    {
        public Tools()
        {
        }

        /// <summary>
        /// Parses length ASCII digits as a decimal number, most significant first: '0', '4', '2'
        /// gives 42. The characters are not checked for being digits.
        /// </summary>
        public static long GetValueFromDigits(byte[] data, int offset, int length)
        {
            long        result = 0;
            for (int i = 0; i < length; i++)
            {
                result  *= 10;
                result  += data[offset + i] - '0';
            }
            return result;
        }

        public static bool FillDigitsFromValue(long value, byte[] data, int offset, int length)
        {
            // Starts at the last byte and fills leftward, so the number is right-aligned and
            // zero-padded: 42 with length 4 gives "0042".
            offset      += (length - 1);

            for (int i = 0; i < length; i++)
            {
                data[offset - i] = (byte) ((value % 10) + '0');

                value       /= 10;
            }
            // False means the value had more digits than fit: 12345 with length 4 writes "2345"
            // and leaves 1.
            return value == 0;
        }

        /// <summary>
        /// Reads an unsigned big-endian number of 1, 2, 4 or 8 bytes, the last read as Int64. Any
        /// other length gives 0.
        /// </summary>
        public static long GetValueFromBytes(
                                                byte[]                      data,
                                                int                         offset,
                                                int                         length
                                            )
        {
            // The reversal happens in the caller's array. On little-endian machines those bytes
            // stay reversed afterwards, so a second call over them reads a different value.
            if (BitConverter.IsLittleEndian && length > 1)
                Array.Reverse(data, offset, length);

            if (length == 1)
                return data[offset];

            // Example: bytes 0x01, 0x02 are reversed to 0x02, 0x01 and read as 258.
            if (length == 2)
                return BitConverter.ToUInt16(data, offset);

            if (length == 4)
                return BitConverter.ToUInt32(data, offset);

            if (length == 8)
                return BitConverter.ToInt64(data, offset); // assumes the incoming is always signed

            return 0;   // shouldn't happen
        }

        /// <summary>
        /// Writes value big-endian into length bytes, keeping only the low bytes: 258 with length 2
        /// gives 0x01, 0x02. Higher bytes are dropped without notice and the result is always true.
        /// A length above 8 makes Array.Copy throw.
        /// </summary>
        public static bool FillBytesFromValue(
                                                long                        value,
                                                byte[]                      data,
                                                int                         offset,
                                                int                         length
                                              )
        {
            byte[]                          converted;

            converted       = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(converted);

            Array.Copy(
                        converted, converted.Length - length, 
                        data, offset, 
                        length
                    );
            return true;
        }

        /// <summary>
        /// Only 16-, 32- and 64-bit integer types count; Byte and SByte return false.
        /// </summary>
        public static bool                      IsInteger(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return true;
            }
            return false;
        }

        public static bool                      IsLong(Type type)
        {
            TypeCode                        code = Type.GetTypeCode(type);

            return (code == TypeCode.Int64 || code == TypeCode.UInt64);
        }

        /// <summary>
        /// A literal field must equal its constant. Otherwise AlphaNumeric and Numeric use a
        /// regular expression, and any other FieldType passes. Failure throws FormatException, e.g.
        /// "Illegal numeric value for X: 12a".
        /// </summary>
        public static void CheckField(string value, FieldType type, FieldInfo fi)
        {
            const string                    _errMsg
                                            = "Illegal {0} value for {1}: {2}";
            bool                            valid;

            if (fi.IsLiteral)
            {
                // if it's a literal (Unspecified), we just check against
                //  the value
                valid       = value.Equals(fi.GetValue(null));
            }
            else
            {
                Regex       checkRe = null;

                switch (type)
                {
                    case FieldType.AlphaNumeric:    checkRe = Const.RE_ALPHANUMERIC; break;
                    case FieldType.Numeric:         checkRe = Const.RE_NUMERIC;      break;
                }
    
                // The first match must span the whole string. An empty value passes, since its
                // length 0 equals the length reported for no match.
                valid       = (checkRe == null)
                                ? true
                                : checkRe.Match(value).Length == value.Length;
            }
        
            if (!valid)
            {
                throw new FormatException(
                                        String.Format(
                                                    _errMsg, 
                                                    type.ToString().ToLower(),
                                                    fi.Name,
                                                    value));
            }
        }

        /// <summary>
        /// The bytes are decoded as ASCII before the check.
        /// </summary>
        public static void CheckField(byte[] value, FieldType type, FieldInfo fi)
        {
            CheckField(Encoding.ASCII.GetString(value), type, fi);
        }

        /// <summary>
        /// Returns orig itself, not a copy, when it already has len bytes, and a longer orig makes
        /// BlockCopy throw. Example: 0x41, 0x42 padded to 4 with 0x20 gives 0x41, 0x42, 0x20, 0x20.
        /// </summary>
        public static byte[] PadBuffer(byte[] orig, int len, byte pad)
        {
            if (orig.Length == len)
                return orig;

            byte[]      result;
            
            result      = new byte[len];
            
            Buffer.BlockCopy(orig, 0, result, 0, orig.Length);

            for (int i = orig.Length; i < len; i++)
                result[i] = pad;

            return result;
        }

        /// <summary>
        /// Appends length bytes of second, starting at offset, after first. A null first counts as
        /// empty.
        /// </summary>
        public static byte[] ConcatBuffer(byte[] first, byte[] second, int offset = 0, int length = 0)
        {
            // A length of 0 means all of second, which stays in range only when offset is 0.
            if (length == 0)
                length      = second.Length;

            // With nothing to append, first is returned as is, even when null.
            if (length == 0)
                return first;

            int         len1 = first == null ? 0 : first.Length;

            byte[]      result  = new byte[len1 + length];

            if (first != null)
                Buffer.BlockCopy(first, 0, result, 0, first.Length);

            Buffer.BlockCopy(second, offset, result, len1, length);

            return result;
        }

        public static Confirmation Bool2Confirm(bool val)
        {
            return val ? Confirmation.Yes : Confirmation.No;
        }

        /// <summary>
        /// Any value other than Yes maps to false.
        /// </summary>
        public static bool Confirm2Bool(Confirmation val)
        {
            return val == Confirmation.Yes;
        }
        
        /// <summary>
        /// Their mode wins unless it is Both, in which case ours is kept.
        /// </summary>
        public static TransferMode MergeModes(TransferMode ours, TransferMode theirs)
        {
            switch (theirs)
            {
                case TransferMode.Both:
                    return ours;
            }
            return theirs;
        }
    }
}

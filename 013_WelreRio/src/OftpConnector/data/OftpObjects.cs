/*
 * Converts between in-memory values and fixed-width wire fields, and frames a byte stream into
 * length-prefixed buffers. Tools turns numbers into ASCII-digit or big-endian byte fields and
 * back, checks field text, and joins or pads byte arrays, while OftpIdCode packs an identifier
 * into a fixed 25-byte layout. TransmissionStream wraps a transport stream in one direction only.
 * With wrapping on, Write calls collect into one body buffer behind a reserved 4-byte header, and
 * Commit stamps the header and sends the frame. Read pulls in a whole frame on first use and then
 * hands out its bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Security.Cryptography;
using System.IO;
using System.Text.RegularExpressions;

namespace OftpConnector.data
{
    #region Tools

    /// <summary>
    /// Fixed 25-byte identifier: one character, then a 4-character designator, a 14-character
    /// organization and a 6-character sub-address, each right-padded with spaces on output.
    /// </summary>
    [DebuggerDisplay("OftpId: {Identifier,nq}-{Designator,nq}-{Organization,nq}-{SubAddress,nq}")]
    public struct OftpIdCode : IEquatable<OftpIdCode>, IOftpType
    {
        readonly char _id;
        readonly string _designator, _organization, _subAddress;

        /// <summary>
        /// Splits an already-formatted 25-character string by position and keeps any trailing
        /// spaces; a shorter string makes Substring throw.
        /// </summary>
        public OftpIdCode(string fullIdCode)
        {
            _id = fullIdCode[0];
            _designator = fullIdCode.Substring(1, 4);
            _organization = fullIdCode.Substring(5, 14);
            _subAddress = fullIdCode.Substring(19, 6);
        }
        public OftpIdCode(char id, string designator, string organization, string subAddress)
        {
            _id = id;
            _designator = designator;
            _organization = organization;
            _subAddress = subAddress;
        }
        /// <summary>
        /// Reads the same 25-byte layout starting at offset and trims trailing spaces from each
        /// text part, so values read here compare unequal to string-built values that still carry
        /// padding.
        /// </summary>
        public OftpIdCode(byte[] buffer, int offset, int length)
        {
            _id = (char)buffer[offset++];
            _designator = System.Text.Encoding.ASCII.GetString(buffer, offset, 4).TrimEnd();
            _organization = System.Text.Encoding.ASCII.GetString(buffer, offset + 4, 14).TrimEnd();
            _subAddress = System.Text.Encoding.ASCII.GetString(buffer, offset + 18, 6).TrimEnd();
        }

        public char Identifier { get { return _id; } }
        public string Designator { get { return _designator; } }
        public string Organization { get { return _organization; } }
        public string SubAddress { get { return _subAddress; } }

        public byte[] GetBytes()
        {
            var buf = new byte[25];
            PutBytes(buf, 0);
            return buf;
        }
        public bool Equals(OftpIdCode other)
        {
            return Identifier.Equals(other.Identifier) && Designator.Equals(other.Designator) && Organization.Equals(other.Organization) && SubAddress.Equals(other.SubAddress);
        }

        /// <summary>
        /// Writes 25 bytes from offset; each part is padded to its width, and only the first width
        /// characters of a longer value are copied.
        /// </summary>
        public void PutBytes(byte[] buf, int offset)
        {
            buf[offset++] = (byte)Identifier;
            Encoding.ASCII.GetBytes(Designator.PadRight(4, ' '), 0, 4, buf, offset);
            Encoding.ASCII.GetBytes(Organization.PadRight(14, ' '), 0, 14, buf, offset + 4);
            Encoding.ASCII.GetBytes(SubAddress.PadRight(6, ' '), 0, 6, buf, offset + 18);
        }

        public int Length
        {
            get { return 25; }
        }
    }

    static class Tools
    {
        /// <summary>
        /// Parses ASCII decimal digits most-significant first, for example bytes "042" give 0*100 +
        /// 4*10 + 2 = 42; non-digit bytes are not rejected and just add their offset from '0'.
        /// </summary>
        public static long GetValueFromDigits(byte[] buf, int offset, int length)
        {
            long result = 0;
            for (int i = 0; i < length; i++)
            {
                result *= 10;
                result += buf[offset + i] - 48;
            }
            return result;
        }

        /// <summary>
        /// Writes value right to left as zero-padded digits and returns false when digits were left
        /// over. Writing 123 into 5 gives "00123" and true, while 123456 gives "23456" and false.
        /// </summary>
        public static bool FillDigitsFromValue(long value, byte[] buf, int offset, int length)
        {
            offset += length - 1;
            for (int i = 0; i < length; i++, value /= 10)
            {
                buf[offset - i] = (byte)(value % 10 + 48);
            }
            return value == 0;
        }

        /// <summary>
        /// Reads a big-endian unsigned number of 1, 2, 4 or 8 bytes; for example 01 02 gives 258.
        /// </summary>
        public static long GetValueFromBytes(byte[] buf, int offset, int length)
        {
            // The reversal happens in the caller's buffer in place, so on little-endian machines
            // those bytes stay reversed after the call.
            if (BitConverter.IsLittleEndian && length > 1)
            {
                Array.Reverse(buf, offset, length);
            }

            if (length == 1)
            {
                return buf[offset];
            }
            if (length == 2)
            {
                return BitConverter.ToUInt16(buf, offset);
            }
            if (length == 4)
            {
                return BitConverter.ToUInt32(buf, offset);
            }
            if (length == 8)
            {
                return BitConverter.ToInt64(buf, offset);
            }
            // Any other length yields 0, after the in-place reversal has already been done.
            return 0;
        }

        /// <summary>
        /// Keeps only the low-order length bytes of value, in big-endian order; for example 258
        /// with length 2 writes 01 02. Higher bytes are dropped and the result is true in every
        /// case.
        /// </summary>
        public static bool FillBytesFromValue(long value, byte[] buf, int offset, int length)
        {
            var arr = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(arr);
            }

            Array.Copy(arr, arr.Length - length, buf, offset, length);
            return true;
        }

        /// <summary>
        /// Only 16-, 32- and 64-bit types count; byte and sbyte are not treated as integers here.
        /// </summary>
        public static bool IsInteger(Type type)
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

        public static bool IsLong(Type type)
        {
            var code = Type.GetTypeCode(type);
            return code == TypeCode.Int64 || code == TypeCode.UInt64;
        }

        /// <summary>
        /// A constant tag field requires an exact match with its constant. Otherwise the text must
        /// fit the pattern for its field type, and types without a pattern always pass. Failure
        /// throws FormatException naming the field.
        /// </summary>
        public static void CheckField(string value, FieldType type, System.Reflection.FieldInfo tag)
        {
            bool valid;
            if (tag.IsLiteral)
            {
                valid = value.Equals(tag.GetValue(null));
            }
            else
            {
                Regex regex;
                switch (type)
                {
                    case FieldType.AlphaNumeric:
                        regex = Const.RE_ALPHANUMERIC;
                        break;
                    case FieldType.Numeric:
                        regex = Const.RE_NUMERIC;
                        break;
                    default:
                        regex = null;
                        break;
                }
                // The first regex match must be as long as the whole value, which means it covers
                // every character. An empty value passes, because a failed match also has length
                // 0.
                valid = regex == null || regex.Match(value).Length == value.Length;
            }
            if (!valid)
                throw new FormatException(String.Format("The {0} value of the {1} field is invalid in '{2}'.", type.ToString().ToLower(), tag.Name, value));
        }

        public static void CheckField(byte[] buffer, FieldType type, System.Reflection.FieldInfo tag)
        {
            CheckField(Encoding.ASCII.GetString(buffer), type, tag);
        }

        /// <summary>
        /// Returns the same array when it already has the target length. A buffer longer than
        /// length makes BlockCopy throw.
        /// </summary>
        public static byte[] PadBuffer(byte[] buffer, int length, byte padChar)
        {
            if (buffer.Length == length)
                return buffer;

            var ret = new byte[length];
            Buffer.BlockCopy(buffer, 0, ret, 0, buffer.Length);
            for (int i = buffer.Length; i < length; i++)
                ret[i] = padChar;
            return ret;
        }

        /// <summary>
        /// A secondLength of 0 means all of second, and a null first counts as empty; for example
        /// first [1,2] and second [3] give [1,2,3].
        /// </summary>
        public static byte[] ConcatBuffer(byte[] first, byte[] second, int secondOffset = 0, int secondLength = 0)
        {
            if (secondLength == 0)
                secondLength = second.Length;

            // When there is nothing to append, first is returned as is, which may be null.
            if (secondLength == 0) return first;

            var firstLength = first == null ? 0 : first.Length;
            var ret = new byte[firstLength + secondLength];

            if (first != null)
                Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, secondOffset, ret, firstLength, secondLength);

            return ret;
        }

        public static Confirmation Bool2Confirm(this bool confirm)
        {
            return confirm ? Confirmation.Yes : Confirmation.No;
        }

        public static bool Confirm2Bool(Confirmation confirm)
        {
            return confirm == Confirmation.Yes;
        }

        /// <summary>
        /// Both in other defers to one; any other value of other overrides one.
        /// </summary>
        public static TransferMode MergeModes(TransferMode one, TransferMode other)
        {
            return other == TransferMode.Both ? one : other;
        }
    }
    #endregion



    /// <summary>
    /// The writer must call Commit to send a frame, and nothing reaches the transport before then.
    /// The reader must request no more than the bytes left in the current frame.
    /// </summary>
    public class TransmissionStream : Stream
    {
        /// <summary>
        /// Frame header: the first byte is HEADER_HEAD and the next three hold the total frame
        /// length, header included, in big-endian order.
        /// </summary>
        internal const int HEADER_SIZE  = 4;    //  sizeof(uint)
        internal const int HEADER_HEAD  = 16;

        readonly Stream _stream;
        readonly bool _isInput, _withHeader;

        /// <summary>
        /// In output mode _remaining is the fill level of _body, header included. In input mode it
        /// is the read position within the frame body, and _wasRead is that body's length.
        /// </summary>
        byte[] _body;
        int _remaining;
        int _wasRead;

        readonly byte[] _buf = new byte[HEADER_SIZE];

        public TransmissionStream(Stream mainStream, int bufferSize, bool isInput, bool wrap = true)
        {
            _stream = mainStream;
            _isInput = isInput;
            
            // With wrap false, no body buffer is created and reads and writes pass straight
            // through to the inner stream.
            if (_withHeader = wrap)
                ResetBuffer(bufferSize);

            _remaining = _wasRead = 0;
        }

        public override bool CanRead
        {
            get { return _isInput; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return !_isInput; }
        }

        public override long Length
        {
            get { return _remaining; }
        }

        public override long Position
        {
            get { return _remaining; }
            set { throw new InvalidOperationException(); }
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public bool IsBufferEnd
        {
            get { return _withHeader && _remaining == 0; }
        }

        /// <summary>
        /// For a frame holding 300 payload bytes, _remaining is 304 = 0x000130, so the header bytes
        /// become 10 00 01 30 in hex. Commit with no pending Write sends nothing but still flushes.
        /// </summary>
        public void Commit()
        {
            if (_isInput) throw new InvalidOperationException();
            if (_withHeader)
            {
                var header = BitConverter.GetBytes(_remaining);
                _body[0] = HEADER_HEAD;

                if (BitConverter.IsLittleEndian)
                {
                    _body[1] = header[2];
                    _body[2] = header[1];
                    _body[3] = header[0];
                }
                else
                {
                    _body[1] = header[1];
                    _body[2] = header[2];
                    _body[3] = header[3];
                }

                // The frame is sent from _body starting at index 0, so the header and payload go
                // out in one write.
                _stream.Write(_body, 0, _remaining);

                _remaining = 0;
            }
            Flush();
        }

        /// <summary>
        /// This buffer size caps one frame: a Write beyond it makes BlockCopy throw, and an
        /// incoming frame body larger than it is rejected.
        /// </summary>
        public void ResetBuffer(int newSize)
        {
            lock (_buf)
                _body = new byte[newSize];
        }

        private void ReadFull(byte[] buffer, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = _stream.Read(buffer, got, count - got);
                if (n == 0)
                    throw new EndOfStreamException();
                got += n;
            }
        }

        /// <summary>
        /// Each wrapped read returns exactly count bytes or throws. It never returns fewer, so a
        /// caller must ask for at most the bytes left in the frame.
        /// </summary>
        public override int Read(byte[] data, int offset, int count)
        {
            if (!_isInput) throw new InvalidOperationException();
            if (!_withHeader)
                return _stream.Read(data, offset, count);

            if (_remaining == 0 && _wasRead == 0)
            {
                ReadFull(_buf, HEADER_SIZE);

                // The marker byte is cleared so that the remaining three bytes decode as the
                // 24-bit length; for example 10 00 01 30 reads as 304.
                _buf[0] = 0;
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(_buf, 0, HEADER_SIZE);

                _wasRead = BitConverter.ToInt32(_buf, 0);
                // A minimum of 5 ensures at least one body byte after the 4-byte header.
                if (_wasRead < 5 || _wasRead > 100003) // not more than 100K as stated in the protocol document
                    throw new IndexOutOfRangeException();

                _wasRead -= HEADER_SIZE;
                if (_wasRead > _body.Length)
                    throw new IndexOutOfRangeException();
                lock (_buf)
                    ReadFull(_body, _wasRead);
            }
            if (count < 0 || _remaining + count > _wasRead)
                throw new OverflowException();

            Buffer.BlockCopy(_body, _remaining, data, offset, count);
            _remaining += count;
            // Once the frame is fully consumed, both counters return to zero so the next Read
            // fetches a new header.
            if (_remaining == _wasRead)
                _remaining = _wasRead = 0;

            return count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new InvalidOperationException();
        }

        public override void SetLength(long value)
        {
            throw new InvalidOperationException();
        }

        public override void Write(byte[] data, int offset, int count)
        {
            if (_isInput) throw new InvalidOperationException();
            if (_withHeader)
                lock (_buf)
                {
                    // The first Write of a frame reserves the 4 header bytes, which Commit later
                    // fills in.
                    if (_remaining == 0)
                        _remaining = _wasRead = HEADER_SIZE;

                    Buffer.BlockCopy(data, offset, _body, _remaining, count);
                    _remaining += count;
                }
            else
                _stream.Write(data, offset, count);
        }
    }
}

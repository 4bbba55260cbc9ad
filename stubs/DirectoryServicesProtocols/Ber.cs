// Stand-in for System.DirectoryServices.Protocols (which throws under Mono): the BER encoding of LDAP v3
// messages (RFC 4511), as its LDAP connection writes and reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace System.DirectoryServices.Protocols
{
    /// <summary>One BER element: its tag and its content octets; constructed content holds further elements.</summary>
    internal sealed class Ber
    {
        public readonly byte Tag;
        public readonly byte[] Content;

        public Ber(byte tag, byte[] content)
        {
            Tag = tag;
            Content = content;
        }

        public const byte Boolean = 0x01, Integer = 0x02, OctetString = 0x04, Enumerated = 0x0A, Sequence = 0x30, Set = 0x31;

        public static byte[] Encode(byte tag, byte[] content)
        {
            var s = new MemoryStream();
            s.WriteByte(tag);
            if (content.Length < 0x80)
                s.WriteByte((byte)content.Length);
            else
            {
                byte[] length = Enumerable.Reverse(BitConverter.GetBytes(content.Length)).SkipWhile(b => b == 0).ToArray();
                s.WriteByte((byte)(0x80 | length.Length));
                s.Write(length, 0, length.Length);
            }
            s.Write(content, 0, content.Length);
            return s.ToArray();
        }

        public static byte[] Constructed(byte tag, IEnumerable<byte[]> elements)
        {
            return Encode(tag, elements.SelectMany(e => e).ToArray());
        }

        public static byte[] Constructed(byte tag, params byte[][] elements)
        {
            return Constructed(tag, (IEnumerable<byte[]>)elements);
        }

        public static byte[] Int(long value, byte tag = Integer)
        {
            var octets = new List<byte>();
            do
            {
                octets.Insert(0, (byte)value);
                value >>= 8;
            } while (!(value == 0 && (octets[0] & 0x80) == 0 || value == -1 && (octets[0] & 0x80) != 0));
            return Encode(tag, octets.ToArray());
        }

        public static byte[] Bool(bool value)
        {
            return Encode(Boolean, new[] { value ? (byte)0xFF : (byte)0 });
        }

        public static byte[] Str(string value, byte tag = OctetString)
        {
            return Encode(tag, Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>The elements that constructed content holds, in order.</summary>
        public List<Ber> Children()
        {
            var children = new List<Ber>();
            var s = new MemoryStream(Content);
            while (s.Position < s.Length)
                children.Add(Read(s));
            return children;
        }

        public long AsInt()
        {
            long value = Content.Length > 0 && (Content[0] & 0x80) != 0 ? -1 : 0;
            foreach (byte b in Content)
                value = (value << 8) | b;
            return value;
        }

        public string AsString()
        {
            return Encoding.UTF8.GetString(Content);
        }

        /// <summary>Reads one element from a stream; null at its end before a tag.</summary>
        public static Ber Read(Stream s)
        {
            int tag = s.ReadByte();
            if (tag < 0)
                return null;
            int length = ReadByte(s);
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | ReadByte(s);
            }
            byte[] content = new byte[length];
            for (int read = 0; read < length; )
            {
                int n = s.Read(content, read, length - read);
                if (n <= 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return new Ber((byte)tag, content);
        }

        private static int ReadByte(Stream s)
        {
            int b = s.ReadByte();
            if (b < 0)
                throw new EndOfStreamException();
            return b;
        }
    }
}

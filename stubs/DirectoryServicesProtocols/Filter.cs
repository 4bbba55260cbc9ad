// Stand-in for System.DirectoryServices.Protocols (which throws under Mono): an LDAP search filter in its
// string form (RFC 4515) as the BER Filter of a search request (RFC 4511 4.5.1.7). Blanks around the
// parentheses, attribute names, operators and values are left out, as the Windows client does.
using System;
using System.Collections.Generic;
using System.Text;

namespace System.DirectoryServices.Protocols
{
    internal static class LdapFilter
    {
        public static byte[] Encode(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
                filter = "(objectClass=*)";
            filter = filter.Trim();
            if (!filter.StartsWith("("))
                filter = "(" + filter + ")";

            int i = 0;
            byte[] encoded = Parse(filter, ref i);
            SkipBlanks(filter, ref i);
            if (i != filter.Length)
                throw Invalid();
            return encoded;
        }

        private static byte[] Parse(string s, ref int i)
        {
            SkipBlanks(s, ref i);
            Expect(s, ref i, '(');
            SkipBlanks(s, ref i);
            if (i >= s.Length)
                throw Invalid();

            byte[] encoded;
            char c = s[i];
            if (c == '&' || c == '|' || c == '!')
            {
                i++;
                var items = new List<byte[]>();
                SkipBlanks(s, ref i);
                while (i < s.Length && s[i] == '(')
                {
                    items.Add(Parse(s, ref i));
                    SkipBlanks(s, ref i);
                }
                if (c == '!' && items.Count != 1)
                    throw Invalid();
                encoded = Ber.Constructed(c == '&' ? (byte)0xA0 : c == '|' ? (byte)0xA1 : (byte)0xA2, items);
            }
            else
            {
                int end = i;
                while (end < s.Length && s[end] != ')')
                    end++;
                encoded = Item(s.Substring(i, end - i));
                i = end;
            }
            Expect(s, ref i, ')');
            return encoded;
        }

        private static byte[] Item(string item)
        {
            int eq = item.IndexOf('=');
            if (eq <= 0)
                throw Invalid();

            char before = item[eq - 1];
            byte tag = before == '~' ? (byte)0xA8 : before == '>' ? (byte)0xA5 : before == '<' ? (byte)0xA6 : (byte)0xA3;
            string attribute = item.Substring(0, tag == 0xA3 ? eq : eq - 1).Trim();
            string value = item.Substring(eq + 1).Trim();
            if (attribute.Length == 0 || attribute.IndexOf(':') >= 0)
                throw Invalid();

            if (tag != 0xA3)
                return Ber.Constructed(tag, Ber.Str(attribute), Ber.Encode(Ber.OctetString, Unescape(value)));
            if (value == "*")
                return Ber.Str(attribute, 0x87);
            if (value.IndexOf('*') < 0)
                return Ber.Constructed(0xA3, Ber.Str(attribute), Ber.Encode(Ber.OctetString, Unescape(value)));

            // initial*any*...*final: the parts before the first and after the last star are initial and final.
            string[] parts = value.Split('*');
            var substrings = new List<byte[]>();
            for (int p = 0; p < parts.Length; p++)
                if (parts[p].Length > 0)
                    substrings.Add(Ber.Encode(p == 0 ? (byte)0x80 : p == parts.Length - 1 ? (byte)0x82 : (byte)0x81, Unescape(parts[p])));
            return Ber.Constructed(0xA4, Ber.Str(attribute), Ber.Constructed(Ber.Sequence, substrings));
        }

        // \XX stands for the octet XX; the rest is UTF-8.
        private static byte[] Unescape(string value)
        {
            var octets = new List<byte>();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\')
                {
                    if (i + 2 >= value.Length)
                        throw Invalid();
                    octets.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    octets.AddRange(Encoding.UTF8.GetBytes(value[i].ToString()));
            }
            return octets.ToArray();
        }

        private static void SkipBlanks(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c)
                throw Invalid();
            i++;
        }

        private static LdapException Invalid()
        {
            return new LdapException(87, "The search filter is invalid.");
        }
    }
}

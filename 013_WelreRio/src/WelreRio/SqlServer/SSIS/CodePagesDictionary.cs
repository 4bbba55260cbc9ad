/*
 * Builds lookup tables between Windows code page numbers and their names by having kernel32
 * enumerate code pages and describing each one with GetCPInfoEx. All native work happens in the
 * constructor. After that, the lookup methods only read the two hash tables and the sorted name
 * list. The static GetDefaultCodePage overloads stand apart: they query locale information
 * directly and use no instance state.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class CodePagesDictionary
    {
        /// <summary>
        /// Gains a name only when the name map does, so the list never holds duplicates.
        /// </summary>
        private ArrayList m_arrayNames = new ArrayList();
        private Hashtable m_htCPtoName = new Hashtable();
        private Hashtable m_htNametoCP = new Hashtable();

        [ComVisible(false)]
        internal static class NativeMethods
        {
            [DllImport("kernel32.dll")]
            internal static extern bool EnumSystemCodePages(
                CodePagesDictionary.NativeMethods.CodePageEnumProc p0,
                int p1);

            [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
            internal static extern bool GetCPInfoEx(
                int p0,
                int p1,
                ref CodePagesDictionary.NativeMethods.CPINFOEX p2);

            [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
            internal static extern int GetLocaleInfo(int p0, int p1, StringBuilder p2, int p3);

            [DllImport("kernel32.dll")]
            internal static extern int GetSystemDefaultLCID();

            /// <summary>
            /// Field order, types and SizeConst values define the unmanaged layout GetCPInfoEx
            /// writes into; changing any of them shifts every later field, including CodePageName.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
            internal struct CPINFOEX
            {
                public int MaxCharSize;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
                public byte[] DefaultChar;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
                public byte[] LeadByte;
                [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
                public byte[] UnicodeDefaultChar;
                public int CodePage;
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
                public string CodePageName;
            }

            internal delegate bool CodePageEnumProc(string p0);
        }

        public CodePagesDictionary()
        {
            NativeMethods.EnumSystemCodePages((NativeMethods.CodePageEnumProc)(a =>
            {
                NativeMethods.CPINFOEX cpinfo = new NativeMethods.CPINFOEX();
                if (a != null)
                {
                    try
                    {
                        // Text that isn't a number throws, and the empty catch skips just that
                        // code page; the callback still returns true, so enumeration goes on.
                        int result = int.Parse(a);
                        if (NativeMethods.GetCPInfoEx(result, 0, ref cpinfo))
                        {
                            // A nameless code page is listed under its number, so code page 1234
                            // would appear as "1234".
                            if (string.IsNullOrEmpty(cpinfo.CodePageName))
                                cpinfo.CodePageName = result.ToString();
                            // If two code pages share a name, both map back to that name, but a
                            // lookup by name yields only the first one enumerated.
                            if (!this.m_htNametoCP.ContainsKey(cpinfo.CodePageName))
                            {
                                this.m_htNametoCP.Add(cpinfo.CodePageName, cpinfo.CodePage);
                                this.m_arrayNames.Add(cpinfo.CodePageName);
                            }
                            if (!this.m_htCPtoName.ContainsKey(cpinfo.CodePage))
                                this.m_htCPtoName.Add(cpinfo.CodePage, cpinfo.CodePageName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return true;
            }), 1);
            this.m_arrayNames.Sort();
        }

        /// <summary>
        /// Returns a fresh copy on each call, so callers can't change the stored list.
        /// </summary>
        public string[] GetAllNames()
        {
            string[] objArray = new string[this.m_arrayNames.Count];
            this.m_arrayNames.CopyTo(0, (Array)objArray, 0, this.m_arrayNames.Count);
            return objArray;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; an unknown name yields 0, and a null name makes
        /// Hashtable throw ArgumentNullException.
        /// </summary>
        public int GetCodePageByName(string s)
        {
            if (this.m_htNametoCP.ContainsKey(s))
                return (int)this.m_htNametoCP[s];
            return 0;
        }

        public static int GetDefaultCodePage() => GetDefaultCodePage(NativeMethods.GetSystemDefaultLCID());

        /// <summary>
        /// Empty or non-numeric locale text lands in the catch, so a failed lookup returns 0.
        /// </summary>
        public static int GetDefaultCodePage(int iLCID)
        {
            StringBuilder stringBuilder = new StringBuilder(10);
            NativeMethods.GetLocaleInfo(iLCID, 4100, stringBuilder, 20);
            int result = 0;
            try
            {
                result = Convert.ToInt32(stringBuilder.ToString());
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// An unknown code page gives an empty string, not null.
        /// </summary>
        public string GetNameByCodePage(int iCodePage)
        {
            if (this.m_htCPtoName.ContainsKey(iCodePage))
                return (string)this.m_htCPtoName[iCodePage];
            return string.Empty;
        }
    }
}

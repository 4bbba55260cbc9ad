/*
 * Builds lookup tables of the code pages installed on Windows and reads the default ANSI code page
 * of a locale. The constructor has kernel32 enumerate installed code pages, and
 * ProcessEnumSystemCodePage runs once per code page, filling a name list, a name-to-number table
 * and a number-to-name table. Names are sorted only after enumeration ends, so GetAllNames returns
 * them in order. Unknown input never throws: unknown names give 0 and unknown numbers give an
 * empty string.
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
        /// Names in enumeration order until the constructor sorts them; each name appears once,
        /// since it is added only with a new codePages key.
        /// </summary>
        private ArrayList names = new ArrayList();
        private Hashtable codePages = new Hashtable();
        private Hashtable codePageNames = new Hashtable();

        public CodePagesDictionary()
        {
            // Enumeration is synchronous, so every callback has finished before Sort runs.
            NativeMethods.EnumSystemCodePages(ProcessEnumSystemCodePage, NativeMethods.CP_INSTALLED);
            names.Sort();
        }

        private bool ProcessEnumSystemCodePage(string codePageText)
        {
            NativeMethods.CPINFOEX info = new NativeMethods.CPINFOEX();
            if (codePageText != null)
            {
                // Parsing or the native call can throw; the empty catch drops that one entry and
                // enumeration goes on.
                try
                {
                    int codePage = int.Parse(codePageText);
                    if (NativeMethods.GetCPInfoEx(codePage, 0, ref info))
                    {
                        // A code page with no reported name is listed under its number, e.g. 1252
                        // becomes "1252".
                        if (string.IsNullOrEmpty(info.CodePageName))
                            info.CodePageName = codePage.ToString();

                        // When two code pages report the same name, the first one enumerated keeps
                        // the name lookup, while each still gets its own number-to-name entry.
                        if (!codePages.ContainsKey(info.CodePageName))
                        {
                            codePages.Add(info.CodePageName, info.CodePage);
                            names.Add(info.CodePageName);
                        }

                        if (!codePageNames.ContainsKey(info.CodePage))
                            codePageNames.Add(info.CodePage, info.CodePageName);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Returning true tells the enumeration to continue with the next code page.
            return true;
        }

        public string[] GetAllNames()
        {
            // Returns a copy, so callers cannot reorder or change the sorted list.
            string[] namesArray = new string[names.Count];
            names.CopyTo(0, namesArray, 0, names.Count);
            return namesArray;
        }

        public int GetCodePageByName(string name)
        {
            if (codePages.ContainsKey(name))
                return (int)codePages[name];
            else
                return 0;
        }

        public static int GetDefaultCodePage()
        {
            return GetDefaultCodePage(NativeMethods.GetSystemDefaultLCID());
        }

        /// <summary>
        /// Reads the locale's default ANSI code page as text and converts it, e.g. "1252" gives
        /// 1252; text that fails to convert leaves 0.
        /// </summary>
        public static int GetDefaultCodePage(int lcid)
        {
            StringBuilder buffer = new StringBuilder(10);
            NativeMethods.GetLocaleInfo(
                lcid,
                NativeMethods.LOCALE_IDEFAULTANSICODEPAGE,
                buffer,
                20);
            int codePage = 0;
            //Sometimes GetLocaleInfo returns a number with a non-numeric character
            //at the end.  This will just use codepage 0 instead.
            try
            {
                codePage = Convert.ToInt32(buffer.ToString());
            }
            catch
            {
            }
            return codePage;
        }

        public string GetNameByCodePage(int codePage)
        {
            if (codePageNames.ContainsKey(codePage))
                return (string)codePageNames[codePage];
            else
                return string.Empty;
        }


        [ComVisible(false)]
        internal static class NativeMethods
        {
            internal const int CP_INSTALLED = 1;
            internal const int LOCALE_IDEFAULTANSICODEPAGE = 0x1004;

            [DllImport("kernel32.dll")]
            internal extern static bool EnumSystemCodePages(CodePageEnumProc lpCodePageEnumProc, int dwFlags);

            [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
            internal extern static bool GetCPInfoEx(int CodePage, int dwFlags, ref CPINFOEX lpCPInfoEx);

            [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
            internal extern static int GetLocaleInfo(int Locale, int LCType, StringBuilder lpLCData, int cchData);

            [DllImport("kernel32.dll")]
            internal extern static int GetSystemDefaultLCID();

            /// <summary>
            /// Sequential layout with fixed-size arrays and string lets the marshaller fill this in
            /// place of the native CPINFOEX; only CodePage and CodePageName are read above.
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
            };

            internal delegate bool CodePageEnumProc(
                string lpwszCodePage);
        }
    }
}

using System;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace WelreRio.Sas.Excel.HelperClasses
{
    static class Extensions
    {
        /// <summary>
        /// Whether another process holds the file open; a file that does not exist is not in use.
        /// </summary>
        public static bool FileInUse(this string file)
        {
            if (!File.Exists(file))
                return false;
            try
            {
                using (File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        public static string GetFileNameWithoutExtension(this FileInfo file)
        {
            return Path.GetFileNameWithoutExtension(file.Name);
        }

        /// <summary>
        /// Whether the workbook has a sheet of that name (names compare without case, as Excel does).
        /// </summary>
        public static bool WorksheetExist(this Workbook workbook, string name)
        {
            foreach (Worksheet sheet in workbook.Worksheets)
                if (string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }
    }
}

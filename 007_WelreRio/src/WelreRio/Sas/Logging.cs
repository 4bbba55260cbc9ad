using System;
using System.IO;
namespace WelreRio.Sas
{
    /// <summary>
    /// Logging used by WelreRio.SAS.
    /// </summary>
    public static class Logging
    {
        internal static StreamWriter Log { get; set; }

        /// <summary>
        /// The path to the physical file where WelreRio.SAS logging is stored, for use by clients for viewing etc.
        /// </summary>
        public static string LogPhysicalFile { get; set; }

        /// <summary>
        /// The number of warnings to display for columns that are completely empty. Null (default) results in 5 warnings displaying.
        /// </summary>
        public static int? NumberOfWarningsForMissingValues { get; set; }

        internal static void WriteLog(string message)
        {
            string logText = DateTime.Now.ToString("HH:mm:ss");
            string[] lines = message.Split(new char[1] { '\r' });
            if (Log == null)
                StartLog(Path.GetTempFileName());
            foreach (string line in lines)
            {
                if (Log != null && Log.BaseStream != null)
                    Log.WriteLine(string.Format("{0}", logText) + "   " + line);
            }
        }

        /// <summary>
        /// Start the WelreRio.SAS logging subsystem and store messages from WelreRio.SAS to the given file.
        /// </summary>
        /// <param name="physicalFilepath">Full, physical path to the log file to begin writing to.</param>
        public static void StartLog(string physicalFilepath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(physicalFilepath);
                if (!Directory.Exists(fileInfo.DirectoryName))
                    Directory.CreateDirectory(fileInfo.DirectoryName);
            }
            catch
            {
                physicalFilepath = Path.GetTempFileName();
            }
            Log = new StreamWriter(physicalFilepath);
            LogPhysicalFile = physicalFilepath;
            if (!NumberOfWarningsForMissingValues.HasValue)
                NumberOfWarningsForMissingValues = new int?(5);
        }

        /// <summary>
        /// Close the WelreRio.SAS logging session.
        /// </summary>
        public static void CloseLog()
        {
            StreamWriter log = Log;
            if (log == null)
                return;
            Log.Close();
        }
    }
}

// Stand-in for Rebex logging: a log writer is a file that the stand-in clients write their protocol log to.
using System;
using System.IO;

namespace Rebex
{
    public enum LogLevel
    {
        Verbose = 0,
        Debug = 10,
        Info = 20,
        Error = 30,
        Off = 100
    }

    public interface ILogWriter
    {
        LogLevel Level { get; set; }

        void Write(LogLevel level, Type objectType, int objectId, string area, string message);
    }

    public class FileLogWriter : ILogWriter, IDisposable
    {
        public FileLogWriter(string path, LogLevel level)
        {
            Path = path;
            Level = level;
        }

        public string Path { get; }

        public LogLevel Level { get; set; }

        /// <summary>Opens the log file for appending (MailKit's protocol logger writes into it).</summary>
        internal Stream OpenStream()
        {
            return new FileStream(Path, FileMode.Append, FileAccess.Write, FileShare.Read);
        }

        public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
        {
            if (level < Level)
                return;
            using (var writer = new StreamWriter(OpenStream()))
                writer.WriteLine("{0:s} {1} {2}({3}) {4}: {5}", DateTime.Now, level, objectType?.Name, objectId, area, message);
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Appends timestamped lines to log files, one writer at a time per file within the process. A
 * concurrent dictionary, keyed by full path and ignoring case, holds one lazily created context
 * per file. The context's lock guards every open-and-append on that path, and its session set
 * records which session ids already have a header in the file. Each call opens the file in append
 * mode and writes a header the first time a session id is seen for that file, or after the file
 * was found empty. It then writes the message line.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    internal static class LogFileRegistry
    {
        sealed class LogFileContext
        {
            internal readonly object SyncRoot = new object();
            internal readonly HashSet<string> Sessions = new HashSet<string>(StringComparer.Ordinal);
        }

        static readonly ConcurrentDictionary<string, Lazy<LogFileContext>> LogFileContexts = new ConcurrentDictionary<string, Lazy<LogFileContext>>(StringComparer.OrdinalIgnoreCase);

        internal static void Log(string path, string sessionId, string message, string data)
        {
            string fullPath = Path.GetFullPath(path);
            // GetOrAdd can run the factory on more than one thread, but only the stored Lazy is
            // returned and only its Value is evaluated. ExecutionAndPublication then builds a
            // single context, so every caller for this path locks the same object.
            LogFileContext logFileContext = LogFileContexts.GetOrAdd(fullPath, (p) =>
                new Lazy<LogFileContext>(() => new LogFileContext(), LazyThreadSafetyMode.ExecutionAndPublication)).Value;
            lock (logFileContext.SyncRoot)
            {
                using (FileStream file = new FileStream(fullPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (TextWriter logWriter = new StreamWriter(file))
                    {
                        // A length of zero means the file is new or was emptied, so its earlier
                        // headers are gone. Clearing the set makes each session write its header
                        // again.
                        if (file.Length == 0)
                        {
                            logFileContext.Sessions.Clear();
                        }
                        if (logFileContext.Sessions.Add(sessionId))
                        {
                            logWriter.WriteLine(new string('=', 20) + " " + Utils.GetProductFileVersionInfo().FileVersion + " " + sessionId + " " + Thread.CurrentThread.ManagedThreadId + " " + new string('=', 20));
                        }
                        string line = message;
                        if (!String.IsNullOrEmpty(data))
                        {
                            line += " " + data;
                        }
                        // Produces "timestamp;thread id;message data". For example, message
                        // "Start" with data "x" on thread 7 gives "...;7;Start x".
                        logWriter.WriteLine("{0};{1};{2}", DateTime.Now.ToString("yyyyMMdd-hh:mm:ss:fff"), Thread.CurrentThread.ManagedThreadId, line);
                    }
                }
            }
        }
    }
}

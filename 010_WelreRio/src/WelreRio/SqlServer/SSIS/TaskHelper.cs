/*
 * Gives an SSIS task one helper for firing events, logging, checking connection managers, locking
 * variables, opening input and output streams and pausing execution. Init stores the runtime's
 * connections, variable dispenser, events and log, and Release clears them, so these services work
 * only between the two calls; with no events object, every Fire method does nothing. Variable
 * locks are taken through the dispenser and released in finally blocks. Pausing uses two
 * manual-reset events: m_canExecute is signaled while the task may run, and m_suspended while the
 * task is parked or not between Init and Release.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.ManagedMsg;
using D = Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal class TaskHelper : IDisposable
    {
        private string m_task;

        /// <summary>
        /// Signaled whenever the task is not actively running: before Init, after Release, while
        /// blocked in _CheckAndSuspend and during a breakpoint callback.
        /// </summary>
        private ManualResetEvent m_suspended;
        /// <summary>
        /// Cleared by SuspendExecution when a suspend is pending and set again by ResumeExecution;
        /// waiting code blocks on it.
        /// </summary>
        private ManualResetEvent m_canExecute;
        private BreakpointManager m_bpManager;

        /// <summary>
        /// Stored as ints so Interlocked.Exchange can update them; nonzero means true.
        /// </summary>
        private int m_debugMode;
        private int m_suspendRequired;

        private Connections m_connections;
        private VariableDispenser m_varDispenser;
        private IDTSComponentEvents m_events;
        private IDTSLogging m_log;

        private ErrorSupport m_errorSupport;

        public TaskHelper(string task)
        {
            m_task = task;

            // Both start signaled: the task counts as suspended and free to run until Init takes
            // over.
            m_suspended = new ManualResetEvent(true);
            m_canExecute = new ManualResetEvent(true);
        }

        public void Init(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            m_connections = connections;
            m_varDispenser = variableDispenser;
            m_events = events;
            m_log = log;

            // ErrorSupport is built only when events exist, and the hResult-based Fire methods
            // guard on m_events, so they never touch it when it is null.
            if (events != null)
                m_errorSupport = new ErrorSupport(DtsConvert.ToComponentEvents90(events), m_task, string.Empty, 0);

            // Marks the task as running, then blocks here first if execution was already paused.
            _ChangeEvent(m_suspended, false);
            _CheckAndSuspend();

            WriteLog(string.Format(Res.Common.LogCheckLicense_1P, m_task));
            // License problems are reported through _LicenseLogHandler, which surfaces them as
            // warnings.
            License.Check(_LicenseLogHandler, m_task);
        }

        public void Release()
        {
            m_log = null;
            m_events = null;
            m_varDispenser = null;
            m_connections = null;

            // Signals suspended, which also releases any thread waiting in SuspendExecution.
            _ChangeEvent(m_suspended, true);
        }

        public void Dispose()
        {
            Release();
        }

        public void WriteLog(string message)
        {
            if (Log != null)
            {
                byte[] empty = null;
                // Logged as an OnInformation entry with identical start and end times and no data
                // bytes.
                Log.Log("OnInformation", null, null, null, null, null, message, DateTime.Now, DateTime.Now, 0, ref empty);
            }
        }

        public void FireError(string message)
        {
            if (m_events != null)
                m_events.FireError(0, m_task, message, string.Empty, 0);
        }

        public void FireError(int hResult)
        {
            if (m_events != null)
            {
                // The cancel flag from ErrorSupport is not passed back to the caller.
                bool cancel;

                m_errorSupport.FireError(hResult, out cancel);
            }
        }

        public void FireErrorWithArgs(int hResult, object[] args)
        {
            if (m_events != null)
            {
                bool cancel;

                m_errorSupport.FireErrorWithArgs(hResult, out cancel, args);
            }
        }

        public void FireInformation(string message)
        {
            if (m_events != null)
            {
                bool fireAgain = false;

                m_events.FireInformation(0, m_task, message, string.Empty, 0, ref fireAgain);
            }
        }

        public void FireWarning(string message)
        {
            if (m_events != null)
                m_events.FireWarning(0, m_task, message, string.Empty, 0);
        }

        public bool ValidateConnection(string managerName, string expectedType)
        {
            return ValidateConnection(managerName, new string[] { expectedType });
        }

        /// <summary>
        /// Returns true only when the named connection's CreationName equals one of the expected
        /// names. For example, with {"FILE", "FLATFILE"} a FLATFILE manager passes, while an OLEDB
        /// manager fires an error listing "FILE or FLATFILE" and returns false. An empty or null
        /// name fires InvalidConnection instead.
        /// </summary>
        public bool ValidateConnection(string managerName, string[] expectedType)
        {
            bool result = false;

            if (!string.IsNullOrEmpty(managerName))
            {
                ConnectionManager connection = Connections[managerName];

                bool foundOne = Array.Exists(expectedType, delegate(string item)
                {
                    return connection.CreationName == item;
                });

                if (foundOne)
                    result = true;
                else
                    FireError(string.Format(Res.Common.InvalidConnectionType_2P, managerName, string.Join(" or ", expectedType).ToString()));
            }
            else
                FireError(Res.Common.InvalidConnection);

            return result;
        }

        public bool ValidateFileUsageType(string managerName, DTSFileConnectionUsageType expectedType)
        {
            return ValidateFileUsageType(managerName, new DTSFileConnectionUsageType[] { expectedType });
        }

        /// <summary>
        /// First requires a FILE connection, then compares its FileUsageType property. The value is
        /// converted through its string form and parsed case-insensitively, so any value whose text
        /// names an enum member is accepted.
        /// </summary>
        public bool ValidateFileUsageType(string managerName, DTSFileConnectionUsageType[] expectedType)
        {
            bool result = false;

            if (ValidateConnection(managerName, "FILE"))
            {
                ConnectionManager conn = Connections[managerName];

                object o = conn.Properties["FileUsageType"].GetValue(conn);

                DTSFileConnectionUsageType usageType = (DTSFileConnectionUsageType)Enum.Parse(typeof(DTSFileConnectionUsageType), o.ToString(), true);

                bool foundOne = Array.Exists(expectedType, delegate(DTSFileConnectionUsageType item)
                {
                    return usageType == item;
                });

                if (foundOne)
                    result = true;
                else
                {
                    // Builds the same "A or B" list that string.Join gives in ValidateConnection,
                    // using the enum names.
                    string _expectedType = string.Empty;

                    foreach (DTSFileConnectionUsageType eType in expectedType)
                    {
                        if (!string.IsNullOrEmpty(_expectedType))
                            _expectedType += " or ";
                        _expectedType += eType.ToString();
                    }

                    FireError(string.Format(Res.Common.InvalidFileUsageType_2P, managerName, _expectedType));
                }
            }

            return result;
        }

        /// <summary>
        /// Accepts FILE and FLATFILE managers; the file name is the text of what AcquireConnection
        /// returns. Returns null after firing an error when validation fails or nothing is
        /// acquired.
        /// </summary>
        public string GetConnectionFile(string managerName)
        {
            string fileName = null;

            if (ValidateConnection(managerName, new string[] { "FILE", "FLATFILE" }))
            {
                ConnectionManager conn = GetConnectionManager(managerName);

                object o = conn.AcquireConnection(null);

                if (o != null)
                    fileName = o.ToString();
                else
                    FireError(string.Format(Res.Common.ConnectionFileNotExist_1P, managerName));
            }

            return fileName;
        }

        /// <summary>
        /// Returns string.Empty, not null, when the variable could not be locked or its DataType is
        /// not among types, so a failed read looks like an empty string to callers. The read lock
        /// taken by GetVariable(name, false) is released in the finally block.
        /// </summary>
        public object GetVariable(string name, TypeCode[] types)
        {
            object result = string.Empty;

            Variables vars = GetVariable(name, false);

            if (vars != null)
            {
                try
                {
                    Variable variable = vars[name];

                    int expectedTypeIndex = Array.FindIndex(types, delegate(TypeCode type)
                    {
                        return variable.DataType == type;
                    });

                    if (expectedTypeIndex != -1)
                        result = variable.Value;
                    else
                    {
                        string[] _expectedType = new string[types.Length];

                        int index = 0;

                        // Converts the accepted TypeCodes to their names for the error text; for
                        // example {String, Int32} becomes "String or Int32".
                        Array.ForEach(types, delegate(TypeCode item)
                        {
                            _expectedType[index] = item.ToString();
                            index++;
                        });

                        FireError(string.Format(Res.Common.InvalidVariable_2P, name, string.Join(" or ", _expectedType).ToString()));
                    }
                }
                finally
                {
                    vars.Unlock();
                }
            }

            return result;
        }

        /// <summary>
        /// Accepts only String variables; on failure the empty-string default is returned.
        /// </summary>
        public string GetVariable(string name)
        {
            return GetVariable(name, TypeCode.String).ToString();
        }

        public object GetVariable(string name, TypeCode type)
        {
            return GetVariable(name, new TypeCode[] { type });
        }

        /// <summary>
        /// Returns the Variables collection holding a lock on the single named variable, or null
        /// after firing InvalidVariable for an empty name. The caller owns the lock and must call
        /// Unlock. The access is logged even when the name was rejected.
        /// </summary>
        public Variables GetVariable(string name, bool write)
        {
            Variables vars = null;

            if (string.IsNullOrEmpty(name))
                FireError(Res.Common.InvalidVariable);
            else
                if (write)
                    VariableDispenser.LockOneForWrite(name, ref vars);
            else
                    VariableDispenser.LockOneForRead(name, ref vars);

            WriteLog(string.Format(Res.Common.LogVariableAccess_1P, name));

            return vars;
        }

        public void ResumeExecution()
        {
            _ChangeEvent(m_canExecute,true);
        }

        /// <summary>
        /// When a suspend is pending it clears m_canExecute, then waits until ResumeExecution
        /// signals m_canExecute or Release signals m_suspended; if m_canExecute is already signaled
        /// the wait returns at once. The lock pairs with the SuspendRequired setter so a clear and
        /// a resume cannot interleave.
        /// </summary>
        public void SuspendExecution()
        {
            lock (this)
            {
                if (m_suspendRequired != 0)
                    _ChangeEvent(m_canExecute, false);
            }

            WaitHandle.WaitAny(new WaitHandle[] { m_suspended, m_canExecute });
        }

        /// <summary>
        /// Opens an input stream from either a variable or a file connection. A String variable or
        /// a connection supplies a file name; an Object variable supplies the data itself.
        /// </summary>
        public Stream LoadStream(string input, bool isVariable)
        {
            Stream inStream = null;

            string filename = string.Empty;

            if (isVariable)
            {
                Variables vars = GetVariable(input, false);

                if (vars != null)
                {
                    try
                    {
                        Variable var = vars[input];

                        if (var.DataType == TypeCode.String)
                            filename = var.Value.ToString();
                        else if (var.DataType == TypeCode.Object)
                        {
                            // A value whose runtime type is exactly object is treated as not yet
                            // filled in: the lock is released, the thread sleeps one second and
                            // the variable is locked again, so another writer can store the real
                            // value meanwhile.
                            while (var.Value.GetType() == typeof(object))
                            {
                                vars.Unlock();
                                Thread.Sleep(1000);
                                vars = GetVariable(input, false);
                                var = vars[input];
                            }

                            // A Stream is handed back as is; a byte array is wrapped in a
                            // MemoryStream over that array.
                            if (var.Value is Stream)
                                inStream = (Stream)var.Value;
                            else if (var.Value is byte[])
                                inStream = new MemoryStream((byte[])var.Value);
                            else
                                FireError(Res.Common.InvalidVariable);
                        }
                        else
                            FireError(Res.Common.InvalidVariable);
                    }
                    finally
                    {
                        vars.Unlock();
                    }
                }
            }
            else
                filename = GetConnectionFile(input);

            // Directory paths are skipped; the file is opened only when Utils.GetFilesForSpec
            // yields exactly one match, otherwise the result stays null without an error.
            if (!string.IsNullOrEmpty(filename) && !Directory.Exists(filename))
            {
                string[] filelist = Utils.GetFilesForSpec(filename, false);

                if (filelist.Length == 1)
                    inStream = File.OpenRead(filelist[0]);
            }

            return inStream;
        }

        /// <summary>
        /// Defaults the published stream to a CanFlushPipeStream with CanFlush turned off.
        /// </summary>
        public Stream StoreStream(string output, bool isVariable, out bool mustClose)
        {
            return
                StoreStream(
                output,
                isVariable,
                out mustClose,
                new CanFlushPipeStream() { CanFlush = false });

        }

        /// <summary>
        /// mustClose tells the caller whether it owns the returned stream: true only for a file
        /// created here, false when the stream was placed in an Object variable or when nothing is
        /// returned.
        /// </summary>
        public Stream StoreStream(string output, bool isVariable, out bool mustClose, Stream inStream)
        {
            Stream stream = null;

            mustClose = false;

            string filename = string.Empty;

            if (isVariable)
            {
                Variables vars = GetVariable(output, true);

                if (vars != null)
                {
                    try
                    {
                        Variable var = vars[output];

                        // A String variable names the output file; an Object variable receives
                        // inStream itself under the write lock, and that same stream is returned.
                        if (var.DataType == TypeCode.String)
                            filename = var.Value.ToString();
                        else if (var.DataType == TypeCode.Object)
                        {
                            stream = inStream;
                            var.Value = stream;
                        }
                        else
                            FireError(string.Format(Res.Common.InvalidVariable_2P, output, TypeCode.Object.ToString()));
                    }
                    finally
                    {
                        vars.Unlock();
                    }
                }
            }
            else
                filename = GetConnectionFile(output);

            if (!string.IsNullOrEmpty(filename) && !Directory.Exists(filename))
            {
                // File.Create overwrites an existing file of that name.
                stream = File.Create(filename);
                mustClose = true;
            }

            return stream;
        }

        /// <summary>
        /// Logs each access by the index's text before looking it up.
        /// </summary>
        public ConnectionManager GetConnectionManager(object index)
        {
            WriteLog(string.Format(Res.Common.LogConnectionAccess_1P, index.ToString()));

            return Connections[index];
        }

        public Connections Connections
        {
            get { return m_connections; }
        }

        public VariableDispenser VariableDispenser
        {
            get { return m_varDispenser; }
        }

        public IDTSComponentEvents Events
        {
            get { return m_events; }
        }

        public IDTSLogging Log
        {
            get { return m_log; }
        }

        public ErrorSupport ErrorSupport
        {
            get { return m_errorSupport; }
        }

        public BreakpointManager BreakpointManager
        {
            get { return m_bpManager; }
            set { m_bpManager = value; }
        }

        public bool DebugMode
        {
            get { return (m_debugMode != 0); }
            set { Interlocked.Exchange(ref m_debugMode, value ? 1 : 0); }
        }

        /// <summary>
        /// Setting true only records the request; the next SuspendExecution acts on it. Setting
        /// false also resumes a task parked in SuspendExecution or _CheckAndSuspend. Both happen
        /// under the same lock as SuspendExecution.
        /// </summary>
        public bool SuspendRequired
        {
            get { return (m_suspendRequired != 0); }
            set
            {
                lock (this)
                {
                    Interlocked.Exchange(ref m_suspendRequired, value ? 1 : 0);

                    if (!value)
                        ResumeExecution();
                }
            }
        }

        /// <summary>
        /// Set and Reset report failure by returning false; that is turned into an exception
        /// carrying SyncObjFailed.
        /// </summary>
        private static void _ChangeEvent(ManualResetEvent e, bool shouldSet)
        {
            bool success;

            if (shouldSet)
                success = e.Set();
            else
                success = e.Reset();

            if (!success)
                throw new Exception(Res.Common.SyncObjFailed);
        }

        /// <summary>
        /// When debugging is on and the breakpoint is enabled, the task is marked suspended for the
        /// duration of FireBreakpointHit. Afterward it blocks in _CheckAndSuspend if execution was
        /// paused meanwhile.
        /// </summary>
        private void CheckAndFireBreakpoint(int breakpointID)
        {
            if ((m_debugMode != 0) && m_bpManager.IsBreakpointTargetEnabled(breakpointID))
            {
                _ChangeEvent(m_suspended, true);
                m_events.FireBreakpointHit(m_bpManager.GetBreakpointTarget(breakpointID));
                _ChangeEvent(m_suspended, false);
            }
            _CheckAndSuspend();
        }

        /// <summary>
        /// Polls m_canExecute without blocking. While it is clear, the task marks itself suspended,
        /// blocks until it is set, then marks itself running again. The loop rechecks in case
        /// another suspend arrives right after resuming.
        /// </summary>
        private void _CheckAndSuspend()
        {
            while (!m_canExecute.WaitOne(0, false))
            {
                _ChangeEvent(m_suspended, true);
                m_canExecute.WaitOne();
                _ChangeEvent(m_suspended, false);
            }
        }

        /// <summary>
        /// Reports the exception text and the message as separate warnings, skipping whichever is
        /// absent, then passes both to License.DefaultLogHandler.
        /// </summary>
        private void _LicenseLogHandler(Exception e, string message)
        {
            if (e != null)
                FireWarning(e.Message);

            if (!string.IsNullOrEmpty(message))
                FireWarning(message);

            License.DefaultLogHandler(e, message);
        }
    }
}

/*
 * Implements an SSIS control-flow task that performs one stream operation per run, chosen by
 * Action: create a file, memory or pipe stream, open an existing file, read bytes up to a
 * terminator or a fixed length, write text or another stream's contents, or expose a stream as a
 * virtual file through a COM helper. Streams and results pass between tasks through package
 * variables: each action loads its stream from StreamVariable and stores new streams, bytes or
 * file names back with _StoreInVariable. Validate and Execute both call m_helper.Init first and
 * m_helper.Release in finally, and the private helpers rely on that initialized helper. Settings
 * round-trip through LoadFromXML and SaveToXML as attributes of a StreamData element. Parameter1
 * is overloaded: a connection, a variable name, literal text, a terminator, a length or a boolean,
 * depending on Action and its sub-type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with the SSIS runtime as a task; UITypeName names the assembly-qualified
    /// editor type shown at design time, so it has to match that UI assembly's identity exactly.
    /// </summary>
    [Microsoft.SqlServer.Dts.Runtime.DtsTask(
        DisplayName = "Stream Task",
        IconResource = "Stream.Icon.ico",
        TaskType = "DTS90",
        UITypeName = "WelreRio.SqlServer.SSIS.StreamTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        TaskContact = "Stream Task; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;")]
    [Guid("CDE1D629-5A02-4FC7-B0F3-D35DDB2F5C63")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class StreamTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        /// <summary>
        /// Error code passed to FireErrorWithArgs whenever an exception other than
        /// ApplicationException reaches Validate, Execute or _ExecuteAction.
        /// </summary>
        private const int E_UNKNOWN = -1073548540;

        /// <summary>
        /// Kept from InitializeTask so the Parameter1 property can convert between connection names
        /// and IDs outside Validate and Execute.
        /// </summary>
        private Connections m_connections = null;
        private TaskHelper m_helper = null;
        /// <summary>
        /// Set to 1 when the single action succeeds and 0 otherwise; reported as ExecutionValue.
        /// </summary>
        private int m_numSuccessOperations = 0;

        /// <summary>
        /// Each value selects one _Execute* method in _ExecuteAction and decides how Parameter1 is
        /// read by the validators and executors.
        /// </summary>
        public enum ActionTypes
        {
            Create,
            OpenFile,
            Read,
            Write,
            SetupVirtual
        }
        
        /// <summary>
        /// File opens or creates a file from a connection or variable, Memory makes an empty
        /// MemoryStream, and Transfer makes a CanFlushPipeStream with CanFlush set to true.
        /// </summary>
        public enum CreateStreamTypes
        {
            File,
            Memory,
            Transfer
        }

        /// <summary>
        /// Terminator reads until the unescaped Parameter1 bytes are found; Length reads the number
        /// of bytes given in Parameter1.
        /// </summary>
        public enum ReadTypes
        {
            Terminator,
            Length
        }

        /// <summary>
        /// Text writes Parameter1 (or the variable it names) as UTF-8; Stream copies the whole
        /// stream held in the variable named by Parameter1.
        /// </summary>
        public enum WriteTypes
        {
            Text,
            Stream
        }

        /// <summary>
        /// Passed to SetupVirtualFile as a boolean; Read also makes non-memory streams be wrapped
        /// in ForwardStream when they are not buffered.
        /// </summary>
        public enum VirtualTypes
        {
            Read,
            Write
        }
        
        public StreamTask() : base()
        {
            m_helper = new TaskHelper(Res.Stream.Task);
        }
        /// <summary>
        /// Stores the connections before calling the base so the Parameter1 accessors can already
        /// resolve connections, then registers this task's log entry so WriteLog calls can be
        /// logged.
        /// </summary>
        public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
        {
            m_connections = connections;
            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
            logEntryInfos.Add(Res.Stream.Task, Res.Stream.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }
        
        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
        {
            DTSExecResult retval = base.Validate(connections, variableDispenser, events, log);
            // Re-armed on each run so the first progress event of Execute is fired even if an
            // earlier run turned it off.
            m_bFireAgain = true;

            try
            {
                m_helper.Init(connections, variableDispenser, events, log);
                // Short-circuit order: variable checks run only when connections pass, and the
                // misc checks only when both do; any unexpected exception from these checks is
                // reported once and turns into Failure.
                if (!_ValidateConnections()
                  || !_ValidateVariables()
                  || !_ValidateMisc()
                  )
                {
                    retval = DTSExecResult.Failure;
                }
            }
            catch (System.Exception ex)
            {
                m_helper.FireErrorWithArgs(E_UNKNOWN, ex.Message);
                retval = DTSExecResult.Failure;
            }
            finally
            {
                m_helper.Release();
            }
            return retval;
        }

        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
        {
            DTSExecResult retval = base.Execute(connections, variableDispenser, events, log, transaction);
            m_bFireAgain = true;

            try
            {
                m_helper.Init(connections, variableDispenser, events, log);
                // Reset on each run so ExecutionValue never reports a success left over from a
                // previous execution.
                m_numSuccessOperations = 0;

                m_helper.WriteLog(string.Format(Res.Stream.ExecutingAction_1P, Action.ToString()));
                // With one action the step count is 1, so the progress below works out as 1 * 100
                // / 1 = 100 percent.
                int iStepPercentage = 1; // to fire 100% complete
                 if (_ExecuteAction())
                {
                    ++m_numSuccessOperations;
                }
                else
                {
                    // When StopOnFailure is set the task returns Failure straight away without
                    // firing ActionExecuteFailed; the finally block still releases the helper.
                    if (StopOnFailure)
                    {
                        return DTSExecResult.Failure;
                    }
                    m_helper.FireError(Res.Stream.ActionExecuteFailed);
                }
                
                if (events != null)
                {
                    // FireProgress can clear m_bFireAgain through its ref argument, in which case
                    // later progress events are not sent.
                    if (m_bFireAgain)
                    {
                        m_bFireAgain = false;
                        events.FireProgress(Res.Stream.ActionComplete, (int)(iStepPercentage * 100 / (1)), 0, 1, null, ref m_bFireAgain);
                    }

                    // Cancellation is checked only after the action has run, so a cancel returns
                    // Canceled even though the action's effects remain.
                    if (events.FireQueryCancel())
                    {
                        return DTSExecResult.Canceled;
                    }
                }

                // Reached when the action succeeded or failed with StopOnFailure off; the second
                // case has already fired an error event but still returns Success.
                retval = DTSExecResult.Success;
        }
            catch (ApplicationException)
            {
                retval = DTSExecResult.Failure;
            }
            catch (System.Exception ex)
            {
                m_helper.FireErrorWithArgs(E_UNKNOWN, ex.Message);
                retval = DTSExecResult.Failure;
            }
            finally
            {
                m_helper.Release();
            }
            return retval;
        }

        /// <summary>
        /// Exposes the success count (0 or 1) to the package as the task's execution value.
        /// </summary>
        public override object ExecutionValue
        {
            get{return m_numSuccessOperations;}
        }
       
        /////////////////////////////////////////////////////////////////////////
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // GetAttribute returns an empty string for a missing attribute, and Enum.Parse and
            // Convert.ToBoolean throw on that, so all attributes except StopOnFailure and
            // VirtualType are required.
            if (rootElement == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);

            // load our xml data
            // get our top data tag
            if (rootElement.Name != "StreamData")
                throw new Exception(Res.Stream.InvalidDataNode);
            
            if (rootElement.HasAttribute("StopOnFailure"))
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure"));

            // Action, CreateStreamType and IsParameter1Variable are loaded before Parameter1
            // because the Parameter1 setter uses them to decide whether to convert a connection
            // name to an ID.
            Action = (ActionTypes) Enum.Parse(
                typeof(ActionTypes), rootElement.GetAttribute("Action"));

            StreamVariable = rootElement.GetAttribute("StreamVariable");

            CreateStreamType = (CreateStreamTypes) Enum.Parse(
                typeof(CreateStreamTypes),
                rootElement.GetAttribute("CreateStreamType"));

            OverwriteExisting = Convert.ToBoolean(
                rootElement.GetAttribute("OverwriteExisting"));

            IsParameter1Variable = Convert.ToBoolean(
                rootElement.GetAttribute("IsParameter1Variable"));

            Parameter1 = rootElement.GetAttribute("Parameter1");

            ReadType = (ReadTypes) Enum.Parse(
                typeof(ReadTypes),
                rootElement.GetAttribute("ReadType"));

            ResultVariable = rootElement.GetAttribute("ResultVariable");

            CloseAtEnd = Convert.ToBoolean(
                rootElement.GetAttribute("CloseAtEnd"));

            WriteType = (WriteTypes) Enum.Parse( 
                typeof(WriteTypes), 
                rootElement.GetAttribute("WriteType"));
            
            // VirtualType is optional on load; when absent the field keeps its previous value,
            // Read by default.
            if (rootElement.HasAttribute("VirtualType"))
            {
                VirtualType = (VirtualTypes)Enum.Parse(
                    typeof(VirtualTypes),
                    rootElement.GetAttribute("VirtualType"));
            }
       }

        /// <summary>
        /// Appends a single StreamData element to doc carrying all settings as string attributes,
        /// the format LoadFromXML reads back.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            if (doc == null)
                throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);

            XmlElement rootElement = doc.CreateElement(null, "StreamData", null);
            doc.AppendChild(rootElement);

            rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
            rootElement.SetAttribute("Action", null, Action.ToString());
            rootElement.SetAttribute("StreamVariable", null, StreamVariable);
            rootElement.SetAttribute("CreateStreamType", null, CreateStreamType.ToString());
            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
            rootElement.SetAttribute("IsParameter1Variable", null, IsParameter1Variable.ToString());
            // Writes the backing field rather than the property, so the stored value is the
            // internal form (a connection ID in the file cases) rather than the name the getter
            // returns.
            rootElement.SetAttribute("Parameter1", null, m_parameter1);
            rootElement.SetAttribute("ReadType", null, ReadType.ToString());
            rootElement.SetAttribute("ResultVariable", null, ResultVariable);
            rootElement.SetAttribute("CloseAtEnd", null, CloseAtEnd.ToString());
            rootElement.SetAttribute("WriteType", null, WriteType.ToString());
            rootElement.SetAttribute("VirtualType", null, VirtualType.ToString());
        }
        
        /// <summary>
        /// The breakpoint, debug and suspend members below only forward to the shared TaskHelper.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            m_helper.BreakpointManager = manager;
        }

        public bool DebugMode
        {
            get{return m_helper.DebugMode;}
            set{m_helper.DebugMode = value;}
        }

        public void ResumeExecution()
        {
            m_helper.ResumeExecution();
        }

        public void SuspendExecution()
        {
            m_helper.SuspendExecution();
        }

        public bool SuspendRequired
        {
            get{return m_helper.SuspendRequired;}
            set{m_helper.SuspendRequired = value;}
        }

        public bool StopOnFailure
        {
            get{return m_stopOnFail;}
            set{m_stopOnFail = value;}
        }

        public ActionTypes Action
        {
            get{return m_action;}
            set{m_action = value;}
        }

        public string StreamVariable
        {
            get{return m_streamVariable;}
            set{m_streamVariable = value;}
        }

        public CreateStreamTypes CreateStreamType
        {
            get{return m_streamType;}
            set{m_streamType = value;}
        }

        public bool OverwriteExisting
        {
            get{return m_overwriteExisting;}
            set{m_overwriteExisting = value;}
        }

        public bool IsParameter1Variable
        {
            get { return m_isParameter1Variable; }
            set { m_isParameter1Variable = value; }
        }

        /// <summary>
        /// For Create with File and OpenFile, when Parameter1 is not a variable, the field holds a
        /// connection ID while the property reads and writes the connection name; in all other
        /// cases the value passes through unchanged. The conversion depends on Action,
        /// CreateStreamType and IsParameter1Variable at the moment of the get or set, so changing
        /// those afterwards changes how the stored value is read.
        /// </summary>
        public string Parameter1
        {
            get
            {
                string p = m_parameter1;
                switch (Action)
                {
                    case ActionTypes.Create:
                        if (!IsParameter1Variable
                            && CreateStreamType == CreateStreamTypes.File)
                            p = GetConnectionName(m_connections, p);
                        break;
                    case ActionTypes.OpenFile:
                        if (!IsParameter1Variable)
                            p = GetConnectionName(m_connections, p);
                        break;
                }
                return p;
            }
            set
            {
                string p = value;
                switch (Action)
                {
                    case ActionTypes.Create:
                        if (!IsParameter1Variable
                            && CreateStreamType == CreateStreamTypes.File)
                            p = GetConnectionID(m_connections, p);
                        break;
                    case ActionTypes.OpenFile:
                        if (!IsParameter1Variable)
                            p = GetConnectionID(m_connections, p);
                        break;
                }
                m_parameter1 = p;
            }
        }

        public ReadTypes ReadType
        {
            get { return m_readType; }
            set { m_readType = value; }
        }

        public string ResultVariable
        {
            get{return m_resultVariable;}
            set{m_resultVariable = value;}
        }

        public bool CloseAtEnd
        {
            get{return m_closeAtEnd;}
            set{m_closeAtEnd = value;}
        }

        public WriteTypes WriteType
        {
            get { return m_writeType; }
            set { m_writeType = value; }
        }

        public VirtualTypes VirtualType
        {
            get { return m_virtualType; }
            set { m_virtualType = value; }
        }

        /// <summary>
        /// Only the two file cases that take Parameter1 as a connection are checked, and the
        /// connection must be of type FILE or FLATFILE; every other combination is valid here.
        /// </summary>
        private bool _ValidateConnections()
        {
            bool bValid = true;

            if (!IsParameter1Variable)
            {
                if (Action == ActionTypes.Create
                    && CreateStreamType == CreateStreamTypes.File)
                {
                    bValid = m_helper.ValidateConnection(Parameter1, new string[] { "FILE", "FLATFILE" });
                }
                else if (Action == ActionTypes.OpenFile)
                {
                    bValid = m_helper.ValidateConnection(Parameter1, new string[] { "FILE", "FLATFILE" });
                }
            }

            return bValid;
        }

        private bool _ValidateVariables()
        {
            bool bValid = true;

            // check if we have a stream variable
            string val = m_helper.GetVariable(StreamVariable, TypeCode.Object).ToString();
            bValid = !string.IsNullOrEmpty(val);

            if (bValid)
            {
                switch (Action)
                {
                    case ActionTypes.Create:
                        if (CreateStreamType == CreateStreamTypes.File
                            && IsParameter1Variable)
                        {
                            // check if we have a variable with a file name
                            val = m_helper.GetVariable(Parameter1);
                            bValid = !string.IsNullOrEmpty(val);
                        }
                        break;
                    case ActionTypes.OpenFile:
                        if (IsParameter1Variable)
                        {
                            // check if we have a variable with a file name
                            val = m_helper.GetVariable(Parameter1);
                            bValid = !string.IsNullOrEmpty(val);
                        }
                        break;
                    case ActionTypes.Read:
                        {
                            // check if we have a result variable
                            val = m_helper.GetVariable(ResultVariable, TypeCode.Object).ToString();
                            bValid = !string.IsNullOrEmpty(val);
                        }
                        break;
                    case ActionTypes.Write:
                        switch (WriteType)
                        {
                            case WriteTypes.Text:
                                if (IsParameter1Variable)
                                {
                                    // check if we have a variable with text
                                    val = m_helper.GetVariable(Parameter1);
                                    bValid = !string.IsNullOrEmpty(val);
                                }
                                break;
                            case WriteTypes.Stream:
                                {
                                    // check if we have a variable with a stream
                                    val = m_helper.GetVariable(Parameter1, TypeCode.Object).ToString();
                                    bValid = !string.IsNullOrEmpty(val);
                                }
                                break;
                        }
                        break;
                    case ActionTypes.SetupVirtual:
                        {
                            // check the result variable holds a string
                            m_helper.GetVariable(ResultVariable, TypeCode.String).ToString();
                            bValid = true;
                        }
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
            return bValid;
        }

        /// <summary>
        /// Only Read has further checks. For example, with ReadType Length a Parameter1 of "abc" or
        /// "0" fires LengthInvalid, while "16" passes; with Terminator an empty Parameter1 fires
        /// TermInvalid.
        /// </summary>
        private bool _ValidateMisc()
        {
            bool bValid = true;

            switch (Action)
            {
                case ActionTypes.Read:
                    switch (ReadType)
                    {
                        case ReadTypes.Terminator:
                            if (string.IsNullOrEmpty(Parameter1))
                            {
                                bValid = false;
                                m_helper.FireError(Res.Stream.TermInvalid);
                            }
                            break;
                        case ReadTypes.Length:
                            int iVal = 0;
                            if (!int.TryParse(Parameter1, out iVal)
                                || iVal == 0)
                            {
                                bValid = false;
                                m_helper.FireError(Res.Stream.LengthInvalid);
                            }
                            break;
                    }
                    break;
                case ActionTypes.Create:
                case ActionTypes.OpenFile:
                case ActionTypes.Write:
                case ActionTypes.SetupVirtual:
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
            }

            return bValid;
        }

        /// <summary>
        /// Runs the handler for the current Action and logs it only when it returns normally. An
        /// ApplicationException gives false without firing any error here; any other exception
        /// fires E_UNKNOWN with its message.
        /// </summary>
        private bool _ExecuteAction()
        {
            bool bOK = true;

            try
            {
                switch (Action)
                {
                    case ActionTypes.Create:
                        _ExecuteCreate();
                        break;
                    case ActionTypes.OpenFile:
                        _ExecuteOpenFile();
                        break;
                    case ActionTypes.Read:
                        _ExecuteRead();
                        break;
                    case ActionTypes.Write:
                        _ExecuteWrite();
                        break;
                    case ActionTypes.SetupVirtual:
                        _ExecuteSetupVirtual();
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                m_helper.WriteLog(string.Format(Res.Stream.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                bOK = false;
            }
            catch (System.Exception ex)
            {
                bOK = false;
                m_helper.FireErrorWithArgs(E_UNKNOWN, ex.Message);
            }

            return bOK;
        }

        private void _ExecuteCreate()
        {
            Stream s = null;

            switch (CreateStreamType)
            {
                case CreateStreamTypes.File:
                    // The file path comes either from the variable named by Parameter1 or from the
                    // file behind the connection it identifies.
                    string file = IsParameter1Variable ? m_helper.GetVariable(Parameter1) : m_helper.GetConnectionFile(Parameter1);
                    // With OverwriteExisting, File.Create truncates an existing file; otherwise
                    // OpenOrCreate keeps the existing content and starts at position 0, so writes
                    // overwrite from the beginning.
                    s = OverwriteExisting ? System.IO.File.Create(file) : System.IO.File.Open(file, FileMode.OpenOrCreate);
                    break;
                case CreateStreamTypes.Memory:
                    s = new MemoryStream();
                    break;
                case CreateStreamTypes.Transfer:
                    s = new CanFlushPipeStream() { CanFlush = true };
                    break;
            }

            // The open stream is handed to the package through the variable, and later Read, Write
            // or SetupVirtual runs load it from there.
            _StoreInVariable(StreamVariable, s);
        }

        private void _ExecuteOpenFile()
        {
            bool isParameter1Variable = IsParameter1Variable;
            string file = isParameter1Variable ? m_helper.GetVariable(Parameter1) : m_helper.GetConnectionFile(Parameter1);

            // FileMode.Open throws if the file does not exist; _ExecuteAction turns that into a
            // failed action.
            Stream s = System.IO.File.Open(file, FileMode.Open);
            _StoreInVariable(StreamVariable, s);
        }

        private void _ExecuteRead()
        {
            // The stream is taken from StreamVariable and the result goes to ResultVariable as a
            // byte array, or null if nothing could be read.
            Stream s = m_helper.LoadStream(StreamVariable, true);

            object result = null;
            switch (ReadType)
            {
                case ReadTypes.Terminator:
                    const int _MAX_READ = 1048576; // 1MB limit
                    
                    // we need to read until we encounter the terminator
                    byte[] terminator = Encoding.UTF8.GetBytes(System.Text.RegularExpressions.Regex.Unescape(Parameter1));
                    byte[] bytes1 = new byte[terminator.Length];
                    // The first window is filled with a single Read; if it returns fewer bytes
                    // than the terminator length, result stays null.
                    if (s.Read(bytes1, 0, terminator.Length) == terminator.Length)
                    {
                        int totalLength = terminator.Length;
                        List<byte> list = new List<byte>();
                        // Sliding window of terminator length. With terminator CR LF and stream
                        // "ab" CR LF: the window starts as "ab", emits 'a' and becomes "b" CR,
                        // then emits 'b' and becomes CR LF, which matches, so the result is "ab"
                        // and the terminator itself is consumed but not returned.
                        while (!Utils.ArrayEquals(bytes1, terminator))
                        {
                            // shift array and read one more byte
                            list.Add(bytes1[0]);
                            Array.Copy(bytes1, 1, bytes1, 0, terminator.Length - 1);
                            int iRead = s.Read(bytes1, terminator.Length - 1, 1);
                            if (iRead == 0)
                            {
                                // end of stream
                                for (int i = 0; i < terminator.Length - 1; i++)
                                    list.Add(bytes1[i]);
                                break;
                            }

                            // check we don't produce a very large string - will use too much memory
                            totalLength++;
                            if (totalLength > _MAX_READ)
                                throw new Exception(Res.Stream.ExceededReadLimit);
                        }
                        result = list.ToArray();
                    }
                    break;
                case ReadTypes.Length:
                    // Parameter1 was validated as a non-zero int. Read is repeated until length
                    // bytes arrive or the stream ends; a shorter result is trimmed.
                    int length = Convert.ToInt32(Parameter1);
                    byte[] bytes2 = new byte[length];
                    int total = 0, read;
                    while (total < length && (read = s.Read(bytes2, total, length - total)) > 0)
                        total += read;
                    if (total < length)
                        Array.Resize(ref bytes2, total);
                    result = bytes2;
                    break;
            }
            // The stream is closed only on request, after reading and before the result is stored,
            // so the stream variable can be reused for further reads.
            if (CloseAtEnd)
                s.Close();
            _StoreInVariable(ResultVariable, result);
        }

        private void _ExecuteWrite()
        {
            Stream s = m_helper.LoadStream(StreamVariable, true);

            switch (WriteType)
            {
                case WriteTypes.Text:
                    // UTF-8 GetBytes emits no byte order mark, so consecutive text writes
                    // concatenate cleanly; empty text writes nothing.
                    string text = IsParameter1Variable ? m_helper.GetVariable(Parameter1) : Parameter1;
                    if (!string.IsNullOrEmpty(text))
                    {
                        byte[] bs = Encoding.UTF8.GetBytes(text);
                        s.Write(bs, 0, bs.Length);
                    }
                    break;
                case WriteTypes.Stream:
                    {
                        // The source stream is read from its current position to the end and is
                        // always disposed afterwards, even if the copy throws.
                        Stream r = m_helper.LoadStream(Parameter1, true);
                        try
                        {
                            Utils.CopyStream(r, s);
                        }
                        finally
                        {
                            if (r != null)
                                r.Dispose();
                        }
                    }
                    break;
            }

            // The target is flushed before closing; without CloseAtEnd it stays open in its
            // variable for further writes.
            if (CloseAtEnd)
            {
                Utils.FlushStream(s);
                s.Close();
            }
        }

        private void _ExecuteSetupVirtual()
        {
            // Names are built from a static counter, so every call in the process gets the next
            // number, for example v:\1.vrt then v:\2.vrt, across all instances of this task.
            string filename = @"v:\" + g_virtualFile + ".vrt";
            ++g_virtualFile;

            // COM helper object; it is released in the finally block whether or not setup
            // succeeds.
            CZSSISPlus.Utils90 utils = new CZSSISPlus.Utils90Class();
            try
            {
                Stream s = m_helper.LoadStream(StreamVariable, true);
                // A MemoryStream is passed on as it is. Otherwise Parameter1 is parsed as a
                // boolean: true buffers the whole stream in memory, and false leaves it streaming.
                if (!(s is MemoryStream))
                {
                    if (Convert.ToBoolean(Parameter1))
                    {
                        MemoryStream ms = new MemoryStream();
                        Utils.CopyStream(s, ms);

                        // The source is closed once copied, and the rewound memory copy replaces
                        // it in StreamVariable so later tasks use the buffered copy.
                        s.Close();
                        
                        ms.Seek(0, SeekOrigin.Begin);
                        s = ms;
                        _StoreInVariable(StreamVariable, s);
                    }
                    else
                    {
                        // For reading without buffering, the stream is wrapped in ForwardStream;
                        // for writing it is passed unwrapped.
                        if (VirtualType == VirtualTypes.Read)
                            s = new ForwardStream(s);
                    }
                }

                // The stream is handed over as a COM IStream through ManagedIStream.
                utils.SetupVirtualFile(filename, VirtualType == VirtualTypes.Read, new ManagedIStream(s));
            }
            finally
            {
                Marshal.ReleaseComObject(utils);
            }

            // The generated virtual file name is what later steps receive in ResultVariable.
            _StoreInVariable(ResultVariable, filename);
        }

        private void _StoreInVariable(string varName, object value)
        {
            // Requests the variable with write access; Unlock in the finally block releases it
            // even if the assignment throws.
            Variables vars = m_helper.GetVariable(varName, true);
            try
            {
                vars[varName].Value = value;
            }
            finally
            {
                vars.Unlock();
            }
        }

        /// <summary>
        /// Shared between Execute and FireProgress by ref; once cleared, no further progress events
        /// are sent in that run.
        /// </summary>
        private bool m_bFireAgain = true;

        private ActionTypes m_action = ActionTypes.Create;
        /// <summary>
        /// The defaults below apply to a new task and to any optional attribute that LoadFromXML
        /// does not find.
        /// </summary>
        private bool m_stopOnFail = true;
        private string m_streamVariable = string.Empty;
        private CreateStreamTypes m_streamType = CreateStreamTypes.File;
        private bool m_overwriteExisting = true;
        private bool m_isParameter1Variable = false;
        private string m_parameter1 = string.Empty;
        private ReadTypes m_readType = ReadTypes.Terminator;
        private string m_resultVariable = string.Empty;
        private bool m_closeAtEnd = false;
        private WriteTypes m_writeType = WriteTypes.Text;
        private VirtualTypes m_virtualType = VirtualTypes.Read;

        /// <summary>
        /// Static, so the counter is shared by every StreamTask in the process and is never reset
        /// between runs.
        /// </summary>
        private static int g_virtualFile = 1;
    }
}

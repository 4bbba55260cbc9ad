/*
 * Runs one stream operation per execution, picked by Action: it creates or opens a stream, reads
 * bytes up to a terminator or length, writes text or another stream, exposes a stream as a virtual
 * file, or names a stream. Stream objects move between tasks through package variables. Each
 * action loads its stream from StreamVariable through the shared TaskHelper and stores results
 * with SetVariable, which locks the variable while assigning. Validate and Execute both call Init
 * on the helper first and Release it in a finally block. Settings persist as attributes of a
 * single root element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using CZSSISPlus;
using Microsoft.SqlServer.Dts.Runtime;
using MCE = System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
  [MCE.EditorBrowsable(MCE.EditorBrowsableState.Never)]
  [DtsTask(DisplayName = "Stream Task"
    , TaskType = "DTS100"
    , UITypeName = "WelreRio.SqlServer.SSIS.StreamTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    , TaskContact = "Stream Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; "
                    + "All Rights Reserved; http://www.welrerio.example/;"
    , LocalizationType = typeof(StreamTask)
    , IconResource = "Stream.Icon.ico"
  )]
  [Guid("C81FE833-227A-4682-B0C3-F83C548D5D9A")]
  public class StreamTask : Task
    ,IDTSComponentPersist
    ,IDTSBreakpointSite
    ,IDTSSuspend
  {
    public bool StopOnFailure
    {
      get { return stopOnFailure; }
      set { stopOnFailure = value; }
    }
    public ActionTypes Action
    {
      get { return action; }
      set { action = value; }
    }
    public string StreamVariable
    {
      get { return streamVariable; }
      set { streamVariable = value; }
    }
    public CreateStreamTypes CreateStreamType
    {
      get { return createStreamType; }
      set { createStreamType = value; }
    }
    public bool OverwriteExisting
    {
      get { return overwriteExisting; }
      set { overwriteExisting = value; }
    }
    public bool IsParameter1Variable
    {
      get { return isParameter1Variable; }
      set { isParameter1Variable = value; }
    }
    /// <summary>
    /// Parameter1's meaning depends on Action: a file connection, a variable name, a terminator, a
    /// length, literal text or a boolean flag. When it names a file connection (Create with File,
    /// or OpenFile, and not a variable), the setter stores the connection ID and the getter turns
    /// it back into a name. Action, IsParameter1Variable and CreateStreamType must therefore be set
    /// before Parameter1.
    /// </summary>
    public string Parameter1
    {
      get
      {
        string s = parameter1;
        switch (Action)
        {
        case ActionTypes.Create:
          if (!IsParameter1Variable && CreateStreamType == CreateStreamTypes.File)
            s = GetConnectionName(connections, s);
          break;
        case ActionTypes.OpenFile:
          if (!IsParameter1Variable)
            s = GetConnectionName(connections, s);
          break;
        }
        return s;
      }
      set
      {
        var s = value;
        switch (Action)
        {
        case ActionTypes.Create:
          if (!IsParameter1Variable && CreateStreamType == CreateStreamTypes.File)
            s = GetConnectionID(connections, s);
          break;
        case ActionTypes.OpenFile:
          if (!IsParameter1Variable)
            s = GetConnectionID(connections, s);
          break;
        }
        parameter1 = s;
      }
    }
    public ReadTypes ReadType
    {
      get { return readType; }
      set { readType = value; }
    }
    public string ResultVariable
    {
      get { return resultVariable; }
      set { resultVariable = value; }
    }
    public bool CloseAtEnd
    {
      get { return closeAtEnd; }
      set { closeAtEnd = value; }
    }
    public WriteTypes WriteType
    {
      get { return writeType; }
      set { writeType = value; }
    }
    public VirtualTypes VirtualType
    {
      get { return virtualType; }
      set { virtualType = value; }
    }

    /// <summary>
    /// Error code sent with the exception message to FireErrorWithArgs whenever an unexpected
    /// exception ends validation or execution.
    /// </summary>
    private const int TaskErrorCode = -1073548540;

    /// <summary>
    /// Kept from InitializeTask so that Parameter1 can convert between connection names and IDs; it
    /// is null until InitializeTask runs.
    /// </summary>
    private Connections connections;
    private TaskHelper task;
    private int executionValue;
    private bool fireAgain = true;
    private bool stopOnFailure = true;
    private ActionTypes action;
    private string streamVariable = string.Empty;
    private CreateStreamTypes createStreamType;
    private bool overwriteExisting = true;
    private bool isParameter1Variable;
    private string parameter1 = string.Empty;
    private ReadTypes readType;
    private string resultVariable = string.Empty;
    private bool closeAtEnd;
    private WriteTypes writeType;
    private VirtualTypes virtualType;

    /// <summary>
    /// The helper created here carries the task's display name and is shared by every validation,
    /// execution and persistence path below.
    /// </summary>
    public StreamTask()
    {
      task = new TaskHelper(Res.Stream.Task);
    }

    public override void InitializeTask(
      Connections connections, VariableDispenser variableDispenser,
      IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos,
      LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
    {
      this.connections = connections;
      base.InitializeTask(connections
        , variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

      task.TrackInitialize();

      // Registers the task's custom log entry, the entry under which the WriteLog calls in Execute
      // and ExecuteAction are logged.
      logEntryInfos.Add(Res.Stream.Task
        , Res.Stream.LogEntryDesc, DTSLogEntryFrequency.Consistent);
    }

    /// <summary>
    /// Static, so the counter is shared by every instance in the process; it numbers virtual file
    /// names as ~1.bin, ~2.bin and so on.
    /// </summary>
    private static int virtualFileCount = 1;

    public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser
      , IDTSComponentEvents events, IDTSLogging log)
    {
      DTSExecResult rc = base.Validate(connections, variableDispenser, events, log);
      // Reset so the single progress event can fire again on each run.
      fireAgain = true;
      try
      {
        task.Init(connections, variableDispenser, events, log, false);

        // The checks short-circuit in this order, so a connection failure skips the variable and
        // parameter checks; returning from inside try still runs the Release in finally.
        if (!ValidateConnections() || !ValidateVariables() || !ValidateParams())
          return DTSExecResult.Failure;
      }
      catch (Exception ex)
      {
        task.FireErrorWithArgs(TaskErrorCode, ex.Message);
        rc = DTSExecResult.Failure;
      }
      finally
      {
        task.Release();
      }
      return rc;
    }

    public override DTSExecResult Execute(
      Connections connections, VariableDispenser variableDispenser,
      IDTSComponentEvents events, IDTSLogging log, object transaction)
    {
      DTSExecResult rc = base.Execute(connections, variableDispenser, events, log, transaction);
      fireAgain = true;

      try
      {
        task.Init(connections, variableDispenser, events, log, true);

        // Counts successful actions, so ExecutionValue reads 1 after success and 0 otherwise.
        executionValue = 0;

        task.WriteLog(string.Format(
          Res.Stream.ExecutingAction_1P, Action));

        // A single action is one step, so the progress percentage total * 100 / total is 1 * 100 /
        // 1 = 100.
        int total = 1;
        // With StopOnFailure set, a failed action ends the run as Failure; otherwise the failure
        // is reported as an error and the run still ends as Success.
        if (ExecuteAction())
          executionValue++;
        else if (StopOnFailure)
          return DTSExecResult.Failure;
        else
          task.FireError(Res.Stream.ActionExecuteFailed);

        if (events != null)
        {
          if (fireAgain)
          {
            // Cleared before the call because FireProgress takes it by ref and the host sets it to
            // say whether it wants further progress events.
            fireAgain = false;
            events.FireProgress(Res.Stream.ActionComplete
              , total * 100 / total, 0, total, null, ref fireAgain);
          }

          // Cancellation is checked only after the action has finished, so a cancel cannot
          // interrupt the action itself.
          if (events.FireQueryCancel())
            return DTSExecResult.Canceled;
        }

        rc = DTSExecResult.Success;
      }
      catch (ApplicationException)
      {
        rc = DTSExecResult.Failure;
      }
      catch (Exception ex)
      {
        task.FireErrorWithArgs(TaskErrorCode, ex.Message);
        rc = DTSExecResult.Failure;
      }
      finally
      {
        task.Release();
      }

      return rc;
    }

    public override object ExecutionValue
    {
      get { return executionValue; }
    }

    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      task.LoadFromXml(rootElement, "RootNode");

      // StopOnFailure and VirtualType are optional and keep their defaults (true and Read) when
      // absent. A missing required attribute reads as an empty string, which Enum.Parse and
      // Convert.ToBoolean reject with an exception.
      if (rootElement.HasAttribute("StopOnFailure") != false)
        StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure"));
      Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action"));
      StreamVariable = rootElement.GetAttribute("StreamVariableName");
      CreateStreamType = (CreateStreamTypes)Enum.Parse(typeof(CreateStreamTypes), rootElement.GetAttribute("CreateStreamType"));
      OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting"));
      IsParameter1Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter1Variable"));
      // Comes after Action, CreateStreamType and IsParameter1Variable because the Parameter1
      // setter decides from them whether to convert a connection name.
      Parameter1 = rootElement.GetAttribute("Parameter1");
      ReadType = (ReadTypes)Enum.Parse(typeof(ReadTypes), rootElement.GetAttribute("ReadType"));
      ResultVariable = rootElement.GetAttribute("ResultVariableName");
      CloseAtEnd = Convert.ToBoolean(rootElement.GetAttribute("CloseAtEnd"));
      WriteType = (WriteTypes)Enum.Parse(typeof(WriteTypes), rootElement.GetAttribute("WriteType"));
      if (rootElement.HasAttribute("VirtualType") != false)
        VirtualType = (VirtualTypes)Enum.Parse(typeof(VirtualTypes), rootElement.GetAttribute("VirtualType"));
    }

    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      var rootNode = task.CreateRootElement(doc, "RootNode");
      rootNode.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
      rootNode.SetAttribute("Action", null, Action.ToString());
      rootNode.SetAttribute("StreamVariableName", null, StreamVariable);
      rootNode.SetAttribute("CreateStreamType", null, CreateStreamType.ToString());
      rootNode.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
      rootNode.SetAttribute("IsParameter1Variable", null, IsParameter1Variable.ToString());
      // Writes the stored field rather than the property, so a connection ID is saved without the
      // getter's conversion to a name.
      rootNode.SetAttribute("Parameter1", null, parameter1);
      rootNode.SetAttribute("ReadType", null, ReadType.ToString());
      rootNode.SetAttribute("ResultVariableName", null, ResultVariable);
      rootNode.SetAttribute("CloseAtEnd", null, CloseAtEnd.ToString());
      rootNode.SetAttribute("WriteType", null, WriteType.ToString());
      rootNode.SetAttribute("VirtualType", null, VirtualType.ToString());
    }

    #region IDTSBreakpointSite Members

    public void AcceptBreakpointManager(BreakpointManager manager)
    {
      task.BreakpointManager = manager;
    }

    #endregion

    #region IDTSSuspend Members

    /// <summary>
    /// The debugging members below forward to the helper, which keeps the breakpoint manager and
    /// the suspend state.
    /// </summary>
    public bool DebugMode
    {
      get { return task.DebugMode; }
      set { task.DebugMode = value; }
    }

    public void ResumeExecution()
    {
      task.ResumeExecution();
    }

    public void SuspendExecution()
    {
      task.SuspendExecution();
    }

    public bool SuspendRequired
    {
      get { return task.SuspendRequired; }
      set { task.SuspendRequired = value; }
    }

    #endregion

    [MCE.Browsable(false)]
    public static string TaskDisplayName
    {
      get { return Res.Stream.Task; }
    }

    [MCE.Browsable(false)]
    public static string TaskDescription
    {
      get { return Res.Stream.TaskDescription; }
    }

    /// <summary>
    /// Chooses the single method ExecuteAction runs and which validation rules apply.
    /// </summary>
    public enum ActionTypes
    {
      Create,
      OpenFile,
      Read,
      Write,
      SetupVirtual,
      SetStreamName
    }
    /// <summary>
    /// File opens a path or file connection, Memory makes an in-memory stream, and Transfer makes a
    /// PipeStreamEx.
    /// </summary>
    public enum CreateStreamTypes
    {
      File,
      Memory,
      Transfer
    }
    public enum ReadTypes
    {
      Terminator,
      Length
    }
    public enum WriteTypes
    {
      Text,
      Stream
    }
    public enum VirtualTypes
    {
      Read,
      Write
    }

    /// <summary>
    /// Only a Parameter1 that names a connection is checked, and it must be a FILE or CSVDATA
    /// connection.
    /// </summary>
    private bool ValidateConnections()
    {
      bool b = true;
      if (!IsParameter1Variable)
      {
        switch (Action)
        {
        case ActionTypes.Create:
          if (CreateStreamType == CreateStreamTypes.File)
            b = task.ValidateConnection(Parameter1
              , "FILE", "CSVDATA");
          break;
        case ActionTypes.OpenFile:
          b = task.ValidateConnection(Parameter1
            , "FILE", "CSVDATA");
          break;
        }
      }
      return b;
    }

    /// <summary>
    /// A check passes when the value the helper returns has non-empty text. For SetupVirtual and
    /// SetStreamName the lookup result is discarded and b is forced true, so only an exception from
    /// the lookup can fail them; Validate turns such an exception into Failure.
    /// </summary>
    private bool ValidateVariables()
    {
      bool b = true;
      // The stream variable is checked for every action, and the action-specific checks run only
      // if it passes.
      b = !string.IsNullOrEmpty(task.GetVariable(StreamVariable, TypeCode.Object).ToString());

      if (b)
      {
        switch (Action)
        {
        case ActionTypes.Create:
          if (CreateStreamType == CreateStreamTypes.File && IsParameter1Variable)
            b = !string.IsNullOrEmpty(task.GetVariable(Parameter1));
          break;
        case ActionTypes.OpenFile:
          if (IsParameter1Variable)
            b = !string.IsNullOrEmpty(task.GetVariable(Parameter1));
          break;
        case ActionTypes.Read:
          b = !string.IsNullOrEmpty(task.GetVariable(ResultVariable, TypeCode.Object).ToString());
          break;
        case ActionTypes.Write:
          switch (WriteType)
          {
          case WriteTypes.Text:
            if (IsParameter1Variable)
              b = !string.IsNullOrEmpty(task.GetVariable(Parameter1));
            break;
          case WriteTypes.Stream:
            b = !string.IsNullOrEmpty(task.GetVariable(Parameter1, TypeCode.Object).ToString());
            break;
          }
          break;
        case ActionTypes.SetupVirtual:
          task.GetVariable(ResultVariable, TypeCode.String).ToString();
          b = true;
          break;
        case ActionTypes.SetStreamName:
          if (IsParameter1Variable)
            task.GetVariable(Parameter1);
          b = true;
          break;
        default:
          throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
        }
      }

      return b;
    }
    
    /// <summary>
    /// Only Read has parameter rules. For Terminator, an empty value is rejected. For Length, a
    /// value such as "abc" fails TryParse and "0" fails the non-zero test.
    /// </summary>
    private bool ValidateParams()
    {
      bool b = true;
      switch (Action)
      {
      case ActionTypes.Read:
        switch (ReadType)
        {
        case ReadTypes.Terminator:
          if (string.IsNullOrEmpty(Parameter1))
          {
            b = false;
            task.FireError(Res.Stream.TermInvalid);
          }
          break;
        case ReadTypes.Length:
          var l = 0;
          if (!int.TryParse(Parameter1, out l) || l == 0)
          {
            b = false;
            task.FireError(Res.Stream.LengthInvalid);
          }
          break;
        }
        break;
      case ActionTypes.Create:
      case ActionTypes.OpenFile:
      case ActionTypes.Write:
      case ActionTypes.SetupVirtual:
      case ActionTypes.SetStreamName:
        break;
      default:
        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
      }
      return b;
    }

    /// <summary>
    /// Runs the chosen action and logs it, turning any exception into false so that Execute can
    /// apply StopOnFailure.
    /// </summary>
    private bool ExecuteAction()
    {
      bool b = true;
      try
      {
        switch (Action)
        {
        case ActionTypes.Create:
          Create();
          break;
        case ActionTypes.OpenFile:
          OpenFile();
          break;
        case ActionTypes.Read:
          Read();
          break;
        case ActionTypes.Write:
          Write();
          break;
        case ActionTypes.SetupVirtual:
          SetupVirtual();
          break;
        case ActionTypes.SetStreamName:
          SetStreamName();
          break;
        default:
          throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
        }
        task.WriteLog(string.Format(Res.Stream.LogExecutedAction_1P, Action));
      }
      catch (ApplicationException)
      {
        b = false;
      }
      catch (Exception ex)
      {
        b = false;
        task.FireErrorWithArgs(TaskErrorCode, ex.Message);
      }
      return b;
    }

    /// <summary>
    /// The new stream is stored in StreamVariable for later tasks. With OverwriteExisting,
    /// File.Create truncates an existing file; otherwise OpenOrCreate keeps its contents and starts
    /// at position 0.
    /// </summary>
    private void Create()
    {
      Stream stream = null;
      switch (CreateStreamType)
      {
      case CreateStreamTypes.File:
        var f = IsParameter1Variable
          ? task.GetVariable(Parameter1)
          : task.GetConnectionFile(Parameter1);
        stream = OverwriteExisting
          ? File.Create(f)
          : File.Open(f, FileMode.OpenOrCreate);
        break;
      case CreateStreamTypes.Memory:
        stream = new MemoryStream();
        break;
      case CreateStreamTypes.Transfer:
        stream = new PipeStreamEx() { CanFlush = true };
        break;
      }
      SetVariable(StreamVariable, stream);
    }

    /// <summary>
    /// FileMode.Open throws when the file does not exist, and ExecuteAction reports that as a
    /// failed action.
    /// </summary>
    private void OpenFile()
    {
      Stream stream = File.Open(IsParameter1Variable
        ? task.GetVariable(Parameter1)
        : task.GetConnectionFile(Parameter1), FileMode.Open);
      SetVariable(StreamVariable, stream);
    }

    private void Read()
    {
      Stream stream = task.LoadStream(StreamVariable, true);
      
      object value = null;
      switch (ReadType)
      {
      case ReadTypes.Terminator:
        // Unescaping turns text such as \r\n into the real control characters before UTF-8
        // encoding, so that terminator becomes two bytes.
        var term = Encoding.UTF8.GetBytes(Regex.Unescape(Parameter1));
        var buf = new byte[term.Length];
        // buf is a sliding window the length of the terminator. If the first read returns fewer
        // bytes than that, value stays null and null is stored in the result variable.
        if(stream.Read(buf, 0, term.Length) == term.Length)
        {
          int total = term.Length;
          // total counts every byte consumed, including the first window, and the read fails with
          // ExceededReadLimit once it passes 1048576.
          int maxlen = 1048576 /* 1MB */;
          var ms = new List<byte>();
          // Each mismatch moves the window's first byte to the result and shifts in one new byte.
          // With a one-byte newline terminator and input "ab\n", 'a' and 'b' are collected and the
          // loop stops on '\n'. The result is "ab", and the terminator is consumed but not
          // returned.
          while (!Utils.ArrayEquals(buf, term))
          {
            ms.Add(buf[0]);
            Array.Copy(buf, 1, buf, 0, term.Length - 1);
            // At end of stream without a match, the bytes gathered so far and those still in the
            // window are returned.
            if(stream.Read(buf, term.Length - 1, 1) == 0)
            {
              for (int i = 0; i < term.Length - 1; i++)
                ms.Add(buf[i]);
              break;
            }
            total++;

            if (total > maxlen)
              throw new Exception(Res.Stream.ExceededReadLimit);
          }
          value = ms.ToArray();
        }
        break;
      case ReadTypes.Length:
        // Read is repeated until len bytes arrive or the stream ends; a shorter result is
        // trimmed to the bytes actually read.
        var len = Convert.ToInt32(Parameter1);
        var resultBuf = new byte[len];
        int got = 0, read;
        while (got < len && (read = stream.Read(resultBuf, got, len - got)) > 0)
          got += read;
        if (got < len)
          Array.Resize(ref resultBuf, got);
        value = resultBuf;
        break;
      }
      // The stream is closed before the result is stored, but the bytes are already in value.
      if (CloseAtEnd)
        stream.Close();
      SetVariable(ResultVariable, value);
    }

    private void Write()
    {
      Stream stream = task.LoadStream(StreamVariable, true);

      switch (WriteType)
      {
      case WriteTypes.Text:
        // Text is written as UTF-8 without a byte-order mark, and an empty or null string writes
        // nothing.
        var s = IsParameter1Variable
          ? task.GetVariable(Parameter1)
          : Parameter1;
        if (!string.IsNullOrEmpty(s))
        {
          var buf = Encoding.UTF8.GetBytes(s);
          stream.Write(buf, 0, buf.Length);
        }
        break;
      case WriteTypes.Stream:
        // Parameter1 names the source stream variable. The source is disposed after copying, while
        // the target stays open unless CloseAtEnd is set.
        using (Stream sstream = task.LoadStream(Parameter1, true))
          Utils.CopyStream(sstream, stream);
        break;
      }
      if (CloseAtEnd)
      {
        // Flushed before closing so that buffered data reaches the underlying target.
        Utils.FlushStream(stream);
        stream.Close();
      }
    }
    /// <summary>
    /// Registers the stream under a generated name through a COM helper and stores the name in
    /// ResultVariable. On the first call the name is ~1.bin and the counter moves to 2. Parameter1
    /// here is a boolean string that asks for the stream to be copied into memory.
    /// </summary>
    private void SetupVirtual()
    {
      var virtualName = string.Format(@"~{0}.bin", virtualFileCount);
      virtualFileCount++;

      var setup = new CZSSISPlus.Utils100Class();
      try
      {
        var stream = task.LoadStream(StreamVariable, true);

        // A MemoryStream is passed through as it is. Any other stream is either replaced in its
        // variable by an in-memory copy, so later tasks also use the copy, or wrapped in a
        // ForwardStream for Read. A non-memory stream of Write type that is not copied is passed
        // unwrapped.
        if (!(stream is MemoryStream))
        {
          if (Convert.ToBoolean(Parameter1))
          {
            stream = Utils.LoadStreamInMemory(stream);
            SetVariable(StreamVariable, stream);
          }
          else if (VirtualType == VirtualTypes.Read)
          {
            stream = new ForwardStream(stream);
          }
        }

        setup.SetupVirtualFile(virtualName
          , VirtualType == VirtualTypes.Read
          , new ManagedIStream(stream));
      }
      finally
      {
        // The COM object is released even when setup fails, and in that case no name is stored.
        Marshal.ReleaseComObject(setup);
      }
      SetVariable(ResultVariable, virtualName);
    }
    /// <summary>
    /// GetVariable with true returns the variable collection locked, and it is unlocked in finally
    /// even if the assignment throws. A PipeStreamEx takes the variable's description as its name
    /// before it is stored.
    /// </summary>
    private void SetVariable(string path, object value)
    {
      var vars = task.GetVariable(path, true);
      try
      {
        var var = vars[path];
        if(value is PipeStreamEx)
          ((PipeStreamEx)value).Name = var.Description;
        var.Value = value;
      }
      finally
      {
        vars.Unlock();
      }
    }
    /// <summary>
    /// A FileInfoStream gets a destination path and a PipeStreamEx gets a name. Any other stream is
    /// wrapped in a new FileInfoStream carrying the path, and the wrapper replaces the original in
    /// StreamVariable.
    /// </summary>
    private void SetStreamName()
    {
      var stream = task.LoadStream(StreamVariable, true);
      var s = IsParameter1Variable
        ? task.GetVariable(Parameter1)
        : Parameter1;

      if (stream is FileInfoStream)
      {
        ((FileInfoStream)stream).DestinationPath = s;
      }
      else if (stream is PipeStreamEx)
      {
        ((PipeStreamEx)stream).Name = s;
      }
      else
      {
        var fs = new FileInfoStream(stream, null, false);
        fs.DestinationPath = s;
        SetVariable(StreamVariable, fs);
      }
    }
  }
}

/*
 * Runs one configured stream operation per execution as an SSIS task: it creates a file, memory or
 * transfer stream, opens a file, reads bytes up to a terminator or a fixed length, writes text or
 * another stream, exposes a stream as a virtual file, or sets a stream's name. Validate and
 * Execute both initialize the shared TaskHelper with the runtime's connections and variables, do
 * their work, and release it in finally. Streams move between steps through package variables:
 * StreamSetValue stores them and the helper's LoadStream fetches them. Parameter1 is a connection
 * ID, variable name, text, terminator, length or flag depending on Action, and every setting is
 * persisted as an XML attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using CZSSISPlus;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with the SSIS runtime as a task; UITypeName names the designer type
	/// loaded to edit it.
	/// </summary>
	[
	DtsTask(
		DisplayName = "Stream Task",
		UITypeName = "WelreRio.SqlServer.SSIS.StreamTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		TaskType = "DTS100",
		IconResource="Stream.Icon.ico",
		TaskContact="Stream Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;",
		LocalizationType = typeof(StreamTask)
	)
	]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Guid("435DF32A-3411-4E32-A106-5F1623280684")]
	public class StreamTask:Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region Enums

		/// <summary>
		/// Selects the method ExecuteAction runs and decides how Parameter1 is interpreted and
		/// validated.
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
		/// Only File reads Parameter1, as a file name from a variable or a connection; Memory and
		/// Transfer ignore it.
		/// </summary>
		public enum CreateStreamTypes
		{
			File,
			Memory,
			Transfer
		}

		/// <summary>
		/// Terminator stops at the Parameter1 text, which is unescaped and excluded from the
		/// result; Length reads Parameter1 bytes.
		/// </summary>
		public enum ReadTypes
		{
			Terminator,
			Length,
		}


		/// <summary>
		/// Text writes a literal or variable string as UTF-8; Stream copies the stream held in the
		/// variable named by Parameter1.
		/// </summary>
		public enum WriteTypes
		{
			Text,
			Stream,
		}

		/// <summary>
		/// Passed to SetupVirtualFile as a boolean, true for Read; Read also wraps non-memory
		/// streams in ForwardStream.
		/// </summary>
		public enum VirtualTypes
		{
			Read,
			Write,
		}

		#endregion

		#region Variables

		Connections _connections;
		TaskHelper _helper;

		/// <summary>
		/// Passed by reference to FireProgress and reset at the start of Validate and Execute, so
		/// progress is reported once per run.
		/// </summary>
		bool _firstProgress = true;
		bool _stopOnFailure = true;
		/// <summary>
		/// Number of successful actions in the last Execute, 0 or 1, exposed as ExecutionValue.
		/// </summary>
		int _rows;

		ActionTypes _action = ActionTypes.Create;

		string _streamVariable = string.Empty;

		CreateStreamTypes _createStreamType = CreateStreamTypes.File;
		bool _overwriteExisting = true;

		bool _isParameter1Variable = false;
		/// <summary>
		/// Holds the connection ID rather than its name when Parameter1 refers to a file
		/// connection; the Parameter1 property converts between the two.
		/// </summary>
		string _parameter1 = string.Empty;

		ReadTypes _readType = ReadTypes.Terminator;

		string _resultVariable = string.Empty;

		bool _closeAtEnd = false;

		WriteTypes _writeType = WriteTypes.Text;

		VirtualTypes _virtualType = VirtualTypes.Read;

		#endregion

		public StreamTask()
		{
			_helper = new TaskHelper(Res.Stream.Task);
		}

		#region Initialization

		/// <summary>
		/// Static, so it is shared by every instance in the process and never reset; each
		/// SetupVirtual run gets a new name, virtual1 then virtual2 and so on.
		/// </summary>
		static int _virtualIndex = 1;

		/// <summary>
		/// Keeps the connections because the Parameter1 getter and setter need them to translate
		/// connection names outside Validate and Execute.
		/// </summary>
		public override void InitializeTask(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSInfoEvents events,
			IDTSLogging log,
			EventInfos eventInfos,
			LogEntryInfos logEntryInfos,
			ObjectReferenceTracker refTracker)
		{
			// Store connections for later use
			_connections = connections;

			base.InitializeTask(
				connections,
				variableDispenser,
				events,
				log,
				eventInfos,
				logEntryInfos,
				refTracker);

			_helper.TrackInitialize();

			// Add log entry
			logEntryInfos.Add(Res.Stream.Task, Res.Stream.LogEntryDesc, DTSLogEntryFrequency.Consistent);
		}

		#endregion

		#region Task Methods

		public override DTSExecResult Validate(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log)
		{
			// Base validation
			DTSExecResult result = base.Validate(connections, variableDispenser, events, log);

			_firstProgress = true;

			try
			{
				// Validation Steps
				_helper.Init(connections, variableDispenser, events, log, false);

				// Validate connections, variables and parameters
				if (!ValidateConnections() || !ValidateVariables() || !ValidateParameters())
					result = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				// Any exception during validation is reported with this error code and turned into
				// Failure instead of escaping to the runtime.
				_helper.FireErrorWithArgs(
					-1073548540,
					ex.Message);

				result = DTSExecResult.Failure;
			}
			finally
			{
				// Release
				_helper.Release();
			}

			return result;
		}

		public override DTSExecResult Execute(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log,
			object transaction)
		{
			// Base execution
			DTSExecResult result = base.Execute(
				connections,
				variableDispenser,
				events,
				log,
				transaction);

			_firstProgress = true;

			try
			{
				// Execute steps
				_helper.Init(connections, variableDispenser, events, log, true);

				_rows = 0;

				// Write log
				_helper.WriteLog(string.Format(
					Res.Stream.ExecutingAction_1P,
					Action.ToString()));

				// Progress
				int oneSize = 1;

				// ExecuteAction catches its own exceptions and returns false, so a failing action
				// arrives here as false rather than as an exception.
				if (ExecuteAction())
				{
					_rows++;
				}
				else
				{
					// With StopOnFailure the task fails without this extra error; otherwise the
					// error is fired but execution continues and still returns Success unless
					// cancelled.
					if (StopOnFailure)
						return DTSExecResult.Failure;

					_helper.FireError(Res.Stream.ActionExecuteFailed);
				}

				// Progress
				if (events != null)
				{
					if (_firstProgress)
					{
						_firstProgress = false;
						// There is one action, so the value is 1 * 100 / 1 = 100 percent complete.
						events.FireProgress(Res.Stream.ActionComplete, oneSize * 100 / 1, 0, 1, null, ref _firstProgress);
					}

					// Executing cancel
					if (events.FireQueryCancel())
						return DTSExecResult.Canceled;
				}

				return DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				// Custom exception.
				// Already logged, stop the task.
				return DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				_helper.FireErrorWithArgs(
					-1073548540,
					ex.Message);

				return DTSExecResult.Failure;
			}
			finally
			{
				// Release
				_helper.Release();
			}
		}

		/// <summary>
		/// 1 after a successful action, 0 after a failed one when StopOnFailure is off.
		/// </summary>
		public override object ExecutionValue
		{
			get
			{
				return _rows;
			}
		}

		#endregion

		#region Persistance

		/// <summary>
		/// StopOnFailure and VirtualType are optional and keep their defaults when absent; every
		/// other attribute must be present, since Enum.Parse and Convert.ToBoolean throw on an
		/// empty string. Action, IsParameter1Variable and CreateStreamType are assigned before
		/// Parameter1 because its setter converts the value according to them.
		/// </summary>
		public void LoadFromXML(
			System.Xml.XmlElement rootElement,
			IDTSInfoEvents events)
		{
			// Load Config
			_helper.LoadFromXml(rootElement, "Config");

			// Load Settings
			if (rootElement.HasAttribute("StopOnFailure", string.Empty))
				StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));

			Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));

			StreamVariable = rootElement.GetAttribute("StreamVariable", string.Empty);

			CreateStreamType = (CreateStreamTypes)Enum.Parse(typeof(CreateStreamTypes), rootElement.GetAttribute("CreateStreamType", string.Empty));
			OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));

			IsParameter1Variable = Convert.ToBoolean(rootElement.GetAttribute("IsParameter1Variable", string.Empty));

			// Obfuscate connection names
			Parameter1 = rootElement.GetAttribute("Parameter1", string.Empty);

			ReadType = (ReadTypes)Enum.Parse(typeof(ReadTypes), rootElement.GetAttribute("ReadType", string.Empty));

			ResultVariable = rootElement.GetAttribute("ResultVariable", string.Empty);

			CloseAtEnd = Convert.ToBoolean(rootElement.GetAttribute("CloseAtEnd", string.Empty));

			WriteType = (WriteTypes)Enum.Parse(typeof(WriteTypes), rootElement.GetAttribute("WriteType", string.Empty));

			if (rootElement.HasAttribute("VirtualType", string.Empty))
				VirtualType = (VirtualTypes)Enum.Parse(typeof(VirtualTypes), rootElement.GetAttribute("VirtualType", string.Empty));
		}

		/// <summary>
		/// Writes the stored _parameter1 rather than the Parameter1 property, so file connections
		/// are saved in their internal form, not as display names.
		/// </summary>
		public void SaveToXML(
			System.Xml.XmlDocument doc,
			IDTSInfoEvents events)
		{
			// Save config
			System.Xml.XmlElement rootNode = _helper.CreateRootElement(doc, "Config");

			// Save settings
			rootNode.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
			rootNode.SetAttribute("Action", null, Action.ToString());
			rootNode.SetAttribute("StreamVariable", null, StreamVariable);

			rootNode.SetAttribute("CreateStreamType", null, CreateStreamType.ToString());
			rootNode.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());

			rootNode.SetAttribute("IsParameter1Variable", null, IsParameter1Variable.ToString());

			// Obfuscate connection names
			rootNode.SetAttribute("Parameter1", null, _parameter1);

			rootNode.SetAttribute("ReadType", null, ReadType.ToString());

			rootNode.SetAttribute("ResultVariable", null, ResultVariable);

			rootNode.SetAttribute("CloseAtEnd", null, CloseAtEnd.ToString());

			rootNode.SetAttribute("WriteType", null, WriteType.ToString());

			rootNode.SetAttribute("VirtualType", null, VirtualType.ToString());
		}

		#endregion

		#region IDTSBreakpointSite members

		/// <summary>
		/// Breakpoint handling, debug mode and suspend or resume below all delegate to the shared
		/// helper.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			_helper.BreakpointManager = manager;
		}

		#region IDTSSuspend Members

		public bool DebugMode
		{
			get
			{
				return _helper.DebugMode;
			}

			set
			{
				_helper.DebugMode = value;
			}
		}

		public void ResumeExecution()
		{
			_helper.ResumeExecution();
		}

		public void SuspendExecution()
		{
			_helper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get
			{
				return _helper.SuspendRequired;
			}

			set
			{
				_helper.SuspendRequired = value;
			}
		}

		#endregion

		#endregion

		#region Proeprties

		[Browsable(false)]
		public static string TaskDisplayName
		{
			get
			{
				return Res.Stream.Task;
			}
		}

		[Browsable(false)]
		public static string TaskDescription
		{
			get
			{
				return Res.Stream.TaskDescription;
			}
		}

		public bool StopOnFailure
		{
			get
			{
				return _stopOnFailure;
			}
			set
			{
				_stopOnFailure = value;
			}
		}

		public ActionTypes Action
		{
			get
			{
				return _action;
			}
			set
			{
				_action = value;
			}
		}

		public string StreamVariable
		{
			get
			{
				return _streamVariable;
			}
			set
			{
				_streamVariable = value;
			}
		}

		public CreateStreamTypes CreateStreamType
		{
			get
			{
				return _createStreamType;
			}
			set
			{
				_createStreamType = value;
			}
		}

		public bool OverwriteExisting
		{
			get
			{
				return _overwriteExisting;
			}
			set
			{
				_overwriteExisting = value;
			}
		}

		public bool IsParameter1Variable
		{
			get
			{
				return _isParameter1Variable;
			}
			set
			{
				_isParameter1Variable = value;
			}
		}

		/// <summary>
		/// For Create with a File stream and for OpenFile, when the value is not a variable name,
		/// the getter returns the connection name for the stored ID and the setter stores the ID
		/// for a given name. Every other case keeps the raw text, so changing Action or
		/// CreateStreamType later changes how the stored value is read back.
		/// </summary>
		public string Parameter1
		{
			get
			{
				string result = _parameter1;

				switch (Action)
				{
					case ActionTypes.Create:
						if (!IsParameter1Variable && CreateStreamType == CreateStreamTypes.File)
						{
							result = GetConnectionName(_connections, result);
						}
						break;
					case ActionTypes.OpenFile:
						if (!IsParameter1Variable)
						{
							result = GetConnectionName(_connections, result);
						}
						break;
				}

				return result;
			}
			set
			{
				string newValue = value;

				switch (Action)
				{
					case ActionTypes.Create:
						if (!IsParameter1Variable && CreateStreamType == CreateStreamTypes.File)
						{
							newValue = GetConnectionID(_connections, newValue);
						}
						break;
					case ActionTypes.OpenFile:
						if (!IsParameter1Variable)
						{
							newValue = GetConnectionID(_connections, newValue);
						}
						break;
				}

				_parameter1 = newValue;
			}
		}

		public ReadTypes ReadType
		{
			get
			{
				return _readType;
			}
			set
			{
				_readType = value;
			}
		}

		public string ResultVariable
		{
			get
			{
				return _resultVariable;
			}
			set
			{
				_resultVariable = value;
			}
		}

		public bool CloseAtEnd
		{
			get
			{
				return _closeAtEnd;
			}
			set
			{
				_closeAtEnd = value;
			}
		}

		public WriteTypes WriteType
		{
			get
			{
				return _writeType;
			}
			set
			{
				_writeType = value;
			}
		}

		public VirtualTypes VirtualType
		{
			get
			{
				return _virtualType;
			}
			set
			{
				_virtualType = value;
			}
		}

		#endregion

		#region Validate metods

		/// <summary>
		/// Only file-based actions with a literal Parameter1 need a FILE or MULTIFILE connection;
		/// every other combination passes.
		/// </summary>
		private bool ValidateConnections()
		{
			bool result = true;

			if (!IsParameter1Variable)
			{
				switch (Action)
				{
					case ActionTypes.Create:
						if (CreateStreamType == CreateStreamTypes.File)
							result = _helper.ValidateConnection(
								Parameter1,
								"FILE",
								"MULTIFILE");
						break;
					case ActionTypes.OpenFile:
						result = _helper.ValidateConnection(
							Parameter1,
							"FILE",
							"MULTIFILE");
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// StreamVariable must always resolve to a non-empty value; after that, each action checks
		/// the variables it will read or write.
		/// </summary>
		private bool ValidateVariables()
		{
			bool result = true;

			result &= !string.IsNullOrEmpty(_helper.GetVariable(StreamVariable, TypeCode.Object).ToString());

			if (result)
			{
				switch (Action)
				{
					case ActionTypes.Create:
						if (CreateStreamType == CreateStreamTypes.File && IsParameter1Variable)
							result &= !string.IsNullOrEmpty(_helper.GetVariable(Parameter1));
						break;
					case ActionTypes.OpenFile:
						if (IsParameter1Variable)
							result &= !string.IsNullOrEmpty(_helper.GetVariable(Parameter1));
						break;
					case ActionTypes.Read:
						result &= !string.IsNullOrEmpty(_helper.GetVariable(ResultVariable, TypeCode.Object).ToString());
						break;
					case ActionTypes.Write:
						switch (WriteType)
						{
							case WriteTypes.Text:
								if (IsParameter1Variable)
									result &= !string.IsNullOrEmpty(_helper.GetVariable(Parameter1));
								break;
							case WriteTypes.Stream:
								result &= !string.IsNullOrEmpty(_helper.GetVariable(Parameter1, TypeCode.Object).ToString());
								break;
						}
						break;
					case ActionTypes.SetupVirtual:
						// The value is fetched and discarded, and result is left unchanged.
						_helper.GetVariable(ResultVariable, TypeCode.String).ToString();
						result &= true;
						break;
					case ActionTypes.SetStreamName:
						if(IsParameter1Variable)
							_helper.GetVariable(Parameter1);
						break;
					default:
						// An unknown action throws, and Validate's catch turns it into Failure.
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}
			}

			return result;
		}

		/// <summary>
		/// Only Read checks Parameter1: a terminator must be non-empty, and a length must parse as
		/// an int other than 0, so "abc" and "0" both fail.
		/// </summary>
		private bool ValidateParameters()
		{
			bool result = true;

			switch (Action)
			{
				case ActionTypes.Read:
					switch (ReadType)
					{
						case ReadTypes.Terminator:
							if (string.IsNullOrEmpty(Parameter1))
							{
								result = false;
								_helper.FireError(Res.Stream.TermInvalid);
							}
							break;
						case ReadTypes.Length:
							int length = 0;
							if(!int.TryParse(Parameter1, out length) || length == 0)
							{
								result = false;
								_helper.FireError(Res.Stream.LengthInvalid);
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

			return result;
		}

		#endregion

		#region Action methods

		/// <summary>
		/// Runs the method for the current Action and turns any exception into false.
		/// ApplicationException is treated as already reported, other exceptions are reported with
		/// the error code, and the success log entry is written only when no exception occurs.
		/// </summary>
		private bool ExecuteAction()
		{
			bool result = true;

			try
			{
				switch (Action)
				{
					case ActionTypes.Create:
						ExecuteStreamCreate();
						break;
					case ActionTypes.OpenFile:
						ExecuteOpenFile();
						break;
					case ActionTypes.Read:
						ExecuteRead();
						break;
					case ActionTypes.Write:
						ExecuteWrite();
						break;
					case ActionTypes.SetupVirtual:
						ExecuteSetupVirtual();
						break;
					case ActionTypes.SetStreamName:
						ExecuteSetStreamName();
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
				}

				_helper.WriteLog(string.Format(Res.Stream.LogExecutedAction_1P, Action.ToString()));
			}
			catch (ApplicationException)
			{
				// Custom exception.
				// Already executed, return result.
				result = false;
			}
			catch (Exception ex)
			{
				result = false;

				_helper.FireErrorWithArgs(
					-1073548540,
					ex.Message);
			}

			return result;
		}

		private void ExecuteStreamCreate()
		{
			Stream result = null;

			switch (CreateStreamType)
			{
				case CreateStreamTypes.File:
					string fileName = IsParameter1Variable ? _helper.GetVariable(Parameter1) : _helper.GetConnectionFile(Parameter1);
					// File.Create empties an existing file; OpenOrCreate keeps the old content and
					// starts at position 0, so writes overwrite it from the beginning.
					result = OverwriteExisting ? File.Create(fileName) : File.Open(fileName, FileMode.OpenOrCreate);
					break;
				case CreateStreamTypes.Memory:
					result = new MemoryStream();
					break;
				case CreateStreamTypes.Transfer:
					// StreamSetValue then names the pipe after the variable's description.
					result = new PipeStreamEx() { CanFlush = true };
					break;
			}

			StreamSetValue(StreamVariable, result);
		}

		private void ExecuteOpenFile()
		{
			// FileMode.Open requires the file to exist; a missing file throws, and ExecuteAction
			// reports it and returns false.
			Stream stream = File.Open(
				IsParameter1Variable ? _helper.GetVariable(Parameter1) : _helper.GetConnectionFile(Parameter1),
				FileMode.Open);

			StreamSetValue(StreamVariable, stream);
		}

		private void ExecuteRead()
		{
			Stream stream = _helper.LoadStream(StreamVariable, true);

			object result = null;
			switch (ReadType)
			{
				case ReadTypes.Terminator:
					// Unescaping turns escape sequences typed in Parameter1 into real characters
					// before UTF-8 encoding, so "\r\n" becomes the two bytes 13 and 10.
					byte[] terminator = Encoding.UTF8.GetBytes(Regex.Unescape(Parameter1));

					byte[] pattern = new byte[terminator.Length];

					// The window starts with the first terminator-length bytes; if the stream has
					// fewer, result stays null and ResultVariable receives null.
					if (stream.Read(pattern, 0, terminator.Length) == terminator.Length)
					{
						int length = terminator.Length;
						int lengthLimit = 1024 * 1024;

						List<byte> resultBuffer = new List<byte>();

						// Trace with terminator ";" on "ab;c": the window holds a, so a is added
						// and b is read; b is added and ";" is read; the window matches and the
						// result is "ab", with the stream left just after the ";".
						while (!Utils.ArrayEquals(pattern, terminator))
						{
							resultBuffer.Add(pattern[0]);
							// Shifts the window left by one byte, so the next byte read can go
							// into its last slot.
							Array.Copy(pattern, 1, pattern, 0, terminator.Length - 1);

							// At end of stream the bytes still in the window are added to the
							// result.
							if (stream.Read(pattern, terminator.Length - 1, 1) == 0)
							{
								for (int i = 0; i < terminator.Length - 1; i++)
									resultBuffer.Add(pattern[i]);
								break;
							}

							// Counts bytes consumed; reading past 1024 * 1024 = 1,048,576 bytes
							// without finding the terminator throws, and ExecuteAction reports it.
							length++;
							if (length > lengthLimit)
								throw new Exception(Res.Stream.ExceededReadLimit);
						}

						result = resultBuffer.ToArray();
					}
					break;
				case ReadTypes.Length:
					// ValidateParameters has checked that this parses and is not zero.
					int len = Convert.ToInt32(Parameter1);
					byte[] resultbuffer = new byte[len];
					// Read is repeated until len bytes arrive or the stream ends; a shorter
					// result is trimmed to the bytes actually read.
					int total = 0, read;
					while (total < len && (read = stream.Read(resultbuffer, total, len - total)) > 0)
						total += read;
					if (total < len)
						Array.Resize(ref resultbuffer, total);
					result = resultbuffer;
					break;
			}

			// The variable is not updated, so it still refers to the now closed stream.
			if (CloseAtEnd)
				stream.Close();

			// The result variable receives a byte array, or null when the terminator-length read
			// came up short.
			StreamSetValue(ResultVariable, result);
		}

		/// <summary>
		/// Loads the target stream from StreamVariable and appends either UTF-8 text or the content
		/// of another stream variable; a null or empty text writes nothing.
		/// </summary>
		private void ExecuteWrite()
		{
			Stream stream = _helper.LoadStream(StreamVariable, true);

			switch (WriteType)
			{
				case WriteTypes.Text:
					string text = IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

					if (!string.IsNullOrEmpty(text))
					{
						// Encoding.UTF8.GetBytes emits no byte order mark, so only the text bytes
						// are written.
						byte[] bytes = Encoding.UTF8.GetBytes(text);

						stream.Write(bytes, 0, bytes.Length);
					}
					break;
				case WriteTypes.Stream:
					// The using block disposes the source stream after the copy, even though its
					// variable still refers to it.
					using (Stream input = _helper.LoadStream(Parameter1, true))
						Utils.CopyStream(input, stream);
					break;
			}

			if (CloseAtEnd)
			{
				// Flushed before closing so buffered data reaches the underlying target.
				Utils.FlushStream(stream);
				stream.Close();
			}
		}

		/// <summary>
		/// Names the file with the virtual scheme and the next index, wraps the stream in
		/// ManagedIStream for the COM utility, and stores the name in ResultVariable. For a
		/// non-memory stream, Parameter1 parsed as a boolean chooses between copying it into
		/// memory, which also replaces the stream variable, and wrapping a Read stream in
		/// ForwardStream. The COM object is released even when setup throws.
		/// </summary>
		private void ExecuteSetupVirtual()
		{
			string fileName = string.Format("{0}://virtual{1}", TaskHelper.VirtualFileScheme, _virtualIndex++);

			CZSSISPlus.Utils100Class utils100 = new CZSSISPlus.Utils100Class();
			try
			{
				Stream stream = _helper.LoadStream(StreamVariable, true);

				// In memory stream
				if (!(stream is MemoryStream))
				{
					// Convert.ToBoolean accepts only "True" or "False", in any case, and throws on
					// other text.
					if (Convert.ToBoolean(Parameter1))
					{
						stream = Utils.LoadStreamInMemory(stream);
						StreamSetValue(StreamVariable, stream);
					}
					else if (VirtualType == VirtualTypes.Read)
					{
						stream = new ForwardStream(stream);
					}
				}

				utils100.SetupVirtualFile(
					fileName,
					VirtualType == VirtualTypes.Read,
					new ManagedIStream(stream));
			}
			finally
			{
				Marshal.ReleaseComObject(utils100);
			}

			StreamSetValue(ResultVariable, fileName);
		}

		/// <summary>
		/// GetVariable with true returns the variables locked, and the finally block unlocks them
		/// even when the assignment throws.
		/// </summary>
		private void StreamSetValue(string name, object value)
		{
			Variables variables = _helper.GetVariable(name, true);

			try
			{
				Variable variable = variables[name];

				// PipeStreamEx
				if (value is PipeStreamEx)
					((PipeStreamEx)value).Name = variable.Description;

				variable.Value = value;
			}
			finally
			{
				variables.Unlock();
			}
		}

		/// <summary>
		/// Sets the name directly on a FileInfoStream or PipeStreamEx; any other stream is wrapped
		/// in a new FileInfoStream carrying the name, and the wrapper replaces the stream in the
		/// variable.
		/// </summary>
		private void ExecuteSetStreamName()
		{
			Stream stream = _helper.LoadStream(StreamVariable, true);
			string name = IsParameter1Variable ? _helper.GetVariable(Parameter1) : Parameter1;

			FileInfoStream fileInfoStream;
			if ((fileInfoStream = stream as FileInfoStream) != null)
			{
				fileInfoStream.DestinationPath = name;
				return;
			}

			PipeStreamEx pipeStreamEx;
			if ((pipeStreamEx = stream as PipeStreamEx) != null)
			{
				pipeStreamEx.Name = name;
				return;
			}

			FileInfoStream fileInfoStreamEx = new FileInfoStream(
				stream,
				null,
				false);

			fileInfoStreamEx.DestinationPath = name;

			StreamSetValue(StreamVariable, fileInfoStreamEx);
		}

		#endregion
	}
}

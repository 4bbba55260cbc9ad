/*
 * Runs one configured Amazon S3 operation per execution as an SSIS control-flow task: upload,
 * download, delete, list, move, or create or remove folder-like keys. The runtime calls Validate,
 * which checks settings through ValidateTask, ValidateDiagram and ValidateTypes. It then calls
 * Execute, which calls Do to acquire and connect the S3 connection and dispatch on Action. Remote
 * paths are strings of the form bucket/key, and GetBucket splits off the bucket before every S3
 * call. Settings persist as attributes of one XML element, with connections stored as IDs but
 * exposed as names.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Forwards breakpoint and suspend members to the shared TaskHelper. Validate and Execute
	/// initialize that helper with the runtime services and release it in their finally blocks.
	/// </summary>
	[DtsTask(
		DisplayName = "Amazon S3 Task DEPRECATED",
		IconResource = "AmazonS3.Icon.ico",
		TaskContact = "Amazon S3 Task; Example Vendor LLC; SSIS+; © 2006-2025 Example Vendor LLC; All Rights Reserved; http://www.vendor.example/;",
		TaskType = "DTS100",
		LocalizationType = typeof(WelreRio.SqlServer.SSIS.AmazonS3Task),
		UITypeName = "WelreRio.SqlServer.SSIS.AmazonS3TaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[Guid("44FD8409-2E89-4B02-BDB0-1D8704A28B93")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AmazonS3Task : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region RT
		/// <summary>
		/// Set only in InitializeTask. The Local and AmazonS3Connection properties use it to
		/// convert between connection IDs and names.
		/// </summary>
		private Connections connections;
		/// <summary>
		/// Created once in the constructor. Validate and Execute call Init before use and Release
		/// in finally, and every action and validation method runs inside that window.
		/// </summary>
		private TaskHelper taskHelper;
		#endregion

		#region Fields

		/// <summary>
		/// Error code passed to FireErrorWithArgs for unexpected exceptions in Validate, Execute
		/// and Do.
		/// </summary>
		private const int ErrorTaskExecute = -1073548540;

		/// <summary>
		/// Passed by ref to FireProgress, so the event consumer can clear it. Validate and Execute
		/// reset it to true on each run.
		/// </summary>
		private bool fireProgress = true;
		private bool stopOnFailure = true;

		/// <summary>
		/// Count of successful actions in the last Execute. It is 0 or 1, since one action runs;
		/// ExecutionValue exposes it.
		/// </summary>
		private int executionValue = 0;
		private ActionTypes action = ActionTypes.SendFile;
		private bool isLocalVariable = false;
		/// <summary>
		/// Holds a variable name, a literal old key for RenameRemoteFile, or a connection ID,
		/// depending on IsLocalVariable and Action when Local was set.
		/// </summary>
		private string local = string.Empty;
		private string contentType = System.Net.Mime.MediaTypeNames.Text.Plain;
		private ACLTypes accessPolicy = ACLTypes.privateACL;
		/// <summary>
		/// Holds a connection ID, not a name; the AmazonS3Connection property converts in both
		/// directions.
		/// </summary>
		private string amazonS3Connection = string.Empty;
		/// <summary>
		/// Only LoadFromXML fills this, because the Bucket setter ignores its value. When
		/// non-empty, GetRemote prefixes it to remote values read from a variable.
		/// </summary>
		private string bucket = string.Empty;
		private bool isRemoteVariable = false;
		private string remote = string.Empty;
		private string result = string.Empty;
		/// <summary>
		/// These defaults apply to new tasks only. When attributes are absent, LoadFromXML sets
		/// this and IsRemoteWildcard to false and IncludeSubfolders to true.
		/// </summary>
		private bool extendedRemoteFileInfo = true;
		private bool isRemoteWildcard = true;
		private bool includeSubfolders = false;
		private bool isFilterVariable = false;
		private string filter = string.Empty;
		private bool noFilesFail = true;

		#endregion

		#region CTR

		public AmazonS3Task()
		{
			taskHelper = new TaskHelper(Res.AmazonS3.Task);
		}

		#endregion

		/// <summary>
		/// Indexed by (int)accessPolicy, so entries must stay in ACLTypes order: privateACL maps to
		/// "private" and authReadACL to "authenticated-read".
		/// </summary>
		internal static string[] ACL = new string[] { "private", "public-read", "public-read-write", "authenticated-read" };

		#region Runtime

		public override void InitializeTask(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSInfoEvents events,
			IDTSLogging log,
			EventInfos eventInfos,
			LogEntryInfos logEntryInfos,
			ObjectReferenceTracker refTracker)
		{
			// Stored so the connection-ID conversions in the Local and AmazonS3Connection
			// properties can use the package's connections.
			this.connections = connections;

			base.InitializeTask(
				connections,
				variableDispenser,
				events,
				log,
				eventInfos,
				logEntryInfos,
				refTracker);

			taskHelper.TrackInitialize();

			// Registers the task's log entry with the package so its entries can be enabled in
			// package logging.
			logEntryInfos.Add(Res.AmazonS3.Task, Res.AmazonS3.LogEntryDesc, DTSLogEntryFrequency.Occasional);
		}

		public override DTSExecResult Validate(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log)
		{
			// The base result is returned unchanged unless one of the checks below fails.
			DTSExecResult result = base.Validate(connections, variableDispenser, events, log);

			fireProgress = true;

			try
			{
				taskHelper.Init(connections, variableDispenser, events, log, false);

				// Short-circuits: ValidateDiagram runs only if ValidateTask passes, and
				// ValidateTypes only if both pass.
				if (!ValidateTask()
					|| !ValidateDiagram()
					|| !ValidateTypes())
				{
					result = DTSExecResult.Failure;
				}

				return result;
			}
			catch (Exception e)
			{
				taskHelper.FireErrorWithArgs(ErrorTaskExecute, e.Message);
				return DTSExecResult.Failure;
			}
			finally
			{
				taskHelper.Release();
			}
		}

		public override DTSExecResult Execute(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log,
			object transaction)
		{
			DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);

			fireProgress = true;

			try
			{
				taskHelper.Init(connections, variableDispenser, events, log, true);

				executionValue = 0;

				taskHelper.WriteLog(string.Format(Res.AmazonS3.ExecutingAction_1P, Action.ToString()));

				// Fixed at 1, so the final progress event reports 100 percent.
				int total = 1;

				// If Do fails and StopOnFailure is set, Execute returns Failure at once without
				// firing ActionExecuteFailed. Otherwise it fires that error and still reaches the
				// progress and cancellation steps and reports Success.
				if (Do())
					executionValue++;
				else
				{
					if (StopOnFailure)
						return DTSExecResult.Failure;

					taskHelper.FireError(Res.AmazonS3.ActionExecuteFailed);
				}

				// Final report
				if (events != null)
				{
					if (fireProgress)
					{
						fireProgress = false;
						events.FireProgress(Res.AmazonS3.ActionComplete, total * 100 / total, 0, total, null, ref fireProgress);
					}

					// Cancellation is checked only after the action has finished, so a cancel
					// request does not interrupt a transfer.
					if (events.FireQueryCancel())
						return DTSExecResult.Canceled;
				}

				result = DTSExecResult.Success;
				return result;
			}
			catch (ApplicationException)
			{
				// ApplicationException becomes Failure without an error being fired here, unlike
				// other exceptions.
				return DTSExecResult.Failure;
			}
			catch (Exception e)
			{
				taskHelper.FireErrorWithArgs(ErrorTaskExecute, e.Message);
				return DTSExecResult.Failure;
			}
			finally
			{
				taskHelper.Release();
			}
		}

		public override object ExecutionValue
		{
			get
			{
				return executionValue;
			}
		}

		#endregion

		#region IDTSComponentPersist

		/// <summary>
		/// Assignment order matters: Action and IsLocalVariable are set before Local, because the
		/// Local setter uses them to decide whether to keep the raw value or convert it to a
		/// connection ID. Attributes read without HasAttribute must be present, since Enum.Parse
		/// and Convert.ToBoolean throw on the empty string GetAttribute returns for a missing
		/// attribute.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			taskHelper.LoadFromXml(rootElement, CommonTags.D);

			if (rootElement.HasAttribute(CommonTags.A, string.Empty))
			{
				StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.A, string.Empty));
			}

			Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute(CommonTags.B, string.Empty));
			IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.C, string.Empty));
			Local = rootElement.GetAttribute(CommonTags.D, string.Empty);
			ContentType = rootElement.GetAttribute(CommonTags.E, string.Empty);
			AccessPolicy = (ACLTypes)Enum.Parse(typeof(ACLTypes), rootElement.GetAttribute(CommonTags.F, string.Empty));
			AmazonS3Connection = rootElement.GetAttribute(CommonTags.G, string.Empty);

			if (rootElement.HasAttribute(CommonTags.H, string.Empty))
				bucket = rootElement.GetAttribute(CommonTags.H, string.Empty);

			IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.I, string.Empty));
			Remote = rootElement.GetAttribute(CommonTags.J, string.Empty);

			// Folds a stored bucket into a literal Remote and clears it: bucket "data" and remote
			// "in/a.csv" become Remote "data/in/a.csv". With a variable remote the bucket is kept,
			// and GetRemote prefixes it at run time.
			if (!IsRemoteVariable
				&& !string.IsNullOrEmpty(Bucket))
			{
				Remote = Bucket + Path.AltDirectorySeparatorChar + Remote;
				bucket = string.Empty;
			}

			Result = rootElement.GetAttribute(CommonTags.K, string.Empty);

			if (rootElement.HasAttribute(CommonTags.L, string.Empty))
				ExtendedRemoteFileInfo = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.L, string.Empty));
			else
				ExtendedRemoteFileInfo = false;

			if (rootElement.HasAttribute(CommonTags.M, string.Empty))
				IsRemoteWildcard = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.M, string.Empty));
			else
				IsRemoteWildcard = false;

			// Prefers the attribute keyed by CommonTags.N and falls back to CommonTags.O. When
			// neither exists, NoFilesFail keeps its current value, which is true on a new
			// instance.
			if (rootElement.HasAttribute(CommonTags.N, string.Empty))
				NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.N, string.Empty));
			else if (rootElement.HasAttribute(CommonTags.O, string.Empty))
				NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.O, string.Empty));

			if (rootElement.HasAttribute(CommonTags.P, string.Empty))
				IncludeSubfolders = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.P, string.Empty));
			else
				IncludeSubfolders = true;

			// IsFilterVariable and Filter load only together. Without that attribute, both keep
			// their current values.
			if (rootElement.HasAttribute(CommonTags.Q, string.Empty))
			{
				IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute(CommonTags.Q, string.Empty));
				Filter = rootElement.GetAttribute(CommonTags.R, string.Empty);
			}
		}

		/// <summary>
		/// Writes the local and amazonS3Connection fields rather than their properties, so the
		/// stored value is the setters' output, not the name the getters return. Bucket is written
		/// only when non-empty, and only the first of the two no-files attributes LoadFromXML
		/// accepts is written.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// Create the root element that will contain the task properties
			XmlElement rootElement = taskHelper.CreateRootElement(doc, CommonTags.D);

			// Set the properties as attributes to the root element
			rootElement.SetAttribute(CommonTags.A, null, StopOnFailure.ToString());
			rootElement.SetAttribute(CommonTags.B, null, Action.ToString());
			rootElement.SetAttribute(CommonTags.C, null, IsLocalVariable.ToString());
			rootElement.SetAttribute(CommonTags.D, null, local);
			rootElement.SetAttribute(CommonTags.E, null, ContentType);
			rootElement.SetAttribute(CommonTags.F, null, AccessPolicy.ToString());
			rootElement.SetAttribute(CommonTags.G, null, amazonS3Connection);

			if (!string.IsNullOrEmpty(Bucket))
				rootElement.SetAttribute(CommonTags.H, null, Bucket);

			rootElement.SetAttribute(CommonTags.I, null, IsRemoteVariable.ToString());
			rootElement.SetAttribute(CommonTags.J, null, Remote);
			rootElement.SetAttribute(CommonTags.K, null, Result);
			rootElement.SetAttribute(CommonTags.L, null, ExtendedRemoteFileInfo.ToString());
			rootElement.SetAttribute(CommonTags.M, null, IsRemoteWildcard.ToString());
			rootElement.SetAttribute(CommonTags.N, null, NoFilesFail.ToString());
			rootElement.SetAttribute(CommonTags.P, null, IncludeSubfolders.ToString());
			rootElement.SetAttribute(CommonTags.Q, null, IsFilterVariable.ToString());
			rootElement.SetAttribute(CommonTags.R, null, Filter);
		}

		#endregion

		#region IDTSBreakpointSite

		/// <summary>
		/// The breakpoint and suspend members below forward to TaskHelper, which holds that state
		/// for the task.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			taskHelper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get { return taskHelper.DebugMode; }
			set { taskHelper.DebugMode = value; }
		}

		#endregion

		#region IDTSSuspend

		public void ResumeExecution()
		{
			taskHelper.ResumeExecution();
		}

		public void SuspendExecution()
		{
			taskHelper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get { return taskHelper.SuspendRequired; }
			set { taskHelper.SuspendRequired = value; }
		}

		#endregion

		#region Task Properties

		[Browsable(false)]
		public static string TaskDisplayName
		{
			get { return Res.AmazonS3.Task; }
		}

		[Browsable(false)]
		public static string TaskDescription
		{
			get { return Res.AmazonS3.TaskDescription; }
		}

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

		public bool IsLocalVariable
		{
			get { return isLocalVariable; }
			set { isLocalVariable = value; }
		}

		public string Local
		{
			// Both accessors branch on IsLocalVariable and Action at call time. Changing either
			// after setting Local changes how the stored value is read, for example returning a
			// stored connection ID raw once IsLocalVariable becomes true.
			get { return IsLocalVariable || (Action == ActionTypes.RenameRemoteFile) ? local : GetConnectionName(connections, local); }
			set { local = IsLocalVariable || (Action == ActionTypes.RenameRemoteFile) ? value : GetConnectionID(connections, value); }
		}

		public string ContentType
		{
			get { return contentType; }
			set { contentType = value; }
		}

		public ACLTypes AccessPolicy
		{
			get { return accessPolicy; }
			set { accessPolicy = value; }
		}

		public string AmazonS3Connection
		{
			get { return GetConnectionName(connections, amazonS3Connection); }
			set { amazonS3Connection = GetConnectionID(connections, value); }
		}

		/// <summary>
		/// The setter ignores its value, so only LoadFromXML fills the field, and SaveToXML writes
		/// it back when non-empty.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Bucket
		{
			get { return bucket; }
			set { }
		}

		public bool IsRemoteVariable
		{
			get { return isRemoteVariable; }
			set { isRemoteVariable = value; }
		}

		public string Remote
		{
			get { return remote; }
			set { remote = value; }
		}

		public string Result
		{
			get { return result; }
			set { result = value; }
		}

		public bool ExtendedRemoteFileInfo
		{
			get { return extendedRemoteFileInfo; }
			set { extendedRemoteFileInfo = value; }
		}

		public bool IsRemoteWildcard
		{
			get { return isRemoteWildcard; }
			set { isRemoteWildcard = value; }
		}

		/// <summary>
		/// Deprecated. Use NoFilesFail instead.
		/// </summary>
		[Obsolete("Deprecated. Use NoFilesFail property instead.", false)]
		public bool NoRemoteFilesFail
		{
			get { return NoFilesFail; }
			set { NoFilesFail = value; }
		}

		public bool IncludeSubfolders
		{
			get { return includeSubfolders; }
			set { includeSubfolders = value; }
		}

		public bool IsFilterVariable
		{
			get { return isFilterVariable; }
			set { isFilterVariable = value; }
		}

		public string Filter
		{
			get { return filter; }
			set { filter = value; }
		}

		public bool NoFilesFail
		{
			get { return noFilesFail; }
			set { noFilesFail = value; }
		}

		#endregion

		#region Action Logic

		/// <summary>
		/// Acquires the connection by the name AmazonS3Connection returns and connects it before
		/// dispatching on Action; an unknown Action throws and is reported. Returns false on any
		/// exception: ApplicationException fires no new error, while other exceptions fire
		/// ErrorTaskExecute with the message. The success log entry is written only when the action
		/// returns normally.
		/// </summary>
		private bool Do()
		{
			bool ret = true;
			
			try
			{
				IAmazonS3Connection conn = (IAmazonS3Connection)taskHelper.GetConnectionManager(AmazonS3Connection).AcquireConnection(null);

				conn.Connect();

				switch (Action)
				{
					case ActionTypes.SendFile:
						SendFileAction(conn);
						break;
					case ActionTypes.ReceiveFile:
						ReceiveFileAction(conn);
						break;
					case ActionTypes.RemoveRemoteFile:
						RemoveRemoteFileAction(conn);
						break;
					case ActionTypes.GetRemoteFilesList:
						GetRemoteFilesListAction(conn);
						break;
					case ActionTypes.RenameRemoteFile:
						RenameRemoteFileAction(conn);
						break;
					case ActionTypes.CreateRemoteDir:
						CreateRemoteDirectoryAction(conn);
						break;
					case ActionTypes.RemoveRemoteDir:
						RemoveRemoteDirectoryAction(conn);
						break;
					default:
						throw new Exception(Res.AmazonS3.InvalidOperation);
				}

				taskHelper.WriteLog(string.Format(Res.AmazonS3.LogExecutedAction_1P, Action.ToString()));
				
			}
			catch (ApplicationException)
			{
				ret = false;
			}
			catch (Exception e)
			{
				ret = false;
				taskHelper.FireErrorWithArgs(ErrorTaskExecute, e.Message);
			}

			return ret;
		}

		/// <summary>
		/// Uploads the stream from TaskHelper.LoadStream through PutS3Object when one is returned,
		/// closing it afterwards. Otherwise it resolves a local path spec from the variable or file
		/// connection, expands it with the filter, and uploads each match into remoteDir under its
		/// own file name.
		/// </summary>
		private void SendFileAction(IAmazonS3Connection conn)
		{
			Stream stream = taskHelper.LoadStream(Local, IsLocalVariable);

			if (stream != null)
			{
				try
				{
					PutS3Object(conn, stream);
				}
				finally
				{
					stream.Close();
				}
			}
			else
			{
				string localFile = IsLocalVariable ?
					taskHelper.GetVariable(Local) :
					taskHelper.GetConnectionFile(Local);

				if (string.IsNullOrEmpty(localFile))
					throw new Exception(Res.AmazonS3.LocalInvalid);

				string remoteDir = GetRemote().ToString();

				string[] files = Utils.GetFilesForSpec(localFile, false, GetFilter());

				// With no matches, the action fails only when NoFilesFail is set; otherwise it
				// does nothing.
				if (files.Length == 0)
				{
					if (NoFilesFail)
						throw new Exception(Res.AmazonS3.LocalInvalid);
				}
				else
				{
					// Holds the FullName of each object already under remoteDir, so an upload that
					// would overwrite one throws instead. Files earlier in the loop have already
					// been sent when that happens.
					Hashtable table = new Hashtable();

					foreach (IFileInfo info in GetRemoteFiles(conn, remoteDir, string.Empty))
						table[info.FullName] = info;

					foreach (string file in files)
					{
						string remoteFile = Path.GetFileName(file);
						// Remote "data/in/" and a local a.csv give "data/in/a.csv", which is
						// checked against the table before GetBucket splits it into bucket "data"
						// and key "in/a.csv".
						string key = Utils.GetAltDirectoryPath(Path.Combine(remoteDir, remoteFile));

						if (table.Contains(key))
							throw new Exception(string.Format(Res.Common.DuplicateFound_1P, key));

						using (stream = File.OpenRead(file))
						{
							// Arguments evaluate left to right, so GetBucket has already stripped
							// the bucket from key before key is passed.
							conn.SendObject(
								GetBucket(ref key),
								key,
								stream,
								ContentType,
								ACL[(int)accessPolicy]);
						}

						taskHelper.WriteLog(string.Format(Res.AmazonS3.LogSentFile_1P, file));
					}
				}
			}
		}

		/// <summary>
		/// Lists the remote spec with the filter. It then either streams a single object into a
		/// non-string local variable or writes every match to disk.
		/// </summary>
		private void ReceiveFileAction(IAmazonS3Connection conn)
		{
			IFileInfo[] files = GetRemoteFiles(conn, GetRemote(), GetFilter());

			// No files found
			if (files.Length == 0)
			{
				if (NoFilesFail)
					throw new Exception(Res.AmazonS3.RemoteInvalid);
			}
			else
			{
				// Standard stream handling for single remote object variable param
				if (files.Length == 1 &&
					!files[0].IsDirectory &&
					IsLocalVariable &&
					!(taskHelper.GetVariable(Local, TypeCode.String, TypeCode.Object) is string))
				{
					GetS3Object(conn, files[0]);
				}
				else
				{
					// The newline-separated remote specs are passed, with each object's FullName
					// and the local path, to Utils.GetLocalFile to build the target. A non-string
					// remote value gives no wildcards.
					string[] wildcards = 
						GetRemote() is string ?
						GetRemote().ToString().Split('\n') :
						new string[0];

					string localFile = IsLocalVariable ?
						taskHelper.GetVariable(Local) :
						taskHelper.GetConnectionFile(Local);

					foreach (IFileInfo info in files)
					{
						string file = Utils.GetLocalFile(wildcards, info.FullName, localFile);

						// Create the file
						string key = info.FullName;
						using (Stream stream = (Stream)conn.GetObject(GetBucket(ref key), key))
						{
							// File.Create truncates an existing file, so downloads overwrite local
							// copies. The write time is then set to the remote ModifiedTime.
							using (Stream fileStream = File.Create(file))
							{
								Utils.CopyStream(stream, fileStream);
							}
						}

						File.SetLastWriteTime(file, info.ModifiedTime);

						taskHelper.WriteLog(string.Format(Res.AmazonS3.LogReceivedFile_1P, info.FullName));
					}
				}
			}
		}

		/// <summary>
		/// Deletes every object matched by the remote spec and filter, one call each. It fails on
		/// no matches only when NoFilesFail is set.
		/// </summary>
		private void RemoveRemoteFileAction(IAmazonS3Connection conn)
		{
			IFileInfo[] files = GetRemoteFiles(conn, GetRemote(), GetFilter());

			if (files.Length == 0)
			{
				if (NoFilesFail)
					throw new Exception(Res.AmazonS3.RemoteInvalid);
			}
			else
			{
				foreach (IFileInfo info in files)
				{
					string key = info.FullName;
					conn.RemoveObject(GetBucket(ref key), key);

					taskHelper.WriteLog(string.Format(Res.AmazonS3.LogDeletedFile_1P, info.FullName));
				}
			}
		}

		/// <summary>
		/// Writes a listing to the Result variable, which GetVariable(Result, true) locks for write
		/// and finally unlocks even if assignment throws. Extended mode stores the array wrapped in
		/// EnumerableResult. Otherwise it stores newline-joined full names, the form GetRemoteFiles
		/// splits when such a variable later feeds Remote.
		/// </summary>
		private void GetRemoteFilesListAction(IAmazonS3Connection conn)
		{
			if (string.IsNullOrEmpty(Result))
				throw new Exception(Res.AmazonS3.ResultInvalid);

			IFileInfo[] files = ((IFtpClient)conn).GetListing(GetRemote().ToString(), IsRemoteWildcard, true, IncludeSubfolders, GetFilter());

			Variables variables = taskHelper.GetVariable(Result, true);

			try
			{
				if (ExtendedRemoteFileInfo)
					variables[Result].Value = new EnumerableResult(files);
				else
					variables[Result].Value = String.Join("\n", Array.ConvertAll<IFileInfo, string>(files, delegate(IFileInfo info) { return info.FullName; }));
			}
			finally
			{
				variables.Unlock();
			}
		}

		/// <summary>
		/// The old key comes from Local as text, or as a variable value that may be a string or an
		/// object. The new name comes from Remote. A trailing slash makes the new name a folder:
		/// each matched object moves there under its Name, so "data/done/" with a.csv gives
		/// "data/done/a.csv". Otherwise one object moves, using oldKeys as a string.
		/// </summary>
		private void RenameRemoteFileAction(IAmazonS3Connection conn)
		{
			object oldKeys = IsLocalVariable ? taskHelper.GetVariable(Local, TypeCode.String, TypeCode.Object) : Local;

			if (oldKeys == null)
				throw new Exception(Res.AmazonS3.OldNameInvalid);

			string newDir = IsRemoteVariable ? taskHelper.GetVariable(Remote) : Remote;

			if (string.IsNullOrEmpty(newDir))
				throw new Exception(Res.AmazonS3.NewNameInvalid);

			if (newDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				foreach (IFileInfo info in GetRemoteFiles(conn, oldKeys, string.Empty))
				{
					string key = Utils.GetAltDirectoryPath(Path.Combine(newDir, info.Name));

					MoveObject(conn, info.FullName, key);
				}
			}
			else
			{
				MoveObject(conn, oldKeys.ToString(), newDir);
			}
		}

		/// <summary>
		/// Creates a folder-like entry by sending an object with no stream and an empty content
		/// type under the remote key as given. No trailing slash is added, unlike in
		/// RemoveRemoteDirectoryAction.
		/// </summary>
		private void CreateRemoteDirectoryAction(IAmazonS3Connection conn)
		{
			string keyDir = GetRemote().ToString();

			conn.SendObject(GetBucket(ref keyDir), keyDir, null, string.Empty, ACL[(int)accessPolicy]);
		}

		/// <summary>
		/// Appends a trailing slash, so "data/logs" becomes "data/logs/", then lists and deletes
		/// each object under it. The folder key itself is deleted last, as bucket "data" and key
		/// "logs/".
		/// </summary>
		private void RemoveRemoteDirectoryAction(IAmazonS3Connection conn)
		{
			string keyDir = GetRemote().ToString();

			if (!keyDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				keyDir += Path.AltDirectorySeparatorChar;

			foreach (IFileInfo info in GetRemoteFiles(conn, keyDir, string.Empty))
			{
				string key = info.FullName;
				conn.RemoveObject(GetBucket(ref key), key);

				taskHelper.WriteLog(string.Format(Res.AmazonS3.LogDeletedFile_1P, info.FullName));
			}

			conn.RemoveObject(GetBucket(ref keyDir), keyDir);
		}

		#endregion

		#region Validation Logic

		/// <summary>
		/// Checks literal settings in stages, each running only if the previous passed. A
		/// non-variable Local must be a non-empty old key for RenameRemoteFile, or else a
		/// connection accepted by ValidateConnection with the two type names. The S3 connection
		/// must validate against AmazonS3CredentialConnectionManager, and a literal Remote must be
		/// non-empty.
		/// </summary>
		private bool ValidateTask()
		{
			bool ret = true;

			if (UsesLocal() &&
				!IsLocalVariable)
			{
				if (Action == ActionTypes.RenameRemoteFile)
				{
					if (string.IsNullOrEmpty(Local))
					{
						ret = false;
						taskHelper.FireError(Res.AmazonS3.OldNameInvalid);
					}
				}
				else
				{
					ret = taskHelper.ValidateConnection(Local,
						typeof(System.String).FullName,
						typeof(ConnectionManagerFileMulti).FullName);
				}
			}

			if (ret)
			{
				if (!taskHelper.ValidateConnection(AmazonS3Connection,
					typeof(WelreRio.SqlServer.SSIS.AWS.AmazonS3CredentialConnectionManager).FullName))
				{
					ret = false;
				}
			}

			if (ret && 
				UsesRemote() &&
				!IsRemoteVariable)
			{
				ret = GetRemote(Remote);
			}

			return ret;
		}

		/// <summary>
		/// Only SendFile needs a content type, because it is sent with every uploaded object; other
		/// actions always pass.
		/// </summary>
		private bool ValidateTypes()
		{
			bool ret = false;

			if (Action == ActionTypes.SendFile &&
				string.IsNullOrEmpty(ContentType))
			{
				taskHelper.FireError(Res.AmazonS3.ContentTypeInvalid);
			}
			else
			{
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Checks variable settings. The local variable's value must have a non-empty string form,
		/// the remote variable name must be non-empty, and for GetRemoteFilesList the Result
		/// variable must resolve to a non-null object.
		/// </summary>
		private bool ValidateDiagram()
		{
			bool ret = true;

			if (UsesLocal() &&
				IsLocalVariable)
			{
				ret = !string.IsNullOrEmpty(taskHelper.GetVariable(Local, TypeCode.String, TypeCode.Object).ToString());

				if (!ret)
					taskHelper.FireError(Res.AmazonS3.LocalInvalid);
			}

			if (ret)
			{
				if (UsesRemote() &&
					IsRemoteVariable)
				{
					ret = GetRemote(Remote);
				}
			}

			if (ret &&
				UsesResult())
			{
				ret = (taskHelper.GetVariable(Result, TypeCode.Object) != null);
			}

			return ret;
		}

		/// <summary>
		/// Returns true when the given text is non-empty and fires RemoteInvalid otherwise. It
		/// reads no variable and contacts no service.
		/// </summary>
		private bool GetRemote(string remote)
		{
			bool ret = false;

			if (!string.IsNullOrEmpty(remote))
			{
				ret = true;
			}
			else
			{
				taskHelper.FireError(Res.AmazonS3.RemoteInvalid);
			}

			return ret;
		}

		private bool UsesLocal()
		{
			return Action == ActionTypes.SendFile ||
				Action == ActionTypes.ReceiveFile ||
				Action == ActionTypes.RenameRemoteFile;
		}

		/// <summary>
		/// CreateRemoteDir and RemoveRemoteDir are not listed, so validation skips Remote for them.
		/// An empty Remote then fails at run time in GetBucket with BucketInvalid.
		/// </summary>
		private bool UsesRemote()
		{
			return Action == ActionTypes.SendFile ||
				Action == ActionTypes.ReceiveFile ||
				Action == ActionTypes.RemoveRemoteFile ||
				Action == ActionTypes.RenameRemoteFile;
		}

		private bool UsesResult()
		{
			return Action == ActionTypes.GetRemoteFilesList;
		}

		#endregion

		#region Private

		private object GetRemote()
		{
			object remoteKey = null;

			if (IsRemoteVariable)
			{
				remoteKey = taskHelper.GetVariable(Remote, TypeCode.String, TypeCode.Object);

				if (remoteKey != null &&
					remoteKey is string &&
					!string.IsNullOrEmpty(Bucket))
				{
					remoteKey = Bucket + Path.AltDirectorySeparatorChar + remoteKey;
				}
			}
			else
			{
				remoteKey = Remote;
			}

			if (remoteKey == null)
				throw new Exception(Res.AmazonS3.RemoteInvalid);

			return remoteKey;
		}

		/// <summary>
		/// Expands a remote value into distinct objects sorted with string.CompareTo on FullName. A
		/// string is split at newlines, and each line is listed through GetListing with the
		/// wildcard, subfolder and filter settings. IFileInfo items in a collection are kept unless
		/// they are directories, and the filter does not apply to them. A lone IFileInfo is
		/// returned as is. Any other type throws RemoteInvalid.
		/// </summary>
		private IFileInfo[] GetRemoteFiles(IAmazonS3Connection conn, object remote, string filter)
		{
			IFileInfo[] files = null;

			if (remote is string)
				remote = remote.ToString().Split('\n');

			if (remote is IEnumerable)
			{
				Hashtable filesTable = new Hashtable();

				foreach (object obj in remote as IEnumerable)
				{
					if (obj is string)
					{
						foreach (IFileInfo info in ((IFtpClient)conn).GetListing(
							obj.ToString(),
							IsRemoteWildcard,
							false,
							IncludeSubfolders,
							filter))
						{
							filesTable[info.FullName] = info;
						}
					}
					else if (obj is IFileInfo)
					{
						IFileInfo info = (IFileInfo)obj;

						if (!info.IsDirectory)
							filesTable[info.FullName] = info;
					}
					else
					{
						throw new Exception(Res.AmazonS3.RemoteInvalid);
					}
				}

				// The Hashtable keyed by FullName drops objects matched by more than one line.
				files = new IFileInfo[filesTable.Count];
				filesTable.Values.CopyTo(files, 0);
				Array.Sort(files, delegate(IFileInfo a, IFileInfo b) { return a.FullName.CompareTo(b.FullName); });
			}
			else if (remote is IFileInfo)
			{
				files = new IFileInfo[1];
				files[0] = (IFileInfo)remote;
			}
			else
			{
				throw new Exception(Res.AmazonS3.RemoteInvalid);
			}

			return files;
		}

		/// <summary>
		/// Builds the upload key from the remote value. For file streams it lists the remote path,
		/// and an empty file-name part, several matches or a single directory match make the remote
		/// value a folder that gets the local file name appended. Remote "data/in/" with a.csv
		/// gives "data/in/a.csv", while other streams keep the remote name, such as b.csv in
		/// "data/in/b.csv".
		/// </summary>
		private void PutS3Object(IAmazonS3Connection conn, Stream stream)
		{
			string remoteFullName = GetRemote().ToString();
			string remoteFileName = Path.GetFileName(remoteFullName);
			string remoteDirName = Path.GetDirectoryName(remoteFullName);

			if (stream is FileStream)
			{
				IFileInfo[] files = ((IFtpClient)conn).GetListing(remoteFullName, false, true);

				if (string.IsNullOrEmpty(remoteFileName) ||
					files.Length > 1 ||
					files.Length == 1 && files[0].IsDirectory)
				{
					remoteFileName = Path.GetFileName((stream as FileStream).Name);
					remoteDirName = remoteFullName;
				}
			}

			string key = Utils.GetAltDirectoryPath(Path.Combine(remoteDirName, remoteFileName));

			conn.SendObject(GetBucket(ref key), key, stream, ContentType, ACL[(int)accessPolicy]);
		}

		/// <summary>
		/// Opens the object and lets TaskHelper.SetupOutputStream set up the target from Local,
		/// with the delegate exposing the input stream. When a file results, both streams close in
		/// finally and its write time is set to the object's ModifiedTime.
		/// </summary>
		private void GetS3Object(IAmazonS3Connection conn, IFileInfo info)
		{
			string key = info.FullName;
			Stream inStream = (Stream)conn.GetObject(GetBucket(ref key), key);

			// Get the output stream
			FileInfoStream outStream = taskHelper.SetupOutputStream(
				Local, IsLocalVariable, delegate { return inStream; });

			// If no file created ignore as file exists
			string outFile = outStream.FullName;
			if (!String.IsNullOrEmpty(outFile))
			{
				try
				{
					Utils.CopyStream(inStream, outStream);
				}
				finally
				{
					outStream.Close();
					inStream.Close();
				}

				File.SetLastWriteTime(outFile, info.ModifiedTime);
			}
		}

		/// <summary>
		/// Splits both keys first, so each must contain a slash. The destination is removed with
		/// any error ignored, then the source is copied and removed only after the copy returns, so
		/// a failed copy leaves the source in place.
		/// </summary>
		private void MoveObject(IAmazonS3Connection conn, string oldKey, string newKey)
		{
			string destinationBucket = GetBucket(ref newKey);
			string sourceBucket = GetBucket(ref oldKey);

			try { conn.RemoveObject(destinationBucket, newKey); }
			catch { }
			conn.CopyObject(sourceBucket, oldKey, destinationBucket, newKey);

			conn.RemoveObject(sourceBucket, oldKey);
		}

		/// <summary>
		/// Passes Filter to GetFleeParameterValue unless it names a variable, in which case the
		/// variable's value is the filter. An empty Filter always takes the first path.
		/// </summary>
		private string GetFilter()
		{
			if (!IsFilterVariable || string.IsNullOrEmpty(Filter))
				return taskHelper.GetFleeParameterValue(Filter);
			else
				return taskHelper.GetVariable(Filter);
		}

		/// <summary>
		/// Splits at the first '/' and leaves the remainder in key: "photos/trips/a.jpg" gives
		/// bucket "photos" and key "trips/a.jpg", while "photos/" gives an empty key. A key with no
		/// '/' throws BucketInvalid, and backslashes never split.
		/// </summary>
		private string GetBucket(ref string key)
		{
			string bucket = String.Empty;

			int slash = key.IndexOf(Path.AltDirectorySeparatorChar);
			if (slash == -1)
				throw new Exception(Res.AmazonS3.BucketInvalid);

			bucket = key.Substring(0, slash);
			key = key.Substring(slash + 1);

			return bucket;
		}

		#endregion

		#region Nested

		/// <summary>
		/// Order must match the ACL array, which is indexed by these values. Names are persisted
		/// through ToString and Enum.Parse, so renaming a member stops saved tasks from loading.
		/// </summary>
		public enum ACLTypes
		{
			privateACL,
			publicReadACL,
			publicReadWriteACL,
			authReadACL
		};

		/// <summary>
		/// Persisted by name in SaveToXML and parsed back with Enum.Parse, so renaming a member
		/// breaks loading of saved tasks.
		/// </summary>
		public enum ActionTypes
		{
			SendFile,
			ReceiveFile,
			RemoveRemoteFile,
			GetRemoteFilesList,
			RenameRemoteFile,
			CreateRemoteDir,
			RemoveRemoteDir
		}

		#endregion
	}
}

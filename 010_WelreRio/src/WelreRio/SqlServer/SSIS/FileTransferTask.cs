/*
 * Runs one remote file operation per execution, such as send, receive, create or remove a
 * directory, delete files, rename, or list files, as an SSIS task over a connection manager whose
 * native object yields an IFtpClient. Validate and Execute each call Init on the shared TaskHelper
 * first and Release it in a finally block; every variable read, log entry and error goes through
 * that helper in between. Execute picks the operation from Action through _ExecuteAction. Remote
 * targets can be a newline-separated string, a file info object, or an enumerable of either.
 * _GetRemoteListing turns all of these into one sorted, de-duplicated listing. Settings are saved
 * as attributes of a FileTransferData XML element.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;
using System.Web.Services.Protocols;
using Rebex.Net;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The task's settings are held in plain fields behind properties. Connection and, in some
	/// modes, Local store connection IDs, and their getters turn those IDs back into names through
	/// the Connections collection captured in InitializeTask.
	/// </summary>
	[Guid("3ECA32AB-6BC7-4AE6-AA2B-3AE17B7E6741")]
	[DtsTask
	(
		DisplayName = "File Transfer Task",
		IconResource = "FileTransfer.Icon.ico",
		TaskContact = "File Transfer Task; Example Software Co; SSIS+; © 2006-2018 Example Software Co; All Rights Reserved; http://www.vendor.example/;",
		TaskType = "DTS90",
		UITypeName = "WelreRio.SqlServer.SSIS.FileTransferTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	public class FileTransferTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		// Constants
		internal static class Consts
		{
			/// <summary>
			/// Connection manager types accepted for the remote Connection in _ValidateConnections;
			/// any other type fails validation.
			/// </summary>
			public static string[] SupportedConnections = new string[]
			{
				"SSH",
				"FTPS",
				"SHAREPOINT",
				"REST"
			};
		}

		// Enums
		public enum ActionTypes
		{
			/// <summary>
			/// SaveToXML writes Action by member name and LoadFromXML reads it back with
			/// Enum.Parse. Renaming a member would therefore stop saved packages from loading; the
			/// numeric values are not persisted.
			/// </summary>
			SendFiles = 0,
			ReceiveFiles,
			CreateRemoteDir,
			RemoveRemoteDir,
			RemoveRemoteFiles,
			RenameRemoteFile,
			GetRemoteFilesList
		}

		// Constructor
		public FileTransferTask()
		{
			// These defaults apply only to a newly created task. LoadFromXML sets
			// ExtendedRemoteFileInfo and NoFilesFail to false when their attributes are absent, so
			// a loaded package can differ from a fresh one.
			m_bFireAgain = true;
			m_connection = string.Empty;
			m_stopOnFail = true;
			m_local = string.Empty;
			m_remote = string.Empty;
			m_result = string.Empty;
			m_extendedFileInfo = true;		
			m_isRemoteWildcard = true;
			m_noFilesFail = true;
			m_filter = string.Empty;
			// Local directory separators are replaced with this value wherever remote paths are
			// built. On Windows the default is '/', so "out\daily" becomes "out/daily".
			m_remotePathSeparator = System.IO.Path.AltDirectorySeparatorChar.ToString();

			// Task helper
			m_helper = new TaskHelper(Res.FileTransfer.Task);
		}

		// Initialization
		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			// Kept so the Connection and Local properties can map between names and IDs even
			// outside Validate and Execute.
			m_connections = connections;
			
			base.InitializeTask
			(
				connections,
				variableDispenser,
				events,
				log,
				eventInfos,
				logEntryInfos,
				refTracker
			);

			// Registers the task's custom log entry so messages written through m_helper.WriteLog
			// can be enabled in package logging.
			logEntryInfos.Add(Res.FileTransfer.Task, Res.FileTransfer.LogEntryDesc, Microsoft.SqlServer.Dts.Runtime.DTSLogEntryFrequency.Consistent);
		}

		// Validation
		public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
		{
			DTSExecResult result = base.Validate(connections, variableDispenser, events, log);
			// Reset so the first progress event of this validation can be fired.
			m_bFireAgain = true; 

			try
			{
				// Must run before the validation helpers, because they read variables and fire
				// errors through m_helper.
				m_helper.Init(connections, variableDispenser, events, log);

				// The || short-circuits, so variables are not checked once the connection checks
				// have failed.
				if (!_ValidateConnections() || !_ValidateVariables())
					result = DTSExecResult.Failure;
			}
			catch (Tamir.SharpSsh.java.Exception ex)
			{
				// Exceptions from the SSH library are reported through their Java-style toString()
				// instead of Message.
				m_helper.FireErrorWithArgs(-1073548540, ex.toString());
				result = DTSExecResult.Failure;
			}
			catch (System.Exception ex)
			{
				m_helper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}

			finally
			{
				m_helper.Release();
			}

			return result;
		}

		// Execution
		public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);
			m_bFireAgain = true; 

			IFtpClient ftpClient = null;

			try
			{
				m_helper.Init(connections, variableDispenser, events, log);

				// Connection returns the connection manager's name, which indexes the package's
				// Connections.
				ConnectionManager connectionMgr = connections[Connection];
				object nativeConnection = connectionMgr.AcquireConnection(null);

				if (nativeConnection == null)
				{
					m_helper.FireErrorWithArgs(-1073548526, Connection);
					return DTSExecResult.Failure;
				}

				m_helper.WriteLog(Res.FileTransfer.AttemptingToConnectToServer);

				try
				{
					// The connection manager's native object is expected to expose a public
					// parameterless instance Connect method that returns the client. InvokeMember
					// wraps anything Connect throws in a TargetInvocationException. The catch
					// below rethrows the inner exception so the outer handlers can classify it by
					// its real type.
					ftpClient = (IFtpClient)nativeConnection.GetType().InvokeMember("Connect", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, nativeConnection, new object[] { });
				}
				catch (System.Exception ex)
				{
					throw ex.InnerException;
				}

				// Only one action runs, so this count ends at 0 or 1 and becomes ExecutionValue.
				m_numSuccessOperations = 0;

				// With one step out of one, the progress reported below is 1*100/1 = 100 percent.
				int progressPercent = 1;

				m_helper.WriteLog(string.Format(Res.FileTransfer.ExecutingAction_1P, Action.ToString()));

				if (_ExecuteAction(ftpClient))
					m_numSuccessOperations++;
				else
				{
					// _ExecuteAction has already fired an error. Stopping returns Failure at once;
					// otherwise a warning is added and the run still ends with Success.
					if (StopOnFailure)
						return DTSExecResult.Failure;
                    else
                        // Action failed, but StopOnFailure = false
						m_helper.ErrorSupport.FireWarningWithArgs(-2147350248, Action.ToString());
				}

				// Fire events
				if (events != null)
				{
					// Firing progress
					if (m_bFireAgain)
					{	
						// Cleared before the call because FireProgress sets it through its ref
						// parameter to tell whether the host wants further progress events.
						m_bFireAgain = false;
						events.FireProgress(Res.FileTransfer.ActionComplete, progressPercent*100/1, 0, 1, null, ref m_bFireAgain);
					}

					// Firing cancel
					if(events.FireQueryCancel() == true)
						return DTSExecResult.Canceled;
				}

				result = DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				result = DTSExecResult.Failure;	
			}
			catch (Tamir.SharpSsh.java.Exception ex)
			{
				m_helper.FireErrorWithArgs(-1073548540, ex.toString());
				result = DTSExecResult.Failure;
			}
			catch (System.Exception ex)
			{
				m_helper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}

			finally
			{
				// Runs on every exit path, including the early Failure and Canceled returns, so
				// the client is disposed and the helper released.
				if (ftpClient != null)
					ftpClient.Dispose();

				m_helper.Release();
			}

			return result;
		}

		// Get Execution Value
		public override object ExecutionValue
		{
			// 1 when the action succeeded during the last Execute, 0 otherwise.
			get	{return m_numSuccessOperations;}
		}

		// Persistence
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// The element name must be exactly FileTransferData. The older attribute names
			// FtpConnection and NoRemoteFilesFail are still accepted in place of Connection and
			// NoFilesFail.
			if (rootElement == null)
				throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);

			if (rootElement.Name != "FileTransferData")
				throw new Exception(Res.FileTransfer.InvalidDataNode);

			if (rootElement.HasAttribute("FtpConnection", string.Empty))
				Connection = rootElement.GetAttribute("FtpConnection", string.Empty);
			else
				Connection = rootElement.GetAttribute("Connection", string.Empty);

			// These attributes are required. A missing one yields an empty string, which
			// Convert.ToBoolean and Enum.Parse reject with an exception. Action and
			// IsLocalVariable are assigned before Local because the Local setter reads both to
			// decide how to store the value.
			StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
			Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));
			IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute("IsLocalVariable", string.Empty));
			Local = rootElement.GetAttribute("Local", string.Empty);
			IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteVariable", string.Empty));
			Remote = rootElement.GetAttribute("Remote", string.Empty);
			OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));

			if (rootElement.HasAttribute("Result", string.Empty))
				Result = rootElement.GetAttribute("Result", string.Empty);

			if (rootElement.HasAttribute("ExtendedRemoteFileInfo", string.Empty))
				ExtendedRemoteFileInfo = Convert.ToBoolean(rootElement.GetAttribute("ExtendedRemoteFileInfo", string.Empty));
			else
				ExtendedRemoteFileInfo = false;
			
			if (rootElement.HasAttribute("IsRemoteWildcard", string.Empty))
				IsRemoteWildcard = Convert.ToBoolean(rootElement.GetAttribute("IsRemoteWildcard", string.Empty));

			// The new attribute name wins over the legacy one; when neither is present the flag is
			// false.
			if (rootElement.HasAttribute("NoFilesFail", string.Empty))
				NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute("NoFilesFail", string.Empty));
			else if (rootElement.HasAttribute("NoRemoteFilesFail", string.Empty))
				NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute("NoRemoteFilesFail", string.Empty));
            else
				NoFilesFail = false;
				
			if (rootElement.HasAttribute("IncludeSubfolders", string.Empty))
				IncludeSubfolders = Convert.ToBoolean(rootElement.GetAttribute("IncludeSubfolders", string.Empty));

			if (rootElement.HasAttribute("IsFilterVariable", string.Empty))
				IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute("IsFilterVariable", string.Empty));

			if (rootElement.HasAttribute("Filter", string.Empty))
				Filter = rootElement.GetAttribute("Filter", string.Empty);

			if (rootElement.HasAttribute("RemotePathSeparator", string.Empty))
				RemotePathSeparator = rootElement.GetAttribute("RemotePathSeparator", string.Empty);
		}

		/// <summary>
		/// Every attribute is written each time, using the new names, so a package saved here
		/// always loads through the non-legacy branches. Connection and Local are written from
		/// their raw fields rather than from the name-returning getters.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			if (doc == null)
				throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);

			XmlElement taskElement = doc.CreateElement(null, "FileTransferData", null);
			doc.AppendChild(taskElement);

			taskElement.SetAttribute("Connection", null, m_connection);
			taskElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
			taskElement.SetAttribute("Action", null, Action.ToString());
			taskElement.SetAttribute("IsLocalVariable", null, IsLocalVariable.ToString());
			taskElement.SetAttribute("Local", null, m_local);
			taskElement.SetAttribute("IsRemoteVariable", null, IsRemoteVariable.ToString());
			taskElement.SetAttribute("Remote", null, Remote);
			taskElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
			taskElement.SetAttribute("Result", null, Result);
			taskElement.SetAttribute("ExtendedRemoteFileInfo", null, ExtendedRemoteFileInfo.ToString());
			taskElement.SetAttribute("IsRemoteWildcard", null, IsRemoteWildcard.ToString());
			taskElement.SetAttribute("NoFilesFail", null, NoFilesFail.ToString());
			taskElement.SetAttribute("IncludeSubfolders", null, IncludeSubfolders.ToString());
			taskElement.SetAttribute("IsFilterVariable", null, IsFilterVariable.ToString());
			taskElement.SetAttribute("Filter", null, Filter);
			taskElement.SetAttribute("RemotePathSeparator", null, RemotePathSeparator);
			
		}

		// Break point
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			// The breakpoint and suspend members below only forward to m_helper, which keeps that
			// state.
			m_helper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get {return m_helper.DebugMode;}
			set {m_helper.DebugMode = value;}
		}

		public void ResumeExecution()
		{
			m_helper.ResumeExecution();
		}

		// Suspend
		public void SuspendExecution()
		{			
			m_helper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get {return m_helper.SuspendRequired;}
			set {m_helper.SuspendRequired = value;}
		}

		#region Properties
		public string Connection
		{
			// The getter converts the stored ID to a name, and the setter stores the ID for the
			// name it receives.
			get {return GetConnectionName(m_connections, m_connection);}
			set {m_connection = GetConnectionID(m_connections, value);}
		}

		public bool StopOnFailure
		{
			get {return m_stopOnFail;}
			set {m_stopOnFail = value;}
		}

		public ActionTypes Action
		{
			get {return m_action;}
			set {m_action = value;}
		}

		public bool IsLocalVariable
		{
			get {return m_isLocalVariable;}
			set {m_isLocalVariable = value;}
		}
		
		public string Local
		{
			// The value means different things by mode. When IsLocalVariable is set it is a
			// variable name, and for RenameRemoteFile it is the literal old remote name; both are
			// stored unchanged. Otherwise it is a connection manager name stored as its ID. The
			// setter checks the flags at assignment time, so set IsLocalVariable and Action first.
			get {return IsLocalVariable || Action == ActionTypes.RenameRemoteFile ? m_local : GetConnectionName(m_connections, m_local);}
			set {m_local = IsLocalVariable || Action == ActionTypes.RenameRemoteFile ? value : GetConnectionID(m_connections, value);}
		}
		
		public bool IsRemoteVariable
		{
			get {return m_isRemoteVariable;}
			set {m_isRemoteVariable = value;}
		}	
		
		public string Remote
		{
			// Holds remote path specs, several of which may be separated by '\n', or a variable
			// name when IsRemoteVariable is set.
			get {return m_remote;}
			set {m_remote = value;}
		}
		
		public bool OverwriteExisting
		{
			get {return m_overwriteExisting; }
			set {m_overwriteExisting = value; }
		}

		public string Result
		{
			// Name of the variable that GetRemoteFilesList writes its listing into.
			get {return m_result; }
			set {m_result = value; }
		}

		public bool ExtendedRemoteFileInfo
		{
			// When true the listing is stored as IFileInfo[]; otherwise it is a newline-joined
			// string of full names.
			get {return m_extendedFileInfo; }
			set {m_extendedFileInfo = value; }
		}

		public bool IsRemoteWildcard
		{
			get {return m_isRemoteWildcard;}
			set {m_isRemoteWildcard = value;}
		}

		/// <summary>
		/// Alias that reads and writes NoFilesFail.
		/// </summary>
		[Obsolete("Deprecated. Use NoFilesFail property instead.")]
		public bool NoRemoteFilesFail
		{
			get {return NoFilesFail;}
			set {NoFilesFail = value;}
		}

		public bool IncludeSubfolders
		{
			get {return m_includeSubfolders;}
			set {m_includeSubfolders = value;}
		}

		public bool IsFilterVariable
		{
			get {return m_isFilterVariable;}
			set {m_isFilterVariable = value;}
		}

		public string Filter
		{
			get {return m_filter;}
			set {m_filter = value;}
		}

		public string RemotePathSeparator
		{
			get {return m_remotePathSeparator;}
			set {m_remotePathSeparator = value;}
		}

		/// <summary>
		/// When true, a send, receive, delete or rename that matches no files fires an error and
		/// fails.
		/// </summary>
		public bool NoFilesFail
		{
			get {return m_noFilesFail;}
			set {m_noFilesFail = value;}
		}

		#endregion

		#region Validstion
		/// <summary>
		/// Local is checked only when the action uses it and it names a connection manager.
		/// SendFiles accepts FILE or FLATFILE managers, and ReceiveFiles needs a folder-usage file
		/// connection; RenameRemoteFile needs no check because Local is then a literal name. A
		/// literal Remote is validated last.
		/// </summary>
		private bool _ValidateConnections()
		{
			bool bResult = true;

			if(_NeedsLocal() && !IsLocalVariable)
			{
				if (Action == ActionTypes.SendFiles)
					bResult = m_helper.ValidateConnection(Local, new string[2] { "FILE", "FLATFILE" });
				else if (Action == ActionTypes.ReceiveFiles)
					bResult = m_helper.ValidateFileUsageType(Local, DTSFileConnectionUsageType.FolderExists);
			}

			if (bResult && !m_helper.ValidateConnection(Connection, Consts.SupportedConnections))
				bResult = false;

			if (bResult && !IsRemoteVariable)
				bResult = _ValidateRemote(Remote);

			return bResult;
		}

		/// <summary>
		/// These are the same checks for values held in variables. The local variable must render
		/// as a non-empty string, a remote variable holding a string goes through _ValidateRemote,
		/// and the Result variable must resolve to a non-null value when listing.
		/// </summary>
		private bool _ValidateVariables()
		{
			bool bResult = true;

			if(_NeedsLocal() && IsLocalVariable)
			{
				string local = m_helper.GetVariable(Local, TypeCode.String, TypeCode.Object).ToString();
				bResult = !string.IsNullOrEmpty(local);
				if (!bResult)
					m_helper.FireError(Res.FileTransfer.LocalInvalid);
			}

			if (bResult && IsRemoteVariable)
			{
				object remote = m_helper.GetVariable(Remote, TypeCode.String, TypeCode.Object);
				if (remote is string)
					bResult = _ValidateRemote((string)remote);
				else if (remote == null)
					m_helper.FireError(Res.FileTransfer.RemoteInvalid);
			}

			if (bResult && _NeedsResult())
			{
				object result = m_helper.GetVariable(Result, TypeCode.String, TypeCode.Object);
				bResult = result != null;
			}

			return bResult;
		}

		/// <summary>
		/// An empty remote is allowed only for SendFiles and GetRemoteFilesList. For SendFiles, an
		/// empty remote skips changing the working directory and each file is uploaded under its
		/// bare name.
		/// </summary>
		private bool _ValidateRemote(string remote)
		{
			bool result = false;
			ActionTypes action = Action;

			if (string.IsNullOrEmpty(remote)
				&& (action == ActionTypes.ReceiveFiles
					|| action == ActionTypes.CreateRemoteDir
					|| action == ActionTypes.RemoveRemoteDir
					|| action == ActionTypes.RemoveRemoteFiles
					|| action == ActionTypes.RenameRemoteFile))
			{
				m_helper.FireError(-1073573522);
			}
			else
				result = true;

			return result;
		}
		#endregion

		#region Execution
		/// <summary>
		/// Converts every exception into a false return, firing an error for all types except
		/// ApplicationException, whose error was raised where it was thrown. The success log line
		/// is written only when the action returned normally.
		/// </summary>
		private bool _ExecuteAction(IFtpClient ftpClient)
		{
            bool result = true;

            try
            {
                switch (Action)
                {
                    case ActionTypes.SendFiles:
                        _ExecuteSend(ftpClient);
                        break;
                    case ActionTypes.ReceiveFiles:
                        _ExecuteReceive(ftpClient);
                        break;
                    case ActionTypes.CreateRemoteDir:
                        _ExecuteCreateRemoteDir(ftpClient);
                        break;
                    case ActionTypes.RemoveRemoteDir:
                        _ExecuteRemoveRemoteDir(ftpClient);
                        break;
                    case ActionTypes.RemoveRemoteFiles:
                        _ExecuteRemoveRemoteFiles(ftpClient);
                        break;
                    case ActionTypes.RenameRemoteFile:
                        _ExecuteRenameRemoteFiles(ftpClient);
                        break;
                    case ActionTypes.GetRemoteFilesList:
                        _ExecuteGetRemoteFilesList(ftpClient);
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
                m_helper.WriteLog(string.Format(Res.FileTransfer.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                result = false;
            }
            catch (SftpException ex)
            {
                result = false;
                m_helper.FireErrorWithArgs(-1073548540, ex.Message);
            }
            catch (Tamir.SharpSsh.java.Exception ex)
            {
                result = false;
                m_helper.FireErrorWithArgs(-1073548540, ex.toString());
            }
            catch (System.Exception ex)
            {
                result = false;
                m_helper.FireErrorWithArgs(-1073548540, ex.ToString());
            }
            
            return result;
		}

		private void _ExecuteSend(IFtpClient ftpClient)
		{
			// The helper is first asked for Local as a stream, for example a variable holding one.
			// If it returns a stream, that single stream is sent to Remote and closed, and no
			// file-spec handling runs.
			Stream stream = m_helper.LoadStream(Local, IsLocalVariable);
			if (stream != null)
			{
				try
				{
					_ExecuteSendStream(ftpClient, stream);
				}
				finally
				{
					stream.Close();
				}
				return;
			}
			string local = IsLocalVariable ? m_helper.GetVariable(Local) : m_helper.GetConnectionFile(Local);
			if (string.IsNullOrEmpty(local))
				throw new Exception(Res.FileTransfer.LocalInvalid);

			// The remote value becomes the working directory, so each file below is uploaded under
			// its bare name.
			string remote = _GetRemote().ToString();
			if(!string.IsNullOrEmpty(remote))
				ftpClient.SetWorkingDirectory(remote.Replace(Path.DirectorySeparatorChar.ToString(), RemotePathSeparator));
			m_helper.WriteLog(string.Format(Res.FileTransfer.LogSetRemoteFolder_1P, remote));

			// The filter is read from a variable only when IsFilterVariable is set and Filter
			// names one; otherwise the literal filter is used.
			string filter = IsFilterVariable && !string.IsNullOrEmpty(Filter) ? m_helper.GetVariable(Filter) : Filter;

			string[] localFiles = Utils.GetFilesForSpec(local, false, filter);
			if (localFiles.Length == 0)
			{
				if (NoFilesFail)
				{
					m_helper.FireErrorWithArgs(IsLocalVariable ? -1073573508 : -1073573509, Local);
					throw new ApplicationException();
				}
			}
			else
			{
				foreach(string localFile in localFiles)
				{
					string file = System.IO.Path.GetFileName(localFile);
					// This path is used only for setting the timestamp. For remote "out" and local
					// file "C:\data\a.csv", it becomes "out/a.csv".
					string filepath = Path.Combine(remote, file).Replace(Path.DirectorySeparatorChar.ToString(), RemotePathSeparator);

					long pct = ftpClient.SendFile(localFile, file, OverwriteExisting);
					try
					{
						// Copying the timestamp is best-effort: any failure is swallowed so the
						// upload still counts as done.
						DateTime lastModifiedTime = File.GetLastWriteTime(localFile).ToUniversalTime();
						ftpClient.SetFileTime(filepath, lastModifiedTime);
					}
					catch (Exception) {}

					m_helper.WriteLog(string.Format(Res.FileTransfer.LogSentFile_2P, localFile, pct));
				}
			}
		}

		private void _ExecuteReceive(IFtpClient ftpClient)
		{
			// Directories are excluded from this listing. An empty result is only an error when
			// NoFilesFail is set.
			IFileInfo[] ftpFiles = _GetRemoteListing(ftpClient, false);
			if (ftpFiles.Length == 0)
			{
				if (NoFilesFail)
				{
					m_helper.FireErrorWithArgs(-1073573501, Remote);
					throw new ApplicationException();
				}
				return;
			}

			// A single remote file received into a variable that does not already hold a string is
			// handed over as a stream. If the helper does not take the stream, the normal file
			// download below runs instead.
			if (ftpFiles.Length == 1 && !ftpFiles[0].IsDirectory && IsLocalVariable)
			{
				object local = m_helper.GetVariable(Local, TypeCode.String, TypeCode.Object);
				if (!(local is string))
				{
					if (_ExecuteReceiveStream(ftpClient, ftpFiles[0]))
						return;
				}
			}

			// These are the remote spec folders, split on '\n', which let GetLocalFile place each
			// file relative to the spec that matched it. A remote that is not a string, such as
			// file info objects from a variable, gives no folders.
			string[] remoteFolders = _GetRemote() is string ? _GetRemote().ToString().Replace(Path.DirectorySeparatorChar.ToString(), RemotePathSeparator).Split('\n') : new string[0];
			string localRoot = IsLocalVariable ? m_helper.GetVariable(Local) : m_helper.GetConnectionFile(Local);

			foreach (IFileInfo ftpFile in ftpFiles)
			{
				string localFile = Utils.GetLocalFile(remoteFolders, RemotePathSeparator, ftpFile.FullName, localRoot);
				// Overwrite is forced to true when the local file does not exist. With
				// OverwriteExisting false, a missing file is still downloaded and an existing one
				// is passed false.
				long pct = ftpClient.ReceiveFile(ftpFile.FullName, localFile, OverwriteExisting || !File.Exists(localFile));

				// Gives the local copy the remote file's modification time.
				File.SetLastWriteTime(localFile, ftpFile.ModifiedTime);

				m_helper.WriteLog(string.Format(Res.FileTransfer.LogReceivedFile_2P, ftpFile.FullName, pct));
			}
		}

		private void _ExecuteCreateRemoteDir(IFtpClient ftpClient)
		{
			// The path is passed unchanged, without separator replacement, and a missing remote
			// throws in _GetRemote.
			string remote = _GetRemote().ToString();
			ftpClient.CreateDirectory(remote);
		}

		private void _ExecuteRemoveRemoteDir(IFtpClient ftpClient)
		{
			string remote = _GetRemote().ToString();
			ftpClient.DeleteDirectory(remote);
		}

		private void _ExecuteRemoveRemoteFiles(IFtpClient ftpClient)
		{
			// Only files are listed, so matching directories are never deleted here.
			IFileInfo[] remoteFiles = _GetRemoteListing(ftpClient, false);

			if (remoteFiles.Length == 0 && NoFilesFail)
			{
				m_helper.FireErrorWithArgs(-1073573501, Remote);
				throw new ApplicationException();
			}

			foreach (IFileInfo remoteFile in remoteFiles)
			{
				ftpClient.DeleteFile(remoteFile.FullName);
				m_helper.WriteLog(string.Format(Res.FileTransfer.LogDeletedFile_1P, remoteFile.FullName));
			}
		}

		private void _ExecuteRenameRemoteFiles(IFtpClient ftpClient)
		{
			// The old name is either the literal Local value or the variable's value, which may be
			// a string or an IFileInfo; only a null value is rejected here.
			object oldName = IsLocalVariable ? m_helper.GetVariable(Local, TypeCode.String, TypeCode.Object) : Local;
			if (oldName == null)
				throw new Exception(Res.FileTransfer.OldNameInvalid);

			string newName = IsRemoteVariable ? m_helper.GetVariable(Remote) : Remote;
			if (string.IsNullOrEmpty(newName))
				throw new Exception(Res.FileTransfer.NewNameInvalid);

			// If the new name is not an existing remote directory, this is a single rename to that
			// name, and an old name of any other type is rejected. Otherwise every match of the
			// old name is moved into the directory under its own name.
			if (!ftpClient.IsDirectory(newName))
			{
				if (oldName is string)
				{
					_ExecuteRenameRemoteFile(ftpClient, (string)oldName, newName);
					return;
				}
				else if (oldName is IFileInfo)
				{
					_ExecuteRenameRemoteFile(ftpClient, ((IFileInfo)oldName).FullName, newName);
					return;
				}
				else
					throw new Exception(Res.FileTransfer.OldNameInvalid);
			}

			IFileInfo[] listing = _GetRemoteListing(ftpClient, oldName, false);

			if (listing.Length == 0 && NoFilesFail)
			{
				m_helper.FireErrorWithArgs(-1073573501, oldName);
				throw new ApplicationException();
			}

			foreach (IFileInfo info in listing)
			{
				// For example, a listing entry "in/a.txt" whose Name is "a.txt" is renamed to
				// "archive/a.txt" when newName is "archive".
				_ExecuteRenameRemoteFile(
					ftpClient,
					info.FullName,
					Path.Combine(newName, info.Name).Replace(Path.DirectorySeparatorChar.ToString(), RemotePathSeparator));
			}
		}

		private void _ExecuteRenameRemoteFile(IFtpClient ftpClient, string oldFile, string newFile)
		{
			// With overwrite on, the target is deleted first, and errors such as the target not
			// existing are ignored.
			if (OverwriteExisting)
				try
				{
					ftpClient.DeleteFile(newFile);
				}
				catch {}

			bool remoteExists = false;
			try
			{
				// A listing that fails is treated as "target does not exist"; a target that still
				// exists stops the rename with an error.
				remoteExists = ftpClient.GetListing(newFile, false, false).Length > 0;
			}
			catch {}

			if (remoteExists)
				throw new Exception(string.Format(Res.FileTransfer.FileExists_1P, newFile));

			ftpClient.RenameFile(oldFile, newFile);
		}

		/// <summary>
		/// The listing includes directories. With ExtendedRemoteFileInfo off, entries "/a.txt" and
		/// "/b.txt" are stored as "/a.txt\n/b.txt".
		/// </summary>
		private void _ExecuteGetRemoteFilesList(IFtpClient ftpClient)
		{
			if (string.IsNullOrEmpty(Result))
				throw new Exception(Res.FileTransfer.ResultInvalid);

			// Fetch listing
			IFileInfo[] listing = _GetRemoteListing(ftpClient, true);

			ArrayList arr = new ArrayList();
			foreach (IFileInfo info in listing)
			{
				// Use extended information
				if (ExtendedRemoteFileInfo)
					arr.Add(info);
				else
					arr.Add(info.FullName);
			}

			object a = null;
			if (ExtendedRemoteFileInfo)
				a = arr.ToArray(typeof(IFileInfo));
			else
				a = string.Join("\n", (string[])arr.ToArray(typeof(string)));

			// The variable is obtained locked for writing and unlocked in finally, so the lock is
			// released even if the assignment throws.
			Variables vars = m_helper.GetVariable(Result, true);
			try
			{
				vars[Result].Value = a; 
			}
			finally
			{
				vars.Unlock();
			}
		}

		/// <summary>
		/// These actions are the ones that read Local, whether as a file connection, a variable or
		/// an old name.
		/// </summary>
		private bool _NeedsLocal()
		{
			return Action == ActionTypes.SendFiles 
				|| Action == ActionTypes.ReceiveFiles 
				|| Action == ActionTypes.RenameRemoteFile;
		}

		private bool _NeedsResult()
		{
			return Action == ActionTypes.GetRemoteFilesList;
		}

		/// <summary>
		/// The variable is read again on every call. Its value may be a string or any object, such
		/// as IFileInfo or a collection; only null is rejected.
		/// </summary>
		private object _GetRemote()
		{
			object remote = IsRemoteVariable ? m_helper.GetVariable(Remote, TypeCode.String, TypeCode.Object) : Remote;
			if (remote == null)
				throw new Exception(Res.FileTransfer.RemoteInvalid);

			return remote;
		}

		/// <summary>
		/// For a stream that is not a file, the remote value is the target file path:
		/// "out/data.csv" gives folder "out" and name "data.csv", stamped with the current UTC
		/// time. For a FileStream, the remote value is the folder, and the name and write time come
		/// from the local file.
		/// </summary>
		private void _ExecuteSendStream(IFtpClient ftpClient, Stream stream)
		{
			string remote = _GetRemote().ToString();
			string file = Path.GetFileName(remote);
			DateTime lastModifiedTime = DateTime.Now.ToUniversalTime();
			string remoteFolder = Path.GetDirectoryName(remote);

			FileStream fileStream = stream as FileStream;
			if (fileStream != null)
			{
				file = Path.GetFileName(((FileStream)stream).Name);
				lastModifiedTime = File.GetLastWriteTime(fileStream.Name).ToUniversalTime();
				remoteFolder = remote;
			}

			string filepath = file;
			if (!string.IsNullOrEmpty(remoteFolder))
			{
				try
				{
					// If the working directory cannot be set, the upload falls back to a full
					// remote path built from the folder and the file name.
					ftpClient.SetWorkingDirectory(remoteFolder.Replace(Path.DirectorySeparatorChar.ToString(), RemotePathSeparator));
				}
				catch
				{
					filepath = Path.Combine(remoteFolder, file).Replace(Path.DirectorySeparatorChar.ToString(), RemotePathSeparator);
				}
			}

			long pct = ftpClient.SendStream(stream, filepath, OverwriteExisting);

			try
			{
				ftpClient.SetFileTime(filepath, lastModifiedTime);
			}
			catch (Exception) {}

			m_helper.WriteLog(string.Format(Res.FileTransfer.LogSentFile_2P, filepath, pct));
		}

		/// <summary>
		/// The helper is given a wrapper with no inner stream. If it hands that wrapper back, the
		/// remote download stream is plugged into it and true is returned. Any other stream is
		/// closed and false makes the caller download to a file instead.
		/// </summary>
		private bool _ExecuteReceiveStream(IFtpClient ftpClient, IFileInfo remoteFile)
		{
			bool isNew = false;
			bool bFire = false;
			Stream stream = m_helper.StoreStream(Local, IsLocalVariable, out bFire, new StreamWrapper(null));
			if (stream != null)
			{
				StreamWrapper wrapper = stream as StreamWrapper;
				if (wrapper != null)
				{
					isNew = true;
					wrapper.Wrapped = ftpClient.ReceiveStream(remoteFile.FullName);
				}
				else
					stream.Close();
			}
			return isNew;
		}

		private IFileInfo[] _GetRemoteListing(IFtpClient ftpClient, bool includeDir)
		{
			// Uses the current Remote value as the spec.
			return _GetRemoteListing(ftpClient, _GetRemote(), includeDir);
		}

		private IFileInfo[] _GetRemoteListing(IFtpClient ftpClient, object remote, bool includeDir)
		{
			IFileInfo[] remoteFiles = null;

			// A string is split into specs first. Without this it would match IEnumerable below
			// and be walked character by character.
			if(remote is string)
				remote = remote.ToString().Split('\n');

			if (remote is IEnumerable)
			{
				Hashtable listings = new Hashtable();

				string filter = IsFilterVariable && !string.IsNullOrEmpty(Filter) ? m_helper.GetVariable(Filter) : Filter;

				foreach (object remoteSpec in (IEnumerable)remote)
				{
					if (remoteSpec is string)
					{
						IFileInfo[] directory = ftpClient.GetListing(
							remoteSpec.ToString(),
							IsRemoteWildcard,
							includeDir,
							IncludeSubfolders,
							filter);

						foreach (IFileInfo fileInfo in directory)
							listings[fileInfo.FullName] = fileInfo;
					}
					else if (remoteSpec is IFileInfo)
					{
						IFileInfo dirInfo = (IFileInfo)remoteSpec;
						// Directory entries supplied directly are kept only when directories were
						// requested.
						if (!dirInfo.IsDirectory || includeDir)
							listings[dirInfo.FullName] = remoteSpec;
					}
					else
						throw new Exception(Res.FileTransfer.RemoteInvalid);
				}

				remoteFiles = new IFileInfo[listings.Count];
				listings.Values.CopyTo(remoteFiles, 0);
				// Sorted by FullName with string.CompareTo, so actions process files in that order
				// whatever the spec order.
				Array.Sort(remoteFiles,
					delegate(IFileInfo i1, IFileInfo i2) 
					{return i1.FullName.CompareTo(i2.FullName);});
			}
			else if (remote is IFileInfo)
			{
				// A lone IFileInfo is returned as is, even when it is a directory.
				remoteFiles = new IFileInfo[1];
				remoteFiles[0] = (IFileInfo)remote;
			}
			else
				throw new Exception(Res.FileTransfer.RemoteInvalid);

			return remoteFiles;
		}
		#endregion

		#region Inner Classes

		/// <summary>
		/// Every member forwards to the inner stream, so Wrapped must be assigned before anything
		/// else uses the wrapper.
		/// </summary>
		private class StreamWrapper : Stream
		{
			private Stream m_stream;

			public StreamWrapper(Stream stream)
			{
				m_stream = stream;
			}

			public Stream Wrapped
			{
				get { return m_stream; }
				set { m_stream = value; }
			}

			public override void Close()
			{
				m_stream.Close();
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				return m_stream.Read(buffer, offset, count);
			}

			public override bool CanSeek
			{
				get { return m_stream.CanSeek; }
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				return m_stream.Seek(offset, origin);
			}

			public override bool CanRead
			{
				get { return m_stream.CanRead; }
			}

			public override bool CanWrite
			{
				get { return m_stream.CanWrite; }
			}

			public override long Length
			{
				get { return m_stream.Length; }
			}

			public override long Position
			{
				get { return m_stream.Position; }
				set { m_stream.Position = value; }
			}

			public override void Flush()
			{
				m_stream.Flush();
			}

			public override void SetLength(long value)
			{
				m_stream.SetLength(value);
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				m_stream.Write(buffer, offset, count);
			}
		}
		#endregion
		
		// Private vars
		private Connections			m_connections;
		private TaskHelper			m_helper;
		/// <summary>
		/// Shared between runs and passed by reference to FireProgress; it is reset at the start of
		/// Validate and Execute.
		/// </summary>
		private bool				m_bFireAgain;
		private int					m_numSuccessOperations;
		/// <summary>
		/// Holds a connection ID, not a name; see Connection.
		/// </summary>
		private string				m_connection;
		private bool				m_stopOnFail;
		private ActionTypes			m_action;		
		private bool				m_isLocalVariable;
		/// <summary>
		/// Holds a connection ID, a variable name or a literal old name, depending on
		/// IsLocalVariable and Action.
		/// </summary>
		private string				m_local;
		private bool				m_isRemoteVariable;
		private string				m_remote;
		private bool				m_overwriteExisting;
		private string				m_result;
		private bool				m_extendedFileInfo;
		private bool				m_isRemoteWildcard;
		private bool				m_noFilesFail;
		private bool				m_includeSubfolders;
		private bool				m_isFilterVariable;
		private string				m_filter;
		private string				m_remotePathSeparator;
	}
}

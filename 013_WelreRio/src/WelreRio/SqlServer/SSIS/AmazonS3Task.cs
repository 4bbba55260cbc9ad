/*
 * Runs one configured Amazon S3 operation per SSIS execution: uploading, downloading, deleting,
 * listing or renaming objects, or creating or removing a folder. Validate and Execute each bind
 * the shared TaskHelper with Init and release it in a finally block. Execute calls ExecuteAction
 * once, which acquires the S3 connection manager and hands it to the method for the current
 * Action. Remote paths are strings whose first segment before '/' names the bucket, and
 * ExtractBucket splits it off just before each connection call. Settings round-trip through
 * LoadFromXML and SaveToXML as attributes of one root element.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using ML = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Xml;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace WelreRio.SqlServer.SSIS
{
	[
	 DtsTask
	 (
		 DisplayName = "Amazon S3 Task DEPRECATED",
         IconResource = "AmazonS3.Icon.ico",
		 TaskType = "DTS100",
		 TaskContact = "Amazon S3 Task; Example Vendor; SSIS+; © 2006-2025 Example Vendor; All Rights Reserved; http://www.vendor.example/;",
		 LocalizationType = typeof(AmazonS3Task),
		 UITypeName = "WelreRio.SqlServer.SSIS.AmazonS3TaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
	[EditorBrowsable(state: EditorBrowsableState.Never)]
	[Guid("44FD8409-2E89-4B02-BDB0-1D8704A28B93")]
	public class AmazonS3Task : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		/// <summary>
		/// Indexed by (int)AccessPolicy, so the entries must stay in the same order as the ACLTypes
		/// members, one entry per member.
		/// </summary>
		internal static string[] ACL = new[] { af.S.A.bme(-516198603), af.S.A.bme(-516198621), af.S.A.bme(-516198443), af.S.A.bme(-516198403) };

		/// <summary>
		/// Reset to true at the start of Validate and Execute; passed by ref to FireProgress, which
		/// may set it again.
		/// </summary>
		private bool fireAgain = true;
		/// <summary>
		/// Captured in InitializeTask; the Local and AmazonS3Connection accessors need it to
		/// translate between connection names and IDs.
		/// </summary>
		private Connections taskConnections;
		private TaskHelper helper;
		/// <summary>
		/// Set to 0 at the start of Execute and raised once when the action succeeds, so
		/// ExecutionValue reports 0 or 1.
		/// </summary>
		private int executedCount;
		private ActionTypes action;
		private bool stopOnFailure = true;
		/// <summary>
		/// Holds a connection ID when Local names a connection manager; otherwise it holds literal
		/// text or a variable name (see the Local property).
		/// </summary>
		private string local = string.Empty;
		private bool isLocalVariable;
		private string contentType = af.S.A.bme(-516198850);
		private ACLTypes accessPolicy;
		/// <summary>
		/// Stores the connection ID; the AmazonS3Connection property exposes the name.
		/// </summary>
		private string amazonS3Connection = string.Empty;
		/// <summary>
		/// Assigned only in LoadFromXML. For a literal Remote it is folded into Remote on load; for
		/// a variable Remote, GetRemote prefixes it at run time.
		/// </summary>
		private string bucket = string.Empty;
		private bool isRemoteVariable;
		private string remote = string.Empty;
		private string resultName = string.Empty;
		private bool extendedRemoteFileInfo = true;
		private bool isRemoteWildcard = true;
		/// <summary>
		/// When true, an empty set of matching files is an error rather than a silent no-op.
		/// </summary>
		private bool noFilesFail = true;
		private bool includeSubfolders;
		private bool isFilterVariable;
		private string filter = string.Empty;
		public AmazonS3Task()
		{
			helper = new TaskHelper(Res.AmazonS3.Task);
		}
		/// <summary>
		/// Stores the connections before calling the base so that the name/ID property accessors
		/// work from this point on, then registers the task's log entry.
		/// </summary>
		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			taskConnections = connections;
			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
			helper.TrackInitialize();
			logEntryInfos.Add(Res.AmazonS3.Task, Res.AmazonS3.LogEntryDesc, DTSLogEntryFrequency.Consistent);
		}

		/// <summary>
		/// The three checks are chained with ||, so they stop at the first failure; only that first
		/// problem's error is fired during one validation pass.
		/// </summary>
		public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log)
		{
			DTSExecResult result = base.Validate(connections, variableDispenser, events, log);
			fireAgain = true;
			try
			{
				helper.Init(connections, variableDispenser, events, log, false);
				if (!ValidateConnections() || !ValidateVariables() || !ValidateContentType())
				{
					result = DTSExecResult.Failure;
				}
			}
			catch (Exception ex)
			{
				helper.FireErrorWithArgs(-1073548540, new object[] { ex.Message });
				result = DTSExecResult.Failure;
			}
			finally
			{
				// Pairs with helper.Init above and runs on every path, including after an
				// exception.
				helper.Release();
			}
			return result;
		}

		/// <summary>
		/// Returns Failure only when the action fails with StopOnFailure set, or when an exception
		/// escapes. With StopOnFailure cleared, a failed action fires ActionExecuteFailed but still
		/// ends in Success.
		/// </summary>
		public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);
			fireAgain = true;
			try
			{
				helper.Init(connections, variableDispenser, events, log, true);
				// Reset on every run so that ExecutionValue reflects only this execution.
				executedCount = 0;
				helper.WriteLog(string.Format(Res.AmazonS3.ExecutingAction_1P, Action.ToString()));
				int remaining;
				// Runs exactly once. Afterwards remaining is 0, so the progress below reports 100 * (1 -
				// 0) / 1 = 100.
				for (remaining = 1; remaining > 0; remaining--)
				{
					if (ExecuteAction())
					{
						executedCount++;
						continue;
					}
					// Returning here still runs the finally block, so the helper is released.
					if (StopOnFailure)
					{
						return DTSExecResult.Failure;
					}
					helper.FireError(Res.AmazonS3.ActionExecuteFailed);
				}
				if (events != null)
				{
					if (fireAgain)
					{
						// Cleared before the call because FireProgress receives it by ref; the
						// event consumer decides whether further progress events are wanted.
						fireAgain = false;
						events.FireProgress(Res.AmazonS3.ActionComplete, 100 * (1 - remaining) / 1, 0, 1, null, ref fireAgain);
					}
					// Cancellation is queried only after the action has run, so a cancel can turn
					// a completed action into a Canceled result.
					if (events.FireQueryCancel())
					{
						return DTSExecResult.Canceled;
					}
				}
				result = DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				result = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				helper.FireErrorWithArgs(-1073548540, new object[] { ex.Message });
				result = DTSExecResult.Failure;
			}
			finally
			{
				helper.Release();
			}
			return result;
		}
		/// <summary>
		/// Turns every failure into a false return instead of an exception. The connection is
		/// acquired and connected on each call before dispatch. Exceptions other than
		/// ApplicationException are reported through FireErrorWithArgs.
		/// </summary>
		private bool ExecuteAction()
		{
			bool result = true;
			try
			{
				IAmazonS3Connection amazonS3Connection = (IAmazonS3Connection)helper.GetConnectionManager(AmazonS3Connection).AcquireConnection(null);
				amazonS3Connection.Connect();
				switch (Action)
				{
					case ActionTypes.SendFile:
						SendFiles(amazonS3Connection);
						break;
					case ActionTypes.ReceiveFile:
						ReceiveFiles(amazonS3Connection);
						break;
					case ActionTypes.RemoveRemoteFile:
						RemoveRemoteFiles(amazonS3Connection);
						break;
					case ActionTypes.GetRemoteFilesList:
						GetRemoteFilesList(amazonS3Connection);
						break;
					case ActionTypes.RenameRemoteFile:
						RenameRemoteFiles(amazonS3Connection);
						break;
					case ActionTypes.CreateRemoteDir:
						CreateRemoteDir(amazonS3Connection);
						break;
					case ActionTypes.RemoveRemoteDir:
						RemoveRemoteDir(amazonS3Connection);
						break;
					default:
						// An unrecognised Action value lands in the generic catch below and makes
						// ExecuteAction return false.
						throw new Exception(af.S.A.bme(-516202162));
				}
				helper.WriteLog(string.Format(Res.AmazonS3.LogExecutedAction_1P, Action.ToString()));
			}
			catch (ApplicationException)
			{
				result = false;
			}
			catch (Exception ex)
			{
				result = false;
				helper.FireErrorWithArgs(-1073548540, new object[] { ex.Message });
			}
			return result;
		}

		/// <summary>
		/// Handles two cases. If helper.LoadStream yields a stream, that single stream is uploaded
		/// through SendStream and closed afterwards. Otherwise the local spec is expanded to files
		/// with the filter, checked against the existing remote objects, and each file is uploaded
		/// in turn.
		/// </summary>
		private void SendFiles(IAmazonS3Connection connection)
		{
			Stream stream = helper.LoadStream(Local, IsLocalVariable);
			if (stream != null)
			{
				try
				{
					SendStream(connection, stream);
					return;
				}
				finally
				{
					stream.Close();
				}
			}
			// The spec comes either from the variable's value or from the file of the named
			// connection manager.
			string localSpec = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);
			if (string.IsNullOrEmpty(localSpec))
			{
				throw new Exception(Res.AmazonS3.LocalInvalid);
			}
			string remoteFolder = GetRemote().ToString();
			string[] filesForSpec = Utils.GetFilesForSpec(localSpec, false, GetFilter());
			if (filesForSpec.Length == 0)
			{
				if (NoFilesFail)
				{
					throw new Exception(Res.AmazonS3.LocalInvalid);
				}
				return;
			}
			else
			{
				// Keyed by remote FullName. The duplicate check runs inside the loop, so files
				// uploaded before a collision stay on the server when the exception aborts the
				// remaining uploads.
				Hashtable hashtable = new Hashtable();
				foreach (IFileInfo fileInfo in GetRemoteFiles(connection, remoteFolder, string.Empty))
				{
					hashtable[fileInfo.FullName] = fileInfo;
				}
				foreach (string localFile in filesForSpec)
				{
					string name = Path.GetFileName(localFile);
					// Example: remoteFolder "bk/in" and local "C:\data\a.csv" give the file name
					// "a.csv", combined and normalised by Utils.GetAltDirectoryPath before being
					// compared with the listing's FullName values.
					string remotePath = Utils.GetAltDirectoryPath(Path.Combine(remoteFolder, name));
					if (hashtable.Contains(remotePath))
					{
						throw new Exception(string.Format(Res.Common.DuplicateFound_1P, remotePath));
					}
					// Reuses the outer stream variable; the using block disposes each file before
					// the next one is opened.
					using (stream = File.OpenRead(localFile))
					{
						// The duplicate check above used the full path; ExtractBucket now rewrites
						// remotePath to the key after the bucket, e.g. "bk/in/a.csv" becomes
						// bucket "bk" and key "in/a.csv".
						connection.SendObject(ExtractBucket(ref remotePath), remotePath, stream, ContentType, ACL[(int)AccessPolicy]);
					}
					helper.WriteLog(string.Format(Res.AmazonS3.LogSentFile_1P, localFile));
				}
				return;
			}
		}

		/// <summary>
		/// Lists the remote matches, then either streams a single object into a variable or writes
		/// every match to a local file.
		/// </summary>
		private void ReceiveFiles(IAmazonS3Connection connection)
		{
			IFileInfo[] remoteFiles = GetRemoteFiles(connection, GetRemote(), GetFilter());
			if (remoteFiles.Length == 0)
			{
				if (NoFilesFail)
				{
					throw new Exception(Res.AmazonS3.RemoteInvalid);
				}
				return;
			}
			else
			{
				string localPath = helper.GetVariable(Local, new TypeCode[]
				{
					TypeCode.String,
					TypeCode.Object
				}) as string;
				// The as-cast yields null when the variable holds no string, for example an object
				// or nothing. In that case a lone non-directory match is delivered through
				// ReceiveToStream instead of a file path.
				if (remoteFiles.Length == 1 && !remoteFiles[0].IsDirectory && IsLocalVariable && localPath == null)
				{
					ReceiveToStream(connection, remoteFiles[0]);
					return;
				}
				// Only a string remote spec is split into lines for Utils.GetLocalFile; a
				// non-string remote, such as a collection, passes an empty array.
				string[] source = (GetRemote() is string) ? GetRemote().ToString().Split(new char[]
				{
					'\n'
				}) : new string[0];
				string basePath = IsLocalVariable ? helper.GetVariable(Local) : helper.GetConnectionFile(Local);
				foreach (IFileInfo fileInfo in remoteFiles)
				{
					string localFile = Utils.GetLocalFile(source, fileInfo.FullName, basePath);
					string remotePath = fileInfo.FullName;
					// The bucket is split off a copy of the path, so fileInfo.FullName keeps its
					// full form for logging.
					using (Stream stream = (Stream)connection.GetObject(ExtractBucket(ref remotePath), remotePath))
					{
						using (Stream fileStream = File.Create(localFile))
						{
							Utils.CopyStream(stream, fileStream);
						}
					}
					// Set after both streams are disposed, so that closing the written file does
					// not overwrite the timestamp taken from the remote object.
					File.SetLastWriteTime(localFile, fileInfo.ModifiedTime);
					helper.WriteLog(string.Format(Res.AmazonS3.LogReceivedFile_1P, fileInfo.FullName));
				}
				return;
			}
		}

		/// <summary>
		/// Deletes each match on its own. Objects already deleted stay deleted if a later
		/// RemoveObject throws.
		/// </summary>
		private void RemoveRemoteFiles(IAmazonS3Connection connection)
		{
			IFileInfo[] remoteFiles = GetRemoteFiles(connection, GetRemote(), GetFilter());
			// With NoFilesFail cleared, an empty listing falls through to a loop that does
			// nothing.
			if (remoteFiles.Length == 0 && NoFilesFail)
			{
				throw new Exception(Res.AmazonS3.RemoteInvalid);
			}
			foreach (IFileInfo fileInfo in remoteFiles)
			{
				string remotePath = fileInfo.FullName;
				connection.RemoveObject(ExtractBucket(ref remotePath), remotePath);
				helper.WriteLog(string.Format(Res.AmazonS3.LogDeletedFile_1P, fileInfo.FullName));
			}
		}
		/// <summary>
		/// Writes the listing into the Result variable, either as an EnumerableResult of IFileInfo
		/// or as one string of full names joined by a separator. The variable is taken with
		/// GetVariable(Result, true) and unlocked in finally even when the assignment throws.
		/// </summary>
		private void GetRemoteFilesList(IAmazonS3Connection connection)
		{
			if (string.IsNullOrEmpty(Result))
			{
				throw new Exception(Res.AmazonS3.ResultInvalid);
			}
			IFileInfo[] listing = ((IFtpClient)connection).GetListing(GetRemote().ToString(), IsRemoteWildcard, true, IncludeSubfolders, GetFilter());
			Variables variable = helper.GetVariable(Result, true);
			try
			{
				if (ExtendedRemoteFileInfo)
				{
					variable[Result].Value = new EnumerableResult(listing);
				}
				else
				{
					variable[Result].Value = string.Join(af.S.A.bme(-516164233), Array.ConvertAll<IFileInfo, string>(listing, (IFileInfo fi) => fi.FullName));
				}
			}
			finally
			{
				variable.Unlock();
			}
		}

		private void RenameRemoteFiles(IAmazonS3Connection connection)
		{
			// The old name comes from Local, either as literal text or from a variable whose value
			// may be a string or an object such as a listing.
			object variable = IsLocalVariable ? helper.GetVariable(Local, new TypeCode[]
			{
				TypeCode.String,
				TypeCode.Object
			}) : Local;
			if (variable == null)
			{
				throw new Exception(Res.AmazonS3.OldNameInvalid);
			}
			string target = IsRemoteVariable ? helper.GetVariable(Remote) : Remote;
			if (string.IsNullOrEmpty(target))
			{
				throw new Exception(Res.AmazonS3.NewNameInvalid);
			}
			// A target ending in '/' is treated as a folder, e.g. target "bk/archive/" and a match
			// named "a.txt" move to "bk/archive/a.txt". Any other target renames the single object
			// named by the old name.
			if (target.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				foreach (IFileInfo fileInfo in GetRemoteFiles(connection, variable, string.Empty))
				{
					string newName = Utils.GetAltDirectoryPath(Path.Combine(target, fileInfo.Name));
					RenameObject(connection, fileInfo.FullName, newName);
				}
				return;
			}
			RenameObject(connection, variable.ToString(), target);
		}

		/// <summary>
		/// Sends a null body with an empty content type to the remote path exactly as given; no
		/// trailing '/' is added here, unlike RemoveRemoteDir.
		/// </summary>
		private void CreateRemoteDir(IAmazonS3Connection connection)
		{
			string remotePath = GetRemote().ToString();
			connection.SendObject(ExtractBucket(ref remotePath), remotePath, null, string.Empty, ACL[(int)AccessPolicy]);
		}

		private void RemoveRemoteDir(IAmazonS3Connection connection)
		{
			string remoteFolder = GetRemote().ToString();
			// Example: "bk/logs" becomes "bk/logs/", so the listing targets the folder's contents
			// and the final RemoveObject targets key "logs/" in bucket "bk".
			if (!remoteFolder.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				remoteFolder += Path.AltDirectorySeparatorChar.ToString();
			}
			foreach (IFileInfo fileInfo in GetRemoteFiles(connection, remoteFolder, string.Empty))
			{
				string remotePath = fileInfo.FullName;
				connection.RemoveObject(ExtractBucket(ref remotePath), remotePath);
				helper.WriteLog(string.Format(Res.AmazonS3.LogDeletedFile_1P, fileInfo.FullName));
			}
			connection.RemoveObject(ExtractBucket(ref remoteFolder), remoteFolder);
		}
		/// <summary>
		/// Each stage runs only if the previous one passed. Local is checked only for actions that
		/// use it and only when it is not a variable; for rename it is a literal old name,
		/// otherwise a connection manager of one of two accepted kinds.
		/// </summary>
		private bool ValidateConnections()
		{
			bool valid = true;
			if (UsesLocal() && !IsLocalVariable)
			{
				if (Action == ActionTypes.RenameRemoteFile)
				{
					if (string.IsNullOrEmpty(Local))
					{
						valid = false;
						helper.FireError(Res.AmazonS3.OldNameInvalid);
					}
				}
				else
				{
					valid = helper.ValidateConnection(Local, new[]
					{
						af.S.A.bme(-516202131),
						af.S.A.bme(-516202138)
					});
				}
			}
			if (valid && !helper.ValidateConnection(AmazonS3Connection, af.S.A.bme(-516202217)))
			{
				valid = false;
			}
			if (valid && UsesRemote() && !IsRemoteVariable)
			{
				valid = ValidateRemote(Remote);
			}
			return valid;
		}
		/// <summary>
		/// Only SendFile needs a content type; every other action passes regardless of its value.
		/// </summary>
		private bool ValidateContentType()
		{
			bool result = false;
			if (Action == ActionTypes.SendFile && string.IsNullOrEmpty(ContentType))
			{
				helper.FireError(Res.AmazonS3.ContentTypeInvalid);
			}
			else
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Checks the variable-backed settings. For Remote, only the variable name is checked, not
		/// its value. The Result variable must exist for GetRemoteFilesList.
		/// </summary>
		private bool ValidateVariables()
		{
			bool valid = true;
			if (UsesLocal() && IsLocalVariable)
			{
				valid = !string.IsNullOrEmpty(helper.GetVariable(Local, new TypeCode[]
				{
					TypeCode.String,
					TypeCode.Object
				}).ToString());
				if (!valid)
				{
					helper.FireError(Res.AmazonS3.LocalInvalid);
				}
			}
			if (valid && UsesRemote() && IsRemoteVariable)
			{
				valid = ValidateRemote(Remote);
			}
			if (valid && UsesResult())
			{
				valid = helper.GetVariable(Result, TypeCode.Object) != null;
			}
			return valid;
		}
		private bool ValidateRemote(string remotePath)
		{
			bool result = false;
			if (!string.IsNullOrEmpty(remotePath))
			{
				result = true;
			}
			else
			{
				helper.FireError(Res.AmazonS3.RemoteInvalid);
			}
			return result;
		}
		/// <summary>
		/// RenameRemoteFile counts as using Local because its old name is read from there.
		/// </summary>
		private bool UsesLocal()
		{
			return Action == ActionTypes.SendFile || Action == ActionTypes.ReceiveFile || Action == ActionTypes.RenameRemoteFile;
		}
		/// <summary>
		/// CreateRemoteDir and RemoveRemoteDir are not listed, so their Remote is not validated at
		/// design time. An empty literal then fails at run time in ExtractBucket with
		/// BucketInvalid.
		/// </summary>
		private bool UsesRemote()
		{
			return Action == ActionTypes.SendFile || Action == ActionTypes.ReceiveFile || Action == ActionTypes.RemoveRemoteFile || Action == ActionTypes.RenameRemoteFile;
		}
		private bool UsesResult()
		{
			return Action == ActionTypes.GetRemoteFilesList;
		}
		/// <summary>
		/// Resolves the remote spec to a string or an object from a variable. Only a string
		/// variable value gets the Bucket prefix, e.g. Bucket "bk" and value "in/a.txt" give
		/// "bk/in/a.txt". A literal Remote already had its bucket folded in by LoadFromXML.
		/// </summary>
		private object GetRemote()
		{
			object remote = null;
			if (IsRemoteVariable)
			{
				remote = helper.GetVariable(Remote, new TypeCode[]
				{
					TypeCode.String,
					TypeCode.Object
				});
				if (remote != null && remote is string && !string.IsNullOrEmpty(Bucket))
				{
					remote = Bucket + Path.AltDirectorySeparatorChar + remote.ToString();
				}
			}
			else
			{
				remote = Remote;
			}
			if (remote == null)
			{
				throw new Exception(Res.AmazonS3.RemoteInvalid);
			}
			return remote;
		}
		/// <summary>
		/// Accepts a newline-separated string, an enumerable of strings and IFileInfo items, or a
		/// single IFileInfo, and returns the matches de-duplicated by FullName and sorted.
		/// Directory entries are skipped only when they arrive as IFileInfo items; entries from a
		/// listing are kept.
		/// </summary>
		private IFileInfo[] GetRemoteFiles(IAmazonS3Connection connection, object remotePaths, string fileFilter)
		{
			IFileInfo[] files = null;
			// A string is itself IEnumerable of characters, so it must be split into a string
			// array first; otherwise the loop below would see chars and throw RemoteInvalid.
			if (remotePaths is string)
			{
				remotePaths = remotePaths.ToString().Split(new char[]
				{
					'\n'
				});
			}
			if (remotePaths is IEnumerable)
			{
				Hashtable hashtable = new Hashtable();
				foreach (object remotePath in ((IEnumerable)remotePaths))
				{
					if (remotePath is string)
					{
						IFtpClient ftpClient = (IFtpClient)(object)connection;
						foreach (IFileInfo current in ftpClient.GetListing(remotePath.ToString(), IsRemoteWildcard, false, IncludeSubfolders, fileFilter))
						{
							hashtable[current.FullName] = current;
						}
					}
					else if (remotePath is IFileInfo)
					{
						IFileInfo fileInfo = (IFileInfo)remotePath;
						if (!fileInfo.IsDirectory)
						{
							hashtable[fileInfo.FullName] = fileInfo;
						}
					}
					else
					{
						throw new Exception(Res.AmazonS3.RemoteInvalid);
					}
				}
				files = new IFileInfo[hashtable.Count];
				hashtable.Values.CopyTo(files, 0);
				// Sorted with string.CompareTo, which compares by the current culture rather than
				// ordinally.
				Array.Sort<IFileInfo>(files, ((IFileInfo left, IFileInfo right) => left.FullName.CompareTo(right.FullName)));
			}
			else if (remotePaths is IFileInfo)
			{
				files = new IFileInfo[]
				{
					(IFileInfo)remotePaths
				};
			}
			else
			{
				throw new Exception(Res.AmazonS3.RemoteInvalid);
			}
			return files;
		}
		/// <summary>
		/// Works out the object key for a single stream. For a FileStream whose remote target looks
		/// like a folder (no file name, several listing entries, or one directory entry), the local
		/// file's name is appended, e.g. "bk/in/" plus "a.csv" gives "bk/in/a.csv". Any other
		/// stream is stored under the remote path as given.
		/// </summary>
		private void SendStream(IAmazonS3Connection connection, Stream stream)
		{
			string remote = GetRemote().ToString();
			string fileName = Path.GetFileName(remote);
			string folder = Path.GetDirectoryName(remote);
			if (stream is FileStream)
			{
				IFileInfo[] listing = ((IFtpClient)connection).GetListing(remote, false, true);
				if (string.IsNullOrEmpty(fileName) || listing.Length > 1 || (listing.Length == 1 && listing[0].IsDirectory))
				{
					fileName = Path.GetFileName(((FileStream)stream).Name);
					folder = remote;
				}
			}
			string remotePath = Utils.GetAltDirectoryPath(Path.Combine(folder, fileName));
			connection.SendObject(ExtractBucket(ref remotePath), remotePath, stream, ContentType, ACL[(int)AccessPolicy]);
		}
		/// <summary>
		/// helper.SetupOutputStream receives a delegate that returns the downloaded stream.
		/// Copying, closing and setting the timestamp happen only when the returned stream reports
		/// a non-empty FullName.
		/// </summary>
		private void ReceiveToStream(IAmazonS3Connection connection, IFileInfo remoteFile)
		{
			string remotePath = remoteFile.FullName;
			Stream inStream = (Stream)connection.GetObject(ExtractBucket(ref remotePath), remotePath);
			FileInfoStream fileInfoStream = helper.SetupOutputStream(Local, IsLocalVariable, delegate
			{
				return inStream;
			});
			string fullName = fileInfoStream.FullName;
			if (!string.IsNullOrEmpty(fullName))
			{
				try
				{
					Utils.CopyStream(inStream, fileInfoStream);
				}
				finally
				{
					fileInfoStream.Close();
					inStream.Close();
				}
				// Applied after both streams are closed, so the remote ModifiedTime is not
				// replaced by the close.
				File.SetLastWriteTime(fullName, remoteFile.ModifiedTime);
			}
		}
		/// <summary>
		/// Implemented as delete destination, copy, delete source; the buckets may differ. Any
		/// error from removing an existing destination is swallowed, so a missing destination does
		/// not stop the rename. A failure in CopyObject leaves the source in place.
		/// </summary>
		private void RenameObject(IAmazonS3Connection connection, string oldName, string newName)
		{
			string newBucket = ExtractBucket(ref newName);
			string oldBucket = ExtractBucket(ref oldName);
			try
			{
				connection.RemoveObject(newBucket, newName);
			}
			catch
			{
			}
			connection.CopyObject(oldBucket, oldName, newBucket, newName);
			connection.RemoveObject(oldBucket, oldName);
		}
		/// <summary>
		/// A filter variable is used only when the flag is set and a name is given; otherwise the
		/// Filter text goes through helper.GetFleeParameterValue.
		/// </summary>
		private string GetFilter()
		{
			if (IsFilterVariable && !string.IsNullOrEmpty(Filter))
			{
				return helper.GetVariable(Filter);
			}
			return helper.GetFleeParameterValue(Filter);
		}
		/// <summary>
		/// Splits at the first '/', e.g. "bk/dir/a.txt" returns "bk" and leaves path as
		/// "dir/a.txt"; "bk/" gives "bk" and an empty key. A path without '/' throws BucketInvalid.
		/// </summary>
		private string ExtractBucket(ref string path)
		{
			string result = string.Empty;
			int separatorIndex = path.IndexOf(Path.AltDirectorySeparatorChar);
			if (separatorIndex == -1)
			{
				throw new Exception(Res.AmazonS3.BucketInvalid);
			}
			result = path.Substring(0, separatorIndex);
			path = path.Substring(separatorIndex + 1);
			return result;
		}
		public override object ExecutionValue
		{
			get
			{
				return executedCount;
			}
		}
		/// <summary>
		/// Attributes that are missing fall back to defaults that differ from the field
		/// initialisers: ExtendedRemoteFileInfo false, IsRemoteWildcard false, IncludeSubfolders
		/// true. NoFilesFail keeps its current value when neither of its two attributes is present.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			helper.LoadFromXml(rootElement, af.S.A.bme(-516198428));
			if (rootElement.HasAttribute(af.S.A.bme(-516198519), string.Empty))
			{
				StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516198519), string.Empty));
			}
			// Action and IsLocalVariable must be assigned before Local, because the Local setter
			// uses both to decide whether to store raw text or a connection ID.
			Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute(af.S.A.bme(-516198467), string.Empty));
			IsLocalVariable = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516198488), string.Empty));
			Local = rootElement.GetAttribute(af.S.A.bme(-516202402), string.Empty);
			ContentType = rootElement.GetAttribute(af.S.A.bme(-516172119), string.Empty);
			AccessPolicy = (ACLTypes)Enum.Parse(typeof(ACLTypes), rootElement.GetAttribute(af.S.A.bme(-516202422), string.Empty));
			AmazonS3Connection = rootElement.GetAttribute(af.S.A.bme(-516202369), string.Empty);
			if (rootElement.HasAttribute(af.S.A.bme(-516202394), string.Empty))
			{
				bucket = rootElement.GetAttribute(af.S.A.bme(-516202394), string.Empty);
			}
			IsRemoteVariable = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202475), string.Empty));
			Remote = rootElement.GetAttribute(af.S.A.bme(-516202438), string.Empty);
			// Example: Bucket "bk" and a literal Remote "in/a.txt" become Remote "bk/in/a.txt",
			// and the bucket is cleared. A variable Remote keeps the bucket, which GetRemote
			// applies at run time.
			if (!IsRemoteVariable && !string.IsNullOrEmpty(Bucket))
			{
				Remote = Bucket + Path.AltDirectorySeparatorChar + Remote;
				bucket = string.Empty;
			}
			Result = rootElement.GetAttribute(af.S.A.bme(-516202455), string.Empty);
			if (rootElement.HasAttribute(af.S.A.bme(-516202460), string.Empty))
			{
				ExtendedRemoteFileInfo = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202460), string.Empty));
			}
			else
			{
				ExtendedRemoteFileInfo = false;
			}
			if (rootElement.HasAttribute(af.S.A.bme(-516202301), string.Empty))
			{
				IsRemoteWildcard = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202301), string.Empty));
			}
			else
			{
				IsRemoteWildcard = false;
			}
			if (rootElement.HasAttribute(af.S.A.bme(-516202264), string.Empty))
			{
				NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202264), string.Empty));
			}
			else if (rootElement.HasAttribute(af.S.A.bme(-516202342), string.Empty))
			{
				NoFilesFail = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202342), string.Empty));
			}
			if (rootElement.HasAttribute(af.S.A.bme(-516202366), string.Empty))
			{
				IncludeSubfolders = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202366), string.Empty));
			}
			else
			{
				IncludeSubfolders = true;
			}
			// Filter is read only when the filter-flag attribute is present; otherwise both keep
			// their current values.
			if (rootElement.HasAttribute(af.S.A.bme(-516202326), string.Empty))
			{
				IsFilterVariable = Convert.ToBoolean(rootElement.GetAttribute(af.S.A.bme(-516202326), string.Empty));
				Filter = rootElement.GetAttribute(af.S.A.bme(-516202157), string.Empty);
			}
		}

		/// <summary>
		/// Writes the raw local and amazonS3Connection fields, which hold connection IDs rather
		/// than the names the getters return. Bucket is written only when non-empty.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement xmlElement = helper.CreateRootElement(doc, af.S.A.bme(-516198428));
			xmlElement.SetAttribute(af.S.A.bme(-516198519), null, StopOnFailure.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516198467), null, Action.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516198488), null, IsLocalVariable.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202402), null, local);
			xmlElement.SetAttribute(af.S.A.bme(-516172119), null, ContentType);
			xmlElement.SetAttribute(af.S.A.bme(-516202422), null, AccessPolicy.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202369), null, amazonS3Connection);
			if (!string.IsNullOrEmpty(Bucket))
			{
				xmlElement.SetAttribute(af.S.A.bme(-516202394), null, Bucket);
			}
			xmlElement.SetAttribute(af.S.A.bme(-516202475), null, IsRemoteVariable.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202438), null, Remote);
			xmlElement.SetAttribute(af.S.A.bme(-516202455), null, Result);
			xmlElement.SetAttribute(af.S.A.bme(-516202460), null, ExtendedRemoteFileInfo.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202301), null, IsRemoteWildcard.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202264), null, NoFilesFail.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202366), null, IncludeSubfolders.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202326), null, IsFilterVariable.ToString());
			xmlElement.SetAttribute(af.S.A.bme(-516202157), null, Filter);
		}

		/// <summary>
		/// Debugging and suspend support is delegated entirely to the helper.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			helper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get
			{
				return helper.DebugMode;
			}
			set
			{
				helper.DebugMode = value;
			}
		}

		public void ResumeExecution()
		{
			helper.ResumeExecution();
		}

		public void SuspendExecution()
		{
			helper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get
			{
				return helper.SuspendRequired;
			}
			set
			{
				helper.SuspendRequired = value;
			}
		}

		[Browsable(false)]
		public static string TaskDisplayName
		{
			get
			{
				return Res.AmazonS3.Task;
			}
		}

		[Browsable(false)]
		public static string TaskDescription
		{
			get
			{
				return Res.AmazonS3.TaskDescription;
			}
		}

		public bool StopOnFailure
		{
			get
			{
				return stopOnFailure;
			}
			set
			{
				stopOnFailure = value;
			}
		}

		public ActionTypes Action
		{
			get
			{
				return action;
			}
			set
			{
				action = value;
			}
		}

		public bool IsLocalVariable
		{
			get
			{
				return isLocalVariable;
			}
			set
			{
				isLocalVariable = value;
			}
		}
		/// <summary>
		/// Returns the connection manager's name when Local refers to a connection, and the raw
		/// text for variables and renames. Changing IsLocalVariable or Action afterwards does not
		/// convert a value that is already stored.
		/// </summary>
		public string Local
		{
			get
			{
				if (!IsLocalVariable && Action != ActionTypes.RenameRemoteFile)
				{
					return base.GetConnectionName(taskConnections, local);
				}
				return local;
			}
			set
			{
				local = ((IsLocalVariable || Action == ActionTypes.RenameRemoteFile) ? value : base.GetConnectionID(taskConnections, value));
			}
		}

		public string ContentType
		{
			get
			{
				return contentType;
			}
			set
			{
				contentType = value;
			}
		}

		public ACLTypes AccessPolicy
		{
			get
			{
				return accessPolicy;
			}
			set
			{
				accessPolicy = value;
			}
		}
		/// <summary>
		/// Exposes a name but stores the connection ID, so the stored value is unaffected by
		/// renaming the connection manager.
		/// </summary>
		public string AmazonS3Connection
		{
			get
			{
				return base.GetConnectionName(taskConnections, amazonS3Connection);
			}
			set
			{
				amazonS3Connection = base.GetConnectionID(taskConnections, value);
			}
		}
		/// <summary>
		/// The setter discards its value; only LoadFromXML assigns the backing field.
		/// </summary>
		[EditorBrowsable(state: EditorBrowsableState.Never)]
		public string Bucket
		{
			get
			{
				return bucket;
			}
			set
			{
			}
		}

		public bool IsRemoteVariable
		{
			get
			{
				return isRemoteVariable;
			}
			set
			{
				isRemoteVariable = value;
			}
		}

		public string Remote
		{
			get
			{
				return remote;
			}
			set
			{
				remote = value;
			}
		}

		public string Result
		{
			get
			{
				return resultName;
			}
			set
			{
				resultName = value;
			}
		}

		public bool ExtendedRemoteFileInfo
		{
			get
			{
				return extendedRemoteFileInfo;
			}
			set
			{
				extendedRemoteFileInfo = value;
			}
		}

		public bool IsRemoteWildcard
		{
			get
			{
				return isRemoteWildcard;
			}
			set
			{
				isRemoteWildcard = value;
			}
		}
		/// <summary>
		/// Alias that reads and writes NoFilesFail.
		/// </summary>
		[Obsolete("Deprecated. Use NoFilesFail property instead.")]
		public bool NoRemoteFilesFail
		{
			get
			{
				return NoFilesFail;
			}
			set
			{
				NoFilesFail = value;
			}
		}
		public bool IncludeSubfolders
		{
			get
			{
				return includeSubfolders;
			}
			set
			{
				includeSubfolders = value;
			}
		}
		public bool IsFilterVariable
		{
			get
			{
				return isFilterVariable;
			}
			set
			{
				isFilterVariable = value;
			}
		}
		public string Filter
		{
			get
			{
				return filter;
			}
			set
			{
				filter = value;
			}
		}
		public bool NoFilesFail
		{
			get
			{
				return noFilesFail;
			}
			set
			{
				noFilesFail = value;
			}
		}
		/// <summary>
		/// Member order fixes the index into the static ACL array; names are persisted with
		/// ToString and parsed back with Enum.Parse.
		/// </summary>
		public enum ACLTypes
		{
			privateACL,
			publicReadACL,
			publicReadWriteACL,
			authReadACL
		}
		/// <summary>
		/// Persisted by name through ToString and Enum.Parse, so renaming a member makes saved
		/// packages fail to load.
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
	}
}

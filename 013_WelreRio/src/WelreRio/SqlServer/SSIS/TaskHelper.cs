/*
 * Wraps the runtime services a custom SSIS task receives while running (connections, the variable
 * dispenser, component events and logging) and builds helpers on top of them for messages, XML
 * persistence, connection and variable checks, and input or output streams. Init stores these
 * services, starts usage timing, warns about an older designer version, loads licensee info,
 * blocks while a suspend is pending and checks the license. Release sends the timing and drops the
 * references, after which the event and log helpers return silently. Every variable lock taken
 * here is released in a finally block, and two manual-reset events coordinate suspend and resume.
 * TdUtils maps pipeline data types to column types and sizes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.ManagedMsg;

using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Diagnostics;
using System.Xml;

using Wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using System.Diagnostics.CodeAnalysis;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Used for look up of variables
	/// </summary>
	internal sealed class TaskHelper : IDisposable
	{
		// Creation names of the file connection managers.
		public const string CM_FILE = "FILE";
		public const string CM_FLATFILE = "FLATFILE";
		// File connections a task may write to (and read back from).
		public static readonly string[] FileWriteAndReadWriteValidationTypes = { CM_FILE, CM_FLATFILE };

		private string licenseProduct;
		private string componentName;
		private string versionDesigned;
		/// <summary>
		/// Signaled whenever the task is not executing, or is parked in SyncSuspendWhenRequested;
		/// SuspendExecution waits on it so a suspend request returns once execution is parked or
		/// finished.
		/// </summary>
		private ManualResetEvent eventExecutionCompleted = null;
		/// <summary>
		/// Reset while a suspend is pending; SyncSuspendWhenRequested blocks until it is signaled
		/// again.
		/// </summary>
		private ManualResetEvent eventExecutionResume = null;
		private BreakpointManager breakpointManager;
		/// <summary>
		/// Held as ints so Interlocked.Exchange can set them; any nonzero value means true.
		/// </summary>
		private int debugMode = 0;
		private int suspendRequired = 0;
		private Connections connections;
		private VariableDispenser variableDispenser;

		private IDTSComponentEvents events;
		private IDTSLogging log;
		private ErrorSupport errorSupport;

		/// <summary>
		/// Runs from Init to Release, and only when usage tracking is on.
		/// </summary>
		Stopwatch watchTelemetry = new Stopwatch();
		private bool isTrackUsage;

		/// <summary>
		/// Both events start signaled, so a SuspendExecution before Init returns at once;
		/// versionDesigned starts as the current version so a new task saved without loaded XML is
		/// stamped with it.
		/// </summary>
		public TaskHelper ( string licenseProduct )
		{
			this.licenseProduct = licenseProduct;
			this.versionDesigned = VersionIncompatibilityDetector.CurrentVersion;

			eventExecutionCompleted = new ManualResetEvent (true);	// signaled
			eventExecutionResume = new ManualResetEvent (true);	// signaled
		}


		#region Basic methods
		/// <summary>
		/// componentName is set first because errorSupport and every Fire method attach it to their
		/// messages. The completed event is reset before the suspend check, and the license check
		/// runs last and throws on failure, so Init then does not finish.
		/// </summary>
		public void Init ( Connections connections, VariableDispenser vd, IDTSComponentEvents events, IDTSLogging log, bool isTrackUsage)
		{
			this.componentName = Utils.GetTaskName ( vd );

			this.isTrackUsage = isTrackUsage;
			if (this.isTrackUsage)
			    watchTelemetry.Start();

			this.connections = connections;
			this.variableDispenser = vd;
			this.events = events;
			this.log = log;

			// errorSupport for Library Warnings etc
			if ( events != null )
				errorSupport = new ErrorSupport ( DtsConvert.GetExtendedInterface( events ),
					componentName, string.Empty, 0 );

			// Check if the assembly used to design the task is older than the current version
			VersionIncompatibilityDetector.WarnIfUsingOldVersion(this.versionDesigned, this.FireWarning);

			// load the license info
			Telemetry.LoadLicenseeInfo(DtsConvert.GetExtendedInterface(vd));

			// make sure execution is not suspended
			SetEvent ( eventExecutionCompleted, false );
			// If a suspend was requested before execution began, this blocks until ResumeExecution
			// signals the resume event.
			SyncSuspendWhenRequested ();

			// check for valid license
			DoLicenseCheck ( vd );
		}

		/// <summary>
		/// Stopping the stopwatch after sending makes the IsRunning check skip the telemetry on a
		/// second Release or Dispose. Signaling the completed event frees any SuspendExecution
		/// caller still waiting.
		/// </summary>
		public void Release ()
		{
		    if (this.isTrackUsage && watchTelemetry.IsRunning)
		    {
		        // track the used task
		        Telemetry.TrackEvent("Task used",
		            new Dictionary<string, string>() { { "taskLicenseProduct", licenseProduct } },
		            new Dictionary<string, double>() { { "taskExecutionSeconds", watchTelemetry.Elapsed.TotalSeconds } });
		        watchTelemetry.Stop();
		    }

		    this.log = null;
			this.events = null;
			this.variableDispenser = null;
			this.connections = null;
			SetEvent ( eventExecutionCompleted, true );	// For destruction
		}

		/// <summary>
		/// Track the usage of this Task
		/// </summary>
		public void TrackInitialize()
		{
		    // Sends only the product name with no metrics, and does not look at the isTrackUsage
		    // flag.
		    Telemetry.TrackEvent("Task execution started",
		          new Dictionary<string, string>() { { "taskLicenseProduct", licenseProduct } }, null);
		}
		#endregion

		#region IDisposable Members
		// To dispose of managed objects
		public void Dispose ()
		{
			// Only calls Release; the two events are not closed here.
			Release ();
		}
		#endregion

		#region Basic logging methods

		/// <summary>
		/// Logs a "User" entry whose start and end times are both the current time, with no data
		/// bytes; nothing happens when no log is attached.
		/// </summary>
		public void WriteLog ( string message )
		{
			if ( Log == null ) return;

			byte[] bytesEmpty = null;
			Log.Log ( "User", null, null, null, null, null, message,
				System.DateTime.Now, System.DateTime.Now, 0, ref bytesEmpty);
		}

		#region Fire Error variations
		/// <summary>
		/// Uses error code 0 and no help file; silent before Init and after Release.
		/// </summary>
		public void FireError ( string ErrorMessage )
		{
			if ( events == null ) return;

			events.FireError ( 0, componentName, ErrorMessage, string.Empty, 0 );
			return;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False positive here, ID is specified, args are not and shouldn't be null")]
		public void FireError ( string format, params object [] args )
		{
			// string.Format throws a FormatException if the format refers to more arguments than
			// were passed.
			FireError(string.Format(format, args));
		}

		/// <summary>
		/// The numeric id is resolved to text by ErrorSupport, which Init creates whenever events
		/// is non-null; the cancel flag it returns is ignored.
		/// </summary>
		public void FireError ( int ErrorMessage )
		{
			if ( events == null ) return;

				bool cancel;
				errorSupport.FireError ( ErrorMessage, out cancel );
		}

		public void FireErrorWithArgs ( int ErrorMessage, params object [] args )
		{
			if ( events == null ) return;
				bool cancel;
				errorSupport.FireErrorWithArgs ( ErrorMessage, out cancel, args);
		}

		#endregion

		#region Fire Info variations

		/// <summary>
		/// fireAgain is passed in as false and whatever the host writes back is ignored.
		/// </summary>
		public void FireInformation ( string msgText )
		{
			if ( events == null ) 
                return;

			bool fireAgain = false;
			events.FireInformation ( 0, componentName, msgText, string.Empty, 0, ref fireAgain );
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage ( "Microsoft.Design",
			"CA1062:Validate arguments of public methods", MessageId = "0",
			Justification = "False positive here, ID is specified, args are not and shouldn't be null" )]
		public void FireInformation ( string format, params object [] args )
		{
			FireInformation(string.Format(format, args));
		}

		#endregion

		#region Fire Warning variations
		public void FireWarning ( string Message )
		{
			if ( events == null ) return;

			events.FireWarning ( 0, componentName, Message, string.Empty, 0 );
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "False positive here, ID is specified, args are not and shouldn't be null")]
		public void FireWarning ( string format, params object [] args )
		{
			FireWarning(string.Format(format, args));
		}
		#endregion

		#endregion

		#region XML load & save
		/// <summary>
		/// The tag comparison is ordinal and case-sensitive; a null root gives an
		/// ArgumentException, a wrong tag a plain Exception.
		/// </summary>
		internal static void ValidateRootNode ( XmlElement root, string rootTag )
		{
			if ( root == null )
				throw new ArgumentException ( Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT );
			if ( root.Name != rootTag )
				throw new Exception(string.Format(Res.Common.InvalidDataNode_1P, rootTag));
		}

		/// <summary>
		/// A missing attribute leaves versionDesigned empty, so CreateRootElement later writes no
		/// CreatorVersion and Init passes an empty version to WarnIfUsingOldVersion.
		/// </summary>
		internal void LoadDesignedVersionFromXml ( XmlElement root )
		{
			if ( root.HasAttribute ( "CreatorVersion", string.Empty ) )
				versionDesigned = root.GetAttribute("CreatorVersion", string.Empty);
			else
				versionDesigned = string.Empty;
		}

		/// <summary>
		/// Validation runs first so a null root throws before HasAttribute is called on it.
		/// </summary>
		internal void LoadFromXml ( XmlElement rootElement, string rootTag )
		{
			ValidateRootNode ( rootElement, rootTag );
			LoadDesignedVersionFromXml ( rootElement );
		}

		/// <summary>
		/// The element has no namespace and is appended to the document itself, so the document
		/// must not already have a root element; XmlDocument rejects a second one.
		/// </summary>
		public XmlElement CreateRootElement ( XmlDocument doc, string rootTag )
		{
			if ( doc == null )
				throw new ArgumentException ( Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT );

			XmlElement root = doc.CreateElement ( null, rootTag, null );
			if ( ! string.IsNullOrWhiteSpace(versionDesigned) )
				root.SetAttribute ( "CreatorVersion", null, versionDesigned);
			doc.AppendChild ( root );

			return root;
		}
		#endregion

		#region Other helpers

		public bool ValidateConnection ( string connectionName, string connectionType )
		{
			return ValidateConnection(connectionName, new[] { connectionType }); 
		}

		/// <summary>
		/// An empty name fires InvalidConnection. Otherwise the connection's CreationName must
		/// equal one of the allowed types exactly. For example, a FLATFILE connection checked
		/// against {"FILE"} fires InvalidConnectionType listing FILE, while against
		/// {"FILE","FLATFILE"} it passes; a failure message would list them as FILE','FLATFILE.
		/// </summary>
		public bool ValidateConnection ( string connectionName, params string[] connectionTypes )
		{
			bool isValid = false;

			if ( !string.IsNullOrEmpty((connectionName)))
			{
				var connectionManager =  Connections[connectionName];
				// Check chosen connection is of an allowed type
				if ( Array.Exists(connectionTypes, ( s => connectionManager.CreationName == s ) ))
				{
					isValid = true;
				}
				else
				{
					FireError(Res.Common.InvalidConnectionType_2P, new object[] { connectionName, string.Join("','", connectionTypes).ToString(CultureInfo.InvariantCulture) });
				}
			}
			else
			{
				FireError(Res.Common.InvalidConnection);
			}

			return isValid;
		}

		public bool ValidateFileUsageType(string connectionName, DTSFileConnectionUsageType usageType)
		{
			return ValidateFileUsageType(connectionName, new [] { usageType });
		}

		/// <summary>
		/// Only FILE connections get past the first check, so a FLATFILE connection always fails
		/// here. The FileUsageType property is read as a value and parsed case-insensitively from
		/// its string form into the enum before it is compared.
		/// </summary>
		public bool ValidateFileUsageType(string connectionName, params DTSFileConnectionUsageType[] usageTypes)
		{
			bool isValid = false;
			if (ValidateConnection(connectionName, "FILE"))
			{
				// Validate appropriate file usage type
				var connectionManager = Connections[connectionName];
				var usageTypeValue = connectionManager.Properties["FileUsageType"].GetValue(connectionManager);
				var resultUsageType = (DTSFileConnectionUsageType)Enum.Parse(typeof(DTSFileConnectionUsageType), usageTypeValue.ToString(), true);

				if ( Array.Exists(usageTypes, ( s => resultUsageType == s ) ))
				{
					isValid = true;
				}
				else
				{
					string usageTypeString = string.Empty;
					foreach(DTSFileConnectionUsageType u in usageTypes)
					{
						if (usageTypeString.Length > 0) usageTypeString += "','";
						usageTypeString += u.ToString();
					}
					FireError(Res.Common.InvalidFileUsageType_2P, new object[] { connectionName, usageTypeString });
				}
			}

			return isValid;
		}

		/// <summary>
		/// For file connections AcquireConnection returns the path; a null result fires
		/// ConnectionFileNotExist. The method returns null both then and when the connection fails
		/// validation.
		/// </summary>
		public string GetConnectionFile(string connectionName)
		{
			string filePath = null;

			if (ValidateConnection(connectionName, new[] { "FILE", "FLATFILE"}))
			{
				// read appropriate connection
				var cm = GetConnectionManager(connectionName);
				var acq = cm.AcquireConnection(null);

				if (acq != null)
				{
					filePath = acq.ToString();
				}
				else
				{
					FireError(Res.Common.ConnectionFileNotExist_1P, connectionName);
				}
			}

			return filePath;
		}

		/// <summary>
		/// Gets the variable.
		/// </summary>
		/// <param name="varPath">The var path.</param>
		/// <param name="types">The types.</param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		public object GetVariable(string varPath, params TypeCode[] types)
		{
			object result = string.Empty;
			var vars = GetVariable(varPath, false);
			if (vars != null)
			{
				try
				{
					Variable var = vars[varPath];
					if (Array.FindIndex(types, (t => var.DataType == t)) != -1)
						result = var.Value;
					else
						FireError(Res.Common.InvalidVariable_2P, new object[] {varPath, string.Join("','", Array.ConvertAll(types, t => t.ToString()) as string[]).ToString(CultureInfo.InvariantCulture)});
				}
				finally
				{
					vars.Unlock();
				}
			}

			return result;
		}

		/// <summary>
		/// Returns null when no variables collection was locked, for instance for an empty path.
		/// </summary>
		public TypeCode? GetVariableType(string varPath)
		{
			var vars = GetVariable(varPath, false);
			if (vars == null) 
                return null;

		    try
		    {
		        return vars[varPath].DataType;
		    }
		    finally
		    {
		        vars.Unlock();
		    }
		}

		/// <summary>
		/// Accepts only String variables; on failure the string.Empty default makes this return "".
		/// </summary>
		public string GetVariable(string varPath)
		{
			return GetVariable(varPath, TypeCode.String).ToString();
		}

		public object GetVariable(string varPath, TypeCode type)
		{
			return GetVariable(varPath, new[] { type });
		}

		/// <summary>
		/// The caller owns the returned lock and must call Unlock; every caller in this class does
		/// so in a finally block. The access is logged even when the path is empty and nothing was
		/// locked.
		/// </summary>
		public Variables GetVariable(string varPath, bool readWrite)
		{
			Variables result = null;
			if (string.IsNullOrEmpty(varPath))
				FireError(Res.Common.InvalidVariable);
			else
			{
				if (readWrite)
					VariableDispenser.LockOneForWrite(varPath, ref result);
				else
					VariableDispenser.LockOneForRead(varPath, ref result);
			}
			WriteLog(string.Format(Res.Common.LogVariableAccess_1P, varPath));
			return result;
		}

		public void ResumeExecution ()
		{
			TaskHelper.SetEvent ( eventExecutionResume, true );
		}
		/// <summary>
		/// When a suspend is required, the resume event is reset so execution parks at its next
		/// SyncSuspendWhenRequested; the call then returns once execution is parked or complete, or
		/// once it is resumed. The lock shared with the SuspendRequired setter keeps a resume from
		/// slipping between the check and the reset.
		/// </summary>
		public void SuspendExecution ()
		{
			lock ( this ) //prevent suspending and resuming at the same time
			{
				if ( SuspendRequired )
					TaskHelper.SetEvent (eventExecutionResume, false);
			}
			WaitHandle.WaitAny ( new WaitHandle[]{eventExecutionCompleted, eventExecutionResume} );
		}

		/// <summary>
		/// Loads the stream. Supports `File, Flat file, Multiple flat file, Raw File and Excel
		/// </summary>
		/// <param name="stmVar">The STM var.</param>
		/// <param name="useVariable">if set to <c>true</c> [use variable].</param>
		/// <returns></returns>
		public Stream LoadStream(string stmVar, bool useVariable)
		{
			Stream stm = null;
			string variableResult = string.Empty;

			if (useVariable)
			{
				Variables vars = GetVariable(stmVar, false);
			    if (vars == null) 
                    return stm;

			    try
			    {
			        var var = vars[stmVar];
			        if (var.DataType == TypeCode.String)
			            variableResult = (string) var.Value;
			        else if (var.DataType == TypeCode.Object)
			        {
			            // A Stream that throws on CanRead counts as unreadable, and a bare object
			            // value is treated as not yet set, so both keep the loop polling once a
			            // second.
			            while (true) // Wait until variable is set to not default value
			            {
			                Stream valueStream = var.Value as Stream;
			                if (valueStream != null)
			                {
			                    bool canRead;
			                    try
			                    {
			                        canRead = valueStream.CanRead;
			                    }
			                    catch
			                    {
			                        canRead = false;
			                    }
			                    if (canRead)
			                        break;
			                }
			                else if (var.Value.GetType() != typeof(object))
			                    break;

			                // The read lock is dropped before sleeping so another task can lock
			                // the variable for write and store its stream.
			                vars.Unlock();

			                Thread.Sleep(1000);

			                vars = GetVariable(stmVar, false);
			                var = vars[stmVar];
			            }

			            if (var.Value is Stream)
			            {
			                stm = (Stream)var.Value;
			            }
			            else if (var.Value is byte[])
			            {
			                stm = new MemoryStream((byte[]) var.Value);
			            }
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
			else {
				variableResult = GetConnectionFile(stmVar);
			}

			// A path naming a folder produces no stream.
			if (!string.IsNullOrEmpty(variableResult) && !Directory.Exists(variableResult))
			{
				var files = Utils.GetFilesForSpec(variableResult, false);
			    if (files.Length != 1) 
                    return stm;

			    stm = File.OpenRead(files[0]);
			}

			return stm;
		}

		/// <summary>
		/// Object variables receive a PipeStreamEx with flushing disabled, wrapped in a
		/// FileInfoStream.
		/// </summary>
		public FileInfoStream SetupOutputStream ( string stmVar, bool useVariable )
		{
			return SetupOutputStream(stmVar, useVariable, () => new PipeStreamEx() { CanFlush = false });
		}

		// The target's output stream; ownStream tells whether it was opened here (a file) and must be closed by
		// the caller: a stream stored in an Object variable stays open for its reader.
		public Stream StoreStream(string stmVar, bool useVariable, out bool ownStream)
		{
			Stream stm = SetupOutputStream(stmVar, useVariable);
			// Ownership depends only on the variable's type; GetVariableType takes a fresh read
			// lock after SetupOutputStream has released its write lock.
			ownStream = !(useVariable && GetVariableType(stmVar) == TypeCode.Object);
			return stm;
		}

		/// <summary>
		/// The write lock is needed because an Object variable is assigned the new stream, where a
		/// reader such as LoadStream can pick it up. A created PipeStreamEx is named after the
		/// variable's description, and any stream that is not already a FileInfoStream is wrapped
		/// in one. Any other variable type fires an error that names Object as the expected type.
		/// </summary>
		public FileInfoStream SetupOutputStream(string stmVar, bool useVariable, Func<Stream> customOutputStreamCreator)
		{
			FileInfoStream stm = null;
			string variableResult = String.Empty;
			if (useVariable)
			{
				Variables vars = GetVariable(stmVar, true);
			    if (vars == null) return stm;
			    try
			    {
			        var result = vars[stmVar];
			        if (result.DataType == TypeCode.String)
			            variableResult = result.Value.ToString();
			        else if (result.DataType == TypeCode.Object)
					{
						var createdStm = customOutputStreamCreator();

						var pipeStmEx = createdStm as PipeStreamEx;
						if (pipeStmEx != null)
						{
							pipeStmEx.Name = result.Description;
						}

						var fis = createdStm as FileInfoStream;
						if (fis != null)
						{
							stm = fis;
						}
						else
						{
							stm = new FileInfoStream(createdStm, null, false);
						}
						result.Value = stm;
					}
			        else
			            FireError(Res.Common.InvalidVariable_2P, new object[] { stmVar, TypeCode.Object.ToString() });
			    }
			    finally
			    {
			        vars.Unlock();
			    }
			}
			else 
			{
				variableResult = GetConnectionFile(stmVar);
			}

			if (!string.IsNullOrEmpty(variableResult) && !Directory.Exists(variableResult))
			{
				// File.Create creates the file or truncates an existing one; for a path ending in
				// "a.csv" Name becomes "a.csv" and FullName the whole path.
				stm = new FileInfoStream(File.Create(variableResult), null, false);
				stm.FullName = variableResult;
				stm.Name = Path.GetFileName(variableResult);
			}

		    return stm;
		}

		/// <summary>
		/// val must be non-null because its ToString is logged before the lookup; it is used both
		/// as a name and as an index key.
		/// </summary>
		public ConnectionManager GetConnectionManager ( object val )
		{
			WriteLog ( string.Format (Res.Common.LogConnectionAccess_1P, val.ToString() ) );
			return Connections[val];
		}

		/// <summary>
		/// Values without '@' are returned unchanged without touching the dispenser. Otherwise
		/// placeholders are replaced using the task's locale, and any formatter left null is
		/// handled by VariableValueFormatter.
		/// </summary>
		public string GetFormattedParameterValue(string value, VariableValueFormatter.DateFormatter dateFormatter = null, VariableValueFormatter.NumericFormatter numericFormatter = null, VariableValueFormatter.StringFormatter stringFormatter = null)
		{
            // Does the value contains a '@'?
            if( value.Contains("@") == false)
            	return value;

			// Replace the value from the variable if exists
			var ivd = DtsConvert.GetExtendedInterface(this.variableDispenser);

			var varValueFormatter = new VariableValueFormatter(Utils.GetTaskLocaleID(this.variableDispenser))
			{
				FormatDate = dateFormatter,
				FormatNumber = numericFormatter,
				FormatString = stringFormatter
			};
			return VariablesPlaceholdersHelper.ReplaceValues(value, ivd, varValueFormatter);
		}

		/// <summary>
		/// Quotes around string variable placeholders are removed first; the value is then
		/// substituted through the invariant path with the ToFleeDate and ToFleeString formatters.
		/// </summary>
		public string GetFleeParameterValue(string parameterValue)
		{
			parameterValue = VariablesPlaceholdersHelper.RemoveQuotesAroundStringVariables(parameterValue, DtsConvert.GetExtendedInterface(this.variableDispenser));

			return GetInvariantParameterValue(parameterValue, VariableValueFormatter.ToFleeDate, VariableValueFormatter.ToFleeString);
		}

		/// <summary>
		/// Works like GetFormattedParameterValue, but the formatter is built without a locale id
		/// and takes no numeric formatter.
		/// </summary>
		public string GetInvariantParameterValue(string value, VariableValueFormatter.DateFormatter dateFormatter = null, VariableValueFormatter.StringFormatter stringFormatter = null)
		{
			// Does the value contains a '@'?
			if (value.Contains("@") == false)
				return value;

			// Replace the value from the variable if exists
			var ivd = DtsConvert.GetExtendedInterface(this.variableDispenser);
			var variableValueFormatter = new VariableValueFormatter
			{
				FormatDate = dateFormatter,
				FormatString = stringFormatter
			};

			return VariablesPlaceholdersHelper.ReplaceValues(value, ivd, variableValueFormatter);
		}
		#endregion

		#region Properties
		public Connections Connections
		{
			get { return connections; }
		}

		public VariableDispenser VariableDispenser
		{
			get { return variableDispenser; }
		}

		public IDTSComponentEvents Events
		{
			get { return events; }
		}

		public IDTSLogging Log
		{
			get { return log; }
		}

		public ErrorSupport ErrorSupport
		{
			get { return errorSupport; }
		}

		public BreakpointManager BreakpointManager
		{
			get { return breakpointManager; }
			set { breakpointManager = value; }
		}

		public bool DebugMode
		{
			get { return debugMode != 0; }
			// Set atomically but read without a lock or barrier.
			set { Interlocked.Exchange(ref debugMode, value ? 1 : 0); }
		}

		/// <summary>
		/// Setting true does not pause anything by itself; SuspendExecution must then be called.
		/// Clearing it resumes execution under the same lock that SuspendExecution takes.
		/// </summary>
		public bool SuspendRequired
		{
			get { return suspendRequired != 0; }
			set
			{
				lock (this)	// block until suspended
				{
					Interlocked.Exchange(ref suspendRequired, value ? 1 : 0);
					if (!value) ResumeExecution();	// resume
				}
			}
		}
		#endregion

		#region event management methods

		/// <summary>
		/// Turns a false return from Set or Reset into an exception carrying SyncObjFailed.
		/// </summary>
		static void SetEvent (ManualResetEvent mrevt, bool set)
		{
			bool ret;
			if ( set )
				ret = mrevt.Set ();
			else
				ret = mrevt.Reset ();

			if ( ret == false ) throw new Exception ( Res.Common.SyncObjFailed );
		}

		#endregion

		#region License support
		/// <summary>
		/// The failure is reported to the host and then rethrown, so Init fails along with it.
		/// </summary>
		private void DoLicenseCheck ( VariableDispenser vd )
		{
			// Track the entry
			WriteLog ( string.Format ( Res.Common.LogCheckLicense_1P, licenseProduct ) );

			try
			{
				License.Check ( LicenseLogHandler, licenseProduct, null );
			}
			catch ( Exception ex )
			{
				FireError ( ex.Message );
				throw;
			}
		}

		/// <summary>
		/// While the resume event is unsignaled, marks execution complete so the suspender's
		/// WaitAny returns, waits for the resume, then marks it running again. The loop checks once
		/// more in case a new suspend arrived in between.
		/// </summary>
		private void SyncSuspendWhenRequested ()
		{
			while (!eventExecutionResume.WaitOne(0))
			{
				SetEvent(eventExecutionCompleted, true);
				eventExecutionResume.WaitOne();
				SetEvent(eventExecutionCompleted, false);
			}
		}
		#endregion

		/// <summary>
		/// An exception and a message are each raised as separate warnings before both are passed
		/// on to the default handler.
		/// </summary>
		void LicenseLogHandler(Exception ex, string message)
		{
			if(ex != null)
				FireWarning(ex.Message);
			if (!String.IsNullOrEmpty(message))
				FireWarning(message);

			License.DefaultLogHandler(ex, message);
		}
	}

	internal static class TdUtils
	{
		/// <summary>
		/// String types double the length, so 50 becomes 100, and DT_TEXT is fixed at 64000.
		/// DT_DBTIMESTAMP of length 16 becomes 52, length 6 turns into a DT_DBDATE of length 4, and
		/// any other length throws. For DT_NUMERIC the length comes from codePage bands: below 3
		/// gives 1, 3 to 4 gives 2, 5 to 9 gives 4, 10 to 18 gives 8 and 19 or more gives 16, so 12
		/// gives 8. Types not listed keep their length.
		/// </summary>
		public static void FixColumnSize(int codePage, ref DataType dataType, ref int lenght)
		{
			switch (dataType)
			{
				case DataType.DT_WSTR:
				case DataType.DT_STR:
				case DataType.DT_NTEXT:
					lenght = lenght*2;
					break;
				case DataType.DT_TEXT:
					lenght = 64000;
					break;
				case DataType.DT_DBTIMESTAMP:
					if (lenght == 16)
						lenght = 52; // 4 * 12 + 4
					else if (lenght == 6)
					{
						dataType = DataType.DT_DBDATE;
						lenght = 4;
					}
					else
						throw new Exception("Numeric datatype has unsupported length. Supported lengths are: 6 or 16");
					break;
				case DataType.DT_NUMERIC:
					if (codePage < 3)
					{
						lenght = 1;
					}
					else if (codePage < 5)
					{
						lenght = 2;
					}
					else if (codePage < 10)
					{
						lenght = 4;
					}
					else if (codePage < 19)
					{
						lenght = 8;
					}
					else
					{
						lenght = 16;
					}
					break;					
				case DataType.DT_I2:
					lenght = 2;
					break;
				case DataType.DT_I8:
					lenght = 8;
					break;
				case DataType.DT_DBTIME2:
					lenght = 30;
					break;
				case DataType.DT_DBDATE:
				case DataType.DT_DBTIME:
					break;
			}
		}

		/// <summary>
		/// Signed and unsigned types of the same width map to the same column type; any type not
		/// listed returns the enum's zero value.
		/// </summary>
		public static AlroRa.TdColumnTypes GetTdColumnType ( DataType type )
		{
			AlroRa.TdColumnTypes resultType = 0;
			switch ( type ) {
					case DataType.DT_BYTES:			resultType = AlroRa.TdColumnTypes.tdByteArray;	break;
					case DataType.DT_I2:			resultType = AlroRa.TdColumnTypes.tdInt16;		break;
					case DataType.DT_UI2:			resultType = AlroRa.TdColumnTypes.tdInt16;		break;
					case DataType.DT_I4:			resultType = AlroRa.TdColumnTypes.tdInt32;		break;
					case DataType.DT_UI4:			resultType = AlroRa.TdColumnTypes.tdInt32;		break;
					case DataType.DT_I8:			resultType = AlroRa.TdColumnTypes.tdInt64;		break;
					case DataType.DT_UI8:			resultType = AlroRa.TdColumnTypes.tdInt64;		break;
					case DataType.DT_R4:			resultType = AlroRa.TdColumnTypes.tdDouble;		break;
					case DataType.DT_R8:			resultType = AlroRa.TdColumnTypes.tdDouble;		break;
					case DataType.DT_I1:			resultType = AlroRa.TdColumnTypes.tdByte;		break;
					case DataType.DT_UI1:			resultType = AlroRa.TdColumnTypes.tdByte;		break;
					case DataType.DT_DECIMAL:		resultType = AlroRa.TdColumnTypes.tdDecimal;	break;
					case DataType.DT_NUMERIC:		resultType = AlroRa.TdColumnTypes.tdDecimal;	break;
					case DataType.DT_WSTR:			resultType = AlroRa.TdColumnTypes.tdText;		break;
					case DataType.DT_STR:			resultType = AlroRa.TdColumnTypes.tdText;		break;
					case DataType.DT_TEXT:			resultType = AlroRa.TdColumnTypes.tdText;		break;
					case DataType.DT_NTEXT:			resultType = AlroRa.TdColumnTypes.tdText;		break;
					case DataType.DT_DBTIMESTAMP:	resultType = AlroRa.TdColumnTypes.tdDateTime;	break;
					case DataType.DT_DBDATE:		resultType = AlroRa.TdColumnTypes.tdDate;		break;
					case DataType.DT_DBTIME2:		resultType = AlroRa.TdColumnTypes.tdDateTime;	break;
			}

			return resultType;
		}

		/// <summary>
		/// Plain field container with no validation; Precision and Scale are only carried, never
		/// computed here.
		/// </summary>
		public sealed class ColumnData
		{
			public string Name;
			public int Index;
			public DataType Type;
			public int Size;			// string length, or number size
			public int Precision;
			public int Scale;
		}
	}

}

/*
 * Runs a disabled Foreach loop from a package as several package copies executing at once, then
 * merges changed variable values back. Execute acquires the configured package connection, and
 * ExecutePackage finds the loop by the stored ForEachLoop value and snapshots the loop parent's
 * ordinary variables. It then walks up to the root package and asks
 * ParallelPackageCloner.SetupLoopsPkg for copies sized by a concurrency limit. Each copy runs on
 * its own thread; after each join, values that differ from the snapshot are written to the loop's
 * parent. Stored failures are rethrown only once every thread has finished. Validate checks the
 * limit and the connection, and settings persist as XML attributes.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Xml;
	using Microsoft.SqlServer.Dts.Runtime;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Collections;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Threading;

	[DtsTask(
		  DisplayName = "Parallel Loop Task",
		  IconResource = "ParallelLoop.Icon.ico",
		  TaskContact = "Parallel Loop Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
		  TaskType = "DTS100",
		  LocalizationType = typeof(ParallelLoopTask),
		  UITypeName = "WelreRio.SqlServer.SSIS.ParallelLoopTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]

	[Guid("F52B59EC-1648-477E-BAAB-F0F3B5247D6D")]
	[EditorBrowsable(EditorBrowsableState.Never)]

	public class ParallelLoopTask : Microsoft.SqlServer.Dts.Runtime.Task,
		Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist,
		Microsoft.SqlServer.Dts.Runtime.IDTSBreakpointSite,
		Microsoft.SqlServer.Dts.Runtime.IDTSSuspend
	{
		// Forwards package events to the task's component events
		private sealed class EventHandler : Microsoft.SqlServer.Dts.Runtime.IDTSEvents
		{
			/// <summary>
			/// Target of forwarded events; handlers drop the sender argument and, where present,
			/// the trailing string argument before firing.
			/// </summary>
			private IDTSComponentEvents fc;

			public EventHandler(IDTSComponentEvents a)
			{
				fc = a;
			}

			void IDTSEvents.OnBreakpointHit(IDTSBreakpointSite a, BreakpointTarget b)
			{
				fc.FireBreakpointHit(b);
			}

			void IDTSEvents.OnCustomEvent(TaskHost a, String b, String c, ref object[] d, String e, ref bool f)
			{
				fc.FireCustomEvent(b, c, ref d, e, ref f);
			}

			bool IDTSEvents.OnError(DtsObject a, int b, String c, String d, String e, int f, string g)
			{
				return fc.FireError(b, c, d, e, f);
			}

			/// <summary>
			/// Status, pre/post validate and execute, task failure and variable change events from
			/// the copies are discarded.
			/// </summary>
			void IDTSEvents.OnExecutionStatusChanged(Executable a, DTSExecStatus b, ref bool c)
			{
			}

			void IDTSEvents.OnInformation(DtsObject a, int b, string c, string d, string e, int f, string g, ref bool h)
			{
				fc.FireInformation(b, c, d, e, f, ref h);
			}

			void IDTSEvents.OnPostExecute(Executable a, ref bool b)
			{
			}

			void IDTSEvents.OnPostValidate(Executable a, ref bool b)
			{
			}

			void IDTSEvents.OnPreExecute(Executable a, ref bool b)
			{
			}

			void IDTSEvents.OnPreValidate(Executable a, ref bool b)
			{
			}

			void IDTSEvents.OnProgress(TaskHost a, String b, int c, int d, int e, String f, ref bool g)
			{
				fc.FireProgress(b, c, d, e, f, ref g);
			}

			bool IDTSEvents.OnQueryCancel()
			{
				return fc.FireQueryCancel();
			}

			void IDTSEvents.OnTaskFailed(TaskHost a)
			{
			}

			void IDTSEvents.OnVariableValueChanged(DtsContainer a, Variable b, ref bool c)
			{
			}

			void IDTSEvents.OnWarning(DtsObject a, int b, string c, string d, string e, int f, string g)
			{
				fc.FireWarning(b, c, d, e, f);
			}
		}

		/// <summary>
		/// Per-copy record handed to PackageThread; the worker fills Exception, and the main thread
		/// reads it only after Join.
		/// </summary>
		private sealed class LoopPackageExecSettings
		{
			public Thread Thread;
			public Package Package;
			public object Transaction;
			public Exception Exception;
		}

		private Microsoft.SqlServer.Dts.Runtime.Connections conns;
		private TaskHelper helper;
		/// <summary>
		/// Successful actions in the last Execute, 0 or 1, reported through ExecutionValue.
		/// </summary>
		private int executed;
		/// <summary>
		/// Reused as the ref flag for FireProgress; reset to true at the start of Validate and
		/// Execute, so progress is reported at most once per run.
		/// </summary>
		private bool bValidate = true;

		// members
		private bool stopOnFailure = true;
		/// <summary>
		/// Holds a connection ID; PackageConnection maps it to and from a connection name using
		/// conns.
		/// </summary>
		private string connectionID = string.Empty;
		private string forEachLoop = string.Empty;
		/// <summary>
		/// -1 means the task sets no limit; Validate rejects 0 and anything below -1.
		/// </summary>
		private int maxExecutables = -1;

		// constructor
		public ParallelLoopTask()
		{
			helper = new TaskHelper(Res.ParallelLoop.Task);
		}

		// connection manager shortcut
		public override void InitializeTask(Microsoft.SqlServer.Dts.Runtime.Connections connections,
			Microsoft.SqlServer.Dts.Runtime.VariableDispenser variableDispenser,
			Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events,
			Microsoft.SqlServer.Dts.Runtime.IDTSLogging log,
			Microsoft.SqlServer.Dts.Runtime.EventInfos eventInfos,
			Microsoft.SqlServer.Dts.Runtime.LogEntryInfos logEntryInfos,
			Microsoft.SqlServer.Dts.Runtime.ObjectReferenceTracker refTracker)
		{
			conns = connections;

			// call the base class initialize
			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

			// track that we initialized
			helper.TrackInitialize();

			// add the log entry info to the application
			logEntryInfos.Add(Res.ParallelLoop.Task, Res.ParallelLoop.LogEntryDesc, DTSLogEntryFrequency.Consistent);
		}

		// validate the setup of the task
		public override DTSExecResult Validate(Microsoft.SqlServer.Dts.Runtime.Connections connections,
			Microsoft.SqlServer.Dts.Runtime.VariableDispenser varDispenser,
			Microsoft.SqlServer.Dts.Runtime.IDTSComponentEvents events,
			Microsoft.SqlServer.Dts.Runtime.IDTSLogging log)
		{
			DTSExecResult result = base.Validate(connections, varDispenser, events, log);
			bValidate = true;

			try
			{
				// initialize the helper
				helper.Init(connections, varDispenser, events, log, false);

				// validate the task
				if (!ValidateMaxExecutables() ||
					!ValidateConnection() ||
					!ValidateForEachLoop()
					)
				{
					// The checks short-circuit, so only the first failing one fires its error.
					result = DTSExecResult.Failure;
				}
			}
			catch (Exception ex)
			{
				// Anything thrown by the helper or the checks becomes one error event carrying the
				// exception message, and validation fails instead of throwing.
				helper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				helper.Release();
			}

			return result;
		}

		// executes the task
		public override DTSExecResult Execute(Microsoft.SqlServer.Dts.Runtime.Connections connections,
			Microsoft.SqlServer.Dts.Runtime.VariableDispenser varDispenser,
			Microsoft.SqlServer.Dts.Runtime.IDTSComponentEvents events,
			Microsoft.SqlServer.Dts.Runtime.IDTSLogging log,
			object transaction)
		{
			// call the base class execute.
			DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);
			bValidate = true;

			IPackageConnection conn = null;

			try
			{
				// initialize the helper
				helper.Init(connections, varDispenser, events, log, true);

				// acquire the package connection
				object o = connections[this.PackageConnection].AcquireConnection(null);

				// The connection is looked up by name, since PackageConnection returns the name
				// for the stored ID; a null connection object ends the run with an error.
				if (null == o)
				{
					helper.FireError(Res.ParallelLoop.CantAcquireConnection_1P, this.PackageConnection);
					return DTSExecResult.Failure;
				}

				// Connect to the package
				helper.WriteLog(Res.ParallelLoop.AttemptingToConnectToPackage);
				// Any object not implementing IPackageConnection makes this cast throw, which the
				// general catch turns into an error event.
				conn = (IPackageConnection)o;
				conn.Execute();

				// Run the action
				executed = 0;
				helper.WriteLog(Res.ParallelLoop.ExecutingAction);

				// One action is counted, so the progress figure below is 100 * 1 / 1 = 100
				// percent.
				int actioncnt = 1;
				// On failure with StopOnFailure set, Failure is returned at once, with the finally
				// block still waiting on the connection and releasing the helper. Otherwise a
				// further error is fired and the run goes on to report Success.
				if (ExecutePackage(conn, transaction))
				{
					++executed;
				}
				else
				{
					//
					// failed
					//

					if (StopOnFailure)
						return DTSExecResult.Failure;

					helper.FireError(Res.ParallelLoop.ActionExecuteFailed);
				}

				// report progress
				if (events != null)
				{
					if (bValidate)
					{
						bValidate = false;
						events.FireProgress(Res.ParallelLoop.ActionComplete, 100 * actioncnt / 1, 0, 1, null, ref bValidate);
					}

					// see if someone wants to cancel
					if (events.FireQueryCancel())
						return DTSExecResult.Canceled;
				}

				// success
				result = DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				// An ApplicationException fails the run without firing another error event.
				result = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				helper.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				// close the connection
				if (conn != null)
				{
					// Waits for the package connection to finish before the helper releases
					// connections.
					conn.WaitToFinish();
					conn = null;
				}

				// release the connections
				helper.Release();
			}

			return result;
		}

		// necessary for sequence containers
		public override object ExecutionValue
		{
			get
			{
				return executed;
			}
		}

		// load from xml
		public void LoadFromXML(XmlElement rootElement, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
		{
			// GetAttribute returns an empty string for a missing attribute, which
			// Convert.ToBoolean and Convert.ToInt32 reject with a FormatException, so
			// stopOnFailure and maxExecutables must be present.
			helper.LoadFromXml(rootElement, "parallelLoopTask");

			StopOnFailure = System.Convert.ToBoolean(rootElement.GetAttribute("stopOnFailure", string.Empty));
			// Goes through the PackageConnection setter, which turns the saved name back into an
			// ID using conns.
			this.PackageConnection = rootElement.GetAttribute("connectionId", string.Empty);
			ForEachLoop = rootElement.GetAttribute("forEachLoop", string.Empty);
			MaxExecutables = System.Convert.ToInt32(rootElement.GetAttribute("maxExecutables", string.Empty));
		}

		// save to xml
		public void SaveToXML(XmlDocument doc, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
		{
			XmlElement rootElement = helper.CreateRootElement(doc, "parallelLoopTask");

			// Boolean.ToString writes True or False, which Convert.ToBoolean reads back on load;
			// the connection is saved by name, not ID.
			rootElement.SetAttribute("stopOnFailure", null, StopOnFailure.ToString());
			rootElement.SetAttribute("connectionId", null, this.PackageConnection);
			rootElement.SetAttribute("forEachLoop", null, ForEachLoop);
			rootElement.SetAttribute("maxExecutables", null, MaxExecutables.ToString());

		}

		// breakpoints 
		public void AcceptBreakpointManager(Microsoft.SqlServer.Dts.Runtime.BreakpointManager manager)
		{
			// Breakpoint and suspend members all delegate to the TaskHelper.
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

		// description
		[Browsable(false)]
		public static string TaskDisplayName
		{
			get
			{
				return Res.ParallelLoop.Task;
			}
		}
		[Browsable(false)]
		public static string TaskDescription
		{
			get
			{
				return Res.ParallelLoop.TaskDescription;
			}
		}

		// task properties exposed via UI (see ParallelLoopTaskUI class)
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
		public string PackageConnection
		{
			get
			{
				// The getter maps the stored ID to a name through the base Task and the
				// connections saved by InitializeTask; the setter maps a name to an ID.
				return GetConnectionName(conns, connectionID);
			}
			set
			{
				connectionID = GetConnectionID(conns, value);
			}
		}
		public string ForEachLoop
		{
			get
			{
				return forEachLoop;
			}
			set
			{
				forEachLoop = value;
			}
		}
		public int MaxExecutables
		{
			get
			{
				return maxExecutables;
			}
			set
			{
				maxExecutables = value;
			}
		}

		// helpers
		private bool ValidateMaxExecutables()
		{
			bool result = false;

			// Accepted values are -1 or any positive count: 4 passes, while 0 and -5 fire
			// MaxExecsInvalid.
			if (MaxExecutables < -1 || MaxExecutables == 0)
			{
				helper.FireError(Res.ParallelLoop.MaxExecsInvalid);
			}
			else
			{
				result = true;
			}

			return result;
		}

		private bool ValidateConnection()
		{
			return helper.ValidateConnection(this.PackageConnection, "packageConnectionRef");
		}

		private bool ValidateForEachLoop()
		{
			return true;
		}

		private bool ExecutePackage(IPackageConnection conn, object transaction)
		{
			bool success = true;

			try
			{
				// Retrieve the ForEachLoopContainer
				Microsoft.SqlServer.Dts.Runtime.ForEachLoop eloop = (Microsoft.SqlServer.Dts.Runtime.ForEachLoop)conn.GetObjectFromPackage(ForEachLoop);
				// The object at the configured path must be a ForEachLoop: a null result raises
				// LoopInvalid, and another type fails the cast.
				if (null == eloop)
					throw new Exception(Res.ParallelLoop.LoopInvalid);

				// check the disabled flag
				if (!eloop.Disable)
					throw new Exception(Res.ParallelLoop.DisableLoop);

				// make sure the enum is setup
				if (null == eloop.ForEachEnumerator)
					throw new Exception(Res.ParallelLoop.LoopEnumNotInitialized);

				//
				// Change for parallel processing
				//

				// Store variables
				Hashtable vars = new Hashtable();
				// Snapshot taken before the copies run, so PackageSyncVars can tell which values a
				// copy changed; loop-container variables are left out.
				foreach (Variable v in eloop.Parent.Variables)
				{
					if (IsLoopContainerVariable(v))
						continue;
					vars[v.Name] = v.Value;
				}

				// Get the parent package.
				DtsContainer ploop;
				// Follows Parent links to the top container, which is cast to Package.
				for (ploop = eloop; ploop.Parent != null; ploop = ploop.Parent) ;
				Package package = (Package)ploop;

				// Prepare package for parallel processing
				Stopwatch sw = new Stopwatch();
				sw.Start();
				int maxConcurrent = GetMaxPackageConcurrent(package, MaxExecutables);
				var packages = ParallelPackageCloner.SetupLoopsPkg(package, eloop, maxConcurrent);
				helper.FireInformation(string.Format(Res.ParallelLoop.PackageResetInformation, maxConcurrent, sw.Elapsed.TotalSeconds));

				var lpackages = new List<LoopPackageExecSettings>();
				// Each returned copy gets its own thread, started immediately; all copies share
				// the same transaction object.
				foreach (var p in packages)
				{
					var pes = new LoopPackageExecSettings();
					pes.Thread = new Thread(PackageThread);
					pes.Package = p;
					pes.Transaction = transaction;
					pes.Thread.Start(pes);
					lpackages.Add(pes);
				}

				//
				// Join loop threads and package results back into the parent.
				//
				foreach (var pes in lpackages)
				{
					// Joins in start order and merges each copy right after its join, so when two
					// copies change the same variable the later one in the list wins. Failures are
					// rethrown after all merges, the first in list order.
					pes.Thread.Join();
					PackageSyncVars(pes.Package, eloop.Parent, vars);
				}

				// throw packages exceptions
				foreach (var pes in lpackages)
					if (pes.Exception != null)
						throw pes.Exception;
			}
			catch (ApplicationException)
			{
				// A non-success result arrives as an ApplicationException and fails the action
				// without another error; any other exception fires an error with its message.
				success = false;
			}
			catch (Exception ex)
			{
				success = false;
				helper.FireErrorWithArgs(-1073548540, ex.Message);
			}

			return success;
		}

		/// <summary>
		/// Takes the smaller limit when both are set, otherwise whichever is set; -1 from both
		/// becomes ProcessorCount + 2. Example: package 4 and task 8 give 4; package -1 and task 3
		/// give 3; both -1 on an 8-core machine give 10.
		/// </summary>
		private int GetMaxPackageConcurrent(Package task, int loopmax)
		{
			int result = -1;

			// no specified max
			if (task.MaxConcurrentExecutables != -1 && loopmax != -1)
				result = Math.Min(task.MaxConcurrentExecutables, loopmax);
			else if (task.MaxConcurrentExecutables != -1)
				result = task.MaxConcurrentExecutables;
			else
				result = loopmax;

			// special handle -1
			// http://stackoverflow.com/questions/13838814/is-maxconcurrentexecutables-really-infinite-when-set-to-1
			if (result == -1)
				result = Environment.ProcessorCount + 2;

			return result;
		}

		/// <summary>
		/// Locks each non-loop variable name for read in the source and for write in the
		/// destination, fetches both locked collections, copies changed values and unlocks in
		/// finally; the destination needs a variable of each such name.
		/// </summary>
		private void PackageSyncVars(DtsContainer spkg, DtsContainer dpkg, Hashtable origvals)
		{
			// Lock all variables.
			foreach (Variable v in spkg.Variables)
			{
				if (IsLoopContainerVariable(v))
					continue;
				spkg.VariableDispenser.LockForRead(v.Name);
				dpkg.VariableDispenser.LockForWrite(v.Name);
			}

			// Load the variables.
			Variables svars = null;
			spkg.VariableDispenser.GetVariables(ref svars);

			Variables dvars = null;
			dpkg.VariableDispenser.GetVariables(ref dvars);

			try
			{
				// Sync values changed from clones with the parent.
				foreach (Variable v in svars)
				{
					// Hashtable returns null for a name missing from the snapshot, so such a
					// variable counts as changed unless its own value is null.
					if (!object.Equals(v.Value, origvals[v.Name]))
						dvars[v.Name].Value = v.Value;
				}
			}
			finally
			{
				// Unlock
				dvars.Unlock();
				svars.Unlock();
			}
		}

		/// <summary>
		/// Exceptions never leave this thread: a non-success result or any thrown exception is
		/// stored for ExecutePackage to rethrow after joining, and events go to the task's
		/// component events through EventHandler.
		/// </summary>
		private void PackageThread(object o)
		{
			LoopPackageExecSettings pes = (LoopPackageExecSettings)o;
			try
			{
				if (pes.Package.Execute(null, null, new EventHandler(helper.Events), helper.Log, pes.Transaction) != DTSExecResult.Success)
					pes.Exception = new ApplicationException();
			}
			catch (Exception ex)
			{
				pes.Exception = ex;
			}
		}

		/// <summary>
		/// Excludes from both snapshot and merge the system variables, expression-evaluated ones,
		/// those in the Internal namespace and any named Count.
		/// </summary>
		private bool IsLoopContainerVariable(Variable v)
		{
			return v.SystemVariable || v.EvaluateAsExpression || v.Namespace == "Internal" || v.Name == "Count";
		}
	}
}

/*
 * Runs a disabled Foreach loop, found in a package reached through a connection, as several copies
 * at once. Execute acquires and starts the package connection and passes it to _ExecuteAction.
 * _ExecuteAction looks up the loop by its path, has _SetupLoopsPkg build one copy package per
 * concurrency slot, runs each copy on its own thread, joins them, and then copies the copies'
 * variable values back into the loop's parent. Each copy's loop enumerator is switched to
 * ParallelForEachEnumerator and given the same wrapper around the source loop's enumerator.
 * Settings persist as attributes of a ParallelLoopData element, and m_helper holds the events and
 * log between Init and Release.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Runtime.DtsTask(
		DisplayName="Parallel Loop Task",
		UITypeName = "WelreRio.SqlServer.SSIS.ParallelLoopTaskUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
		IconResource = "ParallelLoop.Icon.ico",			  
		TaskContact="Parallel Loop Task; WELRERIO LLC; SSIS+; © 2006-2018 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
		TaskType = "DTS90")]
	[System.Runtime.InteropServices.Guid("A4553FF5-C998-409a-B362-FB5480857D5B")]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class ParallelLoopTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
    {
        #region Constructors

        public ParallelLoopTask()
        {
			// The helper is created once per instance. Validate and Execute each Init it with the
			// current runtime objects and Release it in their finally blocks, so it holds those
			// objects only during one of these calls.
			m_helper = new TaskHelper(Res.ParallelLoop.Task);
        }

        #endregion

        #region Task overrides
		
		public override void InitializeTask(Connections connections, VariableDispenser varDispenser, 
			IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, 
			LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker) 
        {
			// The PackageConnection getter and setter pass this collection to GetConnectionName
			// and GetConnectionID. Until InitializeTask runs, the field is null.
			m_connections = connections;

            base.InitializeTask(connections, varDispenser, events, log, eventInfos, logEntryInfos, refTracker);

			// Registers this task's own log entry type, with consistent frequency.
			logEntryInfos.Add(Res.ParallelLoop.Task, Res.ParallelLoop.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }
        
		public override DTSExecResult Validate(Connections connections, 
			VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log) 
        {
			DTSExecResult dtsExecResult = base.Validate(connections, varDispenser, events, log);
			
			// Reset so that the first progress event of a later Execute is fired.
			m_bFireAgain = true;

            try
            {
				m_helper.Init(connections, varDispenser, events, log);

				// The checks short-circuit: once one fails, the later ones do not run, so only the
				// first failing check reports its error.
				if(!_ValidateMisc 	        () ||
				   !_ValidateConnections    () ||
				   !_ValidateVariables      ())
				{
					dtsExecResult = DTSExecResult.Failure;					
				}
            }
            catch (Exception e)
            {
				// An exception during validation becomes a Failure result, with its message fired
				// as an error instead of escaping to the runtime.
				m_helper.FireErrorWithArgs(E_NORMALEXCEPTION, e.Message);	
				dtsExecResult = DTSExecResult.Failure;	
            }
			finally
			{
				m_helper.Release();
			}

            return dtsExecResult;
        }

		public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, 
			IDTSComponentEvents events, IDTSLogging log, object transaction) 
        {
			DTSExecResult dtsExecResult = base.Execute(connections, varDispenser, events, log, transaction);

			m_bFireAgain = true;
			
			IPackageConnection pkgConnection = null;

			try
			{
                m_helper.Init(connections, varDispenser, events,log);
                			
				// PackageConnection yields the connection's name. The manager found by that name
				// must return an IPackageConnection from AcquireConnection; otherwise the cast
				// below throws and the generic catch reports it.
				ConnectionManager cm = connections[PackageConnection];

				object oPkgConnection = cm.AcquireConnection(null);

				if(oPkgConnection == null)
				{
					m_helper.FireError(string.Format(
						Res.ParallelLoop.CantAcquireConnection_1P, PackageConnection));
					return DTSExecResult.Failure;
				}

				m_helper.WriteLog(Res.ParallelLoop.AttemptingToConnectToPackage);

				pkgConnection = (IPackageConnection)oPkgConnection;

				// The package connection is started before the loop is looked up in it. The
				// WaitToFinish in the finally block pairs with this call.
				pkgConnection.Execute();

				// Reset on each run, so ExecutionValue reports only this run's count, which here
				// is 0 or 1.
				m_numSuccessOperations = 0;								

				m_helper.WriteLog(Res.ParallelLoop.ExecutingAction);

				int i=0;
				i++;
				
				// The action runs once. With StopOnFailure set, a failure returns Failure at once,
				// and the finally block still waits on the connection. Otherwise an error is fired
				// and the run can still end in Success.
				if (_ExecuteAction(pkgConnection, transaction)) 
				{
					m_numSuccessOperations++;
				} 
				else 
				{	
					if(StopOnFailure)
					{
						return DTSExecResult.Failure;
					}
					else
					{
						m_helper.FireError(Res.ParallelLoop.ActionExecuteFailed);
					}
				}

				if (events != null) 
				{
					if (m_bFireAgain) 
					{
						// Cleared before the call so the runtime can set it back to true by ref if
						// it wants more progress events. Here i is 1, so the percent passed is
						// 100.
						m_bFireAgain = false;
						events.FireProgress(Res.ParallelLoop.ActionComplete, (i * 100) / 1, 0, 1, null, ref m_bFireAgain);
					}

					// A cancel request checked after the action still yields Canceled, even though
					// the work has already finished.
					if (events.FireQueryCancel()) 
					{
						return DTSExecResult.Canceled;
					}
				}

                dtsExecResult = DTSExecResult.Success;
			}
			catch(ApplicationException)
			{
				// An ApplicationException only sets Failure and fires no error. Other exceptions
				// fire an error carrying their message.
				dtsExecResult = DTSExecResult.Failure;
			}
			catch (Exception e)
			{
				m_helper.FireErrorWithArgs(E_NORMALEXCEPTION,e.Message);
				dtsExecResult = DTSExecResult.Failure;
			}
			finally
			{
				if(pkgConnection != null)
				{
					// Blocks until the started package connection finishes, on every exit after
					// the Execute call, including early returns and exceptions.
					pkgConnection.WaitToFinish();
					pkgConnection = null;								
				}

				m_helper.Release();

			}

            return dtsExecResult;
        }

		public override object ExecutionValue 
		{
			// Returns the count of successful action runs from the last Execute, boxed as an int.
			get { return m_numSuccessOperations; }
		}

		#endregion

		#region Persitance
        
		public void LoadFromXML(System.Xml.XmlElement rootElement, 
			Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
        {
			if (rootElement == null)
			{
				throw new ArgumentException(Res.Common.DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT);
			}
			
			// Only an element named ParallelLoopData is accepted, which is the name SaveToXML
			// writes.
			if (rootElement.Name != "ParallelLoopData") 
			{
				throw new Exception(Res.ParallelLoop.InvalidDataNode);
            }
            
			// A missing attribute reads as an empty string, and Convert.ToBoolean and
			// Convert.ToInt32 throw FormatException on that. StopOnFailure and MaxExecutables must
			// therefore be present.
			StopOnFailure 	 = Convert.ToBoolean(
				rootElement.GetAttribute("StopOnFailure", 		String.Empty));			
			// The setter turns the name into an ID with GetConnectionID and m_connections, and the
			// getter turns it back with GetConnectionName. The saved XML holds whatever the getter
			// returns.
			PackageConnection= rootElement.GetAttribute("PackageConnection", 	String.Empty);
			ForEachLoop	 	 = rootElement.GetAttribute("ForEachLoop", 		    String.Empty);
			MaxExecutables 	 = Convert.ToInt32(
				rootElement.GetAttribute("MaxExecutables", String.Empty));			
        }

		public void SaveToXML(System.Xml.XmlDocument doc, 
			Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
        {
			if (doc == null)
			{
				throw new ArgumentException(Res.Common.DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT);
			}

			// The element is appended directly to the document as its root. XmlDocument throws if
			// doc already has a document element.
			XmlElement rootElement = doc.CreateElement(null, "ParallelLoopData", null);
			doc.AppendChild(rootElement);			
			rootElement.SetAttribute("StopOnFailure", 		null, StopOnFailure.ToString());
			rootElement.SetAttribute("PackageConnection", 	null, PackageConnection);
			rootElement.SetAttribute("ForEachLoop", 		null, ForEachLoop);
			rootElement.SetAttribute("MaxExecutables", 		null, MaxExecutables.ToString());
		}
		#endregion

		#region IDTSBreakpointSite Members

		public void AcceptBreakpointManager(Microsoft.SqlServer.Dts.Runtime.BreakpointManager manager)
		{
			// This member and the debug and suspend members below all forward to m_helper, so
			// breakpoint and suspend state live there and not in this class.
			m_helper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get
			{
				return m_helper.DebugMode;
			}
			set
			{
				m_helper.DebugMode = value;
			}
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
			get
			{
				return m_helper.SuspendRequired;
			}
			set
			{
				m_helper.SuspendRequired = value;
			}
		}

		#endregion

		#region Accessors
		public bool StopOnFailure 
		{
			get 
			{
				return m_stopOnFail;
			}
			set 
			{ 
				m_stopOnFail = value; 
			}
		}

		public string PackageConnection 
		{
			get 
			{
				return GetConnectionName(m_connections, m_pkgConnection);
			}
			set 
			{ 
				m_pkgConnection = GetConnectionID(m_connections, value); 
			}
		}

		public string ForEachLoop 
		{
			get 
			{
				return m_forEachLoop;
			}
			set 
			{ 
				m_forEachLoop = value; 
			}
		}

		/// <summary>
		/// A value of -1 means the task sets no limit of its own. _ValidateMisc rejects 0 and any
		/// value below -1.
		/// </summary>
		public int MaxExecutables 
		{ 
			get 
			{
				return m_maxExecs;
			}
			set 
			{ 
				m_maxExecs = value; 
			}
		}
		#endregion

		#region Implementation
		private bool _ValidateMisc()
		{
			bool bValidated = false;

			// Valid values are -1 or any positive count. For example, 4 passes, while 0 and -5
			// fire MaxExecsInvalid.
			if(MaxExecutables<-1 || MaxExecutables==0)
			{
				m_helper.FireError(Res.ParallelLoop.MaxExecsInvalid);
			}
			else
			{
				bValidated = true;
			}

			return bValidated;
		}

		private bool _ValidateConnections()
		{
			bool bValidated = true;

			// Passes the connection's name and the expected connection type. The helper's answer
			// becomes the check's result.
			bValidated = m_helper.ValidateConnection(PackageConnection, "PACKAGE");

			return bValidated;
		}
	
		private bool _ValidateVariables()
		{
			bool bValidated = true;

			return bValidated;
		}
		
		private bool _ExecuteAction(IPackageConnection connection, object transaction) 
		{
            bool bSuccess = true;
            try
            {
                // The loop is looked up in the started package by the path stored in ForEachLoop.
                // The cast throws if the object found is not a ForEachLoop, and the generic catch
                // reports that.
                Microsoft.SqlServer.Dts.Runtime.ForEachLoop loop = 
                    (ForEachLoop)connection.GetObjectFromPackage(this.ForEachLoop);

				if(loop == null)
				{
					throw new Exception(Res.ParallelLoop.LoopInvalid);
				}

				// The source loop must be disabled. If it is enabled, the action is rejected with
				// DisableLoop and no copies are built.
				if(!loop.Disable)
				{
					throw new Exception(Res.ParallelLoop.DisableLoop);
				}

                ArrayList pkgs = _SetupLoopsPkg(loop);

				ArrayList threadStates = new ArrayList();

				// Each copy package gets one thread. Its ThreadState carries the package and the
				// outer transaction and, after the run, any exception.
				foreach (Microsoft.SqlServer.Dts.Runtime.Package pkg in pkgs)
				{
					ThreadState state = new ThreadState();
					state.Thread		= new Thread(new ParameterizedThreadStart(_ExecuteLoop));
					state.Package		= pkg;
					state.Transaction   = transaction;
					state.Thread.Start(state);
					threadStates.Add(state);
				}

				// Every thread is joined and its variables copied back before any exception is
				// looked at, so all copies finish first. Copies merge in start order, so when
				// several copies change the same variable, the last one joined wins.
				foreach (ThreadState state in threadStates)
				{
					state.Thread.Join();

					_CopyVars(state.Package, loop.Parent);
				}

				foreach (ThreadState state in threadStates)					
				{					
					// Only the first stored exception, in start order, is rethrown. An
					// ApplicationException from a non-success run is caught below without firing
					// another error.
					if (state.Exception!=null)
					{
						throw state.Exception;
					}
				}
			}
			catch(ApplicationException)
			{
				bSuccess = false;
			}
			catch(Exception e)
			{
				bSuccess = false;

				m_helper.FireErrorWithArgs(E_NORMALEXCEPTION,e.Message);
			}
               
            return bSuccess;
        }

        private ArrayList _SetupLoopsPkg(ForEachLoop loop)
        {
            ArrayList pkgs = new ArrayList();

            // Walks up the parent chain to the topmost container and casts it to Package, which
            // supplies the connections and the concurrency limit.
            DtsContainer c = loop;

            while(c.Parent != null)
            {
                c = c.Parent;
            }

            Microsoft.SqlServer.Dts.Runtime.Package pkg = (Microsoft.SqlServer.Dts.Runtime.Package)c;

            // This single wrapper around the source loop's enumerator is given to every copy's
            // enumerator below.
            ParallelForEachEnumerator.Wrapper pforEachEnum0 = new ParallelForEachEnumerator.Wrapper(loop.ForEachEnumerator);

            pforEachEnum0.SetTask(this);

            XmlDocument loopXML = new XmlDocument();

            // The source loop is saved to XML, and its enumerator's CreationName is then rewritten
            // to ParallelForEachEnumerator's assembly-qualified type. Each copy loaded from this
            // XML therefore gets that enumerator instead of the original.
            loop.SaveToXML(ref loopXML, loopXML.DocumentElement, null);

            XmlNamespaceManager ns = new XmlNamespaceManager(loopXML.NameTable);

            ns.AddNamespace("DTS", "www.microsoft.com/SqlServer/Dts");

            XmlElement loopEnumTypeElem = (XmlElement)loopXML.SelectSingleNode("DTS:Executable/DTS:ForEachEnumerator/DTS:Property[@DTS:Name='CreationName']", ns);

            loopEnumTypeElem.InnerText = typeof(ParallelForEachEnumerator).AssemblyQualifiedName;

            // now we have the loop XML with the parallel enum

            ArrayList sameConns = new ArrayList();

            // Connections with RetainSameConnection set to true are collected and passed in when
            // each copy package is created. All connections are also cloned from XML below.
            foreach (ConnectionManager cm in pkg.Connections)
            {
                if(cm.Properties.Contains("RetainSameConnection")
                    && Convert.ToBoolean(cm.Properties["RetainSameConnection"].GetValue(cm)))
                {
                    sameConns.Add(DtsConvert.ToConnectionManager90(cm));
                }
            }

            Object[] sameConnsArray = sameConns.ToArray();

            // Concurrency is the smaller of the package limit and MaxExecutables when both are
            // set; otherwise it is whichever one is set, with -1 meaning unset. For example,
            // package 8 and task 3 give 3; package -1 and task 5 give 5; both -1 give
            // ProcessorCount + 2, which is 6 on four cores.
            int concurrency = -1;

            if (pkg.MaxConcurrentExecutables!=-1 && MaxExecutables!=-1)
            {
                concurrency = Math.Min(pkg.MaxConcurrentExecutables, MaxExecutables);
            }
            else
            {
                if (pkg.MaxConcurrentExecutables!=-1)
                {
                    concurrency=pkg.MaxConcurrentExecutables;
                }
                else
                {
                    concurrency=MaxExecutables;
                }
            }

            if(concurrency == -1)
            {
                concurrency = Environment.ProcessorCount + 2;
            }

            // This COM object creates the copy packages. It is released in the finally block even
            // if building a copy throws.
            CZSSISPlus.Utils90 utils = new CZSSISPlus.Utils90Class();

            try
            {
                for (int i = 0; i < concurrency; i++)
                {
                    // Builds one copy package per concurrency slot, each created with the array of
                    // retained connections.
                    Microsoft.SqlServer.Dts.Runtime.Package cpkg = DtsConvert.ToPackage((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPackage90)utils.CreateParallelPackage(ref sameConnsArray));

                    // Each non-system variable of the loop's parent is added to the copy unless
                    // the copy already has one with that name. The value, read-only flag,
                    // namespace and expression settings are carried over.
                    foreach (Microsoft.SqlServer.Dts.Runtime.Variable v in loop.Parent.Variables)
                    {
                        if (v.SystemVariable)
                        {
                            continue;
                        }

                        if (!cpkg.Variables.Contains(v.Name))
                        {
                            Variable pv = cpkg.Variables.Add(v.Name, v.ReadOnly, v.Namespace, v.Value);
                            pv.EvaluateAsExpression = v.EvaluateAsExpression;
                            pv.Expression = v.Expression;
                            pv.RaiseChangedEvent = v.RaiseChangedEvent;
                        }
                    }

                    // Every connection of the top package is recreated in the copy from its
                    // creation name and then filled from its saved XML.
                    foreach (ConnectionManager cm in pkg.Connections)
                    {
                        ConnectionManager cpcm = cpkg.Connections.Add(cm.CreationName);

                        XmlDocument cmXML = new XmlDocument();

                        cm.SaveToXML(ref cmXML, cmXML.DocumentElement, null);

                        cpcm.LoadFromXML(cmXML.DocumentElement, null);
                    }

                    // set package-level properties
                    cpkg.PackagePriorityClass = pkg.PackagePriorityClass;
                    cpkg.LoggingMode = pkg.LoggingMode;

                    ForEachLoop cloop = (ForEachLoop)cpkg.Executables.Add(loop.CreationName);

                    // The copy loop is loaded from the edited XML and then enabled, because the
                    // source loop it was saved from had to be disabled.
                    cloop.LoadFromXML(loopXML.DocumentElement, null);

                    cloop.Disable = false;

					// Any ParallelLoopTask directly inside the copy loop gets its ForEachLoop path
					// rewritten to use the copy loop's name.
					_FixLoopRefs(cloop);

                    ParallelForEachEnumerator pforEachEnum = (ParallelForEachEnumerator)cloop.ForEachEnumerator.InnerObject;

                    pforEachEnum.Enumerator = pforEachEnum0;

                    pkgs.Add(cpkg);
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(utils);
            }

            return pkgs;
        }

        private void _CopyVars(DtsContainer src, DtsContainer dest)
        {
			// Each source variable that is neither a system variable nor expression-based is
			// locked by name, for read in the source and for write in the destination.
			// GetVariables then returns all the locked variables in one collection.
			foreach (var v in src.Variables)
			{
				if (v.SystemVariable || v.EvaluateAsExpression)
				{
					continue;
				}

				src.VariableDispenser.LockForRead(v.Name);
				dest.VariableDispenser.LockForWrite(v.Name);
			}

			Variables srcVars = null;

			src.VariableDispenser.GetVariables(ref srcVars);

            Variables destVars = null;
            dest.VariableDispenser.GetVariables(ref destVars);

			try
			{
				foreach (Variable v in srcVars)
				{
					// A value is written only when it differs by object.Equals, so two nulls count
					// as equal and are left alone.
					if (!Equals(destVars[v.Name].Value, v.Value))
					{
						destVars[v.Name].Value = v.Value;
					}
				}
			}
			finally
			{
				// Both collections are unlocked even if a copy fails, which releases the locks
				// taken above.
				destVars.Unlock();
				srcVars.Unlock();
			}
		}

		private void _FixLoopRefs(ForEachLoop loop)
		{
			foreach (Executable expckgObject in loop.Executables)
			{
				TaskHost task = expckgObject as TaskHost;

				if (task == null || !(task.InnerObject is ParallelLoopTask))
				{
					continue;
				}

				ParallelLoopTask ptask = (ParallelLoopTask) task.InnerObject;

				// The path is split on backslashes. The first segment that the copy loop's name
				// starts with is replaced by that name, and the path is kept from that segment on.
				// For example, A\B\C with loop name B gives B\C.
				string[] paths = ptask.ForEachLoop.Split('\\');

				int index = 0;

				while (!loop.Name.StartsWith(paths[index]))
				{
					index++;
				}

				paths[index] = loop.Name;

				ptask.ForEachLoop = string.Join("\\", paths, index, paths.Length - index);
			}
		}

		/// <summary>
		/// A per-thread record: _ExecuteLoop writes it and _ExecuteAction reads it after Join.
		/// Exception stays null when the package run succeeded.
		/// </summary>
		public class ThreadState
		{
			public Thread Thread;
			public Microsoft.SqlServer.Dts.Runtime.Package Package;
			public object Transaction;
			public Exception Exception;
		}

        /// <summary>
        /// Executes a package loop in a thread
        /// </summary>
        private void _ExecuteLoop(object arg)
        {
			ThreadState state = (ThreadState) arg;

			try
			{
				// Runs the copy with no variables or connections passed, with events forwarded
				// through EventHandler to the task's events, and with the task's log and the outer
				// transaction.
				DTSExecResult result = state.Package.Execute(null, null, new EventHandler(m_helper.Events), m_helper.Log, state.Transaction);

				if (result != DTSExecResult.Success)
				{
					// A non-success result becomes a bare ApplicationException, which
					// _ExecuteAction rethrows and then catches without firing another error.
					state.Exception = new ApplicationException();
				}
			}
			catch (Exception ex)
			{
				state.Exception = ex;
			}
        }

		/// <summary>
		/// Forwards child package errors, warnings, information, progress, custom, breakpoint and
		/// cancel events to the task's component events. Status, pre/post, task-failed and variable
		/// events are dropped.
		/// </summary>
		private class EventHandler : IDTSEvents
		{
			private readonly IDTSComponentEvents m_events;

			public EventHandler(IDTSComponentEvents events)
			{
				m_events = events;
			}

			public void OnBreakpointHit(IDTSBreakpointSite breakpointSite, BreakpointTarget breakpointTarget)
			{
				m_events.FireBreakpointHit(breakpointTarget);
			}

			public void OnCustomEvent(TaskHost taskHost, string eventName, string eventText, 
				ref object[] arguments, string subComponent, ref bool fireAgain)
			{
				m_events.FireCustomEvent(eventName, eventText, ref arguments, subComponent, ref fireAgain);
			}

			public bool OnError(DtsObject source, int errorCode, string subComponent, 
				string description, string helpFile, int helpContext, string idofInterfaceWithError)
			{
				return m_events.FireError(errorCode, subComponent, description, helpFile, helpContext);
			}

			public void OnExecutionStatusChanged(Executable exec, DTSExecStatus newStatus, ref bool fireAgain)
			{
			}

			public void OnInformation(DtsObject source, int informationCode, string subComponent, 
				string description, string helpFile, int helpContext, string idofInterfaceWithError, 
				ref bool fireAgain)
			{
				m_events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, 
					ref fireAgain);
			}

			public void OnPostExecute(Executable exec, ref bool fireAgain)
			{
			}

			public void OnPostValidate(Executable exec, ref bool fireAgain)
			{
			}

			public void OnPreExecute(Executable exec, ref bool fireAgain)
			{
			}

			public void OnPreValidate(Executable exec, ref bool fireAgain)
			{
			}

			public void OnProgress(TaskHost taskHost, string progressDescription, int percentComplete, 
				int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
			{
				m_events.FireProgress(progressDescription, percentComplete, progressCountLow, progressCountHigh, 
					subComponent, ref fireAgain);
			}

			public bool OnQueryCancel()
			{
				return m_events.FireQueryCancel();
			}

			public void OnTaskFailed(TaskHost taskHost)
			{
			}

			public void OnVariableValueChanged(DtsContainer DtsContainer, Variable variable, ref bool fireAgain)
			{
			}

			public void OnWarning(DtsObject source, int warningCode, string subComponent, 
				string description, string helpFile, int helpContext, string idofInterfaceWithError)
			{
				m_events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
			}
		}
		#endregion

		#region Fields

		private const int E_NORMALEXCEPTION = -1073548540;

		private Microsoft.SqlServer.Dts.Runtime.Connections m_connections;

		private TaskHelper m_helper;

		/// <summary>
		/// Shared by Execute's progress call and the runtime, which can set it false through the
		/// ref argument to stop further progress events.
		/// </summary>
		bool m_bFireAgain = true;

		int m_numSuccessOperations;

		bool   m_stopOnFail   = true;
		string m_pkgConnection= String.Empty;
		string m_forEachLoop  = String.Empty;
		/// <summary>
		/// The default of -1 leaves the concurrency limit to the package, or to the processor
		/// count.
		/// </summary>
		int    m_maxExecs	  = -1;

		#endregion	
    }
}

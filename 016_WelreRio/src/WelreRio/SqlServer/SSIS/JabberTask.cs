/*
 * Implements an SSIS control-flow task that either sends a Jabber message to one or more
 * recipients, or waits for an incoming message and stores its text in a package variable. Settings
 * are persisted through LoadFromXML and SaveToXML. The runtime then calls InitializeTask, followed
 * by Validate and Execute, and each of these two brackets its work between taskHelper.Init and
 * taskHelper.Release. Execute dispatches through ExecuteCurrentAction to OnSendMessage or
 * OnReceiveMessage, which both acquire a connection from the chosen connection manager and close
 * it in a finally block. The Is...Variable flags decide whether recipient, subject, body and HTML
 * are read from a package variable or taken from the stored text.
 */
namespace WelreRio.SqlServer.SSIS
{
	#region Using directives.
	// --------------------------------------------------------------------
	#region Using SYSTEM
	using System;
	using System.Xml;
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	#endregion

	#region Using MICROSOFT
	// --------------------------------------------------------------------
	using Microsoft.SqlServer.Dts.Runtime;

	using System.Security.Cryptography;
	using jabber.connection;
	using jabber.client;
	using jabber.protocol.client;
	#endregion
	// --------------------------------------------------------------------
	#endregion
	//#############################################################
	// Jabber Task.
	//---------------------------------------------------------------------
	//#############################################################

	/// <summary>
	/// JabberTask
	/// </summary>
	[DtsTask
	(
		DisplayName = @"Jabber Task",
		IconResource = @"Jabber.Icon.ico",
		TaskContact = @"Jabber Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
		TaskType = @"DTS100",
		LocalizationType = typeof(JabberTask),
		UITypeName = @"WelreRio.SqlServer.SSIS.JabberTaskUI, WelreRio.SSISPlus.UI.2016" +
			@", Version=1.0.0.0" +
			@", Culture=Neutral" +
			@", PublicKeyToken=16cf490bb80c34ea"
	)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Guid("B364F332-F78E-4745-90FB-887FED62967F")]
	//---------------------------------------------------------------------
	public class JabberTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region Type members
		//---------------------------------------------------------------------
		#region Enums

		public enum ActionTypes
		{
			SendMessage,

			ReceiveMessage
		}

		/// <summary>
		/// Used only when sending; OnSendMessage maps each of the five values one-to-one onto the
		/// Jabber library's MessageType.
		/// </summary>
		public enum MessageTypes
		{
			Normal,

			Chat,

			GroupChat,

			Headline,

			Error
		}

		#endregion

		#endregion

		//---------------------------------------------------------------------
		//#################################################################
		#region Field members

		const int ExecuteFailedErrorCode = -1073548540;

		/// <summary>
		/// Recipient addresses that OnReceiveMessage fills before connecting and that its message
		/// handler reads; an empty array means messages from any sender are accepted.
		/// </summary>
		string[] jabberTo = new string[] { };

		/// <summary>
		/// Set by the receive handler once a matching message has been stored, and waited on by
		/// OnReceiveMessage; being auto-reset, each successful wait consumes one signal.
		/// </summary>
		System.Threading.AutoResetEvent receiveEvent = new System.Threading.AutoResetEvent(false);

		Microsoft.SqlServer.Dts.Runtime.Connections connections;
		TaskHelper taskHelper;

		/// <summary>
		/// Returned through ExecutionValue: Execute resets it to 0 and sets it to 1 only when the
		/// action succeeds.
		/// </summary>
		int executionResult;

		/// <summary>
		/// Validate and Execute reset this to true; Execute clears it and then passes it by ref to
		/// FireProgress, which can set it again.
		/// </summary>
		bool suspendExecution = true;

		//---------------------------------------------------------------------
		// Task metadata
		bool stopOnFailure = true;
		ActionTypes action;
		string jabberConnection = string.Empty;
		MessageTypes type;
		bool isMessengerVariable;
		string messenger = string.Empty;
		string thread = string.Empty;
		bool isSubjectVariable;
		string subject = string.Empty;
		bool isBodyVariable;
		string body = string.Empty;
		bool isHtmlVariable;
		string html = string.Empty;
		string resultVariable = string.Empty;
		/// <summary>
		/// Seconds to wait for an incoming message; OnReceiveMessage multiplies it by 1000 for
		/// WaitOne.
		/// </summary>
		int timeout = 3600;

		#endregion
		//#################################################################
		//---------------------------------------------------------------------
		//#################################################################
		#region Task Overrides

		public JabberTask()
		{
			// Created once and shared by all later methods for logging, errors, variables,
			// connection lookup and breakpoint handling.
			this.taskHelper = new TaskHelper(Res.Jabber.Task);
		}
		//---------------------------------------------------------------------
		/// <param name="rootElement">XML root element</param>
		/// <param name="events">Error events</param>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			// Load common properties
			this.taskHelper.LoadFromXml(rootElement, @"JabberTask");

			// Metadata definition
			if (rootElement.HasAttribute("StopOnFailure", string.Empty))
				this.stopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
			// Only StopOnFailure is optional. A missing attribute comes back as an empty string,
			// and Enum.Parse, Convert.ToBoolean and Convert.ToInt32 all throw on an empty string,
			// so the other attributes must be present. Enum.Parse also accepts a numeric string
			// such as "5", which yields an undefined action.
			this.Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));
			// Assigned through the property setter, so the stored field holds the result of
			// GetConnectionID rather than the raw attribute text.
			this.JabberConnection = rootElement.GetAttribute("JabberConnection", string.Empty);
			this.Type = (MessageTypes)Enum.Parse(typeof(MessageTypes), rootElement.GetAttribute("Type", string.Empty));
			this.IsMessengerVariable = Convert.ToBoolean(rootElement.GetAttribute("IsMessengerVariable", string.Empty));
			this.Messenger = rootElement.GetAttribute("Messenger", string.Empty);
			this.Thread = rootElement.GetAttribute("Thread", string.Empty);
			this.IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable", string.Empty));
			this.Subject = rootElement.GetAttribute("Subject", string.Empty);
			this.IsBodyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsBodyVariable", string.Empty));
			this.Body = rootElement.GetAttribute("Body", string.Empty);
			this.IsHtmlVariable = Convert.ToBoolean(rootElement.GetAttribute("IsHtmlVariable", string.Empty));
			this.Html = rootElement.GetAttribute("Html", string.Empty);
			this.Result = rootElement.GetAttribute("Result", string.Empty);
			this.Timeout = Convert.ToInt32(rootElement.GetAttribute("Timeout", string.Empty));
		}
		//---------------------------------------------------------------------
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// Create task root element
			XmlElement taskElement = this.taskHelper.CreateRootElement(doc, @"JabberTask");

			// Save metadata
			taskElement.SetAttribute(@"StopOnFailure", null, this.stopOnFailure.ToString());
			taskElement.SetAttribute(@"Action", null, this.Action.ToString());
			// Writes the field itself, which is the value GetConnectionID produced, not the name
			// the JabberConnection getter returns.
			taskElement.SetAttribute(@"JabberConnection", null, this.jabberConnection);
			taskElement.SetAttribute(@"Type", null, this.Type.ToString());
			taskElement.SetAttribute(@"IsMessengerVariable", this.IsMessengerVariable.ToString());
			taskElement.SetAttribute(@"Messenger", this.Messenger);
			taskElement.SetAttribute(@"Thread", this.Thread);
			taskElement.SetAttribute(@"IsSubjectVariable", this.IsSubjectVariable.ToString());
			taskElement.SetAttribute(@"Subject", this.Subject);
			taskElement.SetAttribute(@"IsBodyVariable", this.IsBodyVariable.ToString());
			taskElement.SetAttribute(@"Body", this.Body);
			taskElement.SetAttribute(@"IsHtmlVariable", this.IsHtmlVariable.ToString());
			taskElement.SetAttribute(@"Html", this.Html);
			taskElement.SetAttribute(@"Result", null, this.Result);
			taskElement.SetAttribute(@"Timeout", null, this.Timeout.ToString());
		}
		//---------------------------------------------------------------------
		public override void InitializeTask
		(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSInfoEvents events,
			IDTSLogging log,
			EventInfos eventInfos,
			LogEntryInfos logEntryInfos,
			ObjectReferenceTracker refTracker
		)
		{
			// Kept so the JabberConnection property can translate between a connection name and
			// its ID.
			this.connections = connections;

			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

			this.taskHelper.TrackInitialize();

			// Logging definition
			logEntryInfos.Add(Res.Jabber.Task, Res.Jabber.LogEntryDesc, DTSLogEntryFrequency.Occasional);
		}
		//---------------------------------------------------------------------
		public override DTSExecResult Validate
		(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log)
		{
			DTSExecResult result = base.Validate(connections, variableDispenser, events, log);

			this.suspendExecution = true;

			try
			{
				this.taskHelper.Init(connections, variableDispenser, events, log, false);

				// The checks short-circuit in this order, so ValidateRequiredOptions fires its
				// errors only when the connection and variable checks have passed.
				if (!ValidateDependencies() || !ValidateOptions() || !ValidateRequiredOptions())
					result = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				// Log and fire error
				taskHelper.FireErrorWithArgs(ExecuteFailedErrorCode, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				// Release is paired with Init on every path, including a failure or an exception.
				this.taskHelper.Release();
			}

			return result;
		}
		//---------------------------------------------------------------------
		public override DTSExecResult Execute
		(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log,
			object transaction
		)
		{
			// The base result is replaced by every path that reaches the end of the try block.
			DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);

			this.suspendExecution = true;

			try
			{
				taskHelper.Init(connections, variableDispenser, events, log, true);

				// Reset so that an ExecutionValue of 1 from an earlier run does not carry over
				// into this one.
				this.executionResult = 0;

				// Log execution start
				taskHelper.WriteLog(string.Format(Res.Jabber.ExecutingAction_1P, this.Action));

				int step = 1;
				// Execute current action
				if (ExecuteCurrentAction())
					this.executionResult = 1;
				else
				{
					// When StopOnFailure is true, the method returns Failure at once; the finally
					// block still releases the helper. When it is false, an error is fired but
					// execution continues, so the task can still end with Success while
					// ExecutionValue is 0.
					if (this.StopOnFailure)
						return DTSExecResult.Failure;
					else
						taskHelper.FireError(Res.Jabber.ActionExecuteFailed);
				}

				if (events != null)
				{
					if (suspendExecution)
					{
						suspendExecution = false;
						// The task has exactly one step, so step * 100 / 1 reports 100 percent.
						// suspendExecution is passed as the ref fireAgain argument.
						events.FireProgress
						(
							Res.Jabber.ActionComplete,
							step * 100 / 1,
							0,
							1,
							null,
							ref suspendExecution
						);
					}

					// Check for cancellation
					if (events.FireQueryCancel())
						return DTSExecResult.Canceled;
				}

				result = DTSExecResult.Success;
			}
			catch (ApplicationException)
			{
				result = DTSExecResult.Failure;
			}
			catch (Exception exception)
			{
				// Log and fire error
				taskHelper.FireErrorWithArgs(ExecuteFailedErrorCode, exception.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				this.taskHelper.Release();
			}

			return result;
		}
		//---------------------------------------------------------------------
		public override object ExecutionValue
		{
			get
			{
				// Either 0 or 1, as set in Execute.
				return executionResult;
			}
		}
		#endregion
		//#################################################################
		//---------------------------------------------------------------------
		//#################################################################
		#region IDTSBreakpointSite Members
		//---------------------------------------------------------------------
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			this.taskHelper.BreakpointManager = manager;
		}
		//---------------------------------------------------------------------
		public bool DebugMode
		{
			get
			{
				return this.taskHelper.DebugMode;
			}
			set
			{
				this.taskHelper.DebugMode = value;
			}
		}
		//---------------------------------------------------------------------
		public void ResumeExecution()
		{
			this.taskHelper.ResumeExecution();
		}
		//---------------------------------------------------------------------
		public void SuspendExecution()
		{
			this.taskHelper.SuspendExecution();
		}
		//---------------------------------------------------------------------
		public bool SuspendRequired
		{
			get
			{
				return this.taskHelper.SuspendRequired;
			}
			set
			{
				this.taskHelper.SuspendRequired = value;
			}
		}
		#endregion
		//#################################################################
		//---------------------------------------------------------------------
		//#################################################################
		#region Properties
		//---------------------------------------------------------------------
		[Browsable(false)]
		static public string TaskDisplayName
		{
			get
			{
				return Res.Jabber.Task;
			}
		}

		[Browsable(false)]
		static public string TaskDescription
		{
			get
			{
				return Res.Jabber.TaskDescription;
			}
		}

		public bool StopOnFailure
		{
			get
			{
				return this.stopOnFailure;
			}
			set
			{
				this.stopOnFailure = value;
			}
		}

		public ActionTypes Action
		{
			get
			{
				return this.action;
			}
			set
			{
				this.action = value;
			}
		}

		public string JabberConnection
		{
			get
			{
				// The field stores the connection ID; the getter turns it back into a name using
				// the connections captured in InitializeTask.
				return base.GetConnectionName(this.connections, this.jabberConnection);
			}
			set
			{
				this.jabberConnection = base.GetConnectionID(this.connections, value);
			}
		}

		public MessageTypes Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public bool IsMessengerVariable
		{
			get
			{
				return this.isMessengerVariable;
			}
			set
			{
				this.isMessengerVariable = value;
			}
		}

		public string Messenger
		{
			get
			{
				return this.messenger;
			}
			set
			{
				this.messenger = value;
			}
		}

		public string Thread
		{
			get
			{
				return this.thread;
			}
			set
			{
				this.thread = value;
			}
		}

		public bool IsSubjectVariable
		{
			get
			{
				return this.isSubjectVariable;
			}
			set
			{
				this.isSubjectVariable = value;
			}
		}

		public string Subject
		{
			get
			{
				return this.subject;
			}
			set
			{
				this.subject = value;
			}
		}

		public bool IsBodyVariable
		{
			get
			{
				return this.isBodyVariable;
			}
			set
			{
				this.isBodyVariable = value;
			}
		}

		public string Body
		{
			get
			{
				return this.body;
			}
			set
			{
				this.body = value;
			}
		}

		public bool IsHtmlVariable
		{
			get
			{
				return this.isHtmlVariable;
			}
			set
			{
				this.isHtmlVariable = value;
			}
		}

		public string Html
		{
			get
			{
				return this.html;
			}
			set
			{
				this.html = value;
			}
		}

		public string Result
		{
			get
			{
				return this.resultVariable;
			}
			set
			{
				this.resultVariable = value;
			}
		}

		public int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				this.timeout = value;
			}
		}

		#endregion
		//#################################################################
		//---------------------------------------------------------------------
		//#################################################################
		#region Helper methods

		bool ExecuteCurrentAction()
		{
			// Returns true only when the selected action completes without throwing; the log entry
			// after the switch is written only on that path.
			bool rv = true;

			try
			{
				switch (Action)
				{
					case ActionTypes.SendMessage: OnSendMessage(); break;
					case ActionTypes.ReceiveMessage: OnReceiveMessage(); break;
					// Reachable when a numeric action value from the persisted XML matches no
					// named member.
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, this.Action));
				}

				this.taskHelper.WriteLog(string.Format(Res.Jabber.LogExecutedAction_1P, this.Action.ToString()));
			}
			catch (ApplicationException)
			{
				rv = false;
			}
			catch (Exception ex)
			{
				rv = false;

				this.taskHelper.FireErrorWithArgs(ExecuteFailedErrorCode, ex.Message);
			}

			return rv;
		}
		//---------------------------------------------------------------------
		void OnSendMessage()
		{
			// The recipient variable is read without an empty-name check here, whereas
			// OnReceiveMessage and the three lines below check for a blank name first.
			string recepient = this.IsMessengerVariable ? this.taskHelper.GetVariable(Messenger) as string : Messenger;
			// Nested conditional: with the flag set and no variable name, the result is an empty
			// string; with the flag set, it is the variable's value cast to string, or null if the
			// value is not a string; otherwise it is GetFormattedParameterValue applied to the
			// stored text.
			string _subject = this.IsSubjectVariable ? string.IsNullOrEmpty(Subject) ? string.Empty : this.taskHelper.GetVariable(Subject) as string : this.taskHelper.GetFormattedParameterValue(Subject);
			string _body = this.IsBodyVariable ? string.IsNullOrEmpty(Body) ? string.Empty : this.taskHelper.GetVariable(Body) as string : this.taskHelper.GetFormattedParameterValue(Body);
			string _html = this.IsHtmlVariable ? string.IsNullOrEmpty(Html) ? string.Empty : this.taskHelper.GetVariable(Html) as string : this.taskHelper.GetFormattedParameterValue(Html);

			Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = this.taskHelper.GetConnectionManager(this.JabberConnection);

			//---------------------------------------------------------------------
			// SEND MESSAGE
			//---------------------------------------------------------------------
			IJabberConnection jc = (IJabberConnection)cm.AcquireConnection(null);

			// jc.Close in the finally block runs whether or not the writes succeed.
			JabberClient client = (JabberClient)jc.Connect();
			try
			{
				Message msg = new Message(client.Document);
				// No default case is needed for the five named values; an undefined value leaves
				// the message type as the Message constructor set it.
				switch (Type)
				{
					case MessageTypes.Normal:
						msg.Type = MessageType.normal;
						break;
					case MessageTypes.Chat:
						msg.Type = MessageType.chat;
						break;
					case MessageTypes.GroupChat:
						msg.Type = MessageType.groupchat;
						break;
					case MessageTypes.Headline:
						msg.Type = MessageType.headline;
						break;
					case MessageTypes.Error:
						msg.Type = MessageType.error;
						break;
				}

				// Only non-empty parts are assigned, so a blank subject leaves that element off
				// the message.
				if (!string.IsNullOrEmpty(Thread))
					msg.Thread = Thread;
				if (!string.IsNullOrEmpty(_subject))
					msg.Subject = _subject;
				if (!string.IsNullOrEmpty(_body))
					msg.Body = _body;
				if (!string.IsNullOrEmpty(_html))
					msg.Html = _html;

				// One Message object is reused and its To is overwritten before each write. For
				// example, "a@x;b@y" produces two writes. Empty entries are kept, unlike the split
				// in OnReceiveMessage.
				foreach (var targetRecipient in recepient.Split(';'))
				{
					msg.To = targetRecipient;

					client.Write(msg);
				}
			}
			finally
			{
				jc.Close();
			}
		}
		//---------------------------------------------------------------------
		void OnReceiveMessage()
		{
			// A blank variable name yields an empty string, which splits to an empty jabberTo,
			// meaning messages are accepted from any sender.
			string recepient = this.IsMessengerVariable ?
				string.IsNullOrEmpty(Messenger) ?
				string.Empty : this.taskHelper.GetVariable(Messenger) as string :
				Messenger;
			jabberTo = recepient.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = this.taskHelper.GetConnectionManager(this.JabberConnection);

			//---------------------------------------------------------------------
			// RECEIVE MESSAGE
			//---------------------------------------------------------------------
			IJabberConnection jc = (IJabberConnection)cm.AcquireConnection(null);

			JabberClient client = (JabberClient)jc.Connect();
			try
			{
				// Announces available presence at the client's own priority before the handler is
				// attached and the wait begins.
				client.Presence(PresenceType.available, "Getting messages", null, client.Priority);

				client.OnMessage += delegate (object sender, Message msg)
				{
					int index = 0;
					// index starts at 0, so with no filter every message matches. Otherwise
					// FindIndex returns -1 unless the sender's bare address equals an entry,
					// compared case-insensitively under the current culture.
					if (jabberTo.Length > 0)
						index = Array.FindIndex(jabberTo, c =>
							msg.From.Bare.Equals(c, StringComparison.CurrentCultureIgnoreCase));

					if (index != -1)
					{
						// The plain body is preferred; the HTML part is used only when the body is
						// null or empty.
						string bodyOrHtml = msg.Body;
						if (string.IsNullOrEmpty(bodyOrHtml))
							bodyOrHtml = msg.Html;

						// The result variable is locked for writing, and Unlock sits in a finally
						// block so the lock is released even if the assignment throws.
						Variables vars = this.taskHelper.GetVariable(Result, true);
						try
						{
							vars[Result].Value = bodyOrHtml;
						}
						finally
						{
							vars.Unlock();
						}

						// Wakes the WaitOne below so the receive can finish before the timeout.
						receiveEvent.Set();
					}
				};

				// The timeout is in seconds, so the default of 3600 waits at most 3,600,000 ms.
				// A timeout without a matching message is reported as a failed action.
				if (!receiveEvent.WaitOne(Timeout * 1000, false))
					throw new TimeoutException("No matching message was received before the timeout expired.");
			}
			finally
			{
				jc.Close();
			}
		}
		//---------------------------------------------------------------------
		bool ValidateDependencies()
		{
			bool isValid = true;

			// The only dependency is the Jabber connection, which must resolve through the helper.
			if (isValid)
				isValid = this.taskHelper.ValidateConnection(this.JabberConnection, Res.Common.JabberConnection);

			return isValid;
		}
		//---------------------------------------------------------------------
		bool ValidateOptions()
		{
			bool isValid = true;

			// Each variable-backed value must already resolve to a non-empty string at validation
			// time, and a receive also needs the Result variable to exist. Checking stops at the
			// first failure.
			if (isValid && IsMessengerVariable)
				isValid = !string.IsNullOrEmpty(this.taskHelper.GetVariable(Messenger) as string);
			if (isValid && IsSubjectVariable)
				isValid = !string.IsNullOrEmpty(this.taskHelper.GetVariable(Subject) as string);
			if (isValid && IsBodyVariable)
				isValid = !string.IsNullOrEmpty(this.taskHelper.GetVariable(Body) as string);
			if (isValid && IsHtmlVariable)
				isValid = !string.IsNullOrEmpty(this.taskHelper.GetVariable(Html) as string);
			if (isValid && Action == ActionTypes.ReceiveMessage)
				isValid = null != this.taskHelper.GetVariable(Result);

			return isValid;
		}
		//---------------------------------------------------------------------
		bool ValidateRequiredOptions()
		{
			bool rv = false;

			// Checks the stored text, not variable values, and fires only the first problem found.
			// A send needs a recipient and at least a body or HTML, while the subject is optional;
			// a receive needs a Result variable name.
			if (Action == ActionTypes.SendMessage && string.IsNullOrEmpty(Messenger))
				this.taskHelper.FireError(Res.Jabber.RecipientInvalid);
			else if (Action == ActionTypes.SendMessage && string.IsNullOrEmpty(Body) && string.IsNullOrEmpty(Html))
				this.taskHelper.FireError(Res.Jabber.BodyOrHtmlInvalid);
			else if (Action == ActionTypes.ReceiveMessage && string.IsNullOrEmpty(Result))
				this.taskHelper.FireError(Res.Jabber.ResultInvalid);
			else
				rv = true;

			return rv;
		}

		#endregion
		//#################################################################
		//---------------------------------------------------------------------
	}
}

/*
 * Builds a new mail message from configured settings, or reuses an existing message, optionally
 * signs and/or encrypts it, and then sends it through a mail connection or writes it to a file as
 * an SSIS task. Settings live in private fields; connection-backed properties store a connection
 * ID but expose the connection name, mapped through the Connections collection captured in
 * InitializeTask. LoadFromXML and SaveToXML persist those fields as attributes of one root
 * element. Validate chains ValidateSettings, ValidateConnections and ValidateTaskInfo, while
 * Execute runs ExecuteAction once, which uses CreateMessage, GetTaskParameterValue and SetHeaders
 * for new mail. Both Validate and Execute bracket their work with TaskHelper Init and Release.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.Security.Certificates;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class as an SSIS task with its designer UI type; persistence, breakpoint and
	/// suspend support are implemented by delegating to the shared TaskHelper.
	/// </summary>
	[DtsTask(DisplayName = "Send Mail Task Plus", IconResource = "SendMail.Icon.ico", LocalizationType = typeof(SendMailTask), TaskContact = "Send Mail Task Plus; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;", TaskType = "DTS100", UITypeName = "WelreRio.SqlServer.SSIS.SendMailTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[Guid("2F72CB90-F28B-4E00-BB00-186EE0ED9C9D")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SendMailTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		public enum DeliveryTypes
		{
			Server,
			File
		}

		public enum PriorityTypes
		{
			Low,
			Normal,
			High
		}

		public enum SourceTypes
		{
			DirectInput,
			FileConnection,
			Variable
		}

		/// <summary>
		/// Assigned in InitializeTask; every connection-backed property getter and setter maps
		/// names and IDs through it, so those properties depend on InitializeTask having run first.
		/// </summary>
		private Connections connections;

		/// <summary>
		/// Shared helper for validation, execution, logging and debugging; its Init must precede
		/// variable and connection lookups, and Release follows in each finally block.
		/// </summary>
		private TaskHelper task;

		/// <summary>
		/// Counts successful actions in the latest Execute, so it ends as 0 or 1; surfaced through
		/// ExecutionValue.
		/// </summary>
		private int executionValue;

		private bool isSubjectVariable;

		private SourceTypes toSource;

		private SourceTypes ccSource;

		private SourceTypes bccSource;

		private SourceTypes headersSource;

		private SourceTypes bodyTextSource;

		private SourceTypes bodyHtmlSource;

		private bool isAttachmentVariable;

		private bool isSourceVariable;

		private bool isSigned;

		private bool isPrivateKeyVariable;

		/// <summary>
		/// Password for the PFX private key used when signing; set only through the write-only
		/// Password property or LoadFromXML, and saved through Utils.SavePassword.
		/// </summary>
		internal string m_password = string.Empty;

		private bool isEncrypted;

		private bool isCertificateVariable;

		private DeliveryTypes delivery;

		private bool isTargetVariable;

		/// <summary>
		/// Reset to true by Validate and Execute; Execute clears it before firing progress and
		/// passes it by ref to FireProgress.
		/// </summary>
		private bool copyPerform = true;

		private bool stopOnFailure = true;

		/// <summary>
		/// True builds a message from the field settings; false takes an existing message from
		/// Source.
		/// </summary>
		private bool isNewMail = true;

		private string from = string.Empty;

		private string subject = string.Empty;

		/// <summary>
		/// Holds a connection ID when ToSource is FileConnection; otherwise it holds the literal
		/// text or the variable name as entered.
		/// </summary>
		private string m_to = string.Empty;

		private string cc = string.Empty;

		private string bcc = string.Empty;

		private string headers = string.Empty;

		private string bodyText = string.Empty;

		private string bodyHtml = string.Empty;

		private PriorityTypes priority = PriorityTypes.Normal;

		private string attachment = string.Empty;

		private string source = string.Empty;

		private bool removeSource;

		private string privateKey = string.Empty;

		private string m_certificate = string.Empty;

		private string target = string.Empty;

		private bool overwriteExisting = true;

		[Browsable(false)]
		public static string TaskDisplayName => Res.SendMail.Task;

		[Browsable(false)]
		public static string TaskDescription => Res.SendMail.TaskDescription;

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

		public bool IsNewMail
		{
			get
			{
				return isNewMail;
			}
			set
			{
				isNewMail = value;
			}
		}

		public string From
		{
			get
			{
				return from;
			}
			set
			{
				from = value;
			}
		}

		public bool IsSubjectVariable
		{
			get
			{
				return isSubjectVariable;
			}
			set
			{
				isSubjectVariable = value;
			}
		}

		public string Subject
		{
			get
			{
				return subject;
			}
			set
			{
				subject = value;
			}
		}

		public SourceTypes ToSource
		{
			get
			{
				return toSource;
			}
			set
			{
				toSource = value;
			}
		}

		/// <summary>
		/// The setter branches on the current ToSource, so ToSource has to be assigned before To;
		/// LoadFromXML keeps that order. Cc, Bcc, Headers, BodyText and BodyHtml follow the same
		/// pattern.
		/// </summary>
		public string To
		{
			get
			{
				if (ToSource == SourceTypes.FileConnection)
				{
					return GetConnectionName(connections, m_to);
				}
				return m_to;
			}
			set
			{
				m_to = ((ToSource != SourceTypes.FileConnection) ? value : GetConnectionID(connections, value));
			}
		}

		public SourceTypes CcSource
		{
			get
			{
				return ccSource;
			}
			set
			{
				ccSource = value;
			}
		}

		public string Cc
		{
			get
			{
				if (CcSource == SourceTypes.FileConnection)
				{
					return GetConnectionName(connections, cc);
				}
				return cc;
			}
			set
			{
				cc = ((CcSource != SourceTypes.FileConnection) ? value : GetConnectionID(connections, value));
			}
		}

		public SourceTypes BccSource
		{
			get
			{
				return bccSource;
			}
			set
			{
				bccSource = value;
			}
		}

		public string Bcc
		{
			get
			{
				if (BccSource == SourceTypes.FileConnection)
				{
					return GetConnectionName(connections, bcc);
				}
				return bcc;
			}
			set
			{
				bcc = ((BccSource != SourceTypes.FileConnection) ? value : GetConnectionID(connections, value));
			}
		}

		public SourceTypes HeadersSource
		{
			get
			{
				return headersSource;
			}
			set
			{
				headersSource = value;
			}
		}

		public string Headers
		{
			get
			{
				if (HeadersSource == SourceTypes.FileConnection)
				{
					return GetConnectionName(connections, headers);
				}
				return headers;
			}
			set
			{
				headers = ((HeadersSource != SourceTypes.FileConnection) ? value : GetConnectionID(connections, value));
			}
		}

		public SourceTypes BodyTextSource
		{
			get
			{
				return bodyTextSource;
			}
			set
			{
				bodyTextSource = value;
			}
		}

		public string BodyText
		{
			get
			{
				if (BodyTextSource == SourceTypes.FileConnection)
				{
					return GetConnectionName(connections, bodyText);
				}
				return bodyText;
			}
			set
			{
				bodyText = ((BodyTextSource != SourceTypes.FileConnection) ? value : GetConnectionID(connections, value));
			}
		}

		public SourceTypes BodyHtmlSource
		{
			get
			{
				return bodyHtmlSource;
			}
			set
			{
				bodyHtmlSource = value;
			}
		}

		public string BodyHtml
		{
			get
			{
				if (BodyHtmlSource == SourceTypes.FileConnection)
				{
					return GetConnectionName(connections, bodyHtml);
				}
				return bodyHtml;
			}
			set
			{
				bodyHtml = ((BodyHtmlSource != SourceTypes.FileConnection) ? value : GetConnectionID(connections, value));
			}
		}

		public PriorityTypes Priority
		{
			get
			{
				return priority;
			}
			set
			{
				priority = value;
			}
		}

		public bool IsAttachmentVariable
		{
			get
			{
				return isAttachmentVariable;
			}
			set
			{
				isAttachmentVariable = value;
			}
		}

		public string Attachment
		{
			get
			{
				return attachment;
			}
			set
			{
				attachment = value;
			}
		}

		public bool IsSigned
		{
			get
			{
				return isSigned;
			}
			set
			{
				isSigned = value;
			}
		}

		public bool IsPrivateKeyVariable
		{
			get
			{
				return isPrivateKeyVariable;
			}
			set
			{
				isPrivateKeyVariable = value;
			}
		}

		/// <summary>
		/// Unlike To, the test is inverted: a false IsPrivateKeyVariable means a connection, so the
		/// flag must be set before the value. Certificate, Source and Target behave the same way.
		/// </summary>
		public string PrivateKey
		{
			get
			{
				if (!IsPrivateKeyVariable)
				{
					return GetConnectionName(connections, privateKey);
				}
				return privateKey;
			}
			set
			{
				privateKey = (IsPrivateKeyVariable ? value : GetConnectionID(connections, value));
			}
		}

		[PasswordPropertyText(true)]
		public string Password
		{
			set
			{
				m_password = value;
			}
		}

		public bool IsEncrypted
		{
			get
			{
				return isEncrypted;
			}
			set
			{
				isEncrypted = value;
			}
		}

		public bool IsCertificateVariable
		{
			get
			{
				return isCertificateVariable;
			}
			set
			{
				isCertificateVariable = value;
			}
		}

		public string Certificate
		{
			get
			{
				if (!IsCertificateVariable)
				{
					return GetConnectionName(connections, m_certificate);
				}
				return m_certificate;
			}
			set
			{
				m_certificate = (IsCertificateVariable ? value : GetConnectionID(connections, value));
			}
		}

		public bool IsSourceVariable
		{
			get
			{
				return isSourceVariable;
			}
			set
			{
				isSourceVariable = value;
			}
		}

		public string Source
		{
			get
			{
				if (!IsSourceVariable)
				{
					return GetConnectionName(connections, source);
				}
				return source;
			}
			set
			{
				source = (IsSourceVariable ? value : GetConnectionID(connections, value));
			}
		}

		public bool RemoveSource
		{
			get
			{
				return removeSource;
			}
			set
			{
				removeSource = value;
			}
		}

		public DeliveryTypes Delivery
		{
			get
			{
				return delivery;
			}
			set
			{
				delivery = value;
			}
		}

		public bool IsTargetVariable
		{
			get
			{
				return isTargetVariable;
			}
			set
			{
				isTargetVariable = value;
			}
		}

		public string Target
		{
			get
			{
				if (!IsTargetVariable)
				{
					return GetConnectionName(connections, target);
				}
				return target;
			}
			set
			{
				target = (IsTargetVariable ? value : GetConnectionID(connections, value));
			}
		}

		public bool OverwriteExisting
		{
			get
			{
				return overwriteExisting;
			}
			set
			{
				overwriteExisting = value;
			}
		}

		/// <summary>
		/// Reports executionValue boxed as an int.
		/// </summary>
		public override object ExecutionValue => executionValue;

		public SendMailTask()
		{
			task = new TaskHelper(Res.SendMail.Task);
		}

		/// <summary>
		/// Stores connections before anything else so the name-to-ID mapping in the property
		/// accessors can work, then registers this task's log entry type.
		/// </summary>
		public override void InitializeTask(Connections connections, VariableDispenser variableDispenser, IDTSInfoEvents events, IDTSLogging log, EventInfos eventInfos, LogEntryInfos logEntryInfos, ObjectReferenceTracker refTracker)
		{
			this.connections = connections;
			base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
			task.TrackInitialize();
			logEntryInfos.Add(Res.SendMail.Task, Res.SendMail.LogEntryDesc, DTSLogEntryFrequency.Consistent);
		}

		public override DTSExecResult Validate(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log)
		{
			// Starts from the base result and downgrades it to Failure; any exception becomes an
			// error event carrying its message.
			DTSExecResult result = base.Validate(connections, varDispenser, events, log);
			copyPerform = true;
			try
			{
				task.Init(connections, varDispenser, events, log, false);
				// The checks short-circuit, so when From is empty only the From error is raised
				// and the connection and variable checks are skipped.
				if (!ValidateSettings() || !ValidateConnections() || !ValidateTaskInfo())
				{
					result = DTSExecResult.Failure;
				}
			}
			catch (Exception ex)
			{
				task.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				// Runs even when a validator throws, pairing every Init with a Release.
				task.Release();
			}
			return result;
		}

		public override DTSExecResult Execute(Connections connections, VariableDispenser varDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			// Init is called with true here, whereas Validate passes false.
			DTSExecResult result = base.Execute(connections, varDispenser, events, log, transaction);
			copyPerform = true;
			try
			{
				task.Init(connections, varDispenser, events, log, true);
				executionValue = 0;
				task.WriteLog(Res.SendMail.ExecutingAction);
				// There is exactly one action, so the progress is completed * 100 / 1 = 100 percent,
				// reported once.
				int completed = 1;
				// When StopOnFailure is set, a failed action returns Failure immediately without
				// raising ActionExecuteFailed; otherwise the error is raised and execution
				// continues toward Success. For example, with StopOnFailure false and a failed
				// send, executionValue stays 0 and the result is Success.
				if (ExecuteAction())
				{
					executionValue++;
				}
				else
				{
					if (StopOnFailure)
					{
						return DTSExecResult.Failure;
					}
					task.FireError(Res.SendMail.ActionExecuteFailed);
				}
				// Progress is fired only if copyPerform is still true, and a cancel request turns
				// the result into Canceled even though the action has already run.
				if (events != null)
				{
					if (copyPerform)
					{
						copyPerform = false;
						events.FireProgress(Res.SendMail.ActionComplete, completed * 100 / 1, 0, 1, null, ref copyPerform);
					}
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
				task.FireErrorWithArgs(-1073548540, ex.Message);
				result = DTSExecResult.Failure;
			}
			finally
			{
				task.Release();
			}
			return result;
		}

		/// <summary>
		/// Reads the attributes in dependency order, with each source flag read before its value.
		/// Only StopOnFailure and the Headers pair are optional; since GetAttribute returns an
		/// empty string for a missing attribute, a missing required attribute makes
		/// Convert.ToBoolean or Enum.Parse throw.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			task.LoadFromXml(rootElement, "SendMailTask");
			// If the attribute is absent, the default value true remains.
			if (rootElement.HasAttribute("StopOnFailure"))
			{
				StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure"));
			}
			IsNewMail = Convert.ToBoolean(rootElement.GetAttribute("IsNewMail"));
			From = rootElement.GetAttribute("From");
			IsSubjectVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSubjectVariable"));
			Subject = rootElement.GetAttribute("Subject");
			ToSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("ToSource"));
			To = rootElement.GetAttribute("To");
			CcSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("CcSource"));
			Cc = rootElement.GetAttribute("Cc");
			BccSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BccSource"));
			Bcc = rootElement.GetAttribute("Bcc");
			// If the attribute is absent, HeadersSource stays DirectInput and Headers stays empty.
			if (rootElement.HasAttribute("HeadersSource"))
			{
				HeadersSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("HeadersSource"));
				Headers = rootElement.GetAttribute("Headers");
			}
			BodyTextSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BodyTextSource"));
			BodyText = rootElement.GetAttribute("BodyText");
			BodyHtmlSource = (SourceTypes)Enum.Parse(typeof(SourceTypes), rootElement.GetAttribute("BodyHtmlSource"));
			BodyHtml = rootElement.GetAttribute("BodyHtml");
			Priority = (PriorityTypes)Enum.Parse(typeof(PriorityTypes), rootElement.GetAttribute("Priority"));
			IsAttachmentVariable = Convert.ToBoolean(rootElement.GetAttribute("IsAttachmentVariable"));
			Attachment = rootElement.GetAttribute("Attachment");
			IsSourceVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSourceVariable"));
			Source = rootElement.GetAttribute("Source");
			RemoveSource = Convert.ToBoolean(rootElement.GetAttribute("RemoveSource"));
			IsSigned = Convert.ToBoolean(rootElement.GetAttribute("IsSigned"));
			IsPrivateKeyVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPrivateKeyVariable"));
			PrivateKey = rootElement.GetAttribute("PrivateKey");
			Password = Utils.LoadPassword(rootElement, "Password");
			IsEncrypted = Convert.ToBoolean(rootElement.GetAttribute("IsEncrypted"));
			IsCertificateVariable = Convert.ToBoolean(rootElement.GetAttribute("IsCertificateVariable"));
			Certificate = rootElement.GetAttribute("Certificate");
			Delivery = (DeliveryTypes)Enum.Parse(typeof(DeliveryTypes), rootElement.GetAttribute("Delivery"));
			IsTargetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsTargetVariable"));
			Target = rootElement.GetAttribute("Target");
			OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting"));
		}

		/// <summary>
		/// Writes the raw fields such as m_to, cc and source instead of their properties, so
		/// connection-backed values are stored as IDs rather than display names.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement xmlElement = task.CreateRootElement(doc, "SendMailTask");
			xmlElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
			xmlElement.SetAttribute("IsNewMail", null, IsNewMail.ToString());
			xmlElement.SetAttribute("From", null, From);
			xmlElement.SetAttribute("IsSubjectVariable", null, IsSubjectVariable.ToString());
			xmlElement.SetAttribute("Subject", null, Subject);
			xmlElement.SetAttribute("ToSource", null, ToSource.ToString());
			xmlElement.SetAttribute("To", null, m_to);
			xmlElement.SetAttribute("CcSource", null, CcSource.ToString());
			xmlElement.SetAttribute("Cc", null, cc);
			xmlElement.SetAttribute("BccSource", null, BccSource.ToString());
			xmlElement.SetAttribute("Bcc", null, bcc);
			xmlElement.SetAttribute("HeadersSource", null, HeadersSource.ToString());
			xmlElement.SetAttribute("Headers", null, headers);
			xmlElement.SetAttribute("BodyTextSource", null, BodyTextSource.ToString());
			xmlElement.SetAttribute("BodyText", null, bodyText);
			xmlElement.SetAttribute("BodyHtmlSource", null, BodyHtmlSource.ToString());
			xmlElement.SetAttribute("BodyHtml", null, bodyHtml);
			xmlElement.SetAttribute("Priority", null, Priority.ToString());
			xmlElement.SetAttribute("IsAttachmentVariable", null, IsAttachmentVariable.ToString());
			xmlElement.SetAttribute("Attachment", null, Attachment);
			xmlElement.SetAttribute("IsSourceVariable", null, IsSourceVariable.ToString());
			xmlElement.SetAttribute("Source", null, source);
			xmlElement.SetAttribute("RemoveSource", null, RemoveSource.ToString());
			xmlElement.SetAttribute("IsSigned", null, IsSigned.ToString());
			xmlElement.SetAttribute("IsPrivateKeyVariable", null, IsPrivateKeyVariable.ToString());
			xmlElement.SetAttribute("PrivateKey", null, privateKey);
			// The password goes through Utils.SavePassword rather than a plain attribute.
			Utils.SavePassword(xmlElement, "Password", m_password);
			xmlElement.SetAttribute("IsEncrypted", null, IsEncrypted.ToString());
			xmlElement.SetAttribute("IsCertificateVariable", null, IsCertificateVariable.ToString());
			xmlElement.SetAttribute("Certificate", null, m_certificate);
			xmlElement.SetAttribute("Delivery", null, Delivery.ToString());
			xmlElement.SetAttribute("IsTargetVariable", null, IsTargetVariable.ToString());
			xmlElement.SetAttribute("Target", null, target);
			xmlElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
		}

		/// <summary>
		/// The breakpoint and suspend members below simply forward to the TaskHelper.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			task.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get
			{
				return task.DebugMode;
			}
			set
			{
				task.DebugMode = value;
			}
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
			get
			{
				return task.SuspendRequired;
			}
			set
			{
				task.SuspendRequired = value;
			}
		}

		/// <summary>
		/// The else-if means at most one error is raised, and the From check takes precedence. The
		/// password is required only when signing, and it is checked only if the From check passes
		/// or when reusing existing mail.
		/// </summary>
		private bool ValidateSettings()
		{
			bool result = true;
			if (IsNewMail && string.IsNullOrEmpty(From))
			{
				result = false;
				task.FireError(Res.SendMail.FromInvalid);
			}
			else if (IsSigned && string.IsNullOrEmpty(m_password))
			{
				result = false;
				task.FireError(Res.SendMail.PasswordInvalid);
			}
			return result;
		}

		/// <summary>
		/// Each check runs only while the previous ones passed. A reused message needs an FTP or
		/// FILE connection, key and certificate file connections must point to existing files,
		/// server delivery needs an SMTP or MAIL connection, and file delivery needs a
		/// CreateFile-usage connection unless Target is a variable.
		/// </summary>
		private bool ValidateConnections()
		{
			bool result = true;
			if (!IsNewMail && !IsSourceVariable)
			{
				result = task.ValidateConnection(Source, "FTP", "FILE");
			}
			if (result && IsSigned && !IsPrivateKeyVariable)
			{
				result = task.ValidateFileUsageType(PrivateKey, DTSFileConnectionUsageType.FileExists);
			}
			if (result && IsEncrypted && !IsCertificateVariable)
			{
				result = task.ValidateFileUsageType(Certificate, DTSFileConnectionUsageType.FileExists);
			}
			if (result && ShowServerTarget())
			{
				result = task.ValidateConnection(Target, "SMTP", "MAIL");
			}
			if (result && ShowFileTarget() && !IsTargetVariable)
			{
				result = task.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFile);
			}
			return result;
		}

		/// <summary>
		/// Covers the variable-backed counterparts of ValidateConnections by requiring each
		/// resolved value to be non-empty. Only the source and target checks raise an error event;
		/// the private key and certificate checks just return false.
		/// </summary>
		private bool ValidateTaskInfo()
		{
			bool result = true;
			if (!IsNewMail && IsSourceVariable)
			{
				// Reads the variable as a String or Object type and tests its ToString result.
				result = !string.IsNullOrEmpty(task.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString());
				if (!result)
				{
					task.FireError(Res.SendMail.SourceInvalid);
				}
			}
			if (result && IsSigned && IsPrivateKeyVariable)
			{
				result = !string.IsNullOrEmpty(task.GetVariable(PrivateKey));
			}
			if (result && IsEncrypted && IsCertificateVariable)
			{
				result = !string.IsNullOrEmpty(task.GetVariable(Certificate));
			}
			if (result && ShowFileTarget() && IsTargetVariable)
			{
				result = !string.IsNullOrEmpty(task.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString());
				if (!result)
				{
					task.FireError(Res.SendMail.TargetInvalid);
				}
			}
			return result;
		}

		/// <summary>
		/// Resolves the file target, builds or loads the message, signs and encrypts it, delivers
		/// it, and finally deletes the source if requested. Any exception turns into false so that
		/// Execute can apply StopOnFailure.
		/// </summary>
		private bool ExecuteAction()
		{
			bool result = true;
			try
			{
				string targetFile = string.Empty;
				if (Delivery == DeliveryTypes.File)
				{
					targetFile = (IsTargetVariable ? task.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString() : task.GetConnectionFile(Target));
					// Returns true, so a skipped write still counts as success and Execute
					// increments executionValue.
					if (!OverwriteExisting && File.Exists(targetFile))
					{
						task.WriteLog(string.Format(Res.SendMail.LogSkippedFileOverwrite_1P, targetFile));
						return true;
					}
				}
				MailMessage mailMessage = null;
				if (IsNewMail)
				{
					mailMessage = CreateMessage();
				}
				else if (IsSigned || IsEncrypted)
				{
					mailMessage = new MailMessage();
					using (Stream sourceStream = task.LoadStream(Source, IsSourceVariable))
					{
						mailMessage.Load(sourceStream);
					}
				}
				// Collects every certificate that was loaded so the finally block disposes them,
				// even when signing, encryption or delivery throws.
				CertificateChain certificateChain = new CertificateChain();
				Stream stream = null;
				try
				{
					// Signing happens before encryption, so the signature ends up inside the
					// encrypted content.
					if (IsSigned)
					{
						// The PFX comes from the variable or from the connection's file, depending
						// on IsPrivateKeyVariable, and m_password unlocks it.
						Rebex.Security.Certificates.Certificate certificate = Rebex.Security.Certificates.Certificate.LoadPfx(IsPrivateKeyVariable ? task.GetVariable(PrivateKey) : task.GetConnectionFile(PrivateKey), m_password);
						certificateChain.Add(certificate);
						mailMessage.Sign(certificate);
					}
					if (IsEncrypted)
					{
						// The recipient certificate is loaded in DER form, again from the variable
						// or the connection file.
						Rebex.Security.Certificates.Certificate certificate2 = Rebex.Security.Certificates.Certificate.LoadDer(IsCertificateVariable ? task.GetVariable(Certificate) : task.GetConnectionFile(Certificate));
						certificateChain.Add(certificate2);
						mailMessage.Encrypt(certificate2);
					}
					if (mailMessage != null)
					{
						stream = new MemoryStream();
						mailMessage.Save(stream);
						// The stream is rewound to 0 after saving so delivery reads the message
						// from its first byte.
						stream.Position = 0L;
					}
					else
					{
						stream = task.LoadStream(Source, IsSourceVariable);
					}
					switch (Delivery)
					{
					case DeliveryTypes.Server:
					{
						// The connection manager's acquired object is used as an IMailClient; the
						// finally block closes it even if SendStream throws, and the break inside
						// try still runs that finally.
						IMailClient mailClient = (IMailClient)task.GetConnectionManager(Target).AcquireConnection(null);
						mailClient.Connect();
						try
						{
							mailClient.SendStream(stream);
							break;
						}
						finally
						{
							mailClient.Close();
						}
					}
					case DeliveryTypes.File:
					{
						// File.Create truncates an existing file, because the OverwriteExisting
						// test has already run at the start.
						using (Stream fileStream = File.Create(targetFile))
						{
							Utils.CopyStream(stream, fileStream);
						}
						break;
					}
					}
				}
				finally
				{
					foreach (Rebex.Security.Certificates.Certificate item in certificateChain)
					{
						item.Dispose();
					}
					if (stream != null)
					{
						stream.Dispose();
					}
				}
				// The existing message file is removed only after it has been delivered.
				if (!IsNewMail && RemoveSource)
				{
					// The path is resolved the same way as the source, either the variable's text
					// or the connection's file.
					File.Delete(IsSourceVariable ? task.GetVariable(Source, TypeCode.String, TypeCode.Object).ToString() : task.GetConnectionFile(Source));
				}
			}
			catch (ApplicationException)
			{
				result = false;
			}
			catch (Exception ex)
			{
				result = false;
				task.FireErrorWithArgs(-1073548540, ex.Message);
			}
			return result;
		}

		private bool ShowServerTarget()
		{
			return Delivery == DeliveryTypes.Server;
		}

		private bool ShowFileTarget()
		{
			return Delivery == DeliveryTypes.File;
		}

		/// <summary>
		/// Resolves a setting into its text value, and an empty or null path gives an empty string.
		/// FileConnection reads the whole file, Variable returns the variable's value, and
		/// DirectInput passes the text through GetFormattedParameterValue.
		/// </summary>
		private string GetTaskParameterValue(SourceTypes srcType, string path)
		{
			string result = string.Empty;
			if (!string.IsNullOrEmpty(path))
			{
				switch (srcType)
				{
				case SourceTypes.FileConnection:
					result = File.ReadAllText(task.GetConnectionFile(path));
					break;
				case SourceTypes.Variable:
					result = task.GetVariable(path);
					break;
				case SourceTypes.DirectInput:
					result = task.GetFormattedParameterValue(path);
					break;
				}
			}
			return result;
		}

		private string GetRecipients(SourceTypes srcType, string data)
		{
			return GetTaskParameterValue(srcType, data).Replace(";", ",").Replace(":", ",");
		}

		private bool ValidateTarget()
		{
			bool result = true;
			if (Delivery == DeliveryTypes.File)
			{
				string path = (IsTargetVariable ? task.GetVariable(Target, TypeCode.String, TypeCode.Object).ToString() : task.GetConnectionFile(Target));
				if (!OverwriteExisting && File.Exists(path))
				{
					task.WriteLog(string.Format(Res.SendMail.LogSkippedFileOverwrite_1P, path));
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Each field is resolved through its own source setting. From is used literally, with no
		/// variable or formatting step, while Subject comes either from a variable or from
		/// formatted direct input.
		/// </summary>
		private MailMessage CreateMessage()
		{
			MailMessage mailMessage = new MailMessage();
			mailMessage.From = (MailAddressCollection)From;
			mailMessage.Subject = (IsSubjectVariable ? task.GetVariable(Subject) : task.GetFormattedParameterValue(Subject));
			mailMessage.To = (MailAddressCollection)GetRecipients(ToSource, To);
			mailMessage.CC = (MailAddressCollection)GetRecipients(CcSource, Cc);
			mailMessage.Bcc = (MailAddressCollection)GetRecipients(BccSource, Bcc);
			SetHeaders(mailMessage.Headers);
			mailMessage.BodyText = GetTaskParameterValue(BodyTextSource, BodyText);
			mailMessage.BodyHtml = GetTaskParameterValue(BodyHtmlSource, BodyHtml);
			// The three task priorities map one-to-one onto the Rebex priority values.
			switch (Priority)
			{
			case PriorityTypes.Low:
				mailMessage.Priority = MailPriority.Low;
				break;
			case PriorityTypes.Normal:
				mailMessage.Priority = MailPriority.Normal;
				break;
			case PriorityTypes.High:
				mailMessage.Priority = MailPriority.High;
				break;
			}
			if (!string.IsNullOrEmpty(Attachment))
			{
				string variable = (IsAttachmentVariable ? task.GetVariable(Attachment) : Attachment);
				// The value is split on newlines if it contains any, otherwise on semicolons, and
				// empty entries are dropped. For example, "a.txt;;b.pdf" yields two attachments
				// named a.txt and b.pdf, each with a media type chosen by its extension.
				string[] paths = variable.Split(new string[] { variable.Contains(Environment.NewLine) ? Environment.NewLine : ";" }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string path in paths)
				{
					mailMessage.Attachments.Add(new Rebex.Mail.Attachment(path, Path.GetFileName(path), Utils.GetMediaType(Path.GetExtension(path))));
				}
			}
			return mailMessage;
		}

		/// <summary>
		/// Resolves the header text through HeadersSource, returns without changes if it is empty,
		/// and otherwise parses it with Utils.LoadSimpleKeyValueList, adding each key and value
		/// pair to the message headers.
		/// </summary>
		private void SetHeaders(MimeHeaderCollection hdrs)
		{
			string taskParameterValue = GetTaskParameterValue(HeadersSource, Headers);
			if (string.IsNullOrEmpty(taskParameterValue))
			{
				return;
			}
			foreach (DictionaryEntry item in Utils.LoadSimpleKeyValueList(taskParameterValue))
			{
				hdrs.Add((string)item.Key, (string)item.Value);
			}
		}
	}
}

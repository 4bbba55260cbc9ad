#region Imports

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using Microsoft.SqlServer.Dts.Runtime;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class as an SSIS task; UITypeName is an assembly-qualified type name, so it
	/// must match the editor assembly's name, version and public key token exactly or the designer
	/// cannot load the editor.
	/// </summary>
	[DtsTask(
		DisplayName = "Message Queue Task Plus",
		IconResource = "MessageQueue.Icon.ico",
		TaskContact = "Message Queue Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
		TaskType = "DTS100",
		LocalizationType = typeof(MessageQueueTaskPlus),
		UITypeName = "WelreRio.SqlServer.SSIS.MessageQueueTaskPlusUI, " +
			"WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[Guid("F950611E-9782-4244-A419-40FD8B602467")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class MessageQueueTaskPlus : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region Connection types support

		/// <summary>
		/// The member names, upper-cased, become SupportedConnections, so adding or renaming a
		/// member changes the list of creation names that Validate_Connection passes to the helper.
		/// </summary>
		public enum BrokerTypes
		{
			Kafka,
			RabbitMQ,
			AMQP,
			MQTT
		}

		/// <summary>
		/// Filled once by the static initializer, giving { "KAFKA", "RABBITMQ", "AMQP", "MQTT" }
		/// for the current enum.
		/// </summary>
		public static string[] SupportedConnections = GetBrokerTypeEnumsAsStringArray();

		#endregion

		#region Consts

		/// <summary>
		/// The "&amp;" separator is used to split both AdditionalOptions and
		/// BrokerSpecificParameters, in validation as well as in GetBrokerSpecLeftOvers.
		/// </summary>
		private static class Consts
		{
			public static readonly string AdditionalOptionsNameValueSeparator = "&";

			// Default message encoding
			public static readonly string DefaultMessageEncoding = "UTF-8";
		}

		#endregion

		#region Enums

		/// <summary>
		/// How execute actions
		/// </summary>
		[TypeConverter(typeof(EnumDescriptionConverter))]
		public enum ActionTypes
		{
			/// <summary>
			/// The Description text is only what EnumDescriptionConverter shows; SaveToXML writes
			/// the member name and LoadFromXML parses it with Enum.Parse, so renaming a member
			/// breaks loading of saved packages.
			/// </summary>
			[Description("Send")]
			Send,

			[Description("Receive")]
			Receive,

			/// <summary>
			/// The only action that may run with an empty QueueId; Validate_QueueId rejects it when
			/// the connection's creation name is exactly "MQTT", and Validate_Actions has no checks
			/// for it.
			/// </summary>
			[Description("Confirm delivery")]
			ConfirmDelivery
		}

		/// <summary>
		/// How to provide source for send action
		/// </summary>
		public enum SourceMessageTypes
		{
			/// <summary>
			/// No None member here because a message body is always needed; as the first member,
			/// Variable is also the value the uninitialised fields start with.
			/// </summary>
			Variable,
			File
		}

		/// <summary>
		/// How to provide destination for receive action
		/// </summary>
		public enum DestinationMessageTypes
		{
			Variable,
			File
		}

		/// <summary>
		/// How to provide source for send action
		/// </summary>
		public enum SourceKeyTypes
		{
			/// <summary>
			/// None is the zero value, so keys, headers and message contexts stay switched off
			/// until a type is set or loaded.
			/// </summary>
			None,
			Variable,
			File
		}

		/// <summary>
		/// How to provide destination for receive action
		/// </summary>
		public enum DestinationKeyTypes
		{
			None,
			Variable,
			File
		}

		/// <summary>
		/// How to provide source for send action
		/// </summary>
		public enum SourceHeaderTypes
		{
			None,
			Variable,
			File
		}

		/// <summary>
		/// How to provide destination for receive action
		/// </summary>
		public enum DestinationHeaderTypes
		{
			None,
			Variable,
			File
		}

		/// <summary>
		/// How to provide source for send action
		/// </summary>
		public enum SourceMessageContextTypes
		{
			None,
			Variable,
			File
		}

		/// <summary>
		/// How to provide destination for receive action
		/// </summary>
		public enum DestinationMessageContextTypes
		{
			None,
			Variable,
			File
		}

		/// <summary>
		/// How to interpret message source
		/// </summary>
		[TypeConverter(typeof(EnumDescriptionConverter))]
		public enum MessageContentTypes
		{
			/// <summary>
			/// Binary is the default; GetSourceMessageDataType maps Text to TypeCode.String and
			/// Binary to TypeCode.Object when variables are checked.
			/// </summary>
			[Description("Binary")]
			Binary,

			[Description("Text")]
			Text
		}

		/// <summary>
		/// How to handle received messages
		/// </summary>
		[TypeConverter(typeof(EnumDescriptionConverter))]
		public enum ConfirmReceivingOfMessageType
		{
			/// <summary>
			/// Peek is the zero value and default; Execute_Receive passes true to GetConsumer only
			/// for ReceiveAndDelete.
			/// </summary>
			[Description("Peek")]
			Peek,

			[Description("Receive Messages and Confirm")]
			ReceiveAndDelete
		}

		#endregion

		#region Fields

		/// <summary>
		/// Set in InitializeTask; the MessageQueueConnection property uses it to translate between
		/// the stored connection ID and the connection name.
		/// </summary>
		private Connections m_conns;
		private TaskHelper m_Helper;
		/// <summary>
		/// Reset to 0 at the start of each Execute and raised to 1 when the action returns true;
		/// ExecutionValue reports it.
		/// </summary>
		private int _logEntryInfoBaseID;

		private SourceMessageTypes m_SourceMessageType;
		private DestinationMessageTypes m_DestMessageType;
		private SourceKeyTypes m_SourceKeyType;
		private DestinationKeyTypes m_DestKeyType;
		private SourceHeaderTypes m_SourceHeaderType;
		private DestinationHeaderTypes m_DestHeaderType;
		private SourceMessageContextTypes m_SourceMessageContextType;
		private DestinationMessageContextTypes m_DestMessageContextType;
		private MessageContentTypes m_MessageContentType;
		private BrokerTypes? _brokerType;
		private ConfirmReceivingOfMessageType _confirmationMode;
		private bool _closeConnection;

		/// <summary>
		/// Passed by reference to FireProgress; it is set to true at the start of Validate and
		/// Execute, so one progress event is raised per run unless a handler leaves it false.
		/// </summary>
		private bool m_bDone = true;
		/// <summary>
		/// Default 10000. The legacy M_RecTimeout attribute is multiplied by 1000 before landing
		/// here; the value goes to Consume and ConsumeBatch and into the no-message log text.
		/// </summary>
		private int _recTimeout = 10000;
		private bool m_StopOnFailure = true;
		/// <summary>
		/// Holds the connection manager ID, not its name; the MessageQueueConnection property
		/// converts in both directions, so the reference follows the ID.
		/// </summary>
		private string m_AMQConnectionId = string.Empty;
		private ActionTypes m_Action = ActionTypes.Receive;
		private bool m_OverwriteMessageExisting = true;
		private bool m_OverwriteKeyExisting = true;
		private bool m_OverwriteHeaderExisting = true;
		private bool m_OverwriteMessageContextExisting = true;
		private string m_QueueId = string.Empty;
		/// <summary>
		/// Encoding name for Encoding.GetEncoding, used when message bodies and keys pass between
		/// string variables and bytes; an unknown name throws during send or receive, not during
		/// validation.
		/// </summary>
		private string m_MessageEncoding = Consts.DefaultMessageEncoding;
		private string m_SourceMessageFile = string.Empty;
		private string m_TargetMessageFile = string.Empty;
		private string m_SourceMessageVariable = string.Empty;
		private string m_TargetMessageVariable = string.Empty;
		private string m_SourceKeyFile = string.Empty;
		private string m_TargetKeyFile = string.Empty;
		private string m_SourceKeyVariable = string.Empty;
		private string m_TargetKeyVariable = string.Empty;
		private string m_SourceHeaderFile = string.Empty;
		private string m_TargetHeaderFile = string.Empty;
		private string m_SourceHeaderVariable = string.Empty;
		private string m_TargetHeaderVariable = string.Empty;
		private string m_SourceMessageContextFile = string.Empty;
		private string m_TargetMessageContextFile = string.Empty;
		private string m_SourceMessageContextVariable = string.Empty;
		private string m_TargetMessageContextVariable = string.Empty;
		private string _messageIsReceivedVariable = string.Empty;
		private string _additionalOptions = string.Empty;
		private string _brokerSpecificParameters = string.Empty;
		/// <summary>
		/// Exactly 1 selects the single-message path in both Validate_Actions and Execute_Receive;
		/// any other value, including zero or negative ones, selects the batch path.
		/// </summary>
		private int m_BatchSize = 1;
		private string m_BatchMessagesVariable = string.Empty;

		#endregion

		/// <summary>
		/// The helper is created here because every later call, from InitializeTask to property
		/// persistence, goes through m_Helper.
		/// </summary>
		public MessageQueueTaskPlus()
		{
			m_Helper = new TaskHelper(Res.MessageQueue.Task);
		}

		/// <summary>
		/// Keeps the Connections collection before calling the base so the MessageQueueConnection
		/// property can resolve IDs, then adds this task's log entry with Occasional frequency.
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
			m_conns = connections;

			base.InitializeTask(
				connections,
				variableDispenser,
				events,
				log,
				eventInfos,
				logEntryInfos,
				refTracker);

			m_Helper.TrackInitialize();

			logEntryInfos.Add(
				Res.MessageQueue.Task,
				Res.MessageQueue.LogEntryDesc,
				DTSLogEntryFrequency.Occasional);
		}

		/// <summary>
		/// Starts from the base result and only ever lowers it to Failure, so a successful check
		/// keeps whatever the base returned.
		/// </summary>
		public override DTSExecResult Validate(
			Connections connections,
			VariableDispenser varDispenser,
			IDTSComponentEvents events,
			IDTSLogging log)
		{
			DTSExecResult rc = base.Validate(connections, varDispenser, events, log);

			m_bDone = true;

			try
			{
				// Init receives false here and true in Execute. The three checks use short-circuit
				// ||, so when Validate_QueueId fails, the connection and action checks do not run
				// and raise no errors of their own.
				m_Helper.Init(connections, varDispenser, events, log, false);

				// Validate stuff
				if (!Validate_QueueId()
					|| !Validate_Connection()
					|| !Validate_Actions())
					rc = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				// Any exception raised during the checks is reported under the same numeric error
				// code that Execute uses, with the exception message as argument.
				m_Helper.FireErrorWithArgs(-1073548540, ex.Message);
				rc = DTSExecResult.Failure;
			}
			finally
			{
				m_Helper.Release();
			}

			return rc;
		}

		/// <summary>
		/// Example: "RabbitMQ" becomes "RABBITMQ"; the array follows the enum declaration order.
		/// </summary>
		public static string[] GetBrokerTypeEnumsAsStringArray()
		{
			return Array.ConvertAll(Enum.GetNames(typeof(BrokerTypes)), a => a.ToUpper());
		}

		/// <summary>
		/// Returns the connection manager's CreationName, or null when the helper returns no
		/// manager; Validate_QueueId compares the result with ordinal, case-sensitive string
		/// equality.
		/// </summary>
		public string GetConnectionType(string connectionName)
		{
			var connectionManager = m_Helper.GetConnectionManager(connectionName);

			return connectionManager?.CreationName;
		}

		/// <summary>
		/// Errors travel as exceptions: an ApplicationException turns into Failure without firing a
		/// further error, and any other exception fires the shared error code first. Because the
		/// early returns sit inside try, finally still releases the helper.
		/// </summary>
		public override DTSExecResult Execute(
			Connections connections,
			VariableDispenser varDispenser,
			IDTSComponentEvents events,
			IDTSLogging log,
			object transaction)
		{
			DTSExecResult rc = base.Execute(connections, varDispenser, events, log, transaction);

			m_bDone = true;

			try
			{
				m_Helper.Init(connections, varDispenser, events, log, true);

				// Reset before the action so a failed run reports 0 through ExecutionValue instead
				// of the previous run's value.
				_logEntryInfoBaseID = 0;

				int currAction = 1;

				// Perform action
				if (Execute_Action())
					_logEntryInfoBaseID++;
				else
				{
					// Abort if configured
					if (StopOnFailure)
						return DTSExecResult.Failure;

					m_Helper.FireError(Res.MessageQueue.ActionExecuteFailed);
				}

				// Task progress
				if (events != null)
				{
					// Fire
					if (m_bDone)
					{
						// Cleared before the call because FireProgress takes it by reference; with
						// a single action the percentage is currAction * 100 / 1 = 100.
						m_bDone = false;
						events.FireProgress(
							Res.MessageQueue.ActionComplete,
							currAction * 100 / 1,
							0,
							1,
							null,
							ref m_bDone);
					}

					// Checked after the action has already run, so a cancel request at this point
					// returns Canceled but does not undo a message that was sent or received.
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
				m_Helper.FireErrorWithArgs(-1073548540, ex.Message);
				rc = DTSExecResult.Failure;
			}
			finally
			{
				m_Helper.Release();
			}

			return rc;
		}

		/// <summary>
		/// 1 after a successful action, 0 when the action failed or threw.
		/// </summary>
		public override object ExecutionValue => _logEntryInfoBaseID;

		/// <summary>
		/// Every attribute is optional; a missing attribute leaves the property at its current
		/// value. Enum.Parse is case-sensitive and throws on unknown names, and Convert.ToBoolean
		/// accepts the "True"/"False" strings that SaveToXML writes.
		/// </summary>
		public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
		{
			m_Helper.LoadFromXml(rootElement, Tags.ROOT_TagName);

			// Load other properties
			if (rootElement.HasAttribute(Tags.M_Action, string.Empty))
				Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute(Tags.M_Action, string.Empty));

			if (rootElement.HasAttribute(Tags.M_QueueId, string.Empty))
				QueueId = rootElement.GetAttribute(Tags.M_QueueId, string.Empty);

			// Matches StopOnFailure.ToString() from SaveToXML; a value other than a boolean string
			// throws FormatException and aborts the load.
			if (rootElement.HasAttribute(Tags.M_StopOnFailure, string.Empty))
				StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(Tags.M_StopOnFailure, string.Empty));


			if (rootElement.HasAttribute(Tags.M_SourceMessageType, string.Empty))
				SourceMessageType = (SourceMessageTypes)Enum.Parse(typeof(SourceMessageTypes), rootElement.GetAttribute(Tags.M_SourceMessageType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_DestinationMessageType, string.Empty))
				DestinationMessageType = (DestinationMessageTypes)Enum.Parse(typeof(DestinationMessageTypes), rootElement.GetAttribute(Tags.M_DestinationMessageType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_SourceKeyType, string.Empty))
				SourceKeyType = (SourceKeyTypes)Enum.Parse(typeof(SourceKeyTypes), rootElement.GetAttribute(Tags.M_SourceKeyType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_DestinationKeyType, string.Empty))
				DestinationKeyType = (DestinationKeyTypes)Enum.Parse(typeof(DestinationKeyTypes), rootElement.GetAttribute(Tags.M_DestinationKeyType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_SourceHeaderType, string.Empty))
				SourceHeaderType = (SourceHeaderTypes)Enum.Parse(typeof(SourceHeaderTypes), rootElement.GetAttribute(Tags.M_SourceHeaderType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_DestinationHeaderType, string.Empty))
				DestinationHeaderType = (DestinationHeaderTypes)Enum.Parse(typeof(DestinationHeaderTypes), rootElement.GetAttribute(Tags.M_DestinationHeaderType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_SourceMessageContextType, string.Empty))
				SourceMessageContextType = (SourceMessageContextTypes)Enum.Parse(typeof(SourceMessageContextTypes), rootElement.GetAttribute(Tags.M_SourceMessageContextType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_DestinationMessageContextType, string.Empty))
				DestinationMessageContextType = (DestinationMessageContextTypes)Enum.Parse(typeof(DestinationMessageContextTypes), rootElement.GetAttribute(Tags.M_DestinationMessageContextType, string.Empty));


			// Sources
			if (rootElement.HasAttribute(Tags.M_SourceMessageVariable, string.Empty))
				SourceMessageVariable = rootElement.GetAttribute(Tags.M_SourceMessageVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceMessageFile, string.Empty))
				SourceMessageFile = rootElement.GetAttribute(Tags.M_SourceMessageFile, string.Empty);


			if (rootElement.HasAttribute(Tags.M_TargetMessageFile, string.Empty))
				TargetMessageFile = rootElement.GetAttribute(Tags.M_TargetMessageFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetMessageVariable, string.Empty))
				TargetMessageVariable = rootElement.GetAttribute(Tags.M_TargetMessageVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceKeyVariable, string.Empty))
				SourceKeyVariable = rootElement.GetAttribute(Tags.M_SourceKeyVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceKeyFile, string.Empty))
				SourceKeyFile = rootElement.GetAttribute(Tags.M_SourceKeyFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetKeyFile, string.Empty))
				TargetKeyFile = rootElement.GetAttribute(Tags.M_TargetKeyFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetKeyVariable, string.Empty))
				TargetKeyVariable = rootElement.GetAttribute(Tags.M_TargetKeyVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceHeaderVariable, string.Empty))
				SourceHeaderVariable = rootElement.GetAttribute(Tags.M_SourceHeaderVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceHeaderFile, string.Empty))
				SourceHeaderFile = rootElement.GetAttribute(Tags.M_SourceHeaderFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetHeaderFile, string.Empty))
				TargetHeaderFile = rootElement.GetAttribute(Tags.M_TargetHeaderFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetHeaderVariable, string.Empty))
				TargetHeaderVariable = rootElement.GetAttribute(Tags.M_TargetHeaderVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceMessageContextVariable, string.Empty))
				SourceMessageContextVariable = rootElement.GetAttribute(Tags.M_SourceMessageContextVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_SourceMessageContextFile, string.Empty))
				SourceMessageContextFile = rootElement.GetAttribute(Tags.M_SourceMessageContextFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetMessageContextFile, string.Empty))
				TargetMessageContextFile = rootElement.GetAttribute(Tags.M_TargetMessageContextFile, string.Empty);

			if (rootElement.HasAttribute(Tags.M_TargetMessageContextVariable, string.Empty))
				TargetMessageContextVariable = rootElement.GetAttribute(Tags.M_TargetMessageContextVariable, string.Empty);


			// Targets
			if (rootElement.HasAttribute(Tags.M_BatchSize, string.Empty))
				BatchSize = Convert.ToInt32(rootElement.GetAttribute(Tags.M_BatchSize, string.Empty));

			if (rootElement.HasAttribute(Tags.M_BatchMessagesVariable, string.Empty))
				BatchMessagesVariable = rootElement.GetAttribute(Tags.M_BatchMessagesVariable, string.Empty);

			if (rootElement.HasAttribute(Tags.M_OverwriteMessageExisting, string.Empty))
				OverwriteMessageExisting = Convert.ToBoolean(rootElement.GetAttribute(Tags.M_OverwriteMessageExisting, string.Empty));

			if (rootElement.HasAttribute(Tags.M_OverwriteKeyExisting, string.Empty))
				OverwriteKeyExisting = Convert.ToBoolean(rootElement.GetAttribute(Tags.M_OverwriteKeyExisting, string.Empty));

			if (rootElement.HasAttribute(Tags.M_OverwriteHeaderExisting, string.Empty))
				OverwriteHeaderExisting = Convert.ToBoolean(rootElement.GetAttribute(Tags.M_OverwriteHeaderExisting, string.Empty));

			if (rootElement.HasAttribute(Tags.M_OverwriteMessageContextExisting, string.Empty))
				OverwriteMessageContextExisting = Convert.ToBoolean(rootElement.GetAttribute(Tags.M_OverwriteMessageContextExisting, string.Empty));


			// Broker

			if (rootElement.HasAttribute(Tags.M_MessageQueueConnection, string.Empty))
				MessageQueueConnection = rootElement.GetAttribute(Tags.M_MessageQueueConnection, string.Empty);

			if (rootElement.HasAttribute(Tags.M_AdditionalOptions, string.Empty))
				AdditionalOptions = rootElement.GetAttribute(Tags.M_AdditionalOptions, string.Empty);
			
			if (rootElement.HasAttribute(Tags.M_BrokerSpecificParameters, string.Empty))
				BrokerSpecificParameters = rootElement.GetAttribute(Tags.M_BrokerSpecificParameters, string.Empty);

			if (rootElement.HasAttribute(Tags.M_ConfirmationMode, string.Empty))
				ConfirmationMode = (ConfirmReceivingOfMessageType)Enum.Parse(typeof(ConfirmReceivingOfMessageType), rootElement.GetAttribute(Tags.M_ConfirmationMode, string.Empty));

			if (rootElement.HasAttribute(Tags.M_MessageContentType, string.Empty))
				MessageContentType = (MessageContentTypes)Enum.Parse(typeof(MessageContentTypes), rootElement.GetAttribute(Tags.M_MessageContentType, string.Empty));

			if (rootElement.HasAttribute(Tags.M_MessageEncoding, string.Empty))
				MessageEncoding = rootElement.GetAttribute(Tags.M_MessageEncoding, string.Empty);

			// Legacy attribute in larger units: "15" becomes 15000. It is parsed as Int16, so any
			// value above 32767 throws before the multiplication.
			if (rootElement.HasAttribute(Tags.M_RecTimeout, string.Empty))
				ReceiveTimeout = Convert.ToInt16(rootElement.GetAttribute(Tags.M_RecTimeout, string.Empty)) * 1000;
			
			// Read after the legacy attribute so it wins when both exist; SaveToXML writes only
			// this one, so after one save the legacy attribute no longer appears.
			if (rootElement.HasAttribute(Tags.M_ReceiveTimeout, string.Empty))
				ReceiveTimeout = Convert.ToInt32(rootElement.GetAttribute(Tags.M_ReceiveTimeout, string.Empty));

			if (rootElement.HasAttribute(Tags.M_CloseConnection, string.Empty))
				CloseConnection = Convert.ToBoolean(rootElement.GetAttribute(Tags.M_CloseConnection, string.Empty));

			if (rootElement.HasAttribute(Tags.M_MessageIsReceivedVariable, string.Empty))
				MessageIsReceivedVariable = rootElement.GetAttribute(Tags.M_MessageIsReceivedVariable, string.Empty);
		}

		/// <summary>
		/// Writes every setting on each save, empty strings included, so a load after a save sets
		/// every property it knows. BrokerType is not written and does not survive a save and load.
		/// </summary>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			XmlElement root = m_Helper.CreateRootElement(doc, Tags.ROOT_TagName);

			// Enums are written as member names via ToString, which is the form LoadFromXML parses
			// back.
			root.SetAttribute(Tags.M_Action, null, Action.ToString());

			root.SetAttribute(Tags.M_MessageContentType, null, MessageContentType.ToString());
			root.SetAttribute(Tags.M_MessageEncoding, null, MessageEncoding);

			root.SetAttribute(Tags.M_QueueId, null, QueueId);
			root.SetAttribute(Tags.M_StopOnFailure, null, StopOnFailure.ToString());

			root.SetAttribute(Tags.M_SourceMessageType, null, SourceMessageType.ToString());
			root.SetAttribute(Tags.M_DestinationMessageType, null, DestinationMessageType.ToString());

			root.SetAttribute(Tags.M_SourceKeyType, null, SourceKeyType.ToString());
			root.SetAttribute(Tags.M_DestinationKeyType, null, DestinationKeyType.ToString());

			root.SetAttribute(Tags.M_SourceHeaderType, null, SourceHeaderType.ToString());
			root.SetAttribute(Tags.M_DestinationHeaderType, null, DestinationHeaderType.ToString());

			root.SetAttribute(Tags.M_SourceMessageContextType, null, SourceMessageContextType.ToString());
			root.SetAttribute(Tags.M_DestinationMessageContextType, null, DestinationMessageContextType.ToString());

			root.SetAttribute(Tags.M_TargetMessageFile, null, TargetMessageFile);
			root.SetAttribute(Tags.M_TargetMessageVariable, null, TargetMessageVariable);
			root.SetAttribute(Tags.M_SourceMessageFile, null, SourceMessageFile);
			root.SetAttribute(Tags.M_SourceMessageVariable, null, SourceMessageVariable);

			root.SetAttribute(Tags.M_TargetKeyVariable, null, TargetKeyVariable);
			root.SetAttribute(Tags.M_TargetKeyFile, null, TargetKeyFile);
			root.SetAttribute(Tags.M_SourceKeyFile, null, SourceKeyFile);
			root.SetAttribute(Tags.M_SourceKeyVariable, null, SourceKeyVariable);

			root.SetAttribute(Tags.M_TargetHeaderVariable, null, TargetHeaderVariable);
			root.SetAttribute(Tags.M_TargetHeaderFile, null, TargetHeaderFile);
			root.SetAttribute(Tags.M_SourceHeaderFile, null, SourceHeaderFile);
			root.SetAttribute(Tags.M_SourceHeaderVariable, null, SourceHeaderVariable);

			root.SetAttribute(Tags.M_TargetMessageContextVariable, null, TargetMessageContextVariable);
			root.SetAttribute(Tags.M_TargetMessageContextFile, null, TargetMessageContextFile);
			root.SetAttribute(Tags.M_SourceMessageContextFile, null, SourceMessageContextFile);
			root.SetAttribute(Tags.M_SourceMessageContextVariable, null, SourceMessageContextVariable);

			root.SetAttribute(Tags.M_BatchSize, null, BatchSize.ToString());
			root.SetAttribute(Tags.M_BatchMessagesVariable, null, BatchMessagesVariable);

			root.SetAttribute(Tags.M_OverwriteMessageExisting, null, OverwriteMessageExisting.ToString());
			root.SetAttribute(Tags.M_OverwriteKeyExisting, null, OverwriteKeyExisting.ToString());
			root.SetAttribute(Tags.M_OverwriteHeaderExisting, null, OverwriteHeaderExisting.ToString());
			root.SetAttribute(Tags.M_OverwriteMessageContextExisting, null, OverwriteMessageContextExisting.ToString());


			root.SetAttribute(Tags.M_MessageQueueConnection, null, MessageQueueConnection);
			root.SetAttribute(Tags.M_AdditionalOptions, null, AdditionalOptions);
			// Written as the already-scaled value; LoadFromXML reads it under M_ReceiveTimeout
			// without scaling.
			root.SetAttribute(Tags.M_ReceiveTimeout, null, ReceiveTimeout.ToString());
			root.SetAttribute(Tags.M_MessageIsReceivedVariable, null, MessageIsReceivedVariable);
			root.SetAttribute(Tags.M_BrokerSpecificParameters, null, BrokerSpecificParameters);
			root.SetAttribute(Tags.M_ConfirmationMode, null, ConfirmationMode.ToString());
			root.SetAttribute(Tags.M_CloseConnection, null, CloseConnection.ToString());
		}

		/// <summary>
		/// Breakpoint support is delegated entirely to the helper, as are DebugMode and the suspend
		/// members below.
		/// </summary>
		public void AcceptBreakpointManager(BreakpointManager manager)
		{
			m_Helper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get
			{
				return m_Helper.DebugMode;
			}
			set
			{
				m_Helper.DebugMode = value;
			}
		}

		/// <summary>
		/// ResumeExecution, SuspendExecution and SuspendRequired only forward to m_Helper, which
		/// holds the suspend state.
		/// </summary>
		public void ResumeExecution()
		{
			m_Helper.ResumeExecution();
		}

		public void SuspendExecution()
		{
			m_Helper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get
			{
				return m_Helper.SuspendRequired;
			}
			set
			{
				m_Helper.SuspendRequired = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid; the value comes from the resource strings.
		/// </summary>
		[Browsable(false)]
		public static string TaskDisplayName
		{
			get { return Res.MessageQueue.Task; }
		}

		[Browsable(false)]
		public static string TaskDescription
		{
			get { return Res.MessageQueue.TaskDescription; }
		}

		public DestinationMessageTypes DestinationMessageType
		{
			get { return m_DestMessageType; }
			set { m_DestMessageType = value; }
		}

		public SourceMessageTypes SourceMessageType
		{
			get { return m_SourceMessageType; }
			set { m_SourceMessageType = value; }
		}

		public DestinationKeyTypes DestinationKeyType
		{
			get { return m_DestKeyType; }
			set { m_DestKeyType = value; }
		}

		public SourceKeyTypes SourceKeyType
		{
			get { return m_SourceKeyType; }
			set { m_SourceKeyType = value; }
		}

		public DestinationHeaderTypes DestinationHeaderType
		{
			get { return m_DestHeaderType; }
			set { m_DestHeaderType = value; }
		}

		public SourceHeaderTypes SourceHeaderType
		{
			get { return m_SourceHeaderType; }
			set { m_SourceHeaderType = value; }
		}

		public DestinationMessageContextTypes DestinationMessageContextType
		{
			get { return m_DestMessageContextType; }
			set { m_DestMessageContextType = value; }
		}

		public SourceMessageContextTypes SourceMessageContextType
		{
			get { return m_SourceMessageContextType; }
			set { m_SourceMessageContextType = value; }
		}

		public ActionTypes Action
		{
			get { return m_Action; }
			set { m_Action = value; }
		}

		public MessageContentTypes MessageContentType
		{
			get { return m_MessageContentType; }
			set { m_MessageContentType = value; }
		}

		public string MessageEncoding
		{
			get { return m_MessageEncoding; }
			set { m_MessageEncoding = value; }
		}

		/// <summary>
		/// Hidden from the property grid and not written by SaveToXML; nullable, so it starts as
		/// null.
		/// </summary>
		[Browsable(false)]
		public BrokerTypes? BrokerType
		{
			get
			{
				return _brokerType;
			}

			set
			{
				_brokerType = value;
			}
		}

		public string QueueId
		{
			get { return m_QueueId; }
			set { m_QueueId = value; }
		}

		public bool OverwriteMessageExisting
		{
			get { return m_OverwriteMessageExisting; }
			set { m_OverwriteMessageExisting = value; }
		}

		public bool OverwriteKeyExisting
		{
			get { return m_OverwriteKeyExisting; }
			set { m_OverwriteKeyExisting = value; }
		}

		public bool OverwriteHeaderExisting
		{
			get { return m_OverwriteHeaderExisting; }
			set { m_OverwriteHeaderExisting = value; }
		}

		public bool OverwriteMessageContextExisting
		{
			get { return m_OverwriteMessageContextExisting; }
			set { m_OverwriteMessageContextExisting = value; }
		}

		/// <summary>
		/// Bail out of task loop on failure when true
		/// </summary>
		public bool StopOnFailure
		{
			get { return m_StopOnFailure; }
			set { m_StopOnFailure = value; }
		}

		public string TargetMessageVariable
		{
			get { return m_TargetMessageVariable; }
			set { m_TargetMessageVariable = value; }
		}

		public string TargetMessageFile
		{
			get { return m_TargetMessageFile; }
			set { m_TargetMessageFile = value; }
		}

		public string TargetKeyVariable
		{
			get { return m_TargetKeyVariable; }
			set { m_TargetKeyVariable = value; }
		}

		public string TargetKeyFile
		{
			get { return m_TargetKeyFile; }
			set { m_TargetKeyFile = value; }
		}

		public string TargetHeaderVariable
		{
			get { return m_TargetHeaderVariable; }
			set { m_TargetHeaderVariable = value; }
		}

		public string TargetHeaderFile
		{
			get { return m_TargetHeaderFile; }
			set { m_TargetHeaderFile = value; }
		}

		public string TargetMessageContextVariable
		{
			get { return m_TargetMessageContextVariable; }
			set { m_TargetMessageContextVariable = value; }
		}

		public string TargetMessageContextFile
		{
			get { return m_TargetMessageContextFile; }
			set { m_TargetMessageContextFile = value; }
		}

		public int BatchSize
		{
			get { return m_BatchSize; }
			set { m_BatchSize = value; }
		}

		public string BatchMessagesVariable
		{
			get { return m_BatchMessagesVariable; }
			set { m_BatchMessagesVariable = value; }
		}

		public string SourceMessageVariable
		{
			get { return m_SourceMessageVariable; }
			set { m_SourceMessageVariable = value; }
		}

		public string SourceMessageFile
		{
			get { return m_SourceMessageFile; }
			set { m_SourceMessageFile = value; }
		}

		public string SourceKeyVariable
		{
			get { return m_SourceKeyVariable; }
			set { m_SourceKeyVariable = value; }
		}

		public string SourceKeyFile
		{
			get { return m_SourceKeyFile; }
			set { m_SourceKeyFile = value; }
		}

		public string SourceHeaderVariable
		{
			get { return m_SourceHeaderVariable; }
			set { m_SourceHeaderVariable = value; }
		}

		public string SourceHeaderFile
		{
			get { return m_SourceHeaderFile; }
			set { m_SourceHeaderFile = value; }
		}

		public string SourceMessageContextVariable
		{
			get { return m_SourceMessageContextVariable; }
			set { m_SourceMessageContextVariable = value; }
		}

		public string SourceMessageContextFile
		{
			get { return m_SourceMessageContextFile; }
			set { m_SourceMessageContextFile = value; }
		}

		/// <summary>
		/// SourceMessageTypes has only Variable and File, so false always means the body is read
		/// from a file connection.
		/// </summary>
		public bool IsSourceMessageVariable
		{
			get { return SourceMessageType == SourceMessageTypes.Variable; }
		}

		/// <summary>
		/// False covers both None and File, so callers test IsSupportingSourcesKeys first before
		/// treating false as the file case; the header and context variants work the same way.
		/// </summary>
		public bool IsSourceKeyVariable
		{
			get { return SourceKeyType == SourceKeyTypes.Variable; }
		}

		public bool IsSourceHeaderVariable
		{
			get { return SourceHeaderType == SourceHeaderTypes.Variable; }
		}

		public bool IsSourceMessageContextVariable
		{
			get
			{
				return SourceMessageContextType == SourceMessageContextTypes.Variable;
			}
		}

		/// <summary>
		/// Reading returns the name resolved from the stored ID, writing stores the ID resolved
		/// from the name; both go through m_conns, which InitializeTask sets.
		/// </summary>
		public string MessageQueueConnection
		{
			get { return GetConnectionName(m_conns, m_AMQConnectionId); }
			set
			{
				m_AMQConnectionId = GetConnectionID(m_conns, value);
			}
		}

		/// <summary>
		/// Passed unchanged to Consume and ConsumeBatch and shown in the no-message log entry; its
		/// unit is whatever the consumer expects.
		/// </summary>
		public int ReceiveTimeout
		{
			get { return _recTimeout; }
			set { _recTimeout = value; }
		}

		/// <summary>
		/// An empty name switches the flag off, because SetVariableValue returns at once for null
		/// or empty names.
		/// </summary>
		public string MessageIsReceivedVariable
		{
			get
			{
				return _messageIsReceivedVariable;
			}

			set
			{
				_messageIsReceivedVariable = value;
			}
		}

		/// <summary>
		/// Used only by the ConfirmDelivery action, where it is passed to ConfirmMessagesDelivery.
		/// </summary>
		public bool CloseConnection
		{
			get { return _closeConnection; }
			set { _closeConnection = value; }
		}

		/// <summary>
		/// Separator-delimited name/value string; Validate_QueueId only test-parses it, while
		/// GetBrokerSpecLeftOvers parses it again at run time and merges it after
		/// BrokerSpecificParameters.
		/// </summary>
		public string AdditionalOptions
		{
			get
			{
				return _additionalOptions;
			}

			set
			{
				_additionalOptions = value;
			}
		}

		public ConfirmReceivingOfMessageType ConfirmationMode
		{
			get { return _confirmationMode; }
			set { _confirmationMode = value; }
		}

		/// <summary>
		/// Parsed with the same separator as AdditionalOptions; in GetBrokerSpecLeftOvers its
		/// entries come first.
		/// </summary>
		public string BrokerSpecificParameters
		{
			get { return _brokerSpecificParameters; }
			set { _brokerSpecificParameters = value; }
		}

		#region Private Properties

		/// <summary>
		/// These helpers read the backing fields directly; a None type switches the part off for
		/// both validation and execution.
		/// </summary>
		private bool IsSupportingSourcesKeys()
		{
			return m_SourceKeyType != SourceKeyTypes.None;
		}

		private bool IsSupportingTargetsKeys()
		{
			return m_DestKeyType != DestinationKeyTypes.None;
		}

		private bool IsSupportingSourcesHeaders()
		{
			return m_SourceHeaderType != SourceHeaderTypes.None;
		}

		private bool IsSupportingTargetsHeaders()
		{
			return m_DestHeaderType != DestinationHeaderTypes.None;
		}

		private bool IsSupportingSourcesMessageContexts()
		{
			return m_SourceMessageContextType != SourceMessageContextTypes.None;
		}

		private bool IsSupportingTargetsMessageContexts()
		{
			return m_DestMessageContextType != DestinationMessageContextTypes.None;
		}

		/// <summary>
		/// DestinationMessageTypes has no None, so false always means the file connection target.
		/// </summary>
		private bool IsTargetMessageTypeVariable()
		{
			return m_DestMessageType == DestinationMessageTypes.Variable;
		}

		private bool IsTargetKeyTypeVariable()
		{
			return m_DestKeyType == DestinationKeyTypes.Variable;
		}

		private bool IsTargetHeaderTypeVariable()
		{
			return m_DestHeaderType == DestinationHeaderTypes.Variable;
		}

		private bool IsTargetMessageContextVariable()
		{
			return m_DestMessageContextType == DestinationMessageContextTypes.Variable;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Validate prerequisites
		/// </summary>
		/// <returns></returns>
		private bool Validate_QueueId()
		{
			// Despite its name, this also test-parses both option strings and checks MQTT with
			// ConfirmDelivery. Each check only clears rc and fires its own error, so one call can
			// report several problems. Example: Send with an empty QueueId fails, while
			// ConfirmDelivery with an empty QueueId passes the first check.
			bool rc = true;

			// Queue id is mandatory for all actions except Confirm delivery
			if (string.IsNullOrWhiteSpace(m_QueueId)
				&& Action != ActionTypes.ConfirmDelivery)
			{
				rc = false;
				m_Helper.FireError(string.Format(Res.MessageQueue.QueueIdInvalid));
			}

			try
			{
				// The parsed dictionary is thrown away; the call exists only so that a malformed
				// string fails validation with a StringParsingError naming the setting.
				if (AdditionalOptions != string.Empty)
					Utils.ConnectionStringHelper.ParseToDictionary(AdditionalOptions, Consts.AdditionalOptionsNameValueSeparator);
			}
			catch (Exception ex)
			{
				rc = false;
				m_Helper.FireError(string.Format(Res.MessageQueue.StringParsingError, Res.MessageQueue.AdditionalOptions, ex.Message));
			}

			try
			{
				if (BrokerSpecificParameters != string.Empty)
					Utils.ConnectionStringHelper.ParseToDictionary(BrokerSpecificParameters, Consts.AdditionalOptionsNameValueSeparator);
			}
			catch (Exception ex)
			{
				rc = false;
				m_Helper.FireError(string.Format(Res.MessageQueue.StringParsingError, Res.MessageQueue.BrokerSpecificParameters, ex.Message));
			}

			if (Action == ActionTypes.ConfirmDelivery)
			{
				// CreationName must equal "MQTT" exactly; the Enum ToString result has the same
				// casing as the SupportedConnections entry.
				if (GetConnectionType(MessageQueueConnection) == BrokerTypes.MQTT.ToString())
				{
					rc = false;
					m_Helper.FireError(string.Format(Res.MessageQueue.ActionNotSupported));
				}
			}

			return rc;
		}

		/// <summary>
		/// Validate prerequisites
		/// </summary>
		/// <returns></returns>
		private bool Validate_Connection()
		{
			// Passes the resolved connection name and the upper-cased broker names from
			// SupportedConnections to the helper.
			return m_Helper.ValidateConnection(MessageQueueConnection, SupportedConnections);
		}

		/// <summary>
		/// Reserve future for source type variety
		/// </summary>
		/// <returns></returns>
		private TypeCode GetSourceMessageDataType()
		{
			// Used for the source variable in Send and the target variable in single Receive, so
			// the Text/Binary choice also sets the variable type that validation expects.
			return MessageContentType == MessageContentTypes.Text
				? TypeCode.String
				: TypeCode.Object;
		}

		private bool Validate_Actions()
		{
			// Only Send and Receive have cases; ConfirmDelivery falls through and returns true, so
			// its checks are those in Validate_QueueId and Validate_Connection.
			bool rc = true;

			switch (Action)
			{
				case ActionTypes.Send:
					{
						//  Source
						bool validSource = true;

						// Variable sources fail on a blank name or when the typed lookup throws;
						// file sources must name a file connection whose file exists. A failed
						// part clears its own flag so the other parts are still checked.
						if (IsSourceMessageVariable)
						{
							if (string.IsNullOrWhiteSpace(SourceMessageVariable))
								validSource = false;
							else
								try
								{
									// Any exception from the typed lookup, such as a missing
									// variable or a wrong type, is caught and marks the source as
									// invalid.
									m_Helper.GetVariable(SourceMessageVariable, GetSourceMessageDataType());
								}
								catch { validSource = false; }
						}
						else
						{
							validSource = m_Helper.ValidateFileUsageType(
								SourceMessageFile,
								DTSFileConnectionUsageType.FileExists);
						}

						if (!validSource)
							m_Helper.FireError(Res.MessageQueue.MessageSourceInvalid);

						bool validKeySource = true;

						if (IsSupportingSourcesKeys())
						{
							if (IsSourceKeyVariable)
							{
								if (string.IsNullOrWhiteSpace(SourceKeyVariable))
									validKeySource = false;
								else
									try
									{
										// A key variable may be a String or an Object, matching
										// Execute_Send, which encodes strings and casts other
										// values to byte[].
										m_Helper.GetVariable(
											SourceKeyVariable,
											TypeCode.String,
											TypeCode.Object);
									}
									catch { validKeySource = false; }
							}
							else
							{
								validKeySource = m_Helper.ValidateFileUsageType(
									SourceKeyFile,
									DTSFileConnectionUsageType.FileExists);
							}
						}

						if (!validKeySource)
							m_Helper.FireError(Res.MessageQueue.KeySourceInvalid);

						bool validHeaderSource = true;

						if (IsSupportingSourcesHeaders())
						{
							if (IsSourceHeaderVariable)
							{
								if (string.IsNullOrWhiteSpace(SourceHeaderVariable))
									validHeaderSource = false;
								else
									try
									{
										// Header and context variables must be String because
										// Execute_Send parses their values as JSON text.
										m_Helper.GetVariable(
											SourceHeaderVariable,
											TypeCode.String);
									}
									catch { validHeaderSource = false; }
							}
							else
							{
								validHeaderSource = m_Helper.ValidateFileUsageType(
									SourceHeaderFile,
									DTSFileConnectionUsageType.FileExists);
							}
						}

						bool validMessageContextSource = true;

						if (IsSupportingSourcesMessageContexts())
						{
							if (IsSourceMessageContextVariable)
							{
								if (string.IsNullOrWhiteSpace(SourceMessageContextVariable))
									validMessageContextSource = false;
								else
									try
									{
										m_Helper.GetVariable(
											SourceMessageContextVariable,
											TypeCode.String);
									}
									catch { validMessageContextSource = false; }
							}
							else
							{
								validMessageContextSource = m_Helper.ValidateFileUsageType(
									SourceMessageContextFile,
									DTSFileConnectionUsageType.FileExists);
							}
						}

						if (!validHeaderSource)
							m_Helper.FireError(Res.MessageQueue.HeaderSourceInvalid);

						// Combine validations
						rc &= validSource && validKeySource && validHeaderSource && validMessageContextSource;
					}
					break;

				case ActionTypes.Receive:
					{
						//  Target
						bool validTarget = true;
						bool validKeyTarget = true;
						bool validHeaderTarget = true;
						bool validMessageContextTarget = true;
						bool validMessageIsReceived = true;
						bool validBatchTarget = true;

						// With BatchSize 1 every enabled single-message target is checked; for any
						// other value only the batch variable is checked, as an Object.
						if (BatchSize == 1)
						{
							if (IsTargetMessageTypeVariable())
							{
								if (string.IsNullOrWhiteSpace(TargetMessageVariable))
									validTarget = false;
								else
									try
									{
										m_Helper.GetVariable(TargetMessageVariable, GetSourceMessageDataType());
									}
									catch { validTarget = false; }
							}
							else
								validTarget = m_Helper.ValidateConnection(
									TargetMessageFile,
									DTSIOMode.Write);

							if (!validTarget)
								m_Helper.FireError(Res.MessageQueue.MessageTargetInvalid);

							if (IsSupportingTargetsKeys())
							{
								if (IsTargetKeyTypeVariable())
								{
									if (string.IsNullOrWhiteSpace(TargetKeyVariable))
										validKeyTarget = false;
									else
										try
										{
											m_Helper.GetVariable(TargetKeyVariable, TypeCode.String, TypeCode.Object);
										}
										catch { validKeyTarget = false; }
								}
								else
									validKeyTarget = m_Helper.ValidateConnection(
										TargetKeyFile,
										DTSIOMode.Write);
							}

							if (!validKeyTarget)
								m_Helper.FireError(Res.MessageQueue.KeyTargetInvalid);

							if (IsSupportingTargetsHeaders())
							{
								if (IsTargetHeaderTypeVariable())
								{
									if (string.IsNullOrWhiteSpace(TargetHeaderVariable))
										validHeaderTarget = false;
									else
										try
										{
											m_Helper.GetVariable(TargetHeaderVariable, TypeCode.String);
										}
										catch { validHeaderTarget = false; }
								}
								else
									validHeaderTarget = m_Helper.ValidateConnection(
										TargetHeaderFile,
										DTSIOMode.Write);
							}

							if (!validHeaderTarget)
								m_Helper.FireError(Res.MessageQueue.HeaderTargetInvalid);

							if (IsSupportingTargetsMessageContexts())
							{
								if (IsTargetMessageContextVariable())
								{
									if (string.IsNullOrWhiteSpace(TargetMessageContextVariable))
										validMessageContextTarget = false;
									else
										try
										{
											m_Helper.GetVariable(TargetMessageContextVariable, TypeCode.String);
										}
										catch { validMessageContextTarget = false; }
								}
								else
									validMessageContextTarget = m_Helper.ValidateConnection(
										TargetMessageContextFile,
										DTSIOMode.Write);
							}

							if (!validMessageContextTarget)
								m_Helper.FireError(Res.MessageQueue.MessageContextTargetInvalid);

							// An empty name means the flag is off; a whitespace-only name such as
							// "  " is not empty, so it reaches IsNullOrWhiteSpace and fails. A set
							// name must refer to a Boolean variable.
							if (MessageIsReceivedVariable != string.Empty)
							{
								if (string.IsNullOrWhiteSpace(MessageIsReceivedVariable))
									validMessageIsReceived = false;
								else
									try
									{
										m_Helper.GetVariable(MessageIsReceivedVariable, TypeCode.Boolean);
									}
									catch { validMessageIsReceived = false; }

								if (!validMessageIsReceived)
									m_Helper.FireError(Res.MessageQueue.MessageReceivedInvalid);
							}
						}
						else
						{
							// The batch variable receives an EnumerableResult object in
							// Execute_Batch, hence the TypeCode.Object check.
							if (string.IsNullOrWhiteSpace(BatchMessagesVariable))
								validBatchTarget = false;
							else
								try
								{
									m_Helper.GetVariable(BatchMessagesVariable, TypeCode.Object);
								}
								catch { validBatchTarget = false; }

							if (!validBatchTarget)
								m_Helper.FireError(Res.MessageQueue.MessageBulkTargetInvalid);
						}

						// Combine validations
						rc &= validTarget
							& validKeyTarget
							& validHeaderTarget
							& validMessageContextTarget
							& validMessageIsReceived
							& validBatchTarget;
					}
					break;
			}

			return rc;
		}

		/// <summary>
		/// Execute action
		/// </summary>
		/// <returns></returns>
		private bool Execute_Action()
		{
			// Any failure inside an action is thrown, so the method returns true whenever it
			// returns at all, and Execute catches the exceptions.
			switch (Action)
			{
				case ActionTypes.Send:
					Execute_Send();
					break;

				case ActionTypes.Receive:
					Execute_Receive();
					break;

				case ActionTypes.ConfirmDelivery:
					Execute_ConfirmMessagesDelivery();
					break;
			}

			return true;
		}

		private void Execute_Send()
		{
			m_Helper.WriteLog(Res.MessageQueue.ExecutingSendMessageAction);

			ConnectionManager conManager = m_Helper.GetConnectionManager(MessageQueueConnection);
			// The connection manager must yield an object that implements the queue IConnection
			// interface; any other object makes the cast throw.
			var cn = (WelreRio.MessageQueue.IConnection)conManager.AcquireConnection(null);

			// Producer parameters are the merged broker-specific and additional options; the queue
			// and the connection manager ID go along with them.
			WelreRio.MessageQueue.IProducer producer = cn.GetProducer(
				GetBrokerSpecLeftOvers(),
				QueueId,
				conManager.ID);

			// metaStream is used first for the header file and then for the context file; each use
			// is disposed in its own finally before the next one.
			Stream keyStream = null;
			Stream msgStream = null;
			Stream metaStream = null;

			byte[] msgKeyData = null;
			byte[] msgData = null;
			string headerData = null;
			string msgContextDataString = null;

			try
			{
				// Message
				if (IsSourceMessageVariable)
				{
					// Each GetVariable call returns locked Variables that must be released with
					// Unlock in finally; reads pass false and writes pass true.
					Variables varMessage = m_Helper.GetVariable(SourceMessageVariable, false);

					try
					{
						Variable messageVar = varMessage[SourceMessageVariable];

						// A String variable is encoded with MessageEncoding, and a null value
						// becomes an empty array that is still sent. Any other type is cast with
						// as byte[], so a non-byte value gives null and nothing is produced.
						if (messageVar.DataType == TypeCode.String)
							msgData = Encoding.GetEncoding(MessageEncoding).GetBytes((messageVar.Value as string) ?? string.Empty);
						else
							msgData = messageVar.Value as byte[];
					}
					finally
					{
						varMessage.Unlock();
					}
				}
				else
				{
					try
					{
						msgStream = m_Helper.LoadStream(SourceMessageFile, false);

						// An empty file leaves msgData null, so the send step is skipped without a
						// message or a log entry.
						if (msgStream.Length > 0)
						{
							msgData = new byte[msgStream.Length];
							msgStream.Read(msgData, 0, (int)msgStream.Length);
						}
					}
					finally
					{
						if (msgStream != null)
						{
							Utils.FlushStream(msgStream);
							msgStream.Dispose();
						}
					}
				}

				// Key
				if (IsSupportingSourcesKeys())
				{
					if (IsSourceKeyVariable)
					{
						Variables varKey = m_Helper.GetVariable(SourceKeyVariable, false);

						try
						{
							Variable keyVar = varKey[SourceKeyVariable];

							if (keyVar.DataType == TypeCode.String)
								msgKeyData = Encoding.GetEncoding(MessageEncoding).GetBytes((keyVar.Value as string) ?? string.Empty);
							else
								msgKeyData = keyVar.Value as byte[];
						}
						finally
						{
							varKey.Unlock();
						}
					}
					else
					{
						try
						{
							keyStream = m_Helper.LoadStream(SourceKeyFile, false);
							if (keyStream.Length > 0)
							{
								msgKeyData = new byte[keyStream.Length];
								keyStream.Read(msgKeyData, 0, (int)keyStream.Length);
							}
						}
						finally
						{
							if (keyStream != null)
							{
								Utils.FlushStream(keyStream);
								keyStream.Dispose();
							}
						}
					}
				}

				// Header
				if (IsSupportingSourcesHeaders())
				{
					if (IsSourceHeaderVariable)
					{
						Variables varHeaders = m_Helper.GetVariable(SourceHeaderVariable, false);

						try
						{
							Variable headerVar = varHeaders[SourceHeaderVariable];

							// Header text is kept as JSON and turned into a byte dictionary by
							// ToDictionary when producing.
							headerData = headerVar.Value as string ?? string.Empty;
						}
						finally
						{
							varHeaders.Unlock();
						}
					}
					else
					{
						try
						{
							// Read through StreamReader, so the file's byte order mark, or UTF-8
							// when there is none, decides how the text is decoded.
							metaStream = m_Helper.LoadStream(SourceHeaderFile, false);
							if (metaStream.Length > 0)
							{
								using (var strmReader = new StreamReader(metaStream))
								{
									headerData = strmReader.ReadToEnd();
								}
							}
						}
						finally
						{
							if (metaStream != null)
							{
								Utils.FlushStream(metaStream);
								metaStream.Dispose();
							}
						}
					}
				}

				// Message context
				if (IsSupportingSourcesMessageContexts())
				{
					if (IsSourceMessageContextVariable)
					{
						Variables varMessageContext = m_Helper.GetVariable(SourceMessageContextVariable, false);

						try
						{
							Variable messageContextVar = varMessageContext[SourceMessageContextVariable];

							msgContextDataString = messageContextVar.Value as string ?? string.Empty;
						}
						finally
						{
							varMessageContext.Unlock();
						}
					}
					else
					{
						try
						{
							// Context text is flattened by ToDictionary_String into a string
							// dictionary with dotted keys.
							metaStream = m_Helper.LoadStream(SourceMessageContextFile, false);
							if (metaStream.Length > 0)
							{
								using (var strmReader = new StreamReader(metaStream))
								{
									msgContextDataString = strmReader.ReadToEnd();
								}
							}
						}
						finally
						{
							if (metaStream != null)
							{
								Utils.FlushStream(metaStream);
								metaStream.Dispose();
							}
						}
					}
				}

				// Produces only when a body exists; empty or missing header and context text
				// becomes a null dictionary, and malformed JSON throws here.
				if (msgData != null)
				{
					producer.Produce(
						msgData,
						msgKeyData,
						ToDictionary(headerData),
						ToDictionary_String(msgContextDataString)
						);

					m_Helper.WriteLog(Res.MessageQueue.MessageSent);
				}
			}
			finally
			{
				cn.Close();
			}
		}

		/// <summary>
		/// Turns header byte values into a JSON object of strings. Passing true uses strict UTF-8
		/// that throws on bad bytes; passing false uses the variant that switches to Base64.
		/// Example: a header a holding the bytes of "x" gives {"a":"x"}.
		/// </summary>
		private static string ToJson(Dictionary<string, byte[]> dict, bool fallBackToBase64)
		{
			Dictionary<string, string> stringDict = fallBackToBase64 ? ToStringDict(dict) : ToStringDictSafe(dict);

			var sb = new StringBuilder();
			var jw = new LitJson.JsonWriter(sb);

			jw.WriteObjectStart();
			foreach (var kvp in stringDict)
			{
				jw.WritePropertyName(kvp.Key);
				jw.Write(kvp.Value);
			}
			jw.WriteObjectEnd();

			return sb.ToString();
		}

		/// <summary>
		/// UTF8Encoding(false, true) throws on invalid bytes; the catch rethrows with the header
		/// key in the text, so the first bad value stops the whole conversion.
		/// </summary>
		private static Dictionary<string, string> ToStringDict(Dictionary<string, byte[]> dict)
		{
			var stringDict = new Dictionary<string, string>();

			foreach (var kvp in dict)
			{
				try
				{
					stringDict[kvp.Key] = new UTF8Encoding(false, true).GetString(kvp.Value);
				}
				catch (Exception)
				{
					throw new Exception(@"Unable to encode header value with key """ + kvp.Key + @""". Input does not appear to be a valid UTF8 string.");
				}
			}

			return stringDict;
		}

		/// <summary>
		/// All or nothing: if any value is not valid UTF-8, every value is Base64-encoded. Example:
		/// { a: bytes of "hi", b: 0xFF } gives { a: "aGk=", b: "/w==" }.
		/// </summary>
		private static Dictionary<string, string> ToStringDictSafe(Dictionary<string, byte[]> dict)
		{
			try
			{
				return ToStringDict(dict);
			}
			catch (Exception)
			{
				// fall back to base64
				return ToStringDictFromBase64(dict);
			}
		}

		/// <summary>
		/// Encodes every value as Base64, whether or not it is valid text.
		/// </summary>
		private static Dictionary<string, string> ToStringDictFromBase64(Dictionary<string, byte[]> dict)
		{
			var stringDict = new Dictionary<string, string>();

			foreach (var kvp in dict)
				stringDict[kvp.Key] = Convert.ToBase64String(kvp.Value);

			return stringDict;
		}

		/// <summary>
		/// Returns null for null or empty input. Only String and Int tokens are kept: strings as
		/// UTF-8 bytes, ints as the four BitConverter bytes. Other token types are skipped and a
		/// repeated key keeps its last value. Example: {"id":7,"n":"x"} gives id as the bytes of 7
		/// and n as one byte.
		/// </summary>
		private static Dictionary<string, byte[]> ToDictionary(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;

			try
			{
				var d = new Dictionary<string, byte[]>();

				var jsonReader = new LitJson.JsonReader(json);

				// Holds the most recent property name; nesting is not tracked, so a value inside
				// an inner object is stored under its own name as if it were at the top level.
				string key = string.Empty;
				while (jsonReader.Read())
				{
					if (jsonReader.Token == LitJson.JsonToken.PropertyName)
						key = jsonReader.Value.ToString();
					else if (jsonReader.Token == LitJson.JsonToken.String)
						d[key] = Encoding.UTF8.GetBytes((string)jsonReader.Value);
					else if (jsonReader.Token == LitJson.JsonToken.Int)
						d[key] = BitConverter.GetBytes((int)jsonReader.Value);
				}

				return d;
			}
			catch (Exception ex)
			{
				throw new Exception(@"Unable to create header dictionary from JSON input: " + json, ex);
			}
		}

		/// <summary>
		/// Flattens JSON into string values keyed by "parent.child". Example: {"a":{"b":"x"},"c":1}
		/// gives "a.b"="x" and "c"="1". Booleans become "True"/"False", and doubles and nulls are
		/// skipped.
		/// </summary>
		private static Dictionary<string, string> ToDictionary_String(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;

			try
			{
				var flattenedJson = new Dictionary<string, string>();

				var jsonReader = new LitJson.JsonReader(json);

				string key = string.Empty;
				// Only one parent name is tracked: in {"a":{"b":{"c":"x"}}} the parent becomes "b"
				// at the inner object, giving "b.c", and any ObjectEnd resets the parent to empty.
				string parentObjectKey = string.Empty;

				while (jsonReader.Read())
				{
					if (jsonReader.Token == LitJson.JsonToken.PropertyName)
					{
						key = jsonReader.Value.ToString();
					}
					else
					{
						if (jsonReader.Token == LitJson.JsonToken.String)
							flattenedJson[NestedKey(parentObjectKey, key)] = (string)jsonReader.Value;
						else if (jsonReader.Token == LitJson.JsonToken.Int)
							flattenedJson[NestedKey(parentObjectKey, key)] = ((int)jsonReader.Value).ToString();
						else if (jsonReader.Token == LitJson.JsonToken.Long)
							flattenedJson[NestedKey(parentObjectKey, key)] = ((long)jsonReader.Value).ToString();
						else if (jsonReader.Token == LitJson.JsonToken.Boolean)
							flattenedJson[NestedKey(parentObjectKey, key)] = ((bool)jsonReader.Value).ToString();
						else if (jsonReader.Token == LitJson.JsonToken.ObjectStart)
							parentObjectKey = key;
						else if (jsonReader.Token == LitJson.JsonToken.ObjectEnd)
							parentObjectKey = string.Empty;
					}
				}

				return flattenedJson;
			}
			catch (Exception ex)
			{
				throw new Exception(@"Unable to create header dictionary from JSON input: " + json, ex);
			}
		}

		/// <summary>
		/// ("", "k") returns "k"; ("p", "k") returns "p.k".
		/// </summary>
		private static string NestedKey(string parent, string child)
		{
			if (string.IsNullOrEmpty(parent))
				return child;

			return $"{parent}.{child}";
		}

		/// <summary>
		/// Rebuilds nested JSON from dotted keys for the context targets. Example:
		/// {"x":"1","a.b":"2"} gives {"x":"1","a":{"b":"2"}}. Plain keys are written first and
		/// grouped objects after them, with every value as a JSON string.
		/// </summary>
		private static string ToJson_String(Dictionary<string, string> dict)
		{
			var inputDict = new Dictionary<string, string>();
			var nestedObjectDict = new Dictionary<string, Dictionary<string, string>>();

			// parse keys that represent objects
			foreach (var kvp in dict)
			{
				// If the key contains a period we should attempt
				// to parse it as a nested value
				if (kvp.Key.Contains(@"."))
				{
					// Only the first two segments are used, so "a.b.c" is written as property b
					// inside object a.
					var keySplit = kvp.Key.Split('.');

					Dictionary<string, string> dictAtKey;

					if (!nestedObjectDict.TryGetValue(keySplit[0], out dictAtKey))
					{
						dictAtKey = new Dictionary<string, string>();
						nestedObjectDict[keySplit[0]] = dictAtKey;
					}

					dictAtKey[keySplit[1]] = kvp.Value;
				}
				else
				{
					inputDict[kvp.Key] = kvp.Value;
				}
			}

			var sb = new StringBuilder();
			var jw = new LitJson.JsonWriter(sb);
			jw.WriteObjectStart();

			foreach (var kvp in inputDict)
			{
				jw.WritePropertyName(kvp.Key);
				jw.Write(kvp.Value);
			}

			foreach (var kvp in nestedObjectDict)
			{
				jw.WritePropertyName(kvp.Key);
				jw.WriteObjectStart();

				foreach (var childKvp in kvp.Value)
				{
					jw.WritePropertyName(childKvp.Key);
					jw.Write(childKvp.Value);
				}

				jw.WriteObjectEnd();
			}

			jw.WriteObjectEnd();

			return sb.ToString();
		}

		private void Execute_Receive()
		{
			m_Helper.WriteLog(Res.MessageQueue.ExecutingReceiveMessageAction);

			ConnectionManager conManager = m_Helper.GetConnectionManager(MessageQueueConnection);
			var cn = (WelreRio.MessageQueue.IConnection)conManager.AcquireConnection(null);

			// The third argument is true only for ReceiveAndDelete; Peek passes false.
			var consumer = cn.GetConsumer(
				GetBrokerSpecLeftOvers(),
				QueueId,
				ConfirmationMode == ConfirmReceivingOfMessageType.ReceiveAndDelete,
				conManager.ID);

			try
			{
				// The same BatchSize rule as in validation: exactly 1 takes the single path,
				// anything else the batch path.
				if (BatchSize == 1)
					Execute_Single(consumer);
				else
					Execute_Batch(consumer);
			}
			finally
			{
				cn.Close();
			}
		}

		private void Execute_ConfirmMessagesDelivery()
		{
			// Needs no QueueId; the connection reports whether it had messages to confirm and how
			// many.
			m_Helper.WriteLog(Res.MessageQueue.ExecutingConfirmMessagesAction);

			ConnectionManager conManager = m_Helper.GetConnectionManager(MessageQueueConnection);
			var cn = (WelreRio.MessageQueue.IConnection)conManager.AcquireConnection(null);

			try
			{
				// True logs the confirmed count; false logs the connection's creation name with
				// the no-manual-confirmation text. CloseConnection is passed through to the
				// connection.
				if (cn.ConfirmMessagesDelivery(conManager.ID, CloseConnection, out long messagesReceived))
					m_Helper.WriteLog(string.Format(Res.MessageQueue.MessagesDeliveryConfirmed, messagesReceived.ToString()));
				else
					m_Helper.WriteLog(string.Format(Res.MessageQueue.NoManualConfirmationConnection, conManager.CreationName));
			}
			finally
			{
				cn.Close();
			}
		}

		private void Execute_Batch(WelreRio.MessageQueue.IConsumer consumer)
		{
			// Receive a batch of messages
			List<WelreRio.MessageQueue.IMessage> messageBatch = consumer.ConsumeBatch(BatchSize, ReceiveTimeout);

			// The received flag is set to true when the batch has messages and to false for an
			// empty batch; the batch variable still receives an empty result.
			SetVariableValue(MessageIsReceivedVariable, messageBatch.Count > 0);

			// Write the entire batch as variable value binary encoded
			Variables varMessage = m_Helper.GetVariable(BatchMessagesVariable, true);

			try
			{
				// The whole list is wrapped in an EnumerableResult and stored in the Object
				// variable, even when the batch is empty.
				varMessage[BatchMessagesVariable].Value = new EnumerableResult(messageBatch);
			}
			finally
			{
				varMessage.Unlock();
			}
		}

		private void Execute_Single(WelreRio.MessageQueue.IConsumer consumer)
		{
			// Fire receive message
			WelreRio.MessageQueue.IMessage message = consumer.Consume(ReceiveTimeout);

			// The received flag is set before any target is written. Each file target whose file
			// exists and whose overwrite flag is off logs the skip and returns, so the later parts
			// of this message are not written either.
			if (message != null)
			{
				// Get message
				m_Helper.WriteLog(Res.MessageQueue.MessageReceived);

				// The received flag is set for both variable and file destinations.
				SetVariableValue(MessageIsReceivedVariable, true);

				// Message
				if (IsTargetMessageTypeVariable())
				{
					Variables varMessage = m_Helper.GetVariable(TargetMessageVariable, true);

					try
					{
						Variable messageVar = varMessage[TargetMessageVariable];

						// For a String variable a byte[] body is decoded with MessageEncoding, any
						// other body is cast to string, and null becomes an empty string; other
						// variable types receive the raw value.
						if (messageVar.DataType == TypeCode.String)
							messageVar.Value = message.Value != null
								? (message.Value is byte[] msgValueBytes
									? Encoding.GetEncoding(MessageEncoding).GetString(msgValueBytes)
									: (string)message.Value)
								: string.Empty;
						else
							messageVar.Value = message.Value;
					}
					finally
					{
						varMessage.Unlock();
					}
				}
				else
				{
					string targetMessageFileName = m_Helper.GetConnectionFile(TargetMessageFile);

					// The file name comes from the file connection; with overwrite off and the
					// file present the method stops here, leaving key, header and context
					// unwritten.
					if (!OverwriteMessageExisting && File.Exists(targetMessageFileName))
					{
						m_Helper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, targetMessageFileName));
						return;
					}

					// Bytes are written as they are; a string body is written as text with the
					// default encoding of File.WriteAllText.
					if (message.Value is byte[] msgBytesData)
						File.WriteAllBytes(targetMessageFileName, msgBytesData);
					else
						File.WriteAllText(targetMessageFileName, (string)message.Value);
				}

				// Key
				if (message.Key != null && IsSupportingTargetsKeys())
				{
					if (IsTargetKeyTypeVariable())
					{
						Variables varKey = m_Helper.GetVariable(TargetKeyVariable, true);

						try
						{
							Variable keyVar = varKey[TargetKeyVariable];

							// message.Key is never null at this point because the outer test
							// already requires it, so String variables always get the decoded key.
							if (keyVar.DataType == TypeCode.String)
								keyVar.Value = message.Key != null
									? Encoding.GetEncoding(MessageEncoding).GetString(message.Key)
									: string.Empty;
							else
								keyVar.Value = message.Key;
						}
						finally
						{
							varKey.Unlock();
						}
					}
					else
					{
						string targetKeyFileName = m_Helper.GetConnectionFile(TargetKeyFile);

						if (!OverwriteKeyExisting && File.Exists(targetKeyFileName))
						{
							m_Helper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, targetKeyFileName));
							return;
						}

						File.WriteAllBytes(targetKeyFileName, message.Key);
					}
				}

				// Header
				if (message.Headers != null && IsSupportingTargetsHeaders())
				{
					if (IsTargetHeaderTypeVariable())
					{
						Variables varHeaders = m_Helper.GetVariable(TargetHeaderVariable, true);

						try
						{
							Variable headerVar = varHeaders[TargetHeaderVariable];

							// A String variable gets strict JSON (true makes ToJson throw on
							// non-UTF-8 values); any other type receives a DictionaryDataRecord
							// wrapping the raw dictionary.
							if (headerVar.DataType == TypeCode.String)
								headerVar.Value = message.Headers != null
									? ToJson(message.Headers, true)
									: string.Empty;
							else
								headerVar.Value = new WelreRio.MessageQueue.DictionaryDataRecord(message.Headers);
						}
						finally
						{
							varHeaders.Unlock();
						}
					}
					else
					{
						string targetHeaderFileName = m_Helper.GetConnectionFile(TargetHeaderFile);

						if (!OverwriteHeaderExisting && File.Exists(targetHeaderFileName))
						{
							m_Helper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, targetHeaderFileName));
							return;
						}

						// File targets use the Base64 fallback, so header values that are not text
						// are still written.
						File.WriteAllText(targetHeaderFileName, ToJson(message.Headers, false));
					}
				}

				// Message context
				if (message.MessageContext != null && IsSupportingTargetsMessageContexts())
				{
					if (IsTargetMessageContextVariable())
					{
						Variables varMessageContext = m_Helper.GetVariable(TargetMessageContextVariable, true);

						try
						{
							Variable messageContextVar = varMessageContext[TargetMessageContextVariable];

							if (messageContextVar.DataType == TypeCode.String)
								messageContextVar.Value = message.MessageContext != null
									? ToJson_String(message.MessageContext)
									: string.Empty;
							else
								messageContextVar.Value = new WelreRio.MessageQueue.DictionaryStringRecord(message.MessageContext);
						}
						finally
						{
							varMessageContext.Unlock();
						}
					}
					else
					{
						string targetMessageContextFileName = m_Helper.GetConnectionFile(TargetMessageContextFile);

						if (!OverwriteMessageContextExisting && File.Exists(targetMessageContextFileName))
						{
							m_Helper.WriteLog(string.Format(Res.MessageQueue.LogSkippedFileOverwrite_1P, targetMessageContextFileName));
							return;
						}

						// Written as nested JSON by ToJson_String, the reverse of the flattening
						// done on send.
						File.WriteAllText(targetMessageContextFileName, ToJson_String(message.MessageContext));
					}
				}
			}
			else
			{
				// With no message, only the received flag is changed, to false; every other target
				// keeps its previous value.
				m_Helper.WriteLog(string.Format(Res.MessageQueue.NoMessageReceived, ReceiveTimeout));
				SetVariableValue(MessageIsReceivedVariable, false);
			}
		}

		/// <summary>
		/// Broker-specific parameters come first, then additional options. A name present in both
		/// makes ToDictionary throw on the duplicate key. If there are neither broker-specific
		/// parameters nor additional options, an empty dictionary is returned.
		/// </summary>
		private Dictionary<string, string> GetBrokerSpecLeftOvers()
		{
			// Both strings empty gives an empty dictionary without parsing; when only one is empty
			// the parser still runs on it, and ?? covers a null result.
			if (_brokerSpecificParameters == string.Empty && _additionalOptions == string.Empty)
				return new Dictionary<string, string>();

			var brokerSpecParams = Utils.ConnectionStringHelper.ParseToDictionary(_brokerSpecificParameters, Consts.AdditionalOptionsNameValueSeparator) ?? new Dictionary<string, string>();
			var secondaryParams = Utils.ConnectionStringHelper.ParseToDictionary(_additionalOptions, Consts.AdditionalOptionsNameValueSeparator) ?? new Dictionary<string, string>();

			// Concat keeps broker-specific entries first; ToDictionary then throws
			// ArgumentException as soon as a name appears in both sources.
			return brokerSpecParams
				.Concat(secondaryParams)
				.ToDictionary(a => a.Key, a => a.Value);
		}

		private void SetVariableValue(string targetVar, object value)
		{
			// A null or empty name makes this a no-op, which is how an unset
			// MessageIsReceivedVariable is skipped.
			if (string.IsNullOrEmpty(targetVar))
				return;

			// Locked for writing and released in finally, even when the assignment throws because
			// of a type mismatch.
			Variables varMessage = m_Helper.GetVariable(targetVar, true);

			try
			{
				varMessage[targetVar].Value = value;
			}
			finally
			{
				varMessage.Unlock();
			}
		}

		#endregion
	}
}

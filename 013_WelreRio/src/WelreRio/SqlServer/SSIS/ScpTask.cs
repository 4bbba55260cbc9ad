/*
 * Runs one SSIS control-flow step that copies a file or directory over SCP, either sending a local
 * path to a remote path or receiving a remote path into a local one. Validate and Execute each
 * bind the shared TaskHelper with Init, check the settings, and call Release in a finally block.
 * Execute also acquires the SSH connection, opens an SCP client from it, runs ProcessExecute, and
 * reports progress and cancellation. IsLocalVariable decides whether the local side is a variable
 * name or a file connection ID, and IsRemoteVariable decides whether the remote side is a literal
 * path or a variable name. The settings are saved as attributes of one XML element through
 * SaveToXML and read back by LoadFromXML.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Net.Sockets;

using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[DtsTask(
		 DisplayName = "SCP Task" ,
		 IconResource = "Scp.Icon.ico" ,
		 TaskContact = "SCP Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;" ,
		 TaskType = "DTS100" ,
		 LocalizationType = typeof( ScpTask ) ,
		 UITypeName = "WelreRio.SqlServer.SSIS.ScpTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
		)]
	[Guid( "A1D077ED-56D7-4E1D-B93B-5E4ADE4B69F3" )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class ScpTask : Task , IDTSComponentPersist , IDTSBreakpointSite , IDTSSuspend
	{
		/// <summary>
		/// Selects the copy direction that ProcessExecute switches on; the action field defaults to
		/// SendFiles.
		/// </summary>
		public enum ActionTypes
		{
			SendFiles , ReceiveFiles
		}

		/// <summary>
		/// The connection type that ScpConnection names (Validate checks it); the editor lists the connections of this type.
		/// </summary>
		public const string ScpConnectionName = WelreRio.SqlServer.Dts.Runtime.DTSCustomConnectionType.SSH;

		/// <summary>
		/// Set by InitializeTask; the ScpConnection and Local properties use it to translate
		/// between connection names and stored IDs, so it must be set before they are used.
		/// </summary>
		Connections connections;
		TaskHelper taskHelper;
		/// <summary>
		/// Number of actions completed in the last Execute, either 0 or 1, and returned as
		/// ExecutionValue.
		/// </summary>
		int copyCount;

		public ScpTask ()
		{
			// Created once per task instance; Validate and Execute bind it to the current run
			// through Init.
			taskHelper = new TaskHelper( Res.Scp.Task );
		}

		public override void InitializeTask ( Connections connections , VariableDispenser variableDispenser , IDTSInfoEvents events , IDTSLogging log , EventInfos eventInfos , LogEntryInfos logEntryInfos , ObjectReferenceTracker refTracker )
		{
			this.connections = connections;

			base.InitializeTask( connections , variableDispenser , events , log , eventInfos , logEntryInfos , refTracker );

			taskHelper.TrackInitialize();

			//Register log events
			logEntryInfos.Add( Res.Scp.Task , Res.Scp.LogEntryDesc , DTSLogEntryFrequency.Occasional );
		}

		public override DTSExecResult Validate ( Connections connections , VariableDispenser varDispenser , IDTSComponentEvents events , IDTSLogging log )
		{
			// Starts from the base result and is lowered to Failure when a check fails or anything
			// throws.
			DTSExecResult res = base.Validate( connections , varDispenser , events , log );

			needFireProgress = true;

			try
			{
				taskHelper.Init( connections , varDispenser , events , log , false );

				// The variables are checked only when the parameters pass.
				if ( !ValidateParams() || !ValidateVariables() )
				{
					res = DTSExecResult.Failure;
				}
			}
			catch ( Exception exc )
			{
				taskHelper.FireErrorWithArgs( ( int )TaskResult.Failed , exc.Message );
				res = DTSExecResult.Failure;
			}
			finally
			{
				// Runs on every path, including the exception path, so each Init is paired with a
				// Release.
				taskHelper.Release();
			}

			return res;
		}

		public override DTSExecResult Execute ( Connections connections , VariableDispenser varDispenser , IDTSComponentEvents events , IDTSLogging log , object transaction )
		{
			DTSExecResult res = base.Execute( connections , varDispenser , events , log , transaction );

			needFireProgress = true;

			IScpClient scpClient = null;

			try
			{
				taskHelper.Init( connections , varDispenser , events , log , true );

				//Get connection
				object votClient = connections[ ScpConnection ].AcquireConnection( null );
				// A null connection object fails the task at once, after an error that names the
				// connection.
				if ( votClient == null )
				{
					taskHelper.FireError( Res.Scp.CantAcquireConnection_1P , ScpConnection );
					return DTSExecResult.Failure;
				}

				taskHelper.WriteLog( Res.Scp.AttemptingToConnectToServer );
				// If the connection object is not ISshClientConnection, or the result is not
				// IScpClient, the cast throws and the generic catch fails the task.
				scpClient = ( IScpClient )( ( ISshClientConnection )votClient ).Connect( "SCP" );

				// Reset so that ExecutionValue reflects only this run.
				copyCount = 0;
				taskHelper.WriteLog( string.Format( Res.Scp.ExecutingAction_1P , Action.ToString() ) );

				// There is one action in total, so progress is 1 of 1 and the reported percentage
				// is 1 * 100 / 1 = 100.
				int progress = 1;

				// Process
				if ( ProcessExecute( scpClient ) )
					copyCount++;
				else
				{
					// With StopOnFailure the task fails here without this extra error.
					// ProcessExecute has already fired its own error for failures other than
					// ApplicationException. Otherwise the failure is reported and the run still
					// ends in Success.
					if ( StopOnFailure )
						return DTSExecResult.Failure;
					taskHelper.FireError( Res.Scp.ActionExecuteFailed );
				}

				if ( events != null )
				{
					if ( needFireProgress )
					{
						needFireProgress = false;
						// needFireProgress is cleared first and passed by ref, so the event
						// handler can set it back.
						events.FireProgress( Res.Scp.ActionComplete , progress * 100 / 1 , 0 , 1 , null , ref needFireProgress );
					}

					// A cancel request after the copy makes the result Canceled even though the
					// copy ran.
					if ( events.FireQueryCancel() )
					{
						return DTSExecResult.Canceled;
					}
				}

				res = DTSExecResult.Success;
			}
			catch ( ApplicationException )
			{
				// An ApplicationException fails the task without firing another error.
				res = DTSExecResult.Failure;
			}
			catch ( Exception exc )
			{
				taskHelper.FireErrorWithArgs( ( int )TaskResult.Failed , exc.Message );
				res = DTSExecResult.Failure;
			}
			finally
			{
				// The client is disposed on every exit path, including the early Failure and
				// Canceled returns.
				if ( scpClient != null )
					scpClient.Dispose();

				taskHelper.Release();
			}

			return res;
		}

		public override object ExecutionValue
		{
			get
			{
				return copyCount;
			}
		}

		#region IDTSComponentPersist
		public void LoadFromXML ( System.Xml.XmlElement rootElement ,
			IDTSInfoEvents events )
		{
			taskHelper.LoadFromXml( rootElement , Res.Scp.Task );

			ScpConnection = rootElement.GetAttribute( XmlTags.Connection , string.Empty );
			// Every attribute must be present. GetAttribute returns an empty string for a missing
			// attribute, and Convert.ToBoolean and Enum.Parse throw on an empty string.
			StopOnFailure = Convert.ToBoolean( rootElement.GetAttribute( XmlTags.StopOnFailure , string.Empty ) );
			Action = ( ActionTypes )Enum.Parse( typeof( ActionTypes ) , rootElement.GetAttribute( XmlTags.Action , string.Empty ) );
			// Must come before Local, because the Local setter reads IsLocalVariable to decide
			// whether to store the text as given or to resolve it to a connection ID.
			IsLocalVariable = Convert.ToBoolean( rootElement.GetAttribute( XmlTags.IsLocalVariable , string.Empty ) );
			Local = rootElement.GetAttribute( XmlTags.Local , string.Empty );
			IsRemoteVariable = Convert.ToBoolean( rootElement.GetAttribute( XmlTags.IsRemoteVariable , string.Empty ) );
			Remote = rootElement.GetAttribute( XmlTags.Remote , string.Empty );
		}

		public void SaveToXML ( System.Xml.XmlDocument doc ,
			IDTSInfoEvents events )
		{
			System.Xml.XmlElement taskElement = taskHelper.CreateRootElement( doc , Res.Scp.Task );

			// The connection is written as its stored ID and Local as its raw field, so the file
			// holds IDs for connections and names for variables.
			taskElement.SetAttribute( XmlTags.Connection , null , connectionId );
			taskElement.SetAttribute( XmlTags.StopOnFailure , null , StopOnFailure.ToString() );
			taskElement.SetAttribute( XmlTags.Action , null , Action.ToString() );
			taskElement.SetAttribute( XmlTags.IsLocalVariable , null , IsLocalVariable.ToString() );
			taskElement.SetAttribute( XmlTags.Local , null , this.local );
			taskElement.SetAttribute( XmlTags.IsRemoteVariable , null , IsRemoteVariable.ToString() );
			taskElement.SetAttribute( XmlTags.Remote , null , Remote );
		}
		#endregion

		#region IDTSBreakpointSite
		/// <summary>
		/// This method and the debug and suspend members below delegate to TaskHelper, which holds
		/// their state.
		/// </summary>
		public void AcceptBreakpointManager ( BreakpointManager manager )
		{
			taskHelper.BreakpointManager = manager;
		}

		public bool DebugMode
		{
			get
			{
				return taskHelper.DebugMode;
			}
			set
			{
				taskHelper.DebugMode = value;
			}
		}

		public void ResumeExecution ( )
		{
			taskHelper.ResumeExecution();
		}

		public void SuspendExecution ( )
		{
			taskHelper.SuspendExecution();
		}

		public bool SuspendRequired
		{
			get
			{
				return taskHelper.SuspendRequired;
			}
			set
			{
				taskHelper.SuspendRequired = value;
			}
		}
		#endregion

		#region Task properties
		/// <summary>
		/// Gets the name of the task.
		/// </summary>
		[Browsable( false )]
		public static string TaskDisplayName
		{
			get
			{
				return Res.Scp.Task;
			}
		}

		/// <summary>
		/// Gets the description of the task.
		/// </summary>
		[Browsable( false )]
		public static string TaskDescription
		{
			get
			{
				return Res.Scp.TaskDescription;
			}
		}

		public string ScpConnection
		{
			get
			{
				// Stored as the value GetConnectionID returns and turned back into a name on read,
				// using the connections captured in InitializeTask.
				return GetConnectionName( this.connections , this.connectionId );
			}
			set
			{
				this.connectionId = GetConnectionID( this.connections , value );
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

		public string Local
		{
			get
			{
				// One field holds either a variable name or a connection ID. Changing
				// IsLocalVariable later does not convert the value already stored.
				return IsLocalVariable ? this.local : GetConnectionName( this.connections , this.local );
			}
			set
			{
				this.local = IsLocalVariable ? value : GetConnectionID( this.connections , value );
			}
		}

		public bool IsRemoteVariable
		{
			get
			{
				return this.isRemoteVariable;
			}
			set
			{
				this.isRemoteVariable = value;
			}
		}

		public string Remote
		{
			get
			{
				// Stored as entered: a literal remote path, or a variable name when
				// IsRemoteVariable is true.
				return this.remote;
			}
			set
			{
				this.remote = value;
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Checks stop at the first failure, in this order: the local file or flat-file connection
		/// (only when Local is not a variable), then the SSH connection, then a literal Remote
		/// path.
		/// </summary>
		bool ValidateParams ()
		{
			bool passed = true;

			if ( this.IsLocalVariable == false )
				passed = taskHelper.ValidateConnection( this.Local , Microsoft.SqlServer.Dts.Runtime.DTSConnectionType.FILE , Microsoft.SqlServer.Dts.Runtime.DTSConnectionType.FLATFILE );

			if ( passed && taskHelper.ValidateConnection( ScpConnection , WelreRio.SqlServer.Dts.Runtime.DTSCustomConnectionType.SSH ) == false )
				passed = false;

			if ( passed && this.IsRemoteVariable == false )
				passed = ValidateRemote( this.Remote );

			return passed;
		}

		/// <summary>
		/// Reads the current values of variable-backed settings: a local variable must give a
		/// non-empty string, and a remote variable goes through ValidateRemote.
		/// </summary>
		bool ValidateVariables ()
		{
			bool passed = true;

			if ( this.IsLocalVariable )
			{
				passed = !string.IsNullOrEmpty( taskHelper.GetVariable( this.Local ) );
				if ( passed == false )
					taskHelper.FireError( Res.Scp.LocalInvalid );
			}

			if ( passed && this.IsRemoteVariable )
			{
				string variable = taskHelper.GetVariable( this.Remote );
				passed = ValidateRemote( variable );
			}

			return passed;
		}

		/// <summary>
		/// Null or empty fails with the fixed error code; any other text, including whitespace,
		/// passes.
		/// </summary>
		bool ValidateRemote ( string remote )
		{
			bool valid = false;
			if ( string.IsNullOrEmpty( remote ) )
			{
				taskHelper.FireError( RemoteInvalidErrorCode );
			}
			else
				valid = true;

			return valid;
		}

		/// <summary>
		/// Returns false instead of throwing so that Execute can act on StopOnFailure. The log
		/// entry is written only when the action finished without an exception.
		/// </summary>
		bool ProcessExecute ( IScpClient scpClient )
		{
			bool res = true;

			try
			{
				switch ( this.Action )
				{
					case ActionTypes.SendFiles:
						{
							// Process the file or directory request.
							Send( scpClient );
							break;
						}

					case ActionTypes.ReceiveFiles:
						{
							// Process the file or directory request.
							Receive( scpClient );
							break;
						}
					default:
						{
							// Reached only when Action holds an integer outside the defined enum
							// values.
							throw new Exception( string.Format( Res.Common.UnhandledType_1P , this.Action ) );
						}
				}

				taskHelper.WriteLog( string.Format( Res.Scp.LogExecutedAction_1P , this.Action.ToString() ) );
			}
			catch ( ApplicationException )
			{
				res = false;
			}
			catch ( Exception exc )
			{
				res = false;
				taskHelper.FireErrorWithArgs( ( int )TaskResult.Failed , exc.Message );
			}

			return res;
		}

		/// <summary>
		/// The directory flag is true when the local source is an existing directory or its file
		/// connection is marked as a folder.
		/// </summary>
		void Send ( IScpClient scpClient )
		{
			string srcFile =
				IsLocalVariable ? taskHelper.GetVariable( this.Local ) : taskHelper.GetConnectionFile( this.Local );
			if ( string.IsNullOrEmpty( srcFile ) )
				throw new Exception( Res.Scp.LocalInvalid );

			string dstFile = GetRemoteFile().ToString();

			scpClient.Send( srcFile , dstFile , System.IO.Directory.Exists( srcFile ) || CanBeDirectory() );
		}

		void Receive ( IScpClient scpClient )
		{
			string dstFile =
				IsLocalVariable ? taskHelper.GetVariable( this.Local ) : taskHelper.GetConnectionFile( this.Local );
			if ( string.IsNullOrEmpty( dstFile ) )
				throw new Exception( Res.Scp.LocalInvalid );

			string srcFile = GetRemoteFile().ToString();

			// Here the local destination is the one checked, so receiving into an existing
			// directory or a folder-type connection sets the directory flag.
			scpClient.Receive( srcFile , dstFile , System.IO.Directory.Exists( dstFile ) || CanBeDirectory() );
		}

		/// <summary>
		/// Resolves the remote path from a variable or the literal value. An empty result throws,
		/// and ProcessExecute catches and reports it.
		/// </summary>
		object GetRemoteFile ()
		{
			string res = IsRemoteVariable ? taskHelper.GetVariable( this.Remote ) : this.Remote;
			if ( string.IsNullOrEmpty( res ) )
				throw new Exception( Res.Scp.RemoteInvalid );

			return res;
		}

		/// <summary>
		/// Only a FILE connection can mark the local side as a directory. Its UsageType is parsed
		/// without regard to case, and CreateFolder or FolderExists gives true. Variables and
		/// flat-file connections give false.
		/// </summary>
		bool CanBeDirectory ()
		{
			bool res = false;

			if ( IsLocalVariable == false )
			{
				ConnectionManager cm = taskHelper.GetConnectionManager( this.Local );
				if ( cm.CreationName == Microsoft.SqlServer.Dts.Runtime.DtsConvert.ToConnectionManagerType( Microsoft.SqlServer.Dts.Runtime.DTSConnectionType.FILE ) )
				{
					object connectionUsage = cm.Properties[ "UsageType" ].GetValue( cm );
					DTSFileConnectionUsageType ct =
						( DTSFileConnectionUsageType )Enum.Parse( typeof( DTSFileConnectionUsageType ) , connectionUsage.ToString() , true );
					res = ct == DTSFileConnectionUsageType.CreateFolder || ct == DTSFileConnectionUsageType.FolderExists;
				}
			}

			return res;
		}
		#endregion

		// Fields
		const int RemoteInvalidErrorCode = -1073573522;

		ActionTypes action = ActionTypes.SendFiles;

		/// <summary>
		/// Shared by Validate and Execute, and reset to true at the start of each.
		/// </summary>
		bool needFireProgress = true;

		string connectionId = String.Empty;

		bool stopOnFailure = true;

		bool isLocalVariable;
		string local = String.Empty;

		bool isRemoteVariable;
		string remote = string.Empty;

		/// <summary>
		/// Attribute names shared by LoadFromXML and SaveToXML. Renaming one stops files saved with
		/// the old name from loading.
		/// </summary>
		class XmlTags
		{
			public const string Connection = "Connection";
			public const string StopOnFailure = "StopOnFailure";
			public const string Action = "Action";
			public const string IsLocalVariable = "IsLocalVariable";
			public const string Local = "Local";
			public const string IsRemoteVariable = "IsRemoteVariable";
			public const string Remote = "Remote";
		}
	}
}

/*
 * Runs one OpenPGP operation per execution as an SSIS task, using BouncyCastle: encrypting,
 * decrypting, signing or verifying a source taken from a file connection or a package variable,
 * and writing to a target of either kind. Validate checks the settings the chosen Action needs.
 * Execute routes through ExecuteAction to one of four GPG methods, which reach variables,
 * connections, streams and logs through m_helper between its Init and Release. Key ring, source
 * and target properties hold a connection ID or a variable name according to their Is...Variable
 * flag, so each flag must be set before its value. Decryption leaves m_encryptedData and
 * m_disposables behind for later steps.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Globalization;
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Bcpg;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Registers the class with the SSIS designer under the display name shown here and points the
	/// designer at a separate editor type through UITypeName; LocalizationType makes the class
	/// itself the source of localized strings.
	/// </summary>
	[
	DtsTask(
		TaskContact = "OpenPGP Task; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
        TaskType = "DTS100",
        DisplayName = "OpenPGP Task",
		IconResource = "Pgp.Icon.ico",
		LocalizationType = typeof(PgpTask),
        UITypeName = "WelreRio.SqlServer.SSIS.PgpTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )
	]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Runtime.InteropServices.Guid("3579C611-F613-41F8-954C-D71B10B09467")]
	public class PgpTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region Constants

        /// <summary>
        /// Error code passed to FireErrorWithArgs together with the exception message whenever
        /// Validate, Execute or ExecuteAction catch an exception they do not handle more
        /// specifically.
        /// </summary>
        private const int MSG_INTERNALERROR = -1073548540;
        /// <summary>
        /// 64 KiB (64 × 1024 = 65536) buffers: the encrypt buffer feeds the encrypted-data and
        /// literal-data generators' Open calls, the signature buffer is the read chunk and literal
        /// buffer when signing, and the verify buffer is the read chunk when hashing the source for
        /// verification.
        /// </summary>
        private const int ENCRYPT_BUFFER_SIZE = 65536;
        private const int SIGNATURE_BUFFER_SIZE = 65536;
        private const int VERIFY_BUFFER_SIZE = 65536;

        /// <summary>
        /// Chooses which GPG method ExecuteAction runs and which key ring the work needs: Encrypt
        /// and VerifySignature read the public ring, Decrypt and CreateSignature the secret ring,
        /// as the KeyRing and IsKeyRingVariable switches also encode.
        /// </summary>
        public enum ActionTypes
        {
            Encrypt,
            Decrypt,
            CreateSignature,
            VerifySignature
        }
        /// <summary>
        /// Persisted through GetEncryptionAlgorithmName and ParseEncryptionAlgorithm, and turned
        /// into a BouncyCastle tag by GetEncryptionAlgorithm only when encrypting.
        /// </summary>
        public enum EncryptionAlgorithmTypes
        {
            Cast5,
            ThreeDes,
            AES128,
            AES192,
            AES256
        }
        #endregion // Constants

        #region Fields

        /// <summary>
        /// Captured in InitializeTask; every key ring, source and target accessor passes it to
        /// GetConnectionName or GetConnectionID to translate between a connection's name and its
        /// stored ID.
        /// </summary>
        private Connections m_connections;
        /// <summary>
        /// Created once in the constructor; Validate and Execute each call Init on it first and
        /// Release in their finally blocks, and the GPG methods use it only in between.
        /// </summary>
        private TaskHelper m_helper;

        /// <summary>
        /// Passed by ref to FireProgress and reset to true at the start of each Validate and
        /// Execute; Execute clears it before the first progress event so at most one progress
        /// message is raised per run.
        /// </summary>
        private bool m_warning = true;
        /// <summary>
        /// Becomes 1 when the action succeeds and stays 0 otherwise; read back through
        /// ExecutionValue.
        /// </summary>
        private int m_recordsProcessed;
        /// <summary>
        /// Holds decoder streams that GPGDecrypt leaves open when the target is not a FileStream
        /// and so is still read from after the method returns; GPGDecrypt disposes and clears them
        /// at its next start.
        /// </summary>
        private ArrayList m_disposables = new ArrayList();
        /// <summary>
        /// Set by Decrypt to the packet that was opened, so GPGDecrypt can check the integrity
        /// packet after all plaintext has been read; null when no packet has been opened yet.
        /// </summary>
        private PgpEncryptedData m_encryptedData;

        private bool m_stopOnFailure = true;
        private ActionTypes m_action = ActionTypes.Encrypt;

        // keyring
        private bool m_isPublicKeyRingVariable = false;
        private bool m_isSecretKeyRingVariable = false;
        /// <summary>
        /// Each ring field holds a variable name when its Is...Variable flag is true and a
        /// connection ID otherwise; the public property getters turn the ID back into a connection
        /// name.
        /// </summary>
        private string m_publicKeyRing = String.Empty;
        private string m_secretKeyRing = String.Empty;

        private string m_key = String.Empty;
        /// <summary>
        /// Used as the secret key passphrase for signing and public-key decryption and as the
        /// passphrase for password-encrypted data; the Password property only writes it, so code in
        /// this class reads the field directly.
        /// </summary>
        internal string m_password = String.Empty;

        private bool m_outputASCII = false;
        private string m_result = String.Empty;
        private bool m_includeData = false;
        private bool m_oldFormat = false;

        // encryption algorithm
        private EncryptionAlgorithmTypes m_encryptionAlgorithm = EncryptionAlgorithmTypes.Cast5;

        // signature
        private bool m_verifySignature = false;

        // source
        private bool m_isSourceVariable = false;
        /// <summary>
        /// Variable name or connection ID depending on m_isSourceVariable, converted in the same
        /// way as the key ring fields.
        /// </summary>
        private string m_source = String.Empty;
        private bool m_removeSource = false;
        /// <summary>
        /// When encrypting, marks the source as an already signed OpenPGP message whose packets are
        /// re-emitted inside the encryption instead of being wrapped as a new literal packet.
        /// </summary>
        private bool m_isSourceSigned = false;

        // target
        private bool m_isTargetVariable = false;
        private string m_target = String.Empty;
        private bool m_overwriteExisting = true;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// The helper is labelled with the task's resource name, which it presumably uses when
        /// reporting.
        /// </summary>
        public PgpTask()
		{
			m_helper = new TaskHelper(Res.Pgp.Task);
		}
        #endregion // Constructors

        #region Parent Members
        /// <summary>
        /// Stores the connections so the property accessors can translate names and IDs, and
        /// registers the task's log entry with the package so WriteLog calls have an entry to write
        /// to.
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
            m_connections = connections;

            base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);

            m_helper.TrackInitialize();

            logEntryInfos.Add(Res.Pgp.Task, Res.Pgp.LogEntryDesc, DTSLogEntryFrequency.Occasional);
        }
        /// <summary>
        /// Runs the rules as one else-if chain, so only the first failing rule raises an error; for
        /// example Encrypt with an empty PublicKeyRing reports PublicKeyRingInvalid and skips the
        /// password, connection and variable checks entirely.
        /// </summary>
        public override DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, Microsoft.SqlServer.Dts.Runtime.IDTSLogging log)
        {
			DTSExecResult result = base.Validate(connections, variableDispenser, events, log);
			
            // reset display flag
			m_warning = true;

			try
			{
				m_helper.Init(connections, variableDispenser, events, log, false);

                // Encryption needs recipients' public keys and verification needs the signer's
                // public key, both read from the public ring.
                if ((Action == ActionTypes.Encrypt || Action == ActionTypes.VerifySignature) && String.IsNullOrEmpty(PublicKeyRing))
                {
                    result = DTSExecResult.Failure;
                    m_helper.FireError(Res.Pgp.PublicKeyRingInvalid);
                }
                else if (Action == ActionTypes.CreateSignature && String.IsNullOrEmpty(SecretKeyRing))
                {
                    // Signing reads the private key from the secret ring.
                    result = DTSExecResult.Failure;
                    m_helper.FireError(Res.Pgp.SecretKeyRingInvalid);
                }
                else if (Action == ActionTypes.Decrypt && VerifySignature && String.IsNullOrEmpty(PublicKeyRing))
                {
                    // Decrypt needs the public ring only when VerifySignature is on, because
                    // VerifyOpsSignature looks the signer up there.
                    result = DTSExecResult.Failure;
                    m_helper.FireError(Res.Pgp.PublicKeyRingInvalid);
                }
                else if (Action == ActionTypes.CreateSignature && String.IsNullOrEmpty(Key))
                {
                    // GPGCreateSignature uses the first ';'-separated entry of Key to pick the
                    // signing key, whereas Encrypt may leave Key empty and fall back to the first
                    // key ring.
                    result = DTSExecResult.Failure;
                    m_helper.FireError(Res.Pgp.KeyInvalid);
                }
                // we might not have a password for signature verify
                else if ((Action == ActionTypes.Decrypt || Action == ActionTypes.CreateSignature) && String.IsNullOrEmpty(m_password))
                {
                    // Both actions unlock a secret key, and Decrypt also uses the same password
                    // for passphrase-encrypted data.
                    result = DTSExecResult.Failure;
                    m_helper.FireError(Res.Pgp.PasswordInvalid);
                }
                else if (!ValidateConnections() || !ValidateVariables())
                {
                    // The || short-circuits, so variables are not checked when a connection fails,
                    // and each helper reports its own errors.
                    result = DTSExecResult.Failure;
                }
			}
			catch (Exception ex)
			{
				// Exceptions from the helper or from accessors such as the name/ID lookups turn
				// into a generic internal error; the finally still releases the helper.
				m_helper.FireErrorWithArgs(MSG_INTERNALERROR, ex.Message);
				
				result = DTSExecResult.Failure;
			}
			finally
			{
				m_helper.Release();
			}

			return result;
		}

        /// <summary>
        /// Runs the configured action once. When it fails and StopOnFailure is set, Failure is
        /// returned at once, with the finally still releasing the helper. When StopOnFailure is
        /// off, an ActionExecuteFailed error is fired and the run continues to report progress and
        /// ends with Success.
        /// </summary>
        public override DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents events, IDTSLogging log, object transaction)
		{
			DTSExecResult result = base.Execute(connections, variableDispenser, events, log, transaction);

            // reset display flag
			m_warning = true;

			try
			{
                m_helper.Init(connections, variableDispenser, events, log, true);

				// Cleared before the action so ExecutionValue reads 0 when the action fails or
				// throws.
				m_recordsProcessed = 0;

                m_helper.WriteLog(String.Format(Res.Pgp.ExecutingAction_1P, Action.ToString()));

                // don't use iterations for now.
				int iterations = 1;

                // ExecuteAction catches its own exceptions and returns false, so failures reach
                // this branch instead of the catch blocks below.
                if (ExecuteAction())
                {
                    m_recordsProcessed++;
                }
				else if (StopOnFailure)
				{
					return DTSExecResult.Failure;
				}
				else
				{
                    m_helper.FireError(Res.Pgp.ActionExecuteFailed);
                }

				// multi-thread issue
				// need to update the thread flag here to avoid error message 
				if (null != events)
				{
					if (m_warning)
					{
						// shutting off any other possible warning
						// the first one shoud be ok
						//
						m_warning = false;

						// With iterations fixed at 1 the percentage is 1 × 100 / 1 = 100, so a
						// single completion event is raised.
						events.FireProgress(Res.Pgp.ActionComplete, (iterations * 100) / (iterations), 0, 1, null, ref m_warning);
					}

					// A cancel request at this point replaces the Success result with Canceled.
					if (events.FireQueryCancel())
					{
						return DTSExecResult.Canceled;
					}
				}

				result = DTSExecResult.Success;
			}
			catch (System.ApplicationException)
			{
				// ApplicationException ends the run as Failure without firing another error, while
				// any other exception fires the internal error with its message.
				result = DTSExecResult.Failure;
			}
			catch (Exception ex)
			{
				m_helper.FireErrorWithArgs(MSG_INTERNALERROR, ex.Message);

				result = DTSExecResult.Failure;
			}
			finally
			{
				m_helper.Release();
			}

			return result;
		}
        public override object ExecutionValue
        {
            // 1 after a successful action and 0 otherwise, exposed to the package as the task's
            // execution value.
            get { return m_recordsProcessed; }
        }
        #endregion // Parent Members

        #region Persistence
        /// <summary>
        /// Attributes guarded by HasAttribute keep their defaults when absent. The rest must be
        /// present and hold a Boolean string, since GetAttribute returns an empty string for a
        /// missing attribute and Convert.ToBoolean rejects it with a FormatException. Every
        /// Is...Variable flag is assigned before its value so the setter knows whether to convert a
        /// connection name into an ID.
        /// </summary>
        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // set the version
            m_helper.LoadFromXml(rootElement, AssemblyRef.TaskVersion);

            if (rootElement.HasAttribute(PersistNames.StopOnFailure))
            {
                StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.StopOnFailure));
            }

            // Must be one of the four ActionTypes names, or Enum.Parse throws; it is read before
            // the key ring because the combined attribute's meaning depends on it.
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute(PersistNames.Action));

            // A single combined key ring attribute goes to the public ring for Encrypt and
            // VerifySignature and to the secret ring otherwise; without it the separate public and
            // secret attributes written by SaveToXML are read.
            if (rootElement.HasAttribute(PersistNames.IsKeyRingVariable))
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        IsPublicKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsKeyRingVariable));
                        PublicKeyRing = rootElement.GetAttribute(PersistNames.KeyRing);
                        break;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        IsSecretKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsKeyRingVariable));
                        SecretKeyRing = rootElement.GetAttribute(PersistNames.KeyRing);
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
            else
            {
                // migration from horrible ui
                IsPublicKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsPublicKeyRingVariable));
                PublicKeyRing = rootElement.GetAttribute(PersistNames.PublicKeyRing);
                IsSecretKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsSecretKeyRingVariable));
                SecretKeyRing = rootElement.GetAttribute(PersistNames.SecretKeyRing);
            }

            Key = rootElement.GetAttribute(PersistNames.Key);
            // Read through Utils as the counterpart of Utils.SavePassword in SaveToXML, not as a
            // plain attribute.
            Password = Utils.LoadPassword(rootElement, PersistNames.Password);
            OutputASCII = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.OutputASCII));
            Result = rootElement.GetAttribute(PersistNames.Result);

            if (rootElement.HasAttribute(PersistNames.IncludeData))
            {
                IncludeData = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IncludeData));
            }

            if (rootElement.HasAttribute(PersistNames.OldFormat))
            {
                OldFormat = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.OldFormat));
            }

            if (rootElement.HasAttribute(PersistNames.EncryptionAlgorithm))
            {
                // Accepts the names GetEncryptionAlgorithmName writes, case-insensitively;
                // packages without the attribute keep Cast5.
                EncryptionAlgorithm = ParseEncryptionAlgorithm(rootElement.GetAttribute(PersistNames.EncryptionAlgorithm));
            }

            if (rootElement.HasAttribute(PersistNames.VerifySignature))
            {
                VerifySignature = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.VerifySignature));
            }

            // source
            IsSourceVariable = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsSourceVariable));
            // Assigned after IsSourceVariable so a connection name is turned into its ID only for
            // connection-based sources.
            Source = rootElement.GetAttribute(PersistNames.Source);
            RemoveSource = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.RemoveSource));

            if (rootElement.HasAttribute(PersistNames.IsSourceSigned))
            {
                IsSourceSigned = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsSourceSigned));
            }

            // target
            IsTargetVariable = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.IsTargetVariable));
            // As with Source, IsTargetVariable must already be loaded for this setter to store a
            // variable name or a connection ID correctly.
            Target = rootElement.GetAttribute(PersistNames.Target);
            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute(PersistNames.OverwriteExisting));
        }

        /// <summary>
        /// Writes the fields behind the ring, source and target properties rather than the getters,
        /// so the stored values are variable names or connection IDs instead of display names. It
        /// always writes separate public and secret ring attributes and never the combined one, so
        /// a reload takes the second branch of LoadFromXML.
        /// </summary>
        public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
        {
            System.Xml.XmlElement taskElement = m_helper.CreateRootElement(doc, AssemblyRef.TaskVersion);
            taskElement.SetAttribute(PersistNames.StopOnFailure, StopOnFailure.ToString());
            taskElement.SetAttribute(PersistNames.Action, Action.ToString());
            taskElement.SetAttribute(PersistNames.IsPublicKeyRingVariable, IsPublicKeyRingVariable.ToString());
            taskElement.SetAttribute(PersistNames.PublicKeyRing, m_publicKeyRing);
            taskElement.SetAttribute(PersistNames.IsSecretKeyRingVariable, IsSecretKeyRingVariable.ToString());
            taskElement.SetAttribute(PersistNames.SecretKeyRing, m_secretKeyRing);
            taskElement.SetAttribute(PersistNames.Key, Key);
            Utils.SavePassword(taskElement, PersistNames.Password, m_password); 
            taskElement.SetAttribute(PersistNames.OutputASCII, OutputASCII.ToString());
            taskElement.SetAttribute(PersistNames.Result, Result);
            taskElement.SetAttribute(PersistNames.IncludeData, IncludeData.ToString());
            taskElement.SetAttribute(PersistNames.OldFormat, OldFormat.ToString());
            taskElement.SetAttribute(PersistNames.EncryptionAlgorithm, GetEncryptionAlgorithmName(EncryptionAlgorithm));
            taskElement.SetAttribute(PersistNames.VerifySignature, VerifySignature.ToString());
            taskElement.SetAttribute(PersistNames.IsSourceVariable, IsSourceVariable.ToString());
            taskElement.SetAttribute(PersistNames.Source, m_source);
            taskElement.SetAttribute(PersistNames.RemoveSource, RemoveSource.ToString());
            taskElement.SetAttribute(PersistNames.IsSourceSigned, IsSourceSigned.ToString());
            taskElement.SetAttribute(PersistNames.IsTargetVariable, IsTargetVariable.ToString());
            taskElement.SetAttribute(PersistNames.Target, m_target);
            taskElement.SetAttribute(PersistNames.OverwriteExisting, OverwriteExisting.ToString());
        }
        #endregion // Persistence

        #region Debugging/Breakpoints

        /// <summary>
        /// This member and the four after it forward to m_helper, which holds the breakpoint
        /// manager, debug flag and suspend state.
        /// </summary>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            m_helper.BreakpointManager = manager;
        }

        public bool DebugMode
        {
            get { return m_helper.DebugMode; }
            set { m_helper.DebugMode = value; }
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
            get { return m_helper.SuspendRequired; }
            set { m_helper.SuspendRequired = value; }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Task display name
        /// </summary>
		[Browsable(false)]
		public static string TaskDisplayName
        {
            get { return Res.Pgp.Task; }
        }

        /// <summary>
        /// Task display description
        /// </summary>
		[Browsable(false)]
		public static string TaskDescription
        {
            get { return Res.Pgp.TaskDescription; }
        }

        /// <summary>
        /// Stop Package on Failure property
        /// </summary>
        public bool StopOnFailure
        {
            get { return m_stopOnFailure; }
            set { m_stopOnFailure = value; }
        }

        /// <summary>
        /// Changing Action also changes which ring the obsolete KeyRing and IsKeyRingVariable
        /// properties read and write.
        /// </summary>
        public ActionTypes Action
        {
            get { return m_action; }
            set { m_action = value; }
        }

        /// <summary>
        /// Determines if the source ring is a pacakge var
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), Obsolete]
        public bool IsKeyRingVariable
        {
            get 
            {
                // Routes to the public ring flag for Encrypt and VerifySignature and to the secret
                // ring flag for Decrypt and CreateSignature.
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        return IsPublicKeyRingVariable;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        return IsSecretKeyRingVariable;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
            set
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        IsPublicKeyRingVariable = value;
                        break;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        IsSecretKeyRingVariable = value;
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
        }

        /// <summary>
        /// Package variable containing the key ring
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public string KeyRing
        {
            get
            {
                // Same routing as IsKeyRingVariable, so the matching flag must be set before a
                // value is assigned here.
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        return PublicKeyRing;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        return SecretKeyRing;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
            set
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        PublicKeyRing = value;
                        break;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        SecretKeyRing = value;
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
        }

        /// <summary>
        /// Determines if the source ring is a pacakge var
        /// </summary>
        public bool IsPublicKeyRingVariable
        {
            get { return m_isPublicKeyRingVariable; }
            set { m_isPublicKeyRingVariable = value; }
        }

        /// <summary>
        /// Package variable containing the key ring
        /// </summary>
        public string PublicKeyRing
        {
            get
            {
                // Example: with IsPublicKeyRingVariable false, assigning a connection name stores
                // that connection's ID, and reading returns the name again. With the flag true,
                // the variable name is stored and returned as is. Changing the flag after
                // assigning leaves a value of the other kind in the field.
                return IsPublicKeyRingVariable ? 
                    m_publicKeyRing : 
                    GetConnectionName(m_connections, m_publicKeyRing);
            }
            set
            {
                m_publicKeyRing = IsPublicKeyRingVariable ? 
                    value :
                    GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// Determines if the source ring is a pacakge var
        /// </summary>
        public bool IsSecretKeyRingVariable
        {
            get { return m_isSecretKeyRingVariable; }
            set { m_isSecretKeyRingVariable = value; }
        }

        /// <summary>
        /// Package variable containing the key ring
        /// </summary>
        public string SecretKeyRing
        {
            get
            {
                // Same name/ID conversion as PublicKeyRing, keyed on IsSecretKeyRingVariable.
                return IsSecretKeyRingVariable ?
                    m_secretKeyRing :
                    GetConnectionName(m_connections, m_secretKeyRing);
            }
            set
            {
                m_secretKeyRing = IsSecretKeyRingVariable ?
                    value :
                    GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// User name or ID
        /// </summary>
        public string Key
        {
            // Semicolon-separated list of key IDs, written either as hexadecimal low 32 bits of
            // the key ID or as a decimal number; Encrypt uses every entry, CreateSignature only
            // the first.
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// Password
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password
        {
            // Write-only, so reading the secret back through the property is not possible.
            set { m_password = value; }
        }

        public bool OutputASCII
        {
            get { return m_outputASCII; }
            set { m_outputASCII = value; }
        }

        /// <summary>
        /// Variable containing the result for signature validation
        /// </summary>
        public string Result
        {
            // Name of the Boolean package variable that receives the verification result;
            // ValidateVariables requires it only for VerifySignature.
            get { return m_result; }
            set { m_result = value; }
        }

        /// <summary>
        /// For CreateSignature, true writes a one-pass signed message containing the data; false
        /// writes only the signature packet.
        /// </summary>
        public bool IncludeData
        {
            get { return m_includeData; }
            set { m_includeData = value; }
        }

        public bool OldFormat
        {
            // When true, GPGEncrypt swaps both generators for their old-format overloads and skips
            // the encrypted-data constructor that sets the integrity-packet flag.
            get { return m_oldFormat; }
            set { m_oldFormat = value; }
        }

        public EncryptionAlgorithmTypes EncryptionAlgorithm
        {
            get { return m_encryptionAlgorithm; }
            set { m_encryptionAlgorithm = value; }
        }

        /// <summary>
        /// Read only for Decrypt: Validate then requires a public ring, and GPGDecrypt checks the
        /// embedded one-pass signature while the plaintext is read.
        /// </summary>
        public bool VerifySignature
        {
            get { return m_verifySignature; }
            set { m_verifySignature = value; }
        }

        /// <summary>
        /// Determines if the source is a pacakge var
        /// </summary>
        public bool IsSourceVariable
        {
            get { return m_isSourceVariable; }
            set { m_isSourceVariable = value; }
        }

        /// <summary>
        /// Source file
        /// </summary>
        public string Source
        {
            get 
            { 
                // Same name/ID conversion as the key ring properties, keyed on IsSourceVariable.
                return IsSourceVariable ? 
                    m_source : 
                    GetConnectionName(m_connections, m_source);
            }
            set 
            {
                m_source = IsSourceVariable ? 
                    value :
                    GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// Only GPGEncrypt acts on it, deleting the source file after encryption completes without
        /// an exception.
        /// </summary>
        public bool RemoveSource
        {
            get { return m_removeSource; }
            set { m_removeSource = value; }
        }

        /// <summary>
        /// Only GPGEncrypt reads it.
        /// </summary>
        public bool IsSourceSigned
        {
            get { return m_isSourceSigned; }
            set { m_isSourceSigned = value; }
        }

        /// <summary>
        /// Determines if the target is a pacakge var
        /// </summary>
        public bool IsTargetVariable
        {
            get { return m_isTargetVariable; }
            set { m_isTargetVariable = value; }
        }

        /// <summary>
        /// Target file
        /// </summary>
        public string Target
        {
            get 
            { 
                // Same name/ID conversion, keyed on IsTargetVariable; for VerifySignature the
                // target is the signature to read, not an output.
                return IsTargetVariable ? 
                    m_target : 
                    GetConnectionName(m_connections, m_target);
            }
            set 
            {
                m_target = IsTargetVariable ? 
                    value :
                    GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// Determines if we should overwrite existing target file
        /// </summary>
        public bool OverwriteExisting
        {
            // When false, Encrypt, Decrypt and CreateSignature log a skip and return without error
            // if the target file exists; VerifySignature never checks it because it does not write
            // the target.
            get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }
        #endregion // Properties

        #region Utils
        internal static string GetEncryptionAlgorithmName(EncryptionAlgorithmTypes a)
        {
            // Produces the persisted names, which ParseEncryptionAlgorithm reverses: AES256 gives
            // "AES-256", and reading " aes-256 " trims and upper-cases it to "AES-256" to get
            // AES256 back; Cast5 is written as "Cast5" and matched as "CAST5".
            switch (a)
            {
                case EncryptionAlgorithmTypes.Cast5:
                    return "Cast5";
                case EncryptionAlgorithmTypes.ThreeDes:
                    return "3DES";
                case EncryptionAlgorithmTypes.AES128:
                    return "AES-128";
                case EncryptionAlgorithmTypes.AES192:
                    return "AES-192";
                case EncryptionAlgorithmTypes.AES256:
                    return "AES-256";
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, a));
            }
        }
        internal static EncryptionAlgorithmTypes ParseEncryptionAlgorithm(string a)
        {
            // A missing or empty value falls back to the field's default, Cast5, while an
            // unrecognised name throws.
            if (string.IsNullOrEmpty(a))
            {
                return EncryptionAlgorithmTypes.Cast5;
            }

            switch (a.Trim().ToUpperInvariant())
            {
                case "CAST5":
                    return EncryptionAlgorithmTypes.Cast5;
                case "3DES":
                    return EncryptionAlgorithmTypes.ThreeDes;
                case "AES-128":
                    return EncryptionAlgorithmTypes.AES128;
                case "AES-192":
                    return EncryptionAlgorithmTypes.AES192;
                case "AES-256":
                    return EncryptionAlgorithmTypes.AES256;
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, a));
            }
        }
        private static SymmetricKeyAlgorithmTag GetEncryptionAlgorithm(EncryptionAlgorithmTypes a)
        {
            // Maps the task's own enum onto the BouncyCastle symmetric algorithm tag used by the
            // encrypted-data generator.
            switch (a)
            {
                case EncryptionAlgorithmTypes.Cast5:
                    return SymmetricKeyAlgorithmTag.Cast5;
                case EncryptionAlgorithmTypes.ThreeDes:
                    return SymmetricKeyAlgorithmTag.TripleDes;
                case EncryptionAlgorithmTypes.AES128:
                    return SymmetricKeyAlgorithmTag.Aes128;
                case EncryptionAlgorithmTypes.AES192:
                    return SymmetricKeyAlgorithmTag.Aes192;
                case EncryptionAlgorithmTypes.AES256:
                    return SymmetricKeyAlgorithmTag.Aes256;
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, a));
            }
        }
        #endregion // Utils

        #region Overrides
        private bool ExecuteAction()
        {
            // Turns any exception into a false result: ApplicationException silently and any other
            // exception with the internal error event. The completion log line is written only
            // when the action returns normally.
            bool success = true;
            try
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                        GPGEncrypt();
                        break;
                    case ActionTypes.Decrypt:
                        GPGDecrypt();
                        break;
                    case ActionTypes.CreateSignature:
                        GPGCreateSignature();
                        break;
                    case ActionTypes.VerifySignature:
                        GPGVerifySignature();
                        break;
                    default:
                        throw new Exception(String.Format(Res.Common.UnhandledType_1P, Action));
                }
                m_helper.WriteLog(String.Format(Res.Pgp.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                success = false;
            }
            catch (Exception ex)
            {
                success = false;
                m_helper.FireErrorWithArgs(MSG_INTERNALERROR, ex.Message);
            }

            return success;
        }
        /// <summary>
        /// Builds the output as file stream, then optional ASCII armor, then encryption to every
        /// selected public key, then Zip compression, then the literal data or re-emitted signed
        /// packets. The finally closes those layers from the inside out so each one writes its
        /// trailing bytes into the next before that one closes.
        /// </summary>
        private void GPGEncrypt()
        {
            // get public keyring property
            string publicKeyRing = IsPublicKeyRingVariable ?
                m_helper.GetVariable(PublicKeyRing) :
                m_helper.GetConnectionFile(PublicKeyRing);

            // get destination
            string target = IsTargetVariable ?
                m_helper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString() :
                m_helper.GetConnectionFile(Target);

            // check if overwrite
            if (!OverwriteExisting && File.Exists(target))
            {
                // An existing target with overwrite off ends the method before the source is
                // opened, so RemoveSource does not delete anything in this case.
                m_helper.WriteLog(String.Format(Res.Pgp.LogSkippedFileOverwrite_1P, target));
                return;
            }

            Stream input = null;
            FileInfoStream fileStream = null;
            ArmoredOutputStream armoredOutputStream = null;

            SymmetricKeyAlgorithmTag encAlgorithm = GetEncryptionAlgorithm(EncryptionAlgorithm);
            // The default generator is built with its integrity-packet flag set to true and a
            // fresh random source for the session key.
            PgpEncryptedDataGenerator encryptedDataGenerator = new PgpEncryptedDataGenerator(encAlgorithm, true, new Org.BouncyCastle.Security.SecureRandom());
            PgpLiteralDataGenerator dataGenerator = new PgpLiteralDataGenerator();
            if (OldFormat)
            {
                encryptedDataGenerator = new PgpEncryptedDataGenerator(encAlgorithm, new Org.BouncyCastle.Security.SecureRandom(), true);
                dataGenerator = new PgpLiteralDataGenerator(true);
            }
            // Compression is always Zip; it sits inside the encryption so the data is compressed
            // before it is encrypted.
            PgpCompressedDataGenerator compressedDataGenerator = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);

            try
            {
                // get source
                input = m_helper.LoadStream(Source, IsSourceVariable);
                if (input == null)
                {
                    // A null stream from the helper is reported as an invalid source rather than
                    // failing later inside the piping.
                    throw new Exception(Res.Pgp.SourceInvalid);
                }

                // get target
                fileStream = m_helper.SetupOutputStream(Target, IsTargetVariable);
                // The resolved full path replaces the earlier name, and the finally closes
                // fileStream only while this is non-empty.
                target = fileStream.FullName;

                // setup output
                Stream output = null;

                // encode ascii
                if (OutputASCII)
                {
                    // Armor wraps the raw file stream, so the encrypted bytes are base64-encoded
                    // with headers; the Version header text is fixed.
                    armoredOutputStream = new ArmoredOutputStream(fileStream);
                    armoredOutputStream.SetHeader("Version", "SSIS PGP (https://github.com/WelreRio/SSISPlus-PGP)");
                    output = armoredOutputStream;
                }
                else
                {
                    output = fileStream;
                }

                // process all key rings
                using (Stream tmp = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyRing)))
                {
                    // read ring
                    PgpPublicKeyRingBundle rings = new PgpPublicKeyRingBundle(tmp);
                    // With no Key, only the first key ring's primary public key becomes a
                    // recipient, because of the break.
                    if (String.IsNullOrEmpty(Key))
                    {
                        foreach (PgpPublicKeyRing ring in rings.GetKeyRings())
                        {
                            encryptedDataGenerator.AddMethod(ring.GetPublicKey());
                            break; // to comply with gpg behavior
                        }
                    }
                    else
                    {
                        // Each ';'-separated entry adds one recipient; an empty entry, such as
                        // after a trailing semicolon, leaves cert null and throws KeyNotFound with
                        // an empty ID.
                        foreach (string keyID in Key.Split(';'))
                        {
                            PgpPublicKey cert = null;
                            if (!String.IsNullOrEmpty(keyID))
                            {
                                int keyHex = 0;

                                // handle hex - ex. AC26CE60
                                if (Int32.TryParse(keyID, NumberStyles.AllowHexSpecifier, NumberFormatInfo.CurrentInfo, out keyHex))
                                {
                                    // Hex is tried first. "AC26CE60" parses to 0xAC26CE60, which
                                    // as an Int32 is -1406742944, and GetEncryptionKey casts each
                                    // key's low 32 bits the same way, so it matches. An all-digit
                                    // entry is also valid hex, so "12345" is read as 0x12345; the
                                    // decimal branch runs only for entries with non-hex
                                    // characters, and Convert.ToInt64 throws for non-numbers.
                                    cert = GetEncryptionKey(rings, keyHex);
                                }
                                else
                                {
                                    cert = rings.GetPublicKey(Convert.ToInt64(keyID));
                                }
                            }

                            if (cert == null)
                            {
                                throw new Exception(String.Format(Res.Pgp.KeyNotFound_1P, keyID));
                            }

                            encryptedDataGenerator.AddMethod(cert);
                        }
                    }
                }

                // The next two lines wrap the stream in turn: the encrypted-data layer over the
                // armor or file stream, then the compression layer over that, so writes to output
                // are compressed, then encrypted, then written.
                m_helper.WriteLog(Res.Pgp.LogIncludedPublicKeys);

                // create a stream     
                output = encryptedDataGenerator.Open(output, new byte[ENCRYPT_BUFFER_SIZE]);

                // compress stream
                output = compressedDataGenerator.Open(output);

                // A plain source becomes one binary literal packet carrying the name from
                // GetSourceFilePath and the current time as its modification time.
                if (!IsSourceSigned)
                {
                    // create a literal data stream and pipe our source file through it
                    using (Stream stream = dataGenerator.Open(output, PgpLiteralData.Binary, GetSourceFilePath(input, fileStream), DateTime.Now, new byte[ENCRYPT_BUFFER_SIZE]))
                    {
                        Org.BouncyCastle.Utilities.IO.Streams.PipeAll(input, stream);
                    }
                }
                else
                {
                    // do the magic on the source stream to make it seekable
                    PgpObjectFactory pgpFactory = new PgpObjectFactory(PgpUtilities.GetDecoderStream(GetSupportedStream(input)));

                    for (var o = pgpFactory.NextPgpObject(); o != null; o = pgpFactory.NextPgpObject())
                    {
                        if (o is PgpCompressedData)
                        {
                            // Replacing the factory descends into the compressed packet's
                            // contents, so the loop continues with the inner packets and reads
                            // nothing after the compressed packet in the outer stream.
                            pgpFactory = new PgpObjectFactory(((PgpCompressedData)o).GetDataStream());
                        }
                        else if (o is PgpOnePassSignatureList)
                        {
                            PgpOnePassSignatureList opl = (PgpOnePassSignatureList)o;

                            int opCount = opl.Count;

                            for (int i = 0; i < opCount; ++i)
                            {
                                opl[i].Encode(output);
                            }
                        }
                        else if (o is PgpLiteralData)
                        {
                            PgpLiteralData ld = (PgpLiteralData)o;

                            // The literal packet is rebuilt with the original file name and
                            // modification time rather than the ones used for plain sources.
                            using (Stream stream = dataGenerator.Open(output, PgpLiteralData.Binary, ld.FileName, ld.ModificationTime, new byte[ENCRYPT_BUFFER_SIZE]))
                            {
                                Org.BouncyCastle.Utilities.IO.Streams.PipeAll(ld.GetInputStream(), stream);
                            }
                        }
                        else if (o is PgpSignatureList)
                        {
                            PgpSignatureList opl = (PgpSignatureList)o;

                            int opCount = opl.Count;

                            for (int i = 0; i < opCount; ++i)
                            {
                                opl[i].Encode(output);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Innermost first: literal, then compression, then encryption, then armor, then
                // flush and close the file; this order lets each layer finish its output before
                // the stream beneath it closes.
                dataGenerator.Close();
                compressedDataGenerator.Close();
                encryptedDataGenerator.Close();

                if (armoredOutputStream != null)
                {
                    armoredOutputStream.Close();
                }

                Utils.FlushStream(fileStream);

                // the stream is the final step in the target processing
                if (!String.IsNullOrEmpty(target) && fileStream != null)
                {
                    // Closed only once a target was resolved and its stream created.
                    fileStream.Close();
                }

                if (input != null)
                {
                    // The source is closed here, before any deletion below, so the file is no
                    // longer held open.
                    input.Close();
                }
            }

            if (RemoveSource)
            {
                // Reached only when encryption finished without an exception; the source path is
                // resolved again from the variable or the connection, and a missing file is not an
                // error.
                string source = IsSourceVariable ?
                    m_helper.GetVariable(Source) :
                    m_helper.GetConnectionFile(Source);

                if (File.Exists(source))
                {
                    File.Delete(source);
                }
            }
        }
        /// <summary>
        /// Opens the source, finds the first encrypted entry that the secret ring or password can
        /// open, descends through optional compression and one-pass signatures to the literal
        /// packet, and writes it to the target. When the target wraps a FileStream, the copy
        /// happens here and the integrity packet is checked afterwards. Otherwise the helper gets a
        /// delegate to the literal stream and the decoder stream stays open in m_disposables.
        /// </summary>
        private void GPGDecrypt()
        {
            // get destination
            string target = IsTargetVariable ?
                m_helper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString() :
                m_helper.GetConnectionFile(Target);

            // check overwrite
            if (!OverwriteExisting && File.Exists(target))
            {
                m_helper.WriteLog(String.Format(Res.Pgp.LogSkippedFileOverwrite_1P, target));
                return;
            }

            // find the secret key
            PgpSecretKeyRingBundle secretKeyRing = null;

            // The secret ring is optional: password-encrypted input needs only m_password, and
            // Decrypt throws SecretKeyRingInvalid only when it meets a public-key entry with no
            // ring loaded.
            if (!String.IsNullOrEmpty(SecretKeyRing))
            {
                using (Stream tmp = PgpUtilities.GetDecoderStream(File.OpenRead(IsSecretKeyRingVariable ?
                    m_helper.GetVariable(SecretKeyRing) :
                    m_helper.GetConnectionFile(SecretKeyRing))))
                {
                    secretKeyRing = new PgpSecretKeyRingBundle(tmp);
                }
            }

            // close any opened stream
            foreach (IDisposable d in m_disposables) d.Dispose();
            // Disposes streams left open by a previous decryption whose target consumed them after
            // that run returned.
            m_disposables.Clear();

            Stream tbd = null;
            try
            {
                // get source
                tbd = PgpUtilities.GetDecoderStream(GetSupportedStream(m_helper.LoadStream(Source, IsSourceVariable)));
                // Added last, so the finally's RemoveAt(Count - 1) removes exactly this stream
                // when it is disposed here.
                m_disposables.Add(tbd);
                PgpObjectFactory pgpF = new PgpObjectFactory(tbd);

                PgpObject o = pgpF.NextPgpObject();

                if (o == null)
                {
                    // An empty or non-OpenPGP source yields no object at all.
                    throw new Exception(Res.Pgp.SourceInvalid);
                }

                // the first object might be a PGP marker packet.
                PgpEncryptedDataList encList = (o is PgpEncryptedDataList) ?
                    (PgpEncryptedDataList)o : (PgpEncryptedDataList)pgpF.NextPgpObject();

                // find the matching asymmetric key to decrypt the stream
                pgpF = new PgpObjectFactory(Decrypt(encList, secretKeyRing));

                // A new factory over the decrypted stream reads the inner packets. When the entry
                // after a marker packet is not an encrypted data list, the cast above throws and
                // the failure surfaces as an internal error.
                o = pgpF.NextPgpObject();

                // check for compression
                if (o is PgpCompressedData)
                {
                    // The compressed packet's contents replace the factory, so every later
                    // NextPgpObject call reads the decompressed packets.
                    pgpF = new PgpObjectFactory(((PgpCompressedData)o).GetDataStream());
                    o = pgpF.NextPgpObject();

                    m_helper.WriteLog(Res.Pgp.LogCompressedData);
                }

                // Remains null unless a one-pass signature list is found and VerifySignature is
                // on.
                PgpOnePassSignature ops = null;

                // the signature packet
                if (o is PgpOnePassSignatureList)
                {
                    // The one-pass list is always consumed; it is only looked up in the public
                    // ring and initialised for verification when VerifySignature is set.
                    if (VerifySignature)
                    {
                        ops = VerifyOpsSignature((PgpOnePassSignatureList)o);
                    }
                    o = pgpF.NextPgpObject();
                }

                // skip any non literal data packets
                while (o != null && !(o is PgpLiteralData))
                {
                    // Skips any other packet types until the literal data; reaching the end
                    // without it throws LiteralDataError.
                    o = pgpF.NextPgpObject();
                }

                if (o == null)
                {
                    throw new Exception(Res.Pgp.LiteralDataError);
                }

                PgpLiteralData literal = (PgpLiteralData)o;
                Stream literalInput = literal.GetInputStream();
                if (VerifySignature)
                {
                    // In a one-pass signed message the closing signature packets follow the
                    // literal data, so they can only be read from pgpF once the literal stream has
                    // been consumed; the factory travels with ops for that reason.
                    literalInput = new VerifyPgpStream(literalInput, pgpF, ops);
                }

                // get target
                FileInfoStream fileStream = m_helper.SetupOutputStream(Target, IsTargetVariable, () => literalInput);
                if (fileStream == null)
                {
                    // A null stream from the helper means no usable target was resolved.
                    throw new Exception(Res.Pgp.TargetInvalid);
                }

                // Only a file target is filled here; any other target receives the literal stream
                // through the delegate and reads it after this method returns.
                if (fileStream.Wrapped is FileStream)
                {
                    Org.BouncyCastle.Utilities.IO.Streams.PipeAll(literalInput, fileStream);

                    // Flushed and closed before the integrity check, since the check can only run
                    // once all plaintext has been read.
                    fileStream.Flush();
                    fileStream.Close();

                    // check the modification detection code when present
                    if (m_encryptedData != null && m_encryptedData.IsIntegrityProtected() && !m_encryptedData.Verify())
                    {
                        // Verify compares the modification detection code found after the data, so
                        // the target file has already been written and closed when this throws.
                        throw new Exception("Message failed integrity check.");
                    }
                }
                else
                {
                    // Clearing tbd keeps the finally from disposing a stream the target still
                    // reads; it stays in m_disposables until the next decryption.
                    tbd = null;
                }
            }
            finally
            {
                if (tbd != null)
                {
                    // Removes the stream added at the start of the try so m_disposables does not
                    // dispose it a second time on the next run.
                    m_disposables.RemoveAt(m_disposables.Count - 1);
                    tbd.Dispose();
                }
            }
        }
        /// <summary>
        /// Signs the source with the secret key chosen by the first Key entry, using SHA-256 and a
        /// binary-document signature. The output is the file stream, optional armor and then Zip
        /// compression. With IncludeData it contains a one-pass signature, the literal data and the
        /// signature; without it, only the signature packet. Unlike encryption there is no
        /// encryption layer.
        /// </summary>
        private void GPGCreateSignature()
        {
            // get secret keyring property
            string secretKeyRing = IsSecretKeyRingVariable ?
                m_helper.GetVariable(SecretKeyRing) :
                m_helper.GetConnectionFile(SecretKeyRing);

            // get destination
            string target = IsTargetVariable ?
                m_helper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString() :
                m_helper.GetConnectionFile(Target);

            // check if overwrite
            if (!OverwriteExisting && File.Exists(target))
            {
                // An existing target with overwrite off skips signing entirely, including loading
                // the key.
                m_helper.WriteLog(String.Format(Res.Pgp.LogSkippedFileOverwrite_1P, target));
                return;
            }

            PgpSecretKey secretKey = null;

            // find key
            using (Stream tmp = PgpUtilities.GetDecoderStream(File.OpenRead(secretKeyRing)))
            {
                PgpSecretKeyRingBundle rings = new PgpSecretKeyRingBundle(tmp);

                // Split always returns at least one element, so keys[0] exists; for Key
                // "AC26CE60;1234" only AC26CE60 is used, and an empty first entry leaves secretKey
                // null and throws KeyNotFound.
                string[] keys = Key.Split(';');
                if (!String.IsNullOrEmpty(keys[0]))
                {
                    int keyHex = 0;

                    // handle hex - ex. AC26CE60
                    if (Int32.TryParse(keys[0], NumberStyles.AllowHexSpecifier, NumberFormatInfo.CurrentInfo, out keyHex))
                    {
                        // Matches the first secret key whose low 32 bits equal the parsed value,
                        // without the capability check GetEncryptionKey applies.
                        secretKey = FindSecretKey(rings, keyHex);
                    }
                    else
                    {
                        secretKey = rings.GetSecretKey(Convert.ToInt64(keys[0]));
                    }
                }

                if (secretKey == null)
                {
                    throw new Exception(String.Format(Res.Pgp.KeyNotFound_1P, keys[0]));
                }
            }

            // A wrong passphrase makes BouncyCastle throw here, which ExecuteAction reports as an
            // internal error.
            PgpPrivateKey pgpPrivKey = secretKey.ExtractPrivateKey(m_password.ToCharArray());

            m_helper.WriteLog(Res.Pgp.LogSecretKeyFound);

            // The key's own public-key algorithm is paired with SHA-256; BinaryDocument hashes the
            // bytes exactly as read, without line-ending changes.
            PgpSignatureGenerator sGen = new PgpSignatureGenerator(secretKey.PublicKey.Algorithm, HashAlgorithmTag.Sha256);
            sGen.InitSign(PgpSignature.BinaryDocument, pgpPrivKey);

            Stream input = null;
            FileInfoStream fileStream = null;
            ArmoredOutputStream armoredOutputStream = null;

            PgpLiteralDataGenerator literalDataGenerator = new PgpLiteralDataGenerator();
            PgpCompressedDataGenerator compressDataGenerator = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);

            try
            {
                // get source
                input = m_helper.LoadStream(Source, IsSourceVariable);
                if (input == null)
                {
                    throw new Exception(Res.Pgp.SourceInvalid);
                }

                // get target
                fileStream = m_helper.SetupOutputStream(Target, IsTargetVariable);
                // Used by the finally to decide whether the target stream is closed.
                target = fileStream.FullName;

                // setup output
                Stream output = null;

                // encode ascii
                if (OutputASCII)
                {
                    armoredOutputStream = new ArmoredOutputStream(fileStream);
                    armoredOutputStream.SetHeader("Version", "SSIS PGP (https://github.com/WelreRio/SSISPlus-PGP)");
                    output = armoredOutputStream;
                }
                else
                {
                    output = fileStream;
                }

                // compress stream
                output = compressDataGenerator.Open(output);

                // Compression has wrapped the armor or file stream, so every packet written below
                // is compressed.
                byte[] buf = new byte[SIGNATURE_BUFFER_SIZE];

                // IncludeData writes the one-pass header before the literal packet and the full
                // signature after it, forming a one-pass signed message; otherwise the source is
                // only hashed and the output holds just the signature.
                if (IncludeData)
                {
                    foreach (string p in secretKey.PublicKey.GetUserIds())
                    {
                        // just the first one
                        PgpSignatureSubpacketGenerator spGen = new PgpSignatureSubpacketGenerator();

                        // Only the first user ID of the signing key is recorded as the signer; a
                        // key without user IDs gets no subpacket.
                        spGen.AddSignerUserId(false, p);
                        sGen.SetHashedSubpackets(spGen.Generate());

                        break;
                    }

                    // Passing false marks this one-pass signature as the last one, since only one
                    // signature follows.
                    sGen.GenerateOnePassVersion(false).Encode(output);

                    // create a literal data stream and pipe our source file through it
                    using (Stream stream = literalDataGenerator.Open(output, PgpLiteralData.Binary, GetSourceFilePath(input, fileStream), DateTime.Now, new byte[SIGNATURE_BUFFER_SIZE]))
                    {
                        int bytesRead;
                        // Each chunk is both written into the literal packet and added to the
                        // signature hash, so the signature covers exactly the bytes stored.
                        while ((bytesRead = input.Read(buf, 0, buf.Length)) > 0)
                        {
                            stream.Write(buf, 0, bytesRead);
                            sGen.Update(buf, 0, bytesRead);
                        }
                    }
                }
                else
                {
                    int bytesRead;
                    while ((bytesRead = input.Read(buf, 0, buf.Length)) > 0)
                    {
                        sGen.Update(buf, 0, bytesRead);
                    }
                }

                // Written after the literal stream's using block has closed its packet, so the
                // signature follows the data in the output.
                sGen.Generate().Encode(output);
            }
            finally
            {
                // Inner layers are closed before the armor and the file so each writes its
                // remaining bytes first.
                literalDataGenerator.Close();
                compressDataGenerator.Close();

                if (armoredOutputStream != null)
                {
                    armoredOutputStream.Close();
                }

                Utils.FlushStream(fileStream);

                // the stream is the final step in the target processing
                if (!String.IsNullOrEmpty(target) && fileStream != null)
                {
                    fileStream.Close();
                }

                if (input != null)
                {
                    input.Close();
                }
            }
        }
        /// <summary>
        /// Here Target is the signature to read and Source is the signed data; Validate
        /// correspondingly requires the target file to exist. The signature file is searched for
        /// its first signature list, the first signature whose key is in the public ring is
        /// initialised, the source bytes are hashed, and the Boolean result is stored in the Result
        /// variable.
        /// </summary>
        private void GPGVerifySignature()
        {
            // get public keyring property
            string publicKeyRing = IsPublicKeyRingVariable ?
                m_helper.GetVariable(PublicKeyRing) :
                m_helper.GetConnectionFile(PublicKeyRing);

            // process gpg signature file first
            PgpSignatureList sigList = null;

            // open target file
            using (Stream gpgSignature = PgpUtilities.GetDecoderStream(GetSupportedStream(m_helper.LoadStream(Target, IsTargetVariable))))
            {
                PgpObjectFactory pgpFactory = new PgpObjectFactory(gpgSignature);

                PgpObject o = pgpFactory.NextPgpObject();

                // Steps through packets until a signature list, descending into compressed data
                // and draining literal data; running out of packets throws VerifySignatureError.
                while (!(o is PgpSignatureList))
                {
                    if (o == null)
                    {
                        throw new Exception(Res.Pgp.VerifySignatureError);
                    }

                    if (o is PgpCompressedData)
                    {
                        m_helper.WriteLog(Res.Pgp.LogCompressedData);

                        pgpFactory = new PgpObjectFactory(((PgpCompressedData)o).GetDataStream());
                    }
                    else if (o is PgpLiteralData)
                    {
                        // The literal contents must be read to the end before the factory can
                        // return the packet that follows them.
                        Org.BouncyCastle.Utilities.IO.Streams.Drain(((PgpLiteralData)o).GetInputStream());
                    }

                    o = pgpFactory.NextPgpObject();
                }

                sigList = (PgpSignatureList)o;
            }

            // load public key
            PgpSignature signature = null;

            using (Stream tmp = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyRing)))
            {
                PgpPublicKeyRingBundle rings = new PgpPublicKeyRingBundle(tmp);

                int sigCount = sigList.Count;

                // Takes the first signature whose key ID is found in the public ring; any further
                // matching signatures are not checked.
                for (int i = 0; i < sigCount; i++)
                {
                    PgpSignature sig = sigList[i];
                    PgpPublicKey key = rings.GetPublicKey(sig.KeyId);

                    if (key != null)
                    {
                        signature = sig;
                        signature.InitVerify(key);
                        break;
                    }
                }
            }

            m_helper.WriteLog(Res.Pgp.LogSignatureFound);

            // process source file
            using (Stream source = m_helper.LoadStream(Source, IsSourceVariable))
            {
                byte[] buf = new byte[VERIFY_BUFFER_SIZE];

                int bytesRead;
                while ((bytesRead = source.Read(buf, 0, buf.Length)) > 0)
                {
                    // The source is hashed in 64 KiB chunks exactly as stored, matching the
                    // binary-document hashing used when signing.
                    signature.Update(buf, 0, bytesRead);
                }
            }

            // show the result
            Variables variables = m_helper.GetVariable(Result, true);
            try
            {
                // The variable collection came back from the helper locked, and the finally
                // unlocks it even when Verify throws.
                variables[Result].Value = signature.Verify();
            }
            finally
            {
                variables.Unlock();
            }
        }
        /// <summary>
        /// Returns the plaintext stream of the first entry it can open. Public-key entries are
        /// skipped when their key ID is not in the secret ring or the passphrase fails to extract
        /// the private key. Passphrase entries are opened directly with m_password. The chosen
        /// entry is kept in m_encryptedData for the integrity check, and when nothing opens,
        /// SecretKeyNotFound is thrown.
        /// </summary>
        private Stream Decrypt(PgpEncryptedDataList encList, PgpSecretKeyRingBundle key)
        {
            Stream stream = null;
            char[] pass = m_password.ToCharArray();
            m_encryptedData = null;

            foreach (PgpEncryptedData enc in encList.GetEncryptedDataObjects())
            {
                if (enc is PgpPublicKeyEncryptedData)
                {
                    PgpPublicKeyEncryptedData pbe = (PgpPublicKeyEncryptedData)enc;
                    if (key == null)
                    {
                        // A public-key entry with no secret ring loaded fails at once rather than
                        // being skipped.
                        throw new Exception(Res.Pgp.SecretKeyRingInvalid);
                    }

                    // find what we need
                    PgpSecretKey secretKey = key.GetSecretKey(pbe.KeyId);
                    if (secretKey == null) continue;

                    PgpPrivateKey pgpPrivKey = null;
                    try
                    {
                        // Extraction errors are swallowed so an entry whose key uses a different
                        // passphrase is passed over and the next entry is tried.
                        pgpPrivKey = secretKey.ExtractPrivateKey(pass);
                    }
                    catch { }

                    // failed, retry until we get the right key
                    if (pgpPrivKey == null) continue;

                    m_helper.WriteLog(Res.Pgp.LogSecretKeyFound);

                    stream = pbe.GetDataStream(pgpPrivKey);
                    m_encryptedData = pbe;
                    break;
                }

                if (enc is PgpPbeEncryptedData)
                {
                    PgpPbeEncryptedData pbe = (PgpPbeEncryptedData)enc;

                    // The first passphrase entry is used as soon as it is reached, even when
                    // public-key entries come later in the list.
                    stream = pbe.GetDataStream(pass);
                    m_encryptedData = pbe;
                    break;
                }
            }

            if (stream == null)
            {
                throw new Exception(Res.Pgp.SecretKeyNotFound);
            }

            return stream;
        }
        /// <summary>
        /// A connection-based source must be a FILE or FLATFILE connection. A connection-based
        /// target must allow FileExists usage for VerifySignature, because the signature is read
        /// from it, and CreateFile usage for every other action. Variable-based ends are checked in
        /// ValidateVariables instead.
        /// </summary>
        private bool ValidateConnections()
        {
            bool success = true;

            // validate source
            if (!IsSourceVariable)
            {
                success = m_helper.ValidateConnection(Source, new string[] { "FILE", "FLATFILE" });
            }

            // validate target
            if (success && !IsTargetVariable)
            {
                if (Action == ActionTypes.VerifySignature)
                {
                    success = m_helper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.FileExists);
                }
                else
                {
                    success = m_helper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFile);
                }
            }

            return success;
        }
        private bool ValidateVariables()
        {
            // Source and target variables must exist and hold a non-empty String or Object value,
            // and for VerifySignature the Result variable must resolve as Boolean; the checks stop
            // at the first failure.
            bool success = true;

            // check source variable
            if (IsSourceVariable)
            {
                // just check if it's valid
                success = !String.IsNullOrEmpty(m_helper.GetVariable(Source, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString());
                if (!success)
                {
                    m_helper.FireError(Res.Pgp.SourceInvalid);
                }
            }
            if (success && IsTargetVariable)
            {
                // just check if it's valid
                success = !String.IsNullOrEmpty(m_helper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString());
                if (!success)
                {
                    m_helper.FireError(Res.Pgp.TargetInvalid);
                }
            }

            // check if the result var exist
            if (success && IsResultNecessary())
            {
                // Only existence with the Boolean type code is required here; the value itself is
                // written by GPGVerifySignature.
                success = m_helper.GetVariable(Result, TypeCode.Boolean) != null;
            }

            return success;
        }

        /// <summary>
        /// Result is necessary only for signature verification.
        /// </summary>
        /// <returns></returns>
        private bool IsResultNecessary()
        {
            if (Action == ActionTypes.VerifySignature)
            {
                return true;
            }
            return false;
        }
        private Stream GetSupportedStream(Stream source)
        {
            // A null source is reported as an invalid source before any decoding starts.
            if (source == null)
            {
                throw new Exception(Res.Pgp.SourceInvalid);
            }

            Stream src = source;
            // PgpUtilities.GetDecoderStream looks at the leading bytes to tell armored from binary
            // input and then repositions the stream, so non-seekable sources are wrapped in
            // PgpStream first.
            if (!source.CanSeek)
            {
                src = new PgpStream(source);
            }

            return src;
        }
        private PgpOnePassSignature VerifyOpsSignature(PgpOnePassSignatureList opsl)
        {
            // Returns the first one-pass signature whose key ID is found in the public ring,
            // already initialised for verification; an empty list or no match throws
            // VerifySignatureError.
            PgpOnePassSignature ops = null;
            using (Stream tmp = PgpUtilities.GetDecoderStream(File.OpenRead(IsPublicKeyRingVariable ?
                        m_helper.GetVariable(PublicKeyRing) :
                        m_helper.GetConnectionFile(PublicKeyRing))))
            {
                PgpPublicKeyRingBundle pgpRing = new PgpPublicKeyRingBundle(tmp);

                // find the right key
                PgpPublicKey pgpKey = null;
                for (int i = 0, count = opsl.Count; i < count; ++i)
                {
                    ops = opsl[i];

                    pgpKey = pgpRing.GetPublicKey(ops.KeyId);

                    if (pgpKey != null)
                    {
                        break;
                    }
                }

                if (pgpKey == null)
                {
                    throw new Exception(Res.Pgp.VerifySignatureError);
                }

                ops.InitVerify(pgpKey);
            }
            return ops;
        }
        private PgpPublicKey GetEncryptionKey(PgpPublicKeyRingBundle rings, int keyHex)
        {
            // Compares each key's low 32 bits, cast to int, with keyHex. A matching key that can
            // encrypt is returned at once. Otherwise found is set and the next encryption-capable
            // key later in the same ring is returned, so a signing-only primary key yields its
            // encryption subkey. found starts false for each ring.
            foreach (PgpPublicKeyRing ring in rings.GetKeyRings())
            {
                bool found = false;

                foreach (PgpPublicKey key in ring.GetPublicKeys())
                {
                    if (keyHex == (int)(key.KeyId & 0xffffffff))
                    {
                        if (key.IsEncryptionKey)
                        {
                            return key;
                        }
                        found = true;
                    }
                    // key could follow the primary key  
                    else if (found)
                    {
                        if (key.IsEncryptionKey)
                        {
                            return key;
                        }
                    }
                }
            }

            return null;
        }
        private PgpSecretKey FindSecretKey(PgpSecretKeyRingBundle rings, int keyHex)
        {
            // Returns the first secret key in any ring whose low 32 bits match, whatever its
            // capabilities.
            foreach (PgpSecretKeyRing ring in rings.GetKeyRings())
            {
                foreach (PgpSecretKey key in ring.GetSecretKeys())
                {
                    if (keyHex == (int)(key.KeyId & 0xffffffff))
                    {
                        return key;
                    }
                }
            }

            return null;
        }
        private string GetSourceFilePath(Stream source, Stream target)
        {
            // A FileStream source gives its file name with extension, for example "data.csv".
            // Otherwise a FileStream target gives its name without the last extension, so
            // "data.csv.pgp" becomes "data.csv". Failing both, BouncyCastle's Console name
            // constant is kept.
            string sourceFile = Org.BouncyCastle.Bcpg.OpenPgp.PgpLiteralDataGenerator.Console;

            if (source is FileStream)
            {
                sourceFile = Path.GetFileName(((FileStream)source).Name);
            }
            else if (target is FileStream)
            {
                sourceFile = Path.GetFileNameWithoutExtension(((FileStream)target).Name);
            }

            return sourceFile;
        }
        #endregion // Overrides
    }
}

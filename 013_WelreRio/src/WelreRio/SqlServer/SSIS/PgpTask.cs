/*
 * Encrypts, decrypts, signs or checks signatures on files or variable-held data with OpenPGP
 * through BouncyCastle, as a SQL Server Integration Services task. LoadFromXML and SaveToXML
 * persist the settings as attributes of one element, Validate checks them per action, and Execute
 * hands control to ExecuteAction, which calls Encrypt, Decrypt, Sign or Verify for the current
 * Action. Key rings, source and target are each stored as a variable name or a connection ID
 * according to their Is...Variable flag, translated through the connections saved by
 * InitializeTask. Decrypt shares state across calls through m_encryptedData and m_streams.
 */
using System;
using System.Collections;
using System.ComponentModel;

using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml;
using System.IO;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSExecResult = Microsoft.SqlServer.Dts.Runtime.DTSExecResult;

using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Utilities.IO;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Bcpg.OpenPgp;

namespace WelreRio.SqlServer.SSIS
{
	[DtsTask(
        DisplayName = "OpenPGP Task",
        IconResource = "Pgp.Icon.ico",
        TaskContact = "OpenPGP Task; Example Vendor; SSIS+; © 2006-2025 Example Vendor; All Rights Reserved; http://www.vendor.example/;",
        TaskType = "DTS100",
        LocalizationType = typeof(PgpTask),
        UITypeName = "WelreRio.SqlServer.SSIS.PgpTaskUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
	)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Guid("28BA1B32-BB31-4521-858F-C8268B74D0B1")]
	public partial class PgpTask : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
	{
		#region IDTSComponentPersist Members

		/// <summary>Loads the object from the specified XmlElement. </summary>
		/// <param name="rootElement">The XmlElement from which to load the object. </param>
		/// <param name="events">An event handler for warning and information events that might occur during the load operation. </param>
		public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // The helper reads its own part of the element first; the task's attributes below are
            // read from the same element.
            m_taskHelper.LoadFromXml(rootElement, "PgpTask");

			// Attributes guarded by HasAttribute are optional and leave the field default when
			// missing (StopOnFailure stays true); the unguarded ones go through Convert.ToBoolean
			// or Enum.Parse, which throw on the empty string GetAttribute returns for a missing
			// attribute.
			if (rootElement.HasAttribute("StopOnFailure", string.Empty))
				StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));

            // Action must be set before the key-ring branch below, because the legacy attributes
            // are routed to the public or secret ring by its value.
            Action = (ActionTypes)Enum.Parse(typeof(ActionTypes), rootElement.GetAttribute("Action", string.Empty));

            // An element carrying the single IsKeyRingVariable/KeyRing pair is read as the legacy
            // layout: Encrypt and VerifySignature take it as the public ring, Decrypt and
            // CreateSignature as the secret ring, and Export throws. SaveToXML never writes this
            // pair, so a package saved again takes the else branch on its next load.
            if (rootElement.HasAttribute("IsKeyRingVariable", string.Empty))
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        // Each Is...Variable flag is set before its string property because the
                        // setter reads the flag to decide whether to keep the text as a variable
                        // name or convert it to a connection ID.
                        IsPublicKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute("IsKeyRingVariable", string.Empty));
                        PublicKeyRing = rootElement.GetAttribute("KeyRing", string.Empty);
                        break;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        IsSecretKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute("IsKeyRingVariable", string.Empty));
                        SecretKeyRing = rootElement.GetAttribute("KeyRing", string.Empty);
                        break;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
            else
            {
                // Current layout: both rings are read, each with its own flag, whatever the
                // action.
                IsPublicKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute("IsPublicKeyRingVariable", string.Empty));
                PublicKeyRing = rootElement.GetAttribute("PublicKeyRing", string.Empty);

                IsSecretKeyRingVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSecretKeyRingVariable", string.Empty));
                SecretKeyRing = rootElement.GetAttribute("SecretKeyRing", string.Empty);
            }

            Key = rootElement.GetAttribute("Key", string.Empty);

            // The password is read through Utils.LoadPassword, paired with Utils.SavePassword in
            // SaveToXML, and lands in m_password through the write-only Password setter.
            Password = Utils.LoadPassword(rootElement, "Password");

            OutputASCII = Convert.ToBoolean(rootElement.GetAttribute("OutputASCII", string.Empty));

			Result = rootElement.GetAttribute("Result", string.Empty);
			
			if (rootElement.HasAttribute("IncludeData", string.Empty))
				IncludeData = Convert.ToBoolean(rootElement.GetAttribute("IncludeData", string.Empty));

			if (rootElement.HasAttribute("OldFormat", string.Empty))
				OldFormat = Convert.ToBoolean(rootElement.GetAttribute("OldFormat", string.Empty));

			// A missing attribute keeps the field default, Cast5; a present one goes through
			// ParseEncryptionAlgorithm, so an empty value also gives Cast5 and an unknown name
			// throws.
			if (rootElement.HasAttribute("EncryptionAlgorithm", string.Empty))
				EncryptionAlgorithm = ParseEncryptionAlgorithm(rootElement.GetAttribute("EncryptionAlgorithm", string.Empty));

			if (rootElement.HasAttribute("VerifySignature", string.Empty))
				VerifySignature = Convert.ToBoolean(rootElement.GetAttribute("VerifySignature", string.Empty));

            // Flag before value, for the same name-to-ID conversion as the key rings.
            IsSourceVariable = Convert.ToBoolean(rootElement.GetAttribute("IsSourceVariable", string.Empty));
            Source = rootElement.GetAttribute("Source", string.Empty);

			RemoveSource = Convert.ToBoolean(rootElement.GetAttribute("RemoveSource", string.Empty));

            if (rootElement.HasAttribute("IsSourceSigned", string.Empty))
			    IsSourceSigned = Convert.ToBoolean(rootElement.GetAttribute("IsSourceSigned", string.Empty));

			// Flag before value here too, so the target setter converts according to the loaded
			// flag.
			IsTargetVariable = Convert.ToBoolean(rootElement.GetAttribute("IsTargetVariable", string.Empty));
			Target = rootElement.GetAttribute("Target", string.Empty);

            OverwriteExisting = Convert.ToBoolean(rootElement.GetAttribute("OverwriteExisting", string.Empty));
		}

		/// <summary>Saves the object to the specified XmlDocument. </summary>
		/// <param name="doc">The XmlDocument to which the object and its child objects should be saved.</param>
		/// <param name="events">An event handler for warning and information events that might occur during the save operation.</param>
		public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
		{
			// Writes the backing fields for rings, source, target and password directly instead of
			// the getters, so connection-based settings are saved as the stored connection IDs
			// rather than the names the getters return.
			XmlElement rootElement = m_taskHelper.CreateRootElement(doc, "PgpTask");
			rootElement.SetAttribute("StopOnFailure", null, StopOnFailure.ToString());
			rootElement.SetAttribute("Action", null, Action.ToString());

            rootElement.SetAttribute("IsPublicKeyRingVariable", null, IsPublicKeyRingVariable.ToString());
            rootElement.SetAttribute("PublicKeyRing", null, m_publicKeyRing);
            rootElement.SetAttribute("IsSecretKeyRingVariable", null, IsSecretKeyRingVariable.ToString());
            rootElement.SetAttribute("SecretKeyRing", null, m_secretKeyRing);

            rootElement.SetAttribute("Key", null, Key);

            Utils.SavePassword(rootElement, "Password", m_password);

            rootElement.SetAttribute("OutputASCII", null, OutputASCII.ToString());

			rootElement.SetAttribute("Result", null, Result);
			rootElement.SetAttribute("IncludeData", null, IncludeData.ToString());
			rootElement.SetAttribute("OldFormat", null, OldFormat.ToString());
			// Saved as the name from GetEncryptionAlgorithmName, for example "3DES" for ThreeDes,
			// which ParseEncryptionAlgorithm maps back on load.
			rootElement.SetAttribute("EncryptionAlgorithm", null, GetEncryptionAlgorithmName(EncryptionAlgorithm));
			rootElement.SetAttribute("VerifySignature", null, VerifySignature.ToString());
			
            rootElement.SetAttribute("IsSourceVariable", null, IsSourceVariable.ToString());
            rootElement.SetAttribute("Source", null, m_source);

			rootElement.SetAttribute("RemoveSource", null, RemoveSource.ToString());
			rootElement.SetAttribute("IsSourceSigned", null, IsSourceSigned.ToString());

			rootElement.SetAttribute("IsTargetVariable", null, IsTargetVariable.ToString());
            rootElement.SetAttribute("Target", null, m_target);

            rootElement.SetAttribute("OverwriteExisting", null, OverwriteExisting.ToString());
        }

        #endregion

        #region IDTSBreakpointSite Members

        /// <summary>
        /// Called by run-time engine to accept an object of type BreakpointManager.
        /// </summary>
        /// <param name="manager">A containter type that allows for communication between task and task host on debug events.</param>
        public void AcceptBreakpointManager(BreakpointManager manager)
        {
            // The breakpoint, debug-mode and suspend members all delegate to the TaskHelper
            // created in the constructor, which holds that state.
            m_taskHelper.BreakpointManager = manager;
        }


        /// <summary>
        /// Determines whether debug mode is set.
        /// </summary>
        public bool DebugMode
        {
            get { return m_taskHelper.DebugMode; }
            set { m_taskHelper.DebugMode = value; }
        }

		#endregion

		#region IDTSSuspend Members

		/// <summary>
		/// Called by the host run-time engine when the task's execution has been suspended.
		/// </summary>
		public void ResumeExecution()
		{
			m_taskHelper.ResumeExecution();
		}


		/// <summary>
		/// Called by the host run-time engine when the task's execution is about to be suspended.
		/// </summary>
		public void SuspendExecution()
		{
			m_taskHelper.SuspendExecution();
		}


		/// <summary>
		/// Called by run-time engine in order to determine if task execution should be suspended.
		/// </summary>
        public bool SuspendRequired
		{
			get { return m_taskHelper.SuspendRequired; }
			set { m_taskHelper.SuspendRequired = value; }
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes task
		/// </summary>
		public PgpTask()
		{
            // Every TaskHelper call in this class, including those in LoadFromXML, SaveToXML and
            // the suspend members, goes through this one instance.
            m_taskHelper = new TaskHelper(Res.Pgp.Task);
		}
        #endregion

        #region Display Properties

		/// <summary>
		/// Gets the Name of the Task
		/// </summary>
		[Browsable(false)]
		public static string TaskDisplayName
		{
            get { return Res.Pgp.Task; }
		}

		/// <summary>
		/// Gets the Description of the Task
		/// </summary>
		[Browsable(false)]
		public static string TaskDescription
		{
			get { return Res.Pgp.TaskDescription; }
		}
		#endregion

		#region Task Properties

		/// <summary>
		/// Defaults to true: a failed action makes Execute return Failure at once; false makes it
		/// fire an error and still report Success.
		/// </summary>
		bool m_stopOnFailure = true;
		/// <summary>
		/// Gets or sets the StopOnFailure property.  Should the task stop execution on failure.
		/// </summary>
		public bool StopOnFailure
		{
			get { return m_stopOnFailure; }
			set { m_stopOnFailure = value; }
		}

        /// <summary>
        /// Selects which of Encrypt, Decrypt, Sign or Verify runs and which key ring, key and
        /// password checks Validate applies.
        /// </summary>
        private ActionTypes m_action;
        /// <summary>
        /// Gets or sets the action type.
        /// </summary>
        public ActionTypes Action
        {
            get { return m_action; }
            set { m_action = value; }
        }


        #region Key ring

        /// <summary>
        /// Legacy single-ring view: it reads and writes the public-ring flag for Encrypt and
        /// VerifySignature and the secret-ring flag for Decrypt and CreateSignature, and throws for
        /// any other action, such as Export.
        /// </summary>
        [Browsable(false)]
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsKeyRingVariable
        {
            get
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        return IsPublicKeyRingVariable;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        return IsSecretKeyRingVariable;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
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
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete]
        [Browsable(false)]
        public string KeyRing
        {
            // Same routing by Action as IsKeyRingVariable, but for the ring itself; it goes
            // through the public or secret property, so connection name/ID translation still
            // applies.
            get
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                    case ActionTypes.VerifySignature:
                        return PublicKeyRing;
                    case ActionTypes.Decrypt:
                    case ActionTypes.CreateSignature:
                        return SecretKeyRing;
                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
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
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }
            }
        }

        /// <summary>
        /// Encrypt and VerifySignature read public keys from this ring, and Decrypt uses it when
        /// VerifySignature is set to check an embedded signature.
        /// </summary>
        bool m_isPublicKeyRingVariable;
        /// <summary>
        /// Gets or sets the isPublicKeyRingVariable property. Indicates whether public key ring is a package variable or a package connection.
        /// </summary>
        public bool IsPublicKeyRingVariable
        {
            get { return m_isPublicKeyRingVariable; }
            set { m_isPublicKeyRingVariable = value; }
        }

        string m_publicKeyRing = string.Empty;
        /// <summary>
        /// Gets or sets the publicKeyRing property. 
        /// This property is used as a name of the variable when the IsPublicKeyRingVariable flag is set and as a id of the connection when the IsPublicKeyRingVariable is not set.
        /// </summary>
        public string PublicKeyRing
        {
            get
            {
                // When the ring is a connection, the field holds its ID and the getter returns the
                // connection name. Set the flag first: the setter converts according to the flag's
                // current value, and flipping it afterwards leaves the stored string in the old
                // form.
                return IsPublicKeyRingVariable ? m_publicKeyRing : GetConnectionName(m_connections, m_publicKeyRing);
            }
            set
            {
                m_publicKeyRing = IsPublicKeyRingVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        bool m_isSecretKeyRingVariable;
        /// <summary>
        /// Gets or sets the isSecretKeyRingVariable property. Indicates whether secret key ring is a package variable or a package connection.
        /// </summary>
        public bool IsSecretKeyRingVariable
        {
            get { return m_isSecretKeyRingVariable; }
            set { m_isSecretKeyRingVariable = value; }
        }

        /// <summary>
        /// Decrypt and CreateSignature read secret keys from this ring; Decrypt may leave it empty
        /// for password-encrypted input.
        /// </summary>
        string m_secretKeyRing = string.Empty;
        /// <summary>
        /// Gets or sets the secretKeyRing property. 
        /// This property is used as a name of the variable when the IsSecretKeyRingVariable flag is set and as a id of the connection when the IsSecretKeyRingVariable is not set.
        /// </summary>
        public string SecretKeyRing
        {
            get
            {
                // Same name/ID translation as PublicKeyRing, driven by IsSecretKeyRingVariable.
                return IsSecretKeyRingVariable ? m_secretKeyRing : GetConnectionName(m_connections, m_secretKeyRing);
            }
            set
            {
                m_secretKeyRing = IsSecretKeyRingVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// Gets or sets the KeyID property.
        /// </summary>
        string m_key = string.Empty;
        /// <summary>
        /// Semicolon-separated key IDs. Encrypt adds every listed public key as a recipient (empty
        /// means the first key of the first ring); Sign uses only the first entry. An entry of at
        /// most eight hex digits is matched by the low 32 bits of the key ID, anything else must be
        /// a decimal 64-bit ID.
        /// </summary>
        public string Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        #endregion

        #region Password

        /// <summary>
        /// The public property is write-only, so Validate, Sign, GetSource and SaveToXML read the
        /// pass phrase from this field.
        /// </summary>
        internal string m_password = string.Empty;

        /// <summary>
        /// Sets the password property.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password
        {
            set { m_password = value; }
        }

        #endregion

        #region OutputASCII
        /// <summary>
        /// When true, Encrypt and Sign wrap the target in an ArmoredOutputStream with a Version
        /// header; otherwise binary packets are written. Decrypt and Verify read either form
        /// through GetDecoderStream.
        /// </summary>
        bool m_outputASCII;
        /// <summary>
        /// Gets or sets the output format for encrypted data is ASCII armored type
        /// </summary>
        public bool OutputASCII
        {
            get { return m_outputASCII; }
            set { m_outputASCII = value; }
        }
        #endregion

        #region Result
        /// <summary>
        /// Name of the Boolean variable Verify writes its outcome to; for VerifySignature,
        /// validation fails when the lookup of this name as a Boolean returns null.
        /// </summary>
        string m_result = string.Empty;
        /// <summary>
        /// Gets or sets the result property. If is set, will create a variable of type boolean with specified name. 
        /// True value indicates the source and detached signature verification has passed.
        /// </summary>
        public string Result
        {
            get { return m_result; }
            set { m_result = value; }
        }
        #endregion

        #region IncludeData

        /// <summary>
        /// When true, Sign writes a one-pass signature, the literal data and the signature, forming
        /// a signed message; when false only the signature packet is written, a detached signature
        /// over the source bytes. Both are wrapped in ZIP compression.
        /// </summary>
        bool m_includeData;
        /// <summary>
        /// Gets or sets the data be included in the detached signature.
        /// </summary>
        public bool IncludeData
        {
            get { return m_includeData; }
            set { m_includeData = value; }
        }
        #endregion

        #region OldFormat

        /// <summary>
        /// Makes Encrypt swap its encrypted-data and literal-data generators for the constructors
        /// that write old-format packet headers.
        /// </summary>
        bool m_oldFormat;
        /// <summary>
        /// Gets or sets the OldFormat property. 
        /// Will use the old OpenPGP packet tag format when encrypting data.
        /// </summary>
        public bool OldFormat
        {
            get { return m_oldFormat; }
            set { m_oldFormat = value; }
        }

        /// <summary>
        /// Symmetric encryption algorithms.
        /// </summary>
        public enum EncryptionAlgorithmTypes
        {
            /// <summary>
            /// Name – CAST5, Block size – 64 bits, Key size – 128 bits, standard – http://tools.ietf.org/html/rfc2144.
            /// </summary>
            Cast5,

            /// <summary>
            /// Name – Triple-DES, Block size – 64 bits, Key size – 168 bits, standard - http://tools.ietf.org/html/rfc1851.
            /// </summary>
            ThreeDes,

            /// <summary>
            /// Name – AES_128, Block size – 128 bits, Key size – 128 bits, standard - http://tools.ietf.org/html/rfc3394.
            /// </summary>
            AES128,

            /// <summary>
            /// Name – AES_192, Block size – 128 bits, Key size – 192 bits, standard - http://tools.ietf.org/html/rfc3394.
            /// </summary>
            AES192,

            /// <summary>
            /// Name – AES_256, Block size – 128 bits, Key size – 256 bits, standard - http://tools.ietf.org/html/rfc3394.
            /// </summary>
            AES256,
        }

        /// <summary>
        /// No initializer, so it starts at Cast5, the enum's first member.
        /// </summary>
        EncryptionAlgorithmTypes m_encryptionAlgorithm;
        /// <summary>
        /// Gets or sets the symmetric encryption algorithm property. 
        /// Cast5 is used by default.
        /// </summary>
        public EncryptionAlgorithmTypes EncryptionAlgorithm
        {
            get { return m_encryptionAlgorithm; }
            set { m_encryptionAlgorithm = value; }
        }

        /// <summary>
        /// Maps each member to its persisted name; these strings must stay in step with the cases
        /// in ParseEncryptionAlgorithm.
        /// </summary>
        internal static string GetEncryptionAlgorithmName(EncryptionAlgorithmTypes a)
        {
            switch (a)
            {
                case EncryptionAlgorithmTypes.Cast5:
                    return "CAST5";
                case EncryptionAlgorithmTypes.ThreeDes:
                    return "3DES";
                case EncryptionAlgorithmTypes.AES128:
                    return "AES128";
                case EncryptionAlgorithmTypes.AES192:
                    return "AES192";
                case EncryptionAlgorithmTypes.AES256:
                    return "AES256";
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, a));
            }
        }

        /// <summary>
        /// Null or empty gives Cast5, the same as the field default. Other input is trimmed and
        /// upper-cased before matching, so " aes256 " gives AES256, while an unknown name throws
        /// with the text as given.
        /// </summary>
        internal static EncryptionAlgorithmTypes ParseEncryptionAlgorithm(string a)
        {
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
                
                case "AES128":
                    return EncryptionAlgorithmTypes.AES128;
                
                case "AES192":
                    return EncryptionAlgorithmTypes.AES192;
                
                case "AES256":
                    return EncryptionAlgorithmTypes.AES256;
                
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, a));
            }
        }

        /// <summary>
        /// Translates the persisted choice into the BouncyCastle tag that Encrypt hands to
        /// PgpEncryptedDataGenerator.
        /// </summary>
        private static SymmetricKeyAlgorithmTag ConvertToSymmetricKeyAlgorithmTag(EncryptionAlgorithmTypes a)
        {
            switch (a)
            {
                case EncryptionAlgorithmTypes.Cast5:
                    return Org.BouncyCastle.Bcpg.SymmetricKeyAlgorithmTag.Cast5;
                
                case EncryptionAlgorithmTypes.ThreeDes:
                    return Org.BouncyCastle.Bcpg.SymmetricKeyAlgorithmTag.TripleDes;
                
                case EncryptionAlgorithmTypes.AES128:
                    return Org.BouncyCastle.Bcpg.SymmetricKeyAlgorithmTag.Aes128;
                
                case EncryptionAlgorithmTypes.AES192:
                    return Org.BouncyCastle.Bcpg.SymmetricKeyAlgorithmTag.Aes192;
                
                case EncryptionAlgorithmTypes.AES256:
                    return Org.BouncyCastle.Bcpg.SymmetricKeyAlgorithmTag.Aes256;
                
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, a));
            }
        }
        #endregion

        #region VerifySignature
        /// <summary>
        /// Read only by Validate and Decrypt: a one-pass signature in the decrypted data is checked
        /// against PublicKeyRing while the literal data is read, and Validate then also requires
        /// PublicKeyRing.
        /// </summary>
        bool m_verifySignature;
        /// <summary>
        /// Gets or sets the VerifySignature property. 
        /// Indicates that object after decryption should be verified for integrity.
        /// </summary>
        public bool VerifySignature
        {
            get { return m_verifySignature; }
            set { m_verifySignature = value; }
        }
        #endregion

        #region Source

        /// <summary>
        /// True means Source is a variable name; false means Source is stored as a connection ID.
        /// </summary>
        bool m_isSourceVariable = false;
        /// <summary>
        /// Gets or sets the IsSourceVariable property. Indicates whether source is a package variable or a package connection.
        /// </summary>
        public bool IsSourceVariable
        {
            get { return m_isSourceVariable; }
            set { m_isSourceVariable = value; }
        }

        string m_source = string.Empty;
        /// <summary>
        /// Gets or sets the Source property. 
        /// Depending on the IsSourceVariable value, it may represent the source variable or the source connection.
        /// </summary>
        public string Source
        {
            get 
            {
                // Translated between connection name and ID the same way as the key rings, so
                // IsSourceVariable must be set before the setter runs.
                return IsSourceVariable ? m_source : GetConnectionName(m_connections, m_source);
            }
            set 
            {
                m_source = IsSourceVariable ? value : GetConnectionID(m_connections, value);
            }
        }

        /// <summary>
        /// Read only by Encrypt, which deletes the source file after a run that did not throw.
        /// </summary>
        bool m_removeSource;
        /// <summary>
        /// Gets or sets the RemoveSource property. Indicates if the source should be removed after the operation.
        /// </summary>
        public bool RemoveSource
        {
            get { return m_removeSource; }
            set { m_removeSource = value; }
        }

        /// <summary>
        /// Used only by Encrypt: true means the source is already a signed OpenPGP message whose
        /// packets are copied into the encrypted output; false means the raw source bytes become a
        /// new literal-data packet.
        /// </summary>
        bool m_isSourceSigned;
        /// <summary>
        /// Gets or sets the IsSourceSigned property. Indicates if the source should be signed with the secret key.
        /// </summary>
        public bool IsSourceSigned
        {
            get { return m_isSourceSigned; }
            set { m_isSourceSigned = value; }
        }
        #endregion 

        #region Target

        /// <summary>
        /// True means Target is a variable name; false means Target is stored as a connection ID.
        /// </summary>
        bool m_isTargetVariable = false;
        /// <summary>
        /// Gets or sets the IsTargetVariable property. Indicates whether target is a package variable or a package connection.
        /// </summary>
        public bool IsTargetVariable
        {
            get { return m_isTargetVariable; }
            set { m_isTargetVariable = value; }
        }

        string m_target = string.Empty;
        /// <summary>
        /// Gets or sets the Target property. 
        /// Depending on the IsTargetVariable value, it may represent the target variable or the target connection.
        /// </summary>
        public string Target
        {
            get 
            {
                // Same name/ID translation as Source, driven by IsTargetVariable.
                return IsTargetVariable ? m_target : GetConnectionName(m_connections, m_target);
            }
            set 
            {
                m_target = IsTargetVariable ? value : GetConnectionID(m_connections, value);
            }
        }
        #endregion

        #region Overwrite existing
        /// <summary>
        /// Defaults to true; when false, Encrypt, Decrypt and Sign log and return without work if
        /// the target file exists, which ExecuteAction counts as success.
        /// </summary>
        bool m_overwriteExisting = true;
        /// <summary>
        /// Gets or sets the Overwrite existing property.
        /// </summary>
        public bool OverwriteExisting
        {
            get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }
        #endregion


		#endregion

		#region Init / Execution Methods

        /// <summary>
        /// Error code fired with the exception message when Validate, Execute or ExecuteAction
        /// catch an unexpected exception.
        /// </summary>
        private const int E_EXEC_ERROR = -1073548540;

        /// <summary>
        /// 64 KiB, used for the generators' packet buffers and for the read loops in Sign and
        /// Verify.
        /// </summary>
        private const int BUFFER_SIZE = 65536;

        // Written as the "Version" header of ASCII-armored output.
        private static readonly string task_vers_str = VersionIncompatibilityDetector.CurrentVersion;

		/// <summary>
		/// Set by InitializeTask and used by every name/ID translation in the property accessors;
		/// excluded from serialization.
		/// </summary>
		[NonSerialized]
		private Connections m_connections;

        private TaskHelper m_taskHelper;

        /// <summary>
        /// Passed by reference to FireProgress so the event handler can change it; Validate and
        /// Execute reset it to true.
        /// </summary>
        private bool m_bFireProgress = true;

        /// <summary>
        /// Decoded source streams that Decrypt leaves open when the target is not a file stream;
        /// the next Decrypt call disposes them before opening a new source.
        /// </summary>
        private ArrayList m_streams = new ArrayList();

        /// <summary>
        /// The encrypted-data object GetSource decrypted from, kept so Decrypt can check its
        /// integrity code once the plaintext has been read.
        /// </summary>
        private PgpEncryptedData m_encryptedData;

        // Initialize
        /// <summary>Initializes the task. </summary>
        /// <param name="connections">An IDTSConnections object containing the connections collection of the package. </param>
        /// <param name="variableDispenser">An IDTSVariableDispenser object containing the variables collection of the package. </param>
        /// <param name="events">An IDTSInfoEvents object containing the events collection of the package. </param>
        /// <param name="log">An IDTSLogging object containing the log entries collection of the package. </param>
        /// <param name="eventInfos">An EventInfos object containing the events from the EventInfos collection of the task. </param>
        /// <param name="logEntryInfos">A LogEntryInfos object containing the log entries from the LogEntryInfos collection of the task. </param>
        /// <param name="refTracker">An ObjectReferenceTracker object which tracks the objects currently being referenced in the task.</param>
		public override void InitializeTask(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSInfoEvents events,
			IDTSLogging log,
			EventInfos eventInfos,
			LogEntryInfos logEntryInfos,
            ObjectReferenceTracker refTracker)
		{
            // Stored before anything else so property accessors that translate connection names
            // have the package connections.
            m_connections = connections;
            base.InitializeTask(connections, variableDispenser, events, log,
				eventInfos, logEntryInfos, refTracker);

            m_taskHelper.TrackInitialize();
            // Registers the task's log entry type with the package.
            logEntryInfos.Add(Res.Pgp.Task, Res.Pgp.LogEntryDesc, DTSLogEntryFrequency.Consistent);
        }


		/// <summary>
		/// This method lets the task validate its configuration.
		/// </summary>
		/// <param name="connections">Collection of connnections selected by the user.</param>
		/// <param name="variableDispenser">Collection of variables selected by the user.</param>
		/// <param name="events">Events provider for reporting information, warning or error events.</param>
		/// <param name="log">The object for logging purposes.</param>
		/// <returns>The result of the Validation event, success, failure or cancelled.</returns>
		public override DTSExecResult Validate(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log)
		{
            // Starts from the base result; each check below can only lower it to Failure.
            DTSExecResult retval = base.Validate(connections, variableDispenser, events, log);

            m_bFireProgress = true;

			try
			{
				// The helper is initialized for the duration of validation and released in finally
				// on every path, including exceptions.
				m_taskHelper.Init(connections, variableDispenser, events, log, false);

                // The chain is else-if, so at most one of these configuration errors is reported
                // per run, and the connection and variable checks run only when all of them pass.
                // Example: CreateSignature with no secret ring and no key reports only
                // SecretKeyRingInvalid.
                if ((Action == ActionTypes.Encrypt || Action == ActionTypes.VerifySignature) && string.IsNullOrEmpty(PublicKeyRing))
                {
                    retval = DTSExecResult.Failure;
                    m_taskHelper.FireError(Res.Pgp.PublicKeyRingInvalid);
                }
                else if (Action == ActionTypes.CreateSignature && string.IsNullOrEmpty(SecretKeyRing))
                {
                    retval = DTSExecResult.Failure;
                    m_taskHelper.FireError(Res.Pgp.SecretKeyRingInvalid);
                }
                else if (Action == ActionTypes.Decrypt && VerifySignature && string.IsNullOrEmpty(PublicKeyRing))
                {
                    retval = DTSExecResult.Failure;
                    m_taskHelper.FireError(Res.Pgp.PublicKeyRingInvalid);
                }
                else if (Action == ActionTypes.CreateSignature && string.IsNullOrEmpty(Key))
                {
                    retval = DTSExecResult.Failure;
                    m_taskHelper.FireError(Res.Pgp.KeyInvalid);
                }
                else if ((Action == ActionTypes.Decrypt || Action == ActionTypes.CreateSignature) && string.IsNullOrEmpty(m_password))
                {
                    // Both actions need the password: Sign passes it to ExtractPrivateKey, and
                    // Decrypt uses it for the secret key or for password-encrypted data.
                    retval = DTSExecResult.Failure;
                    m_taskHelper.FireError(Res.Pgp.PasswordInvalid);
                }
                else if (!ValidateActionProperties() || !ValidateVariableProperties())
                    retval = DTSExecResult.Failure;                    
			}
			catch (Exception ex)
			{
                // Any exception from the checks above becomes a reported Failure instead of
                // escaping to the host.
                m_taskHelper.FireErrorWithArgs(E_EXEC_ERROR, ex.Message);
                retval = DTSExecResult.Failure;
			}
			finally
			{
                m_taskHelper.Release();
			}

			return (retval);
		}
		#endregion

		#region Execute
		private int m_executionValue;

        /// <summary>
		/// This method is called when the task is executed.
		/// </summary>
		/// <param name="connections">Collection of connnections selected by the user.</param>
		/// <param name="variableDispenser">Collection of variables selected by the user.</param>
		/// <param name="events">Events provider for reporting information, warning or error events.</param>
		/// <param name="log">The object for logging purposes.</param>
		/// <param name="transaction">
		/// The connection to be used in the event the caller is participating in
		/// a transaction.
		/// </param>
		/// <returns>The result of the execution, success, failure or cancelled.</returns>
		public override DTSExecResult Execute(
			Connections connections,
			VariableDispenser variableDispenser,
			IDTSComponentEvents events,
			IDTSLogging log,
			object transaction)
		{
			// Starts from the base result, which Success or Failure below replaces.
			DTSExecResult retval = base.Execute(connections, variableDispenser, events, log, transaction);

			m_bFireProgress = true;

			try
			{
				m_taskHelper.Init(connections, variableDispenser, events, log, true);

				// ExecutionValue reports 0 until the action succeeds, then 1.
				m_executionValue = 0;

                m_taskHelper.WriteLog(string.Format(Res.Pgp.ExecutingAction_1P, Action.ToString()));

                // Number of actions for the progress figure; only one runs, so the event reports 1
                // * 100 / 1 = 100 percent.
                int total = 1;

                // execute the action
                if (ExecuteAction())
                {
                    m_executionValue++;
                }
                else
                {
                    // StopOnFailure true returns Failure straight away; ExecuteAction has already
                    // fired the message of any exception other than ApplicationException, and the
                    // finally block still releases the helper.
                    if (StopOnFailure)
                    {
                        return DTSExecResult.Failure;
                    }
                    else
                    {
                        // With StopOnFailure false the failure is reported as an error, but
                        // execution falls through to progress, cancellation and a Success result.
                        m_taskHelper.FireError(Res.Pgp.ActionExecuteFailed);
                    }
                }

                if (events != null)
                {
                    // Fires progress once; the flag is cleared before the call and FireProgress
                    // may set it back through the reference.
                    if (m_bFireProgress)
                    {
                        m_bFireProgress = false;
                        events.FireProgress(Res.Pgp.ActionComplete, total * 100 / 1, 0, 1, null, ref m_bFireProgress);
                    }

                    // Cancellation is polled only after the action has finished, so a cancel
                    // request returns Canceled after the output has been written.
                    if (events.FireQueryCancel())
                        return DTSExecResult.Canceled;
                }

				retval = DTSExecResult.Success;
			}
            catch (ApplicationException)
            {
                // ApplicationException becomes Failure without an error being fired here, unlike
                // the general case below.
                retval = DTSExecResult.Failure;
            }
			catch (Exception ex)
			{
                m_taskHelper.FireErrorWithArgs(E_EXEC_ERROR, ex.Message);
				retval = DTSExecResult.Failure;
			}
			finally
			{
                m_taskHelper.Release();
			}
			return retval;
		}

		/// <summary>
		/// Gets the execution result of this task instance.
		/// </summary>
		public override object ExecutionValue
		{
			get { return m_executionValue; }
		}
        #endregion

        #region Private

        /// <summary>
        /// Converts the action's outcome to a bool: a normal return is true, including the early
        /// returns when an existing target is skipped; an ApplicationException is false without an
        /// error event; any other exception is false after firing its message.
        /// </summary>
        private bool ExecuteAction()
        {
            // Execute action
            bool bRes = true;
            try
            {
                switch (Action)
                {
                    case ActionTypes.Encrypt:
                        Encrypt();
                        break;

                    case ActionTypes.Decrypt:
                        Decrypt();
                        break;

                    case ActionTypes.CreateSignature:
                        Sign();
                        break;
                    
                    case ActionTypes.VerifySignature:
                        Verify();
                        break;

                    default:
                        throw new Exception(string.Format(Res.Common.UnhandledType_1P, Action));
                }

                m_taskHelper.WriteLog(string.Format(Res.Pgp.LogExecutedAction_1P, Action.ToString()));
            }
            catch (ApplicationException)
            {
                bRes = false;
            }
            catch (Exception ex)
            {
                bRes = false;
                m_taskHelper.FireErrorWithArgs(E_EXEC_ERROR, ex.Message);
            }
            return bRes;
        }

        private void Encrypt()
        {
            // Ring location and target path are resolved first so the overwrite check can run
            // before any stream is opened.
            string publicKeyRingLoc = IsPublicKeyRingVariable ? m_taskHelper.GetVariable(PublicKeyRing) : m_taskHelper.GetConnectionFile(PublicKeyRing);
            string targetLoc = IsTargetVariable ? m_taskHelper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString() : m_taskHelper.GetConnectionFile(Target);
            
            // With OverwriteExisting false and the target file present, the method logs and
            // returns, and ExecuteAction treats the run as successful.
            if (!OverwriteExisting)
            {
                if (File.Exists(targetLoc))
                {
                    m_taskHelper.WriteLog(string.Format(Res.Pgp.LogSkippedFileOverwrite_1P, targetLoc));
                    return;
                }
            }

            Stream sourceStream = null;
            FileInfoStream targetStream = null;

            ArmoredOutputStream armoredOutputStream = null;

            SymmetricKeyAlgorithmTag symmetricKeyAlgorithmTag = ConvertToSymmetricKeyAlgorithmTag(EncryptionAlgorithm);
            // The true argument asks BouncyCastle for an integrity-protected packet, and the new
            // SecureRandom supplies the session key.
            PgpEncryptedDataGenerator edGenerator = new PgpEncryptedDataGenerator(symmetricKeyAlgorithmTag, true, new SecureRandom());

            PgpLiteralDataGenerator ldGenerator = new PgpLiteralDataGenerator();

            // Old-format mode replaces both generators with the constructors that write old-style
            // packet headers.
            if (OldFormat)
            {
                // compatibility if needed
                edGenerator = new PgpEncryptedDataGenerator(symmetricKeyAlgorithmTag, new SecureRandom(), true);
                ldGenerator = new PgpLiteralDataGenerator(true);
            }

            // ZIP compression sits between the encryption layer and the literal data.
            PgpCompressedDataGenerator comData = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);

            try
            {
                sourceStream = m_taskHelper.LoadStream(Source, IsSourceVariable);
                // A null stream from the helper means the source could not be loaded.
                if (sourceStream == null)
                {
                    throw new Exception(Res.Pgp.SourceInvalid);
                }

                // targetLoc is refreshed from the stream actually opened, which the finally block
                // checks before closing it.
                targetStream = m_taskHelper.SetupOutputStream(Target, IsTargetVariable);
                targetLoc = targetStream.FullName;

                Stream writeStream = null;

                // Layers from the file outward: target, optional ASCII armor, encryption,
                // compression, then literal data or copied signed packets. Each layer wraps the
                // previous writeStream, and the finally block closes them innermost first.
                if (OutputASCII)
                {
                    armoredOutputStream = new ArmoredOutputStream(targetStream);
                    armoredOutputStream.SetHeader("Version", task_vers_str);
                    writeStream = armoredOutputStream;
                }
                else
                {
                    writeStream = targetStream;
                }

                // GetDecoderStream accepts both armored and binary key rings.
                using (Stream publicKeyRingStream = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyRingLoc)))
                {
                    PgpPublicKeyRingBundle publicKeyRingBundle = new PgpPublicKeyRingBundle(publicKeyRingStream);
                    // With no Key, only the first public key of the first ring in the bundle
                    // becomes the recipient; the loop breaks after one iteration.
                    if (string.IsNullOrEmpty(Key))
                    {
                        foreach (PgpPublicKeyRing kRing in publicKeyRingBundle.GetKeyRings())
                        {
                            edGenerator.AddMethod(kRing.GetPublicKey());
                            break;
                        }
                    }
                    else
                    {
                        // Each semicolon-separated entry adds one recipient. An empty entry, such
                        // as the trailing one in "1A2B3C4D;", leaves publicKey null and throws
                        // KeyNotFound.
                        string[] keyIds = Key.Split(new char[] { ';' });
                        foreach (string keyId in keyIds)
                        {
                            PgpPublicKey publicKey = null;
                            if (!string.IsNullOrEmpty(keyId))
                            {
                                int i32KeyId = 0;
                                // An entry of up to eight hex digits, such as "1A2B3C4D", is
                                // parsed as the low 32 bits of a key ID and searched by
                                // ReadPublicKey; no "0x" prefix or surrounding spaces are
                                // accepted. A longer entry such as "123456789012" overflows Int32,
                                // fails here and is read as a decimal 64-bit ID. An all-digit
                                // entry of eight or fewer characters is therefore taken as hex.
                                if (Int32.TryParse(keyId, System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.CurrentInfo, out i32KeyId))
                                {
                                    publicKey = ReadPublicKey(publicKeyRingBundle, i32KeyId);
                                }
                                else
                                {
                                    // GetPublicKey does an exact 64-bit lookup; text that is not a
                                    // valid decimal Int64 throws from Convert.ToInt64.
                                    publicKey = publicKeyRingBundle.GetPublicKey(Convert.ToInt64(keyId));
                                }
                            }
                            if (publicKey == null)
                            {
                                throw new Exception(string.Format(Res.Pgp.KeyNotFound_1P, keyId));
                            }
                            edGenerator.AddMethod(publicKey);
                        }
                    }
                }

                m_taskHelper.WriteLog(Res.Pgp.LogIncludedPublicKeys);

                // The encryption layer is opened only after all recipients are added, since Open
                // writes a session-key packet for each method added so far; the buffer makes it
                // write partial-length packets, so the total size need not be known.
                writeStream = edGenerator.Open(writeStream, new byte[BUFFER_SIZE]);
                writeStream = comData.Open(writeStream);

                // digital signature
                if (!IsSourceSigned)
                {
                    // source will not be signed, just encrypted using the public key
                    using (Stream pOut = ldGenerator.Open(writeStream, PgpLiteralData.Binary, GetFileName(sourceStream, targetStream), DateTime.Now, new byte[BUFFER_SIZE]))
                    {
                        // The using block closes the literal packet before the finally block
                        // closes the outer layers.
                        Streams.PipeAll(sourceStream, pOut);
                    }
                }
                else
                {
                    // source will be signed, combine the encryption and the signing
                    PgpObjectFactory objectFactory = new PgpObjectFactory(PgpUtilities.GetDecoderStream(GetSource(sourceStream)));
                    // Walks the already-signed message: a compressed packet replaces the factory
                    // with one over its contents, one-pass signatures and signatures are encoded
                    // unchanged, and the literal data is rewritten with its original file name and
                    // time, so the output carries the existing signature without needing a secret
                    // key.
                    for (PgpObject pgpObject = objectFactory.NextPgpObject(); pgpObject != null; pgpObject = objectFactory.NextPgpObject())
                    {
                        if (pgpObject is PgpCompressedData)
                        {
                            objectFactory = new PgpObjectFactory(((PgpCompressedData)pgpObject).GetDataStream());
                        }
                        else if (pgpObject is PgpOnePassSignatureList)
                        {
                            PgpOnePassSignatureList onePassSignatureList = (PgpOnePassSignatureList)pgpObject;
                            int count = onePassSignatureList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                onePassSignatureList[i].Encode(writeStream);
                            }
                        }
                        else if (pgpObject is PgpLiteralData)
                        {
                            // encrypt the data
                            // copy the the stream as its is, no format conversion
                            PgpLiteralData literalData = (PgpLiteralData)pgpObject;
                            using (Stream outputStream = ldGenerator.Open(writeStream, PgpLiteralData.Binary, literalData.FileName, literalData.ModificationTime, new byte[BUFFER_SIZE]))
                            {
                                Streams.PipeAll(literalData.GetInputStream(), outputStream);
                            }
                        }
                        else if (pgpObject is PgpSignatureList)
                        {
                            // encoding the signature
                            PgpSignatureList pgpSignatureList = (PgpSignatureList)pgpObject;
                            int count = pgpSignatureList.Count;
                            for (int i = 0; i < count; i++)
                            {
                                pgpSignatureList[i].Encode(writeStream);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Closing runs innermost first, literal then compression then encryption then
                // armor, so each layer writes its trailing data into the next before the target is
                // flushed and closed; this also runs when an exception was thrown.
                ldGenerator.Close();
                comData.Close();
                edGenerator.Close();

                if (armoredOutputStream != null)
                    armoredOutputStream.Close();

                Utils.FlushStream(targetStream);

                if (!string.IsNullOrEmpty(targetLoc) && targetStream != null)
                {
                    targetStream.Close();
                }

                if (sourceStream != null)
                {
                    sourceStream.Close();
                }
            }

            // Reached only when encryption did not throw; the source location is resolved again
            // and the file is deleted only if it exists.
            if (RemoveSource)
            {
                string sourceLoc = IsSourceVariable ? m_taskHelper.GetVariable(Source) : m_taskHelper.GetConnectionFile(Source);
                if (File.Exists(sourceLoc))
                {
                    File.Delete(sourceLoc);
                }
            }
        }

        private void Decrypt()
        {
            // Same up-front target resolution and overwrite check as Encrypt.
            string targetLoc = IsTargetVariable ? m_taskHelper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString() : m_taskHelper.GetConnectionFile(Target);
            if (!OverwriteExisting)
            {
                if (File.Exists(targetLoc))
                {
                    m_taskHelper.WriteLog(string.Format(Res.Pgp.LogSkippedFileOverwrite_1P, targetLoc));
                    return;
                }
            }

            PgpSecretKeyRingBundle pgpSec = null;
            // The secret ring is optional here: password-encrypted input needs no ring, and
            // GetSource throws SecretKeyRingInvalid only when it reaches public-key-encrypted data
            // with no ring loaded.
            if (!string.IsNullOrEmpty(SecretKeyRing))
            {
                using (Stream sourceStream = PgpUtilities.GetDecoderStream(File.OpenRead( IsSecretKeyRingVariable ? 
                    m_taskHelper.GetVariable(SecretKeyRing) : m_taskHelper.GetConnectionFile(SecretKeyRing))))
                {
                    pgpSec = new PgpSecretKeyRingBundle(sourceStream);
                }
            }

            // dispose all streams
            foreach (Stream s in m_streams)
            {
                // Sources kept open by a previous call for deferred reading are released before a
                // new one is opened.
                s.Dispose();
            }
            m_streams.Clear();

            Stream sourceSourceStream = null;
            try
            {
                // Open the input stream
                sourceSourceStream = PgpUtilities.GetDecoderStream(GetSource(m_taskHelper.LoadStream(Source, IsSourceVariable)));
                // Recorded in m_streams so it is disposed either by the finally block or by the
                // next Decrypt call.
                m_streams.Add(sourceSourceStream);

                PgpObjectFactory pgpFactory = new PgpObjectFactory(sourceSourceStream);
                PgpObject o = pgpFactory.NextPgpObject();

                // An empty source yields no first object.
                if (o == null)
                {
                    throw new Exception(Res.Pgp.SourceInvalid);
                }

                // The encrypted-data list may follow one leading packet of another kind; any other
                // object in that second position fails the cast with an InvalidCastException.
                PgpEncryptedDataList encryptedDataList = (o is PgpEncryptedDataList) ? (PgpEncryptedDataList)o : (PgpEncryptedDataList)pgpFactory.NextPgpObject();

                // Open the compression stream
                pgpFactory = new PgpObjectFactory(GetSource(encryptedDataList, pgpSec));

                // The stream from GetSource is the decrypted content; a compressed packet inside
                // it is unwrapped once more.
                o = pgpFactory.NextPgpObject();
                if (o is PgpCompressedData)
                {
                    pgpFactory = new PgpObjectFactory(((PgpCompressedData)o).GetDataStream());
                    o = pgpFactory.NextPgpObject();
                    m_taskHelper.WriteLog(Res.Pgp.LogCompressedData);
                }

                PgpOnePassSignature ops = null;
                // A one-pass signature list is consumed whether or not VerifySignature is set;
                // only with it set is a public key looked up and readied.
                if (o is PgpOnePassSignatureList)
                {
                    if (VerifySignature)
                        ops = LoadOnePassSignature((PgpOnePassSignatureList)o);
                    o = pgpFactory.NextPgpObject();
                }

                while (o != null && !(o is PgpLiteralData))
                {
                    // Ignore any other packet
                    o = pgpFactory.NextPgpObject();
                }

                // No literal data after that point means there is nothing to write, so the action
                // fails.
                if (o == null)
                {
                    throw new Exception(Res.Pgp.LiteralDataError);
                }

                // Write any data in the PgpLiteralData packet to the output Stream
                PgpLiteralData literalData = (PgpLiteralData)o;

                // unpack the literal data
                Stream literalDataStream = literalData.GetInputStream();

                // verify the data
                if (VerifySignature)
                    literalDataStream = new VerifyPgpStream(literalDataStream, pgpFactory, ops);

                // The helper gets a callback returning the literal data stream; when the wrapped
                // target is not a FileStream, no copy happens here and the source is kept open.
                FileInfoStream targetStream = m_taskHelper.SetupOutputStream(Target, IsTargetVariable, () => { return literalDataStream; });
                if (targetStream == null)
                {
                    throw new Exception(Res.Pgp.TargetInvalid);
                }

                // For file targets the plaintext is copied, flushed and closed here.
                if (targetStream.Wrapped is FileStream)
                {
                    Streams.PipeAll(literalDataStream, targetStream);

                    // The integrity check below needs the whole plaintext read first, which is
                    // when the modification detection code can be compared; a failed check throws
                    // after the target file has been written and closed.
                    targetStream.Flush();

                    // Close the output stream
                    targetStream.Close();

                    // check the modification detection code of integrity protected data
                    if (m_encryptedData != null && m_encryptedData.IsIntegrityProtected() && !m_encryptedData.Verify())
                    {
                        throw new PgpException("Encrypted data integrity check failed.");
                    }
                    return;
                }

                // the source stays open for deferred reading
                sourceSourceStream = null;
            }
            finally
            {
                // Disposes the source on every path except the deferred one, removing it from
                // m_streams, where it is the last entry added.
                if (sourceSourceStream != null)
                {
                    m_streams.RemoveAt(m_streams.Count - 1);
                    sourceSourceStream.Dispose();
                }
            }
        }
		
        void Sign()
        {
            // Ring location and target path are resolved first so the overwrite check can skip
            // before any key is loaded.
            string secretKeyRingLoc = IsSecretKeyRingVariable ? m_taskHelper.GetVariable(SecretKeyRing) : m_taskHelper.GetConnectionFile(SecretKeyRing);
            string targetLoc = IsTargetVariable ? m_taskHelper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString() : m_taskHelper.GetConnectionFile(Target);

            if (!OverwriteExisting)
            {
                if (File.Exists(targetLoc))
                {
                    m_taskHelper.WriteLog(string.Format(Res.Pgp.LogSkippedFileOverwrite_1P, targetLoc));
                    return;
                }
            }

            PgpSecretKey pgpSecKey = null;

            // Get the secret key
            using (Stream rootStream = PgpUtilities.GetDecoderStream(File.OpenRead(secretKeyRingLoc)))
            {
                PgpSecretKeyRingBundle secretKeyRingBundle = new PgpSecretKeyRingBundle(rootStream);
                // Only the first semicolon-separated entry is used. Splitting an empty Key gives
                // one empty entry, which leaves pgpSecKey null and throws KeyNotFound; Validate
                // reports an empty Key for CreateSignature before this.
                string[] keyIDs = Key.Split(new char[] { ';' });
                if (!string.IsNullOrEmpty(keyIDs[0]))
                {
                    int i32KeyId = 0;
                    // Same hex-then-decimal parsing as Encrypt; a hex entry is matched by
                    // ReadSecretKey against the low 32 bits of each secret key ID.
                    if (Int32.TryParse(keyIDs[0], System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.NumberFormatInfo.CurrentInfo, out i32KeyId))
                    {
                        pgpSecKey = ReadSecretKey(secretKeyRingBundle, i32KeyId);
                    }
                    else
                    {
                        pgpSecKey = secretKeyRingBundle.GetSecretKey(Convert.ToInt64(keyIDs[0]));
                    }
                }

                if (pgpSecKey == null)
                {
                    throw new Exception(string.Format(Res.Pgp.KeyNotFound_1P, keyIDs[0]));
                }
            }

            // get private key 
            PgpPrivateKey pgpPrivKey = pgpSecKey.ExtractPrivateKey(m_password.ToCharArray());
            m_taskHelper.WriteLog(Res.Pgp.LogSecretKeyFound);

            // create a signature generator
            PgpSignatureGenerator sGenerator = new PgpSignatureGenerator(pgpSecKey.PublicKey.Algorithm, HashAlgorithmTag.Sha256);
			// Signs with the key's own public-key algorithm and SHA-256, over the data as a binary
			// document, so bytes are hashed unchanged.
			sGenerator.InitSign(PgpSignature.BinaryDocument, pgpPrivKey);

            Stream sourceStream = null;
            FileInfoStream targetStream = null;

            ArmoredOutputStream armoredOutputStream = null;
            PgpLiteralDataGenerator lGenerator = new PgpLiteralDataGenerator();
            PgpCompressedDataGenerator cGenerator = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);

            try
            {
                // Load the source
                sourceStream = m_taskHelper.LoadStream(Source, IsSourceVariable);
                if (sourceStream == null)
                {
                    throw new Exception(Res.Pgp.SourceInvalid);
                }

                // Setup output stream
                targetStream = m_taskHelper.SetupOutputStream(Target, IsTargetVariable);
                targetLoc = targetStream.FullName;

                // Assign stream to write
                Stream writeStream = null;
                // Same optional armor layer as Encrypt, with the compression layer opened inside
                // it.
                if (OutputASCII)
                {
                    armoredOutputStream = new ArmoredOutputStream(targetStream);
                    armoredOutputStream.SetHeader("Version", task_vers_str);
                    writeStream = armoredOutputStream;
                }
                else
                {
                    writeStream = targetStream;
                }

                // Create compressed stream
                writeStream = cGenerator.Open(writeStream);

                // buffer
                byte[] buffer = new byte[BUFFER_SIZE];

                if (IncludeData)
                {
                    // get the first User ID
                    foreach (string userID in pgpSecKey.PublicKey.GetUserIds())
                    {
                        // The first user ID of the signing key becomes a hashed signer-user-ID
                        // subpacket; a key without user IDs gets none.
                        PgpSignatureSubpacketGenerator subPacketGenerator = new PgpSignatureSubpacketGenerator();
                        subPacketGenerator.AddSignerUserId(false, userID);
                        sGenerator.SetHashedSubpackets(subPacketGenerator.Generate());
                        break;
                    }

                    // encode the signature
                    sGenerator.GenerateOnePassVersion(false).Encode(writeStream);

                    // create the stream
                    using (Stream pOut = lGenerator.Open(writeStream, PgpLiteralData.Binary, GetFileName(sourceStream, targetStream), DateTime.Now, new byte[BUFFER_SIZE]))
                    {
                        // Each block read is written into the literal packet and fed to the
                        // signature, so the signature covers exactly the bytes written.
                        int i32read = 0;
                        while ((i32read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            pOut.Write(buffer, 0, i32read);
                            sGenerator.Update(buffer, 0, i32read);
                        }
                    }
                }
                else
                {
                    // Detached mode only hashes the source; no data packet is written, and the
                    // signature alone goes into the compressed output.
                    int i32read = 0;
                    while ((i32read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        sGenerator.Update(buffer, 0, i32read);
                    }
                }

                // Sign
                sGenerator.Generate().Encode(writeStream);
            }
            finally
            {
                // Closing order mirrors Encrypt: literal, compression, armor, then the target; the
                // signature packet has already been written inside the compression layer.
                lGenerator.Close();
                cGenerator.Close();

                if (armoredOutputStream != null)
                    armoredOutputStream.Close();

                Utils.FlushStream(targetStream);

                if (!string.IsNullOrEmpty(targetLoc) && targetStream != null)
                {
                    targetStream.Close();
                }

                if (sourceStream != null)
                {
                    sourceStream.Close();
                }
            }
        }

        private void Verify()
        {
            // Verify reads the signature from Target and the signed data from Source; for a
            // connection-based Target the file must exist, as ValidateActionProperties checks.
            string publicKeyRingLoc = IsPublicKeyRingVariable ? m_taskHelper.GetVariable(PublicKeyRing) : m_taskHelper.GetConnectionFile(PublicKeyRing);

            PgpSignatureList pgpSignList = null;

            // Get the signature list
            using (Stream sourceStream = PgpUtilities.GetDecoderStream(GetSource(m_taskHelper.LoadStream(Target, IsTargetVariable))))
            {
                PgpObjectFactory factory = new PgpObjectFactory(sourceStream);
                PgpObject pgpObject = factory.NextPgpObject();

                // Packets before the signature list are passed over: compressed data is unwrapped
                // and literal data drained so the factory can read past it. Both a detached
                // signature and a signed message work as Target, since the list follows any data.
                // Running out of packets throws VerifySignatureError.
                while (!(pgpObject is PgpSignatureList))
                {
                    if (pgpObject == null)
                    {
                        throw new Exception(Res.Pgp.VerifySignatureError);
                    }
                    if (pgpObject is PgpCompressedData)
                    {
                        m_taskHelper.WriteLog(Res.Pgp.LogCompressedData);
                        factory = new PgpObjectFactory(((PgpCompressedData)pgpObject).GetDataStream());
                    }
                    else if (pgpObject is PgpLiteralData)
                    {
                        // no need to write target in the verify
                        Streams.Drain(((PgpLiteralData)pgpObject).GetInputStream());
                    }

                    pgpObject = factory.NextPgpObject();
                }

                pgpSignList = (PgpSignatureList)pgpObject;
            }

            PgpSignature pgpSign = null;
            using (Stream rootStream = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyRingLoc)))
            {
                PgpPublicKeyRingBundle publicKeyRingBundle = new PgpPublicKeyRingBundle(rootStream);
                
                // The first signature whose key ID is in the public ring is used and readied with
                // that key; the others are ignored.
                int count = pgpSignList.Count;
                for (int i = 0; i < count; i++)
                {
                    PgpSignature s = pgpSignList[i];

                    // determine the public key based on the Key Id of the Signature. 
                    PgpPublicKey key = publicKeyRingBundle.GetPublicKey(s.KeyId);
                    if (key != null)
                    {
                        pgpSign = s;

                        // init the signature
                        pgpSign.InitVerify(key);

                        break;
                    }
                }
            }

            m_taskHelper.WriteLog(Res.Pgp.LogSignatureFound);

            // Source bytes are fed to the signature in 64 KiB blocks; for a signed-message Target,
            // Source must hold the same bytes as its literal data.
            using (Stream sourceStream = m_taskHelper.LoadStream(Source, IsSourceVariable))
            {
                // buffer
                byte[] buffer = new byte[BUFFER_SIZE];

                // update the signature 
                int i32read = 0;
                while ((i32read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pgpSign.Update(buffer, 0, i32read);
                }
            }

            // Verify
            Variables vars = m_taskHelper.GetVariable(Result, true);
            // The Variables collection obtained for Result is unlocked in finally, so its lock is
            // released even when Verify throws; otherwise the variable receives the true or false
            // outcome.
            try
            {
                bool bValue = pgpSign.Verify();
                vars[Result].Value = bValue;
            }
            finally
            {
                // Release task lock
                vars.Unlock();
            }
        }

        // retrieves encrypted source stream for decryption
        private Stream GetSource(PgpEncryptedDataList encryptedDataList, PgpSecretKeyRingBundle pgpSec)
        {
            Stream sourceStream = null;
            // Cleared first so a failed call cannot leave an earlier run's object for Decrypt's
            // integrity check.
            m_encryptedData = null;
            char[] password = m_password.ToCharArray();
            // Walks the encrypted-data objects in order and uses the first one that opens: a
            // public-key packet whose key is in the secret ring and unlocked by the password, or
            // any password-encrypted packet.
            foreach (PgpEncryptedData encryptedData in encryptedDataList.GetEncryptedDataObjects())
            {
                if (encryptedData is PgpPublicKeyEncryptedData)
                {
                    PgpPublicKeyEncryptedData pgpPublicKeyEncryptedData = (PgpPublicKeyEncryptedData)encryptedData;

                    if (pgpSec == null)
                    {
                        throw new Exception(Res.Pgp.SecretKeyRingInvalid);
                    }

                    // Packets for keys not in the ring are skipped; if none opens,
                    // SecretKeyNotFound is thrown after the loop.
                    PgpSecretKey secretKey = pgpSec.GetSecretKey(pgpPublicKeyEncryptedData.KeyId);
                    if (secretKey == null)
                    {
                        // will throw exception if no key is found
                        continue;
                    }
                    
                    PgpPrivateKey privateKey = null;

                    // try decrypting the key
                    try
                    {
                        // Extraction failures are swallowed so the next packet can be tried.
                        privateKey = secretKey.ExtractPrivateKey(password);
                    }
                    catch
                    {
                        // wrong password.
                    }

                    if (privateKey == null)
                    {
                        // try another key
                        continue;
                    }

                    m_taskHelper.WriteLog(Res.Pgp.LogSecretKeyFound);
                    sourceStream = pgpPublicKeyEncryptedData.GetDataStream(privateKey);
                    m_encryptedData = encryptedData;
                    break;
                }

                // password encrypted data - will automatically get the Key from within
                if (encryptedData is PgpPbeEncryptedData)
                {
                    // The first password-encrypted packet reached is opened with the same password
                    // and ends the search; an exception from GetDataStream propagates.
                    sourceStream = ((PgpPbeEncryptedData)encryptedData).GetDataStream(password);
                    m_encryptedData = encryptedData;
                    break;
                }
            }

            if (sourceStream == null)
            {
                throw new Exception(Res.Pgp.SecretKeyNotFound);
            }
            return sourceStream;
        }

        /// <summary>
        /// A connection-based source must be a file or flat-file connection. A connection-based
        /// target must be an existing file for VerifySignature, where it holds the signature, and a
        /// file to create for the other actions; it is checked only when the source check passed.
        /// </summary>
        bool ValidateActionProperties()
        {
            bool retVal = true;

            // validate connection
            if (!IsSourceVariable)
                retVal = m_taskHelper.ValidateConnection(Source, TaskHelper.CM_FILE, TaskHelper.CM_FLATFILE);

            if (retVal && !IsTargetVariable)
            {
                if (Action == ActionTypes.VerifySignature)
                    retVal = m_taskHelper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.FileExists);
                else
                    retVal = m_taskHelper.ValidateFileUsageType(Target, DTSFileConnectionUsageType.CreateFile);
            }

            return retVal;
        }

        // validate variables
        bool ValidateVariableProperties()
        {
            // Variable-based source and target must hold non-empty values; each failure fires its
            // own error and stops the later checks. The Result variable is required, as a Boolean,
            // only for VerifySignature.
            bool retVal = true;

            if (IsSourceVariable)
            {
                retVal = !string.IsNullOrEmpty(m_taskHelper.GetVariable(Source, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString());
                if (!retVal)
                    m_taskHelper.FireError(Res.Pgp.SourceInvalid);
            }

            if (retVal && IsTargetVariable)
            {
                retVal = !string.IsNullOrEmpty(m_taskHelper.GetVariable(Target, new TypeCode[] { TypeCode.String, TypeCode.Object }).ToString());
                if (!retVal)
                    m_taskHelper.FireError(Res.Pgp.TargetInvalid);
            }

            if (retVal && ValidateRequiresResultVariable())
            {
                retVal = (m_taskHelper.GetVariable(Result, TypeCode.Boolean) != null);
            }

            return retVal;
        }

        // the result variable is required for signature verification
        bool ValidateRequiresResultVariable()
        {
            return (Action == ActionTypes.VerifySignature);
        }

        // returns wrapped stream for operations
        Stream GetSource(Stream s)
        {
            // Null means the helper could not load the input. Non-seekable streams are wrapped in
            // PgpStream; seekable ones are returned as they are.
            if (s == null)
                throw new Exception(Res.Pgp.SourceInvalid);
            
            Stream retVal = s;
            if (!s.CanSeek)
                retVal = new PgpStream(s);

            return retVal;
        }

        /// <summary>
        /// Returns the first one-pass signature whose key ID is found in the public ring, readied
        /// for verification with that key, and throws VerifySignatureError when none matches; the
        /// ring file is opened anew on each call.
        /// </summary>
        private PgpOnePassSignature LoadOnePassSignature(PgpOnePassSignatureList opsList)
        {
            PgpOnePassSignature ops = null;
            using (Stream sourceStream = PgpUtilities.GetDecoderStream(File.OpenRead(IsPublicKeyRingVariable ? m_taskHelper.GetVariable(PublicKeyRing) : m_taskHelper.GetConnectionFile(PublicKeyRing))))
            {
                PgpPublicKeyRingBundle pgpPubRings = new PgpPublicKeyRingBundle(sourceStream);
                PgpPublicKey sourcePublicKey = null;
                for (int i = 0, count = opsList.Count; i < count; i++)
                {
                    ops = opsList[i];

                    // retrieve source public key
                    sourcePublicKey = pgpPubRings.GetPublicKey(ops.KeyId);
                    if (sourcePublicKey != null)
                    {
                        break;
                    }
                }
                if (sourcePublicKey == null)
                {
                    throw new Exception(Res.Pgp.VerifySignatureError);
                }

                // init the verify
                ops.InitVerify(sourcePublicKey);
            }
            return ops;
        }

        /// <summary>
        /// Matches on the low 32 bits of each key ID, so keyId 0x1A2B3C4D matches a key whose
        /// 64-bit ID ends in 1A2B3C4D. An encryption-capable match is returned; a match that cannot
        /// encrypt makes the next encryption-capable key later in the same ring the result.
        /// parsedKey resets for each ring, and null means no match.
        /// </summary>
        PgpPublicKey ReadPublicKey(PgpPublicKeyRingBundle pgpPub, int keyId)
        {
            foreach (PgpPublicKeyRing kRing in pgpPub.GetKeyRings())
            {
                bool parsedKey = false;
                foreach (PgpPublicKey k in kRing.GetPublicKeys())
                {
                    // Masking keeps the low 32 bits and the cast reads them as a signed int,
                    // matching how the hex parse maps values above 7FFFFFFF to negatives, so
                    // "FFFFFFFF" gives -1 on both sides.
                    if (keyId == (int)(k.KeyId & 0xFFFFFFFF))
                    {
                        if (k.IsEncryptionKey)
                            return k;
                        else
                            parsedKey = true;
                    }
                    else if(parsedKey && k.IsEncryptionKey)
                    {
                        return k;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same low-32-bit match as ReadPublicKey, but returns the first matching secret key
        /// without checking what it can be used for.
        /// </summary>
        PgpSecretKey ReadSecretKey(PgpSecretKeyRingBundle pgpSec, int keyId)
        {
            foreach (PgpSecretKeyRing kRing in pgpSec.GetKeyRings())
            {
                foreach (PgpSecretKey k in kRing.GetSecretKeys())
                {
                    if (keyId == (int)(k.KeyId & 0xFFFFFFFF))
                    {
                        return k;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the name stored in the literal-data packet: the source file's name with extension
        /// when the source is a FileStream, otherwise the target file's name without its last
        /// extension (a target of out\report.csv.pgp gives report.csv), otherwise
        /// PgpLiteralData.Console.
        /// </summary>
        string GetFileName(Stream sourceStream, Stream targetStream)
        {
            string fileName = PgpLiteralData.Console;
            if (sourceStream is FileStream)
            {
                fileName = Path.GetFileName(((FileStream)sourceStream).Name);
            }
            else
            {
                if (targetStream is FileStream)
                {
                    fileName = Path.GetFileNameWithoutExtension(((FileStream)targetStream).Name);
                }
            }
            return fileName;
        }
        #endregion

        /// <summary>
        /// Action types.
        /// </summary>
        public enum ActionTypes
        {
            /// <summary>
            /// Each switch on Action in this class handles these four members and throws from its
            /// default branch for any other value.
            /// </summary>
            Encrypt,
            Decrypt,
            CreateSignature,
            VerifySignature,
            // keys picked several at once in the keys editor (no task action runs it)
            Export,
        }
    }
}

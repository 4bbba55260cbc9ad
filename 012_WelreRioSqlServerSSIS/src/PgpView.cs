/*
 * Provides the property-grid editor for an SSIS task that encrypts, decrypts, signs or verifies
 * files using OpenPGP key rings read through BouncyCastle. OnInitialize wraps the TaskHost in a
 * PgpNode, copies the task's saved settings into it with LoadProps, and hands the node to the
 * grid. The user edits the node, OnValidate checks the settings each action needs, and OnCommit
 * copies them back with StoreProps. PgpNode shows a different set of properties for each action
 * through ICustomTypeDescriptor, and several properties share one backing field, so one stored
 * value can be edited as a file connection, a variable or a signature. Key choices are read from
 * the selected ring, cached in m_keys, and the cache is cleared whenever the ring or the action
 * changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using WelreRio.SqlServer.SSIS.Attributes;
using Org.BouncyCastle.Bcpg.OpenPgp;
using System.Drawing.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://docs.vendor.example/ssis/openpgp-task")]
    internal class PgpView : UserControl, IDisposable, IDTSTaskUIView
    {
        /// <summary>
        /// The grid's selected object is the node, so edits change only the node's fields. The task
        /// itself is not touched until OnCommit.
        /// </summary>
        private BasePropertyGrid propertyGridGeneral;
        /// <summary>
        /// Null until OnInitialize runs.
        /// </summary>
        private PgpNode m_pgpNode;
        private IContainer components;

        internal PgpView()
        {
            InitializeComponent();
        }

        ~PgpView()
        {
            base.Dispose();
        }

        #region IDisposable Members

        /// <summary>
        /// This explicit implementation re-implements IDisposable, so a Dispose call made through
        /// the interface runs here: the component is disposed first, then the node.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
            m_pgpNode.Dispose();
        }

        #endregion

        #region IDTSTaskUIView Members

        /// <summary>
        /// Writes every node value into the PgpTask through the TaskHost the node captured during
        /// OnInitialize.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            m_pgpNode.StoreProps();
        }

        /// <summary>
        /// Requires a TaskHost whose inner object is a PgpTask, plus the connections object, which
        /// the node casts to IDtsConnectionService.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // A taskHost of any other type throws InvalidCastException here, before the PgpTask
            // check.
            TaskHost taskHostObj = (TaskHost)taskHost;
            if (!(taskHostObj.InnerObject is PgpTask))
            {
                throw new ArgumentException(Res.Pgp.MustInitializeToTask, "taskHost");
            }

            // LoadProps must run before the grid receives the node, so the first display shows the
            // saved task rather than empty fields.
            m_pgpNode = new PgpNode(taskHostObj, connections);
            m_pgpNode.LoadProps();
            propertyGridGeneral.LocalizableSelectedObject = m_pgpNode;
        }

        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which sets bViewIsValid to
        /// false and reason to a message from Res.Pgp. When every check passes, both ref arguments
        /// keep the caller's values.
        /// </summary>
        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            PgpTask.ActionTypes action = m_pgpNode.GetAction();
            // Encrypt reads recipients from the public ring, and VerifySignature checks against
            // it, so both need a public ring.
            if (action == PgpTask.ActionTypes.Encrypt || action == PgpTask.ActionTypes.VerifySignature)
            {
                if (string.IsNullOrEmpty(m_pgpNode.PublicKeyRing))
                {
                    bViewIsValid = false;
                    reason = Res.Pgp.PublicKeyRingInvalid;
                    return;
                }
            }
            if (action == PgpTask.ActionTypes.Sign)
            {
                if (string.IsNullOrEmpty(m_pgpNode.SecretKeyRing))
                {
                    bViewIsValid = false;
                    reason = Res.Pgp.SecretKeyRingInvalid;
                    return;
                }
            }

            // DecryptAndVerify needs a public ring only when VerifySignature is on; that ring is
            // the one edited as SignaturePublicKeyRing.
            if (action == PgpTask.ActionTypes.DecryptAndVerify && m_pgpNode.VerifySignature)
            {
                if (string.IsNullOrEmpty(m_pgpNode.PublicKeyRing))
                {
                    bViewIsValid = false;
                    reason = Res.Pgp.PublicKeyRingInvalid;
                    return;
                }
            }

            // Encrypt and Sign are the only actions with a Key row, and that row holds the chosen
            // key display names.
            if (action == PgpTask.ActionTypes.Encrypt || action == PgpTask.ActionTypes.Sign)
            {
                if (string.IsNullOrEmpty(m_pgpNode.Key))
                {
                    bViewIsValid = false;
                    reason = Res.Pgp.KeyInvalid;
                    return;
                }
            }

            // DecryptAndVerify and Sign both unlock a secret key, so both need a password.
            if (action == PgpTask.ActionTypes.DecryptAndVerify || action == PgpTask.ActionTypes.Sign)
            {
                if (string.IsNullOrEmpty(m_pgpNode.Password))
                {
                    bViewIsValid = false;
                    reason = Res.Pgp.PasswordInvalid;
                    return;
                }
            }

            if (string.IsNullOrEmpty(m_pgpNode.Source))
            {
                bViewIsValid = false;
                reason = Res.Pgp.SourceInvalid;
                return;
            }

            // Target shares m_target with Signature and both variable forms, so this check also
            // covers the signature path for Sign and VerifySignature.
            if (string.IsNullOrEmpty(m_pgpNode.Target))
            {
                bViewIsValid = false;
                reason = Res.Pgp.TargetInvalid;
                return;
            }

            // ResultVariable starts as an empty string, so a VerifySignature task fails here until
            // a variable is chosen.
            if (action == PgpTask.ActionTypes.VerifySignature)
            {
                if (string.IsNullOrEmpty(m_pgpNode.ResultVariable))
                {
                    bViewIsValid = false;
                    reason = Res.Pgp.ResultInvalid;
                    return;
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from a finalizer, and
        /// then lets the base control release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid fills the control, sorts by category and hides the commands
        /// pane. It starts with no selected object until OnInitialize supplies the node.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.propertyGridGeneral = new BasePropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGridGeneral
            // 
            this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
            this.propertyGridGeneral.Dock = DockStyle.Fill;
            this.propertyGridGeneral.LocalizableSelectedObject = null;
            this.propertyGridGeneral.Location = new Point(0, 0);
            this.propertyGridGeneral.Name = "propertyGridGeneral";
            this.propertyGridGeneral.PropertySort = PropertySort.Categorized;
            this.propertyGridGeneral.Size = new Size(357, 376);
            this.propertyGridGeneral.TabIndex = 0;
            this.propertyGridGeneral.ToolbarVisible = true;
            // 
            // PgpView
            // 
            this.Controls.Add(this.propertyGridGeneral);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PgpView";
            this.Size = new Size(357, 376);
            this.ResumeLayout(false);
        }

        #endregion

        #region OpenPGP node

        /// <summary>
        /// Localized action labels. An entry's position must equal the integer value of the
        /// matching PgpTask.ActionTypes member, because LoadProps indexes this array with the enum
        /// and GetAction casts the found index back to it.
        /// </summary>
        private static string[] ActionTypesString = new string[]
        {
            Res.Pgp.ActionEncryptFile,
            Res.Pgp.ActionDecryptFile,
            Res.Pgp.ActionCreateSignature,
            Res.Pgp.ActionVerifySignature,
        };

        /// <summary>
        /// Editable mirror of PgpTask's settings, used by the grid. Setters marked
        /// RefreshProperties.All make the grid query GetProperties again, so rows appear or
        /// disappear as the action and the variable flags change. Several setters also clear values
        /// that no longer match the new setting.
        /// </summary>
        [SortPropertiesAttribute(new string[] {
            "Name",
            "Description",
            "Action",
            "IsPublicKeyRingVariable",
            "PublicKeyRing",
            "PublicKeyRingVariable",
            "IsSecretKeyRingVariable",
            "SecretKeyRing",
            "SecretKeyRingVariable",
            "Key",
            "Password",
            "OutputASCII",
            "IncludeData",
            "OldFormat",
            "IsSourceVariable",
            "Source",
            "SourceVariable",
            "RemoveSource",
            "IsSourceSigned",
            "IsTargetVariable",
            "Target",
            "TargetVariable",
            "IsSignatureVariable",
            "Signature",
            "SignatureVariable",
            "OverwriteExisting",
            "ResultVariable",
            "VerifySignature",
            "IsSignaturePublicKeyRingVariable",
            "SignaturePublicKeyRing",
            "SignaturePublicKeyRingVariable",
        })]
        internal class PgpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            #region Properties

            #region Common Properties

            private string m_name;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return m_name; }
                set { m_name = value; }
            }

            private string m_description;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
            public string Description
            {
                get { return m_description; }
                set { m_description = value; }
            }

            #endregion

            #region Action Properties

            // Holds the localized label, not the enum; GetAction turns it back into ActionTypes.
            private string m_action;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "ActionDescription")]
            [TypeConverter(typeof(ListConverter))]
            [ListAttribute("GetActionTypes")]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string Action
            {
                get { return m_action; }
                set
                {
                    // Runs only on a real change, so assigning the same label leaves the settings
                    // alone. The clears go through the property setters, so their own resets run
                    // as well; the Is*Variable flags and boolean options are left unchanged.
                    if (m_action != value)
                    {
                        m_action = value;
                        // kill some settings on action change
                        PublicKeyRing = string.Empty;
                        SecretKeyRing = string.Empty;
                        Password = string.Empty;
                        Key = string.Empty;
                        m_keys = null;
                        Source = string.Empty;
                        Target = string.Empty;
                    }
                }
            }

            #endregion

            #region Public Key Ring

            // Chooses whether the ring value names a file connection or a variable. Both kinds are
            // stored in m_publicKeyRing, so toggling the flag clears the value, because a
            // connection name is not a valid variable name.
            private bool m_isPublicKeyRingVariable;
            [NonEssential()]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsPublicKeyRingDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsPublicKeyRingVariable
            {
                get { return m_isPublicKeyRingVariable; }
                set
                {
                    if (m_isPublicKeyRingVariable != value)
                    {
                        m_isPublicKeyRingVariable = value;
                        PublicKeyRing = string.Empty;
                    }
                }
            }

            // One field serves PublicKeyRing, PublicKeyRingVariable, SignaturePublicKeyRing and
            // SignaturePublicKeyRingVariable. GetProperties shows only the form that fits the flag
            // and the action.
            private string m_publicKeyRing;
            [Connection("FileConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "PublicKeyRingDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string PublicKeyRing
            {
                get { return m_publicKeyRing; }
                set
                {
                    if (m_publicKeyRing != value)
                    {
                        m_publicKeyRing = value;
                        PgpTask.ActionTypes action = GetAction();
                        // Under Encrypt the key list comes from this ring, so changing the ring
                        // discards the chosen keys and the cache; the next GetKeys call reads the
                        // new ring.
                        if (action == PgpTask.ActionTypes.Encrypt)
                        {
                            Key = string.Empty;
                            m_keys = null;
                        }
                    }
                }
            }

            // Alias of PublicKeyRing with variable-picker attributes; writes go through that
            // setter and trigger its resets.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "PublicKeyRingVarDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string PublicKeyRingVariable
            {
                get { return PublicKeyRing; }
                set { PublicKeyRing = value; }
            }

            private bool m_outputASCII;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "OutputASCIIDescription")]
            public bool OutputASCII
            {
                get { return m_outputASCII; }
                set { m_outputASCII = value; }
            }

            #endregion

            #region Secret Key Ring

            // Same as IsPublicKeyRingVariable, but for the secret ring: toggling it clears
            // SecretKeyRing.
            private bool m_isSecretKeyRingVariable;
            [NonEssential()]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsSecretKeyRingDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSecretKeyRingVariable
            {
                get { return m_isSecretKeyRingVariable; }
                set
                {
                    if (m_isSecretKeyRingVariable != value)
                    {
                        m_isSecretKeyRingVariable = value;
                        SecretKeyRing = string.Empty;
                    }
                }
            }

            private string m_secretKeyRing;
            [Connection("FileConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "SecretKeyRingDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string SecretKeyRing
            {
                get { return m_secretKeyRing; }
                set
                {
                    if (m_secretKeyRing != value)
                    {
                        m_secretKeyRing = value;
                        PgpTask.ActionTypes action = GetAction();
                        // Under Sign the key list comes from the secret ring, so changing the ring
                        // discards the chosen keys and the cache.
                        if (action == PgpTask.ActionTypes.Sign)
                        {
                            Key = string.Empty;
                            m_keys = null;
                        }
                    }
                }
            }

            // Alias of SecretKeyRing, shown when IsSecretKeyRingVariable is true.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "SecretKeyRingVarDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string SecretKeyRingVariable
            {
                get { return SecretKeyRing; }
                set { SecretKeyRing = value; }
            }

            #endregion

            #region Key

            // While being edited, holds display names such as "name (5678EF90)" separated by '\n'.
            // StoreProps turns these into ';'-separated key IDs for the task.
            private string m_key;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "KeyDescription")]
            [Editor(typeof(KeysEditor), typeof(UITypeEditor))]
            public string Key
            {
                get { return m_key; }
                set { m_key = value; }
            }

            #endregion

            #region Password

            // PasswordPropertyText(true) makes the grid mask the value it displays.
            private string m_password;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "PasswordDescription")]
            [PasswordPropertyText(true)]
            public string Password
            {
                get { return m_password; }
                set { m_password = value; }
            }

            #endregion

            #region Encrypt Options

            private bool m_includeData;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IncludeDataDescription")]
            public bool IncludeData
            {
                get { return m_includeData; }
                set { m_includeData = value; }
            }

            private bool m_oldFormat;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "OldFormatDescription")]
            public bool OldFormat
            {
                get { return m_oldFormat; }
                set { m_oldFormat = value; }
            }

            #endregion

            #region Verify Options

            // Starts empty rather than null, so OnValidate's check fails until a variable is
            // picked.
            private string m_result = string.Empty;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "ResultVariableDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            public string ResultVariable
            {
                get { return m_result; }
                set { m_result = value; }
            }

            #endregion

            #region Source

            // Toggling clears Source, because a connection name and a variable name share
            // m_source.
            private bool m_isSourceVariable;
            [NonEssential()]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsSourceDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSourceVariable
            {
                get { return m_isSourceVariable; }
                set
                {
                    if (m_isSourceVariable != value)
                    {
                        m_isSourceVariable = value;
                        Source = string.Empty;
                    }
                }
            }

            private string m_source;
            [Connection("FileConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "SourceDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Source
            {
                get { return m_source; }
                set { m_source = value; }
            }

            // Reads and writes m_source directly, so it is the same value as Source and skips any
            // setter logic.
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "SourceVarDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            public string SourceVariable
            {
                get { return m_source; }
                set { m_source = value; }
            }

            private bool m_removeSource;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "RemoveFileDescription")]
            public bool RemoveSource
            {
                get { return m_removeSource; }
                set { m_removeSource = value; }
            }

            private bool m_isSourceSigned;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SourceCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsSourceSignedDescription")]
            public bool IsSourceSigned
            {
                get { return m_isSourceSigned; }
                set { m_isSourceSigned = value; }
            }

            #endregion

            #region Target

            private bool m_isTargetVariable;
            [NonEssential()]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsTargetDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsTargetVariable
            {
                get { return m_isTargetVariable; }
                set
                {
                    if (m_isTargetVariable != value)
                    {
                        m_isTargetVariable = value;
                        Target = string.Empty;
                    }
                }
            }

            // Shared by Target, TargetVariable, Signature and SignatureVariable. Sign and
            // VerifySignature show this value as the signature, and the other actions show it as
            // the target.
            private string m_target = string.Empty;
            [Connection("FileConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "TargetDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Target
            {
                get { return m_target; }
                set { m_target = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "TargetVarDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            public string TargetVariable
            {
                get { return m_target; }
                set { m_target = value; }
            }

            #endregion

            #region Signature

            // Backed by m_isTargetVariable, so it is the same flag as IsTargetVariable. Toggling
            // it clears the shared target/signature value.
            [NonEssential()]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsSignatureDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSignatureVariable
            {
                get { return m_isTargetVariable; }
                set
                {
                    if (m_isTargetVariable != value)
                    {
                        m_isTargetVariable = value;
                        Target = string.Empty;
                    }
                }
            }

            // Same storage as Target, shown under a signature label for Sign and VerifySignature.
            [Connection("FileConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "SignatureDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Signature
            {
                get { return m_target; }
                set { m_target = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "SignatureVarDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            public string SignatureVariable
            {
                get { return m_target; }
                set { m_target = value; }
            }

            private bool m_overwriteExisting;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "OverwriteDescription")]
            public bool OverwriteExisting
            {
                get { return m_overwriteExisting; }
                set { m_overwriteExisting = value; }
            }

            #endregion

            #region Detached signature

            // RefreshProperties.All lets the grid add or remove the signature ring rows in
            // DecryptAndVerify when this flag changes.
            private bool m_verifySignature;
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SignatureCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "VerifySignatureDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool VerifySignature
            {
                get { return m_verifySignature; }
                set { m_verifySignature = value; }
            }

            // Alias of IsPublicKeyRingVariable, shown in the signature category for
            // DecryptAndVerify; toggling it clears the shared public ring.
            [NonEssential]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SignatureCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "IsPublicKeyRingDescription")]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsSignaturePublicKeyRingVariable
            {
                get { return IsPublicKeyRingVariable; }
                set { IsPublicKeyRingVariable = value; }
            }

            // Alias of PublicKeyRing; setting it also goes through that setter's Encrypt-only
            // reset.
            [Connection("FileConnectionType")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SignatureCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "PublicKeyRingDescription")]
            [TypeConverter(typeof(ConnectionEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string SignaturePublicKeyRing
            {
                get { return PublicKeyRing; }
                set { PublicKeyRing = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.Pgp), "SignatureCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.Pgp), "PublicKeyRingVarDescription")]
            [Variable()]
            [TypeConverter(typeof(VariableEditor))]
            [RefreshProperties(RefreshProperties.All)]
            public string SignaturePublicKeyRingVariable
            {
                get { return SignaturePublicKeyRing; }
                set { SignaturePublicKeyRing = value; }
            }

            #endregion

            // Hidden from the grid. Its name matches the string given to each Connection attribute
            // on the ring, source, target and signature properties, and it lists the FILE and
            // FLATFILE connection kinds.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new string[] { "FILE", "FLATFILE" }; }
            }

            // Named by the ListAttribute on Action, and returns the localized labels in enum
            // order.
            public object[] GetActionTypes()
            {
                return ActionTypesString;
            }

            [Browsable(false)]
            public TaskHost Host
            {
                get { return m_taskHost; }
            }

            #endregion

            #region Members

            private TaskHost m_taskHost;
            private IDtsConnectionService m_connService;
            private IDtsVariableService m_varService;

            // Maps display name to key ID for the current ring. Null means not loaded yet, or
            // cleared by a ring or action change, or by a failed read.
            private DualHashtable m_keys;

            #endregion

            // The connections object must be an IDtsConnectionService: null throws
            // ArgumentNullException, and any other type fails the cast. The variable service comes
            // from the task host's site and is checked the same way.
            public PgpNode(TaskHost taskHost, object connections)
            {
                m_taskHost = taskHost;

                IDtsConnectionService connService = (IDtsConnectionService)connections;
                if (connService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
                }
                m_connService = connService;

                m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                {
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, "IDtsVariableService"));
                }
            }

            ~PgpNode()
            {
                Dispose();
            }

            #region Load/Store

            // Order matters here: Action is set first because its setter clears the rings, key,
            // password, source and target. Each Is*Variable flag is set before its value, because
            // toggling a flag clears that value. Key is loaded after both rings, so the lookup
            // uses the ring just loaded.
            public void LoadProps()
            {
                Name = ((DtsContainer)m_taskHost).Name;
                Description = ((DtsContainer)m_taskHost).Description;

                PgpTask task = (PgpTask)m_taskHost.InnerObject;
                // Uses the enum's integer value as the array index; see ActionTypesString.
                Action = ActionTypesString[(int)task.Action];

                IsPublicKeyRingVariable = task.IsPublicKeyRingVariable;
                PublicKeyRing = task.PublicKeyRing;
                IsSecretKeyRingVariable = task.IsSecretKeyRingVariable;
                SecretKeyRing = task.SecretKeyRing;
                // Turns the task's ';'-separated key IDs into '\n'-separated display names. IDs
                // not found in the current ring are dropped, and actions without keys yield an
                // empty string.
                Key = _GetKeys(task.Key.Split(new char[] { ';' }), true);
                OutputASCII = task.OutputASCII;
                // Read from the task's m_password field, and written back through its Password
                // property in StoreProps.
                Password = task.m_password;
                ResultVariable = task.Result;

                IncludeData = task.IncludeData;
                OldFormat = task.OldFormat;

                VerifySignature = task.VerifySignature;

                IsSourceVariable = task.IsSourceVariable;
                Source = task.Source;
                RemoveSource = task.RemoveSource;
                IsSourceSigned = task.IsSourceSigned;

                IsTargetVariable = task.IsTargetVariable;
                Target = task.Target;
                OverwriteExisting = task.OverwriteExisting;
            }

            // Writes the task host's name and description, then every task setting, in the same
            // grouping LoadProps reads them.
            public void StoreProps()
            {
                ((DtsContainer)m_taskHost).Name = Name;
                ((DtsContainer)m_taskHost).Description = Description;

                PgpTask task = (PgpTask)m_taskHost.InnerObject;
                task.Action = GetAction();

                task.IsPublicKeyRingVariable = IsPublicKeyRingVariable;
                task.PublicKeyRing = PublicKeyRing;
                task.IsSecretKeyRingVariable = IsSecretKeyRingVariable;
                task.SecretKeyRing = SecretKeyRing;
                // This reverses the load mapping: '\n'-separated display names become
                // ';'-separated key IDs. Names no longer in the ring are silently dropped.
                // For Encrypt and Sign the stored IDs are kept when the key ring cannot be read.
                bool usesKeys = task.Action == PgpTask.ActionTypes.Encrypt || task.Action == PgpTask.ActionTypes.Sign;
                if (usesKeys)
                {
                    // Fills m_keys from the selected ring without showing an error; m_keys is left
                    // null if reading fails.
                    GetKeys(false);
                }
                if (!usesKeys || m_keys != null)
                {
                    // For Decrypt or Verify, GetKeys reaches its default case and fails, leaving
                    // an empty table, so task.Key is stored as an empty string.
                    task.Key = _GetKeys(Key.Split(new char[] { '\n' }), false);
                }
                task.OutputASCII = OutputASCII;
                task.Password = Password;
                task.Result = ResultVariable;

                task.IncludeData = IncludeData;
                task.OldFormat = OldFormat;

                task.VerifySignature = VerifySignature;

                task.IsSourceVariable = IsSourceVariable;
                task.Source = Source;
                task.RemoveSource = RemoveSource;
                task.IsSourceSigned = IsSourceSigned;

                task.IsTargetVariable = IsTargetVariable;
                task.Target = Target;
                task.OverwriteExisting = OverwriteExisting;
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region ICustomTypeDescriptor Members

            // These pass-through members call TypeDescriptor with noCustomTypeDesc set to true,
            // which reads the class's own metadata instead of calling back into this descriptor.
            public AttributeCollection GetAttributes()
            {
                return TypeDescriptor.GetAttributes(this, true);
            }

            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this, true);
            }

            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            public object GetEditor(Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            // Builds the visible rows by hand in a fixed order: Name, Description, Action,
            // IsSourceVariable and one source row, then the rows for the current action. For
            // example, Encrypt gives 5 plus 10 = 15 rows, Sign gives 14, VerifySignature gives 10,
            // and DecryptAndVerify gives 12, or 14 with VerifySignature on.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection c = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList ar = new ArrayList();
                ar.Add(c.Find("Name", false));
                ar.Add(c.Find("Description", false));
                ar.Add(c.Find("Action", false));
                ar.Add(c.Find("IsSourceVariable", false));
                // Only one of the two views of m_source appears, chosen by the flag, so the grid
                // never shows both for the same value.
                ar.Add(IsSourceVariable ? c.Find("SourceVariable", false) : c.Find("Source", false));

                PgpTask.ActionTypes action = GetAction();
                switch (action)
                {
                    case PgpTask.ActionTypes.Encrypt:
                        ar.Add(c.Find("OutputASCII", false));
                        ar.Add(c.Find("OldFormat", false));
                        ar.Add(c.Find("IsPublicKeyRingVariable", false));
                        ar.Add(IsPublicKeyRingVariable ? c.Find("PublicKeyRingVariable", false) : c.Find("PublicKeyRing", false));
                        ar.Add(c.Find("Key", false));
                        ar.Add(c.Find("RemoveSource", false));
                        ar.Add(c.Find("IsSourceSigned", false));
                        ar.Add(c.Find("OverwriteExisting", false));
                        ar.Add(c.Find("IsTargetVariable", false));
                        ar.Add(IsTargetVariable ? c.Find("TargetVariable", false) : c.Find("Target", false));
                        break;

                    case PgpTask.ActionTypes.DecryptAndVerify:
                        ar.Add(c.Find("IsSecretKeyRingVariable", false));
                        ar.Add(IsSecretKeyRingVariable ? c.Find("SecretKeyRingVariable", false) : c.Find("SecretKeyRing", false));
                        ar.Add(c.Find("Password", false));
                        ar.Add(c.Find("OverwriteExisting", false));
                        ar.Add(c.Find("IsTargetVariable", false));
                        ar.Add(IsTargetVariable ? c.Find("TargetVariable", false) : c.Find("Target", false));
                        ar.Add(c.Find("VerifySignature", false));
                        // The signature public ring rows appear only when VerifySignature is on;
                        // the RefreshProperties on that flag makes the grid rebuild this list.
                        if (VerifySignature)
                        {
                            ar.Add(c.Find("IsSignaturePublicKeyRingVariable", false));
                            ar.Add(IsSignaturePublicKeyRingVariable ? c.Find("SignaturePublicKeyRingVariable", false) : c.Find("SignaturePublicKeyRing", false));
                        }
                        break;

                    case PgpTask.ActionTypes.Sign:
                        ar.Add(c.Find("OutputASCII", false));
                        ar.Add(c.Find("IsSecretKeyRingVariable", false));
                        ar.Add(IsSecretKeyRingVariable ? c.Find("SecretKeyRingVariable", false) : c.Find("SecretKeyRing", false));
                        ar.Add(c.Find("Key", false));
                        ar.Add(c.Find("Password", false));
                        ar.Add(c.Find("IncludeData", false));
                        ar.Add(c.Find("OverwriteExisting", false));
                        ar.Add(c.Find("IsSignatureVariable", false));
                        ar.Add(IsSignatureVariable ? c.Find("SignatureVariable", false) : c.Find("Signature", false));
                        break;

                    case PgpTask.ActionTypes.VerifySignature:
                        ar.Add(c.Find("IsPublicKeyRingVariable", false));
                        ar.Add(IsPublicKeyRingVariable ? c.Find("PublicKeyRingVariable", false) : c.Find("PublicKeyRing", false));
                        ar.Add(c.Find("ResultVariable", false));
                        ar.Add(c.Find("IsSignatureVariable", false));
                        ar.Add(IsSignatureVariable ? c.Find("SignatureVariable", false) : c.Find("Signature", false));
                        break;

                    // Reached when GetAction returns -1, which happens when Action matches no
                    // label.
                    default:
                        throw new ApplicationException("Unhandled action type.");
                }

                // The typed ToArray is needed because PropertyDescriptorCollection takes a
                // PropertyDescriptor array, not an ArrayList.
                PropertyDescriptor[] props = (PropertyDescriptor[])ar.ToArray(typeof(PropertyDescriptor));
                return new PropertyDescriptorCollection(props);
            }

            // An empty attribute array means no filter, so the full action-specific list is
            // returned.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[0]);
            }

            // Every descriptor returned by GetProperties belongs to this node.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            #endregion

            public PgpTask.ActionTypes GetAction()
            {
                // Compares Action with each label by string value; a missing or unknown label
                // gives index -1, which matches no ActionTypes case in this class.
                int index = Array.FindIndex(ActionTypesString, item => item == Action);
                return (PgpTask.ActionTypes)index;
            }

            #region Keys

            // Returns the cached table's OrderedList as an array, reading the ring and showing any
            // error first if nothing is cached.
            public object[] GetKeys()
            {
                object[] keys = new object[0];
                DualHashtable ht = GetKeys(true);
                if (ht != null)
                {
                    keys = ht.OrderedList.ToArray();
                }
                return keys;
            }

            // Results are cached in m_keys until a ring change or an action change resets it to
            // null. A failed read returns an empty or partial list without caching it. The error
            // is shown only when bShowMessage is true.
            public DualHashtable GetKeys(bool bShowMessage)
            {
                if (m_keys != null)
                {
                    return m_keys;
                }
                // The table is created before the read, so a failure partway through still has a
                // partial table to return.
                m_keys = new DualHashtable();

                string error = null;
                using (WaitCursor cursor = new WaitCursor())
                using (TaskHelper helper = new TaskHelper(Res.Pgp.Task))
                {
                    try
                    {
                        // The helper resolves connection and variable names against the package's
                        // current connections and variables, so the rings read are those selected
                        // in the grid.
                        helper.Init(m_connService.GetConnections(), Host.VariableDispenser, new EventSink(null), new LogSink(null));
                        
                        PgpTask.ActionTypes action = GetAction();

                        switch (action)
                        {
                            case PgpTask.ActionTypes.Encrypt:
                                {
                                    // The ring value is treated as a variable name or a connection
                                    // name, depending on its flag. A null path turns into the
                                    // invalid-ring error message.
                                    string publicKeyRingPath = IsPublicKeyRingVariable ? helper.GetVariable(PublicKeyRing) : helper.GetConnectionFile(PublicKeyRing);
                                    if (publicKeyRingPath == null)
                                    {
                                        throw new ApplicationException(Res.Pgp.PublicKeyRingInvalid);
                                    }

                                    // PgpUtilities.GetDecoderStream accepts both ASCII-armored and
                                    // binary key ring files.
                                    using (Stream keyIn = PgpUtilities.GetDecoderStream(File.OpenRead(publicKeyRingPath)))
                                    {
                                        PgpPublicKeyRingBundle bundle = new PgpPublicKeyRingBundle(keyIn);
                                        foreach (PgpPublicKeyRing ring in bundle.GetKeyRings())
                                        {
                                            // Reset for each ring, so a name from one ring never
                                            // labels a key from another.
                                            string userName = string.Empty;

                                            foreach (PgpPublicKey key in ring.GetPublicKeys())
                                            {
                                                // Keeps the low 32 bits of the 64-bit key ID as
                                                // uppercase hex. For example, 0x1234ABCD5678EF90
                                                // becomes "5678EF90".
                                                string keyId = (((long)key.KeyId) & 0xffffffffL).ToString("X");
                                                // The master key's first user ID and its own short
                                                // ID form the label. An encryption subkey found
                                                // later is listed under that label but stores the
                                                // subkey's ID as the value.
                                                if (key.IsMasterKey)
                                                {
                                                    foreach (string name in key.GetUserIds())
                                                    {
                                                        userName = string.Format("{0} ({1})", name, keyId);
                                                        break;
                                                    }
                                                }
                                                // Only the first encryption-capable key in each ring
                                                // is listed. If it comes before any master key, its
                                                // label is the empty string.
                                                if (key.IsEncryptionKey)
                                                {
                                                    m_keys[userName] = keyId;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            case PgpTask.ActionTypes.Sign:
                                {
                                    // Same path resolution as Encrypt, but for the secret ring.
                                    string secretKeyRingPath = IsSecretKeyRingVariable ? helper.GetVariable(SecretKeyRing) : helper.GetConnectionFile(SecretKeyRing);
                                    if (secretKeyRingPath == null)
                                    {
                                        throw new ApplicationException(Res.Pgp.SecretKeyRingInvalid);
                                    }

                                    using (Stream keyIn = PgpUtilities.GetDecoderStream(File.OpenRead(secretKeyRingPath)))
                                    {
                                        PgpSecretKeyRingBundle bundle = new PgpSecretKeyRingBundle(keyIn);
                                        foreach (PgpSecretKeyRing ring in bundle.GetKeyRings())
                                        {
                                            foreach (PgpSecretKey key in ring.GetSecretKeys())
                                            {
                                                string keyId = (((long)key.KeyId) & 0xffffffffL).ToString("X");
                                                // The first signing key in each ring is listed under
                                                // its first user ID with its own short ID. A signing
                                                // key with no user IDs adds nothing.
                                                if (key.IsSigningKey)
                                                {
                                                    foreach (string path in key.UserIds)
                                                    {
                                                        string userName = string.Format("{0} ({1})", path, keyId);
                                                        m_keys[userName] = keyId;
                                                        break;
                                                    }
                                                    // Stops at the first signing key either way, so at
                                                    // most one entry is added per secret ring.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            default:
                                throw new ApplicationException("Unhandled action type.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a missing file, a bad ring or an unhandled
                        // action, is turned into a message instead of being thrown to the grid.
                        error = ex.Message;
                    }
                }

                // Captured before m_keys may be nulled, so a failed read returns a partial table
                // that is not cached.
                DualHashtable keys = m_keys;
                if (error != null)
                {
                    m_keys = null;
                    if (bShowMessage)
                    {
                        UtilsUI.ShowException(error);
                    }
                }

                return keys;
            }

            // Converts between the task's key IDs and the editor's display names. With isKeys
            // true, it maps IDs to names through ValueToKey and joins them with '\n'; with isKeys
            // false, it maps names to IDs and joins them with ';'. Entries missing from the table
            // are skipped.
            private string _GetKeys(string[] selectedKeys, bool isKeys)
            {
                string keys = string.Empty;

                DualHashtable ht = GetKeys(false);
                if (ht != null)
                {
                    Hashtable sk = isKeys ? ht.ValueToKey : ht;
                    string sep = isKeys ? "\n" : ";";
                    for (int i = 0, n = selectedKeys.Length; i < n; i++)
                    {
                        string key = selectedKeys[i];
                        // Brings an ID given in another format to the short hex form used as table
                        // values.
                        if (isKeys && !string.IsNullOrEmpty(key))
                        {
                            int dummy = 0;
                            // An ID of up to eight hex digits parses and is kept as it is. Longer
                            // or non-hex text is read as a decimal number and cut to its low 32
                            // bits. For example, "1450766224" overflows the hex parse and becomes
                            // "5678EF90".
                            if (!int.TryParse(key, NumberStyles.AllowHexSpecifier, NumberFormatInfo.CurrentInfo, out dummy))
                            {
                                key = (Convert.ToInt64(key) & 0xffffffffL).ToString("X");
                            }
                        }
                        // The separator goes in only between matched entries, so skipped entries
                        // leave no empty slots.
                        if (sk.Contains(key))
                        {
                            if (!string.IsNullOrEmpty(keys))
                            {
                                keys += sep;
                            }
                            keys += (string)sk[key];
                        }
                    }
                }

                return keys;
            }

            #endregion
        }

        #endregion
    }
}

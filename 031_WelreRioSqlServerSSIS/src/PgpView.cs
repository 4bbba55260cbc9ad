/*
 * Provides the property-grid page that edits an OpenPGP task in the SSIS designer. When the host
 * calls OnInitialize, the view wraps the TaskHost in a PgpNode, copies the task's settings into it
 * with LoadProps and gives the node to the grid. OnValidate then checks the node's values against
 * the chosen action, and OnCommit writes them back with StoreProps. PgpNode acts as its own
 * ICustomTypeDescriptor, so the rows the grid shows follow the action and the
 * variable-or-connection toggles. Key ids stored on the task become readable labels and turn back
 * into ids through a key table that PgpNode reads from the keyring with BouncyCastle and caches
 * until the action or a keyring changes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using System.Collections.Generic;
using System.Drawing;
using WelreRio.SqlServer.SSIS.Attributes;

using i.S;
namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Hosts one BasePropertyGrid that fills the control. All editing state lives in the PgpNode
	/// created by OnInitialize. OnValidate, OnCommit and the explicit Dispose read that node, so
	/// they require OnInitialize to have run first.
	/// </summary>
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://help.example/ssis/openpgp-task")]
	internal sealed class PgpView : System.Windows.Forms.UserControl, System.IDisposable, 
        IDTSTaskUIView
	{
        #region Private variables
        /// <summary>
        /// Shows the node. Its selected object is empty until OnInitialize assigns the loaded node.
        /// </summary>
        private BasePropertyGrid propertyGridEx;
        /// <summary>
        /// Null until OnInitialize builds it from the task host.
        /// </summary>
        private PgpNode pgpNode;
        private System.ComponentModel.IContainer components; // Required designer variable.
        #endregion

        #region Private static fields
        /// <summary>
        /// Display texts for the actions. LoadProps indexes this array with the PgpTask.ActionTypes
        /// value, and GetAction turns the chosen text back into the enum by its position. The order
        /// must therefore stay aligned with the enum, or loaded and saved actions would swap.
        /// </summary>
        private static readonly string[] as_actions = 
        { 
            Res.Pgp.ActionEncryptFile, 
            Res.Pgp.ActionDecryptFile, 
            Res.Pgp.ActionCreateSignature,
            Res.Pgp.ActionVerifySignature,
        };
        /// <summary>
        /// Algorithm names offered by the EncryptionAlgorithm list. The node uses the first entry
        /// as its default until LoadProps replaces it.
        /// </summary>
        private static readonly string[] as_encryptionAlgorithms = { A.ha(-1439832573), A.ha(-1439832561), A.ha(-1439832550), A.ha(-1439832473), A.ha(-1439832460) };
        #endregion

        #region Constructor and destructor
        internal PgpView()
		{
            initializeComponent();
		}

		~PgpView()
		{
			Dispose();				
		}
        #endregion

        #region IDisposable implementation
        /// <summary>
        /// Releases the control through Dispose() and then the node, so it reads pgpNode and
        /// expects OnInitialize to have set it.
        /// </summary>
        void System.IDisposable.Dispose() 
        {
            Dispose();
            pgpNode.Dispose();
        }
		#endregion

        #region IDTSTaskUIView implementation
		/// <summary>
		/// Copies the edited values onto the host and task. The taskHost argument is not read,
		/// because the node already holds the host it was built with.
		/// </summary>
		public void OnCommit(object taskHost)
		{
            pgpNode.StoreProps();
		}

		/// <summary>
		/// Rejects a null host and requires the host's inner object to be a PgpTask. It then builds
		/// the node, fills it from the task and binds it to the grid. The connections argument goes
		/// straight to PgpNode, which requires an IDtsConnectionService.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treePort, TreeNode viewNodes, object taskHost, object connections)
		{
            if (taskHost == null)
                throw new ArgumentNullException(A.ha(-1439832511), Res.Common.CantInitializeToNull);
            TaskHost th = (TaskHost) taskHost;
            if (!(th.InnerObject is PgpTask))
                throw new ArgumentException(Res.Pgp.MustInitializeToTask, A.ha(-1439832500));
            pgpNode = new PgpNode(th, connections);
            // Loading must come before binding. Until LoadProps sets Action, GetAction returns -1,
            // and the grid's first GetProperties call would reach its throwing default branch.
            pgpNode.LoadProps();
            propertyGridEx.LocalizableSelectedObject = pgpNode;
        }

		/// <summary>
		/// Leaving the view is never blocked; bCanLeaveView keeps whatever value the caller passed
		/// in.
		/// </summary>
		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// The checks run in a fixed order and only the first failing one is reported. When every
		/// check passes, bViewIsValid and reason are left exactly as the caller passed them.
		/// Example: an Encrypt node with no public keyring and no source reports only the keyring
		/// message.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
            PgpTask.ActionTypes at = pgpNode.GetAction();
            // Encrypt and VerifySignature both read the public keyring, so both need it set before
            // anything else is checked.
            if ((at == PgpTask.ActionTypes.Encrypt || at == PgpTask.ActionTypes.VerifySignature) &&
                string.IsNullOrEmpty(pgpNode.PublicKeyRing))
            {
                bViewIsValid = false;
                reason = Res.Pgp.PublicKeyRingInvalid;
            }
            else if (at == PgpTask.ActionTypes.CreateSignature && string.IsNullOrEmpty(pgpNode.SecretKeyRing))
            {
                bViewIsValid = false;
                reason = Res.Pgp.SecretKeyRingInvalid;
            }
            else if (at == PgpTask.ActionTypes.Decrypt && pgpNode.VerifySignature &&
                string.IsNullOrEmpty(pgpNode.PublicKeyRing))
            {
                // Decrypt needs the public keyring only when it also verifies a signature.
                // SignaturePublicKeyRing writes through to PublicKeyRing, so the value entered
                // under the signature rows is the one tested here.
                bViewIsValid = false;
                reason = Res.Pgp.PublicKeyRingInvalid;
            }
            else if (at == PgpTask.ActionTypes.CreateSignature && string.IsNullOrEmpty(pgpNode.Key))
            {
                // Only CreateSignature requires a chosen key; Encrypt is not checked for keys in
                // this method.
                bViewIsValid = false;
                reason = Res.Pgp.KeyInvalid;
            }
            else if ((at == PgpTask.ActionTypes.Decrypt || at == PgpTask.ActionTypes.CreateSignature) &&
                string.IsNullOrEmpty(pgpNode.Password))
            {
                // Decrypt and CreateSignature both work from the secret keyring, and both require
                // the password to be non-empty.
                bViewIsValid = false;
                reason = Res.Pgp.PasswordInvalid;
            }
            else if (string.IsNullOrEmpty(pgpNode.Source))
            {
                // Source and Target are required for every action, and they are tested only after
                // the action-specific rules.
                bViewIsValid = false;
                reason = Res.Pgp.SourceInvalid;
            }
            else if (string.IsNullOrEmpty(pgpNode.Target))
            {
                bViewIsValid = false;
                reason = Res.Pgp.TargetInvalid;
            }
            else if (at == PgpTask.ActionTypes.VerifySignature && string.IsNullOrEmpty(pgpNode.ResultVariable))
            {
                // VerifySignature must name a ResultVariable, which StoreProps writes to the
                // task's Result.
                bViewIsValid = false;
                reason = Res.Pgp.ResultInvalid;
            }
        }
        #endregion

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is released here. The node is released by the explicit
            // IDisposable.Dispose.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		#endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void initializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.propertyGridEx = new BasePropertyGrid();
            // Layout is suspended while the grid is configured and added, then resumed without
            // forcing an immediate layout pass.
            this.SuspendLayout();
            // 
            // propertyGridEx
            // 
            this.propertyGridEx.CommandsVisibleIfAvailable = false;
            this.propertyGridEx.Dock = System.Windows.Forms.DockStyle.Fill;
            // The grid starts empty; OnInitialize later gives it the loaded node.
            this.propertyGridEx.LocalizableSelectedObject = null;
            this.propertyGridEx.Location = new System.Drawing.Point(0, 0);
            this.propertyGridEx.Name = A.ha(-1439907556);
            this.propertyGridEx.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridEx.Size = new System.Drawing.Size(357, 376);
            this.propertyGridEx.TabIndex = 0;
            this.propertyGridEx.ToolbarVisible = true;
            this.Controls.Add(this.propertyGridEx);
            this.Font = new System.Drawing.Font(A.ha(-1439904081), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = A.ha(-1439832489);
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);
        }
        #endregion

        #region Node class
        /// <summary>
        /// Editable model of one OpenPGP task behind the grid. It keeps its own copy of every task
        /// setting, filled by LoadProps and written back by StoreProps, so edits reach the task
        /// only on commit. Several public properties are views over one field: Target,
        /// TargetVariable, Signature and SignatureVariable all use ms_target. This lets
        /// GetProperties show whichever name fits the action.
        /// </summary>
        [Microsoft.DataTransformationServices.Controls.SortProperties(new string[] {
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
                "EncryptionAlgorithm",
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
        internal sealed class PgpNode : System.IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            #region Member variables
            private string ms_name;
            private string ms_description;
            // Display text of the action, one of as_actions. It is null until LoadProps sets it,
            // and GetAction relies on it.
            private string ms_action;
            private bool mb_isPublicKeyRingVariable;
            private string ms_publicKeyRing;
            private bool mb_isSecretKeyRingVariable;
            private string ms_secretKeyRing;
            // Key labels as shown in the grid. StoreProps splits this text on newlines and maps
            // each label back to a key id.
            private string ms_key;
            private bool mb_outputASCII;
            private string ms_password;
            private string ms_resultVariable = string.Empty;
            private bool mb_verifySignature;
            private bool mb_includeData;
            private bool mb_oldFormat;
            // Starts at the first algorithm name so a new node has a value before LoadProps.
            private string ms_encryptionAlgorithm = as_encryptionAlgorithms[0];
            private bool mb_isSourceVariable;
            private string ms_source;
            private bool mb_removeSource;
            private bool mb_isSourceSigned;
            private bool mb_isTargetVariable;
            private string ms_target = string.Empty;
            private bool mb_overwriteExisting;
            // Host whose Name, Description and inner PgpTask are read by LoadProps and written by
            // StoreProps.
            private TaskHost _host;
            // Cached key table mapping each label to its key id, with the reverse map in
            // ValueToKey. Null means not yet loaded, cleared after a failed load, or invalidated
            // by the Action or keyring setters.
            private DualHashtable m_keys;
            // Supplies the package connections that GetKeys needs to resolve keyring file
            // connections.
            private IDtsConnectionService m_conService;
            // Fetched from the host's site. The constructor throws if it is missing, so every node
            // has one.
            private IDtsVariableService m_varService;
            #endregion

            #region Constructor and destructor
            // Requires connections to be an IDtsConnectionService, and the host's site to supply
            // an IDtsVariableService. A null connection service or a missing variable service
            // throws ArgumentNullException. An object of another type fails the cast with
            // InvalidCastException.
            public PgpNode(TaskHost host, object connections)
            {
                _host = host;

                IDtsConnectionService cs = (IDtsConnectionService) connections;

                if (cs == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, A.ha(-1439906822)));
                m_conService = cs;

                m_varService = host.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                if (m_varService == null)
                    throw new ArgumentNullException(string.Format(Res.Common.CantAccess, A.ha(-1439906858)));
            }

            ~PgpNode()
            {
                Dispose();
            }
            #endregion

            #region Methods
            // Copies the task settings into the node, and the order of assignments matters because
            // several setters clear other fields. Changing Action empties the keyrings, password,
            // key, source and target. Each Is...Variable toggle empties its own value, and a new
            // keyring can empty Key. Each value is therefore assigned after every setter that
            // could wipe it.
            public void LoadProps()
            {
                this.Name = _host.Name;
                this.Description = _host.Description;

                PgpTask pt = (PgpTask) _host.InnerObject;
                // Uses the task's enum value as an index into as_actions to pick the display text
                // at that position.
                this.Action = as_actions[(int) pt.Action];
                this.IsPublicKeyRingVariable = pt.IsPublicKeyRingVariable;
                this.PublicKeyRing = pt.PublicKeyRing;
                this.IsSecretKeyRingVariable = pt.IsSecretKeyRingVariable;
                this.SecretKeyRing = pt.SecretKeyRing;
                // Stored ids are separated by ';'. getKeyValues turns each id into its label using
                // the keyring assigned just above, so this line must follow the keyring lines. Ids
                // absent from the keyring are dropped from the display, and so is every id when
                // the keyring cannot be read.
                this.Key = getKeyValues(pt.Key.Split(new char[] { ';' }), true);
                this.OutputASCII = pt.OutputASCII;
                // Reads the task's m_password field; StoreProps writes the value back through the
                // task's Password property.
                this.Password = pt.m_password;
                this.ResultVariable = pt.Result;
                this.IncludeData = pt.IncludeData;
                this.OldFormat = pt.OldFormat;
                // GetEncryptionAlgorithmName converts the task's stored algorithm into the name
                // shown in the grid. StoreProps reverses it with ParseEncryptionAlgorithm.
                this.EncryptionAlgorithm = PgpTask.GetEncryptionAlgorithmName(pt.EncryptionAlgorithm);
                this.VerifySignature = pt.VerifySignature;
                this.IsSourceVariable = pt.IsSourceVariable;
                this.Source = pt.Source;
                this.RemoveSource = pt.RemoveSource;
                this.IsSourceSigned = pt.IsSourceSigned;
                this.IsTargetVariable = pt.IsTargetVariable;
                this.Target = pt.Target;
                this.OverwriteExisting = pt.OverwriteExisting;
            }

            // Writes the node back to the host and task, and is called from OnCommit. Action is
            // converted first because the key handling below tests it.
            public void StoreProps()
            {
                _host.Name = this.Name;
                _host.Description = this.Description;

                PgpTask pt = (PgpTask) _host.InnerObject;
                pt.Action = GetAction();
                pt.IsPublicKeyRingVariable = this.IsPublicKeyRingVariable;
                pt.PublicKeyRing = this.PublicKeyRing;
                pt.IsSecretKeyRingVariable = this.IsSecretKeyRingVariable;
                pt.SecretKeyRing = this.SecretKeyRing;
                // Labels are turned back into key ids using the cached key table. A label that no
                // longer matches a key in the keyring is dropped silently. For Encrypt and
                // CreateSignature the stored ids are kept when the keyring cannot be read.
                bool usesKeys = pt.Action == PgpTask.ActionTypes.Encrypt || pt.Action == PgpTask.ActionTypes.CreateSignature;
                if (usesKeys)
                    GetKeys(false);
                // For Decrypt and VerifySignature no key table can be built, because GetKeys
                // throws in its default branch and returns an empty table. Every label then
                // misses, and pt.Key is written as an empty string.
                if (!usesKeys || m_keys != null)
                    pt.Key = getKeyValues(this.Key.Split(new char[] { '\n' }), false);
                pt.OutputASCII = this.OutputASCII;
                pt.Password = this.Password;
                pt.Result = this.ResultVariable;
                pt.IncludeData = this.IncludeData;
                pt.OldFormat = this.OldFormat;
                pt.EncryptionAlgorithm = PgpTask.ParseEncryptionAlgorithm(this.EncryptionAlgorithm);
                pt.VerifySignature = this.VerifySignature;
                pt.IsSourceVariable = this.IsSourceVariable;
                pt.Source = this.Source;
                pt.RemoveSource = this.RemoveSource;
                pt.IsSourceSigned = this.IsSourceSigned;
                pt.IsTargetVariable = this.IsTargetVariable;
                pt.Target = this.Target;
                pt.OverwriteExisting = this.OverwriteExisting;
            }

            // Returns the position of the current Action text in as_actions, cast to ActionTypes.
            // A text that matches no entry, including null before LoadProps, gives -1. The
            // switches in GetKeys and GetProperties send -1 to their throwing default branches.
            public PgpTask.ActionTypes GetAction()
            {
                return (PgpTask.ActionTypes) Array.FindIndex(as_actions, 
                    delegate(string action)
                    {
                        return action == this.Action;
                    });
            }

            // Loads the key table with error display turned on and returns its OrderedList as an
            // array. The result is empty when the keyring yields no keys.
            public object[] GetKeys()
            {
                object[] keys = new object[0];
                DualHashtable hash = GetKeys(true);
                if (hash != null)
                    keys = hash.OrderedList.ToArray();
                return keys;
            }

            // The key table is cached in m_keys until a setter resets it to null. If loading
            // fails, the empty or partly filled table is returned without caching it.
            public DualHashtable GetKeys(bool showErrors)
            {
                if (m_keys != null)
                    return m_keys;

                m_keys = new DualHashtable();

                string error = null;
                // A wait cursor is shown while the keyring is read. The TaskHelper is initialised
                // with the package connections and variables so it can resolve the keyring
                // reference to a file path.
                using (WaitCursor cur = new WaitCursor())
                using (TaskHelper helper = new TaskHelper(Res.Pgp.Task))
                {
                    try
                    {
                        helper.Init(m_conService.GetConnections(), Host.VariableDispenser, 
                            new EventSink(null), new LogSink(null), false);

                        // Only Encrypt, which lists public keys, and CreateSignature, which lists
                        // secret keys, build a table. Every other action throws into the catch
                        // below.
                        PgpTask.ActionTypes action = GetAction();
                        switch (action)
                        {
                            case PgpTask.ActionTypes.Encrypt:
                                {
                                    // The keyring is read from the variable's value when
                                    // IsPublicKeyRingVariable is set, otherwise from the file
                                    // connection. A null path aborts with the invalid-keyring
                                    // message.
                                    string kr = IsPublicKeyRingVariable ? 
                                        helper.GetVariable(PublicKeyRing) : helper.GetConnectionFile(PublicKeyRing);
                                    if (kr == null)
                                        throw new ApplicationException(Res.Pgp.PublicKeyRingInvalid);

                                    // GetDecoderStream accepts both ASCII-armored and binary
                                    // keyring files.
                                    using (Stream ins = Org.BouncyCastle.Bcpg.OpenPgp.
                                        PgpUtilities.GetDecoderStream(File.OpenRead(kr)))
                                    {
                                        Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRingBundle bundle =
                                            new Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRingBundle(ins);

                                        foreach (Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRing ring in bundle.GetKeyRings())
                                        {
                                            // The label is reset for each ring. A ring whose
                                            // master key has no user id therefore stores its key
                                            // under an empty label.
                                            string userId = string.Empty;
                                            foreach (Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKey key in ring.GetPublicKeys())
                                            {
                                                // Only the low 32 bits of the 64-bit id are kept.
                                                // For example, 0x1122334455667788 becomes 0x55667788
                                                // before it is formatted.
                                                string keyId = (key.KeyId & 0x0ffffffffL).ToString(A.ha(-1439831872));
                                                if (key.IsMasterKey)
                                                {
                                                    // Only the first user id of the master key is used,
                                                    // and the label combines it with the master key's
                                                    // own id.
                                                    foreach (string uid in key.GetUserIds())
                                                    {
                                                        userId = string.Format(A.ha(-1439934927), uid, keyId);
                                                        break;
                                                    }
                                                }
                                                // The first encryption-capable key in the ring is
                                                // stored under the label, and the loop moves on to
                                                // the next ring. That key may be a subkey whose id
                                                // differs from the one shown in the label. Rings
                                                // that produce the same label overwrite each other,
                                                // so the later ring wins.
                                                if (key.IsEncryptionKey)
                                                {
                                                    m_keys[userId] = keyId;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case PgpTask.ActionTypes.CreateSignature:
                                {
                                    string skr = IsSecretKeyRingVariable ?
                                        helper.GetVariable(SecretKeyRing) : helper.GetConnectionFile(SecretKeyRing);
                                    if (skr == null)
                                        throw new ApplicationException(Res.Pgp.SecretKeyRingInvalid);
                                    using (Stream ins = Org.BouncyCastle.Bcpg.OpenPgp.
                                        PgpUtilities.GetDecoderStream(File.OpenRead(skr)))
                                    {
                                        Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRingBundle bundle =
                                            new Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRingBundle(ins);

                                        // Only the first signing key of each secret ring counts.
                                        // It is added under a label built from its first user id
                                        // and its own id. If that key carries no user id, the ring
                                        // adds nothing.
                                        foreach (Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRing ring in bundle.GetKeyRings())
                                            foreach (Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKey key in ring.GetSecretKeys())
                                                if (key.IsSigningKey)
                                                {
                                                    string keyId = (key.KeyId & 0x0ffffffffL).ToString(A.ha(-1439831872));
                                                    foreach (string uid in key.UserIds)
                                                    {
                                                        string userId = string.Format(A.ha(-1439934927), uid, keyId);
                                                        m_keys[userId] = keyId;
                                                        break;
                                                    }
                                                    break;
                                                }
                                    }
                                }
                                break;
                            default:
                                throw new ApplicationException(A.ha(-1439911951));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including the deliberate throws above, becomes a message
                        // instead of propagating to the grid.
                        error = ex.Message;
                    }
                }

                // The table is captured before the field is cleared, so callers always get a
                // non-null table. A failed load stays uncached and is retried on the next call.
                DualHashtable keys = m_keys;
                if (error != null)
                {
                    m_keys = null;
                    if (showErrors)
                        UtilsUI.ShowException(error);
                }

                return keys;
            }

            // Holds no resources; the method only satisfies IDisposable.
            public void Dispose()
            {
            }
            #endregion

            #region ICustomTypeDescriptor implementation
            // These ICustomTypeDescriptor members delegate to TypeDescriptor with noCustomTypeDesc
            // set to true, which avoids recursing into this same descriptor. Only GetProperties
            // changes the result.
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

            // Builds the rows the grid shows: a fixed common set, then a set chosen by the action.
            // Where a value can come from a variable or a file connection, the matching
            // Is...Variable flag picks exactly one of the two descriptors. Properties marked
            // RefreshProperties.All make the grid query this again, so changing Action or toggling
            // a flag swaps the rows.
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Get all props
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
                ArrayList al = new ArrayList();

                // Always add common props
                al.Add(pdc.Find(A.ha(-1439907024), false));
                al.Add(pdc.Find(A.ha(-1439907013), false));
                al.Add(pdc.Find(A.ha(-1439907059), false));
                al.Add(pdc.Find(A.ha(-1439831864), false));
                // Shows either the variable picker or the connection picker for the source,
                // depending on IsSourceVariable. Both edit ms_source.
                al.Add(IsSourceVariable ? pdc.Find(A.ha(-1439898585), false) : pdc.Find(A.ha(-1439905116), false));

                // An Action matching no entry reaches the default branch and throws, so this must
                // not run before LoadProps sets the action.
                switch (GetAction())
                {
                    case PgpTask.ActionTypes.Encrypt:
                        al.Add(pdc.Find(A.ha(-1439831841), false));
                        al.Add(pdc.Find(A.ha(-1439832015), false));
                        al.Add(pdc.Find(A.ha(-1439832063), false));
                        al.Add(pdc.Find(A.ha(-1439832037), false));
                        al.Add(IsPublicKeyRingVariable ? pdc.Find(A.ha(-1439831987), false) : pdc.Find(A.ha(-1439831943), false));
                        al.Add(pdc.Find(A.ha(-1439913070), false));
                        al.Add(pdc.Find(A.ha(-1439831639), false));
                        al.Add(pdc.Find(A.ha(-1439831620), false));
                        al.Add(pdc.Find(A.ha(-1439831663), false));
                        al.Add(pdc.Find(A.ha(-1439831575), false));
                        al.Add(IsTargetVariable ? pdc.Find(A.ha(-1439831603), false) : pdc.Find(A.ha(-1439831616), false));
                        break;
                    case PgpTask.ActionTypes.Decrypt:
                        al.Add(pdc.Find(A.ha(-1439831774), false));
                        al.Add(IsSecretKeyRingVariable ? pdc.Find(A.ha(-1439831788), false) : pdc.Find(A.ha(-1439831808), false));
                        al.Add(pdc.Find(A.ha(-1439900554), false));
                        al.Add(pdc.Find(A.ha(-1439831663), false));
                        al.Add(pdc.Find(A.ha(-1439831575), false));
                        al.Add(IsTargetVariable ? pdc.Find(A.ha(-1439831603), false) : pdc.Find(A.ha(-1439831616), false));
                        al.Add(pdc.Find(A.ha(-1439831696), false));
                        // With VerifySignature on, Decrypt also shows the signature keyring rows.
                        // Those rows are views of the public keyring flag and value.
                        if (VerifySignature)
                        {
                            al.Add(pdc.Find(A.ha(-1439831738), false));
                            al.Add(IsSignaturePublicKeyRingVariable ?
                                pdc.Find(A.ha(-1439832438), false) : pdc.Find(A.ha(-1439832403), false));
                        }
                        break;
                    case PgpTask.ActionTypes.CreateSignature:
                        al.Add(pdc.Find(A.ha(-1439831841), false));
                        al.Add(pdc.Find(A.ha(-1439831774), false));
                        al.Add(IsSecretKeyRingVariable ? pdc.Find(A.ha(-1439831788), false) : pdc.Find(A.ha(-1439831808), false));
                        al.Add(pdc.Find(A.ha(-1439913070), false));
                        al.Add(pdc.Find(A.ha(-1439900554), false));
                        al.Add(pdc.Find(A.ha(-1439832337), false));
                        al.Add(pdc.Find(A.ha(-1439831663), false));
                        al.Add(pdc.Find(A.ha(-1439832383), false));
                        // CreateSignature picks its output row through IsSignatureVariable, which
                        // shares its flag and ms_target with the target rows.
                        al.Add(IsSignatureVariable ? pdc.Find(A.ha(-1439832533), false) : pdc.Find(A.ha(-1439832357), false));
                        break;
                    case PgpTask.ActionTypes.VerifySignature:
                        al.Add(pdc.Find(A.ha(-1439832037), false));
                        al.Add(IsPublicKeyRingVariable ? pdc.Find(A.ha(-1439831987), false) : pdc.Find(A.ha(-1439831943), false));
                        al.Add(pdc.Find(A.ha(-1439907750), false));
                        al.Add(pdc.Find(A.ha(-1439832383), false));
                        al.Add(IsSignatureVariable ? pdc.Find(A.ha(-1439832533), false) : pdc.Find(A.ha(-1439832357), false));
                        break;
                    default:
                        throw new ApplicationException(A.ha(-1439911951));
                }

                // The chosen descriptors are copied into a new collection in the order they were
                // added.
                return new PropertyDescriptorCollection(
                    (PropertyDescriptor[]) al.ToArray(typeof(PropertyDescriptor)));
            }

            // Same as the filtered overload with an empty attribute filter.
            public PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(new Attribute[] {});
            }

            // Every descriptor belongs to this node, so edits in the grid land on its properties.
            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }
            #endregion

            #region Public properties
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get
                {
                    return ms_name;
                }
                set
                {
                    ms_name = value;
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            public string Description
            {
                get
                {
                    return ms_description;
                }
                set
                {
                    ms_description = value;
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "ActionDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            [WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
            public string Action
            {
                get
                {
                    return ms_action;
                }
                set
                {
                    // Changing the action resets every value tied to the old action, including the
                    // cached key table; assigning the same text keeps them all. ms_action is
                    // updated before the keyrings are cleared, so their setters test the new
                    // action.
                    if (ms_action != value)
                    {
                        ms_action = value;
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

            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsPublicKeyRingDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            public bool IsPublicKeyRingVariable
            {
                get
                {
                    return mb_isPublicKeyRingVariable;
                }
                set
                {
                    // Switching between variable and connection empties PublicKeyRing, so text of
                    // one kind is never read as the other.
                    if (mb_isPublicKeyRingVariable != value)
                    {
                        mb_isPublicKeyRingVariable = value;
                        PublicKeyRing = string.Empty;
                    }
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingDescription")]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string PublicKeyRing
            {
                get
                {
                    return ms_publicKeyRing;
                }
                set
                {
                    // A new public keyring clears the key labels and the cached table only under
                    // Encrypt, the one action whose table comes from public keys.
                    if (ms_publicKeyRing != value)
                    {
                        ms_publicKeyRing = value;
                        if (GetAction() == PgpTask.ActionTypes.Encrypt)
                        {
                            Key = string.Empty;
                            m_keys = null;
                        }
                    }
                }
            }

            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingVarDescription")]
            [Variable]
            public string PublicKeyRingVariable
            {
                // Reads and writes PublicKeyRing, so it shares that value and its setter's side
                // effects.
                get
                {
                    return PublicKeyRing;
                }
                set
                {
                    PublicKeyRing = value;
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "OutputASCIIDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            public bool OutputASCII
            {
                get
                {
                    return mb_outputASCII;
                }
                set
                {
                    mb_outputASCII = value;
                }
            }

            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsSecretKeyRingDescription")]
            public bool IsSecretKeyRingVariable
            {
                get
                {
                    return mb_isSecretKeyRingVariable;
                }
                set
                {
                    if (mb_isSecretKeyRingVariable != value)
                    {
                        mb_isSecretKeyRingVariable = value;
                        SecretKeyRing = string.Empty;
                    }
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "SecretKeyRingDescription")]
            [Connection("FileConnectionType")]
            public string SecretKeyRing
            {
                get
                {
                    return ms_secretKeyRing;
                }
                set
                {
                    // A new secret keyring clears the key labels and the cached table only under
                    // CreateSignature, the one action whose table comes from secret keys.
                    if (ms_secretKeyRing != value)
                    {
                        ms_secretKeyRing = value;
                        if (GetAction() == PgpTask.ActionTypes.CreateSignature)
                        {
                            Key = string.Empty;
                            m_keys = null;
                        }
                    }
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "SecretKeyRingVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [RefreshProperties(RefreshProperties.All)]
            [Variable]
            public string SecretKeyRingVariable
            {
                // Reads and writes SecretKeyRing, so it shares that value and its setter's side
                // effects.
                get
                {
                    return SecretKeyRing;
                }
                set
                {
                    SecretKeyRing = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "KeyDescription")]
            [Editor(typeof(KeysEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Key
            {
                get
                {
                    return ms_key;
                }
                // Edited with KeysEditor. No check is made here; StoreProps later drops any label
                // that has no match in the key table.
                set
                {
                    ms_key = value;
                }
            }

            // PasswordPropertyText makes the grid mask the value.
            [LocalizablePropertyDescription(typeof(Res.Pgp), "PasswordDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [PasswordPropertyText(true)]
            public string Password
            {
                get
                {
                    return ms_password;
                }
                set
                {
                    ms_password = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "ResultVariableDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string ResultVariable
            {
                get
                {
                    return ms_resultVariable;
                }
                set
                {
                    ms_resultVariable = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "IncludeDataDescription")]
            public bool IncludeData
            {
                get
                {
                    return mb_includeData;
                }
                set
                {
                    mb_includeData = value;
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "OldFormatDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            public bool OldFormat
            {
                get
                {
                    return mb_oldFormat;
                }
                set
                {
                    mb_oldFormat = value;
                }
            }

            [TypeConverter(typeof(ListConverter))]
            [Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [WelreRio.SqlServer.SSIS.Attributes.List("GetEncryptionAlgorithms")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "EncryptionAlgorithmDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
            public string EncryptionAlgorithm
            {
                get
                {
                    return ms_encryptionAlgorithm;
                }
                set
                {
                    ms_encryptionAlgorithm = value;
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsSourceDescription")]
            [NonEssential]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
            public bool IsSourceVariable
            {
                get
                {
                    return mb_isSourceVariable;
                }
                set
                {
                    // Switching between variable and connection empties Source.
                    if (mb_isSourceVariable != value)
                    {
                        mb_isSourceVariable = value;
                        Source = string.Empty;
                    }
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "SourceDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Source
            {
                // Source and SourceVariable share ms_source, and neither setter has side effects.
                get
                {
                    return ms_source;
                }
                set
                {
                    ms_source = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "SourceVarDescription")]
            [Variable]
            public string SourceVariable
            {
                get
                {
                    return ms_source;
                }
                set
                {
                    ms_source = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "RemoveFileDescription")]
            public bool RemoveSource
            {
                get
                {
                    return mb_removeSource;
                }
                set
                {
                    mb_removeSource = value;
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsSourceSignedDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
            public bool IsSourceSigned
            {
                get
                {
                    return mb_isSourceSigned;
                }
                set
                {
                    mb_isSourceSigned = value;
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsTargetDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsTargetVariable
            {
                get
                {
                    return mb_isTargetVariable;
                }
                set
                {
                    // Switching between variable and connection empties the shared target value.
                    if (mb_isTargetVariable != value)
                    {
                        mb_isTargetVariable = value;
                        Target = string.Empty;
                    }
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "TargetDescription")]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Target
            {
                // Target, TargetVariable, Signature and SignatureVariable all read and write
                // ms_target, so setting one changes all four.
                get
                {
                    return ms_target;
                }
                set
                {
                    ms_target = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "TargetVarDescription")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string TargetVariable
            {
                get
                {
                    return ms_target;
                }
                set
                {
                    ms_target = value;
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsSignatureDescription")]
            [NonEssential]
            public bool IsSignatureVariable
            {
                get
                {
                    // Shares mb_isTargetVariable with IsTargetVariable, so toggling either flag
                    // empties the shared target value.
                    return mb_isTargetVariable;
                }
                set
                {
                    if (mb_isTargetVariable != value)
                    {
                        mb_isTargetVariable = value;
                        Target = string.Empty;
                    }
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Pgp), "SignatureDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            [Connection("FileConnectionType")]
            [TypeConverter(typeof(ConnectionEditor))]
            public string Signature
            {
                get
                {
                    return ms_target;
                }
                set
                {
                    ms_target = value;
                }
            }

            [TypeConverter(typeof(VariableEditor))]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "SignatureVarDescription")]
            [Variable]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            public string SignatureVariable
            {
                get
                {
                    return ms_target;
                }
                set
                {
                    ms_target = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "OverwriteDescription")]
            public bool OverwriteExisting
            {
                get
                {
                    return mb_overwriteExisting;
                }
                set
                {
                    mb_overwriteExisting = value;
                }
            }

            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "VerifySignatureDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
            public bool VerifySignature
            {
                get
                {
                    return mb_verifySignature;
                }
                // Marked RefreshProperties.All so that Decrypt's signature keyring rows appear or
                // disappear as soon as the value changes.
                set
                {
                    mb_verifySignature = value;
                }
            }

            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "IsPublicKeyRingDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
            public bool IsSignaturePublicKeyRingVariable
            {
                get
                {
                    // Reads and writes IsPublicKeyRingVariable, including its clearing of
                    // PublicKeyRing.
                    return IsPublicKeyRingVariable;
                }
                set
                {
                    IsPublicKeyRingVariable = value;
                }
            }

            [Connection("FileConnectionType")]
            [RefreshProperties(RefreshProperties.All)]
            [TypeConverter(typeof(ConnectionEditor))]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingDescription")]
            [LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
            public string SignaturePublicKeyRing
            {
                get
                {
                    // Reads and writes PublicKeyRing, including its Encrypt-only reset of the key
                    // labels.
                    return PublicKeyRing;
                }
                set
                {
                    PublicKeyRing = value;
                }
            }

            [LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
            [LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingVarDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [Variable]
            [TypeConverter(typeof(VariableEditor))]
            public string SignaturePublicKeyRingVariable
            {
                get
                {
                    // Chains to SignaturePublicKeyRing, and so ends at PublicKeyRing.
                    return SignaturePublicKeyRing;
                }
                set
                {
                    SignaturePublicKeyRing = value;
                }
            }
            #endregion

            #region Private properties
            // Named by the Connection attributes on the file properties; it returns two connection
            // type names.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get
                {
                    return new string[] { A.ha(-1439904092), A.ha(-1439907529) };
                }
            }

            // Named by the List attribute on Action; it returns the shared as_actions array
            // itself.
            public object[] GetActionTypes()
            {
                return as_actions;
            }

            // Named by the List attribute on EncryptionAlgorithm; it returns the shared
            // as_encryptionAlgorithms array itself.
            public object[] GetEncryptionAlgorithms()
            {
                return as_encryptionAlgorithms;
            }

            [Browsable(false)]
            public TaskHost Host
            {
                get
                {
                    return _host;
                }
            }
            #endregion

            #region Helper methods
            // Translates between stored key ids and display labels through the key table. With
            // asKeys true each value is an id, looked up in ValueToKey to get a label. With asKeys
            // false each value is a label, looked up in the table to get an id. Matches are joined
            // with the delimiter for that direction, misses are dropped, and an empty or failed
            // table yields an empty string.
            private string getKeyValues(string[] values, bool asKeys)
            {
                string result = string.Empty;

                // Loads or reuses the cached table without showing errors.
                DualHashtable hash = GetKeys(false);

                if (hash != null)
                {
                    Hashtable ht = asKeys ? hash.ValueToKey : hash;
                    string delimiter = asKeys ? A.ha(-1439897641) : A.ha(-1439940890);
                    for (int length = values.Length, iter = 0; iter < length; iter++)
                    {
                        string value = values[iter];
                        // Normalises ids to the form GetKeys stores. A value that int.TryParse
                        // accepts as hex is kept as written. Anything else is read as a decimal
                        // 64-bit number and cut to its low 32 bits. Example: 4294967297 overflows
                        // as hex, becomes 4294967297 & 0xFFFFFFFF = 1, and is formatted like the
                        // table's ids. A value that is neither hex nor decimal makes
                        // Convert.ToInt64 throw.
                        if (asKeys && !string.IsNullOrEmpty(value))
                        {
                            int number = 0;
                            if (!int.TryParse(value, System.Globalization.NumberStyles.AllowHexSpecifier, 
                                System.Globalization.NumberFormatInfo.CurrentInfo, out number))
                            {
                                value = (Convert.ToInt64(value) & 0x0ffffffffL).ToString(A.ha(-1439831872));
                            }
                        }
                        // Values without an entry in the chosen map are skipped, so they vanish
                        // from the result.
                        if (ht.Contains(value))
                        {
                            // The delimiter is placed only between matches, never before the
                            // first.
                            if (!string.IsNullOrEmpty(result))
                                result += delimiter;
                            result += (string) ht[value];
                        }
                    }
                }

                return result;
            }
            #endregion
        }
        #endregion
    }
}

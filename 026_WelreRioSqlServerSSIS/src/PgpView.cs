/*
 * Shows an OpenPGP task's settings in the SSIS task editor as a property grid and writes them back
 * to the task. PgpView is the editor view. It builds a PgpNode from the TaskHost in OnInitialize,
 * checks required fields in OnValidate, and copies the edits into the task in OnCommit. PgpNode
 * loads and stores the task's fields. It returns a different set and order of grid properties for
 * each action, and it reads the public or secret key ring to offer key choices. That key list is
 * cached in m_keys until a setter changes the action or the relevant key ring.
 */
#region Usings

using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Security.Cryptography;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	#region PgpView

	/// <summary>
	/// Editor view that hosts one fill-docked property grid whose selected object is the PgpNode
	/// created in OnInitialize; every other member of the view works through that node.
	/// </summary>
	[HelpContext("http://www.vendor.example/ssis/openpgp-task")]
	internal class PgpView : UserControl, IDTSTaskUIView
	{
		// Constructors
		internal PgpView()
		{
			InitializeComponent();
		}
		~PgpView()
		{
			Dispose();
		}

		// IDTSTaskUIView members
		void IDisposable.Dispose()
		{
			Dispose();
			m_pgpNode.Dispose();
		}

		/// <summary>
		/// Copies the grid's edited values back into the task; nothing reaches the task until this
		/// runs.
		/// </summary>
		public virtual void OnCommit(object taskHost)
		{
			m_pgpNode.StoreProps();
		}

		/// <summary>
		/// The cast below throws InvalidCastException when taskHost is not a TaskHost; the null
		/// case is rejected first with a clearer message.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
		{
			if( taskHost == null )
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			TaskHost task = (TaskHost)taskHost;
			if( !(task.InnerObject is PgpTask) )
				throw new ArgumentException(Res.Pgp.MustInitializeToTask, "taskHost");

			// Props are loaded before the node is handed to the grid so the grid's first read
			// already shows the task's values.
			m_pgpNode = new PgpNode(task, connections);
			m_pgpNode.LoadProps();

			propertyGridGeneral.LocalizableSelectedObject = m_pgpNode;
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason) {}
		public void OnSelection() {}
		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, which sets bViewIsValid to
		/// false and reason to that one message; when every check passes, neither ref argument is
		/// touched. For example, Sign with both SecretKeyRing and Key empty reports only
		/// SecretKeyRingInvalid.
		/// </summary>
		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			PgpTask.ActionTypes action = m_pgpNode.GetAction();

			if( action == PgpTask.ActionTypes.Encrypt ||
				action == PgpTask.ActionTypes.VerifySignature )
			{
				if( string.IsNullOrEmpty(m_pgpNode.PublicKeyRing) )
				{
					bViewIsValid = false;
					reason = Res.Pgp.PublicKeyRingInvalid;
					return;
				}
			}
			if( action == PgpTask.ActionTypes.Sign )
			{
				if( string.IsNullOrEmpty(m_pgpNode.SecretKeyRing) )
				{
					bViewIsValid = false;
					reason = Res.Pgp.SecretKeyRingInvalid;
					return;
				}
			}
			// Decrypt needs a public key ring only when signature checking is on;
			// SignaturePublicKeyRing stores into the same field as PublicKeyRing, so this is the
			// value being checked.
			if( action == PgpTask.ActionTypes.Decrypt &&
				m_pgpNode.VerifySignature )
			{
				if( string.IsNullOrEmpty(m_pgpNode.PublicKeyRing) )
				{
					bViewIsValid = false;
					reason = Res.Pgp.PublicKeyRingInvalid;
					return;
				}
			}

			if( action == PgpTask.ActionTypes.Encrypt ||
				action == PgpTask.ActionTypes.Sign )
			{
				if( string.IsNullOrEmpty(m_pgpNode.Key) )
				{
					bViewIsValid = false;
					reason = Res.Pgp.KeyInvalid;
					return;
				}
			}

			if( action == PgpTask.ActionTypes.Decrypt ||
				action == PgpTask.ActionTypes.Sign )
			{
				if( string.IsNullOrEmpty(m_pgpNode.Password) )
				{
					bViewIsValid = false;
					reason = Res.Pgp.PasswordInvalid;
					return;
				}
			}

			// Source and Target apply to every action; for Sign and VerifySignature the Signature
			// property shares storage with Target, so this also checks the signature file or
			// variable.
			if( string.IsNullOrEmpty(m_pgpNode.Source) )
			{
				bViewIsValid = false;
				reason = Res.Pgp.SourceInvalid;
				return;
			}

			if( string.IsNullOrEmpty(m_pgpNode.Target) )
			{
				bViewIsValid = false;
				reason = Res.Pgp.TargetInvalid;
				return;
			}

			if( action == PgpTask.ActionTypes.VerifySignature )
			{
				if( string.IsNullOrEmpty(m_pgpNode.ResultVariable) )
				{
					bViewIsValid = false;
					reason = Res.Pgp.ResultInvalid;
					return;
				}
			}
		}

		/// <summary>
		/// Releases the designer container before the base control cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: a categorized grid filling the control, with the toolbar and command
		/// links hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid();
			this.SuspendLayout();
			//
			// propertyGridGeneral
			//
			this.propertyGridGeneral.CommandsVisibleIfAvailable = false;
			this.propertyGridGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGridGeneral.LocalizableSelectedObject = null;
			this.propertyGridGeneral.Location = new System.Drawing.Point(0, 0);
			this.propertyGridGeneral.Name = "propertyGridGeneral";
			this.propertyGridGeneral.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGridGeneral.Size = new System.Drawing.Size(357, 376);
			this.propertyGridGeneral.TabIndex = 0;
			this.propertyGridGeneral.ToolbarVisible = false;
			//
			// PgpView
			//
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "PgpView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

		private System.ComponentModel.IContainer components;
		private Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Created by OnInitialize and used by OnCommit and OnValidate.
		/// </summary>
		private PgpNode m_pgpNode;

		/// <summary>
		/// Localized labels for the Action drop-down. The order must match the numeric values of
		/// PgpTask.ActionTypes, because LoadProps indexes this array with the enum value and
		/// GetAction casts the found index back to the enum.
		/// </summary>
		static string[] ActionTypesString = new string[]
			{
				Res.Pgp.ActionEncryptFile,
				Res.Pgp.ActionDecryptFile,
				Res.Pgp.ActionCreateSignature,
				Res.Pgp.ActionVerifySignature
			};

		/// <summary>
		/// Grid-facing adapter for one task. It keeps its own copy of every setting, so grid edits
		/// leave the task unchanged until StoreProps. Its ICustomTypeDescriptor implementation
		/// decides which properties the grid shows for the current action.
		/// </summary>
		[SortProperties(
			"Name", "Description", "Action",
			"IsPublicKeyRingVariable", "PublicKeyRing", "PublicKeyRingVariable",
			"IsSecretKeyRingVariable", "SecretKeyRing", "SecretKeyRingVariable",
			"Key", "Password",
			"OutputASCII", "IncludeData", "OldFormat",
			"IsSourceVariable", "Source", "SourceVariable",
			"RemoveSource", "IsSourceSigned",
			"IsTargetVariable", "Target", "TargetVariable",
			"IsSignatureVariable", "Signature", "SignatureVariable",
			"OverwriteExisting",
			"ResultVariable", "VerifySignature",
			"IsSignaturePublicKeyRingVariable", "SignaturePublicKeyRing", "SignaturePublicKeyRingVariable"
			)]
		internal class PgpNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			// Constructors
			public PgpNode(TaskHost taskHost, object connections)
			{
				m_taskHost = taskHost;

				// The explicit cast throws when connections has another type, and a null value
				// passes through it to the null check below.
				IDtsConnectionService connService = (IDtsConnectionService)connections;
				if( connService == null )
					throw new ArgumentNullException(
						string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				m_connService = connService;
				// The variable service comes from the task host's site and not from the arguments;
				// the node fails to construct if the site cannot supply it.
				m_varService = taskHost.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if( m_varService == null )
					throw new ArgumentNullException(
						string.Format(Res.Common.CantAccess, "IDtsVariableService"));
			}
			~PgpNode()
			{
				Dispose();
			}

			/// <summary>
			/// The order of assignments matters because several setters clear other fields. Action
			/// is set first since changing it empties the rings, password, key, source and target.
			/// The rings are set before Key since a ring change under Encrypt or Sign empties Key.
			/// Source and Target are set after their Is*Variable flags for the same reason.
			/// </summary>
			public void LoadProps()
			{
				this.Name = m_taskHost.Name;
				this.Description = m_taskHost.Description;

				PgpTask task = (PgpTask)m_taskHost.InnerObject;
				// Converts the stored enum to its label by position, such as the enum value for
				// Sign picking the third label.
				this.Action = ActionTypesString[(int)task.Action];
				this.IsPublicKeyRingVariable = task.IsPublicKeyRingVariable;
				this.PublicKeyRing = task.PublicKeyRing;
				this.IsSecretKeyRingVariable = task.IsSecretKeyRingVariable;
				this.SecretKeyRing = task.SecretKeyRing;
				// The task stores ';'-separated short key ids, and these are turned into
				// newline-separated grid labels through the key table read from the ring. Ids not
				// found in that table are dropped, and when the ring cannot be read Key becomes
				// empty.
				this.Key = _GetKeys(task.Key.Split(';'), true);
				this.OutputASCII = task.OutputASCII;
				this.Password = task.Password;
				this.ResultVariable = task.Result;
				this.IncludeData = task.IncludeData;
				this.OldFormat = task.OldFormat;
				this.VerifySignature = task.VerifySignature;
				this.IsSourceVariable = task.IsSourceVariable;
				this.Source = task.Source;
				this.RemoveSource = task.RemoveSource;
				this.IsSourceSigned = task.IsSourceSigned;
				this.IsTargetVariable = task.IsTargetVariable;
				this.Target = task.Target;
				this.OverwriteExisting = task.OverwriteExisting;
			}
			/// <summary>
			/// Mirror of LoadProps. Name and Description go to the TaskHost and everything else
			/// goes to the inner PgpTask, with the Action label converted back to the enum through
			/// GetAction.
			/// </summary>
			public void StoreProps()
			{
				m_taskHost.Name = this.Name;
				m_taskHost.Description = this.Description;

				PgpTask task = (PgpTask)m_taskHost.InnerObject;
				task.Action = GetAction();
				task.IsPublicKeyRingVariable = this.IsPublicKeyRingVariable;
				task.PublicKeyRing = this.PublicKeyRing;
				task.IsSecretKeyRingVariable = this.IsSecretKeyRingVariable;
				task.SecretKeyRing = this.SecretKeyRing;
				// The grid edits Key as newline-separated labels; the task stores ';'-separated
				// short ids. For Encrypt and Sign the stored ids are kept when the key ring cannot
				// be read.
				bool usesKeys = task.Action == PgpTask.ActionTypes.Encrypt || task.Action == PgpTask.ActionTypes.Sign;
				if( usesKeys )
					GetKeys(false);
				// For Decrypt and VerifySignature the key table load fails on its default branch,
				// so _GetKeys receives an empty table and the task's Key is written as an empty
				// string.
				if( !usesKeys || m_keys != null )
					task.Key = _GetKeys(this.Key.Split('\n'), false);
				task.OutputASCII = this.OutputASCII;
				task.Password = this.Password;
				task.Result = this.ResultVariable;
				task.IncludeData = this.IncludeData;
				task.OldFormat = this.OldFormat;
				task.VerifySignature = this.VerifySignature;
				task.IsSourceVariable = this.IsSourceVariable;
				task.Source = this.Source;
				task.RemoveSource = this.RemoveSource;
				task.IsSourceSigned = this.IsSourceSigned;
				task.IsTargetVariable = this.IsTargetVariable;
				task.Target = this.Target;
				task.OverwriteExisting = this.OverwriteExisting;
			}

			/// <summary>
			/// Finds the position of the current Action label in ActionTypesString and casts it to
			/// the enum. A label missing from the list yields -1, which matches no case in the
			/// switch statements that branch on the action.
			/// </summary>
			public PgpTask.ActionTypes GetAction()
			{
				int index = Array.FindIndex(
					ActionTypesString,
					delegate(string item) { return item == this.Action; });
				return (PgpTask.ActionTypes)index;
			}

			/// <summary>
			/// Returns the cached or freshly loaded key labels as an array, in the table's
			/// OrderedList order. Any load error is shown to the user.
			/// </summary>
			public object[] GetKeys()
			{
				object[] keys = new object[0];

				HashTableUI hashtable = GetKeys(true);
				if( hashtable != null )
					keys = hashtable.OrderedList.ToArray();

				return keys;
			}

			/// <summary>
			/// Builds the list of selectable keys and caches it in m_keys. Setters that change the
			/// action or the relevant key ring set m_keys to null, which forces a reload. After a
			/// failure the partly filled or empty table is returned without caching it.
			/// </summary>
			public HashTableUI GetKeys(bool bShowMessage)
			{
				if( m_keys != null )
					return m_keys;

				// Assigned before loading so a failure still returns a non-null table for callers
				// to use.
				m_keys = new HashTableUI();
				string exception = null;

				// A TaskHelper is set up with the package's connections and variables so that ring
				// names can be resolved to file paths the same way the task resolves them.
				using( new Microsoft.DataWarehouse.Controls.WaitCursor() )
				using( TaskHelper th = new TaskHelper(Res.Pgp.Task) )
				{
					try
					{
						th.Init(
							m_connService.GetConnections(),
							this.Host.VariableDispenser,
							new EventSink(null),
							new LogSink(null));

						PgpTask.ActionTypes action = GetAction();
						switch( action )
						{
							case PgpTask.ActionTypes.Encrypt:
								// The ring is named either by a package variable or by a file
								// connection, depending on the flag. A null result from either
								// lookup is turned into an exception so that the catch below
								// reports it.
								string soursePublicKeyRing = IsPublicKeyRingVariable ?
									th.GetVariable(PublicKeyRing) :
									th.GetConnectionFile(PublicKeyRing);
								if( soursePublicKeyRing == null )
									throw new ApplicationException(Res.Pgp.PublicKeyRingInvalid);
								// GetDecoderStream accepts both armored and binary key ring files.
								using( Stream keyIn = Org.BouncyCastle.Bcpg.OpenPgp.PgpUtilities.GetDecoderStream(File.OpenRead(soursePublicKeyRing)) )
								{
									Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRingBundle pgpPub = new Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRingBundle(keyIn);
									foreach( object o in pgpPub.GetKeyRings() )
									{
										Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRing kRing = (Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyRing)o;
										string id = string.Empty;
										foreach( object k in kRing.GetPublicKeys() )
										{
											Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKey key = (Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKey)k;
											// Only the low 32 bits of the 64-bit key id are kept,
											// in uppercase hex without leading zeros. For example,
											// id 0x1122334455667788 becomes "55667788".
											string kid = (key.KeyId & 0xFFFFFFFFL).ToString("X");
											// The master key's first user id names the ring; later
											// keys in the same ring reuse this label.
											if( key.IsMasterKey )
											{
												foreach( string userId in key.GetUserIds() )
												{
													id = string.Format("{0} ({1})", userId, kid);
													break;
												}
											}
											// The first encryption-capable key in the ring is
											// stored under the current label and ends the ring.
											// When that key is a subkey, the label shows the
											// master key's short id while the stored value is the
											// subkey's id. If two rings produce the same label,
											// the later ring overwrites the earlier one.
											if( key.IsEncryptionKey )
											{
												m_keys[id] = kid;
												break;
											}
										}
									}
								}
								break;
							case PgpTask.ActionTypes.Sign:
								// The secret ring is resolved the same way as the public ring,
								// through a variable or a file connection.
								string sourceSecretKeyRing = IsSecretKeyRingVariable ?
									th.GetVariable(SecretKeyRing) :
									th.GetConnectionFile(SecretKeyRing);
								if( sourceSecretKeyRing == null )
									throw new ApplicationException(Res.Pgp.SecretKeyRingInvalid);
								using( Stream keyIn = Org.BouncyCastle.Bcpg.OpenPgp.PgpUtilities.GetDecoderStream(File.OpenRead(sourceSecretKeyRing)) )
								{
									Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRingBundle pgpSec = new Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRingBundle(keyIn);
									foreach( object o in pgpSec.GetKeyRings() )
									{
										Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRing kRing = (Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKeyRing)o;
										foreach( object k in kRing.GetSecretKeys() )
										{
											Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKey key = (Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKey)k;
											string kid = (key.KeyId & 0xFFFFFFFFL).ToString("X");
											// Only the first signing-capable secret key of each
											// ring is considered. It is listed under its first
											// user id, and a signing key with no user ids adds
											// nothing for that ring.
											if( key.IsSigningKey )
											{
												foreach( string userId in key.UserIds )
												{
													string id = string.Format("{0} ({1})", userId, kid);
													m_keys[id] = kid;
													break;
												}
												break;
											}
										}
									}
								}
								break;
							// Only Encrypt and Sign have key lists. Any other action throws here,
							// the exception is caught below, and the result is an empty, uncached
							// table.
							default:
								throw new ApplicationException("Unhandled action type.");
						}
					}
					catch( Exception xc )
					{
						// Every failure, including a missing file or a malformed ring, is reduced
						// to its message so that it can be shown after the wait cursor is
						// released.
						exception = xc.Message;
					}
				}

				// The local copy keeps the partly filled table available to return, while clearing
				// m_keys lets the next call try the load again.
				HashTableUI keys = m_keys;
				if( exception != null )
				{
					m_keys = null;
					if( bShowMessage )
						UtilsUI.ShowException(exception);
				}

				return keys;
			}

			/// <summary>
			/// The node holds no unmanaged resources, so there is nothing to release.
			/// </summary>
			public void Dispose()
			{
			}

			#region Implementation of ICustomTypeDescriptor

			/// <summary>
			/// These descriptor members pass noCustomTypeDesc = true so that TypeDescriptor reads
			/// the class metadata directly instead of calling back into this ICustomTypeDescriptor
			/// implementation.
			/// </summary>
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
			/// <summary>
			/// Builds the grid's property list from scratch each time. Name, Description, Action
			/// and the source come first, followed by a set that depends on the action. For each
			/// toggle pair, only the variable form or only the connection form is added, based on
			/// the matching Is*Variable flag.
			/// </summary>
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection baseProps = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList newProps = new ArrayList();

				//Common settings

				newProps.Add(baseProps.Find("Name", false));
				newProps.Add(baseProps.Find("Description", false));
				newProps.Add(baseProps.Find("Action", false));
				newProps.Add(baseProps.Find("IsSourceVariable", false));
				// Source and SourceVariable share one field, so only the form that matches the
				// flag is shown.
				newProps.Add(IsSourceVariable ?
								baseProps.Find("SourceVariable", false) :
								baseProps.Find("Source", false)
							);

				// Toggles and the Action property carry RefreshProperties.All, so changing them
				// makes the grid call this method again and rebuild the list.
				PgpTask.ActionTypes action = GetAction();
				switch( action )
				{
					case PgpTask.ActionTypes.Encrypt:
						newProps.Add(baseProps.Find("OutputASCII", false));
						newProps.Add(baseProps.Find("OldFormat", false));
						newProps.Add(baseProps.Find("IsPublicKeyRingVariable", false));
						newProps.Add(IsPublicKeyRingVariable ?
										baseProps.Find("PublicKeyRingVariable", false) :
										baseProps.Find("PublicKeyRing", false)
									);
						newProps.Add(baseProps.Find("Key", false));
						newProps.Add(baseProps.Find("RemoveSource", false));
						newProps.Add(baseProps.Find("IsSourceSigned", false));
						newProps.Add(baseProps.Find("OverwriteExisting", false));
						newProps.Add(baseProps.Find("IsTargetVariable", false));
						newProps.Add(IsTargetVariable ?
										baseProps.Find("TargetVariable", false) :
										baseProps.Find("Target", false)
									);
						break;

					// Decrypt uses the secret ring and password, and shows the signature ring
					// choice only when VerifySignature is on.
					case PgpTask.ActionTypes.Decrypt:
						newProps.Add(baseProps.Find("IsSecretKeyRingVariable", false));
						newProps.Add(IsSecretKeyRingVariable ?
										baseProps.Find("SecretKeyRingVariable", false) :
										baseProps.Find("SecretKeyRing", false)
									);
						newProps.Add(baseProps.Find("Password", false));
						newProps.Add(baseProps.Find("OverwriteExisting", false));
						newProps.Add(baseProps.Find("IsTargetVariable", false));
						newProps.Add(IsTargetVariable ?
										baseProps.Find("TargetVariable", false) :
										baseProps.Find("Target", false)
									);
						newProps.Add(baseProps.Find("VerifySignature", false));
						// The Signature* ring properties forward to the public key ring fields, so
						// Decrypt's signature check edits the same value that Encrypt and
						// VerifySignature use.
						if( VerifySignature )
						{
							newProps.Add(baseProps.Find("IsSignaturePublicKeyRingVariable", false));
							newProps.Add(IsSignaturePublicKeyRingVariable ?
											baseProps.Find("SignaturePublicKeyRingVariable", false) :
											baseProps.Find("SignaturePublicKeyRing", false)
										);
						}
						break;

					case PgpTask.ActionTypes.Sign:
						newProps.Add(baseProps.Find("OutputASCII", false));
						newProps.Add(baseProps.Find("IsSecretKeyRingVariable", false));
						newProps.Add(IsSecretKeyRingVariable ?
										baseProps.Find("SecretKeyRingVariable", false) :
										baseProps.Find("SecretKeyRing", false)
									);
						newProps.Add(baseProps.Find("Key", false));
						newProps.Add(baseProps.Find("Password", false));
						newProps.Add(baseProps.Find("IncludeData", false));
						newProps.Add(baseProps.Find("OverwriteExisting", false));
						newProps.Add(baseProps.Find("IsSignatureVariable", false));
						newProps.Add(IsSignatureVariable ?
										baseProps.Find("SignatureVariable", false) :
										baseProps.Find("Signature", false)
									);
						break;

					case PgpTask.ActionTypes.VerifySignature:
						newProps.Add(baseProps.Find("IsPublicKeyRingVariable", false));
						newProps.Add(IsPublicKeyRingVariable ?
										baseProps.Find("PublicKeyRingVariable", false) :
										baseProps.Find("PublicKeyRing", false)
									);
						newProps.Add(baseProps.Find("ResultVariable", false));
						newProps.Add(baseProps.Find("IsSignatureVariable", false));
						newProps.Add(IsSignatureVariable ?
										baseProps.Find("SignatureVariable", false) :
										baseProps.Find("Signature", false)
									);
						break;

					// An Action label that is not in the list ends up here and throws, which stops
					// the grid from building its property list.
					default:
						throw new ApplicationException("Unhandled action type.");
				}

				// The typed array is needed because the PropertyDescriptorCollection constructor
				// takes PropertyDescriptor[] and not an ArrayList.
				PropertyDescriptor[] props =
					(PropertyDescriptor[])newProps.ToArray(typeof(PropertyDescriptor));
				return new PropertyDescriptorCollection(props);
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}
			/// <summary>
			/// Every property belongs to this node, including the forwarding ones.
			/// </summary>
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			#endregion

			// Props
			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get { return m_name; }
				set { m_name = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get { return m_description; }
				set { m_description = value; }
			}

			[TypeConverter(typeof(ListConverter))]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.List("GetActionTypes")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "ActionDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string Action
			{
				get { return m_action; }
				// Switching action clears every value whose meaning depends on the action, and it
				// drops the key cache so the next key lookup reads the ring that fits the new
				// action. The Is*Variable flags, ResultVariable and the boolean options are kept.
				set
				{
					if( m_action != value )
					{
						m_action = value;
						this.PublicKeyRing = string.Empty;
						this.SecretKeyRing = string.Empty;
						this.Password = string.Empty;
						this.Key = string.Empty;
						m_keys = null;
						this.Source = string.Empty;
						this.Target = string.Empty;
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsPublicKeyRingDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsPublicKeyRingVariable
			{
				get { return m_isPublicKeyRingVariable; }
				// The ring name is cleared on every switch, because a variable name is not valid
				// as a connection name and a connection name is not valid as a variable name.
				set
				{
					if( m_isPublicKeyRingVariable != value )
					{
						m_isPublicKeyRingVariable = value;
						this.PublicKeyRing = string.Empty;
					}
				}
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string PublicKeyRing
			{
				get { return m_publicKeyRing; }
				// Only Encrypt lists keys from the public ring, so only that action clears the
				// selected keys and the cache when this ring changes.
				set
				{
					if( m_publicKeyRing != value )
					{
						m_publicKeyRing = value;

						PgpTask.ActionTypes action = GetAction();
						if( action == PgpTask.ActionTypes.Encrypt )
						{
							this.Key = string.Empty;
							m_keys = null;
						}
					}
				}
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingVarDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string PublicKeyRingVariable
			{
				// Shares storage with PublicKeyRing, which makes its change rules apply here as
				// well.
				get { return PublicKeyRing; }
				set { PublicKeyRing = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "OutputASCIIDescription")]
			public bool OutputASCII
			{
				get { return m_outputASCII; }
				set { m_outputASCII = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsSecretKeyRingDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsSecretKeyRingVariable
			{
				// Switching between a connection and a variable clears SecretKeyRing, and under
				// Sign this also clears Key through that setter.
				get { return m_isSecretKeyRingVariable; }
				set
				{
					if( m_isSecretKeyRingVariable != value )
					{
						m_isSecretKeyRingVariable = value;
						this.SecretKeyRing = string.Empty;
					}
				}
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "SecretKeyRingDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string SecretKeyRing
			{
				get { return m_secretKeyRing; }
				// Only Sign lists keys from the secret ring, so only that action clears Key and
				// the cache here.
				set
				{
					if( m_secretKeyRing != value )
					{
						m_secretKeyRing = value;

						PgpTask.ActionTypes action = GetAction();
						if( action == PgpTask.ActionTypes.Sign )
						{
							this.Key = string.Empty;
							m_keys = null;
						}
					}
				}
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "SecretKeyRingVarDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string SecretKeyRingVariable
			{
				get { return SecretKeyRing; }
				set { SecretKeyRing = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "KeyDescription")]
			[Editor(typeof(KeysEditor), typeof(UITypeEditor))]
			public string Key
			{
				// Holds newline-separated labels while the node is in use. StoreProps converts
				// them to ';'-separated ids when it writes the task.
				get { return m_key; }
				set { m_key = value; }
			}

			/// <summary>
			/// The grid masks this value on screen; the plain text still goes to the task in
			/// StoreProps.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "PasswordDescription")]
			[PasswordPropertyText(true)]
			public string Password
			{
				get { return m_password; }
				set { m_password = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "ResultVariableDescription")]
			public string ResultVariable
			{
				get { return m_result; }
				set { m_result = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IncludeDataDescription")]
			public bool IncludeData
			{
				get { return m_includeData; }
				set { m_includeData = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SettingsCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "OldFormatDescription")]
			public bool OldFormat
			{
				get { return m_oldFormat; }
				set { m_oldFormat = value; }
			}

			/// <summary>
			/// Clears Source on every switch, since the same field holds either a connection name
			/// or a variable name.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsSourceDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsSourceVariable
			{
				get { return m_isSourceVariable; }
				set
				{
					if( m_isSourceVariable != value )
					{
						m_isSourceVariable = value;
						this.Source = string.Empty;
					}
				}
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "SourceDescription")]
			public string Source
			{
				get { return m_source; }
				set { m_source = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "SourceVarDescription")]
			public string SourceVariable
			{
				// Same field as Source; GetProperties shows only one of the two.
				get { return m_source; }
				set { m_source = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "RemoveFileDescription")]
			public bool RemoveSource
			{
				get { return m_removeSource; }
				set { m_removeSource = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SourceCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsSourceSignedDescription")]
			public bool IsSourceSigned
			{
				get { return m_isSourceSigned; }
				set { m_isSourceSigned = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsTargetDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsTargetVariable
			{
				get { return m_isTargetVariable; }
				set
				{
					if( m_isTargetVariable != value )
					{
						m_isTargetVariable = value;
						this.Target = string.Empty;
					}
				}
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "TargetDescription")]
			public string Target
			{
				get { return m_target; }
				set { m_target = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "TargetVarDescription")]
			public string TargetVariable
			{
				get { return m_target; }
				set { m_target = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsSignatureDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsSignatureVariable
			{
				// Reads and writes the target's flag field, so toggling it empties the value that
				// Target, TargetVariable, Signature and SignatureVariable all share.
				get { return m_isTargetVariable; }
				set
				{
					if( m_isTargetVariable != value )
					{
						m_isTargetVariable = value;
						this.Target = string.Empty;
					}
				}
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "SignatureDescription")]
			public string Signature
			{
				// Stored in the target field: for Sign and VerifySignature, the signature file or
				// variable is what StoreProps writes to the task as Target.
				get { return m_target; }
				set { m_target = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "SignatureVarDescription")]
			public string SignatureVariable
			{
				get { return m_target; }
				set { m_target = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "TargetCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "OverwriteDescription")]
			public bool OverwriteExisting
			{
				get { return m_overwriteExisting; }
				set { m_overwriteExisting = value; }
			}

			/// <summary>
			/// Grid refresh is needed because the Decrypt layout adds or removes the signature ring
			/// properties based on this flag.
			/// </summary>
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "VerifySignatureDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool VerifySignature
			{
				get { return m_verifySignature; }
				set { m_verifySignature = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "IsPublicKeyRingDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsSignaturePublicKeyRingVariable
			{
				// Forwards to the public ring flag, so toggling it also clears PublicKeyRing, and
				// under Encrypt it clears Key as well.
				get { return IsPublicKeyRingVariable; }
				set { IsPublicKeyRingVariable = value; }
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("FileConnectionType")]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string SignaturePublicKeyRing
			{
				// Forwards to PublicKeyRing, which clears the key selection when the action is
				// Encrypt.
				get { return PublicKeyRing; }
				set { PublicKeyRing = value; }
			}

			[TypeConverter(typeof(VariableEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Variable]
			[LocalizablePropertyCategory(typeof(Res.Pgp), "SignatureCategory")]
			[LocalizablePropertyDescription(typeof(Res.Pgp), "PublicKeyRingVarDescription")]
			[RefreshProperties(RefreshProperties.All)]
			public string SignaturePublicKeyRingVariable
			{
				get { return SignaturePublicKeyRing; }
				set { SignaturePublicKeyRing = value; }
			}

			#region Browsable(false)

			/// <summary>
			/// Connection types allowed for ring, source and target connections; the Connection
			/// attributes name this property.
			/// </summary>
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new string[]{"FILE", "FLATFILE"}; }
			}
			#endregion

			/// <summary>
			/// The List attribute on Action names this method as the source of its drop-down
			/// entries; it returns the shared static array.
			/// </summary>
			public object[] GetActionTypes()
			{
				return ActionTypesString;
			}

			/// <summary>
			/// Exposes the task host so that GetKeys can reach the package's variable dispenser.
			/// </summary>
			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_taskHost; }
			}

			// Implementation

			private string _GetKeys(string [] selectedKeys, bool isKeys)
			{
				// Converts between the two key formats through the key table. With isKeys true,
				// each stored id is looked up in the table's ValueToKey map to find its label, and
				// the labels are joined with "\n". With isKeys false, each label is looked up in
				// the table to find its id, and the ids are joined with ";". Entries missing from
				// the table are skipped.
				string text = string.Empty;
				HashTableUI hashtable = GetKeys(false);
				if( hashtable != null )
				{
					Hashtable ht = isKeys ? hashtable.ValueToKey : hashtable;
					string sep = isKeys ? "\n" : ";";
					for( int i = 0, count = selectedKeys.Length; i < count; ++i )
					{
						string key = selectedKeys[i];

						//Hex conversion
						if( isKeys && !string.IsNullOrEmpty(key) )
						{
							// Ids of up to eight hex digits parse as hex and are looked up
							// unchanged. Any other numeric value is read as a decimal Int64 and
							// reduced to the low 32 bits in hex. For example, "4294967297" becomes
							// 0x100000001 masked to "1". A string that is neither hex nor decimal
							// makes Convert.ToInt64 throw.
							int checkKeyNumber = 0;
							if( !int.TryParse(
									key,
									System.Globalization.NumberStyles.AllowHexSpecifier,
									System.Globalization.NumberFormatInfo.CurrentInfo,
									out checkKeyNumber) )
							{
								key = (Convert.ToInt64(key) & 0xFFFFFFFFL).ToString("X");
							}
						}

						// Contains checks keys, so the lookup is always of a label or id against
						// the direction chosen above, and empty split entries only match if the
						// table holds an empty key.
						if( ht.Contains(key) )
						{
							if( !string.IsNullOrEmpty(text) ) text += sep;
							text += (string)ht[key];
						}
					}
				}
				return text;
			}

			private string		m_name;
			private string		m_description;
			private string		m_action;
			private bool		m_isPublicKeyRingVariable;
			private string		m_publicKeyRing;
			private bool		m_isSecretKeyRingVariable;
			private string		m_secretKeyRing;
			private string		m_key;
			private bool		m_outputASCII;
			private string		m_password;
			/// <summary>
			/// m_result and m_target start empty and not null, while the other strings stay null
			/// until LoadProps fills them.
			/// </summary>
			private string		m_result = string.Empty;
			private bool		m_includeData;
			private bool		m_oldFormat;
			private bool		m_verifySignature;
			private bool		m_isSourceVariable;
			private string		m_source;
			private bool		m_removeSource;
			private bool		m_isSourceSigned;
			private bool		m_isTargetVariable;
			private string		m_target = string.Empty;
			private bool		m_overwriteExisting;

			private TaskHost m_taskHost;
			private IDtsConnectionService m_connService;
			private IDtsVariableService m_varService;

			/// <summary>
			/// Cache of label to short key id for the current action and ring; null means not
			/// loaded yet or the last load failed.
			/// </summary>
			private HashTableUI m_keys;
		}
	}

	#endregion

}

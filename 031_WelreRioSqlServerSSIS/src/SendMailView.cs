/*
 * Provides the property-grid editor for a mail-sending task in the package designer. The host
 * calls OnInitialize, which wraps the task's TaskHost in a SendMailNode, copies the task's
 * settings into that node with LoadProps, and gives the node to the grid. OnValidate checks the
 * edited values, and OnCommit writes them back through StoreProps. SendMailNode implements
 * ICustomTypeDescriptor so that GetProperties shows only the properties that fit the current
 * choices: new mail or an existing message, the signing and encryption flags, each address or body
 * source, and the delivery type. Several visible properties are aliases over one backing field,
 * and flag setters clear the field they govern whenever the flag changes.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Collections;
using WelreRio.SqlServer.SSIS.Attributes;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// One view of the task editor. It owns the grid and the node being edited, and each host
	/// callback hands its work to that node.
	/// </summary>
	[HelpContext("http://www.welrerio.com/ssis/send-mail-task")]
	internal sealed class SendMailView : UserControl, IDisposable, IDTSTaskUIView
	{
		/// <summary>
		/// Docked to fill the control. Its selected object stays null until OnInitialize assigns
		/// the node.
		/// </summary>
		private BasePropertyGrid mPropertyGrid;

		/// <summary>
		/// Edited copy of the task's settings. It is created in OnInitialize and read by OnCommit,
		/// OnValidate and the explicit Dispose.
		/// </summary>
		private SendMailNode mNode;
		/// <summary>
		/// Designer container, released in Dispose(bool) when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Constructors

		/// <summary>
		/// Only builds the child controls. No task is bound until the host calls OnInitialize.
		/// </summary>
		internal SendMailView()
		{
			InitializeComponent();
		}

		#endregion

		#region IDispose Members

		~SendMailView()
		{
			base.Dispose();
		}

		/// <summary>
		/// Explicit interface implementation. It first runs the control's own disposal, then the
		/// node's, whose Dispose body is empty.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();

			mNode.Dispose();
		}

		#endregion

		#region Implementation of IDTSTaskUIView

		/// <summary>
		/// Copies the node's values into the task and its host. Node setters only change node
		/// fields, so the task keeps its earlier settings until this runs.
		/// </summary>
		public void OnCommit(object o)
		{
			mNode.StoreProps();
		}

		/// <summary>
		/// Binds the view to a task. A null task throws ArgumentNullException, and a TaskHost whose
		/// inner object is not a SendMailTask throws ArgumentException. connectionService becomes
		/// the node's service provider.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeView, TreeNode node, object task, object connectionService)
		{
			if (task == null)
				throw new ArgumentNullException("task", Res.Common.CantInitializeToNull);
			
			// An argument that is not a TaskHost fails here with InvalidCastException, before the
			// type check below.
			TaskHost host = (TaskHost) task;

			if(!(host.InnerObject is SendMailTask))
				throw new ArgumentException(Res.SendMail.MustInitializeToTask, "task");

			// The node constructor throws if either the connection service or the host site's
			// variable service is unavailable.
			mNode = new SendMailNode(host, connectionService);

			// Loading happens before the grid gets the node. Before LoadProps, every source
			// selector holds an empty string, and AddSourceProperty throws for any string not
			// found in _sourceTypes.
			mNode.LoadProps();

			// From here on, the grid edits the node's properties, never the task itself.
			mPropertyGrid.LocalizableSelectedObject = mNode;
		}

		/// <summary>
		/// Leaves both ref arguments as the caller passed them, so the view never blocks a
		/// selection change.
		/// </summary>
		public void OnLoseSelection(ref bool bCanLooseSelection, ref string reason)
		{
		}

		public void OnSelection()
		{
		}

		/// <summary>
		/// Display strings for the three source kinds. An entry's index is the integer value of the
		/// matching SourceTypes member: LoadProps indexes with (int)enum, and GetSourceType turns
		/// the index back into the enum. Reordering the array therefore changes which stored
		/// setting each string stands for.
		/// </summary>
		private static readonly string[] _sourceTypes = new string[] { 
			Res.SendMail.SourceTypeDirect, 
			Res.SendMail.SourceTypeFile, 
			Res.SendMail.SourceTypeVariable };

		/// <summary>
		/// Checks the rules in order and reports only the first one that fails. For example, a new
		/// mail with an empty From and a signed message without a key reports FromInvalid alone. If
		/// every check passes, valid and message keep whatever the caller set.
		/// </summary>
		public void OnValidate(ref bool valid, ref string message)
		{
			// At least From must be specified for a new message
			if (mNode.IsNewMail && string.IsNullOrEmpty(mNode.From))
			{
				valid = false;
				message = Res.SendMail.FromInvalid;
			}
			// Source must be specified to an existing message in order to edit it
			else if (!mNode.IsNewMail && string.IsNullOrEmpty(mNode.Source))
			{
				valid = false;
				message = Res.SendMail.SourceInvalid;
			}
			// Private key must be specified if signed
			else if (mNode.IsSigned && string.IsNullOrEmpty(mNode.PrivateKey))
			{
				valid = false;
				message = Res.SendMail.PrivateKeyInvalid;
			}
			// Password must be specified if signed
			else if (mNode.IsSigned && string.IsNullOrEmpty(mNode.Password))
			{
				valid = false;
				message = Res.SendMail.PasswordInvalid;
			}
			// Certificate must be specified if encrypted
			else if (mNode.IsEncrypted && string.IsNullOrEmpty(mNode.Certificate))
			{
				valid = false;
				message = Res.SendMail.CertificateInvalid;
			}
			// Connection must be specified for SMTP
			else if (mNode.Location == SendMailTask.DeliveryTypes.Server && string.IsNullOrEmpty(mNode.Connection))
			{
				valid = false;
				message = Res.Common.InvalidConnection;
			}
			// Target must be specified for File delivery
			else if (mNode.Location == SendMailTask.DeliveryTypes.File && string.IsNullOrEmpty(mNode.Target))
			{
				// Target reads and writes the same backing field as Connection, so this check and
				// the Server check above both test one stored string.
				valid = false;
				message = Res.SendMail.TargetInvalid;
			}
		}

		#endregion

		#region IDesign Implementation

		/// <summary>
		/// Holds an editable copy of every task setting and acts as the object the grid inspects.
		/// The SortProperties list orders properties by name, and GetProperties also finds them by
		/// exact name, so renaming a property means updating both string lists.
		/// </summary>
		[Microsoft.DataTransformationServices.Controls.SortProperties(new string[] { 
			"Name", "Description", 
			"StopOnFailure", 

			// Mail Category

			"IsNewMail",
			"From",
			
			"IsSubjectVariable",
			"SubjectVariable",
			"Subject",

			"ToSource",
			"ToDirect",
			"ToFile",
			"ToVariable",

			"CcSource",
			"CcDirect",
			"CcFile",
			"CcVariable",

			"BccSource",
			"BccDirect",
			"BccFile",
			"BccVariable",

			"HeadersSource",
			"HeadersDirect",
			"HeadersFile",
			"HeadersVariable",

			"BodyTextSource",
			"BodyTextDirect",
			"BodyTextFile",
			"BodyTextVariable",

			"BodyHtmlSource",
			"BodyHtmlDirect",
			"BodyHtmlFile",
			"BodyHtmlVariable",

			"Priority",

			"IsAttachmentVariable",
			"AttachmentVariable",
			"Attachment",

			"IsSourceVariable",
			"Source",
			"SourceVariable",
			"RemoveSource",

			// Signature category

			"IsSigned",
			"IsPrivateKeyVariable",
			"PrivateKey",
			"PrivateKeyVariable",
			"Password",

			// Encrypt category

			"IsEncrypted",
			"IsCertificateVariable",
			"Certificate",
			"CertificateVariable",

			// Delivery category

			"Location",
			"IsTargetVariable",
			"Target",
			"TargetVariable",
			"OverwriteExisting"
		 })]
		internal sealed class SendMailNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			// Stores the TaskHost and gets two services: the connection service comes from the
			// serviceProvider argument, and the variable service comes from the host's Site. A
			// missing service throws ArgumentNullException whose parameter text names the service
			// type.
			public SendMailNode(TaskHost node, object serviceProvider)
			{
				mTaskHost = node;

				// Get the services from the TaskUIHost
				IDtsConnectionService connectionService = (IDtsConnectionService)serviceProvider;
				// An explicit cast lets null through, so null is caught here. An object of the
				// wrong type already failed the cast with InvalidCastException.
				if (null == connectionService)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, typeof(IDtsConnectionService)));
				}

				// Get the connection manager UI service so I can create a new one if needed.
				mConnectionService = connectionService;

				// Uses "as", so a site that lacks the service yields null and reaches the check
				// below, not a cast exception.
				mVariableService = node.Site.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
				if (null == mVariableService)
				{
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, typeof(IDtsVariableService)));
				}
			}
			// Dispose has an empty body, so this finalizer does no cleanup.
			~SendMailNode()
			{
				Dispose();
			}

			// Copies the host's name and description and every task setting into the node. It must
			// run before the grid reads the node.
			public void LoadProps()
			{
				Name = mTaskHost.Name;
				Description = mTaskHost.Description;

				SendMailTask task = (SendMailTask) mTaskHost.InnerObject;

				IsNewMail = task.IsNewMail;
				From = task.From;

				// Each mode flag is assigned before its value throughout this method. Changing a
				// flag clears its value, so the reverse order would erase the value just loaded.
				IsSubjectVariable = task.IsSubjectVariable;
				Subject = task.Subject;

				// Turns the stored enum into its display string by index. An enum whose integer
				// value is 1 selects _sourceTypes[1], the file entry. Because ToSource is set
				// first, the clear it triggers happens before ToDirect is loaded.
				ToSource = _sourceTypes[(int)task.ToSource];
				ToDirect = task.To;

				CcSource = _sourceTypes[(int)task.CcSource];
				CcDirect = task.Cc;

				BccSource = _sourceTypes[(int)task.BccSource];
				BccDirect = task.Bcc;

				HeadersSource = _sourceTypes[(int)task.HeadersSource];
				HeadersDirect = task.Headers;

				BodyTextSource = _sourceTypes[(int)task.BodyTextSource];
				BodyTextDirect = task.BodyText;

				BodyHtmlSource = _sourceTypes[(int)task.BodyHtmlSource];
				BodyHtmlDirect = task.BodyHtml;

				Priority = task.Priority;

				IsAttachmentVariable = task.IsAttachmentVariable;
				Attachment = task.Attachment;

				IsSourceVariable = task.IsSourceVariable;
				Source = task.Source;
				RemoveSource = task.RemoveSource;

				IsSigned = task.IsSigned;
				IsPrivateKeyVariable = task.IsPrivateKeyVariable;
				PrivateKey = task.PrivateKey;
				Password = task.m_password;

				IsEncrypted = task.IsEncrypted;
				IsCertificateVariable = task.IsCertificateVariable;
				Certificate = task.Certificate;

				// Location is set before Target because a change of Location clears the backing
				// field that Target shares.
				Location = task.Delivery;
				IsTargetVariable = task.IsTargetVariable;
				Target = task.Target;
				OverwriteExisting = task.OverwriteExisting;
			}

			// Writes the node back into the host and task field by field, mirroring LoadProps.
			// Each source string goes back through GetSourceType to become its enum.
			public void StoreProps()
			{
				mTaskHost.Name = this.Name;
				mTaskHost.Description = Description;

				// The same cast as in LoadProps; OnInitialize already checked the inner object's
				// type.
				SendMailTask task = (SendMailTask) mTaskHost.InnerObject;

				task.IsNewMail = IsNewMail;
				task.From = From;

				task.IsSubjectVariable = IsSubjectVariable;
				task.Subject = Subject;

				// Round trip example: a ToSource that LoadProps filled from _sourceTypes[2] gives
				// FindIndex 2, which casts back to the same enum value. This holds as long as the
				// three resource strings differ, because FindIndex returns the first match.
				task.ToSource = GetSourceType(ToSource);
				task.To = ToDirect;

				task.CcSource = GetSourceType(CcSource);
				task.Cc = CcDirect;

				task.BccSource = GetSourceType(BccSource);
				task.Bcc = BccDirect;

				task.HeadersSource = GetSourceType(HeadersSource);
				task.Headers = HeadersDirect;

				task.BodyTextSource = GetSourceType(BodyTextSource);
				task.BodyText = BodyTextDirect;

				task.BodyHtmlSource = GetSourceType(BodyHtmlSource);
				task.BodyHtml = BodyHtmlDirect;

				task.Priority = Priority;

				task.IsAttachmentVariable = IsAttachmentVariable;
				task.Attachment = Attachment;

				task.IsSourceVariable = IsSourceVariable;
				task.Source = Source;
				task.RemoveSource = RemoveSource;

				task.IsSigned = IsSigned;
				task.IsPrivateKeyVariable = IsPrivateKeyVariable;
				task.PrivateKey = PrivateKey;
				task.Password = Password;

				task.IsEncrypted = IsEncrypted;
				task.IsCertificateVariable = IsCertificateVariable;
				task.Certificate = Certificate;

				// Location becomes the task's Delivery value, and Target carries the shared field
				// that also backs Connection.
				task.Delivery = Location;
				task.IsTargetVariable = IsTargetVariable;
				task.Target = Target;
				task.OverwriteExisting = OverwriteExisting;
			}

			#region IDisposable Members

			// The node holds nothing to release. The method exists so the view and the finalizer
			// can call it.
			public void Dispose()
			{
			}

			#endregion

			#region ICustomTypeDescriptor Members

			// These descriptor members forward to TypeDescriptor with noCustomTypeDesc set to
			// true. That reads this class's metadata directly instead of calling back into this
			// ICustomTypeDescriptor implementation, which would recurse.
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

			// Builds the visible property set from the node's current state. The general switches
			// always appear. Then only the members that fit the mail mode, signing, encryption and
			// delivery type are added. Properties marked RefreshProperties.All make the grid ask
			// again after a change, so toggling a flag reshapes the list.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Find is case-sensitive here (ignoreCase false), so each name string must match
				// the property name exactly.
				PropertyDescriptorCollection collection = TypeDescriptor.GetProperties(this, attributes, true);
				ArrayList properties = new ArrayList();

				// General category
				properties.Add(collection.Find("Name", false));
				properties.Add(collection.Find("Description", false));

				// These four switches are always shown because they decide which groups appear
				// below.
				properties.Add(collection.Find("IsNewMail", false));
				properties.Add(collection.Find("IsSigned", false));
				properties.Add(collection.Find("IsEncrypted", false));
				properties.Add(collection.Find("Location", false));

				// Mail category
				if (IsNewMail)
				{
					// New mail: From, subject, recipients, headers, bodies, priority and
					// attachments are shown.
					properties.Add(collection.Find("From", false));

					properties.Add(collection.Find("IsSubjectVariable", false));
					// Only one of each value pair appears. With IsSubjectVariable true, the
					// variable picker is shown; otherwise the text editor is shown. Both edit the
					// same field.
					properties.Add(IsSubjectVariable ? collection.Find("SubjectVariable", false) : collection.Find("Subject", false));

					// Each call adds two entries: the source selector and the one alias that
					// matches its current choice.
					AddSourceProperty(collection, properties, "To");
					AddSourceProperty(collection, properties, "Cc");
					AddSourceProperty(collection, properties, "Bcc");

					AddSourceProperty(collection, properties, "Headers");

					AddSourceProperty(collection, properties, "BodyText");
					AddSourceProperty(collection, properties, "BodyHtml");

					properties.Add(collection.Find("Priority", false));

					properties.Add(collection.Find("IsAttachmentVariable", false));
					properties.Add(IsAttachmentVariable ? collection.Find("AttachmentVariable", false) : collection.Find("Attachment", false));
				}
				else
				{
					// Existing message: only the source of the message and whether to remove it
					// are shown.
					properties.Add(collection.Find("IsSourceVariable", false));
					properties.Add(IsSourceVariable ? collection.Find("SourceVariable", false) : collection.Find("Source", false));
					properties.Add(collection.Find("RemoveSource", false));
				}

				// Signature category
				if (IsSigned)
				{
					// The key and password stay hidden unless signing is on. Hiding them does not
					// clear the stored values.
					properties.Add(collection.Find("IsPrivateKeyVariable", false));
					properties.Add(IsPrivateKeyVariable ? collection.Find("PrivateKeyVariable", false) : collection.Find("PrivateKey", false));

					properties.Add(collection.Find("Password", false));
				}

				// Encrypt category
				if (IsEncrypted)
				{
					// With encryption off, the certificate stays hidden but keeps its value.
					properties.Add(collection.Find("IsCertificateVariable", false));
					properties.Add(IsCertificateVariable ? collection.Find("CertificateVariable", false) : collection.Find("Certificate", false));
				}

				// Delivery category
				switch (Location)
				{
					// Server delivery shows only the connection picker, which is filtered by the
					// ConnectionType list.
					case SendMailTask.DeliveryTypes.Server:
						properties.Add(collection.Find("Connection", false));
						break;

					// File delivery shows the target, either as a file connection or a variable,
					// plus the overwrite switch.
					case SendMailTask.DeliveryTypes.File:
						properties.Add(collection.Find("IsTargetVariable", false));
						properties.Add(IsTargetVariable ? collection.Find("TargetVariable", false) : collection.Find("Target", false));
						properties.Add(collection.Find("OverwriteExisting", false));
						break;
						
					// Any other delivery value stops the property listing with this exception.
					default:
						throw new ApplicationException("Internal error, unknown DeliveryType");
				}

				// ToArray with the element type produces a typed array, which the
				// PropertyDescriptorCollection constructor requires.
				return new PropertyDescriptorCollection((PropertyDescriptor[]) properties.ToArray(typeof(PropertyDescriptor)));
			}

			// Adds the selector named prefix + "Source", then the alias that fits its value. For
			// prefix "Cc", that is CcSource followed by CcDirect, CcFile or CcVariable.
			private void AddSourceProperty(PropertyDescriptorCollection collection, ArrayList list, string prefix)
			{
				list.Add(collection.Find(prefix + "Source", false));

				// The selector's current string is read by composed name through Utils.GetProperty
				// and mapped to the enum. A string not in _sourceTypes gives -1, which matches no
				// case.
				switch (GetSourceType((string)Utils.GetProperty(this, prefix + "Source")))
				{
					case SendMailTask.SourceTypes.DirectInput:
						list.Add(collection.Find(prefix + "Direct", false));
						break;

					case SendMailTask.SourceTypes.FileConnection:
						list.Add(collection.Find(prefix + "File", false));
						break;

					case SendMailTask.SourceTypes.Variable:
						list.Add(collection.Find(prefix + "Variable", false));
						break;

					default:
						// Reached by an empty or unknown selector string, including the initial
						// empty value if LoadProps has not run.
						throw new Exception("Internal error, unexpected source type!");
				}
			}

			// The parameterless overload applies no attribute filter, so it lists the same set as
			// the filtered overload.
			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}

			// Every listed descriptor belongs to this node, so the node itself is the owner for
			// all of them.
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			#region // Properties //

			#region // General category //

			// Copied to and from TaskHost.Name, not to the inner task.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
			public string Name
			{
				set { _name = value; }
				get { return _name; }
			}

			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
			public string Description
			{
				set { _description = value; }
				get { return _description; }
			}

			#endregion

			#region // Mail category //

			// Switches the grid between composing a new mail and working from an existing message.
			// The refresh attribute makes GetProperties run again, so the groups change.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsNewMailDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsNewMail
			{
				set {  _inewmail = value; }
				get { return _inewmail; }
			}

			// Edited through a plain-text dialog. OnValidate requires it to be non-empty when
			// IsNewMail is true.
			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter sender email address", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "FromDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string From
			{
				set { _from = value; }
				get { return _from; }
			}

			// Chooses between a literal subject and a variable. Subject and SubjectVariable share
			// one field, so a change of mode clears it.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsSubjectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsSubjectVariable
			{
				set { 
					// Clears only on a real change. Setting the same value keeps the subject,
					// which LoadProps depends on.
					if (_isubjectvariable != value)
					{
						_isubjectvariable = value;
						Subject = string.Empty;
					}
				}
				get { return _isubjectvariable; }
			}

			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail Subject", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "SubjectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string Subject
			{
				set { _subject = value; }
				get { return _subject; }
			}

			// Alias over Subject that offers a variable picker. GetProperties shows it only when
			// IsSubjectVariable is true.
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "SubjectVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string SubjectVariable
			{
				set { Subject = value; }
				get { return Subject; }
			}

			// Holds one of the _sourceTypes display strings, picked from the list that
			// GetSourceTypes supplies. Changing it clears ToDirect, because ToDirect, ToFile and
			// ToVariable all share one field, and a value in one form has no meaning in another.
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ListAttribute("GetSourceTypes")]
			[TypeConverter(typeof(ListConverter))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public string ToSource
			{
				set { 
					if (_tosource != value)
					{
						_tosource = value;
						ToDirect = string.Empty;
					}
				}
				get { return _tosource; }
			}

			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail To", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailDirectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string ToDirect
			{
				set { _todirect = value; }
				get { return _todirect; }
			}

			// Alias over ToDirect with a file-connection picker, filtered by the
			// FileConnectionType list. It is shown when ToSource is the file entry.
			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string ToFile
			{
				set { ToDirect = value; }
				get { return ToDirect; }
			}

			// Alias over ToDirect with a variable picker. It is shown when ToSource is the
			// variable entry.
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string ToVariable
			{
				set { ToDirect = value; }
				get { return ToDirect; }
			}

			// Same selector pattern as ToSource: a change clears CcDirect, which CcFile and
			// CcVariable also use.
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ListAttribute("GetSourceTypes")]
			[TypeConverter(typeof(ListConverter))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public string CcSource
			{
				set { 
					if (_ccsource != value)
					{
						_ccsource = value; 
						CcDirect = string.Empty;
					}
				}
				get { return _ccsource; }
			}

			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail Cc", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailDirectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string CcDirect
			{
				set { _ccdirect = value; }
				get { return _ccdirect; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string CcFile
			{
				set { CcDirect = value; }
				get { return CcDirect; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string CcVariable
			{
				set { CcDirect = value; }
				get { return CcDirect; }
			}

			// Same selector pattern for Bcc, sharing one field with BccDirect, BccFile and
			// BccVariable.
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ListAttribute("GetSourceTypes")]
			[TypeConverter(typeof(ListConverter))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public string BccSource
			{
				set { 
					if (_bccsource != value)
					{
						_bccsource = value; 
						BccDirect = string.Empty;
					}
				}
				get { return _bccsource; }
			}

			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail Bcc", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailDirectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BccDirect
			{
				set { _bccdirect = value; }
				get { return _bccdirect; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BccFile
			{
				set { BccDirect = value; }
				get { return BccDirect; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "EmailVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BccVariable
			{
				set { BccDirect = value; }
				get { return BccDirect; }
			}

			// Same selector pattern for extra headers: HeadersDirect, HeadersFile and
			// HeadersVariable share one field.
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ListAttribute("GetSourceTypes")]
			[TypeConverter(typeof(ListConverter))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "HeadersSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public string HeadersSource
			{
				set
				{
					if (_headerssource != value)
					{
						_headerssource = value;
						HeadersDirect = string.Empty;
					}
				}
				get { return _headerssource; }
			}

			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail headers", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "HeadersDirectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string HeadersDirect
			{
				set { _headersdirect = value; }
				get { return _headersdirect; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "HeadersFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string HeadersFile
			{
				set { HeadersDirect = value; }
				get { return HeadersDirect; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "HeadersVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string HeadersVariable
			{
				set { HeadersDirect = value; }
				get { return HeadersDirect; }
			}

			// Same selector pattern for the plain-text body.
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ListAttribute("GetSourceTypes")]
			[TypeConverter(typeof(ListConverter))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyTextSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public string BodyTextSource
			{
				set { 
					if (_bodytextsource != value)
					{
						_bodytextsource = value;
						BodyTextDirect = string.Empty;
					}
				}
				get { return _bodytextsource; }
			}

			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail body text", null, "plain")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyTextDirectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BodyTextDirect
			{
				set { _bodytextdirect = value; }
				get { return _bodytextdirect; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyTextFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BodyTextFile
			{
				set { BodyTextDirect = value; }
				get { return BodyTextDirect; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyTextVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BodyTextVariable
			{
				set { BodyTextDirect = value; }
				get { return BodyTextDirect; }
			}

			// Same selector pattern for the HTML body.
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ListAttribute("GetSourceTypes")]
			[TypeConverter(typeof(ListConverter))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyHtmlSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public string BodyHtmlSource
			{
				set { 
					if (_bodyhtmlsource != value)
					{
						_bodyhtmlsource = value;
						BodyHtmlDirect = string.Empty;
					}
				}
				get { return _bodyhtmlsource; }
			}

			// Unlike the plain-text fields, the dialog for this one is given the "xml" mode.
			[Editor(typeof(TextDialogEditor), typeof(UITypeEditor))]
			[TextDialogAttribute("Enter mail HTML body", null, "xml")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyHtmlDirectDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BodyHtmlDirect
			{
				set { _bodyhtmldirect = value; }
				get { return _bodyhtmldirect; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyHtmlFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BodyHtmlFile
			{
				set { BodyHtmlDirect = value; }
				get { return BodyHtmlDirect; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "BodyHtmlVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string BodyHtmlVariable
			{
				set { BodyHtmlDirect = value; }
				get { return BodyHtmlDirect; }
			}

			// Shown whenever IsNewMail is true, and passed to the task unchanged.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "PriorityDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public SendMailTask.PriorityTypes Priority
			{
				set { _priority = value; }
				get { return _priority; }
			}

			// A change of mode clears Attachment, because AttachmentVariable reads the same field.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsAttachmentDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsAttachmentVariable
			{
				set { 
					if (_iattachmentvariable != value)
					{
						_iattachmentvariable = value;
						Attachment = string.Empty;
					}
				}
				get { return _iattachmentvariable; }
			}

			// Edited with a multiple-file editor, but stored as one string in _attachment.
			[Editor(typeof(MultipleFilesEditor), typeof(UITypeEditor))]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "AttachmentDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string Attachment
			{
				set { _attachment = value; }
				get { return _attachment; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "AttachmentVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string AttachmentVariable
			{
				set { Attachment = value; }
				get { return Attachment; }
			}

			// A change of mode clears the message source, which both Source and SourceVariable
			// use.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsSourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsSourceVariable
			{
				set { 
					if (_iSourceVariable != value)
					{
						_iSourceVariable = value;
						Source = string.Empty;
					}
				}
				get { return _iSourceVariable; }
			}

			// File connection that holds an existing message. OnValidate requires it when
			// IsNewMail is false.
			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "SourceDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string Source
			{
				set { _source = value; }
				get { return _source; }
			}

			// Writes _source directly. Since Source's setter only assigns, this behaves the same
			// as going through Source.
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "SourceVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public string SourceVariable
			{
				set { _source = value; }
				get { return _source; }
			}

			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "RemoveFileDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "MailCategory")]
			public bool RemoveSource
			{
				set { _removesource = value; }
				get { return _removesource; }
			}

			#endregion

			#region // Signature category //

			// Only shows or hides the signing group and clears nothing. OnValidate then demands a
			// key and a password.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsSignedDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "SignatureCategory")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsSigned
			{
				set { _issigned = value; }
				get { return _issigned; }
			}

			// A change of mode clears PrivateKey, which PrivateKeyVariable shares.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsPrivateKeyDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "SignatureCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsPrivateKeyVariable
			{
				set { 
					if (_ipkeyvariable != value)
					{
						_ipkeyvariable = value;
						PrivateKey = string.Empty;
					}
				}
				get { return _ipkeyvariable; }
			}

			// File connection for the signing key. It is filtered by FileConnectionType and is
			// shown only when IsPrivateKeyVariable is false.
			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "PrivateKeyDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "SignatureCategory")]
			public string PrivateKey
			{
				set { _privatekey = value; }
				get { return _privatekey; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "PrivateKeyVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "SignatureCategory")]
			public string PrivateKeyVariable
			{
				set { PrivateKey = value; }
				get { return PrivateKey; }
			}

			// PasswordPropertyText makes the grid mask the value as it is typed.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "PasswordDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "SignatureCategory")]
			[PasswordPropertyText(true)] 
			public string Password
			{
				set { _password = value; }
				get { return _password; }
			}

			#endregion

			#region // Encrypt category //

			// Like IsSigned, only shows or hides its group. OnValidate then requires a
			// certificate.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsEncryptedDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "EncryptCategory")]
			[RefreshProperties(RefreshProperties.All)]
			public bool IsEncrypted
			{
				set	 { _isencrypted = value; }
				get	 { return _isencrypted; }
			}

			// A change of mode clears Certificate, which CertificateVariable shares.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsCertificateDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "EncryptCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsCertificateVariable
			{
				set {
					if (_icertvariable != value)
					{
						_icertvariable = value;
						Certificate = string.Empty;
					}
				}
				get { return _icertvariable; }
			}

			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "CertificateDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "EncryptCategory")]
			public string Certificate
			{
				set { _certificate = value; }
				get { return _certificate; }
			}

			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "CertificateVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "EncryptCategory")]
			public string CertificateVariable
			{
				set { Certificate = value; }
				get { return Certificate; }
			}

			#endregion

			#region // Delivery // 

			// Picks Server or File delivery. A real change clears _connection, the field that both
			// Connection and Target use, so a server connection name never becomes a file target,
			// or the other way round.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsDeliveryDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "DeliveryCategory")]
			[RefreshProperties(RefreshProperties.All)]
			public SendMailTask.DeliveryTypes Location
			{
				set { 
					if (_deliverytype != value)
					{
						_deliverytype = value;
						_connection = string.Empty;
					}
				}
				get { return _deliverytype; }
			}

			// Connection picker filtered by the ConnectionType list. It uses the same _connection
			// field as Target.
			[ConnectionAttribute("ConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "ConnectionDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "DeliveryCategory")]
			public string Connection
			{
				set { _connection = value; }
				get { return _connection; }
			}

			// A change of mode clears Target, and so clears the shared _connection field.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "IsTargetDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "DeliveryCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[NonEssential]
			public bool IsTargetVariable
			{
				set {
					if (_itargetvariable != value)
					{
						_itargetvariable = value;
						Target = string.Empty;
					}
				}
				get { return _itargetvariable; }
			}

			// Shares _connection with Connection. GetProperties shows it only for File delivery,
			// when IsTargetVariable is false.
			[ConnectionAttribute("FileConnectionType")]
			[TypeConverter(typeof(ConnectionEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "TargetDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "DeliveryCategory")]
			public string Target
			{
				set { _connection = value; }
				get { return _connection; }
			}

			// Alias over Target, and so over _connection, with a variable picker.
			[VariableAttribute]
			[TypeConverter(typeof(VariableEditor))] 
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "TargetVarDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "DeliveryCategory")]
			public string TargetVariable
			{
				set { Target = value; }
				get { return Target; }
			}

			// Shown only for File delivery, and stored unchanged in the task.
			[LocalizablePropertyDescriptionAttribute(typeof(Res.SendMail), "OverwriteDescription")]
			[LocalizablePropertyCategoryAttribute(typeof(Res.SendMail), "DeliveryCategory")]
			public bool OverwriteExisting
			{
				set { _overwritefile = value; }
				get { return _overwritefile; }
			}

			#endregion

			#region Infrastructure

			// Named by the ConnectionAttribute strings on the file pickers. Browsable(false) keeps
			// it off the grid, and each read builds a new array.
			[Browsable(false)]
			public string[] FileConnectionType
			{
				get { return new string[] {"FILE","FOLDER"}; }
			}

			// Named by the ConnectionAttribute on Connection to list the allowed connection kinds.
			// It is hidden from the grid.
			[Browsable(false)]
			public string[] ConnectionType
			{
				get { return new string[] {"SMTP", "SQLMAIL"}; }
			}
			
			// The ListAttribute on every source selector refers to this method by name, so the two
			// must be renamed together. It returns the shared static array itself, not a copy.
			public object[] GetSourceTypes()
			{
				return _sourceTypes;
			}

			// Hidden from the grid. It exposes the TaskHost that LoadProps and StoreProps work on.
			[Browsable(false)]
			public TaskHost Host
			{
				get { return mTaskHost;  }
			}

			#endregion

			#endregion

			#region // Implementation //

			#region // General category //

			private string _name;
			private string _description;

			#endregion

			#region // Mail category //

			// Defaults before LoadProps: new mail is on and every other flag is off.
			bool _inewmail = true, _iattachmentvariable = false, _icertvariable = false, 
				_ipkeyvariable = false, _iSourceVariable = false, _issigned = false,
				_itargetvariable = false, _removesource = false, _overwritefile = false,
				_isubjectvariable = false, _isencrypted = false;

			// Every string starts empty. Empty source selectors match no _sourceTypes entry until
			// LoadProps fills them.
			string _from = string.Empty, _source = string.Empty, _subject = string.Empty,
				_tosource = string.Empty, _todirect = string.Empty,
				_ccsource = string.Empty, _ccdirect = string.Empty,
				_bccsource = string.Empty, _bccdirect = string.Empty,
				_headerssource = string.Empty, _headersdirect = string.Empty,
				_bodytextsource = string.Empty, _bodytextdirect = string.Empty,
				_bodyhtmlsource = string.Empty, _bodyhtmldirect = string.Empty,
				_attachment = string.Empty, _privatekey = string.Empty,
				_password = string.Empty, _certificate = string.Empty,
				_connection = string.Empty;

			// Default priority until LoadProps copies the task's value.
			SendMailTask.PriorityTypes _priority = SendMailTask.PriorityTypes.Normal;

			#endregion

			#region // Delivery category //

			// Server delivery is the default, so an unloaded node shows the Connection picker.
			SendMailTask.DeliveryTypes _deliverytype = SendMailTask.DeliveryTypes.Server;

			#endregion

			// Maps a display string to its index in _sourceTypes and casts that index to the enum.
			// An unlisted string gives -1, which AddSourceProperty rejects through its default
			// case.
			private SendMailTask.SourceTypes GetSourceType(string st)
			{
				return (SendMailTask.SourceTypes)Array.FindIndex(_sourceTypes, b => b == st);
			}

			// Set once in the constructor. LoadProps and StoreProps cast its inner object to
			// SendMailTask.
			TaskHost mTaskHost;

			// Both services are obtained and checked in the constructor, which throws if either
			// one is missing.
			IDtsConnectionService mConnectionService;
			IDtsVariableService mVariableService;

			#endregion
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases the designer container only during explicit disposal. The base call always
			// runs so the control's own resources are freed.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.mPropertyGrid = new WelreRio.SqlServer.SSIS.BasePropertyGrid();
			this.SuspendLayout();
			// 
			// mPropertyGrid
			// 
			this.mPropertyGrid.CommandsVisibleIfAvailable = false;
			this.mPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mPropertyGrid.LocalizableSelectedObject = null;
			this.mPropertyGrid.Location = new System.Drawing.Point(0, 0);
			this.mPropertyGrid.Name = "mPropertyGrid";
			this.mPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.mPropertyGrid.Size = new System.Drawing.Size(357, 376);
			this.mPropertyGrid.TabIndex = 0;
			this.mPropertyGrid.ToolbarVisible = true;
			// 
			// SendMailView
			// 
			this.Controls.Add(this.mPropertyGrid);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "SendMailView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

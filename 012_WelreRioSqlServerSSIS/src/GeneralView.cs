/*
 * Presents a task's general settings (name, description, connection type, connection manager and
 * database) in a categorized property grid inside an SSIS task editor. OnInitialize builds a
 * GeneralNode around the task host, the connection service and the shared Config object, then
 * hands the node to the grid. The grid reads the node's properties through its
 * ICustomTypeDescriptor methods. Name, description, connection and database edits go straight into
 * Config. The node opens an SsisConnection lazily from the chosen connection manager and caches
 * it, dropping it whenever the type or connection changes; that cached connection fills the
 * database list and decides whether Database is read-only. OnValidate requires a non-blank name
 * and, when ShowDatabase is set, a database that the server actually lists.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Data;

	using Microsoft.DataWarehouse.Controls;
	using Microsoft.DataTransformationServices.Controls;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;

	[System.Reflection.ObfuscationAttribute(Exclude=true, ApplyToMembers=false)]
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.ssis-tools.example/ssis/database-configuration")]
	internal class GeneralView :
		System.Windows.Forms.UserControl,
		IDisposable,
		IDTSTaskUIView
	{
		/// <summary>
		/// Settings shared by the view and its node: the node's setters write into this same
		/// instance and OnValidate reads it back.
		/// </summary>
		internal class Configuration
		{
			public string Name;
			public string Description;
			public string Connection;
			public string Database;
			/// <summary>
			/// When false, GetProperties hides every database-category property and OnValidate
			/// skips both database checks.
			/// </summary>
			public bool   ShowDatabase;

			public Configuration()
			{
				this.ShowDatabase = true;
			}
		}

		private static class Sql
		{
			/// <summary>
			/// Lists the name of every database on the server; GetDatabases keeps column 0 of each
			/// row.
			/// </summary>
			public static string SelectDatabases = "SELECT name FROM sys.databases";
		}

		/// <summary>
		/// Choices for the ConnectionType drop-down; the constructor can still set a value outside
		/// this list, taken from a connection manager's creation name.
		/// </summary>
		private static string[] ConnectionTypesString = new string[]{"OLEDB", "ADO", "ADO.NET"};

		/// <summary>
		/// The reference is readonly; the GeneralNode built in OnInitialize edits this same object.
		/// </summary>
		public readonly Configuration Config = new Configuration();

		/// <summary>
		/// Node that handles configuration presentation.
		/// </summary>
		[SortProperties(new string[]{"Name", "Description", "ConnectionType", "Connection", "Database"})]
		private class GeneralNode :
			IDisposable,
			ICustomTypeDescriptor,
			ISelectionNode
		{
			private TaskHost                m_taskHost;
			private IDtsConnectionService   m_connService;
			// Cached by _GetConnection, and disposed and cleared whenever ConnectionType or
			// Connection changes, so the next read reopens it.
			private SsisConnection          m_connectionObject;
			private string                  m_connectionType;
			private Configuration			m_config;

			public GeneralNode(TaskHost taskHost,
				IDtsConnectionService connService, Configuration config)
			{
				this.m_taskHost         = taskHost;
				this.m_connectionType   = "OLEDB";              // OLEDB is assumed by default.
				this.m_config = config;

				// Get connection service
				if (connService == null)
				{
					throw new ArgumentNullException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
				}

				this.m_connService      = connService;

				// Determine connection type.
				Connections connections = this.m_connService.GetConnections();

				// An existing manager decides the type: any creation name starting with ADO.NET
				// collapses to the single list entry "ADO.NET", and other names are taken as they
				// are. A name that isn't found leaves OLEDB.
				if (connections.Contains(m_config.Connection))
				{
					ConnectionManager cm = connections[m_config.Connection];
					if (cm.CreationName.StartsWith("ADO.NET"))
					{
						this.m_connectionType = "ADO.NET";
					}
					else
					{
						this.m_connectionType = cm.CreationName;
					}
				}
			}

			~GeneralNode()
			{
				this.Dispose();
			}

			// Releases only the cached connection; the node owns nothing else that needs
			// disposing.
			public void Dispose()
			{
				if (m_connectionObject != null)
				{
					m_connectionObject.Dispose();
				}
			}

			// ICustomTypeDescriptor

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

			// Runs on every grid refresh. It opens the connection if needed, makes Database
			// read-only when the manager already names an initial catalog, and then rebuilds the
			// collection without database-category properties if ShowDatabase is false.
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, attributes, true);

				if (props != null)
				{
					SsisConnection conn = this._GetConnection(true);
					if (conn != null)
					{
						// For example, InitialCatalog "Sales" locks Database, while an empty
						// catalog leaves it editable.
						this._SetReadOnly(props, "Database", !string.IsNullOrEmpty(conn.InitialCatalog));
					}

					ArrayList array = new ArrayList();
					foreach (PropertyDescriptor desc in props)
					{
						LocalizablePropertyCategoryAttribute a = (LocalizablePropertyCategoryAttribute)desc.Attributes[typeof(LocalizablePropertyCategoryAttribute)];
						// Properties without a category attribute, and those in GeneralCategory
						// such as Name and Description, are always kept.
						if (m_config.ShowDatabase || a == null || a.Category != Res.Common.DatabaseCategory)
						{
							array.Add(desc);
						}
					}

					PropertyDescriptor[] arr = (PropertyDescriptor[])array.ToArray(typeof(PropertyDescriptor));
					props = new PropertyDescriptorCollection(arr);
				}

				return props;
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}

			// The grid reads and writes every property on this node itself.
			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}

			// Overload named by Database's ListAttribute; it passes true, so failures while
			// filling the drop-down are shown to the user.
			public object[] GetDatabases()
			{
				return this.GetDatabases(true).ToArray();
			}

			// Returns an empty list when there is no connection or the query throws. OnValidate
			// passes false, so there a failing query yields an empty list and the database check
			// fails instead of showing a dialog.
			public System.Collections.ArrayList GetDatabases(bool bShowMessage)
			{
				System.Collections.ArrayList dbNames = new ArrayList();

				SsisConnection conn = this._GetConnection(bShowMessage);
				if (conn != null)
				{
					// The cursor is disposed in finally, so it is restored even when the query
					// fails.
					WaitCursor cursor = new WaitCursor();

					try 
					{
						DataRowCollection rows = conn.ExecuteQueryMulti(GeneralView.Sql.SelectDatabases, new object[]{}, true);
						foreach (DataRow row in rows)
						{
							dbNames.Add(row[0]);
						}
					}
					catch (Exception ex)
					{
						if(bShowMessage)
						{
							UtilsUI.ShowException(ex);
						}
					}
					finally
					{
						cursor.Dispose();
					}
				}

				return dbNames;
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get
				{
					return this.m_config.Name;
				}
				set
				{
					this.m_config.Name = value;
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common),"GeneralCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get
				{
					return this.m_config.Description;
				}
				set
				{
					this.m_config.Description = value;
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "DatabaseCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "ConnectionTypeDesc")]
			[RefreshProperties(RefreshProperties.All)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetConnectionTypes")]
			public string ConnectionType
			{
				get
				{
					return this.m_connectionType;
				}
				// Changing the type clears Connection and Database and drops the cached
				// connection; RefreshProperties.All makes the grid re-read every property
				// afterwards.
				set
				{
					if (value != this.m_connectionType)
					{
						this.m_connectionType = value;
						this.m_config.Connection  = null;
						this.m_config.Database    = null;
						if (m_connectionObject != null)
						{
							m_connectionObject.Dispose();
							m_connectionObject = null;
						}
					}
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "DatabaseCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "ConnectionDescription")]
			[RefreshProperties(RefreshProperties.All)]
			[TypeConverter(typeof(ConnectionEditor))]
			[WelreRio.SqlServer.SSIS.Attributes.Connection("ConnectionType")]
			public string Connection
			{
				get
				{
					return this.m_config.Connection;
				}
				set
				{
					// A new connection replaces the cached one and copies its InitialCatalog into
					// Database. If opening fails, _GetConnection sets Connection back to null,
					// which reenters this setter and stops there because null opens nothing.
					if (value != m_config.Connection)
					{
						this.m_config.Connection = value;

						if (m_connectionObject != null)
						{
							m_connectionObject.Dispose();
							m_connectionObject = null;
						}

						SsisConnection conn = this._GetConnection(true);
						if (conn != null)
						{
							this.m_config.Database	 = conn.InitialCatalog;
						}
					}
				}
			}

			[LocalizablePropertyCategoryAttribute(typeof(Res.Common), "DatabaseCategory")]
			[LocalizablePropertyDescriptionAttribute(typeof(Res.Common), "DatabaseDesc")]
			[ReadOnly(false)]
			[Editor(typeof(ListEditor), typeof(System.Drawing.Design.UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[WelreRio.SqlServer.SSIS.Attributes.ListAttribute("GetDatabases")]
			public string Database
			{
				get
				{
					return m_config.Database;
				}
				set
				{
					if (value != m_config.Database)
					{
						this.m_config.Database = value;
					}
				}
			}

			/// <summary>
			/// Sets property read only while being dynamically created.
			/// </summary>
			/// <param name="props">Descriptors.</param>
			/// <param name="property">Property name.</param>
			/// <param name="readOnly">True or false.</param>
			private void _SetReadOnly(PropertyDescriptorCollection props, string property, bool readOnly)
			{
				// Finds the property's ReadOnlyAttribute and sets its private isReadOnly field by
				// reflection, stopping at the first match; Database declares ReadOnly(false), so
				// such an attribute is there to change.
				PropertyDescriptor pd = props.Find(property, true);

				for (int i = 0, count = pd.Attributes.Count; i < count; i++)
				{
					ReadOnlyAttribute a = pd.Attributes[i] as System.ComponentModel.ReadOnlyAttribute;

					if (a != null)
					{
						UtilsUI.SetField(a, "isReadOnly", readOnly);
						return;
					}
				}
			}

			private SsisConnection _GetConnection(bool bShowMessage)
			{
				// Opens a connection only when none is cached and a name is set that differs from
				// the NewConnection_1P text formatted with an empty argument.
				if (this.m_connectionObject == null && this.Connection != null && 
					this.Connection != String.Format(Res.Common.NewConnection_1P, String.Empty))
				{
					WaitCursor cursor = new WaitCursor();
					m_connectionObject = UtilsUI.GetConnection(
						this.m_connService.GetConnections(), this.Connection, bShowMessage);

					// A failed open resets Connection through its setter, so the grid no longer
					// shows a name that cannot be used.
					if (m_connectionObject == null)
					{
						this.Connection = null;
					}
					cursor.Dispose();
				}

				return m_connectionObject;
			}

			public object[] GetConnectionTypes()
			{
				return ConnectionTypesString;
			}

			[System.ComponentModel.Browsable(false)]
			public TaskHost Host
			{
				get
				{
					return m_taskHost;
				}
			}
		}

		private System.ComponentModel.IContainer    components = null;

        private WelreRio.SqlServer.SSIS.BasePropertyGrid propertyGridGeneral;
		/// <summary>
		/// Created in OnInitialize; it stays null until then.
		/// </summary>
		private GeneralNode                         m_generalNode;

		internal GeneralView()
		{
			this.InitializeComponent();
		}

		~GeneralView()
		{
			base.Dispose();
		}

		#region IDisposable

		/// <summary>
		/// Disposes the control first, then the node's cached connection.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose();
			this.m_generalNode.Dispose();
		}

		#endregion
		#region IDTSTaskUIView

		/// <summary>
		/// This method is called when it's time to apply changes.
		/// </summary>
		/// <param name="taskHost"></param>
		public virtual void OnCommit(object taskHost)
		{
		}

		/// <summary>
		/// Both arguments are required; the casts assume the host passes a TaskHost and an
		/// IDtsConnectionService.
		/// </summary>
		public void OnInitialize(IDTSTaskUIHost treeHost, System.Windows.Forms.TreeNode viewNode, object taskHost, object connections)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			if (connections == null)
			{
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

			TaskHost          task     = (TaskHost)taskHost;
			IDtsConnectionService connSvc  = (IDtsConnectionService)connections;

			// Add node that handles general configuration.
			this.m_generalNode = new GeneralNode(task, connSvc, this.Config);

			// Binding the node makes the grid query GetProperties right away, which may already
			// open the connection.
			this.propertyGridGeneral.LocalizableSelectedObject = this.m_generalNode;
		}

		public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
		{
		}

		public void OnSelection()
		{
		}


		#endregion

		#region IDTSTaskUIView Members

		public void OnValidate(ref bool bViewIsValid, ref string reason)
		{
			// A null or whitespace-only name fails: "  " trims to empty.
			if (string.IsNullOrEmpty((this.Config.Name ?? String.Empty).Trim()))
            {
				bViewIsValid = false;
				reason = Res.Common.HostNameCannotBeEmpty;
				return;
			}

			if (this.Config.ShowDatabase)
			{
				// An empty database fails before any query is sent to the server.
				if (string.IsNullOrEmpty(Config.Database))
				{
					// No database selected. Not possible to validate
					bViewIsValid = false;
					reason = Res.Common.InvalidDatabase;
					return;
				}

				// Validate for proper db selection.
				bool isValid = false;
				ArrayList dbNames = this.m_generalNode.GetDatabases(false);
				foreach(string dbName in dbNames)
				{
					// Compares without regard to case, so "sales" matches a server entry "Sales";
					// Database reads the same Config value checked above.
					if (this.m_generalNode.Database.Equals(dbName, StringComparison.OrdinalIgnoreCase))
					{
						isValid = true;
						break;
					}
				}

				if (!isValid)
				{
					bViewIsValid = false;
					reason = Res.Common.InvalidDatabase;
				}
			}
		}

		#endregion

		/// <summary>
		/// Clean Up any Resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only designer components are released here; the node's connection is released
			// through IDisposable.Dispose.
			if( disposing )
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.propertyGridGeneral = new WelreRio.SqlServer.SSIS.BasePropertyGrid();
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
			this.Controls.Add(this.propertyGridGeneral);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "GeneralView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);
		}

	}
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.example/ssis/database-configuration")]
	internal sealed class GeneralView : UserControl, IDisposable, IDTSTaskUIView
	{
		public readonly Configuration Config = new Configuration();

		internal GeneralView()
		{
			InitializeComponent();
		}

		private static string[] drivers = new string[] {
					@"SqlNativeClient", 
					@"ADONet", 
					@"SqlClient"};

		/// <summary>
		/// The finalizer only calls base.Dispose(); it never touches the main node.
		/// </summary>
		~GeneralView()
		{
			base.Dispose();
		}

		void IDisposable.Dispose()
		{
			base.Dispose();
			// The main node may still be null if OnInitialize never ran.
			if (m_mainNode != null) m_mainNode.Dispose();
		}

		public void OnCommit(System.Object taskHost)
		{

		}

		public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode selectedTreeNode, object taskHost, object serviceProvider)
		{
			//
			// Check the parameters to make sure they are not null.
			//
			if (taskHost == null)
				throw new ArgumentNullException(@"taskHost", Res.Common.CantInitializeToNull);

			// This check only covers a null provider; a provider that is not an
			// IDtsConnectionService fails at the cast below instead.
			if (serviceProvider == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess, @"IDtsConnectionService"));
			//
			// Sets up the main node we deal with in the task UI.
			//
			TaskHost th = (TaskHost)taskHost;
			IDtsConnectionService srv = (IDtsConnectionService)serviceProvider;

			m_mainNode = new GeneralNode(th, srv, Config);

			//
			// Configure the Windows Forms PropertyGridEx object to use this new node, and place it in the Formview.
			//
			this._propGrid.LocalizableSelectedObject = m_mainNode;
		}

		public void OnLoseSelection(ref bool canLooseSelection, ref string errorMessage)
		{

		}

		public void OnSelection()
		{

		}

		public void OnValidate(ref bool valid, ref string errorMessage)
		{
			// A name of only whitespace counts as empty. Config.Name must not be null here, or
			// Trim throws.
			if (string.IsNullOrEmpty(Config.Name.Trim()))
			{
				valid = false;
				errorMessage = Res.Common.HostNameCannotBeEmpty;
				return;
			}

			// When the database category is hidden, no database is required and the server is not
			// queried.
			if (Config.ShowDatabase)
			{

				if (string.IsNullOrEmpty(Config.Database))
				{
					valid = false;
					errorMessage = Res.Common.InvalidDatabase;
					return;
				}

				bool found = false;
				// Silent lookup: a failed query gives an empty list, so the database reads as not
				// found instead of raising an error.
				foreach (string database in m_mainNode.GetDatabases(false))
				{
					// Matching ignores case, so "Sales" matches a server database listed as
					// "SALES".
					if (m_mainNode.Database.Equals(database, StringComparison.OrdinalIgnoreCase))
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					valid = false;
					errorMessage = Res.Common.InvalidDatabase;
				}
			}
		}

		/// <summary>
		/// Plain holder of the values the grid edits; GeneralNode reads and writes these fields
		/// directly.
		/// </summary>
		internal sealed class Configuration
		{
			public string Name;
			public string Description;
			public string Connection;
			public string Database;
			public bool ShowDatabase;

			public Configuration()
			{
				// The database fields show unless a caller clears this.
				ShowDatabase = true;
			}
		}
        ///////////////////////////////////////////////////////////////////////////
        //
        // This is the user interface node that the PropertyGrid uses to access properties,
        // display their values, categories and descriptions.  You use attributes in defining the properties of this class to 
        // do the work, using the Res class to pull the values out of the assembly's resources at runtime.  
        // 

        [Microsoft.DataTransformationServices.Controls.SortProperties(new string[] { "Name", "Description", 
			"ConnectionType", "Connection", "Database" })]
		private sealed class GeneralNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
		{
			private TaskHost m_Host;
			private IDtsConnectionService m_connectionService;
			private SsisConnection m_conn;
			private string m_type;
			private readonly Configuration config;

			//
			// Creates this class using the TaskHost that the base node is created
			// from and the IDtsConnectionService which is used to get back to the
			// Connections collection on the package.  Since most of this information is readonly,
			// this node is used by the UI, i.e. PropertyGrid, to get information about
			// the task the user will need.  Some of the information is editable, since the
			// user can change the connection managers the task can use.
			//
			public GeneralNode(TaskHost taskHost, IDtsConnectionService connSrv, Configuration config)
			{
				m_Host = taskHost;
				// The first driver is the default when the saved connection is missing.
				m_type = drivers[0];
				this.config = config;

				if (connSrv == null)
					throw new ArgumentNullException(string.Format(Res.Common.CantAccess, @"IDtsConnectionService"));
				else
					m_connectionService = connSrv;

				//
				// Turns the string into a connection manager class if it exists, otherwise
				// it is null.
				//
				Connections connections = m_connectionService.GetConnections();
				// Only a connection that still exists in the package decides the type.
				if (connections.Contains(config.Connection))
				{
					ConnectionManager conn = connections[config.Connection];
					// Any creation name starting with the third driver name maps to that driver,
					// so all its variants show as one entry in the list.
					if (conn.CreationName.StartsWith(drivers[2]))
					{
						m_type = drivers[2];
					}
					else
					{
						m_type = conn.CreationName;
					}
				}
			}

			~GeneralNode()
			{
				Dispose();
			}

			//
			// Used to cleanup the GeneralNode object
			public void Dispose()
			{
				if (m_conn != null) m_conn.Dispose();
			}
            //
            // All the GetXXXX methods implement the System.ComponentModel.ICustomTypeDescriptor interface.  Sometimes using the native method is good
            // enough, and either calls straight back to the base class, or passes "this" reference in.  When dynamically changing the set
            // of properties, or the values they return, these methods would have to be modified as well.
            //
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

			public object GetEditor(System.Type editorBaseType)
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

			//
			// PropertyDescriptors are dynamically created, using the TypeDescriptor class, using the arguments,
			// metatdata and attributes that they are constructed with.
			//
			public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				PropertyDescriptorCollection propDescCol = TypeDescriptor.GetProperties(this, attributes, true);
				
				if (propDescCol != null)
				{
					//
					// Make the Database property read-only when the connection
					// already specifies an initial catalog.
					//
					SsisConnection connRef = TryGetConnection(true);
					if (connRef != null)
					{
						// A connection with its own initial catalog fixes the database, so the
						// Database field becomes read-only.
						UtilsUI._SetReadOnly(propDescCol,"Database",!string.IsNullOrEmpty(connRef.InitialCatalog));
					}

					ArrayList removeArray = new ArrayList();
					foreach (PropertyDescriptor pd in propDescCol)
					{
						LocalizablePropertyCategoryAttribute attribute = (LocalizablePropertyCategoryAttribute)pd.Attributes[typeof(LocalizablePropertyCategoryAttribute)];
						// Properties in the database category are left out when ShowDatabase is
						// false; every other property is kept.
						if (!config.ShowDatabase && attribute != null && attribute.Category == Res.Common.DatabaseCategory)
						{
							continue;
						}
						removeArray.Add(pd);
					}

					propDescCol = new PropertyDescriptorCollection((PropertyDescriptor[])removeArray.ToArray(typeof(PropertyDescriptor)));
				}


				return propDescCol;
			}

			public PropertyDescriptorCollection GetProperties()
			{
				return GetProperties(new Attribute[0]);
			}

			public object GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
            //
            // This method is used to get the list of databases from the server.
            //
            public object[] GetDatabases()
			{
				// This overload feeds the Database drop-down through the List attribute.
				return GetDatabases(true).ToArray();
			}

			public ArrayList GetDatabases(bool silent)
			{
				ArrayList databases = new ArrayList();

				SsisConnection conn = TryGetConnection(silent);
				if (conn != null)
				{
					using (WaitCursor curs = new WaitCursor())
					{
						try
						{
							// The query skips database ids 1 to 4, so only ids above 4 are listed.
							foreach (DataRow row in conn.ExecuteQueryMulti(Sql.SelectDatabases, new object[0], true))
							{
								databases.Add(row[0]);
							}
						}
						catch (Exception exc)
						{
							// Despite the name, the exception is shown only when silent is true.
							if (silent)
							{
								UtilsUI.ShowException(exc);
							}
							// On failure the names read so far are returned, which may be none.
							return databases;
						}
					}
				}
				return databases;
			}
            //
            // This is the "Name" property.
            //
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
			public string Name
			{
				get { return config.Name; }
				set { config.Name = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
			public string Description
			{
				get { return config.Description; }
				set { config.Description = value; }
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "DatabaseCategory")]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[TypeConverter(typeof(ListConverter))]
			[LocalizablePropertyDescription(typeof(Res.Common), "ConnectionTypeDesc")]
			[List("GetConnectionTypes")]
			[RefreshProperties(RefreshProperties.All)]
			public string ConnectionType
			{
				get { return m_type; }
				set
				{
					// Changing the type clears the connection and database, since both belong to
					// the old type.
					if (value != m_type)
					{
						m_type = value;
						Connection = null;
						config.Database = null;
					}
				}
			}

			[TypeConverter(typeof(ConnectionEditor))]
			[LocalizablePropertyCategory(typeof(Res.Common), "DatabaseCategory")]
			[RefreshProperties(RefreshProperties.All)]
			[LocalizablePropertyDescription(typeof(Res.Common), "ConnectionDescription")]
			[Connection("ConnectionType")]
			public string Connection
			{
				get { return config.Connection; }
				set
				{
					if (value != config.Connection)
					{
						config.Connection = value;
						// The cached connection belongs to the old name, so it is disposed before
						// the new one is resolved.
						if (m_conn != null)
						{
							m_conn.Dispose();
							m_conn = null;
						}

						SsisConnection conn = TryGetConnection(true);
						if (conn != null)
						{
							// The database takes the connection's initial catalog, which may be
							// null or empty.
							config.Database = conn.InitialCatalog;
						}
					}
				}
			}

			[LocalizablePropertyCategory(typeof(Res.Common), "DatabaseCategory")]
			[List("GetDatabases")]
			[LocalizablePropertyDescription(typeof(Res.Common), "DatabaseDesc")]
			[TypeConverter(typeof(ListConverter))]
			[Editor(typeof(ListEditor), typeof(UITypeEditor))]
			[ReadOnly(false)]
			public string Database
			{
				get { return config.Database; }
				set
				{
					if (value != config.Database)
					{
						config.Database = value;
					}
				}
			}
            //
            // This method tries to upgrade the Connection string property into a real connection manager that can be used to open connections.  If it can not,
            // it clears the Connection property and returns NULL.
            //
            private SsisConnection TryGetConnection(bool silent)
			{
				// Resolves once and caches the result. Null and the "new connection" placeholder
				// are never resolved.
				if (m_conn == null && Connection != null && Connection != string.Format(Res.Common.NewConnection_1P, string.Empty))
				{
					using (new WaitCursor())
					{
						m_conn = UtilsUI.GetConnection(m_connectionService.GetConnections(), Connection, silent);
						if (m_conn == null)
						{
							// A name that cannot be resolved is cleared through the property
							// setter, which also resets the cache and the database.
							Connection = null;
						}
					}
				}
				return m_conn;
			}

			[Browsable(false)]
			public TaskHost Host
			{
				get { return m_Host; }
			}

			//
			// Implements the ability for the "ConnectionType" combo to work.
			//
			public object[] GetConnectionTypes()
			{
				// Hands out the shared static array, so a caller that changes it changes the list
				// for every instance.
				return drivers;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
			this._propGrid = new BasePropertyGrid();
			this.SuspendLayout();
			// 
			// m_propGrid
			// 
			// Set this Boolean to false to avoid letting the user see the command
			// verbs, i.e. command links at the bottom of the control, on the control.
			//
			this._propGrid.CommandsVisibleIfAvailable = false;
			//
			// This anchoring makes the main content view fill the full client area, and allow the grid
			// to grow and shrink as the user please.  Makes the UI more aesthetically pleasing.
			//
			this._propGrid.Dock = DockStyle.Fill;
			//
			// Make sure the node defined above is null
			//
			this._propGrid.LocalizableSelectedObject = null;
			//
			// Set up the physical layout.
			//
			this._propGrid.Location = new System.Drawing.Point(0, 0);
			//
			// Give the grid a nice name.
			//
			this._propGrid.Name = "m_propGrid";
			//
			// This property categorizes the grid into sorted categorized list of property
			// sheets when displayed.
			//
			this._propGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			//
			// Set up how the control is drawn.
			//
			this._propGrid.Size = new System.Drawing.Size(357, 376);
			this._propGrid.TabIndex = 0;
			//
			// This property controls if the toolbar is visible atop the property sheet for the user.
			//
			this._propGrid.ToolbarVisible = false;
			//
			// Add the control to the form controls.
			//
			this.Controls.Add(this._propGrid);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "GeneralView";
			this.Size = new System.Drawing.Size(357, 376);
			this.ResumeLayout(false);

		}

		private BasePropertyGrid _propGrid;
		private GeneralNode m_mainNode;

		#region sql

		private static class Sql
		{
			public static string SelectDatabases = @"
SELECT CONVERT(nvarchar(255), name) 
FROM sys.sysdatabases WHERE dbid > 4
";
		}

		#endregion
	}
}

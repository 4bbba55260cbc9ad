/*
 * Static helpers for the SSIS designer UI: message boxes, F1 help lookup, reflective member
 * access, saving task settings as "_"-prefixed variables, connection attach and release for
 * pipeline metadata, and table listing per connection type. It also holds the hook chain that
 * patches designers. HookContainerCreated subscribes to container creation for SSIS projects. Each
 * new designer host immediately gets a TypeDescriptorFilterService. On LoadComplete, the host's
 * private designer table is replaced by a DesignersHashTable. Reads from that table wrap the
 * object host and task UI of DataFlowTaskPlus tasks. The only static state is the cached help
 * object.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Serialization;
using Microsoft.DataWarehouse.Design;
using Microsoft.NetEnterpriseServers;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using Microsoft.DataWarehouse.VsIntegration.Hierarchy;
using Microsoft.VisualStudio.VSHelp;
using ComTypes = System.Runtime.InteropServices.ComTypes;
using WelreRio.ODBC;

namespace WelreRio.SqlServer.SSIS
{
	internal static class UtilsUI
	{
		//
		// Error message functions
		//

		public static void ShowInfo(string message)
		{
			// Information messages share the error path; only the symbol differs.
			ShowException(new Exception(message), ExceptionMessageBoxSymbol.Information);
		}
		
		public static void ShowException(string message)
		{
			ShowException(new Exception(message), ExceptionMessageBoxSymbol.Stop);
		}

		public static void ShowException(string message, ExceptionMessageBoxSymbol symbol)
		{
			ShowException(new Exception(message), symbol);
		}

		public static void ShowException(Exception exception)
		{
			ShowException(exception, ExceptionMessageBoxSymbol.Stop);
		}

		/// <summary>
		/// Every overload ends here; the box takes its caption from resources, shows only OK, and
		/// has no owner window.
		/// </summary>
		public static void ShowException(Exception exception, ExceptionMessageBoxSymbol symbol)
		{
			ExceptionMessageBox emb = new ExceptionMessageBox(
				exception,
				ExceptionMessageBoxButtons.OK,
				symbol,
				ExceptionMessageBoxDefaultButton.Button1);
			emb.Caption = Res.Common.LibraryTitle;
			emb.Buttons = ExceptionMessageBoxButtons.OK;
			emb.Show(null);
		}

		public delegate void ShowF1HelpErrorHandler(Exception e);

		public static bool ShowHelp(IDTSTaskUIHost host, ShowF1HelpErrorHandler errorHandler)
		{
			// Search for help context in task
			TreePanelHost tph = (TreePanelHost) host;
			// The current view is read through a non-public property; if it comes back null, the
			// overload below returns false.
			IDTSTaskUIView view = (IDTSTaskUIView) GetProperty(tph, "CurrentView");
			return ShowHelp(view, errorHandler);
		}

		public static bool ShowHelp(object view, ShowF1HelpErrorHandler errorHandler)
		{
			bool bHandled = false;
			if (view != null)
			{
				HelpContextAttribute attribute = null;
				object[] attributes = view.GetType().GetCustomAttributes(typeof(HelpContextAttribute), false);
				// A view that implements ICustomTypeDescriptor is asked through it, even when that
				// yields no HelpContextAttribute, and then the declared attributes are ignored.
				if (view is ICustomTypeDescriptor)
				{
					attribute = ((ICustomTypeDescriptor) view).GetAttributes()[typeof(HelpContextAttribute)] as HelpContextAttribute;
				}
				else if (attributes.Length > 0)
				{
					attribute = attributes[0] as HelpContextAttribute;
				}

				bHandled = ShowHelp(attribute, errorHandler);
			}

			return bHandled;
		}

		public static bool ShowHelp(HelpContextAttribute helpContextAttribute, ShowF1HelpErrorHandler errorHandler)
		{
			if (null != helpContextAttribute)
			{
				try
				{
					string f1Keyword = helpContextAttribute.F1Keyword;
					if (f1Keyword.StartsWith("http://"))
					{
						// Open URL in default browser
						OpenProductHelpTopicOnline(f1Keyword);
					}
					else
					{
						// Open help topic
						_DisplayTopicFromF1Keyword(f1Keyword);
					}
					// True means the display call did not throw; any exception is handed to
					// errorHandler, when one is given, and the result is false.
					return true;
				}
				catch (Exception ex)
				{
					if (null != errorHandler)
					{
						errorHandler(ex);
					}
				}
			}
			return false;
		}

		public static void OpenProductHelpTopicOnline(string helpTopicUrl)
		{
			string url = string.Format("{0}?v={1}&sql={2}", helpTopicUrl, Utils.GetProductVersion(), Utils.GetSqlVersion());
			Process.Start(url);
		}

		private static void _DisplayTopicFromF1Keyword(string f1Keyword)
		{
			using (new WaitCursor())
			{
				DexploreAppObjClass.DisplayTopicFromF1Keyword(f1Keyword);
			}
		}

		/// <summary>
		/// Creates the COM help object from its CLSID on first use and caches it in the static
		/// field, but re-applies the collection filter on every access. When the CLSID is not
		/// registered it returns null; the display call then throws, and ShowHelp catches that and
		/// reports it to errorHandler.
		/// </summary>
		private static Help DexploreAppObjClass
		{
			get
			{
				Guid clsidDexploreAppObjClass = new Guid("{639F725F-1B2D-4831-A9FD-874847682010}");
				string filterPath = "ms-help://MS.VSCC.v80";

				if (null == dexploreAppObjClass)
				{
					Type typedExploreAppObj = Type.GetTypeFromCLSID(clsidDexploreAppObjClass);
					if (null == typedExploreAppObj)
					{
						return null;
					}
					dexploreAppObjClass = (Help) Activator.CreateInstance(typedExploreAppObj);
				}
				dexploreAppObjClass.SetCollection(filterPath, null);
				return dexploreAppObjClass;
			}
		}

		private static Help dexploreAppObjClass;

		/// <summary>
		/// Returns null for an empty connection name or any failure. A failed Init is turned into
		/// an exception so that it takes the same path as other errors: an optional message box,
		/// then disposal of the partly initialised object. On success the caller receives the
		/// initialised object.
		/// </summary>
		public static SsisConnection GetConnection(Connections connections, string connectionName, bool bShowMessage)
		{
			SsisConnection connectionUtils = new SsisConnection();
			try
			{
				if (!String.IsNullOrEmpty(connectionName))
				{
					connectionUtils.Connections = connections;
					connectionUtils.ConnectionName = connectionName;
					if (!connectionUtils.Init(false))
					{
						throw new ApplicationException(Res.Common.InvalidDBConnection);
					}
				}
				else
				{
					connectionUtils = null;
				}
			}
			catch (Exception ex)
			{
				// Show message
				if (bShowMessage)
				{
					ShowException(ex, ExceptionMessageBoxSymbol.Stop);
				}

				// Dispose and nullify
				connectionUtils.Dispose();
				connectionUtils = null;
			}

			return connectionUtils;
		}

		/// <summary>
		/// This and the three members below reach public or non-public instance members by name. On
		/// failure they show a message box and do not rethrow, so a null result from the getters
		/// can mean either failure or a real null value.
		/// </summary>
		public static object GetField(object o, string field)
		{
			object ret = null;
			try
			{
				ret = o.GetType().InvokeMember(field,
					BindingFlags.Instance|
					BindingFlags.Public|
					BindingFlags.NonPublic|
					BindingFlags.GetField,
					null, o, new object[] {});
			}
			catch (Exception)
			{
				ShowException(new Exception(String.Format(Res.Common.FailedGetField_1P, field)), ExceptionMessageBoxSymbol.Stop);
			}

			return ret;
		}

		public static void SetField(object o, string field, object value)
		{
			try
			{
				o.GetType().InvokeMember(field,
					BindingFlags.Instance|
					BindingFlags.Public|
					BindingFlags.NonPublic|
					BindingFlags.SetField,
					null, o, new object[] {value});
			}
			catch (Exception)
			{
				ShowException(new Exception(String.Format(Res.Common.FailedSetField_1P, field)), ExceptionMessageBoxSymbol.Stop);
			}
		}

		public static object GetProperty(object o, string property)
		{
			object ret = null;
			try
			{
				ret = o.GetType().InvokeMember(property,
					BindingFlags.Instance|
					BindingFlags.Public|
					BindingFlags.NonPublic|
					BindingFlags.GetProperty,
					null, o, new object[] {});
			}
			catch (Exception)
			{
				ShowException(new Exception(String.Format(Res.Common.FailedGetProperty_1P, property)), ExceptionMessageBoxSymbol.Stop);
			}

			return ret;
		}

		public static void SetProperty(object o, string property, object value)
		{
			try
			{
				o.GetType().InvokeMember(property,
					BindingFlags.Instance|
					BindingFlags.Public|
					BindingFlags.NonPublic|
					BindingFlags.SetProperty,
					null, o, new object[] {value});
			}
			catch (Exception)
			{
				ShowException(new Exception(String.Format(Res.Common.FailedSetProperty_1P, property)), ExceptionMessageBoxSymbol.Stop);
			}
		}

		/// <summary>
		/// Each entry of props must be a string, because the cast is outside the catch in
		/// GetProperty; a null array gives null, and an empty array gives an empty result.
		/// </summary>
		public static object[] GetProperties(object o, object[] props)
		{
			object[] values = null;
			if (props != null)
			{
				int n = props.Length;
				values = new object[n];
				for (int i = 0; i < n; i++)
				{
					values[i] = GetProperty(o, (string) props[i]);
				}
			}
			return values;
		}

		/// <summary>
		/// Only variables named with a leading underscore are loaded, keyed without it; e.g.
		/// "_Timeout" becomes key "Timeout".
		/// </summary>
		public static Hashtable LoadPropsFromVars(TaskHost taskHost)
		{
			Hashtable props = new Hashtable();
			Variables variables = taskHost.Variables;
			foreach (Variable v in variables)
			{
				if (v.Name.StartsWith("_"))
				{
					props[v.Name.Substring(1)] = v.Value;
				}
			}
			return props;
		}

		/// <summary>
		/// Writes each entry as variable "_" + key inside a designer transaction that is committed
		/// only after every change. It reads the root designer's private variableOwners table so
		/// that new variables are recorded against this task host.
		/// </summary>
		public static void StorePropsToVars(TaskHost taskHost, Hashtable props)
		{
			IDesignerHost designerHost = (IDesignerHost) taskHost.Site.Container;
			IDesigner designer = designerHost.GetDesigner(designerHost.RootComponent);
			Hashtable variableOwners = (Hashtable) GetField(designer, "variableOwners");

			using (Cud.Transaction transaction = Cud.BeginTransaction(taskHost))
			{
				transaction.ChangeComponent(taskHost);
				transaction.ChangeProperty(taskHost, "Variables");
				Variables variables = taskHost.Variables;
				foreach (DictionaryEntry de in props)
				{
					string name = String.Format("_{0}", de.Key.ToString());
					object value = de.Value;
					Variable v = null;
					// An existing variable is kept only when the new value is non-null and has the
					// same TypeCode. For example, a stored Int32 given a string is removed and
					// recreated as a String variable, while a null value removes it without
					// recreating it.
					if (variables.Contains(name))
					{
						// Variable already exists
						v = variables[name];
						// If value is NULL or variable dataype is changed
						if (
							value == null ||
							v.DataType != Type.GetTypeCode(value.GetType()))
						{
							// Remove it
							variables.Remove(name);
							v = null;
						}
					}

					if (v != null)
					{
						// Set value
						v.Value = value;
					}
					else if (value != null)
					{
						// Create new variable
						v = variables.Add(name, false, "User", value);
						// Add variable to sites
						taskHost.Site.Container.Add(v);
						// Fool the designer
						variableOwners[v] = taskHost;
					}
				}

				// Clean unused variables
				for (int i = variables.Count -1; i >= 0 ; i--)
				{
					Variable v = (Variable) variables[i];
					if (v.Name.StartsWith("_"))
					{
						// If property does not exist
						if (!props.Contains(v.Name.Substring(1)))
						{
							// Remove variable
							variables.Remove(i);
							// Remove variable from sites
							taskHost.Site.Container.Remove(v);
						}
					}
				}

				// If anything above throws, the transaction is disposed without this commit.
				transaction.Commit();
			} 
		}

		/// <summary>
		/// For each runtime connection with a non-empty ConnectionManagerID, looks that ID up in
		/// connections and attaches the manager's native form; ReleaseConnections detaches it
		/// again.
		/// </summary>
		public static void AcquireConnections(IDTSComponentMetaData90 componentMetadata, Connections connections)
		{
			IDTSRuntimeConnectionCollection90 rcc = componentMetadata.RuntimeConnectionCollection;
			foreach (IDTSRuntimeConnection90 rc in rcc)
			{
				string name = rc.ConnectionManagerID;
				if (!String.IsNullOrEmpty(name))
				{
					ConnectionManager cm = connections[name];
					// Pass connection manager
					rc.ConnectionManager = DtsConvert.ToConnectionManager90(cm);
				}
			}
		}

		/// <summary>
		/// The design-time instance is created only to release connections that were actually
		/// acquired. The finally block detaches the manager from every runtime connection even if
		/// that release throws.
		/// </summary>
		public static void ReleaseConnections(bool connectionAcquired, IDTSComponentMetaData90 componentMetadata)
		{
			try
			{
				if (connectionAcquired)
				{
					IDTSDesigntimeComponent90 designtime = componentMetadata.Instantiate();
					designtime.ReleaseConnections();
				}
			}
			finally
			{
				IDTSRuntimeConnectionCollection90 rcc = componentMetadata.RuntimeConnectionCollection;
				foreach (IDTSRuntimeConnection90 rc in rcc)
				{
					rc.ConnectionManager = null;
				}
			}
		}

		/// <summary>
		/// A null manager yields an empty list, and any creation name that is not OLEDB, ADO or one
		/// starting with "ADO.NET" throws. OLEDB and ADO reuse a non-public method of
		/// ComboBoxWithTables.
		/// </summary>
		public static ArrayList GetTables(ConnectionManager manager, IServiceProvider serviceProvider)
		{
			ArrayList entries = new ArrayList();
			if (manager == null)
			{
				return entries;
			}

			string creationName = manager.CreationName;
			if (creationName == "OLEDB" ||
				creationName == "ADO")
			{
				DataSourceConnection dataSourceConnection = PipelineUtils.GetActiveConnection(manager, serviceProvider);
				ComboBoxWithTables comboBoxWithTables = new ComboBoxWithTables();
				entries = (ArrayList) comboBoxWithTables.GetType().InvokeMember("GetTableInfos",
					BindingFlags.NonPublic |
					BindingFlags.InvokeMethod | BindingFlags.Instance,
					null, comboBoxWithTables, new object[] {dataSourceConnection, manager.Name});
			}
			else if (creationName.StartsWith("ADO.NET"))
			{
				// Identifiers are quoted with double quotes by default; an ODBC connection uses
				// the quote character reported for its driver.
				string prefixQuote = "\"";
				string suffixQuote = "\"";
				DbConnection adoNetConnection = (DbConnection) Utils.GetConnection(manager);
				DataTable table;
				try
				{
					if (adoNetConnection is System.Data.Odbc.OdbcConnection)
					{
						prefixQuote = suffixQuote = OdbcBulkCopy.GetQuoteChar((System.Data.Odbc.OdbcConnection)adoNetConnection);
					}
					table = adoNetConnection.GetSchema("tables");
				}
				finally
				{
					// The connection is handed back before the rows are read, because the schema
					// table is already filled.
					manager.ReleaseConnection(adoNetConnection);
				}

				// Schema columns are read by position: 1 is the schema, 2 the name, 3 the type,
				// and only TABLE or BASE TABLE rows are kept. For example, schema "dbo" and name
				// "Orders" give "dbo"."Orders", and an empty schema gives "Orders".
				foreach (DataRow row in table.Rows)
				{
					string objectType = ((string)row[3]).ToUpper();
					if (objectType == "TABLE" || objectType == "BASE TABLE")
					{
						TableInfo tableInfo;
						string name = String.Empty;
						if (!(row[1] is DBNull) &&
							!String.IsNullOrEmpty((string)row[1]))
						{
							name = String.Format("{0}{1}{2}.", prefixQuote, row[1], suffixQuote);
						}
						name += String.Format("{0}{1}{2}", prefixQuote, row[2], suffixQuote);
						tableInfo.name = name;
						tableInfo.objectType = TableInfoObjectType.Table;
						entries.Add(tableInfo);
					}
				}
			}
			else
			{
				throw new Exception(@"Unhandled connection type.");
			}

			return entries;
		}

		/// <summary>
		/// The suggested name is made unique among the existing connections before it is assigned,
		/// and the manager is then marked dirty so the designer registers the rename.
		/// </summary>
		public static void SetConnectionName(Connections connections, ConnectionManager manager, string suggestedName)
		{
			manager.Name = ConnectionManagerUtils.GetConnectionName(connections, suggestedName);
			DesignUtils.MarkComponentDirty(manager);
		}

		public static bool IsPasteActive(IServiceProvider sp)
		{
			// False is also returned when the provider offers no clipboard service.
			bool active = false;
			// Is paste active
			IDtsClipboardService clipboard = sp.GetService(typeof(IDtsClipboardService)) as IDtsClipboardService;
			if (clipboard != null && clipboard.IsPasteActive)
			{
				active = true;
			}
			return active;
		}

		public static void FollowOnTwitter()
		{
			try
			{
				Process.Start("https://twitter.com/welrerio");
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		public static void EmailQuestion(string about)
		{
			try
			{
				// Subject and body are escaped with Uri.EscapeDataString so spaces and line breaks
				// survive inside the mailto link.
				Process.Start(string.Format("mailto:support@welrerio.example?Subject=Question: {0}&Body={1}",
					Uri.EscapeDataString(about),
					Uri.EscapeDataString(
					"Dear WELRERIO,\r\n\r\n\r\n"
					)));
			}
			catch (Exception ex)
			{
				ShowException(ex);
			}
		}

		public static string GetErrorDispositionPageHelp()
		{
			return "http://msdn.microsoft.com/en-us/library/ms140083(SQL.90).aspx";
		}

		private class Consts
		{
			/// <summary>
			/// Project-kind GUID compared with a hierarchy's ProjectGuid in HookContainerCreated.
			/// </summary>
			public const string SsisProjectKind = "{d183a3d8-5fd8-494b-b014-37f57b35e655}";
		}

		[ComImport()]
		[Guid("AFA6AEA0-ACDE-4629-AB2B-563053192413")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[ComVisible(true)]
		internal interface IIdeMonikerProvider
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			string GetMoniker();
		}

		[DllImport("ole32")]
		private static extern Int32 GetRunningObjectTable(uint reserved, out ComTypes.IRunningObjectTable pprot);

		[DllImport("ole32")]
		private static extern Int32 CreateBindCtx(uint reserved, out ComTypes.IBindCtx pctx);

		/// <summary>
		/// Tries two assembly-qualified names in turn and returns null when neither resolves.
		/// </summary>
		public static Type GetErrorReportingServiceType()
		{
			Type type = Type.GetType("Microsoft.DataWarehouse.Design.IErrorReportingService, Microsoft.DataWarehouse.Interfaces");
			if (type == null)
			{
				type = Type.GetType("Microsoft.DataWarehouse.Design.IErrorReportingService, Microsoft.DataWarehouse");
			}
			return type;
		}

		//
		// Patch designer and host to return custom task
		//

		public class DesignersHashTable : Hashtable
		{
			/// <summary>
			/// Every entry copied from the original table is patched at construction, because those
			/// designers exist before any read goes through this table.
			/// </summary>
			public DesignersHashTable(IDictionary d) : base(d)
			{
				foreach (DictionaryEntry entry in this)
				{
					_PatchDataFlowTaskPlus(entry.Key, entry.Value);
				}
			}

			/// <summary>
			/// Each non-null read patches its pair again; the patch methods skip objects that are
			/// already wrapped, so repeated reads add no further layers.
			/// </summary>
			public override object this[object key]
			{
				get
				{
					object value = base[key];
					if (value != null)
						_PatchDataFlowTaskPlus(key, value);

					return value;
				}
				set
				{                    
					base[key] = value;
				}
			}
		}

		/// <summary>
		/// Only file-based project hierarchies of the SSIS project kind are hooked; each call adds
		/// another ContainerCreated handler.
		/// </summary>
		public static void HookContainerCreated(object pHierarchy)
		{
			FileProjectHierarchy fpr = pHierarchy as FileProjectHierarchy;
			if (fpr != null)
			{
				if (new Guid(Consts.SsisProjectKind).Equals(fpr.ProjectGuid))
				{
					IContainerManagerService cmService = (IContainerManagerService) fpr.GetService(typeof(IContainerManagerService));
					cmService.ContainerCreated += new ContainerEventHandler(cmService_ContainerCreated);
				}
			}
		}

		private static void cmService_ContainerCreated(object sender, ContainerEventArgs e)
		{
			// The filter service is installed as soon as the container exists, while the designer
			// table is replaced only once the host reports LoadComplete.
			IDesignerHost designerHost = e.Container as IDesignerHost;
			if (designerHost != null)
			{
				designerHost.LoadComplete += new EventHandler(DesignerHost_LoadComplete);
				// Create DesignerHost type descriptor filter
				_PatchFilterService(designerHost);
			}
		}

		private static void DesignerHost_LoadComplete(object sender, EventArgs e)
		{
			_PatchDesignersHashTable((IDesignerHost) sender);
		}

		/// <summary>
		/// Swaps the host's private _designers field for a DesignersHashTable copy, so later
		/// lookups and additions go through the copy. Reflection throws here if the field does not
		/// exist.
		/// </summary>
		private static void _PatchDesignersHashTable(IDesignerHost designerHost)
		{
			// Patch _designers Hashtable to give us control when
			// items are queried
			Hashtable _designers = (Hashtable) designerHost.GetType().InvokeMember("_designers",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				null, designerHost, new object[] {});
			designerHost.GetType().InvokeMember("_designers",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
				null, designerHost, new object[] {new DesignersHashTable(_designers)});
		}

		/// <summary>
		/// Does nothing if the host already has this wrapper; otherwise it removes the current
		/// service, if any, and registers a wrapper around it.
		/// </summary>
		private static void _PatchFilterService(IDesignerHost designerHost)
		{
			// Patch TypeDescriptionFilterService to add designer attribute to
			// SSIS+ objects
			ITypeDescriptorFilterService _origService = designerHost.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
			if (_origService is TypeDescriptorFilterService)
				return;

			if (_origService != null)
				designerHost.RemoveService(typeof(ITypeDescriptorFilterService), false);

			designerHost.AddService(typeof(ITypeDescriptorFilterService), new TypeDescriptorFilterService(_origService), false);
		}

		private static void _PatchDataFlowTaskPlus(object host, object designer)
		{
			TaskHost th = host as TaskHost;
			// Only task hosts whose inner object is DataFlowTaskPlus are patched; for those, the
			// designer must be a DtsBaseDesigner or the cast throws.
			if (th == null || !(th.InnerObject is DataFlowTaskPlus))
				return;

			_PatchHost(th);
			_PatchDesigner((DtsBaseDesigner) designer);
		}

		/// <summary>
		/// Follows the private chain TaskHost.m_hostImpl.m_host and replaces the innermost host
		/// with a DataFlowTaskObjectHostHack around the old one, unless it is already one.
		/// </summary>
		private static void _PatchHost(TaskHost host)
		{
			// Patch host
			IDTSObjectHost hostImpl = (IDTSObjectHost) host.GetType().InvokeMember("m_hostImpl",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				null, host, new object[] {});
			IDTSObjectHost90 oldHost = (IDTSObjectHost90) hostImpl.GetType().InvokeMember("m_host",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				null, hostImpl, new object[] {});

			if (!(oldHost is DataFlowTaskObjectHostHack))
			{
				IDTSObjectHost90 newHost = new DataFlowTaskObjectHostHack(oldHost);
				hostImpl.GetType().InvokeMember("m_host",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
					null, hostImpl, new object[] {newHost});
			}
		}

		/// <summary>
		/// Private members of a base class are not found through the derived runtime type, so
		/// BaseType is used, which expects the designer to be exactly one level below the class
		/// that declares them. InitializeTaskUI runs first so that taskUI is filled before it is
		/// read, and it is then wrapped in DataFlowTaskPlusUIHack unless already wrapped.
		/// </summary>
		private static void _PatchDesigner(DtsBaseDesigner designer)
		{
			// Initialize UI
			designer.GetType().BaseType.InvokeMember("InitializeTaskUI",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
				null, designer, new object[] {});

			IDtsTaskUI oldGui = (IDtsTaskUI) designer.GetType().BaseType.InvokeMember("taskUI",
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField,
				null, designer, new object[] {});

			if (!(oldGui is DataFlowTaskPlusUIHack))
			{
				IDtsTaskUI newGui = new DataFlowTaskPlusUIHack(oldGui);
				designer.GetType().BaseType.InvokeMember("taskUI",
					BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField,
					null, designer, new object[] {newGui});
			}
		}
	}
}

/*
 * Provides a base editor page for an SSIS data flow component. Initialize stores the task host,
 * component metadata, design-time component and service provider, and snapshots the IDs of the
 * inputs attached at that moment. The ServiceProvider setter resolves four designer services by
 * runtime type lookup and throws unless all four are found. The connection and error-reporting
 * helpers then reach those service objects through reflection. Metadata refreshes and component
 * calls run inside nested acquire/release pairs, and one acquired connection is cached until the
 * Connection name changes or the page is disposed.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataWarehouse.Controls;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BaseDataFlowComponentPage : DataFlowComponentPage
	{
		public BaseDataFlowComponentPage()
		{
		}

		/// <summary>
		/// Raised by SetupMetadata after ReinitializeMetaData returns, with null event args, before
		/// any connections are released.
		/// </summary>
		public event EventHandler AfterRefreshMetadata;

		/// <summary>
		/// A save succeeds only when the base save succeeds and no input that was attached at
		/// Initialize time has since been detached. Inputs attached later do not block saving.
		/// </summary>
		protected override bool SavePageInternal()
		{
			bool result;
			if (!base.SavePageInternal())
			{
				result = false;
			}
			else
			{
				bool hasRemovedInputs = this.HasRemovedAttachedInputs();
				if (hasRemovedInputs)
				{
					Form parentForm = base.ParentForm;
					// When there is no parent form, the nullable is null and does not equal None,
					// so no message is shown. The message also appears only while the form has no
					// dialog result set.
					if (((parentForm != null) ? new DialogResult?(parentForm.DialogResult) : null) == DialogResult.None)
					{
						UtilsUI.ShowInfo(Res.Common.RemovingAttachedInputsDuringEditDetected);
					}
				}
				result = !hasRemovedInputs;
			}
			return result;
		}

		/// <summary>
		/// Must run before the other members, which all rely on these fields. ToArray fixes the
		/// attached-input IDs as they are now, so the lazy query is not re-evaluated when they are
		/// compared later.
		/// </summary>
		public void Initialize(TaskHost host, IDTSComponentMetaData100 componentMetadata, IDTSDesigntimeComponent100 designtimeComponent, IServiceProvider serviceProvider)
		{
			this.m_host = host;
			this.m_componentMetadata = componentMetadata;
			this.m_designtimeComponent = designtimeComponent;
			this.ServiceProvider = serviceProvider;
			this.m_attachedInputIds = this.GetAttachedInputIds().ToArray<int>();
		}

		protected override void Dispose(bool disposing)
		{
			// The page owns the cached connection and disposes it only on an explicit dispose, not
			// during finalization.
			if (disposing && this.m_connection != null)
			{
				this.m_connection.Dispose();
				this.m_connection = null;
			}
			base.Dispose(disposing);
		}

		public IServiceProvider ServiceProvider
		{
			get
			{
				return this.m_serviceProvider;
			}
			set
			{
				if (value == null)
				{
					throw new ApplicationException(Res.Common.ErrorEditingServices);
				}
				this.m_serviceProvider = value;
				Type errorReportingServiceType = UtilsUI.GetErrorReportingServiceType();
				if (errorReportingServiceType != null)
				{
					this.m_errorReportingService = this.m_serviceProvider.GetService(errorReportingServiceType);
				}
				// Type.GetType returns null for a name it cannot resolve, so a second name is
				// tried for the designer service before giving up.
				Type type = Type.GetType(i.S.A.ha(-1439899337));
				if (type == null)
				{
					type = Type.GetType(i.S.A.ha(-1439899320));
				}
				if (type != null)
				{
					this.m_designerService = this.m_serviceProvider.GetService(type);
				}
				type = Type.GetType(i.S.A.ha(-1439891740));
				if (type != null)
				{
					this.m_connectionService = this.m_serviceProvider.GetService(type);
				}
				type = Type.GetType(i.S.A.ha(-1439891961));
				if (type != null)
				{
					this.m_additionalService = this.m_serviceProvider.GetService(type);
				}
				// Any unresolved type or service makes the setter throw, but m_serviceProvider has
				// already been replaced by then.
				if (this.m_errorReportingService == null || this.m_designerService == null || this.m_connectionService == null || this.m_additionalService == null)
				{
					throw new ApplicationException(Res.Common.ErrorEditingServices);
				}
			}
		}

		protected string Connection
		{
			get
			{
				string connectionName = string.Empty;
				// Only the first runtime connection is used, so the collection must have at least
				// one entry. The result is empty when no manager ID is set or when no package
				// connection has that ID.
				IDTSRuntimeConnection100 runtimeConnection = this.m_componentMetadata.RuntimeConnectionCollection[0];
				if (!string.IsNullOrEmpty(runtimeConnection.ConnectionManagerID))
				{
					ConnectionEnumerator enumerator = this.GetConnections().GetEnumerator();
					while (enumerator.MoveNext())
					{
						ConnectionManager connectionManager = enumerator.Current;
						if (connectionManager.ID == runtimeConnection.ConnectionManagerID)
						{
							connectionName = connectionManager.Name;
							break;
						}
					}
				}
				return connectionName;
			}
			set
			{
				// An unknown name leaves connectionManagerId empty, which clears the connection manager ID.
				string connectionManagerId = string.Empty;
				ConnectionEnumerator enumerator = this.GetConnections().GetEnumerator();
				while (enumerator.MoveNext())
				{
					ConnectionManager connectionManager = enumerator.Current;
					if (connectionManager.Name == value)
					{
						connectionManagerId = connectionManager.ID;
						break;
					}
				}
				IDTSRuntimeConnection100 runtimeConnection = this.m_componentMetadata.RuntimeConnectionCollection[0];
				// Only a real change drops the cached connection, which makes GetConnection
				// acquire against the new manager. Assigning the current name keeps the cache.
				if (runtimeConnection.ConnectionManagerID != connectionManagerId)
				{
					if (this.m_connection != null)
					{
						this.m_connection.Dispose();
						this.m_connection = null;
					}
					runtimeConnection.ConnectionManagerID = connectionManagerId;
				}
			}
		}

		protected IDTSComponentMetaData100 ComponentMetadata
		{
			get
			{
				return this.m_componentMetadata;
			}
		}

		protected PipelineComponent Component
		{
			get
			{
				// The component instance is read from a custom property of the metadata. The cast
				// throws if that value is not a PipelineComponent.
				return (PipelineComponent)this.m_componentMetadata.CustomPropertyCollection[i.S.A.ha(-1439891544)].Value;
			}
		}

		protected void DisplayErrorMessage(Exception e)
		{
			if (this.m_errorReportingService != null)
			{
				// Calls a public instance method, chosen by name, on the error-reporting service
				// and passes the exception to it. Nothing happens if no service was resolved.
				this.m_errorReportingService.GetType().InvokeMember(i.S.A.ha(-1439891522), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, this.m_errorReportingService, new object[]
				{
					e
				});
			}
		}

		protected object GetProperty(string propName)
		{
			return PipelineUtils.GetComponentPropertyValue(this.m_componentMetadata, propName);
		}

		protected string GetPropertyAsString(string propName)
		{
			string result = string.Empty;
			object property = this.GetProperty(propName);
			if (property != null)
			{
				result = (string)property;
			}
			return result;
		}

		/// <summary>
		/// A null value gives defValue, so GetPropertyAsInt("x", 5) returns 5 for an unset
		/// property. A non-null value of another type throws InvalidCastException instead of
		/// falling back.
		/// </summary>
		protected int GetPropertyAsInt(string propName, int defValue)
		{
			int result = defValue;
			object property = this.GetProperty(propName);
			if (property != null)
			{
				result = (int)property;
			}
			return result;
		}

		protected bool GetPropertyAsBool(string propName, bool defValue)
		{
			bool result = defValue;
			object property = this.GetProperty(propName);
			if (property != null)
			{
				result = (bool)property;
			}
			return result;
		}

		protected void SetProperty(string propName, object value)
		{
			this.m_designtimeComponent.SetComponentProperty(propName, value);
		}

		/// <summary>
		/// Package connections are attached first, then the component's own connections, and they
		/// are released in reverse order even if reinitialization throws. Passing false skips the
		/// component's AcquireConnections, but ReleaseConnections still runs.
		/// </summary>
		protected void SetupMetadata(bool acquireConnections = true)
		{
			Connections connections = this.GetConnections();
			UtilsUI.AcquireConnections(this.m_componentMetadata, connections);
			try
			{
				if (acquireConnections)
				{
					this.m_designtimeComponent.AcquireConnections(null);
				}
				try
				{
					this.m_designtimeComponent.ReinitializeMetaData();
					EventHandler eventHandler = this.AfterRefreshMetadata;
					if (eventHandler != null)
					{
						eventHandler(this, null);
					}
				}
				finally
				{
					this.m_designtimeComponent.ReleaseConnections();
				}
			}
			finally
			{
				UtilsUI.ReleaseConnections(false, this.m_componentMetadata);
			}
		}

		protected IDTSInput100 GetInputByIndex(int outputIndex)
		{
			IDTSInput100 result = null;
			try
			{
				// Any exception from the indexer, such as an out-of-range index, is swallowed and
				// the method returns null.
				result = this.m_componentMetadata.InputCollection[outputIndex];
			}
			catch
			{
			}
			return result;
		}

		protected IDTSOutput100 GetOutputByIndex(int outputIndex)
		{
			IDTSOutput100 result = null;
			try
			{
				result = this.m_componentMetadata.OutputCollection[outputIndex];
			}
			catch
			{
			}
			return result;
		}

		protected IDTSOutput100 GetOutput()
		{
			return this.FindOutput(false);
		}

		protected IDTSOutput100 GetErrorOutput()
		{
			return this.FindOutput(true);
		}

		protected Connections GetConnections()
		{
			// Calls a parameterless public method on the connection service by reflection. The
			// result is cast to Connections, so a different return type throws.
			return (Connections)this.m_connectionService.GetType().InvokeMember(i.S.A.ha(-1439891568), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, this.m_connectionService, new object[0]);
		}

		protected string[] GetConnections(string creationName)
		{
			ArrayList arrayList = new ArrayList();
			ConnectionEnumerator enumerator = this.GetConnections().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ConnectionManager connectionManager = enumerator.Current;
				// The filter is a culture-sensitive prefix match on CreationName. An empty
				// creationName therefore matches every connection manager.
				if (connectionManager.CreationName.StartsWith(creationName))
				{
					arrayList.Add(connectionManager.Name);
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}

		protected ConnectionItem[] GetConnectionsWithStatus(string creationName)
		{
			List<ConnectionItem> list = new List<ConnectionItem>();
			ConnectionEnumerator enumerator = this.GetConnections().GetEnumerator();
			while (enumerator.MoveNext())
			{
				ConnectionManager connectionManager = enumerator.Current;
				if (connectionManager.CreationName.StartsWith(creationName))
				{
					// Pairs each matching name with its OfflineMode flag so callers can show which
					// connections are offline.
					list.Add(new ConnectionItem(connectionManager.Name, connectionManager.OfflineMode));
				}
			}
			return list.ToArray();
		}

		protected ConnectionManager NewConnection(string creationName)
		{
			ConnectionManager result = null;
			using (new WaitCursor())
			{
				// Asks the connection service, by reflection and under a wait cursor, to create a
				// connection of the given kind. Only the first returned manager is used, and a
				// null or empty list gives null.
				ArrayList arrayList = (ArrayList)this.m_connectionService.GetType().InvokeMember(i.S.A.ha(-1439891483), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, this.m_connectionService, new object[]
				{
					creationName
				});
				if (arrayList != null && arrayList.Count > 0)
				{
					result = (ConnectionManager)arrayList[0];
				}
			}
			return result;
		}

		protected ConnectionManager GetConnectionManager(string connectionName)
		{
			ConnectionManager result = null;
			// A null or empty name, or a name not in the package, returns null without throwing.
			if (!string.IsNullOrEmpty(connectionName))
			{
				Connections connections = this.GetConnections();
				if (connections.Contains(connectionName))
				{
					result = connections[connectionName];
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the cached connection if there is one. Otherwise it acquires a connection from
		/// the manager named by Connection and casts it to IDisposable, which throws if it is not.
		/// It then invokes a parameterless public method on it before caching it.
		/// </summary>
		protected object GetConnection()
		{
			object result;
			if (this.m_connection != null)
			{
				result = this.m_connection;
			}
			else
			{
				ConnectionManager connectionManager = this.GetConnectionManager(this.Connection);
				if (connectionManager == null)
				{
					result = null;
				}
				else
				{
					IDisposable disposable = (IDisposable)connectionManager.AcquireConnection(null);
					disposable.GetType().InvokeMember(i.S.A.ha(-1439891460), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, disposable, new object[0]);
					this.m_connection = disposable;
					result = this.m_connection;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns an empty array when no connection is selected or none matches. An offline
		/// manager returns only defaultItem, if one is given, without contacting the source.
		/// Otherwise the component lists the tables, and any exception is shown and leaves the
		/// empty array.
		/// </summary>
		protected string[] GetTables(string defaultItem = null)
		{
			string[] result = new string[0];
			if (string.IsNullOrEmpty(this.Connection))
			{
				return result;
			}
			using (new WaitCursor())
			{
				try
				{
					ConnectionManager connectionManager = this.GetConnectionManager(this.Connection);
					if (connectionManager == null)
					{
						return result;
					}
					if (connectionManager.OfflineMode)
					{
						if (!string.IsNullOrEmpty(defaultItem))
						{
							result = new string[]
							{
								defaultItem
							};
						}
						return result;
					}
					result = ((ITableNamesProvider)this.Component).GetTables(connectionManager);
				}
				catch (Exception e)
				{
					UtilsUI.ShowException(e);
				}
			}
			return result;
		}

		/// <summary>
		/// Pending window messages are processed first. The method is then invoked by name, public
		/// or non-public, inside the same acquire/release nesting as SetupMetadata, with the
		/// component's connections always acquired.
		/// </summary>
		protected object InvokeComponentMethod(string method, object[] arguments)
		{
			object result = null;
			System.Windows.Forms.Application.DoEvents();
			Connections connections = this.GetConnections();
			UtilsUI.AcquireConnections(this.m_componentMetadata, connections);
			try
			{
				this.m_designtimeComponent.AcquireConnections(null);
				try
				{
					PipelineComponent component = this.Component;
					result = component.GetType().InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, component, arguments);
				}
				finally
				{
					this.m_designtimeComponent.ReleaseConnections();
				}
			}
			finally
			{
				UtilsUI.ReleaseConnections(false, this.m_componentMetadata);
			}
			return result;
		}

		protected string[] GetVariables(bool includeSystem, List<TypeCode> types = null)
		{
			return UtilsUI.GetVariables(this.m_host, includeSystem, types);
		}

		/// <summary>
		/// Returns the first output whose IsErrorOut matches the flag, or null. For outputs [error,
		/// regular], GetOutput returns the second and GetErrorOutput the first.
		/// </summary>
		private IDTSOutput100 FindOutput(bool errorOutput)
		{
			IDTSOutput100 result = null;
			int count = this.m_componentMetadata.OutputCollection.Count;
			for (int index = 0; index < count; index++)
			{
				IDTSOutput100 output = this.m_componentMetadata.OutputCollection[index];
				if ((errorOutput && output.IsErrorOut) || (!errorOutput && !output.IsErrorOut))
				{
					result = output;
					break;
				}
			}
			return result;
		}

		private IEnumerable<int> GetAttachedInputIds()
		{
			// Deferred query: it reads the current input collection each time it is enumerated.
			return this.m_componentMetadata.InputCollection.OfType<IDTSInput100>()
				.Where(input => input.IsAttached)
				.Select(input => input.ID);
		}

		private bool HasRemovedAttachedInputs()
		{
			// This is a set difference of snapshot IDs minus currently attached IDs. A snapshot of
			// {3,7} against a current set of {7,9} leaves 3, so it returns true. Without
			// Initialize the snapshot is null and the result is false.
			return this.m_attachedInputIds != null && this.m_attachedInputIds.Except(this.GetAttachedInputIds()).Any();
		}

		/// <summary>
		/// Attached input IDs captured in Initialize. They are compared on save but never
		/// refreshed.
		/// </summary>
		private int[] m_attachedInputIds;

		private TaskHost m_host;

		private IDTSComponentMetaData100 m_componentMetadata;

		private IDTSDesigntimeComponent100 m_designtimeComponent;

		private IServiceProvider m_serviceProvider;

		private object m_errorReportingService;

		private object m_designerService;

		/// <summary>
		/// Protected, so derived pages can invoke further members of the connection service
		/// themselves.
		/// </summary>
		protected object m_connectionService;

		private object m_additionalService;

		/// <summary>
		/// Connection acquired by GetConnection and owned by this page. It is disposed when
		/// Connection changes or the page is disposed.
		/// </summary>
		private IDisposable m_connection;
	}
}

using System;
using System.Runtime.InteropServices;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project.Extensibility;
using Microsoft.DataWarehouse.Serialization;
using System.ComponentModel.Design;
using WelreRio.VS;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Reflection;
using System.Collections;

namespace WelreRio.VS
{
  /// <summary>The object for implementing an Add-in.</summary>
  /// <seealso class='IDTExtensibility2' />
	[ComVisible(true)]
	public partial class Connect : IDTExtensibility2, IDTCommandTarget
	{
		private class Consts
		{
			// base on the SsisProject.vsz file - see %ProgramFiles%\Microsoft Visual Studio 8\Common7\IDE\vs6.0templates\projects
			public const string SsisProjectKind = "{d183a3d8-5fd8-494b-b014-37f57b35e655}";
		}

		private DTE2 _applicationObject;
		private AddIn _addInInstance;
		
		private DocumentEvents _docEvents;
		private SelectionEvents _selEvents;

		private IDesignerHost m_designerHost;

		/// <summary>Implements the constructor for the Add-in object.
		///    Place your initialization code within this method.</summary>
		public Connect()
		{
		}

		private void _selEvents_OnChange()
		{
			// Only the first selected item is examined. Every selection change on an SSIS project
			// adds another ContainerCreated handler, so the same service can end up with repeated
			// subscriptions.
			if (_applicationObject.SelectedItems.Count > 0)
			{
				SelectedItem item = _applicationObject.SelectedItems.Item(1);
				if (item != null)
				{
					ProjectExt project = item.Project as ProjectExt;
					if (project != null)
					{
						// the VS guid
						Guid uidProjGuid = new Guid(project.Kind);

						// our known SSIS guid
						Guid uidSsisProjectGuid = new Guid(Consts.SsisProjectKind);

						// examine if this project is one with the then good old SSIS guid
						if (uidProjGuid.Equals(uidSsisProjectGuid) == true)
						{
							// cool we got our fish
							// hook to container creating so we can init more
							IContainerManagerService cmService =
								((IServiceProvider)project).GetService(typeof(IContainerManagerService)) as IContainerManagerService;
							cmService.ContainerCreated += new ContainerEventHandler(cmService_ContainerCreated);
						}
					}
				}
			}
		}

		/// <summary>
		/// Keeps only the most recently created container, and patches it once its load completes.
		/// </summary>
		void cmService_ContainerCreated(object sender, ContainerEventArgs e)
		{
			m_designerHost = (IDesignerHost)e.Container;
			m_designerHost.LoadComplete += new EventHandler(DesignerHost_LoadComplete);
		}

		/// <summary>
		/// Patching waits for LoadComplete so the diagram and the designer table already exist.
		/// Each patch replaces a private field with a new table. Both new tables copy the existing
		/// entries.
		/// </summary>
		void DesignerHost_LoadComplete(object sender, EventArgs e)
		{
			_PatchDiagramObjectsHashTable();
			_PatchDesignersHashTable();
		}

		private void Connect_DocumentOpened(EnvDTE.Document doc)
		{
			if (doc.Language == "XMLA")
			{
				if (doc.Name.EndsWith(".dtsx", StringComparison.OrdinalIgnoreCase))
				{
				}
			}
		}

		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface.
		///		Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		///		Receives notification that the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///		Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref Array custom)
		{
		}

		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///		Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref Array custom)
		{
		}
		
		/// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
		/// <param term='commandName'>The name of the command to execute.</param>
		/// <param term='executeOption'>Describes how the command should be run.</param>
		/// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
		/// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
		/// <param term='handled'>Informs the caller if the command was handled or not.</param>
		/// <seealso class='Exec' />
		public void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
		/// <param term='commandName'>The name of the command to determine state for.</param>
		/// <param term='neededText'>Text that is needed for the command.</param>
		/// <param term='status'>The state of the command in the user interface.</param>
		/// <param term='commandText'>Text requested by the neededText parameter.</param>
		/// <seealso class='Exec' />
		public void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Returns without patching if the root component's service container or the designer
		/// command set is missing. The reflected fields it reads next are not checked for null.
		/// </summary>
		private void _PatchDiagramObjectsHashTable()
		{
			// the manager should be hosted on the root object if we reached this stage
			IServiceContainer sc =
				(IServiceContainer)m_designerHost.RootComponent.Site.GetService(typeof(ServiceContainer));
			if (sc == null)
				return;

			// OK we got the suckers guy ?

			// hack to avoid the ability to double click the task. We want to handle this ourselves
			DesignerCommandSet dcs =
				(DesignerCommandSet)sc.GetService(typeof(DesignerCommandSet));
			if (dcs == null)
				return;

			// stupid assembly private class
			Object objComponentDesigner =
				dcs.GetType().InvokeMember(
				"componentDesigner",
				BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
				null,
				dcs,
				new Object[] { });

			ComponentDesigner cd = (ComponentDesigner)objComponentDesigner;

			object vv = null;
			// Reading DtsControlFlowDiagram may throw. The exception is ignored, which leaves vv
			// null and skips the patch.
			try
			{
				vv = cd.GetType().InvokeMember(
					"DtsControlFlowDiagram",
					BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty,
					null,
					cd,
					new object[] { });
			}
			catch (Exception)
			{
			}

			if (vv != null)
			{
				// The map field is declared on the diagram's base type, so the lookup goes through
				// BaseType.
				IDictionary oldMap = (IDictionary)vv.GetType().BaseType.InvokeMember(
					"diagramObjectToLogicalObjectMap",
					BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
					null,
					vv,
					new object[] { });
				DiagramObjectsHashTable newMap = new DiagramObjectsHashTable();
				if (oldMap != null)
					foreach (DictionaryEntry entry in oldMap)
						((IDictionary)newMap)[entry.Key] = entry.Value;
				vv.GetType().BaseType.InvokeMember(
					"diagramObjectToLogicalObjectMap",
					BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField,
					null,
					vv,
					new object[] { newMap });
			}
		}

		private void _PatchDesignersHashTable()
		{
      // Reads the private _designers table and replaces it with a DesignersHashTable copy of it,
      // so existing designers are wrapped now and later designers are wrapped as they are set.
      Hashtable ht =
        (Hashtable)m_designerHost.GetType().InvokeMember(
        "_designers",
        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
        null,
        m_designerHost,
        new object[] { });

      m_designerHost.GetType().InvokeMember(
        "_designers",
        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField,
        null,
        m_designerHost,
        new object[] { new DesignersHashTable(ht) });
		}
  }
}

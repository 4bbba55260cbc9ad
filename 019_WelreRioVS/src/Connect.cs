using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using EnvDTE;
using EnvDTE80;
using Extensibility;

using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project.Extensibility;
using Microsoft.DataWarehouse.Serialization;

using WelreRio.SqlServer.SSIS;

namespace WelreRio.VS
{
    /// <summary>The object for implementing an Add-in.</summary>
    /// <seealso class='IDTExtensibility2' />
    [ComVisible(true)]
    public partial class Connect : IDTExtensibility2, IDTCommandTarget
    {
        DTE2 _applicationObject;
        EnvDTE.AddIn _addInInstance;
        EnvDTE.DocumentEvents _docEvents;
 	    EnvDTE.SelectionEvents _selEvents;

        IDesignerHost m_designerHost;

        private class Consts
        {
            public const string SsisProjectKind = "{159641d6-6404-4a2a-ae62-294de0fe8301}";
        }

        /// <summary>Implements the constructor for the Add-in object.</summary>
        public Connect()
        {
        }

        /// <summary>
        /// Uses only the first selected item; its own project is preferred, falling back to the
        /// project containing the item.
        /// </summary>
        void _selEvents_OnChange()
        {
            if (_applicationObject.SelectedItems.Count > 0)
            {
                var selectedItem = _applicationObject.SelectedItems.Item(1);
                if (selectedItem != null)
                {
                    var projectExt = selectedItem.Project != null ? selectedItem.Project as ProjectExt : null;
                    if (projectExt == null && selectedItem.ProjectItem != null)
                        projectExt = selectedItem.ProjectItem.ContainingProject != null ? selectedItem.ProjectItem.ContainingProject as ProjectExt : null;
                    if (projectExt != null)
                    {
                        // Kinds are compared as GUIDs so differences in case or formatting of the
                        // string do not matter.
                        if (new Guid(projectExt.Kind).Equals(new Guid(Consts.SsisProjectKind)))
                        {
                            // The cast result is not checked; a project that offers no container
                            // manager throws here. The handler is removed before it is added, so
                            // each service holds it once.
                            var cmService = ((IServiceProvider)projectExt).GetService(typeof(IContainerManagerService)) as IContainerManagerService;
                            cmService.ContainerCreated -= new ContainerEventHandler(cmService_ContainerCreated);
                            cmService.ContainerCreated += new ContainerEventHandler(cmService_ContainerCreated);
                        }
                    }
                }
            }
        }

        void cmService_ContainerCreated(object sender, ContainerEventArgs e)
        {
            // Each new container replaces the stored designer host; the designer table is only
            // patched after loading, when designers exist.
            m_designerHost = (IDesignerHost)e.Container;
            m_designerHost.LoadComplete += new EventHandler(DesignerHost_LoadComplete);

            _PatchFilterService();
        }

        void DesignerHost_LoadComplete(object sender, EventArgs e)
        {
            _PatchDesignersHashTable();
        }

        void Connect_DocumentOpened(Document doc)
        {
            // The null check makes this path run for the first package document only; later
            // documents rely on the container-created handler.
            if ("XMLA" == doc.Language && doc.Name.EndsWith(".dtsx", StringComparison.OrdinalIgnoreCase) && m_designerHost == null)
            {
                // hook to designer hosting
                m_designerHost = (IDesignerHost)doc.ActiveWindow.Object;

                _PatchFilterService();
                _PatchDesignersHashTable();
            }
        }

        /// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
        /// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
        {
        }

        /// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
        /// <param term='custom'>Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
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
            // Commands are not supported; calling either command method throws.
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

        void _PatchDesignersHashTable()
        {
            // Replaces the host's private designer table with a patched copy; a host type without
            // that field makes this throw.
            var designers = (Hashtable)m_designerHost.GetType().InvokeMember("_designers", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, m_designerHost, null);
            m_designerHost.GetType().InvokeMember("_designers", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField, null, m_designerHost, new object[] { new DesignersHashTable(designers) });
        }

        void _PatchFilterService()
        {
            // The existing filter service is kept and passed into the replacement, and the type
            // check avoids installing the replacement twice on the same host.
            var oldFilterService = m_designerHost.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
            if (!(oldFilterService is TypeDescriptorFilterService))
            {
                // Removal is skipped when no service was registered, and the add still installs
                // the replacement.
                if (oldFilterService != null)
                    ((IServiceContainer)m_designerHost).RemoveService(typeof(ITypeDescriptorFilterService), false);
                ((IServiceContainer)m_designerHost).AddService(typeof(ITypeDescriptorFilterService), new TypeDescriptorFilterService(oldFilterService), false);
            }
        }
    }
}

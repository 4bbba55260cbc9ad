// Stand-in for the SSIS project system inside Visual Studio: the project's container manager, which tells when a package designer is created or loaded.
using System.ComponentModel;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;

namespace VisualStudio.Example
{
    /// <summary>The project's package containers: raises ContainerCreated / ContainerLoaded as designers open.</summary>
    public class PackageContainers : IContainerManagerService
    {
        public event ContainerEventHandler ContainerCreated;
        public event ContainerEventHandler ContainerLoaded;

        /// <summary>A package designer (its designer host is the container) was created, then loaded.</summary>
        public void Open(IContainer container)
        {
            ContainerCreated?.Invoke(this, new ContainerEventArgs(container));
            ContainerLoaded?.Invoke(this, new ContainerEventArgs(container));
        }
    }
}

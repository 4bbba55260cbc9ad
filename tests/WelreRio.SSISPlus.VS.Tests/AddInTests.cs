using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project.Extensibility;
using VisualStudio;
using Xunit;

namespace WelreRio.SSISPlus.VS.Tests
{
    /// <summary>The add-in, connected to the Visual Studio stand-in as Visual Studio connects it at startup.</summary>
    public class AddInTests
    {
        const string SsisProjectKind = "{159641d6-6404-4a2a-ae62-294de0fe8301}";
        readonly Ide ide = new Ide();

        public AddInTests()
        {
            ide.LoadAddIn(new Uri(typeof(WelreRio.VS.Connect).Assembly.CodeBase).LocalPath, "WelreRio.VS.Connect");
        }

        static IDesignerHost NewDesigner() => (IDesignerHost)new DesignSurface().GetService(typeof(IDesignerHost));

        static void AssertPatched(IDesignerHost host)
        {
            Assert.Equal("WelreRio.SqlServer.SSIS.TypeDescriptorFilterService", host.GetService(typeof(ITypeDescriptorFilterService)).GetType().FullName);
        }

        [Fact]
        public void OpeningAPackageDocumentPatchesItsDesigner()
        {
            var host = NewDesigner();
            var project = new ProjectExt(@"Etl\Etl.dtproj", SsisProjectKind);

            ide.OpenDocument("Package.dtsx", "XMLA", host, project);

            AssertPatched(host);
            var designers = host.GetType().GetField("_designers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host);
            Assert.Equal("WelreRio.VS.DesignersHashTable", designers.GetType().FullName);
        }

        [Fact]
        public void ADesignerCreatedInTheSelectedSsisProjectIsPatched()
        {
            var containers = new VisualStudio.Example.PackageContainers();
            var project = new ProjectExt(@"Etl\Etl.dtproj", SsisProjectKind);
            project.AddService(typeof(IContainerManagerService), containers);
            var host = NewDesigner();

            ide.Select("Etl.dtproj", project);
            containers.Open((IContainer)host);

            AssertPatched(host);
        }

        // Selecting in the same SSIS project again (another item, then the project) keeps one subscription to its
        // designers' creation, so a new designer is patched once.
        [Fact]
        public void SelectingInAnSsisProjectAgainSubscribesToItsDesignersOnce()
        {
            var containers = new VisualStudio.Example.PackageContainers();
            var project = new ProjectExt(@"Etl\Etl.dtproj", SsisProjectKind);
            project.AddService(typeof(IContainerManagerService), containers);

            ide.Select("Package.dtsx", project);
            ide.Select("Etl.dtproj", project);

            var created = (Delegate)typeof(VisualStudio.Example.PackageContainers).GetField("ContainerCreated", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(containers);
            Assert.Single(created.GetInvocationList());
        }
    }
}

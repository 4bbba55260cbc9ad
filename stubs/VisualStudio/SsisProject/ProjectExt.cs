// Stand-in for the SSIS project system inside Visual Studio: the automation object of an SSIS project, which hands out the project's services.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.DataWarehouse.VsIntegration.Shell.Project.Extensibility
{
    /// <summary>An SSIS project as the automation model hands it out: its kind, names and services.</summary>
    public class ProjectExt : EnvDTE.Project, IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public ProjectExt(string uniqueName, string kind)
        {
            UniqueName = uniqueName;
            Kind = kind;
        }

        /// <summary>Offers a service of the project (the designer's container manager, for one).</summary>
        public void AddService(Type serviceType, object service) => services[serviceType] = service;

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out var service) ? service : null;

        public string Kind { get; }
        public string UniqueName { get; }
        public string Name { get => System.IO.Path.GetFileNameWithoutExtension(UniqueName); set => throw new NotSupportedException(); }
        public string FileName => UniqueName;
        public string FullName => UniqueName;

        public bool IsDirty { get => false; set => throw new NotSupportedException(); }
        public bool Saved { get => true; set => throw new NotSupportedException(); }
        public Projects Collection => throw new NotSupportedException();
        public DTE DTE => throw new NotSupportedException();
        public ProjectItems ProjectItems => throw new NotSupportedException();
        public Properties Properties => throw new NotSupportedException();
        public object Object => this;
        public object ExtenderNames => new string[0];
        public string ExtenderCATID => string.Empty;
        public ConfigurationManager ConfigurationManager => throw new NotSupportedException();
        public Globals Globals => throw new NotSupportedException();
        public ProjectItem ParentProjectItem => null;
        public CodeModel CodeModel => null;
        public object get_Extender(string ExtenderName) => null;
        public void SaveAs(string NewFileName) => throw new NotSupportedException();
        public void Save(string FileName = "") => throw new NotSupportedException();
        public void Delete() => throw new NotSupportedException();
    }
}

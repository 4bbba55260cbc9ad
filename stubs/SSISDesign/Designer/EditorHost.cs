// Stand-in for the SSIS designer: finds an object of a package, its editor (UITypeName), opens it and keeps what it changed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Path = System.IO.Path;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace Microsoft.SqlServer.Dts.Design.Host
{
    /// <summary>What the designer opens: a package object (task host, connection manager or component) and its editor.</summary>
    public sealed class EditorHost : IServiceProvider, IDtsConnectionService, IDtsVariableService, IClipboardService
    {
        readonly ErrorCollectionService errors = new ErrorCollectionService();

        public EditorHost(Package package, object target, TaskHost container = null)
        {
            Package = package;
            Target = target;
            Container = container;
            // as in the designer, the objects being edited are sited: their services come from the designer
            Site(target as System.ComponentModel.IComponent);
            Site(container);
        }

        void Site(System.ComponentModel.IComponent component)
        {
            if (component != null && component.Site == null)
                component.Site = new DesignerSite(this, component);
        }

        /// <summary>The place of an edited object in the designer: it hands out the designer's services.</summary>
        sealed class DesignerSite : System.ComponentModel.ISite
        {
            readonly EditorHost host;

            public DesignerSite(EditorHost host, System.ComponentModel.IComponent component)
            {
                this.host = host;
                Component = component;
            }

            public System.ComponentModel.IComponent Component { get; }
            public System.ComponentModel.IContainer Container => null;
            public bool DesignMode => true;
            public string Name { get; set; }
            public object GetService(Type serviceType) => host.GetService(serviceType);
        }

        /// <summary>For a component, the data flow task (TaskHost) that holds it.</summary>
        public TaskHost Container { get; }

        public Package Package { get; }

        /// <summary>The package file, as the document open in Visual Studio.</summary>
        public string PackageFileName { get; private set; }

        global::VisualStudio.Ide ide;

        /// <summary>Visual Studio around the designer: the package file open as a document of a project in its folder.</summary>
        EnvDTE80.DTE2 Dte
        {
            get
            {
                if (ide == null)
                {
                    ide = new global::VisualStudio.Ide();
                    string file = System.IO.Path.GetFullPath(PackageFileName ?? Package.Name + ".dtsx");
                    string folder = System.IO.Path.GetDirectoryName(file);
                    EnvDTE.Project project = ide.AutomationProject(System.IO.Path.Combine(folder, System.IO.Path.GetFileName(folder) + ".dtproj"), "SSIS");
                    ide.OpenDocument(System.IO.Path.GetFileName(file), "SSIS", this, project);
                }
                return ide.Dte;
            }
        }

        /// <summary>The TaskHost, ConnectionManager or IDTSComponentMetaData100 being edited.</summary>
        public object Target { get; }

        /// <summary>Loads a package file of the runner's format and finds the named object in it.</summary>
        public static EditorHost Load(string packageFile, string objectName)
        {
            Package package;
            PackageFile.DesignTime = true;
            try
            {
                package = new Microsoft.SqlServer.Dts.Runtime.Application().LoadPackage(packageFile, null);
            }
            finally
            {
                PackageFile.DesignTime = false;
            }
            TaskHost container = null;
            object target = Find(package, objectName, ref container) ?? throw new ArgumentException("No task, component or connection manager named '" + objectName + "' in " + packageFile);
            return new EditorHost(package, target, container) { PackageFileName = packageFile };
        }

        static object Find(Package package, string name, ref TaskHost container)
        {
            foreach (ConnectionManager cm in package.Connections)
                if (cm.Name == name)
                    return cm;
            return FindIn(package.Executables, name, ref container);
        }

        static object FindIn(Executables executables, string name, ref TaskHost container)
        {
            foreach (Executable e in executables)
            {
                if (e is TaskHost th)
                {
                    if (th.Name == name)
                        return th;
                    if (th.InnerObject is IDTSPipeline100 pipe)
                        foreach (IDTSComponentMetaData100 md in pipe.ComponentMetaDataCollection)
                            if (md.Name == name)
                            {
                                container = th;
                                return md;
                            }
                }
                else if (e is Sequence seq)
                {
                    object found = FindIn(seq.Executables, name, ref container);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>The editor's type name, as the object's own DtsTask / DtsConnection / DtsPipelineComponent attribute names it.</summary>
        public string EditorTypeName
        {
            get
            {
                switch (Target)
                {
                    case TaskHost th:
                        return th.InnerObject.GetType().GetCustomAttributes(typeof(DtsTaskAttribute), true).Cast<DtsTaskAttribute>().FirstOrDefault()?.UITypeName;
                    case ConnectionManager cm:
                        return cm.InnerObject.GetType().GetCustomAttributes(typeof(DtsConnectionAttribute), true).Cast<DtsConnectionAttribute>().FirstOrDefault()?.UITypeName;
                    case IDTSComponentMetaData100 md:
                        Type type = Microsoft.SqlServer.Dts.Runtime.Application.ResolveType(md.ComponentClassID);
                        return type?.GetCustomAttributes(typeof(DtsPipelineComponentAttribute), true).Cast<DtsPipelineComponentAttribute>().FirstOrDefault()?.UITypeName;
                }
                return null;
            }
        }

        /// <summary>Creates the editor named by UITypeName; the assembly is found by its simple name, as the designer's probing does.</summary>
        public object CreateEditor()
        {
            string name = EditorTypeName;
            if (string.IsNullOrEmpty(name))
                throw new InvalidOperationException("The object names no editor (UITypeName).");
            Type type = Type.GetType(name, ResolveAssembly, (asm, typeName, ignoreCase) => asm == null ? Type.GetType(typeName, false, ignoreCase) : asm.GetType(typeName, false, ignoreCase), false);
            if (type == null)
                throw new InvalidOperationException("Editor type not found: " + name);
            return Activator.CreateInstance(type);
        }

        static Assembly ResolveAssembly(AssemblyName name)
        {
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name);
            if (loaded != null)
                return loaded;
            foreach (string folder in new[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(typeof(EditorHost).Assembly.Location) })
            {
                string path = Path.Combine(folder, name.Name + ".dll");
                if (File.Exists(path))
                    return Assembly.LoadFrom(path);
            }
            return null;
        }

        /// <summary>For a task: the editor's window, built by IDtsTaskUI.GetView, not yet shown.</summary>
        public Form CreateTaskEditorForm()
        {
            IDtsTaskUI ui = (IDtsTaskUI)CreateEditor();
            ui.Initialize((TaskHost)Target, this);
            return (Form)ui.GetView();
        }

        /// <summary>Opens the editor modally; true when the user confirmed it.</summary>
        public bool Edit(IWin32Window owner)
        {
            switch (Target)
            {
                case TaskHost _:
                    using (Form form = CreateTaskEditorForm())
                        return form.ShowDialog(owner) == DialogResult.OK;
                case ConnectionManager cm:
                    IDtsConnectionManagerUI cmUI = (IDtsConnectionManagerUI)CreateEditor();
                    cmUI.Initialize(cm, this);
                    return cmUI.Edit(owner, Package.Connections, new ConnectionManagerUIArgs());
                case IDTSComponentMetaData100 md:
                    IDtsComponentUI compUI = (IDtsComponentUI)CreateEditor();
                    compUI.Initialize(md, this);
                    return compUI.Edit(owner, Package.Variables, Package.Connections);
            }
            return false;
        }

        public object GetService(Type serviceType)
        {
            if (serviceType.IsInstanceOfType(this))
                return this;
            if (serviceType == typeof(IErrorCollectionService))
                return errors;
            if (serviceType == typeof(TaskHost))
                return Container ?? Target as TaskHost;
            if (serviceType == typeof(EnvDTE.DTE))
                return Dte;
            return null;
        }

        // IDtsConnectionService: the package's connection managers.
        public Connections GetConnections() => Package.Connections;

        public ArrayList GetConnectionsOfType(string connectionType)
            => new ArrayList(Package.Connections.Where(c => string.Equals(c.CreationName, connectionType, StringComparison.OrdinalIgnoreCase)).ToList());

        public ArrayList CreateConnection(string connectionType)
        {
            ConnectionManager cm = Package.Connections.Add(connectionType);
            cm.Name = ConnectionManagerUtilsName(connectionType);
            return new ArrayList { cm };
        }

        public bool EditConnection(ConnectionManager connectionManager)
            => new EditorHost(Package, connectionManager).Edit(null);

        string ConnectionManagerUtilsName(string type)
        {
            string name = type;
            for (int i = 1; Package.Connections.Contains(name); i++)
                name = type + " " + i;
            return name;
        }

        // IDtsVariableService: creates the variable with the name it proposes, in the package.
        public Variable PromptAndCreateVariable(IWin32Window parentWindow, DtsContainer container)
            => PromptAndCreateVariable(parentWindow, container, "Variable", "User", typeof(object));

        public Variable PromptAndCreateVariable(IWin32Window parentWindow, DtsContainer container, string name, string nameSpace, Type type)
        {
            DtsContainer owner = container ?? Package;
            string ns = string.IsNullOrEmpty(nameSpace) ? "User" : nameSpace;
            string candidate = string.IsNullOrEmpty(name) ? "Variable" : name;
            for (int i = 1; owner.Variables.Contains(ns + "::" + candidate); i++)
                candidate = name + i;
            object value = type == typeof(string) ? (object)string.Empty : type.IsValueType ? Activator.CreateInstance(type) : null;
            return owner.Variables.Add(candidate, false, ns, value);
        }

        // IClipboardService
        public bool IsPasteActive => false;

        /// <summary>The object's property values, to find what an edit changed.</summary>
        public Dictionary<string, string> Snapshot() => PackageWriter.ReadProperties(Target);

        /// <summary>Writes what changed since the snapshot into the package file.</summary>
        public int SaveChanges(string packageFile, Dictionary<string, string> before) => PackageWriter.Save(packageFile, Target, before);
    }
}

// Stand-in for Visual Studio as a host: the automation model (DTE), the solution, the activity log and the menu commands, with plain behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace VisualStudio
{
    /// <summary>
    /// One running IDE: loads packages and add-ins, opens projects and documents, keeps the selection, and
    /// queries and runs menu commands the way the shell does.
    /// </summary>
    public sealed class Ide
    {
        const int S_OK = 0, E_FAIL = unchecked((int)0x80004005);
        const uint Root = 0xFFFFFFFE, Nil = 0xFFFFFFFF;

        readonly List<IVsSolutionEvents> solutionSinks = new List<IVsSolutionEvents>();
        readonly List<Window> windows = new List<Window>();
        readonly List<SelectedItem> selection = new List<SelectedItem>();
        _dispDocumentEvents_DocumentOpenedEventHandler documentOpened;
        _dispSelectionEvents_OnChangeEventHandler selectionChanged;

        public Ide()
        {
            Dte = ComStandIn.Create<DTE2>(new DteObject(this));
            Solution = ComStandIn.Create<IVsSolution>(new SolutionObject(this), typeof(IVsHierarchy));
            // Visual Studio finds the SSIS designer's assemblies of its own version; here they sit beside the host.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                var file = new[] { AppDomain.CurrentDomain.BaseDirectory }.Concat(LoadedFrom)
                    .Select(dir => Path.Combine(dir, name + ".dll")).FirstOrDefault(File.Exists);
                return file == null ? null : Assembly.LoadFrom(file);
            };
        }

        public DTE2 Dte { get; }

        /// <summary>The solution service, also the solution's hierarchy.</summary>
        public IVsSolution Solution { get; }

        /// <summary>Entries written to the activity log, as "source: text".</summary>
        public List<string> ActivityLog { get; } = new List<string>();

        public List<IVsHierarchy> Projects { get; } = new List<IVsHierarchy>();

        public Window ActiveWindow { get; private set; }

        /// <summary>The document opened last.</summary>
        public Document ActiveDocument { get; private set; }

        readonly List<string> LoadedFrom = new List<string>();

        /// <summary>Loads a package class and sites it: the shell's services go in, then the package initializes.</summary>
        public Package LoadPackage(string assemblyFile, string typeName)
        {
            assemblyFile = Path.GetFullPath(assemblyFile);
            LoadedFrom.Add(Path.GetDirectoryName(assemblyFile));
            var package = (Package)Activator.CreateInstance(Assembly.LoadFrom(assemblyFile).GetType(typeName, true));
            var services = (IServiceContainer)package;
            services.AddService(typeof(DTE), Dte);
            services.AddService(typeof(SVsSolution), Solution);
            services.AddService(typeof(SVsActivityLog), ComStandIn.Create<IVsActivityLog>(new ActivityLogObject(this)));
            services.AddService(typeof(SVsUIShell), ComStandIn.Create<IVsUIShell>(new UIShellObject(this)));
            // Visual Studio's SetSite ends in Initialize; the shell's own siting waits on WPF's dispatcher,
            // which Mono does not have, so the stand-in calls Initialize itself.
            typeof(Package).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(package, null);
            return package;
        }

        /// <summary>Loads an add-in class and connects it at startup.</summary>
        public IDTExtensibility2 LoadAddIn(string assemblyFile, string typeName)
        {
            assemblyFile = Path.GetFullPath(assemblyFile);
            LoadedFrom.Add(Path.GetDirectoryName(assemblyFile));
            var connect = (IDTExtensibility2)Activator.CreateInstance(Assembly.LoadFrom(assemblyFile).GetType(typeName, true));
            Array custom = new object[0];
            connect.OnConnection(Dte, ext_ConnectMode.ext_cm_Startup, ComStandIn.Create<AddIn>(new AddInObject(typeName, connect)), ref custom);
            connect.OnStartupComplete(ref custom);
            return connect;
        }

        /// <summary>Opens a project: it joins the solution and every advised listener hears of it.</summary>
        public void OpenProject(IVsHierarchy project)
        {
            Projects.Add(project);
            foreach (var sink in solutionSinks.ToArray())
                sink.OnAfterOpenProject(project, 0);
        }

        /// <summary>An automation project as Solution Explorer and windows hand it out.</summary>
        public Project AutomationProject(string uniqueName, string kind)
        {
            return ComStandIn.Create<Project>(new ProjectObject { UniqueName = uniqueName, Kind = kind });
        }

        /// <summary>
        /// Opens a document window over a view object (a designer host for a package) and makes it active; its frame
        /// hands out the document's view pane (docView), as the shell's window frames do.
        /// </summary>
        public Document OpenDocument(string caption, string language, object view, Project project, object docView = null)
        {
            var window = ComStandIn.Create<Window>(new WindowObject { Caption = caption, Object = view, Project = project, DocView = docView });
            var item = ComStandIn.Create<ProjectItem>(new ProjectItemObject { Name = caption, ContainingProject = project });
            var document = ComStandIn.Create<Document>(new DocumentObject { Name = caption, Language = language, ActiveWindow = window, ProjectItem = item });
            windows.Add(window);
            ActiveWindow = window;
            ActiveDocument = document;
            documentOpened?.Invoke(document);
            return document;
        }

        /// <summary>Selects one item in Solution Explorer.</summary>
        public void Select(string name, Project project)
        {
            selection.Clear();
            selection.Add(ComStandIn.Create<SelectedItem>(new SelectedItemObject { Name = name, Project = project }));
            selectionChanged?.Invoke();
        }

        /// <summary>Asks a package command for its state as the shell does before showing a menu; true when visible.</summary>
        public bool QueryStatus(Package package, CommandID id)
        {
            var command = FindCommand(package, id);
            var unused = command.OleStatus;
            return command.Visible;
        }

        /// <summary>Runs a package command as a menu click does.</summary>
        public void Invoke(Package package, CommandID id)
        {
            FindCommand(package, id).Invoke();
        }

        static OleMenuCommand FindCommand(Package package, CommandID id)
        {
            var commands = (IMenuCommandService)((IServiceProvider)package).GetService(typeof(IMenuCommandService));
            return (OleMenuCommand)commands.FindCommand(id) ?? throw new ArgumentException("No command " + id);
        }

        #region Automation objects

        public sealed class DteObject
        {
            readonly Ide ide;
            public DteObject(Ide ide) { this.ide = ide; }
            public EnvDTE.Windows get_Windows() => ComStandIn.Create<EnvDTE.Windows>(new ListObject<Window>(ide.windows));
            public Window get_ActiveWindow() => ide.ActiveWindow;
            public Document get_ActiveDocument() => ide.ActiveDocument;
            public SelectedItems get_SelectedItems() => ComStandIn.Create<SelectedItems>(new ListObject<SelectedItem>(ide.selection));
            public Events get_Events() => ComStandIn.Create<Events>(new EventsObject(ide));
        }

        public sealed class ListObject<T>
        {
            readonly List<T> items;
            public ListObject(List<T> items) { this.items = items; }
            public int get_Count() => items.Count;
            public T Item(object index) => items[Convert.ToInt32(index) - 1];
            public IEnumerator GetEnumerator() => items.ToList().GetEnumerator();
        }

        public sealed class EventsObject
        {
            readonly Ide ide;
            public EventsObject(Ide ide) { this.ide = ide; }
            public DocumentEvents get_DocumentEvents(Document windowFilter) => ComStandIn.Create<DocumentEvents>(this);
            public SelectionEvents get_SelectionEvents() => ComStandIn.Create<SelectionEvents>(this);
            public void add_DocumentOpened(_dispDocumentEvents_DocumentOpenedEventHandler handler) => ide.documentOpened += handler;
            public void remove_DocumentOpened(_dispDocumentEvents_DocumentOpenedEventHandler handler) => ide.documentOpened -= handler;
            public void add_OnChange(_dispSelectionEvents_OnChangeEventHandler handler) => ide.selectionChanged += handler;
            public void remove_OnChange(_dispSelectionEvents_OnChangeEventHandler handler) => ide.selectionChanged -= handler;
        }

        public sealed class ProjectObject
        {
            public string UniqueName;
            public string Kind;
            public string get_UniqueName() => UniqueName;
            public string get_Name() => Path.GetFileNameWithoutExtension(UniqueName);
            public string get_Kind() => Kind;
            public string get_FullName() => Path.GetFullPath(UniqueName);
        }

        /// <summary>A file of a project (the document's item).</summary>
        public sealed class ProjectItemObject
        {
            public string Name;
            public Project ContainingProject;
            public string get_Name() => Name;
            public Project get_ContainingProject() => ContainingProject;
        }

        public sealed class WindowObject
        {
            public string Caption;
            public object Object;
            public Project Project;
            public object DocView;
            public string get_Caption() => Caption;
            public object get_Object() => Object;
            public Project get_Project() => Project;
        }

        /// <summary>The shell: the navigation history's current item is the active document window's frame.</summary>
        public sealed class UIShellObject
        {
            readonly Ide ide;
            public UIShellObject(Ide ide) { this.ide = ide; }

            public int GetCurrentBFNavigationItem(out IVsWindowFrame ppWindowFrame, out string pbstrData, out object ppunk)
            {
                var window = ide.ActiveWindow == null ? null : (WindowObject)ComStandIn.TargetOf(ide.ActiveWindow);
                ppWindowFrame = window == null ? null : ComStandIn.Create<IVsWindowFrame>(new WindowFrameObject(window));
                pbstrData = window?.Caption;
                ppunk = null;
                return window == null ? E_FAIL : S_OK;
            }
        }

        /// <summary>A document window's frame; its DocView property (-3001) is the document's view pane.</summary>
        public sealed class WindowFrameObject
        {
            const int DocView = -3001, Caption = -3004;
            readonly WindowObject window;
            public WindowFrameObject(WindowObject window) { this.window = window; }

            public int GetProperty(int propid, out object pvar)
            {
                pvar = propid == DocView ? window.DocView : propid == Caption ? window.Caption : null;
                return pvar == null ? E_FAIL : S_OK;
            }
        }

        public sealed class DocumentObject
        {
            public string Name;
            public string Language;
            public Window ActiveWindow;
            public ProjectItem ProjectItem;
            public string get_Name() => Name;
            public string get_Language() => Language;
            public Window get_ActiveWindow() => ActiveWindow;
            public ProjectItem get_ProjectItem() => ProjectItem;
        }

        public sealed class SelectedItemObject
        {
            public string Name;
            public Project Project;
            public string get_Name() => Name;
            public Project get_Project() => Project;
            public ProjectItem get_ProjectItem() => null;
        }

        public sealed class AddInObject
        {
            readonly string progId;
            readonly object connect;
            public AddInObject(string progId, object connect) { this.progId = progId; this.connect = connect; }
            public string get_ProgID() => progId;
            public object get_Object() => connect;
            public bool get_Connected() => true;
        }

        public sealed class ActivityLogObject
        {
            readonly Ide ide;
            public ActivityLogObject(Ide ide) { this.ide = ide; }
            public int LogEntry(uint actType, string pszSource, string pszDescription)
            {
                lock (ide.ActivityLog) ide.ActivityLog.Add(pszSource + ": " + pszDescription);
                return S_OK;
            }
        }

        /// <summary>The solution: advises its listeners; as a hierarchy its children are the open projects.</summary>
        public sealed class SolutionObject
        {
            readonly Ide ide;
            public SolutionObject(Ide ide) { this.ide = ide; }

            public int AdviseSolutionEvents(IVsSolutionEvents pSink, out uint pdwCookie)
            {
                ide.solutionSinks.Add(pSink);
                pdwCookie = (uint)ide.solutionSinks.Count;
                return S_OK;
            }

            public int UnadviseSolutionEvents(uint dwCookie)
            {
                if (dwCookie == 0 || dwCookie > ide.solutionSinks.Count) return E_FAIL;
                ide.solutionSinks[(int)dwCookie - 1] = null;
                ide.solutionSinks.RemoveAll(s => s == null);
                return S_OK;
            }

            public int GetProjectOfUniqueName(string pszUniqueName, out IVsHierarchy ppHierarchy)
            {
                ppHierarchy = ide.Projects.FirstOrDefault(p => NameOf(p, Root) == Path.GetFileName(pszUniqueName));
                return ppHierarchy == null ? E_FAIL : S_OK;
            }

            public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
            {
                // Projects are not handed out as COM pointers here; the walk names them through the solution.
                ppHierarchyNested = IntPtr.Zero;
                pitemidNested = Nil;
                return E_FAIL;
            }

            public int GetProperty(uint itemid, int propid, out object pvar)
            {
                pvar = null;
                if (propid == (int)__VSHPROPID.VSHPROPID_Name)
                    pvar = itemid == Root ? "Solution" : itemid < ide.Projects.Count ? NameOf(ide.Projects[(int)itemid], Root) : null;
                else if (propid == (int)__VSHPROPID.VSHPROPID_FirstVisibleChild)
                    pvar = itemid == Root && ide.Projects.Count > 0 ? 0 : unchecked((int)Nil);
                else if (propid == (int)__VSHPROPID.VSHPROPID_NextVisibleSibling)
                    pvar = itemid != Root && itemid + 1 < ide.Projects.Count ? (int)(itemid + 1) : unchecked((int)Nil);
                return pvar == null ? E_FAIL : S_OK;
            }

            public int GetCanonicalName(uint itemid, out string pbstrName)
            {
                pbstrName = null;
                if (itemid != Root && itemid < ide.Projects.Count)
                    ide.Projects[(int)itemid].GetCanonicalName(Root, out pbstrName);
                return pbstrName == null ? E_FAIL : S_OK;
            }

            static string NameOf(IVsHierarchy hierarchy, uint itemid)
            {
                hierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_Name, out var name);
                return name as string;
            }
        }

        #endregion
    }
}

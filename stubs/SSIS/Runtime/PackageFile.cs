// Stand-in for SSIS: reads the stand-in's own plain package format (described below) into a Package.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DtsDesign")]

namespace Microsoft.SqlServer.Dts.Runtime
{
    /// <summary>
    /// The package format, by example (types are assembly-qualified names; stock connection kinds are FILE,
    /// FLATFILE, HTTP, FTP and "ADO.NET:&lt;connection type&gt;"):
    /// <code>
    /// &lt;Package Name="p"&gt;
    ///   &lt;Assembly Path="WelreRio.SSISPlus.2014.dll"/&gt;                   (next to the file, the runner, or in a -p folder)
    ///   &lt;Variable Name="Count" Namespace="User" Type="Int32" Value="0" ReadOnly="false"/&gt;
    ///   &lt;Connection Name="out" Type="FILE" ConnectionString="/tmp/out.txt"&gt;&lt;Property Name="FileUsageType" Value="1"/&gt;&lt;/Connection&gt;
    ///   &lt;Connection Name="in" Type="FLATFILE" ConnectionString="/tmp/in.csv"&gt;&lt;Property Name="ColumnNamesInFirstDataRow" Value="true"/&gt;
    ///     &lt;Column Name="id" DataType="DT_I4" ColumnDelimiter=","/&gt;&lt;Column Name="name" DataType="DT_STR" MaximumWidth="50" ColumnDelimiter="&amp;#13;&amp;#10;"/&gt;
    ///   &lt;/Connection&gt;                                                     (a column's attributes set its properties of their names)
    ///   &lt;LogProvider Type="..." ConfigString="out"/&gt;
    ///   &lt;Task Name="t" Type="..."&gt;&lt;Property Name="P" Value="v"/&gt;&lt;ObjectData&gt;(XML for the task's LoadFromXML)&lt;/ObjectData&gt;&lt;/Task&gt;
    ///   &lt;DataFlow Name="df" [Type="a data flow task; default the stock one"]&gt;
    ///     &lt;Component Name="src" Type="..." [Description="..."] [Reinitialize="false"|"true"]&gt;
    ///       &lt;Property Name="P" Value="v"/&gt;  &lt;Connection [Index="0"|Name="..."] Manager="out"/&gt;
    ///       &lt;Property Name="A" Type="System.Int32[]"&gt;&lt;Item&gt;1&lt;/Item&gt;&lt;/Property&gt;   (with a Type, made if the component lacks it)
    ///       &lt;Input [Name="..."]&gt;&lt;Column Name="c" [Usage="ReadWrite"]/&gt;&lt;Map Column="c" External="C"/&gt;&lt;/Input&gt;
    ///     &lt;/Component&gt;
    ///     &lt;Path From="src" [Output="..."] To="dst" [Input="..."]/&gt;   (without Column elements, all columns are read)
    ///   &lt;/DataFlow&gt;
    ///   &lt;Sequence&gt;...&lt;/Sequence&gt;  &lt;ForEachLoop Enumerator="..."&gt;&lt;Map Index="0" Variable="User::x"/&gt;...&lt;/ForEachLoop&gt;
    /// &lt;/Package&gt;
    /// </code>
    /// Executables run in the order written; the first failure stops the rest.
    /// </summary>
    internal static class PackageFile
    {
        /// <summary>Set by the designer while it loads a package: a designer acquires no connections at load but to design the
        /// components whose element says Reinitialize="true" (the runner designs all but those that say "false").</summary>
        [ThreadStatic] internal static bool DesignTime;

        public static Package Load(string fileName, IDTSEvents events) { return Load(fileName, false, events); }

        public static Package Load(string source, bool isText, IDTSEvents events)
        {
            var doc = new XmlDocument { XmlResolver = null };
            if (isText) doc.LoadXml(source);
            else doc.Load(source);
            var root = doc.DocumentElement;
            var folder = isText ? AppDomain.CurrentDomain.BaseDirectory : System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(source));
            foreach (XmlElement a in root.SelectNodes("Assembly"))
            {
                var path = a.GetAttribute("Path");
                var full = new[] { folder, AppDomain.CurrentDomain.BaseDirectory }.Concat(Application.ProbeFolders)
                    .Select(f => System.IO.Path.Combine(f, path)).FirstOrDefault(File.Exists)
                    ?? throw new FileNotFoundException("Assembly " + path + " not found beside the package, the runner or in the -p folders.", path);
                Application.AddProbeFolder(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(full)));
                Assembly.LoadFrom(full);
            }

            var package = new Package();
            if (root.HasAttribute("Name")) package.Name = root.GetAttribute("Name");
            foreach (XmlElement c in root.SelectNodes("Connection"))
            {
                var cm = package.Connections.Add(c.GetAttribute("Type"));
                cm.Name = c.GetAttribute("Name");
                if (c.HasAttribute("ConnectionString")) cm.ConnectionString = c.GetAttribute("ConnectionString");
                SetProperties(cm.Properties, cm, c);
                // A flat file connection's columns, in order: each attribute sets the column's property of its name.
                if (cm.InnerObject is Wrapper.IDTSConnectionManagerFlatFile100 flat)
                    foreach (XmlElement e in c.SelectNodes("Column"))
                    {
                        var column = flat.Columns.Add();
                        var properties = new DtsProperties(column);
                        foreach (XmlAttribute a in e.Attributes)
                            properties[a.Name].SetValue(column, a.Value);
                    }
            }
            foreach (XmlElement l in root.SelectNodes("LogProvider"))
            {
                var type = Application.ResolveType(l.GetAttribute("Type")) ?? throw new InvalidOperationException("Log provider type not found: " + l.GetAttribute("Type"));
                package.AddLogProvider((LogProviderBase)Activator.CreateInstance(type)).ConfigString = l.GetAttribute("ConfigString");
            }
            AddExecutables(package, package, root, events);
            return package;
        }

        static void AddVariable(DtsContainer container, XmlElement v)
        {
            var type = v.HasAttribute("Type") ? (TypeCode)Enum.Parse(typeof(TypeCode), v.GetAttribute("Type")) : TypeCode.String;
            object value = Convert.ChangeType(v.GetAttribute("Value"), type, CultureInfo.InvariantCulture);
            container.Variables.Add(v.GetAttribute("Name"), v.GetAttribute("ReadOnly") == "true",
                v.HasAttribute("Namespace") ? v.GetAttribute("Namespace") : "User", value);
        }

        static void SetProperties(DtsProperties properties, object owner, XmlElement e)
        {
            foreach (XmlElement p in e.SelectNodes("Property"))
                properties[p.GetAttribute("Name")].SetValue(owner, p.GetAttribute("Value"));
        }

        static void AddExecutables(Package package, Sequence parent, XmlElement e, IDTSEvents events)
        {
            foreach (XmlNode n in e.ChildNodes)
            {
                if (!(n is XmlElement x)) continue;
                Executable added;
                switch (x.Name)
                {
                    case "Task":
                        added = parent.Executables.Add(x.GetAttribute("Type"));
                        AddTask(package, (TaskHost)added, x, events);
                        break;
                    case "DataFlow":
                        added = parent.Executables.Add(x.HasAttribute("Type") ? x.GetAttribute("Type") : "STOCK:PipelineTask");
                        AddDataFlow(package, (TaskHost)added, x);
                        break;
                    case "Sequence":
                        added = parent.Executables.Add("STOCK:SEQUENCE");
                        AddExecutables(package, (Sequence)added, x, events);
                        break;
                    case "ForEachLoop":
                        var loop = (ForEachLoop)parent.Executables.Add("STOCK:FOREACHLOOP");
                        LoadLoop(package, loop, x, x.GetAttribute("Enumerator"), events);
                        added = loop;
                        break;
                    case "Variable":
                        AddVariable(parent, x);
                        continue;
                    default:
                        continue;
                }
                if (x.HasAttribute("Name")) added.Name = x.GetAttribute("Name");
            }
        }

        /// <summary>Fills a loop from its element: an enumerator of the given type (with the element's settings when that is the
        /// element's own type), the variable mappings and the executables.</summary>
        internal static void LoadLoop(Package package, ForEachLoop loop, XmlElement x, string enumeratorType, IDTSEvents events)
        {
            var type = Application.ResolveType(enumeratorType) ?? throw new InvalidOperationException("Enumerator type not found: " + enumeratorType);
            loop.Source = x;
            loop.ForEachEnumerator = new ForEachEnumeratorHost((ForEachEnumerator)Activator.CreateInstance(type));
            if (type == Application.ResolveType(x.GetAttribute("Enumerator")))
                SetProperties(loop.ForEachEnumerator.Properties, loop.ForEachEnumerator.InnerObject, x);
            foreach (XmlElement m in x.SelectNodes("Map"))
                loop.VariableMappings.Add(new ForEachVariableMapping { ValueIndex = int.Parse(m.GetAttribute("Index"), CultureInfo.InvariantCulture), VariableName = m.GetAttribute("Variable") });
            AddExecutables(package, loop, x, events);
        }

        static void AddTask(Package package, TaskHost host, XmlElement x, IDTSEvents events)
        {
            foreach (XmlElement v in x.SelectNodes("Variable"))
                AddVariable(host, v);
            // As SSIS does, every task is initialized when it is created or loaded, before it loads its saved settings.
            host.Initialize(package.Connections, host.Sink(events));
            var data = x.SelectSingleNode("ObjectData") as XmlElement;
            if (data != null && host.InnerObject is IDTSComponentPersist persist)
            {
                var inner = data.ChildNodes.OfType<XmlElement>().FirstOrDefault();
                if (inner != null)
                {
                    var doc = new XmlDocument();
                    doc.AppendChild(doc.ImportNode(inner, true));
                    persist.LoadFromXML(doc.DocumentElement, host.Sink(events));
                }
            }
            SetProperties(host.Properties, host, x);
        }

        /// <summary>Builds a data flow as a designer would: component by component, in the order written.</summary>
        static void AddDataFlow(Package package, TaskHost host, XmlElement x)
        {
            var pipe = (MainPipe)host.InnerObject;
            pipe.VariableDispenser = host.VariableDispenser;
            ((IDTSTaskInit100Host)new TaskInitBridge(pipe)).Init(package.Connections, host.VariableDispenser);
            foreach (XmlElement c in x.SelectNodes("Component"))
            {
                var md = pipe.ComponentMetaDataCollection.New();
                md.Name = c.GetAttribute("Name");
                md.ComponentClassID = c.GetAttribute("Type");
                var w = md.Instantiate();
                w.ProvideComponentProperties();
                md.Name = c.GetAttribute("Name");
                if (c.HasAttribute("Description")) md.Description = c.GetAttribute("Description");

                foreach (XmlElement rc in c.SelectNodes("Connection"))
                {
                    IDTSRuntimeConnection100 conn = null;
                    if (rc.HasAttribute("Name"))
                        foreach (IDTSRuntimeConnection100 r in md.RuntimeConnectionCollection)
                            if (r.Name == rc.GetAttribute("Name")) conn = r;
                    if (conn == null)
                    {
                        int index = rc.HasAttribute("Index") ? int.Parse(rc.GetAttribute("Index"), CultureInfo.InvariantCulture) : 0;
                        conn = index < md.RuntimeConnectionCollection.Count ? md.RuntimeConnectionCollection[index] : md.RuntimeConnectionCollection.New();
                    }
                    var cm = package.Connections[rc.GetAttribute("Manager")];
                    conn.ConnectionManager = DtsConvert.GetExtendedInterface(cm);
                    conn.ConnectionManagerID = cm.ID;
                }

                foreach (XmlElement p in c.SelectNodes("Property"))
                {
                    IDTSCustomProperty100 found = md.CustomPropertyCollection.Cast<IDTSCustomProperty100>().FirstOrDefault(cp => cp.Name == p.GetAttribute("Name"));
                    Type type = p.HasAttribute("Type") ? Application.ResolveType(p.GetAttribute("Type")) ?? throw new InvalidOperationException("Property type not found: " + p.GetAttribute("Type")) : null;
                    // As SSIS keeps a component's custom properties in the package, one the file holds with its type and the
                    // component lacks (an editor added it) is created.
                    if (found == null && type != null)
                    {
                        found = md.CustomPropertyCollection.New();
                        found.Name = p.GetAttribute("Name");
                    }
                    object value;
                    if (type != null && type.IsArray)
                    {
                        var items = p.SelectNodes("Item").Cast<XmlElement>().ToList();
                        var array = Array.CreateInstance(type.GetElementType(), items.Count);
                        for (int i = 0; i < items.Count; i++)
                            array.SetValue(ConvertTo(type.GetElementType(), items[i].InnerText), i);
                        value = array;
                    }
                    else
                        value = ConvertTo(type ?? found?.Value?.GetType(), p.GetAttribute("Value"));
                    w.SetComponentProperty(p.GetAttribute("Name"), value);
                }

                foreach (XmlElement pe in x.SelectNodes("Path[@To='" + md.Name + "']"))
                {
                    var from = pipe.ComponentMetaDataCollection.Cast<IDTSComponentMetaData100>().First(m => m.Name == pe.GetAttribute("From"));
                    var output = pe.HasAttribute("Output") ? from.OutputCollection[pe.GetAttribute("Output")] : from.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
                    var input = pe.HasAttribute("Input") ? md.InputCollection[pe.GetAttribute("Input")] : md.InputCollection.Cast<IDTSInput100>().First(i => !i.IsAttached);
                    pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, input);
                    var spec = c.SelectNodes("Input").Cast<XmlElement>().FirstOrDefault(i => !i.HasAttribute("Name") || i.GetAttribute("Name") == input.Name);
                    var vi = input.GetVirtualInput();
                    foreach (IDTSVirtualInputColumn100 vc in vi.VirtualInputColumnCollection)
                    {
                        var col = spec?.SelectNodes("Column").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("Name") == vc.Name);
                        if (spec != null && spec.SelectNodes("Column").Count > 0 && col == null) continue;
                        var usage = col != null && col.GetAttribute("Usage") == "ReadWrite" ? DTSUsageType.UT_READWRITE : DTSUsageType.UT_READONLY;
                        w.SetUsageType(input.ID, vi, vc.LineageID, usage);
                    }
                }

                if (DesignTime ? c.GetAttribute("Reinitialize") == "true" : c.GetAttribute("Reinitialize") != "false")
                {
                    w.AcquireConnections(null);
                    try { w.ReinitializeMetaData(); }
                    finally { w.ReleaseConnections(); }
                }

                foreach (XmlElement ie in c.SelectNodes("Input"))
                {
                    var input = ie.HasAttribute("Name") ? md.InputCollection[ie.GetAttribute("Name")] : md.InputCollection[0];
                    foreach (XmlElement m in ie.SelectNodes("Map"))
                    {
                        var ic = input.InputColumnCollection.Cast<IDTSInputColumn100>().First(i => i.Name == m.GetAttribute("Column"));
                        var ec = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().First(e => e.Name == m.GetAttribute("External"));
                        w.MapInputColumn(input.ID, ic.ID, ec.ID);
                    }
                }
            }
        }

        /// <summary>Turns the text of a property into its type (the file's, else that of the value it replaces).</summary>
        static object ConvertTo(Type t, string text)
        {
            if (t == null || t == typeof(string)) return text;
            if (t.IsEnum) return Enum.Parse(t, text, true);
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }

        interface IDTSTaskInit100Host { void Init(Connections connections, VariableDispenser dispenser); }

        sealed class TaskInitBridge : IDTSTaskInit100Host
        {
            readonly MainPipe pipe;
            public TaskInitBridge(MainPipe pipe) { this.pipe = pipe; }

            public void Init(Connections connections, VariableDispenser dispenser)
            {
                if (pipe is Wrapper.IDTSTaskInit100 init)
                    init.InitializeTask(connections, dispenser, null, null, null, null, null);
            }
        }
    }
}

// Stand-in for the SSIS designer: writes the properties an editor changed back into the runner's package file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.SqlServer.Dts.Design.Host
{
    internal static class PackageWriter
    {
        /// <summary>The object's readable, writable property values as text (task host and task, connection manager, or component custom properties).</summary>
        internal static Dictionary<string, string> ReadProperties(object target)
        {
            var values = new Dictionary<string, string>();
            switch (target)
            {
                case TaskHost th:
                    values["Name"] = th.Name;
                    values["Description"] = th.Description;
                    Add(values, th.Properties, th);
                    break;
                case ConnectionManager cm:
                    values["Name"] = cm.Name;
                    values["Description"] = cm.Description;
                    values["ConnectionString"] = cm.ConnectionString;
                    Add(values, cm.Properties, cm);
                    break;
                case IDTSComponentMetaData100 md:
                    values["Name"] = md.Name;
                    values["Description"] = md.Description;
                    foreach (IDTSCustomProperty100 p in md.CustomPropertyCollection)
                        values[p.Name] = Text(p.Value);
                    break;
            }
            return values;
        }

        static void Add(Dictionary<string, string> values, DtsProperties properties, object owner)
        {
            foreach (DtsProperty p in properties)
            {
                if (!p.Get || !p.Set || values.ContainsKey(p.Name))
                    continue;
                try { values[p.Name] = Text(p.GetValue(owner)); }
                catch (Exception) { }
            }
        }

        // an array's text is its items' text, one a line, so that a change of an item is seen as a change
        static string Text(object value) => value is Array items ? string.Join("\n", items.Cast<object>().Select(Text))
            : value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>Writes each changed value as &lt;Property Name Value&gt; of the object's element; returns how many changed.
        /// A component's custom property also gets its value's Type (the editors add properties the component did not have,
        /// of their own type); an array's items are written as &lt;Item&gt; elements of the property, in order.</summary>
        internal static int Save(string packageFile, object target, Dictionary<string, string> before)
        {
            Dictionary<string, string> after = ReadProperties(target);
            var changed = after.Where(kv => !before.TryGetValue(kv.Key, out string old) || old != kv.Value).ToList();
            if (changed.Count == 0)
                return 0;

            var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            doc.Load(packageFile);
            string oldName = before.TryGetValue("Name", out string n) ? n : after["Name"];
            XmlElement element = FindElement(doc.DocumentElement, target, oldName)
                ?? throw new InvalidOperationException("The package file has no element named '" + oldName + "'.");

            foreach (var kv in changed)
            {
                if (kv.Key == "Name" || (kv.Key == "ConnectionString" && target is ConnectionManager) || (kv.Key == "Description" && target is IDTSComponentMetaData100))
                {
                    element.SetAttribute(kv.Key, kv.Value ?? string.Empty);
                    if (kv.Key == "Name")
                        Rename(element, oldName, kv.Value ?? string.Empty);
                    continue;
                }
                XmlElement prop = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == "Property" && e.GetAttribute("Name") == kv.Key);
                if (prop == null)
                {
                    prop = doc.CreateElement("Property");
                    prop.SetAttribute("Name", kv.Key);
                    element.AppendChild(prop);
                }
                object value = (target as IDTSComponentMetaData100)?.CustomPropertyCollection[kv.Key].Value;
                if (value != null)
                    prop.SetAttribute("Type", value.GetType().FullName);
                foreach (XmlElement old in prop.SelectNodes("Item").Cast<XmlElement>().ToList())
                    prop.RemoveChild(old);
                if (value is Array items)
                {
                    prop.RemoveAttribute("Value");
                    foreach (object item in items)
                        prop.AppendChild(doc.CreateElement("Item")).InnerText = Text(item) ?? string.Empty;
                    continue;
                }
                prop.SetAttribute("Value", kv.Value ?? string.Empty);
            }
            doc.Save(packageFile);
            return changed.Count;
        }

        /// <summary>The package names a component in its data flow's paths and a connection manager in the components that use it:
        /// those names follow a rename.</summary>
        static void Rename(XmlElement element, string oldName, string newName)
        {
            var references = element.Name == "Component" ? element.ParentNode.SelectNodes("Path").Cast<XmlElement>().SelectMany(p => new[] { p.GetAttributeNode("From"), p.GetAttributeNode("To") })
                : element.Name == "Connection" ? element.OwnerDocument.SelectNodes("//Component/Connection").Cast<XmlElement>().Select(c => c.GetAttributeNode("Manager"))
                : Enumerable.Empty<XmlAttribute>();
            foreach (XmlAttribute reference in references)
                if (reference != null && reference.Value == oldName)
                    reference.Value = newName;
        }

        static XmlElement FindElement(XmlElement root, object target, string name)
        {
            string tag = target is TaskHost ? "Task" : target is ConnectionManager ? "Connection" : "Component";
            foreach (XmlElement e in root.GetElementsByTagName(tag))
                if (e.GetAttribute("Name") == name)
                    return e;
            return null;
        }
    }
}

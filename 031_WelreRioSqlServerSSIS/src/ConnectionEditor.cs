/*
 * A TypeConverter that turns a connection property into a drop-down list in the SSIS designer's
 * property grid. The list holds "new connection" entries for each allowed connection type,
 * followed by the package's existing connections whose creation name matches one of those types.
 * The allowed types are read from a property on the owner, named by ConnectionAttribute. The
 * newConnections table maps each "new" entry's text to its type; it is filled when the list is
 * built and read in ConvertFrom. Choosing a "new" entry creates a connection through
 * IDtsConnectionService and writes its ID to the property. Other names are resolved to IDs, and
 * ConvertTo maps stored IDs back to names for display.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Attributes;
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ConnectionEditor : System.ComponentModel.StringConverter
    {
        /// <summary>
        /// Publishes this converter type through ConnectionAttribute.TheEditor the first time the
        /// class is used.
        /// </summary>
        static ConnectionEditor()
        {
            ConnectionAttribute.TheEditor = new Type[] { typeof(ConnectionEditor) };
        }

        /// <summary>
        /// Maps each "new connection" display text to its connection type string; it is cleared and
        /// refilled on every GetConnectionList call.
        /// </summary>
        private Hashtable newConnections = new Hashtable();

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            var node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
            var dts = (IDtsConnectionService)((DtsContainer)node.Host).Site.GetService(typeof(IDtsConnectionService));
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(GetConnectionList(GetConnectionTypes(context), ((IDtsConnectionBaseService)dts).GetConnections()));
        }

        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            // Exclusive, so the user can only pick from the list, not type free text.
            return true;
        }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object o = null;
            ISelectionNode node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
            var service = (IDtsConnectionService)((DtsContainer)node.Host).Site.GetService(typeof(IDtsConnectionService));

            bool createNewOnly = false;
            // Only text that matches a "new connection" entry can start a creation.
            if (newConnections.Contains(value))
            {
                // When a method named CreateConnection appears in the caller frames two or three
                // levels up, this conversion is treated as plain text instead of starting another
                // creation.
                StackTrace trace = new StackTrace();
                createNewOnly = trace.GetFrame(2).GetMethod().Name != "CreateConnection" && trace.GetFrame(3).GetMethod().Name != "CreateConnection";
            }

            if (createNewOnly)
            {
                using (new Microsoft.DataWarehouse.Controls.WaitCursor())
                {
                    string type = (string)newConnections[value];
                    // File-manager REST configurations are created as a "REST" connection. The
                    // configuration name is handed to RestConnectionManagerForm so it can
                    // preselect it when the form loads.
                    if (FileTransferTask.Consts.RestConfigurationsWithFileManager.Contains(type))
                    {
                        RestConnectionManagerForm.NewConfigurationToSelectOnLoad = type;
                        type = "REST";
                    }

                    ArrayList created = ((IDtsConnectionBaseService)service).CreateConnection(type);
                    if (created != null && created.Count > 0)
                    {
                        // The first created connection's ID is written straight into the property
                        // through its descriptor.
                        o = ((ConnectionManager)created[0]).ID;
                        var owner = node.GetPropertyOwner(context.PropertyDescriptor);
                        context.PropertyDescriptor.SetValue(owner, o);
                    }
                    else
                    {
                        // If the creation returns nothing, the property's current value is
                        // returned, so the selection is unchanged.
                        o = context.PropertyDescriptor.GetValue(node.GetPropertyOwner(context.PropertyDescriptor));
                    }
                }
            }
            else
            {
                o = base.ConvertFrom(context, culture, value);
            }

            // Resolves a name to its ID; for example, "MyConn" becomes that connection's braced
            // ID. Text that matches no connection is returned as it is.
            var l = ((IDtsConnectionBaseService)service).GetConnections();
            if (l.Contains(o))
                o = l[o].ID;

            return o;
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            object o = base.ConvertTo(context, culture, value, destinationType);

            // Without a context there is no designer host to query, so the base string is
            // returned.
            if(context != null)
            {
                string s = (string)o;
                // Only braced strings are looked up as IDs and shown by name; any other text is
                // displayed as it is.
                if (!string.IsNullOrEmpty(s) && s.StartsWith("{") && s.EndsWith("}"))
                {
                    var node = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                    var service = (IDtsConnectionService)((DtsContainer)node.Host).Site.GetService(typeof(IDtsConnectionService));
                    var l2 = ((IDtsConnectionBaseService)service).GetConnections();
                    if (l2.Contains(o))
                        o = l2[o].Name;
                }
            }

            return o;
        }

        private ArrayList GetConnectionList(string[] a_types, Connections a_connections)
        {
            ArrayList l = new ArrayList();

            if (a_types != null)
            {
                newConnections.Clear();
                // A single type gives one entry with no type prefix. Several types, for example
                // "HTTP" and "FTP", give one entry each, with "HTTP: " or "FTP: " passed into the
                // format.
                if (a_types.Length == 1)
                    newConnections.Add(string.Format(Res.Common.NewConnection_1P, ""), a_types[0]);
                else
                    foreach (var type in a_types)
                        newConnections.Add(string.Format(Res.Common.NewConnection_1P, type + ": "), type);

                foreach (DictionaryEntry kvp in newConnections)
                    l.Add(kvp.Key);

                // Only the "new" entries are sorted; existing connections are appended after them
                // in collection order.
                l.Sort();

                foreach (var it in a_connections)
                {
                    var connection = it;
                    var creationName = connection.CreationName;
                    if (Array.FindIndex(a_types, delegate (string k)
                    {
                        // "*" accepts every creation name; any other type must equal the creation
                        // name exactly.
                        return k == "*" || creationName.CompareTo(k) == 0;
                    }) != -1)
                        l.Add(connection.Name);
                }
            }
            else
                UtilsUI.ShowException(Res.Common.InvalidConnectionType);

            return l;
        }

        private string[] GetConnectionTypes(System.ComponentModel.ITypeDescriptorContext a_context)
        {
            var node = (ISelectionNode)UtilsEditor.GetSpecializedObject(a_context);
            var attribute = (ConnectionAttribute)a_context.PropertyDescriptor.Attributes[typeof(ConnectionAttribute)];
            // The attribute names a property on the owner whose value is either a single type
            // string or an array of them.
            var c = UtilsUI.GetPropertyDynamic(node.GetPropertyOwner(a_context.PropertyDescriptor), attribute.ConnectionTypeProperty);
            string[] types = null;
            if (c is string)
                types = new string[] { (string)c };
            else
                types = (string[])c;
            return types;
        }
    }
}

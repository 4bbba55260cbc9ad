/*
 * Supplies the drop-down for connection-manager properties in the designer property grid: the list
 * holds one new-connection item per accepted connection type, followed by the package's existing
 * connections whose creation name matches. Picking a new-connection item opens the connection
 * service's create dialog and stores the connection it creates. Properties whose
 * ConnectionAttribute sets IsConnectionID keep the connection ID while the grid shows its name:
 * ConvertFrom maps names to IDs and ConvertTo maps IDs back. m_newConnections is rebuilt on each
 * list build, and ConvertFrom relies on it to recognise those items.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Forms;

    using Microsoft.DataTransformationServices.Design;
    using Microsoft.DataWarehouse.Controls;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Design;

    using WelreRio.SqlServer.SSIS.Attributes;

    internal class ConnectionEditor : StringConverter
    {
        static ConnectionEditor()
        {
            // Registers this type in ConnectionAttribute.TheEditor when the class is first used.
            ConnectionAttribute.TheEditor = new Type[] { typeof(ConnectionEditor) };
        }

        /// <summary>
        /// Maps each new-connection display string to the connection type it creates; filled by
        /// _GetConnections and read by ConvertFrom.
        /// </summary>
        private Hashtable m_newConnections = new Hashtable();

        public ConnectionEditor() {}

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var source = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

            IDtsConnectionService svc = (IDtsConnectionService)source.Host.Site.GetService(typeof(IDtsConnectionService));
            return new StandardValuesCollection(_GetConnections(_GetConnectionTypes(context), svc.GetConnections()));
        }

        /// <summary>
        /// Exclusive, so the grid accepts only listed values and not typed-in text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context, 
            CultureInfo culture, 
            Object value)
        {
            object retVal = null;

            // Assumes the edited property carries a ConnectionAttribute; its IsConnectionID
            // decides whether names or IDs are stored.
            ConnectionAttribute attr = (ConnectionAttribute) context.PropertyDescriptor.Attributes[
                typeof (ConnectionAttribute)];

            // handle user selecting the magic item
            if (m_newConnections.Contains(value) && new StackTrace().GetFrame(3).GetMethod().Name != "OnListDrawItem")
            {               
                // Reached only when the value is a new-connection item and the caller three stack
                // frames up is not a method named OnListDrawItem; otherwise the value goes through
                // the base conversion and no dialog opens.
                var source = (ISelectionNode) UtilsEditor.GetSpecializedObject(context);
                object owner = source.GetPropertyOwner(context.PropertyDescriptor);

                ArrayList result;

                // show wait cursor while we're interacting with the connection service user interface
                using (var crs = new WaitCursor())
                {
                    var svc = (IDtsConnectionService) source.Host.Site.GetService(typeof (IDtsConnectionService));
                    // The connection type stored for the chosen item decides which kind of
                    // connection the dialog creates.
                    result = svc.CreateConnection((string) m_newConnections[value]);
                }

                // On success the first created connection is written straight to the property, its
                // ID when IsConnectionID is set and its name otherwise; a cancelled or empty
                // result keeps the property's current value.
                if (result != null && result.Count > 0)
                {
                    ConnectionManager conn = (ConnectionManager) result[0];
                    retVal = (attr.IsConnectionID) ? conn.ID : conn.Name;
                    context.PropertyDescriptor.SetValue(owner, retVal);
                }
                else
                {
                    retVal = context.PropertyDescriptor.GetValue(owner);
                }
            }
            else
            {
                // Ordinary selections pass through StringConverter, leaving the name as is.
                retVal = base.ConvertFrom(context, culture, value);
            }

            // return a connection ID if it's used
            if (attr.IsConnectionID)
            {
                var source = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                var svc = (IDtsConnectionService)source.Host.Site.GetService(typeof (IDtsConnectionService));
                var connections = svc.GetConnections();

                // A value found in the package's connections is swapped for that connection's ID;
                // a value not found is returned unchanged.
                if (connections.Contains(retVal))
                {
                    retVal = connections[retVal].ID;
                }
            }
            return retVal;
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, 
            CultureInfo culture,
            Object value, 
            Type destinationType)
        {
            // The base conversion runs first; the ID-to-name lookup below applies only when a
            // context is present and the result is a non-empty string.
            object retVal = base.ConvertTo(context, culture, value, destinationType);

            if (context != null)
            {
                var attr = (ConnectionAttribute) context.PropertyDescriptor.Attributes[
                    typeof (ConnectionAttribute)];

                // return a connection ID if it's used
                if (!string.IsNullOrEmpty((string) retVal) && attr.IsConnectionID)
                {
                    var source = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
                    var svc = (IDtsConnectionService)source.Host.Site.GetService(typeof (IDtsConnectionService));
                    var connections = svc.GetConnections();
                    if (connections.Contains(retVal))
                    {
                        // Shows the connection's name in the grid while the property itself holds
                        // the ID.
                        retVal = connections[retVal].Name;
                    }
                }
            }

            return retVal;
        }

        private ArrayList _GetConnections(string[] connectionTypes, Connections connections)
        {
            ArrayList retVal = new ArrayList();
            
            // Null types come from a ConnectionTypeProperty value that is not a string array, and
            // they produce an error message with an empty list.
            if( connectionTypes != null)
            {
                // add new connection items to the list, first
                // it is important to store the special string in the local variable
                // to be able to track it in convertfrom
                m_newConnections.Clear();

                // if there is one connection type, the type name is left out of the item text
                if (connectionTypes.Length == 1)
                {
                    // With one accepted type the type name is left out of the item text, and that
                    // single item creates connections of that type.
                    m_newConnections.Add(String.Format(Res.Common.NewConnection_1P, String.Empty), connectionTypes[0]);
                }
                else
                {
                    foreach (string s in connectionTypes)
                    {
                        // With several types there is one item per type, its text built from the
                        // type name plus a trailing space; a repeated type name makes
                        // Hashtable.Add throw.
                        m_newConnections.Add(String.Format(Res.Common.NewConnection_1P, s + " "), s);
                    }
                }

                // The m_newConnection list contains all the connection types the component accepts
                foreach (DictionaryEntry de in m_newConnections)
                {
                    // Hashtable enumeration order is unspecified, so the new-connection items may
                    // not follow the order of connectionTypes.
                    retVal.Add(de.Key);
                }

                // And then add all connections with matching types
                foreach (ConnectionManager conn in connections)
                {
                    string connectionType = conn.CreationName;

                    bool match = Array.FindIndex(
                        connectionTypes, delegate(string item) {
                            // For the ADO.NET type a creation name that starts with it also
                            // matches; every other type must match exactly.
                            return (item == Utils.ConnTypeStrings.AdoDotNet) 
                                ? connectionType.CompareTo(item) == 0 || connectionType.StartsWith(item)
                                : connectionType.CompareTo(item) == 0;
                            }) != -1;
                    if (match)
                    {
                        retVal.Add(conn.Name);
                    }
                }
            }
            else
            {
                // the editor doesn't know how to handle the connection type
                UtilsUI.ShowException(Res.Common.InvalidConnectionType);
            }
            return retVal;
        }

        private string[] _GetConnectionTypes(ITypeDescriptorContext context)
        {
            ISelectionNode selectionNode = (ISelectionNode) UtilsEditor.GetSpecializedObject(context);
            ConnectionAttribute attr = (ConnectionAttribute) context.PropertyDescriptor.Attributes[
                typeof (ConnectionAttribute)];

            // Reads the property named by ConnectionTypeProperty from the property's owner; it may
            // hold one type or several.
            object value = UtilsUI.GetProperty(selectionNode.GetPropertyOwner(context.PropertyDescriptor), attr.ConnectionTypeProperty);

            string[] result = null;
            if (value is String)
            {
                result = new string[] {
                    (string) value
                };
            }
            else
            {
                // Any non-string value is cast to a string array; null stays null and leads
                // _GetConnections to report an invalid type.
                result = (string[]) value;
            }
            return result;
        }
    }
}

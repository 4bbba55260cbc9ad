/*
 * Fills a property-grid drop-down with the package's connection managers that match the types
 * named by the owning property's ConnectionAttribute, plus one "new connection" entry per type.
 * GetStandardValues gets the allowed types through _GetConnectionTypes and builds the list through
 * _GetConnections. _GetConnections also refills m_newConnections, which ConvertFrom later reads to
 * decide whether a picked entry should create a connection. Picked names are stored as connection
 * IDs, and ConvertTo turns a braced ID back into the connection's name for display. The static
 * constructor registers this type as the editor for ConnectionAttribute.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Controls;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    class ConnectionEditor : StringConverter
    {
        /// <summary>
        /// The registration runs once, when the runtime first initializes this type, before any
        /// instance is created or any static member is used.
        /// </summary>
        static ConnectionEditor()
        {
            // register
            ConnectionAttribute.TheEditor = new Type[] { typeof(ConnectionEditor) };
        }

        /// <summary>
        /// Maps the display text of each "new connection" entry to the connection type passed to
        /// CreateConnection; it is rebuilt on every list build with known types, so ConvertFrom
        /// recognises only the entries of the latest list.
        /// </summary>
        private Hashtable m_newConnections = new Hashtable();

        public ConnectionEditor()
            : base()
        {
        }

        /// <summary>
        /// The connection service comes from the site of the container hosting the selected node;
        /// the list holds the sorted "new" entries first, then the names of existing matching
        /// connections.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Get the selection object
            ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

            // Get connection collection
            IDtsConnectionService service = (IDtsConnectionService)((DtsContainer)selectionNode.Host).Site.GetService(typeof(IDtsConnectionService));

            // Return values
            return new StandardValuesCollection(_GetConnections(_GetConnectionTypes(context),
                                                                service.GetConnections()));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True limits the grid to entries from the list, so free text cannot be typed in.
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object result = null;

            // Get the selection object
            ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

            // Get connection service
            IDtsConnectionService ConnectionService = (IDtsConnectionService)((DtsContainer)selectionNode.Host).Site.GetService(typeof(IDtsConnectionService));

            bool isNew = false;
            if (m_newConnections.Contains(value))
            {
                // Check if we are in the repaint dropdown
                StackTrace st = new StackTrace();
                // The grid also calls ConvertFrom while painting each drop-down item; if
                // OnListDrawItem is two or three frames up the call is a repaint, and treating it
                // as a pick would run CreateConnection on every redraw of a "new" entry.
                isNew = st.GetFrame(2).GetMethod().Name != "OnListDrawItem" && // .Net 2.0
                        st.GetFrame(3).GetMethod().Name != "OnListDrawItem"; // .Net 3.0
            }

            // New connection needed
            if (isNew)
            {
                // Get the property owner
                object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

                // When CreateConnection returns managers, only the first one's ID becomes the
                // value and is also written to the owner; further managers are not used.
                WaitCursor waitCursor = new WaitCursor();

                // Create new connection
                System.Collections.ArrayList addedConnections = ConnectionService.CreateConnection((string)m_newConnections[value]);

                // Dispose of wait cursor
                waitCursor.Dispose();

                // Retrun result
                if (addedConnections != null && addedConnections.Count > 0)
                {
					// Get the connection
					ConnectionManager newConnection = (ConnectionManager)addedConnections[0];

					// Use ID
                    result = newConnection.ID;

					// Set the value directly so we can refresh the PropertyGrid values
					context.PropertyDescriptor.SetValue(propertyOwner, result);
                }
                else
                {
                    // A null or empty result means nothing was created, so the property keeps the
                    // value the owner already holds.
                    result = context.PropertyDescriptor.GetValue(propertyOwner);
                }
            }
            else
            {
                result = base.ConvertFrom(context, culture, value);
            }

            Connections connections = ConnectionService.GetConnections();

            // Swith to GUID if this is connection
            if (connections.Contains(result))
            {
                // The collection is looked up by name or ID, so a picked name such as "Source" is
                // stored as that manager's ID, a braced GUID string; a value matching no
                // connection is returned as it is.
                result = connections[result].ID;
            }

            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            object result = base.ConvertTo(context, culture, value, destinationType);
            
            if (context != null)
            {
                // Only a string in braces is treated as an ID; one that matches a connection is
                // shown as its name, while a braced string matching none, or any call without
                // context, shows the base text.
                string resultStringValue = (string)result;
                
                // Check if the value is GUID
                if (!string.IsNullOrEmpty(resultStringValue) && resultStringValue.StartsWith("{") && resultStringValue.EndsWith("}"))
                {
	                // Get the selection object
	                ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

	                // Get connection service
	                IDtsConnectionService ConnectionService = (IDtsConnectionService)((DtsContainer)selectionNode.Host).Site.GetService(typeof(IDtsConnectionService));

	                // Get connections
	                Connections connections = ConnectionService.GetConnections();

                    // Swith to long name if this is connection
                    if (connections.Contains(result))
                    {
                        result = connections[result].Name;
                    }
                }
            }

            return result;
        }

        private ArrayList _GetConnections(string[] connectionTypes, Connections connections)
        {
            ArrayList list = new ArrayList();

            // A null type array shows an error and returns an empty list, leaving m_newConnections
            // as it was.
            if (connectionTypes != null)
            {
                m_newConnections.Clear();

                // Add new connections groups
                if (connectionTypes.Length == 1)
                {
                    // With one type the entry text has no type name; with several, each carries
                    // its type plus a space so the keys differ. Two equal type strings make
                    // Hashtable.Add throw.
                    m_newConnections.Add(string.Format(Res.Common.NewConnection_1P, string.Empty), connectionTypes[0]);
                }
                else
                {
                    foreach (string connectionType in connectionTypes)
                    {
                        m_newConnections.Add(string.Format(Res.Common.NewConnection_1P,
                                                           connectionType + " "),
                                             connectionType);
                    }
                }

                // Append new connections
                foreach (DictionaryEntry entry in m_newConnections)
                {
                    list.Add(entry.Key);
                }

                // Sort
                list.Sort();

                // Append alreday created connections
                foreach (ConnectionManager connection in connections)
                {
                    string connectionType1 = connection.CreationName;

                    // A connection qualifies when its CreationName equals one of the types;
                    // "ADO.NET" also matches any creation name that starts with it, such as
                    // "ADO.NET:" followed by a provider type.
                    bool contains = Array.FindIndex(connectionTypes,
                                                    (item) => 
                                                    { 
                                                        // ADO.NET is also matched by prefix
                                                        return item == "ADO.NET"
                                                               ? connectionType1.CompareTo(item) == 0 || connectionType1.StartsWith(item)
                                                               : connectionType1.CompareTo(item) == 0; // Use strict comparission
                                                    })
                                    != -1;
                    
                    if (contains)
                    {
                        list.Add(connection.Name);
                    }
                }
            }
            else
            {
                UtilsUI.ShowException(Res.Common.InvalidConnectionType);
            }

            return list;
        }

        private string[] _GetConnectionTypes(ITypeDescriptorContext context)
        {
            // Get the selection object
            ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

            // Get the connection attribute
            ConnectionAttribute attribute = (ConnectionAttribute)context.PropertyDescriptor.Attributes[typeof(ConnectionAttribute)];

            // Get the property owner
            object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

            // ConnectionTypeProperty names an owner property holding one type string or an array
            // of them; a single string becomes a one-element array, null stays null, and any other
            // value type makes the cast throw.
            object connectionProperty = UtilsUI.GetProperty(propertyOwner, attribute.ConnectionTypeProperty);

            string[] connectionTypes = null;
            if (connectionProperty is string)
            {
                connectionTypes = new string[]{(string)connectionProperty};
            }
            else
            {
                connectionTypes = (string[])connectionProperty;
            }

            return connectionTypes;
        }
    }
}

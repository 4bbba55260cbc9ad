/*
 * Connection-manager properties in the SSIS designer are shown as a drop-down of "new connection"
 * entries plus the existing connection managers whose creation name matches the allowed types. The
 * converter stores a connection manager's ID but displays its name. GetStandardValues builds
 * ConnMap through MakeConnectionList, and ConvertFrom later looks the chosen text up in ConnMap,
 * so the list must be built before a "new" entry can create a connection. Every method reaches the
 * IDtsConnectionService through the selected node's host Site.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms.Design;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	#region ConnectionEditor

	/// <summary>
	/// Custom connection picker
	/// </summary>
	internal sealed class ConnectionEditor : StringConverter
	{
		/// <summary>
		/// Registers this converter in ConnectionAttribute.TheEditor, which runs before the class
		/// is first used.
		/// </summary>
		static ConnectionEditor()
		{
			ConnectionAttribute.TheEditor = new Type[] { typeof(ConnectionEditor) };
		}

		/// <summary>
		/// Maps the display text of each "new connection" entry to its creation type. It is rebuilt
		/// by each MakeConnectionList call that gets a non-null type list.
		/// </summary>
		Hashtable ConnMap = new Hashtable();

		public override StandardValuesCollection
			GetStandardValues(ITypeDescriptorContext context)
		{
			ISelectionNode selNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			IDtsConnectionService ConnServiceSelector = (IDtsConnectionService)(((DtsContainer)selNode.Host)).Site.GetService(typeof(IDtsConnectionService));

			// postponed call in case if property is tagged with description attribute
			string[] connectionTypes = DescriptionPassThru(context);

			return new StandardValuesCollection(
				MakeConnectionList(connectionTypes, ((IDtsConnectionBaseService)ConnServiceSelector).GetConnections()));
		}

		public override bool
			GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool
			GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value)
		{
			object result = null;

			ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			IDtsConnectionService connectionServiceSelect = (IDtsConnectionService)(((DtsContainer)selectionNode.Host)).Site.GetService(typeof(IDtsConnectionService));

			bool needCreateConnection = false;
			// Only text found in ConnMap is a request to create a connection. Any other text goes
			// to the base string conversion.
			if(ConnMap.Contains(value))
			{
				// stop infinite loop
				StackTrace st = new StackTrace();
				// If frame 2 or 3 is CreateNewConnection, this call comes from inside connection
				// creation itself, so no second connection is created.
				needCreateConnection = (st.GetFrame(2).GetMethod().Name != "CreateNewConnection" &&
									   st.GetFrame(3).GetMethod().Name != "CreateNewConnection");
			}

			if(needCreateConnection)
			{
				object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

				using(WaitCursor wait = new WaitCursor())
				{
					// create a new connection of apropriate type
					string creationType = (string)ConnMap[value];
					// For creation types listed in RestConfigurationsWithFileManager, the
					// configuration to preselect is handed to RestConnectionManagerForm and a FILE
					// connection is created instead.
					if(FileTransferTask.Consts.RestConfigurationsWithFileManager.Contains(creationType))
					{
						RestConnectionManagerForm.NewConfigurationToSelectOnLoad = creationType;
						creationType = "FILE";
					}
					ArrayList cons = ((IDtsConnectionBaseService)connectionServiceSelect).CreateConnection(creationType);
					if(cons != null && cons.Count > 0)
					{
						// The first created manager's ID becomes both the property value and the
						// result.
						result = ((ConnectionManager)cons[0]).ID;
						// Set the property value
						context.PropertyDescriptor.SetValue(propertyOwner, result);
					}
					else
					{
						// if no connection was created, get the original value returned by the base
						result = context.PropertyDescriptor.GetValue(propertyOwner);
					}
				}
			}
			else
				result = base.ConvertFrom(context, culture, value);

			Connections connections = ((IDtsConnectionBaseService)connectionServiceSelect).GetConnections();
			// Allow the user to pick the name of a connection manager instead of the ID.
			// Connection managers can't have the same name in the same package, 
			// you can use the name as the identification in the expression.
			if(connections.Contains(result))
			{
				// Turns a manager name or ID into its ID, so names typed by the user are stored as
				// IDs.
				result = connections[result].ID;
			}

			return result;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			object m_result = base.ConvertTo(context, culture, value, destinationType);

			// Display the connection manager's name instead of the GUID
			if(context != null)
			{
				String strGuid = (string)m_result;
				if(!(String.IsNullOrEmpty(strGuid)))
				{
					// Only braced values are treated as GUIDs and swapped for the manager's name.
					// Other strings are shown unchanged.
					if(strGuid.StartsWith("{") && strGuid.EndsWith("}"))
					{
						ISelectionNode selNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
						IDtsConnectionService connSelect = (IDtsConnectionService)(((DtsContainer)selNode.Host)).Site.GetService(typeof(IDtsConnectionService));
						Connections connections = ((IDtsConnectionBaseService)connSelect).GetConnections();
						if(connections.Contains(m_result))
						{
							m_result = (connections[m_result] as ConnectionManager).Name;
						}
					}
				}
			}

			return m_result;
		}

		ArrayList MakeConnectionList(string[] m, Connections ConnList)
		{
			ArrayList t = new ArrayList();
			if(m != null)
			{
				ConnMap.Clear();
				// With one allowed type, a single entry is formatted with an empty argument. With
				// types {"A","B"}, the entries are formatted with "A..." and "B...", and each maps
				// back to its type.
				if(m.Length == 1)
				{
					string noCN = String.Format(Res.Common.NewConnection_1P, string.Empty);
					ConnMap.Add(noCN, m[0]);
				}
				else
				{
					foreach(string s in m)
					{
						string noCN = String.Format(Res.Common.NewConnection_1P, s + "...");
						ConnMap.Add(noCN, s);
					}
				}
				// The "new" entries are sorted among themselves. Existing connections are appended
				// afterwards in collection order.
				foreach(DictionaryEntry de in ConnMap)
				{
					t.Add(de.Key);
				}
				// Sort before adding the existing connections
				t.Sort();
			}
			else
			{
				// A null type list shows an error and yields an empty list, so no existing
				// connections are offered.
				UtilsUI.ShowException(Res.Common.InvalidConnectionType);
				return t;
			}

			foreach(ConnectionManager cm in ConnList)
			{
				string cnCreationName = cm.CreationName;

				int found = Array.FindIndex<string>(m, delegate(string s)
				{
					// When the allowed type is AnyConnection, a creation name matches exactly or
					// by prefix. Every other type requires an exact match.
					return s == Connections.AnyConnection
										  ? cnCreationName.CompareTo(s) == 0 || cnCreationName.StartsWith(s)
										  : cnCreationName.CompareTo(s) == 0;
				});

				if(found != -1)
				{
					t.Add(cm.Name);
				}
			}

			return t;
		}

		String[] DescriptionPassThru(ITypeDescriptorContext context)
		{
			ISelectionNode selNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			ConnectionAttribute cnAtt = (ConnectionAttribute)context.PropertyDescriptor.Attributes[typeof(ConnectionAttribute)];

			// The allowed types are read from the owner's property named by ConnectionTypeProperty
			// on the property's ConnectionAttribute.
			object data = UtilsUI.GetPropertyDynamic(selNode.GetPropertyOwner(context.PropertyDescriptor), cnAtt.ConnectionTypeProperty);
			string[] objList = null;

			if(data is string)
			{
				objList = new string[] { (string)data };
			}
			else // assume any other object
			{
				// Any non-string value is cast to string[]. A null value stays null, and
				// MakeConnectionList then reports an invalid connection type.
				objList = (string[])data;
			}

			return objList;
		}
	}

	#endregion
}

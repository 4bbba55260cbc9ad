/*
 * Exposes one QuickBooks object, named by objectName and possibly a composite path of segments
 * joined by Consts.ParentSeparator, through IObject: field discovery by reflecting over qbXML
 * types, reading and writing nested values by separator-joined paths, paged reads, and create,
 * update, delete and void requests. Each request takes the QBXML template from
 * Connection.GetQbXmlRequest, puts request objects into its first message set's Items and runs
 * through the connection's IService; responses are read back by reflection. Paging state travels
 * in the marker string the caller passes back between GetData calls; for identifier-based paging
 * the marker is a GUID key into the iterators table. Composite names route reads through
 * ExecuteCompositeQuery, while UpdateComposite only edits an operation container in memory.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using WelreRio.SqlServer.SSIS;
using WelreRio.Intuit.QuickBooks.qbXML;

namespace WelreRio.Intuit.QuickBooks
{
	// the runtime's Utils (property access by name); 004's WelreRio.Intuit.Utils would hide it here
	using Utils = WelreRio.SqlServer.SSIS.Utils;

	/// <summary>
	/// QuickBooks data integration object.
	/// </summary>
	sealed internal partial class QbxObject : IObject
	{
		/// <summary>
		/// Source of IsConnected, GetService, ApplicationType and IsTypeSupported; every operation
		/// below consults it.
		/// </summary>
		private Connection qbxConnection;
		/// <summary>
		/// May be a path of segments joined by Consts.ParentSeparator; a ChoiceNodeName segment is
		/// followed by the name of the element it selects.
		/// </summary>
		private string objectName;
		/// <summary>
		/// Maps a GUID marker string to its Iterator; SetupIteratorById adds entries and later
		/// pages look them up by the marker.
		/// </summary>
		private Hashtable iterators = new Hashtable();

		public QbxObject(Connection c, string n)
		{
			qbxConnection = c;
			objectName = n;
		}

		public string Name
		{
			get 
			{
				return objectName;
			}
		}

		public bool IsComposite
		{
			get
			{
				// Any name containing the separator counts as composite, e.g. parent + separator +
				// child.
				return objectName.Contains(Consts.ParentSeparator);
			}
		}

		public IField[] GetFields(uint operationType)
		{
			// Field names come back as separator-joined property paths, the same form
			// GetFieldValue and SetFieldValue accept.
			ArrayList fieldsList = new ArrayList();
			GetFields(NewObject(operationType), string.Empty, fieldsList);
			return (IField[])fieldsList.ToArray(typeof(IField));
		}

		public object NewObject(uint operationType)
		{
			// Stays null when no type resolves or the type has no public parameterless
			// constructor.
			object ret = null;
			Type t = GetObjectType(operationType);
			if (t != null) 
			{
				ConstructorInfo info = t.GetConstructor(new Type[0]);
				if (info != null) 
				{
					ret = info.Invoke(new object[0]);
				}
			}
			return ret;
		}

		public void SetFieldValue(object container, string propertyName, object val)
		{
			if (container == null) 
			{
				throw new ArgumentNullException(Res.Common.ContainerNull);
			}
			if (string.IsNullOrEmpty(propertyName)) 
			{
				throw new ArgumentNullException(Res.Common.PropertyNull);
			}
			// target is the object currently being walked and targetType its declared type; both
			// advance one link per loop step.
			object target = container;
			Type targetType = container.GetType();

			// For a path of three segments the loop visits the first two as containers and the
			// third is the leaf property set at the end.
			string[] chain = propertyName.Split(new string[] {Consts.ParentSeparator}, StringSplitOptions.None);
			int len = chain.Length;
			for (int i=0; i<len-1; i++) 
			{
				PropertyInfo info = targetType.GetProperty(chain[i]);
				if (info == null) 
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));
				}
				targetType = info.PropertyType;
				// A choice property is followed by the name of the element it holds, so the index
				// skips that segment and the expected type becomes the QB type of that name.
				if (info.Name.Equals(Consts.ChoiceNodeName))
				{
					i++; 
					targetType = Connection.GetQbType(chain[i]);
					// When that name is no QB type, the choice is simple: its name is written into
					// the choice-name property and val goes unconverted into the choice property,
					// ending the call.
					if (targetType == null)
					{
						Connection.SetChoice(target, Consts.ChoiceChildeNodeName, new object[]{chain[i]});
						info.SetValue(target, val, null);
						return;
					}
				}

				// Missing intermediate objects are created and attached so the leaf can be
				// assigned.
				object propValue = info.GetValue(target, null);
				if (propValue == null)
				{
					propValue = targetType.GetConstructor(new Type[0]).Invoke(new object[0]);
					info.SetValue(target, propValue, null);
				}
				target = propValue;
			}

			PropertyInfo propInfo = targetType.GetProperty(chain[len-1]);
			if (propInfo == null)
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));
			}

			// Find 'specified' attribute for required attributes with default values
			PropertyInfo specifiedInfo = targetType.GetProperty(propInfo.Name + Consts.SpecifiedSuffix);
			if (specifiedInfo != null)
			{
				specifiedInfo.SetValue(target, val != null, null);
			}

			// Handle NULL differently for 'specified' properties
			if (val == null)
			{
				if (specifiedInfo == null)
				{
					propInfo.SetValue(target, null, null);
				}
				return;
			}

			// Non-null values pass through GetQbPropertyValue, which formats dates and text and
			// parses enums by name.
			propInfo.SetValue(target, GetQbPropertyValue(propInfo.PropertyType, val), null);
		}

		public object GetFieldValue(object container, string propertyName)
		{
			// Unlike SetFieldValue, this walk follows every segment including the last and creates
			// nothing.
			object source = container;
			if (container == null) 
			{
				throw new ArgumentNullException(Res.Common.ContainerNull);
			}
			if (string.IsNullOrEmpty(propertyName)) 
			{
				throw new ArgumentNullException(Res.Common.PropertyNull);
			}
			Type sourceType = container.GetType();

			string[] chain = propertyName.Split(new string[] {Consts.ParentSeparator}, StringSplitOptions.None);
			int len = chain.Length;
			for (int i=0; i<len; i++)
			{
				PropertyInfo info = sourceType.GetProperty(chain[i]);
				if (info == null) 
				{
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, propertyName));
				}
				sourceType = info.PropertyType;
				// Choice nodes compare against the QB type named by the next segment; if none
				// exists and that segment equals the stored choice name, a string is expected
				// instead.
				if (info.Name.Equals(Consts.ChoiceNodeName))
				{
					i++;
					sourceType = Connection.GetQbType(chain[i]);
					// If the choice name does not match, sourceType stays null and the type check
					// below returns null.
					if (sourceType == null)
					{
						string itemName = Utils.GetProperty(source, Consts.ChoiceChildeNodeName).ToString();
						if (chain[i] == itemName)
						{
							// Don't use qb types for field that retrieve their values from 
							// "string" fields. Return them as they are to avoid invalid casts.
							// ItemsChoiceType is only one case so far.
							sourceType = typeof(string);
						}
					}
				}

				object propValue = info.GetValue(source, null);
				// A null link, or a value whose runtime type differs from the expected type,
				// yields null; e.g. a choice currently holding another element type reads as null
				// rather than as a wrong value.
				if (propValue == null || propValue.GetType() != sourceType)
				{
					return null;
				}
				source = propValue;
			}
			
			return source;
		}

		public object[] GetData(object query, string[] fields, ref string marker, int count)
		{
			ArrayList list = new ArrayList();
			// Once the marker reaches MarkerEOF, later calls return an empty array without
			// contacting QuickBooks.
			if (marker == Consts.MarkerEOF)
			{
				return list.ToArray();
			}
			// Composite reads return everything in one pass, so the marker goes straight to EOF.
			if (IsComposite)
			{
				marker = Consts.MarkerEOF;
				return ExecuteCompositeQuery(query);
			}
			Type t = GetQueryType(Name);
			XmlSerializer ser = new XmlSerializer(t);
			string q = Convert.ToString(query);
			// An empty query uses a default query object; otherwise the text is deserialized as
			// XML into the query type.
			object request = string.IsNullOrEmpty(q) ? CreateQueryObject(t) : 
				ser.Deserialize(new StringReader(q));
			// A zero count returns after the query is parsed but before the connection check, so
			// malformed query XML still throws.
			if (count == 0)
			{
				return list.ToArray();
			}
			if (!qbxConnection.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			// May set the marker to EOF when the query cannot page; the request is still sent and
			// this page becomes the last.
			SetQueryPageSettings(request, ref marker, count);
			if (fields != null && fields.Length > 0)
			{
				SetRequestedFields(request, fields);
			}
			QBXML xmlRequest = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)((object[])xmlRequest.Items)[0]).Items = new object[] {request};
			QBXMLMsgsRs response = 
				(QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(xmlRequest);
			object responseObject = ((object[])response.Items)[0];
			// An error severity in the response becomes an exception carrying its status code and
			// message.
			if ((string)Utils.GetProperty(responseObject, Consts.StatusSeverity) == 
				Consts.StatusTypeError)
			{
				throw new Exception(string.Format(Res.Connections.ErrorMessagePattern_2P, 
					Utils.GetProperty(responseObject, Consts.StatusCode), 
					Utils.GetProperty(responseObject, Consts.StatusMessage)));
			}
			// The response property holding the records is the read-operation name of this object;
			// inventory-named objects use the shared inventory name instead.
			string respObjectName = Connection.GetOperationObjectName(Name, 
				(uint)Connection.OperationTypes.Read);
			if (Name.Contains(Consts.InventoryObjectName))
			{
				respObjectName = Connection.GetOperationObjectName(
					Consts.InventoryObjectName, (uint)Connection.OperationTypes.Read);
			}
			object qbData = Utils.GetProperty(responseObject, respObjectName);
			int filtered = 0;
			if (qbData != null)
			{
				// Arrays are passed through FilterReturnedData and written back; a single
				// non-array record is added as is.
				Array arr = qbData as Array;
				if (arr != null)
				{
					if (arr.Length > 0)
					{
						// filtered counts rows dropped as already returned: 100 received with 3
						// cached gives filtered 3 and 97 rows added.
						filtered = arr.Length;
						arr = FilterReturnedData(arr, marker);
						filtered -= arr.Length;
						Utils.SetProperty(responseObject, respObjectName, arr);
						list.AddRange(arr);
					}
				}
				else
				{
					list.Add(qbData);
				}
			}
			// A short page ends the read: with count 100, 97 kept plus 3 filtered equals 100 so
			// the marker advances, while 60 kept plus 0 filtered gives EOF.
			if (list.Count + filtered < count)
			{
				marker = Consts.MarkerEOF;
			}
			else
			{
				SetPageMarker(responseObject, ref marker);
			}
			return list.ToArray();
		}

		public IStatus[] Create(object[] objects)
		{
			if (!qbxConnection.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}
			if (objects == null)
			{
				throw new ArgumentNullException(Res.Common.Objects);
			}
			// Built from the root segment only; null means the object has no create request type.
			Type t = GetOperationType(Connection.OperationTypes.Create);
			if (t == null)
			{
				throw new Exception(string.Format(Res.Connections.ObjectDoesNotSupportOperation_1P, 
					Name));
			}
			ConstructorInfo cInfo = t.GetConstructor(new Type[0]);
			PropertyInfo pInfo = t.GetProperty(Connection.GetOperationObjectName(
				Name, (uint)Connection.OperationTypes.Create));
			if (pInfo == null)
			{
				throw new Exception(Res.Connections.CreateRqTypeNotFound);
			}
			ArrayList createts = new ArrayList();
			// Each object goes into its own request instance, in the property named for the create
			// operation, and all are sent in one message set.
			foreach (object o in objects)
			{
				object newo = cInfo.Invoke(new object[0]);
				pInfo.SetValue(newo, o, null);
				createts.Add(newo);
			}
			QBXML request = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)((object[])request.Items)[0]).Items = createts.ToArray();
			QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(request);
			// One status per response item, in response order.
			return GetStatusMessages((object[])response.Items);
		}

		public IStatus[] Update(object[] objects)
		{
			if (!qbxConnection.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}
			if (objects == null)
			{
				throw new ArgumentNullException(Res.Common.Objects);
			}
			// Same flow as Create, using the update request type and its property.
			Type t = GetOperationType(Connection.OperationTypes.Update);
			if (t == null)
			{
				throw new Exception(string.Format(Res.Connections.ObjectDoesNotSupportOperation_1P, 
					Name));
			}
			ConstructorInfo cInfo = t.GetConstructor(new Type[0]);
			PropertyInfo pInfo = t.GetProperty(Connection.GetOperationObjectName(Name, 
				(uint)Connection.OperationTypes.Update));
			if (pInfo == null)
			{
				throw new Exception(Res.Connections.UpdateRqTypeNotFound);
			}
			ArrayList modifys = new ArrayList();
			foreach (object o in objects)
			{
				object newo = cInfo.Invoke(new object[0]);
				pInfo.SetValue(newo, o, null);
				modifys.Add(newo);
			}
			QBXML request = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)((object[])request.Items)[0]).Items = modifys.ToArray();
			QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(request);
			return GetStatusMessages((object[])response.Items);
		}

		/// <summary>
		/// Nothing is sent to QuickBooks; the values are attached inside operationContainer's
		/// object graph.
		/// </summary>
		public void UpdateComposite(object operationContainer, string propertyName, object[] val)
		{
			//
			// Do not call qbXML
			//
			if (!qbxConnection.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (!IsComposite)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}
			//
			// Get operation type
			//
			Connection.OperationTypes operationType = Connection.OperationTypes.Void;
			Type t = operationContainer.GetType();
			// The operation is inferred from the container type's name suffix; any other suffix is
			// rejected.
			if (t.Name.EndsWith(Connection.Consts.OperationObjectSuffix[(int)Connection.OperationTypes.Create]))
			{
				operationType = Connection.OperationTypes.Create;
			}
			else if (t.Name.EndsWith(Connection.Consts.OperationObjectSuffix[(int)Connection.OperationTypes.Update]))
			{
				operationType = Connection.OperationTypes.Update;
			}
			else
			{
				throw new Exception(Res.Connections.UnrecognizedCompositeObject);
			}
			//
			// Validate conposite object id
			//
			string[] parentAndObjectNames = Name.Split(new string[] {Consts.ParentSeparator}, StringSplitOptions.None);
			// propertyName carries object ids joined by ChoiceSeparator; the walk below consumes
			// them from index 1.
			string[] objectIds = propertyName.Split(new string[] {Consts.ChoiceSeparator}, StringSplitOptions.None);
			// With an empty base name this yields only the operation suffix, appended to each
			// segment name.
			string operationObjectName = Connection.GetOperationObjectName(string.Empty, (uint)operationType);
			string compObjectName = string.Empty;
			int compObjectId_Index = 1;		
			// For three segments root, A and B: level 1 reads A plus suffix from the container and
			// moves to the element whose id equals objectIds[1]; level 2 is last, so B plus suffix
			// is set on that element.
			for (int level = 1; level < parentAndObjectNames.Length; level++)
			{
				compObjectName = parentAndObjectNames[level];
				// A choice segment consumes the next segment too, but the target property stays
				// the choice node itself.
				if (compObjectName.Equals(Consts.ChoiceNodeName))
				{
					level++;
				}
				else
				{
					compObjectName = compObjectName + operationObjectName;
				}
				if (level == parentAndObjectNames.Length-1)
				{
					break;
				}
				object[] objectsContainer  = (object[])Utils.GetProperty(operationContainer, compObjectName);
				if (objectsContainer == null)
				{
					throw new Exception(Res.Connections.CompositeParentNotInit);
				}
				// Throws when fewer ids were given than there are intermediate levels to descend.
				if (objectIds.Length == compObjectId_Index)
				{
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}
				operationContainer = GetCompositeContainer(objectsContainer, objectIds[compObjectId_Index]);
				compObjectId_Index++;
			}
			//
			// Add to parent container.
			//
			Utils.SetProperty(operationContainer, compObjectName, WrapItemsForCompositeUpdate(val));
		}

		public IStatus[] Delete(string[] keys)
		{
			ArrayList result = new ArrayList();
			if (!qbxConnection.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}
			if (keys == null)
			{
				throw new ArgumentNullException(Res.Common.Keys);
			}
			// The request template's first item serves as the message set for all delete requests.
			QBXML request = Connection.GetQbXmlRequest();
			QBXMLMsgsRq reqmsg = (QBXMLMsgsRq)((object[])request.Items)[0];
			ArrayList delrqs = new ArrayList();
			// Name must be a member name of ListDelType (deletes by ListID) or TxnDelType (deletes
			// by TxnID); any other name throws.
			if (Enum.IsDefined(typeof(ListDelType), Name))
			{
				ListDelType delType = (ListDelType)Enum.Parse(typeof(ListDelType), Name);
				// One delete request per key; each response item becomes one Status with its id,
				// code, severity and message.
				foreach (string key in keys)
				{
					ListDelRqType delrq = new ListDelRqType();
					delrq.ListDelType = delType;
					delrq.ListID = key;
					delrqs.Add(delrq);
				}
				reqmsg.Items = delrqs.ToArray();
				QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(request);
				foreach (ListDelRsType delrs in (object[])response.Items)
				{
					Status delStatus = new Status();
					delStatus.ID = delrs.ListID;
					delStatus.Code = Convert.ToInt32(delrs.statusCode);
					delStatus.Severity = delrs.statusSeverity;
					delStatus.Message = delrs.statusMessage;
					result.Add(delStatus);
				}

			}
			else if (Enum.IsDefined(typeof(TxnDelType), Name))
			{
				TxnDelType delType = (TxnDelType)Enum.Parse(typeof(TxnDelType), Name);
				foreach (string key in keys)
				{
					TxnDelRqType delrq = new TxnDelRqType();
					delrq.TxnDelType = delType;
					delrq.TxnID = key;
					delrqs.Add(delrq);
				}
				reqmsg.Items = delrqs.ToArray();
				QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(request);
				foreach (TxnDelRsType delrs in (object[])response.Items)
				{
					Status delStatus = new Status();
					delStatus.ID = delrs.TxnID;
					delStatus.Code = Convert.ToInt32(delrs.statusCode);
					delStatus.Severity = delrs.statusSeverity;
					delStatus.Message = delrs.statusMessage;
					result.Add(delStatus);
				}
			}
			else
			{
				throw new Exception(string.Format(Res.Connections.ErrCanNotPerform_1P, Name));
			}
			return (IStatus[])result.ToArray(typeof(IStatus));
		}

		public IStatus[] Void(string[] keys)
		{
			ArrayList result = new ArrayList();
			if (!qbxConnection.IsConnected())
			{
				throw new Exception(Res.Connections.ErrNotConnected);
			}
			if (IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}
			if (keys == null)
			{
				throw new ArgumentNullException(Res.Common.Keys);
			}
			// Enum.Parse throws when Name is no TxnVoidType member.
			TxnVoidType voidType = (TxnVoidType)Enum.Parse(typeof(TxnVoidType), Name);
			ArrayList vtrqs = new ArrayList();
			// One void request per TxnID key, all sent in a single message set.
			foreach (string key in keys)
			{
				TxnVoidRqType vtrq = new TxnVoidRqType();
				vtrq.TxnVoidType = voidType;
				vtrq.TxnID = key;
				vtrqs.Add(vtrq);
			}
			QBXML request = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)((object[])request.Items)[0]).Items = vtrqs.ToArray();
			QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(request);
			foreach (TxnVoidRsType voidrs in (object[])response.Items)
			{
				Status delStatus = new Status();
				delStatus.ID = voidrs.TxnID;
				delStatus.Code = Convert.ToInt32(voidrs.statusCode);
				delStatus.Severity = voidrs.statusSeverity;
				delStatus.Message = voidrs.statusMessage;
				result.Add(delStatus);
			}
			return (IStatus[])result.ToArray(typeof(IStatus));
		}

		private void GetFields(object container, string prefix, ArrayList targetList)
		{
			//
			// Handle arrays differently, the container is wrapped around it.
			//
			if (container == null)
			{
				// A null container yields one field named prefix plus ElementNameSuffix; from
				// GetFields(uint) this happens when NewObject resolves nothing, so the list holds
				// only that field.
				Field f = new Field(prefix + Consts.ElementNameSuffix);
				targetList.Add(f);
				return;
			}

			Type t = container.GetType();
			//
			// Check allowed operations
			//
			if (!qbxConnection.IsTypeSupported(t.Name))
			{
				return;
			}
			//
			// Enumerate all properties
			//
			PropertyInfo[] propertyInfos = t.GetProperties();
			foreach (PropertyInfo info in propertyInfos)
			{
				Type propertyType = info.PropertyType;
				// Array properties and XmlSerializer Specified flags are never offered as fields.
				if (!propertyType.IsArray && 
					!info.Name.EndsWith(Consts.SpecifiedSuffix, StringComparison.OrdinalIgnoreCase))
				{
					// Support is checked per type-and-property pair.
					string fullType = t.Name + Consts.ParentSeparator + info.Name;
					if (qbxConnection.IsTypeSupported(fullType))
					{
						//
						// Composite type handling.
						//
						if (info.Name.Equals(Consts.ChoiceNodeName)) 
						{
							object[] atts = info.GetCustomAttributes(typeof(XmlElementAttribute), true);
							foreach (XmlElementAttribute att in atts) {
								if (qbxConnection.IsTypeSupported(att.Type.Name))
								{
									if (!IsComplexType(att.Type))
									{
										Field f = new Field(prefix + info.Name + Consts.ParentSeparator + 
											att.ElementName);
										targetList.Add(f);
									} 
									else 
									{
										object subObject = att.Type.GetConstructor(new Type[0]).Invoke(new object[0]);
										GetFields(subObject, prefix + info.Name + Consts.ParentSeparator + 
											att.Type.Name + Consts.ParentSeparator, targetList);
									}
								}
							}
						}
						//
						// Simple types handling
						//
						else if (!IsComplexType(propertyType))
						{
							Field f = new Field(prefix + info.Name);
							targetList.Add(f);
						} 
							//
							// Sub-object handling
							//
						else
						{
							// Nested objects are expanded through a fresh instance of the declared
							// property type.
							object subObject = propertyType.GetConstructor(new Type[0]).Invoke(new object[0]);
							GetFields(subObject, prefix + info.Name + Consts.ParentSeparator, targetList);
						}
					}
				}
			}
		}

		internal static bool IsComplexType(Type targetType)
		{
			// Only string, enums and object count as simple; every other type, value types
			// included, is treated as complex.
			return !(targetType == typeof(string) || targetType.IsSubclassOf(typeof(Enum)) || 
				targetType == typeof(object));
		}

		internal static Type GetQueryType(string objectName)
		{
			// Appends Consts.QueryObjectSuffix to the name and resolves it through Connection;
			// null when no such type exists.
			return Connection.GetQbType(objectName + Consts.QueryObjectSuffix);
		}

		internal static object CreateQueryObject(Type queryType)
		{
			// A query type with a choice property gets empty choice-name and value arrays, so
			// paging code can read and extend them.
			object req = queryType.GetConstructor(new Type[0]).Invoke(new object[0]);
			if (queryType.GetProperty(Consts.ChoiceNodeName) != null)
			{
				Connection.SetItemsChoice(req, new string[0]);
				Utils.SetProperty(req, Consts.ChoiceNodeName, new object[0]);
			}
			return req;
		}

		private void SetQueryPageSettings(object request, ref string marker, int count)
		{
			Type t = request.GetType();
			PropertyInfo propInfo = t.GetProperty(Consts.ChoiceNodeName);
			// Queries without a choice property cannot take an iterator, so the marker goes to
			// EOF.
			if (propInfo == null)
			{
				marker = Consts.MarkerEOF;
				return; // doesn't support paging
			}
			//
			// Check if iterators are allowed by current query
			//
			ArrayList choiceItems = new ArrayList();
			// Collects the element names the choice property allows.
			foreach (XmlElementAttribute att in 
				(XmlElementAttribute[])propInfo.GetCustomAttributes(typeof(XmlElementAttribute), true))
			{
				choiceItems.Add(att.ElementName);
			}
			if (!choiceItems.Contains(Consts.Iterator))
			{
				marker = Consts.MarkerEOF;
				return; // doesn't support iterators
			}
			
			ArrayList attNames = new ArrayList();
			// Choice names and values are kept as parallel lists and written back together at the
			// end.
			Array choiceNames = (Array)Utils.GetProperty(request, Consts.ChoiceChildeNodeName);
			if (choiceNames != null)
			{
				foreach (object val in choiceNames)
				{
					attNames.Add(val.ToString());
				}
			}
			ArrayList attValues = new ArrayList();
			object[] choices = (object[])propInfo.GetValue(request, null);
			if (choices != null)
			{
				attValues.AddRange(choices);
			}

			// A query already selecting by TxnID or name match keeps its own filter and is read as
			// one page.
			if (IsPagingDisabled(attNames))
			{
				//
				// User defined own iterator strategy.
				//
				marker = Consts.MarkerEOF;
				return;
			}

			// The iterator element goes first, with the page size as its value.
			attNames.Insert(0, Consts.Iterator);
			attValues.Insert(0, count.ToString());

			// Set identifier iterator
			PropertyInfo pinfo = t.GetProperty(Consts.ApplicationType);
			// Identifier-based paging is used when the request has no ApplicationType property or
			// the connection is PointOfSale; otherwise QuickBooks' own iterator is used.
			if (pinfo == null || qbxConnection.ApplicationType == 
				PointOfSale)
			{
				// A query that already chooses Consts.Continue gets a single page.
				if (attNames.Contains(Consts.Continue))
				{
					marker = Consts.MarkerEOF;
				}
				else if (string.IsNullOrEmpty(marker))
				{
					// First page: a new Iterator is registered and its GUID returned as marker; no
					// filter is added yet, so this page is unfiltered.
					marker = SetupIteratorById(request, choiceItems);
				}
				else
				{
					// Later pages add a filter element of the type named by i.Filter, carrying the
					// value SetPageMarker stored after the previous page.
					Iterator i = (Iterator)iterators[marker];
					object f = Connection.GetQbType(i.Filter).GetConstructor(new Type[0]).Invoke(new object[0]);
					// ID filters set their own choice name to i.Property with i.Value; other
					// filters set property i.Value directly.
					if (i.Property == Consts.IteratorID)
					{
						Connection.SetItemsChoice(f, new string[]{i.Property});
						Utils.SetProperty(f, Consts.ChoiceNodeName, new object[]{i.Value});
					}
					else
					{
						Utils.SetProperty(f, i.Property, i.Value);
					}
					attNames.Add(i.Filter);
					attValues.Add(f);
				}
			}
			else
			{
				// The iterator starts on the first page and continues afterwards, with the marker
				// as the iterator id to resume.
				string iterType = string.IsNullOrEmpty(marker) ? Consts.IterType_Start :
					Consts.IterType_Continue;
				pinfo.SetValue(request, Enum.Parse(pinfo.PropertyType, iterType), null);
				Utils.SetProperty(request, Consts.NewIterator, true);
				if (!string.IsNullOrEmpty(marker))
				{
					Utils.SetProperty(request, Consts.GetIterator, marker);
				}
			}
			Connection.SetItemsChoice(request, attNames.ToArray());
			Type elemType = propInfo.PropertyType.GetElementType();
			// Values are copied into an array of the choice property's element type so the
			// assignment matches its declared type.
			propInfo.SetValue(request, attValues.ToArray(elemType), null);
		}

		private string SetupIteratorById(object request, ArrayList choiceItems)
		{
			// Preference order: IteratorIDPredicate, then IteratorIDMatch, both keyed by
			// IteratorID, then IteratorNameMatch keyed by IteratorName; throws when the query
			// allows none.
			string choice = Consts.IteratorIDPredicate;
			string property = Consts.IteratorID;
			int idx = choiceItems.IndexOf(choice);
			if (idx == -1)
			{
				choice = Consts.IteratorIDMatch;
				idx = choiceItems.IndexOf(choice);
			}
			if (idx == -1)
			{
				choice = Consts.IteratorNameMatch;
				property = Consts.IteratorName;
				idx = choiceItems.IndexOf(choice);
			}
			if (idx == -1)
			{
				throw new Exception(Res.Connections.ErrMarkerType);
			}
			// The GUID is the marker the caller returns on the next call, linking it to this
			// Iterator.
			string uid = Guid.NewGuid().ToString();
			Iterator i = new Iterator();
			i.Filter = choice;
			i.Property = property;
			iterators[uid] = i;
			return uid;
		}

		private void SetPageMarker(object response, ref string marker)
		{
			// An EOF marker set during request setup is left unchanged.
			if (marker == Consts.MarkerEOF)
			{
				//
				// Request was not executed due to incorrect values.
				//
				return;
			}
			//
			// Get response iterator. Check if iteration is completed.
			//
			PropertyInfo cinfo = response.GetType().GetProperty(Consts.IteratorContinue);
			// QuickBooks iterator: the marker becomes the response's iterator id while records
			// remain; an unreadable remaining count is taken as 0, giving EOF.
			if (cinfo != null && qbxConnection.ApplicationType != 
				PointOfSale)
			{
				int remaining = 0;
				try 
				{
					remaining = Convert.ToInt32(Utils.GetProperty(response, Consts.IteratorRemaining));
				}
				catch {}
				if (remaining > 0)
				{
					marker = cinfo.GetValue(response, null).ToString();
				}
				else
				{
					marker = Consts.MarkerEOF;
				}
			}
			else
			{
				//
				// Do not rely on __IteratorRemainingCount__ for identifier
				// based iterators because it's not returned by QuickBooks when
				// item list is empty.
				//
				Iterator i = (Iterator)iterators[marker];
				object[] items = (object[])Utils.GetProperty(response, 
					Connection.GetOperationObjectName(Name, (uint)Connection.OperationTypes.Read));
				if (items == null || items.Length == 0)
				{
					return;
				}

				string newMarkerVal = string.Empty;
				switch (i.Property) 
				{
					case Consts.IteratorID:
						// Every TxnID of this page is cached so FilterReturnedData can drop
						// repeats on the next page, which filters from the last item's
						// TimeModified.
						foreach (object item in items)
						{
							string id = (string)Utils.GetProperty(item, Consts.TxnID);
							i.IdCache[id] = null;
						}
						newMarkerVal = Convert.ToDateTime(Utils.GetProperty(items[items.Length-1], Consts.TimeModified)).
							ToString(Consts.QBDateFormat);
						break;
					case Consts.IteratorName:
						// The last name has its final character bumped by one, e.g. "Smith"
						// becomes "Smiti", and that becomes the next name filter value.
						newMarkerVal = GetIteratorNameFieldValue(items[items.Length-1]);
						newMarkerVal = IncrementLastChar(newMarkerVal, 1);
						// The new value must sort after the previous one, otherwise paging would
						// not advance and an exception is thrown.
						if (newMarkerVal.CompareTo(i.Value) > 0)
						{
							break;
						}
						throw new Exception(
							string.Format(Res.Connections.ErrIteratorName, newMarkerVal));
					default:
						throw new Exception(Res.Connections.ErrUnrecognizedMarker);
				}
				i.Value = newMarkerVal;
			}
		}

		private object[] ExecuteCompositeQuery(object query)
		{
			object[] arr = null;
			string[] chain;
			string[] idchain;
			//
			// Unwrap composite object.
			//
			object parentObj = ParseCompositeQuery(query, out chain, out idchain);
			//
			// Drill down the tree until you reach its bottom.
			//
			int idNum = 1;
			for (int level = 1; level < chain.Length; level++)
			{
				string currentNode = chain[level];
				try 
				{
					// A segment that is not a readable property on the current object is skipped.
					arr = (object[])Utils.GetProperty(parentObj, currentNode);
				} 
				catch 
				{
					continue;
				}
				// A null array ends the walk and the method returns null.
				if (arr == null) 
				{
					break;
				}
				// After a choice segment, only items whose exact type is named by the next segment
				// are kept.
				if (currentNode.Equals(Consts.ChoiceNodeName))
				{
					level++;
					arr = FilterObjectArray(arr, chain[level]);
				}
				// The array at the last segment is the result; each earlier level moves into the
				// element whose id matches the next id, idchain[0] having selected the root.
				if (level == chain.Length-1)
				{
					break;
				}
				if (idNum >= idchain.Length) {
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}
				parentObj = GetCompositeContainer(arr, idchain[idNum]);
				idNum++;
			}
			return arr;
		}

		private void SetRequestedFields(object request, string[] fields)
		{
			//
			// Fields are not supported for composite structures, only simple. 
			//
			if (request.GetType().Name.Contains(Consts.InventoryObjectName))
			{
				return;
			}
			if (qbxConnection.ApplicationType != PointOfSale)
			{
				return;
			}
			Hashtable hash = new Hashtable();
			ArrayList staticFields = new ArrayList();
			// Nested paths shrink to their first segment, each root kept once: Name, Address plus
			// separator plus City and Address plus separator plus Zip give Name and Address.
			foreach (string f in fields)
			{
				string fld = f;
				int idx = fld.IndexOf(Consts.ParentSeparator);
				if (idx > 0)
				{
					fld = fld.Substring(0, idx);
					if (!hash.Contains(fld))
					{
						hash[fld] = null;
					}
					else
					{
						continue;
					}
				}
				staticFields.Add(fld);
			}
			Utils.SetProperty(request, Consts.IncludeRetElement, staticFields.ToArray(typeof(string)));
		}

		private IStatus[] GetStatusMessages(object[] objects)
		{
			ArrayList result = new ArrayList();
			// The record property is resolved from the root segment with the read-operation name.
			string[] opnames = Name.Split(new string[] {Consts.ParentSeparator}, StringSplitOptions.None);
			PropertyInfo hostInfo = null;
			PropertyInfo idInfo = null;
			PropertyInfo editInfo = null;
			foreach (object o in objects)
			{
				Status status = new Status();
				status.Code = Convert.ToInt32(Utils.GetProperty(o, Consts.StatusCode));
				status.Severity = (string)Utils.GetProperty(o, Consts.StatusSeverity);
				status.Message = (string)Utils.GetProperty(o, Consts.StatusMessage);
				//
				// Get the object
				//
				if (hostInfo == null)
				{
					hostInfo = o.GetType().GetProperty(Connection.GetOperationObjectName(opnames[0], 
						(uint)Connection.OperationTypes.Read));
				}
				if (hostInfo == null)
				{
					throw new Exception(Res.Connections.CreateRsTypeNotFound);
				}
				object ret = hostInfo.GetValue(o, null);
				if (ret != null) {
					//
					// Get its primary ID.
					//
					if (idInfo == null)
					{
						Type t = ret.GetType();
						idInfo = GetIdProperty(t);
						editInfo = t.GetProperty(Consts.EditSequence);
					}
					// The id comes from ListID, TxnID or TxnLineID; EditSequence is copied when
					// the record type has one.
					status.ID = idInfo.GetValue(ret, null).ToString();
					if (editInfo != null)
					{
						status.EditSequence = editInfo.GetValue(ret, null).ToString();
					}
				}
				result.Add(status);
			}
			return (IStatus[])result.ToArray(typeof(IStatus));
		}

		private PropertyInfo GetIdProperty(Type messageResponseType)
		{
			// Checks ListID, then TxnID, then TxnLineID; throws when the type has none.
			PropertyInfo ip = messageResponseType.GetProperty(Consts.ListID);
			if (ip == null)
			{
				ip = messageResponseType.GetProperty(Consts.TxnID);
				if (ip == null)
				{
					ip = messageResponseType.GetProperty(Consts.TxnLineID);
				}
			}
			if (ip == null)
			{
				throw new Exception(Res.Connections.ErrUnknownCreatedObject);
			}
			return ip;
		}

		private Type GetOperationType(Connection.OperationTypes type)
		{
			// The root segment, the operation's suffix and Consts.RqSuffix are concatenated and
			// resolved as a QB type.
			return Connection.GetQbType(Name.Split(new string[] {Consts.ParentSeparator}, StringSplitOptions.None)[0] + 
				Connection.Consts.OperationSuffix[(int)type] + Consts.RqSuffix);
		}

		private object GetCompositeContainer(object[] containers, string objectId)
		{
			object ret = null;
			//
			// Composite elemnents have "TxnLineID" as primary element.
			//
			objectId = objectId.Trim();
			PropertyInfo pinfo = GetIdProperty(containers[0].GetType());
			foreach (object o in containers)
			{
				if (((string)pinfo.GetValue(o, null)).Equals(objectId))
				{
					ret = o;
					break;
				}
			}
			return ret;
		}

		private object ParseCompositeQuery(object input, out string[] parentChain, out string[] idChain)
		{
			//
			// Parent chain
			//
			string[] parentAndObjectNames = Name.Split(new string[] {Consts.ParentSeparator}, StringSplitOptions.None);
			// parentChain is this same array, so the suffix rewriting below also shapes the chain
			// ExecuteCompositeQuery walks.
			parentChain = parentAndObjectNames;
			string rootName = parentAndObjectNames[0];
			string opname = Connection.GetOperationObjectName(string.Empty, (uint)Connection.OperationTypes.Read);
			int parNum = parentAndObjectNames.Length;
			for (int i = 0; i < parNum; i++)
			{
				string suffix = parentAndObjectNames[i];
				// Each non-choice segment gains the read-operation suffix when a type of that name
				// exists.
				if (!suffix.Equals(Consts.ChoiceNodeName))
				{	
					if (Connection.GetQbType(suffix + opname) != null)
					{
						suffix += opname;
					}
					parentAndObjectNames[i] = suffix;
				}
			}
			//
			// Unwrap request
			//
			if (!(input is string))
			{
				// A non-string input is already the root object and needs no query.
				idChain = new string[0];
				return input;
			}
			// The string holds ids joined by ChoiceSeparator; the first is the root's TxnID.
			idChain = input.ToString().Split(new string[] {Consts.ChoiceSeparator}, StringSplitOptions.None);
			object queryRq = CreateQueryObject(GetQueryType(rootName));
			Connection.SetItemsChoice(queryRq, new string[] {Consts.TxnID});
			Utils.SetProperty(queryRq, Consts.ChoiceNodeName, new object[] {idChain[0].Trim()});
			// Only the first child segment, or the element after a choice, is requested back from
			// QuickBooks.
			string requestable = parentAndObjectNames[1];
			if (requestable.Equals(Consts.ChoiceNodeName))
			{
				requestable = parentAndObjectNames[2];
			}
			SetRequestedFields(queryRq, new string[] {requestable});
			QBXML req = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)((object[])req.Items)[0]).Items = new object[] {queryRq};
			QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)qbxConnection.GetService()).Execute(req);
			object container = ((object[])response.Items)[0];
			object[] txns = (object[])Utils.GetProperty(container, parentAndObjectNames[0]);
			// The first matching record is the root; an empty result throws with the key.
			if (txns.Length == 0)
			{
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, 
					idChain[0]));
			}
			return txns[0];
		}

		private bool IsPagingDisabled(ArrayList choiceNames)
		{
			bool pagingDisabled = false;
			foreach (object c in choiceNames)
			{
				string choice = c.ToString();
				// Selecting by TxnID or by name match disables automatic paging.
				if (choice.Equals(Consts.TxnID) || 
					choice.Equals(Consts.IteratorNameMatch))
				{
					//
					// User defined own iterator strategy.
					//
					pagingDisabled = true;
					break;
				}
			}
			return pagingDisabled;
		}

		private object[] FilterObjectArray(object[] source, string objectName) 
		{
			ArrayList filtered = new ArrayList();
			Type t = Connection.GetQbType(objectName);
			foreach (object o in source) 
			{
				// Exact type match only; subclasses are excluded.
				if (o.GetType() == t) 
				{
					filtered.Add(o);
				}
			}
			return filtered.ToArray();
		}

		private string IncrementLastChar(string input, int key) 
		{
			// Input must be non-empty; e.g. "Abc" with key 1 gives "Abd".
			char[] chars = input.ToCharArray();
			int lastIdx = chars.Length-1;
			chars[lastIdx] = (char)(chars[lastIdx] + key);
			return new string(chars);
		}

		private Array FilterReturnedData(Array array, string marker)
		{
			// Filtering applies only to PointOfSale identifier-based paging after the first page.
			if ((int)qbxConnection.ApplicationType != (int)PointOfSale)
				return array;

			if (marker == Consts.MarkerEOF)
				return array;

			Iterator i = (Iterator)iterators[marker];
			if (!i.Property.Equals(Consts.IteratorID))
				return array;

			// Filter previously returned data when task restarts
			if (string.IsNullOrEmpty(i.Value))
				return array;

			ArrayList ret = new ArrayList();
			// The result is typed like the first element so it can be written back into the
			// response property.
			Type t = array.GetValue(0).GetType();
			int cnt = array.Length;
			for (int j = 0; j < cnt; j++)
			{
				object item = array.GetValue(j);
				string id = (string)Utils.GetProperty(item, Consts.TxnID);
				if (i.IdCache.Contains(id))
					continue;

				ret.Add(item);
			}
			// The cache only ever covers the previous page; SetPageMarker refills it after this
			// page.
			i.IdCache.Clear();

			return ret.ToArray(t);
		}

		private string GetIteratorNameFieldValue(object item)
		{
			string output = string.Empty;
			// Transactions take their name from the transaction type's value; other objects use
			// the name field.
			if (Name == Consts.TransactionObjectName)
			{
				output = (string)Utils.GetProperty(Utils.GetProperty(item, Consts.TxnType), Consts.TxnTypeValue);
			}
			else
			{
				output = (string)Utils.GetProperty(item, Consts.NameValue);
			}
			return output;
		}

		private object GetQbPropertyValue(Type pt, object val)
		{
			object qbval = val;
			// For text targets, a DateTime at exactly 00:00:00 uses QBDateFormat and one at
			// 14:30:00 uses QBDateTimeFormat; other values become strings, with diacritics removed
			// unless the connection is PointOfSale.
			if (pt == typeof(string) || pt == typeof(object))
			{
				if (qbval is DateTime)
				{
					DateTime t = (DateTime)qbval;
					qbval = t.ToString((t.Hour == 0 && t.Minute == 0 && t.Second == 0) ?
						Consts.QBDateFormat : Consts.QBDateTimeFormat);
				}
				else
				{
					qbval = qbval.ToString();
					if (qbxConnection.ApplicationType != PointOfSale) 
					{
						qbval = Utils.RemoveDiacritics((string)qbval);
					}
				}
			}
			else if (pt.IsSubclassOf(typeof(Enum)))
			{
				// Enums are parsed by name; other target types receive the value unchanged.
				qbval = Enum.Parse(pt, qbval.ToString());
			}
			return qbval;
		}

		private Type GetObjectType(uint operationType)
		{
			// Composite names resolve by their last segment only.
			string operationObjectName = objectName;
			if (IsComposite)
			{
				//
				// When querying composite data ("parent:child") we should 
				// find no type named "parent:child" - use "child" then.
				//
				operationObjectName = objectName.Substring(objectName.LastIndexOf(
					Consts.ParentSeparator) + 1);
			}

			Type t = Connection.GetQbType(
				Connection.GetOperationObjectName(operationObjectName, operationType));
			// Inventory-named objects always resolve to the shared inventory operation type.
			if (operationObjectName.Contains(Consts.InventoryObjectName))
			{
				t = Connection.GetQbType(
					Connection.GetOperationObjectName(Consts.InventoryObjectName, 
					operationType));
			}
			// Falls back to the plain QB type name, then to a runtime lookup by that name.
			if (t == null)
			{
				t = Connection.GetQbType(operationObjectName);
			}
			// Provides fallback.
			if (t == null)
			{
				t = System.Type.GetType(operationObjectName);
			}
			return t;
		}

		//
		// Returns input with items converted to supported by QuickBooks types.
		//
		private object[] WrapItemsForCompositeUpdate(object[] vals)
		{
			// Resolves the child item type with operation type 0; null throws.
			Type itemType = GetObjectType(0);
			if (itemType == null)
			{
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
			}
			// A type with a parameterless constructor means the values are already QB objects and
			// go through untouched.
			if (itemType.GetConstructor(new Type[0]) != null)
			{
				//
				// Wrapping is not required as user supplied reference type (SDK type).
				//
				return vals;
			}
			//
			// Input is basic type ("string" or "decimal"). Treat then as explicit data fields.
			//
			ArrayList fields = new ArrayList();
			// Basic values are converted one by one through GetQbPropertyValue.
			foreach (object val in vals)
			{
				fields.Add(GetQbPropertyValue(itemType, val));
			}
			return fields.ToArray();
		}

		//
		// List iterator let user fetch arbitrary criterias.
		// The type is not inheritable.
		//
		sealed internal class Iterator 
		{
			/// <summary>
			/// Name of the choice element added as filter on later pages.
			/// </summary>
			public string Filter;
			/// <summary>
			/// IteratorID or IteratorName; decides how SetPageMarker computes Value and how the
			/// filter is built.
			/// </summary>
			public string Property;
			/// <summary>
			/// Filter value for the next page; empty until the first page has been processed.
			/// </summary>
			public string Value = string.Empty;
			/// <summary>
			/// TxnIDs of the previous page, used as a set with null values.
			/// </summary>
			public Hashtable IdCache = new Hashtable();
		}
	}
}

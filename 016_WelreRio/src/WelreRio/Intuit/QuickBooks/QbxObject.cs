using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using WelreRio.Intuit.QuickBooks.qbXML;
using WelreRio.SqlServer.SSIS;
using da=System.Data;

namespace WelreRio.Intuit.QuickBooks
{
	#region Helpers

	internal sealed class QbxObject : IObject
	{
		#region Properties

		private Connection cht;                 // Connection object
		private string chu;                     // Object name

		private System.Collections.Hashtable chv = new Hashtable();

		#endregion

		/// <summary>
		/// Object constructor
		/// </summary>
		/// <param name="connection">QuickBooks connection</param>
		/// <param name="objectName">Object name</param>
		public QbxObject(Connection connection, string objectName) {
			cht = connection;
			chu = objectName;
		}

		#region IObject Members

		/// <summary>
		/// Gets the name of the object
		/// </summary>
		public string Name {
			get { return chu; }
		}

		/// <summary>
		/// Indicates whether the object is simple or composite
		/// </summary>
		public bool IsComposite {
			get { return chu.Contains("."); }
		}

		/// <summary>
		/// Gets list of fields
		/// </summary>
		/// <param name="operation">The type of operation for this object</param>
		/// <returns>Array of IField holding field name and type of data</returns>
		public IField[] GetFields(uint operation) {
			ArrayList allFields = new ArrayList();
			GetAllFields(NewObject(operation), string.Empty, allFields);

			return (IField[])allFields.ToArray(typeof(IField));
		}

		/// <summary>
		/// Gets new QBXML object to use for operations
		/// </summary>
		/// <returns>QBXML like object</returns>
		public object NewObject(uint operation) {
			object result = null;
			Type type = GetType(operation);
			if (type != null) {
				ConstructorInfo ci = type.GetConstructor(new Type[] { });
				if (ci != null) {
					result = ci.Invoke(new object[] { });
				}
			}
			return result;
		}

		/// <summary>
		/// Sets the value of a field in the qbXML object
		/// </summary>
		/// <param name="obj">qbXML object</param>
		/// <param name="fieldName">Name of the property to set</param>
		/// <param name="fieldValue">Value to set</param>
		public void SetFieldValue(object obj, string fieldName, object fieldValue) {
			if (obj == null) throw new ArgumentNullException("obj");
			if (string.IsNullOrEmpty(fieldName)) throw new ArgumentNullException("fieldName");

			object currentObj = obj;
			Type currentObjType = obj.GetType();
			string[] parts = fieldName.Split(new string[] { "." }, StringSplitOptions.None);

			int numParts = parts.Length;
			for (int i = 0; i < numParts - 1; i++) {
				PropertyInfo p = currentObjType.GetProperty(parts[i]);

				if (p == null) throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));

				currentObjType = p.PropertyType;

				// if we have chained choice element, set it up
				if (p.Name.Equals("ItemsElementName")) {
					i++;
					currentObjType = Connection.GetQbType(parts[i]);
					// A choice element with no known type holds a plain value, so the value is
					// stored directly and the rest of the path is ignored.
					if (currentObjType == null) {
						// choice element holding a simple value
						Connection.SetChoice(currentObj, "Item", new object[] { parts[i] });
						p.SetValue(currentObj, fieldValue, null);
						return;
					}
				}

				object value = p.GetValue(currentObj, null);
				// Missing intermediate objects are created with their default constructor, so
				// setting a deep path builds the chain it needs.
				if (value == null) {
					value = currentObjType.GetConstructor(new Type[] { }).Invoke(new object[] { });
					p.SetValue(currentObj, value, null);
				}
				currentObj = value;
			}

			// last part
			PropertyInfo p2 = currentObjType.GetProperty(parts[numParts - 1]);
			if (p2 == null) throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));

			// if we have specific item choice element
			// set its value to true or false if it exists
			PropertyInfo p3 = currentObjType.GetProperty(p2.Name + "Specified");
			// The companion "Specified" flag follows whether a value was given, so a null value
			// leaves the property out of the serialized XML.
			if (p3 != null) p3.SetValue(currentObj, fieldValue != null, null);

			// if there is no item choice element and field is empty
			// clear the value
			if (fieldValue == null) {
				// Properties that have a Specified flag keep their old value, since the cleared
				// flag already hides it.
				if (p3 == null) p2.SetValue(currentObj, null, null);
				return;
			}

			// otherwise set its value
			p2.SetValue(currentObj, ConvertToQbType(p2.PropertyType, fieldValue), null);
		}

		/// <summary>
		/// Gets the value of a field in the qbXML object
		/// </summary>
		/// <param name="obj">qbXML object</param>
		/// <param name="fieldName">Name of the property to get</param>
		/// <returns>Field value or null</returns>
		public object GetFieldValue(object obj, string fieldName) {
			object output = obj;
			if (obj == null) throw new ArgumentNullException("obj");
			if (string.IsNullOrEmpty(fieldName)) throw new ArgumentNullException("fieldName");

			Type currentOutputType = obj.GetType();
			string[] parts = fieldName.Split(new string[] { "." }, StringSplitOptions.None);
			int numParts = parts.Length;
			for (int i = 0; i < numParts; i++) {
				PropertyInfo p = currentOutputType.GetProperty(parts[i]);
				if (p == null) throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, fieldName));
				currentOutputType = p.PropertyType;

				// if we have chained choice element, set it up
				if (p.Name.Equals("ItemsElementName")) {
					// move ahead in the chain
					i++;

					// set it up
					Type choiceType = Connection.GetQbType(parts[i]);
					currentOutputType = choiceType;
					// try user element
					if (choiceType == null) {
						// For a plain-valued choice the chosen element name is held in "Item"; a
						// match means the value is read as a string.
						string itemCE = Utils.GetProperty(output, "Item").ToString();
						if (parts[i] == itemCE)
							currentOutputType = typeof(string);
					}
				}

				object value = p.GetValue(output, null);
				// if expected target type does not match
				// actual value, field type is not found
				if (value == null || value.GetType() != currentOutputType) return null;
				output = value;
			}
			return output;
		}

		/// <summary>
		/// Executes a query to read data
		/// </summary>
		/// <param name="actual">Serialized query</param>
		/// <param name="fields">Array of field names to return (null for all)</param>
		/// <param name="ticket">Continuation token</param>
		/// <param name="count">Maximum number of records to return</param>
		/// <returns>Array of qbXML objects</returns>
		public object[] GetData(object actual, string[] fields, ref string ticket, int count) {
			ArrayList returnObjects = new ArrayList();
			// EOF means an earlier call returned the last page, so the call returns an empty array
			// without a request.
			if (ticket == "EOF") {
				return returnObjects.ToArray();
			}

			if (IsComposite) {
				// Nested collections are read from a single parent record and are never paged.
				ticket = "EOF";
				return GetCompositeData(actual);
			}

			Type queryType = GetQueryType(Name);
			XmlSerializer ser = new XmlSerializer(queryType);
			string serial = Convert.ToString(actual);
			object query = string.IsNullOrEmpty(serial)
				? CreateQueryObject(queryType)
				: ser.Deserialize(new StringReader(serial));

			// The query is still built so that a malformed serialized query fails before the
			// zero-count early return.
			if (count == 0) {
				return returnObjects.ToArray();
			}

			// check for connection
			if (!cht.IsConnected()) {
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			// process iterator if any
			HandlerQueryIterator(query, ref ticket, count);

			// set which objects we need to return
			if (fields != null && fields.Length > 0) {
				GetIdsDirectives(query, fields);
			}

			// create the object to request
			QBXML request = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)request.Items[0]).Items = new object[] { query };

			// execute the request
			QBXMLMsgsRs result = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(request);

			object queryResp = result.Items[0];

			// a query error
			if ((string)Utils.GetProperty(queryResp, "statusSeverity") == "Error") {
				throw new Exception(string.Format("The query failed. Status code: {0}. Message: {1}",
					Utils.GetProperty(queryResp, "statusCode"),
					Utils.GetProperty(queryResp, "statusMessage")
					));
			}

			// obtain the name of the returned objects
			string opName = Connection.GetOperationObjectName(Name, (uint)0);
			// A name with a comma covers several object types, so the response uses the generic
			// return element.
			if (Name.Contains(",")) opName = Connection.GetOperationObjectName("*", (uint)0);
			object o = Utils.GetProperty(queryResp, opName);
			int skipped = 0;
			if (o != null) {
				// we could have one element or array
				Array a = o as Array;
				if (a != null) {
					if (a.Length > 0) {
						// adjust result set
						skipped = a.Length;
						a = AdjustResultSet(a, ticket);
						skipped -= a.Length;
						// reset array
						Utils.SetProperty(queryResp, opName, a);
						returnObjects.AddRange(a);
					}
				}
				else {
					returnObjects.Add(o);
				}
			}

			// adjust ticket
			if (returnObjects.Count + skipped < count)
				ticket = "EOF";
			else
				UpdateTicket(queryResp, ref ticket);

			return returnObjects.ToArray();
		}

		/// <summary>
		/// Creates operation objects
		/// </summary>
		/// <param name="objects">Array of objects to create</param>
		public IStatus[] Create(object[] objects) {
			// check for connection
			if (!cht.IsConnected()) {
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (objects == null)
				throw new ArgumentNullException("objects");

			// get the type
			Type typeOp = GetType(Connection.OperationTypes.Create);
			if (typeOp == null) {
				throw new Exception(string.Format("Create operation is not supported for object '{0}'.", Name));
			}

			// get the constructor
			ConstructorInfo ci = typeOp.GetConstructor(Type.EmptyTypes);

			// get the operation objects
			PropertyInfo pi = typeOp.GetProperty(Connection.GetOperationObjectName(Name, 1));
			if (pi == null) throw new Exception("Create request object property was not found.");

			// create the objects
			ArrayList createRqs = new ArrayList();
			foreach (object o in objects) {
				object createRq = ci.Invoke(Type.EmptyTypes);
				pi.SetValue(createRq, o, null);
				createRqs.Add(createRq);
			}

			// create the object to request
			QBXML qbXml  = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)qbXml.Items[0]).Items = createRqs.ToArray();

			// execute the request
			QBXMLMsgsRs result = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(qbXml);

			return ProcessQbResponse((object[])result.Items);
		}

		/// <summary>
		/// Update operation objects
		/// </summary>
		/// <param name="objects">Array of queued objects</param>
		public IStatus[] Update(object[] objects) {
			// check for connection
			if (!cht.IsConnected()) {
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (objects == null)
				throw new ArgumentNullException("objects");

			// get the type
			Type typeOp = GetType(Connection.OperationTypes.Update);
			if (typeOp == null) {
				throw new Exception(string.Format("Update operation is not supported for object '{0}'.", Name));
			}

			// get the constructor
			ConstructorInfo ci = typeOp.GetConstructor(Type.EmptyTypes);

			// get the operation objects
			PropertyInfo pi = typeOp.GetProperty(Connection.GetOperationObjectName(Name, 2));
			if (pi == null) throw new Exception("Update request object property was not found.");

			// create the objects to update
			ArrayList updateRqs = new ArrayList();
			foreach (object o in objects) {
				object updateRq = ci.Invoke(Type.EmptyTypes);
				pi.SetValue(updateRq, o, null);
				updateRqs.Add(updateRq);
			}

			// create the object to request
			QBXML qbXml = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)qbXml.Items[0]).Items = updateRqs.ToArray();

			// execute the request
			QBXMLMsgsRs result = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(qbXml);

			return ProcessQbResponse((object[])result.Items);
		}

		/// <summary>
		/// Updates embedded collection
		/// </summary>
		/// <param name="obj">Parent operation object</param>
		/// <param name="id">Identifies aggregrate in the collection</param>
		/// <param name="records">Array of new items to replace the old ones</param>
		public void UpdateComposite(object obj, string id, object[] records) {
			if (!cht.IsConnected()) {
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (!IsComposite) throw new Exception(Res.Connections.NotCompositeObject);

			Connection.OperationTypes type = Connection.OperationTypes.Void;

			// check if the object is create or update
			Type currentType = obj.GetType();
			// The parent's type suffix tells whether the collection holds create or update line
			// objects.
			if (currentType.Name.EndsWith(Connection.Consts.OperationObjectSuffix[1])) {
				type = Connection.OperationTypes.Create;
			}
			else if (currentType.Name.EndsWith(Connection.Consts.OperationObjectSuffix[2])) {
				type = Connection.OperationTypes.Update;
			}
			else
				throw new Exception("Composite data can only be set on create or update objects.");

			// split fields and identifiers
			string[] fields = Name.Split(new string[] { "." }, StringSplitOptions.None);
			// The ids are comma separated, and the first id names the parent record, so lookup of
			// nested levels starts at index 1.
			string[] ids = id.Split(new string[] { "," }, StringSplitOptions.None);

			// get CE for collection
			string CE = Connection.GetOperationObjectName(string.Empty, (uint)type);

			// reach the last level before container set
			string containerKey = string.Empty;
			int idIndex = 1;
			for (int i = 1; i < fields.Length; i++) {
				containerKey = fields[i];
				if (containerKey.Equals("ItemsElementName")) {
					i++;
				}
				else
					containerKey += CE;
				// The loop stops on the last level, leaving containerKey naming the collection to
				// replace.
				if (i == fields.Length - 1) break;

				object objs = Utils.GetProperty(obj, containerKey);
				if(objs == null)
					throw new Exception(Res.Connections.CompositeParentNotInit);

				// resolve the key
				if (ids.Length == idIndex) throw new Exception(Res.Connections.IncompleteCompositeId);
				obj = GetObjectWithKey((object[])objs, ids[idIndex]);
				idIndex++;
			}

			// set it
			Utils.SetProperty(obj, containerKey, CreateQbArray(records));
		}

		/// <summary>
		/// Deletes operation objects given their primary keys
		/// </summary>
		/// <param name="ids">Array of queued primary keys</param>
		public IStatus[] Delete(string[] ids) {
			ArrayList resultStatus = new ArrayList();

			// check for connection
			if (!cht.IsConnected()) {
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (ids == null)
				throw new ArgumentNullException("ids");

			// create the object to delete
			QBXML qbXml  = Connection.GetQbXmlRequest();
			QBXMLMsgsRq msg = (QBXMLMsgsRq)qbXml.Items[0];
			ArrayList deleteRqs = new ArrayList();

			// create delete request
			if (Enum.IsDefined(typeof(ListDelType), Name)) {
				ListDelType listDelType = (ListDelType)Enum.Parse(typeof(ListDelType), Name);
				foreach (string id in ids) {
					ListDelRqType deleteRq = new ListDelRqType();
					deleteRq.ListDelType = listDelType;
					deleteRq.ListID = id;
					deleteRqs.Add(deleteRq);
				}
				msg.Items = deleteRqs.ToArray();

				// execute the request
				QBXMLMsgsRs result = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(qbXml);

				// process the response
				foreach (ListDelRsType r in (object[])result.Items) {
					Status st = new Status();
					st.ID = r.ListID;
					st.Code = Convert.ToInt32(r.statusCode);
					st.Severity = r.statusSeverity;
					st.Message = r.statusMessage;
					resultStatus.Add(st);
				}
			}
			else if (Enum.IsDefined(typeof(TxnDelType), Name)) {
				TxnDelType txnDelType = (TxnDelType)Enum.Parse(typeof(TxnDelType), Name);
				foreach (string id in ids) {
					TxnDelRqType deleteRq = new TxnDelRqType();
					deleteRq.TxnDelType = txnDelType;
					deleteRq.TxnID = id;
					deleteRqs.Add(deleteRq);
				}
				msg.Items = deleteRqs.ToArray();

				// execute the request
				QBXMLMsgsRs result = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(qbXml);

				// process the response
				foreach (TxnDelRsType r in (object[])result.Items) {
					Status st = new Status();
					st.ID = r.TxnID;
					st.Code = Convert.ToInt32(r.statusCode);
					st.Severity = r.statusSeverity;
					st.Message = r.statusMessage;
					resultStatus.Add(st);
				}
			}
			else
				throw new Exception(string.Format("Delete operation is not supported for object '{0}'.", Name));

			return (IStatus[])resultStatus.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Voids transactions given their primary keys
		/// </summary>
		/// <param name="ids">Array of queued primary keys</param>
		public IStatus[] Void(string[] ids) {
			ArrayList resultStatus = new ArrayList();

			// check for connection
			if (!cht.IsConnected()) {
				throw new Exception(Res.Connections.ErrNotConnected);
			}

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (ids == null)
				throw new ArgumentNullException("ids");

			// create void request
			TxnVoidType txnVoidType = (TxnVoidType)Enum.Parse(typeof(TxnVoidType), Name);
			ArrayList voidRqs = new ArrayList();
			foreach (string id in ids) {
				TxnVoidRqType voidRq = new TxnVoidRqType();
				voidRq.TxnVoidType = txnVoidType;
				voidRq.TxnID = id;
				voidRqs.Add(voidRq);
			}

			// create the object to void
			QBXML qbXml  = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)qbXml.Items[0]).Items = voidRqs.ToArray();

			// execute the request
			QBXMLMsgsRs result2 = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(qbXml);

			// process the response
			foreach (TxnVoidRsType r in (object[])result2.Items) {
				Status st = new Status();
				st.ID = r.TxnID;
				st.Code = Convert.ToInt32(r.statusCode);
				st.Severity = r.statusSeverity;
				st.Message = r.statusMessage;
				resultStatus.Add(st);
			}

			return (IStatus[])resultStatus.ToArray(typeof(IStatus));
		}
		#endregion

		#region Process Fields

		private void GetAllFields(object obj, string parentName, ArrayList allFields) {
			if (obj == null) {
				// A null object marks a property whose type cannot be built; it is listed with "
				// (*)" so it can still be chosen as a whole.
				Field field = new Field(parentName + " (*)");
				allFields.Add(field);
				return;
			}

			Type type = obj.GetType();
			// The connection decides which types and fields are exposed; unsupported ones are left
			// out of the list.
			if (!cht.IsTypeSupported(type.Name)) return;
			foreach (PropertyInfo property in type.GetProperties()) {
				Type propType = property.PropertyType;
				// ignore arrays and specifiecied member
				if (!propType.IsArray
						&& !property.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase)) {
					string PropTypeFieldName = type.Name + "." + property.Name;
					if (!cht.IsTypeSupported(PropTypeFieldName)) continue;

					// special case for handling properties with choice elements
					if (property.Name.Equals("ItemsElementName")) {
						// enumerate attributes to obtain possible types
						foreach (XmlElementAttribute itemElement in Attribute.GetCustomAttributes(
								property, typeof(XmlElementAttribute), true)) {
							// try to get available type by the element name
							if (!cht.IsTypeSupported(itemElement.Type.Name)) continue;

							if (!IsComplexType(itemElement.Type)) {
								Field allField = new Field(parentName + property.Name + "."
										+ itemElement.ElementName);
								allFields.Add(allField);
							}
							else {
								object newObj = itemElement.Type.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });
								// A complex choice is listed under "ItemsElementName.<TypeName>.",
								// the same shape SetFieldValue and GetFieldValue parse.
								GetAllFields(newObj, parentName + property.Name + "." + itemElement.Type.Name + ".", allFields);
							}
						}
						continue;
					}

					if (!IsComplexType(propType)) {
						Field allField = new Field(parentName + property.Name);
						allFields.Add(allField);
						continue;
					}

					// arrived a complex type, recurse
					object instance = propType.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });
					GetAllFields(instance, parentName + property.Name + ".", allFields);
				}
			}
		}

		/// <summary>
		/// Strings, enums and object-typed choice values count as leaves; everything else is
		/// recursed into.
		/// </summary>
		internal static bool IsComplexType(Type type) {
			return type != typeof(string)
					&& !type.IsSubclassOf(typeof(Enum))
					&& type != typeof(object) ? true : false;
		}

		internal static Type GetQueryType(string operationName) {
			return Connection.GetQbType(operationName + Connection.Consts.QueryTypeSuffix);
		}

		internal static object CreateQueryObject(Type type) {
			object obj = type.GetConstructor(new Type[] { }).Invoke(new object[] { });

			// if we have ItemsElementName property, clear it
			if (type.GetProperty("ItemsElementName") != null) {
				string[] IE = new string[] { };
				Connection.SetItemsChoice(obj, IE);
				Utils.SetProperty(obj, "ItemsElementName", new object[] { });
			}

			return obj;
		}

		private void HandlerQueryIterator(object query, ref string ticket, int count) {
			Type type = query.GetType();
			PropertyInfo pSE = type.GetProperty("ItemsElementName");
			// A query without choice elements cannot take a limit or a filter, so it is always
			// read in one request.
			if (pSE == null) {
				ticket = "EOF";
				return;
			}

			ArrayList ceNames = new ArrayList();
			foreach (XmlElementAttribute itemCE in
					Attribute.GetCustomAttributes(pSE, typeof(XmlElementAttribute), true)) {
				ceNames.Add(itemCE.ElementName);
			}

			// the query must support limiting the number of returned records
			if (!ceNames.Contains(Connection.Consts.IncludeRetElement)) {
				ticket = "EOF";
				return;
			}

			ArrayList fieldList = new ArrayList();
			Array qbFields = (Array)Utils.GetProperty(query, "IncludeRetElement");
			if (qbFields != null) foreach (object fieldQb in qbFields) {
					fieldList.Add(fieldQb.ToString());
			}
			
			ArrayList fieldCEs = new ArrayList();
			object[] fieldCEsQb = (object[])pSE.GetValue(query, null);
			if (fieldCEsQb != null) fieldCEs.AddRange(fieldCEsQb);

			// a query by key returns everything at once
			if (ContainsAnyAllFields(fieldList)) {
				ticket = "EOF";
				return;
			}

			// limit the number of returned records
			fieldList.Insert(0, Connection.Consts.IncludeRetElement);
			// The limit is sent as text because the choice values are strings.
			fieldCEs.Insert(0, count.ToString());

			PropertyInfo piBGO = type.GetProperty("BigGreedyObj");

			// Desktop applications, and queries without the iterator property, page by
			// modification time through a local ticket; other applications page with a server-side
			// iterator id carried in the ticket.
			if (piBGO == null || cht.ApplicationType == ApplicationTypes.Desktop) {
				// A query that already asks for the large object set returns in one response, so
				// paging ends after it.
				if (fieldList.Contains(Connection.Consts.ObjectWithBig)) {
					ticket = "EOF";
				}
				else if (string.IsNullOrEmpty(ticket)) {
					ticket = HandlerQueryReplaceField(query, ceNames);
				}
				else {
					// continue from the last modification time stamp
					Iterator iterator = (Iterator)chv[ticket];
					object filter = Connection.GetQbType(iterator.Filter).GetConstructor(new Type[] { }).Invoke(new object[] { });
					// The modification date property is itself a choice element, so its name and
					// value go through the choice lists instead of a plain property.
					if (iterator.Property == Connection.Consts.ModifiedDateProperty) {
						Connection.SetItemsChoice(filter, new object[] { iterator.Property });
						Utils.SetProperty(filter, "ItemsElementName", new object[] { iterator.Value });
					}
					else {
						Utils.SetProperty(filter, iterator.Property, iterator.Value);
					}
					fieldList.Add(iterator.Filter);
					fieldCEs.Add(filter);
				}
			} else {
				// this is for services, which page with a server side iterator
				string objDefined = string.IsNullOrEmpty(ticket)
					? Connection.Consts.ObjectWithOptions
					: Connection.Consts.ObjectWithOptionsNoBig;

				piBGO.SetValue(query, Enum.Parse(piBGO.PropertyType, objDefined), null);
				Utils.SetProperty(query, Connection.Consts.GreedyBigObjExist, true);
				if (!string.IsNullOrEmpty(ticket)) {
					Utils.SetProperty(query, Connection.Consts.IteratorId, ticket);
				}
			}

			// Element names and values are written together at the end so the two choice arrays
			// keep the same length and order.
			Connection.SetItemsChoice(query, fieldList.ToArray());
			Type elementType = pSE.PropertyType.GetElementType();
			// The values must be converted to the property's own element type, or the reflection
			// setter rejects the array.
			pSE.SetValue(query, fieldCEs.ToArray(elementType), null);
		}

		private string HandlerQueryReplaceField(object query, ArrayList fieldQbNames) {
			string qbFilter = Connection.Consts.ModifiedDateRangeFilter;
			string qbField = Connection.Consts.ModifiedDateProperty;
			// Tries the filters in order of preference: a date range first, then a from-date, then
			// a date-modified filter that uses a different property name.
			int index = fieldQbNames.IndexOf(qbFilter);
			if (index == -1) {
				qbFilter = Connection.Consts.FromModifiedDateFilter;
				index = fieldQbNames.IndexOf(qbFilter);
			}
			if (index == -1) {
				qbFilter = Connection.Consts.DateModifiedFilter;
				qbField = Connection.Consts.ModifiedDateFilter;
				index = fieldQbNames.IndexOf(qbFilter);
			}
			if (index == -1) throw new Exception("The object does not support a modification date filter required for paging.");

			// A new GUID makes each paging run's ticket unique within this object.
			string strToken = Guid.NewGuid().ToString();
			Iterator iterator = new Iterator();
			iterator.Filter = qbFilter;
			iterator.Property = qbField;

			// register the iterator under the new ticket
			chv[strToken] = iterator;

			return strToken;
		}

		private void UpdateTicket(object qbr, ref string ticket) {
			// Once paging has ended, the ticket stays at EOF.
			if (ticket == Connection.Consts.EOF) return;

			PropertyInfo piIds = qbr.GetType().GetProperty(Connection.Consts.IteratorId);

			// services use a server side iterator
			if (piIds != null && cht.ApplicationType != ApplicationTypes.Desktop) {
				int doneFlag = 0;
				try {
					doneFlag = Convert.ToInt32(Utils.GetProperty(qbr, Connection.Consts.GreedyBigObjStatus));
				} catch {}
				if (doneFlag <= 0) {
					ticket = Connection.Consts.EOF;
				}
				else {
					ticket = piIds.GetValue(qbr, null).ToString();
				}
				return;
			}

			Iterator iterator = (Iterator)chv[ticket];

			object[] rs = (object[])Utils.GetProperty(qbr, Connection.GetOperationObjectName(Name, 0u));
			// An empty page leaves the iterator unchanged.
			if (rs == null || rs.Length == 0) return;

			string newTimeStamp = string.Empty;

			switch (iterator.Property) {
				case Connection.Consts.ModifiedDateProperty:
					foreach (object obj in rs) {
						string id = (string)Utils.GetProperty(obj, Connection.Consts.ListId);
						// Remembers the ids of this page. The next request filters from the last
						// record's modification time, which returns that record again, and
						// AdjustResultSet drops the ids cached here.
						iterator.IdCache[id] = null;
					}
					// The last record's modification time becomes the lower bound for the next
					// page, so the records must come back ordered by that time.
					newTimeStamp = Convert.ToDateTime(Utils.GetProperty(rs[rs.Length - 1], Connection.Consts.TimeModified)).ToString(Connection.Consts.DateTimeFormat);
					break;

				case Connection.Consts.ModifiedDateFilter:
					newTimeStamp = GetTimeModified(rs[rs.Length - 1]);
					newTimeStamp = IncrementTimeStampByOneSecond(newTimeStamp);

					// the new time stamp must move forward
					if (newTimeStamp.CompareTo(iterator.Value) <= 0)
						throw new Exception(string.Format("Unable to advance the modification time stamp past {0}.", newTimeStamp));
					break;
					
				default:
					throw new Exception("Unknown iterator property.");
			}

			// update the internal ticket
			iterator.Value = newTimeStamp;
		}

		#endregion

		#region Composite Data

		private object[] GetCompositeData(object actual) {
			object[] rs = null;
			string[] fieldNames, ids;
			object reqObj = GetReqObject(actual, out fieldNames, out ids);

			int idIndex = 1;
			for (int k = 1; k < fieldNames.Length; k++) {
				string cName = fieldNames[k];
				try {
					// A container that cannot be read is skipped instead of ending the walk.
					rs = (object[])Utils.GetProperty(reqObj, cName);
				} catch {
					// container does not exist (yet), try next
					continue;
				}
				if (rs == null) break;

				if (cName.Equals("ItemsElementName")) {
					k++;
					// A choice container mixes element types, so only elements of the type named
					// by the next part are kept.
					rs = FilterElement(rs, fieldNames[k]);
				}
				if (k == fieldNames.Length - 1) break;

				if (idIndex >= ids.Length)
					throw new Exception(Res.Connections.IncompleteCompositeId);

				// A missing key yields a null parent, and the next level then has nothing to read.
				reqObj = GetObjectWithKey(rs, ids[idIndex]);
				idIndex++;
			}

			return rs;
		}

		private void GetIdsDirectives(object listOpertation, string[] ids) {
			Type intType = listOpertation.GetType();
			// Requests covering several object types are left unrestricted.
			if(intType.Name.Contains(","))
				return;

			// outer list only supported for desktop
			if (cht.ApplicationType != ApplicationTypes.Desktop) return;
			// add outer list only when needed, no duplicates
			Hashtable outers = new Hashtable();
			ArrayList outerRequests = new ArrayList();
			foreach (string id in ids) {
				string outer = id;
				// Only the part before the first dot is requested, and each outer name is
				// requested once; names without a dot are added as given.
				int lastIdx = outer.IndexOf(".");
				if (lastIdx > 0) {
					outer = outer.Substring(0, lastIdx);
					if (outers.Contains(outer)) continue;
					outers[outer] = null;
				}
				outerRequests.Add(outer);
			}

			Utils.SetProperty(listOpertation, Connection.Consts.OuterListReqFields, outerRequests.ToArray(typeof(string)));
		}

		private IStatus[] ProcessQbResponse(object[] qbResponses) {
			ArrayList resultStatus = new ArrayList();

			string[] fieldNames = Name.Split(new string[] { "." }, StringSplitOptions.None);
			
			PropertyInfo pKey = null;
			PropertyInfo piKey = null;
			PropertyInfo pSeq = null;

			foreach (object qbResponse in qbResponses) {
				Status status = new Status();

				status.Code	= Convert.ToInt32(Utils.GetProperty(qbResponse, "statusCode"));
				status.Severity = (string)Utils.GetProperty(qbResponse, "statusSeverity");
				status.Message = (string)Utils.GetProperty(qbResponse, "statusMessage");

				// Property lookups are cached from the first response, since all responses in one
				// batch share a type.
				if (pKey == null) {
					pKey = qbResponse.GetType().GetProperty(Connection.GetOperationObjectName(fieldNames[0], 0));
				}
				if (pKey == null) {
					throw new Exception("The response does not contain the returned object.");
				}

				object retObj = pKey.GetValue(qbResponse, null);
				// A failed request returns no object, so its status keeps an empty ID.
				if (retObj != null) {
					if (piKey == null) {
						Type t = retObj.GetType();
						piKey = GetPrimaryKeyProperty(t);
						pSeq = t.GetProperty(Connection.Consts.EditSequence);
					}
					status.ID = piKey.GetValue(retObj, null).ToString ();

					if (pSeq != null) {
						status.EditSequence = pSeq.GetValue(retObj, null).ToString();
					}
				}
				resultStatus.Add(status);
			}

			return (IStatus[])resultStatus.ToArray(typeof(IStatus));
		}

		private PropertyInfo GetPrimaryKeyProperty(Type type) {
			// Transactions are keyed by TxnID and lists by ListID; the delete key name is the last
			// fallback.
			PropertyInfo pKey = type.GetProperty(Connection.Consts.TxnId);
			if (pKey == null) {
				pKey = type.GetProperty(Connection.Consts.ListId);
				if (pKey == null) {
					pKey = type.GetProperty(Connection.Consts.ListIdDel);
				}
			}
			if (pKey == null) throw new Exception("The object does not have a primary key.");
			return pKey;
		}

		private Type GetType(Connection.OperationTypes operation) {
			string objName = Name.Split(new string[] { "." }, StringSplitOptions.None)[0];
			return Connection.GetQbType(objName
				+ Connection.Consts.OperationSuffix[(int) operation]
				+ Connection.Consts.OperationRequestSuffix);
		}

		private object GetObjectWithKey(object[] key, string value) {
			object qbXmlObj = null;
			value = value.Trim();
			// Expects at least one item; the first item's type gives the key property, and an
			// unmatched key returns null.
			PropertyInfo pKey = GetPrimaryKeyProperty(key[0].GetType());
			foreach (object item in key) {
				if (((string)pKey.GetValue(item, null)).Equals(value)) {
					qbXmlObj = item;
					break;
				}
			}
			return qbXmlObj;
		}

		private object GetReqObject(object actual, out string[] fieldNames, out string[] listIds) {
			fieldNames = Name.Split(new string[] { "." }, StringSplitOptions.None);
			string objectName = fieldNames[0];

			// iterate through the fields and resolve the returned object names
			int fnLen = fieldNames.Length;
			string lastField = Connection.GetOperationObjectName(string.Empty, (uint)0);
			for (int i = 0; i < fnLen; i++) {
				string fieldName = fieldNames[i];

				// skip choice element
				if (!fieldName.Equals("ItemsElementName")) {
					string newOpName = fieldName;
					// The return-element suffix is added only where such a type exists, so
					// property names stay unchanged.
					if (Connection.GetQbType(newOpName + lastField) != null) newOpName += lastField;
					fieldNames[i] = newOpName;
				}
			}

			// test if composite
			if (!(actual is string)) {
				listIds = new string[] { };
				return actual;
			}
			listIds = actual.ToString().Split(new string[] { "," }, StringSplitOptions.None);

			// execute a filter query
			object filterObj = CreateQueryObject(GetQueryType(objectName));
			// Reads the parent by the first id, asking only for the container that holds the
			// requested collection.
			Connection.SetItemsChoice(filterObj, new object[] { Connection.Consts.ListId });
			Utils.SetProperty(filterObj, "ListID", new object[] { listIds[0].Trim() });

			string containerName = fieldNames[1];
			if (containerName.Equals("ItemsElementName")) containerName = fieldNames[2];
			GetIdsDirectives(filterObj, new string[] { containerName });

			QBXML qbXml = Connection.GetQbXmlRequest();
			((QBXMLMsgsRq)qbXml.Items[0]).Items = new object[] { filterObj };
			QBXMLMsgsRs response = (QBXMLMsgsRs)((IService)cht.GetService()).Execute(qbXml);
			object obj = ((object[])response.Items)[0];
			object[] reqList = (object[])Utils.GetProperty(obj, fieldNames[0]);

			// An unknown parent id throws here instead of returning an empty result.
			if(reqList.Length == 0)
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, listIds[0]));

			return reqList[0];
		}

		#endregion

		#region Private

		private bool ContainsAnyAllFields(ArrayList fieldList) {
			bool isMarker = false;
			foreach (object nameObject in fieldList) {
				string name = nameObject.ToString();
				if (name.Equals(Connection.Consts.ListId) || name.Equals(Connection.Consts.All)) {
						isMarker = true;
						break;
				}
			}
			return isMarker;
		}

		private object[] FilterElement(object[] objs, string cName) {
			ArrayList tObjs = new ArrayList();
			Type eType = Connection.GetQbType(cName);
			foreach (object obj in objs) {
				if (obj.GetType() == eType) tObjs.Add(obj);
			}
			return tObjs.ToArray();
		}

		private string IncrementTimeStampByOneSecond(string timeStamp) {
			// Adds one second to the date and time part and keeps any zone offset as given; the
			// caller then requires the result to sort after the stored value.
			DateTime stamp = DateTime.ParseExact(timeStamp.Substring(0, 19), "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
			return stamp.AddSeconds(1).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) + timeStamp.Substring(19);
		}

		private Array AdjustResultSet(Array filteredData, string ticket) {
			if (cht.ApplicationType != ApplicationTypes.Desktop 
			|| ticket == Connection.Consts.EOF)
				return filteredData;

			Iterator iterator = (Iterator)chv[ticket];

			// Only the ModifiedDateProperty iterator fills IdCache; an empty Value means this is
			// the first page, which has nothing to skip.
			if (iterator.Property != Connection.Consts.ModifiedDateProperty 
			|| string.IsNullOrEmpty(iterator.Value)) return filteredData;

			ArrayList retData = new ArrayList();
			// The element type is taken from the first element so the returned array keeps the
			// typed element type the response property expects; the caller only calls this when
			// the array is not empty.
			Type TypeA = filteredData.GetValue(0).GetType();
			int lenA2 = filteredData.Length;
			for (int i = 0; i < lenA2; i++) {
				object obj2 = filteredData.GetValue(i);
				string id = (string)Utils.GetProperty(obj2, Connection.Consts.ListId);
				// Skips records already returned on the previous page, because the date filter
				// includes its lower bound.
				if (iterator.IdCache.Contains(id)) continue;
				retData.Add(obj2);
			}

			// records already returned were skipped, reset the cache
			iterator.IdCache.Clear();

			return retData.ToArray(TypeA);
		}

		private string GetTimeModified(object objAsLast) {
			string timeModified = string.Empty;
			if (Name == Connection.TransactionQuery) {
				timeModified = (string)Utils.GetProperty(Utils.GetProperty(objAsLast, Connection.AnyTransaction), Connection.Consts.TimeModified);
			} else {
				timeModified = (string)Utils.GetProperty(objAsLast, Connection.Consts.TimeModified);
			}

			return timeModified;
		}

		private object ConvertToQbType(Type qbType, object userValue) {
			object qbValue = userValue;

			if (qbType == typeof(string) || qbType == typeof(object)) {
				if (qbValue is DateTime) {
					DateTime time = (DateTime)qbValue;
					// A midnight time is written as a date only; any other time keeps the time of
					// day.
					qbValue = time.ToString(time.Hour == 0 && time.Minute == 0 && time.Second == 0
						? Connection.Consts.DateFormat
						: Connection.Consts.DateTimeFormat
						);
				} else {
					qbValue = qbValue.ToString();
					// Text sent to non-desktop applications has its diacritics removed.
					if (cht.ApplicationType != ApplicationTypes.Desktop) {
						qbValue = Utils.RemoveDiacritics((string)qbValue);
					}
				}
			}
			else if (qbType.IsSubclassOf(typeof(Enum)))
				qbValue = Enum.Parse(qbType, qbValue.ToString());

			return qbValue;
		}

		private Type GetType(uint operation) {
			string objName = Name;
			if (IsComposite)
				objName = Name.Substring(Name.LastIndexOf(".") + 1);

			Type qbType = Connection.GetQbType(Connection.GetOperationObjectName(objName, operation));
			// Comma-separated names resolve to the generic type, as in GetData.
			if (objName.Contains(","))
				qbType = Connection.GetQbType(Connection.GetOperationObjectName("*", operation));

			// Falls back to the bare qbXML type name and then to a CLR type name, for collections
			// of simple values.
			if (qbType == null)
				qbType = Connection.GetQbType(objName);
			if (qbType == null)
				qbType = Type.GetType(objName);

			return qbType;
		}

		private object[] CreateQbArray(object[] records) {
			Type rType = GetType(0u);
			if (rType == null) {
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
			}
			ConstructorInfo ci = rType.GetConstructor(new Type[] { });
			// Records of constructible types are passed through as given; only simple values are
			// converted one by one.
			if (ci != null) {
				return records;
			}

			ArrayList result = new ArrayList();
			foreach (object s in records) {
				result.Add(ConvertToQbType(rType, s));
			}
			return result.ToArray();
		}

		/// <summary>
		/// Paging state for one ticket: the filter element, the property compared, the last stamp
		/// reached, and the ids seen on the last page.
		/// </summary>
		internal sealed class Iterator
		{
			public string Filter;
			public string Property;
			public string Value = string.Empty;
			public Hashtable IdCache = new Hashtable();
		}
		#endregion
	}

	#endregion
}

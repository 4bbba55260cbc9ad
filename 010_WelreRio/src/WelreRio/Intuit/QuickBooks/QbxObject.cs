/*
 * Adapts one named QuickBooks XML entity to IObject by reflecting over the generated request and
 * response types. Through reflection it lists fields, builds instances, reads and writes dotted
 * field paths, and sends query, add, modify, delete and void requests through the connection's
 * service. GetData pages through query results in one of two ways: with the server's own iterator,
 * or with a filter-based emulation whose state lives in m_iterators under a GUID key. The caller
 * must hand the ref iterator string back unchanged between calls until it becomes
 * "_NOT_SUPPORTED_", which ends paging. A dotted name marks a composite object: child collections
 * of a parent record fetched by TxnID and navigated with semicolon-separated keys.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Intuit.QuickBooks
{
	class QbxObject : IObject
	{
		/// <summary>
		/// Supplies connection state, the application type, type-support checks and the service
		/// that executes every request built here.
		/// </summary>
		Connection						m_connection;
		/// <summary>
		/// Entity name; a dot makes the object composite, and the first segment is always the
		/// parent class used to resolve request types.
		/// </summary>
		string							m_name;
		/// <summary>
		/// Emulated iterator states keyed by the GUID strings that _NewIterator hands back to
		/// GetData callers.
		/// </summary>
		Hashtable						m_iterators	= new Hashtable();

		public QbxObject(Connection connection, string name)
		{
			m_connection = connection;

			m_name = name;
		}

		#region IObject Members

		public string Name
		{
			get { return m_name; }
		}

		public bool IsComposite
		{
			// For example, "Invoice.InvoiceLine" is composite and "Invoice" is not.
			get { return m_name.Contains("."); }
		}

		public IField[] GetFields(uint operation)
		{
			ArrayList result = new ArrayList();

			// Fields are discovered from a freshly constructed instance, so nested complex
			// properties get constructed on the way down; when no type resolves, NewObject gives
			// null and the result is a single "Value" field.
			_GetFields(NewObject(operation), string.Empty, result);

			return (IField[])result.ToArray(typeof(IField));
		}

		public object NewObject(uint operation)
		{
			// Stays null when no type resolves or the type has no parameterless constructor.
			object res	= null;

			Type type	= _GetType(operation);
			if (type != null)
			{
				ConstructorInfo ci	= type.GetConstructor(new Type[0]);
				if (ci != null)
					res = ci.Invoke(new object[0]);
			}

			return res;
		}

		public void SetFieldValue(object instance, string field, object value)
		{
			if (instance == null)
				throw new ArgumentNullException("instance");
			if (string.IsNullOrEmpty(field))
				throw new ArgumentNullException("field");

			object cinst	= instance;
			Type ctype		= instance.GetType();

			// For "BillAddress.City", the loop walks the n-1 intermediate segments ("BillAddress")
			// and the last segment ("City") is written after the loop.
			string[] items	= field.Split(new string[] { "." }, StringSplitOptions.None);
			int n			= items.Length;

			for (int i = 0;i < n-1;i++)
			{
				PropertyInfo pi	= ctype.GetProperty(items[i]);
				if (null == pi)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));

				ctype			= pi.PropertyType;

				// A property named Item is a choice, and the segment after it names the chosen
				// element: if that name is a type, navigation continues into it; otherwise
				// ItemElementName is set to the name and the value goes straight into Item, ending
				// the call.
				if (pi.Name.Equals("Item"))
				{
					i++;
					ctype		= Connection.GetQbType(items[i]);
					if (null == ctype)
					{
					    Connection.SetChoice(cinst, "ItemElementName", items[i]);
						pi.SetValue(cinst, value, null);
						return;
					}
				}

				object tmp		= pi.GetValue(cinst, null);
				if (tmp == null)
				{
					// Missing intermediates are created with their parameterless constructor and
					// attached, so later writes along the same path reuse the same object.
					tmp			= ctype.GetConstructor(new Type[0]).Invoke(new object[0]);
					pi.SetValue(cinst, tmp, null);
				}

				cinst			= tmp;
			}

			PropertyInfo pinfo	= ctype.GetProperty(items[n-1]);
			if (null == pinfo)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));

			// Optional value-type properties of serializer types are paired with an "XSpecified"
			// flag; setting it to value != null makes the serializer emit or omit the element.
			PropertyInfo pSpecInfo	= ctype.GetProperty(pinfo.Name + "Specified");
			if (null != pSpecInfo)
				pSpecInfo.SetValue(cinst, value != null, null);

			// With a Specified flag present, null only clears the flag and leaves the property as
			// it was; without one, the property itself is set to null.
			if (value == null)
			{// this is a nullable property
				if (null == pSpecInfo)
					pinfo.SetValue(cinst, null, null);
				return;
			}

			// Strings, dates and enums are converted to the property's type by _GetTypedValue
			// before assignment.
			pinfo.SetValue(cinst, _GetTypedValue(pinfo.PropertyType, value), null);
		}

		public object GetFieldValue(object instance, string field)
		{
			object cinst	= instance;
			if (instance == null)
				throw new ArgumentNullException("instance");
			if (string.IsNullOrEmpty(field))
				throw new ArgumentNullException("field");

			PropertyInfo pinfo	= null;
			Type ctype			= instance.GetType();

			string[] items		= field.Split(new string[] { "." }, StringSplitOptions.None);

			int n				= items.Length;
			// Unlike SetFieldValue, every segment is read here and nothing is created; any missing
			// step makes the result null rather than an exception.
			for (int i = 0;i < n;i++)
			{
				pinfo	= ctype.GetProperty(items[i]);
				if (null == pinfo)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));

				ctype	= pinfo.PropertyType;
				if (pinfo.Name.Equals("Item"))
				{
					i++;
					// For a simple choice element, ctype becomes string only when ItemElementName
					// matches the requested name; otherwise ctype stays null and the check below
					// returns null because Item holds a different element.
					ctype	= Connection.GetQbType(items[i]);
					if (null == ctype)
					{
						string itemElementName	= Utils.GetProperty(cinst, "ItemElementName").ToString();
						if (items[i] == itemElementName)
							ctype				= typeof(string);
					}
				}

				object tmp						= pinfo.GetValue(cinst, null);
				// The runtime type must equal ctype exactly, so a value of any other type along
				// the path also yields null.
				if ((null == tmp) || (tmp.GetType() != ctype))
					return null;

				cinst							= tmp;
			}

			return cinst;
		}

		public object[] GetData(object queryObj, string[] fields, ref string iterator, int batchSize)
		{
			ArrayList result			= new ArrayList();
			// Once the sentinel is set, later calls return an empty array, which ends the caller's
			// read loop.
			if (iterator == "_NOT_SUPPORTED_")
				return result.ToArray();

			// Composite data arrives in one piece, so the sentinel is set immediately and the next
			// call returns nothing.
			if (IsComposite)
			{
				iterator				= "_NOT_SUPPORTED_";
				return _GetCompositeData(queryObj);
			}

			Type queryType				= GetQueryType(Name);
			XmlSerializer serializer	= new XmlSerializer(queryType);
			// queryObj may carry an XML-serialized query request; when it is empty, a default
			// query with empty filter arrays is used.
			string xmlData				= Convert.ToString(queryObj);
			object query				= string.IsNullOrEmpty(xmlData) ?
											CreateQueryObject(queryType) :
											serializer.Deserialize(new StringReader(xmlData));

			// A zero batch returns nothing, but only after the query XML has been deserialized, so
			// malformed XML still throws here.
			if (batchSize == 0)
				return result.ToArray();

			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The iterator and the field restriction both mutate the query object before it is
			// placed in the request envelope.
			_SetupIterator(query, ref iterator, batchSize);
			if ((null != fields) && (fields.Length > 0))
				_SetupFields(query, fields);

			QBXML qbx					= Connection.GetQbXmlRequest();
			// The first element of the envelope's Items is the message set; its contents are
			// replaced by this single query.
			QBXMLMsgsRq qRq				= (QBXMLMsgsRq)((object[])qbx.Items)[0];
			qRq.Items					= new object[] { query };

			IService srv				= (IService)m_connection.GetService();
			QBXMLMsgsRs rs				= (QBXMLMsgsRs)srv.Execute(qbx);

			object response				= ((object[])rs.Items)[0];
			// Only the "Error" severity throws, with the code and message; warnings pass through
			// with their data.
			string status				= (string)Utils.GetProperty(response, "statusSeverity");
			if (status == "Error")
				throw new Exception(
					string.Format(
						"[{0}] {1}",
						Utils.GetProperty(response, "statusCode"),
						Utils.GetProperty(response, "statusMessage")));

			string opObjName			= Connection.GetOperationObjectName(Name, 0);
			// Every report name reads the same generic report result property.
			if (Name.Contains("Report"))
				opObjName				= Connection.GetOperationObjectName("Report", 0);
			object opObjResult			= Utils.GetProperty(response, opObjName);
			int excluded				= 0;
			if (opObjResult != null)
			{
				Array arr				= opObjResult as Array;
				if (arr != null)
				{
					if (arr.Length > 0)
					{
						// excluded counts the records dropped as duplicates, so the end-of-data
						// test uses the count the server sent: with batch 100 and 3 duplicates
						// dropped, 97 + 3 is not below 100, so paging continues.
						excluded		= arr.Length;
						arr				= _QboeExcludeDuplicateRecords(arr, iterator);
						excluded		-= arr.Length;
						Utils.SetProperty(response, opObjName, arr);
						result.AddRange(arr);
					}
				}
				else
					result.Add(opObjResult);
			}

			// A batch shorter than requested means the data is exhausted.
			if (result.Count + excluded < batchSize)
				iterator				= "_NOT_SUPPORTED_";
			else
				_SetupNextIterator(response, ref iterator);

			return result.ToArray();
		}

		public IStatus[] Create(object[] list)
		{
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (list == null)
				throw new ArgumentNullException("list");

			// Each object is wrapped in a fresh request of the parent class's add type, all of
			// them go in one envelope, and one status is built per response item.
			Type rqType					= _GetOperationRqType(Connection.OperationTypes.Create);
			if (rqType == null)
				throw new Exception(string.Format("'{0}' object doesn't support create.", Name));

			ConstructorInfo ctor		= rqType.GetConstructor(new Type[0]);
			PropertyInfo pinfo			= rqType.GetProperty(Connection.GetOperationObjectName(Name, 1));
			if (null == pinfo)
				throw new Exception("Create object property not found.");

			ArrayList createList		= new ArrayList();
			foreach (object obj in list)
			{
				object rqObj			= ctor.Invoke(new object[0]);
				pinfo.SetValue(rqObj, obj, null);
				createList.Add(rqObj);
			}

			QBXML qbx					= Connection.GetQbXmlRequest();
			QBXMLMsgsRq rq				= (QBXMLMsgsRq)((object[])qbx.Items)[0];
			rq.Items					= createList.ToArray();

			IService srv				= (IService)m_connection.GetService();
			QBXMLMsgsRs rs				= (QBXMLMsgsRs)srv.Execute(qbx);
			return _SetupResultList((object[])rs.Items);
		}

		public IStatus[] Update(object[] list)
		{
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (list == null)
				throw new ArgumentNullException("list");

			// Mirrors Create but uses the modify request type and the operation-2 object property.
			Type rqType					= _GetOperationRqType(Connection.OperationTypes.Update);
			if (rqType == null)
				throw new Exception(string.Format("'{0}' object doesn't support update.", Name));

			ConstructorInfo ctor		= rqType.GetConstructor(new Type[0]);
			PropertyInfo pinfo			= rqType.GetProperty(Connection.GetOperationObjectName(Name, 2));
			if (null == pinfo)
				throw new Exception("Update object property not found.");

			ArrayList updList			= new ArrayList();
			foreach (object obj in list)
			{
				object rqObj			= ctor.Invoke(new object[0]);
				pinfo.SetValue(rqObj, obj, null);
				updList.Add(rqObj);
			}

			QBXML qbx					= Connection.GetQbXmlRequest();
			QBXMLMsgsRq rq				= (QBXMLMsgsRq)((object[])qbx.Items)[0];
			rq.Items					= updList.ToArray();

			IService srv				= (IService)m_connection.GetService();
			QBXMLMsgsRs rs				= (QBXMLMsgsRs)srv.Execute(qbx);
			return _SetupResultList((object[])rs.Items);
		}

		public void UpdateComposite(object instance, string key, object[] list)
		{
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			if (!IsComposite)
				throw new Exception(Res.Connections.NotCompositeObject);

			Connection.OperationTypes opType	= Connection.OperationTypes.Void;
			Type type							= instance.GetType();
			// The operation is inferred from the instance's type-name suffix, so only add or
			// modify objects are accepted.
			if (type.Name.EndsWith(Connection.Consts.OperationObjectSuffix[(int)Connection.OperationTypes.Create]))
				opType							= Connection.OperationTypes.Create;
			else if (type.Name.EndsWith(Connection.Consts.OperationObjectSuffix[(int)Connection.OperationTypes.Update]))
				opType							= Connection.OperationTypes.Update;
			else
				throw new Exception("Unhandled object instance.");

			string[] nameList					= Name.Split(new string[] { "." }, StringSplitOptions.None);
			// Key 0 identifies the parent record and is not used here; keys from index 1 select
			// each intermediate child.
			string[] keyList					= key.Split(new string[] { ";" }, StringSplitOptions.None);
			string opSuff						= Connection.GetOperationObjectName(string.Empty, (uint)opType);

			string curName						= string.Empty;
			int n								= 1;// 0 is object name, 1 is the collection
			for (int i=1;i<nameList.Length;i++)
			{
				curName					= nameList[i];

				// For an "Items" segment, the property read is "Items" and the following
				// element-name segment is skipped; any other segment gets the operation suffix
				// appended.
				if (curName.Equals("Items"))
					i++;
				else
					curName				+= opSuff;

				// The last segment is the collection that is replaced, so the key lookup runs only
				// for intermediate levels; "Invoice.InvoiceLine" breaks at once and needs no child
				// key.
				if (i == nameList.Length-1)
					break;

				object[] parentList		= (object[])Utils.GetProperty(instance, curName);
				if (parentList == null)
					throw new Exception(Res.Connections.CompositeParentNotInit);
				if (n == keyList.Length)
					throw new Exception(Res.Connections.IncompleteCompositeId);

				instance				= _FindInstance(parentList, keyList[n]);
				n++;
			}

			Utils.SetProperty(instance, curName, _MakeTypedList(list));
		}

		public IStatus[] Delete(string[] list)
		{
			ArrayList result			= new ArrayList();
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (list == null)
				throw new ArgumentNullException("list");

			QBXML qbx					= Connection.GetQbXmlRequest();
			QBXMLMsgsRq rq				= (QBXMLMsgsRq)((object[])qbx.Items)[0];

			ArrayList itemsList			= new ArrayList();
			// The delete form depends on whether Name is a member of ListDelType (deleted by
			// ListID) or TxnDelType (deleted by TxnID); any other name throws.
			if (Enum.IsDefined(typeof(ListDelType), Name))
			{
				ListDelType delType		= (ListDelType)Enum.Parse(typeof(ListDelType), Name);
				foreach (string id in list)
				{
					ListDelRqType item	= new ListDelRqType();
					item.ListDelType	= delType;
					item.ListID			= id;
					itemsList.Add(item);
				}
				rq.Items				= itemsList.ToArray();

				IService srv			= (IService)m_connection.GetService();
				QBXMLMsgsRs rs			= (QBXMLMsgsRs)srv.Execute(qbx);

				// One status is built per response element, taking its ID from the response rather
				// than from the input list.
				foreach (ListDelRsType rsType in (object[])rs.Items)
				{
					Status status		= new Status();
					status.ID			= rsType.ListID;
					status.Code			= Convert.ToInt32(rsType.statusCode);
					status.Severity		= rsType.statusSeverity;
					status.Message		= rsType.statusMessage;
					result.Add(status);
				}
			}
			else if (Enum.IsDefined(typeof(TxnDelType), Name))
			{
				TxnDelType delType		= (TxnDelType)Enum.Parse(typeof(TxnDelType), Name);
				foreach (string id in list)
				{
					TxnDelRqType item	= new TxnDelRqType();
					item.TxnDelType		= delType;
					item.TxnID			= id;
					itemsList.Add(item);
				}
				rq.Items				= itemsList.ToArray();

				IService srv			= (IService)m_connection.GetService();
				QBXMLMsgsRs rs			= (QBXMLMsgsRs)srv.Execute(qbx);

				foreach (TxnDelRsType rsType in (object[])rs.Items)
				{
					Status status		= new Status();
					status.ID			= rsType.TxnID;
					status.Code			= Convert.ToInt32(rsType.statusCode);
					status.Severity		= rsType.statusSeverity;
					status.Message		= rsType.statusMessage;
					result.Add(status);
				}
			}
			else
				throw new Exception(string.Format("'{0}' object doesn't support delete.", Name));

			return (IStatus[])result.ToArray(typeof(IStatus));
		}

		public IStatus[] Void(string[] list)
		{
			ArrayList result			= new ArrayList();
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			if (IsComposite)
				throw new Exception(Res.Connections.CompositeObject);

			if (list == null)
				throw new ArgumentNullException("list");

			// Enum.Parse throws ArgumentException when Name is not a TxnVoidType member, before
			// any request is built.
			TxnVoidType voidType		= (TxnVoidType)Enum.Parse(typeof(TxnVoidType), Name);
			ArrayList itemsList			= new ArrayList();
			foreach (string id in list)
			{
				TxnVoidRqType item	= new TxnVoidRqType();
				item.TxnVoidType	= voidType;
				item.TxnID			= id;
				itemsList.Add(item);
			}

			QBXML qbx					= Connection.GetQbXmlRequest();
			QBXMLMsgsRq rq				= (QBXMLMsgsRq)((object[])qbx.Items)[0];
			rq.Items					= itemsList.ToArray();

			IService srv				= (IService)m_connection.GetService();
			QBXMLMsgsRs rs				= (QBXMLMsgsRs)srv.Execute(qbx);

			foreach (TxnVoidRsType rsType in (object[])rs.Items)
			{
				Status status			= new Status();
				status.ID				= rsType.TxnID;
				status.Code				= Convert.ToInt32(rsType.statusCode);
				status.Severity			= rsType.statusSeverity;
				status.Message			= rsType.statusMessage;
				result.Add(status);
			}

			return (IStatus[])result.ToArray(typeof(IStatus));
		}
		#endregion

		/// <summary>
		/// Recursively emits dotted field names, with root holding the prefix so far including its
		/// trailing dot.
		/// </summary>
		void		_GetFields(object obj, string root, ArrayList result)
		{
			if (obj == null)
			{
				Field f		= new Field(root + "Value");
				result.Add(f);
				return;
			}

			Type ctype		= obj.GetType();
			// An unsupported type adds nothing, and a "Type.Property" pair can be excluded on its
			// own below.
			if (!m_connection.IsTypeSupported(ctype.Name))
				return;

			PropertyInfo[] pis	= ctype.GetProperties();
			foreach (PropertyInfo pi in pis)
			{
				Type ptype	= pi.PropertyType;
				// Arrays (collections and choice lists) and Specified flags never become fields.
				if (	(ptype.IsArray)
						||
						(pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase))
					)
					continue;

				string name	= ctype.Name + "." + pi.Name;
				if (!m_connection.IsTypeSupported(name))
					continue;

				// A choice property expands to one field per XmlElement alternative:
				// "Item.<ElementName>" for simple ones and a recursion under "Item.<TypeName>."
				// for complex ones, matching how SetFieldValue reads the segment after Item as a
				// type name.
				if (pi.Name.Equals("Item"))
				{
					XmlElementAttribute[] attrs = (XmlElementAttribute[])pi.GetCustomAttributes(typeof(XmlElementAttribute), true);
					foreach (XmlElementAttribute attr in attrs)
					{
						if (!m_connection.IsTypeSupported(attr.Type.Name))
							continue;

						if (!IsComplexType(attr.Type))
						{
							string fieldName	= root + pi.Name + "." + attr.ElementName;
							Field f		= new Field(fieldName);
							result.Add(f);
						}
						else
						{
							object itemObj							= attr.Type.GetConstructor(new Type[0]).Invoke(new object[0]);
							_GetFields(itemObj, root + pi.Name + "." + attr.Type.Name + ".", result);
						}
					}
				}
				else if (!IsComplexType(ptype))
				{
					Field f		= new Field(root + pi.Name);
					result.Add(f);
				}
				else
				{
					// Complex properties are explored by constructing an instance and recursing
					// with the property name added to the prefix.
					object subObj	= ptype.GetConstructor(new Type[0]).Invoke(new object[0]);
					_GetFields(subObj, root + pi.Name + ".", result);
				}
			}
		}

		internal static bool	IsComplexType(Type type)
		{
			// Only string, enums and object count as simple; every other type is treated as
			// complex.
			return
				(type != typeof(string)) &&
				(!type.IsSubclassOf(typeof(Enum)))	&&
				(type != typeof(object))
				;
		}

		internal static Type	GetQueryType(string obj)
		{
			// For example, "Invoice" resolves the type "InvoiceQueryRqType".
			return Connection.GetQbType(string.Format("{0}QueryRqType", obj));
		}

		internal static object	CreateQueryObject(Type type)
		{
			// The choice list and Items are set to empty arrays so the query carries no filters
			// and later code can read both without null checks.
			object obj				= type.GetConstructor(new Type[0]).Invoke(new object[0]);

			PropertyInfo pItems		= type.GetProperty("Items");
			if (null != pItems)
			{
				Connection.SetItemsChoice(obj, new string[0]);
				Utils.SetProperty(obj, "Items", new object[0]);
			}

			return obj;
		}

		void	_SetupIterator(object query, ref string iteratorRef, int batchSize)
		{
			Type qType				= query.GetType();
			PropertyInfo items		= qType.GetProperty("Items");
			if (null == items)
			{// no iterator support
				iteratorRef			= "_NOT_SUPPORTED_";
				return;
			}

			ArrayList filtersAvail	= new ArrayList();
			// Available filters are the element names on Items; without MaxReturned no batch limit
			// can be set, so paging is off.
			XmlElementAttribute[] attrs	= (XmlElementAttribute[])items.GetCustomAttributes(typeof(XmlElementAttribute), true);
			foreach (XmlElementAttribute attr in attrs)
				filtersAvail.Add(attr.ElementName);

			if (!filtersAvail.Contains("MaxReturned"))
			{
				iteratorRef			= "_NOT_SUPPORTED_";
				return;
			}

			ArrayList filters		= new ArrayList();
			// Existing filter names (ItemsElementName) and their values (Items) are gathered into
			// two lists that stay aligned by index.
			Array choiceList		= (Array)Utils.GetProperty(query, "ItemsElementName");
			if (null != choiceList)
			{
				foreach (object o in choiceList)
					filters.Add(o.ToString());
			}

			ArrayList	items2consts	= new ArrayList();
			object[] vals			= (object[])items.GetValue(query, null);
			if (null != vals)
				items2consts.AddRange(vals);

			// A TxnID or RefNumber filter yields at most one record, so no paging is set up.
			if (_IsSingleResultFilter(filters))
			{
				iteratorRef			= "_NOT_SUPPORTED_";
				return;
			}

			// MaxReturned is inserted at index 0 of both lists so its name and value stay paired.
			filters.Insert(0, "MaxReturned");
			items2consts.Insert(0, batchSize.ToString());

			PropertyInfo iterator	= qType.GetProperty("iterator");
			if ((null == iterator) || (m_connection.ApplicationType == Connection.ApplElement.QBPOS))
			{// qboe iterator ignores date range and / or last key when iterator is available
				// therefore we need to use filters
				// this is not adapted for QBPOS either

				// will not really work for more than 99999 transactions with same date, but QBPOS has no iterators anyway
				if (filters.Contains("ModifiedDateRangeFilter"))
					iteratorRef		= "_NOT_SUPPORTED_";
				else if (string.IsNullOrEmpty(iteratorRef))
					iteratorRef		= _NewIterator(query, filtersAvail);
				else
				{// iterator must contain range + last txn id
					// On later calls a range filter of the stored type is rebuilt from the last
					// boundary: ToTxnDate is written through the filter's own choice list, and
					// FromName as a plain property.
					Iterator iter	= (Iterator)m_iterators[iteratorRef];
					Type dateRng	= Connection.GetQbType(iter.Filter);
					object dateFlt	= dateRng.GetConstructor(new Type[0]).Invoke(new object[0]);
					if (iter.Property == "ToTxnDate")
					{
						Connection.SetItemsChoice(dateFlt, iter.Property);
						Utils.SetProperty(dateFlt, "Items", new object[] { iter.Value });
					}
					else
						Utils.SetProperty(dateFlt, iter.Property, iter.Value);
					filters.Add(iter.Filter);
					items2consts.Add(dateFlt);
				}
			}
			else
			{
				// With the server iterator, the first call sends Start and later calls send
				// Continue with the stored iteratorID.
				string item			= string.IsNullOrEmpty(iteratorRef) ? "Start" : "Continue";
				iterator.SetValue(query, Enum.Parse(iterator.PropertyType, item), null);
				Utils.SetProperty(query, "iteratorSpecified", true);
				if (!string.IsNullOrEmpty(iteratorRef))
					Utils.SetProperty(query, "iteratorID", iteratorRef);
			}

			// The choice names and values are written back together, the values converted to the
			// Items element type.
			Connection.SetItemsChoice(query, filters.ToArray());
			Type itemsType			= items.PropertyType.GetElementType();
			items.SetValue(query, items2consts.ToArray(itemsType), null);
		}

		string		_NewIterator(object query, ArrayList filters)
		{
			// Preference order is TxnDateRangeFilter, then TransactionDateRangeFilter (both paged
			// by ToTxnDate), then NameRangeFilter (paged by FromName); Value starts empty, so the
			// first page carries no range filter.
			string filterName		= "TxnDateRangeFilter";
			string propName			= "ToTxnDate";

			int index				= filters.IndexOf(filterName);
			if (index == -1)
			{
				filterName			= "TransactionDateRangeFilter";
				index				= filters.IndexOf(filterName);
			}
			if (index == -1)
			{
				filterName			= "NameRangeFilter";
				propName			= "FromName";
				index				= filters.IndexOf(filterName);
			}
			if (index == -1)
				throw new Exception("Unable to find iterator filter.");

			string iterRef			= Guid.NewGuid().ToString();
			Iterator iter			= new Iterator();
			iter.Filter				= filterName;
			iter.Property			= propName;

			m_iterators[iterRef]	= iter;

			return iterRef;
		}

		void	_SetupNextIterator(object queryRs, ref string iteratorRef)
		{
			if (iteratorRef == "_NOT_SUPPORTED_")
				return;

			PropertyInfo iter		= queryRs.GetType().GetProperty("iteratorID");
			if ((null != iter) && (m_connection.ApplicationType != Connection.ApplElement.QBPOS))
			{
				// An unreadable iteratorRemainingCount counts as 0, which ends paging instead of
				// failing the batch.
				int remCount		= 0;
				try
				{
					remCount		= Convert.ToInt32(Utils.GetProperty(queryRs, "iteratorRemainingCount"));
				}
				catch
				{
				}
				if (remCount > 0)
					iteratorRef		= iter.GetValue(queryRs, null).ToString();
				else
					iteratorRef		= "_NOT_SUPPORTED_";
			}
			else
			{
				Iterator iter1		= (Iterator)m_iterators[iteratorRef];

				// An empty page leaves the iterator unchanged.
				object[] resVal		= (object[])Utils.GetProperty(queryRs, Connection.GetOperationObjectName(Name, 0));
				if ((null == resVal) || (resVal.Length == 0))
					return;// some reports can have UDef filters which break MaxReturned

				string val			= string.Empty;
				switch (iter1.Property)
				{
				case "ToTxnDate":
					{
						// The boundary date repeats in the next query's filter, so records from
						// that date can return; caching this page's TxnIDs lets
						// _QboeExcludeDuplicateRecords drop them.
						foreach (object obj in resVal)
						{
							string id			= (string)Utils.GetProperty(obj, "TxnID");
							iter1.IdCache[id]	= null;
						}

						val					= Convert.ToDateTime(Utils.GetProperty(resVal[resVal.Length-1], "TxnDate")).ToString("yyyy-MM-dd");
					}
					break;
				case "FromName":
					{
						// The next start is the last name with its final character raised by one
						// ("Smith" becomes "Smiti"); if that does not move past the current value,
						// paging would loop, so it throws.
						val					= _GetNameProperty(resVal[resVal.Length-1]);
						val					= _GetNextLexi(val, 1);
						if (val.CompareTo(iter1.Value) <= 0)
							throw new Exception(string.Format("Next '{0}' iterator is not consequential. Infinite loop detected.", val));
					}
					break;
				default:
					throw new Exception("Unhandled iterator parameter.");
				}
				iter1.Value				= val;
			}
		}

		object[]	_GetCompositeData(object key)
		{
			object[] records			= null;

			string[] nameList, keyList;
			// Resolves the parent record and the rewritten segment names, then walks segment by
			// segment, picking one child per intermediate level with keys from index 1.
			object obj					= _GetObjectInstance(key, out nameList, out keyList);

			int k						= 1;
			for (int i=1;i<nameList.Length;i++)
			{
				string name				= nameList[i];
				try
				{
					records				= (object[])Utils.GetProperty(obj, name);
				}
				catch
				{
					continue;	// maybe its a top level object
				}
				if (null == records)
					break;

				// An "Items" array is narrowed to the elements whose exact type is named by the
				// next segment.
				if (name.Equals("Items"))
				{
					i++;
					records				= _GetItemsOfType(records, nameList[i]);
				}

				if (i == nameList.Length-1)
					break;
				if (k >= keyList.Length)
					throw new Exception(Res.Connections.IncompleteCompositeId);

				obj						= _FindInstance(records, keyList[k]);
				k++;
			}

			return records;
		}

		void	_SetupFields(object query, string[] fields)
		{
			if (query.GetType().Name.Contains("Report"))
				return;

			// there are two reasons why we cannot use this for QBOE
			// first is, composite fields have to be fully qualified and
			// we don't know the types of other components
			// second is, even if we did, it throws exception:
			// XML Profile Error, ErrorRecord: Passed QBResult id (Id: 0:0, p_Type: Service) differs from expected at next step(Id: 0:0, p_Type: Query) at src\OSRNetObj2\QBResult.cpp(1198)
			if (m_connection.ApplicationType != Connection.ApplElement.QBPOS)
				return;

			// be careful with // becuase it will include all //Sales.LineItems.*
			Hashtable unique	= new Hashtable();
			// Dotted names collapse to their first segment and are deduplicated, so "A.B" and
			// "A.C" request "A" once; names without a dot are added as given.
			ArrayList list		= new ArrayList();
			foreach (string field1 in fields)
			{
				string field	= field1;
				int n = field.IndexOf(".");
				if (n > 0)
				{
					field		= field.Substring(0, n);
					if (unique.Contains(field))
						continue;
					unique[field]
								= null;
				}

				list.Add(field);
			}

			Utils.SetProperty(query, "IncludeRetElement", list.ToArray(typeof(string)));
		}

		IStatus[] _SetupResultList(object[] items)
		{
			ArrayList result			= new ArrayList();

			string[] nameList			= Name.Split(new string[] { "." }, StringSplitOptions.None);

			PropertyInfo resItem		= null;
			PropertyInfo keyItem		= null;
			PropertyInfo editSeqItem	= null;

			foreach (object obj in items)
			{
				Status status			= new Status();
				status.Code				= Convert.ToInt32(Utils.GetProperty(obj, "statusCode"));
				status.Severity			= (string)Utils.GetProperty(obj, "statusSeverity");
				status.Message			= (string)Utils.GetProperty(obj, "statusMessage");

				// The result and key properties are resolved from the first item and reused for
				// the rest, so all responses must share one type.
				if (null == resItem)
					resItem				= obj.GetType().GetProperty(Connection.GetOperationObjectName(nameList[0], 0));
				if (null == resItem)
					throw new Exception("Unable to determine object result.");

				object val				= resItem.GetValue(obj, null);
				if (val != null)
				{
					if (null == keyItem)
					{
						Type type		= val.GetType();
						keyItem			= _GetKeyProperty(type);
						editSeqItem		= type.GetProperty("EditSequence");
					}
					// EditSequence is copied only when the result type has one.
					status.ID			= keyItem.GetValue(val, null).ToString();
					if (null != editSeqItem)
						status.EditSequence	= editSeqItem.GetValue(val, null).ToString();
				}

				result.Add(status);
			}

			return (IStatus[])result.ToArray(typeof(IStatus));
		}

		PropertyInfo _GetKeyProperty(Type type)
		{
			// The identifier is taken in the order ListID, then TxnID, then TxnLineID.
			PropertyInfo res		= type.GetProperty("ListID");
			if (null == res)
			{
				res					= type.GetProperty("TxnID");
				if (null == res)
					res				= type.GetProperty("TxnLineID");
			}
			if (null == res)
				throw new Exception("Unable to determine object identifier.");

			return res;
		}

		Type	_GetOperationRqType(Connection.OperationTypes operation)
		{
			string[] arr			= Name.Split(new string[] { "." }, StringSplitOptions.None);
			// Only the first name segment counts: "Invoice.InvoiceLine" with Update looks up
			// "Invoice" + OperationSuffix[Update] + "Type".
			return Connection.GetQbType(arr[0] + Connection.Consts.OperationSuffix[(int)operation] + "Type");
		}

		object _FindInstance(object[] list, string key)
		{
			object res				= null;

			// Keys are trimmed and compared exactly against the key property, which is taken from
			// the first element, so the list must be non-empty; null means no match.
			key						= key.Trim();
			PropertyInfo kp			= _GetKeyProperty(list[0].GetType());
			foreach (object obj in list)
			{
				string objval		= (string)kp.GetValue(obj, null);
				if (objval.Equals(key))
				{
					res				= obj;
					break;
				}
			}

			return res;
		}

		// resolves all sub-objects on path of composite object
		object	_GetObjectInstance(object key, out string[] nameList, out string[] keyList)
		{
			nameList		= Name.Split(new string[] { "." }, StringSplitOptions.None);
			string className	= nameList[0];
			string opSuffix		= Connection.GetOperationObjectName(string.Empty, 0);

			int n				= nameList.Length;
			// Each segment that has an operation-0 type is renamed to that type name, and "Items"
			// is left alone; callers then use these names as property names.
			for (int i=0;i<n;i++)
			{
				string name		= nameList[i];
				if (name.Equals("Items"))
					continue;

				Type type		= Connection.GetQbType(name + opSuffix);
				if (null != type)
					name		= name + opSuffix;

				nameList[i]		= name;
			}

			// A non-string key is taken to be an already-fetched parent record, so no query is
			// sent and no keys are available.
			if (!(key is string))
			{
				keyList			= new string[0];
				return key;
			}

			keyList				= key.ToString().Split(new string[] { ";" }, StringSplitOptions.None);

			// The parent is queried by TxnID using the first key, with the returned elements
			// restricted to the child collection being read.
			object query		= CreateQueryObject(GetQueryType(className));
			Connection.SetItemsChoice(query, "TxnID");
			Utils.SetProperty(query, "Items", new object[] { keyList[0].Trim() });

			string subName		= nameList[1];
			if (subName.Equals("Items"))
				subName			= nameList[2];
			_SetupFields(query, new string[] { subName });

			QBXML qbx			= Connection.GetQbXmlRequest();
			QBXMLMsgsRq rq		= (QBXMLMsgsRq)((object[])qbx.Items)[0];
			rq.Items			= new object[] { query };

			IService srv		= (IService)m_connection.GetService();
			QBXMLMsgsRs rs		= (QBXMLMsgsRs)srv.Execute(qbx);
			object rsp			= ((object[])rs.Items)[0];

			object[] qList		= (object[])Utils.GetProperty(rsp, nameList[0]);
			if (qList.Length == 0)
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, keyList[0]));

			return qList[0];
		}

		bool	_IsSingleResultFilter(ArrayList filters)
		{
			bool res		= false;
			foreach (object filter in filters)
			{
				string name	= filter.ToString();
				// TxnID and RefNumber each identify a single record.
				if ( (name.Equals("TxnID")) || (name.Equals("RefNumber")) )
{
					res		= true;
break;
}
			}

			return res;
		}

		object[]	_GetItemsOfType(object[] list, string typeStr)
		{
			ArrayList result	= new ArrayList();

			Type type			= Connection.GetQbType(typeStr);
			foreach (object item in list)
				if (item.GetType() == type)
					result.Add(item);

			return result.ToArray();
		}

		string	_GetNextLexi(string current, int delta)
		{
			char[] l			= current.ToCharArray();
			int n				= l.Length-1;
			// Only the last character moves: "abc" with delta 1 gives "abd".
			l[n]				= (char)(l[n] + delta);

			return new string(l);
		}

		Array	_QboeExcludeDuplicateRecords(Array records, string iteratorRef)
		{
			// Only the QBPOS emulated ToTxnDate iterator after its first page can repeat records;
			// every other case returns the input unchanged.
			if ((m_connection.ApplicationType != Connection.ApplElement.QBPOS) ||
				(iteratorRef == "_NOT_SUPPORTED_")
				)
				return records;

			Iterator iter				= (Iterator)m_iterators[iteratorRef];
			if ( (iter.Property != "ToTxnDate") ||
				 (string.IsNullOrEmpty(iter.Value))
				)
				return records;

			ArrayList result			= new ArrayList();
			Type recType				= records.GetValue(0).GetType();

			for (int i = 0;i<records.Length;i++)
			{
				object rec				= records.GetValue(i);
				string id				= (string)Utils.GetProperty(rec, "TxnID");
				if (!iter.IdCache.Contains(id))
					result.Add(rec);
			}
			// The cache is cleared after use, so only the previous page's IDs are checked, and
			// _SetupNextIterator then refills it from the current page.
			iter.IdCache.Clear();

			// The array is typed as the first record's type so it can be stored back into the
			// response property.
			return result.ToArray(recType);
		}

		string	_GetNameProperty(object input)
		{
			string res					= string.Empty;

			// SalesRep records carry their name in SalesRepEntityRef.FullName; every other object
			// uses Name.
			if (Name == "SalesRep")
			{
				object o				= Utils.GetProperty(input, "SalesRepEntityRef");
				res						= (string) Utils.GetProperty(o, "FullName");
			}
			else
				res						= (string)Utils.GetProperty(input, "Name");

			return res;
		}

		object	_GetTypedValue(Type type, object value)
		{
			object res	= value;

			if ((type == typeof(string)) || (type == typeof(object)))
			{
				if (res is DateTime)
				{
					DateTime dt	= (DateTime)res;
					// A time of exactly midnight is sent as a date alone, and any other time as a
					// full timestamp with its offset.
					res	= dt.ToString((dt.Hour==0)&&(dt.Minute==0)&&(dt.Second==0) ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:sszzz");
				}
				else
				{
					res	= res.ToString();
					// Outside QBPOS, diacritics are stripped from every string value.
					if (m_connection.ApplicationType != Connection.ApplElement.QBPOS)
						res	= Utils.RemoveDiacritics((string)res);
				}
			}
			else if (type.IsSubclassOf(typeof(Enum)))
				res	= Enum.Parse(type, res.ToString());

			// Types that are neither string, object nor enum get the value unchanged.
			return res;
		}

		Type	_GetType(uint operation)
		{
			string opObjName	= Name;
			if (IsComposite)
				opObjName		= Name.Substring(Name.LastIndexOf(".")+1);

			Type type			= Connection.GetQbType(Connection.GetOperationObjectName(opObjName, operation));
			// Report names always use the generic report type; the fallbacks are the bare name,
			// then Type.GetType.
			if (opObjName.Contains("Report"))
				type		= Connection.GetQbType(Connection.GetOperationObjectName("Report", operation));
			if (null == type)
				type			= Connection.GetQbType(opObjName);
			if (null == type)
				type			= Type.GetType(opObjName);

			return type;
		}

		object[]	_MakeTypedList(object[] list)
		{
			Type itemType		= _GetType(0);// constructor has zero-args

			if (null == itemType)
				throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));

			ConstructorInfo ctor	= itemType.GetConstructor(new Type[0]);
			// Types with a parameterless constructor are objects and pass through unchanged;
			// others, such as string, have each value converted.
			if (null != ctor)
				return list;

			ArrayList typed		= new ArrayList();
			foreach (object obj in list)
				typed.Add(_GetTypedValue(itemType, obj));

			return typed.ToArray();
		}

		/// <summary>
		/// Filter-based iterator state: the range filter's type name, the property that carries the
		/// boundary, the last boundary value, and the TxnIDs of the previous page.
		/// </summary>
		internal class Iterator
		{
			public string	Filter		= null;
			public string	Property	= null;
			public string	Value		= string.Empty;
			public Hashtable IdCache	= new Hashtable();
		}
	}
}

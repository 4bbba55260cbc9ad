/*
 * Exposes QuickBooks Online entity types through the generic IObject interface using reflection.
 * GetFields builds a blank instance and flattens its public properties into dotted field paths,
 * which GetFieldValue and SetFieldValue later walk on real instances. GetData pages through REST
 * query results with a string iterator. Create, Update, Delete and Void send batch requests and
 * turn each response item into a status. A name containing a dot is composite: it addresses an
 * array inside a parent entity, so it is read through GetData and written only through
 * UpdateComposite. Network operations need the connection passed to the constructor.
 */
using System;
using System.Text;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections;
using WelreRio.SqlServer.SSIS;
using WelreRio.Intuit.QuickBooks.Rest;
using System.Data;
using RestSharp;
using RestSharp.Serializers;

namespace WelreRio.Intuit.QuickBooks
{
  class QboObject: IObject
  {
    /// <summary>
    /// Custom field names are fetched once here and keyed as "CustomField.[X]" to X; _GetFields
    /// emits the same column format, so listed columns resolve later through m_columnToField.
    /// </summary>
    public QboObject(OnlineConnection connection, string name)
    {
      m_connection = connection;
      m_name = name;

      // GET CUSTOM FIELDS
      ArrayList customFields = m_connection.GetCustomFields();
      foreach(string customField in customFields)
      {
        string column = string.Format("CustomField.[{0}]", customField);
        // A repeated custom field name overwrites the earlier entry, so each column maps to
        // exactly one name.
        m_columnToField[column] = customField;
      }
    }

    #region IObject Members

    public string Name
    {
      get{ return m_name; }
    }

    public bool IsComposite
    {
      // Any dot makes the object composite; the segment after the last dot names the element type
      // and the first segment names the root entity.
      get { return m_name.Contains("."); }
    }
    
    // return fields for a give operation
    public IField[] GetFields(uint operation)
    {
      ArrayList list = new ArrayList();
      // Starts with an empty root, so top-level properties come out bare and nested ones as
      // "Parent.Child". If no type resolves, NewObject yields null and the only field is "Value".
      _GetFields(NewObject(operation), string.Empty, list);
      return (IField[])list.ToArray(typeof(IField));
    }
    
    /// <summary>
    /// Create new object
    /// </summary>
    public object NewObject(uint operation)
    {
      object obj = null;

      // Only a type with a public parameterless constructor can be built; otherwise the result
      // stays null.
      Type type = _GetType();
      if(type != null)
      {
        ConstructorInfo ci = type.GetConstructor(new Type[] {});
        if(ci != null)
        {
          obj = ci.Invoke(new object[] {});
        }
      }

      return obj;
    }

    
    /// <summary>
    /// Set field value
    /// </summary>
    /// <param name="instance">Modified object in which "field" to be modified</param>
    /// <param name="field">Field name to set</param>
    /// <param name="value">Value to set</param>
    public void SetFieldValue(object instance, string field, object value)
    {
      if(instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      if(string.IsNullOrEmpty(field))
      {
        throw new ArgumentNullException("field");
      }

      // Custom field columns are handled first because their bracketed form contains a dot that
      // the path split below would break apart.
      if(IsCustomField(field))
      {
        _SetCustomFieldValue(instance, field, value);
        return;
      }

      object result = instance;

      string[] parts = field.Split(new string[]{"."}, StringSplitOptions.None);
      int n = parts.Length;

      Type thisType = instance.GetType();
      PropertyInfo pi = null;

      // Walks every segment except the last, creating missing intermediate objects on the way, so
      // the final segment is set on a fully built parent.
      for(int i = 0; i < n - 1; i++)
      {
        pi = thisType.GetProperty(parts[i]);
        if(pi == null)
        {
          throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
        }

        thisType = _GetPropertyType(pi.PropertyType);

        // IF WE ARE DOING ITEMS
        if(pi.Name.Equals("Item"))
        {
          ++i;
          thisType = _GetItemType(pi, parts[i]);

          // SET CHOICE
          Connection.SetChoice(result, "ItemElementName", parts[i]);

          // For a simple choice type the converted value goes straight into Item and any later
          // segments are not used.
          if(!IsComplexType(thisType))
          {
            pi.SetValue(result, _GetTypedValue(thisType, value), null);
            return;
          }
        }

        object next = pi.GetValue(result, null);

        // An existing Item holding a different choice type is replaced; any other property is only
        // created when it is null.
        if(next == null || (pi.Name.Equals("Item") && next.GetType() != thisType))
        {
          // Needs a public parameterless constructor on the intermediate type; without one
          // GetConstructor returns null and the Invoke call throws.
          next = thisType.GetConstructor(new Type[]{}).Invoke(new object[]{});
          pi.SetValue(result, next, null);
        }

        result = next;
      }

      pi = thisType.GetProperty(parts[n - 1]);
      if(pi == null)
      {
        throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
      }

      // CHECK IF PROP SPECIFIED EXISTS
      PropertyInfo piSpecified = thisType.GetProperty(pi.Name + "Specified");
      if(piSpecified != null)
      {
        piSpecified.SetValue(result, value != null, null);
      }

      // With a Specified companion, null only clears the flag and leaves the old value in place;
      // without one, the property itself is set to null.
      if(value == null)
      {
        if(piSpecified == null)
        {
          pi.SetValue(result, null, null);
        }

        return;
      }

      // Nullable properties are unwrapped first, so for an int? property "42" is converted to the
      // int 42 before assignment.
      pi.SetValue(result, _GetTypedValue(_GetPropertyType(pi.PropertyType), value), null);
    }

    /// <summary>
    /// Get field value
    /// </summary>
    /// <param name="instance">Object to get value from</param>
    /// <param name="field">Field name to get</param>
    /// <returns>Return value</returns>
    public object GetFieldValue(object instance, string field)
    {
      object result = instance;

      if(instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      if(string.IsNullOrEmpty(field))
      {
        throw new ArgumentNullException("field");
      }

      if(IsCustomField(field))
      {
        // A null CustomField array on the instance yields null rather than an error.
        return _GetCustomFieldValue((CustomField[])Utils.GetProperty(instance, "CustomField"), field);
      }

      PropertyInfo pi = null;
      
      Type thisType = instance.GetType();

      string[] parts = field.Split(new string[]{"."}, StringSplitOptions.None);
      int n = parts.Length;

      // Unlike SetFieldValue, this walks every segment, including the last one, and returns the
      // value found there.
      for(int i = 0; i < n; i++)
      {
        pi = thisType.GetProperty(parts[i]);
        if(pi == null)
        {
          throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, field));
        }

        thisType = _GetPropertyType(pi.PropertyType);

        // IF WE ARE DOING ITEMS
        if(pi.Name.Equals("Item"))
        {
          ++i;

          try
          {
            // If the stored choice differs from the requested element name (compared
            // case-insensitively), null is returned because Item holds another element. Any
            // failure reading ItemElementName is swallowed and the walk continues.
            string choice = Utils.GetProperty(result, "ItemElementName").ToString();
            if(!choice.Equals(parts[i], StringComparison.OrdinalIgnoreCase))
            {
              return null;
            }
          }
          catch
          {
          }

          thisType = _GetItemType(pi, parts[i]);
        }

        object next = pi.GetValue(result, null);

        // Null is also returned when the runtime type differs from the declared type after
        // Nullable unwrapping; a boxed int? still reports int, so it matches.
        if(next == null || next.GetType() != thisType)
        {
          return null;
        }

        result = next;
      }

      return result;
    }

    /// <summary>
    /// Get batch of data
    /// </summary>
    /// <param name="query">Query to execute</param>
    /// <param name="fields">Keys to fetch</param>
    /// <param name="iterator">Iteration token. If null or empty, the first data batch is fetched and the token parameter 
    /// is updated to point to the next batch or to _NOT_SUPPORTED_ if there is no more data to be fetched.</param>
    /// <param name="batchSize">Batch size</param>
    public object[] GetData(object query, string[] fields, ref string iterator, int batchSize)
    {
      object[] list = null; 

      // "_NOT_SUPPORTED_" is the end-of-data sentinel; once it is set, every later call returns
      // null.
      if(iterator == "_NOT_SUPPORTED_")
      {
        return list;
      }

      if(IsComposite)
      {
        // For composite names the query argument is the parent instance, and its whole array is
        // returned in a single batch.
        iterator = "_NOT_SUPPORTED_";
        return _GetCompositeData(query);
      }

      // A zero batch size returns null without touching the iterator.
      if(batchSize == 0)
      {
        return list;
      }

      if(m_connection == null)
      {
        throw new Exception(Res.Connections.ErrNotConnected);
      }

      if(string.IsNullOrEmpty(iterator))
      {
        // Query start positions are 1-based, so an empty token begins at "1".
        iterator = "1";
      }

      // Example: query "SELECT * FROM X", iterator "1" and batch 100 give "SELECT * FROM X
      // STARTPOSITION 1 MAXRESULTS 100".
      string sql = string.Format("{0} STARTPOSITION {1} MAXRESULTS {2}", query, iterator, batchSize);
      
      RestRequest request = new RestRequest("query");
      request.AddParameter("query", sql);
      // CLIENT
      RestClient client = (RestClient)m_connection.GetService();
      var result = client.Execute<IntuitResponse>(request);
      if(result != null && result.Data.Items != null && result.Data.Items.Length > 0)
      {
        // A Fault as the first response item is raised as one exception with every error joined
        // line by line.
        Fault fault = result.Data.Items[0] as Fault;
        if(fault != null)
        {
          StringBuilder msg = new StringBuilder();
          foreach(Error error in fault.Error)
          {
            if(msg.Length > 0)
            {
              msg.AppendLine();
            }
            msg.Append(string.Format("Code: {0}, Element: {1}, Message: {2}, Detail: {3}", error.code, error.element, error.Message, error.Detail));
          }
          throw new Exception(msg.ToString());
        }

        QueryResponse query_response = result.Data.Items[0] as QueryResponse;
        
        if(query_response != null)
        {
          list = query_response.Items;
        }
      }

      // A short or empty page ends the paging. Example: with batch 100 and iterator "1", a full
      // page of 100 moves the iterator to "101", while 40 rows set the sentinel.
      if(list == null || list.Length < batchSize)
      {
        iterator = "_NOT_SUPPORTED_";
      }
      else
      {
        iterator = (Convert.ToInt32(iterator) + list.Length).ToString();
      }

      return list;
    }

    /// <summary>
    /// Create
    /// </summary>
    /// <param name="list">List of created objects</param>
    /// <returns>List of status info</returns>
    public IStatus[] Create(object[] list)
    {
      if(m_connection == null)
      {
        throw new Exception(Res.Connections.ErrNotConnected);
      }

      if(IsComposite)
      {
        throw new Exception(Res.Connections.CompositeObject);
      }

      if(list == null)
      {
        throw new ArgumentNullException("list");
      }

      // Validation happens in the order connection, composite, then null list, so a disconnected
      // call reports that first.
      return _SetupResultList(_ExecuteBatch(_CreateBatchRequest(list, OperationEnum.create)));
    }
    
    /// <summary>
    /// Update
    /// </summary>
    /// <param name="list">List of object to update</param>
    /// <returns>List of status info</returns>
    public IStatus[] Update(object[] list)
    {
      if(m_connection == null)
      {
        throw new Exception(Res.Connections.ErrNotConnected);
      }

      if(IsComposite)
      {
        throw new Exception(Res.Connections.CompositeObject);
      }

      if(list == null)
      {
        throw new ArgumentNullException("list");
      }

      return _SetupResultList(_ExecuteBatch(_CreateBatchRequest(list, OperationEnum.update)));
    }

    /// <summary>
    /// Update composite object
    /// </summary>
    /// <param name="instance">Composite object instance</param>
    /// <param name="key">Composite key identifying the property</param>
    /// <param name="list">List to store to the property</param>
    public void UpdateComposite(object instance, string key, object[] list)
    {
      if(m_connection == null)
      {
        throw new Exception(Res.Connections.ErrNotConnected);
      }

      if(!IsComposite)
      {
        throw new Exception(Res.Connections.NotCompositeObject);
      }

      // The first name segment is the root entity; walking starts at index 1.
      string[] parts = Name.Split(new string[]{"."}, StringSplitOptions.None);

      // Keys are separated by semicolons; keyIndex starts at 1, so keys[0] is not consumed here.
      string[] keys = key.Split(new string[]{";"}, StringSplitOptions.None);

      // INDEX TO GET FROM KEY LIST
      string propName = string.Empty;
      int keyIndex = 1;
      for(int i = 1; i < parts.Length; i++)
      {
        propName = parts[i];
        
        // FOR "ITEMS" TYPES, NEED TO SKIP INNER COLLECTION
        if(propName.Equals("Items"))
        {
          // For "Items" the following type segment is passed over; propName stays "Items", so the
          // whole Items array is what gets set.
          ++i;
        }

        // IF NO MORE TO PROCESS, WE ARE DONE
        if(i == parts.Length - 1)
        {
          break;
        }

        object[] next = null;
        try
        {
          // If reading the property fails, the segment is skipped without using a key.
          next = (object[])Utils.GetProperty(instance, propName);
        }
        catch
        {
          continue;
        }

        if(next == null)
        {
          throw new Exception(Res.Connections.CompositeParentNotInit);
        }

        if(keys.Length == keyIndex)
        {
          throw new Exception(Res.Connections.IncompleteCompositeId);
        }

        // Descends into the array element whose Id matches the next key. Example: name "A.B.C"
        // with key "1;7" takes the element of B with Id "7" and then sets its C.
        instance = _FindInstance(next, keys[keyIndex++]);
      }

      Utils.SetProperty(instance, propName, _MakeTypedList(list));
    }

    /// <summary>
    /// Delete
    /// </summary>
    /// <param name="list">List of object ids</param>
    /// <returns>List of status info</returns>
    public IStatus[] Delete(string[] list)
    {
      if(m_connection == null)
      {
        throw new Exception(Res.Connections.ErrNotConnected);
      }

      if(IsComposite)
      {
        throw new Exception(Res.Connections.CompositeObject);
      }

      // GET ACTUAL OBJECTS FROM THE DATABASE
      object[] objects = _SetupEntityList(list);
      if(objects == null)
      {
        return new IStatus[0];
      }

      IntuitBatchRequest batchReq = null;

      // JUST MARK AS INACTIVE
      if(OnlineConnection.MarkInactive(Name))
      {
        foreach(object obj in objects)
        {
          Utils.SetProperty(obj, "Active", false);
          Utils.SetProperty(obj, "ActiveSpecified", true);
        }

        batchReq = _CreateBatchRequest(objects, OperationEnum.update);
      }
      // DELETE
      else
      {
        batchReq = _CreateBatchRequest(objects, OperationEnum.delete);
      }

      return _SetupResultList(_ExecuteBatch(batchReq));
    }

    public IStatus[] Void(string[] list)
    {
      if(m_connection == null)
      {
        throw new Exception(Res.Connections.ErrNotConnected);
      }

      if(IsComposite)
      {
        throw new Exception(Res.Connections.CompositeObject);
      }

      // GET ACTUAL OBJECTS FROM THE DATABASE
      object[] objects = _SetupEntityList(list);
      if(objects == null)
      {
        return new IStatus[0];
      }

      // Void mirrors Delete but always sends the void_ operation.
      return _SetupResultList(_ExecuteBatch(_CreateBatchRequest(objects, OperationEnum.void_)));
    }

    #endregion

    #region Object type management
    
    /// <summary>
    /// Get object type
    /// </summary>
    private Type _GetType()
    {
      string name = Name;

      if(IsComposite)
      {
        name = Name.Substring(Name.LastIndexOf(".") + 1);
      }

      // The connection's QuickBooks type table is checked first; Type.GetType is only a fallback
      // for names it does not know.
      Type type = OnlineConnection.GetQbType(name);
      if(type == null)
      {
        type = Type.GetType(name);
      }

      return type;
    }

    #endregion

    #region Fields management

    private void _GetFields(object obj, string root, ArrayList result)
    {
      // Reached when no object can be built, such as an unresolved type; a single "<root>Value"
      // field stands in for the object.
      if(obj == null)
      {
        // ADD DEFAULT FIELD IF NO OBJECT IS FOUND
        Field fld = new Field(root + "Value");
        result.Add(fld);
        return;
      }

      Type type = obj.GetType();
      PropertyInfo[] properties = type.GetProperties();

      foreach(PropertyInfo pi in properties)
      {
        Type thisType = _GetPropertyType(pi.PropertyType);

        // Custom fields are expanded before the array check below; the CustomField property is an
        // array, so it would otherwise be skipped.
        if(pi.Name.Equals("CustomField"))
        {
          ArrayList customFields = m_connection.GetCustomFields();
          foreach(string customField in customFields)
          {
            Field fld = new Field(root + string.Format("CustomField.[{0}]", customField));
            result.Add(fld);
          }
        }

        // SKIP ARRAYS
        if(thisType.IsArray)
        {
          continue;
        }

        // Specified companions are set through SetFieldValue and are never exposed as their own
        // fields.
        if(pi.Name.EndsWith("Specified", StringComparison.OrdinalIgnoreCase))
        {
          continue;
        }

        // GET ITEMS
        if(pi.Name.Equals("Item"))
        {
          // Each XmlElement attribute is one possible choice, so every choice element name becomes
          // its own path under "Item.".
          XmlElementAttribute[] items = (XmlElementAttribute[])pi.GetCustomAttributes(typeof(XmlElementAttribute), true);
          
          foreach(XmlElementAttribute item in items)
          {
            if(!IsComplexType(item.Type))
            {
              string fldStr = root + pi.Name + "." + item.ElementName;
              Field fld = new Field(fldStr); 
              result.Add(fld);
            }
            else
            {
              object itemObj = item.Type.GetConstructor(new Type[]{}).Invoke(new object[]{});
              _GetFields(itemObj, (root + pi.Name + "." + item.ElementName + "."), result);
            }
          }
          
          continue;
        }

        // IF FIELD, THEN ADD TO THE LIST
        if(!IsComplexType(thisType))
        {
          Field fld = new Field(root + pi.Name); 
          result.Add(fld);
        }
        else
        {
          // Complex properties are built blank and recursed with the property name added to the
          // prefix, so leaves look like "A.B.C".
          object newObj = thisType.GetConstructor(new Type[]{}).Invoke(new object[]{});
          _GetFields(newObj, (root + pi.Name + "."), result);
        }
      }
    }
    
    #endregion

    #region Batch operations

    private object[] _GetCompositeData(object instance)
    {
      object[] result = null;

      // Each segment is read from the instance passed in, not from the previous array; the loop
      // stops at a null array or at the last segment.
      string[] parts = Name.Split(new string[]{"."}, StringSplitOptions.None);
      for(int i = 1; i < parts.Length; i++)
      {
        string propName = parts[i];
        try
        {
          result = (object[])Utils.GetProperty(instance, propName);
        }
        catch
        {
          continue;
        }

        if(result == null)
        {
          break;
        }

        // SKIP OVER ITEMS COLLECTION
        if(propName.Equals("Items"))
        {
          ++i;
          // After "Items" the next segment is a type name used to filter the array, and that
          // segment is consumed.
          result = _GetItemsOfType(result, parts[i]);
        }

        // IF NO MORE NAME PARTS, THEN JUST RETURN
        if(i == parts.Length - 1)
        {
          break;
        }
      }

      return result;
    }

    private object[] _GetItemsOfType(object[] list, string typeStr)
    {
      ArrayList result = new ArrayList();
      
      Type type = OnlineConnection.GetQbType(typeStr);

      foreach(object obj in list)
      {
        // SELECT BY TYPE
        if(obj.GetType() == type)
        {
          result.Add(obj);
        }
      }

      return result.ToArray();
    }

    #endregion

    #region Custom field management

    internal static bool IsCustomField(string field)
    {
      // Plain case-sensitive prefix test, so "customfield.[X]" is treated as an ordinary property
      // path.
      return field.StartsWith("CustomField.");
    }

    private object _GetCustomFieldValue(CustomField[] fieldsList, string column)
    {
      object result = null;

      if(fieldsList == null)
      {
        return result;
      }

      // Hashtable returns null for an unknown key, which becomes a property-not-found error.
      string field = (string)m_columnToField[column];
      if(field == null)
      {
        throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, column));
      }

      foreach(CustomField customField in fieldsList)
      {
        // Names match case-insensitively and the first match wins.
        if(customField.Name.Equals(field, StringComparison.OrdinalIgnoreCase))
        {
          result = customField.Item;
          break;
        }
      }

      return result;
    }
    
    private void _SetCustomFieldValue(object instance, string column, object value)
    {
      string field = (string)m_columnToField[column];
      if(field == null)
      {
        throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, column));
      }

      CustomField[] fields = (CustomField[])Utils.GetProperty(instance, "CustomField");

      int fieldIndex = -1;
      if(fields != null)
      {
        fieldIndex = Array.FindIndex(fields, f => f.Name.Equals(field, StringComparison.OrdinalIgnoreCase));
      }

      if(fieldIndex != -1)
      {
        // A null value is stored as an empty string, which clears the custom field.
        fields[fieldIndex].Item = Convert.ToString(value);
      }
      else
      {
        // Arrays cannot grow, so a new custom field is added by copying into a list and assigning
        // a rebuilt array back.
        ArrayList fieldsList = new ArrayList();
        if(fields != null)
        {
          fieldsList.AddRange(fields);
        }

        CustomField newCustomField = new CustomField();
        newCustomField.Name = field;
        // New custom fields are always created as string fields, and the value is stored through
        // Convert.ToString.
        newCustomField.Type = CustomFieldTypeEnum.StringType; // SHOULD BE ALWAYS STRING !!!
        newCustomField.Item = Convert.ToString(value);

        fieldsList.Add(newCustomField);

        Utils.SetProperty(instance, "CustomField", fieldsList.ToArray(typeof(CustomField)));
      }
    }
    
    #endregion

    #region Typing routines
    
    /// <summary>
    /// Get typed value
    /// </summary>
    /// <param name="type">Type</param>
    /// <param name="value">Value</param>
    /// <returns>Properly typed value</returns>
    private object _GetTypedValue(Type type, object value)
    {
      object val = value;

      // ENUM SPECIAL CASE
      if(type.IsSubclassOf(typeof(Enum)))
      {
        // Enums are parsed from the value's string form by member name.
        val = Enum.Parse(type, val.ToString());
      }
      else switch(Type.GetTypeCode(type))
      {
      // Only these type codes are converted; values of any other type are returned unchanged.
      // Example: "true" becomes true for a Boolean target.
      case TypeCode.Boolean:
        val = Convert.ToBoolean(value);
        break;
      case TypeCode.Int32:
        val = Convert.ToInt32(value);
        break;
      case TypeCode.Int64:
        val = Convert.ToInt64(value);
        break;
      case TypeCode.Decimal:
        val = Convert.ToDecimal(value);
        break;
      case TypeCode.DateTime:
        val = Convert.ToDateTime(value);
        break;
      case TypeCode.String:
        val = Convert.ToString(value);
        break;
      }

      return val;
    }

    /// <summary>
    /// Checks if this is a complex type
    /// </summary>
    /// <param name="type">Type to check</param>
    /// <returns>Returns TRUE if this type is a complex type</returns>
    internal static bool IsComplexType(Type type)
    {
      // Nullable types count as complex here, so callers unwrap them with _GetPropertyType first;
      // object counts as simple.
      return ((type != typeof(String)) && (type != typeof(Decimal)) &&
        (type != typeof(Boolean)) && (type != typeof(DateTime)) &&
        (type != typeof(int)) && (type != typeof(long)) &&
        (!type.IsSubclassOf(typeof(System.Enum))) &&
        (type != typeof(object)));
    }

    /// <summary>
    /// Convert object list to a list of proper typed values
    /// </summary>
    /// <param name="list">List of objects to convert</param>
    /// <returns>List of typed values</returns>
    private object[] _MakeTypedList(object[] list)
    {
      Type type = _GetType();
      if(type == null)
      {
        throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, Name));
      }

      // String and value types report no parameterless constructor through reflection, so they
      // take the conversion path, for example "5" to the int 5.
      ConstructorInfo ci = type.GetConstructor(new Type[]{});
      // IF COMPLEX TYPE, NO CONVERSION REQUIRED
      if(ci != null)
      {
        return list;
      }

      ArrayList result = new ArrayList();
      foreach(object obj in list)
      {
        result.Add(_GetTypedValue(type, obj));
      }

      return result.ToArray();
    }

    #endregion

    #region Object management
    
    /// <summary>
    /// Find object instance with a given id
    /// </summary>
    /// <param name="list">Array of object to search</param>
    /// <param name="key">Id to match</param>
    /// <returns>Object instance of null if nor found</returns>
    private object _FindInstance(object[] list, string key)
    {
      object result = null;

      // Only the key is trimmed; ids are compared exactly and ordinally, the first match wins, and
      // no match gives null.
      key = key.Trim();

      // COMPARE BY ID
      foreach(object item in list)
      {
        string id = (string)Utils.GetProperty(item, "Id");

        if(id.Equals(key))
        {
          result = item;
          break;
        }
      }

      return result;
    }
   
    #endregion

    #region Intuit helpers

    private IntuitBatchRequest _CreateBatchRequest(object[] list, OperationEnum operation)
    {
      IntuitBatchRequest batchReq = new IntuitBatchRequest();

      ArrayList batchItems = new ArrayList();

      int k = 0;
      int n = list.Length;

      for(int i = 0; i < n; i++)
      {
        BatchItemRequest batchItem = new BatchItemRequest();
        // GENERATE AND INCREMENT ID
        batchItem.bId = string.Format("bid{0}", ++k);

        batchItem.operationSpecified = true;
        batchItem.operation = operation;

        // The object name must match an ItemChoiceType6 member (case-insensitively), otherwise
        // Enum.Parse throws.
        batchItem.ItemElementName = (ItemChoiceType6)Enum.Parse(typeof(ItemChoiceType6), Name, true);
        batchItem.Item = list[i];
        batchItems.Add(batchItem);
      }

      batchReq.BatchItemRequest = (BatchItemRequest[])batchItems.ToArray(typeof(BatchItemRequest));

      return batchReq;
    }

    private IStatus[] _SetupResultList(IRestResponse<IntuitResponse> res)
    {
      ArrayList result = new ArrayList();

      // One status is produced per response item, in the order the response lists them.
      foreach(object obj in (object[])(res.Data.Items))
      {
        Status status = new Status();

        Fault fault = obj as Fault;
        
        if(fault == null)
        {
          // A Fault can also be nested inside a batch item's Item.
          fault = Utils.GetProperty(obj, "Item") as Fault;
        }
        
        if(fault != null)
        {
          // The status code comes from the first error only and must parse as an integer.
          status.Code = Convert.ToInt32(fault.Error[0].code);

          StringBuilder msg = new StringBuilder();
          foreach(Error error in fault.Error)
          {
            if(msg.Length > 0)
            {
              msg.AppendLine();
            }

            if (String.IsNullOrEmpty(error.element))
            {
                // An empty element is written as "N/A" into the error itself before formatting.
                error.element = "N/A";
            }
            
            msg.Append(string.Format("Code: {0}, Element: {1}, Message: {2}, Detail: {3}", error.code, error.element, error.Message, error.Detail));
          }

          status.Message = msg.ToString();
        }
        else
        {
          BatchItemResponse r = (BatchItemResponse)obj;
          // On success the entity's Id becomes the status ID and its SyncToken the edit sequence.
          status.ID = (string)Utils.GetProperty(r.Item, "Id");
          status.EditSequence = (string)Utils.GetProperty(r.Item, "SyncToken");
        }
        result.Add(status);
      }
      return (IStatus[])result.ToArray(typeof(IStatus));
    }

    private object[] _SetupEntityList(string[] list)
    { 
      if(list == null)
      {
        throw new ArgumentNullException("list");
      }

      string ids = string.Empty;
      foreach(string id in list)
      {
        if(!string.IsNullOrEmpty(ids))
        {
          ids += ", ";
        }

        // Each id is quoted and any single quote gets a backslash before it; null becomes ''.
        // Example: ids "1" and "2" give "'1', '2'".
        ids += string.Format("'{0}'", (id ?? string.Empty).Replace("'", "\\'"));
      }

      string iterator = string.Empty;
      // The batch size equals the id count, so one page covers every match; an empty list gives
      // batch size 0, so GetData returns null and no query is sent.
      return GetData(string.Format("SELECT * FROM {0} WHERE Id IN ({1})", Name, ids), null, ref iterator, list.Length);
    }
    
    private IRestResponse<IntuitResponse> _ExecuteBatch(IntuitBatchRequest batchReq)
    {
      // PREPARE REQUEST
      RestRequest request = new RestRequest("batch");
      // The body is written with the .NET XmlSerializer, so the XML attributes on the batch and
      // entity types shape the request.
      request.XmlSerializer = new DotNetXmlSerializer();
      request.Method = Method.POST;
      request.AddBody(batchReq);

      RestClient client = (RestClient)m_connection.GetService();
      return client.Execute<IntuitResponse>(request);
    }
    
    #endregion

    private System.Type _GetItemType(System.Reflection.PropertyInfo pi, string elementName)
    {
      XmlElementAttribute[] atrs = (XmlElementAttribute[])pi.GetCustomAttributes(typeof(XmlElementAttribute), true);
      // Element names match case-insensitively; if no attribute matches, atr is null and reading
      // its Type throws.
      XmlElementAttribute atr = Array.Find(atrs, item => item.ElementName.Equals(elementName, StringComparison.OrdinalIgnoreCase));
      return atr.Type;
    }

    private System.Type _GetPropertyType(Type type)
    {
      Type result = type;
      // Example: int? becomes int, while a non-nullable type is returned as it is.
      if((result.IsGenericType) && (result.GetGenericTypeDefinition() == typeof(Nullable<>)))
      {
        result = Nullable.GetUnderlyingType(result);
      }
      return result;
    }

    /// <summary>
    /// Every network call goes through this connection's REST client, and the custom field names
    /// also come from it.
    /// </summary>
    private OnlineConnection m_connection;

    private string m_name;

    // MAP BETWEEN DISPLAY COLUMN NAME AND ACTUAL FIELD NAME
    private Hashtable m_columnToField = new Hashtable();
  }
}

/*
 * Wraps one NetSuite search result row and exposes its columns as named fields and their values,
 * reading the row's properties by reflection. The constructor takes the record name from the row's
 * type name. Custom records are resolved through the connection's custom record types. GetFields
 * walks the basic, customSearch and joined groups, builds colon-separated field names and fills
 * customColumnLookup. LookupCustomFieldValue later reads that lookup to map a name back to a
 * script id. GetFieldValue splits a name to pick its group, then unwraps the first search value
 * and turns references into id strings.
 */
using System;
using System.Collections;
using System.Reflection;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.NetSuite
{
    internal sealed class NsSearchRow : ISearchRow
    {
        /// <summary>
        /// Marks names of fields from the customSearch array; GetFieldValue switches on it when it
        /// is the first name part.
        /// </summary>
        const string CustomScriptIdPrefix = "customSearch";
        /// <summary>
        /// Name segment for custom field columns; a name containing it as its group part is
        /// resolved through LookupCustomFieldValue.
        /// </summary>
        const string CustomFieldLookupId = "customFieldList";

        Connection connection;
        object itemObject;
        string record;
        /// <summary>
        /// Maps a full prefixed field name to its Field. GetFields fills it and
        /// LookupCustomFieldValue adds columns it finds on its own; it stays null until one of them
        /// first runs.
        /// </summary>
        Hashtable customColumnLookup;

        public NsSearchRow(Connection _connection, object _itemObject)
        {
            connection = _connection;
            itemObject = _itemObject;

            // The type name must contain "SearchRow" and the part before it is the record name,
            // e.g. a type named "CustomerSearchRow" gives "Customer".
            string recordName = itemObject.GetType().Name;
            int indexOf = recordName.IndexOf("SearchRow");

            if (indexOf == -1)
                throw new Exception(string.Format(Res.Connections.NotSupported_1P, recordName));

            recordName = recordName.Substring(0, indexOf);

            // All custom records share one row type, so the real name comes from matching
            // recType's internal id against the customRecordType customizations, giving
            // "CustomRecord:<name>". If nothing matches, Array.Find returns null and reading
            // Reference throws a NullReferenceException.
            if (recordName.Equals("CustomRecord", StringComparison.OrdinalIgnoreCase))
            {
                CustomRecordSearchRowBasic customRecordSearchRow = (CustomRecordSearchRowBasic)Utils.GetProperty(itemObject, "basic");

                RecordRef recType = (RecordRef)Utils.GetProperty(customRecordSearchRow, "recType");

                recordName = Array.Find(connection.GetCustomizations(GetCustomizationType.customRecordType),
                    delegate(Connection.Customization c) { return ((RecordRef)c.Reference).internalId.Equals(recType.internalId); }).Reference.name;
                recordName = string.Format("{0}:{1}", "CustomRecord", recordName);
            }

            record = recordName;
        }

        public string Record
        {
            get
            {
                return record;
            }
        }

        public IField[] GetFields()
        {
            ArrayList fields = new ArrayList();

            // Rebuilt on every call, so it holds only the names produced by the latest pass.
            customColumnLookup = new Hashtable();

            // Each non-null property is one group of columns: "basic" stays unprefixed,
            // "customSearch" holds several groups, and any other property (a join) is named after
            // itself.
            foreach (PropertyInfo propertyInfo in itemObject.GetType().GetProperties())
            {
                object val = propertyInfo.GetValue(itemObject, null);
                if (val == null)
                    continue;
                CustomSearchRowBasic[] searchRows = null;
                switch (propertyInfo.Name)
                {
                    case "basic":
                        searchRows = new CustomSearchRowBasic[]{new CustomSearchRowBasic(){
                                                                // An empty script id keeps basic field names
                                                                // unprefixed, e.g. "x" rather than "basic:x".
                                                                customizationRef = new CustomizationRef(){scriptId = string.Empty},
                                                                searchRowBasic = (SearchRowBasic)val}};
                        break;

                    case "customSearch":
                        searchRows = (CustomSearchRowBasic[])val;
                        foreach (CustomSearchRowBasic searchRow in searchRows)
                        {
                            // Gives names the form "customSearch:<scriptId>:<field>". This changes
                            // the live row objects, and the prefix is stripped again at the end of
                            // each group's pass.
                            searchRow.customizationRef.scriptId = string.Format("{0}:{1}", CustomScriptIdPrefix, searchRow.customizationRef.scriptId);
                        }
                        break;

                    default:
                        searchRows = new CustomSearchRowBasic[]{new CustomSearchRowBasic(){
                                                                customizationRef = new CustomizationRef(){scriptId = propertyInfo.Name},
                                                                searchRowBasic = (SearchRowBasic)val}};
                        break;
                }

                foreach (CustomSearchRowBasic searchRow in searchRows)
                {
                    string customScriptId = searchRow.customizationRef.scriptId;
                    Type searchRowType = searchRow.searchRowBasic.GetType();
                    // Only properties holding a value become fields, so the column set depends on
                    // what this particular row carries.
                    foreach (PropertyInfo srPropertyInfo in searchRowType.GetProperties())
                    {
                        val = srPropertyInfo.GetValue(searchRow.searchRowBasic, null);
                        if (val == null)
                            continue;

                        Field searchField = CreateSearchField(srPropertyInfo);

                        if (searchField != null)
                        {
                            // A join group "someJoin" with a field "x" yields "someJoin:x".
                            if (!string.IsNullOrEmpty(customScriptId))
                                searchField.Name = string.Format("{0}:{1}", customScriptId, searchField.Name);

                            fields.Add(searchField);
                        }
                    }

                    // Gives "customFieldList:" for basic and "<scriptId>:customFieldList:" for
                    // other groups, matching the positions GetFieldValue checks.
                    string customFieldPrefix = string.Format("{0}{1}:",
                        string.IsNullOrEmpty(customScriptId) ? string.Empty : customScriptId + ':',
                        CustomFieldLookupId);

                    string recordName = searchRowType.Name.Substring(0, searchRowType.Name.IndexOf("SearchRow"));

                    // Every known custom field of the record is registered under the prefixed
                    // name, even if absent from this row, so later lookups can resolve it.
                    Field[] allCustomFields = connection.GetCustomFields(recordName);

                    foreach (Field customField in allCustomFields)
                    {
                        customField.Name = customFieldPrefix + customField.Name;
                        customColumnLookup[customField.Name] = customField;
                    }

                    SearchColumnCustomField[] customFields = (SearchColumnCustomField[])searchRowType.GetProperty("customFieldList")
                        ?.GetValue(searchRow.searchRowBasic, null);

                    if (customFields != null)
                    {
                        foreach (SearchColumnCustomField searchField in customFields)
                        {
                            // Matches by internal id, ignoring case. A column with no known
                            // definition gets a Field built from the column itself under the same
                            // prefix.
                            Field _searchField = Array.Find(allCustomFields, delegate(Field a)
                            {
                                return a.InternalId.Equals(searchField.internalId, StringComparison.OrdinalIgnoreCase);
                            });

                            if (_searchField == null)
                            {
                                _searchField = new Field(searchField);
                                _searchField.Name = customFieldPrefix + _searchField.Name;
                                customColumnLookup[_searchField.Name] = _searchField;
                            }

                            fields.Add(_searchField);
                        }
                    }

                    // Strips the prefix added in the customSearch case, so "customSearch:abc"
                    // becomes "abc" again and GetFieldValue's comparison with the bare script id
                    // can match.
                    int i = customScriptId.IndexOf(':');
                    if (i != -1 && customScriptId.Substring(0, i) == CustomScriptIdPrefix)
                        searchRow.customizationRef.scriptId = searchRow.customizationRef.scriptId.Substring(i + 1);
                }
            }
            return (IField[])fields.ToArray(typeof(IField));
        }

        public object GetFieldValue(object row, string name)
        {
            object val = null;

            if (row == null)
                throw new ArgumentNullException("row");

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            SearchRowBasic basic = (SearchRowBasic)Utils.GetProperty(row, "basic");

            // A name without a colon is a basic property. Otherwise the first part selects a
            // custom field, a saved search group or a join.
            string[] fieldParts = name.Split(':');

            if (fieldParts.Length == 1)
            {
                val = Utils.GetProperty(basic, fieldParts[0]);
            }
            else
            {
                string recordType = fieldParts[0];
                switch (recordType)
                {
                    case CustomFieldLookupId:
                        val = LookupCustomFieldValue(basic, name);
                        break;

                    case CustomScriptIdPrefix:
                        CustomSearchRowBasic[] customSearch = (CustomSearchRowBasic[])Utils.GetProperty(row, "customSearch");
                        if (customSearch == null)
                            break;
                        CustomSearchRowBasic customSearchBasic = Array.Find(customSearch,
                            delegate(CustomSearchRowBasic c) { return c.customizationRef.scriptId == fieldParts[1]; });
                        if (customSearchBasic == null)
                            break;
                        // For "customSearch:abc:customFieldList:x" the third part routes to the
                        // custom field lookup; otherwise it names a property of that group's row.
                        // Names with fewer than three parts throw IndexOutOfRangeException.
                        val = fieldParts[2] == CustomFieldLookupId ? LookupCustomFieldValue(customSearchBasic.searchRowBasic, name) :
                            Utils.GetProperty(customSearchBasic.searchRowBasic, fieldParts[2]);

                        break;

                    default:
                        // Any other first part is taken as the name of a join property on the row.
                        SearchRowBasic insideBasic = (SearchRowBasic)Utils.GetProperty(row, fieldParts[0]);
                        if (insideBasic == null)
                            break;
                        val = fieldParts[1] == CustomFieldLookupId ? LookupCustomFieldValue(insideBasic, name) : Utils.GetProperty(insideBasic, fieldParts[1]);
                        break;
                }
            }

            if (val == null)
                return null;

            // Every column is an array of search fields, and only its first element is read.
            val = ((object[])val)[0];

            if (!Connection.IsValueSpecified(val, "searchValue"))
                return null;

            val = Utils.GetProperty(val, "searchValue");
            // Multi-value results join into one comma-separated string, e.g. references with ids 5
            // and 7 give "5,7".
            if (val is System.Array)
            {
                string a = string.Empty;
                foreach (object b in (System.Array)val)
                {
                    if (!string.IsNullOrEmpty(a))
                        a += ",";
                    a += Convert.ToString(TransformSearchValue(b));
                }
                val = a;
            }
            else
                val = TransformSearchValue(val);

            return val;
        }

        Field CreateSearchField(PropertyInfo propertyInfo)
        {
            // Joins and the custom field list are not plain columns; custom fields are handled by
            // the separate loop in GetFields.
            if (propertyInfo.Name.EndsWith("join", StringComparison.OrdinalIgnoreCase)
                || propertyInfo.Name.Equals("isEmpty", StringComparison.OrdinalIgnoreCase)
                || propertyInfo.Name.Equals("customFieldList", StringComparison.OrdinalIgnoreCase))
                return null;

            // Columns are array properties; GetElementType returns null for non-arrays, so scalar
            // properties are skipped.
            Type type = propertyInfo.PropertyType.GetElementType();
            if (type == null)
                return null;

            CustomRecordCustomField searchField = new CustomRecordCustomField();

            // Gives the field a customization type. Long and double both map to decimal number,
            // and select fields to free-form text since their values become id strings. Any other
            // element type throws.
            switch (type.Name)
            {
                case "SearchBooleanField":
                    searchField.fieldType = CustomizationFieldType._checkBox;
                    break;
                case "SearchDateField":
                    searchField.fieldType = CustomizationFieldType._date;
                    break;
                case "SearchLongField":
                    searchField.fieldType = CustomizationFieldType._decimalNumber;
                    break;
                case "SearchDoubleField":
                    searchField.fieldType = CustomizationFieldType._decimalNumber;
                    break;
                case "SearchStringField":
                case "SearchSelectField":
                case "SearchEnumSelectField":
                case "SearchTextField":
                    searchField.fieldType = CustomizationFieldType._freeFormText;
                    break;
                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, type.Name));
            }

            return new Field(searchField) { Name = propertyInfo.Name };
        }

        object LookupCustomFieldValue(SearchRow row, string name)
        {
            SearchColumnCustomField[] customFields = (SearchColumnCustomField[])Utils.GetProperty(row, "customFieldList");
            if (customFields == null)
                return null;

            // Builds the lookup on demand when GetFieldValue runs before GetFields.
            if (customColumnLookup == null)
                GetFields();

            Field field = (Field)customColumnLookup[name];

            // An unknown name falls back to its last part as the script id, e.g.
            // "customFieldList:abc" searches for "abc".
            string scriptId = field != null ? field.ScriptId :
                name.Substring(name.LastIndexOf(':') + 1);

            object val = Array.Find(customFields, delegate(SearchColumnCustomField c)
            {
                return c.scriptId.Equals(scriptId, StringComparison.OrdinalIgnoreCase);
            });
            // A found column is cached under this name so the fallback is skipped next time. It is
            // wrapped in a one-element array to match the shape GetFieldValue unwraps.
            if (val != null)
            {
                if (field == null)
                {
                    field = new Field((SearchColumnCustomField)val);
                    field.Name = name;
                    customColumnLookup[name] = field;
                }

                val = new object[] { val };
            }

            return val;
        }

        object TransformSearchValue(object searchValue)
        {
            object val = searchValue;
            // References become "internalId" or "internalId:externalId", e.g. ids "12" and "A1"
            // give "12:A1".
            if (val is RecordRef)
            {
                RecordRef refVal = (RecordRef)val;
                string _val = refVal.internalId;
                if (!string.IsNullOrEmpty(refVal.externalId))
                    _val += ":" + refVal.externalId;
                val = _val;
            }
            else if (val is ListOrRecordRef)
            {
                ListOrRecordRef refVal = (ListOrRecordRef)val;
                string _val = refVal.internalId;
                val = refVal.internalId;
                if (!string.IsNullOrEmpty(refVal.externalId))
                    _val += ":" + refVal.externalId;
                val = _val;
            }

            return val;
        }
    }
}

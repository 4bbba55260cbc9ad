/*
 * Wraps one NetSuite search result row, whose type name ends in "SearchRow", and exposes it as a
 * record name, a list of fields and per-field values. The constructor derives the record name from
 * the row's type. GetFields walks the row's properties by reflection and builds field names joined
 * with DataTransformation.UNC_SEPARATOR. GetFieldValue later splits such a name to find the value
 * again. GetFields also fills mFieldsLut, the lookup of custom fields that GetCustomFieldValue
 * reads, and GetCustomFieldValue calls GetFields itself when that lookup has not been built yet.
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
        private Connection mConnection;
        private object mEntry;
        private string mRecord;
        /// <summary>
        /// Maps full prefixed custom field names to Field objects; rebuilt on every GetFields call
        /// and read by GetCustomFieldValue, which also adds entries for fields it finds only at
        /// read time.
        /// </summary>
        private Hashtable mFieldsLut;

        public NsSearchRow(Connection connection, object entry)
        {
            mConnection = connection;
            mEntry = entry;
            var aType = mEntry.GetType().Name;
            // The record name is the type name before "SearchRow", so a type named
            // "CustomerSearchRow" gives "Customer"; any type without that marker is rejected.
            var aPos = aType.IndexOf("SearchRow", StringComparison.Ordinal);
            if (aPos == -1)
            {
                throw new Exception(string.Format(Res.Connections.NotSupported_1P, aType));
            }
            var aRecord = aType.Substring(0, aPos);
            if (aRecord.Equals("CustomRecord", StringComparison.OrdinalIgnoreCase))
            {
                // Get custom record type name
                var aCustomSearchRowBasic = (CustomRecordSearchRowBasic)mEntry.GetProperty("basic");
                // Custom record rows all share one type, so the real record name comes from the
                // customization whose internal id equals the row's recType internal id, giving
                // "CustomRecord" + separator + that customization's name.
                var aRecType = (RecordRef)aCustomSearchRowBasic.GetProperty("recType");
                aRecord = Array
                    .Find(mConnection.GetCustomizations(GetCustomizationType.customRecordType), c => ((RecordRef)c.Reference).internalId.Equals(aRecType.internalId))
                    .Reference.name;
                aRecord = $"{"CustomRecord"}{DataTransformation.UNC_SEPARATOR}{aRecord}";
            }
            mRecord = aRecord;
        }

        public string Record => mRecord;

        public IField[] GetFields()
        {
            var aList = new ArrayList();
            // Cleared here so that only custom fields found during this pass are in the lookup.
            mFieldsLut = new Hashtable();

            var aProperties = mEntry.GetType().GetProperties();
            foreach (var aProperty in aProperties)
            {
                // Each top-level property is one search row section: "basic",
                // "customFieldCustomList", or another section whose name becomes the field prefix.
                var aPropertyValue = aProperty.GetValue(mEntry, null);
                if (aPropertyValue == null)
                {
                    continue;
                }

                // Check for custom fields
                CustomSearchRowBasic[] aCustomFields = null;
                switch (aProperty.Name)
                {
                    case "basic":
                        // The basic section gets an empty script id, so its fields keep plain
                        // names, which GetFieldValue resolves with a one-part name against the
                        // "basic" property.
                        aCustomFields = new[] { new CustomSearchRowBasic { customizationRef = new CustomizationRef { scriptId = string.Empty }, searchRowBasic = (SearchRowBasic)aPropertyValue } };
                        break;

                    case "customFieldCustomList":
                        aCustomFields = (CustomSearchRowBasic[])aPropertyValue;
                        foreach (var aCustomSearchRowBasic in aCustomFields)
                        {
                            // The script id is prefixed in place on the row's own objects so the
                            // generated names carry "customFieldCustomList"; the prefix is removed
                            // again at the end of the inner loop.
                            aCustomSearchRowBasic.customizationRef.scriptId = $"{"customFieldCustomList"}{DataTransformation.UNC_SEPARATOR}{aCustomSearchRowBasic.customizationRef.scriptId}";
                        }
                        break;

                    default:
                        // Any other section is wrapped with its property name as the script id, so
                        // a field f of section P is named P + separator + f and is later found by
                        // the default case of GetFieldValue.
                        aCustomFields = new[] { new CustomSearchRowBasic { customizationRef = new CustomizationRef { scriptId = aProperty.Name }, searchRowBasic = (SearchRowBasic)aPropertyValue } };
                        break;
                }
                foreach (var aCustomSearchRowBasic in aCustomFields)
                {
                    var aCustomizationScriptId = aCustomSearchRowBasic.customizationRef.scriptId;
                    var aType = aCustomSearchRowBasic.searchRowBasic.GetType();
                    var aProperties1 = aType.GetProperties();
                    foreach (var aProperty1 in aProperties1)
                    {
                        // Each property of a section holds an array of search columns; a null
                        // property means the column was not returned in this row.
                        aPropertyValue = aProperty1.GetValue(aCustomSearchRowBasic.searchRowBasic, null);
                        // Skip null properties
                        if (aPropertyValue == null)
                        {
                            continue;
                        }

                        // Convert property to field
                        var aField = ToField(aProperty1);
                        if (aField != null)
                        {
                            // Name field for customization fields
                            if (!string.IsNullOrEmpty(aCustomizationScriptId))
                            {
                                aField.Name = $"{aCustomizationScriptId}{DataTransformation.UNC_SEPARATOR}{aField.Name}";
                            }
                            // Add field to list
                            aList.Add(aField);
                        }
                    }
                    // Handle custom fields contained in 'SearchRowBasic' object
                    var aCustomizationSearchRowBasicClassName = $"{(string.IsNullOrEmpty(aCustomizationScriptId) ? string.Empty : aCustomizationScriptId + DataTransformation.UNC_SEPARATOR)}{"customFieldList"}{DataTransformation.UNC_SEPARATOR}";
                    // The prefix is script id + separator + "customFieldList" + separator, or just
                    // "customFieldList" + separator for the basic section; the class name is the
                    // section's type name before "SearchRow".
                    var aClassName = aType.Name.Substring(0, aType.Name.IndexOf("SearchRow", StringComparison.Ordinal));
                    // Every custom field known to the connection for that class is put into the
                    // lookup, but only those actually present in this row's customFieldList are
                    // added to the returned list below.
                    var aOtherFields = mConnection.GetCustomFields(aClassName);
                    foreach (var aField in aOtherFields)
                    {
                        aField.Name = aCustomizationSearchRowBasicClassName + aField.Name;
                        mFieldsLut[aField.Name] = aField;
                    }
                    var aSearchColumnCustomFieldArray = (SearchColumnCustomField[])aType.GetProperty("customFieldList")?.GetValue(aCustomSearchRowBasic.searchRowBasic, null);
                    if (aSearchColumnCustomFieldArray != null)
                    {
                        foreach (var aSearchColumnCustomField in aSearchColumnCustomFieldArray)
                        {
                            // Columns are matched to known custom fields by internal id, ignoring
                            // case; a column with no match gets a new Field, which is also stored
                            // in the lookup under its prefixed name.
                            var aField = Array.Find(aOtherFields, a => a.InternalId.Equals(aSearchColumnCustomField.internalId, StringComparison.OrdinalIgnoreCase));
                            if (aField == null)
                            {
                                aField = new Field(aSearchColumnCustomField);
                                aField.Name = aCustomizationSearchRowBasicClassName + aField.Name;
                                mFieldsLut[aField.Name] = aField;
                            }

                            aList.Add(aField);
                        }
                    }

                    // Clear search name
                    var aPos = aCustomizationScriptId.IndexOf(DataTransformation.UNC_SEPARATOR);
                    // Restores the original script id of each customFieldCustomList entry so
                    // GetFieldValue can match it against the second part of a field name.
                    if (aPos != -1 && aCustomizationScriptId.Substring(0, aPos) == "customFieldCustomList")
                    {
                        aCustomSearchRowBasic.customizationRef.scriptId = aCustomSearchRowBasic.customizationRef.scriptId.Substring(aPos + 1);
                    }
                }
            }

            return (IField[])aList.ToArray(typeof(IField));
        }

        public object GetFieldValue(object entry, string name)
        {
            object aRet = null;
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            // Names are split on the separator: one part reads the basic section directly, and
            // otherwise the first part picks the section, as built by GetFields.
            var aSearchRow = (SearchRowBasic)entry.GetProperty("basic");
            var aFieldParts = name.Split(new[] { DataTransformation.UNC_SEPARATOR }, StringSplitOptions.None);
            // Normal field
            if (aFieldParts.Length == 1)
            {
                aRet = aSearchRow.GetProperty(aFieldParts[0]);
            }
            // Custom field
            else
            {
                switch (aFieldParts[0])
                {
                    case "customFieldList":
                        aRet = GetCustomFieldValue(aSearchRow, name);
                        break;

                    case "customFieldCustomList":
                        var aCustomFieldsObject = (CustomSearchRowBasic[])entry.GetProperty("customFieldCustomList");
                        if (aCustomFieldsObject != null)
                        {
                            var aCustomSearchRowBasic = Array.Find(aCustomFieldsObject, c => c.customizationRef.scriptId == aFieldParts[1]);
                            if (aCustomSearchRowBasic != null)
                            {
                                // For a name such as "customFieldCustomList" + separator + id +
                                // separator + x, the third part is either "customFieldList",
                                // meaning a custom field of that custom section, or the plain
                                // property name.
                                aRet = aFieldParts[2] == "customFieldList" ? GetCustomFieldValue(aCustomSearchRowBasic.searchRowBasic, name) : aCustomSearchRowBasic.searchRowBasic.GetProperty(aFieldParts[2]);
                            }
                        }
                        break;

                    default:
                        var aSearchRow1 = (SearchRowBasic)entry.GetProperty(aFieldParts[0]);
                        if (aSearchRow1 != null)
                        {
                            aRet = aFieldParts[1] == "customFieldList" ? GetCustomFieldValue(aSearchRow1, name) : aSearchRow1.GetProperty(aFieldParts[1]);
                        }
                        break;
                }
            }
            if (aRet == null)
            {
                return null;
            }
            // Take the first one in the array.
            aRet = ((object[])aRet)[0];
            if (!Connection.IsValueSpecified(aRet, "searchValue"))
            {
                return null;
            }
            aRet = aRet.GetProperty("searchValue");
            // Multi-value columns become one string; two references with internal ids 5 and 7 give
            // "5", then VALUE_SEPARATOR, then "7". Each element goes through GetRefValue first.
            if (aRet is Array)
            {
                var aValue = string.Empty;
                foreach (var aVal in (Array)aRet)
                {
                    if (!string.IsNullOrEmpty(aValue))
                    {
                        aValue += DataTransformation.VALUE_SEPARATOR;
                    }
                    aValue += Convert.ToString(GetRefValue(aVal));
                }
                aRet = aValue;
            }
            else
            {
                aRet = GetRefValue(aRet);
            }
            return aRet;
        }

        Field ToField(PropertyInfo property)
        {
            // Properties whose names end in "List" are not single search columns; fieldList and
            // customFieldList are covered by the broader suffix check as well.
            if (
                property.Name.EndsWith("List", StringComparison.OrdinalIgnoreCase) ||
                // Skip fieldList and customFieldList properties,
                // both will be handled separately.
                property.Name.Equals("fieldList", StringComparison.OrdinalIgnoreCase) || property.Name.Equals("customFieldList", StringComparison.OrdinalIgnoreCase)
               )
            {
                return null;
            }
            // Only array-typed properties are columns; the element type decides the field type.
            var aType = property.PropertyType.GetElementType();
            if (aType == null)
            {
                return null;
            }
            var aCustomRecordCustomField = new CustomRecordCustomField();
            // Long, string, text-number and multi-select columns all map to a text area, double
            // and currency map to decimal, boolean maps to check box, and date maps to datetime;
            // any other element type throws.
            switch (aType.Name)
            {
                case "SearchLongField":
                case "SearchStringField":
                case "SearchTextNumberField":
                case "SearchMultiSelectField":
                    aCustomRecordCustomField.fieldType = CustomizationFieldType._textArea;
                    break;

                case "SearchDoubleField":
                case "SearchCurrencyField":
                    aCustomRecordCustomField.fieldType = CustomizationFieldType._decimalNumber;
                    break;

                case "SearchBooleanField":
                    aCustomRecordCustomField.fieldType = CustomizationFieldType._checkBox;
                    break;

                case "SearchDateField":
                    aCustomRecordCustomField.fieldType = CustomizationFieldType._datetime;
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, aType.Name));
            }
            return new Field(aCustomRecordCustomField) { Name = property.Name };
        }

        object GetCustomFieldValue(SearchRowBasic entry, string name)
        {
            var aCustomFields = (SearchColumnCustomField[])entry.GetProperty("customFieldList");
            if (aCustomFields == null)
            {
                return null;
            }
            // The lookup is built from this instance's own row, so GetFields runs once on demand
            // before the first custom field read.
            if (mFieldsLut == null)
            {
                GetFields();
            }
            var aField = (Field)mFieldsLut[name];
            // Without a known field the script id is the last segment of the name, so a name
            // ending in separator + "custentity_x" searches for "custentity_x", ignoring case.
            var scriptId = aField != null ? aField.ScriptId : name.Substring(name.LastIndexOf(DataTransformation.UNC_SEPARATOR) + 1);
            var aValue = (object)Array.Find(aCustomFields, c => c.scriptId.Equals(scriptId, StringComparison.OrdinalIgnoreCase));
            if (aValue != null)
            {
                if (aField == null)
                {
                    // A column found only at read time is cached under its full name so later
                    // reads reuse its Field.
                    aField = new Field((SearchColumnCustomField)aValue) { Name = name };
                    mFieldsLut[name] = aField;
                }
                // Wrapped in an array so GetFieldValue can take element zero the same way as for
                // ordinary columns; null is returned when no column matches.
                aValue = new[] { aValue };
            }
            return aValue;
        }

        object GetRefValue(object value)
        {
            var aValue = value;
            // References become their internal id, followed by INTERNAL_EXTERNAL_ID_SEPARATOR and
            // the external id when one is set; every other value is returned unchanged.
            if (aValue is RecordRef)
            {
                var aRecordRef = (RecordRef)aValue;
                var aInternalId = aRecordRef.internalId;
                if (!string.IsNullOrEmpty(aRecordRef.externalId))
                {
                    aInternalId += $"{DataTransformation.INTERNAL_EXTERNAL_ID_SEPARATOR}{aRecordRef.externalId}";
                }
                aValue = aInternalId;
            }
            else if (aValue is ListOrRecordRef)
            {
                var aListOrRecordRef = (ListOrRecordRef)aValue;
                var aInternalId = aListOrRecordRef.internalId;
                aValue = aListOrRecordRef.internalId;
                if (!string.IsNullOrEmpty(aListOrRecordRef.externalId))
                {
                    aInternalId += $"{DataTransformation.INTERNAL_EXTERNAL_ID_SEPARATOR}{aListOrRecordRef.externalId}";
                }
                aValue = aInternalId;
            }
            return aValue;
        }
    }
}

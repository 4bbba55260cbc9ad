/*
 * Describes one SSIS pipeline column built from one of three NetSuite sources: a CLR property, a
 * customization field record, or a custom search column. Each constructor maps its source's type
 * to an SSIS DataType, leaving precision and scale at zero. Only columns that stay DT_WSTR get a
 * nonzero length. The values are exposed through IField, with FieldType giving the DataType as an
 * int. Name and IsKey can be changed after construction; the other values are fixed once the
 * constructor finishes.
 */
using System;
using System.Reflection;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.NetSuite
{
    internal sealed class Field : IField
    {
        private string name;
        private bool isKey;
        private DataType dataType;
        private int length;
        private int precision;
        private int scale;
        private string internalId;
        /// <summary>
        /// Only the Record constructor replaces this default, so fields built from a property or a
        /// search column report _textArea as CustomType.
        /// </summary>
        private CustomizationFieldType customType = CustomizationFieldType._textArea;
        private string scriptId;

        /// <summary>
        /// Checks the property's exact CLR type, and the first match returns early. This
        /// constructor leaves name, internalId and scriptId unset. For example, an int or long?
        /// property matches none of the five checks and becomes DT_WSTR with length 250.
        /// </summary>
        public Field(PropertyInfo propertyInfo)
        {
            dataType = DataType.DT_WSTR;
            length = 0;
            precision = 0;
            scale = 0;
            if (propertyInfo.PropertyType == typeof(bool))
            {
                dataType = DataType.DT_BOOL;
                return;
            }
            if (propertyInfo.PropertyType == typeof(long))
            {
                dataType = DataType.DT_I8;
                return;
            }
            if (propertyInfo.PropertyType == typeof(double))
            {
                dataType = DataType.DT_R8;
                return;
            }
            if (propertyInfo.PropertyType == typeof(DateTime))
            {
                dataType = DataType.DT_DBTIMESTAMP;
                return;
            }
            if (propertyInfo.PropertyType == typeof(byte[]))
            {
                dataType = DataType.DT_IMAGE;
                return;
            }
            // Reached only when no check above matched, so only string-mapped columns carry a
            // length here.
            length = 250;
        }

        public Field(Record field)
        {
            // Label, internalId and fieldType are read by property name through Utils.GetProperty,
            // so any record object exposing those names is accepted.
            name = (string)Utils.GetProperty(field, "label");
            dataType = DataType.DT_WSTR;
            length = 0;
            precision = 0;
            scale = 0;
            internalId = (string)Utils.GetProperty(field, "internalId");
            // This cast throws if the record's "fieldType" property is null or is not a
            // CustomizationFieldType.
            customType = (CustomizationFieldType)Utils.GetProperty(field, "fieldType");
            switch (customType)
            {
                case CustomizationFieldType._checkBox:
                    dataType = DataType.DT_BOOL;
                    break;
                case CustomizationFieldType._currency:
                    dataType = DataType.DT_CY;
                    break;
                case CustomizationFieldType._date:
                    dataType = DataType.DT_DBDATE;
                    break;
                case CustomizationFieldType._datetime:
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;
                case CustomizationFieldType._integerNumber:
                    dataType = DataType.DT_I4;
                    break;
                case CustomizationFieldType._decimalNumber:
                case CustomizationFieldType._percent:
                    dataType = DataType.DT_R8;
                    break;
                case CustomizationFieldType._document:
                case CustomizationFieldType._inlineHTML:
                case CustomizationFieldType._longText:
                case CustomizationFieldType._richText:
                    dataType = DataType.DT_NTEXT;
                    break;
                // Field types with no case above, such as _textArea, stay DT_WSTR and take the
                // record's maxLength. A null maxLength converts to 0 and, like an explicit 0,
                // becomes 250.
                default:
                    length = Convert.ToInt32(Utils.GetProperty(field, "maxLength"));
                    if (length == 0) {
                        length = 250;
                    }
                    break;
            }
            // scriptId is read by reflection on the record's base type, as a public instance
            // property getter. InvokeMember throws if that base type has no such property.
            scriptId = (string)((object)field).GetType().BaseType.InvokeMember("scriptId", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, field, new object[] { });
        }

        /// <summary>
        /// Name and scriptId both take the column's scriptId. The type is chosen by the runtime
        /// class name, so any subclass not listed, for example a string or select column, falls to
        /// DT_WSTR with length 250.
        /// </summary>
        public Field(SearchColumnCustomField searchColumnCustomField)
        {
            name = (scriptId = searchColumnCustomField.scriptId);
            dataType = DataType.DT_WSTR;
            length = 0;
            precision = 0;
            scale = 0;
            internalId = searchColumnCustomField.internalId;
            switch (searchColumnCustomField.GetType().Name)
            {
                case "SearchColumnDateCustomField":
                    dataType = DataType.DT_DBTIMESTAMP;
                    break;
                case "SearchColumnDoubleCustomField":
                    dataType = DataType.DT_R8;
                    break;
                case "SearchColumnLongCustomField":
                    dataType = DataType.DT_I8;
                    break;
                case "SearchColumnBooleanCustomField":
                    dataType = DataType.DT_BOOL;
                    break;
                default:
                    length = 250;
                    break;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public bool IsKey
        {
            get
            {
                return isKey;
            }
            set
            {
                isKey = value;
            }
        }

        /// <summary>
        /// Exposes the DataType enum as its numeric value, so IField callers need not reference the
        /// SSIS wrapper type.
        /// </summary>
        public int FieldType => (int) dataType;

        public int Length => length;
        public int Precision => precision;
        public int Scale => scale;
        internal string InternalId => internalId;
        internal CustomizationFieldType CustomType => customType;
        internal string ScriptId => scriptId;

    }
}

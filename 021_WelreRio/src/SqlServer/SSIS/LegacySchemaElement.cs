/*
 * Describes one element of a schema tree: a name, a type name, size details, an optional field ID
 * and child elements in Fields. The MongoDB BSON attributes leave out zero sizes and a null
 * FieldId or Fields when serializing, and they ignore Parent and IsBindable. Parent links are
 * therefore not stored, and SetParent rebuilds them for a whole tree by walking each element's
 * Fields.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    sealed class LegacySchemaElement
    {
        string name = string.Empty;
        int length;
        int precision;
        int scale;
        string type = string.Empty;
        int? fieldId;
        List<LegacySchemaElement> fields;

        LegacySchemaElement parent;

        public LegacySchemaElement()
        {
        }

        /// <summary>
        /// Setting each top-level Parent to null runs the Parent setter, which walks down Fields
        /// and points every nested element at its container.
        /// </summary>
        public static void SetParent(List<LegacySchemaElement> elements)
        {
            foreach (LegacySchemaElement element in elements)
                element.Parent = null;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [BsonIgnoreIfDefault, BsonDefaultValue(0)]
        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        [BsonDefaultValue(0), BsonIgnoreIfDefault]
        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        [BsonDefaultValue(0), BsonIgnoreIfDefault]
        public int Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Stores the name in lower case and remaps two names: the TypeNames.Text name becomes
        /// TypeNames.String, and "longtext" becomes TypeNames.Text.
        /// </summary>
        public string Type
        {
            get { return type; }
            set
            {
                string v = value.ToLower();
                switch (v)
                {
                    case TypeNames.Text:
                        type = TypeNames.String;
                        break;
                    case "longtext":
                        type = TypeNames.Text;
                        break;
                    default:
                        type = v;
                        break;
                }
            }
        }

        [MongoDB.Bson.Serialization.Attributes.BsonIgnoreIfNull]
        public int? FieldId
        {
            get { return fieldId; }
            set { fieldId = value; }
        }

        [MongoDB.Bson.Serialization.Attributes.BsonIgnoreIfNull]
        public List<LegacySchemaElement> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        [BsonIgnore]
        public LegacySchemaElement Parent
        {
            get
            {
                return parent;
            }
            // Assigning a parent recurses through the whole subtree below this element, setting
            // each child's Parent to its direct container.
            set
            {
                parent = value;
                if (fields != null)
                    foreach (LegacySchemaElement field in fields)
                        field.Parent = this;
            }
        }

        [BsonIgnore]
        public bool IsBindable
        {
            // Elements typed as CMSObject or RecordObject are not bindable; the comparison uses
            // the stored, lowercased type name.
            get
            {
                return type != TypeNames.CMSObject && type != TypeNames.RecordObject;
            }
        }
    }
}

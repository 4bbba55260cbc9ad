/*
 * A tree node describing one schema field: a name, a type, sizes, an optional field ID and child
 * Fields that nest the same way. The MongoDB BSON attributes leave zero sizes and null IDs or
 * children out of the stored document. Parent is not stored, so after loading a tree, SetParent
 * rebuilds the back-links through the Parent setter.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    sealed class LegacySchemaElement
    {
        string name = String.Empty;
        List<LegacySchemaElement> fields;
        int length;
        int precision;
        int scale;
        string type = String.Empty;
        int? fieldId;
        LegacySchemaElement parent;

        public LegacySchemaElement()
        {
        }

        /// <summary>
        /// Each root gets a null parent, and through the Parent setter every descendant is linked
        /// to the element that contains it.
        /// </summary>
        public static void SetParent(List<LegacySchemaElement> elements)
        {
            foreach (var element in elements)
                element.Parent = null;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        /// <summary>
        /// Zero is left out when writing BSON and is the value used when the field is missing on
        /// read.
        /// </summary>
        [BsonDefaultValue(0)]
        [BsonIgnoreIfDefault]
        public int Length
        {
            get { return length; }
            set { length = value; }
        }
        
        [BsonDefaultValue(0)]
        [BsonIgnoreIfDefault]
        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        [BsonIgnoreIfDefault]
        [BsonDefaultValue(0)] 
        public int Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public string Type
        {
            get { return type; }
            // The value is lowercased and two aliases are mapped: "TEXT" becomes "string", "Int"
            // becomes "integer", "Date" becomes "date". A null value throws from ToLower.
            set {
                var lowered = value.ToLower();
                switch (lowered)
                {
                    case "text":
                        type = "string";
                        break;
                    case "int":
                        type = "integer";
                        break;
                    default:
                        type = lowered;
                        break;
                }
            }
        }
        
        [BsonIgnoreIfNull]
        public int? FieldId
        {
            get { return fieldId; }
            set { fieldId = value; }
        }

        [BsonIgnoreIfNull]
        public List<LegacySchemaElement> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        [BsonIgnore]
        public LegacySchemaElement Parent
        {
            get { return parent; }
            // Setting a parent also points each child at this element, and that recurses down the
            // whole subtree.
            set
            {
                parent = value;
                if (fields != null)
                    foreach (var @field in fields)
                        @field.Parent = this;
            }
        }

        [BsonIgnore]
        public bool IsBindable
        {
            // Only the "container" and "group" types are not bindable. Because Type lowercases on
            // set, "Group" counts too, while the empty default type is bindable.
            get { return !("container".Equals(type) || "group".Equals(type)); }
        }
    }
}

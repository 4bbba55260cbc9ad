/*
 * Builds a tree of Field definitions from a sample JSON document. An array is described by its
 * first element. Each object key becomes a Field; nested objects and arrays of objects recurse
 * into Component arrays. Scalars get a DataType or a "{Value}" template, and containers that yield
 * no fields fall back to a composite template.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using WelreRio.Rest.Configuration;
using LitJson;

namespace WelreRio.SqlServer.SSIS
{
    static class ResourceFieldsBuilder
    {
        public static Field[] FromJsonSample(JsonData root)
        {
            // An empty root object or array gives null; a scalar root continues and becomes a
            // single field named "value".
            if ((root.IsArray || root.IsObject) && root.Count <= 0)
                return null;

            // Only the first element is sampled: [{"a":1},{"b":2}] yields field a only.
            if (root.IsArray)
                root = root[0];

            return GetFieldsFromObject(root);
        }

        static Field[] GetFieldsFromObject(JsonData data)
        {
            List<Field> fields = new List<Field>();

            // A value that is not an object, such as the 5 left after sampling the root [5], is
            // wrapped as one field named "value" (an Int64).
            if (data != null && data.IsObject)
            {
                foreach (KeyValuePair<string, JsonData> item in (IEnumerable)data)
                {
                    Field field = GetField(item);
                    fields.Add(field);
                }
            }
            else
            {
                Field field = GetField(new KeyValuePair<string, JsonData>("value", data));
                fields.Add(field);
            }

            // The count can be zero only for an object with no keys, since every other path adds
            // one field; callers treat that null as "use a template".
            return fields.Count == 0 ? null : fields.ToArray();
        }

        static Field GetField(KeyValuePair<string, JsonData> jsonItem)
        {
            Field field = new Field { Name = jsonItem.Key };

            JsonData data = jsonItem.Value;
            // A null JSON value gets only the template, with no DataType.
            if (data == null)
            {
                field.Template = "{Value}";
                return field;
            }

            // Int maps to Int64, Double to Double and Boolean to Boolean; every other kind,
            // including String and Long, gets only the "{Value}" template.
            switch (data.GetJsonType())
            {
                case JsonType.Boolean:
                    field.DataType = "Boolean";
                    break;
                case JsonType.Int:
                    field.DataType = "Int64";
                    break;
                case JsonType.Double:
                    field.DataType = "Double";
                    break;
                default:
                    field.Template = "{Value}";
                    break;
                case JsonType.Object:
                    SetObjectField(data, field);
                    break;
                case JsonType.Array:
                    SetArrayField(data, field);
                    break;
            }

            return field;
        }

        private static void SetObjectField(JsonData data, Field field)
        {
            // An empty nested object yields a null Component and becomes a composite template.
            field.Component = GetFieldsFromObject(data);
            if (field.Component == null)
                SetCompositeAsTemplate(field);
        }

        static void SetArrayField(JsonData data, Field field)
        {
            // Only an array whose first element is an object or array gets a wrapper field marked
            // IsArray; {"items":[{"id":1}]} gives items → [IsArray wrapper → id Int64], while
            // {"tags":["x"]} becomes a composite template.
            if (data.Count > 0 && data[0] != null && (data[0].IsArray || data[0].IsObject))
            {
                Field compositeField = new Field { IsArray = "true" };
                compositeField.Component = GetFieldsFromObject(data[0]);
                if (compositeField.Component != null)
                    field.Component = new []{compositeField};
            }

            if (field.Component == null)
                SetCompositeAsTemplate(field);
        }

        /// <summary>
        /// Template, Composite and IsArray are set as strings, not booleans.
        /// </summary>
        private static void SetCompositeAsTemplate(Field field)
        {
            field.Template = "{Value}";
            field.Composite = "true";
        }
    }
}

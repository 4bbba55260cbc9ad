/*
 * Builds the list of SchemaNode columns for a JSON source, either by reading text already written
 * in schema form or by inferring a schema from a sample document. ExtractSchemaNodes and GetSchema
 * both first ask IsJsonSchemaStructure whether the text has the schema shape. If it does not,
 * InferSchemaFromJsonSample parses it as a sample and ConvertJsonDataToSchemaNode walks it
 * recursively, with MergeSchemaNodes folding repeated array items into one structure and
 * GetDataType naming leaf types. Before parsing, _PreprocessSchema can substitute SSIS variable
 * values into the text through the stored component.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using LitJson;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class JsonFileHelper : BaseFileHelper
    {
        #region Constructors

        /// <summary>
        /// Used only to resolve variable placeholders; it may be null, and then the schema text is
        /// used as given.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.PipelineComponent m_Component;

        public JsonFileHelper(Microsoft.SqlServer.Dts.Pipeline.PipelineComponent component)
        {
            m_Component = component;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the node tree with parent links set. LitJson parse errors are rewrapped with
        /// only their message. Any other failure, including the WrongJSONString error for a scalar
        /// sample, is rewrapped with its full text, so callers always get the same formatted
        /// message.
        /// </summary>
        public override List<SchemaNode> ExtractSchemaNodes(string strSchemaSourceType)
        {
            List<SchemaNode> schema;

            try
            {
                if (IsJsonSchemaStructure(strSchemaSourceType))
                {
                    schema = LitJson.JsonMapper.ToObject<List<SchemaNode>>(strSchemaSourceType);
                }
                else
                {
                    schema = InferSchemaFromJsonSample(strSchemaSourceType);
                }

                // set additional data after Json deserialization
                SchemaNode.SetParent(schema);
            }
            catch (LitJson.JsonException e)
            {
                throw new Exception(String.Format(Res.DataFileSource.IncorrectSchemaString_1P, e.Message));
            }
            catch (Exception e)
            {
                throw new Exception(String.Format(Res.DataFileSource.IncorrectSchemaString_1P, e.ToString()));
            }
            return schema;
        }


        /// <summary>
        /// A scalar at the top gives neither fields nor list, so it is rejected, while an empty
        /// object or array gives an empty list. Example: {"id":1,"tags":["a"]} returns id as DT_I4
        /// and tags holding a list with one DT_WSTR node, also named tags.
        /// </summary>
        public static List<SchemaNode> InferSchemaFromJsonSample(string jsonSchema)
        {
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(jsonSchema);
            SchemaNode node = ConvertJsonDataToSchemaNode(string.Empty, json);

            // top node always has fields
            if (node.fields != null)
            {
                return node.fields;
            }
            // array at top
            if (node.list!= null)
            {
                return node.list;
            }
            throw new Exception(Res.JsonSource.WrongJSONString);
        }

        /// <summary>
        /// Placeholders are replaced before parsing, with dates and numbers written through the two
        /// formatters given here; without a component the text is returned unchanged.
        /// </summary>
        protected override string _PreprocessSchema(string schema)
        {
            // replace SSIS variables with their actual values
            if (m_Component != null)
            {
                return VariablesPlaceholdersHelper.ReplaceValues(schema, m_Component,
                    new VariableValueFormatter.DateFormatter(VariableValueFormatter.ToZeroOffsetUtc),
                    new VariableValueFormatter.NumericFormatter(VariableValueFormatter.ToInvariantNumber),
                    null);
            }
            return schema;
        }

        /// <summary>
        /// The recursion mirrors the JSON: an object becomes a node with fields, an array a node
        /// with list, and anything else a typed leaf.
        /// </summary>
        private static SchemaNode ConvertJsonDataToSchemaNode(string name, JsonData json)
        {
            // Handle null value
            if (json == null)
            {
                // A JSON null has no value to classify, so it becomes a leaf with a fixed type
                // instead of going through GetDataType.
                return new SchemaNode()
                {
                    name = name,
                    type = "STRING",
                };
            }
            // handle complex JSON type
            else if (json.IsObject)
            {
                SchemaNode node = new SchemaNode()
                {
                    name = name,
                    fields = new List<SchemaNode>(),
                };
                foreach (string key in json.Keys)
                {
                    JsonData value = json[key];
                    node.fields.Add(ConvertJsonDataToSchemaNode(key, value));
                }
                return node;
            }
            // handle array type
            else if (json.IsArray)
            {
                SchemaNode node = new SchemaNode()
                {
                    name = name,
                    list = new List<SchemaNode>(),
                };

                // Infer the structure of the array items
                foreach (JsonData item in json)
                {
                    // Items take the array's own name, so scalar items collapse into one entry.
                    // Object items are flattened, with their fields added straight to list rather
                    // than kept as one nested object node.
                    SchemaNode itemNode = ConvertJsonDataToSchemaNode(name, item);

                    if (itemNode.fields != null)
                    {
                        // add missing fields incrementally
                        foreach (SchemaNode field in itemNode.fields)
                        {
                            // Matching is by name only. The first occurrence keeps its type, so
                            // [{"a":1},{"a":"x"}] gives a as DT_I4.
                            SchemaNode existingField = node.list.Find(x => x.name == field.name);
                            if (existingField == null)
                            {
                                node.list.Add(field);
                            }
                            else
                            {
                                MergeSchemaNodes(existingField, field);
                            }
                        }
                    }
                    else
                    {
                        // This branch handles scalar and nested-array items. Because they all
                        // share one name, the first item creates the entry and later ones only
                        // merge, so [true,2] stays DT_BOOL.
                        SchemaNode existingItem = node.list.Find(x => x.name == itemNode.name);
                        if (existingItem == null)
                        {
                            node.list.Add(itemNode);
                        }
                        else
                        {
                            MergeSchemaNodes(existingItem, itemNode);
                        }
                    }
                }

                return node;
            }
            // handle primitive types
            else
            {
                return new SchemaNode()
                {
                    name = name,
                    type = GetDataType(json),
                };
            }
        }

        /// <summary>
        /// Adds to targetNode each child of sourceNode it lacks, matching by name at every level
        /// and recursing on matches. Only fields are merged into fields and list into list. Leaf
        /// types are never changed, and when fields sit on one side and list on the other, nothing
        /// is merged.
        /// </summary>
        private static void MergeSchemaNodes(SchemaNode targetNode, SchemaNode sourceNode)
        {
            if (targetNode.fields!=null && sourceNode.fields!=null)
            {
                foreach (SchemaNode sourceField in sourceNode.fields)
                {
                    SchemaNode existingField = targetNode.fields.Find(x => x.name == sourceField.name);
                    if (existingField == null)
                    {
                        targetNode.fields.Add(sourceField);
                    }
                    else
                    {
                        MergeSchemaNodes(existingField, sourceField);
                    }
                }
            }

            if (targetNode.list != null && sourceNode.list != null)
            {
                foreach (SchemaNode sourceItem in sourceNode.list)
                {
                    SchemaNode existingField = targetNode.list.Find(x => x.name == sourceItem.name);
                    if (existingField == null)
                    {
                        targetNode.list.Add(sourceItem);
                    }
                    else
                    {
                        MergeSchemaNodes(existingField, sourceItem);
                    }
                }
            }
        }


        /// <summary>
        /// A blank input or a valid schema comes back as is, and a sample is replaced by the schema
        /// JSON inferred from it. Any failure falls back to the input, so bad JSON does not throw
        /// here.
        /// </summary>
        public static string GetSchema(string strSchemaSourceType)
        {
            if (String.IsNullOrWhiteSpace(strSchemaSourceType))
            {
                return strSchemaSourceType;
            }

            try
            {
                // if it is valid schema, just return the original string
                if (IsJsonSchemaStructure(strSchemaSourceType))
                {
                    return strSchemaSourceType;
                }
                // Infer the structure from JSON sample
                List<SchemaNode> inferredSchemaNodes = InferSchemaFromJsonSample(strSchemaSourceType);
                return GetSchemaJsonFromNodes(inferredSchemaNodes);
            }
            catch
            {
                return strSchemaSourceType;
            }
        }


        /// <summary>
        /// True only for a top-level array whose every element passes IsValidNodeStructure; invalid
        /// JSON gives false instead of throwing. An empty array counts as a schema with no nodes. A
        /// sample whose objects use only schema keys and include name is also read as a schema.
        /// </summary>
        private static bool IsJsonSchemaStructure(string json)
        {
            try
            {
                JsonData data = LitJson.JsonMapper.ToObject(json);

                // validate top node
                if (!data.IsArray)
                {
                    return false;
                }

                foreach (JsonData node in data)
                {
                    if (!IsValidNodeStructure(node))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// fields and list are recursed into only when they are arrays, and other values for them
        /// pass unchecked. The values of type, length, precision and scale are not checked.
        /// </summary>
        private static bool IsValidNodeStructure(JsonData jsonData)
        {
            // Define the set of allowed keys
            HashSet<string> allowedKeys = new HashSet<string> { "name", "type", "length", "precision", "scale", "fields", "list" };

            if (!jsonData.IsObject)
            {
                return false;
            }

            // Check if all keys in the JSON are in the allowed set
            foreach (string key in jsonData.Keys)
            {
                if (!allowedKeys.Contains(key))
                {
                    return false; // Invalid key found
                }
            }

            // required "name" field
            if (!jsonData.Keys.Contains("name"))
            {
                return false;
            }

            // Validate nested fields
            if (jsonData.Keys.Contains("fields") && jsonData["fields"].IsArray)
            {
                foreach (JsonData item in jsonData["fields"])
                {
                    if (!IsValidNodeStructure(item))
                    {
                        return false;
                    }
                }
            }

            // Validate nested list
            if (jsonData.Keys.Contains("list") && jsonData["list"].IsArray)
            {
                foreach (JsonData item in jsonData["list"])
                {
                    if (!IsValidNodeStructure(item))
                    {
                        return false;
                    }
                }
            }

            // All checks passed, the object is valid
            return true;
        }

        /// <summary>
        /// Checks run in this order. An integer that fits in Int32 is reported as DT_I4, a larger
        /// one as DT_I8. Strings and anything else not matched are reported as DT_WSTR, the type
        /// names the schema check reads.
        /// </summary>
        private static string GetDataType(JsonData json)
        {
            if (json.IsBoolean)
            {
                return "DT_BOOL";
            }
            else if (json.IsInt)
            {
                return "DT_I4";
            }
            else if (json.IsLong)
            {
                return "DT_I8";
            }
            else if (json.IsDouble)
            {
                // A number parsed as a double, such as 1.5, gives DT_R8.
                return "DT_R8";
            }
            else 
            {
                return "DT_WSTR";
            }
        }
        #endregion
    }
}

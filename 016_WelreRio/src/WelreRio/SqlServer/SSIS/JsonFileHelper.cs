using LitJson;
using Microsoft.SqlServer.Dts.Pipeline;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Helper class containing common methods for parsing JSON structure.
	/// </summary>
	internal sealed class JsonFileHelper : BaseFileHelper
	{
		#region PRIVATE FIELDS

		private PipelineComponent component;

		/// <summary>
		/// Keys allowed in a JSON object describing a schema node.
		/// </summary>
		private static readonly HashSet<string> SchemaNodeKeys = GetSchemaNodeKeys();
		#endregion

		#region CONSTRUCTORS

		public JsonFileHelper(PipelineComponent component)
		{
			this.component = component;
		}
		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Returns schema nodes contained in the specified source schema string.
		/// In case of invalid schema string throws an exception.
		/// The schema string could be either JSON schema representation of the source object list (in such case no parsing is performed)
		/// or a sample JSON string, from which the schema will be inferred.
		/// </summary>
		public override List<SchemaNode> ExtractSchemaNodes(string schema)
		{
			List<SchemaNode> nodes;

			try
			{
				// Check JSON schema for correctness
				if (CheckJsonSchemaString(schema))
				{
					// Text that already passes the schema check is read directly as a list of
					// nodes; anything else is treated as sample data.
					nodes = JsonMapper.ToObject<List<SchemaNode>>(schema);
				}
				else
				{
					nodes = InferSchemaFromJsonSample(schema);
				}
				// Parent links are set after either path, so inferred and given nodes end up with
				// the same structure.
				SchemaNode.SetParent(nodes);
			}
			catch (JsonException ex)
			{
				// For JSON parser exceptions throw an exception.					
				throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P, ex.Message));
			}
			catch (Exception ex)
			{
				// For other exceptions throw an exception.					
				throw new Exception(string.Format(Res.DataFileSource.IncorrectSchemaString_1P, ex.ToString()));
			}
			return nodes;
		}

		/// <summary>
		/// Parses the sample JSON string and returns schema nodes inferred from it.
		/// </summary>
		public static List<SchemaNode> InferSchemaFromJsonSample(string sample)
		{
			JsonData jsonData = JsonMapper.ToObject(sample);

			// The root gets an empty name. A top-level object yields its fields and a top-level
			// array yields its merged items; a bare scalar has neither and throws.
			SchemaNode rootNode = InferSchemaNodeFromJsonData(string.Empty, jsonData);
			if (rootNode.fields != null)
			{
				return rootNode.fields;
			}
			else if (rootNode.list != null)
			{
				return rootNode.list;
			}

			throw new Exception(Res.JsonSource.WrongJSONString);
		}
		#endregion

		#region PROTECTED METHODS

		protected override string _PreprocessSchema(string schema)
		{
			if (component != null)
			{
				return VariablesPlaceholdersHelper.ReplaceValues(schema, component, VariableValueFormatter.ToZeroOffsetUtc, VariableValueFormatter.ToInvariantNumber);
			}
			return schema;
		}
		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// A null value becomes DT_WSTR because no type can be inferred from it. Objects map to
		/// fields, arrays map to list, and scalars map to a typed leaf.
		/// </summary>
		private static SchemaNode InferSchemaNodeFromJsonData(string key, JsonData data)
		{
			if (data == null)
			{
				return new SchemaNode() { name = key, type = SchemaNodeType.DT_WSTR };
			}
			else if (data.IsObject)
			{
				SchemaNode objectNode = new SchemaNode() { name = key, fields = new List<SchemaNode>() };

				foreach (string nestedKey in data.Keys)
				{
					JsonData nestedData = data[nestedKey];

					objectNode.fields.Add(InferSchemaNodeFromJsonData(nestedKey, nestedData));
				}
				return objectNode;
			}
			else if (data.IsArray)
			{
				SchemaNode arrayNode = new SchemaNode() { name = key, list = new List<SchemaNode>() };

				foreach (JsonData nestedData in (IEnumerable)data)
				{
					// Items take the array's own key as their name. Scalar items therefore share
					// one name and merge into a single node, while object items contribute their
					// fields to the array's list.
					SchemaNode itemNode = InferSchemaNodeFromJsonData(key, nestedData);
					if (itemNode.fields != null)
					{
						foreach (SchemaNode field in itemNode.fields)
						{
							// Fields are matched by name only, so the first occurrence of a field
							// sets its type. Later occurrences can only add nested fields or
							// items.
							SchemaNode existingField = arrayNode.list.Find(j => j.name == field.name);
							if (existingField == null)
							{
								arrayNode.list.Add(field);
							}
							else
							{
								// If the fields is found already, it may differ by type or is a nested object,
								// try merging them in a union schema node.
								MergeSchemaNodes(existingField, field);
							}
						}
					}
					else
					{
						SchemaNode existingItem = arrayNode.list.Find(l => l.name == itemNode.name);
						if (existingItem == null)
						{
							arrayNode.list.Add(itemNode);
						}
						else
						{
							MergeSchemaNodes(existingItem, itemNode);
						}
					}
				}
				return arrayNode;
			}
			else
			{
				string type = GetJsonDataSchemaNodeType(data);
				return new SchemaNode() { name = key, type = type };
			}
		}

		/// <summary>
		/// Recursively performs merge of the source schema node into the target one based on the content of the source one.
		/// </summary>
		private static void MergeSchemaNodes(SchemaNode targetNode, SchemaNode sourceNode)
		{
			// Only fields and list are merged. A type differing between two occurrences is
			// ignored, and a node whose target is a scalar while the source is an object gains
			// nothing.
			if (targetNode.fields != null && sourceNode.fields != null)
			{
				foreach (SchemaNode sourceField in sourceNode.fields)
				{
					SchemaNode existingField = targetNode.fields.Find(j => j.name == sourceField.name);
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
					SchemaNode existingItem = targetNode.list.Find(l => l.name == sourceItem.name);
					if (existingItem == null)
					{
						targetNode.list.Add(sourceItem);
					}
					else
					{
						MergeSchemaNodes(existingItem, sourceItem);
					}
				}
			}
		}

		/// <summary>
		/// Returns the JSON schema string for the specified definition. If the definition is a sample JSON string,
		/// the schema is inferred from it; otherwise the definition is returned as is.
		/// </summary>
		public static string GetSchema(string definition)
		{
			// Empty or whitespace text is returned unchanged and is never parsed.
			if (string.IsNullOrWhiteSpace(definition))
			{
				return definition;
			}
			try
			{
				// Check JSON schema for correctness
				if (CheckJsonSchemaString(definition))
				{
					return definition;
				}

				// Infer schema from the sample data.
				return GetSchemaJsonFromNodes(InferSchemaFromJsonSample(definition));
			}
			catch
			{
				return definition;
			}
		}

		/// <summary>
		/// Checks if specified schema json string is a valid schema string.
		/// </summary>
		/// <returns>True if schema is valid; otherwise, false.</returns>
		private static bool CheckJsonSchemaString(string jsonString)
		{
			try
			{
				JsonData data = JsonMapper.ToObject(jsonString);
				// A schema must be a top-level array of node objects. A sample whose top level is
				// an object always fails here and is inferred instead.
				if (!data.IsArray)
				{
					return false;
				}

				foreach (object item in (IEnumerable)data)
				{
					if (!IsSchemaNodeData((JsonData)item))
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
		/// Checks if specified JSON data describes a schema node, including its nested nodes.
		/// </summary>
		private static bool IsSchemaNodeData(JsonData data)
		{
			if (!data.IsObject)
			{
				return false;
			}

			foreach (string key in data.Keys)
			{
				// Any key that is not a public SchemaNode field or property rejects the whole
				// text. This keeps a sample array like [{"name":"x","age":1}] from passing as a
				// schema.
				if (!SchemaNodeKeys.Contains(key))
				{
					return false;
				}
			}

			if (!data.Keys.Contains(nameof(SchemaNode.name)))
			{
				return false;
			}

			// A fields or list value that is not an array is not checked here.
			if (data.Keys.Contains(nameof(SchemaNode.fields)) && data[nameof(SchemaNode.fields)].IsArray)
			{
				foreach (object field in (IEnumerable)data[nameof(SchemaNode.fields)])
				{
					if (!IsSchemaNodeData((JsonData)field))
					{
						return false;
					}
				}
			}

			if (data.Keys.Contains(nameof(SchemaNode.list)) && data[nameof(SchemaNode.list)].IsArray)
			{
				foreach (object item in (IEnumerable)data[nameof(SchemaNode.list)])
				{
					if (!IsSchemaNodeData((JsonData)item))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the schema node type matching the specified JSON value.
		/// </summary>
		private static string GetJsonDataSchemaNodeType(JsonData data)
		{
			if (data.IsBoolean)
			{
				return SchemaNodeType.DT_BOOL;
			}
			// The order matters: small integers map to DT_I4, larger ones to DT_I8, and
			// non-integers to DT_R8. Strings and anything else fall back to DT_WSTR.
			if (data.IsInt)
			{
				return SchemaNodeType.DT_I4;
			}
			if (data.IsLong)
			{
				return SchemaNodeType.DT_I8;
			}
			if (data.IsDouble)
			{
				return SchemaNodeType.DT_R8;
			}
			return SchemaNodeType.DT_WSTR;
		}

		/// <summary>
		/// Builds the allowed key set by reflection, so adding a public member to SchemaNode widens
		/// what counts as a schema.
		/// </summary>
		private static HashSet<string> GetSchemaNodeKeys()
		{
			HashSet<string> keys = new HashSet<string>();

			foreach (FieldInfo field in typeof(SchemaNode).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				keys.Add(field.Name);
			}
			foreach (PropertyInfo property in typeof(SchemaNode).GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				keys.Add(property.Name);
			}
			return keys;
		}

		#endregion
	}


}

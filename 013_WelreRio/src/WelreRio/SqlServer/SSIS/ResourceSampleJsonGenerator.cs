using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using WelreRio.Rest.Configuration;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Generates a sample JSON based on the schema definition of a resource field configuration.
	/// </summary>
	internal sealed class ResourceSampleJsonGenerator
	{
		/// <summary>
		/// Maps a template or resource name to its field definition; a null result makes a template
		/// print NOT_FOUND and an array template add no fields.
		/// </summary>
		private readonly Func<string, Field> resolveResource;
		private System.Text.StringBuilder jsonBuilder;
		private JsonWriter jsonWriter;

		public ResourceSampleJsonGenerator(Func<string, Field> resolveResource)
		{
			this.resolveResource = resolveResource;
		}

		/// <summary>
		/// Each call replaces the builder and writer, so one instance must not generate two samples
		/// at once.
		/// </summary>
		public string GenerateSampleJson(Field[] fields)
		{
			// Creates a StringBuilder object to store the generated JSON
			jsonBuilder = new StringBuilder();

			// Creates a JsonWriter object using the StringBuilder object, and turns on PrettyPrint
			jsonWriter = new JsonWriter(jsonBuilder)
			{
				PrettyPrint = true
			};

			ProcessFields(fields);

			var json = jsonBuilder.ToString();
			// If the JSON starts with '[{', remove the first two characters
			if (json.StartsWith("[{"))
			{
				// Drops the "[{" a root unnamed array writes first, with the matching closing
				// brace and bracket.
				json = json.Substring(2, json.LastIndexOf('}') - 2);
			}

			return json;
		}

		private void ProcessFields(Field[] fields)
		{
			// If there are no fields, return
			if (fields == null || fields.Length == 0)
			{
				return;
			}

			// If there is one field, and it is an array and has no name, process it as an array
			if (fields.Length == 1 && fields[0].IsArray == "true" && fields[0].Name == null)
			{
				ProcessArray(fields[0]);
				return;
			}

			// Start the JSON object
			jsonWriter.WriteObjectStart();

			// Loop through each field
			foreach (var field in fields)
			{
				// If the field has a name, write the name to the JSON object
				if (field.Name != null)
				{
					jsonWriter.WritePropertyName(field.Name);
				}

				// If the field is an array, process it as an array
				if (field.IsArray == "true")
				{
					// Checks run in priority order: array, composite, template, data type,
					// components; the first match wins for each field.
					ProcessArray(field);
					continue;
				}

				// If the field is composite, write an empty object
				if (field.Composite == "true")
				{
					jsonWriter.WriteObjectStart();
					jsonWriter.WriteObjectEnd();
					continue;
				}

				// If the field has a template, process the template
				if (field.Template != null)
				{
					ProcessTemplate(field.Template);
					continue;
				}

				// If the field has a data type, write the appropriate data type to the JSON object
				if (field.DataType != null)
				{
					WriteDataType(field);
					continue;
				}

				// If the field has components, process each component
				if (field.Component != null)
				{
					// Writes a nested object; with a name it becomes that property's value,
					// otherwise it is written directly inside the current object.
					ProcessFields(field.Component);
					continue;
				}

				// Finally, if the field has a name, write a null value
				if (field.Name != null)
				{
					// An unnamed field with nothing to describe writes nothing, so no value is
					// left without a property name.
					jsonWriter.Write((string)null);
				}
			}

			// End the JSON object
			jsonWriter.WriteObjectEnd();
		}

		private void ProcessArray(Field field)
		{
			// Start the JSON array
			jsonWriter.WriteArrayStart();

			// Create a list of fields to process
			List<Field> fieldsToProcess = new List<Field>();

			// If the field has a template, get the corresponding fields and add them to the list
			if (field.Template != null)
			{
				// Template fields come before the field's own components, so on a duplicate name
				// both are written in that order.
				var templateFields = resolveResource(field.Template)?.Component;
				if (templateFields != null)
				{
					fieldsToProcess.AddRange(templateFields);
				}
			}

			// Add the component fields to the list
			if (field.Component != null)
			{
				fieldsToProcess.AddRange(field.Component);
			}

			// Process the fields
			ProcessFields(fieldsToProcess.ToArray());

			// End the JSON array
			jsonWriter.WriteArrayEnd();
		}

		private void ProcessTemplate(string template)
		{
			// Write the appropriate JSON value based on the template provided
			switch (template)
			{
				// These built-in placeholders are checked before the resolver, so a resource with
				// the same name is never used for them.
				case "{{auto+}}": 
					jsonWriter.Write("0");
					return;
				case "{{uuid}}":
					jsonWriter.Write("9557d714-0ca1-420b-927f-c7189582292f");
					return;
				case "{{datestamp}}":
					jsonWriter.Write(DateTime.Now.ToString("yyyy-MM-dd"));
					return;
			}

			// Get the field corresponding to the template
			var field = resolveResource(template);

			// If the field is not null and it is not a data type, process its component
			if (field != null)
			{
				if (field.DataType != null)
				{
					WriteDataType(field);
				}
				else
				{
					ProcessFields(field.Component);
				}
			}
			else
			{
				// If the field is not found, write an error message
				jsonWriter.Write($"NOT_FOUND({template})");
			}
		}

		private void WriteDataType(Field field)
		{
			// Data type names must match the enum names exactly, since Enum.Parse here is
			// case-sensitive.
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType;
			try
			{
				// Convert the string data type to its corresponding enum value
				dataType = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType)Enum.Parse(typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType), field.DataType);
			}
			catch(Exception)
			{
				// If the data type is not found, throw an exception
				throw new Exception("Type not found: " + field.DataType);
			}

			// Write the appropriate JSON value based on the data type
			switch (dataType)
			{
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
					jsonWriter.Write(true);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
					jsonWriter.Write(1.1m);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
					jsonWriter.Write(DateTime.Today.ToString("yyyy-MM-dd"));
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
					jsonWriter.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
					jsonWriter.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
					jsonWriter.Write(12345.12345M);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID:
					jsonWriter.Write(Guid.NewGuid().ToString());
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
					jsonWriter.Write(int.MaxValue);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
					jsonWriter.Write(long.MaxValue);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
					jsonWriter.Write("2011-09-14T09:17:28");
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
					jsonWriter.Write("09:17:28");
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
					jsonWriter.Write("2011-09-14T09:17:28.22Z");
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
					jsonWriter.Write(123.456789);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
					jsonWriter.Write(ulong.MaxValue);
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
					// TrimEnd removes the trailing space when Length is null or empty, e.g.
					// "Sample String " becomes "Sample String".
					jsonWriter.Write(("Sample Long String " + field.Length).TrimEnd());
					return;
				case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
					jsonWriter.Write(("Sample String " + field.Length).TrimEnd());
					return;
				default:
					// Types without a sample value write their own enum name, e.g. "DT_UI1".
					jsonWriter.Write(dataType.ToString());
					return;
			}
		}
	}
}

/*
 * Builds a pretty-printed sample JSON document from a tree of Field descriptions, writing a
 * placeholder value for each leaf. GenerateSampleJson creates a new writer, and buildFields walks
 * the fields recursively. Arrays go through buildArray, template references through buildTemplate,
 * and typed leaves through buildDataType. Named templates are looked up with the getTemplate
 * delegate passed to the constructor. The builder and writer are instance fields that each call
 * replaces, so concurrent calls on one instance would write into the same output.
 */
using System;
using System.Text;
using WelreRio.Rest.Configuration;
using LitJson;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ResourceSampleJsonGenerator
    {
        /// <summary>
        /// Maps a template name to its Field definition and may return null. Both array templates
        /// and value templates are resolved through it.
        /// </summary>
        private readonly Func<string, Field> getTemplate;

        private StringBuilder stringBuilder;
        private JsonWriter jsonWriter;

        public ResourceSampleJsonGenerator(Func<string, Field> getTemplate)
        {
            this.getTemplate = getTemplate;
        }

        public string GenerateSampleJson(Field[] fields)
        {
            // A new builder and writer on every call keep output from an earlier call out of this
            // result.
            stringBuilder = new StringBuilder();
            jsonWriter = new JsonWriter(stringBuilder)
            {
                PrettyPrint = true
            };

            buildFields(fields);

            var json = stringBuilder.ToString();
            // When the root is a nameless array, the text starts with "[{" and that prefix is cut
            // off together with the matching closing brace and bracket, so the result holds only
            // the first element's contents.
            if (json.StartsWith("[{"))
                json = json.Substring(2, json.LastIndexOf('}') - 2);

            return json;
        }

        private void buildFields(Field[] fields)
        {
            if (fields == null || fields.Length == 0)
                return;

            // A single nameless array at the root is written as a bare array instead of being
            // wrapped in an object. The resulting "[{" prefix is what GenerateSampleJson strips.
            if (fields.Length == 1 && fields[0].IsArray == bool.TrueString && fields[0].Name == null)
            {
                buildArray(fields[0]);
                return;
            }

            jsonWriter.WriteObjectStart();
            foreach (var field in fields)
            {
                // A property name is written only when the field has one.
                if (field.Name != null)
                    jsonWriter.WritePropertyName(field.Name);

                // The order of these checks decides which value wins. Array beats composite, which
                // beats template, then DataType, then Component. For example, a field with both
                // Template and DataType set gets the template's value.
                if (field.IsArray == bool.TrueString)
                {
                    buildArray(field);
                }
                else if (field.Composite == bool.TrueString)
                {
                    // A composite field is rendered as an empty object {}.
                    jsonWriter.WriteObjectStart();
                    jsonWriter.WriteObjectEnd();
                }
                else if (field.Template != null)
                {
                    buildTemplate(field.Template);
                }
                else if (field.DataType != null)
                {
                    buildDataType(field);
                }
                else if (field.Component != null)
                {
                    buildFields(field.Component);
                }
                else if (field.Name != null)
                {
                    // A named field with no type, template or components gets an explicit JSON
                    // null.
                    jsonWriter.Write((string)null);
                }
            }
            jsonWriter.WriteObjectEnd();
        }

        private void buildArray(Field field)
        {
            jsonWriter.WriteArrayStart();

            // Template components come first, then the field's own components. All of them are
            // merged into one object, so the array holds a single sample element. If nothing is
            // merged, buildFields writes nothing and the result is [].
            var realFields = new System.Collections.Generic.List<Field>();
            if (field.Template != null)
            {
                // When the template is unknown, the lookup returns null and it is skipped; only
                // the field's own components remain.
                var templateFields = getTemplate(field.Template)?.Component;
                if (templateFields != null)
                {
                    realFields.AddRange(templateFields);
                }
            }
            if (field.Component != null)
            {
                realFields.AddRange(field.Component);
            }
            buildFields(realFields.ToArray());

            jsonWriter.WriteArrayEnd();
        }

        private void buildTemplate(string templateName)
        {
            // Three built-in names produce fixed sample values. Any other name is looked up as a
            // template.
            switch (templateName)
            {
                case "$STRING":
                    jsonWriter.Write("String");
                    break;
                case "$TEXT":
                    jsonWriter.Write("Text");
                    break;
                case "$DATETIME":
                    jsonWriter.Write(DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss"));
                    break;
                default:
                    var template = getTemplate(templateName);
                    if (template != null)
                    {
                        // A template with a DataType renders one scalar. Otherwise its components
                        // are rendered as a nested object.
                        if (template.DataType != null)
                            buildDataType(template);
                        else
                            buildFields(template.Component);
                    }
                    else
                    {
                        // An unknown template does not throw. Instead a visible marker string is
                        // written into the sample.
                        jsonWriter.Write($"!!!{templateName} not found!!!");
                    }
                    break;
            }
        }

        private void buildDataType(Field field)
        {
            DataType type;
            try
            {
                // The name must match a member of the SSIS DataType enum. Any parse failure,
                // including a null name, is rethrown as an exception that names the bad value.
                type = (DataType)Enum.Parse(typeof (DataType), field.DataType);
            }
            catch (Exception)
            {
                throw new Exception("Unkown data type " + field.DataType);
            }

            switch (type)
            {
                case DataType.DT_BOOL:
                    jsonWriter.Write(true);
                    break;
                case DataType.DT_CY:
                    jsonWriter.Write((decimal) 1.1);
                    break;
                case DataType.DT_DBDATE:
                    jsonWriter.Write(DateTime.Today.ToString("yyyy-MM-dd"));
                    break;
                case DataType.DT_DBTIME:
                    jsonWriter.Write(DateTime.Now.ToString("HH:mm:ss"));
                    break;
                case DataType.DT_DBTIMESTAMP:
                    jsonWriter.Write(DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss"));
                    break;
                case DataType.DT_DECIMAL:
                    jsonWriter.Write(12345.12345m);
                    break;
                case DataType.DT_GUID:
                    jsonWriter.Write(Guid.NewGuid().ToString());
                    break;
                case DataType.DT_I4:
                    // The integer types use their maximum values, which shows the full range the
                    // column can hold.
                    jsonWriter.Write(int.MaxValue);
                    break;
                case DataType.DT_I8:
                    jsonWriter.Write(long.MaxValue);
                    break;
                case DataType.DT_IMAGE:
                    jsonWriter.Write("Image");
                    break;
                case DataType.DT_NTEXT:
                    jsonWriter.Write("NText");
                    break;
                case DataType.DT_TEXT:
                    jsonWriter.Write("Text");
                    break;
                case DataType.DT_R8:
                    jsonWriter.Write(123.456789);
                    break;
                case DataType.DT_UI8:
                    jsonWriter.Write(ulong.MaxValue);
                    break;
                case DataType.DT_WSTR:
                    // The length is appended to the label, and TrimEnd removes the trailing space
                    // when no length is set. For example, length 50 gives "WString 50", and no
                    // length gives "WString".
                    jsonWriter.Write(("WString " + field.Length).TrimEnd());
                    break;
                case DataType.DT_STR:
                    jsonWriter.Write(("String " + field.Length).TrimEnd());
                    break;
                default:
                    // Any other type is written as its enum name.
                    jsonWriter.Write(type.ToString());
                    break;
            }
        }
    }
}

/*
 * Loads a JavaScript parameter script into a Jurassic engine through JavaScriptExecutionHelper and
 * treats each property on the prototype of the resulting Parameters object as one parameter
 * descriptor. The constructor only runs the script. CheckParametersConfiguration must run next: it
 * rebuilds the error lists, turns plain values into descriptor objects with Type, Value,
 * DefaultValue and Name, and runs every attribute and type check. Revalidate repeats the checks
 * without rebuilding the descriptors. Validate runs the per-parameter and global script
 * validators. The descriptor's DefaultValue holds the live value, which CopyValues, the XML export
 * and PasteFromClipboard keep in step with the caller's m_parametersValues dictionary. The Errors
 * property merges all error sources.
 */
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds the parsed script state and the accumulated validation results for one task or
    /// component. Subclasses can add root-object setup and component checks through the protected
    /// virtual members.
    /// </summary>
    public class JavaScriptParametersStorage
    {
        /// <summary>
        /// Selects between task and component behaviour: component-only checks in
        /// _SetObjectParameters, ReinitializeMetadata in Revalidate, the validateScript or
        /// validateExpression fallback in _GlobalValidate, and the special load-error messages in
        /// Errors.
        /// </summary>
        protected bool m_isTask;
        protected string m_taskOrComponentName;
        protected string m_jsCode;
        /// <summary>
        /// Parameters object taken from the helper after the script ran. Its prototype's own
        /// properties are the parameter descriptors. When it is null, every descriptor walk below
        /// is skipped.
        /// </summary>
        protected ObjectInstance m_setupObject;
        protected JavaScriptExecutionHelper m_executionHelper;
        /// <summary>
        /// General error messages. A new list is created at the start of
        /// CheckParametersConfiguration and Revalidate, and the validators append to it.
        /// </summary>
        protected List<string> m_errors;
        /// <summary>
        /// Per-parameter results of the script Validate functions, keyed by parameter name. Each
        /// Validate run replaces or removes the entry for that name instead of appending, and
        /// Revalidate does not clear it.
        /// </summary>
        protected Dictionary<string, string> m_individualValidationErrors = new Dictionary<string, string>();
        /// <summary>
        /// Message from the last global validation that had an expression. It is null when that
        /// check passed.
        /// </summary>
        protected string m_checkError;
        /// <summary>
        /// Names of parameters that failed a check. It is created only in
        /// CheckParametersConfiguration, so Revalidate and _GetProperties rely on that call having
        /// run first.
        /// </summary>
        protected List<string> m_wrongParameters;
        /// <summary>
        /// Exception thrown while the script's top level ran. It is kept so that Errors can report
        /// it and Validate can return false for it.
        /// </summary>
        protected Exception m_exceptionOnLoad;
        protected Dictionary<string, UserDefinedFunction> m_textDialogValidation;
        /// <summary>
        /// Caller-owned dictionary of configured values, changed in place. SetDefaultValue seeds
        /// missing keys, and CopyValues and PasteFromClipboard overwrite or remove entries.
        /// </summary>
        protected IDictionary m_parametersValues;
        protected Hashtable m_constantValues;
        protected bool m_hasNonEssential;
        /// <summary>
        /// Script expression evaluated by _GlobalValidate. When it is empty, a call to the root
        /// object's Validate function is built instead.
        /// </summary>
        string m_validateExpression;
        /// <summary>
        /// Package connections. They are handed to the helper, used to turn connection IDs into
        /// names on XML export, and used to turn names back into IDs on paste.
        /// </summary>
        protected Connections m_connections;
        bool m_isInteractiveMode;

        /// <summary>
        /// Runs the script right away, so ExecutionHelper and ExceptionOnLoad are set once
        /// construction finishes. No validation happens until CheckParametersConfiguration is
        /// called.
        /// </summary>
        public JavaScriptParametersStorage(bool isTask, string taskOrComponentName, string jsCode, string jsFullFileName, IDictionary parametersValues, string validateExpression, Connections connections, bool isInteractiveMode)
        {
            m_isTask = isTask;
            m_taskOrComponentName = taskOrComponentName;
            m_jsCode = jsCode;
            m_parametersValues = parametersValues;
            m_validateExpression = validateExpression;
            m_connections = connections;
            m_isInteractiveMode = isInteractiveMode;
            InitAndExecute(jsCode, jsFullFileName);
        }

        /// <summary>
        /// Creates a fresh helper and runs the script. Errors thrown by the console setup or the
        /// script are stored instead of thrown, so a broken script still yields an object that can
        /// report them through Errors.
        /// </summary>
        void InitAndExecute(string jsCode, string jsFileName)
        {
            m_executionHelper = new JavaScriptExecutionHelper(m_isTask, true, m_isInteractiveMode);
            m_exceptionOnLoad = null;
            try
            {
                m_executionHelper.SetupVSConsole(m_taskOrComponentName);
                // When no file name is given, a resource name is used as the script's source name.
                m_executionHelper.Engine.Execute(new StringScriptSource(jsCode, jsFileName ?? Res.JavaScript.ScriptNameIntoDebugger));
            }
            catch (Exception ex)
            {
                m_exceptionOnLoad = ex;
            }

            // This runs outside the try block so the Parameters object is fetched even when the
            // script threw. Any exception from WrapParameters itself propagates to the
            // constructor.
            m_executionHelper.WrapParameters();
            m_setupObject = m_executionHelper.Parameters;
        }

        /// <summary>
        /// Turns every prototype property into a descriptor object and checks it twice: once on the
        /// raw shape and once on Value against the declared type. It also seeds and reads
        /// m_parametersValues. For example, a script property Count: "5" with no descriptor becomes
        /// { Value: "5", Type: { Type: "string" }, Name: "Count" }. A property { Type: "int",
        /// Value: "5" } keeps its object, its Type is wrapped to { Type: "int" },
        /// m_parametersValues["Count"] is seeded with 5 if absent, and DefaultValue receives the
        /// stored value. Keys that fail either check are added to m_wrongParameters and left as
        /// they are.
        /// </summary>
        void _GetProperties()
        {
            Dictionary<string, ObjectInstance> newParameterCreator = new Dictionary<string, ObjectInstance>();
            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                //property key
                string propertyKey = property.Key.ToString();

                //property
                object propertyObject = property.Value;
                // A JS Date is an ObjectInstance subclass. Unwrapping it to its DateTime value
                // here lets a date literal pass the scalar check in _ValidateProperty. Left as a
                // DateInstance, its CLR type would be rejected there.
                ObjectInstance propertyObjectInstance = propertyObject as ObjectInstance;
                if (propertyObjectInstance is DateInstance)
                {
                    propertyObject = (propertyObjectInstance as DateInstance).Value;
                    propertyObjectInstance = null;
                }
                // First check on the raw value. Scalars must be bool, DateTime, int, double or
                // string. A plain object must have a usable Type member.
                if (_ValidateProperty(propertyKey, propertyObject))
                {
                    //property is JS object
                    if (propertyObjectInstance == null)
                    {
                        // A scalar becomes a new descriptor object. It is collected in
                        // newParameterCreator and only written back to the prototype after the
                        // loop.
                        propertyObjectInstance = m_executionHelper.Engine.Object.Construct();

                        // assign initial properties - value
                        propertyObjectInstance["Value"] = propertyObject;

                        // save this object instance for later assignment
                        newParameterCreator[propertyKey] = propertyObjectInstance;

                        ObjectInstance newType = m_executionHelper.Engine.Object.Construct();

                        // The type name comes from the CLR type of the raw value. For example, a
                        // double gives "double", a string gives "string", and a DateTime from an
                        // unwrapped Date gives "datetime".
                        newType["Type"] = GetJavaScriptType(propertyObject.GetType());
                        propertyObjectInstance["Type"] = newType;
                    }
                    else
                    {
                        //Type
                        object type = propertyObjectInstance["Type"];
                        // A Type written as a plain string such as "int", or a missing Type, is
                        // rewritten as an object { Type: ... }. That gives later code, such as
                        // GetType, PasteFromClipboard and the XML export, one shape to read.
                        ObjectInstance typeObjectInstance = type as ObjectInstance;
                        if (typeObjectInstance == null)
                        {
                            typeObjectInstance = m_executionHelper.Engine.Object.Construct();
                            if (type != Undefined.Value && type != null)
                                typeObjectInstance["Type"] = type;
                            propertyObjectInstance["Type"] = typeObjectInstance;
                        }
                    }
                    // Writing the key into the descriptor lets script functions that receive the
                    // descriptor, such as the per-parameter Validate, see which parameter they
                    // got.
                    propertyObjectInstance["Name"] = propertyKey;

                    // get type backwards compatible and read the default value
                    Type valueType = GetParameterType(propertyObjectInstance);
                    // A DefaultValue declared by the script is treated as the initial Value and
                    // then cleared. From here on DefaultValue holds the configured value, which is
                    // the slot that CopyValues and the XML export read.
                    object valueObject = propertyObjectInstance["DefaultValue"];
                    if (valueObject != null)
                    {
                        propertyObjectInstance["Value"] = valueObject;
                        propertyObjectInstance["DefaultValue"] = null;
                    }

                    // The same Date-to-DateTime unwrapping as above, applied to the Value member
                    // so that the type check below sees a DateTime.
                    valueObject = propertyObjectInstance["Value"];
                    if (valueObject is DateInstance)
                        propertyObjectInstance["Value"] = (valueObject as DateInstance).Value;

                    // Second check: Value must fit the declared type. Strings for int, double and
                    // date must parse, and that is what keeps the parses inside SetDefaultValue
                    // from throwing.
                    if (_ValidateProperty(propertyKey, valueType, propertyObjectInstance))
                    {
                        // Seeds m_parametersValues with the converted Value when the key is
                        // absent; the returned value is unused. When Value is not null, the key
                        // therefore exists afterwards, so the else branch below is reached only
                        // for a null Value with no stored entry.
                        SetDefaultValue(propertyKey, propertyObjectInstance["Value"], valueType);

                        if (m_parametersValues.Contains(propertyKey))
                        {
                            // assign the static parameter application value
                            propertyObjectInstance["DefaultValue"] = TypeUtilities.WrapClrValues(m_executionHelper.Engine, m_parametersValues[propertyKey]);
                        }
                        else
                        {
                            // initialize with default values
                            object assignValue = JavaScriptUtils.AdjustParameterValue(valueType, null);
                            // The value comes from AdjustParameterValue for the declared type with
                            // a null input.
                            propertyObjectInstance["DefaultValue"] = assignValue;
                        }
                    }
                    else
                    {
                        // The value does not match its declared type. The descriptor stays in
                        // place but is marked as wrong.
                        m_wrongParameters.Add(propertyKey);
                    }
                }
                else
                {
                    // The raw shape was rejected. For a scalar this means no descriptor object is
                    // created and the prototype keeps the raw value, which _SetObjectParameters
                    // later flags again.
                    m_wrongParameters.Add(propertyKey);
                }
            }

            // assign new properties at the end to avoid changing the collection we are iterating on.
            foreach (KeyValuePair<string, ObjectInstance> pair in newParameterCreator)
                m_setupObject.Prototype[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Runs every attribute and type-specific check on each descriptor. With
        /// warningsOnlyOnErrors true, a property that now passes is removed from m_wrongParameters.
        /// With false, the list can only grow. A prototype value that is not an ObjectInstance
        /// marks the parameter as wrong and is skipped.
        /// </summary>
        void _SetObjectParameters(bool warningsOnlyOnErrors)
        {
            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                //property key
                string propertyKey = property.Key.ToString();

                //property
                ObjectInstance propertyObjectInstance = property.Value as ObjectInstance;
                // Raw values that were never wrapped into descriptors, because they failed
                // _GetProperties, land here.
                if (propertyObjectInstance == null)
                {
                    if (!m_wrongParameters.Contains(propertyKey))
                        m_wrongParameters.Add(propertyKey);
                    continue;
                }
                // The option check below compares this Value, not the configured DefaultValue,
                // against the element type of Values.
                object propertyValue = propertyObjectInstance["Value"];

                // Each validator call sits on the left of the ||, so every check runs even after
                // an earlier failure. One pass therefore reports every problem of a parameter into
                // m_errors.
                bool hasErrors = false;

                // validate custom fields
                hasErrors = !_ValidateDescription(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateCategory(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateReadonly(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateRequired(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateSubtype(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateSubtypeRefreshAction(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateValidateFunction(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateVisibleExpression(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateEnabled(propertyKey, propertyObjectInstance) || hasErrors;
                hasErrors = !_ValidateOrder(propertyKey, propertyObjectInstance) || hasErrors;

                // validate type etc.
                string typeString;
                ObjectInstance typeObjectInstance;
                // typeString differs from "string" only when typeObjectInstance exists. The
                // type-specific validators below index typeObjectInstance only after matching
                // their own type name, which keeps that object present when they use it.
                GetType(propertyObjectInstance, out typeString, out typeObjectInstance);
                hasErrors = !_ValidateJavaScriptType(propertyKey, typeString, typeObjectInstance) || hasErrors;
                hasErrors = !_ValidateFile(propertyKey, typeString, typeObjectInstance) || hasErrors;
                hasErrors = !_ValidateOption(propertyKey, typeString, typeObjectInstance, propertyValue) || hasErrors;
                hasErrors = !_ValidateScriptReference(propertyKey, typeString, typeObjectInstance) || hasErrors;
                hasErrors = !_ValidateExpressionReference(propertyKey, typeString, typeObjectInstance) || hasErrors;
                hasErrors = !_ValidateChoice(propertyKey, typeString, typeObjectInstance) || hasErrors;
                hasErrors = !_ValidateList(propertyKey, typeString, typeObjectInstance) || hasErrors;
                hasErrors = !_ValidateConnectionReference(propertyKey, typeString, typeObjectInstance) || hasErrors;

                // call custom validation - only for components
                hasErrors = (!m_isTask && _ValidateComponentParameters(propertyKey, typeString, typeObjectInstance, propertyValue)) || hasErrors;

                if (hasErrors)
                {
                    if (!m_wrongParameters.Contains(propertyKey))
                        m_wrongParameters.Add(propertyKey);
                }
                else
                {
                    // Only the revalidation pass removes names. In the first pass a name added by
                    // _GetProperties stays even if these checks succeed.
                    if (warningsOnlyOnErrors) 
                        m_wrongParameters.Remove(propertyKey);
                }
            }
        }

        /// <summary>
        /// Full configuration check. It starts with empty error and wrong-parameter lists, so
        /// anything found by an earlier run is discarded.
        /// </summary>
        internal void CheckParametersConfiguration()
        {
            m_errors = new List<string>();
            m_wrongParameters = new List<string>();

            // Connections are passed to the helper before the root-object hook and the descriptor
            // walk, both of which can call script code.
            if (m_executionHelper != null)
                m_executionHelper.SetupConnections(m_connections);

            // Virtual hook; the base version does nothing.
            _SetupRootObjectProperties();
            
            if (m_setupObject != null)
            {
                // Normalisation must come before _SetObjectParameters, which skips every prototype
                // value that is not a descriptor object.
                _GetProperties();

                _SetObjectParameters(false);
            }
        }

        /// <summary>
        /// Lighter pass after values change. It clears m_errors but keeps m_wrongParameters and
        /// does not rerun _GetProperties, so CheckParametersConfiguration must have run before.
        /// Parameters that now pass leave the wrong list because of the true argument.
        /// </summary>
        internal void Revalidate()
        {
            m_errors = new List<string>();

            if (m_setupObject != null)
                _SetObjectParameters(true);

            // For components, the metadata expression runs before Validate, so the script
            // validators see its effects.
            if (!m_isTask)
                ReinitializeMetadata();

            Validate();
        }

        /// <summary>
        /// Once loaded, the executionHelper.Parameters can be update. The values need to be copied back to the IDTSParameters container.
        /// </summary>
        public void CopyValues()
        {
            // Nothing is copied when the script produced no Parameters object.
            if (m_setupObject == null)
                return;

            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                //property key
                string propertyKey = property.Key.ToString();

                ObjectInstance propertyObjectInstance = property.Value as ObjectInstance;

                // DefaultValue is the live value. An undefined value, or one that unwraps to null,
                // removes the key so that no stale entry survives. Any other value is stored in
                // its unwrapped form.
                object value = propertyObjectInstance["DefaultValue"];
                if (value == Undefined.Value)
                {
                    m_parametersValues.Remove(propertyKey);
                    continue;
                }
                object adjValue = TypeUtilities.UnwrapClrValues(value);
                if(adjValue == null)
                {
                    m_parametersValues.Remove(propertyKey);
                    continue;
                }

                m_parametersValues[propertyKey] = adjValue;
            }
        }

        /// <summary>
        /// Get all values as XML to store in the package.
        /// You can use the resulting string to replace the values in the IDTSParameters.
        /// </summary>
        /// <returns>The copy contents as XML.</returns>
        public string GetParametersValuesAsXml()
        {
            // An empty string, rather than an empty records element, signals that there is nothing
            // to export.
            if (m_setupObject == null)
                return string.Empty;

            // Stays true when every parameter was skipped, so that case also returns an empty
            // string.
            bool isEmpty = true;

            //format:
            //<records>
            //    <character>A</character>
            //    <number>65</number>
            //</records>
            XmlDocument xmldoc = new XmlDocument();
            XmlElement recordsElem = xmldoc.CreateElement(String.Empty, "records", String.Empty);
            xmldoc.AppendChild(recordsElem);

            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                //property key
                string propertyKey = property.Key.ToString();
                ObjectInstance propertyObjectInstance = property.Value as ObjectInstance;

                // Undefined, null and whitespace-only string values are skipped. These parameters
                // are absent from the XML, so pasting it later leaves them untouched.
                object value = propertyObjectInstance["DefaultValue"];
                if (value == Undefined.Value)
                    continue;

                object adjValue = TypeUtilities.UnwrapClrValues(value);
                if (adjValue == null)
                    continue;

                //create a new XmlElement and append it to recordsElem
                if((adjValue as string) != null && string.IsNullOrWhiteSpace(adjValue as string))
                    continue;

                // Connection parameters store a connection ID and are exported by connection name.
                // PasteFromClipboard maps the name back to the ID of the connection with that name
                // in the target package. When no connection has the ID, the ID itself is written.
                if(propertyObjectInstance["Type"] is ObjectInstance && (propertyObjectInstance["Type"] as ObjectInstance)["Type"] as string == "connection")
                {
                    string id = adjValue as string;
                    foreach (ConnectionManager con in m_connections)
                    {
                        if(con.ID == id)
                        {
                            adjValue = con.Name;
                            break;
                        }
                    }
                }

                XmlElement newElem = xmldoc.CreateElement(String.Empty, propertyKey, String.Empty);
                recordsElem.AppendChild(newElem);

                // The invariant culture keeps the text independent of locale. For example, a
                // double 1.5 is written as "1.5" on every machine, and the paste parses it with
                // the same culture.
                string strValue = Convert.ToString(adjValue, CultureInfo.InvariantCulture);
                // Values with CR, LF, tab or markup characters are wrapped by a helper so they
                // survive the XML round trip. PasteFromClipboard reverses this.
                if (new string[] {"\r", "\n", "\t", "<", ">", "&"}.Any(a => strValue.Contains(a)))
                    strValue = Utils.ConvertStringToCDATAwCRLF(strValue);

                //Set the value of the XmlElement.
                newElem.InnerXml = strValue;
                isEmpty = false;
            }

            if (isEmpty)
                return string.Empty;

            using (var sw = new StringWriter())
            {
                var xmlSettings = new System.Xml.XmlWriterSettings();
                xmlSettings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(sw, xmlSettings))
                {
                    xmldoc.WriteTo(writer);
                    // The writer is flushed explicitly because the string is read before the
                    // writer is disposed. Without the flush the buffered output could be missing
                    // from the result.
                    writer.Flush();

                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// Paste properties from clipboard.
        /// </summary>
        /// <param name="clipboardText">Format:
        ///    <records>
        ///     <character>A</character>
        ///     <number>65</number>
        ///    </records>
        /// </param>
        /// <returns>List with errors.</returns>
        public ICollection<string> PasteFromClipboard(string clipboardText)
        {
            List<string> result = new List<string>();

            XmlDocument xmldoc;
            try
            {
                // A parse failure is returned as the only error and nothing is applied.
                xmldoc = Utils.LoadXmlDocSafe(clipboardText);
            }
            catch(Exception ex)
            {
                result.Add(ex.Message);
                return result;
            }
            // Without a Parameters object, or with blank text, nothing is applied and the result
            // is empty.
            if (m_setupObject == null || string.IsNullOrWhiteSpace(clipboardText))
                return result;

            // Only direct children of the root element are read. Each element name must equal a
            // parameter key, and names that match no descriptor object are ignored.
            foreach (XmlNode node in xmldoc.DocumentElement.ChildNodes)
            {
                string fieldName = node.Name;
                string fieldValue = node.InnerXml;
                // InnerXml keeps any CDATA markup written by the export, and CDATA sections
                // contain "!". Any value containing "!" is therefore passed to the reverse helper.
                if (fieldValue.Contains("!"))
                    fieldValue = Utils.ConvertCDATAToStringwCRLF(fieldValue);

                ObjectInstance parameterobj;
                if ((parameterobj = m_setupObject[fieldName] as ObjectInstance) != null)
                {
                    // Expects the object form of Type produced by _GetProperties. Type names are
                    // matched as written here, without the lower-casing that GetType applies.
                    ObjectInstance typeObj = parameterobj["Type"] as ObjectInstance;
                    string type = typeObj["Type"] as string;

                    try
                    {
                        object value = null;
                        switch (type)
                        {
                            case "connection":
                                // Maps the exported connection name back to an ID in this package.
                                // With no matching name, value stays null and the field is skipped
                                // without an error.
                                foreach (ConnectionManager con in m_connections)
                                {
                                    if (con.Name == fieldValue)
                                    {
                                        value = con.ID;
                                        break;
                                    }
                                }
                                break;
                            case "bool":
                                // Convert.ToBoolean accepts only "True" or "False" in any case. A
                                // text such as "1" throws, and the failure is reported for this
                                // field.
                                value = Convert.ToBoolean(fieldValue, CultureInfo.InvariantCulture);
                                break;
                            case "int":
                                // Non-integer text such as "1.5" throws here and becomes an error
                                // entry for this field.
                                value = Convert.ToInt32(fieldValue, CultureInfo.InvariantCulture);
                                break;
                            case "double": 
                                value = Convert.ToDouble(fieldValue, CultureInfo.InvariantCulture);
                                break;
                            case "datetime":
                                // The parsed DateTime is wrapped into an engine value before it is
                                // stored.
                                value = TypeUtilities.WrapClrValues(parameterobj.Engine, Convert.ToDateTime(fieldValue, CultureInfo.InvariantCulture));
                                break;
                            case "option":
                                // Text is accepted only when it equals the string form of one
                                // element of Values. With Values given as a function, or with no
                                // matching element, value stays null and the field is skipped.
                                if (typeObj["Values"].GetType().IsAssignableFrom(typeof(ArrayInstance)))
                                {
                                    ArrayInstance values = (ArrayInstance)typeObj["Values"];
                                    int count = Convert.ToInt32(values.Length);
                                    for (int i = 0; i < count; i++)
                                    {
                                        string strVal = Convert.ToString(values[i]);
                                        if(strVal == fieldValue)
                                        {
                                            value = strVal;
                                            break;
                                        }
                                    }
                                }
                                break;
                            default:
                                // All other type names, such as string, guid or file, take the
                                // text as it is.
                                value = TypeUtilities.WrapClrValues(parameterobj.Engine, fieldValue);
                                break;
                        }

                        // The value goes into the descriptor and into the dictionary directly, so
                        // no CopyValues call is needed after a paste.
                        if (value != null)
                        { 
                            parameterobj["DefaultValue"] = value;
                            m_parametersValues[fieldName] = value;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Each failing field adds one message, and the loop carries on with the
                        // next element.
                        result.Add("Failed to set property " + fieldName + ", exception: " + ex.Message + "." + Environment.NewLine);
                    }
                }
            }

            return result;
        }

    #region Private Methods
        /// <summary>
        /// Maps the lower-cased inner Type name to a CLR type. A missing Type, or one that is not a
        /// string, is treated as "string". For example, "Int" maps to Int32, and "option" falls
        /// through to string.
        /// </summary>
        protected Type GetParameterType(ObjectInstance propertyObjectInstance)
        {
            string typeString = "string";
            ObjectInstance typeObjectInstance = propertyObjectInstance["Type"] as ObjectInstance;
            if (typeObjectInstance != null)
            {
                object typeObject = typeObjectInstance["Type"];
                if (typeObject is string)
                    typeString = (typeObject as string).ToLower();
            }

            return GetTypeString(typeString);
        }

        /// <summary>
        /// Only the five names listed map to their own CLR types. Every other name, including
        /// option, file, connection and list, maps to string.
        /// </summary>
        static Type GetTypeString(string typeString)
        {
            switch(typeString)
            {
                case "bool": return typeof(bool);
                case "int": return typeof(Int32);
                case "double": return typeof(double);
                case "datetime": return typeof(DateTime);
                case "guid": return typeof(Guid);
            }
            return typeof(string);
        }

        /// <summary>
        /// Inverse of GetTypeString for the raw script values. Any other CLR type produces its full
        /// type name, which GetTypeString later maps back to string.
        /// </summary>
        static string GetJavaScriptType(Type type)
        {
            if (type == typeof(bool)) return "bool";
            if (type == typeof(Int32)) return "int";
            if (type == typeof(double)) return "double";
            if (type == typeof(DateTime)) return "datetime";
            if (type == typeof(string)) return "string";
            if (type == typeof(Guid)) return "guid";
            return type.ToString();
        }

        /// <summary>
        /// Returns components type as object and string.
        /// </summary>
        /// <param name="parameterObject">Parameter object.</param>
        /// <param name="typeString">Type as string.</param>
        /// <param name="typeObjectInstance">Object for complex types.</param>
        protected void GetType(ObjectInstance parameterObject, out string typeString, out ObjectInstance typeObjectInstance)
        {
            typeString = "string";
            typeObjectInstance = parameterObject["Type"] as ObjectInstance;
            if (typeObjectInstance != null)
            {
                object typeObject = typeObjectInstance["Type"];
                if (typeObject is string)
                    typeString = (typeObject as string).ToLower();
            }
        }

        /// <summary>
        /// Lower-cases the text and accepts only "true", "t" or "1". For example, "T" gives true,
        /// while "yes" or "0" give false.
        /// </summary>
        private static bool GetBooleanString(string boolString)
        {
            boolString = boolString.ToLower();
            return boolString.Equals("true") || boolString.Equals("t") || boolString.Equals("1");
        }

        /// <summary>
        /// True for strings, ints and doubles without a fraction. For example, 3.0 passes and 3.5
        /// fails. The int and Order checks use it to accept integral numbers from the engine.
        /// </summary>
        static bool _IsNotComplex(object val)
        {
            return val is string || val is int || (val is double && (int)((double)val) == (double)val);
        }

        /// <summary>
        /// Values that are neither bool nor string return nullValue, just like null does.
        /// </summary>
        protected bool GetBoolean(object value, bool nullValue = false)
        {
            bool bRes = nullValue;
            if (value != null)
            {
                if (value is bool)
                    bRes = (bool)value;
                else if (value is string)
                    bRes = GetBooleanString(value as string);
            }
            return bRes;
        }

        /// <summary>
        /// Converts a script Value to its declared CLR type: strings are parsed into numbers, dates
        /// or booleans, and other values pass through. The converted value is stored in
        /// m_parametersValues only when the name is absent, so an already configured value is never
        /// overwritten. For example, "42" with type int becomes 42, and "yes" with type bool
        /// becomes false.
        /// </summary>
        protected object SetDefaultValue(string name, object defaultValue, Type type)
        {
            object convertedDefaultValue = defaultValue;
            if (defaultValue != null)
            {
                if (type == typeof(bool))
                {
                    convertedDefaultValue = GetBoolean(defaultValue);
                }
                else if (type == typeof(DateTime))
                {
                    if(defaultValue is string)
                        convertedDefaultValue = m_executionHelper.Engine.Date.Construct(defaultValue as string).Value;
                    else
                        convertedDefaultValue = defaultValue;
                }
                else if (type == typeof(int))
                {
                    if (defaultValue is string)
                        convertedDefaultValue = int.Parse(defaultValue as string);
                    else
                        convertedDefaultValue = defaultValue;
                }
                else if (type == typeof(double))
                {
                    if (defaultValue is string)
                        convertedDefaultValue = double.Parse(defaultValue as string);
                    else
                        convertedDefaultValue = defaultValue;
                }

                if (!m_parametersValues.Contains(name))
                    m_parametersValues[name] = convertedDefaultValue;
            }

            return convertedDefaultValue;
        }

        // checks the validity of the JavaScript type for the property
        // error string sample:
        // "Property 'TestType' of type 'System.Object' is not supported."
        bool _ValidateProperty(string name, object value)
        {
            bool bRes = true;

            ObjectInstance objInst = value as ObjectInstance;
            // The exact type test means only a plain object counts as a descriptor. Arrays,
            // functions and other subclasses take the scalar path, where their CLR type is
            // rejected. For example, an array value is reported with its ArrayInstance type name.
            if (objInst == null || objInst.GetType() != typeof(ObjectInstance))
            {
                Type valType = value.GetType();
                if (valType != typeof(bool) && valType != typeof(DateTime) && valType != typeof(int) && 
                        valType != typeof(double) && valType != typeof(string))
                {
                    m_errors.Add(string.Format(Res.JavaScript.TypePropertyErrorShort_3P, name, value, valType));
                    bRes = false;
                }
            }
            else
            {
                // Type may be missing, a string, or a plain object whose own Type is a string.
                // Anything else, such as a number, is rejected.
                object typeProperty = objInst["Type"];
                if (typeProperty != null)
                {
                    string typeString = typeProperty as string;
                    ObjectInstance typeInstance = typeProperty as ObjectInstance;
                    if (typeInstance != null && typeInstance.GetType() == typeof(ObjectInstance))
                    {
                        // Validate the inner type
                        object innerType = typeInstance["Type"];
                        if (innerType != null && !(innerType is string))
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, name, typeProperty, "'Values'"));
                            bRes = false;
                        }
                    }
                    else if (typeString == null)
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringObject_3P, name, typeProperty, "Type"));
                        bRes = false;
                    }
                }
            }

            return bRes;
        }

        /// <summary>
        /// Checks Value against the declared type. For int, both 4 and 4.0 pass while 4.5 fails,
        /// and "4" passes while "four" fails. For double, both int and double pass. For date, the
        /// string must give a valid engine Date. For every other type the Value must be a string,
        /// except for option, whose Value is checked later against the element type of Values. A
        /// null Value always passes.
        /// </summary>
        bool _ValidateProperty(string name, Type type, ObjectInstance objInstance)
        {
            string typeString;
            ObjectInstance typeObjectInstance;
            GetType(objInstance, out typeString, out typeObjectInstance);

            object currentVal = objInstance["Value"];
            bool bRes = true;
            if (currentVal != null)
            {
                //string checking works always
                if (typeof(bool) == type)
                {
                    if (!(currentVal is string) && !(currentVal is bool))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, currentVal, "DefaultValue"));
                        bRes = false;
                    }
                }
                else if (typeof(DateTime) == type)
                {
                    if (!(currentVal is string) && !(currentVal is DateTime))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDateTime_3P, name, currentVal, "DefaultValue"));
                        bRes = false;
                    }
                    else if (currentVal is string && !m_executionHelper.Engine.Date.Construct(currentVal as string).IsValid)
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDateTime_3P, name, currentVal, "DefaultValue"));
                        bRes = false;
                    }
                }
                else if (typeof(int) == type)
                {
                    if (!(currentVal is string) && !_IsNotComplex(currentVal))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorInt_3P, name, currentVal, "DefaultValue"));
                        bRes = false;
                    }
                    else if (currentVal is string)
                    {
                        try
                        {
                            int.Parse(currentVal as string);
                        }
                        catch
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorInt_3P, name, currentVal, "DefaultValue"));
                            bRes = false;
                        }
                    }
                }
                else if (typeof(double) == type)
                {
                    if (!(currentVal is string) && !(currentVal is double) && !(currentVal is int))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDouble_3P, name, currentVal, "DefaultValue"));
                        bRes = false;
                    }
                    else if (currentVal is string)
                    {
                        try
                        {
                            double.Parse(currentVal as string);
                        }
                        catch
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDouble_3P, name, currentVal, "DefaultValue"));
                            bRes = false;
                        }
                    }
                }
                else if (!(currentVal is string) && typeString != "option")
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, name, currentVal, "DefaultValue"));
                    bRes = false;
                }
            }

            return bRes;
        }

        /// <summary>
        /// Description is optional, but when present it must be a non-empty string.
        /// </summary>
        bool _ValidateDescription(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object value = propertyObj["Description"];
            if (value != null)
                bRes = _ValidateMandatoryString(name, value, "Description");
            return bRes;
        }

        /// <summary>
        /// Category follows the same rule: optional, but a non-empty string when present.
        /// </summary>
        bool _ValidateCategory(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object value = propertyObj["Category"];
            if (value != null)
                bRes = _ValidateMandatoryString(name, value, "Category");
            return bRes;
        }

        /// <summary>
        /// Readonly may be absent, a bool or a string. Strings are accepted here without checking
        /// their content.
        /// </summary>
        bool _ValidateReadonly(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object readOnly = propertyObj["Readonly"];
            if (readOnly != null && !(readOnly is string) && !(readOnly is bool))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, readOnly, "Readonly"));
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Same rule as Readonly, applied to the Required member.
        /// </summary>
        bool _ValidateRequired(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object required = propertyObj["Required"];
            if (required != null && !(required is string) && !(required is bool))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, required, "Required"));
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Subtype may be a string, an array of strings, or a function returning one of these.
        /// Every name it yields must be another parameter key. For example, Subtype: ["A", "B"]
        /// with no parameter named B reports B as missing.
        /// </summary>
        bool _ValidateSubtype(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object value = propertyObj["Subtype"];
            if (value != null)
            {
                List<string> dependants;
                bRes = _ValidateStringArrayOrFunctionOrString(name, value, "Subtype", false, out dependants);
                if (bRes)
                {
                    foreach (string dependant in dependants)
                    {
                        if (!_Exists(dependant))
                        {
                            m_errors.Add(string.Format(Res.JavaScript.DependantPropertyError_2P, name, dependant));
                            bRes = false;
                        }
                    }
                }
            }
            return bRes;
        }

        bool _ValidateSubtypeRefreshAction(string name, ObjectInstance propertyObj)
        {
            object value = propertyObj["SubtypeRefreshAction"];
            return _ValidateFunctionIfPresent(name, value, "SubtypeRefreshAction");
        }

        bool _ValidateValidateFunction(string name, ObjectInstance propertyObj)
        {
            object value = propertyObj["Validate"];
            return _ValidateFunctionIfPresent(name, value, "Validate");
        }

        /// <summary>
        /// A function here is called immediately, during validation, by _ValidateBoolFunction.
        /// </summary>
        bool _ValidateVisibleExpression(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object value = propertyObj["VisibleExpression"];
            if (value != null)
                bRes = _ValidateBoolFunction(name, value, "VisibleExpression");
            return bRes;
        }

        bool _ValidateEnabled(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object value = propertyObj["Enabled"];
            if (value != null)
                bRes = _ValidateBoolFunction(name, value, "Enabled");
            return bRes;
        }

        /// <summary>
        /// Order must be a string, an int, or a double without a fraction. For example, 2.5 is
        /// rejected.
        /// </summary>
        bool _ValidateOrder(string name, ObjectInstance propertyObj)
        {
            bool bRes = true;
            object value = propertyObj["Order"];
            if (value != null && !_IsNotComplex(value))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorInt_3P, name, value, "Order"));
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// A connection type must declare ConnectionType as a string, an array of strings or a
        /// function. The collected list itself is discarded.
        /// </summary>
        bool _ValidateJavaScriptType(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;
            if (typeString == "connection")
            {
                object connectionType = typeObjectInstance["ConnectionType"];
                if (connectionType == null)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringArrayFunctionMissing_2P, name, "ConnectionType"));
                    bRes = false;
                }
                else
                {
                    List<string> connectionTypes;
                    bRes = _ValidateStringArrayOrFunctionOrString(name, connectionType, "ConnectionType", false, out connectionTypes);
                }
            }
            return bRes;
        }

        /// <summary>
        /// Filter is optional for file types. When present it follows the string, array or function
        /// rule.
        /// </summary>
        bool _ValidateFile(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;
            if (typeString == "file")
            {
                object filter = typeObjectInstance["Filter"];
                if (filter != null)
                {
                    List<string> filters;
                    bRes = _ValidateStringArrayOrFunctionOrString(name, filter, "Filter", false, out filters);
                }
            }
            return bRes;
        }

        /// <summary>
        /// Accepts a bool or a string, or a script function that is called with the root object as
        /// this. The function's result must be null, a bool or a string. Script exceptions are
        /// reported with the message from GetExceptionMessage, and other exceptions with their full
        /// text.
        /// </summary>
        private bool _ValidateBoolFunction(string name, object value, string valueKey)
        {
            bool bRes = true;

            UserDefinedFunction objFunction = value as UserDefinedFunction;
            if (objFunction == null)
            {
                if (!(value is bool) && !(value is string))
                {
                    m_errors.Add(String.Format(Res.JavaScript.PropertyErrorBoolFunction_3P, name, value, valueKey));
                    bRes = false;
                }
            }
            else
            {
                bool errorOccured = false;
                object returnValue = null;
                try
                {
                    returnValue = objFunction.Call(m_executionHelper.RootObject);
                }
                catch (JavaScriptException ex)
                {
                    m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, valueKey), ex));
                    errorOccured = true;
                    bRes = false;
                }
                catch (Exception ex)
                {
                    m_errors.Add(String.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, valueKey, Res.JavaScript.ExceptionMsg + ex.ToString()));
                    errorOccured = true;
                    bRes = false;
                }
                if (!errorOccured && returnValue != null && !(returnValue is bool) && !(returnValue is string))
                {
                    m_errors.Add(String.Format(Res.JavaScript.PropertyErrorBoolFunctionReturn_3P, name, returnValue, valueKey));
                    bRes = false;
                }
            }

            return bRes;
        }

        /// <summary>
        /// A null value passes. Anything else must be a script-defined function; other callables,
        /// such as built-in functions, are rejected.
        /// </summary>
        private bool _ValidateFunctionIfPresent(string name, object value, string valueKey)
        {
            bool bRes = true;
            if (value == null)
            {
                // ok
            }
            else if (!(value is UserDefinedFunction))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorFunction_3P, name, value, valueKey));
                bRes = false;
            }
            return bRes;
        }

        bool _ValidateMandatoryString(string name, object value, string valueKey)
        {
            bool bRes = true;
            string stringValue = value as string;
            if (string.IsNullOrEmpty(stringValue))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, name, value, valueKey));
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// The key is mandatory and its value must be a non-empty string from values, compared
        /// case-sensitively. For example, Format "x" against { "default", "oneofnotempty" } yields
        /// an error listing 'default', 'oneofnotempty'.
        /// </summary>
        private bool _ValidateMandatoryStringValue(string name, ObjectInstance propertyObj, string valueKey, string[] values)
        {
            bool bRes = true;
            object value = propertyObj[valueKey];
            if (value == null)
            {
                m_errors.Add(String.Format(Res.JavaScript.PropertyErrorMandatory_3P, name, valueKey, "Type"));
                bRes = false;
            }
            else
            {
                string stringValue = value as string;
                if (string.IsNullOrEmpty(stringValue))
                {
                    m_errors.Add(String.Format(Res.JavaScript.PropertyErrorString_3P, name, value, valueKey));
                    bRes = false;
                }
                else if (values != null && values.Length != 0 && Array.IndexOf<string>(values, stringValue) < 0)
                {
                    StringBuilder sbValues = new StringBuilder();
                    for (int i = 0; i < values.Length; ++i)
                    {
                        if (i > 0)
                            sbValues.Append(", ");
                        sbValues.AppendFormat("\'{0}\'", values[i]);
                    }
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringValue_4P, name, stringValue, valueKey, sbValues.ToString()));
                    bRes = false;
                }
            }
            return bRes;
        }


        /// <summary>
        /// Linear, case-sensitive search of the prototype keys. It is used to check that dependants
        /// and references name an existing parameter.
        /// </summary>
        private bool _Exists(string name)
        {
            bool bRes = false;
            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                if (property.Key.ToString() == name)
                {
                    bRes = true;
                    break;
                }
            }
            return bRes;
        }

        /// <summary>
        /// A string gives a one-element list. An array gives its string elements, each non-string
        /// being reported with its index while the loop continues. A function is called and its
        /// result checked again with function set to true. In that second check a function result
        /// is rejected and the "Return" message variants are used, so a function returning another
        /// function fails. For example, a function returning ["a", 1] collects "a" and reports
        /// index 1. valueList is created before any return, so it is never null.
        /// </summary>
        private bool _ValidateStringArrayOrFunctionOrString(string name, object value, string valueKey, bool function, 
                                                            out List<string> valueList)
        {
            bool bRes = true;

            valueList = new List<string>();
            string stringValue = value as string;
            ArrayInstance arrayValue = value as ArrayInstance;
            FunctionInstance functionValue = value as FunctionInstance;
            if (stringValue == null && arrayValue == null)
            {
                if (function || (functionValue == null))
                {
                    m_errors.Add(string.Format((function ? Res.JavaScript.PropertyErrorStringArrayReturnFunction_3P :
                                                                                    Res.JavaScript.PropertyErrorStringArrayFunction_3P), name, value, valueKey));
                    bRes = false;
                    return bRes;
                }
            }
            if (stringValue != null)
            {
                valueList.Add(stringValue);
            }
            else if (arrayValue != null)
            {
                int index = 0;
                foreach (object o in arrayValue.ElementValues)
                {
                    string arrayString = o as string;
                    if (arrayString == null)
                    {
                        m_errors.Add(String.Format((function ? Res.JavaScript.PropertyErrorStringArrayReturn_4P :
                                                                                Res.JavaScript.PropertyErrorStringArray_4P), name, o, valueKey, index));
                        bRes = false;
                    }
                    else
                    {
                        valueList.Add(arrayString);
                    }
                    ++index;
                }
            }
            else if (functionValue != null)
            {
                object returnValue = null;
                bool errorOccured = false;
                try
                {
                    returnValue = JavaScriptUtils.ConvertConcatenatedString(functionValue.Call(m_executionHelper.RootObject));
                }
                catch (JavaScriptException ex)
                {
                    m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, valueKey), ex));
                    errorOccured = true;
                    bRes = false;
                }
                catch (Exception ex)
                {
                    m_errors.Add(string.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, valueKey, Res.JavaScript.ExceptionMsg + ex.ToString()));
                    errorOccured = true;
                    bRes = false;
                }
                if (!errorOccured)
                    bRes = _ValidateStringArrayOrFunctionOrString(name, returnValue, valueKey, true, out valueList);
            }
            return bRes;
        }

        /// <summary>
        /// The key is optional. boolValue stays false when the key is absent or holds the wrong
        /// type, and otherwise comes from GetBoolean.
        /// </summary>
        private bool _ValidateBool(string name, ObjectInstance propertyObj, string valueKey, out bool boolValue)
        {
            bool bRes = true;
            boolValue = false;
            object value = propertyObj[valueKey];
            if (value != null)
            {
                if (!(value is string) && !(value is bool))
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, value, valueKey));
                    bRes = false;
                }
                else
                {
                    boolValue = GetBoolean(value);
                }
            }
            return bRes;
        }

        /// <summary>
        /// Values must be an array, or a function returning an array. All elements must share the
        /// CLR type of the first, which is returned as valuesType. For example, [1, "a"] reports
        /// index 1. An empty array leaves valuesType null, and _ValidateOption then skips its
        /// default-value check. An incoming false bRes stays false.
        /// </summary>
        private bool _ValidateArrayOrFunction(string name, bool bRes, object value, string valueKey, out Type valuesType)
        {
            ArrayInstance arrayValue = value as ArrayInstance;
            FunctionInstance functionValue = value as FunctionInstance;
            valuesType = null;
            if (arrayValue == null && functionValue == null)
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorArrayFunction_3P, name, value, valueKey));
                bRes = false;
            }
            else if (arrayValue != null)
            {
                int index = 0;
                valuesType = null;
                foreach (object o in arrayValue.ElementValues)
                {
                    if (valuesType == null)
                    {
                        valuesType = o.GetType();
                    }
                    else if (valuesType != o.GetType())
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorTypeArray_4P, name, o, valueKey, index));
                        bRes = false;
                    }
                    ++index;
                }
            }
            else if (functionValue != null)
            {
                object returnValue = null;
                bool errorOccured = false;
                try
                {
                    returnValue = JavaScriptUtils.ConvertConcatenatedString(functionValue.Call(m_executionHelper.RootObject));
                }
                catch (JavaScriptException ex)
                {
                    m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, valueKey), ex));
                    errorOccured = true;
                    bRes = false;
                }
                catch (Exception ex)
                {
                    m_errors.Add(string.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, valueKey, Res.JavaScript.ExceptionMsg + ex.ToString()));
                    errorOccured = true;
                    bRes = false;
                }
                if (!errorOccured)
                {
                    ArrayInstance returnArray = returnValue as ArrayInstance;
                    if (returnArray == null)
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorArrayReturn_3P, name, returnValue, valueKey));
                        bRes = false;
                    }
                    else
                    {
                        int index = 0;
                        valuesType = null;
                        foreach (object o in returnArray.ElementValues)
                        {
                            if (valuesType == null)
                            {
                                valuesType = o.GetType();
                            }
                            else if (valuesType != o.GetType())
                            {
                                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorTypeArrayReturn_4P, name, o, valueKey, index));
                                bRes = false;
                            }
                            ++index;
                        }
                    }
                }
            }
            // Date elements are reported as DateTime so that _ValidateOption can compare them with
            // a parsed date default.
            if (valuesType == typeof(DateInstance))
                valuesType = typeof(DateTime);
            return bRes;
        }

        /// <summary>
        /// The key may be absent, which is an error only when mandatory is true, or a string, or a
        /// script function returning a string. With referenced set, the string must be the name of
        /// another parameter. For example, connection: "Conn" requires a parameter named Conn.
        /// </summary>
        private bool _ValidateOptionsChoice(string name, ObjectInstance propertyObj, string valueKey, bool mandatory, bool referenced)
        {
            bool bRes = true;
            object values = propertyObj[valueKey];
            if (values == null)
            {
                if (mandatory)
                {
                    m_errors.Add(String.Format(Res.JavaScript.PropertyErrorMandatory_3P, name, valueKey, "Type"));
                    bRes = false;
                }
            }
            else
            {
                string stringValue = values as string;
                UserDefinedFunction objFunction = values as UserDefinedFunction;
                if (stringValue == null && objFunction == null)
                {
                    m_errors.Add(String.Format(Res.JavaScript.PropertyErrorStringFunction_3P, name, values, valueKey));
                    bRes = false;
                }
                else if (stringValue != null)
                {
                    if (referenced && !_Exists(stringValue))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.DependantPropertyError_3P, name, valueKey, stringValue));
                        bRes = false;
                    }
                }
                else if (objFunction != null)
                {
                    bool errorOccured = false;
                    object returnValue = null;
                    try
                    {
                        returnValue = JavaScriptUtils.ConvertConcatenatedString(objFunction.Call(m_executionHelper.RootObject));
                    }
                    catch (JavaScriptException ex)
                    {
                        m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, valueKey), ex));
                        errorOccured = true;
                        bRes = false;
                    }
                    catch (Exception ex)
                    {
                        m_errors.Add(String.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, valueKey, Res.JavaScript.ExceptionMsg + ex.ToString()));
                        errorOccured = true;
                        bRes = false;
                    }
                    if (!errorOccured)
                    {
                        string stringValueR = returnValue as string;
                        if (stringValueR == null)
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringReturn_3P, name, returnValue, valueKey));
                            bRes = false;
                        }
                        else
                        {
                            if (referenced && !_Exists(stringValueR))
                            {
                                m_errors.Add(string.Format(Res.JavaScript.DependantPropertyError_3P, name, valueKey, stringValueR));
                                bRes = false;
                            }
                        }
                    }
                }
            }
            return bRes;
        }
    #endregion

        #region Virtual Methods
        /// <summary>
        /// Only called for components!.
        /// </summary>
        /// <param name="name">Property name.</param>
        /// <param name="typeString">Type as string.</param>
        /// <param name="typeObjectInstance"></param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>True if there are errors.</returns>
        protected virtual bool _ValidateComponentParameters(string name, string typeString, ObjectInstance typeObjectInstance, object defaultValue)
        {
            bool bRes = false;

            bRes = !_ValidateOneOfNotEmpty(name, typeString, typeObjectInstance) || bRes;
            bRes = !_ValidateOneOfDefaultValue(name, typeString, typeObjectInstance, defaultValue) || bRes;

            return bRes;
        }

        /// <summary>
        /// For oneofnotempty types, Deprecated may be absent, a bool or a string.
        /// </summary>
        bool _ValidateOneOfNotEmpty(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;

            if (typeString == "oneofnotempty")
            {
                object typeValueObject = typeObjectInstance["Deprecated"];
                if (typeValueObject != null && !(typeValueObject is string) && !(typeValueObject is bool))
                {
                    m_errors.Add(String.Format(Res.JavaScript.PropertyErrorBool_3P, name, typeValueObject, "Deprecated"));
                    bRes = false;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Each check is called before the &amp;&amp; bRes, so all of them run and report. The
        /// Format and Option pair "oneofnotempty" with "Single" is rejected even when each value is
        /// valid on its own.
        /// </summary>
        bool _ValidateOneOfDefaultValue(string name, string typeString, ObjectInstance typeObjectInstance, object defaultValue)
        {
            bool bRes = true;

            if (typeString == "oneofdefaultvalue")
            {
                bRes = _ValidateMandatoryStringValue(name, typeObjectInstance, "Format", new string[] { "default", "oneofnotempty" }) && bRes;
                bRes = _ValidateMandatoryStringValue(name, typeObjectInstance, "Option", new string[] { "Deprecated", "Single", "None" }) && bRes;
                bool appendItem;
                bRes = _ValidateBool(name, typeObjectInstance, "AppendItem", out appendItem) && bRes;
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "DefaultSource", false, false) && bRes;

                string format = typeObjectInstance["Format"] as string;
                string option = typeObjectInstance["Option"] as string;
                if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(option) && format == "oneofnotempty" && option == "Single")
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringValueCombination_5P, name, option, "Option", "Format", format));
                    bRes = false;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Choice is optional. connection is mandatory and must name another parameter. The first
        /// assignment sets bRes directly, and the second is combined with it.
        /// </summary>
        bool _ValidateScriptReference(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;

            if (typeString == "validatescript")
            {
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "Choice", false, false);
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "connection", true, true) && bRes;
            }
            return bRes;
        }

        bool _ValidateExpressionReference(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;

            // Same pattern as the script reference above, with Source as the optional member.
            if (typeString == "validateexpression")
            {
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "Source", false, false);
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "connection", true, true) && bRes;
            }
            return bRes;
        }

        /// <summary>
        /// When AppendItem is false and a Value is set, the Value must have the same CLR type as
        /// the elements of Values, after a string is parsed to a date for date options. For
        /// example, Values ["a", "b"] with Value 3 reports a type mismatch. With AppendItem true
        /// the type comparison is skipped.
        /// </summary>
        bool _ValidateOption(string name, string typeString, ObjectInstance typeObjectInstance, object defaultvalue)
        {
            bool bRes = true;
            if (typeString == "option")
            {
                bool appendItem;
                bRes = _ValidateBool(name, typeObjectInstance, "AppendItem", out appendItem);

                object values = typeObjectInstance["Values"];
                if (values == null)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringArrayFunctionMissing_2P, name, "Values"));
                    bRes = false;
                }
                else
                {
                    Type propertyType;
                    bRes = _ValidateArrayOrFunction(name, bRes, values, "Values", out propertyType) && bRes;
                    object objValue = defaultvalue;
                    if (!appendItem && objValue != null && propertyType != null)
                    {
                        if (propertyType == typeof(DateTime) && objValue is string)
                            objValue = m_executionHelper.Engine.Date.Construct(objValue as string).Value;

                        if (objValue.GetType() != propertyType)
                        {
                            m_errors.Add(String.Format(Res.JavaScript.PropertyErrorTypeDefault_3P, name, objValue, "DefaultValue"));
                            bRes = false;
                        }
                    }
                }
            }
            return bRes;
        }

        /// <summary>
        /// ChoiceTypes and ChoiceNames are optional non-empty strings. Validate here is read from
        /// the Type object and is separate from the descriptor's own Validate member.
        /// </summary>
        bool _ValidateChoice(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;

            if (typeString == "choice")
            {
                object choiceTypes = typeObjectInstance["ChoiceTypes"];
                if (choiceTypes != null)
                    bRes = _ValidateMandatoryString(name, choiceTypes, "ChoiceTypes") && bRes;

                object choiceNames = typeObjectInstance["ChoiceNames"];
                if (choiceNames != null)
                    bRes = _ValidateMandatoryString(name, choiceNames, "ChoiceNames") && bRes;

                object validate = typeObjectInstance["Validate"];
                bRes = _ValidateFunctionIfPresent(name, validate, "Validate") && bRes;
            }

            return bRes;
        }

        /// <summary>
        /// A list needs only a valid AppendItem and an optional ItemsSource given as a string or
        /// function.
        /// </summary>
        bool _ValidateList(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;

            if (typeString == "list")
            {
                bool appendItem;
                bRes = _ValidateBool(name, typeObjectInstance, "AppendItem", out appendItem);
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "ItemsSource", false, false) && bRes;
            }

            return bRes;
        }

        /// <summary>
        /// Table, view and column types must name another parameter in their connection member.
        /// </summary>
        bool _ValidateConnectionReference(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool bRes = true;

            if (typeString == "table" || typeString == "view" || typeString == "column")
            {
                bRes = _ValidateOptionsChoice(name, typeObjectInstance, "connection", true, true) && bRes;
            }

            return bRes;
        }
        #endregion
        #region Public Methods


        /// <summary>
        /// Builds a new list on each read, in this order: m_errors, the load exception, the
        /// per-parameter Validate messages, then the global check. It copies m_errors, so
        /// CheckParametersConfiguration or Revalidate must have created that list first.
        /// </summary>
        public List<string> Errors
        {
            get
            {
                List<string> errors = new List<string>(m_errors);
                if(m_exceptionOnLoad != null)
                {
                    JavaScriptException jsExceptionOnLoad = m_exceptionOnLoad as JavaScriptException;
                    if(jsExceptionOnLoad != null)
                    { 
                        // Two exact load messages are replaced by resource messages that depend on
                        // whether this is a task or a component. Any other script error is
                        // formatted with GetExceptionMessage.
                        if (m_isTask && jsExceptionOnLoad.Message == "Property 'Subtype' of type 'undefined' is not supported.")
                            errors.Add(Res.JavaScript.ExceptionWrongTaskScript);
                        else if (!m_isTask && jsExceptionOnLoad.Message == "Property 'SubtypeOptions' of type 'undefined' is not supported.")
                            errors.Add(Res.JavaScript.ExceptionWrongComponentScript);
                        else
                            errors.Add(JavaScriptUtils.GetExceptionMessage(Res.JavaScript.ExceptionDuringGlobalScopeExecution, jsExceptionOnLoad));
                    }
                    else
                        errors.Add(Res.JavaScript.ExceptionDuringGlobalScopeExecution + Res.JavaScript.ExceptionMsg + m_exceptionOnLoad.ToString());
                }
                foreach(KeyValuePair<string, string> kvp in m_individualValidationErrors)
                {
                    errors.Add(kvp.Value);
                }
                if (!string.IsNullOrEmpty(m_checkError))
                    errors.Add(m_checkError);
                return errors;
            }
        }

        public JavaScriptExecutionHelper ExecutionHelper
        {
            get
            {
                return m_executionHelper;
            }
        }

        public Exception ExceptionOnLoad
        {
            get
            {
                return m_exceptionOnLoad;
            }
        }

        public bool IsTask  // for validation only
        {
            get
            {
                return m_isTask;
            }
        }

        /// <summary>
        /// Returns the prototype keys in enumeration order, including those marked as wrong. The
        /// list is empty when there is no Parameters object.
        /// </summary>
        internal List<string> PropertyNames()
        {
            List<string> propnames = new List<string>();
            if (m_setupObject != null)
            {
                foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
                {
                    //property key
                    string propertyKey = property.Key.ToString();

                    propnames.Add(propertyKey);
                }
            }

            return propnames;
        }

        /// <summary>
        /// Calls each descriptor's Validate function with the root object as this and the
        /// descriptor as its only argument. A null, empty or non-string result clears that
        /// parameter's stored message, while a non-empty string stores it and makes the result
        /// false. The global check then runs, and a load exception forces false even when every
        /// check passes.
        /// </summary>
        internal bool Validate()
        {
            bool valid = true;
            if (m_setupObject != null)
            {
                foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
                {
                    //property key
                    string propertyKey = property.Key.ToString();

                    //property
                    ObjectInstance propertyObjectInstance = property.Value as ObjectInstance;
                    UserDefinedFunction objFunction = propertyObjectInstance["Validate"] as UserDefinedFunction;
                    if (objFunction != null)
                    {
                        try
                        {
                            string returnValue = JavaScriptUtils.ConvertConcatenatedString(objFunction.Call(m_executionHelper.RootObject, new object[] { propertyObjectInstance })) as string;
                            // A result that is not a string becomes null through the as cast and
                            // therefore counts as a pass.
                            if (string.IsNullOrEmpty(returnValue))
                            {
                                m_individualValidationErrors.Remove(propertyKey);
                                continue;
                            }
                            string errorString = string.Format(Res.JavaScript.PropertyValidationError_2P, propertyKey, returnValue);
                            m_individualValidationErrors[propertyKey] = errorString;
                            valid = false;
                            continue;
                        }
                        catch (JavaScriptException ex)
                        {
                            string errorString = JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, "Validate", propertyKey), ex);
                            m_individualValidationErrors[propertyKey] = errorString;
                            valid = false;
                        }
                        catch (Exception ex)
                        {
                            string errorString = String.Format(Res.JavaScript.ExceptionDuringFunction_3P, "Validate", propertyKey, Res.JavaScript.ExceptionMsg + ex.ToString());
                            m_individualValidationErrors[propertyKey] = errorString;
                            valid = false;
                        }
                    }
                }
            }

            // _GlobalValidate is on the left of the &&, so it always runs and m_checkError is
            // refreshed even after a per-parameter failure.
            valid = _GlobalValidate() && valid;
            if(m_exceptionOnLoad != null)
                valid = false;

            return valid;
        }

        /// <summary>
        /// The code to run comes from JavaScriptComponentStorage for this instance. Empty code is
        /// skipped.
        /// </summary>
        internal void ReinitializeMetadata()
        {
            string code = JavaScriptComponentStorage.CurrentReinitializeMetadataExpressionToExecute(this);
            if (!string.IsNullOrEmpty(code))
                m_executionHelper.ExecuteExpressionFunction(code, false);
        }

        /// <summary>
        /// Evaluates m_validateExpression or, when that is empty and the root object has a Validate
        /// member, a built call. For a task that call is "this.validateScript(Parameters,Validate)"
        /// and for a component "this.validateExpression(Parameters,Validate)". An empty or
        /// non-string result clears m_checkError, and a non-empty string becomes the error. When no
        /// expression exists at all, m_checkError keeps its earlier value.
        /// </summary>
        protected bool _GlobalValidate()
        {
            bool bRes = true;
            string expression = m_validateExpression;
            if (string.IsNullOrEmpty(m_validateExpression) && m_executionHelper != null && m_executionHelper.RootObject[("Validate")] != null)
            {   // if no expression is given, use root object's Validate() function
                expression = string.Format("this.{0}(Parameters,{1})", m_isTask ? "validateScript" : "validateExpression", "Validate");
            }
            if (!string.IsNullOrEmpty(expression))
            {
                try
                {
                    object checkObj = m_executionHelper.Engine.Evaluate(expression);
                    string checkString = checkObj as string;
                    if (string.IsNullOrEmpty(checkString))
                        m_checkError = null;
                    else
                    {
                        m_checkError = string.Format(Res.JavaScript.GlobalValidationError_1P, checkString);
                        bRes = false;
                    }
                }
                catch (JavaScriptException ex)
                {
                    m_checkError = JavaScriptUtils.GetExceptionMessage(Res.JavaScript.ExceptionDuringGlobalValidationFunction, ex);
                    bRes = false;
                }
                catch (Exception ex)
                {
                    m_checkError = Res.JavaScript.ExceptionDuringGlobalValidationFunction + Res.JavaScript.ExceptionMsg + ex.ToString();
                    bRes = false;
                }
            }

            return bRes;
        }

        /// <summary>
        /// Hook called by CheckParametersConfiguration before the descriptor walk. The base version
        /// does nothing.
        /// </summary>
        protected virtual void _SetupRootObjectProperties()
        { }

        #endregion
    }
}

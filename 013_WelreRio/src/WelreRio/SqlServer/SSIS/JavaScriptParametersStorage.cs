/*
 * Loads a JavaScript parameter script for an SSIS task or component into a Jurassic engine. It
 * turns every parameter defined on the script's parameters object into one descriptor object,
 * checks those descriptors, and keeps their values in step with a name-to-value dictionary the
 * caller supplies. The constructor runs the script once. CheckParametersConfiguration must run
 * before Revalidate or Errors, because it creates the error and wrong-parameter lists; inside it,
 * FillObjectValues normalises descriptors before ApplyUserValuesAndValidate checks their members.
 * Validate runs script check functions plus a global check, and CopyValues,
 * GetParametersValuesAsXml and PasteFromClipboard move current values between descriptors, the
 * dictionary and an XML text form.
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
    /// Every public entry point reads parameters from m_setupObject.Prototype, so a parameter is
    /// any own property of that prototype, visited in the engine's enumeration order. Derived
    /// classes can hook in through _SetupRootObjectProperties and _ValidateComponentParameters.
    /// </summary>
    public class JavaScriptParametersStorage
    {
        /// <summary>
        /// Chooses between task and component behaviour: the component-only checks, metadata
        /// reinitialisation, the wrong-script messages in Errors and the method-call name used for
        /// the global check expression all branch on it.
        /// </summary>
        protected bool m_isTask;
        protected string m_taskOrComponentName;
        protected string m_jsCode;

        /// <summary>
        /// Parameters object taken from the execution helper after the script ran; its prototype
        /// holds one entry per parameter, and after FillObjectValues each accepted entry is a
        /// descriptor object with name, default, value and metadata slots.
        /// </summary>
        protected ObjectInstance m_setupObject;
        /// <summary>
        /// Owns the Jurassic engine and root object; every script function called during validation
        /// runs with its RootObject as this.
        /// </summary>
        protected JavaScriptExecutionHelper m_executionHelper;

        /// <summary>
        /// Static configuration errors gathered by the member validators. It is null until
        /// CheckParametersConfiguration or Revalidate creates it, and both of them start it empty.
        /// </summary>
        protected List<string> m_errors;
        /// <summary>
        /// Errors from each parameter's check function, keyed by parameter name. Unlike m_errors it
        /// is never cleared as a whole, so Validate removes a name's entry when that check later
        /// returns an empty result.
        /// </summary>
        protected Dictionary<string, string> m_individualValidationErrors = new Dictionary<string, string>();
        /// <summary>
        /// Message from the last global check; Validate sets it to null when the check passes and
        /// Errors adds it only when it is non-empty.
        /// </summary>
        protected string m_checkError;

        /// <summary>
        /// Names of parameters that failed any check. Duplicates are avoided before adding, and in
        /// revalidation a name that now passes is removed.
        /// </summary>
        protected List<string> m_wrongParameters;

        /// <summary>
        /// Whatever the constructor's script run threw, or null. A non-null value makes Validate
        /// return false and adds a message to Errors.
        /// </summary>
        protected Exception m_exceptionOnLoad;

        protected Dictionary<string, UserDefinedFunction> m_textDialogValidation;

        /// <summary>
        /// The caller's dictionary itself, not a copy, so defaults written by SetDefaultValue and
        /// values written by CopyValues and PasteFromClipboard are visible to the caller.
        /// </summary>
        protected IDictionary m_parametersValues;

        protected Hashtable m_constantValues;
        protected bool m_hasNonEssential;
        /// <summary>
        /// Global validation expression given by the caller; when it is empty, _GlobalValidate
        /// falls back to calling a check function defined on the script's root object.
        /// </summary>
        private string m_validateExpression;

        /// <summary>
        /// Connection managers used to map connection IDs to names and back in the XML round trip,
        /// and handed to the execution helper before validation.
        /// </summary>
        protected Connections m_connections;
        private bool m_isInteractiveMode;

        /// <summary>
        /// Only stores its arguments and runs the script; no validation happens here, so callers
        /// must still call CheckParametersConfiguration before reading Errors.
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

            // Runs last, so the fields it and later methods read (task flag, name, connections,
            // interactive mode) are already set.
            LoadParametersFromScript(jsCode, jsFullFileName);
        }

        /// <summary>
        /// Creates a fresh execution helper, executes the script once, and captures the resulting
        /// parameters object into m_setupObject.
        /// </summary>
        private void LoadParametersFromScript(string jsCode, string jsFullFileName)
        {
            // The second argument is always true here; the other two come from the constructor.
            m_executionHelper = new JavaScriptExecutionHelper(m_isTask, true, m_isInteractiveMode);

            // Cleared before each run so the field reflects only this load.
            m_exceptionOnLoad = null;
            try
            {
                m_executionHelper.SetupVSConsole(m_taskOrComponentName);

                // The source name shown in debugging and error messages is the full file name when
                // one is given, otherwise the resource default script name.
                m_executionHelper.Engine.Execute(new StringScriptSource(jsCode, jsFullFileName == null ? Res.JavaScript.ScriptNameIntoDebugger : jsFullFileName));
            }
            catch (Exception ex)
            {
                m_exceptionOnLoad = ex;
            }
            // These two steps still run after a failed execution, so m_setupObject is set from
            // whatever state the engine reached. The failure itself stays in m_exceptionOnLoad and
            // surfaces through Errors and Validate rather than being thrown.
            m_executionHelper.WrapParameters();

            // save root objects - parameters!
            m_setupObject = m_executionHelper.Parameters;
        }

        /// <summary>
        /// Normalises every prototype entry into a descriptor object, rejects entries whose shape
        /// or default value is wrong, and seeds m_parametersValues with converted defaults. Must
        /// run before ApplyUserValuesAndValidate, which skips any entry that is not an object.
        /// </summary>
        private void FillObjectValues()
        {
            // Replacement descriptors for entries declared as bare values; they are written back
            // only after the loop, so the prototype is not changed while its properties are being
            // enumerated.
            Dictionary<string, ObjectInstance> toAddInstances = new Dictionary<string, ObjectInstance>();

            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                string name = property.Key.ToString();

                object value = property.Value;
                // Null for bare values (bool, number, string), which are wrapped below; non-null
                // for entries the script declared as objects.
                ObjectInstance propertyValue0 = value as ObjectInstance;

                // A Date entry is a bare value too: it is unwrapped to its DateTime and treated
                // like any other primitive, so it gets a wrapper descriptor with a DateTime
                // default.
                if (propertyValue0 is DateInstance)
                {
                    value = ((DateInstance)propertyValue0).Value;
                    propertyValue0 = null;
                }

                // Failing entries are only added to m_wrongParameters and left untouched on the
                // prototype, so their metadata is not normalised.
                if (ValidatePropertyObject(name, value))
                {
                    // For a bare value such as count: 5, a new descriptor is built with the
                    // default slot holding the value and metadata whose type string comes from
                    // GetParameterTypeString on its CLR type.
                    if (propertyValue0 == null)
                    {
                        propertyValue0 = m_executionHelper.Engine.Object.Construct();
                        // The bare value becomes the default, not the current value; the current
                        // value is filled in further down from the caller's dictionary or from the
                        // type's adjusted empty value.
                        propertyValue0[Res.JavaScript.NameDefaultValue] = value;

                        toAddInstances[name] = propertyValue0;

                        // Metadata is always an object on wrapper descriptors, so later code can
                        // read the type from it without checking.
                        var meta = m_executionHelper.Engine.Object.Construct();
                        meta[Res.JavaScript.NameType] = GetParameterTypeString(value.GetType());
                        propertyValue0[Res.JavaScript.NameMetadata] = meta;
                    }
                    else
                    {
                        // A descriptor declared as an object may give metadata as a string. It is
                        // replaced by a metadata object whose type slot holds that string, so
                        // every accepted descriptor ends up with object metadata.
                        var meta = propertyValue0[Res.JavaScript.NameMetadata];
                        var metaV = meta as ObjectInstance;
                        if (metaV == null)
                        {
                            metaV = m_executionHelper.Engine.Object.Construct();
                            // Both null and undefined mean no metadata was given; then the new
                            // metadata object has no type and GetParameterType falls back to
                            // string.
                            if (meta != Undefined.Value && meta != null)
                                metaV[Res.JavaScript.NameType] = meta;
                            propertyValue0[Res.JavaScript.NameMetadata] = metaV;
                        }
                    }

                    // The descriptor carries its own name, because check functions receive only
                    // the descriptor object.
                    propertyValue0[Res.JavaScript.NameName] = name;

                    Type parameterType = GetParameterType(propertyValue0);

                    // A value the script put in the value slot is treated as the default: it is
                    // moved into the default slot and the value slot is cleared, so the value slot
                    // holds only what is assigned below.
                    object defaultValue = propertyValue0[Res.JavaScript.NameValue];

                    if (defaultValue != null)
                    {
                        propertyValue0[Res.JavaScript.NameDefaultValue] = defaultValue;
                        propertyValue0[Res.JavaScript.NameValue] = null;
                    }

                    // Date defaults are unwrapped again here because a default that came from the
                    // value slot skipped the earlier Date unwrapping.
                    object defaultValue0 = propertyValue0[Res.JavaScript.NameDefaultValue];

                    if (defaultValue0 is DateInstance)
                        propertyValue0[Res.JavaScript.NameDefaultValue] = ((DateInstance)defaultValue0).Value;

                    // ValidateParameterObject already ran the same parses SetDefaultValue uses, so
                    // SetDefaultValue only sees defaults that convert without throwing.
                    if (ValidateParameterObject(name, parameterType, propertyValue0))
                    {
                        // Records the converted default in the caller's dictionary only when the
                        // caller has no entry for this name yet, so a saved user value always wins
                        // over the script default.
                        SetDefaultValue(name, propertyValue0[Res.JavaScript.NameDefaultValue], parameterType);

                        // Because SetDefaultValue adds a non-null default when the name is absent,
                        // this branch runs whenever a default or a saved value exists; the value
                        // slot then receives the dictionary value wrapped for the engine.
                        if (m_parametersValues.Contains(name))
                        {
                            object constantValue = m_parametersValues[name];
                            propertyValue0[Res.JavaScript.NameValue] = TypeUtilities.WrapClrValues(m_executionHelper.Engine, constantValue, false);
                        }
                        else
                        {
                            // With neither a saved value nor a default, the value slot gets
                            // whatever JavaScriptUtils.AdjustParameterValue returns for the type
                            // and a null value.
                            object constantValue = JavaScriptUtils.AdjustParameterValue(parameterType, null);
                            propertyValue0[Res.JavaScript.NameValue] = constantValue;
                        }
                    }
                    else
                        m_wrongParameters.Add(name);
                }
                else
                    m_wrongParameters.Add(name);
            }

            // Replaces each bare-value entry with its wrapper descriptor once enumeration is over.
            foreach (KeyValuePair<string, ObjectInstance> kv in toAddInstances)
                m_setupObject.Prototype[kv.Key] = kv.Value;
        }

        /// <summary>
        /// Runs every member validator on each descriptor and marks failing names. With reValidate
        /// false, a passing name stays in m_wrongParameters if FillObjectValues put it there; with
        /// reValidate true, a passing name is removed, so fixed parameters leave the list.
        /// </summary>
        private void ApplyUserValuesAndValidate(bool reValidate)
        {
            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                string name = property.Key.ToString();
                // FillObjectValues only guarantees an ObjectInstance for names that passed its
                // checks. Any other value marks the parameter as wrong and is skipped.
                ObjectInstance propertyValue = property.Value as ObjectInstance;

                if (propertyValue == null)
                {
                    if (!m_wrongParameters.Contains(name))
                        m_wrongParameters.Add(name);
                    continue;
                }

                object defaultValue = propertyValue[Res.JavaScript.NameDefaultValue];

                // Collects failures with |=, which unlike || evaluates every right-hand side, so
                // all validators run and each adds its own message to m_errors even after an
                // earlier one failed.
                bool b = false;

                b |= !ValidateDescriptionProperty(name, propertyValue);
                b |= !ValidateDescriptionThumbnailProperty(name, propertyValue);
                b |= !ValidateEssentialProperty(name, propertyValue);
                b |= !ValidateUserDefinedProperty(name, propertyValue);
                b |= !ValidateDescriptionPropertyProperty(name, propertyValue);
                b |= !ValidateInitExpressionProperty(name, propertyValue);
                b |= !ValidateCheckExpressionProperty(name, propertyValue);
                b |= !ValidateVisibleProperty(name, propertyValue);
                b |= !ValidateValidateExpressionProperty(name, propertyValue);
                b |= !ValidateOrderProperty(name, propertyValue);

                // parameter type
                string parameterTypeString;
                ObjectInstance parameterTypeObjectInstance;
                // Reads the lowered type string (string when metadata has no string type) and the
                // metadata object; each type-specific validator below acts only when the type
                // string equals its constant and passes otherwise.
                GetType(propertyValue, out parameterTypeString, out parameterTypeObjectInstance);

                b |= !ValidateTypeStringProperty(name, parameterTypeString, parameterTypeObjectInstance);
                b |= !ValidateTypeObjectInstanceProperty(name, parameterTypeString, parameterTypeObjectInstance);
                b |= !ValidateDefaultValueProperty(name, parameterTypeString, parameterTypeObjectInstance, defaultValue);
                b |= !ValidateArrayOfStringProperty(name, parameterTypeString, parameterTypeObjectInstance);
                b |= !ValidateStringProperty(name, parameterTypeString, parameterTypeObjectInstance);
                b |= !ValidateBooleanProperty(name, parameterTypeString, parameterTypeObjectInstance);
                b |= !ValidateIntegerProperty(name, parameterTypeString, parameterTypeObjectInstance);
                b |= !ValidateDoubleProperty(name, parameterTypeString, parameterTypeObjectInstance);

                // metadata - will be in the component extension!
                if (!m_isTask && _ValidateComponentParameters(name, parameterTypeString, parameterTypeObjectInstance, defaultValue))
                    b = true;

                // The component hook returns true on failure, the opposite sense of the validators
                // above, which is why it sets b directly; it is skipped for tasks.
                if (b)
                {
                    if (!m_wrongParameters.Contains(name))
                        m_wrongParameters.Add(name);
                }
                else
                {
                    // Only in revalidation does passing clear an earlier failure; the first check
                    // keeps names FillObjectValues already rejected.
                    if (reValidate)
                        m_wrongParameters.Remove(name);
                }
            }
        }

        /// <summary>
        /// Full check after construction: resets both lists, gives the helper the connections, lets
        /// a derived class set up the root object, then normalises and validates descriptors. The
        /// order matters, since validators may call script functions that use connections or root
        /// object setup, and the member checks need FillObjectValues' normalised descriptors.
        /// </summary>
        internal void CheckParametersConfiguration()
        {
            m_errors = new List<string>();
            m_wrongParameters = new List<string>();

            // Connections are pushed before any script function is called during validation.
            if (m_executionHelper != null)
                m_executionHelper.SetupConnections(m_connections);

            // Empty here; derived classes use it to add root object properties before any script
            // function is called.
            _SetupRootObjectProperties();

            if (m_setupObject != null)
            {
                FillObjectValues();

                ApplyUserValuesAndValidate(false);
            }
        }

        /// <summary>
        /// Re-runs member validation on the already normalised descriptors, refreshes component
        /// metadata, then runs the script checks. It expects CheckParametersConfiguration to have
        /// run first, because m_wrongParameters is created only there; m_errors alone is reset
        /// here.
        /// </summary>
        internal void Revalidate()
        {
            m_errors = new List<string>();

            if (m_setupObject != null)
                ApplyUserValuesAndValidate(true);

            // Metadata reinitialisation runs after the member checks and before Validate, so the
            // check functions see the refreshed metadata.
            if (!m_isTask)
                ReinitializeMetadata();
            Validate();
        }

        /// <summary>
        /// Writes each descriptor's current value into the caller's dictionary after unwrapping it
        /// to a CLR value. An undefined value, or one that unwraps to null, removes the name, so a
        /// cleared parameter falls back to its default the next time FillObjectValues runs.
        /// </summary>
        public void CopyValues()
        {
            if (m_setupObject == null)
                return;

            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                string name = property.Key.ToString();
                ObjectInstance propertyValue = property.Value as ObjectInstance;

                object value = propertyValue[Res.JavaScript.NameValue];

                if (value == Undefined.Value)
                {
                    m_parametersValues.Remove(name);
                }
                else
                {
                    object constantValue = TypeUtilities.UnwrapClrValues(value);

                    if (constantValue == null)
                    {
                        m_parametersValues.Remove(name);
                    }
                    else
                    {
                        m_parametersValues[name] = constantValue;
                    }
                }
            }
        }

        /// <summary>
        /// Serialises non-empty current values as one child element per parameter under a single
        /// root element and returns the indented text, or an empty string when there is no
        /// parameters object or nothing is written. PasteFromClipboard reads the same shape back.
        /// </summary>
        public string GetParametersValuesAsXml()
        {
            if (m_setupObject == null)
                return string.Empty;

            bool empty = true;

            XmlDocument xmlDoc = new XmlDocument();

            // The root element name comes from the resources; PasteFromClipboard does not check it
            // and reads the children of whatever root it finds.
            XmlElement svc = xmlDoc.CreateElement(null, Res.JavaScript.NameArgsXmlDocRoot, null);

            xmlDoc.AppendChild(svc);

            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                string name = property.Key.ToString();
                ObjectInstance propertyValue = property.Value as ObjectInstance;

                object value = propertyValue[Res.JavaScript.NameValue];

                if (value == Undefined.Value)
                    continue;

                object constantValue = TypeUtilities.UnwrapClrValues(value);

                if (constantValue == null)
                    continue;

                // Blank strings are skipped like missing values, so a parameter holding only
                // spaces is left out of the XML.
                if (constantValue is string str && string.IsNullOrWhiteSpace(str))
                    continue;

                // The metadata cast relies on FillObjectValues having given every accepted
                // descriptor an object for metadata.
                string type = (propertyValue[Res.JavaScript.NameMetadata] as ObjectInstance)[Res.JavaScript.NameType] as string;
                // Connection manager parameters hold a connection ID; the XML carries the
                // connection's name instead, and PasteFromClipboard maps the name back to the ID
                // of a connection in the current package. If no connection has the stored ID, the
                // ID itself is written.
                if (type == Res.JavaScript.NameClrConnectionManagerType)
                {
                    string connectionManagerID = constantValue as string;
                    foreach (ConnectionManager connection in m_connections)
                    {
                        if (connection.ID == connectionManagerID)
                        {
                            constantValue = connection.Name;
                            break;
                        }
                    }
                }

                // The parameter name becomes the element name, so the paste side recovers it from
                // node.Name.
                XmlElement argumentXml = xmlDoc.CreateElement(null, name, null);
                svc.AppendChild(argumentXml);

                // lets escape all xml here
                string strValue = Convert.ToString(constantValue, CultureInfo.InvariantCulture);

                // The value is set through InnerXml, so text holding markup characters is first
                // wrapped as CDATA. Without this, "a<b" would fail to parse and "&amp;" would be
                // read as an entity.
                if (new[] { "<", ">", "&" }.Any(a => strValue.Contains(a)))
                    strValue = Utils.ConvertStringToCDATAwCRLF(strValue);

                argumentXml.InnerXml = strValue;

                empty = false;
            }

            // Returning an empty string instead of a root-only document tells callers there is
            // nothing to copy.
            if (empty)
                return string.Empty;

            using (var sw = new StringWriter())
            {
                // Indented output puts each parameter on its own line; the string is taken after
                // Flush so everything written is included.
                using (XmlWriter writer = XmlWriter.Create(sw, new XmlWriterSettings { Indent = true}))
                {
                    xmlDoc.WriteTo(writer);
                    writer.Flush();

                    return sw.ToString();
                } // using
            } // using
        }

        /// <summary>
        /// Applies values from XML produced by GetParametersValuesAsXml to matching descriptors and
        /// to the caller's dictionary, converting each by the descriptor's metadata type. It
        /// returns messages instead of throwing: a load failure ends processing with one message,
        /// while a per-parameter conversion failure is recorded and the loop goes on with the next
        /// element.
        /// </summary>
        public ICollection<string> PasteFromClipboard(string clipboardText)
        {
            List<string> errors = new List<string>();

            XmlDocument xmlDoc;
            try
            {
                // Parsing comes first, so text that is not XML yields the parser's message even
                // when there is no parameters object.
                xmlDoc = Utils.LoadXmlDocSafe(clipboardText);
            }
            catch (Exception ex)
            {
                errors.Add(ex.Message);
                return errors;
            }

            // No parameters object or blank text means nothing to apply and an empty error list.
            if (m_setupObject == null || string.IsNullOrWhiteSpace(clipboardText))
                return errors;

            // Only direct children of the root are read; element names that match no descriptor
            // are ignored.
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                string name = node.Name;
                string value = node.InnerXml;

                // Values that GetParametersValuesAsXml wrapped in CDATA because they held markup
                // characters are turned back into plain text here.
                if (value.Contains(Res.JavaScript.PrefixCDATA))
                    value = Utils.ConvertCDATAToStringwCRLF(value);

                // The lookup goes through the parameters object, so JavaScript prototype lookup
                // finds the descriptors stored on its prototype; a name whose entry is not an
                // object is skipped.
                if (m_setupObject[name] is ObjectInstance parameterObject)
                {
                    ObjectInstance typeObjectInstance = parameterObject[Res.JavaScript.NameMetadata] as ObjectInstance;
                    string type = typeObjectInstance[Res.JavaScript.NameType] as string;

                    try
                    {
                        object valueObject = null;

                        switch (type)
                        {
                            // Maps a connection name back to its ID; when no connection has that
                            // name, valueObject stays null and the parameter keeps its current
                            // value.
                            case Res.JavaScript.NameClrConnectionManagerType:
                                foreach (ConnectionManager connection in m_connections)
                                {
                                    if (connection.Name == value)
                                    {
                                        valueObject = connection.ID;
                                        break;
                                    }
                                }
                                break;
                            case Res.JavaScript.NameBooleanType:
                                // Boolean, int and double text is parsed with the invariant
                                // culture, the culture GetParametersValuesAsXml used to write it;
                                // text that does not parse throws and becomes a message for this
                                // parameter.
                                valueObject = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                                break;
                            case Res.JavaScript.NameIntType:
                                valueObject = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                                break;
                            case Res.JavaScript.NameDoubleType:
                                valueObject = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                                break;
                            case Res.JavaScript.NameDateTimeType:
                                valueObject = TypeUtilities.WrapClrValues(parameterObject.Engine, Convert.ToDateTime(value, CultureInfo.InvariantCulture), false);
                                break;
                            case Res.JavaScript.NameEnumType:
                                {
                                    // When the enum's type arguments are an array, each element's
                                    // string form is compared exactly with the pasted text and the
                                    // first match is stored; with no match nothing is stored for
                                    // this parameter.
                                    var arguments = typeObjectInstance[Res.JavaScript.NameTypeArguments];

                                    if (arguments.GetType().IsAssignableFrom(typeof(ArrayInstance)))
                                    {
                                        ArrayInstance args = (ArrayInstance)arguments;
                                        int s = Convert.ToInt32(args.Length);

                                        for (int i = 0; i < s; i++)
                                        {
                                            string arg = Convert.ToString(args[i]);
                                            if (arg == value)
                                            {
                                                valueObject = arg;
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                            // Any other type, including string, stores the text wrapped as an
                            // engine value.
                            default:
                                valueObject = TypeUtilities.WrapClrValues(parameterObject.Engine, value, false);
                                break;
                        }

                        // Null means no valid value was found, so both the descriptor and the
                        // dictionary keep their previous values.
                        if (valueObject != null)
                        {
                            parameterObject[Res.JavaScript.NameValue] = valueObject;

                            m_parametersValues[name] = valueObject;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message names the parameter and ends with a line break, so several
                        // failures read one per line.
                        errors.Add(Res.JavaScript.ExceptionOnParameter + name + Res.JavaScript.ExceptionDuringFunction + ex.Message + ".\r\n");
                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// Maps a descriptor's metadata type to a CLR type. The type string is lowered before the
        /// switch, and anything without string metadata or with an unlisted type, enum included,
        /// maps to string. For example, metadata type NameDoubleType gives typeof(Double).
        /// </summary>
        protected Type GetParameterType(ObjectInstance propertyObjectInstance)
        {
            string parameterTypeString = Res.JavaScript.NameStringType;

            ObjectInstance typeObjectInstance = propertyObjectInstance[Res.JavaScript.NameMetadata] as ObjectInstance;
            if(typeObjectInstance != null)
            {
                var type = typeObjectInstance[Res.JavaScript.NameType];
                if (type is string) // set default value of type to i - string
                    parameterTypeString = (type as string).ToLower();
            }
            switch (parameterTypeString)
            {
                case Res.JavaScript.NameBooleanType:
                    return typeof(Boolean);
                case Res.JavaScript.NameIntType:
                    return typeof(Int32);
                case Res.JavaScript.NameDoubleType:
                    return typeof(Double);
                case Res.JavaScript.NameDateTimeType:
                    return typeof(DateTime);
                case Res.JavaScript.NameGuidType:
                    return typeof(Guid);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Inverse of GetParameterType for wrapping bare values: the listed CLR types give their
        /// resource type names, and any other type gives its full type name, which GetParameterType
        /// would then treat as string.
        /// </summary>
        private static string GetParameterTypeString(Type type)
        {
            if (type == typeof(bool))
                return Res.JavaScript.NameBooleanType;
            else if (type == typeof(int))
                return Res.JavaScript.NameIntType;
            else if (type == typeof(double))
                return Res.JavaScript.NameDoubleType;
            else if (type == typeof(DateTime))
                return Res.JavaScript.NameDateTimeType;
            else if (type == typeof(string))
                return Res.JavaScript.NameStringType;
            else if (type == typeof(Guid))
                return Res.JavaScript.NameGuidType;
            else
                return type.ToString();
        }

        /// <summary>
        /// Same metadata reading as GetParameterType, but returns the lowered type string together
        /// with the metadata object itself, which the type-specific validators read extra members
        /// from. The metadata out value is null when metadata is not an object.
        /// </summary>
        protected void GetType(ObjectInstance parameterObject, out string typeString, out ObjectInstance typeObjectInstance)
        {
            typeString = Res.JavaScript.NameStringType;

            typeObjectInstance = parameterObject[Res.JavaScript.NameMetadata] as ObjectInstance;
            if (typeObjectInstance != null)
            {
                var type = typeObjectInstance[Res.JavaScript.NameType];

                if (type is string) // set default value of type to i - string
                    typeString = (type as string).ToLower();
            }
        }

        /// <summary>
        /// Lower-cases the text and accepts only the three resource words as true; every other
        /// string, including one that merely contains them, is false.
        /// </summary>
        private static bool Convert2Boolean(string value)
        {
            value = value.ToLower();

            return value.Equals(Res.JavaScript.NameTrue) || value.Equals(Res.JavaScript.NameYes) || value.Equals(Res.JavaScript.NameOne);
        }

        /// <summary>
        /// Accepts any string without looking at its text, any int, and a double only when it has
        /// no fractional part: 3.0 passes since (int)3.0 equals 3.0, while 2.5 fails since (int)2.5
        /// is 2.
        /// </summary>
        private static bool ValidateObjectIsInt(object value)
        {
            return value is string || value is int || (value is double && (int)(double)value == (double)value);
        }

        /// <summary>
        /// Bools are returned as they are and strings go through Convert2Boolean; null and every
        /// other type, such as the number 1, give nullValue.
        /// </summary>
        protected bool GetBoolean(object value, bool nullValue = false)
        {
            bool result = nullValue;

            if (value != null)
            {
                if (value is bool)
                {
                    result = (bool)value;
                }
                else if (value is string)
                {
                    result = Convert2Boolean(value as string);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts a default to the CLR form of its parameter type and, when the caller's
        /// dictionary has no entry for the name, stores it there. For example, the string "42" with
        /// type int becomes 42. A null default is returned unchanged and stores nothing.
        /// </summary>
        protected object SetDefaultValue(string name, object defaultValue, Type type)
        {
            object result = defaultValue;

            if (defaultValue != null)
            {
                if (type == typeof(bool))
                {
                    result = GetBoolean(defaultValue, false);
                }
                else if (type == typeof(DateTime))
                {
                    if (defaultValue is string)
                    {
                        // Date text is parsed by the engine's JavaScript Date constructor, the
                        // same parser ValidateParameterObject checked it with, and the resulting
                        // DateTime is kept.
                        result = m_executionHelper.Engine.Date.Construct(defaultValue as string).Value;
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else if (type == typeof(int))
                {
                    if (defaultValue is string)
                    {
                        // Int32.Parse and Double.Parse here use the current culture, unlike the
                        // invariant culture used when pasting values.
                        result = Int32.Parse(defaultValue as string);
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else if (type == typeof(double))
                {
                    if (defaultValue is string)
                    {
                        result = Double.Parse(defaultValue as string);
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }

                // Only the first value for a name is kept, so defaults never overwrite values the
                // caller loaded.
                if (!m_parametersValues.Contains(name))
                    m_parametersValues[name] = result;
            }

            return result;
        }

        #region JavaScript validation (static code)

        /// <summary>
        /// Checks the raw prototype entry before normalisation. A bare value must be a bool,
        /// DateTime, int, double or string; an object must be a plain object whose metadata is a
        /// string or a plain object with a string or null type. Arrays, functions and other object
        /// kinds fall into the bare-value branch and fail there.
        /// </summary>
        private bool ValidatePropertyObject(string name, object value)
        {
            bool validated = true;

            ObjectInstance propertyValue = value as ObjectInstance;

            // The exact-type check sends subclasses such as arrays and functions to the bare-value
            // branch, where their CLR type is not in the allowed list.
            if (propertyValue == null || propertyValue.GetType() != typeof(ObjectInstance))
            {
                Type actualType = value.GetType();

                if (actualType != typeof(bool) &&
                    actualType != typeof(DateTime) &&
                    actualType != typeof(int) &&
                    actualType != typeof(double) &&
                    actualType != typeof(string))
                {
                    m_errors.Add(string.Format(Res.JavaScript.TypePropertyErrorShort_3P, name, value, actualType));

                    validated = false;
                }
            }
            else
            {
                // check metadata - type
                object meta = propertyValue[Res.JavaScript.NameMetadata];
                if (meta != null)
                {
                    string metaString = meta as string;
                    ObjectInstance metaObject = meta as ObjectInstance;

                    // Metadata as a plain object is accepted when its type is null or a string;
                    // metadata as any other non-string value fails with the metadata error below.
                    if (metaObject != null && metaObject.GetType() == typeof(ObjectInstance))
                    {
                        var type = metaObject[Res.JavaScript.NameType];
                        if (type != null && !(type is string))
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, name, meta, Res.JavaScript.NameMetadataType));
                            validated = false;
                        }
                    }
                    else if(metaString == null)
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringObject_3P, name, meta, Res.JavaScript.NameMetadata));

                        validated = false;
                    }
                }
            }

            return validated;

        }

        /// <summary>
        /// Checks the default against the parameter type from GetParameterType: bools need a bool
        /// or string, dates a DateTime or text the engine's Date accepts, ints a whole number or
        /// text Int32.Parse accepts, doubles a number or text Double.Parse accepts. Every other
        /// type needs a string, except enum, whose default is checked later against its argument
        /// array in ValidateDefaultValueProperty. A null default always passes.
        /// </summary>
        private bool ValidateParameterObject(string name, Type parameterType, ObjectInstance propertyValue)
        {
            string type;
            ObjectInstance typeValue;

            GetType(propertyValue, out type, out typeValue);

            // check predefined values by type
            object defValue = propertyValue[Res.JavaScript.NameDefaultValue];
            bool validated = true;
            if (defValue != null)
            {
                if (typeof(bool) == parameterType)
                {
                    if (!(defValue is string) && !(defValue is bool))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, defValue, Res.JavaScript.NameValue));
                        validated = false;
                    }
                }
                else if (typeof(DateTime) == parameterType)
                {
                    if (!(defValue is string) && !(defValue is DateTime))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDateTime_3P, name, defValue, Res.JavaScript.NameValue));
                        validated = false;
                    }
                    else if(defValue is string)
                    {
                        // Date text is checked by building a JavaScript Date and testing IsValid,
                        // so SetDefaultValue can later take its Value.
                        if (!m_executionHelper.Engine.Date.Construct(defValue as string).IsValid)
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDateTime_3P, name, defValue, Res.JavaScript.NameValue));
                            validated = false;
                        }
                    }
                }
                else if (typeof(int) == parameterType)
                {
                    // ValidateObjectIsInt also accepts any string, so every string reaches the
                    // parse check in the next branch, where "12" passes and "12.5" fails.
                    if (!(defValue is string) && !(ValidateObjectIsInt(defValue)))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorInt_3P, name, defValue, Res.JavaScript.NameValue));
                        validated = false;
                    }
                    else if (defValue is string)
                    {
                        try
                        {
                            Int32.Parse(defValue as string);
                        }
                        catch
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorInt_3P, name, defValue, Res.JavaScript.NameValue));
                            validated = false;
                        }
                    }
                }
                else if (typeof(double) == parameterType)
                {
                    // A whole-number default, which the engine may deliver as a CLR int, is
                    // accepted like a double.
                    if (!(defValue is string) && !(defValue is double) && !(defValue is int))
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDouble_3P, name, defValue, Res.JavaScript.NameValue));
                        validated = false;
                    }
                    else if (defValue is string)
                    {
                        try
                        {
                            Double.Parse(defValue as string);
                        }
                        catch
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorDouble_3P, name, defValue, Res.JavaScript.NameValue));
                            validated = false;
                        }
                    }
                }
                else if (!(defValue is string) && type != Res.JavaScript.NameEnumType)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, name, defValue, Res.JavaScript.NameValue));
                    validated = false;
                }

            }

            return validated;
        }

        /// <summary>
        /// Description, when present, must be a non-empty string; absence is allowed.
        /// </summary>
        private bool ValidateDescriptionProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;
            object description = propertyObjectInstance[Res.JavaScript.NameDescription];

            if (description != null)
            {
                b = _ValidatePrintableString(name, description, Res.JavaScript.NameDescription);
            }

            return b;
        }

        private bool ValidateDescriptionThumbnailProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;

            object descriptionThumbnail = propertyObjectInstance[Res.JavaScript.NameDescriptionThumbnail];

            if (descriptionThumbnail != null)
            {
                b = _ValidatePrintableString(name, descriptionThumbnail, Res.JavaScript.NameDescriptionThumbnail);
            }

            return b;
        }

        /// <summary>
        /// Essential and user-defined flags may be bools or strings; strings are read with the
        /// yes/true/one rule of Convert2Boolean where a flag is used.
        /// </summary>
        private bool ValidateEssentialProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;

            object essential = propertyObjectInstance[Res.JavaScript.NameEssential];

            if (essential != null && !(essential is string) && !(essential is bool))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, essential, Res.JavaScript.NameEssential));
                b = false;
            }

            return b;
        }

        private bool ValidateUserDefinedProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;

            object userDefined = propertyObjectInstance[Res.JavaScript.NameUserDefined];

            if (userDefined != null && !(userDefined is string) && !(userDefined is bool))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, userDefined, Res.JavaScript.NameUserDefined));
                b = false;
            }

            return b;
        }

        /// <summary>
        /// The description property names other parameters through a string, an array of strings or
        /// a function returning either. Each name must be a parameter on the prototype: with ["a",
        /// "b"] and only a defined, this reports b.
        /// </summary>
        private bool ValidateDescriptionPropertyProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;

            // Let's check if property listed in this property exist and is visible
            object descriptionProperty = propertyObjectInstance[Res.JavaScript.NameDescriptionProperty];

            if (descriptionProperty != null)
            {
                List<string> propertyNames;
                b = ValidateStringOrArrayReturnMultiStringOrFunction(name, descriptionProperty, Res.JavaScript.NameDescriptionProperty, false, out propertyNames);

                if (b)
                {
                    // check properties visible in xml
                    foreach (string dependName in propertyNames)
                    {
                        // The dependency check runs only when the value itself had the right
                        // shape, so a malformed value yields one shape error instead of extra
                        // dependency errors.
                        if (!IsPropertyVisibleInXml(dependName))
                        {
                            m_errors.Add(string.Format(Res.JavaScript.DependantPropertyError_2P, name, dependName));
                            b = false;
                        }
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Init and check expressions must be functions or null; they are not called here, and
        /// Validate calls the check function later.
        /// </summary>
        private bool ValidateCheckExpressionProperty(string name, ObjectInstance propertyObjectInstance)
        {
            object checkExpression = propertyObjectInstance[Res.JavaScript.NameCheckExpression];

            return ValidateFunctionOrNullProperty(name, checkExpression, Res.JavaScript.NameCheckExpression);
        }

        private bool ValidateInitExpressionProperty(string name, ObjectInstance propertyObjectInstance)
        {
            object initExpression = propertyObjectInstance[Res.JavaScript.NameInitializeExpression];

            return ValidateFunctionOrNullProperty(name, initExpression, Res.JavaScript.NameInitializeExpression);
        }

        /// <summary>
        /// Visible and validate expressions may be a bool, a string or a function; a function is
        /// called now to check what it returns.
        /// </summary>
        private bool ValidateVisibleProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;

            object visible = propertyObjectInstance[Res.JavaScript.NameVisible];
            if (visible != null)
            {
                b = ValidateBooleanOrFunctionProperty(name, visible, Res.JavaScript.NameVisible);
            }

            return b;
        }

        private bool ValidateValidateExpressionProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;
            // check and execute individual validators!
            object validateExpression = propertyObjectInstance[Res.JavaScript.NameValidateExpression];
            if (validateExpression != null)
            {
                b = ValidateBooleanOrFunctionProperty(name, validateExpression, Res.JavaScript.NameValidateExpression);
            }

            return b;
        }

        /// <summary>
        /// Order is optional and must pass ValidateObjectIsInt, so a string order is accepted
        /// without its text being checked.
        /// </summary>
        private bool ValidateOrderProperty(string name, ObjectInstance propertyObjectInstance)
        {
            bool b = true;

            object order = propertyObjectInstance[Res.JavaScript.NameOrder];

            if (order != null && !ValidateObjectIsInt(order))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorInt_3P, name, order, Res.JavaScript.NameOrder));
                b = false;
            }

            return b;
        }

        /// <summary>
        /// For connection manager parameters, the metadata must name which connection applies, as a
        /// string, an array of strings or a function returning one of these.
        /// </summary>
        private bool ValidateTypeStringProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameClrConnectionManagerType)
            {
                object connection = parameterTypeObjectInstance[Res.JavaScript.NameConnection];
                if (connection == null)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringArrayFunctionMissing_2P, name, Res.JavaScript.NameConnection));
                    b = false;
                }
                else
                {
                    List<string> ignore;
                    b = ValidateStringOrArrayReturnMultiStringOrFunction(name, connection, Res.JavaScript.NameConnection, false, out ignore);
                }
            }

            return b;
        }

        /// <summary>
        /// For list-of-properties parameters, optional dependencies follow the same string, array
        /// or function rule; the resulting names are not checked against existing parameters.
        /// </summary>
        private bool ValidateTypeObjectInstanceProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameListOfPropertiesType)
            {
                object dependencies = parameterTypeObjectInstance[Res.JavaScript.NameDependencies];

                if (dependencies != null)
                {
                    List<string> ignore;
                    b = ValidateStringOrArrayReturnMultiStringOrFunction(name, dependencies, Res.JavaScript.NameDependencies, false, out ignore);
                }
            }

            return b;
        }

        /// <summary>
        /// Enum parameters need type arguments as an array, or as a function returning one, whose
        /// elements all share one CLR type. When the raise-event flag is not true, a non-null
        /// default must have exactly that element type.
        /// </summary>
        private bool ValidateDefaultValueProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance, object defaultValue)
        {
            bool b = true;

            // for enum - arguments are obligate.
            if (parameterTypeString == Res.JavaScript.NameEnumType)
            {
                bool ignore;
                // The raise-event flag's value lands in ignore; a true flag skips the default-type
                // check below.
                b = ValidateBoolean(name, parameterTypeObjectInstance, Res.JavaScript.NameRaiseEvent, out ignore);

                object arg = parameterTypeObjectInstance[Res.JavaScript.NameTypeArguments];
                if (arg == null)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringArrayFunctionMissing_2P, name, Res.JavaScript.NameTypeArguments));
                    b = false;
                }
                else
                {
                    Type resType;

                    // ValidateArray receives b as its starting result, so a raise-event error
                    // already found stays false whatever the array check finds.
                    b = ValidateArray(name, b, arg, Res.JavaScript.NameTypeArguments, out resType) && b;
                    // check that the default value has the type of the array elements
                    object dv = defaultValue;
                    // With resType null (an empty array, a failed function call or a wrong shape)
                    // the default is not compared.
                    if (!ignore && dv != null && resType != null)
                    {
                        if (resType == typeof(DateTime))
                        {
                            if (dv is string)
                                dv = m_executionHelper.Engine.Date.Construct(dv as string).Value;
                        }

                        // Only the CLR type is compared, not membership: arguments ["a", "b"] with
                        // default "c" pass because both are strings.
                        if (dv.GetType() != resType)
                        {
                            m_errors.Add(string.Format(Res.JavaScript.PropertyErrorTypeDefault_3P, name, dv, Res.JavaScript.NameValue));
                            b = false;
                        }
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// For task method-call parameters, the browse filter is optional, while the member named
        /// by the connection manager type constant is mandatory and must name an existing
        /// parameter.
        /// </summary>
        private bool ValidateArrayOfStringProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameTaskMethodCall)
            {
                b = ValidateStringPropertyValue(name, parameterTypeObjectInstance, Res.JavaScript.NameBrowseFilter, false, false);

                b = ValidateStringPropertyValue(name, parameterTypeObjectInstance, Res.JavaScript.NameClrConnectionManagerType, true, true) && b;
            }

            return b;
        }

        /// <summary>
        /// For component method-call parameters, the owner is optional, while the connection
        /// manager member is mandatory and must name an existing parameter.
        /// </summary>
        private bool ValidateStringProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameComponentMethodCall)
            {
                b = ValidateStringPropertyValue(name, parameterTypeObjectInstance, Res.JavaScript.NameOwner, false, false);

                b = ValidateStringPropertyValue(name, parameterTypeObjectInstance, Res.JavaScript.NameClrConnectionManagerType, true, true) && b;
            }

            return b;
        }

        /// <summary>
        /// For array parameters, format and sub-type must be non-empty strings when present, and
        /// the check expression inside the metadata must be a function or null.
        /// </summary>
        private bool ValidateBooleanProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameArrayType)
            {
                object format = parameterTypeObjectInstance[Res.JavaScript.NameFormat];
                if (format != null)
                    b = _ValidatePrintableString(name, format, Res.JavaScript.NameFormat) && b;

                object subType = parameterTypeObjectInstance[Res.JavaScript.NameSubType];
                if (subType != null)
                    b = _ValidatePrintableString(name, subType, Res.JavaScript.NameSubType) && b;

                object checkExpression = parameterTypeObjectInstance[Res.JavaScript.NameCheckExpression];
                b = ValidateFunctionOrNullProperty(name, checkExpression, Res.JavaScript.NameCheckExpression) && b;
            }

            return b;
        }

        /// <summary>
        /// For value-list parameters, the raise-event flag must be a bool or string, and data types
        /// an optional string or function returning a string.
        /// </summary>
        private bool ValidateIntegerProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameValueLists)
            {
                bool ignore;
                b = ValidateBoolean(name, parameterTypeObjectInstance, Res.JavaScript.NameRaiseEvent, out ignore);

                b = ValidateStringPropertyValue(name, parameterTypeObjectInstance, Res.JavaScript.NameDataTypes, false, false) && b;
            }

            return b;
        }

        /// <summary>
        /// For the three UI editor types, a connection manager member is mandatory and must name an
        /// existing parameter.
        /// </summary>
        private bool ValidateDoubleProperty(string name, string parameterTypeString, ObjectInstance parameterTypeObjectInstance)
        {
            bool b = true;

            if (parameterTypeString == Res.JavaScript.NameUITypeEditor || parameterTypeString == Res.JavaScript.NameUITypeCheckbox || parameterTypeString == Res.JavaScript.NameUITypeEditorMask)
            {
                b = ValidateStringPropertyValue(name, parameterTypeObjectInstance, Res.JavaScript.NameClrConnectionManagerType, true, true) && b;
            }

            return b;
        }

        /// <summary>
        /// Returns true when a component-only check failed, the opposite of the other validators;
        /// an override must keep this sense because ApplyUserValuesAndValidate treats true as a
        /// failure.
        /// </summary>
        protected virtual bool _ValidateComponentParameters(string name, string typeString, ObjectInstance typeObjectInstance, object defaultValue)
        {
            bool b = false;
            // The non-short-circuit | makes both checks run, so both can report their errors.
            b = !CheckPropertyIsHidden(name, typeString, typeObjectInstance) | b;
            b = !CheckPropertyIsId(name, typeString, typeObjectInstance, defaultValue) | b;

            return b;
        }

        /// <summary>
        /// For CLR connection parameters, the is-hidden flag, when present, must be a bool or
        /// string.
        /// </summary>
        private bool CheckPropertyIsHidden(string name, string typeString, ObjectInstance typeObjectInstance)
        {
            bool b = true;

            if (typeString == Res.JavaScript.NameClrConnectionType)
            {
                object isHidden = typeObjectInstance[Res.JavaScript.NameIsHidden];
                if (isHidden != null && !(isHidden is string) && !(isHidden is bool))
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, name, isHidden, Res.JavaScript.NameIsHidden));
                    b = false;
                }
            }

            return b;
        }

        /// <summary>
        /// For connection parameters, connection type and value type are mandatory and must be one
        /// of their listed constants; raise-event and connection property are checked as optional
        /// values. One combination is also rejected even when each value is allowed on its own.
        /// </summary>
        private bool CheckPropertyIsId(string name, string typeString, ObjectInstance typeObjectInstance, object defaultValue)
        {
            bool b = true;

            if (typeString == Res.JavaScript.NameConnectionParameterType)
            {
                b = ValidateMandatoryStringValue(name, typeObjectInstance, Res.JavaScript.NameConnectionType, new[] { Res.JavaScript.NameConnectionTypeADONET, Res.JavaScript.NameClrConnectionType }) && b;

                b = ValidateMandatoryStringValue(name, typeObjectInstance, Res.JavaScript.NameValueType, new[] { Res.JavaScript.NameIsHidden, Res.JavaScript.NameValueTypeExpression, Res.JavaScript.NameValueTypeConnectionString }) && b;

                bool ignore;
                b = ValidateBoolean(name, typeObjectInstance, Res.JavaScript.NameRaiseEvent, out ignore) && b;

                b = ValidateStringPropertyValue(name, typeObjectInstance, Res.JavaScript.NameConnectionProperty, false, false) && b;

                // extra validations
                string connectionType = typeObjectInstance[Res.JavaScript.NameConnectionType] as string;
                string valueType = typeObjectInstance[Res.JavaScript.NameValueType] as string;

                // A CLR connection cannot use the expression value type; this pairing is reported
                // as a value combination error that names both members.
                if (!string.IsNullOrEmpty(connectionType) && !string.IsNullOrEmpty(valueType) && connectionType == Res.JavaScript.NameClrConnectionType && valueType == Res.JavaScript.NameValueTypeExpression)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringValueCombination_5P, name, valueType, Res.JavaScript.NameValueType, Res.JavaScript.NameConnectionType, connectionType));
                    b = false;
                }
            }

            return b;
        }

        /// <summary>
        /// Passes only a non-empty string; null and non-string values fail alike, so callers test
        /// for null first when the member is optional.
        /// </summary>
        private bool _ValidatePrintableString(string name, object value, string property)
        {
            if (string.IsNullOrEmpty(value as string))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, name, value, property));
                return false;
            }
            else
                return true;
        }


        /// <summary>
        /// A mandatory member must be a non-empty string and, when a constant list is given, one of
        /// its entries compared case-sensitively; a null or empty list accepts any non-empty
        /// string.
        /// </summary>
        private bool ValidateMandatoryStringValue(string parameterName, ObjectInstance parameterObject, string parameterProperty, string[] constantValues)
        {
            bool b = true;

            object value = parameterObject[parameterProperty];

            if (value == null)
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorMandatory_3P, parameterName, parameterProperty, Res.JavaScript.NameMetadata));
                b = false;
            }
            else
            {
                string str = value as string;
                if (string.IsNullOrEmpty(str))
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorString_3P, parameterName, value, parameterProperty));
                    b = false;
                }
                else if (constantValues != null && constantValues.Length != 0 && Array.IndexOf(constantValues, str) < 0)
                {
                    // Builds the allowed-values text for the message: each constant is formatted
                    // with the resource format and joined by the resource separator, in list
                    // order.
                    StringBuilder temp = new StringBuilder();
                    for (int i = 0; i < constantValues.Length; i++)
                    {
                        if (i > 0)
                            temp.Append(Res.JavaScript.NameComma);
                        temp.AppendFormat(Res.JavaScript.NameStringValueFormat, constantValues[i]);
                    }

                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringValue_4P, parameterName, str, parameterProperty, temp));
                    b = false;
                }
            }

            return b;

        }

        /// <summary>
        /// Tells whether a name is one of the parameters on the prototype by an exact,
        /// case-sensitive scan; each call walks the whole property list.
        /// </summary>
        private bool IsPropertyVisibleInXml(string name)
        {
            bool b = false;
            foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
            {
                string propertyName = property.Key.ToString();

                if (propertyName == name)
                {
                    b = true;
                    break;
                }
            }

            return b;
        }

        /// <summary>
        /// Null passes; anything that is not a script-defined function, including built-in
        /// functions, fails.
        /// </summary>
        private bool ValidateFunctionOrNullProperty(string name, object value, string parameterProperty)
        {
            bool b = true;

            if (value != null && !(value is UserDefinedFunction))
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorFunction_3P, name, value, parameterProperty));
                b = false;
            }

            return b;
        }

        /// <summary>
        /// Bools and strings pass without further checks. A function is called at once with the
        /// root object as this, and its result must be null, a bool or a string; a throwing call is
        /// reported with the exception's details and the result is not checked.
        /// </summary>
        private bool ValidateBooleanOrFunctionProperty(string name, object value, string parameterProperty)
        {
            bool b = true;

            // check if it is function...
            UserDefinedFunction function = value as UserDefinedFunction;

            if (function == null)
            {
                if (!(value is bool) && !(value is string))
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBoolFunction_3P, name, value, parameterProperty));
                    b = false;
                }
            }
            else
            {
                // check that it returns true/false or nothing..
                bool isException = false;
                object result = null;
                try
                {
                    // Calling here runs script code during validation, so the functions must be
                    // safe to call before any value is final.
                    result = function.Call(m_executionHelper.RootObject);
                }
                catch(JavaScriptException ex)
                {
                    m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, parameterProperty), ex));
                    isException = true;
                    b = false;
                }
                catch (Exception ex)
                {
                    m_errors.Add(string.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, parameterProperty, Res.JavaScript.NameLineSep + ex.ToString()));
                    isException = true;
                    b = false;
                }

                // The result check is skipped after an exception so a failed call yields a single
                // message.
                if (!isException && result != null && !(result is bool) && !(result is string))
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBoolFunctionReturn_3P, name, result, parameterProperty));
                    b = false;
                }
            }

            return b;
        }

        // string or array of strings or function returning string or return array of string
        private bool ValidateStringOrArrayReturnMultiStringOrFunction(string name, object value, string property, bool mustReturn, out List<string> multiString)
        {
            // Accepts a string, an array of strings, or, when mustReturn is false, a function
            // returning one of those; the names found are returned in multiString. Non-string
            // array elements are reported with their index and left out, so ["a", 5] yields a and
            // an error at index 1.
            bool b = true;
            multiString = new List<string>();
            // string
            string simpleString = value as string;
            // array
            ArrayInstance arrayValue = value as ArrayInstance;
            // function
            FunctionInstance function = value as FunctionInstance;
            // With mustReturn true a function is no longer accepted, so a function whose result is
            // itself a function fails instead of being called again.
            if (simpleString == null && arrayValue == null && (mustReturn || function == null))
            {
                m_errors.Add(string.Format(mustReturn ? Res.JavaScript.PropertyErrorStringArrayReturnFunction_3P : Res.JavaScript.PropertyErrorStringArrayFunction_3P, name, value, property));
                b = false;
            }
            else
            {
                if (simpleString != null)
                    multiString.Add(simpleString);

                else if (arrayValue != null)
                {
                    int i = 0;

                    foreach (object arrayElement in arrayValue.ElementValues)
                    {
                        string arrayElementString = arrayElement as string;

                        if (arrayElementString == null)
                        {
                            m_errors.Add(string.Format(mustReturn ? Res.JavaScript.PropertyErrorStringArrayReturn_4P : Res.JavaScript.PropertyErrorStringArray_4P, name, arrayElement, property, i));
                            b = false;
                        }
                        else
                            multiString.Add(arrayElementString);

                        i++;
                    }
                }
                else if (function != null)
                {
                    object newValue = null;
                    bool isException = false;
                    try
                    {
                        newValue = JavaScriptUtils.ConvertConcatenatedString(function.Call(m_executionHelper.RootObject));
                    }
                    catch (JavaScriptException ex)
                    {
                        m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, property), ex));
                        isException = true;
                        b = false;
                    }
                    catch (Exception ex)
                    {
                        m_errors.Add(string.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, property, Res.JavaScript.NameLineSep + ex.ToString()));
                        isException = true;
                        b = false;
                    }
                    if (!isException)
                    {
                        // The function's converted result is checked by the same method with
                        // mustReturn true, so recursion is at most one level deep, and multiString
                        // comes from that call.
                        b = ValidateStringOrArrayReturnMultiStringOrFunction(name, newValue, property, true, out multiString);
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Optional flag: null passes with value false; a bool or string passes with value from
        /// GetBoolean; any other type fails with value false.
        /// </summary>
        private bool ValidateBoolean(string parameterName, ObjectInstance parameterObject, string parameterProperty, out bool value)
        {
            bool b = true;
            value = false;

            // type
            object typeVal = parameterObject[parameterProperty];
            if (typeVal != null)
            {
                if (!(typeVal is string) && !(typeVal is bool))
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorBool_3P, parameterName, typeVal, parameterProperty));
                    b = false;
                }
                else
                {
                    value = GetBoolean(typeVal, false);
                }
            }

            return b;
        }

        // is array type?
        private bool ValidateArray(string name, bool validate, object value, string parameterProperty, out Type arrayType)
        {
            // Accepts an array, or a function returning one, and reports arrayType as the CLR type
            // of the first element. Every later element must have that same type; for example, a
            // number followed by a string reports the string at its index. An empty array leaves
            // arrayType null. The incoming validate value is returned false whenever any check
            // here fails.
            ArrayInstance arrayValue = value as ArrayInstance;
            FunctionInstance function = value as FunctionInstance;

            arrayType = null;
            if (arrayValue == null && function == null)
            {
                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorArrayFunction_3P, name, value, parameterProperty));
                validate = false;
            }
            else if (arrayValue != null)
            {
                int i = 0;

                arrayType = null;

                // for
                foreach (object arrayElement in arrayValue.ElementValues)
                {
                    // The first element fixes the expected type and each later element is compared
                    // with it, so mismatches are reported against the first element's type.
                    if (arrayType == null)
                        arrayType = arrayElement.GetType();
                    else if (arrayType != arrayElement.GetType())
                    {

                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorTypeArray_4P, name, arrayElement, parameterProperty, i));
                        validate = false;
                    }
                    i++;
                }
            } // if (arrayValue != null)
            else if (function != null)
            {
                object newValue = null;
                bool isException = false;
                try
                {
                    // The function runs with the root object as this, and its result is converted
                    // by JavaScriptUtils.ConvertConcatenatedString before being tested for an
                    // array.
                    newValue = JavaScriptUtils.ConvertConcatenatedString(function.Call(m_executionHelper.RootObject));
                }
                catch (JavaScriptException ex)
                {
                    m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, name, parameterProperty), ex));
                    isException = true;
                    validate = false;
                }
                catch (Exception ex)
                {
                    m_errors.Add(string.Format(Res.JavaScript.ExceptionDuringFunction_3P, name, parameterProperty, Res.JavaScript.NameLineSep + ex.ToString()));
                    isException = true;
                    validate = false;
                }

                if (!isException)
                {
                    ArrayInstance newArrayValue = newValue as ArrayInstance;
                    if (newArrayValue == null)
                    {
                        m_errors.Add(string.Format(Res.JavaScript.PropertyErrorArrayReturn_3P, name, newValue, parameterProperty));
                        validate = false;
                    }
                    else
                    {
                        int i = 0;

                        arrayType = null;

                        // for
                        foreach (object arrayElement in newArrayValue.ElementValues)
                        {
                            if (arrayType == null)
                                arrayType = arrayElement.GetType();
                            else if (arrayType != arrayElement.GetType())
                            {

                                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorTypeArrayReturn_4P, name, arrayElement, parameterProperty, i));
                                validate = false;
                            }
                            i++;
                        }
                    }
                }
            }

            // Date elements are reported as DateTime so callers can compare them with defaults
            // that were unwrapped or parsed to DateTime.
            if (arrayType == typeof(DateInstance))
                arrayType = typeof(DateTime);

            return validate;
        }

        // string value or function returning string
        private bool ValidateStringPropertyValue(string parameterName, ObjectInstance parameterObject, string parameterProperty, bool mandatory, bool mustExistInScript)
        {
            // Accepts a string or a script function returning a string. With mandatory set, null
            // fails; with mustExistInScript set, the string or the function's result must name an
            // existing parameter.
            bool b = true;

            object parameterPropertyValue = parameterObject[parameterProperty];

            if (parameterPropertyValue == null)
            {
                if (mandatory)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorMandatory_3P, parameterName, parameterProperty, Res.JavaScript.NameMetadata));
                    b = false;
                }
            }
            else
            {
                string parameterPropertyStringValue = parameterPropertyValue as string;

                UserDefinedFunction parameterPropertyFunctionValue = parameterPropertyValue as UserDefinedFunction;

                if (parameterPropertyStringValue == null && parameterPropertyFunctionValue == null)
                {
                    m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringFunction_3P, parameterName, parameterPropertyValue, parameterProperty));
                    b = false;
                }
                else
                {
                    if (parameterPropertyStringValue != null)
                    {
                        // A plain string is checked against the parameter names only when
                        // mustExistInScript is set; otherwise any string passes.
                        if (mustExistInScript && !IsPropertyVisibleInXml(parameterPropertyStringValue))
                        {
                            m_errors.Add(string.Format(Res.JavaScript.DependantPropertyError_3P, parameterName, parameterProperty, parameterPropertyStringValue));
                            b = false;
                        }
                    }
                    else if (parameterPropertyFunctionValue != null)
                    {
                        bool isException = false;
                        object functionResult = null;
                        try
                        {
                            // The function's result goes through the same string conversion as the
                            // other validators, and anything that is not then a string fails.
                            functionResult = JavaScriptUtils.ConvertConcatenatedString(parameterPropertyFunctionValue.Call(m_executionHelper.RootObject));
                        }
                        catch (JavaScriptException ex)
                        {
                            m_errors.Add(JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, parameterName, parameterProperty), ex));
                            isException = true;
                            b = false;
                        }
                        catch (Exception ex)
                        {
                            m_errors.Add(string.Format(Res.JavaScript.ExceptionDuringFunction_3P, parameterName, parameterProperty, Res.JavaScript.NameLineSep + ex.ToString()));
                            isException = true;
                            b = false;
                        }

                        if (!isException)
                        {
                            string functionResultString = functionResult as string;
                            if (functionResultString == null)
                            {
                                m_errors.Add(string.Format(Res.JavaScript.PropertyErrorStringReturn_3P, parameterName, functionResult, parameterProperty));
                                b = false;
                            }
                            else if (mustExistInScript && !IsPropertyVisibleInXml(functionResultString))
                            {
                                m_errors.Add(string.Format(Res.JavaScript.DependantPropertyError_3P, parameterName, parameterProperty, functionResultString));
                                b = false;
                            }
                        }
                    }
                }
            }

            return b;
        }

        #endregion

        /// <summary>
        /// Names of all parameters in prototype enumeration order, whether or not they passed
        /// validation; an empty list when there is no parameters object.
        /// </summary>
        internal List<string> PropertyNames()
        {
            List<string> properties = new List<string>();

            if (m_setupObject != null)
            {
                foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
                {
                    string name = property.Key.ToString();
                    properties.Add(name);
                }
            }

            return properties;
        }

        /// <summary>
        /// Runs each parameter's check function, then the global check, and returns true only if
        /// all passed and the script loaded without an exception. Results are kept in
        /// m_individualValidationErrors and m_checkError for Errors instead of in m_errors.
        /// </summary>
        internal bool Validate()
        {
            bool b = true;

            if (m_setupObject != null)
            {
                // create error list
                foreach (PropertyNameAndValue property in m_setupObject.Prototype.Properties)
                {
                    string name = property.Key.ToString();
                    ObjectInstance propertyValue = property.Value as ObjectInstance;

                    object checkObject = propertyValue[Res.JavaScript.NameCheckExpression];

                    UserDefinedFunction checkFunction = checkObject as UserDefinedFunction;

                    if (checkFunction != null)
                    {
                        try
                        {
                            // The check function runs with the root object as this and receives
                            // the descriptor, so it can read the descriptor's name, value and
                            // metadata.
                            string functionResult = JavaScriptUtils.ConvertConcatenatedString(checkFunction.Call(m_executionHelper.RootObject, propertyValue)) as string;

                            // An empty or non-string result means the value is fine and clears any
                            // earlier message for this name.
                            if (string.IsNullOrEmpty(functionResult))
                            {
                                m_individualValidationErrors.Remove(name);
                                continue;
                            }
                            else
                            {
                                string m = string.Format(Res.JavaScript.PropertyValidationError_2P, name, functionResult);
                                m_individualValidationErrors[name] = m;
                                b = false;
                            }

                        }
                        catch (JavaScriptException ex)
                        {
                            string m = JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, Res.JavaScript.NameCheckExpression, name), ex);
                            m_individualValidationErrors[name] = m;
                            b = false;
                        }
                        catch (Exception ex)
                        {
                            string m = string.Format(Res.JavaScript.ExceptionDuringFunction_3P, Res.JavaScript.NameCheckExpression, name, Res.JavaScript.NameLineSep + ex.ToString());
                            m_individualValidationErrors[name] = m;
                            b = false;
                        }
                    }
                } // for
            } // if (m_setupObject != null)

            // global check
            b = _GlobalValidate() && b;

            // A load failure makes the result false even when every check passed; its message is
            // produced by Errors.
            if (m_exceptionOnLoad != null)
            {
                b = false;
            }

            return b;
        }

        /// <summary>
        /// For components only, asks JavaScriptComponentStorage for an expression to refresh
        /// metadata and runs it through the execution helper; an empty answer does nothing.
        /// </summary>
        internal void ReinitializeMetadata()
        {
            // rules to execute
            string executeString = JavaScriptComponentStorage.CurrentReinitializeMetadataExpressionToExecute(this);

            // it is JavaScriptComponentStorage only
            if (!string.IsNullOrEmpty(executeString))
            {
                m_executionHelper.ExecuteExpressionFunction(executeString, false);
            }
        }

        /// <summary>
        /// Evaluates the global check and stores its message in m_checkError. The caller's
        /// expression is used when given; otherwise a call to the root object's check function is
        /// built from the resource format with the task or component method-call name.
        /// </summary>
        protected bool _GlobalValidate()
        {
            bool b = true;

            // check or global validate
            string expression = m_validateExpression;
           
            // The fallback expression is built only when the root object has a check member, so
            // scripts without one skip the global check.
            if (string.IsNullOrEmpty(m_validateExpression) && m_executionHelper != null && m_executionHelper.RootObject.GetPropertyValue(Res.JavaScript.NameCheckExpression) != null)
            {
                // check
                expression = string.Format(Res.JavaScript.NameCheckExpressionFormat, (m_isTask ? Res.JavaScript.NameTaskMethodCall : Res.JavaScript.NameComponentMethodCall), Res.JavaScript.NameCheckExpression);
            }

            if (!string.IsNullOrEmpty(expression))
            {
                try
                {
                    // A string result is the error text. A result that is not a string counts as
                    // passing, just like an empty string.
                    string functionResult = m_executionHelper.Engine.Evaluate(expression) as string;

                    if (string.IsNullOrEmpty(functionResult))
                    {
                        m_checkError = null;
                    }
                    else
                    {
                        m_checkError = string.Format(Res.JavaScript.GlobalValidationError_1P, functionResult);
                        b = false;
                    }

                }
                catch (JavaScriptException ex)
                {
                    m_checkError = JavaScriptUtils.GetExceptionMessage(Res.JavaScript.ExceptionDuringGlobalValidationFunction, ex);
                    b = false;
                }
                catch (Exception ex)
                {
                    m_checkError = Res.JavaScript.ExceptionDuringGlobalValidationFunction + Res.JavaScript.NameLineSep + ex.ToString();
                    b = false;
                }
            } // if no checkscript

            return b;
        }

        // root
        protected virtual void _SetupRootObjectProperties()
        {
        }

        /// <summary>
        /// Builds a new list on every read: static errors, the load failure, per-parameter check
        /// errors, then the global check error. It expects m_errors to exist, so read it only after
        /// CheckParametersConfiguration or Revalidate.
        /// </summary>
        public List<string> Errors
        {
            get
            {
                // Copies m_errors so callers can change the returned list without affecting stored
                // errors.
                List<string> errors = new List<string>(m_errors);

                if (m_exceptionOnLoad != null)
                {
                    JavaScriptException javaException = m_exceptionOnLoad as JavaScriptException;

                    if (javaException != null)
                    {
                        // A load exception whose message equals the wrong-task or wrong-component
                        // resource text, matching the current mode, is shown as the friendly
                        // wrong-script message; other script exceptions include their details.
                        if (m_isTask && javaException.Message == Res.JavaScript.NameWrongTask)
                            errors.Add(Res.JavaScript.ExceptionWrongTaskScript);
                        else if (!m_isTask && javaException.Message == Res.JavaScript.NameWrongCompopnent)
                            errors.Add(Res.JavaScript.ExceptionWrongComponentScript);
                        else
                            errors.Add(JavaScriptUtils.GetExceptionMessage(Res.JavaScript.ExceptionDuringGlobalScopeExecution, javaException));
                    }
                    else
                        errors.Add(Res.JavaScript.ExceptionDuringGlobalScopeExecution + Res.JavaScript.NameLineSep + m_exceptionOnLoad.ToString());
                }


                // Only messages still stored from the latest check calls appear, since passing
                // checks remove their entries.
                foreach (KeyValuePair<string, string> kv in m_individualValidationErrors)
                {
                    errors.Add(kv.Value);
                }

                if (!string.IsNullOrEmpty(m_checkError))
                {
                    errors.Add(m_checkError);
                }

                return errors;
            }
        }

        public JavaScriptExecutionHelper ExecutionHelper
        {
            get { return m_executionHelper; }
        }

        /// <summary>
        /// Set only while the constructor loads the script; it stays fixed for the life of the
        /// object.
        /// </summary>
        public Exception ExceptionOnLoad
        {
            get { return m_exceptionOnLoad; }
        }

        public bool IsTask
        {
            get
            {
                return m_isTask;
            }
        }
    }
}

/*
 * Builds the property-grid view of a script's setup parameters. GetProperties walks the parameter
 * objects on the setup object's prototype, sorted by their Order value, and turns each visible one
 * into a SetupParameterPropertyDescriptor whose attributes choose editors, converters and dialogs
 * by the parameter's type name. Several type names also add hidden auxiliary descriptors whose
 * values sit in m_constantValues and are referenced by name from the main descriptor's attributes.
 * Edits to a descriptor run the script's BeforeEdit and Validate functions, reset dependent
 * parameters to their defaults, revalidate, copy values and raise OnValidate. GetProperties must
 * run before any edit arrives, because the change handlers read m_arrProps and
 * m_textDialogValidation, which it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Attributes;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Adds the grid-facing layer on top of JavaScriptParametersStorage; setup object,
    /// wrong-parameter set, execution helper and value dictionaries all come from the base class.
    /// </summary>
    public class JavaScriptParametersValuesStorage : JavaScriptParametersStorage
    {
        /// <summary>
        /// Backing delegate for the OnValidate event; invoked with a null EventArgs at the end of
        /// every handled property change.
        /// </summary>
        private EventHandler m_OnValidate;
        /// <summary>
        /// Host object of the script, either a TaskHost or a PipelineComponent depending on
        /// m_isTask; _ShowErrorForm casts it to the matching type and linked-task auxiliary
        /// properties carry it as their value.
        /// </summary>
        object m_executable;

        /// <summary>
        /// Descriptor list from the latest GetProperties call; _AfterChangeParameter searches it by
        /// name to reset dependent parameters, so it stays null until GetProperties has run.
        /// </summary>
        ArrayList m_arrProps;

        /// <summary>
        /// Forwards everything except the executable to the base constructor, passing null in the
        /// fourth base argument.
        /// </summary>
        public JavaScriptParametersValuesStorage(
            bool isTask,
            string taskOrComponentName,
            string jsCode,
            IDictionary parametersValues,
            string validateExpression,
            Connections connections,
            object executable,
            bool isInteractiveMode)
            : base(isTask, taskOrComponentName, jsCode, null, parametersValues, validateExpression, connections, isInteractiveMode)
        {
            m_executable = executable;
        }

        /// <summary>
        /// Rebuilds the whole descriptor list from the current script state; it can be called again
        /// after edits, and each call replaces the validation map, the constant values and the
        /// non-essential flag.
        /// </summary>
        internal ArrayList GetProperties()
        {
            // Fresh map keyed by parameter name; filled only by _CreateTextDialogAttributes and
            // read by ValidateTextDialog.
            m_textDialogValidation = new Dictionary<string, UserDefinedFunction>();

            // Holds the values of read-only and auxiliary descriptors, kept apart from
            // m_parametersValues so they are never taken for user-entered parameter values.
            m_constantValues = new Hashtable();

            // Cleared here and set again by _AddNonEssentialAttribute if any visible editable
            // parameter is marked NonEssential.
            m_hasNonEssential = false;
            ArrayList arrProps = new ArrayList();

            // Connections are handed to the helper before any script function (Hidden, ReadOnly,
            // Items and so on) is called below, so those functions can see them.
            if (m_executionHelper != null)
                m_executionHelper.SetupConnections(m_connections);

            // Get all properties in order of definition.
            if (HasSetupObject)
            {
                // Iterates a sorted copy, so parameters with an Order value come first in
                // ascending order, followed by the rest sorted by name.
                foreach (PropertyNameAndValue pair in _GetSortedPair(m_setupObject.Prototype.Properties))
                {
                    // Name of the parameter.
                    string parameterName = pair.Key.ToString();

                    // Test to see if this is a special wrong parameter. In this case, create a string parameter accordingly.
                    ObjectInstance obj = pair.Value as ObjectInstance;
                    // Category is read before the wrong-parameter test so even a broken parameter
                    // keeps its grid group.
                    string paramCategory = obj["Category"] as string;

                    // A wrong parameter becomes a read-only string whose value is the resource
                    // message, stored in m_constantValues; it gets no event handlers and none of
                    // the type-specific attributes.
                    if (m_wrongParameters.Contains(parameterName))
                    {
                        // ReadOnlyAttribute.Yes goes into the list before the category attribute
                        // is added.
                        ArrayList propAttributes = new ArrayList { ReadOnlyAttribute.Yes };
                        _AddCategoryAttribute(paramCategory, propAttributes);
                        // The message is stored under the parameter's own name, so later reads of
                        // this descriptor return the message rather than any saved value.
                        m_constantValues[parameterName] = Res.JavaScript.WrongParameter;
                        // ArrayList.ToArray with a type produces a typed Attribute array, which
                        // the descriptor constructor takes.
                        Attribute[] attrs = (Attribute[])propAttributes.ToArray(typeof(Attribute));
                        // The final true argument makes the descriptor read-only, matching
                        // ReadOnlyAttribute.Yes added above.
                        arrProps.Add(new SetupParameterPropertyDescriptor(parameterName, attrs, typeof(string), obj, m_constantValues, null, true));
                    }
                    else
                    {
                        // If "Hidden" return false, don't create the parameter.
                        if (_IsVisible(obj))
                        {
                            // Parameter value type.
                            System.Type parameterType = GetParameterType(obj);

                            // Parameter description. Stored in "Description".
                            string paramDescription = obj["Description"] as string;

                            // Default. Stored in "DefaultValue"
                            object defaultValue = obj["DefaultValue"];

                            // Non Essential. Stored in "NonEssential"
                            object paramNonEssential = obj["NonEssential"];

                            // Password. Stored in "IsPassword"
                            object paramPassword = obj["IsPassword"];

                            // The actual type "reference" based on "Type". Stored in "Type".
                            string type; ObjectInstance typeObjectInstance; GetType(obj, out type, out typeObjectInstance);

                            // Collects attributes in order; the helpers below append to this list
                            // and some also append auxiliary descriptors to arrProps ahead of this
                            // parameter's own descriptor.
                            ArrayList propAttributes = new ArrayList();

                            // The initial value is computed from the script default before the
                            // List handler, which may replace both value and parameterType through
                            // its ref arguments.
                            object value = SetDefaultValue(parameterName, defaultValue, parameterType);

                            // Determine browsability.
                            _AddCategoryAttribute(paramCategory, propAttributes);
                            // Empty or missing descriptions add nothing, so the grid shows no help
                            // text for them.
                            _AddDescriptionAttribute(paramDescription, propAttributes);
                            // Every editable parameter gets RefreshProperties.All, so a change to
                            // any one of them makes the grid re-query all descriptors.
                            _AddRefreshPropertiesAttribute(propAttributes);
                            // Besides adding the attribute, this sets m_hasNonEssential, which
                            // HasNonEssential exposes.
                            _AddNonEssentialAttribute(paramNonEssential, propAttributes);
                            // Password masking only; the stored value is not changed.
                            _AddPasswordAttribute(paramPassword, propAttributes);
                            // _DetermineBrowsability returns false when any required parameter is
                            // unset; otherwise its result is the negation of the script's
                            // "ReadOnly" value, which is false when absent.
                            bool readOnly = !_DetermineBrowsability(obj, typeObjectInstance, propAttributes);

                            // Create various attributes and properties depending on the actual type.
                            if (readOnly == false)
                            {
                                // Each helper checks the type name itself and does nothing unless
                                // it matches, so at most one of them acts for a given name. They
                                // are skipped for read-only parameters, so those get no editors,
                                // dialogs or auxiliary descriptors.
                                _CreateConnectionsAttributes(parameterName, type, typeObjectInstance, propAttributes, arrProps);
                                _CreateVariablesAttributes(parameterName, type, typeObjectInstance, propAttributes, arrProps);
                                // Only this helper receives value and parameterType by reference,
                                // because list items can change the descriptor's type and the
                                // default's representation.
                                _CreateListsAttributes(type, typeObjectInstance, propAttributes, defaultValue, ref parameterType, ref value);
                                _CreateLinkedTaskAttributes(parameterName, type, typeObjectInstance, propAttributes, arrProps);
                                _CreateLinkedComponentAttributes(type, typeObjectInstance, propAttributes);
                                _CreateTextDialogAttributes(parameterName, type, obj, typeObjectInstance, propAttributes);
                                _CreateTypedFileAttributes(parameterName, type, typeObjectInstance, propAttributes, arrProps);
                                _CreateFolderAttributes(parameterName, type, typeObjectInstance, propAttributes, arrProps);
                                _CreateFtpAttributes(type, typeObjectInstance, propAttributes);
                                _CreateRegexAttributes(parameterName, type, obj, typeObjectInstance, propAttributes);
                                // Works on the lowercase names "integer" and "boolean", unlike the
                                // capitalised selector names above.
                                _CreateFleeAttributes(type, propAttributes);

                                // Virtual hook for subclasses; the base version adds nothing.
                                _CreateComponentAttributes(parameterName, type, typeObjectInstance, propAttributes, arrProps);
                            }

                            // Uses the value after any List conversion, so the DefaultValue
                            // attribute matches the descriptor's final type.
                            _AddDefaultValueAttribute(value, parameterType, propAttributes);

                            // Create the property.
                            Attribute[] attrs = (Attribute[])propAttributes.ToArray(typeof(Attribute));
                            // Editable values are stored in m_parametersValues, unlike the
                            // constant-backed descriptors, and the computed value is passed as the
                            // starting value.
                            SetupParameterPropertyDescriptor property = new SetupParameterPropertyDescriptor(parameterName, attrs, parameterType, obj, m_parametersValues, value, readOnly);
                            // AfterEditEvent is routed to _BeforePropertyChange, which runs the
                            // script's BeforeEdit function; OnChanged runs Validate and the
                            // dependency refresh.
                            property.AfterEditEvent += new EventHandler(_BeforePropertyChange);
                            property.OnChanged += new EventHandler(_AfterPropertyChange);

                            // Clears the value of a read-only parameter, so a value left over from
                            // an earlier state does not remain while it is locked.
                            if (readOnly)
                                property.SetValueCore(null);

                            arrProps.Add(property);
                        }
                    }
                }
            }
            // Saved for _AfterChangeParameter, which needs the descriptors to reset dependent
            // values after later edits.
            m_arrProps = arrProps;

            return arrProps;
        }

        /// <summary>
        /// Copies into a new list so sorting does not touch the prototype's property collection.
        /// </summary>
        static List<PropertyNameAndValue> _GetSortedPair(IEnumerable<PropertyNameAndValue> set)
        {
            List<PropertyNameAndValue> lst = new List<PropertyNameAndValue>(set);
            lst.Sort(_ComparePair);
            return lst;
        }

        /// <summary>
        /// Comparison used by List.Sort. Both ordered: Order 2 before Order 10 (returns -1). One
        /// ordered: Order 5 against no Order returns -1, so unordered parameters always end up
        /// last. Neither ordered: name comparison.
        /// </summary>
        static int _ComparePair(PropertyNameAndValue a, PropertyNameAndValue b)
        {
            int? aOrder = _GetOrder(a.Value as ObjectInstance);
            int? bOrder = _GetOrder(b.Value as ObjectInstance);

            if (!aOrder.HasValue && !bOrder.HasValue)
            {
                // Preserve by alphabetical order.
                return a.Key.ToString().CompareTo(b.Key.ToString());
            }
            else if (!aOrder.HasValue)
            {
                // Only b has an Order, so a goes after it.
                return 1;
            }
            else if (!bOrder.HasValue)
            {
                // Only a has an Order, so a goes before b.
                return -1;
            }

            // Both values are known here, so these lifted comparisons act as plain int
            // comparisons.
            if (aOrder > bOrder)
                return 1;
            else if (aOrder < bOrder)
                return -1;

            // Preserve.
            return 0;
        }

        /// <summary>
        /// Reads the script's Order field, accepting an int, a double or a numeric string; anything
        /// else gives null, meaning unordered.
        /// </summary>
        static int? _GetOrder(ObjectInstance a)
        {
            int? order = null;
            // Get "Order". Numeric.
            object orderValue = a["Order"];
            // Boxed type tests come first because the engine may hand numbers over as int or as
            // double.
            if (orderValue is int)
                order = (int)orderValue;
            else if (orderValue is double)
                order = (int)(double)orderValue;
            else if (int.TryParse(orderValue as string, out int val))
                order = val;
            // Example: 3.7 is truncated to 3, "4" parses to 4, and "first" fails TryParse and
            // leaves order null.
            return order;
        }

        /// <summary>
        /// Creates a hidden string descriptor backed by m_constantValues; the main descriptor's
        /// attributes refer to it by name, letting editors read values such as the selected
        /// connection or the initial file name.
        /// </summary>
        protected SetupParameterPropertyDescriptor _CreateAuxiliaryProperty(string name, object value)
        {
            // We must represent "value" in string for "collection" variant to work.

            if (value is ArrayInstance)
            {
                // Array values become a CLR string array so the grid editors get a plain
                // collection rather than a script object.
                ArrayInstance arr = value as ArrayInstance;
                List<string> lst = new List<string>();
                // The foreach casts each element to string, so an array holding a number or object
                // throws InvalidCastException here.
                foreach (string s in arr.ElementValues)
                {
                    lst.Add(s);
                }
                // Stored under the auxiliary name, which the callers form by prefixing the
                // parameter name with OldModePropertyPrefix.
                m_constantValues[name] = lst.ToArray();
            }
            else
            {
                m_constantValues[name] = value;
            }

            // BrowsableAttribute(false) keeps the helper out of the visible grid while it stays in
            // the descriptor list.
            return new SetupParameterPropertyDescriptor(name, new Attribute[]{
                new BrowsableAttribute(false)
            }, typeof(string), null, m_constantValues, null, false);
        }

        /// <summary>
        /// Reads the script's Hidden field: missing means visible, a plain value is converted with
        /// fallback false, and a function is called on the root object with its result converted
        /// with fallback true.
        /// </summary>
        bool _IsVisible(ObjectInstance obj)
        {
            bool isVisible = true;

            object enter = obj["Hidden"];

            if (enter != null)
            {
                UserDefinedFunction fun = enter as UserDefinedFunction;

                // Non-function values are converted directly, with no call into the script.
                if (fun == null)
                {
                    isVisible = GetBoolean(enter, false);
                }
                else
                {
                    // Called with no arguments, so the function must take whatever it needs from
                    // the root object.
                    object res = fun.Call(m_executionHelper.RootObject, new object[] { });
                    isVisible = GetBoolean(res, true);
                }
            }

            return isVisible;
        }

        /// <summary>
        /// Null or empty categories add nothing, leaving the parameter in the grid's default group.
        /// </summary>
        static void _AddCategoryAttribute(string paramCategory, ArrayList propAttributes)
        {
            if (!string.IsNullOrEmpty(paramCategory))
            {
                CategoryAttribute category = new CategoryAttribute(paramCategory);
                propAttributes.Add(category);
            }
        }

        /// <summary>
        /// A null or empty description adds no attribute.
        /// </summary>
        static void _AddDescriptionAttribute(string paramDescription, ArrayList propAttributes)
        {
            if (!string.IsNullOrEmpty(paramDescription))
            {
                DescriptionAttribute description = new DescriptionAttribute(paramDescription);
                propAttributes.Add(description);
            }
        }

        /// <summary>
        /// Skipped when the value is null, so such parameters have no DefaultValue attribute.
        /// </summary>
        private static void _AddDefaultValueAttribute(object defaultValue, System.Type type, ArrayList propAttributes)
        {
            if (defaultValue != null)
            {
                DefaultValueAttribute attr;
                // DateTime defaults use the type-plus-string constructor, which turns the text
                // back into a DateTime with the type's converter.
                if (type == typeof(DateTime))
                {
                    attr = new DefaultValueAttribute(typeof(DateTime), defaultValue.ToString());
                }
                else
                {
                    attr = new DefaultValueAttribute(defaultValue);
                }
                propAttributes.Add(attr);
            }
        }

        /// <summary>
        /// Adds the same shared RefreshPropertiesAttribute.All to the list passed in.
        /// </summary>
        void _AddRefreshPropertiesAttribute(ArrayList propAttributes)
        {
            // We want to receive refresh on all properties all the time.
            // may want to refresh the whole grid.
            propAttributes.Add(RefreshPropertiesAttribute.All);
        }

        /// <summary>
        /// A missing or unreadable value is treated as false through the GetBoolean fallback.
        /// </summary>
        void _AddNonEssentialAttribute(object paramNonEssential, ArrayList propAttributes)
        {
            // This one will specify the NonEssential attribute if needed.
            if (GetBoolean(paramNonEssential, false))
            {
                // A new attribute instance is made for each parameter marked NonEssential.
                propAttributes.Add(new NonEssentialAttribute());
                m_hasNonEssential = true;
            }
        }

        void _AddPasswordAttribute(object paramPassword, ArrayList propAttributes)
        {
            // This one will specify the password attribute if needed.
            if (GetBoolean(paramPassword, false))
            {
                // Uses the shared PasswordPropertyTextAttribute.Yes instance.
                PasswordPropertyTextAttribute attrType = PasswordPropertyTextAttribute.Yes;
                propAttributes.Add(attrType);
            }
        }

        /// <summary>
        /// Returns false when a prerequisite parameter is unset, adding ReadOnlyAttribute.Yes in
        /// that case only; otherwise returns the negated ReadOnly value, so a ReadOnly of true
        /// yields false without adding an attribute.
        /// </summary>
        bool _DetermineBrowsability(ObjectInstance obj, ObjectInstance typeObjectInstance, ArrayList propAttributes)
        {
            // "Enter" might need some parameters to be passed in. If those parameters are not found,
            // we can't browse.
            bool result = true;

            // Prerequisites are the EnterWhenSet names plus the type's Connection parameter name,
            // if any.
            List<string> enters = _GetEnterItems(obj, typeObjectInstance);

            foreach (string enterItem in enters)
            {
                // Stops at the first unset name; one missing prerequisite is enough to lock the
                // parameter.
                if (!_IsParameterSet(enterItem))
                {
                    propAttributes.Add(ReadOnlyAttribute.Yes);
                    result = false;
                    break;
                }
            }

            // ReadOnly is only looked at when every prerequisite is set.
            if (result)
            {
                // Decide on read only status.
                object readOnlyResult = obj["ReadOnly"];
                if (readOnlyResult != null)
                {
                    UserDefinedFunction readOnlyFun = readOnlyResult as UserDefinedFunction;

                    if (readOnlyFun == null)
                    {
                        result = !GetBoolean(readOnlyResult, false);
                    }
                    else
                    {
                        // The function's result is negated like a literal, with fallback false, so
                        // an unreadable result leaves the parameter editable.
                        object res = readOnlyFun.Call(m_executionHelper.RootObject, new object[] { });
                        result = !GetBoolean(res, false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the list of parameter names this parameter depends on. Example: EnterWhenSet
        /// ["A","B"] with Connection "A" gives ["A","B"]; EnterWhenSet missing with Connection "C"
        /// gives ["C"].
        /// </summary>
        List<string> _GetEnterItems(ObjectInstance item, ObjectInstance typeObjectInstance)
        {
            List<string> result = new List<string>();

            // EnterWhenSet may be a string, an array of strings or a function returning one of
            // these; any other result contributes nothing.
            object enter = item["EnterWhenSet"];
            if (enter != null)
            {
                UserDefinedFunction fun = enter as UserDefinedFunction;

                if (fun != null)
                {
                    // The function result replaces enter and is then classified by the same string
                    // and array checks.
                    enter = fun.Call(m_executionHelper.RootObject, new object[] { });
                }

                string enterStr = enter as string;
                ArrayInstance enterArr = enter as ArrayInstance;

                if (enterStr != null)
                {
                    result.Add(enterStr);
                }
                else if (enterArr != null)
                {
                    // Array elements are cast to string by the foreach, so non-string elements
                    // throw.
                    foreach (string enterItem in enterArr.ElementValues)
                    {
                        result.Add(enterItem);
                    }
                }
            }

            // The Connection field is treated as a dependency too, so a parameter tied to a
            // connection stays locked until that connection parameter has a value.
            string forConnection = _GetForConnection(typeObjectInstance);
            // The Contains check keeps a name listed both ways from being added twice.
            if (!string.IsNullOrEmpty(forConnection) && !result.Contains(forConnection))
            {
                result.Add(forConnection);
            }

            return result;
        }

        /// <summary>
        /// A name that matches no parameter counts as set, so a misspelled dependency never locks
        /// anything.
        /// </summary>
        bool _IsParameterSet(string enterItem)
        {
            // Find a parameter. It must exIst, and be non-empty.
            bool isSet = true;

            foreach (PropertyNameAndValue pair in m_setupObject.Prototype.Properties)
            {
                string parameterName = pair.Key.ToString();
                if (parameterName == enterItem)
                {
                    // Looks at the script-side Value field, not the grid's dictionary.
                    object value = (pair.Value as ObjectInstance)["Value"];
                    // Value types count as set even when zero or false; a reference that is not a
                    // string (for example an array) fails the string test and counts as unset, as
                    // do null and "".
                    isSet = value != null && (value.GetType().IsValueType || !string.IsNullOrEmpty(value as string));
                    break;
                }
            }
            return isSet;
        }

        /// <summary>
        /// For Connection parameters, stores the selected connection in a hidden descriptor and
        /// points ConnectionAttribute at it by name.
        /// </summary>
        void _CreateConnectionsAttributes(string paramName, string category, ObjectInstance typeObjectInstance, ArrayList propAttributes, ArrayList arrProps)
        {
            if (category == "Connection")
            {
                // Add a property pane.
                object property = typeObjectInstance["SelectedConnection"];
                // The auxiliary name is the fixed prefix plus the parameter name, so each
                // parameter has at most one auxiliary descriptor.
                string connectionPropertyName = OldModePropertyPrefix + paramName;
                // Null, string and array values pass through as they are; any other value is cast
                // to UserDefinedFunction and called, so a number here would cause a
                // NullReferenceException.
                SetupParameterPropertyDescriptor connectionProperty =
                    _CreateAuxiliaryProperty(connectionPropertyName, 
                    property == null || property is string || property is ArrayInstance ? property : JavaScriptUtils.ConvertConcatenatedString((property as UserDefinedFunction).Call(m_executionHelper.RootObject, new object[] { })));
                // Added to arrProps before this parameter's own descriptor.
                arrProps.Add(connectionProperty);

                // Reference to parameter value.
                ConnectionAttribute connectionAttribute = new ConnectionAttribute(connectionPropertyName);
                // The attribute carries only the auxiliary name; the editor resolves the value
                // through it.
                propAttributes.Add(connectionAttribute);

                // Editor for the GUID values.
                TypeConverterAttribute converter = new TypeConverterAttribute(typeof(ConnectionEditor));
                // Sets ConnectionEditor as the type converter for this parameter.
                propAttributes.Add(converter);
            }
        }

        /// <summary>
        /// Same pattern as connections, but a missing SelectedVariable is allowed and gives a
        /// VariableAttribute built from true with no auxiliary descriptor.
        /// </summary>
        void _CreateVariablesAttributes(string paramName, string category, ObjectInstance typeObjectInstance, ArrayList propAttributes, ArrayList arrProps)
        {
            if (category == "Variable")
            {
                object property = typeObjectInstance["SelectedVariable"];

                // Uses the same prefixed name as the connection case; a parameter has only one
                // type, so the two never clash.
                string variablePropertyName = OldModePropertyPrefix + paramName;

                // Literal values are stored as is; arrays are turned into string arrays by
                // _CreateAuxiliaryProperty.
                if (property is string || property is ArrayInstance)
                {
                    // Add a property pane.
                    SetupParameterPropertyDescriptor connectionProperty = _CreateAuxiliaryProperty(variablePropertyName, property);
                    
                    arrProps.Add(connectionProperty);

                    // Reference to parameter value.
                    VariableAttribute variableAttribute = new VariableAttribute(variablePropertyName);
                    
                    propAttributes.Add(variableAttribute);
                }
                else if (property != null)
                {
                    // Any non-null value that is neither string nor array must be a script
                    // function; its result is converted before being stored.
                    object value = JavaScriptUtils.ConvertConcatenatedString((property as UserDefinedFunction).Call(m_executionHelper.RootObject, new object[] { }));

                    SetupParameterPropertyDescriptor varProperty = _CreateAuxiliaryProperty(variablePropertyName, value);
                    
                    arrProps.Add(varProperty);

                    VariableAttribute variableAttribute = new VariableAttribute(variablePropertyName);

                    propAttributes.Add(variableAttribute);
                }
                else
                {
                    // No selected variable was given, so no name is passed.
                    VariableAttribute variableAttribute = new VariableAttribute(true);

                    propAttributes.Add(variableAttribute);
                }

                // Editor for the GUID values.
                TypeConverterAttribute converter = new TypeConverterAttribute(typeof(VariableEditor));
                // Sets VariableEditor as the type converter for Variable parameters.
                propAttributes.Add(converter);
            }
        }

        /// <summary>
        /// Configures a drop-down list and, through the ref arguments, may change the descriptor's
        /// type and starting value.
        /// </summary>
        void _CreateListsAttributes(string type, ObjectInstance typeObjectInstance, ArrayList propAttributes, object defaultValue, ref System.Type parameterType, ref object value)
        {
            if (type == "List")
            {
                // Items may be a string (one item), an array or a function returning either of
                // these.
                object listItems = typeObjectInstance["Items"];
                object[] arrListItems;
                if (listItems is string || listItems is ArrayInstance)
                {
                    arrListItems = _GetItemsArray(listItems);
                }
                else
                {
                    arrListItems = _GetItemsArray(
                        JavaScriptUtils.ConvertConcatenatedString((listItems as UserDefinedFunction).Call(m_executionHelper.RootObject, new object[] { })));
                }

                // The local flag is the negation of the script's Sorted field and is true when
                // that field is absent; it is passed to ListAttribute and chooses the typing
                // branch below.
                bool sorted = true;
                if (typeObjectInstance["Sorted"] != null)
                {
                    sorted = !GetBoolean(typeObjectInstance["Sorted"], false);
                }
                // The second argument is fixed to true for every list.
                ListAttribute listAttribute = new ListAttribute(arrListItems, true, sorted);
                propAttributes.Add(listAttribute);
                // ListEditor supplies the drop-down and ListConverter the text conversion; both
                // are added for every List parameter.
                EditorAttribute editor = new EditorAttribute(typeof(ListEditor), typeof(UITypeEditor));
                propAttributes.Add(editor);
                TypeConverterAttribute converter = new TypeConverterAttribute(typeof(ListConverter));
                propAttributes.Add(converter);

                // Typed branch: the descriptor takes the runtime type of the first item, so a list
                // of numbers gives a numeric descriptor; an empty list keeps the earlier type.
                if (sorted)
                {
                    // Must get type from the first item when sorted, because this is the type that arr items will become
                    // when grid sorts them.
                    if (arrListItems.Length > 0)
                        parameterType = arrListItems[0].GetType();

                    //  If this is a DateTime type?
                    if (parameterType == typeof(DateTime))
                    {
                        // A string default on a DateTime list is parsed by the script engine's
                        // Date constructor, so it follows the script engine's date parsing.
                        if (value is String)
                        {
                            DateInstance dateInstance = m_executionHelper.Engine.Date.Construct(value as String);
                            value = dateInstance.Value;
                        }
                    }
                }
                else
                {
                    // Force to be a string!
                    parameterType = typeof(string);
                    // Untyped branch: the default is shown as text, for example a default of 5
                    // becomes "5".
                    value = defaultValue != null ? defaultValue.ToString() : null;
                }
            }
        }

        /// <summary>
        /// Turns Items into a CLR object array: a single string gives a one-item array, and an
        /// array is copied element by element; any other input returns null.
        /// </summary>
        static object[] _GetItemsArray(object listItems)
        {
            object[] arrListItems = null;
            if (listItems is string)
            {
                arrListItems = new object[] { listItems };
            }
            else if (listItems is ArrayInstance)
            {
                ArrayInstance arr = listItems as ArrayInstance;
                List<object> objs = new List<object>();
                foreach (object item in arr.ElementValues)
                {
                    // Must convert date to "DateTime".
                    if (item is DateInstance)
                    {
                        // Script dates become DateTime so they match DateTime-typed descriptors
                        // and compare correctly in the list.
                        objs.Add((item as DateInstance).Value);
                    }
                    else
                    {
                        objs.Add(item);
                    }
                }
                arrListItems = objs.ToArray();
            }
            return arrListItems;
        }

        /// <summary>
        /// For LinkedTaskSelector parameters, builds the linked-task dialog attribute from a URL, a
        /// type filter and a hidden descriptor holding the executable.
        /// </summary>
        void _CreateLinkedTaskAttributes(string paramName, string category, ObjectInstance typeObjectInstance, ArrayList listAttributes, ArrayList arrProps)
        {
            // Deal with "LinkedTaskSelector" type.
            if (category == "LinkedTaskSelector")
            {
                object prop = typeObjectInstance["SelectedLinkedTask"];
                string url;
                string strUrl = prop as string;
                UserDefinedFunction fnUrl = prop as UserDefinedFunction;
                if (strUrl != null)
                {
                    url = strUrl;
                }
                else if (fnUrl != null)
                {
                    // Function results are converted and cast to string; a non-string result gives
                    // null rather than throwing.
                    url = JavaScriptUtils.ConvertConcatenatedString(fnUrl.Call(m_executionHelper.RootObject, new object[] { })) as string;
                }
                else
                {
                    // With no selection the dialog gets an empty string, not null.
                    url = string.Empty;
                }

                // The Connection field doubles as the task type filter here.
                string typeFilter = _GetForConnection(typeObjectInstance);

                string paramIdProperty = OldModePropertyPrefix + paramName;
                // The auxiliary value is the executable itself, not a string, so the dialog can
                // reach the host through the named property.
                SetupParameterPropertyDescriptor taskProperty = _CreateAuxiliaryProperty(paramIdProperty, m_executable);
                arrProps.Add(taskProperty);

                // The last argument is null; the dialog title and subtitle come from resources.
                LinkedTaskDialogAttribute linkedTaskAttribute = new LinkedTaskDialogAttribute(typeFilter, url,
                    Res.JavaScript.ParameterLinkedTaskTitle, Res.JavaScript.ParameterLinkedTaskSubtitle, paramIdProperty, null);

                listAttributes.Add(linkedTaskAttribute);

                // Use special browser for this type.
                EditorAttribute fileNameEditor = new EditorAttribute(typeof(LinkedTaskEditor), typeof(UITypeEditor));
                listAttributes.Add(fileNameEditor);
            }
        }
        
        /// <summary>
        /// Returns the Connection field as a string, calling it first if it is a function; missing
        /// or non-string values give null.
        /// </summary>
        string _GetForConnection(ObjectInstance typeObjectInstance)
        {
            object prop = typeObjectInstance["Connection"];
            UserDefinedFunction fun = prop as UserDefinedFunction;
            if (fun == null)
            {
                return prop as string;
            }
            return JavaScriptUtils.ConvertConcatenatedString(fun.Call(m_executionHelper.RootObject, new object[] { })) as string;
        }

        /// <summary>
        /// Same as the linked-task case, but passes null for the id property and creates no
        /// auxiliary descriptor.
        /// </summary>
        void _CreateLinkedComponentAttributes(string category, ObjectInstance typeObjectInstance, ArrayList listAttributes)
        {
            // Deal with "LinkedComponentSelector" type.
            if (category == "LinkedComponentSelector")
            {
                object prop2 = typeObjectInstance["SelectedLinkedComponent"];
                string url;
                string strUrl = prop2 as string;
                UserDefinedFunction fnUrl = prop2 as UserDefinedFunction;
                if (strUrl != null)
                {
                    url = strUrl;
                }
                else if (fnUrl != null)
                {
                    // A non-string function result gives null through the as cast.
                    url = JavaScriptUtils.ConvertConcatenatedString(fnUrl.Call(m_executionHelper.RootObject, new object[] { })) as string;
                }
                else
                {
                    url = string.Empty;
                }

                string typeFilter = _GetForConnection(typeObjectInstance);

                // Both trailing dialog arguments are null for components.
                LinkedComponentDialogAttribute linkedComponentAttribute = new LinkedComponentDialogAttribute(typeFilter, url,
                    Res.JavaScript.ParameterLinkedComponentTitle, Res.JavaScript.ParameterLinkedComponentSubtitle, null, null);

                listAttributes.Add(linkedComponentAttribute);

                // Use special browser for this type.
                EditorAttribute fileNameEditor = new EditorAttribute(typeof(LinkedComponentEditor), typeof(UITypeEditor));
                listAttributes.Add(fileNameEditor);
            }
        }

        /// <summary>
        /// For TextDialogSelector parameters, sets up the text dialog and, when the parameter
        /// defines Validate, routes the dialog's checks through ValidateTextDialog.
        /// </summary>
        void _CreateTextDialogAttributes(string paramName, string category, ObjectInstance obj, ObjectInstance typeObjectInstance, ArrayList propAttributes)
        {
            // Deal with "TextDialogSelector" type.
            if (category == "TextDialogSelector")
            {
                // Get the dialog parameters.
                string strDlgTitle = typeObjectInstance["DialogCaption"] as string;
                // Caption and description may be null; only string values are used.
                string strDlgDescription = typeObjectInstance["DialogDescription"] as string;

                // Validate is read from the parameter object itself, not from its type object.
                UserDefinedFunction txtOnValidate = obj["Validate"] as UserDefinedFunction;

                TextDialogAttribute textDialogAttribute;
                if (txtOnValidate == null)
                {
                    // With no Validate function the dialog gets no validation method.
                    textDialogAttribute = new TextDialogAttribute(strDlgTitle, null, strDlgDescription);
                }
                else
                {
                    // Stored by parameter name so ValidateTextDialog can find the function from
                    // the property name it receives.
                    m_textDialogValidation[paramName] = txtOnValidate;
                    // The parameterless GetType returns the runtime type, so GetMethod finds the
                    // public ValidateTextDialog on this class or a subclass.
                    textDialogAttribute = new TextDialogAttribute(strDlgTitle, null, strDlgDescription) { ValidateMethodInfo = GetType().GetMethod("ValidateTextDialog") };
                }

                propAttributes.Add(textDialogAttribute);

                // Use special text dialog for this type.
                EditorAttribute convertEditor = new EditorAttribute(typeof(TextDialogEditor), typeof(UITypeEditor));
                // The editor is added whether or not validation is set.
                propAttributes.Add(convertEditor);
            }
        }

        /// <summary>
        /// For FileNameSelector parameters, sets up the local file browser, reading save mode from
        /// the type's Sorted field and path building from Unc.
        /// </summary>
        void _CreateTypedFileAttributes(string paramName, string category, ObjectInstance typeObjectInstance, ArrayList propAttributes, ArrayList arrProps)
        {
            // Deal with "FileNameSelector" type.
            if (category == "FileNameSelector")
            {
                // Both flags fall back to false when absent.
                bool saveMode = GetBoolean(typeObjectInstance["Sorted"], false);

                bool makePath = GetBoolean(typeObjectInstance["Unc"], false);

                // Get file type.
                string initialFileNameProperty = null;

                object prop = typeObjectInstance["Value"];
                string strInitialFileName = prop as string;
                UserDefinedFunction fnInitialFileName = prop as UserDefinedFunction;
                
                // An empty string is treated like a missing value, so no auxiliary descriptor is
                // made.
                if (!string.IsNullOrEmpty(strInitialFileName))
                {
                    initialFileNameProperty = OldModePropertyPrefix + paramName;
                    SetupParameterPropertyDescriptor fileProperty = _CreateAuxiliaryProperty(initialFileNameProperty, strInitialFileName);
                    arrProps.Add(fileProperty);
                }
                else if (fnInitialFileName != null)
                {
                    // A function result that is not a string becomes null, and the auxiliary
                    // descriptor then stores null.
                    string strInitialFileNameFunc = JavaScriptUtils.ConvertConcatenatedString(fnInitialFileName.Call(m_executionHelper.RootObject, new object[] { })) as string;

                    initialFileNameProperty = OldModePropertyPrefix + paramName;
                    SetupParameterPropertyDescriptor fileProperty = _CreateAuxiliaryProperty(initialFileNameProperty, strInitialFileNameFunc);
                    arrProps.Add(fileProperty);
                }

                // Use special browser for this type.
                propAttributes.Add(LocalBrowserDialogAttribute.ForFile(saveMode, initialFileNameProperty, makePath));
                EditorAttribute fileNameEditor = new EditorAttribute(typeof(TypedFileNameEditor), typeof(UITypeEditor));
                propAttributes.Add(fileNameEditor);
            }
        }
        
        /// <summary>
        /// For FolderSelector parameters, adds the folder browser; no script fields are read and no
        /// auxiliary descriptor is made.
        /// </summary>
        void _CreateFolderAttributes(string paramName, string category, ObjectInstance typeObjectInstance, ArrayList propAttributes, ArrayList arrProps)
        {
            if (category == "FolderSelector")
            {
                propAttributes.Add(LocalBrowserDialogAttribute.ForFolder());
                // Use special browser for this type.
                EditorAttribute fileNameEditor = new EditorAttribute(typeof(TypedFileNameEditor), typeof(UITypeEditor));
                propAttributes.Add(fileNameEditor);
            }
        }

        /// <summary>
        /// Handles the three FTP selector types with one remote-browser dialog, choosing the browse
        /// mode from the type name.
        /// </summary>
        void _CreateFtpAttributes(string category, ObjectInstance typeObjectInstance, ArrayList listAttributes)
        {
            if (category == "FTPLocalFileSelector" || category == "FTPRemoteFileSelector" || category == "FTPRemoteFolderSelector")
            {
                // FTPLocalFileSelector maps to File, FTPRemoteFileSelector to Folder and
                // FTPRemoteFolderSelector to Any.
                FtpBrowseMode browseMode = 
                    category == "FTPLocalFileSelector" ? FtpBrowseMode.File : 
                    (category == "FTPRemoteFileSelector" ? FtpBrowseMode.Folder : FtpBrowseMode.Any);

                string ftpId = null;
                object prop = typeObjectInstance["Connection"];
                string strftpId = prop as string;
                UserDefinedFunction fnftpId = prop as UserDefinedFunction;
                // A non-empty string is used as is; otherwise a function is called; anything else
                // leaves ftpId null.
                if (!string.IsNullOrEmpty(strftpId))
                {
                    ftpId = strftpId;
                }
                else if (fnftpId != null)
                {
                    ftpId = JavaScriptUtils.ConvertConcatenatedString(fnftpId.Call(m_executionHelper.RootObject, new object[] { })) as string;
                }

                // The dialog gets the connection identifier and browse mode; ftpId may be null
                // here.
                FtpRemoteBrowserDialogAttribute ftpAttribute = new FtpRemoteBrowserDialogAttribute(ftpId, browseMode);
                listAttributes.Add(ftpAttribute);

                // Use special browser for this type.
                EditorAttribute fileNameEditor = new EditorAttribute(typeof(FtpBrowserEditor), typeof(UITypeEditor));
                listAttributes.Add(fileNameEditor);
            }
        }

        /// <summary>
        /// For RegularExpression parameters, adds the regex dialog with its default settings; the
        /// name and script objects are not used.
        /// </summary>
        void _CreateRegexAttributes(string paramName, string category, ObjectInstance obj, ObjectInstance typeObjectInstance, ArrayList propAttributes)
        {
            if (category == "RegularExpression")
            {
                RegularExpressionDialogAttribute regexAttribute = new RegularExpressionDialogAttribute();

                propAttributes.Add(regexAttribute);

                EditorAttribute regexDialogEditor = new EditorAttribute(typeof(RegularExpressionDialogEditor), typeof(UITypeEditor));
                propAttributes.Add(regexDialogEditor);
            }
        }

        /// <summary>
        /// Checks the type string for "integer" or "boolean"; "integer" gets the numeric filter and
        /// "boolean" the boolean one, both built with false.
        /// </summary>
        void _CreateFleeAttributes(string type, ArrayList propAttributes)
        {
            if (type == "integer" || type == "boolean")
            {
                // Flee switches.
                propAttributes.Add(type == "integer" ? new FleeDialogAttribute(FleeFilterContext.Numeric, false)
                    : new FleeDialogAttribute(FleeFilterContext.Boolean, false));

                // Both type names share the same FleeDialogEditor.
                propAttributes.Add(new EditorAttribute(typeof(FleeDialogEditor), typeof(UITypeEditor)));
            }
        }

        /// <summary>
        /// Called by the text dialog through reflection. Puts the candidate text into the
        /// parameter's Value, runs the stored Validate function with the parameter object, restores
        /// the old Value and reports success when no message comes back.
        /// </summary>
        public bool ValidateTextDialog(string propertyName, string value, ref string errMessage)
        {
            // Dictionary indexer: a name without a registered Validate function throws
            // KeyNotFoundException, so only names stored during GetProperties are valid here.
            UserDefinedFunction userValidationFun = m_textDialogValidation[propertyName];
            // Reads the parameter from the setup object, not from its prototype.
            ObjectInstance psi = m_setupObject[propertyName] as ObjectInstance;

            // Save value.
            object old = psi["Value"];

            // Update value.
            object safeVal = JavaScriptUtils.AdjustParameterValue(GetParameterType(psi), value);
            // The text is converted to the parameter's declared type and wrapped for the engine,
            // so the validator sees the same kind of value it would get after a real edit.
            object wrappedValue = TypeUtilities.WrapClrValues(psi.Engine, safeVal, false);
            // The value is changed only for the duration of the call; the old value is put back
            // below.
            psi["Value"] = wrappedValue;

            // Run user validation.
            errMessage = JavaScriptUtils.ConvertConcatenatedString(
                userValidationFun.Call(m_executionHelper.RootObject, new object[] { psi })) as string;

            // Restore value.
            psi["Value"] = old;

            // Null or empty means valid; any other text is left in errMessage for the dialog to
            // show.
            return string.IsNullOrEmpty(errMessage);
        }

        /// <summary>
        /// Runs when a descriptor raises AfterEditEvent; the sender is the changed parameter's
        /// name. Calls that parameter's BeforeEdit function, records any failure and then copies
        /// values.
        /// </summary>
        void _BeforePropertyChange(object sender, EventArgs args)
        {
            string changedPropertyName = sender as string;

            foreach (PropertyNameAndValue pair in m_setupObject.Prototype.Properties)
            {
                string paramName = pair.Key.ToString();
                ObjectInstance item = pair.Value as ObjectInstance;

                // Only the parameter that changed runs its BeforeEdit; the loop goes on through
                // the rest without acting on them.
                if (changedPropertyName == paramName)
                {
                    // Before edit event.
                    UserDefinedFunction fun = item["BeforeEdit"] as UserDefinedFunction;
                    if (fun != null)
                    {
                        try
                        {
                            // The parameter object is the only argument, so the function can read
                            // or change its fields.
                            fun.Call(m_executionHelper.RootObject, new object[] { item });
                        }
                        catch (JavaScriptException ex)
                        {
                            // Script errors are formatted with their line information by
                            // GetExceptionMessage and shown in an error form as well.
                            m_individualValidationErrors[changedPropertyName] =
                                JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, "BeforeEdit", changedPropertyName), ex);
                            _ShowErrorForm(ex);
                        }
                        catch (Exception ex)
                        {
                            // Other exceptions include the full exception text after a newline.
                            m_individualValidationErrors[changedPropertyName] = string.Format(Res.JavaScript.ExceptionDuringFunction_3P, "BeforeEdit", changedPropertyName, "\n" + ex);
                            _ShowErrorForm(ex);
                        }
                    }
                }
            }

            // Save values.
            CopyValues();
        }

        /// <summary>
        /// Runs when a descriptor raises OnChanged, with the parameter name as sender. Validates
        /// the changed parameter, refreshes parameters that depend on it, revalidates, copies
        /// values and raises OnValidate.
        /// </summary>
        void _AfterPropertyChange(object sender, EventArgs args)
        {
            string changedPropertyName = sender as string;

            foreach (PropertyNameAndValue pair in m_setupObject.Prototype.Properties)
            {
                string paramName = pair.Key.ToString();
                ObjectInstance item = pair.Value as ObjectInstance;

                if (changedPropertyName == paramName)
                {
                    // On change event! Check validity and show error if needed.
                    UserDefinedFunction fun = item["Validate"] as UserDefinedFunction;
                    if (fun != null)
                    {
                        try
                        {
                            // The function gets the parameter object; a null or empty result
                            // clears its entry in m_individualValidationErrors, any other text
                            // replaces it.
                            string msg = JavaScriptUtils.ConvertConcatenatedString(fun.Call(m_executionHelper.RootObject, new object[] { item })) as string;

                            if (string.IsNullOrEmpty(msg))
                            {
                                // Remove error.
                                m_individualValidationErrors.Remove(changedPropertyName);
                            }
                            else
                            {
                                // Set error.
                                m_individualValidationErrors[changedPropertyName] = string.Format(Res.JavaScript.PropertyValidationError_2P, changedPropertyName, msg);
                            }
                        }
                        catch (JavaScriptException ex)
                        {
                            // Failures are stored as validation errors for the changed parameter
                            // but, unlike BeforeEdit, no error form is shown.
                            m_individualValidationErrors[changedPropertyName] =
                                JavaScriptUtils.GetExceptionMessage(string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, "Validate", changedPropertyName), ex);
                        }
                        catch (Exception ex)
                        {
                            m_individualValidationErrors[changedPropertyName] = string.Format(Res.JavaScript.ExceptionDuringFunction_3P, "Validate", changedPropertyName, "\n" + ex);
                        }
                    }
                }
                else
                {
                    // Wrong parameters are skipped because they are constants and have nothing to
                    // reset.
                    if (!m_wrongParameters.Contains(paramName))
                    {
                        // Lets every other parameter reset its value if it depends on the changed
                        // one.
                        _AfterChangeParameter(paramName, item, changedPropertyName);
                    }
                }
            }

            // Recalculate wrong parameters since a new change may have changed the original wrong parameters
            // that we tracked earlier.
            Revalidate();

            // Save values.
            CopyValues();

            // Call OnValidate method, if attached.
            if (m_OnValidate != null)
                m_OnValidate(this, null);
        }

        /// <summary>
        /// Resets a parameter to its script default when the changed name is one of its
        /// EnterWhenSet or Connection dependencies. Example: B depends on A; editing A sets B to
        /// its DefaultValue, or to null if it has none.
        /// </summary>
        void _AfterChangeParameter(string paramName, ObjectInstance item, string changedPropertyName)
        {
            string type; ObjectInstance typeObjectInstance;
            // Resolves the type object so the Connection dependency is checked too.
            GetType(item, out type, out typeObjectInstance);

            // Search into connection managers depending on the connection type.
            List<string> enters = _GetEnterItems(item, typeObjectInstance);

            foreach (string enterOn in enters)
            {
                // Only the first matching dependency matters; every branch inside returns.
                if (enterOn == changedPropertyName)
                {
                    // Must update "default value" because its "enabled" or "disabled" state can change
                    // base on "enter on". "enter on" means, "show when value is set or empty" depending
                    // on task implementation.
                    foreach (SetupParameterPropertyDescriptor pp in m_arrProps)
                    {
                        // Relies on m_arrProps from GetProperties; every entry there is a
                        // SetupParameterPropertyDescriptor, so the cast in the foreach holds.
                        if (pp.Name == paramName)
                        {
                            // DefaultValue is read fresh from the script object at this point.
                            object defaultValue = item["DefaultValue"];

                            if (defaultValue == null)
                            {
                                pp.SetValueCore(null);
                                return;
                            }
                            
                            // Goes through the same SetDefaultValue conversion as GetProperties,
                            // but without the List adjustments made there.
                            object value = SetDefaultValue(paramName, defaultValue, GetParameterType(item));
                            pp.SetValueCore(value);

                            return;
                        }
                    }
                    // The parameter has no descriptor (for example it is hidden), so there is
                    // nothing to reset.
                    return;
                }
            }
        }

        /// <summary>
        /// Empty hook called last for each editable parameter; subclasses add attributes or
        /// auxiliary descriptors for their own type names.
        /// </summary>
        protected virtual void _CreateComponentAttributes(string name, string typeString, ObjectInstance typeObjectInstance, ArrayList propAttributes, ArrayList arrProps)
        {
        }

        /// <summary>
        /// Shows an exception window titled with the task or component name; m_isTask chooses the
        /// cast, so m_executable must match that flag.
        /// </summary>
        void _ShowErrorForm(Exception ex)
        {
            if (m_isTask)
            {
                // The last argument is true for tasks and false for components.
                ScriptUtils.ShowErrorForm(ex, (m_executable as TaskHost).Name, Res.JavaScript.ExceptionWindowTitle, true);
                return;
            }

            ScriptUtils.ShowErrorForm(ex, (m_executable as PipelineComponent).ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
        }

        /// <summary>
        /// False until the base class has a setup object; GetProperties then returns an empty list.
        /// </summary>
        public bool HasSetupObject
        {
            get
            {
                return m_setupObject != null;
            }
        }

        /// <summary>
        /// The dictionary that editable descriptors read and write; it is captured when
        /// GetProperties builds them, so setting a new one affects only descriptors built
        /// afterwards.
        /// </summary>
        public IDictionary ParametersValues
        {
            get
            {
                return m_parametersValues;
            }
            set
            {
                m_parametersValues = value;
            }
        }

        /// <summary>
        /// Reflects only the most recent GetProperties call.
        /// </summary>
        public bool HasNonEssential
        {
            get
            {
                return m_hasNonEssential;
            }
        }

        /// <summary>
        /// Explicit accessors over m_OnValidate; handlers run on the grid's thread after each
        /// processed change.
        /// </summary>
        public event EventHandler OnValidate
        {
            add
            {
                this.m_OnValidate += value;
            }
            remove
            {
                this.m_OnValidate -= value;
            }
        }
    }
}

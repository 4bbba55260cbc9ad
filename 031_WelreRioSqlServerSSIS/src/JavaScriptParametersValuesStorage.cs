/*
 * Turns the parameter descriptions declared in a JavaScript setup object into property descriptors
 * for a property grid, and keeps their values and validation in step while the user edits them.
 * GetProperties walks the setup object's prototype properties in sorted order. For each one it
 * reads fields such as category, description, default, required, status, dependencies and editor,
 * and maps them to component-model attributes, with hidden auxiliary properties carrying editor
 * data. The descriptors it returns are stored in _arrProps, and their change events run the
 * JavaScript validate functions and reset dependent parameters, so GetProperties must run before
 * any edit is handled. ValidateTextDialog is reached by reflection through the text dialog
 * attribute, and OnValidate tells listeners that validation state has changed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic;
using Jurassic.Library;
using DTSRuntime = Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Property source for a task or pipeline component whose parameters come from a JavaScript setup
  /// object.
  /// </summary>
  public class JavaScriptParametersValuesStorage : JavaScriptParametersStorage
  {
    /// <summary>
    /// Held untyped: ShowExceptionForm casts it to TaskHost when m_isTask is set and to
    /// PipelineComponent otherwise, and the linked task editor gets it through an auxiliary
    /// property.
    /// </summary>
    private object executable;
    /// <summary>
    /// The list built by the last GetProperties call; OnPropertyChanged searches it to reset
    /// dependent parameters, so it is null until GetProperties has run.
    /// </summary>
    private ArrayList _arrProps;

    /// <summary>
    /// The base constructor gets null in place of one of its arguments; every other argument is
    /// passed straight through, and the executable is kept here.
    /// </summary>
    public JavaScriptParametersValuesStorage(bool isTask, string taskOrComponentName, string jsCode,
      IDictionary parametersValues, string validateExpression, Connections connections, object executable,
      bool isInteractiveMode) : base(isTask, taskOrComponentName, jsCode, null, parametersValues, validateExpression,
      connections, isInteractiveMode)
    {
      this.executable = executable;
    }

    /// <summary>
    /// Each call starts again from scratch: text dialog validators, constant values and the
    /// non-essential flag are reset before any descriptor is built.
    /// </summary>
    internal ArrayList GetProperties()
    {
      m_textDialogValidation = new Dictionary<string, UserDefinedFunction>();
      m_constantValues = new Hashtable();
      m_hasNonEssential = false;
      ArrayList arrProps = new ArrayList();

      // Connections are set up before the loop, ahead of the status, dependency and default
      // functions called further down.
      if (m_executionHelper != null) 
      {
        m_executionHelper.SetupConnections(m_connections);
      }

      // With no setup object the result is an empty list, and that empty list is still stored in
      // _arrProps.
      if (HasSetupObject)
      {
        // Properties are visited in the order Compare gives, which becomes the order the
        // descriptors are added.
        foreach (PropertyNameAndValue pnv in SortProperties(m_setupObject.Prototype.Properties))
        {
          string parameter = pnv.Key.ToString();
          ObjectInstance parameterObject = pnv.Value as ObjectInstance;
          // The category is null when the field is missing or is not a string; FillInCategory then
          // adds nothing.
          string categoryName = parameterObject[JSFieldNames.Category] as string;

          // A parameter listed as wrong gets a read-only string property whose value, the
          // wrong-parameter message, comes from m_constantValues rather than m_parametersValues,
          // and it gets no editor or change handlers.
          if (m_wrongParameters.Contains(parameter))
          {
            //create properties that point to null objects
            ArrayList wrongPropertyAttributes = new ArrayList { ReadOnlyAttribute.Yes };
            FillInCategory(categoryName, wrongPropertyAttributes);
            m_constantValues[parameter] = Res.JavaScript.WrongParameter;
            Attribute[] wrongAttributes = (Attribute[])wrongPropertyAttributes.ToArray(typeof(Attribute));
            arrProps.Add(new SetupParameterPropertyDescriptor(parameter, wrongAttributes, typeof(string), parameterObject, m_constantValues, null, true));
            continue;
          }

          // A status that evaluates to false leaves the parameter out of the grid: no descriptor
          // is created for it.
          if (!HasValidStatus(parameterObject)) continue;

          Type propertyType = GetParameterType(parameterObject);
          string propertyDescription = parameterObject[JSFieldNames.Description] as string;
          object defaultValue = parameterObject[JSFieldNames.DefaultValue];
          object isRequired = parameterObject[JSFieldNames.Required];
          object isNonEssential = parameterObject[JSFieldNames.NonEssential];

          string propertyEditorType;
          ObjectInstance editorObject;
          // This is the storage's own GetType overload with two out parameters, not
          // Object.GetType; it yields the editor type name and the editor object.
          GetType(parameterObject, out propertyEditorType, out editorObject);

          ArrayList propertyAttributes = new ArrayList();

          //apply default value to parameter
          object value = SetDefaultValue(parameter, defaultValue, propertyType);

          //fill in attributes
          FillInCategory(categoryName, propertyAttributes);
          FillInDescription(propertyDescription, propertyAttributes);
          ApplyRefreshAttribute(propertyAttributes);
          ApplyNonEssential(isNonEssential, propertyAttributes);
          // A truthy Required field adds PasswordPropertyTextAttribute.Yes, so the grid masks the
          // text of that property.
          ApplyPasswordAttribute(isRequired, propertyAttributes);

          // ApplyReadOnlyAttribute returns true when the property is editable, so it is negated
          // here.
          bool readOnly = !ApplyReadOnlyAttribute(parameterObject, editorObject, propertyAttributes);
          // Editor attributes and auxiliary properties are added only for editable properties; a
          // read-only property keeps just the common attributes and its default value.
          if (!readOnly)
          {
            // Each Apply method below returns without change unless propertyEditorType equals its
            // own editor constant.
            ApplyConnectionAttribute(parameter, propertyEditorType, editorObject, propertyAttributes, arrProps);
            ApplyVariableAttribute(parameter, propertyEditorType, editorObject, propertyAttributes, arrProps);
            ApplyListAttribute(parameter, propertyEditorType, editorObject, defaultValue, ref propertyType, ref value, propertyAttributes, arrProps);
            ApplyLinkedTaskAttribute(parameter, propertyEditorType, editorObject, propertyAttributes, arrProps);
            ApplyTextDialogAttribute(parameter, parameterObject, propertyEditorType, editorObject, propertyAttributes);
            ApplyLinkedComponentAttribute(parameter, propertyEditorType, editorObject, propertyAttributes);
            ApplyLocalBrowserAttribute(parameter, propertyEditorType, editorObject, propertyAttributes, arrProps);
            ApplyLocalBrowseFolderAttribute(parameter, propertyEditorType, propertyAttributes, arrProps);
            ApplyFtpBrowserAttribute(parameter, propertyEditorType, editorObject, propertyAttributes);
            ApplyRegularExpressionAttribute(parameter, propertyEditorType, parameterObject, propertyAttributes);
            ApplyFleeAttribute(propertyEditorType, propertyAttributes);

            //create attributes defined in implementers
            _CreateComponentAttributes(parameter, propertyEditorType, editorObject, propertyAttributes, arrProps);
          }

          // Runs after the editor methods because ApplyListAttribute may have changed both value
          // and propertyType.
          ApplyDefaultValueAttribute(value, propertyType, propertyAttributes);

          Attribute[] attributes = (Attribute[])propertyAttributes.ToArray(typeof(Attribute));
          // Editable values are read from and written to m_parametersValues under the parameter
          // name.
          SetupParameterPropertyDescriptor result = new SetupParameterPropertyDescriptor(parameter, attributes, propertyType, parameterObject, m_parametersValues, value, readOnly);
          // The sender is the parameter name; only that parameter's validate function is called.
          // Its return value is ignored here, and only a thrown exception records an error and
          // opens the error form.
          result.AfterEditEvent += (a, b) =>
          {
            var par = a as string;
            foreach (PropertyNameAndValue pnv2 in m_setupObject.Prototype.Properties)
            {
              string c = pnv2.Key.ToString();
              var validator = pnv2.Value as ObjectInstance;
              if (par == c)
              {
                var validationFunc = validator[JSFieldNames.Validate] as UserDefinedFunction;
                if (validationFunc != null)
                {
                  try
                  {
                    // The root object is passed as this and the parameter's own descriptor as the
                    // argument, the same call shape OnPropertyChanged uses.
                    validationFunc.Call(m_executionHelper.RootObject, validator);
                  }
                  catch (JavaScriptException x)
                  {
                    m_individualValidationErrors[par] = JavaScriptUtils.GetExceptionMessage(
                        string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, JSFieldNames.Validate, par), x);

                    ShowExceptionForm(x);
                  }
                  catch (Exception x)
                  {
                    m_individualValidationErrors[par] = string.Format(Res.JavaScript.ExceptionDuringFunction_3P,
                        JSFieldNames.Validate, par, Environment.NewLine + x);

                    ShowExceptionForm(x);
                  }
                }
              }
            }

            // force all other properties to validate on change of this property
            CopyValues();
          };
          // A value change goes through OnPropertyChanged, which also resets dependents and raises
          // OnValidate.
          result.OnChanged += OnPropertyChanged;
          if (readOnly)
          {
            // A read-only property has its stored value cleared, so a parameter whose dependency
            // is unmet carries no value.
            result.SetValueCore(null);
          }

          arrProps.Add(result);
        }
      }
      // Kept so that OnPropertyChanged can find the descriptors of dependent parameters later.
      this._arrProps = arrProps;
      return arrProps;
    }

    /// <summary>
    /// Sort parameters by their order
    /// </summary>
    /// <param name="props"></param>
    /// <returns></returns>
    private static List<PropertyNameAndValue> SortProperties(IEnumerable<PropertyNameAndValue> props)
    {
      // The sequence is copied into a new list so that sorting does not touch the prototype's
      // properties.
      List<PropertyNameAndValue> result = new List<PropertyNameAndValue>(props);

      // Sort the enumerable
      result.Sort(Compare);

      return result;
    }

    /// <summary>
    /// Parameters with an order come first, by ascending order; the rest follow by name. Example: a
    /// with order 2, b with none and c with order 1 sort as c, a, b.
    /// </summary>
    private static int Compare(
        PropertyNameAndValue x,
        PropertyNameAndValue y)
    {
      int? xorder = getOrderFromDescription(x.Value as ObjectInstance);
      int? yorder = getOrderFromDescription(y.Value as ObjectInstance);

      if (xorder == null)
      {
        if (yorder == null)
          return x.Key.ToString().CompareTo(y.Key.ToString());
        else
          return 1; // X has no order, but Y has. Therefore X goes after Y
      }
      else
      {
        if (yorder == null)
          return -1; // X has an order, but Y has not. Therefore X goes before Y
        else
        {
          // Both aren't null, perform comparison.
          if (xorder > yorder)
            return 1;
          else if (xorder < yorder)
            return -1;
          else
            return 0;
        }
      }
    }

    /// <summary>
    /// Reads the order field as an int, as a double truncated toward zero (2.9 gives 2), or as a
    /// string that int.TryParse accepts; any other value, or none, gives null.
    /// </summary>
    private static int? getOrderFromDescription(ObjectInstance o)
    {
      int? result = null;
      object order = o[JSFieldNames.Order];
      if (order is int)
      {
        result = (int)order;
      }
      else if (order is double)
      {
        result = (int)(double)order;
      }
      else
      {
        int i;
        // A non-string order becomes null through the as cast, and TryParse returns false for
        // null, so the result stays null.
        if (int.TryParse(order as string, out i))
          result = i;
      }
      return result;
    }

    /// <summary>
    /// Stores the value in m_constantValues under the given name and returns a hidden, string-typed
    /// descriptor with no parameter object; editors find it by that name.
    /// </summary>
    protected SetupParameterPropertyDescriptor _CreateAuxiliaryProperty(string name, object value)
    {
      if (value is ArrayInstance)
      {
        ArrayInstance array = value as ArrayInstance;
        List<string> arr = new List<string>();
        // A JavaScript array is stored as a string[] with each element cast to string.
        foreach (string element in array.ElementValues)
        {
          arr.Add(element);
        }
        m_constantValues[name] = arr.ToArray();
      }
      else
      {
        m_constantValues[name] = value;
      }
      return new SetupParameterPropertyDescriptor(name, new Attribute[] { new BrowsableAttribute(false) }, typeof(string), null, m_constantValues, null, false);
    }

    /// <summary>
    /// A missing status keeps the parameter visible. A literal status is read with false as the
    /// fallback, while a function is called with the root object as this and its result is read
    /// with true as the fallback.
    /// </summary>
    private bool HasValidStatus(ObjectInstance parameterObject)
    {
      bool result = true;
      object status = parameterObject[JSFieldNames.Status];

      if (status != null)
      {
	      UserDefinedFunction statusFunction = status as UserDefinedFunction;

	      if (statusFunction == null)
	      {
		      result = GetBoolean(status, false);
	      }
	      else
	      {
		      object evaluatedStatus = statusFunction.Call(m_executionHelper.RootObject);
		      result = GetBoolean(evaluatedStatus, true);
	      }
      }

        return result;
    }

    /// <summary>
    /// A null or empty category adds no attribute, so the grid puts the property in its default
    /// group.
    /// </summary>
    private static void FillInCategory(string categoryName, ArrayList attributes)
    {
      if (!string.IsNullOrEmpty(categoryName))
      {
        CategoryAttribute categoryAttribute = new CategoryAttribute(categoryName);
        attributes.Add(categoryAttribute);
      }
    }

    private static void FillInDescription(string description, ArrayList attributes)
    {
      if (!string.IsNullOrEmpty(description))
      {
        DescriptionAttribute descriptionAttribute = new DescriptionAttribute(description);
        attributes.Add(descriptionAttribute);
      }
    }

    /// <summary>
    /// A null value adds no attribute. DateTime defaults use the type-and-string constructor so the
    /// attribute converts the text to a DateTime; other types are stored as they are.
    /// </summary>
    private static void ApplyDefaultValueAttribute(object defaultValue, Type propertyType, ArrayList attributes)
    {
      if (defaultValue != null)
      {
        DefaultValueAttribute defaultValueAttribute;
        if (propertyType == typeof(DateTime))
        {
          defaultValueAttribute = new DefaultValueAttribute(typeof(DateTime), defaultValue.ToString());
        }
        else
        {
          defaultValueAttribute = new DefaultValueAttribute(defaultValue);
        }
        attributes.Add(defaultValueAttribute);
      }
    }

    /// <summary>
    /// RefreshPropertiesAttribute.All makes the grid read every property again after a change, so
    /// read-only states that depend on this value are updated.
    /// </summary>
    private void ApplyRefreshAttribute(ArrayList attributes)
    {
      attributes.Add(RefreshPropertiesAttribute.All);
    }

    /// <summary>
    /// Sets m_hasNonEssential as a side effect; GetProperties clears the flag before each build.
    /// </summary>
    private void ApplyNonEssential(object isNonEssential, ArrayList attributes)
    {
      if (GetBoolean(isNonEssential, false))
      {
        attributes.Add(new NonEssentialAttribute());
        m_hasNonEssential = true;
      }
    }

    private void ApplyPasswordAttribute(object isRequired, ArrayList attributes)
    {
      if (GetBoolean(isRequired, false))
      {
        PasswordPropertyTextAttribute requiredAttribute = PasswordPropertyTextAttribute.Yes;
        attributes.Add(requiredAttribute);
      }
    }

    /// <summary>
    /// Returns true when the property is editable. The first unmet dependency adds
    /// ReadOnlyAttribute.Yes and stops the check; the readOnly field is looked at only when every
    /// dependency is met, and a true readOnly field makes the method return false without adding
    /// ReadOnlyAttribute.
    /// </summary>
    private bool ApplyReadOnlyAttribute(ObjectInstance parameterObject, ObjectInstance editorObject, ArrayList attributes)
    {
      bool result = true;

      List<string> dependencies = GetDependencies(parameterObject, editorObject);
      foreach (string s in dependencies)
      {
        if (!CheckDependency(s))
        {
          attributes.Add(ReadOnlyAttribute.Yes);
          result = false;
          break;
        }
      }

      if (result)
      {
        object readOnlyStatus = parameterObject[JSFieldNames.ReadOnly];
        if (readOnlyStatus != null)
        {
          UserDefinedFunction readOnlyStatusFunction = readOnlyStatus as UserDefinedFunction;
          if (readOnlyStatusFunction == null)
          {
            // A literal readOnly value of true gives false, meaning the property is not editable.
            result = !GetBoolean(readOnlyStatus, false);
          }
          else
          {
            object evaluatedReadOnlyStatus = readOnlyStatusFunction.Call(m_executionHelper.RootObject);
            result = !GetBoolean(evaluatedReadOnlyStatus, false);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Dependencies come from a string, an array, or a function returning either, and the editor's
    /// value name is added if it is not already there. Example: dependencies ["a"] with editor
    /// value "b" gives ["a", "b"].
    /// </summary>
    private List<string> GetDependencies(ObjectInstance parameterObject, ObjectInstance editorObject)
    {
      List<string> result = new List<string>();

      object objects = parameterObject[JSFieldNames.Dependencies];
      if (objects != null)
      {
        UserDefinedFunction readOnlyStatusFunction = objects as UserDefinedFunction;
        if (readOnlyStatusFunction != null)
        {
          // A function's result replaces the field's value and is then read as a string or an
          // array the same way as a literal.
          objects = readOnlyStatusFunction.Call(m_executionHelper.RootObject);
        }

        string dependency = objects as string;
        ArrayInstance array = objects as ArrayInstance;

        if (dependency != null)
        {
          result.Add(dependency);
        }
        else if (array != null)
        {
          // Array elements are cast to string as they are added.
          foreach (string s in array.ElementValues)
          {
            result.Add(s);
          }
        }
      }

      string editorDependency = GetParameterName(editorObject);

      if (!string.IsNullOrEmpty(editorDependency) && !result.Contains(editorDependency))
      {
        result.Add(editorDependency);
      }

      return result;
    }

    /// <summary>
    /// A name not found among the prototype properties counts as met. A found one is met when its
    /// value is non-null and is either a value type or a non-empty string. Example: 0 is met and ""
    /// is not.
    /// </summary>
    private bool CheckDependency(string name)
    {
      bool result = true;
      foreach (PropertyNameAndValue pnv in m_setupObject.Prototype.Properties)
      {
        if (pnv.Key.ToString() == name)
        {
          object v = (pnv.Value as ObjectInstance)[JSFieldNames.Value];
          result = v != null && (v.GetType().IsValueType || !string.IsNullOrEmpty(v as string));
          break;
        }
      }

      return result;
    }

    /// <summary>
    /// The connection editor reads its allowed choices from a hidden auxiliary property named with
    /// the prefix plus the parameter name. A missing default gives no choices. When the default is
    /// neither a string nor an array, it must be a function; any other type makes the call throw.
    /// </summary>
    private void ApplyConnectionAttribute(string name, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes, ArrayList arrProps)
    {
      if (propertyEditorType == JSFieldValues.Editors.Connection)
      {
        object defaultValueObject = editorObject[JSFieldNames.DefaultValue];

        string auxiliaryPropertyName = JSFieldValues.PropertyPrefix + name;

        if (defaultValueObject == null || defaultValueObject is string || defaultValueObject is ArrayInstance)
        {
          SetupParameterPropertyDescriptor auxiliaryProperty = _CreateAuxiliaryProperty(auxiliaryPropertyName, defaultValueObject);
          arrProps.Add(auxiliaryProperty);
        }
        else
        {
          //used for RepeatParameter
          object defaultValue = JavaScriptUtils.ConvertConcatenatedString(((defaultValueObject as UserDefinedFunction).Call(m_executionHelper.RootObject)));
          SetupParameterPropertyDescriptor auxiliaryProperty = _CreateAuxiliaryProperty(auxiliaryPropertyName, defaultValue);
          arrProps.Add(auxiliaryProperty);
        }

        // The connection attribute gets the auxiliary property's name, and the connection editor
        // reads the choices stored under that name.
        ConnectionAttribute connectionAttribute = new ConnectionAttribute(auxiliaryPropertyName);
        attributes.Add(connectionAttribute);

        TypeConverterAttribute typeConverterAttribute = new TypeConverterAttribute(typeof(ConnectionEditor));
        attributes.Add(typeConverterAttribute);
      }
    }

    /// <summary>
    /// A string or array default, or the result of a default function, becomes a hidden auxiliary
    /// property named after the parameter. With no default, VariableAttribute(true) is used and no
    /// auxiliary property is created, unlike the connection editor.
    /// </summary>
    private void ApplyVariableAttribute(string name, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes, ArrayList arrProps)
    {
      if (propertyEditorType == JSFieldValues.Editors.Variable)
      {
        object defaultValue = editorObject[JSFieldNames.DefaultValue];
        string auxiliaryPropertyName = JSFieldValues.PropertyPrefix + name;

        if (defaultValue is string || defaultValue is ArrayInstance)
        {
          SetupParameterPropertyDescriptor auxiliaryProperty = _CreateAuxiliaryProperty(auxiliaryPropertyName, defaultValue);
          arrProps.Add(auxiliaryProperty);
          VariableAttribute variableAttribute = new VariableAttribute(auxiliaryPropertyName);
          attributes.Add(variableAttribute);
        }
        else if (defaultValue != null)
        {
          // used for RepeatParameter
          object defValue = JavaScriptUtils.ConvertConcatenatedString(((defaultValue as UserDefinedFunction).Call(m_executionHelper.RootObject)));
          SetupParameterPropertyDescriptor auxiliaryProperty = _CreateAuxiliaryProperty(auxiliaryPropertyName, defValue);
          arrProps.Add(auxiliaryProperty);

          VariableAttribute variableAttribute = new VariableAttribute(auxiliaryPropertyName);
          attributes.Add(variableAttribute);
        }
        else
        {
          VariableAttribute variableAttribute = new VariableAttribute(true);
          attributes.Add(variableAttribute);
        }

        TypeConverterAttribute typeConverterAttribute = new TypeConverterAttribute(typeof(VariableEditor));
        attributes.Add(typeConverterAttribute);
      }
    }

    /// <summary>
    /// Builds the list editor. Options come from a string, an array or a function's result. A
    /// truthy sourceEnforced field sets listMustContainValue to false and lets the user type any
    /// value.
    /// </summary>
    private void ApplyListAttribute(string name, string propertyEditorType, ObjectInstance editorObject, object defaultValue, ref Type propertyType, ref object value,
      ArrayList attributes, ArrayList arrProps)
    {
      if (propertyEditorType == JSFieldValues.Editors.List)
      {
        object optionsObject = editorObject[JSFieldNames.Options];
        object[] editorOptions;
        if (optionsObject is string || optionsObject is ArrayInstance)
        {
          editorOptions = GetOptions(optionsObject);
        }
        else
        {
          // When options is neither a string nor an array, it is called as a function and its
          // converted result is read as options.
          editorOptions = GetOptions(JavaScriptUtils.ConvertConcatenatedString(((optionsObject as UserDefinedFunction).Call(m_executionHelper.RootObject))));
        }

        bool listMustContainValue = true;
        if (editorObject[JSFieldNames.SourceEnforced] != null)
        {
          listMustContainValue = !GetBoolean(
            editorObject[JSFieldNames.SourceEnforced], false);
        }

        var listAttribute = new ListAttribute(editorOptions, true, listMustContainValue);
        attributes.Add(listAttribute);

        var editorAttribute = new EditorAttribute(typeof(ListEditor), typeof(UITypeEditor));
        attributes.Add(editorAttribute);

        var typeConverterAttribute = new TypeConverterAttribute(typeof(ListConverter));
        attributes.Add(typeConverterAttribute);

        // When the value must come from the list, the property takes the type of the first option.
        // For example, a JavaScript Date option unwraps to DateTime, so a string value is then
        // parsed by the engine's Date constructor.
        if (listMustContainValue)
        {
          if (editorOptions.Length > 0)
          {
            propertyType = editorOptions[0].GetType();
          }
          if (propertyType == typeof(DateTime) && value is string)
          {
            DateInstance result = m_executionHelper.Engine.Date.Construct(value as string);
            value = result.Value;
          }
        }
        else
        {
          // Free entry makes the property a plain string and turns the parameter's default into
          // text, or null when there is none.
          propertyType = typeof(string);
          value = (defaultValue != null ? defaultValue.ToString() : null);
        }
      }
    }

    /// <summary>
    /// A single string becomes a one-element array; an array keeps its elements, with JavaScript
    /// Dates unwrapped to their DateTime values; any other input returns null.
    /// </summary>
    private static object[] GetOptions(object value)
    {
      //Get the value of the list, sanitize and return
      object[] options = null;
      if (value is string)
      {
        options = new object[] { value };
      }
      else if (value is ArrayInstance)
      {
        ArrayInstance valueArray = value as ArrayInstance;
        List<object> listOptions = new List<object>();
        foreach (object element in valueArray.ElementValues)
        {
          if (element is DateInstance)
          {
            listOptions.Add((element as DateInstance).Value);
          }
          else
          {
            listOptions.Add(element);
          }
        }
        options = listOptions.ToArray();
      }
      return options;
    }

    /// <summary>
    /// The default task name comes from a string, from a function's result, or is empty. The
    /// auxiliary property holds the executable object itself, and the dialog attribute is given
    /// that property's name.
    /// </summary>
    private void ApplyLinkedTaskAttribute(string name, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes, ArrayList arrProps)
    {
      if (propertyEditorType == JSFieldValues.Editors.LinkedTask)
      {
        object parameterName = editorObject[JSFieldNames.DefaultValue];
        string defaultTaskNameValue;
        string defaultTaskNameProperty = parameterName as string;
        UserDefinedFunction defaultTaskNameFunction = parameterName as UserDefinedFunction;

        if (defaultTaskNameProperty != null)
        {
          defaultTaskNameValue = defaultTaskNameProperty;
        }
        else if (defaultTaskNameFunction != null)
        {
          defaultTaskNameValue = JavaScriptUtils.ConvertConcatenatedString(((defaultTaskNameFunction).Call(m_executionHelper.RootObject))) as string;
        }
        else
        {
          defaultTaskNameValue = string.Empty;
        }

        string taskParameterName = GetParameterName(editorObject);

        string auxiliaryPropertyName = JSFieldValues.PropertyPrefix + name;

        // The executable is not an ArrayInstance, so it is stored in m_constantValues as it is.
        SetupParameterPropertyDescriptor auxiliaryProperty = _CreateAuxiliaryProperty(auxiliaryPropertyName, executable);
        arrProps.Add(auxiliaryProperty);

        LinkedTaskDialogAttribute taskDialogAttribute = new LinkedTaskDialogAttribute(taskParameterName, defaultTaskNameValue, Res.JavaScript.ParameterLinkedTaskTitle, Res.JavaScript.ParameterLinkedTaskSubtitle, auxiliaryPropertyName);
        attributes.Add(taskDialogAttribute);

        var editorAttribute = new EditorAttribute(typeof(LinkedTaskEditor), typeof(UITypeEditor));
        attributes.Add(editorAttribute);
      }
    }

    /// <summary>
    /// Reads the editor's value field as a string, or calls it with the root object as this when it
    /// is a function; any other value gives null.
    /// </summary>
    private string GetParameterName(ObjectInstance editorObject)
    {
      string result;
      object parameterNameObject = editorObject[JSFieldNames.Value];
      UserDefinedFunction parameterNameFunction = parameterNameObject as UserDefinedFunction;
      if (parameterNameFunction == null)
      {
        result = parameterNameObject as string;
      }
      else
      {
        result = JavaScriptUtils.ConvertConcatenatedString
          ((parameterNameFunction).Call(m_executionHelper.RootObject)) as string;
      }
      return result;
    }

    /// <summary>
    /// Apply attribute linked to a component
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="propertyEditorType"></param>
    /// <param name="editorObject"></param>
    /// <param name="attributes"></param>
    private void ApplyLinkedComponentAttribute(string parameter, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes)
    {
      if (propertyEditorType == JSFieldValues.Editors.LinkedComponent)
      {
        object defaultComponentNameObj = editorObject[JSFieldNames.DefaultValue];
        string defaultComponentNameValue;
        string defaultComponentNameProperty = defaultComponentNameObj as string;
        UserDefinedFunction defaultComponentNameFunction = defaultComponentNameObj as UserDefinedFunction;

        if (defaultComponentNameProperty != null)
        {
          defaultComponentNameValue = defaultComponentNameProperty;
        }
        else if (defaultComponentNameFunction != null)
        {
          defaultComponentNameValue = JavaScriptUtils.ConvertConcatenatedString(
            (defaultComponentNameFunction).Call(m_executionHelper.RootObject)) as string;
        }
        else
        {
          defaultComponentNameValue = string.Empty;
        }

        string componentParameterName;

        //get component ID
        object parameterNameObject = editorObject[JSFieldNames.Value];
        UserDefinedFunction parameterNameFunction = parameterNameObject as UserDefinedFunction;
        if (parameterNameFunction == null)
        {
          componentParameterName = parameterNameObject as string;
        }
        else
        {
          componentParameterName = JavaScriptUtils.ConvertConcatenatedString(
            (parameterNameFunction).Call(m_executionHelper.RootObject)) as string;
        }

        LinkedComponentDialogAttribute componentDialogAttribute = new LinkedComponentDialogAttribute(componentParameterName, defaultComponentNameValue, Res.JavaScript.ParameterLinkedComponentTitle, Res.JavaScript.ParameterLinkedComponentSubtitle);
        attributes.Add(componentDialogAttribute);

        var editorAttribute = new EditorAttribute(typeof(LinkedComponentEditor), typeof(UITypeEditor));
        attributes.Add(editorAttribute);
      }
    }

    /// <summary>
    /// Create attribute for text dialog editor
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="parameterObject"></param>
    /// <param name="propertyEditorType"></param>
    /// <param name="editorObject"></param>
    /// <param name="attributes"></param>
    private void ApplyTextDialogAttribute(string propertyName, ObjectInstance parameterObject, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes)
    {
      if (propertyEditorType == JSFieldValues.Editors.TextDialog)
      {
        string caption = editorObject[JSFieldNames.Caption] as string;
        // The editor's type field is passed to the dialog as its language.
        string language = editorObject[JSFieldNames.Type] as string;

        UserDefinedFunction validateFunction = parameterObject[JSFieldNames.Validate] as UserDefinedFunction;

        TextDialogAttribute dialogAttribute;
        if (validateFunction == null)
        {
          dialogAttribute = new TextDialogAttribute(caption, null, language);
        }
        else
        {
          // The function is registered under the property name so that ValidateTextDialog can find
          // it. GetMethod with a name alone finds only public methods, so ValidateTextDialog must
          // stay public and keep its name.
          m_textDialogValidation[propertyName] = validateFunction;
          dialogAttribute = new TextDialogAttribute(caption, null, language);
          // Object.GetType with no arguments here, so a subclass instance still finds the
          // inherited public method.
          dialogAttribute.ValidateMethodInfo = GetType().GetMethod("ValidateTextDialog");
        }

        attributes.Add(dialogAttribute);

        var editorAttribute = new EditorAttribute(typeof(TextDialogEditor), typeof(UITypeEditor));
        attributes.Add(editorAttribute);
      }
    }

    /// <summary>
    /// A non-empty string default or a function's result is stored in an auxiliary property whose
    /// name is passed to the dialog; with neither, the dialog gets null for the default.
    /// </summary>
    private void ApplyLocalBrowserAttribute(string name, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes, ArrayList arrProps)
    {
      if (propertyEditorType == JSFieldValues.Editors.LocalBrowser)
      {
        bool isFolder = GetBoolean(editorObject[JSFieldNames.Folder], false);
        bool allowNew = GetBoolean(editorObject[JSFieldNames.AllowNew], false);

        string defaultFileOrFolder = null;
        object defaultFileOrFolderObject = editorObject[JSFieldNames.DefaultValue];
        string defaultFileOrFolderProperty = defaultFileOrFolderObject as string;
        UserDefinedFunction defaultFileOrFolderFunction = defaultFileOrFolderObject as UserDefinedFunction;

        if (!string.IsNullOrEmpty(defaultFileOrFolderProperty))
        {
          defaultFileOrFolder = JSFieldValues.PropertyPrefix + name;
          SetupParameterPropertyDescriptor auxiliaryProperty =
            _CreateAuxiliaryProperty(defaultFileOrFolder, defaultFileOrFolderProperty);
          arrProps.Add(auxiliaryProperty);
        }
        else if (defaultFileOrFolderFunction != null)
        {
          string defaultFileOrFolderValue = JavaScriptUtils.ConvertConcatenatedString(((defaultFileOrFolderFunction).Call(m_executionHelper.RootObject))) as string;
          defaultFileOrFolder = JSFieldValues.PropertyPrefix + name;
          SetupParameterPropertyDescriptor auxiliaryProperty = _CreateAuxiliaryProperty(defaultFileOrFolder, defaultFileOrFolderValue);
          arrProps.Add(auxiliaryProperty);
        }

          // The folder and allow-new flags from the editor object both fall back to false when
          // they are absent.
          LocalBrowserDialogAttribute browseLocalFileFolderAttributeFile = LocalBrowserDialogAttribute.ForFile(isFolder, defaultFileOrFolder, allowNew);
          attributes.Add(browseLocalFileFolderAttributeFile);

        EditorAttribute browseLocalFileEditorAttributeFile = new EditorAttribute(typeof(TypedFileNameEditor), typeof(UITypeEditor));
        attributes.Add(browseLocalFileEditorAttributeFile);
      }
    }

    private void ApplyLocalBrowseFolderAttribute(string name, string propertyEditorType, ArrayList attributes, ArrayList arrProps)
    {
      if (propertyEditorType == JSFieldValues.Editors.BrowseForFolder)
      {
        // The folder dialog is created with no default and needs no auxiliary property.
        LocalBrowserDialogAttribute browseLocalFileFolderAttributeFolder = LocalBrowserDialogAttribute.ForFolder();
        attributes.Add(browseLocalFileFolderAttributeFolder);

        EditorAttribute browseLocalFileEditorAttributeFolder = new EditorAttribute(typeof(TypedFileNameEditor), typeof(UITypeEditor));
        attributes.Add(browseLocalFileEditorAttributeFolder);
      }
    }

    /// <summary>
    /// The editor constant picks the browse mode: files, folders, or both. The default path is
    /// passed straight to the dialog rather than through an auxiliary property.
    /// </summary>
    private void ApplyFtpBrowserAttribute(string name, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes)
    {
      if (propertyEditorType == JSFieldValues.Editors.BrowseForFTPFile || propertyEditorType == JSFieldValues.Editors.BrowseForFTPFolder || propertyEditorType == JSFieldValues.Editors.BrowseForFTP)
      {
        FtpBrowseMode mode;
        if (propertyEditorType == JSFieldValues.Editors.BrowseForFTPFile)
        {
          mode = FtpBrowseMode.Files;
        }
        else if (propertyEditorType == JSFieldValues.Editors.BrowseForFTPFolder)
        {
          mode = FtpBrowseMode.Folders;
        }
        else
        {
          mode = FtpBrowseMode.Mixed;
        }

        string defaultValue = null;
        object defaultFileOrFolderObject = editorObject[JSFieldNames.DefaultValue];
        string defaultFileOrFolderProperty = defaultFileOrFolderObject as string;
        UserDefinedFunction defaultFileOrFolderFunction = defaultFileOrFolderObject as UserDefinedFunction;

        // An empty string is treated like a missing default, so the dialog gets null.
        if (!string.IsNullOrEmpty(defaultFileOrFolderProperty))
        {
          defaultValue = defaultFileOrFolderProperty;
        }
        else if (defaultFileOrFolderFunction != null)
        {
          defaultValue = JavaScriptUtils.ConvertConcatenatedString((defaultFileOrFolderFunction).Call(m_executionHelper.RootObject)) as string;
        }

        var ftpBrowserDialogAttribute = new FtpRemoteBrowserDialogAttribute(defaultValue, mode);
        attributes.Add(ftpBrowserDialogAttribute);

        var ftpBrowserEditorAttribute = new EditorAttribute(typeof(FtpBrowserEditor), typeof(UITypeEditor));
        attributes.Add(ftpBrowserEditorAttribute);
      }
    }

    private void ApplyRegularExpressionAttribute(string name, string propertyEditorType, ObjectInstance editorObject, ArrayList attributes)
    {
      // Pairs the regular expression dialog attribute with its matching editor.
      if (propertyEditorType == JSFieldValues.Editors.RegularExpression)
      {
        RegularExpressionDialogAttribute regularExpressionBrowseAttribute = new RegularExpressionDialogAttribute();
        attributes.Add(regularExpressionBrowseAttribute);

        EditorAttribute browseLocalFileEditorAttributeFile = new EditorAttribute(typeof(RegularExpressionDialogEditor), typeof(UITypeEditor));
        attributes.Add(browseLocalFileEditorAttributeFile);
      }
    }

    private void ApplyFleeAttribute(string propertyEditorType, ArrayList attributes)
    {
      // The plain expression editor uses the Raw context; the filter variant uses Filter.
      if (propertyEditorType == JSFieldValues.Editors.FleeExpression || propertyEditorType == JSFieldValues.Editors.FleeFilterExpression)
      {
        attributes.Add(propertyEditorType == JSFieldValues.Editors.FleeExpression
          ? new FleeDialogAttribute(FleeFilterContext.Raw)
          : new FleeDialogAttribute(FleeFilterContext.Filter));

        attributes.Add(new EditorAttribute(typeof(FleeDialogEditor), typeof(UITypeEditor)));
      }
    }

    //public method looked up by name for text dialog validation
    public bool ValidateTextDialog(string propertyName, string value, ref string errMessage)
    {
      // The property must have been registered by ApplyTextDialogAttribute; otherwise the
      // dictionary indexer throws KeyNotFoundException.
      UserDefinedFunction validateFunction = m_textDialogValidation[propertyName];
      ObjectInstance setupValue = m_setupObject[propertyName] as ObjectInstance;

      //cache value
      object cachedValue = setupValue[JSFieldNames.Value];

      //set actual value
      object typedValue = JavaScriptUtils.AdjustParameterValue(GetParameterType(setupValue), value);
      setupValue[JSFieldNames.Value] = TypeUtilities.WrapClrValues(setupValue.Engine, typedValue, false);

      errMessage = JavaScriptUtils.ConvertConcatenatedString(validateFunction.Call(m_executionHelper.RootObject, setupValue)) as string;

      //restore value
      setupValue[JSFieldNames.Value] = cachedValue;

      return string.IsNullOrEmpty(errMessage);
    }

    /// <summary>
    /// For the changed parameter, runs its validate function: an empty result clears its error and
    /// any other result records it. Every other parameter that lists the changed one as a
    /// dependency has its descriptor reset to its default, or to null. Example: when B depends on A
    /// and A changes, B goes back to its default.
    /// </summary>
    private void OnPropertyChanged(object obj, EventArgs args)
    {
      string par = obj as string;
      foreach (PropertyNameAndValue pnv in m_setupObject.Prototype.Properties)
      {
        string parameter = pnv.Key.ToString();
        ObjectInstance parameterObjectBackup = pnv.Value as ObjectInstance;

        if (par == parameter)
        {
          UserDefinedFunction validateFunction = parameterObjectBackup[JSFieldNames.Validate] as UserDefinedFunction;
          if (validateFunction != null)
          {
            try
            {
              object result = JavaScriptUtils.ConvertConcatenatedString(validateFunction.Call(m_executionHelper.RootObject, parameterObjectBackup)) as string;
              if (string.IsNullOrEmpty(result as string))
              {
                m_individualValidationErrors.Remove(par);
              }
              else
              {
                m_individualValidationErrors[par] = string.Format(Res.JavaScript.PropertyValidationError_2P, par, result);
              }
            }
            catch (JavaScriptException x)
            {
              m_individualValidationErrors[par] = JavaScriptUtils.GetExceptionMessage(
                  string.Format(Res.JavaScript.ExceptionDuringFunctionLine_2P, JSFieldNames.Validate, par), x);
            }
            catch (Exception x)
            {
              m_individualValidationErrors[par] = string.Format(Res.JavaScript.ExceptionDuringFunction_3P,
                  JSFieldNames.Validate, par, Environment.NewLine + x);
            }
          }
        }
        else
        {
          // Wrong parameters are skipped because their descriptors have no editor or default
          // handling.
          if (!m_wrongParameters.Contains(parameter))
          {
            string propertyEditorType;
            ObjectInstance editorObject;

            GetType(parameterObjectBackup, out propertyEditorType, out editorObject);

            List<string> dependencies = GetDependencies(parameterObjectBackup, editorObject);

            foreach (string s in dependencies)
            {
              if (s == par)
              {
                // Relies on _arrProps from GetProperties; only the first descriptor with the
                // matching name is reset.
                foreach (SetupParameterPropertyDescriptor sppd in _arrProps)
                {
                  if (sppd.Name == parameter)
                  {
                    object defaultValueObject = parameterObjectBackup[JSFieldNames.DefaultValue];
                    if (defaultValueObject == null)
                    {
											sppd.SetValueCore(null);
                    }
                    else
                    {
                      object defaultValue = SetDefaultValue(parameter, defaultValueObject, GetParameterType(parameterObjectBackup));

                      sppd.SetValueCore(defaultValue);
                    }
                    break;
                  }
                }
                // One match in the dependency list is enough, so the rest are not checked.
                break;
              }
            }
          }
        }
      }

      //revalidate changed properties
      Revalidate();

      //force all other properties to validate on change of this property
      CopyValues();

      //notify property grid
      if (OnValidate != null)
      {
        // Raised with null event arguments once all errors and values have been updated.
        OnValidate(this, null);
      }
    }

    /// <summary>
	/// This method is overriden for component storage
	/// </summary>
	/// <param name="name"></param>
	/// <param name="typeString"></param>
	/// <param name="typeObjectInstance"></param>
	/// <param name="propAttributes"></param>
	/// <param name="arrProps"></param>
    protected virtual void _CreateComponentAttributes(string name, string typeString, 
      ObjectInstance typeObjectInstance, ArrayList propAttributes, ArrayList arrProps)
    {
    }

    #region Show exceptionForm()
    /// <summary>
    /// The form title and window caption depend on m_isTask: a task uses the TaskHost name, and a
    /// component uses its metadata name.
    /// </summary>
    private void ShowExceptionForm(Exception e)
    {
      if (m_isTask)
      {
        ScriptUtils.ShowErrorForm(e, ((TaskHost)executable).Name, Res.JavaScript.ExceptionWindowTitle, true);
      }
      else
      {
        ScriptUtils.ShowErrorForm(e, ((Microsoft.SqlServer.Dts.Pipeline.PipelineComponent)executable).ComponentMetaData.Name,
          Res.JavaScriptComponent.ExceptionWindowTitle, false);
      }
    }
    #endregion

    /// <summary>
    /// GetProperties returns an empty list when this is false.
    /// </summary>
    public bool HasSetupObject
    {
      get  {return m_setupObject != null;}
    }

    /// <summary>
    /// Retrieved parameter values from JS code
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
    /// Reflects only the most recent GetProperties call, because the flag is reset at its start.
    /// </summary>
    public bool HasNonEssential
    {
      get { return m_hasNonEssential; }
    }

    /// <summary>
    /// Raised at the end of OnPropertyChanged so that a listener such as the property grid can
    /// refresh.
    /// </summary>
    public event EventHandler OnValidate;

  }
}

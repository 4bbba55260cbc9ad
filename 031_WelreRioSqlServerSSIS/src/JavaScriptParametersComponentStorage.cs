/*
 * Extends the parameter values storage for a JavaScript data flow component, tying the script's
 * setup object to the component's metadata. When property descriptors are built, the overridden
 * _CreateComponentAttributes adds input, output or column attributes, editors and converters
 * depending on each parameter's declared type. It also reports which connection parameters hold
 * values and whether the script asks for mappings to be shown. Root object setup is passed on to
 * the execution helper with the component's metadata and helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using WelreRio.SqlServer.SSIS.Attributes;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using CompareInfo=System.Globalization.CompareInfo;

namespace WelreRio.SqlServer.SSIS
{
	public class JavaScriptParametersComponentStorage : JavaScriptParametersValuesStorage
	{
		private JavaScriptComponent m_component;

		/// <summary>
		/// The component's metadata name is passed to the base constructor along with the script,
		/// values, validation expression and connections.
		/// </summary>
		public JavaScriptParametersComponentStorage(
			string jsCode,
			IDictionary parametersValues,
			string validateExpression,
			Connections connections,
			JavaScriptComponent component,
			bool isInteractiveMode)
			: base(false, 
			component.ComponentMetaData.Name,
			jsCode,
			parametersValues,
			validateExpression,
			connections,
			component,
			isInteractiveMode)
		{
			m_component = component;
		}

		/// <summary>
		/// Walks the setup object's prototype properties and keeps the stored value of each
		/// connection-typed parameter that has an entry in the values; a parameter without a stored
		/// value is skipped, and a non-string value adds null.
		/// </summary>
		public List<string> GetUsedConnectionIds()
		{
			List<string> ids = new List<string>();

			foreach (PropertyNameAndValue pnv in m_setupObject.Prototype.Properties)
			{
				string name = pnv.Key.ToString();
				ObjectInstance oi = pnv.Value as ObjectInstance;
				string type;
				ObjectInstance typeObject;
				GetType(oi, out type, out typeObject);

				if (type == JavaScriptConst.TypeConnection &&
					m_parametersValues.Contains(name))
					ids.Add(m_parametersValues[name] as string);
			}

			return ids;
		}

		public bool ShowMappings
		{
			get
			{
				// Without an execution helper, or when the root property is missing or not a
				// boolean, the result is false; only a boolean true gives true.
				object ro = m_executionHelper?.RootObject[JavaScriptConst.ParameterShowMappingsProperty];
				return (ro is bool && (bool)ro);
			}
		}

		public IDTSComponentMetaData100 ComponentMetaData
		{
			get
			{
				return m_component.ComponentMetaData;
			}
		}

		protected override void _SetupRootObjectProperties()
		{
			ExecutionHelper?.SetupComponent(m_component.ComponentMetaData, m_component.ComponentHelper);
		}

		/// <summary>
		/// Each of the three helpers checks the type string itself, so a parameter type matching
		/// none of them gets no extra attributes.
		/// </summary>
		protected override void _CreateComponentAttributes(string name, string typeString, ObjectInstance typeObjectInstance,
			ArrayList propAttributes, ArrayList arrProps)
		{
			_CreateComponentAttribute(typeString, propAttributes);

			_CreateComponentOutputAttribute(typeString, typeObjectInstance, propAttributes);

			_CreateAuxiliaryProperty(name, typeString, typeObjectInstance, propAttributes, arrProps);

		}

		private void _CreateComponentAttribute(string typeString, ArrayList propAttributes)
		{
			if (typeString == JavaScriptConst.ComponentTypeInput)
			{
				InputAttribute attr = new InputAttribute();
				propAttributes.Add(attr);

				TypeConverterAttribute tca = new TypeConverterAttribute(typeof(InputEditor));
				propAttributes.Add(tca);
			}
		}

		private void _CreateComponentOutputAttribute(string typeString, ObjectInstance typeObj, ArrayList propAttributes)
		{
			if (typeString == JavaScriptConst.ComponentTypeOutput)
			{
				// The output "all" flag defaults to false when the type object lacks that property
				// or it is not a boolean.
				OutputAttribute attr = new OutputAttribute(
					GetBoolean(typeObj[JavaScriptConst.ComponentParameterOutputAllProperty], false));
				propAttributes.Add(attr);

				TypeConverterAttribute tca = new TypeConverterAttribute(typeof(OutputEditor));
				propAttributes.Add(tca);
			}
		}

		private void _CreateAuxiliaryProperty(
			string name,
			string typeString,
			ObjectInstance typeObject,
			ArrayList propAttributes,
			ArrayList arrProps)
		{
			if (typeString == JavaScriptConst.ComponentTypeColumn)
			{
				// Get values
				string columnDirection = typeObject[JavaScriptConst.ComponentParameterColumnDirectionProperty] as string;
				string columnType = typeObject[JavaScriptConst.ComponentParameterColumnTypeProperty] as string;
				string acProp = string.Empty;
				string acDefVal = null;
				// The default may be a string or a function; a function is called with the root
				// object and its result is converted with ConvertConcatenatedString.
				object oacDefVal = typeObject[JavaScriptConst.ParameterDefaultProperty];
				if (oacDefVal is string)
					acDefVal = (oacDefVal as string);
				else if (oacDefVal is UserDefinedFunction)
					acDefVal = JavaScriptUtils.ConvertConcatenatedString(
						((UserDefinedFunction)oacDefVal).Call(m_executionHelper.RootObject)) as string;

				// An auxiliary property named "__auxiliary__" plus the parameter name is added
				// only when a default value exists; otherwise acProp stays empty and the column
				// attributes get an empty name.
				if(acDefVal != null)
				{
					acProp = "__auxiliary__" + name;
					// Create auxiliary property.
					SetupParameterPropertyDescriptor ac = _CreateAuxiliaryProperty(acProp, acDefVal);
					// Add attribute.
					arrProps.Add(ac);
				}

				// A column is enabled unless its type object marks it read-only.
				bool enabled = !GetBoolean(typeObject[JSFieldNames.ReadOnly], false);

				// Five direction and type pairs are matched to their own attribute and editor; an
				// output column of the selected type matches none and gets only the list converter
				// below.
				if (columnDirection == JavaScriptConst.ComponentColumnDirectionInput && columnType == JavaScriptConst.ComponentColumnTypeAll)
				{
					InputVirtualColumnAttribute attr = new InputVirtualColumnAttribute(acProp, enabled);
					propAttributes.Add(attr);

					EditorAttribute tca = new EditorAttribute(typeof(InputVirtualColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(tca);
				}
				else if (columnDirection == JavaScriptConst.ComponentColumnDirectionInput && columnType == JavaScriptConst.ComponentColumnTypeSelected)
				{
					InputColumnAttribute attr = new InputColumnAttribute(acProp, enabled);
					propAttributes.Add(attr);

					EditorAttribute tca = new EditorAttribute(typeof(InputColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(tca);
				}
				else if (columnDirection == JavaScriptConst.ComponentColumnDirectionInput && columnType == JavaScriptConst.ComponentColumnTypeExternal)
				{
					InputExternalColumnAttribute attr = new InputExternalColumnAttribute(acProp, enabled);
					propAttributes.Add(attr);

					EditorAttribute tca = new EditorAttribute(typeof(InputExternalColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(tca);
				}
				else if (columnDirection == JavaScriptConst.ComponentColumnDirectionOutput && columnType == JavaScriptConst.ComponentColumnTypeAll)
				{
					OutputColumnAttribute attr = new OutputColumnAttribute(acProp, enabled);
					propAttributes.Add(attr);

					EditorAttribute tca = new EditorAttribute(typeof(OutputColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(tca);
				}
				else if (columnDirection == JavaScriptConst.ComponentColumnDirectionOutput && columnType == JavaScriptConst.ComponentColumnTypeExternal)
				{
					OutputExternalColumnAttribute attr = new OutputExternalColumnAttribute(acProp, enabled);
					propAttributes.Add(attr);

					EditorAttribute tca = new EditorAttribute(typeof(OutputExternalColumnEditor), typeof(UITypeEditor));
					propAttributes.Add(tca);
				}

				// Every column parameter gets the list converter, whichever branch above matched.
				TypeConverterAttribute tcaList = new TypeConverterAttribute(typeof(ListConverter));
				propAttributes.Add(tcaList);
			}
		}
	}
}

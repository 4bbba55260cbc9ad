/*
 * Exposes one named setup parameter as a property-grid property. Values live in a shared
 * dictionary keyed by `Name`, and each write is also copied into the script-engine parameter
 * object. `SetValue` adjusts the value to the declared type, stores it in both places, then raises
 * `AfterEditEvent` and then `OnChanged`, passing `Name` as the sender. `ResetValue` goes through
 * the same path using the default value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Jurassic;
using Jurassic.Library;
using PropertyDescriptor = System.ComponentModel.PropertyDescriptor;

namespace WelreRio.SqlServer.SSIS
{
	public class SetupParameterPropertyDescriptor : PropertyDescriptor
	{
		public event EventHandler AfterEditEvent;
		public event EventHandler OnChanged;

		readonly Type _type;
		readonly IDictionary _values;
		readonly object _defaultValue;	
		readonly bool _readOnly;
		readonly ObjectInstance _parameter;

		public SetupParameterPropertyDescriptor(string name, System.Attribute[] attrs, Type type, ObjectInstance parameter, IDictionary parametersValues, object defaultValue, bool error = false) : base(name, attrs)
		{
			_type     = type;
			_parameter = parameter;
			_values  = parametersValues;
			_defaultValue    = defaultValue;
			_readOnly = error;
		}

		public override bool CanResetValue(object component)
		{
			return true;
		}

		public override Type ComponentType
		{
			get { return typeof(JavaScriptSetupParametersNode); }
		}

		public override object GetValue(object component)
		{
			// A name missing from the dictionary yields the type's default, for example 0 for
			// `int`, or null for reference types.
			return _values.Contains(Name) ? _values[Name] : (_type.IsValueType ? Activator.CreateInstance(_type) : null);
		}

		public override bool IsReadOnly
		{
			get { return _readOnly; }
		}

		public override Type PropertyType
		{
			get { return _type; }
		}

		public override void ResetValue(object component)
		{
			SetValue(component, _defaultValue);
		}

		public override void SetValue(object component, object value)
		{
			// The `error` constructor flag makes the property read-only, so edits are silently
			// dropped.
			if (_readOnly) return;

			SetValueCore(value);

			if (AfterEditEvent != null)
				AfterEditEvent.Invoke(Name, null);

			if (OnChanged != null)
				OnChanged.Invoke(Name, null);
		}

		internal void SetValueCore(object newValue)
		{
			var value = JavaScriptUtils.AdjustParameterValue(_type, newValue);

			_values[Name] = value;

			_parameter[i.S.A.ha(1031276314)] = TypeUtilities.WrapClrValues(_parameter.Engine, value, false);
		}

		public override bool ShouldSerializeValue(object component)
		{
			// Read-only properties always report a value to serialize.
			if (_readOnly) return true;

			var defaultValue = _defaultValue;
			// The component argument is ignored, so passing null is fine.
			var currentValue = GetValue(null);

			return !AreEqual(currentValue, defaultValue);
		}

		/// <summary>
		/// Two nulls are equal, and a null compared with a non-null is not. Otherwise `a.Equals(b)`
		/// decides.
		/// </summary>
		static bool AreEqual<T>(T a, T b) => (Equals(a, null) && Equals(b, null)) || (!Equals(a, null) && a.Equals(b));
	}
}

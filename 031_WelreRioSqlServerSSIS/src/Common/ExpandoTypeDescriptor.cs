using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS.Common
{
	/// <summary>
	/// Shows the members of an expando object as properties (e.g. in a property grid); edits are
	/// written back to the expando.
	/// </summary>
	public class ExpandoTypeDescriptor : CustomTypeDescriptor
	{
		public ExpandoTypeDescriptor(ExpandoObject expando)
		{
			Expando = expando;
		}

		public ExpandoObject Expando { get; private set; }

		public override PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			IDictionary<string, object> values = Expando;
			return new PropertyDescriptorCollection(
				values.Keys.Select(k => (PropertyDescriptor)new ExpandoPropertyDescriptor(values, k)).ToArray());
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		class ExpandoPropertyDescriptor : PropertyDescriptor
		{
			readonly IDictionary<string, object> values;

			public ExpandoPropertyDescriptor(IDictionary<string, object> values, string name)
				: base(name, null)
			{
				this.values = values;
			}

			public override Type ComponentType { get { return typeof(ExpandoTypeDescriptor); } }
			public override bool IsReadOnly { get { return false; } }

			public override Type PropertyType
			{
				get
				{
					object value = values[Name];
					return value == null ? typeof(object) : value.GetType();
				}
			}

			public override bool CanResetValue(object component) { return false; }
			public override object GetValue(object component) { return values[Name]; }
			public override void ResetValue(object component) { }
			public override void SetValue(object component, object value) { values[Name] = value; }
			public override bool ShouldSerializeValue(object component) { return false; }
		}
	}
}

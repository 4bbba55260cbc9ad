/*
 * Records how one named custom property's value differs between an existing and a new column;
 * DifferenceType labels the difference with that property name.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class CustomPropertyValueDifference : ColumnPropertyDifference
	{
		public string PropertyName;
		public new ColumnDifferenceType Type = ColumnDifferenceType.CustomProperty;

		public CustomPropertyValueDifference(string name, object existingValue, object newValue)
		{
			PropertyName = name;
			ExistingValue = existingValue;
			NewValue = newValue;
		}

		public override string DifferenceType => $"Property {PropertyName} value";
	}
}

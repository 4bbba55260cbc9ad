using System;

namespace WelreRio.Sas.Internal
{
	/// <summary>
	/// This class associate <see cref="SasVariable"/> meta data.
	/// </summary>
	internal class MetaDataValue
	{
		private int _id;
		internal int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		private string _parentName;
		internal string ParentName
		{
			get { return _parentName; }
			set { _parentName = value; }
		}
		private string _name;
		internal string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		private int _start;

		internal int Start
		{
			get { return _start; }
			set { _start = value; }
		}
		private int _length;

		internal int Length
		{
			get { return _length; }
			set { _length = value; }
		}
		private object _value;

		internal object Value
		{
			get { return _value; }
			set { _value = value; }
		}
		private Type _typeOfVariable;

		internal Type TypeOfVariable
		{
			get { return _typeOfVariable; }
			set { _typeOfVariable = value; }
		}
		private MetaDataType _metaDataType;

		internal MetaDataType MetaDataType
		{
			get { return _metaDataType; }
			set { _metaDataType = value; }
		}
		private string _guess;

		internal string Guess
		{
			get { return _guess; }
			set { _guess = value; }
		}

	}
}

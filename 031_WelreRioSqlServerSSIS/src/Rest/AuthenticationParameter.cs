namespace WelreRio.Rest
{
	///<summary>
	/// Model class for authentication parameter used in user interface grids
	///</summary>
	public class AuthenticationParameter
	{
		/// <summary>
		/// Null until set. ToString returns this value, so an unnamed parameter displays as null.
		/// </summary>
		private string _Name;
		private string _Value;
		/// <summary>
		/// This is a plain flag, and this class does not mask or protect Value based on it.
		/// </summary>
		private bool _IsSensitive;

		public AuthenticationParameter()
		{ }

		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public string Value
		{
			get { return _Value; }
			set { _Value = value; }
		}

		public bool IsSensitive
		{
			get { return _IsSensitive; }
			set { _IsSensitive = value; }
		}

		/// <summary>
		/// Lists and grids that call ToString show the Name, never the Value.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}

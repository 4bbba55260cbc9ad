namespace WelreRio.Sas
{
	using System;

	/// <summary>
	/// Cell of a SAS dataset row.
	/// </summary>
	public class Cell
	{
		int _column;
		Object _value;

		/// <summary>
		/// Column number of this cell.
		/// </summary>
		public int Column
		{
			get { return _column; }
			set { _column = value; }
		}

		/// <summary>
		/// Value of this cell.
		/// </summary>
		public Object Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}

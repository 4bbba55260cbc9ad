using System;

namespace WelreRio.Sas
{
	/// <summary>
	/// This enum defines format types.
	/// </summary>
	[Serializable]
	public enum SasFormatType
	{
		/// <summary>
		/// This value means variable has numeric format.
		/// </summary>
		Numeric,

		/// <summary>
		/// This value means variable has character format.
		/// </summary>
		Character,
		
		/// <summary>
		/// This value means variable has date format.
		/// </summary>
		Date,
		
		/// <summary>
		/// This value means variable has time format.
		/// </summary>
		Time,
	}
}

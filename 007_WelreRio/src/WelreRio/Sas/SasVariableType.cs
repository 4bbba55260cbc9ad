using System;

namespace WelreRio.Sas
{
	/// <summary>
	/// This enum defines variable type.
	/// </summary>
	[Serializable]
	public enum SasVariableType
	{
		/// <summary>
		/// This value means variable is numeric.
		/// </summary>
		Numeric = 1,
		
		/// <summary>
		/// This value means variable is character.
		/// </summary>
		Character,
	}
}

using System;

namespace WelreRio.Sas
{
	/// <summary>
	/// This enum defines data type.
	/// </summary>
	[Serializable]
	public enum SasMemberType
	{
		/// <summary>
		/// This value means data. Currently, this is the only value supported.
		/// </summary>
		Data
	}
}

namespace WelreRio.Sas
{
	/// <summary>
	/// This enum defines output encoding to be used when performing export.
	/// </summary>
    public enum SasEncoding
    {
		/// <summary>
		/// Use this encoding for all character data.
		/// </summary>
		WindowsWesternLatin1 = 62,
	}
}

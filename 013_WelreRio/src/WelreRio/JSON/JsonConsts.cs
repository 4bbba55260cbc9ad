namespace WelreRio.JSON
{
	/// <summary>
	/// Static utility class.
	/// Provides internal site-wide common definitions
	/// </summary>
	internal static class JsonConsts
	{
		/// <summary>
		/// Default column length for string values.
		/// </summary>
		public const int DefaultStringColumnLength = 256;
		public const string ArrayPathPropertyName = "ArrayPath";
		public const string ArrayPathPropertyDescription = "The path to the array element within the JSON document";
		/// <summary>
		/// Array placeholder in a path; swapped for the replacement form when a dot-free name is
		/// needed.
		/// </summary>
		public const string ArrayPlaceholder = ".{}.";
		public const string ArrayPlaceholderReplacement = "_{}_";
	}
}

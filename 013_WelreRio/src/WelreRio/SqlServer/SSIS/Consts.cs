namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Names shared by the composite (nested) destinations for the array path of an input.
	/// </summary>
	internal static class Consts
	{
		/// <summary>Input property holding the path of the array the input writes, as a composite path.</summary>
		public const string ArrayElementPathProperty = "ArrayElementPath";

		/// <summary>Separates the items of that composite path (as CompositePath joins them).</summary>
		public const string ArrayElementPathSeparator = CommonConstants.SchemaNodeNameDelimiter;

		/// <summary>Separates the node names within one path item.</summary>
		public const string NodePathSeparator = DataFileConsts.NameSegmentsDelimiter;
	}
}

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Names the data-file components (BaseFileHelper, DataFileDestination) share for nested
	/// schemas, their inputs and their runtime connection.
	/// </summary>
	internal static class Const
	{
		/// <summary>Joins the node names of a schema path into a column or input name.</summary>
		public const string InputNodeSeparator = DataFileConsts.NameSegmentsDelimiter;

		/// <summary>One-character marker of a list level in a flattened name.</summary>
		public const string InputNodeSubSeparator = "_";

		/// <summary>Alternative spelling of a list level in a column name, turned back into a separator.</summary>
		public const string InputListAlternatePropertyName = DataFileConsts.ArrayPlaceholderReplacement;

		/// <summary>Input property with the schema path of the list the input writes.</summary>
		public const string InputListPropertyName = DataFileConsts.ArrayPathPropertyName;
		public const string InputListPropertyDescription = DataFileConsts.ArrayPathPropertyDescription;

		/// <summary>The same input property, as the destination reads it, and the separator of its path.</summary>
		public const string ArrayElementPath = InputListPropertyName;
		public const string ShapedPath = InputNodeSeparator;

		/// <summary>Marker column of a parent output that child outputs do not copy.</summary>
		public const string ExtraColumnName = DataFileConsts.DummyColumn;

		/// <summary>Several files in one value are separated by a pipe.</summary>
		public const string FilesTreePipeSeparator = "|";

		public const string Schema = DataFileConsts.SchemaProperty;
		public const string ConnectionName = Constants.FileConnection;
		public const string ErrorOrTruncationException = "Fail component";
	}
}

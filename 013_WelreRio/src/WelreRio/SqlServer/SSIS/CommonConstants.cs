namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Names shared by the components that map nested schemas (JSON, XML, data files) onto
	/// several inputs or outputs.
	/// </summary>
	internal static class CommonConstants
	{
		/// <summary>Joins the node names of a nested input or output, e.g. "Customer-Phones".</summary>
		public const string SchemaNodeNameDelimiter = "-";

		/// <summary>Joins the nodes of a path from the root, as in an XPath.</summary>
		public const string SchemaNodesDelimiter = "/";

		internal static class AdditionalMetadataColumns
		{
			/// <summary>Column property that keeps the XPath a column is mapped to.</summary>
			public const string MappedXmlColumnPropertyName = "XPath";
			public const string MappedXmlColumnPropertyDescription = "XPath of the XML node that the column is mapped to.";
		}

		internal static class ForXml
		{
			/// <summary>A field whose name starts with it is written as an XML attribute.</summary>
			public const string AttributeNamePrefix = "@";
		}
	}
}

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Custom property names of the XML destination as its ProvideComponentProperties creates them, and the XPath
	/// property of its external columns.
	/// </summary>
	internal static class PropertyNames
	{
		public const string Type = XmlDestination.Consts.DestinationTypeProperty;
		public const string XmlDestinationVariable = XmlDestination.Consts.DestinationVariableProperty;
		public const string Model = XmlDestination.Consts.ModelProperty;
		public const string Encoding = XmlDestination.Consts.FileEncodingProperty;
		public const string XmlPath = XmlDestination.Consts.XPathPropertyName;
	}
}

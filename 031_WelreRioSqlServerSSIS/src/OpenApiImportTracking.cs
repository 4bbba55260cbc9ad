namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Names the OpenAPI import wizard uses for its steps and for the telemetry events it sends
	/// (Telemetry.TrackEvent); a step's event name is also its title.
	/// </summary>
	internal static class TrackingEvent
	{
		public const string FileSelection = "OpenAPI file selection";
		public const string ChooseImportFilters = "Choose import filters";
	}

	internal static class TrackingSuffix
	{
		public const string SpecificationMissing = "No OpenAPI specification is given.";
		public const string SpecificationNotFound = "The OpenAPI specification file was not found.";
	}

	internal static class ComponentEvent
	{
		public const string Validate = "OpenApiImport/Validate";
	}

	internal static class TrackingPropery
	{
		public const string Path = "Path";
		public const string Errors = "Errors";
		public const string Warnings = "Warnings";
	}
}

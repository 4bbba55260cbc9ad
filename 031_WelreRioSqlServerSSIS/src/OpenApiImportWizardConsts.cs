/*
 * Fixed user-facing text for the OpenAPI/Swagger import wizard. Each group of constants belongs to
 * one wizard page: file selection, content-type filtering, endpoint selection, type mapping and
 * resource grouping. Each group holds that page's title and the messages its validation shows,
 * followed by a completion summary.
 */
namespace WelreRio.SqlServer.SSIS
{
	static class OpenApiImportWizardConsts
	{
		public const string WizardTitle = "OpenAPI/Swagger Import Wizard";
		public const string WizardHelpUrl = "http://www.docs-vendor.example/ssis/rest-configuration-openapi";

		public const string OpenApiFile_Title = "Select OpenAPI/Swagger file";
		public const string OpenApiFile_Msg_NoFileSelected = "Please select an OpenApi/Swagger file or provide a URL for download!";
		public const string OpenApiFile_Msg_FileNotExists = "Selected file does not exist!";

		public const string OpenApiInitialFiltering_Title = "Initial filtering out of endpoints by content type";
		/// <summary>
		/// Format string with a single {0} placeholder, which stands inside quotes for the content
		/// type to ignore.
		/// </summary>
		public const string OpenApiInitialFiltering_ContentTypeOption_1P = "Ignore endpoints with content type '{0}'";

		public const string OpenApiEndpoints_Title = "Select endpoints to import. Optionally specify handling for POST/PATCH/PUT requests";
		public const string OpenApiEndpoints_Msg_NoEndpoitnsSelected = "Please select at least one endpoint before moving to the next wizard step!";
		public const string OpenApiEndpoints_Msg_NoneOperation = "Please specify a valid operation for all endpoints you would like to import!";

		public const string OpenApiTypeMap_Title = "Map OpenAPI data type and format to an SSIS data type or a field template";
		public const string OpenApiResources_Title = "Group endpoints in resources";
		public const string OpenApiResources_Msg_EmptyResourceName = "Resource name cannot be empty";

		/// <summary>
		/// The {0} placeholder follows "resource" directly with no space, so whatever is formatted
		/// in is joined onto that word.
		/// </summary>
		public const string Summary = "OpenAPI Import completed successfully:\r\n\r\nNewly created resource{0}";
	}
}

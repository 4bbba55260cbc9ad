/*
 * Fixed user-facing text and window size for the WSDL import wizard, grouped by page: file
 * selection, operation selection, type mapping and resource naming. Each group has the page's
 * title and validation messages, plus a completion summary.
 */
namespace WelreRio.SqlServer.SSIS
{
	static class WsdlImportWizardConsts
	{
		public const string WizardTitle = "WSDL Import Wizard";
		public const string WizardHelpUrl = "http://www.docs-vendor.example/ssis/rest-configuration-wsdl";

		/// <summary>
		/// The only numeric constants here: the wizard is 800 wide by 600 high.
		/// </summary>
		public const int WizardWidth = 800;
		public const int WizardHeight = 600;

		public const string WsdlFile_Title = "Select WSDL file";
		public const string WsdlFile_Msg_NoFileSelected = "Please select an WSDL file or provide a URL for download!";
		public const string WsdlFile_Msg_FileNotExists = "Selected file does not exist!";

		public const string WsdlOperations_Title = "Select operations to import.";
		public const string WsdlOperations_Msg_NoOperationSelected =
			"Please select at least one operation before moving to the next wizard step!";
		public const string WsdlOperations_Msg_NoneRcmOperation = "Please specify a valid action for all operations you would like to import!";

		public const string WsdlTypeMap_Title = "Map WSDL data type to an SSIS data type or a field template";
		/// <summary>
		/// As in the OpenAPI summary, {0} is joined directly onto "resource".
		/// </summary>
		public const string Summary = "WSDL Import completed successfully:\r\n\r\nNewly created resource{0}";

		public const string WsdlResources_Title = "Specify resources";
		public const string WsdlResources_Msg_EmptyResourceName = "Resource name cannot be empty";
		public const string WsdlResources_Msg_DuplicateResourceName = "Resource names should be unique";
	}
}

/*
 * Shared declarations for the SSIS designer code: option enums, an event delegate, interfaces for
 * designer selection nodes, a code generator and wizard steps, plus constant titles and messages
 * for the OpenAPI and WSDL import wizards. None of it carries behavior. The interfaces only fix
 * the members that implementers must supply, and the constants are compile-time strings and sizes.
 */
using System;
using System.ComponentModel;


namespace WelreRio.SqlServer.SSIS
{
	public enum ConfigMergeAction
	{
		AddNewSkipExisting,
		AddNewReplaceExisting,
		None
	}

	public enum CustomConfigStartOption
	{
		BasicTemplate,
		OpenApiFile,
		WsdlFile,
		GraphQL,
		PreBuildTemplate,
		OData
	}

	public delegate void ExtColumnDoubleClickEventHandler(object sender, ExternalColumnEventArgs args);

    public enum MappingsSearchMethod
    {
		Contains,
		StartsWith,
		EndsWith
    }

	public enum FilterMappings
	{
		AnyColumn,
		InputColumn,
		DestinationColumn
	}

	public enum DisplayMappings
	{
		All,
		Mapped,
		NotMapped
	}

	public enum PaginationUsage
	{
		DoNothing,
		AddRestParams,
		AddResourceProps
	}

	internal interface ISelectionNode
	{
		Microsoft.SqlServer.Dts.Runtime.TaskHost Host { get; }

		object GetPropertyOwner(PropertyDescriptor property);
	}

	internal interface IComponentSelectionNode : ISelectionNode
	{
		Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 ComponentMetaData { get; }
	}

	public interface IEditorFocus
	{
		bool EditorFocused { get; }
	}

	internal interface IVSTACodeGenerator
	{
		void GenerateCodeModules(out string[] moduleNames, out string[] moduleSources);
		void GenerateMainModule(out string mainModule);
		string GetInternalLanguageID();
		string GetProjectExtensionString();
		string GetSourceFileExtensionString();
		string GetUserLanguageID();
		void InitializeCodeGenerator(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSComponentMetaData100 metaData, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser);
	}

	/// <summary>
	/// Shared state passed between wizard steps: OnStepDataChanged is a settable callback that
	/// receives an IWizardStep, and StateChanged is a settable flag.
	/// </summary>
	internal interface IWizardState
	{
		Action<IWizardStep> OnStepDataChanged { get; set; }
		bool StateChanged { get; set; }
	}

	/// <summary>
	/// A wizard page contract: PreviousStep can be set while NextStep is read-only, Validate yields
	/// a bool plus message and caption strings through out parameters, and GetState/SetState
	/// exchange an IWizardState; inheriting IChangeTracking adds IsChanged and AcceptChanges.
	/// </summary>
	internal interface IWizardStep : IChangeTracking
	{
		string StepTitle { get; }
		IWizardStep PreviousStep { get; set; }
		IWizardStep NextStep { get; }
		bool HideHelpButton { get; }
		bool HideBackButton { get; }
		bool HideNextButton { get; }
		bool SkipLoading { get; set; }

		void InitStep();
		void LoadStep();
		bool DoWork();
		bool Validate(out string message, out string caption);
		IWizardState GetState();
		void SetState(IWizardState state);
	}

	/// <summary>
	/// Text for the OpenAPI import wizard, grouped by step; each const is inlined at compile time
	/// into the code that references it.
	/// </summary>
	static class OpenApiImportWizardConsts
	{

		public const string
			WizardTitle = "OpenAPI/Swagger Import Wizard",
			WizardHelpUrl = "http://www.vendor.example/ssis/rest-configuration-openapi";

		public const string
			OpenApiFile_Title = "Select OpenAPI/Swagger file",
			OpenApiFile_Msg_NoFileSelected = "Please select an OpenApi/Swagger file or provide a URL for download!",
			OpenApiFile_Msg_FileNotExists = "Selected file does not exist!";

		public const string
			OpenApiInitialFiltering_Title = "Initial filtering out of endpoints by content type",
			OpenApiInitialFiltering_ContentTypeOption_1P = "Ignore endpoints with content type '{0}'";

		public const string
			OpenApiEndpoints_Title = "Select endpoints to import. Optionally specify handling for POST/PATCH/PUT requests",
			OpenApiEndpoints_Msg_NoEndpoitnsSelected = "Please select at least one endpoint before moving to the next wizard step!",
			OpenApiEndpoints_Msg_NoneOperation = "Please specify a valid operation for all endpoints you would like to import!";

		public const string
			OpenApiTypeMap_Title = "Map OpenAPI data type and format to an SSIS data type or a field template";

		public const string
			OpenApiResources_Title = "Group endpoints in resources",
			OpenApiResources_Msg_EmptyResourceName = "Resource name cannot be empty";

		/// <summary>
		/// The {0} sits directly after the word resource, so the argument continues that word:
		/// formatting with s yields Newly created resources, and the two CRLF pairs leave a blank
		/// line before it.
		/// </summary>
		public const string Summary = "OpenAPI Import completed successfully:\r\n\r\nNewly created resource{0}";

	}

	static class WsdlImportWizardConsts
	{

		public const string
			WizardTitle = "WSDL Import Wizard",
			WizardHelpUrl = "http://www.vendor.example/ssis/rest-configuration-wsdl";

		/// <summary>
		/// Dialog size of 800 by 600; the OpenAPI group defines no size.
		/// </summary>
		public const int
			WizardWidth = 800,
			WizardHeight = 600;

		public const string
			WsdlFile_Title = "Select WSDL file",
			WsdlFile_Msg_NoFileSelected = "Please select an WSDL file or provide a URL for download!",
			WsdlFile_Msg_FileNotExists = "Selected file does not exist!";

		public const string
			WsdlOperations_Title = "Select operations to import.",
			WsdlOperations_Msg_NoOperationSelected = "Please select at least one operation before moving to the next wizard step!",
			WsdlOperations_Msg_NoneRcmOperation = "Please specify a valid action for all operations you would like to import!";

		public const string
			WsdlTypeMap_Title = "Map WSDL data type to an SSIS data type or a field template";

		public const string Summary = "WSDL Import completed successfully:\r\n\r\nNewly created resource{0}";

		/// <summary>
		/// Covers both an empty and a duplicate resource name, while the OpenAPI group has only the
		/// empty-name message.
		/// </summary>
		public const string
			WsdlResources_Title = "Specify resources",
			WsdlResources_Msg_EmptyResourceName = "Resource name cannot be empty",
			WsdlResources_Msg_DuplicateResourceName = "Resource names should be unique";

	}

}

using WelreRio.Rest.Importer.OpenApi;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>Base of the OpenAPI import wizard's steps, as WsdlWizardStepWrapper is of the WSDL wizard's.</summary>
    internal abstract class OpenApiWizardStepWrapper : BaseWizardStep<ImporterState<OpenApiAdapter, OpenApiValidator>>
    {
    }
}

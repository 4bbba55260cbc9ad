/*
 * Fixes the wizard step state type to the WSDL adapter and validator.
 */
using WelreRio.Rest.Importer.Wsdl;

namespace WelreRio.SqlServer.SSIS
{
    internal abstract class WsdlWizardStepWrapper : BaseWizardStep<ImporterState<WsdlAdapter, WsdlValidator>>
    {
    }
}

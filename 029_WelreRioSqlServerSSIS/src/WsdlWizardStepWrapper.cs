using WelreRio.Rest.Importer.Wsdl;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Base class for wizard steps when using the Wsdl import wizard. Encapsulates
    /// the generic parameters.
    /// </summary>
    internal abstract class WsdlWizardStepWrapper : BaseWizardStep<ImporterState<WsdlAdapter, WsdlValidator>>
    {
        #region Constructor

        /// <summary>
        /// Fixes the state type to the Wsdl adapter and validator so steps share one typed state.
        /// </summary>
        protected WsdlWizardStepWrapper()
        {
        }

        #endregion
    }
}

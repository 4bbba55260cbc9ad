/*
 * Shared wizard state with a change flag and a callback that receives the step whose data changed.
 */
using System;

namespace WelreRio.SqlServer.SSIS
{
    interface IWizardState
    {
	    bool StateChanged { get; set; }
	    Action<IWizardStep> OnStepDataChanged { get; set; }
    }
}

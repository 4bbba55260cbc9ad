/*
 * One page of a linked wizard, with back and next links and flags that hide buttons. It has hooks
 * to init, load, work and validate, tracks changes, and swaps state with other steps through
 * IWizardState.
 */
namespace WelreRio.SqlServer.SSIS
{
    interface IWizardStep : System.ComponentModel.IChangeTracking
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
	    bool Validate(out string errorText, out string errorMsg);

	    IWizardState GetState();
	    void SetState(IWizardState states);
    }
}

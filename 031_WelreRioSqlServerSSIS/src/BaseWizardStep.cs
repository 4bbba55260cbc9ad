using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This is the base class for user controls that appear in the import Wizard tab control
    /// </summary>
    internal abstract class BaseWizardStep<TState> : UserControl, IWizardStep, IChangeTracking
        where TState : class, IWizardState
    {
        /// <summary>
        /// Starts as true so a fresh step runs DoWork the first time Next is pressed.
        /// </summary>
        bool isChanged = true;
        void SetIsChanged(bool isChanged)
        {
            this.isChanged = isChanged;
        }
        public bool IsChanged { get { return isChanged; } }

        private string stepTitle;

        private TState state;
        private IWizardStep previousStep;
        private IWizardStep nextStep;

        private bool hideHelpButton;
        private bool hideBackButton;
        private bool hideNextButton;

        private bool skipLoading;

        /// <summary>
        /// InitStep runs once, while the chain is built, and must set NextStep if another step
        /// follows.
        /// </summary>
        public abstract void InitStep();
        /// <summary>
        /// Runs on Next only while the step is changed. Return false to stay on this step.
        /// </summary>
        public abstract bool DoWork();

        protected BaseWizardStep()
                : base()
        {
        }

        public string StepTitle
        {
            get { return stepTitle; }
            protected set { stepTitle = value; }
        }

        /// <summary>
        /// Pass around data of interest for the wizard steps here
        /// </summary>
        public TState State
        {
            get { return state; }
            set { state = value; }
        }

        public IWizardStep PreviousStep
        {
            get { return previousStep; }
            set { previousStep = value; }
        }

        public IWizardStep NextStep
        {
            get { return nextStep; }
            protected set { nextStep = value; }
        }

        public bool HideHelpButton
        {
            get { return hideHelpButton; }
            protected set { hideHelpButton = value; }
        }

        public bool HideBackButton
        {
            get { return hideBackButton; }
            protected set { hideBackButton = value; }
        }

        public bool HideNextButton
        {
            get { return hideNextButton; }
            protected set { hideNextButton = value; }
        }

        /// <summary>
        /// Internal bookkeeping member
        /// </summary>
        public bool SkipLoading
        {
            get { return skipLoading; }
            set { skipLoading = value; }
        }

        /// <summary>
        /// Performs work when the wizard moves to this step
        /// </summary>
        public virtual void LoadStep()
        {
        }

        /// <summary>
        /// Checks the step when the wizard next button is pressed to move away from this step.
        /// NOTE: this gets called BEFORE the next step gets initialized
        /// </summary>
        /// <returns>false if something failed</returns>
        public virtual bool Validate(out string message, out string warnings)
        {
            message = string.Empty;
            warnings = string.Empty;
            return true;
        }

        /// <summary>
        /// Called by the form after a successful move forward, so DoWork is skipped next time
        /// unless the data changes.
        /// </summary>
        public virtual void AcceptChanges()
        {
            SetIsChanged(false);
        }

        protected virtual void StepDataChanged()
        {
            // Marks both the shared state and this step as changed. State must be set first, or
            // this throws.
            SetIsChanged(State.StateChanged = true);
        }

        public IWizardState GetState() { return State; }

        /// <summary>
        /// If the state is not a TState, State becomes null, and later access to it fails.
        /// </summary>
        public void SetState(IWizardState state)
        {
            State = state as TState;
        }
    }
}

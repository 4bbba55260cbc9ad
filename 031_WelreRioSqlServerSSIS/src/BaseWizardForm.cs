/*
 * Shows a chain of step controls as tab pages and moves between them with Help, Back, Next and
 * Cancel buttons. The constructor follows the chain from the first step through each NextStep and
 * hands every step the one shared state object. It then adds a tab per step and activates the
 * first one. Selecting a tab loads that step unless its SkipLoading flag is set. Next validates
 * the step, confirms any warnings, runs DoWork when the step changed, and then either advances or
 * closes with OK on the last step. If the user closes the form while the shared state reports
 * changes, the form asks first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using InfoBox;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class BaseWizardForm : BaseForm
    {
        private readonly string helpTopic;
        /// <summary>
        /// Steps in chain order. Index i belongs to tab page i, and both GetCurrentStep and the
        /// reset loop in buttonNext_Click rely on that match.
        /// </summary>
        private readonly List<IWizardStep> wizardSteps;
        /// <summary>
        /// The single object given to every step through SetState. Its StateChanged flag decides
        /// whether a user close must be confirmed.
        /// </summary>
        private readonly IWizardState state;

        private IContainer components;
        private Button buttonHelp;
        private Button buttonBack;
        private Button buttonNext;
        private Button buttonCancel;
        private WizardTabControl wizardTabControl;

        /// <summary>
        /// InitializeComponent runs first and sets Text to the designer name, so the real title is
        /// assigned last to replace it.
        /// </summary>
        private BaseWizardForm(Icon Icon, string Title, IWizardState state, string helpTopic)
            : base(Icon, string.Empty, OnLoadHandling.None)
        {
            AutoScaleBaseSize = new Size(5, 13);
            AutoScale = true;
            InitializeComponent();

            this.helpTopic = helpTopic;
            wizardSteps = new List<IWizardStep>();
            this.state = state;

            Text = Title;
        }

        /// <summary>
        /// Order matters: AddStep fills wizardSteps, AssembleTabPages creates the pages, and
        /// ActivateCurrentTab indexes wizardSteps with the selected tab index, which starts at 0.
        /// </summary>
        public BaseWizardForm(Icon Icon, string Title, IWizardStep step, IWizardState state, string helpTopic = "")
            : this(Icon, Title, state, helpTopic)
        {
            AddStep(step);
            AssembleTabPages();
            ActivateCurrentTab();
        }

        /// <summary>
        /// The width comes from the tab control itself, so pages scroll rather than shrink when the
        /// form is made smaller than that size.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Every page gets the same minimum scroll size, taken from the second page's height,
            // or from the only page's height when the wizard has a single step.
            foreach (TabPage tp in wizardTabControl.TabPages)
                tp.AutoScrollMinSize = new Size(wizardTabControl.Width, wizardTabControl.TabPages[Math.Min(1, wizardTabControl.TabPages.Count - 1)].Height);
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            UtilsUI.OpenProductHelpTopicOnline(helpTopic);
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // The first step never has a PreviousStep, because AddStep links only steps at index 1
            // and later, so Back does nothing there.
            var step = GetCurrentStep();

            if (step.PreviousStep != null)
            {
                // Tell this step not to re-load data from server when it is shown again
                step.SkipLoading = true;

                // Changing the selection raises SelectedIndexChanged, which activates the earlier
                // step. That step does not reload because Next set its SkipLoading when leaving
                // it.
                SelectTabPage(wizardTabControl.SelectedIndex - 1);
            }
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            var step = GetCurrentStep();

            try
            {
                string message;
                string warnings;

                // If Validate returns false, message is shown and the wizard stays on this step; a
                // true result goes on to the warnings.
                if (step.Validate(out message, out warnings))
                {
                    if (!ConfirmWarnings(warnings))
                        return;

                    // A step starts with IsChanged true and becomes false only after
                    // AcceptChanges, so DoWork runs the first time through and again only after
                    // the step's data changes.
                    if (step.IsChanged)
                    {
                        // Following steps have to load their data again.
                        for (int i = wizardTabControl.SelectedIndex + 1; i < wizardTabControl.TabCount; i++)
                            wizardSteps[i].SkipLoading = false;

                        Cursor.Current = Cursors.WaitCursor;
                        try
                        {
                            // DoWork returning false keeps the wizard on this step without showing
                            // any message here.
                            if (!step.DoWork())
                                return;
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }

                    if (step.NextStep == null)
                    {
                        // Setting OK before Close makes FormClosing skip the unsaved-changes
                        // prompt.
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                    {
                        // The next step is loaded during this selection change, before
                        // AcceptChanges clears this step's changed flag.
                        SelectTabPage(wizardTabControl.SelectedIndex + 1);
                        step.AcceptChanges();

                        // Tell this step not to re-load data from server when it is shown again
                        step.SkipLoading = true;
                    }
                }
                else
                {
                    MessageBox.Show(message, Res.CommonUI.App_Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Validate, the warning dialog, DoWork or AcceptChanges are
                // reported here, and the wizard stays open.
                UtilsUI.ShowException(ex);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BaseWizardForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes not started by the user pass without a prompt.
            if (e.CloseReason != CloseReason.UserClosing)
                return;

            if (state.StateChanged && DialogResult != DialogResult.OK)
            {
                var result = MessageBox.Show(this, Res.CustomRestConfig.BaseOpenApiImportWizardForm_CloseWizard, Res.CommonUI.App_Title,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

                // No is the default button, and answering No cancels the close.
                e.Cancel = result == DialogResult.No;
            }
        }

        /// <summary>
        /// SetState runs before InitStep so the step can read state during setup. NextStep is read
        /// after InitStep, so each step can choose its successor there. The recursion then adds
        /// that successor.
        /// </summary>
        private void AddStep(IWizardStep step)
        {
            wizardSteps.Add(step);
            step.SetState(state);
            step.InitStep();

            int index = wizardSteps.Count - 1;
            // For example, the third step added (index 2) gets wizardSteps[1] as its PreviousStep.
            if (index > 0)
                step.PreviousStep = wizardSteps[index - 1];

            if (step.NextStep != null)
                AddStep(step.NextStep);
        }

        private void AssembleTabPages()
        {
            // Only steps that are UserControls get a page, and the page is titled with the
            // control's Name.
            foreach (var step in wizardSteps.OfType<UserControl>())
            {
                var tabPage = new TabPage(step.Name);

                tabPage.AutoScroll = true;

                step.Dock = DockStyle.Fill;
                tabPage.Controls.Add(step);

                wizardTabControl.TabPages.Add(tabPage);
            }
        }

        private IWizardStep GetCurrentStep()
        {
            return wizardSteps[wizardTabControl.SelectedIndex];
        }

        private void SelectTabPage(int index)
        {
            wizardTabControl.SelectedIndex = index;
        }

        private void wizardTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            ActivateCurrentTab();
        }

        private void ActivateCurrentTab()
        {
            var step = GetCurrentStep();

            // The buttons and header are refreshed even when loading is skipped.
            ConfigureWizardButtons(step);

            this.DescriptionHeader = step.StepTitle;

            try
            {
                if (step.SkipLoading)
                    return;

                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    step.LoadStep();
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception e)
            {
                // Report this exception
                MessageBox.Show(e.Message, Res.CommonUI.App_Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                // Ad hoc solution: if we couldn't init the step then just close the wizard
                Close();
            }
        }

        private bool ConfirmWarnings(string message)
        {
            // A null or empty warnings string counts as confirmed, so no dialog appears.
            if (string.IsNullOrEmpty(message))
                return true;

            var warnConfirmation = InformationBoxResult.None;
            while (warnConfirmation != InformationBoxResult.User1 && warnConfirmation != InformationBoxResult.User2)
            {
                // The title count is the number of newlines minus one; for example, "a\nb\nc\n"
                // has three newlines, so it gives 2.
                warnConfirmation = InformationBox.Show(
                    message, string.Format(Res.CustomRestConfig.BaseOpenApiImportWizardForm_WarningsTitle, message.Count(x => x == '\n') - 1),
                    string.Empty, string.Empty, InformationBoxInitialization.FromParametersOnly, InformationBoxButtons.YesNo, InformationBoxIcon.Warning,
                    null, InformationBoxDefaultButton.Button1, null, InformationBoxButtonsLayout.GroupRight, InformationBoxAutoSizeMode.MinimumWidth,
                    InformationBoxPosition.CenterOnParent, false, HelpNavigator.TableOfContents, InformationBoxCheckBox.None, InformationBoxStyle.Standard,
                    null, null, InformationBoxTitleIconStyle.None, null, null, null, null, InformationBoxBehavior.Modal, null,
                    InformationBoxOpacity.NoFade, null, InformationBoxOrder.Default, InformationBoxSound.Default, 60000);

                // Any result other than Yes returns false and leaves the wizard on the current
                // step.
                if (warnConfirmation == InformationBoxResult.Yes)
                    return true; // Ignore warnings and proceed
                else
                    return false; // Stop procedure so that user can adjust warnings
            }

            return false;
        }

        private void ConfigureWizardButtons(IWizardStep step)
        {
            buttonHelp.Visible = !step.HideHelpButton;
            buttonBack.Visible = !step.HideBackButton;

            buttonNext.Visible = !step.HideNextButton;
            // A step with no NextStep is the last one, so its button reads Finish, and pressing it
            // closes the form with OK.
            buttonNext.Text = step.NextStep == null ? Res.CommonUI.Finish : Res.CommonUI.App_ButtonNext;
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only when the form is being disposed explicitly and the
            // container exists; base cleanup always runs afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab control takes the top 529 pixels of the 784 by 561 client area and is anchored
        /// on all sides, so it grows with the form. The buttons sit in the strip below it, and
        /// switching tabs is wired to ActivateCurrentTab.
        /// </summary>
        private void InitializeComponent()
        {
            buttonHelp = new Button();
            buttonBack = new Button();
            buttonNext = new Button();
            buttonCancel = new Button();
            wizardTabControl = new WizardTabControl();
            SuspendLayout();
            //
            // buttonHelp
            //
            buttonHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonHelp.Location = new Point(12, 532);
            buttonHelp.Name = "buttonHelp";
            buttonHelp.Size = new Size(75, 23);
            buttonHelp.TabIndex = 0;
            buttonHelp.Text = "Help";
            buttonHelp.UseVisualStyleBackColor = true;
            buttonHelp.Click += new EventHandler(buttonHelp_Click);
            //
            // buttonBack
            //
            buttonBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonBack.Location = new Point(538, 532);
            buttonBack.Name = "buttonBack";
            buttonBack.Size = new Size(75, 23);
            buttonBack.TabIndex = 1;
            buttonBack.Text = "< Back";
            buttonBack.UseVisualStyleBackColor = true;
            buttonBack.Click += new EventHandler(buttonBack_Click);
            //
            // buttonNext
            //
            buttonNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonNext.Location = new Point(619, 532);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(75, 23);
            buttonNext.TabIndex = 2;
            buttonNext.Text = Res.CommonUI.App_ButtonNext;
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += new EventHandler(buttonNext_Click);
            //
            // buttonCancel
            //
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.Location = new Point(700, 532);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            //
            // wizardTabControl
            //
            wizardTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            wizardTabControl.Location = new Point(0, 0);
            wizardTabControl.Margin = new Padding(0);
            wizardTabControl.Name = "wizardTabControl";
            wizardTabControl.SelectedIndex = 0;
            wizardTabControl.Size = new Size(784, 529);
            wizardTabControl.TabIndex = 4;
            wizardTabControl.TabStop = false;
            wizardTabControl.SelectedIndexChanged += new EventHandler(wizardTabControl_SelectedIndexChanged);
            //
            // BaseWizardForm
            //
            ClientSize = new Size(784, 561);
            Controls.Add(wizardTabControl);
            Controls.Add(buttonCancel);
            Controls.Add(buttonNext);
            Controls.Add(buttonBack);
            Controls.Add(buttonHelp);
            MinimizeBox = false;
            Name = "BaseWizardForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "BaseWizardForm";
            FormClosing += new FormClosingEventHandler(BaseWizardForm_FormClosing);
            ResumeLayout(false);
        }
    }
}

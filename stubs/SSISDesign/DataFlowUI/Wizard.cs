// Stand-in for the SSIS designer: the wizard frame of the data-flow editors and its pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>A step of a wizard; it may refuse to be left.</summary>
    public class WizardPage : UserControl
    {
        /// <summary>The step's title, shown above it.</summary>
        public string Title { get; set; }

        /// <summary>Runs when the step is shown.</summary>
        public virtual void OnShowPage()
        {
        }

        /// <summary>Runs when the user leaves the step forward; false keeps the step.</summary>
        public virtual bool OnLeavePage() => true;
    }

    /// <summary>The first step: a welcome text.</summary>
    public class WizardWelcomePage : WizardPage
    {
        readonly Label text = new Label { Name = "m_welcomeText", Dock = DockStyle.Fill };

        public WizardWelcomePage()
        {
            Controls.Add(text);
        }

        public string WelcomeText
        {
            get => text.Text;
            set => text.Text = value;
        }
    }

    /// <summary>The last step: what the wizard will do.</summary>
    public class WizardWelcomeFinishPage : WizardWelcomePage
    {
    }

    /// <summary>Shows its pages one at a time with Back, Next, Finish and Cancel.</summary>
    public class Wizard : DtsForm
    {
        readonly List<WizardPage> pages = new List<WizardPage>();
        readonly Panel content = new Panel { Name = "m_pagePanel", Dock = DockStyle.Fill };
        readonly Label title = new Label { Name = "m_titleLabel", Dock = DockStyle.Top, Height = 32, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold) };
        readonly Button back = new Button { Name = "m_backButton", Text = "< Back", Size = new Size(75, 23) };
        readonly Button next = new Button { Name = "m_nextButton", Text = "Next >", Size = new Size(75, 23) };
        readonly Button finish = new Button { Name = "m_finishButton", Text = "Finish", Size = new Size(75, 23) };
        int current = -1;

        public Wizard()
        {
            ClientSize = new Size(560, 420);
            Button cancel = new Button { Name = "m_cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(75, 23) };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, finish, next, back });
            back.Click += (s, e) => ShowPage(current - 1);
            next.Click += (s, e) =>
            {
                if (pages[current].OnLeavePage())
                    ShowPage(current + 1);
            };
            finish.Click += (s, e) =>
            {
                if (pages[current].OnLeavePage())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };
            CancelButton = cancel;
            Controls.Add(content);
            Controls.Add(title);
            Controls.Add(buttons);
        }

        public IList<WizardPage> Pages => pages;

        public WizardPage CurrentPage => current >= 0 ? pages[current] : null;

        public void AddPage(WizardPage page)
        {
            pages.Add(page);
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            content.Controls.Add(page);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (pages.Count > 0)
                ShowPage(0);
        }

        void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count)
                return;
            if (current >= 0)
                pages[current].Visible = false;
            current = index;
            WizardPage page = pages[index];
            title.Text = page.Title;
            page.Visible = true;
            page.OnShowPage();
            back.Enabled = index > 0;
            next.Enabled = index < pages.Count - 1;
            finish.Enabled = index == pages.Count - 1;
        }
    }
}

/*
 * Shows a conflict dialog that lists configuration templates and variables that already exist, and
 * records which merge choice the user made. BindItems fills the list, which cannot be selected.
 * All three buttons share one click handler, which sets Action from the clicked button's name and
 * closes the form, so the caller reads Action afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
  public class ExistingConfigElementsForm : Form
  {
        /// <summary>
        /// None is the starting value, so closing the window by its title bar also leaves Action as
        /// None.
        /// </summary>
        private ConfigMergeAction m_action = ConfigMergeAction.None;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonReplaceExisting;
        private System.Windows.Forms.Button buttonSkipExisting;
        private ListBox listBoxElements;
        private Label labelMessage;

        public ExistingConfigElementsForm()
        {
            InitializeComponent();
        }

        public ConfigMergeAction Action
        {
            get => m_action;
            set => m_action = value;
        }

        public void BindItems(IEnumerable<string> templates, IEnumerable<string> resources)
        {
            // Templates come first. For example, templates ["A"] and resources ["x"] give
            // "Template: [A]" and then "Variable: [x]".
            var items = templates
                .Select(o => $"Template: [{o}]")
                .Concat(resources.Select(o => $"Variable: [{o}]"))
                .ToList();

            listBoxElements.DataSource = items;
        }

        private void OnButtonClick(object sender, System.EventArgs e)
        {
            string name = ((Button)sender).Name;
            // Buttons are compared by Name. Any button other than the two merge buttons, here the
            // one labelled Stop, maps to None.
            if (name == buttonSkipExisting.Name)
                Action = ConfigMergeAction.AddNewSkipExisting;
            else if (name == buttonReplaceExisting.Name)
                Action = ConfigMergeAction.AddNewReplaceExisting;
            else
                Action = ConfigMergeAction.None;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            buttonOK = new Button();
            buttonReplaceExisting = new Button();
            buttonSkipExisting = new Button();
            listBoxElements = new ListBox();
            labelMessage = new Label();
            SuspendLayout();
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new Point(397, 226);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 2;
            buttonOK.Text = "Stop";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += OnButtonClick;
            // 
            // buttonReplaceExisting
            // 
            buttonReplaceExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonReplaceExisting.Location = new Point(316, 226);
            buttonReplaceExisting.Name = "buttonReplaceExisting";
            buttonReplaceExisting.Size = new Size(75, 23);
            buttonReplaceExisting.TabIndex = 1;
            buttonReplaceExisting.Text = "Replace existing";
            buttonReplaceExisting.UseVisualStyleBackColor = true;
            buttonReplaceExisting.Click += OnButtonClick;
            // 
            // buttonSkipExisting
            // 
            buttonSkipExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSkipExisting.Location = new Point(235, 226);
            buttonSkipExisting.Name = "buttonSkipExisting";
            buttonSkipExisting.Size = new Size(75, 23);
            buttonSkipExisting.TabIndex = 0;
            buttonSkipExisting.Text = "Skip existing";
            buttonSkipExisting.UseVisualStyleBackColor = true;
            buttonSkipExisting.Click += OnButtonClick;
            // 
            // listBoxElements
            // 
            listBoxElements.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listBoxElements.FormattingEnabled = true;
            listBoxElements.Location = new Point(12, 38);
            listBoxElements.Name = "listBoxElements";
            listBoxElements.SelectionMode = SelectionMode.None;
            listBoxElements.Size = new Size(460, 173);
            listBoxElements.TabIndex = 3;
            listBoxElements.TabStop = false;
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Location = new Point(13, 13);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(408, 13);
            labelMessage.TabIndex = 4;
            labelMessage.Text = "Following parameters already exist in SSIS package configurarion table.";
            // 
            // Form2
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            ClientSize = new Size(484, 261);
            Controls.Add(labelMessage);
            Controls.Add(listBoxElements);
            Controls.Add(buttonSkipExisting);
            Controls.Add(buttonReplaceExisting);
            Controls.Add(buttonOK);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form2";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Parameters Conflict";
            ResumeLayout(false);
            PerformLayout();

        }
    }
}

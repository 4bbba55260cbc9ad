/*
 * Shows one row for each content type in `State.Adapter.ContentTypes`, with a descriptive label in
 * the first column and an on/off toggle in the second. `LoadStep` rebuilds the rows from the
 * dictionary each time the step is loaded. `DoWork` walks the same rows and writes each toggle's
 * state back under the key stored in the label's `Tag`. Editing any toggle calls
 * `StepDataChanged`. `InitStep` only sets the title and the following step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelreRio.Rest.Importer.Interface;
using Microsoft.NetEnterpriseServers;

using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This class can be used to create OpenAPI wizard step that deals with dis/enabling some content types, i.e. xml and json.
    /// </summary>
    internal sealed class OpenApiInitialFilteringWizardStep : OpenApiWizardStepWrapper
    {
        #region Methods

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OpenApiInitialFilteringWizardStep()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initial step client.
        /// </summary>
        public override void InitStep()
        {
            StepTitle = "Initial Format Filtering";

            // A new endpoints step is created each time this runs, so it starts without state of
            // its own.
            NextStep = new OpenApiEndpointsWizardStep();
        }

        /// <summary>
        /// Page load logic.
        /// </summary>
        public override void LoadStep()
        {
            FillContent(State.Adapter.ContentTypes);
        }

        /// <summary>
        /// Run work when next/finish button is clicked
        /// </summary>
        /// <returns></returns>
        public override bool DoWork()
        {
            // `FillContent` leaves `RowCount` one above the number of content types. With two
            // types, rows 0 and 1 hold toggles, `RowCount` is 3, and the loop visits i = 0 and 1
            // only.
            for (int i = 0; i < uxContent.RowCount - 1; ++i)
            {
                Control enabledControl = uxContent.GetControlFromPosition(1, i);
                // The label in column 0 carries the dictionary key in its `Tag`. The visible text
                // is only a description.
                string controlKey = (string)uxContent.GetControlFromPosition(0, i).Tag;

                // Rows without a toggle or without a key are skipped rather than written as false.
                if (enabledControl is ToggleSwitch toggleSwitch && !string.IsNullOrEmpty(controlKey))
                {
                    // The toggle shows the stored value directly, so it is written back as is.
                    // A stored true appears as a checked toggle.
                    State.Adapter.ContentTypes[controlKey] = toggleSwitch.Checked;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills the content table with one toggle row per content type.
        /// </summary>
        /// <param name="contentToImport"></param>
        private void FillContent(Dictionary<string, bool> contentToImport)
        {
            uxContent.SuspendLayout();

            // Clearing both the controls and the row styles keeps repeated loads from stacking
            // duplicate rows.
            uxContent.Controls.Clear();
            uxContent.RowStyles.Clear();
            uxContent.RowCount = 1;

            foreach (var item in contentToImport)
            {
                var newCheckMsg = string.Format("Enable {0} as a format to import content", item.Key);

                var newRow = AddRow();

                // Column 0 gets the label and column 1 the toggle. `DoWork` reads the rows back in
                // the same layout.
                uxContent.Controls.Add(CreateLabel(newCheckMsg, item.Key, ContentAlignment.MiddleLeft), 0, newRow);
                // The stored flag is shown as is, matching the write in DoWork.
                uxContent.Controls.Add(CreateToggle(item.Value, AdaptiveControl_Changed), 1, newRow);
            }

            // The extra row and the decrement that follows leave `RowCount` at n+1, with n+1
            // absolute row styles for n content types. For n = 0 the table ends with one empty
            // row.
            AddRow();
            uxContent.RowCount--;
            uxContent.ResumeLayout(true);
        }

        private int AddRow()
        {
            // This returns the index of the row just added. For example, when `RowCount` is 1 it
            // returns 0 and leaves `RowCount` at 2.
            var newRow = uxContent.RowCount++ - 1;
            uxContent.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));

            return newRow;
        }

        private Label CreateLabel(string text, string tag, ContentAlignment rowContentAlignment)
        {
            return new Label
            {
                Text = text,
                Tag = tag,
                Dock = DockStyle.Fill,
                TextAlign = rowContentAlignment,
                AutoSize = true
            };
        }

        private TextBox CreateTextBox(string text)
        {
            var newTextBox = new TextBox
            {
                Text = text,
                Dock = DockStyle.Fill
            };

            newTextBox.TextChanged += AdaptiveControl_Changed;

            return newTextBox;
        }

        private ComboBox CreateComboBox(IEnumerable<string> choices)
        {
            var newComboBox = new ComboBox
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                DataSource = choices
            };

            newComboBox.SelectedIndexChanged += AdaptiveControl_Changed;

            return newComboBox;
        }

        /// <summary>
        /// The handler is attached after `Checked` is set, so building the rows does not itself
        /// report a data change.
        /// </summary>
        private ToggleSwitch CreateToggle(bool isChecked, EventHandler toggleHandler)
        {
            var newToggle = new ToggleSwitch
            {
                Width = 50,
                Checked = isChecked
            };

            newToggle.CheckedChanged += toggleHandler;

            return newToggle;
        }

        /// <summary>
        /// Every toggle is wired to this handler, so any edit marks the step's data as changed.
        /// </summary>
        private void AdaptiveControl_Changed(object sender, EventArgs e)
        {
            StepDataChanged();
        }
        #endregion

        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxContent = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // uxContent
            // 
            this.uxContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxContent.AutoScroll = true;
            this.uxContent.ColumnCount = 2;
            this.uxContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.uxContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.uxContent.Location = new System.Drawing.Point(41, 63);
            this.uxContent.Name = "uxContent";
            this.uxContent.RowCount = 1;
            this.uxContent.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.uxContent.Size = new System.Drawing.Size(746, 527);
            this.uxContent.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = null;
            this.pictureBox1.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.info_20x20;
            this.pictureBox1.Location = new System.Drawing.Point(10, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 25);
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.label3.Location = new System.Drawing.Point(38, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(699, 40);
            this.label3.TabIndex = 15;
            this.label3.Text = "Select the formats you would like to include in import process";
            // 
            // OpenApiInitialFilteringWizardStep
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.uxContent);
            this.Name = "OpenApiInitialFilteringWizardStep";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private IContainer components;
        /// <summary>
        /// This table is rebuilt by `FillContent` and read back row by row in `DoWork`.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel uxContent;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
    }
}

/*
 * A modal dialog in which the user picks source, destination or transformation as the script
 * component type. The radio buttons are read in FormClosing, so ComponentType is set however the
 * form closes, whether by OK or by the window's close box. Each time the dialog is shown, the
 * selection resets to Transformation.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS.Common
{
	public class SelectScriptComponentTypeDlg : Form
	{
        public enum ScriptComponentType
        {
            Source = 1,
            Destination = 2,
            Transformation = 3
        }

        /// <summary>
        /// This value is meaningful only after the dialog closes. Before that it holds 0, which is
        /// not one of the enum members.
        /// </summary>
        public ScriptComponentType ComponentType;

		private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private RadioButton sourceRadioButton;
        private Label sourceDescriptionLabel;
        private RadioButton transformationRadioButton;
        private RadioButton destinationRadioButton;
        private Label destinationDescriptionLabel;
        private Button okButton;
        private Label transformationDescriptionLabel;

		public SelectScriptComponentTypeDlg()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.transformationDescriptionLabel = new System.Windows.Forms.Label();
            this.destinationDescriptionLabel = new System.Windows.Forms.Label();
            this.sourceDescriptionLabel = new System.Windows.Forms.Label();
            this.transformationRadioButton = new System.Windows.Forms.RadioButton();
            this.destinationRadioButton = new System.Windows.Forms.RadioButton();
            this.sourceRadioButton = new System.Windows.Forms.RadioButton();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.transformationDescriptionLabel);
            this.groupBox1.Controls.Add(this.destinationDescriptionLabel);
            this.groupBox1.Controls.Add(this.sourceDescriptionLabel);
            this.groupBox1.Controls.Add(this.transformationRadioButton);
            this.groupBox1.Controls.Add(this.destinationRadioButton);
            this.groupBox1.Controls.Add(this.sourceRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(8, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(443, 317);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Script Component Type";
            // 
            // transformationDescriptionLabel
            // 
            this.transformationDescriptionLabel.AutoSize = true;
            this.transformationDescriptionLabel.Location = new System.Drawing.Point(25, 244);
            this.transformationDescriptionLabel.MaximumSize = new System.Drawing.Size(428, 0);
            this.transformationDescriptionLabel.Name = "transformationDescriptionLabel";
            this.transformationDescriptionLabel.Size = new System.Drawing.Size(406, 34);
            this.transformationDescriptionLabel.TabIndex = 6;
            this.transformationDescriptionLabel.Text = "Use the script component as a transformation. Transformations allows you to modif" +
    "y data (synchronously or asynchronously) as it passes through the data flow pipe" +
    "line. You can also use transformations to route data accordingly its values.";
            // 
            // destinationDescriptionLabel
            // 
            this.destinationDescriptionLabel.AutoSize = true;
            this.destinationDescriptionLabel.Location = new System.Drawing.Point(25, 157);
            this.destinationDescriptionLabel.MaximumSize = new System.Drawing.Size(428, 0);
            this.destinationDescriptionLabel.Name = "destinationDescriptionLabel";
            this.destinationDescriptionLabel.Size = new System.Drawing.Size(408, 34);
            this.destinationDescriptionLabel.TabIndex = 5;
            this.destinationDescriptionLabel.Text = "Use the script component as a destination (SSIS plus component). Destinations all" +
    "ows you to process and store data to a user defined-destination. For example, a" +
    " NoSQL database, a cloud storage provider, etc.";
            // 
            // sourceDescriptionLabel
            // 
            this.sourceDescriptionLabel.AutoSize = true;
            this.sourceDescriptionLabel.Location = new System.Drawing.Point(25, 68);
            this.sourceDescriptionLabel.MaximumSize = new System.Drawing.Size(428, 0);
            this.sourceDescriptionLabel.Name = "sourceDescriptionLabel";
            this.sourceDescriptionLabel.Size = new System.Drawing.Size(398, 34);
            this.sourceDescriptionLabel.TabIndex = 3;
            this.sourceDescriptionLabel.Text = "Use the script component as a source (SSIS plus component). Sources allow you to " +
    "read from a user defined source and fetch this data to the rest of the SSIS data" +
    " flow.";
            // 
            // transformationRadioButton
            // 
            this.transformationRadioButton.AutoSize = true;
            this.transformationRadioButton.Checked = true;
            this.transformationRadioButton.Location = new System.Drawing.Point(7, 220);
            this.transformationRadioButton.Name = "transformationRadioButton";
            this.transformationRadioButton.Size = new System.Drawing.Size(125, 21);
            this.transformationRadioButton.TabIndex = 2;
            this.transformationRadioButton.TabStop = true;
            this.transformationRadioButton.Text = "Transformation";
            this.transformationRadioButton.UseVisualStyleBackColor = true;
            // 
            // destinationRadioButton
            // 
            this.destinationRadioButton.AutoSize = true;
            this.destinationRadioButton.Location = new System.Drawing.Point(7, 133);
            this.destinationRadioButton.Name = "destinationRadioButton";
            this.destinationRadioButton.Size = new System.Drawing.Size(100, 21);
            this.destinationRadioButton.TabIndex = 1;
            this.destinationRadioButton.Text = "Destination";
            this.destinationRadioButton.UseVisualStyleBackColor = true;
            // 
            // sourceRadioButton
            // 
            this.sourceRadioButton.AutoSize = true;
            this.sourceRadioButton.Location = new System.Drawing.Point(7, 43);
            this.sourceRadioButton.Name = "sourceRadioButton";
            this.sourceRadioButton.Size = new System.Drawing.Size(74, 21);
            this.sourceRadioButton.TabIndex = 0;
            this.sourceRadioButton.TabStop = true;
            this.sourceRadioButton.Text = "Source";
            this.sourceRadioButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(377, 336);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 30);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // SelectScriptComponentTypeDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(461, 373);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(479, 420);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(479, 420);
            this.Name = "SelectScriptComponentTypeDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Script Component Type";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Object_Selection_FormClosing);
            this.Shown += new System.EventHandler(this.Object_Selection_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}

        private void Object_Selection_Shown(object sender, EventArgs e)
        {
            transformationRadioButton.Checked = true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The final else makes Transformation the result whenever neither Source nor Destination
        /// is checked.
        /// </summary>
        private void Object_Selection_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (sourceRadioButton.Checked)
                ComponentType = ScriptComponentType.Source;
            else if (destinationRadioButton.Checked)
                ComponentType = ScriptComponentType.Destination;
            else
                ComponentType = ScriptComponentType.Transformation;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
	}
}

namespace WelreRio.SqlServer.SSIS
{
    partial class JavaScriptSetupParametersView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterValuePropertyGrid = new BasePropertyGrid();
            this.noPropertiesLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // parameterValuePropertyGrid
            // 
            this.parameterValuePropertyGrid.CommandsVisibleIfAvailable = false;
            this.parameterValuePropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterValuePropertyGrid.LocalizableSelectedObject = null;
            this.parameterValuePropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.parameterValuePropertyGrid.Name = "parameterValuePropertyGrid";
            this.parameterValuePropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.parameterValuePropertyGrid.Size = new System.Drawing.Size(357, 376);
            this.parameterValuePropertyGrid.TabIndex = 0;
            this.parameterValuePropertyGrid.ToolbarVisible = false;
            this.parameterValuePropertyGrid.OnCopy += ParameterValuePropertyGrid_OnCopy;
            this.parameterValuePropertyGrid.OnPaste += ParameterValuePropertyGrid_OnPaste;
            this.parameterValuePropertyGrid.ExtendOnPaste += ParameterValuePropertyGrid_ExtendOnPaste;
            // 
            // noPropertiesLabel
            // 
            this.noPropertiesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.noPropertiesLabel.Location = new System.Drawing.Point(0, 0);
            this.noPropertiesLabel.Name = "noPropertiesLabel";
            this.noPropertiesLabel.Size = new System.Drawing.Size(357, 376);
            this.noPropertiesLabel.TabIndex = 1;
            this.noPropertiesLabel.Text = "labelNoParmeters";
            this.noPropertiesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // JavaScriptSetupParametersView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.noPropertiesLabel);
            this.Controls.Add(this.parameterValuePropertyGrid);
            this.Font = new System.Drawing.Font("Calibri", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "JavaScriptSetupParametersView";
            this.Size = new System.Drawing.Size(357, 376);
            this.ResumeLayout(false);

        }

        #endregion

        private BasePropertyGrid parameterValuePropertyGrid;
        private System.Windows.Forms.Label noPropertiesLabel;
    }
}

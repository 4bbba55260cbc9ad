namespace WelreRio.SqlServer.SSIS;

using System.Drawing;
using System.Windows.Forms;

partial class ScriptModulePage {
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing) {
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Component Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent() {
		this.ModuleNameLabel = new System.Windows.Forms.Label();
		this.ModuleNameTextbox = new System.Windows.Forms.TextBox();
		this.ScriptLabel = new System.Windows.Forms.Label();
		this.ModuleScriptEditbox = new EditBox();
		this.SuspendLayout();
		// 
		// ModuleNameLabel
		// 
		this.ModuleNameLabel.AutoSize = true;
		this.ModuleNameLabel.Location = new System.Drawing.Point(6, 9);
		this.ModuleNameLabel.Name = "ModuleNameLabel";
		this.ModuleNameLabel.Size = new System.Drawing.Size(85, 13);
		this.ModuleNameLabel.TabIndex = 30;
		this.ModuleNameLabel.Text = "Module name:";
		// 
		// ModuleNameTextbox
		// 
		this.ModuleNameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.ModuleNameTextbox.Location = new System.Drawing.Point(109, 6);
		this.ModuleNameTextbox.Name = "ModuleNameTextbox";
		this.ModuleNameTextbox.Size = new System.Drawing.Size(488, 20);
		this.ModuleNameTextbox.TabIndex = 0;
		// 
		// ScriptLabel
		// 
		this.ScriptLabel.AutoSize = true;
		this.ScriptLabel.Location = new System.Drawing.Point(6, 45);
		this.ScriptLabel.Name = "ScriptLabel";
		this.ScriptLabel.Size = new System.Drawing.Size(35, 13);
		this.ScriptLabel.TabIndex = 25;
		this.ScriptLabel.Text = "Script:";
		// 
		// ModuleScriptEditbox
		// 
		this.ModuleScriptEditbox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.ModuleScriptEditbox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.ModuleScriptEditbox.Format = "csharp";
		this.ModuleScriptEditbox.Location = new System.Drawing.Point(109, 43);
		this.ModuleScriptEditbox.MinimumSize = new System.Drawing.Size(300, 150);
		this.ModuleScriptEditbox.Name = "ModuleScriptEditbox";
		this.ModuleScriptEditbox.ShowFormat = false;
		this.ModuleScriptEditbox.Size = new System.Drawing.Size(488, 231);
		this.ModuleScriptEditbox.TabIndex = 31;
		// 
		// ScriptModulePage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.ModuleScriptEditbox);
		this.Controls.Add(this.ModuleNameLabel);
		this.Controls.Add(this.ModuleNameTextbox);
		this.Controls.Add(this.ScriptLabel);
		this.Name = "ScriptModulePage";
		this.Size = new System.Drawing.Size(600, 288);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

    private Label ModuleNameLabel;
	private TextBox ModuleNameTextbox;
	private Label ScriptLabel;
	private EditBox ModuleScriptEditbox;
	#endregion
}

namespace WelreRio.SqlServer.SSIS;

using WelreRio.Rest.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

partial class ScriptModulesListPage {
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
		this.button4 = new System.Windows.Forms.Button();
		this.StandardLibrariesPanel = new System.Windows.Forms.Panel();
		this.transformElementList1 = new ItemsListEditor();
		this.StandardLibrariesPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// button4
		// 
		this.button4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.button4.Location = new System.Drawing.Point(215, 275);
		this.button4.Name = "button4";
		this.button4.Size = new System.Drawing.Size(103, 23);
		this.button4.TabIndex = 1;
		this.button4.Text = "New Module...";
		this.button4.UseVisualStyleBackColor = true;
		this.button4.Click += (_, __) => Mediator.NewScriptModule(this._modules);
		// 
		// StandardLibrariesPanel
		// 
		this.StandardLibrariesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
		this.StandardLibrariesPanel.Controls.Add(this.transformElementList1);
		this.StandardLibrariesPanel.Location = new System.Drawing.Point(6, 4);
		this.StandardLibrariesPanel.Name = "StandardLibrariesPanel";
		this.StandardLibrariesPanel.Size = new System.Drawing.Size(312, 265);
		this.StandardLibrariesPanel.TabIndex = 3;
		// 
		// transformElementList1
		// 
		this.transformElementList1.Dock = System.Windows.Forms.DockStyle.Fill;
		this.transformElementList1.ItemColumnHeaderText = "JavaScript Modules:";
		this.transformElementList1.Location = new System.Drawing.Point(0, 0);
		this.transformElementList1.Name = "transformElementList1";
		this.transformElementList1.Size = new System.Drawing.Size(312, 265);
		this.transformElementList1.TabIndex = 0;
		this.transformElementList1.ItemClicked += this.ModuleClicked;
		this.transformElementList1.ItemDeleted += a => this._modules.Remove((Module)a);
		// 
		// ScriptModulesListPage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.StandardLibrariesPanel);
		this.Controls.Add(this.button4);
		this.Name = "ScriptModulesListPage";
		this.Size = new System.Drawing.Size(324, 302);
		this.StandardLibrariesPanel.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	private Button button4;
	private Panel StandardLibrariesPanel;
	private ItemsListEditor transformElementList1;
	#endregion
}

public partial class ScriptModulesListPage : BaseRestConfigurationPage {

	private ConnectionManager pConfiguration;
	private System.Collections.Generic.List<Module> _modules;

	public ScriptModulesListPage() {
		InitializeComponent();
	}

	public override object DataObject {
		get => pConfiguration;
		set {
			pConfiguration = (ConnectionManager)value;
			_modules = [.. pConfiguration.Script ?? []];
		}
	}

	public override void DisplayData() {
		foreach (var m in _modules.Where(a => CompactTextValue(a.Value) == null).ToArray())
			_modules.Remove(m);

	    transformElementList1.SetItems(_modules, a => a.Name);
    }

	public override void ApplyEdits() {
		pConfiguration.Script = _modules.Count == 0 ? null : _modules.ToArray();
	}

    private void ModuleClicked(object pConfiguration) {
        Mediator.EditScriptModule((Module)pConfiguration);
    }

	public override Control GetDefaultControlToFocusOn() {
		return transformElementList1;
	}
}

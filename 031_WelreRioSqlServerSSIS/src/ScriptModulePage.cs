/*
 * Edits one Module: DataObject takes the Module, DisplayData copies its Name and Value into the
 * text box and script editor, ApplyEdits writes them back, and ValidateContent hands the Module to
 * Mediator.ValidateModule.
 */
namespace WelreRio.SqlServer.SSIS;

using WelreRio.Rest.Configuration;
using System.Windows.Forms;

public partial class ScriptModulePage : BaseRestConfigurationPage {
	private Module Configuration;

	public ScriptModulePage() {
		InitializeComponent();
	}

	public override object DataObject {
		get => Configuration;
		// Throws InvalidCastException for anything other than a Module.
		set => Configuration = (Module)value;
	}

	public override void DisplayData() {
		ModuleNameTextbox.Text = Configuration.Name;
		ModuleScriptEditbox.Text = Configuration.Value;
	}

	public override void ApplyEdits() {
		Configuration.Name = ModuleNameTextbox.Text;
		Configuration.Value = ModuleScriptEditbox.Text;
	}

	public override void ValidateContent(ValidationContext context) {
		Mediator.ValidateModule(Configuration);
	}

	public override Control GetDefaultControlToFocusOn() {
		return ModuleNameTextbox;
	}
}

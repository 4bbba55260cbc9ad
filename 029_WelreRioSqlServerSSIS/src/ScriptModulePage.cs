  /*
   * Configuration page that shows a module's Name and Value in a text box and an edit box and
   * copies them back on ApplyEdits. Validation is handed to Mediator.ValidateModule. DataObject
   * must hold a Module before DisplayData or ApplyEdits run.
   */
  namespace WelreRio.SqlServer.SSIS
{
	#region Using Directives

	using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
	using System.Reflection;

	#endregion
	/// <summary>
	/// Configuration page for editing a script module
	/// </summary>
	public class ScriptModulePage : BaseRestConfigurationPage
	{
		private WelreRio.Rest.Configuration.Module _module;

		private IContainer components;
		private Label _labelScript;
		private TextBox _textBoxName;
		private Label _labelName;
		private EditBox _editBoxScript;

		/// <summary>
		/// Constructor
		/// </summary>
		public ScriptModulePage()
		{
			//
			// Required to designer support
			//
			InitializeComponent();
		}

        public override object DataObject
        {
			get
			{
				return _module;
			}

			set
			{
				// A value that is not a Module throws InvalidCastException here; null is accepted.
				_module = (WelreRio.Rest.Configuration.Module) value;
			}
        }

        public override void DisplayData()
        {
			_textBoxName.Text = _module.Name;
			_editBoxScript.Text = _module.Value;
		}

        public override void ApplyEdits()
        {
			_module.Name = _textBoxName.Text;
			_module.Value = _editBoxScript.Text;
		}

        public override void ValidateContent(ValidationContext context)
        {
			// The validation context is not used; only the module is passed on.
			Mediator.ValidateModule( _module );
        }

        public override Control GetDefaultControlToFocusOn()
        {
			return _textBoxName;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._labelScript = new Label();
			this._textBoxName = new TextBox();
			this._labelName = new Label();
			this._editBoxScript = new EditBox();
			this.SuspendLayout();
			// 
			// _labelScript
			// 
			this._labelScript.AutoSize = true;
			this._labelScript.Location = new Point(6, 45);
			this._labelScript.Name = "";
			this._labelScript.Size = new Size(85, 13);
			this._labelScript.TabIndex = 30;
			this._labelScript.Text = "";
			// 
			// _textBoxName
			// 
			this._textBoxName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._textBoxName.Location = new Point(109, 6);
			this._textBoxName.Name = "";
			this._textBoxName.Size = new Size(488, 20);
			this._textBoxName.TabIndex = 0;
			// 
			// _labelName
			// 
			this._labelName.AutoSize = true;
			this._labelName.Location = new Point(6, 9);
			this._labelName.Name = "";
			this._labelName.Size = new Size(35, 13);
			this._labelName.TabIndex = 25;
			this._labelName.Text = "";
			// 
			// _editBoxScript
			// 
			this._editBoxScript.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._editBoxScript.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this._editBoxScript.Format = "";
			this._editBoxScript.Location = new Point(109, 43);
			this._editBoxScript.MinimumSize = new Size(300, 150);
			this._editBoxScript.Name = "";
			this._editBoxScript.ShowFormat = false;
			this._editBoxScript.Size = new Size(488, 231);
			this._editBoxScript.TabIndex = 31;
			// 
			// ScriptModulePage
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._editBoxScript);
			this.Controls.Add(this._labelScript);
			this.Controls.Add(this._textBoxName);
			this.Controls.Add(this._labelName);
			this.Name = "";
			this.Size = new Size(600, 288);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}

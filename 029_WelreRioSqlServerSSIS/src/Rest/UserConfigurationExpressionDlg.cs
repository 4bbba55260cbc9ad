/*
 * Builds a name=value expression for a connection manager's authentication parameters and can copy
 * the checked ones into the parent package. Callers set ConnectionManager, AuthParameters and
 * optionally Expression before showing the form. OnLoad fills the checked list and either shows
 * the stored Expression read-only or generates a new one in edit mode. Check and radio changes
 * regenerate the text, and OK stores the editor text back in Expression and may write package
 * parameters or variables.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;

using Microsoft.SqlServer.Dts.Runtime;

using WelreRio.SqlServer.SSIS;

namespace Rest
{
	public class UserConfigurationExpressionDlg : Form
	{
		public ConnectionManager ConnectionManager;
		public List<AuthenticationParameter> AuthParameters;
		public string Expression;
		/// <summary>
		/// True when the connection manager has Project scope; the package-only controls then stay
		/// hidden, and generated references use $Project unless Package is selected.
		/// </summary>
		bool designMode;

		#region Do not modify this code
		private System.ComponentModel.IContainer components;
		private CheckedListBox checkedListBox1;
		private EditBox editBox1;
		private Label label1;
		private RadioButton radioPackage;
		private RadioButton radioProject;
		private Button butOK;
		private Button butCancel;
		private Label label2;
		private CheckBox checkProject;
		private Button buttonAdvanced;
		/// <summary>
		/// Starts true so check and radio events raised while the form is built and the list is
		/// filled are ignored; OnLoad clears it after adding the items.
		/// </summary>
		private bool loaded = true;
		#endregion

		public UserConfigurationExpressionDlg()
		{
#region Do not modify this code
			InitializeComponent();
#endregion

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			designMode = this.ConnectionManager.Scope == DTSConnectionManagerScope.Project;
			if(designMode)
			{
				this.Text += " (package level body)";
                checkProject.Checked = false;
            }

			string body = Expression;

			// Items are added in AuthParameters order, all checked; CheckedListBox1_ItemCheck
			// relies on this order when it indexes AuthParameters with the item index.
			foreach(var ap in AuthParameters)
				checkedListBox1.Items.Add(ap, true);

			loaded = false;

			// With no stored expression, the form opens straight into edit mode with generated
			// text and hides the Expression button. Focus changes are queued with BeginInvoke so
			// they run after loading finishes.
			if(string.IsNullOrEmpty(body))
			{
				ToggleAdvanced(true);
				GenerateExpression();
                buttonAdvanced.Visible = false;
                this.BeginInvoke(new Action(() => butOK.Focus()));
			}
			else
			{
				ToggleAdvanced(false);
				editBox1.Text = body;
				MoveCaretToEnd();
                this.BeginInvoke(new Action(() => buttonAdvanced.Focus()));
            }
		}

        /// <summary>
        /// Switches between a read-only preview, where only Expression and Cancel show, and edit
        /// mode; the package-level controls appear only in edit mode and only when the scope is not
        /// Project.
        /// </summary>
        void ToggleAdvanced(bool expand)
        {
            buttonAdvanced.Visible = !expand;

            var package = !designMode;
            checkProject.Visible = package && expand;

            checkedListBox1.Enabled = expand;
            editBox1.ReadOnly = !expand;
            label2.Visible = package && expand;
            radioProject.Visible = package && expand;
            radioPackage.Visible = package && expand;

            butOK.Visible = expand;
        }

		// current expression format: name=value
		private void GenerateExpression()
		{
			// Emits each parameter that is checked or has a non-empty value, with a tip line first
			// and ; plus a line break before later entries. Example for a package-scope manager
			// with Project selected: a checked User::Key gives User::Key=@[$Package::User__Key],
			// an unchecked Pwd with value x gives Pwd="x", and an unchecked item with no value is
			// left out.
			var body = new StringBuilder();

			for(var i = 0; i < checkedListBox1.Items.Count; i++)
			{
				var var = checkedListBox1.GetItemChecked(i);
				var parameter = (AuthenticationParameter) checkedListBox1.Items[i];

				if(!(var || !string.IsNullOrEmpty(parameter.Value)))
					continue; // skip unchecked parameters

				body.Append(body.Length > 0 ? $";\r\n" : $"//--Tip: Authentication parameter does not sent when value is blank--\r\n");
                body.Append(parameter.Name + "=");

				if(var)
					body.AppendFormat("@[{0}::{1}]", radioPackage.Checked ? "User" : designMode ? "$Project" : "$Package", parameter.Name.Replace("::", "__"));
				else
					body.AppendFormat("\"{0}\"", parameter.Value);

				body.AppendLine();
			}

			editBox1.Text = body.ToString().Trim();
			MoveCaretToEnd();
            butOK.Focus();
		}

		private void MoveCaretToEnd()
		{
			editBox1.Caret.MoveEnd(true);
			editBox1.Caret.Blink = false;
			editBox1.ScrollIntoView(0);
		}

		// toggle checkbox mark prevented on sensitive properties
		private void CheckedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the state changes. An attempt to uncheck a sensitive item is
			// forced back to Checked, and any other change regenerates the text later through
			// BeginInvoke, when GetItemChecked already returns the new state.
			if(loaded)
				return;

			// toggle is performed after the control message
			// block checkbox update for sensitive parameters
			if(AuthParameters[e.Index].IsSensitive &&
			   e.CurrentValue == CheckState.Checked  && e.NewValue == CheckState.Unchecked)
			{
				e.NewValue = CheckState.Checked;
				return;
			}

			// otherwise we need to refresh UI with new item nextChecked state
			this.BeginInvoke(new Action(GenerateExpression));
		}

		/// <summary>
		/// Raised both when Package gains and when it loses its check, so this one handler covers
		/// switching either radio button.
		/// </summary>
		private void RadioPackage_CheckedChanged(object sender, EventArgs e)
		{
			if(loaded)
				return;

			GenerateExpression();
		}

		private void ButtonAdvanced_Click(object sender, EventArgs e)
		{
			ToggleAdvanced(true);
			editBox1.Focus();
			MoveCaretToEnd();
        }

		private void ColorOK_Click(object sender, EventArgs e)
		{
			Expression = editBox1.Text;

			// Project selected writes package parameters and Package selected writes variables;
			// for a Project-scope manager OnLoad cleared and hid this box, so nothing is written.
			if(checkProject.Checked)
			{
				if(radioProject.Checked)
					AssignPackageParameters();
				else
					AssignPackageLevelVariables();
			}

			var text = "User connection was configured with the following body.\r\n" +
			           "Please remember to move connection manager scope back to Package once you have made 'Web Site Url' " +
					   "property dynamically configurable.";
			if(checkProject.Checked)
			{
				text += "\r\n\r\nAuthentication properties not added to selected expression object will be assigned the body during execution. Selected parameters were stored as " +
				        (radioPackage.Checked ? "package variables." : "package parameters.");
			}
			else if(designMode) 
			{
				text += "\r\n\r\nThe user/password parameters were not verified. Please use the Web Site URL > Expression advanced configuration " +
						"and deselect the items not in use to adjust the details manually or use Project Level setting to configure them.";
			}
			
			MessageBox.Show(text, "Rest Connection Manager", MessageBoxButtons.OK, MessageBoxIcon.Information);
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Each checked parameter becomes a required string parameter with :: replaced by __,
		/// matching the references GenerateExpression writes; an existing parameter of that name is
		/// reused and overwritten.
		/// </summary>
		private void AssignPackageParameters()
		{
			var package = GetPackage();

			foreach(var ap in CheckedParameters())
			{
				var name = ap.Name.Replace("::", "__");

				var parameter = package.Parameters.Contains(name) ? package.Parameters[name] : package.Parameters.Add(name, TypeCode.String);
				parameter.Required = true;
				parameter.Sensitive = ap.IsSensitive;
				parameter.Value = ap.Value;
			}
		}

		/// <summary>
		/// Works like AssignPackageParameters but with variables; a sensitive parameter gets an
		/// empty value instead of its real one, and an existing variable keeps its entry but has
		/// its value replaced.
		/// </summary>
		private void AssignPackageLevelVariables()
		{
			var package = GetPackage();

			foreach(var ap in CheckedParameters())
			{
				var name = ap.Name.Replace("::", "__");
				var value = ap.IsSensitive ? string.Empty : ap.Value;

				var variable = package.Variables.Contains(name) ? package.Variables[name] : package.Variables.Add(name, false, string.Empty, value);
				variable.Value = value;
			}
		}

		private IEnumerable<AuthenticationParameter> CheckedParameters()
		{
			for(var i = 0; i < checkedListBox1.Items.Count; i++)
			{
				var var = checkedListBox1.GetItemChecked(i);
				var parameter = (AuthenticationParameter) checkedListBox1.Items[i];
				if(var)
					yield return parameter;
			}
		}

		private Package GetPackage()
		{
			// Throws InvalidOperationException if the manager has no site, the site offers no
			// designer host, or the host's root component is not a Package.
			IDesignerHost host = ConnectionManager.Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var package = host?.RootComponent as Package;

			if(package == null)
				throw new InvalidOperationException("Unsupported connection manager parent object. Rest Connection Manager in project level is supported only for Execute SQL Enterprise Pattern wizard.");

			return package;
		}

		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.editBox1 = new WelreRio.SqlServer.SSIS.EditBox();
            this.label1 = new System.Windows.Forms.Label();
            this.radioPackage = new System.Windows.Forms.RadioButton();
            this.radioProject = new System.Windows.Forms.RadioButton();
            this.butOK = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.checkProject = new System.Windows.Forms.CheckBox();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(7, 39);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(212, 184);
            this.checkedListBox1.TabIndex = 0;
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckedListBox1_ItemCheck);
            this.checkedListBox1.IntegralHeight = false;
            // 
            // editBox1
            // 
            this.editBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editBox1.Format = "Pascal";
            this.editBox1.Location = new System.Drawing.Point(225, 39);
            this.editBox1.MinimumSize = new System.Drawing.Size(300, 100);
            this.editBox1.Name = "expressionEditBox";
            this.editBox1.ReadOnly = true;
            this.editBox1.ShowFormat = false;
            this.editBox1.ShowLineNumbers = false;
            this.editBox1.ShowToolbar = false;
            this.editBox1.Size = new System.Drawing.Size(481, 185);
            this.editBox1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(201, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Authentication parameters in package body";
            // 
            // radioPackage
            // 
            this.radioPackage.AutoSize = true;
            this.radioPackage.Location = new System.Drawing.Point(369, 14);
            this.radioPackage.Name = "radioPackage";
            this.radioPackage.Size = new System.Drawing.Size(68, 17);
            this.radioPackage.TabIndex = 3;
            this.radioPackage.Text = "Package";
            this.radioPackage.UseVisualStyleBackColor = true;
            this.radioPackage.CheckedChanged += new System.EventHandler(this.RadioPackage_CheckedChanged);
            // 
            // radioProject
            // 
            this.radioProject.AutoSize = true;
            this.radioProject.Checked = true;
            this.radioProject.Location = new System.Drawing.Point(443, 14);
            this.radioProject.Name = "radioProject";
            this.radioProject.Size = new System.Drawing.Size(200, 17);
            this.radioProject.TabIndex = 4;
            this.radioProject.TabStop = true;
            this.radioProject.Text = "Project (requires Project.params file)";
            this.radioProject.UseVisualStyleBackColor = true;
            // 
            // butOK
            // 
            this.butOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOK.Location = new System.Drawing.Point(550, 229);
            this.butOK.Name = "buttonOK";
            this.butOK.Size = new System.Drawing.Size(75, 23);
            this.butOK.TabIndex = 5;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            this.butOK.Click += new System.EventHandler(this.ColorOK_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(631, 229);
            this.butCancel.Name = "buttonCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = "Cancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(226, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(139, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Parameter assigned to body";
            // 
            // checkProject
            // 
            this.checkProject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkProject.AutoSize = true;
            this.checkProject.Checked = true;
            this.checkProject.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkProject.Location = new System.Drawing.Point(225, 233);
            this.checkProject.Name = "checkProject";
            this.checkProject.Size = new System.Drawing.Size(305, 17);
            this.checkProject.TabIndex = 8;
            this.checkProject.Text = "Assign selected parameters to project (project.params updated)";
            this.checkProject.UseVisualStyleBackColor = true;
            // 
            // buttonAdvanced
            // 
            this.buttonAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAdvanced.Location = new System.Drawing.Point(7, 229);
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Size = new System.Drawing.Size(75, 23);
            this.buttonAdvanced.TabIndex = 9;
            this.buttonAdvanced.Text = "Expression...";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.ButtonAdvanced_Click);
            // 
            // UserConfigurationExpressionDlg
            // 
            this.AcceptButton = this.butOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(718, 263);
            this.Controls.Add(this.buttonAdvanced);
            this.Controls.Add(this.checkProject);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOK);
            this.Controls.Add(this.radioProject);
            this.Controls.Add(this.radioPackage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.editBox1);
            this.Controls.Add(this.checkedListBox1);
            this.Name = "ConfigurationExpDlg";
            this.MinimumSize = new System.Drawing.Size(718, 240);
            this.ShowIcon = false;
            this.Text = "Authentication Expression Builder";
            this.ResumeLayout(false);
            this.PerformLayout();
		}
    }
}

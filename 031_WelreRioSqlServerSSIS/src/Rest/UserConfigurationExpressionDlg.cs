/*
 * Builds an authentication expression for a connection manager from a checked list of parameters.
 * OnLoad fills the list from AuthParameters. With no stored Expression it generates editable text
 * at once; otherwise it shows the stored text read-only until Edit is pressed. Checking items or
 * toggling the Variables radio rebuilds the text. Apply saves the text to Expression and can
 * create or update package parameters or variables for the checked items. ConnectionManager and
 * AuthParameters must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using Package = Microsoft.SqlServer.Dts.Runtime.Package;
using Parameter = Microsoft.SqlServer.Dts.Runtime.Parameters.Parameter;
using res = WelreRio.SqlServer.SSIS.Res.CommonUI;

namespace WelreRio.Rest
{
	public partial class UserConfigurationExpressionDlg : Form
	{
		public ConnectionManager ConnectionManager;
		public List<AuthenticationParameter> AuthParameters;
		public string Expression;

		private bool project;
		/// <summary>
		/// Starts true, so ItemCheck and radio events raised during setup and while OnLoad fills
		/// the list are ignored until OnLoad clears it.
		/// </summary>
		private bool started = true;

		public UserConfigurationExpressionDlg()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Project-scoped managers get $Project references, and the expose options start
			// unchecked and stay hidden.
			project = ConnectionManager.Scope == DTSConnectionManagerScope.Project;
			if (project)
			{
				Text += " (Note: on apply, this will generate CM for each Custom Authentication)";
				chkExposeParams.Checked = false;
			}
			var expr = Expression;
			foreach (var v in AuthParameters)
			{
				listParameters.Items.Add(v, true);
			}

			started = false;
			// With nothing stored, the dialog goes straight to edit mode and generates text from
			// the fully checked list. Edit is hidden because there is no read-only view to leave.
			if (string.IsNullOrEmpty(expr))
			{
				SetState(true);
				RebuildExpression();
				btnSwitch.Visible = false;
				// Focus is posted with BeginInvoke so it runs after loading finishes.
				BeginInvoke(new Action(() => btnApply.Focus()));
				return;
			}
			else
			{
				SetState(false);
				
				txtExpr.Text = expr;
				EndOfRowScroll();
				BeginInvoke(new Action(() => btnSwitch.Focus()));
			}
		}

		private void SetState(bool simpleExpr)
		{
			btnSwitch.Visible = !simpleExpr;
			// Expose controls appear only in edit mode and only for non-project managers.
			var r = simpleExpr && !project;
			chkExposeParams.Visible = r;
			listParameters.Enabled = simpleExpr;
			txtExpr.ReadOnly = !simpleExpr;
			lblExposeAs.Visible = r;
			radioProject.Visible = r;
			radioParent.Visible = r;
			btnApply.Visible = simpleExpr;
		}

		/// <summary>
		/// Example: A is checked, B.c is unchecked with Value "x", and C is unchecked and empty, in
		/// package scope. The output is "{A: @[$Package::A]" and then " &amp;&amp; B.c: \"x\"" on
		/// the next line. C is skipped, and Trim drops the trailing newline.
		/// </summary>
		private void RebuildExpression()
		{
			var sb = new StringBuilder();
			for (int i = 0; i < listParameters.Items.Count; i++)
			{
				bool enabled = listParameters.GetItemChecked(i);
				var item = (AuthenticationParameter)listParameters.Items[i];
				
				if (enabled || !string.IsNullOrEmpty(item.Value))
				{
					sb.Append(sb.Length > 0 ? " && " : "{");
					sb.Append($"{item.Name}: ");
					if (enabled)
					{
						sb.AppendFormat("@[{0}::{1}]", 
							radioParent.Checked
								? "User"
								: project
									? "$Project"
									: "$Package",
							item.Name.Replace(".", "_"));
					}
					else
					{
						sb.AppendFormat("\"{0}\"", item.Value);
					}
					sb.AppendLine();
				}
			}
			txtExpr.Text = sb.ToString().Trim();
			EndOfRowScroll();
			btnApply.Focus();
		}

		private void EndOfRowScroll()
		{
			txtExpr.Caret.MoveEnd(true);
			txtExpr.Caret.Blink = false;
			txtExpr.ScrollIntoView(0);
		}

		private void listParameters_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if(started) return;

			// A sensitive parameter that is checked cannot be unchecked: NewValue is forced back
			// to Checked and no rebuild runs.
			if (AuthParameters[e.Index].IsSensitive && e.CurrentValue == CheckState.Checked && e.NewValue == CheckState.Unchecked)
			{
				e.NewValue = CheckState.Checked;
			}
			else
			{
				// ItemCheck fires before the checked state updates, so the rebuild is posted to
				// run after it.
				BeginInvoke(new Action(RebuildExpression));
			}
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			// Stores whatever the editor holds, whether generated or hand-edited.
			Expression = txtExpr.Text;
			if (chkExposeParams.Checked)
			{
				if (!radioParent.Checked)
				{
					ExposePackageParameters();
				}
				else
				{
					ExposeVariables();
				}
			}

			var msg = "Authentication parameters configuration set.";
			if (chkExposeParams.Checked)
			{
				msg += " The selected parameters were exposed as " + (radioParent.Checked ? "package variables." : "package parameters.");
			}
			else if (project)
			{
				msg += res.UserConfigExprCustomInProjectApplied;
			}

			MessageBox.Show(msg, res.UserConfigExprApplied, MessageBoxButtons.OK, MessageBoxIcon.Information);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void ExposePackageParameters()
		{
			var package = GetPackage();

			foreach (var p in GetEnabledParameters())
			{
				// Dots become underscores to match the names RebuildExpression writes into @[...]
				// references.
				var paramName = p.Name.Replace(".", "_");
				// Reuses an existing parameter or adds a String one. Either way it is then marked
				// required, and its sensitivity and value are copied over.
				var param = package.Parameters.Contains(paramName) ? package.Parameters[paramName] : package.Parameters.Add(paramName, TypeCode.String);
				param.Required = true;
				param.Sensitive = p.IsSensitive;
				param.Value = p.Value;
			}
		}

		private void ExposeVariables()
		{
			var package = GetPackage();

			foreach (var p in GetEnabledParameters())
			{
				var varName = p.Name.Replace(".", "_");
				// Sensitive values are not written to variables; an empty string is stored
				// instead.
				var value = p.IsSensitive ? string.Empty : p.Value;
				var var = package.Variables.Contains(varName) ? package.Variables[varName] : package.Variables.Add(varName, false, string.Empty, value);
				var.Value = value;
			}
		}

		/// <summary>
		/// Yields the checked items lazily, in list order.
		/// </summary>
		private IEnumerable<AuthenticationParameter> GetEnabledParameters()
		{
			for (int i = 0; i < listParameters.Items.Count; i++)
			{
				if(listParameters.GetItemChecked(i)) yield return (AuthenticationParameter)listParameters.Items[i];
			}
		}

		private Package GetPackage()
		{
			// The package is reached through the manager's Site, then the designer host's root
			// component. A missing link at any step throws InvalidOperationException.
			var host = ConnectionManager.Site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var package = host?.RootComponent as Package;
			if (package == null) throw new InvalidOperationException(res.UserConfigExpr_NoPackage);

			return package;
		}
	}
}

/*
 * Edits a match clause in a syntax editor, with a checkbox that switches between a custom clause
 * and one supplied by the host. The control stores no clause itself. It asks the host for the
 * clause through GetMatchClause and reports changes through SetMatchClause, and each handler reads
 * or fills the event's args object. ShowClause pulls the current state into the control. Typing
 * while the custom mode is on pushes each change back to the host. m_updating stops text and
 * checkbox changes made by the code from being sent back to the host as if the user had made them.
 */
using System;
using System.Windows.Forms;
using Puzzle.SyntaxBox;

namespace WelreRio.SqlServer.SSIS
{
	public class MatchClauseControl : UserControl
	{
		/// <summary>
		/// Filled in by the GetMatchClause handler. With no handler attached it keeps its defaults:
		/// IsCustomClause is false and MatchClause is null.
		/// </summary>
		public class GetMatchClauseArgs : EventArgs
		{
			private bool isCustomClause;

			private string matchClause;

			public bool IsCustomClause
			{
				get
				{
					return this.isCustomClause;
				}
				set
				{
					this.isCustomClause = value;
				}
			}

			public string MatchClause
			{
				get
				{
					return this.matchClause;
				}
				set
				{
					this.matchClause = value;
				}
			}
		}

		public class SetMatchClauseArgs : EventArgs
		{
			private string matchClause;

			public string MatchClause
			{
				get
				{
					return this.matchClause;
				}
				set
				{
					this.matchClause = value;
				}
			}
		}

		public delegate void GetMatchClauseHandler(object sender, GetMatchClauseArgs e);

		public delegate void SetMatchClauseHandler(object sender, SetMatchClauseArgs e);

		private System.ComponentModel.IContainer components;

		private GetMatchClauseHandler getMatchClause;

		private SetMatchClauseHandler setMatchClause;

		/// <summary>
		/// True while the code itself sets the checkbox or the editor text. While it is true, the
		/// CheckedChanged and TextChanged handlers return without raising events.
		/// </summary>
		private bool m_updating;

		private CheckBox useCustomClauseCheckBox;

		private Panel panel1;

		private EditBox textBoxMatch;

		public event GetMatchClauseHandler GetMatchClause
		{
			add
			{
				this.getMatchClause += value;
			}
			remove
			{
				this.getMatchClause -= value;
			}
		}

		public event SetMatchClauseHandler SetMatchClause
		{
			add
			{
				this.setMatchClause += value;
			}
			remove
			{
				this.setMatchClause -= value;
			}
		}

		public MatchClauseControl()
		{
			this.InitializeComponent();
			this.useCustomClauseCheckBox.CheckedChanged += delegate(object a, EventArgs b)
			{
				// This guard is hit when ShowClause sets Checked. Without it, loading the state
				// would immediately send the clause back to the host.
				if (this.m_updating)
				{
					return;
				}
				MatchClauseControl.SetMatchClauseArgs setMatchClauseArgs;
				if (this.useCustomClauseCheckBox.Checked)
				{
					// Turning custom mode on makes the editor writable and sends its current text
					// to the host as the custom clause.
					this.textBoxMatch.ReadOnly = false;
					this.textBoxMatch.BracketMatching = true;
					setMatchClauseArgs = new MatchClauseControl.SetMatchClauseArgs
					{
						MatchClause = this.textBoxMatch.Text
					};
					if (this.setMatchClause != null)
					{
						this.setMatchClause(this, setMatchClauseArgs);
					}
					return;
				}
				// Turning custom mode off sends an empty clause and then asks the host for the
				// clause it now supplies, which is shown read-only. m_updating is set first so
				// that assigning the fetched text does not fire TextChanged and send it back as a
				// custom clause.
				this.m_updating = true;
				this.textBoxMatch.ReadOnly = true;
				this.textBoxMatch.BracketMatching = false;
				setMatchClauseArgs = new MatchClauseControl.SetMatchClauseArgs
				{
					MatchClause = string.Empty
				};
				if (this.setMatchClause != null)
				{
					this.setMatchClause(this, setMatchClauseArgs);
				}
				MatchClauseControl.GetMatchClauseArgs getMatchClauseArgs = new MatchClauseControl.GetMatchClauseArgs();
				if (this.getMatchClause != null)
				{
					this.getMatchClause(this, getMatchClauseArgs);
				}
				this.textBoxMatch.Text = getMatchClauseArgs.MatchClause;
				this.m_updating = false;
			};
			this.textBoxMatch.TextChanged += new EventHandler(this.textBoxMatch_TextChanged);
		}

		/// <summary>
		/// Fills the given parent and adds itself to the parent's controls.
		/// </summary>
		public void InitializeControl(Control parentControl)
		{
			base.Dock = DockStyle.Fill;
			parentControl.Controls.Add(this);
		}

		internal void ShowClause()
		{
			// The checkbox, the editor's editability and bracket matching, and the text are all
			// taken from a single GetMatchClause call, so they stay consistent.
			this.m_updating = true;
			MatchClauseControl.GetMatchClauseArgs getMatchClauseArgs = new MatchClauseControl.GetMatchClauseArgs();
			if (this.getMatchClause != null)
			{
				this.getMatchClause(this, getMatchClauseArgs);
			}
			this.useCustomClauseCheckBox.Checked = getMatchClauseArgs.IsCustomClause;
			this.textBoxMatch.ReadOnly = !getMatchClauseArgs.IsCustomClause;
			this.textBoxMatch.BracketMatching = getMatchClauseArgs.IsCustomClause;
			this.textBoxMatch.Text = getMatchClauseArgs.MatchClause;
			this.m_updating = false;
		}

		private void textBoxMatch_TextChanged(object sender, EventArgs e)
		{
			// When custom mode is off the editor is read-only, so in practice only user edits in
			// custom mode get past this guard and reach SetMatchClause.
			if (this.m_updating)
			{
				return;
			}
			MatchClauseControl.SetMatchClauseArgs setMatchClauseArgs = new MatchClauseControl.SetMatchClauseArgs
			{
				MatchClause = this.textBoxMatch.Text
			};
			if (this.setMatchClause != null)
			{
				this.setMatchClause(this, setMatchClauseArgs);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.useCustomClauseCheckBox = new CheckBox();
			this.panel1 = new Panel();
			this.textBoxMatch = new EditBox();
			this.panel1.SuspendLayout();
			base.SuspendLayout();
			this.useCustomClauseCheckBox.AutoSize = true;
			this.useCustomClauseCheckBox.Location = new System.Drawing.Point(3, 3);
			this.useCustomClauseCheckBox.Name = i.S.A.ha(-1439947501);
			this.useCustomClauseCheckBox.Size = new System.Drawing.Size(140, 17);
			this.useCustomClauseCheckBox.TabIndex = 0;
			this.useCustomClauseCheckBox.Text = i.S.A.ha(-1439947413);
			this.useCustomClauseCheckBox.UseVisualStyleBackColor = true;
			this.panel1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.panel1.Controls.Add(this.textBoxMatch);
			this.panel1.Location = new System.Drawing.Point(3, 20);
			this.panel1.Name = i.S.A.ha(-1439947448);
			this.panel1.Size = new System.Drawing.Size(541, 410);
			this.panel1.TabIndex = 1;
			this.textBoxMatch.Dock = DockStyle.Fill;
			this.textBoxMatch.Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.textBoxMatch.Format = i.S.A.ha(-1439893501);
			this.textBoxMatch.Location = new System.Drawing.Point(0, 0);
			this.textBoxMatch.MinimumSize = new System.Drawing.Size(300, 150);
			this.textBoxMatch.Name = i.S.A.ha(-1439947425);
			this.textBoxMatch.ShowFormat = false;
			this.textBoxMatch.Size = new System.Drawing.Size(541, 410);
			this.textBoxMatch.TabIndex = 2;
			base.Controls.Add(this.useCustomClauseCheckBox);
			base.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25f);
			base.Name = i.S.A.ha(-1439948104);
			base.Size = new System.Drawing.Size(544, 433);
			this.panel1.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}

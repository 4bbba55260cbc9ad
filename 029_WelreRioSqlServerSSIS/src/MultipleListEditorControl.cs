/*
 * Checked list control for choosing several items, with All and None buttons. Init fills the list
 * and checks the items named in a separator-joined value. The ItemCheck handler keeps the string
 * selected in step with the checks, appending each newly checked item wrapped in separators and
 * removing that wrapped form on uncheck. Checked then collapses doubled separators and trims the
 * ends to give the result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class MultipleListEditorControl : UserControl
	{
		/// <summary>
		/// Set by Init and used by every check, so Init must run before any item is checked.
		/// </summary>
		string separator;
		private Panel pnl;
		private Button btnSelectAll;
		private Button btnDeselectAll;
		private CheckedListBox clb;
		/// <summary>
		/// Running record such as ;a;;b;, with each checked item wrapped in separators; its order
		/// follows the order of checking, not the list order.
		/// </summary>
		string selected = string.Empty;

		public MultipleListEditorControl()
		{
			this.InitializeComponents();
			// Places the list under the buttons using the button's actual height, since AutoSize
			// can change it from 23.
			this.clb.Location = new Point(0, this.btnSelectAll.Height);
			this.clb.Size = new Size(this.pnl.Width, this.pnl.Height - this.btnSelectAll.Height);
		}
		public void Init(object[] list, object value, string separator)
		{
			this.separator = separator;

			string[] sel = new string[0];
			if (value != null)
			{
				string v = value.ToString();
				if (!string.IsNullOrWhiteSpace(v))
				{
					// Split with None keeps empty entries, but these and any name not in list are
					// skipped by the IndexOf test below.
					sel = v.Split(new string[] { this.separator }, StringSplitOptions.None);
				}
			}

			foreach (string s in list)
			{
				// Items go in unchecked; SetItemChecked below raises ItemCheck, so selected is
				// built by the handler.
				this.clb.Items.Add(s, false);
			}

			foreach (string s in sel)
			{
				// The index in list matches the index in clb because the items were added in the
				// same order; with duplicate names, only the first is checked.
				int idx = Array.IndexOf(list, s);
				if (idx > -1)
				{
					this.clb.SetItemChecked(idx, true);
				}
			}
		}
		public string Checked
		{
			get
			{
				string s = string.Empty;
				if (!string.IsNullOrWhiteSpace(this.selected))
				{
					// Example with ';': ;a;;b; becomes ;a;b; and then a;b. Trim treats the
					// separator as a set of single characters.
					s = this.selected.Replace(this.separator + this.separator, this.separator).Trim(this.separator.ToCharArray());
				}
				return s;
			}
		}
		private void InitializeComponents()
		{
			this.pnl = new Panel();
			this.btnSelectAll = new Button();
			this.btnDeselectAll = new Button();
			this.clb = new CheckedListBox();
			this.pnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnl
			// 
			this.pnl.BackColor = SystemColors.Window;
			this.pnl.Controls.Add(this.btnSelectAll);
			this.pnl.Controls.Add(this.btnDeselectAll);
			this.pnl.Controls.Add(this.clb);
			this.pnl.Dock = DockStyle.Fill;
			this.pnl.Location = new Point(0, 0);
			this.pnl.Name = "pnl";
			this.pnl.Size = new Size(200, 200);
			this.pnl.TabIndex = 0;
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.AutoSize = true;
			this.btnSelectAll.Location = new Point(0, 0);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new Size(40, 23);
			this.btnSelectAll.TabIndex = 0;
			this.btnSelectAll.Text = "All";
			this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
			// 
			// btnDeselectAll
			// 
			this.btnDeselectAll.AutoSize = true;
			this.btnDeselectAll.Location = new Point(40, 0);
			this.btnDeselectAll.Name = "btnDeselectAll";
			this.btnDeselectAll.Size = new Size(43, 23);
			this.btnDeselectAll.TabIndex = 1;
			this.btnDeselectAll.Text = "None";
			this.btnDeselectAll.Click += new EventHandler(this.btnDeselectAll_Click);
			// 
			// clb
			// 
			this.clb.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.clb.BorderStyle = BorderStyle.None;
			this.clb.CheckOnClick = true;
			this.clb.Location = new Point(0, 23);
			this.clb.Name = "clb";
			this.clb.Size = new Size(200, 180);
			this.clb.TabIndex = 2;
			this.clb.ItemCheck += new ItemCheckEventHandler(this.clb_ItemCheck);
			// 
			// MultipleListEditorControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.pnl);
			this.Name = "MultipleListEditorControl";
			this.Size = new Size(200, 200);
			this.pnl.ResumeLayout(false);
			this.pnl.PerformLayout();
			this.ResumeLayout(false);
		}

		private void clb_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the state changes, so NewValue gives the new state.
			if (e.NewValue == CheckState.Checked)
			{
				 this.selected += this.separator + this.clb.Items[e.Index] + this.separator;
				return;
			}

			if (e.NewValue == CheckState.Unchecked)
			{
				 // Example: removing ;a; from ;a;;b; leaves ;b;.
				 this.selected = this.selected.Replace(this.separator + this.clb.Items[e.Index] + this.separator, string.Empty);
				return;
			}
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			int cnt = this.clb.Items.Count;
			for (int i = 0; i < cnt; i++)
			{
				this.clb.SetItemChecked(i, true);
			}
		}

		private void btnDeselectAll_Click(object sender, EventArgs e)
		{
			int cnt = this.clb.Items.Count;
			for (int i = 0; i < cnt; i++)
			{
				this.clb.SetItemChecked(i, false);
			}
		}
	}
}

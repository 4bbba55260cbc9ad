/*
 * Dialog that shows the search designer above a text editor holding the search as serialized text.
 * Designer changes rewrite the text; edited text is deserialized back into the designer when the
 * editor loses focus. lastSearchValue holds the last synced text, so unchanged text is not parsed
 * again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.NetSuite;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContextAttribute("http://www.vendor.example/ssis/netsuite-source")]
	sealed internal class NetSuiteSearchDlg : BaseForm
	{
		private EditBox variablesEditBox;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Button helpButton1;
		private System.Windows.Forms.Button cancelButton1;
		private System.Windows.Forms.Button okButton1;
		private NetSuiteSearchDesigner searchDesigner;
		/// <summary>
		/// Set to empty after a parse failure so the same text is tried again on the next focus
		/// loss.
		/// </summary>
		private string lastSearchValue;

		public NetSuiteSearchDlg()
			: base(Properties.Resources.xml, Res.NetSuiteSource.SearchBanner, OnLoadHandling.None)
		{
			AutoScaleBaseSize = new Size(5, 13);
			AutoScale = true;

			InitializeComponent();
		}

		#region public

		//connection
		public IConnection Connection
		{
			set { this.searchDesigner.Connection = value; }
		}

		//search
		public Object Search
		{
			get { return this.searchDesigner.Search; }
			set { this.searchDesigner.Search = value; }
		}

		//SSIS variables
		public string[] Variables
		{
			set { this.variablesEditBox.Variables = value; }
		}

		#endregion

		#region SSIS

		//UI initializer
		private void InitializeComponent()
		{
			this.searchDesigner = new NetSuiteSearchDesigner();
			this.variablesEditBox = new EditBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.helpButton1 = new System.Windows.Forms.Button();
			this.cancelButton1 = new System.Windows.Forms.Button();
			this.okButton1 = new System.Windows.Forms.Button();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// searchDesigner
			// 
			this.searchDesigner.AutoScroll = true;
			this.searchDesigner.AutoScrollMinSize = new System.Drawing.Size(440, 28);
			this.searchDesigner.BackColor = System.Drawing.SystemColors.Window;
			this.searchDesigner.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.searchDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchDesigner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.searchDesigner.Location = new System.Drawing.Point(0, 0);
			this.searchDesigner.Name = "searchDesigner";
			this.searchDesigner.Size = new System.Drawing.Size(560, 190);
			this.searchDesigner.TabIndex = 1;
			this.searchDesigner.SearchChanged += delegate(object sender, EventArgs e)
			{
				this.lastSearchValue = Utils.SerializeObject(this.searchDesigner.Search);
				this.variablesEditBox.Text = this.lastSearchValue;
			};
			// 
			// variablesEditBox
			// 
			this.variablesEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.variablesEditBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.variablesEditBox.Format = "{0}";
			this.variablesEditBox.Location = new System.Drawing.Point(0, 0);
			this.variablesEditBox.MinimumSize = new System.Drawing.Size(300, 150);
			this.variablesEditBox.Name = "variablesEditBox";
			this.variablesEditBox.ShowFormat = false;
			this.variablesEditBox.Size = new System.Drawing.Size(560, 167);
			this.variablesEditBox.TabIndex = 2;
			this.variablesEditBox.LostFocus += new System.EventHandler(this.variablesEditBox_LostFocus);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.Location = new System.Drawing.Point(12, 12);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.searchDesigner);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.AutoScroll = true;
			this.splitContainer1.Panel2.Controls.Add(this.variablesEditBox);
			this.splitContainer1.Size = new System.Drawing.Size(560, 361);
			this.splitContainer1.SplitterDistance = 190;
			this.splitContainer1.TabIndex = 0;
			// 
			// helpButton1
			// 
			this.helpButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.helpButton1.Location = new System.Drawing.Point(12, 379);
			this.helpButton1.Name = "helpButton1";
			this.helpButton1.Size = new System.Drawing.Size(75, 23);
			this.helpButton1.TabIndex = 3;
			this.helpButton1.Text = "&Help";
			this.helpButton1.UseVisualStyleBackColor = true;
			this.helpButton1.Click += new System.EventHandler(this.helpButton1_Click);
			// 
			// cancelButton1
			// 
			this.cancelButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton1.Location = new System.Drawing.Point(497, 379);
			this.cancelButton1.Name = "cancelButton1";
			this.cancelButton1.Size = new System.Drawing.Size(75, 23);
			this.cancelButton1.TabIndex = 5;
			this.cancelButton1.Text = "&Cancel";
			this.cancelButton1.UseVisualStyleBackColor = true;
			// 
			// okButton1
			// 
			this.okButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton1.Location = new System.Drawing.Point(416, 379);
			this.okButton1.Name = "okButton1";
			this.okButton1.Size = new System.Drawing.Size(75, 23);
			this.okButton1.TabIndex = 4;
			this.okButton1.Text = "&OK";
			this.okButton1.UseVisualStyleBackColor = true;
			this.okButton1.Click += delegate(object sender, EventArgs e)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			};
			// 
			// NetSuiteSearchDlg
			// 
			this.AcceptButton = this.okButton1;
			this.CancelButton = this.cancelButton1;
			this.ClientSize = new System.Drawing.Size(584, 414);
			this.Controls.Add(this.okButton1);
			this.Controls.Add(this.cancelButton1);
			this.Controls.Add(this.helpButton1);
			this.Controls.Add(this.splitContainer1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(600, 400);
			this.Name = "NetSuiteSearchDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "NetSuite Search";
			this.Load += new System.EventHandler(this.NetSuiteSearchDlg_Load);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		//dialog load event
		private void NetSuiteSearchDlg_Load(object sender, EventArgs e)
		{
			this.splitContainer1.Panel2MinSize = 165;
		}

		//help event
		private void helpButton1_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, UtilsUI.ShowException);
		}

		//variables lost focus. do complex search assignment
		private void variablesEditBox_LostFocus(object sender, EventArgs e)
		{
			if(this.lastSearchValue != variablesEditBox.Text)
			{
				this.lastSearchValue = variablesEditBox.Text;
				try
				{
					// Setting Search raises SearchChanged, which reserializes the result into the
					// editor.
					this.Search = WelreRio.NetSuite.Connection.DeserializeObject(variablesEditBox.Text);
				}
				catch(Exception ex)
				{
					UtilsUI.ShowException(ex);
					// Focus returns to the editor so the text can be corrected.
					variablesEditBox.Focus();
					this.lastSearchValue = String.Empty;
				}
			}
		}
		#endregion
	}
}

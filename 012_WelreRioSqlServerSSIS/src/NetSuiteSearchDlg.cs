/*
 * Dialog showing the search both as the box designer and as serialized XML text in a lower pane.
 * Each designer change reserializes the object into the text. Leaving an edited text deserializes
 * it back into Search, which raises SearchChanged again and refreshes the text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://help.vendor.example/ssis/netsuite-source")]
	internal class NetSuiteSearchDlg : BaseForm 
	{
		private EditBox editBox;
        private SplitContainer hsplit;
        private Button btnHelp;
        private Button btnCancel;
        private Button btnOk;
		private NetSuiteSearchDesigner designer;

		private string m_oldText;

		public NetSuiteSearchDlg() : base(Res.Common.XmlIcon, Res.NetSuiteSource.SearchBanner) 
		{
			InitializeComponent();
		}

        private void InitializeComponent()
        {
            this.designer = new WelreRio.SqlServer.SSIS.NetSuiteSearchDesigner();
            this.editBox = new WelreRio.SqlServer.SSIS.EditBox();
            this.hsplit = new System.Windows.Forms.SplitContainer();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.hsplit.Panel1.SuspendLayout();
            this.hsplit.Panel2.SuspendLayout();
            this.hsplit.SuspendLayout();
            this.SuspendLayout();
            // 
            // designer
            // 
            this.designer.AutoScroll = true;
            this.designer.AutoScrollMinSize = new System.Drawing.Size(440, 28);
            this.designer.BackColor = System.Drawing.SystemColors.Window;
            this.designer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.designer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.designer.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.designer.Location = new System.Drawing.Point(0, 0);
            this.designer.Name = "designer";
            this.designer.Size = new System.Drawing.Size(560, 190);
            this.designer.TabIndex = 1;
            this.designer.SearchChanged += new System.EventHandler(this.designer_SearchChanged);
            // 
            // editBox
            // 
            this.editBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editBox.Format = "xml";
            this.editBox.Location = new System.Drawing.Point(0, 0);
            this.editBox.MinimumSize = new System.Drawing.Size(300, 150);
            this.editBox.Name = "editBox";
            this.editBox.ShowFormat = false;
            this.editBox.Size = new System.Drawing.Size(560, 167);
            this.editBox.TabIndex = 2;
            this.editBox.LostFocus += new System.EventHandler(this.editBox_LostFocus);
            // 
            // hsplit
            // 
            this.hsplit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
            this.hsplit.Location = new System.Drawing.Point(12, 12);
            this.hsplit.Name = "hsplit";
            this.hsplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // hsplit.Panel1
            // 
            this.hsplit.Panel1.Controls.Add(this.designer);
            // 
            // hsplit.Panel2
            // 
            this.hsplit.Panel2.AutoScroll = true;
            this.hsplit.Panel2.Controls.Add(this.editBox);
            this.hsplit.Size = new System.Drawing.Size(560, 361);
            this.hsplit.SplitterDistance = 190;
            this.hsplit.TabIndex = 0;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 379);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 379);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(416, 379);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // NetSuiteSearchDlg
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(584, 414);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.hsplit);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "NetSuiteSearchDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Specify search";
            this.Load += new System.EventHandler(this.NetSuiteSearchDlg_Load);
            this.hsplit.Panel1.ResumeLayout(false);
            this.hsplit.Panel2.ResumeLayout(false);
            this.hsplit.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		private void NetSuiteSearchDlg_Load(object sender, EventArgs e)
		{
			this.hsplit.Panel2MinSize = 165;
		}

		private void designer_SearchChanged(object sender, EventArgs e)
		{
			// The text is kept in m_oldText so editBox_LostFocus can tell whether the user changed
			// it.
			this.m_oldText = Utils.SerializeObject(this.designer.Search);
			this.editBox.Text = this.m_oldText;
		}

		public WelreRio.NetSuite.IConnection Connection
		{
			set {this.designer.Connection = value;}
		}

		public object Search
		{
			get {return this.designer.Search;}
			set {this.designer.Search = value;}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

		private void editBox_LostFocus(object sender, EventArgs e)
		{
			if (this.m_oldText != this.editBox.Text) 
			{
				this.m_oldText = this.editBox.Text;
				
				try 
				{
					// On failure m_oldText is cleared, so the next focus loss parses the same text
					// again.
					this.Search = WelreRio.NetSuite.Connection.DeserializeObject(this.editBox.Text);
				} 
				catch (Exception ex) 
				{
					UtilsUI.ShowException(ex);
					
					this.editBox.Focus();
					this.m_oldText = string.Empty;
				}
			}
		}
	}
}

/*
 * Checkbox list with All and None buttons whose result is the checked items joined by a separator
 * the caller supplies. Init loads the items and pre-checks those named in the current value. Every
 * check change, whether from a click, the buttons or Init, passes through the ItemCheck handler,
 * which updates a running string in fValue. Checked tidies that string for the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Design;

namespace WelreRio.SqlServer.SSIS
{
    public class MultipleListEditorControl : UserControl
    {
        //======================================================================================
        private string fSeparator;
        private System.Windows.Forms.Panel panel;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button btnSelectNone;
        private System.Windows.Forms.CheckedListBox checkedListBox;
        /// <summary>
        /// Each checked item is held as separator+item+separator and appended in check order, so
        /// the result follows click order, not list order.
        /// </summary>
        private string fValue = String.Empty;

        //======================================================================================
        public MultipleListEditorControl()
        {
            InitializeComponent();
            // Places the list under the button row and sizes it to fill the rest of the panel.
            checkedListBox.Location = new Point(0, btnSelectAll.Height);
            checkedListBox.Size = new Size(panel.Width, panel.Height - btnSelectAll.Height);
        }

        public void Init(object[] list, object value, string separator)
        {
            fSeparator = separator;

            string[] checkedItems = new string[0];

            if (value != null)
            {
                string s = value.ToString();
                if (!String.IsNullOrWhiteSpace(s))
                {
                    // The value is split on the exact separator; names not found in list by
                    // Array.IndexOf are ignored.
                    checkedItems = s.Split(new string[] { fSeparator }, StringSplitOptions.None);
                }
            }

            foreach (var item in list)
            {
                checkedListBox.Items.Add(item, false);
            }

            foreach (var item in checkedItems)
            {
                int idx = Array.IndexOf(list, item);
                if (idx > -1)
                    checkedListBox.SetItemChecked(idx, true);
            }
        }

        public string Checked
        {
            get
            {
                string res = String.Empty;
                if (!String.IsNullOrWhiteSpace(fValue))
                {
                    // With separator ";", checking A and then B leaves ";A;;B;". Collapsing
                    // doubles gives ";A;B;", and trimming gives "A;B". Trim removes any character
                    // of the separator from both ends.
                    res = fValue.Replace(fSeparator + fSeparator, fSeparator).Trim(fSeparator.ToCharArray());
                }
                return res;
            }
        }

        //======================================================================================
        void checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Unchecking removes the wrapped form of the item, for example ";A;", from the running
            // string.
            if (e.NewValue == CheckState.Checked)
                fValue += fSeparator + checkedListBox.Items[e.Index] + fSeparator;
            else if (e.NewValue == CheckState.Unchecked)
                fValue = fValue.Replace(fSeparator + checkedListBox.Items[e.Index] + fSeparator, string.Empty);
        }

        //======================================================================================
        private void InitializeComponent()
        {
        	this.panel = new System.Windows.Forms.Panel();
        	this.btnSelectAll = new System.Windows.Forms.Button();
        	this.btnSelectNone = new System.Windows.Forms.Button();
        	this.checkedListBox = new System.Windows.Forms.CheckedListBox();
        	this.panel.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// panel
        	// 
        	this.panel.BackColor = System.Drawing.SystemColors.Window;
        	this.panel.Controls.Add(this.btnSelectAll);
        	this.panel.Controls.Add(this.btnSelectNone);
        	this.panel.Controls.Add(this.checkedListBox);
        	this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.panel.Location = new System.Drawing.Point(0, 0);
        	this.panel.Name = "panel";
        	this.panel.Size = new System.Drawing.Size(200, 200);
        	this.panel.TabIndex = 0;
        	// 
        	// btnSelectAll
        	// 
        	this.btnSelectAll.AutoSize = true;
        	this.btnSelectAll.Location = new System.Drawing.Point(0, 0);
        	this.btnSelectAll.Name = "btnSelectAll";
        	this.btnSelectAll.Size = new System.Drawing.Size(40, 23);
        	this.btnSelectAll.TabIndex = 0;
        	this.btnSelectAll.Text = "All";
        	this.btnSelectAll.Click += delegate(object sender, EventArgs e) { for (int i = 0, n = checkedListBox.Items.Count; i < n; i++) { checkedListBox.SetItemChecked(i, true); } };
        	// 
        	// btnSelectNone
        	// 
        	this.btnSelectNone.AutoSize = true;
        	this.btnSelectNone.Location = new System.Drawing.Point(40, 0);
        	this.btnSelectNone.Name = "btnSelectNone";
        	this.btnSelectNone.Size = new System.Drawing.Size(43, 23);
        	this.btnSelectNone.TabIndex = 1;
        	this.btnSelectNone.Text = "None";
        	this.btnSelectNone.Click += delegate(object sender, EventArgs e) { for (int i = 0, n = checkedListBox.Items.Count; i < n; i++) { checkedListBox.SetItemChecked(i, false); } };
        	// 
        	// checkedListBox
        	// 
        	this.checkedListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        	            | System.Windows.Forms.AnchorStyles.Left) 
        	            | System.Windows.Forms.AnchorStyles.Right));
        	this.checkedListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        	this.checkedListBox.CheckOnClick = true;
        	this.checkedListBox.Location = new System.Drawing.Point(0, 23);
        	this.checkedListBox.Name = "checkedListBox";
        	this.checkedListBox.Size = new System.Drawing.Size(200, 180);
        	this.checkedListBox.TabIndex = 2;
        	this.checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
        	// 
        	// MultipleListEditorControl
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.Controls.Add(this.panel);
        	this.Name = "MultipleListEditorControl";
        	this.Size = new System.Drawing.Size(200, 200);
        	this.panel.ResumeLayout(false);
        	this.panel.PerformLayout();
        	this.ResumeLayout(false);
        }
    }
}

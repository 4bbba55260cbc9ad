/*
 * Shows a list of arbitrary objects as a grid with two link columns: the item's display name and a
 * Remove link. Callers fill it through SetItems or AddItem, which keep each object in its row's
 * Tag. Clicking a name raises ItemClicked with that object. Clicking Remove asks for confirmation,
 * removes the row and then raises ItemDeleted. Row selection is cleared whenever it changes, so no
 * row ever stays highlighted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class ItemsListEditor : UserControl
    {
        public delegate void ItemClickedHandler(object item);
        public delegate void ItemDeletedHandler(object item);

        private System.ComponentModel.IContainer components = null;
        private DataGridView dataGridView1;
        private DataGridViewLinkColumn dataGridLinkColumnItem;
        private DataGridViewLinkColumn dataGridLinkColumnRemove;

        public ItemsListEditor()
        {
            InitializeComponent();

            // Any selection is dropped as soon as it appears, so the grid acts only as a list of
            // links.
            this.dataGridView1.SelectionChanged += delegate
            {
                dataGridView1.ClearSelection();
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var scaleFactor = HighDpiHelper.GetDpiScale(this);
            // Scales the Remove column at load. Rounding keeps one decimal and the cast then
            // truncates; at a scale of 1.25, 50 becomes 62.5 and then 62.
            this.dataGridLinkColumnRemove.Width = (int)Math.Round(dataGridLinkColumnRemove.Width * scaleFactor, 1);
        }

        [System.ComponentModel.DefaultValue("Item")]
        [System.ComponentModel.Description("Item Column Header Text")]
        [System.ComponentModel.Category("Custom")]
        public string ItemColumnHeaderText
        {
            get
            {
                return dataGridLinkColumnItem.HeaderText;
            }
            set
            {
                dataGridLinkColumnItem.HeaderText = value;
            }
        }

        /// <summary>
        /// Replaces every existing row with one row per item, labelled by getName.
        /// </summary>
        public void SetItems<T>(IEnumerable<T> items, Func<T, string> getName)
        {
            dataGridView1.Rows.Clear();
            foreach (var item in items)
            {
                AddItem(item, getName(item));
            }
        }

        /// <summary>
        /// A null or blank name is trimmed and replaced with a fixed placeholder, so every row has
        /// clickable text; the object itself goes into the row's Tag.
        /// </summary>
        public void AddItem(object item, string displayName)
        {
            displayName = (displayName ?? string.Empty).Trim();            
            if (displayName.Length == 0)
            {
                displayName = "*********";
            }

            DataGridViewRow row = dataGridView1.Rows[dataGridView1.Rows.Add()];
            row.Cells[this.dataGridLinkColumnItem.Index].Value = displayName;
            row.Tag = item;
        }

        #region Custom Link Events

        public event ItemClickedHandler ItemClicked;

        public event ItemDeletedHandler ItemDeleted;

        #endregion 

        /// <summary>
        /// A RowIndex of -1 means the header was clicked, so nothing is done.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
            if (e.ColumnIndex == dataGridLinkColumnItem.Index)
            {
                // The handler is copied to a local before the null check, so the call uses the
                // same delegate that was tested.
                var clicked = ItemClicked;
                if (clicked != null)
                {
                    clicked(row.Tag);
                }
                return;
            }

            if (e.ColumnIndex == dataGridLinkColumnRemove.Index)
            {
                // Reads the display name before the row is removed, to put it in the confirmation
                // text.
                string displayName = row.Cells[dataGridLinkColumnItem.Index].Value.ToString();
                if (MessageBox.Show(string.Format(Res.CustomRestConfig.ItemsListEditor_DeleteConfirmation_1P, displayName), "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // The row object stays valid after removal, so its Tag can still be passed to
                    // ItemDeleted; the event is raised only when the user confirms.
                    dataGridView1.Rows.RemoveAt(e.RowIndex);
                    var deleted = ItemDeleted;
                    if (deleted != null)
                    {
                        deleted(row.Tag);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Uses designer-style setup: the grid is read-only and has no row headers, and the Remove
        /// column shows its column text in every cell because UseColumnTextForLinkValue is true.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle removeCellStyle = new DataGridViewCellStyle();
            this.dataGridView1 = new DataGridView();
            this.dataGridLinkColumnItem = new DataGridViewLinkColumn();
            this.dataGridLinkColumnRemove = new DataGridViewLinkColumn();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.dataGridLinkColumnItem, this.dataGridLinkColumnRemove });
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.Size = new Size(326, 223);
            this.dataGridView1.TabIndex = 17;
            this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // dataGridLinkColumnItem
            // 
            this.dataGridLinkColumnItem.ActiveLinkColor = Color.DarkBlue;
            this.dataGridLinkColumnItem.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridLinkColumnItem.LinkBehavior = LinkBehavior.HoverUnderline;
            this.dataGridLinkColumnItem.Name = "dataGridLinkColumnItem";
            this.dataGridLinkColumnItem.ReadOnly = true;
            this.dataGridLinkColumnItem.TrackVisitedState = false;
            // 
            // dataGridLinkColumnRemove
            // 
            removeCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridLinkColumnRemove.DefaultCellStyle = removeCellStyle;
            this.dataGridLinkColumnRemove.HeaderText = string.Empty;
            this.dataGridLinkColumnRemove.LinkBehavior = LinkBehavior.HoverUnderline;
            this.dataGridLinkColumnRemove.LinkColor = Color.FromArgb(192, 0, 0);
            this.dataGridLinkColumnRemove.MinimumWidth = 50;
            this.dataGridLinkColumnRemove.Name = "dataGridLinkColumnRemove";
            this.dataGridLinkColumnRemove.ReadOnly = true;
            this.dataGridLinkColumnRemove.Resizable = DataGridViewTriState.False;
            this.dataGridLinkColumnRemove.Text = "Remove";
            this.dataGridLinkColumnRemove.ToolTipText = "Remove";
            this.dataGridLinkColumnRemove.TrackVisitedState = false;
            this.dataGridLinkColumnRemove.UseColumnTextForLinkValue = true;
            this.dataGridLinkColumnRemove.Width = 50;
            // 
            // ItemsListEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "ItemsListEditor";
            this.Size = new Size(326, 223);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}

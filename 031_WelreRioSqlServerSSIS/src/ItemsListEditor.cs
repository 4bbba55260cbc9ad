/*
 * Holds two UI pieces. ItemSize scales design-time pixel sizes by the control's DPI factor.
 * ItemsListEditor is a grid in which each row shows a caller-supplied display name as a link,
 * followed by a Delete link. Row.Tag keeps the caller's object, and both events hand that object
 * back. Clicking a name raises ItemClicked. Clicking Delete asks for confirmation, removes the row
 * and then raises ItemDeleted. Selection is cleared whenever it changes, so no row stays
 * highlighted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public class ItemSize
    {
        /// <summary>
        /// Scale factor captured once at construction; the sizes below do not follow later DPI
        /// changes.
        /// </summary>
        float dpiScale_;
        int width;
        int height;
        int delta;

        public ItemSize(Control control, int width, int height, int delta)
        {
            dpiScale_ = HighDpiHelper.GetDpiScale(control);
            // The product is truncated. For example, width 100 at a scale of 1.25 gives 125, and
            // height 13 gives 16.25, which becomes 16.
            this.width = (int)(dpiScale_ * width);
            this.height = (int)(dpiScale_ * height);
            this.delta = (int)(dpiScale_ * delta);
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public int Delta { get { return delta; } }
    }

    /// <summary>
    /// Item List Editor
    /// </summary>
    public class ItemsListEditor : UserControl
    {
        /// <summary>
        /// Item clicked delegate
        /// </summary>
        /// <param name="item">Item. The item value was passed as parameter via <see cref="AddItem(object, string)"/></param>
        public delegate void ItemClickedHandler(object item);

        /// <summary>
        /// Item deleted delegate
        /// </summary>
        /// <param name="item">Item. The item value was passed as parameter via <see cref="AddItem(object, string)"/></param>
        public delegate void ItemDeletedHandler(object item);

        ItemClickedHandler itemClickedHandler;
        ItemDeletedHandler itemDeletedHandler;

        private IContainer components = null;
        private DataGridView dataGridView1;
        private DataGridViewLinkColumn linkColumnItem;
        private DataGridViewLinkColumn linkColumnDelete;

        public ItemsListEditor()
        {
            InitializeComponent();
            // Clearing on every selection change keeps the grid acting as a plain link list with
            // no highlighted row.
            dataGridView1.SelectionChanged += (sender, e) => dataGridView1.ClearSelection();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            float dpiScale = HighDpiHelper.GetDpiScale(this);
            // Rounding to one decimal and then casting truncates. For example, 50 × 1.25 = 62.5
            // stays 62.5 and becomes 62.
            linkColumnDelete.Width = (int)Math.Round(linkColumnDelete.Width * dpiScale, 1);
        }

        /// <summary>
        /// Gets and sets the Item column header text
        /// </summary>
        [Category("Custom"), Description("Item Column Header Text"), DefaultValue("Item")]
        public string ItemColumnHeaderText
        {
            get
            {
                return linkColumnItem.HeaderText;
            }
            set
            {
                linkColumnItem.HeaderText = value;
            }
        }

        /// <summary>
        /// Set items
        /// </summary>
        /// <typeparam name="T">Item type</typeparam>
        /// <param name="items">Items array</param>
        /// <param name="getName">Delegate to retrieve item display name</param>
        public void SetItems<T>(IEnumerable<T> items, Func<T, string> getName)
        {
            // Existing rows are cleared first, so SetItems replaces the list instead of appending
            // to it.
            dataGridView1.Rows.Clear();
            foreach (T item in items)
            {
                AddItem(item, getName.Invoke(item));
            }
        }

        /// <summary>
        /// Add one item
        /// </summary>
        /// <param name="item">Item to add</param>
        /// <param name="displayName">Display name. If null or empty '(No name)' will be shown</param>
        public void AddItem(object item, string displayName)
        {
            // Null and whitespace-only names both become "(No name)"; for example, "  " trims to
            // "" and is replaced.
            displayName = (displayName ?? string.Empty).Trim();
            if (displayName.Length == 0)
                displayName = "(No name)";

            // Rows.Add() returns the index of the new empty row, which is then filled in.
            DataGridViewRow row = dataGridView1.Rows[dataGridView1.Rows.Add()];

            row.Cells[linkColumnItem.Index].Value = displayName;
            // The caller's object travels in Tag and is passed back unchanged by both events.
            row.Tag = item;
        }

        /// <summary>
        /// Occurs when item is clicked
        /// </summary>
        public event ItemClickedHandler ItemClicked
        {
            add
            {
                ItemClickedHandler stateMine;
                ItemClickedHandler stateOld;

                // Lock-free add: combine with the snapshot and store it only if the field still
                // equals that snapshot. Otherwise retry with the newer value that CompareExchange
                // returned.
                stateMine = itemClickedHandler;

                do
                {
                    stateOld = stateMine;
                    stateMine = Interlocked.CompareExchange(ref itemClickedHandler, (ItemClickedHandler)Delegate.Combine(stateOld, value), stateOld);
                }
                while ((object)stateMine != stateOld);
            }
            remove
            {
                ItemClickedHandler stateMine;
                ItemClickedHandler stateOld;

                // Same compare-and-swap loop as add, using Delegate.Remove.
                stateMine = itemClickedHandler;

                do
                {
                    stateOld = stateMine;
                    stateMine = Interlocked.CompareExchange(ref itemClickedHandler, (ItemClickedHandler)Delegate.Remove(stateOld, value), stateOld);
                }
                while ((object)stateMine != stateOld);
            }
        }

        /// <summary>
        /// Occurs when item is deleted
        /// </summary>
        public event ItemDeletedHandler ItemDeleted
        {
            add
            {
                ItemDeletedHandler stateMine;
                ItemDeletedHandler stateOld;

                // Same compare-and-swap pattern as ItemClicked, for the delete handler.
                stateMine = itemDeletedHandler;

                do
                {
                    stateOld = stateMine;
                    stateMine = Interlocked.CompareExchange(ref itemDeletedHandler, (ItemDeletedHandler)Delegate.Combine(stateOld, value), stateOld);
                }
                while ((object)stateMine != stateOld);
            }
            remove
            {
                ItemDeletedHandler stateMine;
                ItemDeletedHandler stateOld;

                stateMine = itemDeletedHandler;

                do
                {
                    stateOld = stateMine;
                    stateMine = Interlocked.CompareExchange(ref itemDeletedHandler, (ItemDeletedHandler)Delegate.Remove(stateOld, value), stateOld);
                }
                while ((object)stateMine != stateOld);
            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report RowIndex -1 and are ignored.
            if (e.RowIndex < 0)
                return;

            DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
            if (e.ColumnIndex == linkColumnItem.Index)
            {
                // With no subscribers, the click does nothing.
                itemClickedHandler?.Invoke(row.Tag);
            }
            else
            {
                if (e.ColumnIndex == linkColumnDelete.Index)
                {
                    // Every row comes from AddItem, which always sets this cell, so Value is
                    // non-null here.
                    string rowDisplayName = row.Cells[linkColumnItem.Index].Value.ToString();
                    if (MessageBox.Show(string.Format(Res.CustomRestConfig.ItemsListEditor_DeleteConfirmation_1P, rowDisplayName), "SSIS+ REST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // The row is removed first. The local row reference still gives its Tag to
                        // the handler.
                        dataGridView1.Rows.RemoveAt(e.RowIndex);
                        itemDeletedHandler?.Invoke(row.Tag);
                    }
                }
            }
        }

        /// <summary>
        /// Standard designer dispose: releases the components container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a read-only grid with no user-added or user-deleted rows. The Delete
        /// column has a fixed, non-resizable width of 50, and UseColumnTextForLinkValue makes every
        /// cell show "Delete".
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle deleteCellStyle = new DataGridViewCellStyle();
            this.dataGridView1 = new DataGridView();
            this.linkColumnItem = new DataGridViewLinkColumn();
            this.linkColumnDelete = new DataGridViewLinkColumn();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.linkColumnItem,
            this.linkColumnDelete});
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
            // linkColumnItem
            // 
            this.linkColumnItem.ActiveLinkColor = Color.DarkBlue;
            this.linkColumnItem.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.linkColumnItem.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkColumnItem.Name = "linkColumnItem";
            this.linkColumnItem.ReadOnly = true;
            this.linkColumnItem.TrackVisitedState = false;
            // 
            // linkColumnDelete
            // 
            deleteCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.linkColumnDelete.DefaultCellStyle = deleteCellStyle;
            this.linkColumnDelete.HeaderText = string.Empty;
            this.linkColumnDelete.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkColumnDelete.LinkColor = Color.FromArgb(192, 0, 0);
            this.linkColumnDelete.MinimumWidth = 50;
            this.linkColumnDelete.Name = "linkColumnDelete";
            this.linkColumnDelete.ReadOnly = true;
            this.linkColumnDelete.Resizable = DataGridViewTriState.False;
            this.linkColumnDelete.Text = "Delete";
            this.linkColumnDelete.ToolTipText = "Delete item";
            this.linkColumnDelete.TrackVisitedState = false;
            this.linkColumnDelete.UseColumnTextForLinkValue = true;
            this.linkColumnDelete.Width = 50;
            // 
            // ItemsListEditor
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "ItemsListEditor";
            this.Size = new Size(326, 223);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

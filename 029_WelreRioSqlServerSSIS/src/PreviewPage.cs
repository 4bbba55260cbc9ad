/*
 * Hosts a data-flow component editor page that shows a preview grid of rows, with an optional view
 * selector, a spinning progress indicator with a cancel button, and a "Get More" row. Callers
 * bracket a load with BeginProgress and EndProgress, fill the grid through AddColumn and AddRow
 * between BeginGridUpdate and EndGridUpdate, then call ProcessLoadedData to number the rows, hide
 * empty columns and fit widths. The page asks for data by raising LoadPreview from LoadData and
 * LoadMore from the tagged extra row, and callers poll IsProgressCancellationRequested to stop.
 * Choosing another view clears the grid and reloads, unless SetViews is itself repopulating the
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	sealed class PreviewPage : Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentPage
	{
		private EventHandler LoadPreviewEvent;
		/// <summary>
		/// Subscribing swaps the combined delegate in with CompareExchange and retries if another
		/// thread replaced the field between the read and the swap, so no handler is lost and no
		/// lock is needed.
		/// </summary>
		public event EventHandler LoadPreview
		{
			add
			{
				EventHandler handler, inHandler = LoadPreviewEvent;
				do
				{
					handler = inHandler;
					EventHandler newValue = (EventHandler)Delegate.Combine(handler, value);
					inHandler = System.Threading.Interlocked.CompareExchange(ref LoadPreviewEvent, newValue, handler);
				} while (inHandler != handler);
			}
			remove
			{
				EventHandler handler, inHandler = LoadPreviewEvent;
				do
				{
					handler = inHandler;
					EventHandler newValue = (EventHandler)Delegate.Remove(handler, value);
					inHandler = System.Threading.Interlocked.CompareExchange(ref LoadPreviewEvent, newValue, handler);
				} while (inHandler != handler);
			}
		}

		private EventHandler LoadMoreEvent;
		/// <summary>
		/// Same retry loop as LoadPreview, for the field raised when the "Get More" row is clicked.
		/// </summary>
		public event EventHandler LoadMore
		{
			add
			{
				EventHandler handler, inHandler = LoadMoreEvent;
				do
				{
					handler = inHandler;
					EventHandler newValue = (EventHandler)Delegate.Combine(handler, value);
					inHandler = System.Threading.Interlocked.CompareExchange(ref LoadMoreEvent, newValue, handler);
				} while (inHandler != handler);
			}
			remove
			{
				EventHandler handler, inHandler = LoadMoreEvent;
				do
				{
					handler = inHandler;
					EventHandler newValue = (EventHandler)Delegate.Remove(handler, value);
					inHandler = System.Threading.Interlocked.CompareExchange(ref LoadMoreEvent, newValue, handler);
				} while (inHandler != handler);
			}
		}

		/// <summary>
		/// Cells whose value equals this string count as empty when deciding which columns to hide.
		/// </summary>
		public const string NullValue = "NULL";

		/// <summary>
		/// Row tag that marks the "Get More" row, so it can be found for removal and recognised on
		/// click.
		/// </summary>
		const string kButtonTag = "LoadMoreButton";

		/// <summary>
		/// True while SetViews rebuilds the combo box, so the selection change this causes does not
		/// trigger a reset and reload.
		/// </summary>
		bool ViewChanged = false;
		/// <summary>
		/// Remembered so EndProgress can restore the selector's visibility after a load.
		/// </summary>
		bool isMultiView = false;
		/// <summary>
		/// Set by the Cancel button and cleared by BeginProgress; callers read it through
		/// IsProgressCancellationRequested.
		/// </summary>
		bool IsCancelled = false;
		int PreviewCount = 0;

		Timer PreviewTimer = new Timer();
		/// <summary>
		/// Start angle of the spinner arc in degrees, kept between 0 and 350.
		/// </summary>
		float RotationAngle = 0F;

		public PreviewPage()
		{
			InitializeComponent();

			// Always fill the entire grid - columns and rows.
			dataGridViewPreviewResults.ColumnAdded += new DataGridViewColumnEventHandler((a, b) =>
				{
					b.Column.FillWeight = 1;
				});

			// Each 50 ms tick turns the arc by 10 degrees, so one full turn takes 36 ticks, about
			// 1.8 seconds.
			PreviewTimer.Interval = 50;
			PreviewTimer.Tick += new EventHandler(bufferedPanelProgress_Tick);
		}

		public void Reset()
		{
			dataGridViewPreviewResults.Rows.Clear();
			dataGridViewPreviewResults.Columns.Clear();
		}

		public void SetViews(IEnumerable<PreviewView> views)
		{
			// A null sequence becomes an empty list, so the checks below never see null.
			var viewsList = views != null ? views.ToList() : null ?? new List<PreviewView>();

			// Read before the items are cleared, because clearing loses the current selection.
			var curTag = SelectedViewTag;

			// Do nothing if views are the same
			if (AreViewsEqual(viewsList))
			{
				// When the views are the same, only the panel visibility is refreshed and the grid
				// keeps its data.
				panelPreviewViewSelector.Visible = viewsList.Count > 1;
				return;
			}

			ViewChanged = true;
			try
			{
				comboBoxPreviewViews.BeginUpdate();
				comboBoxPreviewViews.Items.Clear();

				comboBoxPreviewViews.Items.AddRange(viewsList.ToArray());

				// Reselect current selection
				var idx = viewsList.FindIndex(v => { return object.Equals(v.Tag, curTag); });
				// If the old tag is gone, the first view is chosen; an empty list leaves the index
				// at -1, meaning no selection.
				if (idx < 0 && viewsList.Count > 0)
					idx = 0;
				comboBoxPreviewViews.SelectedIndex = idx;

				isMultiView = viewsList.Count > 1;
				labelPreviewView.Visible = isMultiView;
				comboBoxPreviewViews.Visible = isMultiView;
				panelPreviewViewSelector.Visible = isMultiView;
			}
			finally
			{
				comboBoxPreviewViews.EndUpdate();
				ViewChanged = false;
			}
		}

		public void BeginProgress()
		{
			// Never cancelled
			IsCancelled = false;
			PreviewCount = 0;

			// UI
			buttonCancel.Enabled = true;
			// Disabled during a load so switching views cannot reset the grid mid-fill.
			comboBoxPreviewViews.Enabled = false;
			panelProgress.Visible = true;

			UpdatePreviewCount();
			RotationAngle = 0;
			PreviewTimer.Start();
			bufferedPanelProgress.Visible = true;
		}

		public void EndProgress()
		{
			// Reset the UI
			buttonCancel.Enabled = false;
			comboBoxPreviewViews.Enabled = true;
			panelProgress.Visible = false;

			labelProgress.Text = IsCancelled
					? "Operation cancelled."
					: "Load completed.";
			labelPreviewView.Visible = isMultiView;
			comboBoxPreviewViews.Visible = isMultiView;
			panelPreviewViewSelector.Visible = isMultiView;

			PreviewTimer.Stop();
			bufferedPanelProgress.Visible = false;
		}

		public void BeginGridUpdate()
		{
			dataGridViewPreviewResults.SuspendLayout();
			// Sends message 11 with wParam zero after suspending layout; EndGridUpdate sends it
			// again with 1, so the two calls must be paired around a batch of row and column
			// additions.
			SendMessage(dataGridViewPreviewResults.Handle, 11, IntPtr.Zero, IntPtr.Zero);
		}

		public void EndGridUpdate()
		{
			SendMessage(dataGridViewPreviewResults.Handle, 11, new IntPtr(1), IntPtr.Zero);
			dataGridViewPreviewResults.ResumeLayout();
			// Forces a repaint of everything added while the grid was held.
			dataGridViewPreviewResults.Invalidate();
		}

		public void IncrementRequestCount()
		{
			PreviewCount++;
			UpdatePreviewCount();
		}

		/// <summary>
		/// Order matters: the index column is added first so it holds numbers and is never seen as
		/// empty, and widths are fitted after hiding so only visible columns are measured.
		/// </summary>
		public void ProcessLoadedData(bool full = true)
		{
			AddRecordIndexColumn();
			AutoHideEmptyColumns();

			if (full)
				AutoFitColumnWidth();
		}

		public DataGridViewColumn AddColumn(string name, string headerText)
		{
			// Add it
			return dataGridViewPreviewResults.Columns[dataGridViewPreviewResults.Columns.Add(name, headerText)];
		}

		public DataGridViewRow AddRow()
		{
			// Add it
			return dataGridViewPreviewResults.Rows[dataGridViewPreviewResults.Rows.Add()];
		}

		void AddRecordIndexColumn()
		{
			// Checked on the header text so that repeated calls do not stack more "#" columns.
			if (dataGridViewPreviewResults.Columns.Count > 0 && dataGridViewPreviewResults.Columns[0].HeaderText != "#")
				dataGridViewPreviewResults.Columns.Insert(0, new DataGridViewLinkColumn()
						{
							AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
							DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter },
							Frozen = true,
							HeaderText = "#",
							LinkBehavior = LinkBehavior.HoverUnderline,
							MinimumWidth = 50,
							ReadOnly = true,
							Resizable = DataGridViewTriState.False,
							SortMode = DataGridViewColumnSortMode.Automatic,
							Width = 50,
						});

			// Numbers are one-based by position, so the third row gets 3; this rewrites cell 0 of
			// every row on each call.
			foreach (DataGridViewRow row in dataGridViewPreviewResults.Rows)
				row.Cells[0].Value = row.Index + 1;
		}

		void AutoFitColumnWidth()
		{
			if (dataGridViewPreviewResults.Rows.Count > 0)
				foreach (DataGridViewColumn column in dataGridViewPreviewResults.Columns)
					if (column.Visible)
						column.Width = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
		}

		void AutoHideEmptyColumns()
		{
			// With no rows nothing is hidden, and the panel listing hidden columns is collapsed.
			if (dataGridViewPreviewResults.Rows.Count == 0)
			{
				AutoHideEmptyColumnsPanel(false);
				return;
			}

			var emptyColumns = GetEmptyColumns();
			var emptyColumnNames = new List<string>();
			foreach (DataGridViewColumn column in dataGridViewPreviewResults.Columns)
			{
				column.Visible = !emptyColumns.Contains(column.Index);
				if (!column.Visible)
					emptyColumnNames.Add(column.HeaderText);
			}

			// For example, two hidden columns A and B give "2 Hidden columns:" followed by a line
			// "A, B"; with none, the old text stays but its panel is collapsed.
			if (emptyColumns.Length > 0)
				textBoxHiddenColumns.Text = string.Format("{0} Hidden columns:", emptyColumnNames.Count) + Environment.NewLine + string.Join(", ", emptyColumnNames.ToArray());

			AutoHideEmptyColumnsPanel(emptyColumns.Length != 0);
		}

		/// <summary>
		/// Starts with every column index as a candidate and, row by row, drops any column whose
		/// cell holds a value that is non-null, not blank after trimming, and not equal to
		/// NullValue. What remains are the columns empty in every row; a column holding only null,
		/// "  " and "NULL" survives and is returned.
		/// </summary>
		int[] GetEmptyColumns()
		{
			var emptyColumns = new List<int>(Enumerable.Range(0, dataGridViewPreviewResults.ColumnCount));

			foreach (DataGridViewRow row in dataGridViewPreviewResults.Rows)
			{
				var removeColumns = new List<int>();
				foreach (var i in emptyColumns)
				{
					var col = row.Cells[i];
					var colVal = col.Value;
					if (colVal != null && (colVal.ToString().Trim().Length > 0) && !object.Equals(colVal, NullValue))
						removeColumns.Add(i);
				}

				// Removed after the inner loop because the candidate list cannot change while it
				// is being enumerated.
				foreach (var ci in removeColumns)
					emptyColumns.Remove(ci);
			}

			return emptyColumns.ToArray();
		}

		void AutoHideEmptyColumnsPanel(bool show)
		{
			splitContainerPreview.Panel2Collapsed = !show;
		}

		public bool IsInitialized { get { return dataGridViewPreviewResults.Columns.Count > 0; } }
		public object SelectedViewTag { get { return (comboBoxPreviewViews.SelectedItem as PreviewView)?.Tag; } }
		public bool IsProgressCancellationRequested { get { return IsCancelled; } }

		/// <summary>
		/// True appends a highlighted row tagged with kButtonTag, puts the caption in cell 0 and
		/// scrolls to it; setting true twice adds two such rows. False removes only the first
		/// tagged row found.
		/// </summary>
		public bool IsLoadMoreVisible
		{
			set
			{
				if (value)
				{
					var row = dataGridViewPreviewResults.Rows[dataGridViewPreviewResults.Rows.Add()];
					row.Tag = kButtonTag;
					row.DefaultCellStyle.BackColor = System.Drawing.Color.AliceBlue;
					row.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.AliceBlue;
					row.Cells[0].Value = "Get More ...";
					dataGridViewPreviewResults.FirstDisplayedScrollingRowIndex = dataGridViewPreviewResults.Rows.Count - 1;
				}
				else
				{
					var row = dataGridViewPreviewResults.Rows.OfType<DataGridViewRow>().FirstOrDefault(a => a.Tag != null && (a.Tag?.ToString() == kButtonTag));
					if (row != null)
						dataGridViewPreviewResults.Rows.Remove(row);
				}
			}
		}

		/// <summary>
		/// LoadPreview is raised before the base load so that handlers can fill the grid first.
		/// </summary>
		protected override void LoadData()
		{
			if (LoadPreviewEvent != null)
				LoadPreviewEvent(this, null);

			base.LoadData();
		}

		void dataGridViewPreviewResults_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 0)
				ShowRecordDetails(e.RowIndex);
		}

		void dataGridViewPreviewResults_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			ShowRecordDetails(e.RowIndex);
		}

		/// <summary>
		/// Negative indexes come from header clicks and are ignored. The tagged row raises LoadMore
		/// when a handler exists. Otherwise the row's non-empty cells, skipping column 0 which
		/// holds the row number, are copied by header text into the details dialog. Any exception
		/// is shown instead of being passed on.
		/// </summary>
		void ShowRecordDetails(int rowIndex)
		{
			if (rowIndex < 0)
				return;

			try
			{
				var row = dataGridViewPreviewResults.Rows[rowIndex];
				if (row.Tag?.ToString() == kButtonTag && LoadMoreEvent != null)
				{
					LoadMoreEvent(this, null);
					return;
				}

				// Copy data to the dialog
				var record = new System.Collections.Specialized.NameValueCollection();
				for (int columnIdx = 1; columnIdx < dataGridViewPreviewResults.Columns.Count; columnIdx++)
				{
					var value = Convert.ToString(row.Cells[columnIdx].Value);
					if (!string.IsNullOrEmpty(value))
						record.Add(dataGridViewPreviewResults.Columns[columnIdx].HeaderText, value);
				}

				// Show it
				new RecordDetailsDlg() { Record = record }.ShowDialog();
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		// Deselect select-all for # column
		void dataGridViewPreviewResults_SelectionChanged(object sender, EventArgs e)
		{
			// Only the first selected cell is checked, so a selection starting in the "#" column
			// is cleared entirely.
			if (dataGridViewPreviewResults.SelectedCells.Count > 0 && dataGridViewPreviewResults.SelectedCells[0].OwningColumn.Index == 0)
				dataGridViewPreviewResults.ClearSelection();
		}

		void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// When this returns null the clipboard is left unchanged.
			var data = dataGridViewPreviewResults.GetClipboardContent();
			if (data != null)
				Clipboard.SetDataObject(data);
		}

		void comboBoxPreviewViews_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ViewChanged)
				return;

			// The grid is cleared first so the new view's columns do not mix with the old ones.
			Reset();
			LoadData();
		}

		/// <summary>
		/// Views match only when the count and each position's name and tag are equal, so a
		/// reordered list counts as different.
		/// </summary>
		bool AreViewsEqual(List<PreviewView> views)
		{
			if (comboBoxPreviewViews.Items.Count != views.Count)
				return false;

			for (int i = 0; i < views.Count; i++)
			{
				var viewItem = comboBoxPreviewViews.Items[i] as PreviewView;
				if (viewItem == null || viewItem.Name != views[i].Name || !object.Equals(viewItem.Tag, views[i].Tag))
					return false;
			}

			return true;
		}

		void buttonCancel_Click(object sender, EventArgs e)
		{
			IsCancelled = true;
			buttonCancel.Enabled = false;
			labelProgress.Text = "Cancelling ...";
			// Pumps pending messages so the new label shows while a load loop keeps the UI thread
			// busy.
			Application.DoEvents();
		}

		void bufferedPanelProgress_Tick(object sender, EventArgs e)
		{
			RotationAngle = (RotationAngle + 10) % 360;
			bufferedPanelProgress.Refresh();
		}

		void bufferedPanelProgress_Paint(object sender, PaintEventArgs e)
		{
			var graphics = e.Graphics;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			int margin = 3;
			float penWidth = 4F;
			// The pen is 4 wide and the ellipse is inset 3 pixels, so on the 22 by 22 panel the
			// circle's box is 16 by 16.
			var bounds = new Rectangle(margin, margin, bufferedPanelProgress.Width - margin * 2, bufferedPanelProgress.Height - margin * 2);

			using (var trackPen = new Pen(Color.FromArgb(50, 100, 100, 100), penWidth))
				graphics.DrawEllipse(trackPen, bounds);

			using (var arcPen = new Pen(Color.FromArgb(255, 0, 100, 177), penWidth))
			{
				arcPen.StartCap = LineCap.Round;
				arcPen.EndCap = LineCap.Round;
				// Draws a 50-degree arc over a faint full circle; the tick handler moves its start
				// angle.
				graphics.DrawArc(arcPen, bounds, RotationAngle, 50F);
			}
		}

		void UpdatePreviewCount()
		{
			// Shows the next row to fetch, so after two increments it reads row 3.
			labelProgress.Text = string.Format("Getting preview of row {0}...", PreviewCount + 1);
		}

		#region Progress indicator
		/// <summary>
		/// Double-buffered panel for the spinner that paints its own background with the parent's
		/// colour, since its BackColor is set to Transparent, so each 50 ms refresh does not
		/// flicker.
		/// </summary>
		sealed class BufferedPanel : Panel
		{
			public BufferedPanel()
			{
				DoubleBuffered = true;
				SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
				UpdateStyles();
			}

			protected override void OnPaintBackground(PaintEventArgs e)
			{
				e.Graphics.Clear((Parent != null ? Parent.BackColor : SystemColors.Control));
			}
		}
		#endregion

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private extern static IntPtr SendMessage(IntPtr Handle, Int32 msg, IntPtr wParam, IntPtr lParam);

		#region Designer
		private IContainer components;

		private DataGridView dataGridViewPreviewResults;
		private GroupBox groupBoxHidedColums;
		private TextBox textBoxHiddenColumns;
		private SplitContainer splitContainerPreview;
		private ContextMenuStrip contextMenuStripPreview;
		private ToolStripMenuItem copyToolStripMenuItem;
		private Panel panelPreviewViewSelector;
		private Label labelPreviewView;
		private ComboBox comboBoxPreviewViews;
		private Panel panelProgress;
		private Label labelProgress;
		private Button buttonCancel;
		private BufferedPanel bufferedPanelProgress;

		/// <summary>
		/// Disposes the designer container, which owns the context menu.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and wires up the grid, menu, combo box, cancel button and spinner
		/// paint handlers used above.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridViewPreviewResults = new System.Windows.Forms.DataGridView();
			this.groupBoxHidedColums = new System.Windows.Forms.GroupBox();
			this.textBoxHiddenColumns = new System.Windows.Forms.TextBox();
			this.splitContainerPreview = new System.Windows.Forms.SplitContainer();
			this.contextMenuStripPreview = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelPreviewViewSelector = new System.Windows.Forms.Panel();
			this.labelPreviewView = new System.Windows.Forms.Label();
			this.comboBoxPreviewViews = new System.Windows.Forms.ComboBox();
			this.panelProgress = new System.Windows.Forms.Panel();
			this.labelProgress = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.bufferedPanelProgress = new WelreRio.SqlServer.SSIS.PreviewPage.BufferedPanel();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreviewResults)).BeginInit();
			this.groupBoxHidedColums.SuspendLayout();
			this.splitContainerPreview.Panel1.SuspendLayout();
			this.splitContainerPreview.Panel2.SuspendLayout();
			this.splitContainerPreview.SuspendLayout();
			this.contextMenuStripPreview.SuspendLayout();
			this.panelPreviewViewSelector.SuspendLayout();
			this.panelProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridViewPreviewResults
			// 
			this.dataGridViewPreviewResults.AllowUserToAddRows = false;
			this.dataGridViewPreviewResults.AllowUserToDeleteRows = false;
			this.dataGridViewPreviewResults.AllowUserToResizeRows = false;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Info;
			this.dataGridViewPreviewResults.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewPreviewResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewPreviewResults.ContextMenuStrip = this.contextMenuStripPreview;
			this.dataGridViewPreviewResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewPreviewResults.Location = new System.Drawing.Point(0, 0);
			this.dataGridViewPreviewResults.Name = "dataGridViewPreviewResults";
			this.dataGridViewPreviewResults.ReadOnly = true;
			this.dataGridViewPreviewResults.RowHeadersVisible = false;
			this.dataGridViewPreviewResults.Size = new System.Drawing.Size(300, 200);
			this.dataGridViewPreviewResults.TabIndex = 1;
			this.dataGridViewPreviewResults.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPreviewResults_CellContentClick);
			this.dataGridViewPreviewResults.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPreviewResults_CellDoubleClick);
			this.dataGridViewPreviewResults.SelectionChanged += new System.EventHandler(this.dataGridViewPreviewResults_SelectionChanged);
			// 
			// groupBoxHidedColums
			// 
			this.groupBoxHidedColums.Controls.Add(this.textBoxHiddenColumns);
			this.groupBoxHidedColums.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxHidedColums.Location = new System.Drawing.Point(0, 0);
			this.groupBoxHidedColums.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.groupBoxHidedColums.Name = "groupBoxHidedColums";
			this.groupBoxHidedColums.Size = new System.Drawing.Size(300, 58);
			this.groupBoxHidedColums.TabIndex = 2;
			this.groupBoxHidedColums.TabStop = false;
			this.groupBoxHidedColums.Text = "Column mappings (empty columns were hidden):";
			// 
			// textBoxHiddenColumns
			// 
			this.textBoxHiddenColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxHiddenColumns.Location = new System.Drawing.Point(3, 17);
			this.textBoxHiddenColumns.Multiline = true;
			this.textBoxHiddenColumns.Name = "textBoxHiddenColumns";
			this.textBoxHiddenColumns.ReadOnly = true;
			this.textBoxHiddenColumns.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxHiddenColumns.Size = new System.Drawing.Size(294, 38);
			this.textBoxHiddenColumns.TabIndex = 0;
			// 
			// splitContainerPreview
			// 
			this.splitContainerPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerPreview.Location = new System.Drawing.Point(0, 0);
			this.splitContainerPreview.Name = "splitContainerPreview";
			this.splitContainerPreview.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerPreview.Panel1
			// 
			this.splitContainerPreview.Panel1.Controls.Add(this.dataGridViewPreviewResults);
			// 
			// splitContainerPreview.Panel2
			// 
			this.splitContainerPreview.Panel2.Controls.Add(this.groupBoxHidedColums);
			this.splitContainerPreview.Size = new System.Drawing.Size(300, 262);
			this.splitContainerPreview.SplitterDistance = 200;
			this.splitContainerPreview.TabIndex = 3;
			// 
			// contextMenuStripPreview
			// 
			this.contextMenuStripPreview.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem});
			this.contextMenuStripPreview.Name = "contextMenuStripPreview";
			this.contextMenuStripPreview.Size = new System.Drawing.Size(181, 48);
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
			// 
			// panelPreviewViewSelector
			// 
			this.panelPreviewViewSelector.Controls.Add(this.comboBoxPreviewViews);
			this.panelPreviewViewSelector.Controls.Add(this.labelPreviewView);
			this.panelPreviewViewSelector.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPreviewViewSelector.Location = new System.Drawing.Point(0, 0);
			this.panelPreviewViewSelector.Name = "panelPreviewViewSelector";
			this.panelPreviewViewSelector.Size = new System.Drawing.Size(300, 28);
			this.panelPreviewViewSelector.TabIndex = 4;
			this.panelPreviewViewSelector.Visible = false;
			// 
			// labelPreviewView
			// 
			this.labelPreviewView.AutoSize = true;
			this.labelPreviewView.Location = new System.Drawing.Point(0, 5);
			this.labelPreviewView.Name = "labelPreviewView";
			this.labelPreviewView.Size = new System.Drawing.Size(34, 13);
			this.labelPreviewView.TabIndex = 0;
			this.labelPreviewView.Text = "View:";
			// 
			// comboBoxPreviewViews
			// 
			this.comboBoxPreviewViews.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxPreviewViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPreviewViews.FormattingEnabled = true;
			this.comboBoxPreviewViews.Location = new System.Drawing.Point(40, 3);
			this.comboBoxPreviewViews.Name = "comboBoxPreviewViews";
			this.comboBoxPreviewViews.Size = new System.Drawing.Size(260, 21);
			this.comboBoxPreviewViews.TabIndex = 1;
			this.comboBoxPreviewViews.SelectedIndexChanged += new System.EventHandler(this.comboBoxPreviewViews_SelectedIndexChanged);
			// 
			// panelProgress
			// 
			this.panelProgress.Controls.Add(this.buttonCancel);
			this.panelProgress.Controls.Add(this.labelProgress);
			this.panelProgress.Controls.Add(this.bufferedPanelProgress);
			this.panelProgress.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelProgress.Location = new System.Drawing.Point(0, 28);
			this.panelProgress.Name = "panelProgress";
			this.panelProgress.Size = new System.Drawing.Size(300, 28);
			this.panelProgress.TabIndex = 5;
			this.panelProgress.Visible = false;
			// 
			// bufferedPanelProgress
			// 
			this.bufferedPanelProgress.BackColor = System.Drawing.Color.Transparent;
			this.bufferedPanelProgress.Location = new System.Drawing.Point(0, 2);
			this.bufferedPanelProgress.Name = "bufferedPanelProgress";
			this.bufferedPanelProgress.Size = new System.Drawing.Size(22, 22);
			this.bufferedPanelProgress.TabIndex = 2;
			this.bufferedPanelProgress.Paint += new System.Windows.Forms.PaintEventHandler(this.bufferedPanelProgress_Paint);
			// 
			// labelProgress
			// 
			this.labelProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelProgress.Location = new System.Drawing.Point(26, 7);
			this.labelProgress.Name = "labelProgress";
			this.labelProgress.Size = new System.Drawing.Size(207, 13);
			this.labelProgress.TabIndex = 0;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(213, 1);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(87, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// PreviewPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainerPreview);
			this.Controls.Add(this.panelProgress);
			this.Controls.Add(this.panelPreviewViewSelector);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "PreviewPage";
			this.Size = new System.Drawing.Size(300, 262);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreviewResults)).EndInit();
			this.groupBoxHidedColums.ResumeLayout(false);
			this.groupBoxHidedColums.PerformLayout();
			this.splitContainerPreview.Panel1.ResumeLayout(false);
			this.splitContainerPreview.Panel2.ResumeLayout(false);
			this.splitContainerPreview.ResumeLayout(false);
			this.contextMenuStripPreview.ResumeLayout(false);
			this.panelPreviewViewSelector.ResumeLayout(false);
			this.panelPreviewViewSelector.PerformLayout();
			this.panelProgress.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Immutable name and tag pair used as a combo box item; ToString returns the name so the
		/// list displays it, while the tag identifies the view to the loader.
		/// </summary>
		internal sealed class PreviewView
		{
			readonly string name;
			readonly object tag;

			public PreviewView(string name, object tag)
			{
				this.name = name;
				this.tag = tag;
			}

			public override string ToString()
			{
				return Name;
			}

			public string Name { get { return name; } }
			public object Tag { get { return tag; } }
		}
	}
}

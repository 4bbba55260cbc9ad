/*
 * Shows a read-only grid preview of rows that outside code supplies through AddColumn and AddRow,
 * asking for data by raising LoadPreview from LoadData and LoadMore from a clickable trailing row.
 * Callers wrap a load in BeginProgress/EndProgress, which run a spinner timer, a Cancel button and
 * a request counter, and in BeginGridUpdate/EndGridUpdate, which pause redrawing. After loading,
 * ProcessLoadedData adds a numbered link column, hides columns with no values and sizes the rest.
 * SetViews fills a view combo box, and choosing another view clears the grid and loads again. The
 * Cancel button only sets a flag, which the loading code reads through
 * IsProgressCancellationRequested.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class PreviewPage : DataFlowComponentPage
    {
        #region Nested type: BufferedPanel

        /// <summary>
        /// A panel that paints through a back buffer, so the spinner redrawn every 50 ms does not
        /// flicker.
        /// </summary>
        private sealed class BufferedPanel : Panel
        {
            #region Constructors

            public BufferedPanel()
            {
                DoubleBuffered = true;
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                UpdateStyles();
            }

            #endregion

            #region Protected members

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                // Replaces default background painting by clearing to the parent's BackColor, or
                // SystemColors.Control when there is no parent, so the designer's Transparent
                // BackColor never triggers transparent painting.
                e.Graphics.Clear(Parent?.BackColor ?? SystemColors.Control);
            }

            #endregion
        }

        #endregion

        #region Nested type: PreviewView

        /// <summary>
        /// Name is what the combo box shows, through ToString; Tag is compared with Equals to keep
        /// the same view selected across SetViews calls.
        /// </summary>
        internal sealed class PreviewView
        {
            #region Constructors

            public PreviewView(string name, object tag)
            {
                Name = name;
                Tag = tag;
            }

            #endregion

            #region Public members

            public string Name { get; }

            public object Tag { get; }

            public override string ToString()
            {
                return Name;
            }

            #endregion
        }
        #endregion

        #region Constructors

        public PreviewPage()
        {
            InitializeComponent();

            // DataGridView rejects columns once the total FillWeight passes 65535, and the default
            // weight is 100, so a weight of 1 lets very wide result sets load.
            dataGridView.ColumnAdded += (a, b) => b.Column.FillWeight = 1;

            // At 10 degrees per tick, the spinner turns once every 36 ticks, about 1.8 seconds.
            progressTimer.Interval = 50;
            progressTimer.Tick += ProgressTimer_Tick;
        }

        #endregion

        #region Public members

        public event EventHandler LoadPreview;
        public event EventHandler LoadMore;

        public void Reset()
        {
            dataGridView.Rows.Clear();
            dataGridView.Columns.Clear();
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        /// Rebuilds the combo only when names or tags differ. It keeps the old selection by tag,
        /// falls back to the first view, and leaves nothing selected for an empty list. Example:
        /// old tag B, new list [A, B] gives index 1; old tag C gives index 0.
        /// </summary>
        public void SetViews(IEnumerable<PreviewView> views)
        {
            var vList = views?.ToList() ?? new List<PreviewView>();
            // Read before Items.Clear, which drops the current selection.
            var selectedTag = SelectedViewTag;

            if (AreViewsSame(vList))
            {
                // Same list, so the items and selection stay as they are and only the panel's
                // visibility is refreshed.
                panelViews.Visible = vList.Count > 1;
            }
            else
            {
                // Clearing the items and setting SelectedIndex can both raise
                // SelectedIndexChanged, and this flag stops that handler from resetting and
                // reloading the grid.
                bViewLoading = true;
                try
                {
                    comboBoxViews.BeginUpdate();
                    comboBoxViews.Items.Clear();
                    comboBoxViews.Items.AddRange(vList.ToArray());
                    var index = vList.FindIndex(b => Equals(b.Tag, selectedTag));
                    if (index < 0 && vList.Count > 0)
                    {
                        index = 0;
                    }

                    // An index of -1, for an empty list, leaves nothing selected.
                    comboBoxViews.SelectedIndex = index;

                    bMultipleViews = vList.Count > 1;
                    labelViews.Visible = bMultipleViews;
                    comboBoxViews.Visible = bMultipleViews;
                    panelViews.Visible = bMultipleViews;
                }
                finally
                {
                    comboBoxViews.EndUpdate();

                    bViewLoading = false;
                }
            }
        }

        /// <summary>
        /// Clears the cancel flag and request count left from the previous load. It also disables
        /// the combo box so the view cannot change while loading.
        /// </summary>
        public void BeginProgress()
        {
            bProgressCancellationRequested = false;
            iRequestCount = 0;

            buttonCancelPreview.Enabled = true;
            comboBoxViews.Enabled = false;
            panelProgress.Visible = true;
            UpdateRequestCount();

            fProgressRotation = 0;
            progressTimer.Start();

            animationPanel.Visible = true;
        }

        public void EndProgress()
        {
            buttonCancelPreview.Enabled = false;
            comboBoxViews.Enabled = true;
            // The label text depends on whether Cancel was pressed during this load.
            labelProgress.Text = bProgressCancellationRequested ? Resources.PreviewCancelled : Resources.PreviewReady;
            // Restores the view controls from bMultipleViews as SetViews last left it.
            labelViews.Visible = bMultipleViews;
            comboBoxViews.Visible = bMultipleViews;
            panelViews.Visible = bMultipleViews;
            panelProgress.Visible = false;

            progressTimer.Stop();

            animationPanel.Visible = false;
        }

        /// <summary>
        /// Must be paired with EndGridUpdate. WM_SETREDRAW with wParam 0 stops the grid from
        /// painting, and it stays frozen until redraw is turned back on.
        /// </summary>
        public void BeginGridUpdate()
        {
            // Disabling control rederering to increase performance
            dataGridView.SuspendLayout();
            SendMessage(dataGridView.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        public void EndGridUpdate()
        {
            // Re-enabling control redering
            SendMessage(dataGridView.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            dataGridView.ResumeLayout();
            // Changes made while redraw was off were never painted, so a full repaint is forced.
            dataGridView.Invalidate();
        }

        /// <summary>
        /// After n calls the label shows n + 1, because UpdateRequestCount adds one.
        /// </summary>
        public void IncrementRequestCount()
        {
            iRequestCount++;
            UpdateRequestCount();
        }

        /// <summary>
        /// The order matters. The browse column goes in first, so it is column 0 and its row
        /// numbers exist before the empty-column check, which means it is never hidden. Widths are
        /// then set only for columns still visible.
        /// </summary>
        public void ProcessLoadedData(bool resizeColumns = true)
        {
            EnsureBrowseColumn();
            PopulateEmptyColumnWarning();

            if (resizeColumns)
                AdjustColumnsWidth();
        }

        public DataGridViewColumn AddColumn(string name, string headerText)
        {
            // Columns.Add returns the new index, which is used to fetch the created column object.
            return dataGridView.Columns[dataGridView.Columns.Add(name, headerText)];
        }

        public DataGridViewRow AddRow()
        {
            return dataGridView.Rows[dataGridView.Rows.Add()];
        }

        #endregion

        #region Private members

        /// <summary>
        /// Inserts a column with browse ("..." in a grid) in the leftmost position, only if it is not inserted already
        /// </summary>
        private void EnsureBrowseColumn()
        {
            const int columnIndex = 0;
            // The column's presence is detected by the first column's header text. Nothing is
            // inserted when the grid has no columns.
            if (dataGridView.Columns.Count > 0 && dataGridView.Columns[0].HeaderText != Resources.BrowseColumn)
            {
                dataGridView.Columns.Insert(
                    columnIndex, 
                    new DataGridViewLinkColumn
                    {
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        DefaultCellStyle =
                            new DataGridViewCellStyle
                            {
                                Alignment = DataGridViewContentAlignment.MiddleCenter
                            },
                        Frozen = true,
                        HeaderText = Resources.BrowseColumn,
                        LinkBehavior = LinkBehavior.HoverUnderline,
                        MinimumWidth = 50,
                        ReadOnly = true,
                        Resizable = DataGridViewTriState.False,
                        SortMode = DataGridViewColumnSortMode.Automatic,
                        Width = 50
                    });
            }

            // Runs on every call, writing each row's 1-based position into column 0, including any
            // load-more row present at the time.
            foreach (DataGridViewRow row in dataGridView.Rows)
                row.Cells[columnIndex].Value = row.Index + 1;
        }

        private void AdjustColumnsWidth()
        {
            // With no rows, column widths are left as they are.
            if (dataGridView.Rows.Count <= 0) 
                return;
            
            foreach (var c in dataGridView.Columns.OfType<DataGridViewColumn>().Where(c => c.Visible))
            {
                // Each visible column gets the width GetPreferredWidth reports for the
                // AllCells mode. Hidden empty columns are skipped.
                c.Width = c.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
            }
        }

        private void PopulateEmptyColumnWarning()
        {
            // With no rows, the summary is collapsed and column visibility is not touched.
            if (dataGridView.Rows.Count == 0)
            {
                SetPreviewRowSummaryVisibility(false);
                return;
            }

            var emptyColumnIndices = GetEmptyColumnIndices();
            var hiddenColumnNames = new List<string>();

            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                // Visibility is recomputed on each call, so a column hidden earlier shows again
                // once any row has a value in it.
                column.Visible = !emptyColumnIndices.Contains(column.Index);
                if (!column.Visible)
                    hiddenColumnNames.Add(column.HeaderText);
            }

            if (emptyColumnIndices.Length > 0)
            {
                // The text is the formatted count followed by the hidden headers joined with "; ".
                // When no column is empty, the old text stays but its panel is collapsed.
                textBoxEmptyColumns.Text = string.Format(Resources.EmptyColumns, hiddenColumnNames.Count) +
                      " " + string.Join("; ", hiddenColumnNames.ToArray());
            }

            SetPreviewRowSummaryVisibility(emptyColumnIndices.Length > 0);
        }

        /// <summary>
        /// Starts from every column index and drops a column as soon as any row holds a value that
        /// is not null, not blank after trimming and not equal to Resources.NULLValue. Example:
        /// three columns and one row [1, "", "x"] leave [1].
        /// </summary>
        private int[] GetEmptyColumnIndices()
        {
            var nullIndices = new List<int>(Enumerable.Range(0, dataGridView.ColumnCount));
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var toRemove = new List<int>();
                foreach (var i in nullIndices)
                {
                    var val = row.Cells[i].Value;
                    if (val != null &&
                        val.ToString().Trim().Length > 0 && !Equals(val, Resources.NULLValue))
                    {
                        // Removals are gathered first because changing nullIndices inside its own
                        // foreach would throw InvalidOperationException.
                        toRemove.Add(i);
                    }
                }

                foreach (var i in toRemove)
                    nullIndices.Remove(i);
            }

            return nullIndices.ToArray();
        }

        private void SetPreviewRowSummaryVisibility(bool isVisible)
        {
            // Panel2 holds the summary group box, and collapsing it gives the grid the full
            // height.
            splitContainer1.Panel2Collapsed = !isVisible;
        }

        #endregion

        #region Protected members

        protected override void LoadData()
        {
            // LoadPreview is raised with null event args before the base page's LoadData runs.
            LoadPreview?.Invoke(this, null);

            base.LoadData();
        }

        /// <summary>
        /// Set while SetViews rebuilds the combo box, so the selection handler does not reload.
        /// </summary>
        private bool bViewLoading;
        /// <summary>
        /// Remembered so EndProgress can restore the view controls that BeginProgress leaves in
        /// place.
        /// </summary>
        private bool bMultipleViews;
        private bool bProgressCancellationRequested;
        private int iRequestCount;
        /// <summary>
        /// Spinner start angle in degrees, kept in the range 0 to 350 in steps of 10.
        /// </summary>
        private float fProgressRotation;

        #endregion

        #region Public properties

        public const string NullValue = "NULL";
          /// <summary>
          /// False after Reset, true once any column has been added.
          /// </summary>
          public bool IsInitialized => dataGridView.Columns.Count > 0;
        public object SelectedViewTag => (comboBoxViews.SelectedItem as PreviewView)?.Tag;
        public bool IsProgressCancellationRequested => bProgressCancellationRequested;

        /// <summary>
        /// Setter only. True appends a row tagged LoadMoreTag with the load-more text in its first
        /// cell and scrolls to it, and each true appends another such row. False removes only the
        /// first row with that tag.
        /// </summary>
        public bool IsLoadMoreVisible
        {
            set
            {
                if (value)
                {
                    var row = dataGridView.Rows[dataGridView.Rows.Add()];
                    row.Tag = Resources.LoadMoreTag;
                    row.DefaultCellStyle.BackColor = Color.AliceBlue;
                    row.DefaultCellStyle.SelectionBackColor = Color.AliceBlue;
                    row.Cells[0].Value = Resources.LoadMore;
                    dataGridView.FirstDisplayedScrollingRowIndex = dataGridView.Rows.Count - 1;
                }
                else
                {
                    var row = dataGridView.Rows.OfType<DataGridViewRow>().FirstOrDefault(a => a.Tag != null && a.Tag?.ToString() == Resources.LoadMoreTag);
                    if (row != null)
                        dataGridView.Rows.Remove(row);
                }
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Only link clicks in the number column open details here. A double-click on any cell
        /// reaches OpenRecordDetails through the designer's CellDoubleClick handler.
        /// </summary>
        private void dataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
                OpenRecordDetails(e.RowIndex);
        }

        private void OpenRecordDetails(int rowIndex)
        {
            // A row index of -1 means the header row.
            if (rowIndex < 0)
                return;

            try
            {
                var row = dataGridView.Rows[rowIndex];

                // The load-more row raises LoadMore instead of opening details. With no handler
                // attached, it falls through to the details dialog.
                if (row.Tag?.ToString() == Resources.LoadMoreTag && LoadMore != null)
                {
                    LoadMore(this, null);
                    return;
                }

                var record = new NameValueCollection();
                // Starts at 1 to skip the number column. It collects non-empty values keyed by
                // header text, and NameValueCollection merges duplicate headers under one key.
                for (var i = 1; i < dataGridView.Columns.Count; i++)
                {
                    var val = Convert.ToString(row.Cells[i].Value);
                    if (!string.IsNullOrEmpty(val))
                        record.Add(dataGridView.Columns[i].HeaderText, val);
                }

                new RecordDetailsDlg {Record = record}.ShowDialog();
            }
            catch (Exception ex)
            {
                // Any failure while building or showing the dialog is passed to
                // UtilsUI.ShowException instead of escaping the event.
                UtilsUI.ShowException(ex);
            }
        }

        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Only the first selected cell is checked. Clicking a number cell clears the
            // selection, so those cells never appear selected.
            if (dataGridView.SelectedCells.Count > 0 && dataGridView.SelectedCells[0].OwningColumn.Index == 0)
                dataGridView.ClearSelection();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var data = dataGridView.GetClipboardContent();
            // GetClipboardContent returns null when there is nothing to copy.
            if (data != null)
                Clipboard.SetDataObject(data);
        }

        /// <summary>
        /// Get whether left list is the same as the right one
        /// </summary>
        private bool AreViewsSame(List<PreviewView> right)
        {
            // Views count as the same only with equal count, order, names and tags, so a reordered
            // list triggers a rebuild.
            if (comboBoxViews.Items.Count != right.Count)
                return false;

            for (var i = 0; i < right.Count; i++)
            {
                var l = comboBoxViews.Items[i] as PreviewView;
                if (l == null || l.Name != right[i].Name || !Equals(l.Tag, right[i].Tag))
                    return false;
            }

            return true;
        }

        private void comboBoxViews_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (bViewLoading)
                return;

            // Clears the grid and reloads, and LoadPreview handlers can read the new
            // SelectedViewTag.
            Reset();
            LoadData();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Only requests cancellation. The loading code has to poll
            // IsProgressCancellationRequested and stop on its own.
            bProgressCancellationRequested = true;

            buttonCancelPreview.Enabled = false;
            labelProgress.Text = Resources.Canceling;

            // Handles pending messages so the disabled button and the new label text can paint
            // before control returns.
            Application.DoEvents();
        }

        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            // Wraps at a full turn: 350 + 10 gives 0.
            fProgressRotation = (fProgressRotation + 10) % 360;
            animationPanel.Refresh();
        }

        private void animationPanel_Paint(object sender, PaintEventArgs e)
        {
            var graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            const int inset = 3;
            const float penWidth = 4;

            // On the 22×22 panel this gives a 16×16 box at (3,3). The 4-pixel pen reaches 2 pixels
            // past the box edge, so the ring stays inside the panel.
            var bounds = new Rectangle(inset, inset,
                animationPanel.Width - inset * 2,
                animationPanel.Height - inset * 2);

            // Draw background circle
            using (var backgroundPen = new Pen(Color.FromArgb(50, 100, 100, 100), penWidth))
            {
                graphics.DrawEllipse(backgroundPen, bounds);
            }

            // Draw spinning arc
            using (var spinnerPen = new Pen(Color.FromArgb(255, 0, 100, 177), penWidth))
            {
                spinnerPen.StartCap = LineCap.Round;
                spinnerPen.EndCap = LineCap.Round;

                const float arcSweepAngle = 50;
                // A 50-degree arc drawn from the current angle over a faint grey full circle.
                // Advancing the angle each tick makes it appear to spin.
                graphics.DrawArc(spinnerPen, bounds, fProgressRotation, arcSweepAngle);
            }
        }

        #endregion

        #region Setup/Cleanup
        #region Instance data

        /// <summary>
        /// Win32 message number that turns a window's redrawing on or off.
        /// </summary>
        private const int WM_SETREDRAW = 11;

        /// <summary>
        /// This is the Windows Forms timer, so Tick runs on the UI thread and can touch controls
        /// directly.
        /// </summary>
        private Timer progressTimer = new Timer();
        private IContainer components;
        private DataGridView dataGridView;
        private GroupBox groupBoxSummary;
        private TextBox textBoxEmptyColumns;
        private SplitContainer splitContainer1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem copyToolStripMenuItem;
        private Panel panelViews;
        private Label labelViews;
        private ComboBox comboBoxViews;
        private Panel panelProgress;
        private Label labelProgress;
        private Button buttonCancelPreview;
        private BufferedPanel animationPanel;

        #endregion

        private void UpdateRequestCount()
        {
            // The shown count is one more than iRequestCount, so a fresh load reads 1.
            labelProgress.Text = string.Format(Resources.Loaded, iRequestCount + 1);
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
        /// Docked controls are laid out from the last added, so panelViews sits at the top,
        /// panelProgress below it, and the split container fills the rest. The grid is read-only,
        /// with no user-added or deleted rows and alternating rows in SystemColors.Info.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridView = new DataGridView();
            groupBoxSummary = new GroupBox();
            textBoxEmptyColumns = new TextBox();
            splitContainer1 = new SplitContainer();
            contextMenuStrip1 = new ContextMenuStrip(components);
            copyToolStripMenuItem = new ToolStripMenuItem();
            panelViews = new Panel();
            labelViews = new Label();
            comboBoxViews = new ComboBox();
            panelProgress = new Panel();
            labelProgress = new Label();
            buttonCancelPreview = new Button();
            animationPanel = new BufferedPanel();
            ((ISupportInitialize)dataGridView).BeginInit();
            groupBoxSummary.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            panelViews.SuspendLayout();
            panelProgress.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = SystemColors.Info;
            dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.ContextMenuStrip = contextMenuStrip1;
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.Location = new Point(0, 0);
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.Size = new Size(300, 200);
            dataGridView.TabIndex = 1;
            dataGridView.CellContentClick += dataGridView_CellContentClick;
            dataGridView.CellDoubleClick += (a, b) => OpenRecordDetails(b.RowIndex);
            dataGridView.SelectionChanged += dataGridView_SelectionChanged;
            // 
            // groupBoxSummary
            // 
            groupBoxSummary.Controls.Add(textBoxEmptyColumns);
            groupBoxSummary.Dock = DockStyle.Fill;
            groupBoxSummary.Location = new Point(0, 0);
            groupBoxSummary.Margin = new Padding(0, 3, 0, 0);
            groupBoxSummary.Name = "groupBoxSummary";
            groupBoxSummary.Size = new Size(300, 58);
            groupBoxSummary.TabIndex = 2;
            groupBoxSummary.TabStop = false;
            groupBoxSummary.Text = "Preview summary";
            // 
            // textBoxEmptyColumns
            // 
            textBoxEmptyColumns.Dock = DockStyle.Fill;
            textBoxEmptyColumns.Location = new Point(3, 17);
            textBoxEmptyColumns.Multiline = true;
            textBoxEmptyColumns.Name = "textBoxEmptyColumns";
            textBoxEmptyColumns.ReadOnly = true;
            textBoxEmptyColumns.ScrollBars = ScrollBars.Vertical;
            textBoxEmptyColumns.Size = new Size(294, 38);
            textBoxEmptyColumns.TabIndex = 0;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(dataGridView);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(groupBoxSummary);
            splitContainer1.Size = new Size(300, 262);
            splitContainer1.SplitterDistance = 200;
            splitContainer1.TabIndex = 3;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { copyToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(181, 48);
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            copyToolStripMenuItem.Size = new Size(180, 22);
            copyToolStripMenuItem.Text = "Copy";
            copyToolStripMenuItem.Click += copyToolStripMenuItem_Click;
            // 
            // panelViews
            // 
            panelViews.Controls.Add(comboBoxViews);
            panelViews.Controls.Add(labelViews);
            panelViews.Dock = DockStyle.Top;
            panelViews.Location = new Point(0, 0);
            panelViews.Name = "panelViews";
            panelViews.Size = new Size(300, 28);
            panelViews.TabIndex = 4;
            panelViews.Visible = false;
            // 
            // labelViews
            // 
            labelViews.AutoSize = true;
            labelViews.Location = new Point(0, 5);
            labelViews.Name = "labelViews";
            labelViews.Size = new Size(34, 13);
            labelViews.TabIndex = 0;
            labelViews.Text = "View:";
            // 
            // comboBoxViews
            // 
            comboBoxViews.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboBoxViews.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxViews.FormattingEnabled = true;
            comboBoxViews.Location = new Point(40, 3);
            comboBoxViews.Name = "comboBoxViews";
            comboBoxViews.Size = new Size(260, 21);
            comboBoxViews.TabIndex = 1;
            comboBoxViews.SelectedIndexChanged += comboBoxViews_SelectedIndexChanged;
            // 
            // panelProgress
            // 
            panelProgress.Controls.Add(buttonCancelPreview);
            panelProgress.Controls.Add(labelProgress);
            panelProgress.Controls.Add(animationPanel);
            panelProgress.Dock = DockStyle.Top;
            panelProgress.Location = new Point(0, 28);
            panelProgress.Name = "panelProgress";
            panelProgress.Size = new Size(300, 28);
            panelProgress.TabIndex = 5;
            panelProgress.Visible = false;
            // 
            // animationPanel
            // 
            animationPanel.BackColor = Color.Transparent;
            animationPanel.Location = new Point(0, 2);
            animationPanel.Name = "animationPanel";
            animationPanel.Size = new Size(22, 22);
            animationPanel.TabIndex = 2;
            animationPanel.Paint += animationPanel_Paint;
            // 
            // labelProgress
            // 
            labelProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelProgress.Location = new Point(26, 7);
            labelProgress.Name = "labelProgress";
            labelProgress.Size = new Size(207, 13);
            labelProgress.TabIndex = 0;
            // 
            // buttonCancelPreview
            // 
            buttonCancelPreview.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonCancelPreview.Location = new Point(213, 1);
            buttonCancelPreview.Name = "buttonCancelPreview";
            buttonCancelPreview.Size = new Size(87, 23);
            buttonCancelPreview.TabIndex = 1;
            buttonCancelPreview.Text = "Cancel";
            buttonCancelPreview.UseVisualStyleBackColor = true;
            buttonCancelPreview.Click += buttonCancel_Click;
            // 
            // PreviewPage
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Controls.Add(panelProgress);
            Controls.Add(panelViews);
            this.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "PreviewPage";
            Size = new Size(300, 262);
            ((ISupportInitialize)dataGridView).EndInit();
            groupBoxSummary.ResumeLayout(false);
            groupBoxSummary.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            panelViews.ResumeLayout(false);
            panelViews.PerformLayout();
            panelProgress.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}

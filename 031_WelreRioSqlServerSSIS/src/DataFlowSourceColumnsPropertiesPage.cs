/*
 * A column-properties page for a data flow source: it lists one output's columns, lets the user
 * edit the selected column in a property grid, and shows in bold any column whose properties no
 * longer equal its external metadata column. Column data is not read directly: it is requested
 * through the GetOutputColumns, GetExternalColumns and GetColumnWrapper events, so the host must
 * subscribe to them before ShowPage. LoadData takes a snapshot of the output columns and keys the
 * external columns by ID. The list rows, the bold fonts and the two revert buttons are all derived
 * from that snapshot. Edits go straight to the column objects, so SavePage and CancelPage do
 * nothing.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Hosted page that fills its parent and rebuilds its list on every ShowPage from whatever the
  /// column events return.
  /// </summary>
  public class DataFlowSourceColumnsPropertiesPage : UserControl, IDataFlowComponentPage
  {
    /// <summary>
    /// Passed as the index in every column request; the tabs page copies it from the mapping page
    /// before showing this page.
    /// </summary>
    private int outputIndex = 0;

    /// <summary>
    /// Snapshot from the last load; list view row i always stands for element i, so selection
    /// indices are used directly as array indices.
    /// </summary>
    private DataFlowObject[] _originalColumns;
    /// <summary>
    /// External columns keyed by their metadata ID, so an output column finds its source through
    /// ExternalMetadataColumnID.
    /// </summary>
    private Dictionary<int, DataFlowObject> _originalExternalColumns;
    private ValidationStateChangedEventHandler _validationStateChangedEvent;

    #region Windows Form variables

    private System.ComponentModel.IContainer components;
    private Label label1;
    private ListViewNoHScroll _listView;
    private LocalizablePropertyGrid _propGrid;
    private Button btnRevert;
    private Button btnRevertAll;
    private TableLayoutPanel tableLayout;

    #endregion Windows Form variables

    public DataFlowSourceColumnsPropertiesPage()
    {
      InitializeComponent();
    }

    #region IDTSPropertiesProvider Interface Implemented Methods

    public int OutputIndex
    {
      get
      {
        return outputIndex;
      }
      set
      {
        outputIndex = value;
      }
    }

    /// <summary>
    /// Makes a fresh request through GetOutputColumns rather than using the snapshot, so names
    /// reflect the current output.
    /// </summary>
    public string[] GetColumnNames()
    {
      DataFlowObject[] cols = LoadOutputColumns(OutputIndex);
      ArrayList list = new ArrayList(cols.Length);

      foreach (DataFlowObject df in cols)
      {
        list.Add(df.Name);
      }
      return (string[])list.ToArray(typeof(string));
    }

    #endregion IDTS.....

    #region Events

    //Fired when Page needs to retrieve output columns
    public event GetColumnsEventHandler GetOutputColumns;

    //Fired when Page needs to retrieve external columns
    public event GetColumnsEventHandler GetExternalColumns;

    //Fired when Page needs to retrieve (wrap) output column
    public event GetColumnsWrapperEventHandler GetColumnWrapper;

    #endregion Events

    #region Public Methods

    /// <summary>
    /// Refreshes both snapshots; a missing external list becomes an empty dictionary, so later
    /// lookups return null instead of failing.
    /// </summary>
    private void LoadOriginalColumns()
    {
      _originalColumns = LoadOutputColumns(OutputIndex);
      _originalExternalColumns = new Dictionary<int, DataFlowObject>();

      foreach (DataFlowObject df in LoadExternalColumns(OutputIndex) ?? new DataFlowObject[0])
      {
        // Every external column's Tag must hold an IDTSExternalMetadataColumn100; a duplicate ID
        // keeps the last column.
        IDTSExternalMetadataColumn100 metadata = (IDTSExternalMetadataColumn100)df.Tag;
        _originalExternalColumns[metadata.ID] = df;
      }
    }

    protected void LoadData()
    {
      // Loads before touching the list so rows, fonts and indices all come from the same snapshot.
      LoadOriginalColumns();

      Cursor oldCur = TopLevelControl.Cursor;

      // The finally block restores the cursor and calls EndUpdate even on the early returns below.
      try
      {
        _listView.BeginUpdate();
        TopLevelControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;

        _listView.Items.Clear();

        // A handler that leaves Columns unset yields null here; the page then shows an empty list.
        if (_originalColumns == null) return;

        foreach (DataFlowObject df in _originalColumns)
        {
          ListViewItem item = CreateColumnTreeViewItem(df);
          _listView.Items.Add(item);
        }

        if (_listView.Items.Count <= 0) return;

        // Selecting the first row binds the grid to it, and the button states are set from that
        // row.
        _listView.Items[0].Selected = true;
        ManageGridViewVisibility(0);
        _listView.ForceResize();
      }
      finally
      {
        TopLevelControl.Cursor = oldCur;
        _listView.EndUpdate();
      }
    }

    /// <summary>
    /// After each grid edit the row's font is recomputed: Regular while the column still matches
    /// its external column, Bold once it differs.
    /// </summary>
    private void _pgdColumn_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
    {
      if (_listView.SelectedIndices.Count == 0) return;

      int oIndex = _listView.SelectedIndices[0];
      // Relies on rows having been added in snapshot order by LoadData.
      DataFlowObject df = _originalColumns[oIndex];
      IDTSOutputColumn100 outCol = (IDTSOutputColumn100)df.Tag;
      DataFlowObject exObj = GetOriginalExternalColumn(outCol.ExternalMetadataColumnID);

      ListViewItem item = _listView.SelectedItems[0];
      item.Font = new Font(item.Font, ColumnHasBeenModified(exObj, df) ? FontStyle.Regular : FontStyle.Bold);

      // Only a change to the property labelled with the Name resource renames the row; other edits
      // affect just the font.
      if (e.ChangedItem.Label == Properties.Resources.Name)
      {
        item.Text = (string)e.ChangedItem.Value;
      }

      ManageGridViewVisibility(_listView.SelectedIndices[0]);
    }

    /// <summary>
    /// Reverts every column and then reloads, so the fonts come from the reverted columns rather
    /// than the old rows.
    /// </summary>
    private void btnRevertAll_Click(object sender, System.EventArgs e)
    {
      foreach (DataFlowObject item in _originalColumns)
      {
        RevertColumn(item);
      }

      LoadData();

      // Set after LoadData, so both buttons stay disabled even though the reload recomputed them.
      btnRevert.Enabled = false;
      btnRevertAll.Enabled = false;
    }

    /// <summary>
    /// Reverts the selected column, sets its row back to Regular with its restored name, and
    /// rebinds the grid so it shows the reverted values.
    /// </summary>
    private void btnRevert_Click(object sender, System.EventArgs e)
    {
      if (_listView.SelectedIndices.Count == 0) return;

      RevertColumn(_originalColumns[_listView.SelectedIndices[0]]);

      IDTSOutputColumn100 outCol = (IDTSOutputColumn100)_originalColumns[_listView.SelectedIndices[0]].Tag;

      ListViewItem item = _listView.SelectedItems[0];
      item.Font = new Font(item.Font, FontStyle.Regular);
      item.Text = outCol.Name;

      _propGrid.LocalizableSelectedObject = GetWrapper(outCol);

      // Sees the Regular font just set, so Revert becomes disabled; Revert all stays on only if
      // another row is still bold.
      ManageGridViewVisibility(_listView.SelectedIndices[0]);
    }

    #endregion Public Methods

    #region Event Handling

    /// <summary>
    /// Explicit accessors keep the handlers in a private field so DummyEventExec can invoke them.
    /// </summary>
    public event ValidationStateChangedEventHandler ValidationStateChanged
    {
      add
      {
        _validationStateChangedEvent = (ValidationStateChangedEventHandler)Delegate.Combine(_validationStateChangedEvent, value);
      }
      remove
      {
        _validationStateChangedEvent = (ValidationStateChangedEventHandler)Delegate.Remove(_validationStateChangedEvent, value);
      }
    }

    public void InitializePage(Control parentControl)
    {
      this.Dock = System.Windows.Forms.DockStyle.Fill;
      parentControl.Controls.Add(this);
    }

    public void ShowPage()
    {
      // Reloading on every show picks up column changes made elsewhere, such as on the mapping
      // tab.
      this.LoadData();
      this.Visible = true;
    }

    public bool HidePage()
    {
      this.Visible = false;
      return true;
    }

    public PageValidationStatus ValidatePage(out string msg)
    {
      msg = string.Empty;
      // No checks are made: the page always reports OK.
      return PageValidationStatus.StatusOK;
    }

    public bool SavePage()
    {
      // nothing to do here. Changes occur on the fly
      return true;
    }

    public void CancelPage()
    {
      // nothing to do here
    }

    #endregion Event Handling

    #region UI event handlers for s simple UI fire test

    /// <summary>
    /// Raises ValidationStateChanged with empty args when anyone has subscribed.
    /// </summary>
    protected void DummyEventExec()
    {
      if (_validationStateChangedEvent != null)
      {
        _validationStateChangedEvent(this, EventArgs.Empty);
      }
    }

    #endregion UI event handlers for s simple UI fire test

    #region Private methods

    protected DataFlowObject[] LoadOutputColumns(int index)
    {
      return LoadColumns(index, GetOutputColumns);
    }

    protected DataFlowObject[] LoadExternalColumns(int index)
    {
      return LoadColumns(index, GetExternalColumns);
    }

    /// <summary>
    /// With no subscriber the result is an empty array; otherwise it is whatever the handler put in
    /// args.Columns, which may be null.
    /// </summary>
    private DataFlowObject[] LoadColumns(int outputIndex, GetColumnsEventHandler eh)
    {
      if (eh == null)
      {
        return new DataFlowObject[0];
      }

      GetColumnsEventArgs args = new GetColumnsEventArgs();
      args.Index = outputIndex;
      eh(this, args);
      return args.Columns;
    }

    private PipelinePropertiesWrapper GetWrapper(IDTSOutputColumn100 c)
    {
      return GetWrapper(c, GetColumnWrapper);
    }

    /// <summary>
    /// Returns null when no one handles GetColumnWrapper, which leaves the grid empty.
    /// </summary>
    private PipelinePropertiesWrapper GetWrapper(IDTSOutputColumn100 c, GetColumnsWrapperEventHandler eh)
    {
      if (eh == null)
      {
        return null;
      }

      GetColumnWrapperEventArgs temp = new GetColumnWrapperEventArgs();
      temp.Column = c;
      temp.OutputIndex = this.OutputIndex;
      eh(this, temp);
      return temp.Wrapper;
    }

    /// <summary>
    /// TryGetValue leaves df null when the ID is unknown, so callers get null rather than an
    /// exception.
    /// </summary>
    private DataFlowObject GetOriginalExternalColumn(int id)
    {
      DataFlowObject df;
      _originalExternalColumns.TryGetValue(id, out df);
      return df;
    }

    /// <summary>
    /// Returns true only when the output column equals the external one on name, type, length,
    /// precision, scale, code page, description and mapping, and has no sort key or comparison
    /// flags. It returns false when there is no external column. Example: external Name "A" and
    /// output renamed to "B" gives false, so the row is drawn bold.
    /// </summary>
    private bool ColumnHasBeenModified(DataFlowObject df, DataFlowObject comp)
    {
      if (df == null) return false;

      IDTSExternalMetadataColumn100 eMetadata = (IDTSExternalMetadataColumn100)df.Tag;
      IDTSOutputColumn100 outCol = (IDTSOutputColumn100)comp.Tag;

      return
        eMetadata.Name == outCol.Name &&
        eMetadata.DataType == outCol.DataType &&
        eMetadata.Length == outCol.Length &&
        eMetadata.Precision == outCol.Precision &&
        eMetadata.Scale == outCol.Scale &&
        eMetadata.CodePage == outCol.CodePage &&
        eMetadata.Description == outCol.Description &&
        eMetadata.MappedColumnID == outCol.MappedColumnID &&
        outCol.SortKeyPosition == 0 &&
        outCol.ComparisonFlags == 0;
    }

    /// <summary>
    /// Builds the row with the column's current name, in bold when the column no longer matches its
    /// external column or has none.
    /// </summary>
    private ListViewItem CreateColumnTreeViewItem(DataFlowObject obj)
    {
      IDTSOutputColumn100 column = (IDTSOutputColumn100)obj.Tag;
      DataFlowObject exObj = GetOriginalExternalColumn(column.ExternalMetadataColumnID);

      ListViewItem item = new ListViewItem(column.Name);

      if (!ColumnHasBeenModified(exObj, obj))
      {
        item.Font = new Font(item.Font, FontStyle.Bold);
      }
      return item;
    }

    /// <summary>
    /// Revert follows the bold state of the selected row; Revert all is on if any row is bold, and
    /// the scan stops at the first one.
    /// </summary>
    private void ManageGridViewVisibility(int selectedIndex)
    {
      btnRevert.Enabled = _listView.Items[selectedIndex].Font.Bold;

      bool show = false;
      foreach (ListViewItem item in _listView.Items)
      {
        if (item.Font.Bold)
        {
          show = true;
          break;
        }
      }

      btnRevertAll.Enabled = show;
    }

    /// <summary>
    /// Copies the external column's properties back and clears the sort key and comparison flags,
    /// which makes the comparison above return true; a column without an external column is left
    /// unchanged.
    /// </summary>
    private void RevertColumn(DataFlowObject dfo)
    {
      IDTSOutputColumn100 outCol = (IDTSOutputColumn100)dfo.Tag;
      DataFlowObject exObj = GetOriginalExternalColumn(outCol.ExternalMetadataColumnID);

      if (exObj != null)
      {
        IDTSExternalMetadataColumn100 eMetadata = (IDTSExternalMetadataColumn100)exObj.Tag;

        outCol.Name = eMetadata.Name;
        // The type, length, precision, scale and code page are set together in one call.
        outCol.SetDataTypeProperties(eMetadata.DataType, eMetadata.Length, eMetadata.Precision, eMetadata.Scale, eMetadata.CodePage);
        outCol.Description = eMetadata.Description;
        outCol.MappedColumnID = eMetadata.MappedColumnID;
        outCol.SortKeyPosition = 0;
        outCol.ComparisonFlags = 0;
      }
    }

    #endregion Private methods

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this._listView = new WelreRio.SqlServer.SSIS.ListViewNoHScroll();
      this._propGrid = new Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid();
      this.btnRevert = new System.Windows.Forms.Button();
      this.btnRevertAll = new System.Windows.Forms.Button();
      this.tableLayout = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(0, 3);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(420, 32);
      this.label1.TabIndex = 0;
      this.label1.Text = "To add or remove columns, use the OLE DB Source or OLE DB Destination UI.";
      // 
      // _listView
      // 
      this._listView.Dock = System.Windows.Forms.DockStyle.Fill;
      this._listView.View = System.Windows.Forms.View.Details;
      this._listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._listView.Columns.Add(new System.Windows.Forms.ColumnHeader());
      this._listView.FullRowSelect = true;
      this._listView.Location = new System.Drawing.Point(3, 3);
      this._listView.MultiSelect = false;
      this._listView.Name = "_listView";
      this._listView.Size = new System.Drawing.Size(174, 199);
      this._listView.TabIndex = 1;
      this._listView.SelectedIndexChanged += delegate (object s, EventArgs e)
      {
        if (_listView.SelectedIndices.Count == 0)
        {
          _propGrid.LocalizableSelectedObject = null;
          return;
        }

        DataFlowObject df = (LoadOutputColumns(OutputIndex))[_listView.SelectedIndices[0]] as DataFlowObject;
        _propGrid.LocalizableSelectedObject = GetWrapper(df.Tag as IDTSOutputColumn100);
        ManageGridViewVisibility(_listView.SelectedIndices[0]);
      };
      _listView.SizeChanged += delegate (object s, EventArgs e)
      {
        if (_listView.Items.Count == 0) return;
        _listView.Columns[0].Width = _listView.Width - 2 * _listView.Items[0].Position.X;
      };
      // 
      // _propGrid
      // 
      this._propGrid.CommandsVisibleIfAvailable = false;
      this._propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propGrid.Location = new System.Drawing.Point(183, 3);
      this._propGrid.Name = "_propGrid";
      this._propGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
      this._propGrid.Size = new System.Drawing.Size(234, 199);
      this._propGrid.TabIndex = 2;
      this._propGrid.ToolbarVisible = false;
      this._propGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this._pgdColumn_PropertyValueChanged);
      // 
      // btnRevert
      // 
      this.btnRevert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnRevert.Location = new System.Drawing.Point(183, 206);
      this.btnRevert.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
      this.btnRevert.Name = "btnRevert";
      this.btnRevert.Size = new System.Drawing.Size(75, 26);
      this.btnRevert.TabIndex = 5;
      this.btnRevert.Text = "Revert";
      this.btnRevert.Click += new System.EventHandler(this.btnRevert_Click);
      // 
      // btnRevertAll
      // 
      this.btnRevertAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnRevertAll.Location = new System.Drawing.Point(3, 206);
      this.btnRevertAll.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
      this.btnRevertAll.Name = "btnRevertAll";
      this.btnRevertAll.Size = new System.Drawing.Size(75, 26);
      this.btnRevertAll.TabIndex = 4;
      this.btnRevertAll.Text = "Revert all";
      this.btnRevertAll.Click += new System.EventHandler(this.btnRevertAll_Click);
      // 
      // tableLayout
      // 
      this.tableLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.tableLayout.ColumnCount = 2;
      this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
      this.tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize, 100F));
      this.tableLayout.Controls.Add(this.btnRevertAll, 0, 1);
      this.tableLayout.Controls.Add(this._propGrid, 1, 0);
      this.tableLayout.Controls.Add(this.btnRevert, 1, 1);
      this.tableLayout.Controls.Add(this._listView, 0, 0);
      this.tableLayout.Location = new System.Drawing.Point(0, 35);
      this.tableLayout.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayout.Name = "tableLayout";
      this.tableLayout.RowCount = 2;
      this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
      this.tableLayout.Size = new System.Drawing.Size(420, 235);
      this.tableLayout.TabIndex = 7;
      // 
      // DataFlowSourceColumnsPropertiesPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayout);
      this.Controls.Add(this.label1);
      this.Name = "DataFlowSourceColumnsPropertiesPage";
      this.Size = new System.Drawing.Size(420, 270);
      this.tableLayout.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion Component Designer generated code

    #region WindowsFormsComponentBase

    /// <summary>
    /// Disposes the designer container, then the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if ((this.components != null))
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion WindowsFormsComponentBase

    /// <summary>
    /// The handler type for GetColumnWrapper; it receives the column and output index and returns
    /// the wrapper through args.Wrapper.
    /// </summary>
    public delegate void GetColumnsWrapperEventHandler(object sender, GetColumnWrapperEventArgs args);
  }
}

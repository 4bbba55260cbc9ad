/*
 * A Windows Forms dialog that edits the "Template" custom property of a data-flow component's
 * columns. A grid at the top lists result rows (output columns) and replace rows (input columns
 * set to read-write usage), with a final blank row used to add entries. Below it, an editor shows
 * the selected row's template, and a tree lists variables and virtual input columns that can be
 * dragged in as template references. m_prevRow tracks which row the editor text belongs to, and
 * grid clicks, selection changes, pastes and Save write that text back to the row's column through
 * the component UI object. Leaving a row first validates its name and template, and OK renames the
 * columns, clears templates of columns no longer listed, then reinitializes metadata.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using NVelocity;
using NVelocity.App;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Management.UI.Grid;

namespace WelreRio.SqlServer.SSIS
{

    /// <summary>
    /// Every grid row with content stores its column object in the tag of cell 0. Most loops in
    /// this class stop at RowsNumber - 1 so they skip the trailing blank row.
    /// </summary>
    [HelpContextAttribute("http://www.welrerio.example/ssis/template")]
    internal class TemplateForm : BaseForm
    {
        /// <summary>
        /// Source of the component object, the design-time component, the virtual input, the
        /// variables and the error state; every metadata edit in this dialog goes through it.
        /// </summary>
        DtsComponentUI m_componentUI;
        /// <summary>
        /// Grid row whose template is currently shown in tbTemplate; -1 means the editor belongs to
        /// no row, so nothing is written back.
        /// </summary>
        private int m_prevRow = -1;

        /// <summary>
        /// The icon and description from Res.Template go to the base form; everything else is built
        /// here in a fixed order.
        /// </summary>
        public TemplateForm(DtsComponentUI componentUI) :
            base(Res.Template.TaskIcon, Res.Template.Description)
        {
            m_componentUI = componentUI;

            InitializeComponent();
            // The grid is created in code rather than by the designer, and it needs gridPanel, so
            // this must follow InitializeComponent.
            _InitGridControl();

            errorControl = new DialogErrorControl();
            errorControl.AdjustUnderLabel(labelSeparator);
            // Places the error display under the separator line, then raises it by the height of
            // the form's topBox control.
            errorControl.Top -= Controls["topBox"].Height;
        }
        
        #region Form Designer
        private Label labelSeparator;
        private Button btnHelp;
        private Button btnCancel;
        private Button btnOK;
        private DialogErrorControl errorControl;
        private System.Windows.Forms.Panel panelAll;
        private System.Windows.Forms.Panel gridPanel;
        /// <summary>
        /// Created and wired in _InitGridControl, then filled in _InitMainGrid.
        /// </summary>
        private DtsTransformGridControl gridControl;
        /// <summary>
        /// Shows and edits the template of row m_prevRow; it is disabled when the blank row or no
        /// row is selected.
        /// </summary>
        private EditBox tbTemplate;
        private MenuItem menuItemCopy;
        private MenuItem menuItemCut;
        private MenuItem menuItemDelete;
        private MenuItem menuItemPaste;
        /// <summary>
        /// Opened from a right-click on the grid; gridControl_MouseButtonClicked enables its items
        /// just before showing it.
        /// </summary>
        private ContextMenu contextMenu;
        private Splitter horizontalSplitter;
        /// <summary>
        /// The Tag of each child node holds the reference text that a drag places into a template.
        /// </summary>
        private TreeView treeCols;
        private ImageList imageList;
        private System.ComponentModel.IContainer components;
        private Panel panelBottom;
        private Splitter verticalSplitter;

        /// <summary>
        /// panelBottom is added to panelAll before the splitter and gridPanel. WinForms docks
        /// controls in reverse z-order, so the Fill panel is laid out last and takes the space left
        /// below the top-docked grid panel and splitter. The same applies inside panelBottom, where
        /// the editor fills whatever the right-docked tree leaves.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateForm));
            this.labelSeparator = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panelAll = new System.Windows.Forms.Panel();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.tbTemplate = new EditBox();
            this.verticalSplitter = new System.Windows.Forms.Splitter();
            this.treeCols = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.horizontalSplitter = new System.Windows.Forms.Splitter();
            this.gridPanel = new System.Windows.Forms.Panel();
            this.menuItemCut = new System.Windows.Forms.MenuItem();
            this.menuItemCopy = new System.Windows.Forms.MenuItem();
            this.menuItemPaste = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.panelAll.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSeparator
            // 
            this.labelSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.Location = new System.Drawing.Point(12, 422);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(660, 2);
            this.labelSeparator.TabIndex = 11;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 429);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 12;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(597, 429);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(516, 429);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 13;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panelAll
            // 
            this.panelAll.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAll.Controls.Add(this.panelBottom);
            this.panelAll.Controls.Add(this.horizontalSplitter);
            this.panelAll.Controls.Add(this.gridPanel);
            this.panelAll.Location = new System.Drawing.Point(12, 12);
            this.panelAll.Name = "panelAll";
            this.panelAll.Size = new System.Drawing.Size(660, 400);
            this.panelAll.TabIndex = 0;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.tbTemplate);
            this.panelBottom.Controls.Add(this.verticalSplitter);
            this.panelBottom.Controls.Add(this.treeCols);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBottom.Location = new System.Drawing.Point(0, 114);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(660, 286);
            this.panelBottom.TabIndex = 3;
            // 
            // tbTemplate
            // 
            this.tbTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbTemplate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbTemplate.Format = "plain";
            this.tbTemplate.Location = new System.Drawing.Point(0, 0);
            this.tbTemplate.MinimumSize = new System.Drawing.Size(150, 150);
            this.tbTemplate.Name = "tbTemplate";
            this.tbTemplate.ShowFormat = true;
            this.tbTemplate.Size = new System.Drawing.Size(480, 286);
            this.tbTemplate.TabIndex = 5;
            // 
            // verticalSplitter
            // 
            this.verticalSplitter.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.verticalSplitter.Dock = System.Windows.Forms.DockStyle.Right;
            this.verticalSplitter.Location = new System.Drawing.Point(468, 0);
            this.verticalSplitter.MinExtra = 300;
            this.verticalSplitter.MinSize = 50;
            this.verticalSplitter.Name = "verticalSplitter";
            this.verticalSplitter.Size = new System.Drawing.Size(4, 286);
            this.verticalSplitter.TabIndex = 4;
            this.verticalSplitter.TabStop = false;
            // 
            // treeCols
            // 
            this.treeCols.Dock = System.Windows.Forms.DockStyle.Right;
            this.treeCols.ImageIndex = 0;
            this.treeCols.ImageList = this.imageList;
            this.treeCols.Location = new System.Drawing.Point(472, 0);
            this.treeCols.Name = "treeCols";
            this.treeCols.SelectedImageIndex = 0;
            this.treeCols.ShowNodeToolTips = true;
            this.treeCols.Size = new System.Drawing.Size(188, 286);
            this.treeCols.TabIndex = 3;
            this.treeCols.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeCols_ItemDrag);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "FolderClosed.ico");
            this.imageList.Images.SetKeyName(1, "FolderOpened.ico");
            this.imageList.Images.SetKeyName(2, "Variable.ico");
            this.imageList.Images.SetKeyName(3, "Column.ico");
            // 
            // horizontalSplitter
            // 
            this.horizontalSplitter.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.horizontalSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.horizontalSplitter.Location = new System.Drawing.Point(0, 110);
            this.horizontalSplitter.MinExtra = 100;
            this.horizontalSplitter.MinSize = 50;
            this.horizontalSplitter.Name = "horizontalSplitter";
            this.horizontalSplitter.Size = new System.Drawing.Size(660, 4);
            this.horizontalSplitter.TabIndex = 2;
            this.horizontalSplitter.TabStop = false;
            // 
            // gridPanel
            // 
            this.gridPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridPanel.Location = new System.Drawing.Point(0, 0);
            this.gridPanel.Name = "gridPanel";
            this.gridPanel.Size = new System.Drawing.Size(660, 110);
            this.gridPanel.TabIndex = 1;
            // 
            // menuItemCut
            // 
            this.menuItemCut.Index = 0;
            this.menuItemCut.Text = "Cut";
            this.menuItemCut.Click += new System.EventHandler(this.menuItemCut_Click);
            // 
            // menuItemCopy
            // 
            this.menuItemCopy.Index = 1;
            this.menuItemCopy.Text = "Copy";
            this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            // 
            // menuItemPaste
            // 
            this.menuItemPaste.Index = 2;
            this.menuItemPaste.Text = "Paste";
            this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 3;
            this.menuItemDelete.Text = "Delete";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCut,
            this.menuItemCopy,
            this.menuItemPaste,
            this.menuItemDelete});
            // 
            // TemplateForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(684, 464);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panelAll);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 450);
            this.Name = "TemplateForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WELRERIO Template Editor";
            this.panelAll.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Rows and tree nodes are built here rather than in the constructor, so they reflect
            // the component metadata at the time the dialog opens.
            _InitMainGrid();
            _InitTree();
        }

        /// <summary>
        /// btnOK already carries DialogResult.OK. Resetting it to None keeps the dialog open when
        /// _Save rejects the current row, so its error message stays visible.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (_Save())
                this.DialogResult = DialogResult.OK;
            else
                this.DialogResult = DialogResult.None;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
        }

        /// <summary>
        /// Returns false and changes nothing when the current row fails validation. Otherwise it
        /// commits the names and templates and returns true.
        /// </summary>
        private bool _Save()
        {
            // Simulates a left click on the blank last row, so the same checks that run when a
            // user leaves a row are applied to the current row before saving.
            MouseButtonClickingEventArgs args = new MouseButtonClickingEventArgs(
                gridControl.RowsNumber - 1, 0, new Rectangle(), Keys.None, MouseButtons.Left);
            gridControl_MouseButtonClicking(this, args);
            if (!args.ShouldHandle)
                return false;

            long row = 0;
            int col = 0;
            // GetCurrentCell reports -1 as the row when no cell is current. In that case there is
            // no editor text to write back.
            gridControl.GetCurrentCell(out row, out col);
            if (row != -1)
                _UpdateColumnMetadata((int)row, tbTemplate.Text);

            // Used as a set: the keys are the IDs of columns that still have a grid row, and the
            // values are unused.
            Hashtable usedColumns = new Hashtable();

            for (int i = 0; i < gridControl.RowsNumber - 1; i++)
            {
                string newColumnName = gridControl.GetCellString(i, 0);
                object tag = gridControl.GetCellTag(i, 0);
                // An empty parsed name marks a result row tagged with an output column; any other
                // value marks a replace row tagged with an input column.
                string copyColumnName = DtsComponentUI.ParseCopyColumnName(gridControl.GetCellString(i, 1));

                if (string.IsNullOrEmpty(copyColumnName))
                {
                    // Result
                    IDTSOutputColumn90 column = (IDTSOutputColumn90)tag;
                    // Output columns are renamed only here on save. Edits to column 0 of a result
                    // row do not touch the output column before this point.
                    column.Name = newColumnName;

                    usedColumns[column.ID] = null;
                }
                else
                {
                    // Replace
                    IDTSInputColumn90 column = (IDTSInputColumn90)tag;
                    column.Name = newColumnName;

                    usedColumns[column.ID] = null;
                }
            }

            // Only the first input of the component is read, here and everywhere else in the
            // dialog.
            IDTSInput90 input = m_componentUI.ComponentObject.InputCollection[0];
            foreach (IDTSInputColumn90 inputColumn in input.InputColumnCollection)
            {
                if (inputColumn.UsageType == DTSUsageType.UT_READWRITE)
                {
                    if (usedColumns.Contains(inputColumn.ID))
                        continue;

                    // A read-write input column with no grid row, for example after its row was
                    // deleted, keeps its usage but loses its template.
                    inputColumn.CustomPropertyCollection["Template"].Value = string.Empty;
                }
            }

            IDTSOutput90 output = m_componentUI.GetSingleOutput();
            foreach (IDTSOutputColumn90 outputColumn in output.OutputColumnCollection)
            {
                if (usedColumns.Contains(outputColumn.ID))
                    continue;

                // Same rule for output columns: a column missing from the grid has its template
                // set to an empty string.
                outputColumn.CustomPropertyCollection["Template"].Value = string.Empty;
            }

            // Runs only after every name and template has been written, so the component rebuilds
            // its metadata from the final state.
            m_componentUI.ReinitializeMetadata();
            return true;
        }

        #region Grid
        /// <summary>
        /// The grid is built inside BeginInit/EndInit while gridPanel's layout is suspended, so all
        /// event handlers are attached before the grid is first laid out.
        /// </summary>
        private void _InitGridControl()
        {
            gridControl = new DtsTransformGridControl();

            this.gridPanel.SuspendLayout();
            gridControl.BeginInit();

            gridControl.Dock = DockStyle.Fill;
            gridControl.Name = "gridControl";
            gridControl.TabIndex = gridPanel.TabIndex;
            // Only one cell can be selected at a time, so the copy, cut and paste code reads just
            // the first selected row.
            gridControl.SelectionType = GridSelectionType.SingleCell;

            gridControl.FillControlWithData += new FillControlWithDataEventHandler(gridControl_FillControlWithData);
            gridControl.EmbeddedControlContentsChanged += new EmbeddedControlContentsChangedEventHandler(gridControl_EmbeddedControlContentsChanged);
            gridControl.KeyPressedOnCell += new KeyPressedOnCellEventHandler(gridControl_KeyPressedOnCell);
            gridControl.MouseButtonDoubleClicked += new MouseButtonDoubleClickedEventHandler(gridControl_MouseButtonDoubleClicked);
            gridControl.MouseButtonClicking += new MouseButtonClickingEventHandler(gridControl_MouseButtonClicking);
            gridControl.MouseButtonClicked += new MouseButtonClickedEventHandler(gridControl_MouseButtonClicked);
            gridControl.SetCellDataFromControl += new SetCellDataFromControlEventHandler(gridControl_SetCellDataFromControl);
            gridControl.SelectionChanged += new SelectionChangedEventHandler(gridControl_SelectionChanged);

            gridPanel.Controls.Add(gridControl);

            gridControl.EndInit();
            this.gridPanel.ResumeLayout(false);
        }

        /// <summary>
        /// Column 0 is an editable combo holding the result name. Column 1 is a read-only combo
        /// holding the copy (replaced source) name, which is the empty marker for output rows.
        /// </summary>
        private void _InitMainGrid()
        {
            try
            {
                gridControl.BeginInit();

                        // build the columns
                gridControl.GridColumns.RemoveAll();

                gridControl.GridColumns.AddColumn(Res.Template.ResultColumn, 50, GridColumnsContainer.ColumnType.ComboBox);
                gridControl.GridColumns.AddColumn(Res.Template.ReplaceColumn, 49, GridColumnsContainer.ColumnType.ReadOnlyComboBox);

                // Applies the column definitions above; rows are added only after this call.
                gridControl.InitializeColumns();
                
                // add some rows
                gridControl.AddRow();

                int rowIndex = 0;
                int count = 0;
                // fill in the output row values
                IDTSOutput90 output = m_componentUI.GetSingleOutput();
                count = output.OutputColumnCollection.Count;
                for (int currentHit = 0; currentHit < count; currentHit++)
                {
                    IDTSOutputColumn90 outputColumn = output.OutputColumnCollection[currentHit];
                    gridControl.AddRow();

                    gridControl.SetCellString(rowIndex, 0, outputColumn.Name);
                    gridControl.SetCellTag(rowIndex, 0, outputColumn);

                    // Output rows use the copy name built from an empty string, which
                    // ParseCopyColumnName later reads back as empty; that is how _Save tells the
                    // row types apart.
                    gridControl.SetCellString(rowIndex, 1, DtsComponentUI.BuildCopyColumnName(string.Empty));
                    string definition = (string)outputColumn.CustomPropertyCollection["Template"].Value;

                    rowIndex++;
                }
                
                IDTSInput90 input = m_componentUI.ComponentObject.InputCollection[0];
                count = input.InputColumnCollection.Count;
                for (int i = 0; i < count; i++)
                {
                    IDTSInputColumn90 inputColumn = input.InputColumnCollection[i];
                    // Only input columns with UT_READWRITE usage are ones this component replaces,
                    // so other usages get no row.
                    if (inputColumn.UsageType != DTSUsageType.UT_READWRITE)
                        continue;

                        // add rows for the replaced columns only (UsageType==UT_READWRITE)
                    gridControl.AddRow();
                    gridControl.SetCellString(rowIndex, 0, inputColumn.Name);
                    gridControl.SetCellTag(rowIndex, 0, inputColumn);

                    // Replace rows show a copy name built from the input column's own name;
                    // _UpdateCopyColumns rebuilds it after a rename.
                    gridControl.SetCellString(rowIndex, 1, DtsComponentUI.BuildCopyColumnName(inputColumn.Name));
                    string definition = (string)inputColumn.CustomPropertyCollection["Template"].Value;
                    rowIndex++;
                }
            }
            finally
            {
                gridControl.EndInit();
            }

            // Selects the first row, which is the blank row when the component has no listed
            // columns.
            gridControl.SelectRow(0);
        }

        /// <summary>
        /// Rebuilds the tree from scratch; it is called on load and again after an input column is
        /// renamed.
        /// </summary>
        private void _InitTree()
        {
            treeCols.Nodes.Clear();

            // Set of qualified variable names already added, so a variable that appears twice gets
            // only one node.
            Hashtable columnNames = new Hashtable();

                // Variables
            TreeNode varNode = new TreeNode(Res.Template.VariablesTree, 0, 1);

            int count = m_componentUI.Variables.Count;
            for (int i = 0; i < count; i++)
            {
                Variable v = m_componentUI.Variables[i];
                if (!columnNames.Contains(v.QualifiedName))
                {
                    TreeNode node = new TreeNode(v.QualifiedName, 2, 2);
                    // The drag text uses the short Name, for example a variable named Count
                    // becomes $Variables.Count.
                    node.Tag = string.Format("${0}.{1}", "Variables", v.Name);
                    varNode.Nodes.Add(node);
                    columnNames[v.QualifiedName] = null;
                }
            }

            treeCols.Nodes.Add(varNode);

                    // Columns
            TreeNode colNode = new TreeNode(Res.Template.ColumnsTree, 0, 1);

            foreach (ColumnInfo ci in m_componentUI.GetVirtualInputColumnInfos())
            {
                string name = _GetColumnName(ci);
                
                TreeNode node = new TreeNode(name, 3, 3);
                // A name containing a space cannot be written as a dotted reference, so it uses
                // the indexer form. "Order Date" becomes $Columns.get_Item('Order Date'), while
                // "Amount" becomes $Columns.Amount.
                node.Tag = name.Contains(" ") ? string.Format("${0}.get_Item('{1}')", "Columns", name) : string.Format("${0}.{1}", "Columns", name);
                colNode.Nodes.Add(node);
            }

            // Only the Columns root starts expanded; the Variables root stays collapsed.
            colNode.Expand();
            
            treeCols.Nodes.Add(colNode);
        }

        /// <summary>
        /// Fills a combo just before it opens for editing. The copy column gets a generated list;
        /// any other column is filled by the grid itself.
        /// </summary>
        private void gridControl_FillControlWithData(object sender, FillControlWithDataEventArgs args)
        {
            if (args.ColumnIndex == 1)
            {
                        // Copy
                Hashtable doneColumns = new Hashtable(gridControl.RowsNumber);

                        // see which columns are assigned already
                for (int i = 0; i < gridControl.RowsNumber - 1; i++)
                {
                    // The row being edited is skipped, so its own current choice stays in the
                    // list.
                    if (i != args.RowIndex)
                    {
                        string copyColumnName = DtsComponentUI.ParseCopyColumnName(gridControl.GetCellString(i, 1));
                        if (!string.IsNullOrEmpty(copyColumnName))
                            doneColumns[copyColumnName] = null;
                    }
                }

                // The empty marker comes first, letting a row switch back to being a result row.
                args.Control.AddDataAsString(DtsComponentUI.BuildCopyColumnName(string.Empty));
                        // load columns in combos that are not already associated with output column
                foreach (ColumnInfo ci in m_componentUI.GetVirtualInputColumnInfos())
                {
                    string name = _GetColumnName(ci);

                    // A source column already chosen by another row is left out, so each source
                    // can be replaced by one row only.
                    if (!doneColumns.ContainsKey(name))
                        args.Control.AddDataAsString(DtsComponentUI.BuildCopyColumnName(name));
                }

                string cellText = gridControl.GetCellString(args.RowIndex, 1);
                // Preselects the cell's current value so opening the combo does not change it.
                if (!string.IsNullOrEmpty(cellText))
                    args.Control.SetCurSelectionAsString(cellText);
            }
            else
            {
                gridControl.FillCellWithData(args.RowIndex, args.ColumnIndex, args.Control); 
            }
        }

        /// <summary>
        /// Applies a combo edit to the component. Editing the blank row first turns it into a real
        /// result row, and a copy choice then decides whether that row replaces an input column or
        /// uses a new output column.
        /// </summary>
        private void gridControl_EmbeddedControlContentsChanged(object sender, EmbeddedControlContentsChangedEventArgs args)
        {
            bool newRowCreated = false;
            int editRow = (int)args.EmbeddedControl.RowIndex;
            if (editRow == gridControl.RowsNumber - 1)
            {
                // _CreateNewRow appends a fresh blank row, so editRow now holds a new output
                // column with a default name.
                _CreateNewRow();
                newRowCreated = true;
            }

            if (args.EmbeddedControl.ColumnIndex == 1)
            {
                        // copy
                string copyColumnName = DtsComponentUI.ParseCopyColumnName(((ComboBox)args.EmbeddedControl).Text);

                        // If it's empty, leave the old virtual column as is.
                if (string.IsNullOrEmpty(copyColumnName))
                {
                    // A row created just above already has a fresh output column. Only an existing
                    // row that switches back to "result" needs another one.
                    if (!newRowCreated)
                    {
                        string newColumnName = _GetDefaultColumnName();
                    
                        gridControl.SetCellString(editRow, 0, newColumnName);

                        // The column previously tagged on this row stays on the component; _Save
                        // clears its template if no row lists it.
                        IDTSOutputColumn90 addedOutputColumn = m_componentUI.CreateNewOutputColumn(newColumnName);

                        // The tag is set on the edited row, which now holds the new output column.
                        gridControl.SetCellTag(editRow, 0, addedOutputColumn);

                            // Also, update its metadata.
                        string template = tbTemplate.Text;
                        // The editor text is attached to the new output column right away, so the
                        // row keeps its template.
                        _UpdateColumnMetadata(addedOutputColumn, editRow, template);
                    }

                    return;
                 }

                IDTSVirtualInputColumn90 sourceVirtualColumn = null;
                // The collection indexer throws for an unknown name; the empty catch leaves
                // sourceVirtualColumn null so no change is made.
                try
                {
                    sourceVirtualColumn = m_componentUI.VirtualInput.VirtualInputColumnCollection[copyColumnName];
                }
                catch
                {
                }
                if (sourceVirtualColumn != null)
                {
                    IDTSInputColumn90 sourceColumn = m_componentUI.GetInputColumnObjectByLineageId(sourceVirtualColumn.LineageID);
                    if (sourceColumn == null || sourceColumn.UsageType != DTSUsageType.UT_READWRITE)
                        sourceColumn = _SetInputColumnUsage(sourceVirtualColumn);

                    if (sourceColumn != null)
                    {
                        string template = tbTemplate.Text;
                        _UpdateColumnMetadata(sourceColumn, editRow, template);
                    }

                    // The row is relabelled and retagged with the input column, so later saves and
                    // template writes go to it instead of the earlier object.
                    gridControl.SetCellString(editRow, 0, sourceColumn.Name);
                    gridControl.SetCellTag(editRow, 0, sourceColumn);
                }
            }

            tbTemplate.Enabled = true;
        }

        /// <summary>
        /// Turns the blank last row into a result row backed by a new output column, and leaves a
        /// new blank row after it.
        /// </summary>
        private void _CreateNewRow()
        {
                    // Create a new row
            gridControl.AddRow();

                    // Create unique column name
            string columnName = _GetDefaultColumnName();
            // AddRow has appended a row, so the former blank row is now second to last. With rows
            // 0–2 before the call, row 2 is filled here and row 3 is the new blank row.
            int rowIndex = gridControl.RowsNumber - 2;
            gridControl.SetCellString(rowIndex, 0, columnName);
            gridControl.SetCellString(rowIndex, 1, DtsComponentUI.BuildCopyColumnName(string.Empty));

                    // Create virtual output column
            IDTSOutputColumn90 addedOutputColumn = m_componentUI.CreateNewOutputColumn(columnName);
            gridControl.SetCellTag(rowIndex, 0, addedOutputColumn);
        }

        /// <summary>
        /// Tries counter values 1, 2, 3 and so on in the resource format until FindString returns
        /// -1. If the names for 1 and 2 already exist, the name for 3 is returned.
        /// </summary>
        private string _GetDefaultColumnName()
        {
            int count = 1;
            string columnName = string.Format(Res.Template.ColumnDefaultName_1P, count);
            int i = gridControl.FindString(0, 0, columnName);
            while (i != -1)
            {
                count++;
                columnName = string.Format(Res.Template.ColumnDefaultName_1P, count);
                i = gridControl.FindString(0, 0, columnName);
            }

            return columnName;
        }

        private bool _ClipboardDataExist()
        {
            IDataObject data = Clipboard.GetDataObject();
            // Looks only for the dialog's own clipboard format, so clipboard content from other
            // programs does not enable Paste.
            return data != null && data.GetDataPresent(Consts.ClipboardRef);
        }

        /// <summary>
        /// Copies one row: the first selected one. The array holds the name, the copy cell and the
        /// row template, so with two grid columns its width is 3.
        /// </summary>
        private void _CopyRows()
        {
            string[,] gridData = new string[1, gridControl.ColumnsNumber + 1];

            int r = gridControl.GetSelectedRows()[0];
            // The blank row has no column object and no template, so there is nothing to copy.
            if (r >= gridControl.RowsNumber - 1)
                return;

            gridData[0, 0] = gridControl.GetCellString(r, 0);
            gridData[0, 1] = gridControl.GetCellString(r, 1);
            gridData[0, 2] = _GetRowTemplate(r);

            Clipboard.SetData(Consts.ClipboardRef, gridData);
        }

        /// <summary>
        /// The row is copied before it is deleted; reversing the order would copy whatever row is
        /// selected after the delete.
        /// </summary>
        private void _CutRows()
        {
            _CopyRows();
            _DeleteRows();
        }

        /// <summary>
        /// For each clipboard row with a template, adds a new result row carrying that template.
        /// The pasted name and copy cell are not used.
        /// </summary>
        private void _PasteRows()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (!data.GetDataPresent(Consts.ClipboardRef))
                return;

            object clipboardData = data.GetData(Consts.ClipboardRef);
            if (!(clipboardData is string[,]))
                return;

            string[,] gridData = (string[,])clipboardData;
            int rowsToPaste = gridData.GetLength(0);
            // Rejects data whose width does not match the current layout, for example data built
            // for a grid with a different column count.
            if (gridData.GetLength(1) != gridControl.ColumnsNumber + 1 || rowsToPaste <= 0)
                return;

            // Commits any open cell edit before rows are added, so the edit is not applied to a
            // moved row.
            gridControl.StopCellEdit(true);

            for (int currRow = 0; currRow < rowsToPaste; currRow++)
            {
                string currentTemplate = gridData[currRow, 2];
                if (string.IsNullOrEmpty(currentTemplate))
                    continue;

                _CreateNewRow();
                // The row just filled by _CreateNewRow, the one before the new blank row.
                int editRow = gridControl.RowsNumber - 2;
                _UpdateColumnMetadata(editRow, currentTemplate);

                tbTemplate.Text = currentTemplate;
                tbTemplate.Enabled = true;
                // Pointing m_prevRow at the pasted row means the next selection change writes the
                // editor text back there.
                m_prevRow = editRow;
            }
        }

        /// <summary>
        /// Removes grid rows only. The component columns stay until _Save clears the templates of
        /// columns with no row.
        /// </summary>
        private void _DeleteRows()
        {
            gridControl.StopCellEdit(true);

            int[] rows = gridControl.GetSelectedRowsSorted();
            // Deletes from the highest index down so the remaining indexes stay valid. For
            // selected rows 1 and 3, row 3 goes first, then row 1.
            for (int i = rows.GetLength(0) - 1; i >= 0; i--)
            {
                int rtd = rows[i];
                if (rtd < gridControl.RowsNumber - 1)
                    gridControl.DeleteRow(rtd);
            }

            gridControl.DeselectAll();
            // After deletion the old index may point at a different row, so the editor is detached
            // to keep its text from being written there.
            m_prevRow = -1;
            errorControl.ErrorText = string.Empty;
        }

        /// <summary>
        /// Grid keyboard shortcuts: Delete, Ctrl+X, Ctrl+C and Ctrl+V share the same handlers as
        /// the context menu.
        /// </summary>
        private void gridControl_KeyPressedOnCell(object sender, KeyPressedOnCellEventArgs args)
        {
            if (args.Key == Keys.Delete)
            {
                _DeleteRows();
            }
            else if (args.Key == Keys.X && args.Modifiers == Keys.Control)
            {
                _CutRows();
            }
            else if (args.Key == Keys.C && args.Modifiers == Keys.Control)
            {
                _CopyRows();
            }
            else if (args.Key == Keys.V && args.Modifiers == Keys.Control)
            {
                _PasteRows();
            }
        }

        /// <summary>
        /// Runs before a click changes the row and checks the row being left. Setting ShouldHandle
        /// to false blocks the click, so an invalid row cannot be left until it is fixed.
        /// </summary>
        private void gridControl_MouseButtonClicking(object sender, MouseButtonClickingEventArgs args)
        {
            if (!gridControl.IsRowSelected((int)args.RowIndex))
                gridControl.StopCellEdit(true);

            tbTemplate.Enabled = true;

                // find out which row was the previuosly selected
            long prevRowNo;
            int dummyInt;
            gridControl.GetCurrentCell(out prevRowNo, out dummyInt);

            // There is nothing to check when no cell is current, when the click stays on the same
            // row, or when the row being left is the blank row.
            if (prevRowNo == -1 || prevRowNo == args.RowIndex || prevRowNo == gridControl.RowsNumber - 1)
                return;

            m_prevRow = (int)prevRowNo;
            string errMsg = string.Empty;
            // The checks run in order and the first failure wins: empty name, duplicate name,
            // empty template, then a template that no longer parses.
            if (string.IsNullOrEmpty(gridControl.GetCellString((int)prevRowNo, 0)))
                errMsg = Res.Template.ResultInvalid;
            else if (_CheckResultDuplicate((int)prevRowNo))
                errMsg = Res.Template.DuplicateResult;
            else if (string.IsNullOrEmpty(tbTemplate.Text))
                errMsg = Res.Template.TemplateInvalid;
            else if (tbTemplate.Text != _GetRowTemplate((int)prevRowNo))
            {
                        // Validate if the template has changed
                using (WaitCursor wc = new WaitCursor())
                {
                    errMsg = _ValidateTemplate();
                }
            }

            if (string.IsNullOrEmpty(errMsg))
            {
                args.ShouldHandle = true;
                _UpdateColumnMetadata((int)prevRowNo, tbTemplate.Text);
            }
            else
            {
                args.ShouldHandle = false;
            }

            // Assigned in both cases, so a successful check also clears an earlier message.
            errorControl.ErrorText = errMsg;
        }

        /// <summary>
        /// On right-click, selects the clicked row and shows the context menu. Cut, Copy and Delete
        /// are enabled only on filled rows; Paste only on the blank row, and only when the dialog's
        /// clipboard format is present.
        /// </summary>
        private void gridControl_MouseButtonClicked(object sender, MouseButtonClickedEventArgs args)
        {
            if (args.Button == MouseButtons.Right)
            {
                int rowIndex = (int)args.RowIndex;
                if (!gridControl.IsRowSelected(rowIndex))
                {
                    gridControl.StopCellEdit(true);
                    gridControl.SelectRow(rowIndex);
                }
                gridControl.UpdateGrid(false);
                gridControl.Invalidate();

                bool notNewRow = rowIndex < gridControl.RowsNumber - 1;
                bool hasClipboardData = _ClipboardDataExist();
                menuItemCut.Enabled = notNewRow;
                menuItemCopy.Enabled = notNewRow;
                menuItemPaste.Enabled = notNewRow ? false : hasClipboardData;
                menuItemDelete.Enabled = notNewRow;

                Point mousePosition = MousePosition;
                Point contextPos = new Point(mousePosition.X, MousePosition.Y);
                // MousePosition is in screen coordinates, and the menu needs a point relative to
                // the grid.
                Point menuPos = this.gridControl.PointToClient(contextPos);
                contextMenu.Show(this.gridControl, menuPos);
            }
        }

        /// <summary>
        /// Double-clicking a header divider resizes only user-resizable text columns to fit their
        /// contents.
        /// </summary>
        private void gridControl_MouseButtonDoubleClicked(object sender, MouseButtonDoubleClickedEventArgs args)
        {
            if (args.HitTest == HitTestResult.SplitterColumnHeader)
            {
                GridColumnInfo columnInfo = gridControl.GetGridColumnInfo(args.ColumnIndex);
                    
                if (columnInfo.ColumnType == GridColumnType.Text && columnInfo.IsUserResizable)
                    gridControl.ResizeColumnToShowAllContents(args.ColumnIndex);
            }
        }

        /// <summary>
        /// Values are trimmed before comparing, so a change in surrounding spaces alone counts as
        /// no change.
        /// </summary>
        private void gridControl_SetCellDataFromControl(object sender, SetCellDataFromControlEventArgs e)
        {
            string curCellValue = gridControl.GetCellString(e.RowIndex, 0).Trim();
            string newValue = e.Control.GetCurSelectionAsString().Trim();
            if (e.ColumnIndex == 2)
            {
                if (curCellValue != newValue)
                {
                    _UpdateColumnMetadata(e.RowIndex, newValue);
                }
            }
            else if (e.ColumnIndex == 0)
            {
                if (curCellValue != newValue)
                {
                            // only output columns can be renamed. This is enforced by the UI, so no need
                            // for further checks
                    object columnObject = gridControl.GetCellTag(e.RowIndex, 0);
                    // The rename is applied at once only when the row is tagged with an input
                    // column. Output-column names are applied in _Save.
                    if (columnObject is IDTSInputColumn90)
                    {
                        ((IDTSInputColumn90)columnObject).Name = newValue;

                        // The tree and the copy cells both show input column names, so both are
                        // rebuilt to show the new one.
                        _InitTree();
                        _UpdateCopyColumns();
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: the editor text is first written to the row it came from, and only
        /// then are m_prevRow and the editor switched to the new row.
        /// </summary>
        void gridControl_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
                    // Save the template
            if (m_prevRow != -1)
                _UpdateColumnMetadata(m_prevRow, tbTemplate.Text);

            // Y of the first selected block is the selected row index; a selection on the blank
            // row is handled like no selection.
            if (args.SelectedBlocks.Count > 0 && args.SelectedBlocks[0].Y < gridControl.RowsNumber - 1)
            {
                tbTemplate.Enabled = true;

                    // set template of new row
                int row = (int)args.SelectedBlocks[0].Y;
                m_prevRow = row;
                tbTemplate.Text = _GetRowTemplate(row);
            }
            else
            {
                tbTemplate.Enabled = false;
                m_prevRow = -1;
                tbTemplate.Text = string.Empty;
            }
        }

        private void menuItemCopy_Click(object sender, EventArgs e)
        {
            _CopyRows();
        }

        private void menuItemCut_Click(object sender, EventArgs e)
        {
            _CutRows();
        }

        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            _DeleteRows();
        }

        private void menuItemPaste_Click(object sender, EventArgs e)
        {
            _PasteRows();
        }

        /// <summary>
        /// Returns an empty string when the editor text parses and merges, and the exception
        /// message otherwise.
        /// </summary>
        private string _ValidateTemplate()
        {
            string errorMessage = string.Empty;
            VelocityContext fakeContext = new VelocityContext();

            ((NVelocity.Context.AbstractContext)fakeContext).Put("Columns", new Template.ThunkContext(new Hashtable()));
            ((NVelocity.Context.AbstractContext)fakeContext).Put("Variables", new Template.ThunkContext(new Hashtable()));

            try
            {
                TemplateUtils.InitVelocity(null);

                string templateName = @"TestTemplate";
                NVelocity.Runtime.Resource.Util.StringResourceRepository repository = NVelocity.Runtime.Resource.Loader.StringResourceLoader.GetRepository();
                // The same resource name is reused on each call, so each validation replaces the
                // text stored by the previous one.
                repository.PutStringResource(templateName, tbTemplate.Text);

                NVelocity.Template template = NVelocity.App.Velocity.GetTemplate(templateName);

                StringBuilder errorOutputBuffer = new StringBuilder();
                using (StringWriter stringWriter = new StringWriter(errorOutputBuffer))
                {
                    template.Merge(fakeContext, stringWriter);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Compares the row's name with every other filled row, ignoring case, so "Total" and
        /// "TOTAL" count as duplicates.
        /// </summary>
        private bool _CheckResultDuplicate(int editRow)
        {
            bool retVal = false;
            string firstValue = gridControl.GetCellString(editRow, 0);
            for (int i = 0; i < gridControl.RowsNumber - 1; i++)
            {
                if (i != editRow)
                {
                    string secondValue = gridControl.GetCellString(i, 0);
                    if (secondValue.Equals(firstValue, StringComparison.OrdinalIgnoreCase))
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        private void treeCols_ItemDrag(object sender, ItemDragEventArgs e)
        {
            treeCols.Select();
            TreeNode node = (TreeNode)e.Item;

                    // make sure that is not a root node
            if (node.Parent != null)
            {
                string js = node.Tag as string;
                if (!string.IsNullOrEmpty(js))
                {
                    treeCols.DoDragDrop(js, DragDropEffects.All);
                }
            }
        }
        #endregion

        /// <summary>
        /// For a virtual column already in use (usage other than UT_IGNORED), returns the matching
        /// input column's name, which this dialog can change. For an unused one, returns the
        /// virtual column's own name.
        /// </summary>
        private string _GetColumnName(ColumnInfo ci)
        {
            string columnName = ci.Name;

            IDTSVirtualInputColumn90 virtualColumn = (IDTSVirtualInputColumn90)ci.tag;

                    // Never refer to used virtual columns using the column name here, as the
                    // virtual name can be changed at any time until we confirm the output
                    // column creation.
            if (virtualColumn.UsageType != DTSUsageType.UT_IGNORED)
            {
                IDTSInputColumn90 sourceColumn = m_componentUI.GetInputColumnObjectByLineageId(virtualColumn.LineageID);

                columnName = sourceColumn.Name;
            }
            return columnName;
        }

        /// <summary>
        /// Sets the usage to read-write through the design-time component and returns the input
        /// column it produces for that lineage ID.
        /// </summary>
        private IDTSInputColumn90 _SetInputColumnUsage(IDTSVirtualInputColumn90 virtColumn)
        {
            IDTSInput90 input = m_componentUI.ComponentObject.InputCollection[0];
            return m_componentUI.Component.SetUsageType(input.ID, m_componentUI.VirtualInput, virtColumn.LineageID, DTSUsageType.UT_READWRITE);
        }
        
        /// <summary>
        /// Dispatches on the row's tag. A row without a column object, such as the blank row, is
        /// left unchanged.
        /// </summary>
        private void _UpdateColumnMetadata(int rowIndex, string template)
        {
            object columnObject = gridControl.GetCellTag(rowIndex, 0);
            if (columnObject is IDTSOutputColumn90)
            {
                IDTSOutputColumn90 outColumn = columnObject as IDTSOutputColumn90;
                _UpdateColumnMetadata(outColumn, rowIndex, template);
            }
            else if (columnObject is IDTSInputColumn90)
            {
                IDTSInputColumn90 inColumn = columnObject as IDTSInputColumn90;
                _UpdateColumnMetadata(inColumn, rowIndex, template);
            }
        }

        /// <summary>
        /// Writes through the design-time component rather than setting the property directly, so
        /// the component can accept or reject the value.
        /// </summary>
        private void _UpdateColumnMetadata(IDTSInputColumn90 inColumn, int rowIndex, string template)
        {
            try
            {
                        // Mark pipeline as clean for the edit operation to succeed, because TD 
                        // considers this a read-only operation and will not reconfigure.
                m_componentUI.ClearError();

                IDTSInput90 input = m_componentUI.ComponentObject.InputCollection[0];
                m_componentUI.Component.SetInputColumnProperty(input.ID, inColumn.ID, 
                    "Template", template);
            }
            catch (Exception ex)
            {
                // The component's own error text is preferred, and the exception message is used
                // only when that text is empty.
                string error = m_componentUI.GetErrorText();
                if (string.IsNullOrEmpty(error))
                    error = ex.Message;

                errorControl.ErrorText = error;
            }
        }

        /// <summary>
        /// Output-column counterpart of the method above, using the same error handling.
        /// </summary>
        private void _UpdateColumnMetadata(IDTSOutputColumn90 outColumn, int rowIndex, string template)
        {
            try
            {
                        // Mark pipeline as clean for the edit operation to succeed, because TD 
                        // considers this a read-only operation and will not reconfigure.
                m_componentUI.ClearError();

                IDTSOutput90 output = m_componentUI.GetSingleOutput();
                m_componentUI.Component.SetOutputColumnProperty(output.ID, outColumn.ID, 
                    "Template", template);
            }
            catch (Exception ex)
            {
                string error = m_componentUI.GetErrorText();
                if (string.IsNullOrEmpty(error))
                    error = ex.Message;

                errorControl.ErrorText = error;
            }
        }

        /// <summary>
        /// Refreshes the copy cell of every replace row from its input column's current name;
        /// result rows keep the empty marker.
        /// </summary>
        private void _UpdateCopyColumns()
        {
            int count = gridControl.RowsNumber - 1;
            for (int i = 0; i < count; i++)
            {
                object columnObject = gridControl.GetCellTag(i, 0);
                if (columnObject is IDTSInputColumn90)
                {
                    IDTSInputColumn90 inColumn = (IDTSInputColumn90)columnObject;
                    gridControl.SetCellString(i, 1, DtsComponentUI.BuildCopyColumnName(inColumn.Name));
                }
            }
        }

        private string _GetRowTemplate(int row)
        {
            object columnObject = gridControl.GetCellTag(row, 0);
            // A tag that is not an input column is treated as an output column, so this must only
            // be called for filled rows.
            IDTSCustomProperty90 columnTemplate = columnObject is IDTSInputColumn90 ?
                ((IDTSInputColumn90)columnObject).CustomPropertyCollection["Template"] :
                ((IDTSOutputColumn90)columnObject).CustomPropertyCollection["Template"];
            return ((object)columnTemplate.Value).ToString();
        }

        public class Consts
        {
            /// <summary>
            /// Clipboard format name shared by copy, paste and the Paste-menu check; all three must
            /// use the same value.
            /// </summary>
            public const string ClipboardRef = @"WelreRioTemplateColumnRow";
        }
    }
}

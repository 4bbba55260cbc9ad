/*
 * Builds a dialog for editing per-column text templates on a data flow component's design-time
 * object, shown through the `r_componentUI` wrapper. The grid lists one row per output column and
 * per read-write input column, followed by a blank row that adds a new output column when edited.
 * The template box below the grid always shows the template of the selected row. The side tree
 * offers variables and columns that can be dragged into the template box. Templates are written to
 * the component when the user leaves a row, and are validated with NVelocity first. On OK, row
 * names are written back, templates of columns that are no longer listed are blanked, and metadata
 * is reinitialized.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Management.UI.Grid;
using NVelocity;
using NVelocity.App;
using NVelocity.Runtime.Resource.Loader;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/template")]
	internal sealed class TemplateForm : BaseForm
	{
		#region Private Variables

		/// <summary>
		/// Design-time wrapper for the component being edited. All reads and writes of inputs,
		/// outputs, virtual input and column properties go through it.
		/// </summary>
		DtsComponentUI r_componentUI;

        private Label label3;
		private Button cmdAddParameter;
		private Button cmdSampleHelp;
		private Button cmdBuild;
		private DialogErrorControl errorMessageLabel1;
		private Panel panel3;
		private Panel panel1;
		private DtsTransformGridControl resultsGrid;
		private EditBox tbTemplate;
		private MenuItem contextMenuCopy;
		private MenuItem contextMenuCut;
		private MenuItem contextMenuPaste;
		private MenuItem contextMenuDelete;
		private ContextMenu contextMenu1;
		private Splitter panelSplitter;
		private TreeView metadataTree;
        private ImageList metadataIcons;
		private IContainer components;
		private Panel panelRight;
		private Splitter splitter1;

		/// <summary>
		/// Grid index of the data row whose template is currently loaded in the template box, or -1
		/// when none is. Selection changes and paste use it to save the box text back to the right
		/// row.
		/// </summary>
		int r_currentRowIndex = -1;

		#endregion
		
		#region Constants

		/// <summary>
		/// Grid column indexes. Column 0 holds the result name and carries the column object as its
		/// tag. Column 1 is the combo box naming the copied input column.
		/// </summary>
		private const int grid_cResultName = 0;
		private const int grid_cInputColumnName = 1;
		private const int grid_cTemplate = 2;

		public static class Consts
		{
			/// <summary>
			/// Custom clipboard format name. Copy writes under it, and paste and the paste menu
			/// check for it, so only rows copied from this grid can be pasted.
			/// </summary>
			public const string ClipboardRef = "WelreRioTemplateColumnRow";
		}

		#endregion

		/// <summary>
		/// The grid is built by `undressGrid` here rather than by the designer, so it exists before
		/// `OnLoad` fills it.
		/// </summary>
		public TemplateForm(DtsComponentUI componentUI)
			: base(
			Res.Template.TaskIcon,
			Res.Template.Description,
			OnLoadHandling.AutoScale)
		{
			// store the design time interface
			this.r_componentUI = componentUI;
			
			InitializeComponent();

			// undress the grid
			undressGrid();
			 
			// The error control is created after `InitializeComponent`, sized to sit under the
			// separator line, then moved up by the height of the base form's "panel2" control.
			this.errorMessageLabel1 = new DialogErrorControl();			
			this.errorMessageLabel1.AdjustUnderLabel(label3);
			errorMessageLabel1.Top -= Controls["panel2"].Height;
			ErrorRichTextBox.AddTo(errorMessageLabel1);
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemplateForm));
            this.label3 = new System.Windows.Forms.Label();
            this.cmdAddParameter = new System.Windows.Forms.Button();
            this.cmdSampleHelp = new System.Windows.Forms.Button();
            this.cmdBuild = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.tbTemplate = new WelreRio.SqlServer.SSIS.EditBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.metadataTree = new System.Windows.Forms.TreeView();
            this.metadataIcons = new System.Windows.Forms.ImageList(this.components);
            this.panelSplitter = new System.Windows.Forms.Splitter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuCopy = new System.Windows.Forms.MenuItem();
            this.contextMenuCut = new System.Windows.Forms.MenuItem();
            this.contextMenuPaste = new System.Windows.Forms.MenuItem();
            this.contextMenuDelete = new System.Windows.Forms.MenuItem();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.panel3.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(12, 422);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(660, 2);
            this.label3.TabIndex = 11;
            // 
            // cmdAddParameter
            // 
            this.cmdAddParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmdAddParameter.Location = new System.Drawing.Point(12, 429);
            this.cmdAddParameter.Name = "cmdAddParameter";
            this.cmdAddParameter.Size = new System.Drawing.Size(75, 23);
            this.cmdAddParameter.TabIndex = 12;
            this.cmdAddParameter.Text = "&Help";
            this.cmdAddParameter.UseVisualStyleBackColor = true;
            this.cmdAddParameter.Click += new System.EventHandler(this.cmdAddParameter_Click);
            // 
            // cmdSampleHelp
            // 
            this.cmdSampleHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSampleHelp.CausesValidation = false;
            this.cmdSampleHelp.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdSampleHelp.Location = new System.Drawing.Point(597, 429);
            this.cmdSampleHelp.Name = "cmdSampleHelp";
            this.cmdSampleHelp.Size = new System.Drawing.Size(75, 23);
            this.cmdSampleHelp.TabIndex = 14;
            this.cmdSampleHelp.Text = "Cancel";
            this.cmdSampleHelp.UseVisualStyleBackColor = true;
            this.cmdSampleHelp.Click += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                this.Close();
            });
            // 
            // cmdBuild
            // 
            this.cmdBuild.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdBuild.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdBuild.Location = new System.Drawing.Point(516, 429);
            this.cmdBuild.Name = "cmdBuild";
            this.cmdBuild.Size = new System.Drawing.Size(75, 23);
            this.cmdBuild.TabIndex = 13;
            this.cmdBuild.Text = "OK";
            this.cmdBuild.UseVisualStyleBackColor = true;
            this.cmdBuild.Click += new System.EventHandler(this.cmdBuild_Click);
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.panelRight);
            this.panel3.Controls.Add(this.panelSplitter);
            this.panel3.Controls.Add(this.panel1);
            this.panel3.Location = new System.Drawing.Point(12, 12);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(660, 400);
            this.panel3.TabIndex = 0;
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.tbTemplate);
            this.panelRight.Controls.Add(this.splitter1);
            this.panelRight.Controls.Add(this.metadataTree);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(0, 114);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(660, 286);
            this.panelRight.TabIndex = 3;
            // 
            // tbTemplate
            // 
            this.tbTemplate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbTemplate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbTemplate.Format = "Velocity";
            this.tbTemplate.Location = new System.Drawing.Point(0, 0);
            this.tbTemplate.MinimumSize = new System.Drawing.Size(150, 150);
            this.tbTemplate.Name = "tbTemplate";
            this.tbTemplate.ShowFormat = true;
            this.tbTemplate.Size = new System.Drawing.Size(480, 286);
            this.tbTemplate.TabIndex = 5;
            // 
            // splitter1
            // 
            this.splitter1.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(468, 0);
            this.splitter1.MinExtra = 300;
            this.splitter1.MinSize = 50;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 286);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // metadataTree
            // 
            this.metadataTree.Dock = System.Windows.Forms.DockStyle.Right;
            this.metadataTree.ImageIndex = 0;
            this.metadataTree.ImageList = this.metadataIcons;
            this.metadataTree.Location = new System.Drawing.Point(472, 0);
            this.metadataTree.Name = "metadataTree";
            this.metadataTree.SelectedImageIndex = 0;
            this.metadataTree.ShowNodeToolTips = true;
            this.metadataTree.Size = new System.Drawing.Size(188, 286);
            this.metadataTree.TabIndex = 3;
            this.metadataTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(delegate(object sender, ItemDragEventArgs e)
            {
                this.metadataTree.Select();//necessary for drop events to fire
                TreeNode node = (TreeNode)e.Item;
                if (node.Parent != null)
                {
                    string text = node.Tag as string;
                    if (!string.IsNullOrEmpty(text))
                    {
                        metadataTree.DoDragDrop(text, DragDropEffects.All);
                    }
                }
            });
            // 
            // metadataIcons
            // 
            this.metadataIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("metadataIcons.ImageStream")));
            this.metadataIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.metadataIcons.Images.SetKeyName(0, "TreeView_Folder.bmp");
            this.metadataIcons.Images.SetKeyName(1, "TreeView_Item.bmp");
            this.metadataIcons.Images.SetKeyName(2, "TreeView_Variable.bmp");
            this.metadataIcons.Images.SetKeyName(3, "TreeView_Column.bmp");
            // 
            // panelSplitter
            // 
            this.panelSplitter.Cursor = System.Windows.Forms.Cursors.HSplit;
            this.panelSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSplitter.Location = new System.Drawing.Point(0, 110);
            this.panelSplitter.MinExtra = 100;
            this.panelSplitter.MinSize = 50;
            this.panelSplitter.Name = "panelSplitter";
            this.panelSplitter.Size = new System.Drawing.Size(660, 4);
            this.panelSplitter.TabIndex = 2;
            this.panelSplitter.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(660, 110);
            this.panel1.TabIndex = 1;
            // 
            // contextMenuCopy
            // 
            this.contextMenuCopy.Index = 0;
            this.contextMenuCopy.Text = "&Copy";
            this.contextMenuCopy.Click += new System.EventHandler(this.contextMenuCopy_Click);
            // 
            // contextMenuCut
            // 
            this.contextMenuCut.Index = 1;
            this.contextMenuCut.Text = "C&ut";
            this.contextMenuCut.Click += new System.EventHandler(this.contextMenuCut_Click);
            // 
            // contextMenuPaste
            // 
            this.contextMenuPaste.Index = 2;
            this.contextMenuPaste.Text = "&Paste";
            this.contextMenuPaste.Click += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                contextMenuPaste_Click();
            });
            // 
            // contextMenuDelete
            // 
            this.contextMenuDelete.Index = 3;
            this.contextMenuDelete.Text = "&Delete";
            this.contextMenuDelete.Click += new System.EventHandler(this.contextMenuDelete_Click);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.contextMenuCopy,
            this.contextMenuCut,
            this.contextMenuPaste,
            this.contextMenuDelete});
            // 
            // TemplateForm
            // 
            this.AcceptButton = this.cmdBuild;
            this.CancelButton = this.cmdSampleHelp;
            this.ClientSize = new System.Drawing.Size(684, 464);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmdAddParameter);
            this.Controls.Add(this.cmdSampleHelp);
            this.Controls.Add(this.cmdBuild);
            this.Controls.Add(this.panel3);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 450);
            this.Name = "TemplateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Template Properties";
            this.panel3.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		// initialize and custom call backs are called when form
		// is ready to accept data
		#region OnLoad

		protected override void OnLoad(EventArgs e)
		{
			// Grid and tree are filled only once the form is ready, after the base load has run.
			base.OnLoad(e);

			// Fills the grid first; the tree uses the same virtual-input display names.
			loadMetadata();

            loadMetadataTree();
		}

		#endregion

		#region OK, Cancel, Help
		
		/// <summary>
		/// Because the button's `DialogResult` is OK, setting None on a failed apply keeps the
		/// dialog open with the error shown.
		/// </summary>
		private void cmdBuild_Click(object sender, System.EventArgs e)
		{

            if (applyChanges())
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.None;
            }
		}

		/// <summary>
		/// Opens the form's help through the shared helper, which reports any failure as an
		/// exception message.
		/// </summary>
		private void cmdAddParameter_Click(object sender, System.EventArgs e)
		
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		#endregion

		// collect and apply new settings to the adaptor object
		#region ApplyChanges

		private bool applyChanges()
		{			
			// get the currently edited column's expression in case it hasn't been applied yet
			MouseButtonClickingEventArgs e = new MouseButtonClickingEventArgs(resultsGrid.RowsNumber - 1, 0, new Rectangle(), Keys.None, MouseButtons.Left);
			// Runs the row-leave validation as if the user had clicked the blank last row, so the
			// row still being edited is checked before anything is saved. A failing check sets
			// `ShouldHandle` to false and OK is refused.
			resultsGrid_MouseButtonClicking(this, e);
			if (!e.ShouldHandle) 
			{
				return false;
			}

			// store the currently edited template if any
			long lRow = 0;
			int iColumn = 0;
			// `GetCurrentCell` returns -1 as the row when no cell is current; otherwise the box
			// text is written to that row's column.
			resultsGrid.GetCurrentCell(out lRow, out iColumn);
			if (lRow != -1)
			{
				SetTemplate((int)lRow, tbTemplate.Text);
			}

			
			Hashtable processedColumnIDs = new Hashtable();

			// clear unused names
			int cRows = resultsGrid.RowsNumber;
			// Stops one short of `RowsNumber`, which skips the blank last row that has no column
			// tag.
			for (int i = 0; i < cRows - 1; i++)
			{
				string strOutputColumnName = resultsGrid.GetCellString(i, 0);
				object tag = resultsGrid.GetCellTag(i, 0);

				// An empty input-column cell means the row's tag is an output column; otherwise it
				// is an input column. Either way the grid name is applied and the ID is recorded.
				if (string.IsNullOrEmpty(DtsComponentUI.ParseCopyColumnName(resultsGrid.GetCellString(i, 1))))
				{
					// set the column's new name
					IDTSOutputColumn100 outCol = (IDTSOutputColumn100)tag;
					outCol.Name = strOutputColumnName;
					// remember the processed column ID
					processedColumnIDs[outCol.ID] = null;
				}
				else
				{
					// set the column's new name
					IDTSInputColumn100 virtInCol = (IDTSInputColumn100)tag;
					virtInCol.Name = strOutputColumnName;
					// remember the processed column ID
					processedColumnIDs[virtInCol.ID] = null;
				}
			}

			// Read-write input columns that no row refers to any more, such as those from deleted
			// rows, get their Template property emptied rather than being removed.
			IDTSInputCollection100 inputColl = r_componentUI.ComponentObject.InputCollection[0];
			foreach (IDTSInputColumn100 inCol in inputColl.InputColumnCollection)
			{
				if (inCol.UsageType == DTSUsageType.UT_READWRITE && !processedColumnIDs.Contains(inCol.ID))
				{
					inCol.CustomPropertyCollection[DataProcessorComponent.Consts.Template].Value = string.Empty;
				}
			}

			// The same clean-up applies to output columns that are no longer listed in the grid.
			IDTSOutput100 output = r_componentUI.GetSingleOutput();
			foreach (IDTSOutputColumn100 outCol in output.OutputColumnCollection)
			{
				if (!processedColumnIDs.Contains(outCol.ID))
				{
					outCol.CustomPropertyCollection[DataProcessorComponent.Consts.Template].Value = string.Empty;
				}
			}

            // Runs only after all names and templates are written, so the component rebuilds its
            // metadata from the final state.
            r_componentUI.ReinitializeMetadata();

			return true;
		}

		#endregion

		#region Load

		#region undressGrid

        // initialize grid
		private void undressGrid()
		{
			resultsGrid = new DtsTransformGridControl();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(resultsGrid)).BeginInit();
			resultsGrid.Dock = DockStyle.Fill;
			resultsGrid.Name = "grid";
			resultsGrid.TabIndex = panel1.TabIndex;
			
			resultsGrid.SelectionType = GridSelectionType.SingleCell;
			// Fills embedded editors. The input-column combo is built here; all other cells use
			// the grid's default filling.
			resultsGrid.FillControlWithData += new FillControlWithDataEventHandler(delegate(object sender, FillControlWithDataEventArgs e)
			{
				if (e.ColumnIndex == grid_cInputColumnName)
				{
					//We want the combobox to contain all column names
					Hashtable tableNames = new Hashtable(resultsGrid.RowsNumber);
					// Collects the input names already chosen on other rows, skipping this row and
					// the blank last row, so one input column cannot be picked by two rows.
					for (int i = 0; i < resultsGrid.RowsNumber - 1; i++)
					{
						if (i != e.RowIndex)
						{
							string column = DtsComponentUI.ParseCopyColumnName(resultsGrid.GetCellString(i, grid_cInputColumnName));
							if (!string.IsNullOrEmpty(column))
							{
								tableNames[column] = null;
							}
						}
					}

					// The empty entry always comes first, so a row can be switched back to a new
					// output column.
					e.Control.AddDataAsString(DtsComponentUI.BuildCopyColumnName(string.Empty));

					foreach (ColumnInfo colInfo in r_componentUI.GetVirtualInputColumnInfos())
					{
						string displayName = getVirtInputColDisplayName(colInfo);
						if (!tableNames.ContainsKey(displayName))
						{
							e.Control.AddDataAsString(DtsComponentUI.BuildCopyColumnName(displayName));
						}
					}
					

					// Preselects the row's current value. If rows 0 and 1 use columns A and B, row
					// 1's list shows empty, B and the remaining unused columns, with B selected.
					string sNewTable = resultsGrid.GetCellString(e.RowIndex, grid_cInputColumnName);
					if (!string.IsNullOrEmpty(sNewTable))
					{
						e.Control.SetCurSelectionAsString(sNewTable);
					}

				}
				else
				{
					resultsGrid.FillCellWithData(e.RowIndex, e.ColumnIndex, e.Control);
				}
			});
			resultsGrid.EmbeddedControlContentsChanged += new EmbeddedControlContentsChangedEventHandler(resultsGrid_EmbeddedControlContentsChanged);
			// Keyboard shortcuts on a cell: Delete, Ctrl+X, Ctrl+C and Ctrl+V map to the same
			// actions as the context menu.
			resultsGrid.KeyPressedOnCell += new KeyPressedOnCellEventHandler(delegate(object sender, KeyPressedOnCellEventArgs e)
			{
				if (e.Key == Keys.Delete)
				{
					removeSelectedRows();
				}
				else if (e.Key == Keys.X && e.Modifiers == Keys.Control)
				{
					cutSelectedRow();
				}
				else if (e.Key == Keys.C && e.Modifiers == Keys.Control)
				{
					copySelectedRow();
				}
				else if (e.Key == Keys.V && e.Modifiers == Keys.Control)
				{
					contextMenuPaste_Click();
				}
			});
			resultsGrid.MouseButtonDoubleClicked += new MouseButtonDoubleClickedEventHandler(resultsGrid_MouseButtonDoubleClicked);
			resultsGrid.MouseButtonClicking += new MouseButtonClickingEventHandler(resultsGrid_MouseButtonClicking);
			// Right-click selects the clicked row if it is not already selected, then opens the
			// context menu at the mouse position.
			resultsGrid.MouseButtonClicked += new MouseButtonClickedEventHandler(delegate(object sender, MouseButtonClickedEventArgs e)
			{
				if (e.Button == MouseButtons.Right)
				{
					int i = (int)e.RowIndex;
					if (!resultsGrid.IsRowSelected(i))
					{
						resultsGrid.StopCellEdit(true);
						resultsGrid.SelectRow(i);
					}
					resultsGrid.UpdateGrid(false);
					resultsGrid.Invalidate();

					// Copy, cut and delete apply only to data rows. Paste is offered only on the
					// blank last row, and only when the clipboard holds this grid's format.
					bool enableDelete = i < resultsGrid.RowsNumber - 1;
					bool enablePaste = isPastable();
					contextMenuCopy.Enabled = enableDelete;
					contextMenuCut.Enabled = enableDelete;
					contextMenuPaste.Enabled = !enableDelete && enablePaste;
					contextMenuDelete.Enabled = enableDelete;
					Point pt = new Point(MousePosition.X, MousePosition.Y);
					Point ptClient = resultsGrid.PointToClient(pt);
					contextMenu1.Show(resultsGrid, ptClient);
				}
			});
            resultsGrid.SetCellDataFromControl += new SetCellDataFromControlEventHandler(grid_SetCellDataFromControl);
			resultsGrid.SelectionChanged += new SelectionChangedEventHandler(resultsGrid_SelectionChanged);
			panel1.Controls.Add(resultsGrid);
			((System.ComponentModel.ISupportInitialize)(resultsGrid)).EndInit();
			panel1.ResumeLayout(false);
		}

		#endregion

		#region loadMetadata

        // load grid, template box and error notifications
		private void loadMetadata()
		{
			// `EndInit` in the finally block keeps the grid from being left in init mode if a
			// component call throws while rows are loaded.
			try
			{
				resultsGrid.BeginInit();
				// Rebuilds the two grid columns from scratch: result name as text, input column as
				// a combo box.
				resultsGrid.GridColumns.RemoveAll();
				resultsGrid.GridColumns.AddColumn(Res.Template.ResultColumn, 50, GridColumnsContainer.ColumnType.dctNormal);
				resultsGrid.GridColumns.AddColumn(Res.Template.ReplaceColumn, 49, GridColumnsContainer.ColumnType.dctComboBox);
				resultsGrid.InitializeColumns();

				// This first row ends up as the blank trailing row. Each loop adds one row and
				// fills the row before it, so N listed columns give N+1 rows.
				resultsGrid.AddRow();
				int iRow = 0;

				string strColumnName;
				string strTemplate;

				//get output columns
				IDTSOutput100 output = r_componentUI.GetSingleOutput();
				
				int cOutputColumns = output.OutputColumnCollection.Count;
				// Output columns appear with an empty input-column cell, which is how
				// `applyChanges` recognizes them.
				for (int iColumn = 0; iColumn < cOutputColumns; iColumn++)
				{
					IDTSOutputColumn100 column = output.OutputColumnCollection[iColumn];
	
					resultsGrid.AddRow();
					
					strColumnName = column.Name;
					resultsGrid.SetCellString(iRow, grid_cResultName, strColumnName);
					resultsGrid.SetCellTag(iRow, grid_cResultName, column);

					resultsGrid.SetCellString(iRow, grid_cInputColumnName, DtsComponentUI.BuildCopyColumnName(string.Empty));

					strTemplate = (string)column.CustomPropertyCollection[DataProcessorComponent.Consts.Template].Value;

					iRow ++;
				}
            

				//get input columns
				IDTSInput100 input = r_componentUI.ComponentObject.InputCollection[0];

				int cInputColumns = input.InputColumnCollection.Count;
				for (int iColumn = 0; iColumn < cInputColumns; iColumn++)
				{
					IDTSInputColumn100 column = input.InputColumnCollection[iColumn];

					// Only read-write input columns are listed. Their combo cell shows their own
					// name, so they copy that input.
					if (column.UsageType == DTSUsageType.UT_READWRITE)
					{
						resultsGrid.AddRow();
					
						strColumnName = column.Name;
						resultsGrid.SetCellString(iRow, grid_cResultName, strColumnName);
						resultsGrid.SetCellTag(iRow, grid_cResultName, column);
						resultsGrid.SetCellString(iRow, grid_cInputColumnName, DtsComponentUI.BuildCopyColumnName(column.Name));

						strTemplate = (string)column.CustomPropertyCollection[DataProcessorComponent.Consts.Template].Value;

						iRow ++;
					}
				}
			}
			finally
			{
				resultsGrid.EndInit();
			}

			// select first cell
			resultsGrid.SelectRow(0);
		}

        #endregion

        #region loadMetadataTree

        // load project/package variables and columns into tree
        private void loadMetadataTree()
        {
            this.metadataTree.Nodes.Clear();

            // Tracks qualified names already added, so each variable appears once even if the
            // collection repeats one.
            Hashtable variableNames = new Hashtable();

            //add system and user variables
            TreeNode rootVars = new TreeNode(Res.Template.VariablesTree, 0, 1);
            {
                int c = r_componentUI.Variables.Count;
                for (int i = 0; i < c; i++)
                {
                    Variable entry = r_componentUI.Variables[i];
                    if (!variableNames.Contains(entry.QualifiedName))
                    {
                        TreeNode node = new TreeNode(entry.QualifiedName, 2, 2);
                        // The drag text for a variable is the system prefix followed by the bare
                        // name in brackets, not the qualified name shown on the node.
                        node.Tag = string.Format("{0}[{1}]", TemplateUtils.System_Prefix, entry.Name);
                        rootVars.Nodes.Add(node);
                        variableNames[entry.QualifiedName] = null;
                    }
                }
            }
            this.metadataTree.Nodes.Add(rootVars);

            //add columns
            TreeNode rootColumns = new TreeNode(Res.Template.ColumnsTree, 0, 1);
            // Uses the same display names as the combo, so renamed input columns show their
            // current name.
            foreach (ColumnInfo colInfo in r_componentUI.GetVirtualInputColumnInfos())
            {
                string displayName = getVirtInputColDisplayName(colInfo);
                TreeNode node = new TreeNode(displayName, 3, 3);
                // A name that already contains the item prefix gets the prefix prepended directly;
                // any other name is wrapped in brackets after the prefix.
                node.Tag = displayName.Contains(TemplateUtils.Item_Prefix) ? 
                    string.Format("{0}{1}", TemplateUtils.Item_Prefix, displayName) :
                    string.Format("{0}[{1}]", TemplateUtils.Item_Prefix, displayName);
                rootColumns.Nodes.Add(node);
            }
            rootColumns.Expand(); 
            this.metadataTree.Nodes.Add(rootColumns);
        }

		#endregion

		#endregion

		#region EventHandlers

		/// <summary>
		/// Called when a combo or cell editor changes. It turns the blank row into a real row and
		/// rebinds the row to an output or input column, matching the combo choice.
		/// </summary>
		private void resultsGrid_EmbeddedControlContentsChanged(object sender, EmbeddedControlContentsChangedEventArgs e)
		{
			bool newRow = false;
			int row = (int)e.EmbeddedControl.RowIndex;
		
			//Did we change the last row?
			if (row == resultsGrid.RowsNumber - 1)
			{
				// Editing the blank row first turns it into a new output-column row with a
				// generated name, and a fresh blank row is appended below.
				resultsGridAddResult();
				newRow = true;
			}

			//Did we change the Input Column field?
			if (e.EmbeddedControl.ColumnIndex == grid_cInputColumnName)
			{
				// The combo text is in copy-name form; parsing it gives back the bare column name,
				// or empty for the blank choice.
				string sColumn = DtsComponentUI.ParseCopyColumnName(((ComboBox)e.EmbeddedControl).Text);

				//Was it cleared?
				if (string.IsNullOrEmpty(sColumn))
				{
					// A row that was just created is already bound to a new output column, so only
					// an existing row is rebound to a freshly created one.
					if (!newRow)
					{
						//Create a new output column with a generated name
						string strColumnName = resultsGridNewResultName();
						resultsGrid.SetCellString(row, grid_cResultName, strColumnName);

						// The new output column is created on the component right away and becomes
						// the row's tag.
						IDTSOutputColumn100 output = r_componentUI.CreateNewOutputColumn(strColumnName);
						resultsGrid.SetCellTag(row, 0, output);

						//Apply the current template to the new output column
						string sTemplate = tbTemplate.Text;
						SetTemplate(output, row, sTemplate);
					}
				}
				else
				{
					IDTSVirtualInputColumn100 virtColumn = null;
					// A name that is not found makes the indexer throw. The exception is
					// swallowed, `virtColumn` stays null, and the row is left as it was.
					try
					{
						virtColumn = r_componentUI.VirtualInput.VirtualInputColumnCollection[sColumn];
					}
					catch {}

					if (virtColumn != null)
					{
						IDTSInputColumn100 col = r_componentUI.GetInputColumnObjectByLineageId(virtColumn.LineageID);
						// If the virtual column is not yet an input, or is used read-only, its
						// usage is set to read-write so it can carry a template.
						if (col == null || col.UsageType != DTSUsageType.UT_READWRITE)
						{
							col = createNewInputCol(virtColumn);
						}

						if (col != null)
						{
							//Apply the current template to the input column
							string sTemplate = tbTemplate.Text;
							SetTemplate(col, row, sTemplate);
						}

						// The row is renamed to the input column's name and retagged, so later
						// reads and writes target that input column.
						resultsGrid.SetCellString(row, 0, col.Name);
						resultsGrid.SetCellTag(row, 0, col);
					}
				}
			}

			// the control will be diabled when StopCellEdit is called
			tbTemplate.Enabled = true;
		}

		/// <summary>
		/// Validates the row being left before a click moves to another row. It stores the row's
		/// template on success and sets `ShouldHandle` to false on failure, so the grid ignores the
		/// click.
		/// </summary>
		void resultsGrid_MouseButtonClicking(object sender, MouseButtonClickingEventArgs e)
		{
			// Clicking a different row ends any open cell edit, committing the value.
			if (!resultsGrid.IsRowSelected((int)e.RowIndex))
			{
				resultsGrid.StopCellEdit(true);
			}

			tbTemplate.Enabled = true;

			long row = 0;
			int col = 0;
			resultsGrid.GetCurrentCell(out row, out col);

			// Nothing is checked when there is no current row, the click stays on the current row,
			// or the current row is the blank last row.
			if (row == -1 || row == e.RowIndex || row == resultsGrid.RowsNumber - 1)
			{
				// same row or last row
				return;
			}

			// store the grid row we are leaving
			r_currentRowIndex = (int)row;

			string strVR = string.Empty;

			// Checks run in order and the first failure wins: empty name, duplicate name, empty
			// template, then parse errors.
			if (string.IsNullOrEmpty(resultsGrid.GetCellString((int)row, grid_cResultName)))
			{
				strVR = Res.Template.ResultInvalid;
			}
			else if (isDuplicateResult((int)row))
			{
				strVR = Res.Template.DuplicateResult;
			}
			else if (string.IsNullOrEmpty(tbTemplate.Text))
			{
				strVR = Res.Template.TemplateInvalid; 	
			}
			else if (tbTemplate.Text != GetTemplate((int)row))
			{
				// validate template, only if an edit was made
				WaitCursor wc = new WaitCursor();
				try
				{
					// The template is test-merged only when its text differs from the stored
					// value, because merging can be slow.
					strVR = OnValidate();
				}
				finally
				{
					wc.Dispose();
				}
			}

			// An empty message means the row is valid. The box text is saved before focus moves
			// on.
			if (string.IsNullOrEmpty(strVR))
			{
				e.ShouldHandle = true;
				SetTemplate((int)row, tbTemplate.Text);
			}
			else
			{
				e.ShouldHandle = false;
			}

			errorMessageLabel1.ErrorText = strVR;

		}

		void resultsGrid_MouseButtonDoubleClicked(object sender, MouseButtonDoubleClickedEventArgs e)
		{
			// handle double-clicking on headers only
			if (e.HitTest == HitTestResult.HeaderButton)
			{
                //Check if this column is a text column, and if IsUserResizable.  If both conditions are
                //true, resize this column to show all contents.  Otherwise disregard the double-click.
                GridColumnInfo colInfo = resultsGrid.GetGridColumnInfo(e.ColumnIndex);
                if (colInfo.ColumnType == GridColumnType.Text && colInfo.IsUserResizable)
                {
                    resultsGrid.ResizeColumnToShowAllContents(e.ColumnIndex);
                }

			}
		}

        // set template and result name at the specified row
		// handle combobox
		void grid_SetCellDataFromControl(object sender, Microsoft.SqlServer.Management.UI.Grid.SetCellDataFromControlEventArgs e)
		{
			// Both values are trimmed, so whitespace-only changes are ignored.
			string oldValue = resultsGrid.GetCellString(e.RowIndex, grid_cResultName).Trim();
			string newValue = e.Control.GetCurSelectionAsString().Trim();

			if (e.ColumnIndex == grid_cTemplate)
			{
				if (oldValue != newValue)
					SetTemplate(e.RowIndex, newValue);
			}
			else if (e.ColumnIndex == grid_cResultName)
			{
				if (oldValue != newValue)
				{
					object obj = resultsGrid.GetCellTag(e.RowIndex, grid_cResultName);
					// Only input-column rows are renamed here, directly on the input column
					// object. Output-column names are applied on OK.
					if (obj is IDTSInputColumn100)
					{
						IDTSInputColumn100 col = (IDTSInputColumn100)obj;
						col.Name = newValue;
						// The tree and combo texts show input column names, so both are refreshed
						// after a rename.
						loadMetadataTree();
						UpdateInputControlValues();
					}
				}
			}
		}

		/// <summary>
		/// Saves the box text to the row being left before loading the new row's template. Without
		/// this, switching rows would lose unsaved edits.
		/// </summary>
		private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (r_currentRowIndex != -1)
			{
				SetTemplate(r_currentRowIndex, tbTemplate.Text);
			}

			// Only a selected data row enables the box. The blank last row or an empty selection
			// clears and disables it.
			if (e.SelectedBlocks.Count > 0 && e.SelectedBlocks[0].Y < resultsGrid.RowsNumber - 1)
			{
				tbTemplate.Enabled = true;
				int row = (int)e.SelectedBlocks[0].Y;
				r_currentRowIndex = row;
				tbTemplate.Text = GetTemplate(row);
			}
			else
			{
				tbTemplate.Enabled = false;
				r_currentRowIndex = -1;
				tbTemplate.Text = string.Empty;
			}
		}

		#endregion

		#region Context Menu

		private void contextMenuCopy_Click(object sender, System.EventArgs e)
		{
			copySelectedRow();
		}

		private void contextMenuCut_Click(object sender, System.EventArgs e)
		{
			cutSelectedRow();
		}

		private void contextMenuPaste_Click()
		{
			pastRow();
		}

		private void contextMenuDelete_Click(object sender, System.EventArgs e)
		{
			removeSelectedRows();
		}

		#endregion

		#region Methods

		#region OnValidate
		
		/// <summary>
		/// Returns an empty string when the template parses and merges, or the exception message
		/// otherwise.
		/// </summary>
		private string OnValidate()
		{
			string strVR = string.Empty;

            // The item and system prefixes are bound to contexts backed by empty tables. The merge
            // can then resolve references to them without real row data.
            VelocityContext context = new VelocityContext();
            context.Put(TemplateUtils.Item_Prefix, new Template.ThunkContext(new Hashtable()));
            context.Put(TemplateUtils.System_Prefix, new Template.ThunkContext(new Hashtable()));

			try
			{
                // Passing null sets up the engine with its default configuration.
                TemplateUtils.InitVelocity(null);

				// add the template to a string resource repository

				NVelocity.Runtime.Resource.Util.StringResourceRepository repository = NVelocity.Runtime.Resource.Loader.StringResourceLoader.GetRepository();
                string name = TemplateUtils.referenceWithType("Template", "String");
                // The template text is registered as a string resource under a fixed name. Each
                // validation replaces the previous text under that name.
                repository.PutStringResource(name, this.tbTemplate.Text);
				
				// Fetching the template parses it, so syntax errors throw here.
				NVelocity.Template template = NVelocity.App.Velocity.GetTemplate(name);
				using (StringWriter writer = new StringWriter(new StringBuilder()))
				{
					// The merge output is discarded; only an exception matters.
					template.Merge(context, writer);
				}
			}
			catch (Exception x)
			{
				strVR = x.Message;
			}
	
			return strVR;
		}

		#endregion

		#region isPastable

		//true if the current data in the clipboard is compatiable with the grid
		private bool isPastable()
		{
			// A null data object means nothing can be pasted.
			IDataObject idata = Clipboard.GetDataObject();
			if (idata == null)
			{
				return false;
			}

			return idata.GetDataPresent(Consts.ClipboardRef);
		}

		#endregion

		#region copySelectedRow

		private void copySelectedRow()
		{
            // Builds a one-row table that is one cell wider than the grid's columns. Cells 0 and 1
            // hold the two grid cells, and the extra cell holds the row's template.
            string[,] rowData = new string[1, resultsGrid.ColumnsNumber + 1];

            int iRow = (int)resultsGrid.GetSelectedRows()[0];
            // The blank last row has no column and so no template.
            if (iRow >= resultsGrid.RowsNumber - 1)
                return;

			rowData[0, 0] = resultsGrid.GetCellString(iRow, 0);
			rowData[0, 1] = resultsGrid.GetCellString(iRow, 1);
			rowData[0, 2] = GetTemplate(iRow);

			// Stored under the custom format, so paste can recognize it and other clipboard
			// content is ignored.
			Clipboard.SetData(Consts.ClipboardRef, rowData);
		}		

		#endregion

		#region cutSelectedRow

		/// <summary>
		/// Copies before removing, because the removal stops the edit and clears the selection that
		/// the copy reads.
		/// </summary>
		private void cutSelectedRow()
		{
			copySelectedRow();
			removeSelectedRows();
		}

		#endregion

		#region pasteRow

		/// <summary>
		/// Pastes each clipboard row that has a template as a new output-column row. Only the
		/// template cell is used; the name is generated fresh.
		/// </summary>
		private void pastRow()
		{
			IDataObject idata = Clipboard.GetDataObject();
			if (!idata.GetDataPresent(Consts.ClipboardRef))
			{
				return;
			}

			object data = idata.GetData(Consts.ClipboardRef);
			if (!(data is string[,]))
			{
				return;
			}

			string[,] rowData = (string[,])data;
			int rows = rowData.GetLength(0);
		
			// The table width must be the grid column count plus one. With the two grid columns
			// that means three cells: name, input column and template.
			if (rowData.GetLength(1) != resultsGrid.ColumnsNumber + 1)
			{
				return;
			}

			if (rows <= 0)
			{
				return;
			}

			// stop cell has been in edit mode
			resultsGrid.StopCellEdit(true);
			// Rows with an empty template are skipped.
			for (int iRow = 0; iRow < rows; iRow++)
			{
				//If template is not empty, paste the new row
				string sTemplate = rowData[iRow, 2];
				if (!string.IsNullOrEmpty(sTemplate))
				{
					// The blank row becomes the new result, so it sits at `RowsNumber - 2` after
					// the blank row is re-added below it.
					resultsGridAddResult();
					int iNewRow = resultsGrid.RowsNumber - 2;
					SetTemplate(iNewRow, sTemplate);
					tbTemplate.Text = sTemplate;
					tbTemplate.Enabled = true;
					r_currentRowIndex = iNewRow;
				}
			}
		}

		#endregion

		#region removeSelectedRows

		private void removeSelectedRows()
		{
			//Stop editing in case the modified values should be saved 
			resultsGrid.StopCellEdit(true);

			// Deletes from the highest index down, so removing a row does not shift the indexes of
			// rows still waiting to be deleted.
			int[] iRows = resultsGrid.GetSelectedRowsSorted();

			// this will put the control in un-initialized state
			for (int i = iRows.GetLength(0) - 1; i >= 0; i--)
			{
				int iRow = iRows[i];
				// The blank last row is never deleted.
				if (iRow < resultsGrid.RowsNumber - 1)
				{
					resultsGrid.DeleteRow(iRow);
				}
			}
			
			resultsGrid.DeselectAll();
			// No row is bound to the template box after deletion, so the next selection change
			// will not write stale text anywhere.
			r_currentRowIndex = -1;
			errorMessageLabel1.ErrorText = string.Empty;
		}

		#endregion

		#region addResult

		/// <summary>
		/// Adds a grid row and fills the row just above the new blank row. For example, with rows 0
		/// and 1 plus a blank row 2, `AddRow` gives 4 rows and row 2 is filled with a generated
		/// name and a new output column.
		/// </summary>
		private void resultsGridAddResult()
		{
			resultsGrid.AddRow();
			string sNameID = resultsGridNewResultName();
			
			int iNewRow = resultsGrid.RowsNumber - 2;
			resultsGrid.SetCellString(iNewRow, grid_cResultName, sNameID);
			resultsGrid.SetCellString(iNewRow, grid_cInputColumnName, DtsComponentUI.BuildCopyColumnName(string.Empty));

			// The output column is created on the component immediately, not on OK.
			IDTSOutputColumn100 output = r_componentUI.CreateNewOutputColumn(sNameID);
			resultsGrid.SetCellTag(iNewRow, grid_cResultName, output);
		}

		#endregion

		#region currentResultName

		/// <summary>
		/// Tries default names numbered from 1 until one is not found in the result-name column. If
		/// the names numbered 1 and 2 exist, the one numbered 3 is returned.
		/// </summary>
		private string resultsGridNewResultName()
		{
			int i = 1;
			string strID = string.Format(Res.Template.ColumnDefaultName_1P, i);
			int index = resultsGrid.FindString(grid_cResultName, 0, strID);
			while (index != -1)
			{
				i++;
				strID = string.Format(Res.Template.ColumnDefaultName_1P, i);
				index = resultsGrid.FindString(grid_cResultName, 0, strID);
			}

			return strID;
		}

		#endregion

		#region isDuplicateResult

		/// <summary>
		/// Compares the row's result name with every other data row, ignoring case, so "Result1"
		/// and "result1" count as duplicates.
		/// </summary>
		private bool isDuplicateResult(int row)
		{
			bool bDuplicate = false;
			string strResultID = resultsGrid.GetCellString(row, 0);

			//search the result names in the result grid for duplicates
			for (int i = 0; i < resultsGrid.RowsNumber - 1; i++)
			{
				if (i != row)
				{
					if (resultsGrid.GetCellString(i, 0).Equals(strResultID, StringComparison.OrdinalIgnoreCase))
					{
						bDuplicate = true;
						break;
					}
				}
			}

			return bDuplicate;
		}
		
		#endregion

		#region getVirtInputColDisplayName

		/// <summary>
		/// For a virtual column already used as an input, returns the input column's name, which
		/// may differ after a rename. Ignored columns keep their virtual name.
		/// </summary>
		string getVirtInputColDisplayName(ColumnInfo colInfo)
		{
			string sName = colInfo.Name;
			IDTSVirtualInputColumn100 virtCol = (IDTSVirtualInputColumn100)colInfo.tag;

			//Is this column used as an input?
			if (virtCol.UsageType != DTSUsageType.UT_IGNORED)
			{
				//Display the real column name, which is the name of the input column with the same lineage ID.
				IDTSInputColumn100 inputColInfo = r_componentUI.GetInputColumnObjectByLineageId(((IDTSVirtualInputColumn100)virtCol).LineageID);
				sName = inputColInfo.Name;
			}

			return sName;
		}
		#endregion

		#region createNewInputCol

		/// <summary>
		/// Marks the virtual column as read-write on the first input and returns the input column
		/// this creates.
		/// </summary>
		IDTSInputColumn100 createNewInputCol(IDTSVirtualInputColumn100 column)
		{
			IDTSInput100 input = r_componentUI.ComponentObject.InputCollection[0];

            return r_componentUI.Component.SetUsageType ( 
				input.ID, 
                r_componentUI.VirtualInput, 
                column.LineageID, 
				DTSUsageType.UT_READWRITE);
		}

		#endregion

		#region SetTemplate

		/// <summary>
		/// Sends the value to the column object tagged on the row. A row whose tag is neither an
		/// input nor an output column, such as the blank row, is left alone.
		/// </summary>
		private void SetTemplate(int row, string value)
		{
			object tag = resultsGrid.GetCellTag(row, 0);
			if (tag is IDTSOutputColumn100)
			{
				IDTSOutputColumn100 outCol = tag as IDTSOutputColumn100;
				SetTemplate(outCol, row, value);
			}
			else if (tag is IDTSInputColumn100)
			{
				IDTSInputColumn100 inCol = tag as IDTSInputColumn100;
				SetTemplate(inCol, row, value);
			}
		}

		/// <summary>
		/// Writes the template through the design-time component, so the component can accept or
		/// reject the value.
		/// </summary>
		private void SetTemplate(IDTSInputColumn100 inCol, int row, string value)
		{
			try
			{
				// clear the error message
                r_componentUI.ClearError();

                IDTSInput100 input = r_componentUI.ComponentObject.InputCollection[0];
                r_componentUI.Component.SetInputColumnProperty 
                    (input.ID, inCol.ID, DataProcessorComponent.Consts.Template, value);
			}
			catch(Exception e)
			{
				// try to get error text
                string errorText = r_componentUI.GetErrorText();

				// Error text from the component is preferred. The exception message is shown only
				// when the component gives none.
				if (string.IsNullOrEmpty(errorText))
				{
					// get error text from exception
					errorText = e.Message;
				}

				errorMessageLabel1.ErrorText = errorText;
			}
		}

		/// <summary>
		/// Same as the input-column overload, but writes the property on the single output.
		/// </summary>
		private void SetTemplate(IDTSOutputColumn100 column, int row, string value)
		{
			try
			{
				// clear the error message
                r_componentUI.ClearError();

                IDTSOutput100 output = r_componentUI.GetSingleOutput();
                r_componentUI.Component.SetOutputColumnProperty 
                    (output.ID, column.ID, DataProcessorComponent.Consts.Template, value);
			}
			catch(Exception e)
			{
				// try to get error text
                string errorText = r_componentUI.GetErrorText();

				if (string.IsNullOrEmpty(errorText))
				{
					// get error text from exception
					errorText = e.Message;
				}

				errorMessageLabel1.ErrorText = errorText;
			}
		}

		#endregion

		#region UpdateInputControlValues

        // update input column names in the grid
		private void UpdateInputControlValues()
		{
			// Rewrites the combo text of every input-column row from its current name, so it
			// matches after a rename.
			int rowCount = resultsGrid.RowsNumber - 1;

			for (int i = 0; i < rowCount; i++)
			{
				object tag = resultsGrid.GetCellTag(i, 0);

				if (tag is IDTSInputColumn100)
				{
					IDTSInputColumn100 inCol = (IDTSInputColumn100)tag;
					resultsGrid.SetCellString(i, grid_cInputColumnName, 
                        DtsComponentUI.BuildCopyColumnName(inCol.Name));
				}

			}
		}

		#endregion

		#region GetTemplate

		/// <summary>
		/// Reads the stored template of the row's column. Any tag that is not an input column is
		/// treated as an output column, so callers avoid the blank last row.
		/// </summary>
		private string GetTemplate(int row)
		{
			object tag = resultsGrid.GetCellTag(row, 0);

			if (tag is IDTSInputColumn100)
			{
				IDTSInputColumn100 inCol = (IDTSInputColumn100)tag;
				return inCol.CustomPropertyCollection[DataProcessorComponent.Consts.Template].Value.ToString();
			}
			else
			{
				IDTSOutputColumn100 outCol = (IDTSOutputColumn100)tag;
				return outCol.CustomPropertyCollection[DataProcessorComponent.Consts.Template].Value.ToString();
			}
		}

		#endregion

		#endregion
	}
}

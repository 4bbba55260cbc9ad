/*
 * Implements a modal editor for an SSIS data-flow component in which each grid row pairs a result
 * column with a template stored in that column's "Template" custom property. A row is backed
 * either by a new output column or by an input column switched to read-write usage, and the cell
 * tag of grid column 0 holds that column object. The last grid row is an empty placeholder that
 * becomes a real row when it is edited. The text box shows the selected row's template, which is
 * written back through the component on selection changes and row clicks, and row clicks validate
 * it with an NVelocity test merge. A tree of variables and input columns supplies drag-and-drop
 * reference expressions, and OK writes names back, clears templates of columns removed from the
 * grid and reinitializes metadata.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Text;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Management.UI.Grid;
using NVelocity;
using NVelocity.Context;
using NVelocity.Runtime.Resource.Util;
using NVelocity.Runtime.Resource.Loader;
using NVelocity.App;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Dialog that edits per-column templates of the component wrapped by the DtsComponentUI passed
	/// to the constructor.
	/// </summary>
	[Microsoft.SqlServer.Dts.Design.HelpContext ( "http://www.welrerio.com/ssis/template" )]
	internal sealed class TemplateForm : BaseForm
	{
		/// <summary>
		/// Names shared with clipboard users of this editor.
		/// </summary>
		public static class Consts
		{
			/// <summary>
			/// Private clipboard format under which DoCopy stores a row and DoPaste and
			/// ClipboardHasData look for one.
			/// </summary>
			public const string ClipboardRef = "WelreRioTemplateColumnRow";
		}

		#region ( Fields )

		/// <summary>
		/// Component host that gives access to inputs, outputs, variables, the virtual input and
		/// the design-time component used for every metadata change.
		/// </summary>
		private DtsComponentUI _ui;
		private System.Windows.Forms.Label lblUnderline;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private DialogErrorControl inErrorControl;
		private System.Windows.Forms.Panel grpImage;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Created in InitializeGridControl rather than in InitializeComponent, and placed in
		/// panel1 above the template editor.
		/// </summary>
		private DtsTransformGridControl grid;
		private EditBox editBox1;
		private System.Windows.Forms.MenuItem _menuItemCopy;
		private System.Windows.Forms.MenuItem _menuItemCut;
		private System.Windows.Forms.MenuItem _menuItemDelete;
		private System.Windows.Forms.MenuItem _menuItemPaste;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.Splitter splitterGrid;
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.ImageList treeImageList;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelGrid;
		private System.Windows.Forms.Splitter splitterExtra;
		/// <summary>
		/// Index of the row whose template is currently shown in editBox1, or -1 when the editor is
		/// not bound to a row; grid_SelectionChanged uses it to write the editor text back before
		/// switching rows.
		/// </summary>
		private int iSelectedRow = -1;

		#endregion
		
		#region ( Initialization )

		/// <summary>
		/// Builds the controls and the grid; grid and tree contents are filled later in OnLoad.
		/// </summary>
		public TemplateForm (DtsComponentUI ui)
			: base ( Res.Template.TaskIcon, Res.Template.Description, OnLoadHandling.AutoScale )
		{
			_ui = ui;

			InitializeComponent ();

			// Must follow InitializeComponent because it adds the grid to panel1, which that
			// method creates.
			InitializeGridControl ();

			inErrorControl = new DialogErrorControl ();
			// The error display is aligned under the separator label and then shifted up by the
			// height of the display panel.
			inErrorControl.AdjustUnderLabel ( lblUnderline );
			inErrorControl.Top -= Controls [grpImage.Name].Height;
			ErrorRichTextBox.AddTo ( inErrorControl );
		}

		/// <summary>
		/// Lays out the buttons, the display panel (grid on top, template editor and reference tree
		/// below) and the row context menu.
		/// </summary>
		private void InitializeComponent ()
		{
			components = new System.ComponentModel.Container ();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager ( typeof ( TemplateForm ) );
			this.lblUnderline = new System.Windows.Forms.Label ();
			this.buttonHelp = new System.Windows.Forms.Button ();
			this.buttonCancel = new System.Windows.Forms.Button ();
			this.buttonOK = new System.Windows.Forms.Button ();
			this.grpImage = new System.Windows.Forms.Panel ();
			this.panelGrid = new System.Windows.Forms.Panel ();
			this.editBox1 = new EditBox ();
			this.splitterExtra = new System.Windows.Forms.Splitter ();
			this.treeView1 = new System.Windows.Forms.TreeView ();
			this.treeImageList = new System.Windows.Forms.ImageList ( this.components );
			this.splitterGrid = new System.Windows.Forms.Splitter ();
			this.panel1 = new System.Windows.Forms.Panel ();
			this._menuItemCut = new System.Windows.Forms.MenuItem ();
			this._menuItemCopy = new System.Windows.Forms.MenuItem ();
			this._menuItemPaste = new System.Windows.Forms.MenuItem ();
			this._menuItemDelete = new System.Windows.Forms.MenuItem ();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu ();
			this.grpImage.SuspendLayout ();
			this.panelGrid.SuspendLayout ();
			this.SuspendLayout ();

			this.lblUnderline.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblUnderline.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblUnderline.Location = new System.Drawing.Point ( 12, 422 );
			this.lblUnderline.Name = "lblUnderline";
			this.lblUnderline.Size = new System.Drawing.Size ( 660, 2 );
			this.lblUnderline.TabIndex = 11;

			this.buttonHelp.Anchor = ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) ) );
			this.buttonHelp.Location = new System.Drawing.Point ( 12, 429 );
			this.buttonHelp.Name = "_buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size ( 75, 23 );
			this.buttonHelp.TabIndex = 12;
			this.buttonHelp.Text = "H&elp";
			this.buttonHelp.UseVisualStyleBackColor = true;
			this.buttonHelp.Click += new System.EventHandler ( this.buttonHelp_Click );

			this.buttonCancel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ) );
			// Lets Cancel close the dialog even when a control fails validation.
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point ( 597, 429 );
			this.buttonCancel.Name = "_buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size ( 75, 23 );
			this.buttonCancel.TabIndex = 14;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler ( this.buttonCancel_Click );

			this.buttonOK.Anchor = ( (System.Windows.Forms.AnchorStyles) ( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right) ) );
			// buttonOK_Click overrides this preset result with None when saving fails, which keeps
			// the dialog open.
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point ( 516, 429 );
			this.buttonOK.Name = "_buttonOK";
			this.buttonOK.Size = new System.Drawing.Size ( 75, 23 );
			this.buttonOK.TabIndex = 13;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler ( this.buttonOK_Click );

			this.grpImage.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.grpImage.Controls.Add ( this.panelGrid );
			this.grpImage.Controls.Add ( this.splitterGrid );
			this.grpImage.Controls.Add ( this.panel1 );
			this.grpImage.Location = new System.Drawing.Point ( 12, 12 );
			this.grpImage.Name = "panelDisplay";
			this.grpImage.Size = new System.Drawing.Size ( 660, 400 );
			this.grpImage.TabIndex = 0;

			// WinForms docks controls in reverse order of addition, so the tree and splitter take
			// the right edge first and the editor fills what remains.
			this.panelGrid.Controls.Add ( this.editBox1 );
			this.panelGrid.Controls.Add ( this.splitterExtra );
			this.panelGrid.Controls.Add ( this.treeView1 );
			this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGrid.Location = new System.Drawing.Point ( 0, 114 );
			this.panelGrid.Name = "panelGrid";
			this.panelGrid.Size = new System.Drawing.Size ( 660, 286 );
			this.panelGrid.TabIndex = 3;

			this.editBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.editBox1.Font = new System.Drawing.Font ( "Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
			this.editBox1.Format = "js";
			this.editBox1.Location = new System.Drawing.Point ( 0, 0 );
			this.editBox1.MinimumSize = new System.Drawing.Size ( 150, 150 );
			this.editBox1.Name = "editBox1";
			this.editBox1.ShowFormat = true;
			this.editBox1.Size = new System.Drawing.Size ( 480, 286 );
			this.editBox1.TabIndex = 5;
			
			this.splitterExtra.Cursor = System.Windows.Forms.Cursors.VSplit;
			this.splitterExtra.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitterExtra.Location = new System.Drawing.Point ( 468, 0 );
			// Keeps at least 300 pixels for the template editor when the tree is widened.
			this.splitterExtra.MinExtra = 300;
			this.splitterExtra.MinSize = 50;
			this.splitterExtra.Name = "splitterExtra";
			this.splitterExtra.Size = new System.Drawing.Size ( 4, 286 );
			this.splitterExtra.TabIndex = 4;
			this.splitterExtra.TabStop = false;
			
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Right;
			this.treeView1.ImageIndex = 0;
			this.treeView1.ImageList = this.treeImageList;
			this.treeView1.Location = new System.Drawing.Point ( 472, 0 );
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = 0;
			this.treeView1.ShowNodeToolTips = true;
			this.treeView1.Size = new System.Drawing.Size ( 188, 286 );
			this.treeView1.TabIndex = 3;
			// Dragging a tree node passes its tag string, a reference expression, to a drop target
			// such as the template editor.
			this.treeView1.ItemDrag += new ItemDragEventHandler ( delegate ( object sender,
				ItemDragEventArgs e )
			{
				treeView1.Select ();
				TreeNode node = (TreeNode) e.Item;
				// Root nodes have no parent and no tag, so only variable and column nodes can be
				// dragged.
				if ( node.Parent != null )
				{
					string str = node.Tag as string;
					if ( !string.IsNullOrEmpty ( str ) )
						treeView1.DoDragDrop ( str, DragDropEffects.All );
				}
			} );
			
			this.treeImageList.ImageStream =
				( (System.Windows.Forms.ImageListStreamer) ( resources.GetObject ( "treeImageList.ImageStream" ) ) );
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			// Key order fixes the image indices used in InitializeTreeData: 0 and 1 for the roots,
			// 2 for variables, 3 for columns.
			this.treeImageList.Images.SetKeyName ( 0, "icon_Folder.gif" );
			this.treeImageList.Images.SetKeyName ( 1, "icon_Database.gif" );
			this.treeImageList.Images.SetKeyName ( 2, "Variable.bmp" );
			this.treeImageList.Images.SetKeyName ( 3, "icon_Column.gif" );
			this.splitterGrid.Cursor = System.Windows.Forms.Cursors.HSplit;
			this.splitterGrid.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitterGrid.Location = new System.Drawing.Point ( 0, 110 );
			this.splitterGrid.MinExtra = 100;
			this.splitterGrid.MinSize = 50;
			this.splitterGrid.Name = "splitterGrid";
			this.splitterGrid.Size = new System.Drawing.Size ( 660, 4 );
			this.splitterGrid.TabIndex = 2;
			this.splitterGrid.TabStop = false;
			
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point ( 0, 0 );
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size ( 660, 110 );
			this.panel1.TabIndex = 1;

			this._menuItemCut.Index = 0;
			this._menuItemCut.Text = "Cu&t";
			this._menuItemCut.Click += new EventHandler ( delegate ( object sender, EventArgs e )
			{
				DoCut (); } );

			this._menuItemCopy.Index = 1;
			this._menuItemCopy.Text = "&Copy";
			this._menuItemCopy.Click += new System.EventHandler ( _menuItemCopy_Click );

			this._menuItemPaste.Index = 2;
			this._menuItemPaste.Text = "&Paste";
			this._menuItemPaste.Click += new System.EventHandler ( _menuItemPaste_Click );

			this._menuItemDelete.Index = 3;
			this._menuItemDelete.Text = "&Delete";
			this._menuItemDelete.Click += new System.EventHandler ( delegate ( object sender, EventArgs e )
			{
				DoDelete (); } );

			// Shown by grid_MouseButtonClicked, which enables the items according to the clicked
			// row.
			this.contextMenu1.MenuItems.AddRange ( new System.Windows.Forms.MenuItem [] { this._menuItemCut, this._menuItemCopy, this._menuItemPaste, this._menuItemDelete } );

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size ( 684, 464 );
			this.Controls.Add ( this.lblUnderline );
			this.Controls.Add ( this.buttonHelp );
			this.Controls.Add ( this.buttonCancel );
			this.Controls.Add ( this.buttonOK );
			this.Controls.Add ( this.grpImage );
			this.Font = new System.Drawing.Font ( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size ( 500, 450 );
			this.Name = "TemplateUITemplate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Template Transform Editor";
			this.grpImage.ResumeLayout ( false );
			this.panelGrid.ResumeLayout ( false );
			this.ResumeLayout ( false );
		}

		/// <summary>
		/// Grid and tree are filled only once the form loads, after base initialization.
		/// </summary>
		protected override void OnLoad ( EventArgs e )
		{
			base.OnLoad ( e );

			InitializeGridData ();

			InitializeTreeData ();
		}

		#endregion

		#region ( Buttons )

		/// <summary>
		/// Setting None cancels the close that the button's preset DialogResult would otherwise
		/// cause.
		/// </summary>
		private void buttonOK_Click ( object sender, EventArgs e )
		{
			if ( SaveChanges () )
				DialogResult = DialogResult.OK;
			else
				DialogResult = DialogResult.None;
		}

		private void buttonCancel_Click ( object sender, EventArgs e )
		{
			Close ();
		}

		private void buttonHelp_Click ( object sender, EventArgs e )
		{
			UtilsUI.ShowHelp ( this, UtilsUI.ShowException );
		}

		private void _menuItemCopy_Click ( object sender, EventArgs e )
		{
			DoCopy ();
		}

		private void _menuItemPaste_Click ( object sender, EventArgs e )
		{
			DoPaste ();
		}

		#endregion

		#region ( Data )

		/// <summary>
		/// Validates and stores the current row, pushes grid names onto their column objects,
		/// clears the template of every column no longer in the grid and asks the host to
		/// reinitialize metadata; returns false only when the current row fails validation.
		/// </summary>
		private bool SaveChanges ()
		{
			// Simulates a left click on the placeholder row so that grid_MouseButtonClicking
			// validates and stores the row being left, exactly as a user click would.
			MouseButtonClickingEventArgs mbEvt =
				new MouseButtonClickingEventArgs ( (uint) ( grid.RowsNumber - 1 ),
				0, new System.Drawing.Rectangle (), Keys.None, MouseButtons.Left );
			grid_MouseButtonClicking ( this, mbEvt );

			// A false ShouldHandle means a validation message is now shown and the dialog must
			// stay open.
			if ( !mbEvt.ShouldHandle )
				return false;

			long exRowIndex = 0;
			int exColumnIndex = 0;
			grid.GetCurrentCell ( out exRowIndex, out exColumnIndex );
			// Stores the editor text into the current row again, since the simulated click may
			// have returned early without storing it.
			if ( exRowIndex != -1 )
				SetRowFormat ( (int) exRowIndex, editBox1.Text );

			// Used as a set of IDs of columns still shown in the grid; the values are ignored.
			Hashtable keep = new Hashtable ();
			for ( int i = 0; i < grid.RowsNumber - 1; i++ )
			{
				string name = grid.GetCellString ( i, 0 );
				object o = grid.GetCellTag ( i, 0 );

				// A row whose Replace cell parses to no column name is backed by an output column,
				// otherwise by an input column.
				string inputColName = DtsComponentUI.ParseCopyColumnName (
					grid.GetCellString ( i, 1 ) );
				if ( string.IsNullOrEmpty ( inputColName ) )
				{
					IDTSOutputColumn100 oc = (IDTSOutputColumn100) o;
					oc.Name = name;
					keep [oc.ID] = null;
				}
				else
				{
					IDTSInputColumn100 ic = (IDTSInputColumn100) o;
					ic.Name = name;
					keep [ic.ID] = null;
				}
			}

			// Read-write input columns missing from the grid were removed by the user, so their
			// templates are emptied.
			IDTSInput100 input = _ui.ComponentObject.InputCollection [0];
			foreach ( IDTSInputColumn100 column in input.InputColumnCollection )
				if ( column.UsageType == DTSUsageType.UT_READWRITE )
					if ( !keep.Contains ( column.ID ) )
						column.CustomPropertyCollection ["Template"].Value = string.Empty;

			// Likewise, output columns whose rows were deleted lose their templates.
			IDTSOutput100 output = _ui.GetSingleOutput ();
			foreach ( IDTSOutputColumn100 column in output.OutputColumnCollection )
				if ( !keep.Contains ( column.ID ) )
					column.CustomPropertyCollection ["Template"].Value = string.Empty;

			// Lets the host bring the component's metadata up to date with the changes above.
			_ui.ReinitializeMetadata ();

			return true;
		}

		#endregion

		#region ( Grid )

		/// <summary>
		/// Creates the grid and wires all grid events to the handlers below; selection is limited
		/// to single cells.
		/// </summary>
		private void InitializeGridControl ()
		{
			grid = new DtsTransformGridControl ();
			panel1.SuspendLayout ();
			( (System.ComponentModel.ISupportInitialize) ( grid ) ).BeginInit ();
			grid.Dock = System.Windows.Forms.DockStyle.Fill;
			grid.FillControlWithData += new FillControlWithDataEventHandler ( grid_FillControlWithData );
			grid.EmbeddedControlContentsChanged +=
				new EmbeddedControlContentsChangedEventHandler ( grid_EmbeddedControlContentsChanged );
			grid.KeyPressedOnCell += new KeyPressedOnCellEventHandler ( grid_KeyPressedOnCell );
			grid.MouseButtonDoubleClicked += new MouseButtonDoubleClickedEventHandler ( grid_MouseButtonDoubleClicked );
			grid.MouseButtonClicking += new MouseButtonClickingEventHandler ( grid_MouseButtonClicking );
			grid.MouseButtonClicked += new MouseButtonClickedEventHandler ( grid_MouseButtonClicked );
			grid.Name = "uiGrid";
			grid.SetCellDataFromControl += new SetCellDataFromControlEventHandler ( grid_SetCellDataFromControl );
			grid.SelectionType = Microsoft.SqlServer.Management.UI.Grid.GridSelectionType.SingleCell;
			grid.SelectionChanged += new SelectionChangedEventHandler ( grid_SelectionChanged );
			grid.TabIndex = this.panel1.TabIndex;
			panel1.Controls.Add ( grid );
			( (System.ComponentModel.ISupportInitialize) ( grid ) ).EndInit ();
			panel1.ResumeLayout ( false );
		}

		/// <summary>
		/// Defines the Result and Replace columns and adds one row per output column followed by
		/// one per read-write input column, then selects the first row.
		/// </summary>
		private void InitializeGridData ()
		{
			try
			{
				grid.BeginInit ();
				grid.GridColumns.RemoveAll ();
				grid.GridColumns.AddColumn ( Res.Template.ResultColumn, 50,
					GridColumnsContainer.ColumnType.Text );
				grid.GridColumns.AddColumn ( Res.Template.ReplaceColumn, 49,
					GridColumnsContainer.ColumnType.ComboBoxWithAutoComplete );
				grid.InitializeColumns ();

				// Starts with the placeholder; each later AddRow appends a new last row and the
				// previous last row is filled, so the placeholder stays at the end. For example, 2
				// output columns and 1 read-write input column give 4 rows, rows 0 to 2 filled and
				// row 3 empty.
				grid.AddRow ();

				int iRow = 0;
				int count;

				IDTSOutput100 outOut = _ui.GetSingleOutput ();
				count = outOut.OutputColumnCollection.Count;
				for ( int i = 0; i < count; i++ )
				{
					IDTSOutputColumn100 outColumn = outOut.OutputColumnCollection [i];

					grid.AddRow ();
					grid.SetCellString ( iRow, 0, outColumn.Name );
					grid.SetCellTag ( iRow, 0, outColumn );
					// Output-column rows show the entry meaning no copied input column.
					grid.SetCellString ( iRow, 1,
						DtsComponentUI.BuildCopyColumnName ( string.Empty ) );

					iRow++;
				}

				IDTSInput100 input = _ui.ComponentObject.InputCollection [0];
				count = input.InputColumnCollection.Count;
				for ( int i = 0; i < count; i++ )
				{
					IDTSInputColumn100 inColumn = input.InputColumnCollection [i];
					if ( inColumn.UsageType == DTSUsageType.UT_READWRITE )
					{
						grid.AddRow ();
						grid.SetCellString ( iRow, 0, inColumn.Name );
						grid.SetCellTag ( iRow, 0, inColumn );
						grid.SetCellString ( iRow, 1,
							DtsComponentUI.BuildCopyColumnName ( inColumn.Name ) );

						iRow++;
					}
				}
			}
			finally
			{
				grid.EndInit ();
			}

			// Select the top leftmost cell so that the keyboard can be used immediately after
			// pulling up the editor.
			grid.SelectRow ( 0 );
		}

		/// <summary>
		/// Rebuilds the tree with one node per distinct variable and one per virtual input column,
		/// each tagged with the expression that a drag inserts.
		/// </summary>
		private void InitializeTreeData ()
		{
			treeView1.Nodes.Clear ();

			Hashtable vars = new Hashtable ();

			TreeNode vRootNode = new TreeNode ( Res.Template.VariablesTree, 0, 1 );
			{
				int count = _ui.Variables.Count;
				for ( int i = 0; i < count; i++ )
				{
					Variable tableInfo = (Variable) _ui.Variables [i];
					// Variables are deduplicated by qualified name, so only the first variable
					// with a given qualified name gets a node.
					if ( !vars.Contains ( tableInfo.QualifiedName ) )
					{
						TreeNode tableNode = new TreeNode ( tableInfo.QualifiedName, 2, 2 );
						// The expression refers to the variable by its plain name, not by the
						// qualified name shown in the tree.
						tableNode.Tag = string.Format ( "{0} (\"{1}\")", Template.ThunkContext.ExVariables, tableInfo.Name );
						vRootNode.Nodes.Add ( tableNode );
						vars [tableInfo.QualifiedName] = null;
					}
				}
			}
			treeView1.Nodes.Add ( vRootNode );

			TreeNode cRootNode = new TreeNode ( Res.Template.ColumnsTree, 0, 1 );
			// Column nodes use the names from GetVirtualColumnName, so a renamed mapped input
			// column appears under its new name.
			ColumnInfoCollection inputColumns = _ui.GetVirtualInputColumnInfos ();
			foreach ( ColumnInfo inputColumn in inputColumns )
			{
				string name = GetVirtualColumnName ( inputColumn );
				TreeNode tableNode = new TreeNode ( name, 3, 3 );
				// Names containing a bracket use the indexer form, other names the call form.
				tableNode.Tag = ( (string) name ).Contains ( "[" )
					? string.Format ( "{0} [\"{1}\"]", Template.ThunkContext.ExRow, name )
						: string.Format ( "{0} (\"{1}\")", Template.ThunkContext.ExRow, name );

				cRootNode.Nodes.Add ( tableNode );
			}
			cRootNode.Expand ();
			treeView1.Nodes.Add ( cRootNode );
		}

		/// <summary>
		/// Reacts to edits in an embedded cell control: editing the placeholder turns it into a
		/// real row, and choosing a value in the Replace combo box rebinds the row to a new output
		/// column or to a read-write input column.
		/// </summary>
		private void grid_EmbeddedControlContentsChanged ( object sender,
			EmbeddedControlContentsChangedEventArgs e )
		{
			bool newrow = false;
			int iRow = (int) e.EmbeddedControl.RowIndex;
			// Editing the last row appends a new placeholder; AddRow gives the edited row a
			// default name and a new output column.
			if ( iRow == grid.RowsNumber - 1 )
			{
				AddRow ();
				newrow = true;
			}

			// If the GUI is being loaded with an existing mapping, the selection change
			// event will not have fired to set the row tag for an existing row.  IF a
			// tag does not exist when an input column is selected, we set the tag first.
			// This situation will also occur if a new row is being entered in the GUI.
			if ( e.EmbeddedControl.ColumnIndex == 1 )
			{
				string newcol = DtsComponentUI.ParseCopyColumnName ( ( (ComboBox) e.EmbeddedControl ).Text );
				if ( string.IsNullOrEmpty ( newcol ) )
				{
					// A new row already received an output column from AddRow, so only an existing
					// row gets a fresh one here.
					if ( !newrow )
					{
						string newOutCol = GetUniqueColumnName ();
						grid.SetCellString ( iRow, 0, newOutCol );

						IDTSOutputColumn100 outputcol = _ui.CreateNewOutputColumn ( newOutCol );
						grid.SetCellTag ( iRow, 0, outputcol );
						string tf = editBox1.Text;
						// The new column starts with whatever template is in the editor.
						SetRowFormat ( outputcol, iRow, tf );
					}
				}
				else
				{
					IDTSVirtualInputColumn100 vCol = null;
					
					// A lookup failure by name is swallowed and leaves vCol null, so nothing
					// changes for that row.
					try
					{
						vCol = _ui.VirtualInput.VirtualInputColumnCollection [newcol];
					}
					catch
					{
					}

					if ( vCol != null )
					{
						// Don't change the designation of existing mapped columns.
						IDTSInputColumn100 curcol = _ui.GetInputColumnObjectByLineageId ( vCol.LineageID );
						// Only a column that is not yet read-write has its usage changed, so an
						// existing mapping is reused as is.
						if ( curcol == null || curcol.UsageType != DTSUsageType.UT_READWRITE )
							curcol = SetNewCopyColumn ( vCol );

						if ( curcol != null )
						{
							string tf = editBox1.Text;
							SetRowFormat ( curcol, iRow, tf );
						}
						grid.SetCellString ( iRow, 0, curcol.Name );
						grid.SetCellTag ( iRow, 0, curcol );
					}
				}
			}
			editBox1.Enabled = true;
		}

		/// <summary>
		/// Appends a new placeholder and turns the former last row into a real row with a unique
		/// default name, the no-copy entry and a new output column. For example, with 4 rows before
		/// the call, there are 5 after it, row 3 is filled and row 4 is the placeholder.
		/// </summary>
		private void AddRow ()
		{
			grid.AddRow ();
			string col = GetUniqueColumnName ();
			int lastRow = grid.RowsNumber - 2;
			grid.SetCellString ( lastRow, 0, col );
			grid.SetCellString ( lastRow, 1,
				DtsComponentUI.BuildCopyColumnName ( string.Empty ) );

			IDTSOutputColumn100 oCol = _ui.CreateNewOutputColumn ( col );
			grid.SetCellTag ( lastRow, 0, oCol );
		}

		/// <summary>
		/// Tries the default-name format with 1, 2, 3 and so on until grid.FindString returns -1
		/// for the candidate; if the names for 1 and 2 are taken, the name for 3 is returned.
		/// </summary>
		private string GetUniqueColumnName ()
		{
			int i = 1;
			string nm = string.Format ( Res.Template.ColumnDefaultName_1P, i );
			int j = grid.FindString ( 0, 0, nm );
			while ( j != -1 )
			{
				i++;
				nm = string.Format ( Res.Template.ColumnDefaultName_1P, i );
				j = grid.FindString ( 0, 0, nm );
			}
			return nm;
		}

		/// <summary>
		/// True when the clipboard holds data in this editor's private row format.
		/// </summary>
		private bool ClipboardHasData ()
		{
			IDataObject data = System.Windows.Forms.Clipboard.GetDataObject ();
			return ( data != null && data.GetDataPresent ( Consts.ClipboardRef ) );
		}

		/// <summary>
		/// Copies the first selected row as its name, its Replace text and its template.
		/// </summary>
		private void DoCopy ()
		{
			// One row with a slot per grid column plus one for the template, which is 3 slots with
			// the two grid columns.
			string [,] data = new string [1, grid.ColumnsNumber + 1];

			int [] rows = grid.GetSelectedRows ();
			int c = rows [0];
			// The placeholder row has no column and so no template.
			if ( c >= grid.RowsNumber - 1 )
				return;
			data [0, 0] = grid.GetCellString ( c, 0 );
			data [0, 1] = grid.GetCellString ( c, 1 );
			data [0, 2] = GetRowFormat ( c );

			System.Windows.Forms.Clipboard.SetData ( Consts.ClipboardRef, data );
		}

		private void DoCut ()
		{
			DoCopy ();
			DoDelete ();
		}

		/// <summary>
		/// Adds one new row per clipboard row that has a non-empty template, ignoring clipboard
		/// data of any other shape or width.
		/// </summary>
		private void DoPaste ()
		{
			System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject ();
			if ( data.GetDataPresent ( Consts.ClipboardRef ) )
			{
				object o = data.GetData ( Consts.ClipboardRef );
				if ( o is string [,] )
				{
					string [,] list = (string [,]) o;
					int count = list.GetLength ( 0 );
					if ( list.GetLength ( 1 ) == grid.ColumnsNumber + 1 && count > 0 )
					{
						// Ends any cell edit before rows are added.
						grid.StopCellEdit ( true );

						for ( int k = 0; k < count; k++ )
						{
							string transform = list [k, 2];
							if ( !string.IsNullOrEmpty ( transform ) )
							{
								// A pasted row becomes a new output column with a default unique
								// name; only the template is taken from the clipboard.
								AddRow ();
								int iRow = grid.RowsNumber - 2;

								SetRowFormat ( iRow, transform );

								editBox1.Text = transform;
								editBox1.Enabled = true;
								iSelectedRow = iRow;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes the selected grid rows; their columns keep their metadata until SaveChanges
		/// clears the templates of columns no longer in the grid.
		/// </summary>
		private void DoDelete ()
		{
			grid.StopCellEdit ( true );

			int [] selRows = grid.GetSelectedRowsSorted ();
			// Deleting from the highest index down keeps the indices of the rows still to be
			// deleted valid.
			for ( int i = selRows.GetLength ( 0 ) - 1; i >= 0; i-- )
			{
				int row = selRows [i];
				// The placeholder row is never deleted.
				if ( row < grid.RowsNumber - 1 ) /* NoAdd */
					grid.DeleteRow ( row );
			}

			grid.DeselectAll ();
			iSelectedRow = -1;
			inErrorControl.ErrorText = string.Empty;
		}

		/// <summary>
		/// Keyboard shortcuts on a cell: Delete, Ctrl+X, Ctrl+C and Ctrl+V map to the same actions
		/// as the context menu.
		/// </summary>
		private void grid_KeyPressedOnCell ( object sender, KeyPressedOnCellEventArgs e )
		{
			if ( e.Key == Keys.Delete )
				DoDelete ();
			else if ( e.Key == Keys.X && e.Modifiers == Keys.Control )
				DoCut ();
			else if ( e.Key == Keys.C && e.Modifiers == Keys.Control )
				DoCopy ();
			else if ( e.Key == Keys.V && e.Modifiers == Keys.Control )
				DoPaste ();
		}

		/// <summary>
		/// Runs before a click moves the current cell to another row; it validates the row being
		/// left and, if it is valid, stores its template, otherwise shows the error and sets
		/// ShouldHandle to false.
		/// </summary>
		private void grid_MouseButtonClicking ( object sender,
			MouseButtonClickingEventArgs e )
		{
			if ( !grid.IsRowSelected ( (int) e.RowIndex ) ) /* NoAdd */
				grid.StopCellEdit ( true );

			editBox1.Enabled = true;

			long exRowIndex = 0;
			int exColumnIndex = 0;
			grid.GetCurrentCell ( out exRowIndex, out exColumnIndex );
			// No check is needed when there is no current cell, when the click stays on the same
			// row or when the current row is the placeholder.
			if ( exRowIndex == -1 || exRowIndex == e.RowIndex || exRowIndex == grid.RowsNumber - 1 ) /* NoAdd */
				return;

			iSelectedRow = (int) exRowIndex;

			string errorMsg = string.Empty;
			// Checks in order: empty result name, name used by another row, empty template, then a
			// test merge, which only runs when the editor text differs from the stored template.
			if ( string.IsNullOrEmpty ( grid.GetCellString ( (int) exRowIndex, 0 ) ) )
				errorMsg = Res.Template.ResultInvalid;
			else if ( IsDuplicate ( (int) exRowIndex ) )
				errorMsg = Res.Template.DuplicateResult;
			else if ( string.IsNullOrEmpty ( editBox1.Text ) )
				errorMsg = Res.Template.TemplateInvalid;
			else if ( editBox1.Text != GetRowFormat ( (int) exRowIndex ) )
			{
				WaitCursor waiter =
					new WaitCursor ();
				try
				{
					errorMsg = TestTransform ();
				}
				finally
				{
					waiter.Dispose ();
				}
			}

			// Clearing the message also clears any earlier error in the error control below.
			if ( string.IsNullOrEmpty ( errorMsg ) )
			{
				e.ShouldHandle = true;
				SetRowFormat ( (int) exRowIndex, editBox1.Text );
			}
			else
			{
				e.ShouldHandle = false;
			}

			inErrorControl.ErrorText = errorMsg;
		}

		/// <summary>
		/// A right click selects the clicked row if needed and shows the context menu at the mouse
		/// position.
		/// </summary>
		private void grid_MouseButtonClicked ( object sender, MouseButtonClickedEventArgs e )
		{
			if ( e.Button == MouseButtons.Right )
			{
				int rowIndex = (int) e.RowIndex;
				if ( !grid.IsRowSelected ( rowIndex ) )
				{
					grid.StopCellEdit ( true );
					grid.SelectRow ( rowIndex );
				}
				grid.UpdateGrid ( false );
				grid.Invalidate ();

				// Cut, Copy and Delete act only on real rows; Paste is offered only on the
				// placeholder and only when the clipboard holds copied rows.
				bool bCanUserDelete = ( rowIndex < grid.RowsNumber - 1 );
				bool isCBDataReference = ClipboardHasData ();

				_menuItemCut.Enabled = bCanUserDelete;
				_menuItemCopy.Enabled = bCanUserDelete;
				_menuItemPaste.Enabled = !bCanUserDelete && isCBDataReference;
				_menuItemDelete.Enabled = bCanUserDelete;

				System.Drawing.Point pCur = new System.Drawing.Point ( Cursor.Position.X, Cursor.Position.Y );
				System.Drawing.Point pB = grid.PointToClient ( pCur );
				contextMenu1.Show ( grid, pB );
			}
		}

		private void grid_MouseButtonDoubleClicked ( object sender,
			MouseButtonDoubleClickedEventArgs e )
		{
			// Double-clicking a resize border of a user-resizable text column fits the column to
			// its contents.
			if ( e.HitTest == HitTestResult.ColumnResize )
			{
				GridColumnInfo gcInfo =
					grid.GetGridColumnInfo ( e.ColumnIndex );
				if ( gcInfo.ColumnType == GridColumnType.Text &&
					gcInfo.IsUserResizable )
				{
					grid.ResizeColumnToShowAllContents ( e.ColumnIndex );
				}
			}
		}

		/// <summary>
		/// Fills the Replace combo box with the no-copy entry and each virtual input column that no
		/// other row maps, then selects the row's current value; other columns use the grid's
		/// default fill.
		/// </summary>
		private void grid_FillControlWithData ( object sender, FillControlWithDataEventArgs e )
		{
			if ( e.ColumnIndex == 1 )
			{
				// Collects the copied column names of all real rows except the one being edited,
				// so that an input column can be mapped by at most one row.
				Hashtable occupied = new Hashtable ( grid.RowsNumber );
				int iRow;
				for ( iRow = 0; iRow < grid.RowsNumber - 1; iRow++ ) // skip new row marker
				{
					// Ignore the one selected
					if ( iRow == e.RowIndex )
						continue;

					string colName = DtsComponentUI.ParseCopyColumnName ( grid.GetCellString ( iRow, 1 ) );
					if ( !string.IsNullOrEmpty ( colName ) )
						occupied [colName] = null;
				}

				e.Control.AddDataAsString ( DtsComponentUI.BuildCopyColumnName ( string.Empty ) );

				foreach ( ColumnInfo inColumn in _ui.GetVirtualInputColumnInfos () )
				{
					string col = GetVirtualColumnName ( inColumn );
					if ( !occupied.ContainsKey ( col ) )
						e.Control.AddDataAsString ( DtsComponentUI.BuildCopyColumnName ( col ) );
				}

				string existing = grid.GetCellString ( e.RowIndex, 1 );
				if ( !string.IsNullOrEmpty ( existing ) )
					e.Control.SetCurSelectionAsString ( existing );
			}
			else
			{
				grid.FillCellWithData ( e.RowIndex, e.ColumnIndex, e.Control );
			}
		}

		/// <summary>
		/// Applies a finished cell edit; renaming a row backed by an input column renames that
		/// column at once and refreshes the tree and the Replace cells.
		/// </summary>
		private void grid_SetCellDataFromControl ( object sender,
			SetCellDataFromControlEventArgs e )
		{
			string oldValueCol1 = grid.GetCellString ( e.RowIndex, 0 ).Trim ();
			string newValueCol1 = ( e.Control.GetCurSelectionAsString () ).Trim ();
			if ( e.ColumnIndex == 2 )
			{
				if ( oldValueCol1 != newValueCol1 )
					SetRowFormat ( e.RowIndex, newValueCol1 );
			}
			else if ( e.ColumnIndex == 0 )
			{
				if ( oldValueCol1 != newValueCol1 )
				{
					object tag = grid.GetCellTag ( e.RowIndex, 0 );
					// Output-column rows are renamed only in the grid here; SaveChanges copies the
					// grid names onto the columns.
					if ( tag is IDTSInputColumn100 )
					{
						( (IDTSInputColumn100) tag ).Name = newValueCol1;
						// Tree names come from the input column names, so the tree must be rebuilt
						// after a rename.
						InitializeTreeData ();
						NotifyInputsOfColumnRename ();
					}
				}
			}
		}

		/// <summary>
		/// Rewrites the Replace cell of every input-column row with the column's current name, so
		/// that the cell keeps parsing to that column after a rename.
		/// </summary>
		private void NotifyInputsOfColumnRename ()
		{
			for ( int i = grid.RowsNumber - 1, iRow = 0; iRow < i; iRow++ )
			{
				object o = grid.GetCellTag ( iRow, 0 );
				if ( o is IDTSInputColumn100 )
				{
					IDTSInputColumn100 c = (IDTSInputColumn100) o;
					grid.SetCellString ( iRow, 1,
						DtsComponentUI.BuildCopyColumnName ( c.Name ) );
				}
			}
		}

		/// <summary>
		/// Writes the editor text back into the row being left, then loads the template of the
		/// newly selected real row or disables and clears the editor when the placeholder or
		/// nothing is selected.
		/// </summary>
		private void grid_SelectionChanged ( object sender, SelectionChangedEventArgs e )
		{
			if ( iSelectedRow != -1 ) /* NoAdd */
				SetRowFormat ( iSelectedRow, editBox1.Text );

			if ( e.SelectedBlocks.Count > 0 && e.SelectedBlocks [0].Y < grid.RowsNumber - 1 ) // new row /* NoAdd */
			{
				editBox1.Enabled = true;
				int iloc = (int) e.SelectedBlocks [0].Y;
				iSelectedRow = iloc;
				editBox1.Text = GetRowFormat ( iloc );
			}
			else
			{
				editBox1.Enabled = false;
				iSelectedRow = -1;
				editBox1.Text = string.Empty;
			}
		}

		/// <summary>
		/// Test-merges the editor text with NVelocity and returns the exception message, or an
		/// empty string when the merge succeeds; the output is discarded.
		/// </summary>
		private string TestTransform ()
		{
			string ret = string.Empty;
			VelocityContext con = new NVelocity.VelocityContext ();
			// Both context names are bound to thunks over empty tables, so the merge checks the
			// template itself and not real row or variable values.
			con.Put ( Template.ThunkContext.ExRow,
				new Template.ThunkContext ( new Hashtable () ) );
			con.Put ( Template.ThunkContext.ExVariables,
				new Template.ThunkContext ( new Hashtable () ) );
			try
			{
				TemplateUtils.InitVelocity ( null );
				StringResourceRepository repository = StringResourceLoader.GetRepository ();
				string name = "my_template";
				// The template is registered under a fixed resource name and loaded back through
				// the string resource loader.
				repository.PutStringResource ( name, editBox1.Text );
				NVelocity.Template t = Velocity.GetTemplate ( name );
				using ( StringWriter writer =
					new StringWriter ( new StringBuilder () ) )
				{
					t.Merge ( con, writer );
				}
			}
			catch ( Exception e )
			{
				ret = e.Message;
			}
			return ret;
		}

		/// <summary>
		/// True when any other real row has the same result name, compared ordinally and ignoring
		/// case.
		/// </summary>
		private bool IsDuplicate ( int row )
		{
			bool result = false;
			string name = grid.GetCellString ( row, 0 );
			for ( int i = 0; i < grid.RowsNumber - 1; i++ ) /* NoAdd */
				if ( i != row && grid.GetCellString ( i, 0 ).Equals ( name,
					StringComparison.OrdinalIgnoreCase ) )
				{
					result = true;
					break;
				}
			return result;
		}

		/// <summary>
		/// Returns the virtual column's own name when it is ignored, otherwise the current name of
		/// the input column mapped to it.
		/// </summary>
		private string GetVirtualColumnName ( ColumnInfo virtualColumn )
		{
			string name = virtualColumn.Name;
			IDTSVirtualInputColumn100 vCol = (IDTSVirtualInputColumn100) virtualColumn.tag;
			if ( vCol.UsageType != DTSUsageType.UT_IGNORED )
				name = _ui.GetInputColumnObjectByLineageId ( vCol.LineageID ).Name;
			return name;
		}

		/// <summary>
		/// Makes the virtual column a read-write input column of the first input and returns the
		/// resulting input column.
		/// </summary>
		private IDTSInputColumn100 SetNewCopyColumn ( IDTSVirtualInputColumn100 col )
		{
			IDTSInput100 input = _ui.ComponentObject.InputCollection [0];
			return _ui.Component.SetUsageType ( input.ID,
				_ui.VirtualInput, col.LineageID, DTSUsageType.UT_READWRITE );
		}

		/// <summary>
		/// Reads the Template property of the column object tagged on the row.
		/// </summary>
		private string GetRowFormat ( int row )
		{
			object o = grid.GetCellTag ( row, 0 );
			return ( ( o is IDTSInputColumn100 )
				? ( (IDTSInputColumn100) o ).CustomPropertyCollection ["Template"]
				: ( (IDTSOutputColumn100) o ).CustomPropertyCollection ["Template"] ).Value.ToString ();
		}

		/// <summary>
		/// Dispatches on the row tag's type; a row without a column tag is left unchanged.
		/// </summary>
		private void SetRowFormat ( int row, string val )
		{
			object o = grid.GetCellTag ( row, 0 );
			if ( o is IDTSOutputColumn100 )
			{
				IDTSOutputColumn100 oCol = o as IDTSOutputColumn100;
				SetRowFormat ( oCol, row, val );
			}
			else if ( o is IDTSInputColumn100 )
			{
				IDTSInputColumn100 iCol = o as IDTSInputColumn100;
				SetRowFormat ( iCol, row, val );
			}
		}

		/// <summary>
		/// Sets the template through the design-time component, so the component can reject the
		/// value; a failure is shown in the error control instead of being thrown.
		/// </summary>
		private void SetRowFormat ( IDTSInputColumn100 iCol, int row, string val )
		{
			try
			{
				// Clearing the host's error first means GetErrorText only reports an error from
				// this call.
				_ui.ClearError ();

				IDTSInput100 input = _ui.ComponentObject.InputCollection [0];
				_ui.Component.SetInputColumnProperty ( input.ID, iCol.ID, "Template", val );
			}
			catch ( Exception e )
			{
				// Prefers the component's error text and falls back to the exception message.
				string str = _ui.GetErrorText ();
				if ( string.IsNullOrEmpty ( str ) )
					str = e.Message;
				inErrorControl.ErrorText = str;
			}
		}

		/// <summary>
		/// Same as the input-column overload, but for a column of the single output.
		/// </summary>
		private void SetRowFormat ( IDTSOutputColumn100 oCol, int row, string val )
		{
			try
			{
				_ui.ClearError ();

				IDTSOutput100 output = _ui.GetSingleOutput ();
				_ui.Component.SetOutputColumnProperty ( output.ID, oCol.ID, "Template", val );
			}
			catch ( Exception e )
			{
				string str = _ui.GetErrorText ();
				if ( string.IsNullOrEmpty ( str ) )
					str = e.Message;
				inErrorControl.ErrorText = str;
			}
		}
		#endregion
	}
}

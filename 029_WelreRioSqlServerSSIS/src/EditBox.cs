/*
 * A WinForms user control that wraps a SyntaxBox editor with a toolbar on its right edge and a
 * collapsible, sortable variable list beside the text. The constructor builds the style menu,
 * reaches the editor's inner edit view by reflection, and wires resize, text and drag events so
 * scroll bars follow content and list items can be dragged into the text. OnLoad applies the
 * stored style and rescales font, toolbar images and layout to the DPI factor. Picking a style
 * loads a syntax definition, lets FormatChange handlers replace it, then initialises the document
 * parser with the result.
 */
using Alsing.Windows.Forms.SyntaxBox;
using Alsing.Windows.Forms.SyntaxBox.Painter;
using Alsing.SourceCode;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	sealed class EditBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Raised from ApplyStyle with the freshly loaded definition; a handler may assign Syntax,
		/// and ApplyStyle feeds whatever Syntax holds afterwards to the parser.
		/// </summary>
		public delegate void FormatChangeHandler(object sender, FormatEventArgs e);
		public sealed class FormatEventArgs : EventArgs
		{
			SyntaxDefinition def;

			public FormatEventArgs(SyntaxDefinition def)
			{
				this.def = def;
			}

			public SyntaxDefinition Syntax
			{
				get
				{
					return def;
				}
				set
				{
					this.def = value;
				}
			}
		}
		private System.ComponentModel.IContainer components;
		private Alsing.Windows.Forms.SyntaxBoxControl fbbArea;
		private Alsing.SourceCode.SyntaxDocument fbbDocument;
		private ToolBar fbbButtonBar;
		private ImageList fbbImages;
		private ToolBarButton fbbbItalic;
		private ToolBarButton fbbbBold;
		private ToolBarButton fbbbUnderline;
		private ToolBarButton fbbbStyle;
		/// <summary>
		/// Read only by OnLoad, so the Format setter changes the shown style only if it runs before
		/// the control loads.
		/// </summary>
		private string format = "SSIS";
		private ContextMenu styleMenu;
		/// <summary>
		/// DPI factor, 1 until OnLoad measures it; it scales toolbar width, image size and the
		/// scroll bar thresholds.
		/// </summary>
		private float scale = 1f;
		private Panel panel1;
		private SplitContainer fbbSplitContainer;
		private ToolBarButton fbbbVariables;
		private ListView fbbVariables;
		private CheckBox fbbVariablesCheckBox;
		private ColumnHeader columnHeader1;
		/// <summary>
		/// Unfiltered list kept so toggling the user-variables checkbox can refilter from the full
		/// set.
		/// </summary>
		private string[] variables;
		private EditViewControl editView;
		/// <summary>
		/// Becomes true after the first expansion of the variable panel, so the splitter and child
		/// layout are computed only once.
		/// </summary>
		private bool variablesBoxExpanded;

		public event FormatChangeHandler FormatChange;

		public EditBox()
		{
			InitializeComponent();

			fontSize = fbbArea.Font;
			
			styleMenu = new ContextMenu(new MenuItem[]
				{
					new MenuItem("IronPython", Style_Click),
					new MenuItem("IronRuby", Style_Click),
					new MenuItem("Python", Style_Click),
					new MenuItem("Razor", Style_Click),
					new MenuItem("SSIS", Style_Click),
					new MenuItem("Xml", Style_Click),
				});
			fbbbStyle.DropDownMenu = styleMenu;
			// Hidden items still take part in ApplyStyle's name lookup, so these styles can be
			// chosen by name without being offered in the menu.
			styleMenu.MenuItems.Add("HTML").Visible = false;
			styleMenu.MenuItems.Add("Css").Visible = false;
			styleMenu.MenuItems.Add("JavaScript").Visible = false;

			// Attach to syntax.
            Type type = fbbArea.GetType();
            // Reads the non-public field MyEditControl of SyntaxBoxControl; drag handling and
            // focus loss need this inner view, and the call fails if that field does not exist.
            editView = (EditViewControl)type.InvokeMember("MyEditControl", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, fbbArea, new object[0]);
			// Focus lives in the inner view, so its LostFocus is re-raised as this control's.
			editView.LostFocus += (a, b) => { OnLostFocus(b); };

			fbbArea.DragEnter += EditBox_DragEnter;
			fbbArea.DragOver += EditBox_DragOver;
			fbbArea.DragLeave += EditBox_DragLeave;
			fbbArea.DragDrop += EditBox_DragDrop;
			fbbArea.SizeChanged += new EventHandler(FbbArea_SizeChanged);
			this.TextChanged += new EventHandler(Text_Changed);

			fbbVariables.ItemDrag += new ItemDragEventHandler(FbbVariables_ItemDrag);
			// ItemDrag turns off AllowDrop on the edit view for the duration of a list drag; this
			// restores it once the drag is dropped or cancelled.
			fbbVariables.QueryContinueDrag += (a, b) => 
			{
				if (b.Action == DragAction.Cancel || b.Action == DragAction.Drop)
					editView.AllowDrop = true;
			};
		}

		/// <summary>
		/// After this the editor no longer moves its caret under the pointer or inserts dropped
		/// variables.
		/// </summary>
		public void DetachDragDropEvents()
		{
			fbbArea.DragEnter -= EditBox_DragEnter;
			fbbArea.DragOver -= EditBox_DragOver;
			fbbArea.DragLeave -= EditBox_DragLeave;
			fbbArea.DragDrop -= EditBox_DragDrop;
		}

		public void SetScrollBar(ScrollBars scrollBars)
		{
			// Assigns only on change so repeated scroll bar updates leave an unchanged setting
			// alone.
			if (fbbArea.ScrollBars != scrollBars)
				fbbArea.ScrollBars = scrollBars;
		}

		public void FoldChildRows()
		{
			// Parsing everything first makes fold information available on every row.
			fbbDocument.ParseAll();

			// Starts at row 1 so the first row stays expanded while every other foldable, still
			// expanded row is collapsed.
			for (int i = 1; i < fbbDocument.Count; i++)
			{
				Row row = fbbDocument[i];
				if (row.CanFold && !row.IsCollapsed)
					fbbDocument.ToggleRow(row);
			}
			fbbDocument.ResetVisibleRows();
		}


		#region Private
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			ApplyStyle(format, false);

			// Re-raises editor text changes as this control's TextChanged, which drives
			// Text_Changed and so the scroll bar update.
			fbbArea.TextChanged += (h, a) => { base.OnTextChanged(a); };

			scale = HighDpiHelper.GetDpiScale(this);
			fbbArea.FontSize *= scale;
			// The scaled font is what UpdateScrollBars measures text with.
			fontSize = new Font(fbbArea.FontName, fbbArea.FontSize);
			UpdateScrollBars();

			// Also adjust images
			ImageList imageList = new ImageList();
			// Setting ImageSize on an ImageList discards its images, so the originals are loaded
			// into a separate list and each is re-added scaled; at scale 1.5, dim = ceil(42) = 42.
			imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(new System.ComponentModel.ComponentResourceManager(typeof(EditBox)).GetObject("fbbImages.ImageStream")));

			int dim = (int)Math.Ceiling(scale * 28);
			fbbImages.ImageSize = new Size(dim, dim);
			for (int i = 0; i < imageList.Images.Count; i++)
			{
				Image image = imageList.Images[i];
				Image rescaled = HighDpiHelper.CenterScaleImage(image, dim, dim, scale);
				fbbImages.Images.Add(rescaled);
				fbbImages.Images.SetKeyName(i, string.Empty);
			}

			AdjustToolbar();
		}

		public override string Text
		{
			get { return fbbDocument.Text; }
			set { fbbDocument.Text = value; }
		}

		public bool ShowFormat
		{
			get { return fbbbStyle.Visible; }
			set { fbbbStyle.Visible = value; }
		}

		[DefaultValue(true)]
		public bool ShowToolbar
		{
			get { return fbbButtonBar.Visible; }
			set
			{
				fbbButtonBar.Visible = value;
				AdjustToolbar();
			}
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return fbbArea.ReadOnly; }
			set { fbbArea.ReadOnly = value; }
		}

		[DefaultValue(true)]
		public bool BracketMatching
		{
			get { return fbbArea.BracketMatching; }
			set { fbbArea.BracketMatching = value; }
		}

		[DefaultValue(true)]
		public bool ShowLineNumbers
		{
			get { return fbbArea.ShowLineNumbers; }
			set { fbbArea.ShowLineNumbers = value; }
		}

		public string Format
		{
			get
			{
				// Returns the lowercased text of the checked menu item, or null if ApplyStyle has
				// not checked one yet.
				foreach (MenuItem mi in styleMenu.MenuItems)
				{
					if (mi.Checked)
						return mi.Text.ToLower();
				}
				return null;
			}
			set
			{
				format = value;
			}
		}

		[Browsable(false)]
		public Caret Caret { get { return fbbArea.Caret; } }

		[Browsable(false)]
		public string[] Variables
		{
			set
			{
				// Null becomes an empty list, so the panel is simply cleared.
				if (value == null)
					value = new string[0];

				variables = value;

				if (!fbbVariablesCheckBox.Checked)
					value = value.Where(a => !a.StartsWith("User::")).ToArray();

				// When nothing was filtered, this array is the one stored in variables and passed
				// by the caller, so it is sorted in place.
				Array.Sort(value);
				fbbVariables.Items.Clear();
				foreach (string v in value)
					fbbVariables.Items.Add(v);
				fbbbVariables.Visible = true;
			}
		}

		public void ScrollIntoView()
		{
			fbbArea.ScrollIntoView();
		}

		public void ScrollIntoView(int pos)
		{
			fbbArea.ScrollIntoView(pos);
		}

		public void InsertText(string text)
		{
			fbbArea.Selection.ClearSelection();
			fbbArea.Selection.Text = text;
			// Advances the caret column by the inserted length, putting it after the new text.
			fbbArea.Caret.Position.X = fbbArea.Caret.Position.X + text.Length;
		}

		public void FocusAtEndOfSelection()
		{
			var sel = fbbArea.Selection;
			// With no selection end past position 0 the caret and selection are left unchanged.
			if (sel.SelEnd <= 0)
				return;
			fbbArea.Caret.Position.X = sel.SelEnd;
			fbbArea.Selection.ClearSelection();
			this.Focus();
		}

		public void CollapseVariables()
		{
			fbbbVariables.Pushed = false;
			fbbSplitContainer.Panel2Collapsed = true;
		}

		#region Toolbar handlers
		public void AdjustToolbar()
		{
			if (fbbButtonBar.Visible)
			{
				// Bar width is 50 units with the style button or 35 without, scaled; at scale 1.25
				// with the button, w = ceil(62.5) = 63 and the split container gets the remaining
				// width minus a ceil(2.5) = 3 pixel gap.
				int w = (int)Math.Ceiling((fbbbStyle.Visible ? 50 : 35) * scale);
				fbbButtonBar.Location = new Point(ClientSize.Width - w, fbbButtonBar.Location.Y);
				fbbButtonBar.Width = w;
				fbbButtonBar.Height = ClientSize.Height;
				fbbSplitContainer.Width = ClientSize.Width - w - (int)Math.Ceiling(2 * scale);
			}
			else
				fbbSplitContainer.Width = ClientSize.Width;
		}


		/// <summary>
		/// Whatever their names, the three toggle buttons switch folding, tab guides and whitespace
		/// display, each following the button's pushed state.
		/// </summary>
		void ButtonBarClick(object sender, ToolBarButtonClickEventArgs e)
		{
			ToolBarButton button = e.Button;

			if (button == fbbbBold)
			{
				fbbDocument.Folding = button.Pushed;
			}
			if (button == fbbbItalic)
			{
				fbbArea.ShowTabGuides = button.Pushed;
			}
			if (button == fbbbUnderline)
			{
				fbbArea.ShowWhitespace = button.Pushed;
			}
			if (button == fbbbStyle)
			{
				styleMenu.Show(fbbButtonBar, new Point(fbbButtonBar.Width + 1, 0));
			}
			if (button == fbbbVariables)
			{
				fbbSplitContainer.Panel2Collapsed = !fbbSplitContainer.Panel2Collapsed;
				if (!variablesBoxExpanded && !fbbSplitContainer.Panel2Collapsed)
				{
					// Adjust splitter
					Size s = fbbVariablesCheckBox.Size;
					// Spacing comes from the checkbox height; at 15 high x = 3, y = 3 and yy = 2,
					// and a 150 wide box needs mw = 162.
					int x = (int)Math.Ceiling(s.Height / 5f);
					int y = (int)Math.Ceiling(s.Height / 7f);
					int yy = (int)Math.Ceiling(s.Height / 9f);
					int mw = x * 4 + s.Width;
					// If the variable pane is narrower than mw, the splitter moves left to give it
					// mw, but never past half the container width.
					if (fbbSplitContainer.Size.Width - fbbSplitContainer.SplitterDistance < mw)
						fbbSplitContainer.SplitterDistance = Math.Max(fbbSplitContainer.Size.Width - mw, fbbSplitContainer.Size.Width / 2);

					fbbVariablesCheckBox.Location = new Point(x, y);
					fbbVariables.Location = new Point(0, y + yy + s.Height);
					fbbVariables.Size = new Size(fbbSplitContainer.Panel2.ClientSize.Width, fbbSplitContainer.Panel2.ClientSize.Height - fbbVariables.Location.Y);
					variablesBoxExpanded = true;
				}
			}
		}

		void Panel_SizeChanged(object sender, EventArgs e)
		{
			AdjustToolbar();
		}

		void FbbButtonBar_VisibleChanged(object sender, EventArgs e)
		{
			AdjustToolbar();
		}
		#endregion

		void ApplyStyle(string style, bool preserveButtons)
		{
			if (style == null)
				style = "SSIS";

			// Slots hold pushed states of buttons 1 to 4 (underline, italic, bold, variables); the
			// style button at index 0 is skipped.
			bool[] pushedButtons = new bool[4];
			if (preserveButtons)
			{
				for (int i = 1; i < fbbButtonBar.Buttons.Count; i++)
				{
					ToolBarButton tbtn = fbbButtonBar.Buttons[i];
					pushedButtons[i - 1] = tbtn.Pushed;
				}
			}

			// The SSIS style hides the three display toggles.
			bool special = style.ToLower() == "ssis";
			fbbbUnderline.Visible = !special;
			fbbbBold.Visible = !special;
			fbbbItalic.Visible = !special;

			MenuItem mi = null;
			foreach (MenuItem i in styleMenu.MenuItems)
				if (i.Checked)
				{
					mi = i;
					break;
				}

			MenuItem newMi = null;
			int imageIndex = 0;
			for (int j = 0; j < styleMenu.MenuItems.Count; j++)
				if (styleMenu.MenuItems[j].Text.Equals(style, StringComparison.CurrentCultureIgnoreCase))
				{
					newMi = styleMenu.MenuItems[j];
					// Image index is menu position plus 4: SSIS at position 4 uses image 8, Xml at
					// 5 uses 9, and hidden items past 9, such as HTML at 10, fall back to 4.
					imageIndex = j + 4;
					if (imageIndex > 9)
					{
						imageIndex = 4;
						break;
					}

					break;
				}

			// Re-parsing happens only when the chosen item differs from the checked one.
			if (newMi != mi)
			{
				if (mi != null)
					mi.Checked = false;
				newMi.Checked = true;
				fbbbStyle.ImageIndex = imageIndex;
				fbbbStyle.ToolTipText = newMi.Text;

				// Format now returns the newly checked item's lowercased text, which names the
				// definition to load.
				var syntaxDef = SyntaxDefinitionLoader.Load(Format);
				if (FormatChange != null)
				{
					var e = new FormatEventArgs(syntaxDef);
					FormatChange(this, e);
					syntaxDef = e.Syntax;
				}
				fbbDocument.Parser.Init(syntaxDef);
			}

			if (preserveButtons)
				fbbButtonBar.BeginInvoke(new Action(() =>
				{
					for (int j = 0; j < pushedButtons.Length; j++)
						fbbButtonBar.Buttons[j + 1].Pushed = pushedButtons[j];
				}));
		}
		Font fontSize;
		void UpdateScrollBars()
		{
			// Enable scrolling if necessary
			var s = TextRenderer.MeasureText(Text, fontSize);
			// Measures the whole text and compares it against the area, minus the gutter, times
			// the scale factor.
			var horScroll = ((fbbArea.ClientRectangle.Width - fbbArea.GutterMarginWidth) * scale) < s.Width;
			var verScroll = (fbbArea.ClientRectangle.Height * scale) < s.Height;
			if (horScroll && verScroll)
				SetScrollBar(ScrollBars.Both);
			else if (horScroll)
				SetScrollBar(ScrollBars.Horizontal);
			else if (verScroll)
				SetScrollBar(ScrollBars.Vertical);
			else
				SetScrollBar(ScrollBars.None);
		}

		public void SetSyntaxDefinition(SyntaxDefinition def)
		{
			fbbDocument.Parser.Init(def);
		}

		#region Variables

		void Variables_CheckedChanged(object sender, EventArgs e)
		{
			// Re-running the setter with the stored full list applies the new checkbox filter.
			Variables = variables;
			fbbVariables.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			fbbVariables.Refresh();
		}

		void Style_Click(object sender, System.EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			ApplyStyle(item.Text, true);
		}

		private void EditBox_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
		}
		private void EditBox_DragOver(object sender, DragEventArgs e)
		{
			// Switching the view to text selection and placing the caret at the character under
			// the pointer shows where a drop will land.
			var v = editView.View;
			v.Action = EditAction.SelectText;
			editView.View = v;
			var pt = editView.PointToClient(new Point(e.X, e.Y));
			var x = pt.X;
			var y = pt.Y;
			e.Effect = DragDropEffects.Copy;
			editView.Caret.SetPos(editView.Painter.CharFromPixel(x, y));

			editView.Invalidate();
		}
		private void EditBox_DragLeave(object sender, EventArgs e)
		{
			var v = editView.View;
			v.Action = EditAction.None;
			editView.View = v;
			editView.Invalidate();
		}
		private void EditBox_DragDrop(object sender, DragEventArgs e)
		{
			var v = editView.View;
			v.Action = EditAction.None;
			editView.View = v;
			var before = editView.Selection.LogicalSelStart;
			// Only string data is inserted; other drops leave the text unchanged.
			var data = e.Data.GetData(typeof(string));
			if (data == null)
				return;
			// The dropped text fills the resource format string before insertion.
			var value = string.Format(Resources.UI.WelreRio_SSISPlus_UI_UI_EditBox_v1231000, data.ToString());
			var length = value.Length;

			// The insertion is wrapped in one undo capture so a single undo removes it.
			editView.Document.StartUndoCapture();
			editView.Document.InsertText(value, Caret.Position.X, Caret.Position.Y);
			editView.Document.EndUndoCapture();

			// Selects the inserted text starting from the caret position.
			editView.Selection.SelStart = editView.Document.PointToIntPos(Caret.Position);
			editView.Selection.SelLength = length;

			editView.Document.ResetVisibleRows();
			editView.ScrollIntoView();
			editView.Invalidate();
			editView.Focus();
			e.Effect = DragDropEffects.All;

			v.Action = EditAction.None;
			editView.View = v;
		}

		void FbbVariables_ItemDrag(object sender, ItemDragEventArgs e)
		{
			editView.AllowDrop = false;
			// Drags the text of the first selected list item as a copy.
			fbbVariables.DoDragDrop(fbbVariables.SelectedItems[0].Text, DragDropEffects.Copy);
		}

		#endregion

		#endregion

		void Text_Changed(object sender, EventArgs e)
		{
			UpdateScrollBars();
		}

		/// <summary>
		/// Resizing changes the visible area, so whether scroll bars are needed is recomputed.
		/// </summary>
		void FbbArea_SizeChanged(object sender, EventArgs e)
		{
			UpdateScrollBars();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditBox));
            this.panel1 = new System.Windows.Forms.Panel();
            this.fbbButtonBar = new System.Windows.Forms.ToolBar();
            this.fbbbStyle = new System.Windows.Forms.ToolBarButton();
            this.fbbbUnderline = new System.Windows.Forms.ToolBarButton();
            this.fbbbItalic = new System.Windows.Forms.ToolBarButton();
            this.fbbbBold = new System.Windows.Forms.ToolBarButton();
            this.fbbbVariables = new System.Windows.Forms.ToolBarButton();
            this.fbbImages = new System.Windows.Forms.ImageList(this.components);
            this.fbbSplitContainer = new System.Windows.Forms.SplitContainer();
            this.fbbArea = new Alsing.Windows.Forms.SyntaxBoxControl();
            this.fbbDocument = new Alsing.SourceCode.SyntaxDocument(this.components);
            this.fbbVariables = new System.Windows.Forms.ListView();
            this.fbbVariablesCheckBox = new System.Windows.Forms.CheckBox();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fbbSplitContainer)).BeginInit();
            this.fbbSplitContainer.Panel1.SuspendLayout();
            this.fbbSplitContainer.Panel2.SuspendLayout();
            this.fbbSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.fbbButtonBar);
            this.panel1.Controls.Add(this.fbbSplitContainer);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 200);
            this.panel1.TabIndex = 0;
            this.panel1.SizeChanged += new System.EventHandler(this.Panel_SizeChanged);
            // 
            // fbbButtonBar
            // 
            this.fbbButtonBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fbbButtonBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.fbbButtonBar.AutoSize = false;
            this.fbbButtonBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.fbbbStyle,
            this.fbbbUnderline,
            this.fbbbItalic,
            this.fbbbBold,
            this.fbbbVariables});
            this.fbbButtonBar.ButtonSize = new System.Drawing.Size(16, 16);
            this.fbbButtonBar.Cursor = System.Windows.Forms.Cursors.Default;
            this.fbbButtonBar.Divider = false;
            this.fbbButtonBar.Dock = System.Windows.Forms.DockStyle.None;
            this.fbbButtonBar.DropDownArrows = true;
            this.fbbButtonBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fbbButtonBar.ImageList = this.fbbImages;
            this.fbbButtonBar.Location = new System.Drawing.Point(256, 0);
            this.fbbButtonBar.Name = "fbbButtonBar";
            this.fbbButtonBar.ShowToolTips = true;
            this.fbbButtonBar.Size = new System.Drawing.Size(28, 200);
            this.fbbButtonBar.TabIndex = 1;
            this.fbbButtonBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ButtonBarClick);
            this.fbbButtonBar.VisibleChanged += new System.EventHandler(this.FbbButtonBar_VisibleChanged);
            // 
            // fbbbStyle
            // 
            this.fbbbStyle.Name = "fbbbStyle";
            this.fbbbStyle.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // fbbbUnderline
            // 
            this.fbbbUnderline.ImageIndex = 1;
            this.fbbbUnderline.Name = "fbbbUnderline";
            this.fbbbUnderline.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.fbbbUnderline.ToolTipText = "Show whitespace";
            // 
            // fbbbItalic
            // 
            this.fbbbItalic.ImageIndex = 0;
            this.fbbbItalic.Name = "fbbbItalic";
            this.fbbbItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.fbbbItalic.ToolTipText = "Show tabguides";
            // 
            // fbbbBold
            // 
            this.fbbbBold.ImageIndex = 2;
            this.fbbbBold.Name = "fbbbBold";
            this.fbbbBold.Pushed = true;
            this.fbbbBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.fbbbBold.ToolTipText = "Enable code folding";
            // 
            // fbbbVariables
            // 
            this.fbbbVariables.ImageIndex = 3;
            this.fbbbVariables.Name = "fbbbVariables";
            this.fbbbVariables.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.fbbbVariables.ToolTipText = "Variables";
            this.fbbbVariables.Visible = false;
            // 
            // fbbImages
            // 
            this.fbbImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("fbbImages.ImageStream")));
            this.fbbImages.TransparentColor = System.Drawing.Color.Transparent;
            this.fbbImages.Images.SetKeyName(0, "");
            this.fbbImages.Images.SetKeyName(1, "");
            this.fbbImages.Images.SetKeyName(2, "");
            this.fbbImages.Images.SetKeyName(3, "");
            this.fbbImages.Images.SetKeyName(4, "");
            this.fbbImages.Images.SetKeyName(5, "");
            this.fbbImages.Images.SetKeyName(6, "");
            this.fbbImages.Images.SetKeyName(7, "");
            this.fbbImages.Images.SetKeyName(8, "");
            this.fbbImages.Images.SetKeyName(9, "");
            // 
            // fbbSplitContainer
            // 
            this.fbbSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fbbSplitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.fbbSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.fbbSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.fbbSplitContainer.Name = "fbbSplitContainer";
            // 
            // fbbSplitContainer.Panel1
            // 
            this.fbbSplitContainer.Panel1.Controls.Add(this.fbbArea);
            // 
            // fbbSplitContainer.Panel2
            // 
            this.fbbSplitContainer.Panel2.Controls.Add(this.fbbVariablesCheckBox);
            this.fbbSplitContainer.Panel2.Controls.Add(this.fbbVariables);
            this.fbbSplitContainer.Panel2Collapsed = true;
            this.fbbSplitContainer.Size = new System.Drawing.Size(254, 200);
            this.fbbSplitContainer.SplitterDistance = 175;
            this.fbbSplitContainer.TabIndex = 0;
            this.fbbSplitContainer.TabStop = false;
            // 
            // fbbArea
            // 
            this.fbbArea.ActiveView = Alsing.Windows.Forms.ActiveView.BottomRight;
            this.fbbArea.AllowDrop = true;
            this.fbbArea.AutoListPosition = null;
            this.fbbArea.AutoListSelectedText = "a123";
            this.fbbArea.AutoListVisible = false;
            this.fbbArea.BackColor = System.Drawing.Color.White;
            this.fbbArea.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
            this.fbbArea.CopyAsRTF = true;
            this.fbbArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fbbArea.Document = this.fbbDocument;
            this.fbbArea.FontName = "Courier New";
            this.fbbArea.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.fbbArea.InfoTipCount = 1;
            this.fbbArea.InfoTipPosition = null;
            this.fbbArea.InfoTipSelectedIndex = 1;
            this.fbbArea.InfoTipVisible = false;
            this.fbbArea.Location = new System.Drawing.Point(0, 0);
            this.fbbArea.LockCursorUpdate = false;
            this.fbbArea.Name = "fbbArea";
            this.fbbArea.ShowGutterMargin = false;
            this.fbbArea.ShowScopeIndicator = false;
            this.fbbArea.Size = new System.Drawing.Size(261, 185);
            this.fbbArea.SmoothScroll = false;
            this.fbbArea.SplitView = false;
            this.fbbArea.SplitviewH = -4;
            this.fbbArea.SplitviewV = -4;
            this.fbbArea.TabGuideColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.fbbArea.TabIndex = 0;
            this.fbbArea.WhitespaceColor = System.Drawing.SystemColors.ControlDark;
            // 
            // fbbDocument
            // 
            this.fbbDocument.Lines = new string[] {
        ""};
            this.fbbDocument.MaxUndoBufferSize = 1000;
            this.fbbDocument.Modified = false;
            this.fbbDocument.UndoStep = 0;
            // 
            // fbbVariables
            // 
            this.fbbVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fbbVariables.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.fbbVariables.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.fbbVariables.HideSelection = false;
            this.fbbVariables.Location = new System.Drawing.Point(0, 16);
            this.fbbVariables.Name = "fbbVariables";
            this.fbbVariables.Size = new System.Drawing.Size(93, 81);
            this.fbbVariables.TabIndex = 0;
            this.fbbVariables.UseCompatibleStateImageBehavior = false;
            this.fbbVariables.View = System.Windows.Forms.View.Details;
            // 
            // fbbVariablesCheckBox
            // 
            this.fbbVariablesCheckBox.AutoSize = true;
            this.fbbVariablesCheckBox.Text = "Show user variables";
            this.fbbVariablesCheckBox.Name = "fbbVariablesCheckBox";
            this.fbbVariablesCheckBox.Checked = false;
            this.fbbVariablesCheckBox.Location = new System.Drawing.Point(3, 1);
            this.fbbVariablesCheckBox.Size = new System.Drawing.Size(150, 15);
            this.fbbVariablesCheckBox.CheckedChanged += new System.EventHandler(this.Variables_CheckedChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = -1;
            // 
            // EditBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(300, 150);
            this.Name = "EditBox";
            this.Size = new System.Drawing.Size(300, 200);
            this.panel1.ResumeLayout(false);
            this.fbbSplitContainer.Panel1.ResumeLayout(false);
            this.fbbSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fbbSplitContainer)).EndInit();
            this.fbbSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}

/*
 * Wraps a SyntaxBox code editor in a user control with a narrow toolbar on its right edge and an
 * optional variables list beside the editor. Picking a format from the drop-down menu goes through
 * RefreshCheckBox, which checks the menu item and loads a syntax definition for it. FormatChange
 * subscribers may replace that definition before it initialises the document parser. The Format
 * setter only stores a name, and OnLoad applies it once while also scaling the font, icons and
 * toolbar width by the DPI factor. Dragging a variable name from the list into the editor inserts
 * it as a package-variable reference, and text or size changes re-run the scrollbar decision.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Alsing.Windows.Forms.CoreLib;
using System.Linq;
using System.Windows.Forms;
using Alsing.SourceCode;
using System.Drawing;
using System.Reflection;
using Alsing.Windows.Forms;
using Alsing.Windows.Forms.SyntaxBox;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Generic implementation of the <see cref="T:System.Windows.Forms.UserControl"/> class.
    /// </summary>
    internal sealed class EditBox : UserControl
    {
        /// <summary>
        /// FormatChangeHandler Delegate
        /// </summary>
        /// <param name="sender">Source of the event. </param>
        /// <param name="e">FormatEventArgs that contains the event data. </param>
        public delegate void FormatChangeHandler(object sender, FormatEventArgs e);

        /// <summary>
        /// FormatEventArgs implementation
        /// </summary>
        public sealed class FormatEventArgs : EventArgs
        {
            /// <summary>
            /// Starts as the definition loaded for the chosen format; handlers may overwrite it,
            /// and RefreshCheckBox reads it back afterwards.
            /// </summary>
            private SyntaxDefinition mSyntax;

            public FormatEventArgs(SyntaxDefinition syntax)
            {
                mSyntax = syntax;
            }

            public SyntaxDefinition Syntax
            {
                get => mSyntax;
                set => mSyntax = value;
            }
        }

        /// <summary>The format name of a JSON text (the editors pass it as Format).</summary>
        public static class JsonEditorFormat
        {
            public const string Name = "JSON";
        }

        /// <summary>Format names of the drop-down's formats.</summary>
        public static class FormatType
        {
            public const string Xml = "XML";
        }

        /// <summary>
        /// Format name stored by the Format setter; it reaches the menu and the parser only when
        /// OnLoad passes it to RefreshCheckBox.
        /// </summary>
        private String mFormat = "TEXT";
        /// <summary>
        /// Backing delegate for FormatChange, swapped atomically by the event accessors and invoked
        /// directly in RefreshCheckBox.
        /// </summary>
        private FormatChangeHandler myFormatChange;
        /// <summary>
        /// Full, unfiltered list last given to Variables, kept so the "Show all" check box can
        /// filter it again.
        /// </summary>
        private string[] variables;
        /// <summary>
        /// Inner edit view of the SyntaxBox, read by reflection in the constructor; focus
        /// forwarding and all drag-and-drop caret work go through it.
        /// </summary>
        private EditViewControl editView;
        /// <summary>
        /// Stays 1 until OnLoad reads the real scale, so any layout done before load uses unscaled
        /// sizes.
        /// </summary>
        private float dpiScale = 1f;
        /// <summary>
        /// Font used only to measure the text in AdjustScrollBars; OnLoad rebuilds it at the
        /// DPI-scaled size.
        /// </summary>
        private Font defFont;
        /// <summary>
        /// Ensures the variables panel is laid out only the first time it is opened.
        /// </summary>
        private bool variablesLayoutDone;

        private System.ComponentModel.IContainer components;
        private SyntaxBoxControl syntaxBoxControl1;
        private SyntaxDocument syntaxDocument1;
        private ToolBar toolBar1;
        private ImageList imageList1;
        private ToolBarButton toolbarButton1;
        private ToolBarButton toolbarButton2;
        private ToolBarButton toolbarButton3;
        private ToolBarButton toolbarButton5;
        private ContextMenu contextMenu1;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private ToolBarButton toolbarButton7;
        private ListView listView1;
        private CheckBox chkAll;
        private ColumnHeader columnHeader1;

        #region Constructor, Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EditBox"/> class.
        /// </summary>
        public EditBox()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Save the original font -- SyntaxBox does not have a DPI aware font changer
            defFont = syntaxBoxControl1.Font;
                       
            // Item order matters: RefreshCheckBox maps item index i to image index i + 4, so Text
            // uses image 4, SQL 5, XML 6, HTML 7, Debug 8 and VB.NET 9. Only these six items get
            // the click handler.
            contextMenu1 = new ContextMenu(new MenuItem[] {
                    new MenuItem("Text", new EventHandler(FMT_MenuItemClicked)),
                    new MenuItem("SQL", new EventHandler(FMT_MenuItemClicked)),
                    new MenuItem("XML", new EventHandler(FMT_MenuItemClicked)),
                    new MenuItem("HTML", new EventHandler(FMT_MenuItemClicked)),
                    new MenuItem("Debug", new EventHandler(FMT_MenuItemClicked)),
                    new MenuItem("VB.NET", new EventHandler(FMT_MenuItemClicked))
             });
            // Attaches the menu to the format button, which toolBar1_ButtonClick also opens
            // explicitly.
            toolbarButton5.DropDownMenu = contextMenu1;

            // Add other formats
            contextMenu1.MenuItems.Add("C#").Visible = false;
            // These hidden items sit at indices 6 to 8, so their computed image indices 10 to 12
            // exceed 9 and RefreshCheckBox falls back to image 4. They have no click handler, so
            // only a Format value given before load can select them.
            contextMenu1.MenuItems.Add("PowerShell").Visible = false;
            contextMenu1.MenuItems.Add("Python").Visible = false;            

            // use reflection to get the EditViewControl (hidden class).
            editView = (EditViewControl)syntaxBoxControl1.GetType().InvokeMember("EditView", BindingFlags.Instance | BindingFlags.GetField | BindingFlags.NonPublic, null, syntaxBoxControl1, new object[]{});
            // Forward the editor's Lost Focus to this control.
            editView.LostFocus += editView_LostFocus;

            // Enable drag and drop!
            syntaxBoxControl1.DragEnter += syntaxBoxControl1_DragEnter;
            // All four handlers work on editView, so the caret follows the pointer and the drop
            // lands there.
            syntaxBoxControl1.DragOver += syntaxBoxControl1_DragOver;
            syntaxBoxControl1.DragLeave += syntaxBoxControl1_DragLeave;
            syntaxBoxControl1.DragDrop += syntaxBoxControl1_DragDrop;

            // A resize can make the text fit or overflow, so the scrollbar choice is recomputed.
            syntaxBoxControl1.SizeChanged += (object sender, EventArgs e) => AdjustScrollBars();

            // Once OnLoad forwards editor text changes to this control's TextChanged, every edit
            // also re-checks the scrollbars.
            this.TextChanged += EditBox_TextChanged;

            // Dragging a list item starts an ordinary string drag that the editor's DragDrop
            // handler receives.
            listView1.ItemDrag += listView1_ItemDrag;
            listView1.QueryContinueDrag += listView1_QueryContinueDrag;
        }
        #endregion

        #region FormatChangeHandler

        /// <summary>
        /// Attaches the FormatChange event handler.
        /// </summary>
        public event FormatChangeHandler FormatChange
        {
            // Reads the current delegate, combines the new handler into it, and stores the result
            // only if the field still holds what was read. If another thread changed it meanwhile,
            // the loop retries with that newer value, so no subscription is lost.
            add
            {
                FormatChangeHandler formatChangeHandler = myFormatChange;
                FormatChangeHandler comparand;
                do
                {
                    comparand = formatChangeHandler;
                    FormatChangeHandler updated = (FormatChangeHandler)Delegate.Combine(comparand, value);
                    formatChangeHandler = System.Threading.Interlocked.CompareExchange(ref myFormatChange, updated, comparand);
                }
                while ((object)formatChangeHandler != comparand);
            }
            // Same compare-and-swap loop as add. Delegate.Remove drops the last matching
            // occurrence, and removing an absent handler leaves the list unchanged.
            remove
            {
                FormatChangeHandler formatChangeHandler = myFormatChange;
                FormatChangeHandler comparand;
                do
                {
                    comparand = formatChangeHandler;
                    FormatChangeHandler updated = (FormatChangeHandler)Delegate.Remove(comparand, value);
                    formatChangeHandler = System.Threading.Interlocked.CompareExchange(ref myFormatChange, updated, comparand);
                }
                while ((object)formatChangeHandler != comparand);
            }
        }
        #endregion

        /// <summary>
        /// Must dismount drag/drop events before SQLTask can attach the events.
        /// Otherwise, editor gets a copy of events and SQLTask fails.
        /// </summary>
        public void DetachDragDropEvents()
        {
            // Nothing in this class attaches these handlers again. After this call, drops no
            // longer move the caret or wrap the text as a package reference.
            syntaxBoxControl1.DragEnter -= syntaxBoxControl1_DragEnter;
            syntaxBoxControl1.DragOver -= syntaxBoxControl1_DragOver;
            syntaxBoxControl1.DragLeave -= syntaxBoxControl1_DragLeave;
            syntaxBoxControl1.DragDrop -= syntaxBoxControl1_DragDrop;
        }

        /// <summary>
        /// AdjustScrollBars calls this on every text and size change, so the equality check keeps
        /// repeated calls from reassigning the same value.
        /// </summary>
        public void SetScrollBar(ScrollBars sb)
        {
            // Avoids drawing
            if (syntaxBoxControl1.ScrollBars != sb)
            {
                syntaxBoxControl1.ScrollBars = sb;
            }
        }

        /// <summary>
        /// Parses the whole document first so fold information exists for every row. It then
        /// collapses each foldable, expanded row from index 1 on, leaving row 0 as it is. Rows
        /// already collapsed are skipped, so a second call changes nothing. ResetVisibleRows
        /// rebuilds the visible-row list after the toggles.
        /// </summary>
        public void FoldChildRows()
        {
            this.syntaxDocument1.ParseAll();
            for (int i = 1; i < this.syntaxDocument1.Count; i++)
            {
                Row myRow = this.syntaxDocument1[i];
                if (myRow.CanFold && myRow.IsCollapsed == false)
                {
                    this.syntaxDocument1.ToggleRow(myRow);
                }
            }
            this.syntaxDocument1.ResetVisibleRows();
        }
        
        /// <summary>
        /// Raises the <see cref="UserControl.Load"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data. </param>
        protected override void OnLoad(EventArgs e)
        {
            // Runs the base first so Load subscribers fire before the format and DPI adjustments.
            base.OnLoad(e);

            // Applies the stored format without saving button states, so the designer defaults
            // stay. On this first call no item is checked yet; if mFormat matches no item, both
            // sides are null and the parser is left untouched.
            RefreshCheckBox(mFormat, false);

            // Handle TextChanged inside substantiate editor for first time
            this.syntaxBoxControl1.TextChanged += syntaxBoxControl1_TextChanged;

            // Handle DPI change here, so that we don't have to modify the Resize event
            dpiScale = HighDpiHelper.GetDpiScale(this);                        
            // Scales the point size in place; for example, 10 at a scale of 1.5 becomes 15.
            // defFont is rebuilt from it so that scrollbar measurement uses the same size.
            syntaxBoxControl1.FontSize *= dpiScale;
            defFont = new Font(this.syntaxBoxControl1.FontName, this.syntaxBoxControl1.FontSize);

            // Ensure scrollbars are correct
            AdjustScrollBars();

            // Scale ImageList
            var originalImages = new ImageList();
            // The unscaled images are read again from the resource stream, so every scaled icon is
            // made from the original picture.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditBox));
            originalImages.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("$this.ImageStream"));           
            // The icon edge is rounded up; for example, a scale of 1.25 gives ceil(35.0) = 35
            // pixels.
            int iconSize = (int)Math.Ceiling(dpiScale * 28);
            imageList1.ImageSize = new Size(iconSize, iconSize);
            for (int i = 0; i < originalImages.Images.Count; i++) {
                // We must center resize the images, because the Scaled image extends outside the space of the original image.
                Image newImage = HighDpiHelper.CenterScaleImage(originalImages.Images[i], iconSize, iconSize, dpiScale);
                // Images are added in their original order, so the ImageIndex values 0 to 9 used
                // by the buttons and RefreshCheckBox keep pointing at the same pictures.
                imageList1.Images.Add(newImage);
                imageList1.Images.SetKeyName(i, String.Empty);
            }

            // Runs again now that dpiScale is known, so the toolbar width is scaled.
            AdjustToolbar();
        }


        /// <summary>
        /// Gets or sets the text of the control.
        /// </summary>
        /// <returns>The text associated with this control. </returns>
        public override String Text
        {                      
            // Reads and writes the document text rather than the base control text;
            // AdjustScrollBars measures this value.
            get{ return this.syntaxDocument1.Text; } 
            
            set
            {
                this.syntaxDocument1.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="Format"/> settings is shown.
        /// </summary>
        /// <returns><b>true</b> if the <see cref="Format"/> settings is visible; 
        /// <b>false</b> otherwise. </returns>
        public Boolean ShowFormat
        {
            get
            {
                // AdjustToolbar picks its width from this button's visibility (50 or 35 units), so
                // the width follows on the next call to it.
                return this.toolbarButton5.Visible;
            }
            set
            {
                this.toolbarButton5.Visible = value;
            }
        }


        /// <summary>
        /// Gets or sets whether the toolbar is shown.
        /// </summary>
        /// <returns><b>true</b> if the toolbar is visible; 
        /// <b>false</b> otherwise. </returns>
        [DefaultValue(true)]
        public Boolean ShowToolbar {
            get
            {
                return this.toolBar1.Visible;
            }
            set
            {
                this.toolBar1.Visible = value;
                // Re-lays out at once, so the split container takes the full width when the
                // toolbar is hidden.
                AdjustToolbar();
            }
        }


        /// <summary>
        /// Gets or sets whether the control should behave as "read-only".
        /// </summary>
        /// <returns><b>true</b> if the control is read-only; 
        /// <b>false</b> otherwise. </returns>
        [DefaultValue(false)]
        public Boolean ReadOnly
        {
            get
            {
                return this.syntaxBoxControl1.ReadOnly;
            }
            set
            {
                this.syntaxBoxControl1.ReadOnly = value;
            }
        }


        /// <summary>
        /// Gets or sets whether the editor highlights matching brackets.
        /// </summary>
        /// <returns><b>true</b> if bracket matching is enabled; 
        /// <b>false</b> otherwise. </returns>
        [DefaultValue(true)]
        public Boolean BracketMatching
        {
            get
            {
                return this.syntaxBoxControl1.BracketMatching;
            }
            set
            {
                this.syntaxBoxControl1.BracketMatching = value;
            }
        }


        /// <summary>
        /// Gets or sets whether the control should show line numbers and the gutter area.
        /// </summary>
        /// <returns><b>true</b> if line numbers are shown; 
        /// <b>false</b> otherwise. </returns>
        [DefaultValue(true)]
        public Boolean ShowLineNumbers
        {
            get
            {
                return syntaxBoxControl1.ShowLineNumbers;
            }
            set
            {
                this.syntaxBoxControl1.ShowLineNumbers = value;
            }
        }

        /// <summary>
        /// Gets or sets the text editor format. <br/>
        /// </summary>
        /// <returns>For example, 
        /// <i>SQL</i>, 
        /// <i>XML</i>, 
        /// <i>Debug</i>, 
        /// <i>Text</i>
        /// </returns>
        public String Format
        {
            get
            {
                // Returns the first checked item's text in lower case, for example "VB.NET" gives
                // "vb.net". It returns null when nothing is checked, as before OnLoad, so a value
                // just set is not read back until load.
                foreach(MenuItem mnuItem in contextMenu1.MenuItems)
                {
                    if (mnuItem.Checked)
                    {
                        return mnuItem.Text.ToLower();
                    }
                }
                return null;
            }
            set
            {
                // Stores the name only; the menu, icon and parser change when OnLoad calls
                // RefreshCheckBox.
                mFormat = value;                    
            }
        }

      
#region Access to SyntaxBox

        [Browsable(false)]
        public Caret Caret => this.syntaxBoxControl1.Caret;

        [Browsable(false)]
        public String[] Variables
        {
            set
            {
                // Null is treated as an empty list, and that empty array is what
                // chkAll_CheckedChanged later reapplies.
                if (value == null) value = new String[0];
                variables = value;
                if (!this.chkAll.Checked)
                {
                    // Unless "Show all" is checked, names beginning with "@" are dropped; for
                    // example {"b", "@a", "A"} becomes {"b", "A"}.
                    value = value.Where(a => !a.StartsWith("@")).ToArray();
                }
                // With "Show all" checked nothing was filtered, so this sorts the stored array
                // itself in place.
                Array.Sort<String>(value);

                this.listView1.Items.Clear();
                foreach (String s in value)
                {
                    this.listView1.Items.Add(s);
                }
                // Reveals the variables button even for an empty list; the panel stays collapsed
                // until the button is pressed.
                this.toolbarButton7.Visible = true;
            }
        }
       
        /// <summary>
        /// Make sure the selection is in view.
        /// </summary>
        public void ScrollIntoView()
        {
            this.syntaxBoxControl1.ScrollIntoView();
        }

        /// <summary>
        /// Make sure this row is in view.
        /// </summary>
        /// <param name="Y">Row to be in view. </param>
        public void ScrollIntoView(int Y)
        {
            this.syntaxBoxControl1.ScrollIntoView(Y);
        }

        /// <summary>
        /// Insert the text into the selection, or current caret position.
        /// </summary>
        /// <param name="s">Text to be inserted. </param>
        public void InsertText(String s)
        {
            // The selection is cleared first, so the text goes in at the caret. The caret column
            // then moves past it; for example, column 4 plus "abc" gives column 7.
            this.syntaxBoxControl1.Selection.ClearSelection();
            this.syntaxBoxControl1.Selection.Text = s;            
            this.syntaxBoxControl1.Caret.Position.X += s.Length;
        }

        /// <summary>
        /// Place the caret to the end of the current selection.
        /// </summary>
        /// <remarks>This prepares the control to receive the user's focus.</remarks>
        public void FocusAtEndOfSelection()
        {
            Selection sel = this.syntaxBoxControl1.Selection;
            // With SelEnd at 0 nothing happens, not even the focus call.
            if (sel.SelEnd > 0)
            {
                this.syntaxBoxControl1.Caret.Position.X = sel.SelEnd;
                this.syntaxBoxControl1.Selection.ClearSelection();
                this.Focus();
            }
        }

        public void CollapseVariables()
        {
            // Releases the toggle button as well, so its pushed look matches the hidden panel.
            this.toolbarButton7.Pushed = false;
            this.splitContainer1.Panel2Collapsed = true;
        }

#endregion Access to SyntaxBox

        public void AdjustToolbar()
        {
            if (toolBar1.Visible)
            {
                // DPI scale the width
                int dpiWidth = (int)Math.Ceiling((this.toolbarButton5.Visible ? 50 : 35) * dpiScale);
                this.toolBar1.Location = new Point(
                    this.ClientSize.Width - dpiWidth,
                    this.toolBar1.Location.Y);
                this.toolBar1.Width = dpiWidth;
                this.toolBar1.Height = this.ClientSize.Height;
                this.splitContainer1.Width = 
                    this.ClientSize.Width - dpiWidth - (int)Math.Ceiling(2 * dpiScale);
            }
            else
            {
                // With no toolbar the editor area spans the whole client width.
                this.splitContainer1.Width = this.ClientSize.Width;
            }
        }

#region Format SubMenu
        private void RefreshCheckBox(String newFormat, bool keepButtonStates)
        {
            // A null format is treated as text, which also hides the three view buttons below.
            if (newFormat == null) newFormat = "text";

            // Holds the pushed states of toolbar buttons 1 to 4 (whitespace, tab guides, folding,
            // variables), which follow the format button at index 0.
            bool[] pushed = new bool[4];
            if (keepButtonStates)
            {
                for (int i = 1; i < this.toolBar1.Buttons.Count; i++)
                {
                    ToolBarButton tb = this.toolBar1.Buttons[i];
                    pushed[i - 1] = tb.Pushed;
                }
            }          

            // The plain text format hides the whitespace, tab-guide and folding buttons; every
            // other format shows them.
            bool isTEXT = (newFormat.ToLower() == "text");

            this.toolbarButton2.Visible = !isTEXT;
            this.toolbarButton3.Visible = !isTEXT;
            this.toolbarButton1.Visible = !isTEXT;

            MenuItem checkBoxMenu = null;
            foreach (MenuItem mnuItem in contextMenu1.MenuItems)
            {
                if (mnuItem.Checked)
                {
                    checkBoxMenu = mnuItem;
                    break;
                }
            }


            MenuItem newCheckBoxMenu = null;
            int newImageIndex = 0;
            for (int i = 0; i < contextMenu1.MenuItems.Count; i++)
            {
                MenuItem mnuItem = contextMenu1.MenuItems[i];
                // Matches the menu text case-insensitively, which lets the lower-case Format value
                // select the original item.
                if (mnuItem.Text.Equals(newFormat, StringComparison.CurrentCultureIgnoreCase))
                {
                    newCheckBoxMenu = mnuItem;
                    newImageIndex = i + 4;
                    if (newImageIndex <= 9)         // in resource list
                        break;                      // check/uncheck menu properly and break
                    // if index out of range, reset to the TEXT image and 
                    // fall through to reset of process to finish the job.
                    newImageIndex = 4;
                    break;
                }
            }

            // Reloads only when the selection actually changes, so choosing the checked format
            // again keeps the current parser.
            if (newCheckBoxMenu != checkBoxMenu)
            {
                if (checkBoxMenu != null)
                {
                    checkBoxMenu.Checked = false;
                }
                newCheckBoxMenu.Checked = true;
                toolbarButton5.ImageIndex = newImageIndex;
                toolbarButton5.ToolTipText = newCheckBoxMenu.Text;

                // Format now reads the newly checked item, so the loader gets the new name in
                // lower case.
                var syntaxDefinition = SyntaxDefinitionLoader.Load(Format);
                // Subscribers see the loaded definition and may replace it in the event args;
                // whatever they leave there initialises the parser.
                if (myFormatChange != null)
                {
                    var args = new FormatEventArgs(syntaxDefinition);
                    myFormatChange(this, args);
                    syntaxDefinition = args.Syntax;
                }

                this.syntaxBoxControl1.Document.Parser.Init(syntaxDefinition);                    
            }

            // Restore buttons states
            if (keepButtonStates)
            {
                // Deferred with BeginInvoke so it runs after the current event handling finishes,
                // then copies the four saved states back onto buttons 1 to 4.
                this.toolBar1.BeginInvoke(new Action(() =>
                {
                    for (int i = 0; i < pushed.Length; i++)
                    {
                        this.toolBar1.Buttons[i + 1].Pushed = pushed[i];
                    }
                }));
            }
        }

        /// <summary>
        /// Determines whether the control should display scrollbars.
        /// </summary>
        private void AdjustScrollBars()
        {
            // Measures the whole text with defFont and compares it against the editor's client
            // area multiplied by dpiScale. For example, a 200-pixel-wide text area at a scale of
            // 1.5 counts as 300, so a measured width of 320 needs a horizontal bar.
            Size size = TextRenderer.MeasureText(this.Text, defFont);

            // The gutter width is subtracted because that strip holds no text.
            bool neededHBar = (
                syntaxBoxControl1.ClientRectangle.Width - syntaxBoxControl1.GutterMarginWidth) 
                    * dpiScale < size.Width;

            bool neededVBar = syntaxBoxControl1.ClientRectangle.Height 
                * dpiScale < size.Height;

            if (neededHBar && neededVBar)
            {
                SetScrollBar(ScrollBars.Both);
            }
            else if (neededHBar)
            {
                SetScrollBar(ScrollBars.Horizontal);
            }
            else if (neededVBar)
            {
                SetScrollBar(ScrollBars.Vertical);
            }
            else
            {
                SetScrollBar(ScrollBars.None);
            }
        }
        #endregion Format SubMenu

#region Drag-Drop SyntaxBox
        /// <summary>
        /// Initialises the parser directly, without FormatChange or the menu, so Format still
        /// reports the previously checked item.
        /// </summary>
        public void SetSyntaxDefinition(SyntaxDefinition po)
        {
            syntaxBoxControl1.Document.Parser.Init(po);
        }
        #endregion Drag-Drop SyntaxBox

        #region Event Handlers
#pragma warning disable CA1801
        void editView_LostFocus(object sender, EventArgs e)
        {
            // Focus sits in the inner edit view, so its LostFocus is raised again as this
            // control's own.
            this.OnLostFocus(e);
        }

        void FMT_MenuItemClicked(object sender, EventArgs e)
        {
            var mnu = (MenuItem)sender;
            // Saves and restores the toggle-button states, unlike the first call from OnLoad.
            this.RefreshCheckBox(mnu.Text, true);
        }

        void syntaxBoxControl1_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts any dragged data as a copy; DragDrop ignores data that holds no string.
            e.Effect = DragDropEffects.Copy;
        }

        void syntaxBoxControl1_DragOver(object sender, DragEventArgs e)
        {
            // Switches the view into text-selection mode while dragging; the changed view is
            // assigned back so it takes effect.
            Painter.ViewPoint vp = this.editView.View;
            vp.Action = EditAction.SelectText;
            this.editView.View = vp;

            // Drag coordinates arrive in screen pixels, so they are turned into edit-view client
            // coordinates before mapping to a character.
            Point p = this.editView.PointToClient(new Point(e.X, e.Y));
            int X = p.X;
            int Y = p.Y;

            e.Effect = DragDropEffects.Copy;
            // Moving the caret under the pointer sets the insertion point DragDrop uses;
            // Invalidate redraws the caret.
            this.editView.Caret.SetPos(this.editView.Painter.CharFromPixel(X, Y));
            this.editView.Invalidate();
        }

        void syntaxBoxControl1_DragLeave(object sender, EventArgs e)
        {
            // Leaves selection mode so the view behaves normally once the pointer exits.
            Painter.ViewPoint vp = this.editView.View;
            vp.Action = EditAction.None;
            this.editView.View = vp;

            this.editView.Invalidate();
        }

        void syntaxBoxControl1_DragDrop(object sender, DragEventArgs e)
        {
            Painter.ViewPoint vp = this.editView.View;
            vp.Action = EditAction.None;
            this.editView.View = vp;

            // The dropped string is wrapped as a package-variable reference, for example "Count"
            // becomes "@[$Package::Count]". Data that holds no string is ignored.
            object data = e.Data.GetData(typeof(String));
            if (data == null)
                return;
            String s = String.Format("@[$Package::{0}]", data.ToString());
            // For example, "Count" becomes "@[$Package::Count]", 18 characters, and that many
            // characters are selected after insertion.
            int newLength = s.Length;
            // Wrapping the insert in undo capture makes the whole dropped reference a single undo
            // step.
            this.editView.Document.StartUndoCapture();
            this.editView.Document.InsertText(s, this.Caret.Position.X, this.Caret.Position.Y);
            this.editView.Document.EndUndoCapture();

            // Selects newLength characters starting at the caret's linear position, then scrolls
            // the selection into view.
            this.editView.Selection.SelStart = this.editView.Document.PointToIntPos(this.Caret.Position);
            this.editView.Selection.SelLength = newLength;
            this.editView.Document.ResetVisibleRows();
            this.editView.ScrollIntoView();

            this.editView.Invalidate();
            this.editView.Focus();
            e.Effect = DragDropEffects.All;

            vp.Action = EditAction.None;
            this.editView.View = vp;
        }

        void listView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Turns off dropping on the inner view while a list item is dragged; QueryContinueDrag
            // turns it back on. Only the first selected item's text is dragged.
            this.editView.AllowDrop = false;
            listView1.DoDragDrop(this.listView1.SelectedItems[0].Text, DragDropEffects.Copy);            
        }

        void listView1_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // Restores dropping once the drag ends by either drop or cancel.
            if (e.Action == DragAction.Cancel || e.Action == DragAction.Drop)
                this.editView.AllowDrop = true;
        }

        void EditBox_TextChanged(object sender, EventArgs e)
        {
            // Keeps scrollbars in step with the text.
            AdjustScrollBars();
        }

        void syntaxBoxControl1_TextChanged(object sender, EventArgs e)
        {
            // Raises this control's TextChanged for editor edits. It is subscribed only in OnLoad,
            // so edits before load raise nothing.
            base.OnTextChanged(e);
        }


        /// <summary>
        /// Wired to the toolbar's VisibleChanged, so showing or hiding it re-lays out the editor
        /// width.
        /// </summary>
        private void EditBox_SizeChanged(object sender, EventArgs e)
        {
            AdjustToolbar();
        }

        /// <summary>
        /// The panel fills the control, so resizing the control lands here.
        /// </summary>
        private void panel1_SizeChanged(object sender, EventArgs e)
        {
            AdjustToolbar();
        }

        /// <summary>
        /// The toggle buttons' Pushed state has already flipped when this runs, so each setting
        /// copies it. The format button opens its menu just past the toolbar's right edge, and the
        /// variables button toggles the side panel.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            ToolBarButton button = e.Button;
            if (button == this.toolbarButton3)
            {
                this.syntaxDocument1.Folding = button.Pushed;
            }
            if (button == this.toolbarButton2)
            {
                this.syntaxBoxControl1.ShowTabGuides = button.Pushed;
            }
            if (button == this.toolbarButton1)
            {
                this.syntaxBoxControl1.ShowWhitespace = button.Pushed;
            }
            if (button == this.toolbarButton5)
            {
                this.contextMenu1.Show(this.toolBar1, new Point(this.toolBar1.Width + 1, 0));
            }
            if (button == this.toolbarButton7)
            {
                this.splitContainer1.Panel2Collapsed = !this.splitContainer1.Panel2Collapsed;
                if (!variablesLayoutDone && !this.splitContainer1.Panel2Collapsed)
                {
                    // Lay out the variables panel relative to the check box size
                    Size checkSize = this.chkAll.Size;
                    // Margins scale with the check box height; for example, a height of 15 gives
                    // marginX 3, marginY 3 and spacing 2.
                    int marginX = (int)Math.Ceiling(checkSize.Height / 5f);
                    int marginY = (int)Math.Ceiling(checkSize.Height / 7f);
                    int spacing = (int)Math.Ceiling(checkSize.Height / 9f);
                    int neededWidth = 4 * marginX + checkSize.Width;
                    // If the side panel is narrower than needed, the splitter moves left but never
                    // below half the width. For example, with a width of 254 and 162 needed,
                    // max(92, 127) puts it at 127.
                    if (this.splitContainer1.Size.Width - this.splitContainer1.SplitterDistance < neededWidth)
                    {
                        this.splitContainer1.SplitterDistance = Math.Max(
                            this.splitContainer1.Size.Width - neededWidth,
                            this.splitContainer1.Size.Width / 2);
                    }
                    this.chkAll.Location = new Point(marginX, marginY);
                    // The list starts below the check box (3 + 2 + 15 = 20 in the example) and
                    // fills the rest of the panel.
                    this.listView1.Location = new Point(0, marginY + spacing + checkSize.Height);
                    this.listView1.Size = new Size(
                        this.splitContainer1.Panel2.ClientSize.Width,
                        this.splitContainer1.Panel2.ClientSize.Height - this.listView1.Location.Y);
                    variablesLayoutDone = true;
                }
            }
        }

        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            // Runs the Variables setter again with the stored full list so the "@" filter follows
            // the check box.
            this.Variables = variables;
            this.listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.Refresh();
        }
#endregion Event Handlers

        #region IDisposable Members

        /// <summary>
        /// Dereference IDisposables.
        /// </summary>
        /// <param name="disposing">False if in clean-up.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns imageList1 and syntaxDocument1; the base call handles
            // the child controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion

#pragma warning restore CA1801

        #region Component Designer generated code

        /// <summary>
        /// Builds a fill-docked panel holding the right-anchored toolbar and the split container,
        /// with the editor in Panel1 and the check box and list in Panel2, which starts collapsed.
        /// Button order (format, whitespace, tab guides, folding, variables) is what
        /// RefreshCheckBox's index-based save and restore relies on. Images 0 to 3 are the toggle
        /// icons and 4 to 9 the format icons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditBox));
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolbarButton5 = new System.Windows.Forms.ToolBarButton();
            this.toolbarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolbarButton2 = new System.Windows.Forms.ToolBarButton();
            this.toolbarButton3 = new System.Windows.Forms.ToolBarButton();
            this.toolbarButton7 = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.syntaxBoxControl1 = new Alsing.Windows.Forms.SyntaxBoxControl();
            this.syntaxDocument1 = new Alsing.SourceCode.SyntaxDocument(this.components);
            this.listView1 = new System.Windows.Forms.ListView();
            this.chkAll = new System.Windows.Forms.CheckBox();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.toolBar1);
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 200);
            this.panel1.TabIndex = 0;
            this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
            // 
            // toolBar1
            // 
            this.toolBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.AutoSize = false;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolbarButton5,
            this.toolbarButton1,
            this.toolbarButton2,
            this.toolbarButton3,
            this.toolbarButton7});
            this.toolBar1.ButtonSize = new System.Drawing.Size(16, 16);
            this.toolBar1.Cursor = System.Windows.Forms.Cursors.Default;
            this.toolBar1.Divider = false;
            this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(256, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(28, 200);
            this.toolBar1.TabIndex = 1;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            this.toolBar1.VisibleChanged += new System.EventHandler(this.EditBox_SizeChanged);
            // 
            // toolbarButton5
            // 
            this.toolbarButton5.Name = "toolbarButton5";
            this.toolbarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // toolbarButton1
            // 
            this.toolbarButton1.ImageIndex = 1;
            this.toolbarButton1.Name = "toolbarButton1";
            this.toolbarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolbarButton1.ToolTipText = "Show Whitespace";
            // 
            // toolbarButton2
            // 
            this.toolbarButton2.ImageIndex = 0;
            this.toolbarButton2.Name = "toolbarButton2";
            this.toolbarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolbarButton2.ToolTipText = "Show Tab Guides";
            // 
            // toolbarButton3
            // 
            this.toolbarButton3.ImageIndex = 2;
            this.toolbarButton3.Name = "toolbarButton3";
            this.toolbarButton3.Pushed = true;
            this.toolbarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolbarButton3.ToolTipText = "Folding";
            // 
            // toolbarButton7
            // 
            this.toolbarButton7.ImageIndex = 3;
            this.toolbarButton7.Name = "toolbarButton7";
            this.toolbarButton7.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolbarButton7.ToolTipText = "Variables";
            this.toolbarButton7.Visible = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("$this.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.syntaxBoxControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.chkAll);
            this.splitContainer1.Panel2.Controls.Add(this.listView1);
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(254, 200);
            this.splitContainer1.SplitterDistance = 175;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // syntaxBoxControl1
            // 
            this.syntaxBoxControl1.ActiveView = Alsing.Windows.Forms.ActiveView.BottomRight;
            this.syntaxBoxControl1.AllowDrop = true;
            this.syntaxBoxControl1.AutoListPosition = null;
            this.syntaxBoxControl1.AutoListSelectedText = "";
            this.syntaxBoxControl1.AutoListVisible = false;
            this.syntaxBoxControl1.BackColor = System.Drawing.Color.White;
            this.syntaxBoxControl1.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
            this.syntaxBoxControl1.CopyAsRTF = true;
            this.syntaxBoxControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.syntaxBoxControl1.Document = this.syntaxDocument1;
            this.syntaxBoxControl1.FontName = "Courier New";
            this.syntaxBoxControl1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.syntaxBoxControl1.InfoTipCount = 1;
            this.syntaxBoxControl1.InfoTipPosition = null;
            this.syntaxBoxControl1.InfoTipSelectedIndex = 1;
            this.syntaxBoxControl1.InfoTipVisible = false;
            this.syntaxBoxControl1.Location = new System.Drawing.Point(0, 0);
            this.syntaxBoxControl1.LockCursorUpdate = false;
            this.syntaxBoxControl1.Name = "syntaxBoxControl1";
            this.syntaxBoxControl1.ShowGutterMargin = false;
            this.syntaxBoxControl1.ShowScopeIndicator = false;
            this.syntaxBoxControl1.Size = new System.Drawing.Size(261, 185);
            this.syntaxBoxControl1.SmoothScroll = false;
            this.syntaxBoxControl1.SplitView = false;
            this.syntaxBoxControl1.SplitviewH = -4;
            this.syntaxBoxControl1.SplitviewV = -4;
            this.syntaxBoxControl1.TabGuideColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.syntaxBoxControl1.TabIndex = 0;
            this.syntaxBoxControl1.WhitespaceColor = System.Drawing.SystemColors.ControlDark;
            // 
            // syntaxDocument1
            // 
            this.syntaxDocument1.Lines = new string[] {
        ""};
            this.syntaxDocument1.MaxUndoBufferSize = 1000;
            this.syntaxDocument1.Modified = false;
            this.syntaxDocument1.UndoStep = 0;
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 16);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(93, 81);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.Text = "Show all";
            this.chkAll.Name = "chkAll";
            this.chkAll.Checked = false;
            this.chkAll.Location = new System.Drawing.Point(3, 1);
            this.chkAll.Size = new System.Drawing.Size(150, 15);
            this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Variable";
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
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

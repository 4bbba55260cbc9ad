/*
 * Hosts a syntax-highlighting text editor beside a small toolbar that toggles whitespace, tab
 * guides and folding, and that picks a highlighting format from a drop-down menu. Text reads and
 * writes the underlying document. The Format setter only stores a name, which EditBox_Load later
 * passes to _SetFormat. _SetFormat checks the matching menu item first, because _GetSyntaxDef
 * reads the format back from the checked item; it then raises FormatChange so a subscriber can
 * swap the definition before the parser is initialised with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using Alsing.SourceCode;
using Alsing.Windows.Forms.CoreLib;
using Alsing.Windows.Forms.SyntaxBox;

namespace WelreRio.SqlServer.SSIS
{
  internal class EditBox : UserControl
  {
    /// <summary>
    /// Carries the syntax definition chosen for the new format; a FormatChange handler may assign
    /// Syntax, and _SetFormat uses whatever value is left after the handlers return.
    /// </summary>
    public class FormatEventArgs : EventArgs { 
      private SyntaxDefinition m_syntax;

      public FormatEventArgs(SyntaxDefinition syntax)
      {
        m_syntax = syntax;
      }

      public SyntaxDefinition Syntax {
        get { return m_syntax; }
        set { m_syntax = value; }
      }
    };
    public delegate void FormatChangeHandler(object sender, FormatEventArgs e);

    public event FormatChangeHandler FormatChange;

    private Assembly m_assembly = typeof(EditBox).Assembly;

    public EditBox()
    {
      InitializeComponent();

      // The editing view is held in a non-public field and is read here by reflection;
      // InvokeMember throws if no field of that name exists.
      EditViewControl evcActiveView = (EditViewControl)syntaxBox.GetType().InvokeMember(
        "_ActiveView",
        BindingFlags.Instance | BindingFlags.GetField | BindingFlags.NonPublic, null, syntaxBox, new object[] { });

      evcActiveView.LostFocus += new EventHandler(EditBox_LostFocus);
    }

    public override string Text
    {
      get { return syntaxDoc.Text; }
      set { syntaxDoc.Text = value; }
    }

    public bool ShowFormat
    {
      get { return btnSyntax.Visible; }
      set { btnSyntax.Visible = value; }
    }

    /// <summary>
    /// Returns the checked menu item's text in lower case, so "SQL" becomes "sql", the form the
    /// switch in _GetSyntaxDef expects; until Load checks an item, none is checked and this returns
    /// null.
    /// </summary>
    public string Format
    {
      get
      {
        foreach (MenuItem item in syntaxMenu.MenuItems)
          if (item.Checked)
            return item.Text.ToLower();

        return null; 
      }
      set { m_format = value; }
    }

    private void EditBox_Load(object sender, EventArgs e)
    {
      _SetFormat(m_format);
    }

    private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
      ToolBarButton clickedButton = e.Button;

      // Each toggle button copies its Pushed state into the matching editor setting; the syntax
      // button opens the format menu just right of the toolbar instead.
      if (clickedButton == btnFolding)
        syntaxDoc.Folding = clickedButton.Pushed;

      if (clickedButton == btnTabGuides)
        syntaxBox.ShowTabGuides = clickedButton.Pushed;

      if (clickedButton == btnWhitespace)
        syntaxBox.ShowWhitespace = clickedButton.Pushed;

      if (clickedButton == btnSyntax) 
        syntaxMenu.Show(toolBar, new Point(toolBar.Width + 1, 0));
    }

    private string m_format;

    /// <summary>
    /// A null format means plain. Menu text is matched ignoring case, so "sql" selects the SQL
    /// item; if that item is already checked, nothing changes, no event is raised and the parser is
    /// not re-initialised.
    /// </summary>
    private void _SetFormat(string format)
    {
      if (format == null)
        format = "plain";

      MenuItem oldMi = null;
      foreach (MenuItem mi in syntaxMenu.MenuItems) {
        if (mi.Checked) {
          oldMi = mi;
          break;
        }
      }

      MenuItem newMi = null;
      foreach (MenuItem mi in syntaxMenu.MenuItems) {
        if (mi.Text.Equals(format, StringComparison.CurrentCultureIgnoreCase)) {
          newMi = mi;
          break;
        }
      }

      if (newMi != oldMi) {
        if (oldMi != null)
          oldMi.Checked = false;

        // The new item must be checked before _GetSyntaxDef runs, since that method switches on
        // Format, which is read from the checked item.
        newMi.Checked = true;

        btnSyntax.Text = newMi.Text;

        SyntaxDefinition syntax = _GetSyntaxDef();

        if (FormatChange != null) {
          FormatEventArgs args = new FormatEventArgs(syntax);

          FormatChange(this, args);

          syntax = args.Syntax;
        }

        syntaxDoc.Parser.Init(syntax);
      }
    }

    /// <summary>
    /// Plain yields a null definition; the other listed formats read an embedded .syn resource as
    /// text and parse it, and any other format throws.
    /// </summary>
    private SyntaxDefinition _GetSyntaxDef()
    {
      SyntaxDefinition syntax = null;

      Stream stream = null;

      switch (Format) {
        case "plain":
          stream = null;
          break;
        case "xml":
          stream = m_assembly.GetManifestResourceStream("Common.Syntax.XML.syn");
          break;
        case "sql":
          stream = m_assembly.GetManifestResourceStream("Common.Syntax.SQLServer2K_SQL.syn");
          break;
        case "json":
          stream = m_assembly.GetManifestResourceStream("Common.Syntax.JSON.syn");
          break;
        case "asp":
          stream = m_assembly.GetManifestResourceStream("Common.Syntax.ASP.Syn");
          break;
        default:
          throw new ApplicationException("Unhandled syntax format.");
      }

      if (stream != null)
      {
        string syntaxdef = new StreamReader(stream).ReadToEnd();
        syntax = SyntaxDefinition.FromSyntaxXml(syntaxdef);
      }

      return syntax;
    }

    private void labelThankYou_ClickLink(object sender, Alsing.Windows.Forms.FormatLabel.ClickLinkEventArgs e)
    {
      Process.Start(e.Link);
    }

    /// <summary>
    /// Forwards focus loss from the inner view, wired in the constructor, so that listeners on
    /// EditBox itself are notified.
    /// </summary>
    private void EditBox_LostFocus(object sender, EventArgs e)
    {
      OnLostFocus(e);
    }

    private void Menu_Click(object sender, EventArgs e)
    {
      MenuItem menu = (MenuItem)sender;
      _SetFormat(menu.Text);
    }

    private System.ComponentModel.IContainer components;
    private Alsing.Windows.Forms.SyntaxBoxControl syntaxBox;
    private Alsing.SourceCode.SyntaxDocument syntaxDoc;
    private System.Windows.Forms.ToolBar toolBar;
    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.ToolBarButton btnWhitespace;
    private System.Windows.Forms.ToolBarButton btnTabGuides;
    private System.Windows.Forms.ToolBarButton btnFolding;
    private Alsing.Windows.Forms.CoreLib.FormatLabelControl labelThankYou;
    private System.Windows.Forms.ToolBarButton btnSyntax;
    private System.Windows.Forms.ContextMenu syntaxMenu;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out the child controls: every format menu item routes to Menu_Click, folding
    /// starts pushed, and no format item is checked until Load calls _SetFormat.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditBox));
      this.syntaxBox = new Alsing.Windows.Forms.SyntaxBoxControl();
      this.syntaxDoc = new Alsing.SourceCode.SyntaxDocument(this.components);
      this.toolBar = new System.Windows.Forms.ToolBar();
      this.btnWhitespace = new System.Windows.Forms.ToolBarButton();
      this.btnTabGuides = new System.Windows.Forms.ToolBarButton();
      this.btnFolding = new System.Windows.Forms.ToolBarButton();
      this.btnSyntax = new System.Windows.Forms.ToolBarButton();
      this.syntaxMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[] {
        new System.Windows.Forms.MenuItem("Plain", new System.EventHandler(this.Menu_Click)),
        new System.Windows.Forms.MenuItem("XML", new System.EventHandler(this.Menu_Click)),
        new System.Windows.Forms.MenuItem("SQL", new System.EventHandler(this.Menu_Click)),
        new System.Windows.Forms.MenuItem("JSON", new System.EventHandler(this.Menu_Click)),
        new System.Windows.Forms.MenuItem("ASP", new System.EventHandler(this.Menu_Click))});
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.labelThankYou = new Alsing.Windows.Forms.CoreLib.FormatLabelControl();
      this.SuspendLayout();
      // 
      // syntaxBox
      // 
      this.syntaxBox.ActiveView = Alsing.Windows.Forms.ActiveView.BottomRight;
      this.syntaxBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.syntaxBox.AutoListPosition = null;
      this.syntaxBox.AutoListSelectedText = "a123";
      this.syntaxBox.AutoListVisible = false;
      this.syntaxBox.BackColor = System.Drawing.Color.White;
      this.syntaxBox.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
      this.syntaxBox.CopyAsRTF = true;
      this.syntaxBox.Document = this.syntaxDoc;
      this.syntaxBox.FontName = "Courier new";
      this.syntaxBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.syntaxBox.InfoTipCount = 1;
      this.syntaxBox.InfoTipPosition = null;
      this.syntaxBox.InfoTipSelectedIndex = 1;
      this.syntaxBox.InfoTipVisible = false;
      this.syntaxBox.Location = new System.Drawing.Point(35, 11);
      this.syntaxBox.LockCursorUpdate = false;
      this.syntaxBox.Name = "syntaxBox";
      this.syntaxBox.ShowGutterMargin = false;
      this.syntaxBox.ShowScopeIndicator = false;
      this.syntaxBox.Size = new System.Drawing.Size(265, 139);
      this.syntaxBox.SmoothScroll = false;
      this.syntaxBox.SplitView = false;
      this.syntaxBox.SplitviewH = -4;
      this.syntaxBox.SplitviewV = -4;
      this.syntaxBox.TabGuideColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
      this.syntaxBox.TabIndex = 0;
      this.syntaxBox.WhitespaceColor = System.Drawing.SystemColors.ControlDark;
      // 
      // syntaxDoc
      // 
      this.syntaxDoc.Lines = new string[] {
        ""};
      this.syntaxDoc.MaxUndoBufferSize = 1000;
      this.syntaxDoc.Modified = false;
      this.syntaxDoc.UndoStep = 0;
      // 
      // toolBar
      // 
      this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
      this.toolBar.AutoSize = false;
      this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
        this.btnSyntax,
        this.btnWhitespace,
        this.btnTabGuides,
        this.btnFolding});
      this.toolBar.ButtonSize = new System.Drawing.Size(28, 22);
      this.toolBar.Cursor = System.Windows.Forms.Cursors.Default;
      this.toolBar.Divider = false;
      this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
      this.toolBar.DropDownArrows = false;
      this.toolBar.ImageList = this.imageList;
      this.toolBar.Location = new System.Drawing.Point(0, 11);
      this.toolBar.Name = "toolBar";
      this.toolBar.ShowToolTips = true;
      this.toolBar.Size = new System.Drawing.Size(34, 150);
      this.toolBar.TabIndex = 1;
      this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
      // 
      // btnWhitespace
      // 
      this.btnWhitespace.ImageIndex = 1;
      this.btnWhitespace.Name = "btnWhitespace";
      this.btnWhitespace.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.btnWhitespace.ToolTipText = "Toggle Whitespace On/Off";
      // 
      // btnTabGuides
      // 
      this.btnTabGuides.ImageIndex = 0;
      this.btnTabGuides.Name = "btnTabGuides";
      this.btnTabGuides.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.btnTabGuides.ToolTipText = "Toggle Tab guides On/Off";
      // 
      // btnFolding
      // 
      this.btnFolding.ImageIndex = 2;
      this.btnFolding.Name = "btnFolding";
      this.btnFolding.Pushed = true;
      this.btnFolding.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.btnFolding.ToolTipText = "Toggle Folding On/Off";
      // 
      // btnSyntax
      // 
      this.btnSyntax.DropDownMenu = this.syntaxMenu;
      this.btnSyntax.Name = "btnSyntax";
      this.btnSyntax.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
      this.btnSyntax.Text = "JSON";
      // 
      // imageList
      // 
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList.Images.SetKeyName(0, "");
      this.imageList.Images.SetKeyName(1, "");
      this.imageList.Images.SetKeyName(2, "");
      // 
      // labelThankYou
      // 
      this.labelThankYou.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.labelThankYou.AutoSizeHorizontal = false;
      this.labelThankYou.AutoSizeVertical = false;
      this.labelThankYou.BackColor = System.Drawing.SystemColors.Control;
      this.labelThankYou.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
      this.labelThankYou.ImageList = null;
      this.labelThankYou.Link_Color = System.Drawing.Color.Blue;
      this.labelThankYou.Link_Color_Hover = System.Drawing.Color.Blue;
      this.labelThankYou.Link_UnderLine = false;
      this.labelThankYou.Link_UnderLine_Hover = true;
      this.labelThankYou.Location = new System.Drawing.Point(202, 0);
      this.labelThankYou.Name = "labelThankYou";
      this.labelThankYou.ScrollBars = System.Windows.Forms.ScrollBars.None;
      this.labelThankYou.Size = new System.Drawing.Size(100, 11);
      this.labelThankYou.TabIndex = 2;
      this.labelThankYou.Text = "<font size=\"7\" color=\"green\">Powered by <a href=\"http://www.vendor.example/redirect/syntaxbox\">SyntaxBox</a></font>";
      this.labelThankYou.WordWrap = true;
      this.labelThankYou.ClickLink += new Alsing.Windows.Forms.FormatLabel.ClickLinkEventHandler(this.labelThankYou_ClickLink);
      // 
      // EditBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.labelThankYou);
      this.Controls.Add(this.toolBar);
      this.Controls.Add(this.syntaxBox);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Load += new System.EventHandler(this.EditBox_Load);
      this.MinimumSize = new System.Drawing.Size(300, 150);
      this.Name = "EditBox";
      this.Size = new System.Drawing.Size(300, 150);
      this.ResumeLayout(false);
    }
  }
}

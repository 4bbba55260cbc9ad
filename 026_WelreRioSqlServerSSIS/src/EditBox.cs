/*
 * A WinForms user control that wraps a syntax-highlighting editor with a toolbar for whitespace,
 * tab guides, folding and a syntax-format menu. The chosen format is kept as the checked item of
 * the format menu. It is applied through _SetFormat, which loads a syntax definition from an
 * embedded resource, lets FormatChange subscribers replace it, and then initializes the document
 * parser. A format set before loading takes effect when Load runs.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	internal class EditBox : UserControl
	{
		#region Events
		public event FormatChangeHandler FormatChange;
		#endregion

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

		private String m_format;
		private Assembly m_assembly = typeof(EditBox).Assembly;

		/// <summary>
		/// Reads the editor's non-public _ActiveView field by reflection so that its LostFocus can
		/// be re-raised as this control's LostFocus. If that field does not exist in the editor,
		/// InvokeMember throws during construction.
		/// </summary>
		public EditBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Register syntax box LostFocus event
			Alsing.Windows.Forms.SyntaxBox.EditViewControl _ActiveView =
				(Alsing.Windows.Forms.SyntaxBox.EditViewControl)
				this.syntaxBox.GetType()
				.InvokeMember(
					"_ActiveView",
					BindingFlags.Instance
					| BindingFlags.NonPublic
					| BindingFlags.GetField,
					null,
					this.syntaxBox,
					new object[0]);
			_ActiveView.LostFocus+=new EventHandler(EditBox_LostFocus);
		}
		
		public override String Text
		{
			get
			{
				return syntaxDoc.Text;
			}
			set
			{
				syntaxDoc.Text=value;
			}
		}

		public bool ShowFormat
		{
			get
			{
				return btnSyntax.Visible;
			}
			set 
			{
				btnSyntax.Visible=value;
			}
		}

		/// <summary>
		/// The getter returns the lowercased text of the first checked menu item, or null when none
		/// is checked. The setter only stores the value; menu state changes when Load calls
		/// _SetFormat.
		/// </summary>
		public String Format
		{
			get
			{
				foreach (MenuItem menuItem in this.syntaxMenu.MenuItems)
					if (menuItem.Checked)
						return menuItem.Text.ToLower();
				return null;
			}
			set
			{
				this.m_format=value;
			}
		}

		private void EditBox_Load(object sender, System.EventArgs e) {
			_SetFormat(this.m_format);
		}
		/// <summary>
		/// Clean things up.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns syntaxDoc and imageList, so they are disposed here.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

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
			this.syntaxMenu = new System.Windows.Forms.ContextMenu(new System.Windows.Forms.MenuItem[]{
														 new MenuItem("Plain", new EventHandler(Menu_Click)),
														 new MenuItem("XML", new EventHandler(Menu_Click)),
														 new MenuItem("SQL", new EventHandler(Menu_Click)),
														 new MenuItem("JSON", new EventHandler(Menu_Click)),
														 new MenuItem("ASP", new EventHandler(Menu_Click))});
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.labelThankYou = new Alsing.Windows.Forms.CoreLib.FormatLabelControl();
			this.SuspendLayout();
			// 
			// syntaxBox
			// 
			this.syntaxBox.ActiveView = Alsing.Windows.Forms.ActiveView.BottomRight;
			this.syntaxBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right;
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
			this.syntaxBox.TabGuideColor = System.Drawing.Color.FromArgb(((System.Byte)(233)), ((System.Byte)(233)), ((System.Byte)(233)));
			this.syntaxBox.TabIndex = 0;
			this.syntaxBox.WhitespaceColor = System.Drawing.SystemColors.ControlDark;
			// 
			// syntaxDoc
			// 
			this.syntaxDoc.Lines = new System.String[] {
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
			this.labelThankYou.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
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
			this.labelThankYou.Text = "<font size=\"7\" color=\"green\">Powered by <a href=\"http://www.puzzleframework.com\">" +
				"SyntaxBox</a></font>";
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
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Load += new System.EventHandler(this.EditBox_Load);
			this.MinimumSize = new System.Drawing.Size(300, 150);
			this.Name = "EditBox";
			this.Size = new System.Drawing.Size(300, 150);
			this.ResumeLayout(false);
		}

		#region Class FormatEventArgs
		public class FormatEventArgs : EventArgs
		{
			private Alsing.SourceCode.SyntaxDefinition m_syntax;
			public FormatEventArgs(Alsing.SourceCode.SyntaxDefinition syntax) {
				this.m_syntax=syntax;
			}
			public Alsing.SourceCode.SyntaxDefinition Syntax {
				get {
					return this.m_syntax;
				}
				set {
					this.m_syntax=value;
				}
			}
		}
		#endregion
		#region Delegate FormatChangeHandler
		public delegate void FormatChangeHandler(object sender, FormatEventArgs e);
		#endregion
		#region Toolbar
		/// <summary>
		/// The three toggle buttons copy their Pushed state into the matching editor setting.
		/// Folding starts pushed. The syntax button opens its menu just right of the toolbar.
		/// </summary>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			ToolBarButton button=e.Button;
			if (button == btnFolding)
				syntaxDoc.Folding = button.Pushed;
			if (button == btnTabGuides)
				syntaxBox.ShowTabGuides = button.Pushed;
			if (button == btnWhitespace)
				syntaxBox.ShowWhitespace = button.Pushed;
			if (button == btnSyntax)
				this.syntaxMenu.Show(this.toolBar, new System.Drawing.Point(this.toolBar.Width+1, 0));
		}
		#endregion
		#region Syntax
		private void Menu_Click(object sender, EventArgs e) {
			MenuItem mi = (MenuItem)sender;
			_SetFormat(mi.Text);
		}
		/// <summary>
		/// A null format means plain. Matching ignores case, so "SQL" or "sql" both select the SQL
		/// item. If the match is already checked, nothing happens, so the parser is not
		/// re-initialized. Otherwise the checked mark and button caption move, the definition is
		/// built, and subscribers may swap it through FormatEventArgs.Syntax before Parser.Init
		/// receives it.
		/// </summary>
		private void _SetFormat(System.String format) {
			if (format == null)
				format="plain";
			MenuItem current=null;
			foreach (MenuItem mi in this.syntaxMenu.MenuItems)
				if (mi.Checked)
				{
					current=mi;
					break;
				}
			MenuItem menuItem=null;
			foreach (MenuItem mi in this.syntaxMenu.MenuItems)
				if (mi.Text.Equals(format, StringComparison.CurrentCultureIgnoreCase))
				{
					menuItem=mi;
					break;
				}
			if (menuItem != current)
			{
				if (current != null)
					current.Checked=false;
				menuItem.Checked=true;
				this.btnSyntax.Text=menuItem.Text;
				Alsing.SourceCode.SyntaxDefinition syntaxDef=this._GetSyntaxDef();
				if (this.FormatChange!=null)
				{
					FormatEventArgs fei=new FormatEventArgs(syntaxDef);
					this.FormatChange(this, fei);
					syntaxDef=fei.Syntax;
				}
				this.syntaxDoc.Parser.Init(syntaxDef);
			}
		}
		/// <summary>
		/// Depends on Format, so it must run after _SetFormat checks an item. Plain yields a null
		/// definition. A format with no matching case throws.
		/// </summary>
		private Alsing.SourceCode.SyntaxDefinition _GetSyntaxDef() {
			Alsing.SourceCode.SyntaxDefinition syntaxDef=null;
			Stream stream=null;
			switch(this.Format) {
				case "plain":
					stream=null;
					break;
				case "xml":
					stream=this.m_assembly.GetManifestResourceStream("Common.Syntax.XML.syn");
					break;
				case "sql":
					stream=this.m_assembly.GetManifestResourceStream("Common.Syntax.SQLServer2K_SQL.syn");
					break;
				case "json":
					stream=this.m_assembly.GetManifestResourceStream("Common.Syntax.JSON.syn");
					break;
				case "asp":
					stream=this.m_assembly.GetManifestResourceStream("Common.Syntax.ASP.Syn");
					break;
				default:
					throw new ApplicationException("Unhandled syntax format.");
			}
			if (stream!=null) {
				// The whole resource is read as text and parsed as syntax XML.
				String synText=new StreamReader(stream).ReadToEnd();
				syntaxDef=Alsing.SourceCode.SyntaxDefinition.FromSyntaxXml(synText);
			}
			return syntaxDef;
		}
		#endregion
		#region Format Label
		private void labelThankYou_ClickLink(object sender, Alsing.Windows.Forms.FormatLabel.ClickLinkEventArgs e) {
			System.Diagnostics.Process.Start(e.Link);
		}
		#endregion

		/// <summary>
		/// Forwards focus loss from the inner view, hooked in the constructor.
		/// </summary>
		private void EditBox_LostFocus(object sender, EventArgs e)
		{
			this.OnLostFocus(e);
		}
	}
}

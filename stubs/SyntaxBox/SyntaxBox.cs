// Stand-in for the Alsing / Puzzle SyntaxBox code editor control: a plain multi-line text editor with its document model.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alsing.SourceCode
{
    /// <summary>A syntax definition; the stand-in colours nothing, so it only keeps the source it was read from.</summary>
    public class SyntaxDefinition
    {
        public string Source { get; private set; }

        public static SyntaxDefinition FromSyntaxXml(string xml) => new SyntaxDefinition { Source = xml };
    }

    /// <summary>Parses a document with a syntax definition (nothing to do without colouring).</summary>
    public class DefaultParser
    {
        public SyntaxDefinition SyntaxDefinition { get; private set; }
        public void Init(SyntaxDefinition syntaxDefinition) => SyntaxDefinition = syntaxDefinition;
        public void Init(string syntaxFile) => SyntaxDefinition = new SyntaxDefinition();
    }

    /// <summary>A position in a document: X is the column, Y the line.</summary>
    public class TextPoint
    {
        public TextPoint() { }
        public TextPoint(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>A line of a document; lines do not fold in the stand-in.</summary>
    public class Row
    {
        internal Row(string text) { Text = text; }
        public string Text { get; }
        public bool CanFold => false;
        public bool IsCollapsed => false;
    }

    /// <summary>The text an editor shows, kept as lines.</summary>
    public class SyntaxDocument : Component
    {
        readonly List<string> lines = new List<string> { string.Empty };

        public SyntaxDocument() { }
        public SyntaxDocument(IContainer container) { container?.Add(this); }

        public event EventHandler Change;

        public DefaultParser Parser { get; } = new DefaultParser();
        public bool Folding { get; set; }
        public bool Modified { get; set; }
        public int UndoStep { get; set; }
        public int MaxUndoBufferSize { get; set; }
        public bool ReadOnly { get; set; }

        public string Text
        {
            get => string.Join(Environment.NewLine, lines);
            set
            {
                lines.Clear();
                lines.AddRange((value ?? string.Empty).Replace("\r\n", "\n").Split('\n'));
                Modified = true;
                Change?.Invoke(this, EventArgs.Empty);
            }
        }

        public string[] Lines
        {
            get => lines.ToArray();
            set => Text = string.Join(Environment.NewLine, value ?? new string[0]);
        }

        public int Count => lines.Count;

        public Row this[int index] => new Row(lines[index]);

        public void InsertText(string text, int x, int y)
        {
            while (lines.Count <= y) lines.Add(string.Empty);
            string line = lines[y];
            x = Math.Max(0, Math.Min(x, line.Length));
            Text = string.Join(Environment.NewLine, lines.Take(y)) + (y > 0 ? Environment.NewLine : string.Empty)
                + line.Substring(0, x) + text + line.Substring(x)
                + (y + 1 < lines.Count ? Environment.NewLine + string.Join(Environment.NewLine, lines.Skip(y + 1)) : string.Empty);
        }

        /// <summary>The character offset of a position (lines joined with CR LF).</summary>
        public int PointToIntPos(TextPoint p)
        {
            int pos = 0;
            for (int i = 0; i < p.Y && i < lines.Count; i++)
                pos += lines[i].Length + Environment.NewLine.Length;
            return pos + p.X;
        }

        public void StartUndoCapture() { }
        public void EndUndoCapture() { }
        public void ParseAll() { }
        public void ParseAll(bool parseKeywords) { }
        public void ResetVisibleRows() { }
        public void ToggleRow(Row row) { }
        public void Clear() => Text = string.Empty;
    }
}

namespace Alsing.Windows.Forms
{
    using Alsing.SourceCode;
    using Alsing.Windows.Forms.SyntaxBox;

    public enum ActiveView { TopLeft, TopRight, BottomLeft, BottomRight }
    public enum BorderStyle { None, FixedSingle, Fixed3D }

    /// <summary>The caret of the editor.</summary>
    public class Caret
    {
        readonly TextBox view;
        internal Caret(TextBox view) { this.view = view; }

        public TextPoint Position
        {
            get
            {
                int index = view.SelectionStart;
                int line = view.GetLineFromCharIndex(index);
                return new TextPoint(index - view.GetFirstCharIndexFromLine(line), line);
            }
            set => SetPos(value);
        }

        public void SetPos(TextPoint position)
        {
            if (position == null || view.Lines.Length == 0)
                return;
            int line = Math.Max(0, Math.Min(position.Y, view.Lines.Length - 1));
            view.SelectionStart = view.GetFirstCharIndexFromLine(line) + Math.Min(position.X, view.Lines[line].Length);
            view.SelectionLength = 0;
        }

        /// <summary>Puts the caret after the last character; with select, the text from the caret to there is selected.</summary>
        public void MoveEnd(bool select)
        {
            int from = view.SelectionStart;
            view.SelectionStart = select ? from : view.TextLength;
            view.SelectionLength = select ? view.TextLength - from : 0;
        }

        /// <summary>The text box draws its own caret; blinking is not set apart.</summary>
        public bool Blink { get; set; } = true;
    }

    /// <summary>The selection of the editor.</summary>
    public class Selection
    {
        readonly TextBox view;
        internal Selection(TextBox view) { this.view = view; }

        public string Text
        {
            get => view.SelectedText;
            set => view.SelectedText = value;
        }

        public int SelStart { get => view.SelectionStart; set => view.SelectionStart = value; }
        public int SelLength { get => view.SelectionLength; set => view.SelectionLength = value; }
        public int SelEnd => view.SelectionStart + view.SelectionLength;
        public void ClearSelection() => view.SelectionLength = 0;
        public void SelectAll() => view.SelectAll();
    }

    /// <summary>The code editor: one view over its document.</summary>
    public partial class SyntaxBoxControl : UserControl
    {
        readonly EditViewControl m_Editor;
        // The same view under the other name the editors reach it by (reflection).
        readonly EditViewControl EditView;
        SyntaxDocument document;
        bool syncing;

        public SyntaxBoxControl()
        {
            m_Editor = new EditViewControl { Dock = DockStyle.Fill };
            m_Editor.Owner = this;
            EditView = editView = m_Editor;
            Controls.Add(m_Editor);
            Caret = m_Editor.Caret;
            Selection = m_Editor.Selection;
            Document = new SyntaxDocument();
            m_Editor.TextChanged += (s, e) =>
            {
                if (syncing) return;
                syncing = true;
                try { document.Text = m_Editor.Text; } finally { syncing = false; }
                OnTextChanged(EventArgs.Empty);
            };
        }

        public SyntaxDocument Document
        {
            get => document;
            set
            {
                if (document != null) document.Change -= Document_Change;
                document = value ?? new SyntaxDocument();
                document.Change += Document_Change;
                Document_Change(this, EventArgs.Empty);
            }
        }

        void Document_Change(object sender, EventArgs e)
        {
            if (syncing) return;
            syncing = true;
            try { m_Editor.Text = document.Text; } finally { syncing = false; }
            OnTextChanged(EventArgs.Empty);
        }

        [Browsable(true)]
        public override string Text
        {
            get => document.Text;
            set => document.Text = value;
        }

        public Caret Caret { get; }
        public Selection Selection { get; }

        public bool ReadOnly { get => m_Editor.ReadOnly; set => m_Editor.ReadOnly = value; }
        public ScrollBars ScrollBars { get => m_Editor.ScrollBars; set => m_Editor.ScrollBars = value; }

        public string FontName
        {
            get => m_Editor.Font.Name;
            set => m_Editor.Font = new Font(value, m_Editor.Font.Size);
        }

        public float FontSize
        {
            get => m_Editor.Font.Size;
            set => m_Editor.Font = new Font(m_Editor.Font.FontFamily, value);
        }

        public new BorderStyle BorderStyle { get; set; }
        public ActiveView ActiveView { get; set; }
        public bool AllowBreakPoints { get; set; }
        public object AutoListPosition { get; set; }
        public string AutoListSelectedText { get; set; }
        public bool AutoListVisible { get; set; }
        public Color BracketBackColor { get; set; }
        public Color BracketForeColor { get; set; }
        public Color BracketBorderColor { get; set; }
        public bool BracketMatching { get; set; }
        public bool CopyAsRTF { get; set; }
        public int GutterMarginWidth { get; set; }
        public int InfoTipCount { get; set; }
        public object InfoTipPosition { get; set; }
        public int InfoTipSelectedIndex { get; set; }
        public bool InfoTipVisible { get; set; }
        public bool LockCursorUpdate { get; set; }
        public bool ShowGutterMargin { get; set; }
        public bool ShowLineNumbers { get; set; }
        public bool ShowScopeIndicator { get; set; }
        public bool ShowTabGuides { get; set; }
        public bool ShowWhitespace { get; set; }
        public bool SmoothScroll { get; set; }
        public bool SplitView { get; set; }
        public int SplitviewH { get; set; }
        public int SplitviewV { get; set; }
        public Color TabGuideColor { get; set; }
        public Color WhitespaceColor { get; set; }

        public void ScrollIntoView() => m_Editor.ScrollToCaret();
        public void ScrollIntoView(int rowIndex) => m_Editor.ScrollToCaret();
    }
}

namespace Alsing.Windows.Forms.SyntaxBox
{
    using Alsing.SourceCode;

    public enum EditAction { None, SelectText, DragText }

    /// <summary>The editing surface inside a SyntaxBoxControl.</summary>
    public partial class EditViewControl : TextBox
    {
        public EditViewControl()
        {
            Multiline = true;
            AcceptsReturn = true;
            AcceptsTab = true;
            WordWrap = false;
            base.BorderStyle = System.Windows.Forms.BorderStyle.None;
            Caret = new Caret(this);
            Selection = new Selection(this);
            Painter = new Painter(this);
        }

        internal SyntaxBoxControl Owner { get; set; }

        public SyntaxDocument Document => Owner?.Document;
        public Caret Caret { get; }
        public Selection Selection { get; }
        public Painter Painter { get; }
        public Painter.ViewPoint View { get; set; }

        public void ScrollIntoView() => ScrollToCaret();
    }

    /// <summary>Maps pixels of the view to text positions.</summary>
    public class Painter
    {
        /// <summary>What the view is doing (e.g. selecting text while something is dragged over it).</summary>
        public struct ViewPoint
        {
            public EditAction Action;
        }

        readonly TextBox view;
        internal Painter(TextBox view) { this.view = view; }

        public TextPoint CharFromPixel(int x, int y)
        {
            int index = view.GetCharIndexFromPosition(new System.Drawing.Point(x, y));
            int line = view.GetLineFromCharIndex(index);
            return new TextPoint(index - view.GetFirstCharIndexFromLine(line), line);
        }
    }
}

namespace Alsing.Windows.Forms.CoreLib
{
    /// <summary>A label that shows its text as a link.</summary>
    public class FormatLabelControl : Label
    {
        public bool AutoSizeHorizontal { get; set; }
        public bool AutoSizeVertical { get; set; }
        public Color BorderColor { get; set; }
        public ImageList ImageList { get; set; }
        public Color Link_Color { get; set; }
        public Color Link_Color_Hover { get; set; }
        public bool Link_UnderLine { get; set; }
        public bool Link_UnderLine_Hover { get; set; }
        public ScrollBars ScrollBars { get; set; }
        public bool WordWrap { get; set; }
    }
}

namespace Alsing.Windows.Forms.Win32
{
}

// The library's older namespaces, which some editors still import.
namespace Puzzle.SyntaxBox { internal static class NamespaceMarker { } }
namespace Puzzle.SyntaxBox.Shared { internal static class NamespaceMarker { } }

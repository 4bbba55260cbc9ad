/*
 * Edits a one-line template expression in a syntax-highlighting box that sits beside an f(x)
 * button, which opens TemplateExpressionBuilderForm. Text is trimmed on both read and write. Each
 * write and each edit re-runs the tokenizer to set m_hasExpressions, and that flag together with
 * RequireTemplateExpression decides the button's warning colour and its tooltip. Tab from the
 * editor moves focus to the button, Shift+Tab leaves the control, and OnLoad re-lays out both
 * parts for the DPI scale. The constructor uses reflection to reach the editor's private child and
 * forwards that child's focus loss as this control's LostFocus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
  public class ExpressionTextBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// These are the Windows key-press message ids, and only these messages are checked for Tab
        /// handling.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        private string[] m_contextVariables = null;
        private List<string> m_fields = null;
        /// <summary>
        /// expressionMark sets this from the tokenizer. Turning RequireTemplateExpression on also
        /// forces it to true.
        /// </summary>
        private bool m_hasExpressions = false;
        private bool m_requireTemplateExpression = false;
        private bool m_showInitSampleButton = false;

        private Alsing.SourceCode.SyntaxDocument syntaxDocument;
        private System.ComponentModel.IContainer components;
        private Alsing.Windows.Forms.SyntaxBoxControl syntaxBox;
        private System.Windows.Forms.ToolTip toolTip;
        private Button setExpressionStatus;

        public ExpressionTextBox()
        {
            InitializeComponent();

            // the embedded editor control does not report its focus loss
            // through the outer control. Access the private field, using reflection.

            FieldInfo fi = syntaxBox.GetType().GetField("m_Editor", BindingFlags.NonPublic | BindingFlags.Instance);
            // The lookup depends on the SyntaxBoxControl type having a private instance field
            // named m_Editor.
            Control editorControl = (Alsing.Windows.Forms.SyntaxBox.EditViewControl)fi.GetValue(syntaxBox);
            editorControl.LostFocus += new System.EventHandler(EditorControl_LostFocus);

            // setup syntax box

            this.syntaxDocument = new Alsing.SourceCode.SyntaxDocument(components);
            this.syntaxDocument.Folding = false;
            // The document starts as one empty, unmodified line, so Text reads as empty until
            // something is assigned.
            this.syntaxDocument.Lines = new string[] {
                ""
        };
            this.syntaxDocument.MaxUndoBufferSize = 1000;
            this.syntaxDocument.Modified = false;
            this.syntaxDocument.UndoStep = 0;
            this.syntaxDocument.Parser.Init(
                SyntaxDefinitionLoader.Load("DOT_JS_SQL"));
            this.syntaxBox.Document = this.syntaxDocument;

            setExpressionStatus.MouseHover += new System.EventHandler(setExpressionButton_MouseHover);
            // Runs once here so the button's colour and tooltip match the empty starting text.
            enableCondition();
            updateToolTip();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                // this is called when called before our textbox
                // it doesn't matter that the subclassed textbox doesn't receive this event
                if (ActiveControl != setExpressionStatus)
                {
                    // is Shift+TAB
                    if (keyData == (Keys.Shift | Keys.Tab))
                    {
                        // Shift+Tab skips the button and selects the previous control in the
                        // parent's tab order, and the key is consumed.
                        Parent.SelectNextControl(this, false, true, true, true);
                        return true;
                    }
                    // is TAB
                    if (keyData == (Keys.Tab))
                    {
                        // Tab from the editor moves to the button instead of the parent's next
                        // control.
                        ActiveControl = setExpressionStatus;
                        return true;
                    }
                }
            }
            // defer to base class for other notifications
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // we need spacing from the button to the control
            // it must be the same at design-time and run-time
            var spacing = setExpressionStatus.Location.X - (syntaxBox.Location.X + syntaxBox.Width);

            // adjust spacing for high dpi settings
            float scale = HighDpiHelper.GetDpiScale(this);

            // For example, at scale 1.5 the 8.5 point font becomes 12.75.
            syntaxBox.FontSize *= scale;

            // adjust control height to the parent
            syntaxBox.Height = ClientSize.Height;

            // adjust control width to the parent
            syntaxBox.Width = (ClientSize.Width - setExpressionStatus.Width)
                - (int)System.Math.Round(spacing * scale);

            // spacing between control and button
            setExpressionStatus.Location = new Point(
                syntaxBox.Location.X + syntaxBox.Width +
                (int)System.Math.Round(spacing * scale),
                syntaxBox.Location.Y);
        }

        // Whether or not it requires a template expression to be valid.
        [Category("Custom")]
        [Description("Whether a non-empty value with no expression can be valid")]
        [DefaultValue(false)]
        public bool RequireTemplateExpression
        {
            get => m_requireTemplateExpression;
            set
            {
                m_requireTemplateExpression = value;
                // Turning the requirement on marks the text as holding expressions, so the red
                // warning does not appear until the next text change re-runs the tokenizer.
                if (value && !m_hasExpressions)
                    m_hasExpressions = true;
                enableCondition();
                updateToolTip();
            }
        }

        [Category("Custom")]
        [Description("Shows Init From Sample button")]
        [DefaultValue(false)]
        public bool ShowInitSampleButton { get => m_showInitSampleButton; set => m_showInitSampleButton = value; }

        [Browsable(false)]
        [DefaultValue(null)]
        public string[] ContextSpecificVariables
        {
            get => m_contextVariables;
            set => m_contextVariables = value;
        }

        [Browsable(false)]
        public string[] TemplateVariables
        {
            get
            {
                // CException is always present. Context variables are added, duplicates are kept,
                // and the whole list is sorted with the default string comparer.
                List<string> list = new List<string>() {TemplateExpressionBuilderForm.CException};
                if (ContextSpecificVariables != null)
                    list.AddRange(ContextSpecificVariables);
                list.Sort();
                return list.ToArray();
            }
        }

        public override string Text
        {
            // Trimming on read means whitespace typed at either end is never reported.
            get => syntaxDocument.Text.Trim();
            set
            {
                // Null becomes empty. The trimmed text is stored, marked again and reflected in
                // the tooltip.
                string text = (value ?? string.Empty).Trim();
                syntaxDocument.Text = text;
                expressionMark(text);
                updateToolTip();
            }
        }

        public List<string> Fields
        {
            get => m_fields;
            set => m_fields = value;
        }

        private void expressionMark(string text)
        {
            m_hasExpressions = DotJsTemplatesTokenizer.HasTemplateExpression(text);
            enableCondition();
        }

        private void enableCondition()
        {
            // For example, with an expression required, "abc" with no template expression turns
            // the button red, while empty text stays black.
            bool alerted = m_requireTemplateExpression && Text.Length > 0 && !m_hasExpressions;
            setExpressionStatus.ForeColor = alerted ? Color.Red : Color.Black;
        }

        private void updateToolTip()
        {
            string mtt;
            // An optional or mandatory header comes first, TabOutInfo is always added, and
            // multi-line text is appended after DisplayHeader so its lines can be read in the
            // tooltip.
            if (m_hasExpressions)
                mtt = Res.TemplateExpressions.OptionalHeader + "\r\n";
            else if (m_requireTemplateExpression && Text.Length > 0)
                mtt = Res.TemplateExpressions.MandatoryHeader + "\r\n";
            else
                mtt = string.Empty;
            mtt += Res.TemplateExpressions.TabOutInfo;

            string s = Text;
            if (s.Contains("\r") || s.Contains("\n"))
                mtt += Res.TemplateExpressions.DisplayHeader + s;

            // Trim drops surrounding whitespace, such as a header's trailing line break when
            // nothing follows it.
            toolTip.SetToolTip(setExpressionStatus, mtt.Trim());
        }

        private void OnSetExpressionButton_Click(object sender, EventArgs e)
        {
            // The builder receives the current text, the variables, the sample-button flag and the
            // fields. Only OK writes back, and it does so through Text, which marks the text
            // again.
            using (TemplateExpressionBuilderForm form = new TemplateExpressionBuilderForm())
            {
                form.Expression = Text;
                form.TemplateVariables = TemplateVariables;
                form.ShowInitSampleButton = m_showInitSampleButton;
                form.Fields = Fields;
                if (form.ShowDialog() == DialogResult.OK)
                    Text = form.Expression;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            syntaxBox = new Alsing.Windows.Forms.SyntaxBoxControl();
            toolTip = new System.Windows.Forms.ToolTip(components);
            setExpressionStatus = new Button();
            SuspendLayout();
            // 
            // syntaxBox
            // 
            syntaxBox.ActiveView = Alsing.Windows.Forms.ActiveView.BottomRight;
            syntaxBox.AllowBreakPoints = false;
            syntaxBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            syntaxBox.AutoListPosition = null;
            syntaxBox.AutoListSelectedText = "a123";
            syntaxBox.AutoListVisible = false;
            syntaxBox.BackColor = Color.White;
            syntaxBox.BorderStyle = Alsing.Windows.Forms.BorderStyle.None;
            syntaxBox.BracketBackColor = Color.Transparent;
            syntaxBox.BracketForeColor = Color.SandyBrown;
            syntaxBox.BracketBorderColor = Color.Transparent;
            syntaxBox.CopyAsRTF = true;
            syntaxBox.FontName = "Tahoma";
            syntaxBox.FontSize = 8.5F;
            syntaxBox.ImeMode = ImeMode.NoControl;
            syntaxBox.InfoTipCount = 1;
            syntaxBox.InfoTipPosition = null;
            syntaxBox.InfoTipSelectedIndex = 1;
            syntaxBox.InfoTipVisible = false;
            syntaxBox.Location = new System.Drawing.Point(0, 0);
            syntaxBox.LockCursorUpdate = false;
            syntaxBox.Name = "syntaxBox";
            syntaxBox.ScrollBars = ScrollBars.None;
            syntaxBox.ShowGutterMargin = false;
            syntaxBox.ShowLineNumbers = false;
            syntaxBox.ShowScopeIndicator = false;
            syntaxBox.Size = new System.Drawing.Size(140, 20);
            syntaxBox.SmoothScroll = false;
            syntaxBox.SplitView = false;
            syntaxBox.SplitviewH = -4;
            syntaxBox.SplitviewV = -4;
            syntaxBox.TabGuideColor = Color.FromArgb(233, 233, 233);
            syntaxBox.TabIndex = 2;
            syntaxBox.WhitespaceColor = SystemColors.ControlDark;
            syntaxBox.TextChanged += (sender, args) => {expressionMark(Text);};
            // 
            // setExpressionStatus
            // 
            setExpressionStatus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            setExpressionStatus.BackgroundImageLayout = ImageLayout.Zoom;
            setExpressionStatus.Location = new Point(142, 0);
            setExpressionStatus.Name = "setExpressionStatus";
            setExpressionStatus.Size = new Size(25, 20);
            setExpressionStatus.TabIndex = 3;
            setExpressionStatus.Text = "f(x)";
            setExpressionStatus.Click += new System.EventHandler(OnSetExpressionButton_Click);
            // 
            // ExpressionTextBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(setExpressionStatus);
            Controls.Add(this.syntaxBox);
            Name = "ExpressionTextBox";
            Size = new System.Drawing.Size(167, 20);
            ResumeLayout(false);

        }

        /// <summary>
        /// Typing updates only the colour and not the tooltip, so the tooltip is rebuilt on hover.
        /// </summary>
        private void setExpressionButton_MouseHover(object sender, System.EventArgs e)
        {
            updateToolTip();
        }

        private void EditorControl_LostFocus(object sender, System.EventArgs e)
        {
            // Subscribed to the inner editor in the constructor. The selection is cleared whenever
            // focus leaves the editor.
            syntaxBox.Selection.ClearSelection();
            OnLostFocus(e);   // simulate base class working the way it should
        }
    }
}

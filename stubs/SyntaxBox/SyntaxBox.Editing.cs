// Stand-in for the Alsing / Puzzle SyntaxBox code editor control: clipboard, undo and border members the editors call.
using System.Windows.Forms;

namespace Alsing.Windows.Forms
{
    public partial class SyntaxBoxControl
    {
        // The view under the third name an editor reaches it by (reflection).
        readonly SyntaxBox.EditViewControl editView;

        public void Copy() => m_Editor.Copy();
        public void Paste() => m_Editor.Paste();
        public void Cut() => m_Editor.Cut();
        public void Undo() => m_Editor.Undo();
        // The text box keeps one undo step: redo takes it back again.
        public void Redo() => m_Editor.Undo();
        public void ClearSelection() => Selection.ClearSelection();
    }
}

namespace Alsing.Windows.Forms.SyntaxBox
{
    public partial class EditViewControl
    {
        public new Alsing.Windows.Forms.BorderStyle BorderStyle
        {
            get => (Alsing.Windows.Forms.BorderStyle)(int)base.BorderStyle;
            set => base.BorderStyle = (System.Windows.Forms.BorderStyle)(int)value;
        }
    }
}

// Stand-in for the InfoBox message-box library (not served): shows the text with the Windows Forms message box.
using System;
using System.Windows.Forms;

namespace InfoBox
{
    internal enum InformationBoxIcon { None, Information, Question, Warning, Error, Success }
    internal enum InformationBoxButtons { OK, OKCancel, YesNo, YesNoCancel, AbortRetryIgnore, RetryCancel, User1, User1User2, User1User2User3 }
    internal enum InformationBoxResult { None, OK, Cancel, Yes, No, Abort, Retry, Ignore, User1, User2, User3 }
    internal enum InformationBoxInitialization { FromScopeAndParameters, FromParametersOnly }
    internal enum InformationBoxDefaultButton { Button1, Button2, Button3 }
    internal enum InformationBoxButtonsLayout { GroupLeft, GroupMiddle, GroupRight, Separate }
    internal enum InformationBoxAutoSizeMode { None, MinimumWidth, MinimumHeight }
    internal enum InformationBoxPosition { CenterOnParent, CenterOnScreen }
    internal enum InformationBoxCheckBox { None, Show, Checked, RightAligned }
    internal enum InformationBoxStyle { Standard, Modern }
    internal enum InformationBoxTitleIconStyle { None, SameAsBox, Custom }
    internal enum InformationBoxBehavior { Modal, Modeless }
    internal enum InformationBoxOpacity { NoFade, Faded10, Faded20 }
    internal enum InformationBoxOrder { Default, TopMost }
    internal enum InformationBoxSound { Default, None }

    internal static class InformationBox
    {
        /// <summary>
        /// Shows the text; the first string parameter is the caption, the enum parameters set buttons and icon, and a
        /// string[] names the User buttons (User1 = Yes / OK, User2 = No, User3 = Cancel).
        /// </summary>
        public static InformationBoxResult Show(string text, params object[] parameters)
        {
            string caption = string.Empty;
            var buttons = InformationBoxButtons.OK;
            var icon = InformationBoxIcon.None;
            bool captionSet = false;
            foreach (object p in parameters ?? new object[0])
            {
                if (p is string s && !captionSet) { caption = s; captionSet = true; }
                else if (p is InformationBoxButtons b) buttons = b;
                else if (p is InformationBoxIcon i) icon = i;
            }
            return Show(text, caption, buttons, icon);
        }

        public static InformationBoxResult Show(string text, string caption, InformationBoxButtons buttons = InformationBoxButtons.OK, InformationBoxIcon icon = InformationBoxIcon.None)
        {
            var boxIcon = icon == InformationBoxIcon.Information || icon == InformationBoxIcon.Success ? MessageBoxIcon.Information
                : icon == InformationBoxIcon.Warning ? MessageBoxIcon.Warning
                : icon == InformationBoxIcon.Error ? MessageBoxIcon.Error
                : icon == InformationBoxIcon.Question ? MessageBoxIcon.Question : MessageBoxIcon.None;
            switch (buttons)
            {
                case InformationBoxButtons.User1:
                    MessageBox.Show(text, caption, MessageBoxButtons.OK, boxIcon);
                    return InformationBoxResult.User1;
                case InformationBoxButtons.User1User2:
                    return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, boxIcon) == DialogResult.Yes ? InformationBoxResult.User1 : InformationBoxResult.User2;
                case InformationBoxButtons.User1User2User3:
                    DialogResult r3 = MessageBox.Show(text, caption, MessageBoxButtons.YesNoCancel, boxIcon);
                    return r3 == DialogResult.Yes ? InformationBoxResult.User1 : r3 == DialogResult.No ? InformationBoxResult.User2 : InformationBoxResult.User3;
            }
            DialogResult r = MessageBox.Show(text, caption, (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), buttons.ToString()), boxIcon);
            return (InformationBoxResult)Enum.Parse(typeof(InformationBoxResult), r.ToString());
        }
    }
}

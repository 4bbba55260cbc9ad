// Stand-in for the person at Visual Studio's screen: answers the modal windows a command opens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace VisualStudio
{
    /// <summary>
    /// While alive, looks at the open windows every tenth of a second on the thread that made it (a modal
    /// window's loop runs the check), records each new window's text, and lets the answer function act on it;
    /// a window is asked again on later ticks until the function returns true.
    /// </summary>
    public sealed class DialogDriver : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 100 };
        readonly HashSet<Form> done = new HashSet<Form>();
        readonly HashSet<Form> seen = new HashSet<Form>();
        readonly HashSet<Form> busy = new HashSet<Form>();

        public DialogDriver(Func<Form, bool> answer)
        {
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !done.Contains(f) && !busy.Contains(f)).ToArray())
                {
                    if (seen.Add(form))
                        Seen.Add(TextOf(form));
                    // Posted, so that a window the answer opens in turn finds the check running again.
                    busy.Add(form);
                    form.BeginInvoke(new Action(() =>
                    {
                        if (answer(form))
                            done.Add(form);
                        busy.Remove(form);
                    }));
                }
            };
            timer.Start();
        }

        /// <summary>Text of each window met: a message box's message, else the window's type name.</summary>
        public List<string> Seen { get; } = new List<string>();

        public static bool IsMessageBox(Form form) => form.GetType().Name == "MessageBoxForm";

        public static string TextOf(Form form)
        {
            var text = IsMessageBox(form) ? form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form) as string : null;
            return text ?? form.GetType().Name;
        }

        /// <summary>Closes a window with the given result, as clicking that button does.</summary>
        public static bool Answer(Form form, DialogResult result)
        {
            form.DialogResult = result;
            return true;
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}

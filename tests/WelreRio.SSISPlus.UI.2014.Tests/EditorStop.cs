using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design.Host;

namespace WelreRio.SSISPlus.UI.Tests
{
    /// <summary>Opens a component's editor modally, as the designer does, for editors that stop at an error box.</summary>
    static class EditorStop
    {
        /// <summary>
        /// A timer closes each error box (keeping its text), then cancels the editor's form of type <paramref name="formType"/>
        /// once it and a box were seen (or after 10 seconds). Returns whether the editor reported an edit.
        /// </summary>
        internal static bool Open(EditorHost host, string formType, out string boxText, out string shownForm)
        {
            string text = null, shown = null;
            var timer = new Timer { Interval = 200 };
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    text += BoxText(box);
                    box.Close();
                    return;
                }
                // the editor's own frame: an earlier editor's "Loading..." splash may still be open on its thread
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formType);
                if ((form == null || text == null) && ++ticks < 50)
                    return;
                timer.Stop();
                shown = form?.GetType().Name;
                form?.Close();
            };
            timer.Start();
            bool edited = host.Edit(null);
            timer.Dispose();
            boxText = text;
            shownForm = shown;
            return edited;
        }

        /// <summary>Mono's message box draws its text itself: it is one of the box's own fields.</summary>
        internal static string BoxText(Form box) =>
            string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(fi => fi.FieldType == typeof(string)).Select(fi => fi.GetValue(box)));
    }
}

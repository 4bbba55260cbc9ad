// Stand-in for the SSIS designer: the designer example's start (open an object's editor from a package file).
using System;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Dts.Design.Host
{
    static class Program
    {
        /// <summary>
        /// DtsDesign.exe &lt;package file&gt; &lt;name of a task, data-flow component or connection manager&gt;:
        /// opens the object's editor; on OK, writes what changed back into the package file.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // the process ends with the editor, whatever threads an editor left running (its "Loading..." splash)
            int code = Run(args);
            Console.Out.Flush();
            Environment.Exit(code);
            return code;
        }

        static int Run(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DtsDesign <package file> <task, component or connection manager name>");
                return 2;
            }
            try
            {
                Application.EnableVisualStyles();
                Application.AddMessageFilter(new EscapeClosesMessageBox());
                EditorHost host = EditorHost.Load(args[0], args[1]);
                Console.WriteLine("Editor: " + host.EditorTypeName);
                var before = host.Snapshot();
                if (!host.Edit(null))
                {
                    Console.WriteLine("Cancelled; package unchanged.");
                    return 1;
                }
                int changed = host.SaveChanges(args[0], before);
                Console.WriteLine(changed + " propert" + (changed == 1 ? "y" : "ies") + " written to " + args[0]);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                MessageBox.Show(e.Message, "DtsDesign", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 3;
            }
        }

        /// <summary>Escape closes a message box, as the designer's do; Mono's OK-only box has no cancel button. The box is
        /// found among the open forms, not as the active one: a window that an editor left open when it ended at an error
        /// (its "Loading..." splash, shown after the box) is the active one and gets the key.</summary>
        sealed class EscapeClosesMessageBox : IMessageFilter
        {
            const int WM_KEYDOWN = 0x100;

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN || (Keys)(int)m.WParam != Keys.Escape)
                    return false;
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return false;
                box.DialogResult = DialogResult.Cancel;
                box.Close();
                return true;
            }
        }
    }
}

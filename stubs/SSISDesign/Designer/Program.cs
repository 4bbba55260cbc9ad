// Stand-in for the SSIS designer: the designer example's start (open an object's editor from a package file).
using System;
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
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DtsDesign <package file> <task, component or connection manager name>");
                return 2;
            }
            try
            {
                Application.EnableVisualStyles();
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
                Console.Error.WriteLine(e.Message);
                return 3;
            }
        }
    }
}

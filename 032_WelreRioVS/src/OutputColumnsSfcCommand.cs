using EnvDTE80;
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelreRio.VS
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class OutputColumnsSfcCommand
    {
        /// <summary>
        /// Set only by Initialize, so GetInstance returns null until the package has called it.
        /// </summary>
        private static OutputColumnsSfcCommand instance;

        /// <summary>
        /// Command ID.
        /// </summary>
        public const int CommandId = 289;

        /// <summary>
        /// Command menu group (command set GUID).
        /// </summary>
        public static readonly Guid CommandSet = new Guid("691bd049-48a7-4ec5-bd4b-06b7905c6711");

        /// <summary>
        /// VS Package that provides this command, not null.
        /// </summary>
        private readonly VSIXPackage package;
        /// <summary>
        /// Only the visibility check assigns this, so the execute handler invokes OutputColumns on
        /// the instance made by the most recent status query.
        /// </summary>
        private object dtsxEditorUtilsInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputColumnsSfcCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        /// <param name="commandService">Command service to add command to, not null.</param>
        private OutputColumnsSfcCommand(VSIXPackage package, Microsoft.VisualStudio.Shell.OleMenuCommandService commandService)
        {
            this.package = package ?? throw new ArgumentNullException("package");
            // Initialize passes the menu service through an "as" cast, so a service of another
            // type arrives here as null and throws.
            commandService = commandService ?? throw new ArgumentNullException("commandService");

            var menuCommandID = new CommandID(CommandSet, CommandId);
            var menuItem = new Microsoft.VisualStudio.Shell.OleMenuCommand(this.CmdExec, menuCommandID);
            // The shell raises this before it shows the menu, so visibility follows whether a
            // loaded project has resolved the helper type by then.
            menuItem.BeforeQueryStatus += new EventHandler((sender, e) =>
            {
                var cmd = sender as Microsoft.VisualStudio.Shell.OleMenuCommand;

                if (cmd != null)
                {
                    cmd.Visible = IsFileSystemCtlVisible();
                }
            });

            commandService.AddCommand(menuItem);
        }

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static OutputColumnsSfcCommand GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Gets the service provider from the owner package.
        /// </summary>
        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.package;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(VSIXPackage package)
        {
            // A missing service or one of another type gives null here, and the constructor then
            // throws.
            Microsoft.VisualStudio.Shell.OleMenuCommandService commandService = ((IServiceProvider)package).GetService(typeof(IMenuCommandService)) as Microsoft.VisualStudio.Shell.OleMenuCommandService;
            instance = new OutputColumnsSfcCommand(package, commandService);
        }

        /// <summary>
        /// This function is the callback used to execute the command when the menu item is clicked.
        /// See the constructor to see how the menu item is associated with this function using
        /// OleMenuCommandService service and MenuCommand class.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void CmdExec(object sender, EventArgs e)
        {
            package.DtsxEditorUtilsType.GetMethod("OutputColumns").Invoke(dtsxEditorUtilsInstance, null);
        }

        /// <summary>
        /// Visible whenever the helper type resolved; unlike the static-columns command, it does
        /// not ask the helper whether a flat-file source is selected.
        /// </summary>
        private bool IsFileSystemCtlVisible()
        {
            var type = package.DtsxEditorUtilsType;

            if (type == null)
            {
                return false;
            }

            // The helper is built with the package as its service provider, and each status query
            // replaces the previous instance.
            dtsxEditorUtilsInstance = Activator.CreateInstance(type, new object[] { this.ServiceProvider });
            return true;
        }
    }
}

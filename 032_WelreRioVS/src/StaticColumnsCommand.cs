using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.VS
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class StaticColumnsCommand
    {
        /// <summary>
        /// Set only by Initialize, so GetInstance returns null until then.
        /// </summary>
        private static StaticColumnsCommand instance;

        /// <summary>
        /// Command ID.
        /// </summary>
        public const int CommandId = 256;

        /// <summary>
        /// Command menu group (command set GUID).
        /// </summary>
        public static readonly Guid CommandSet = new Guid("691bd049-48a7-4ec5-bd4b-06b7905c6711");

        /// <summary>
        /// VS Package that provides this command, not null.
        /// </summary>
        private readonly VSIXPackage package;
        /// <summary>
        /// Assigned only during the status query, so the execute handler runs StaticColumns on the
        /// instance that query created.
        /// </summary>
        private object dtsxEditorUtilsInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="StaticColumnsCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        /// <param name="commandService">Command service to add command to, not null.</param>
        private StaticColumnsCommand(VSIXPackage package, Microsoft.VisualStudio.Shell.OleMenuCommandService commandService)
        {
            this.package = package ?? throw new ArgumentNullException("package");
            commandService = commandService ?? throw new ArgumentNullException("commandService");

            // The command set GUID is shared with the other commands, so ID 256 alone tells them
            // apart and must match the command table.
            var menuCommandID = new CommandID(CommandSet, CommandId);
            var menuItem = new Microsoft.VisualStudio.Shell.OleMenuCommand(this.MenuItemCallback, menuCommandID);
            // Visibility is recomputed on every status query, so the item appears only while the
            // helper reports a flat-file source adapter.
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
        public static StaticColumnsCommand GetInstance()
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
            Microsoft.VisualStudio.Shell.OleMenuCommandService commandService = ((IServiceProvider)package).GetService(typeof(IMenuCommandService)) as Microsoft.VisualStudio.Shell.OleMenuCommandService;
            instance = new StaticColumnsCommand(package, commandService);
        }

        /// <summary>
        /// This function is the callback used to execute the command when the menu item is clicked.
        /// See the constructor to see how the menu item is associated with this function using
        /// OleMenuCommandService service and MenuCommand class.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Only Yes runs the removal; Button1 (Yes) is the default, so pressing Enter confirms.
            if (DialogResult.Yes == MessageBox.Show("Warning: this action will REMOVE all columns from flat file metadata. Perform this action only when you have ONE FLAT FILE AND NO USAGE OF IT! Perform it otherwise and you risk loosing reusability. Are you sure you want to continue?", "Static columns operation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
            {
                package.DtsxEditorUtilsType.GetMethod("StaticColumns").Invoke(dtsxEditorUtilsInstance, null);
            }
        }

        /// <summary>
        /// Returns false before any package project has resolved the helper type; otherwise the
        /// helper decides.
        /// </summary>
        private bool IsFileSystemCtlVisible()
        {
            var type = package.DtsxEditorUtilsType;

            if (type == null)
            {
                return false;
            }

            dtsxEditorUtilsInstance = Activator.CreateInstance(type, new object[] { this.ServiceProvider });
            // The helper's IsFlatFileSourceAdapter must return bool for this cast, and any
            // reflection exception leaves the status query.
            return (bool)type.GetMethod("IsFlatFileSourceAdapter").Invoke(dtsxEditorUtilsInstance, null);
        }
    }
}

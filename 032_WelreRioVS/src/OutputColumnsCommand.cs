/*
 * Registers one Visual Studio menu command whose visibility and action are both handed, by
 * reflection, to an editor utility type supplied by the package. Initialize must run first: it
 * gets the menu command service from the package and stores the single instance that Get returns.
 * Before the menu is shown, the status query creates a fresh utility instance and asks it whether
 * output information can be shown. A click then calls ShowOutputInfo on that same stored instance.
 */
namespace WelreRio.VS
{
    using System;
    using System.ComponentModel.Design;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    ///     Command handler
    /// </summary>
    internal sealed class OutputColumnsCommand
    {
        #region Public fields

        /// <summary>
        ///     Command ID.
        /// </summary>
        public const int CommandId = 0x0122;

        /// <summary>
        ///     Command menu group (command set GUID).
        /// </summary>
        public static readonly Guid CommandSet = new Guid("389fa0e2-adf5-42a7-aa0e-f666c94323ed");

        #endregion

        #region Private fields

        private static OutputColumnsCommand Instance;

        private readonly VSIXPackage package;

        /// <summary>
        /// Replaced on every status query and reused by the click handler, so the callback depends
        /// on a status query having run before it.
        /// </summary>
        private object dtsxEditorUtilsInstance;

        #endregion

        #region Private constructors

        private OutputColumnsCommand(VSIXPackage package, OleMenuCommandService commandService)
        {
            this.package = package ?? throw new ArgumentNullException(nameof(package));
            commandService = commandService ?? throw new ArgumentNullException(nameof(commandService));

            var menuCommandId = new CommandID(CommandSet, CommandId);
            var menuItem = new OleMenuCommand(this.MenuItemCallback, menuCommandId);
            // Runs each time the menu is about to be displayed. The command is hidden when the
            // utility type is missing or reports false.
            menuItem.BeforeQueryStatus += (sender, e) =>
            {
                if (sender is OleMenuCommand command)
                {
                    command.Visible = this.EditorActive();
                }
            };
            commandService.AddCommand(menuItem);
        }

        #endregion

        #region Public methods

        public static OutputColumnsCommand Get()
        {
            return Instance;
        }

        #endregion

        #region Private methods

        private static void Set(OutputColumnsCommand instance)
        {
            Instance = instance;
        }

        private IServiceProvider ServiceProvider()
        {
            return this.package;
        }

        public static void Initialize(VSIXPackage package)
        {
            var commandService =
                ((IServiceProvider)package).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            Set(new OutputColumnsCommand(package, commandService));
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            this.package.DtsxEditorUtilsType.GetMethod("ShowOutputInfo").Invoke(this.dtsxEditorUtilsInstance, null);
        }

        private bool EditorActive()
        {
            var type = this.package.DtsxEditorUtilsType;
            // With no utility type, the command stays hidden and no instance is created.
            if (type == null)
            {
                return false;
            }

            this.dtsxEditorUtilsInstance = Activator.CreateInstance(type, this.ServiceProvider());
            return (bool)type.GetMethod("CanShowSSISOutputInfo").Invoke(this.dtsxEditorUtilsInstance, null);
        }

        #endregion
    }
}

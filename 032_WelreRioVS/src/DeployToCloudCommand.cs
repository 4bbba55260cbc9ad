using WelreRio.VS.Forms;
using WelreRio.VS.Helpers;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel.Design;
using System.Linq;

namespace WelreRio.VS
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class DeployToCloudCommand
    {
        /// <summary>
        /// Command ID.
        /// </summary>
        public const int CommandId = 0x0123;

        /// <summary>
        /// Command menu group (command set GUID).
        /// </summary>
        public static readonly Guid CommandSet = new Guid("b2953379-26b4-428e-9e1a-de7bb649540a");

        /// <summary>
        /// VSIX Package that provides this command, not null.
        /// </summary>
        private readonly VSIXPackage package;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeployToCloudCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        /// <param name="commandService">Command service to add command to, not null.</param>
        private DeployToCloudCommand(VSIXPackage package, OleMenuCommandService commandService)
        {
            // The package doubles as the service provider used to reach the DTE, so it must be
            // non-null for every later query.
            this.package = package ?? throw new ArgumentNullException(nameof(package));
            commandService = commandService ?? throw new ArgumentNullException(nameof(commandService));

            var menuCommandID = new CommandID(CommandSet, CommandId);
            var menuItem = new OleMenuCommand(this.Execute, menuCommandID);
            // Visibility is recomputed each time the menu is about to show, so the command appears
            // only while a .dtproj item is selected.
            menuItem.BeforeQueryStatus += (sender, e) =>
            {
                if (sender is OleMenuCommand item)
                {
                    // Hidden and disabled always go together; there is no state where the item
                    // shows but greys out.
                    item.Visible = item.Enabled = ShouldVisible();
                }
            };
            
            commandService.AddCommand(menuItem);
        }

        private bool ShouldVisible()
        {
            // The match is by file-name suffix and is case-sensitive, so a name ending in
            // ".DTPROJ" does not count.
            return GetDTE().SelectedItems.Cast<SelectedItem>()
                .Any(a => a.Name.EndsWith(".dtproj"));
        }

        private DTE2 GetDTE()
        {
            // Returns null when the cast to DTE2 fails, which would make ShouldVisible throw
            // inside the status callback.
            return ServiceProvider.GetService(typeof(DTE)) as DTE2;
        }

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static DeployToCloudCommand Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(VSIXPackage package)
        {
            // The cast yields null if the service is not an OleMenuCommandService; the constructor
            // then throws ArgumentNullException.
            var commandService = ((IServiceProvider)package).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            Instance = new DeployToCloudCommand(package, commandService);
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
        /// This function is the callback used to execute the command when the menu item is clicked.
        /// See the constructor to see how the menu item is associated with this function using
        /// OleMenuCommandService service and MenuCommand class.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void Execute(object sender, EventArgs e)
        {
            try
            {
                // A stored refresh token is tried first so the sign-in form only appears when no
                // token exists or the server rejects it.
                var isAuthorized = API.Consumer.RefreshToken();
                if (!isAuthorized)
                {
                    isAuthorized = HandleSignIn();
                }

                // The upload form opens only after a valid access token has been set on the shared
                // client.
                if (isAuthorized)
                {
                    var uploadPackageForm = new UploadPackageForm();
                    uploadPackageForm.ShowDialog();
                }
            }
            catch (UploadPackageFormException ex)
            {
                ErrorMessageHelper.ShowErrorMessage(ex.Message);
            }
            catch (Exception)
            {
                ErrorMessageHelper.ShowErrorMessage("Unable to perform the operation. Please try again later.");
            }
        }

        /// <summary>
        /// Sign In to WelreRio Cloud
        /// </summary>
        /// <returns>True if Sign In was successful</returns>
        private static bool HandleSignIn()
        {
            var isAuthorized = false;

            var signInForm = new DeployToCloudSignInForm();
            // The handler may run several times while the dialog stays open; a failed attempt
            // leaves the form up for another try.
            signInForm.OnSubmit += (o, args) =>
            {
                try
                {
                    var response = API.Consumer.SignIn(signInForm.Email, signInForm.Password);
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        isAuthorized = true;

                        // Setting DialogResult closes the modal form, so ShowDialog returns only
                        // after success or a user cancel.
                        signInForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                    else
                    {
                        ErrorMessageHelper.ShowErrorMessage(
                            $"Sign in has failed. \n Response status: {response.StatusCode}:{response.ResponseStatus} ");
                    }
                }
                catch (Exception)
                {
                    ErrorMessageHelper.ShowErrorMessage("Unable to perform the operation. Please try again later.");
                }
            };

            signInForm.ShowDialog();

            // Stays false if the user closes the form without a successful submit.
            return isAuthorized;
        }
    }
}

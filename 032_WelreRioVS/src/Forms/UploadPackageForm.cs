namespace WelreRio.VS.Forms
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using API;
    using API.Constants;
    using Deploy_to_Cloud;
    using Helpers;
    using LitJson;
    using Models;
    using RestSharp;

    /// <summary>
    /// Deploys the file selected in Solution Explorer to the signed-in cloud account: name, folder and
    /// package password go with the file; warnings and an already deployed package are asked about.
    /// </summary>
    public class UploadPackageForm : Form
    {
        private readonly string packagePath;
        private Label headingLabel;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label folderLabel;
        private ComboBox folderComboBox;
        private Label passwordLabel;
        private TextBox passwordTextBox;
        private LinkLabel documentationLinkLabel;
        private Button deployButton;
        private Button cancelButton;
        private ErrorProvider errorProvider;

        public UploadPackageForm()
        {
            this.packagePath = SolutionExplorerHelper.GetSelectedItemFullPath();
            if (string.IsNullOrEmpty(this.packagePath))
            {
                throw new UploadPackageFormException(CloudConsts.ErrorExecutionCommand);
            }

            this.InitializeComponent();

            var userInfo = Consumer.ExecuteRestRequest<UserInfoResponseDto>(CloudConsts.AccountGetInfoEndpoint, Method.GET);
            var folders = Consumer.GetFolders();
            if (userInfo == null || folders.StatusCode != HttpStatusCode.OK)
            {
                throw new UploadPackageFormException(CloudConsts.ErrorRetrievingData);
            }

            this.headingLabel.Text = string.Format(CloudConsts.UploadFormHeadingText, userInfo.Organization);
            this.nameTextBox.Text = Path.GetFileNameWithoutExtension(this.packagePath);
            this.folderComboBox.Items.AddRange(DataMapper.MapFoldersResponseContentToPackageFolderDtoList(JsonMapper.ToObject(folders.Content))
                .Select(folder => (object)folder.Name).ToArray());
        }

        private void DeployButton_Click(object sender, EventArgs e)
        {
            WinformsValidationHelper.ClearError(this.nameTextBox, this.errorProvider);
            if (!WinformsValidationHelper.ValidateNonEmptyTextBox("Name", this.nameTextBox, this.errorProvider))
            {
                return;
            }

            var packageUploadDto = new PackageUploadDto
            {
                Name = this.nameTextBox.Text.Trim(),
                Folder = this.folderComboBox.Text.Trim(),
                Password = this.passwordTextBox.Text,
                Path = this.packagePath
            };

            try
            {
                if (this.Deploy(packageUploadDto))
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception)
            {
                ErrorMessageHelper.ShowErrorMessage(CloudConsts.ErrorExecutionCommand);
            }
        }

        /// <summary>
        /// Uploads once; warnings are shown and, on Continue, the upload is sent again ignoring them.
        /// A package deployed before is upgraded when the user agrees.
        /// </summary>
        private bool Deploy(PackageUploadDto packageUploadDto)
        {
            var response = Consumer.UploadPackage(packageUploadDto, false);
            var result = this.ReadResult(response, CloudConsts.PackageUploadFailedMessage);
            if (result == null)
            {
                return false;
            }

            if (result.Warnings.Length > 0)
            {
                using (var warningsForm = new UploadWarningsForm { Warnings = result.Warnings })
                {
                    if (warningsForm.ShowDialog(this) != DialogResult.OK)
                    {
                        return false;
                    }
                }

                result = this.ReadResult(Consumer.UploadPackage(packageUploadDto, true), CloudConsts.PackageUploadFailedMessage);
                if (result == null)
                {
                    return false;
                }
            }

            if (result.BasePackageId != null)
            {
                using (var upgradeForm = new UpgradeDetectedForm())
                {
                    if (upgradeForm.ShowDialog(this) != DialogResult.OK)
                    {
                        return false;
                    }
                }

                var upgrade = new PackageUpgradeDto { Path = packageUploadDto.Path, Password = packageUploadDto.Password };
                result = this.ReadResult(Consumer.UpgradePackage(result.BasePackageId, upgrade, true), CloudConsts.PackageUpgradeFailedMessage);
                if (result == null)
                {
                    return false;
                }

                MessageBox.Show(CloudConsts.PackageUpgradeSuccessMessage, CloudConsts.UpgradePackageCommandName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(CloudConsts.PackageUploadSuccessMessage, CloudConsts.UploadPackageCommandName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (result.PackageData.HasNonDecryptedSensitiveValues)
            {
                MessageBox.Show(CloudConsts.UserKeyEncryptedPackageWarningMessage, CloudConsts.UploadPackageCommandName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (!string.IsNullOrEmpty(result.PackageData.Id))
            {
                Process.Start(string.Format(CloudConsts.PackageDetailsEndpoint, result.PackageData.Id));
            }

            return true;
        }

        /// <summary>
        /// Maps a successful response; a failed one is shown with the server's errors and gives null.
        /// </summary>
        private PackageUploadResponseDto ReadResult(IRestResponse response, string failedMessage)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return DataMapper.MapUploadResponseContentToPackageUploadResponseDto(JsonMapper.ToObject(response.Content));
            }

            var detail = string.IsNullOrEmpty(response.Content)
                ? response.StatusCode + ":" + response.ResponseStatus
                : string.Join(Environment.NewLine, new[] { DataMapper.MapUploadResponseContentToErrorResponseDto(JsonMapper.ToObject(response.Content)) }
                    .SelectMany(error => new[] { error.Title, error.Detail }.Concat(error.Errors))
                    .Where(text => !string.IsNullOrEmpty(text)));
            ErrorMessageHelper.ShowErrorMessage(string.Format(failedMessage, detail));
            return null;
        }

        private void InitializeComponent()
        {
            this.headingLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(12, 12), Name = "headingLabel" };
            this.nameLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(12, 46), Name = "nameLabel", Text = "Name" };
            this.nameTextBox = new TextBox { Location = new System.Drawing.Point(100, 43), Name = "nameTextBox", Size = new System.Drawing.Size(300, 20), TabIndex = 0 };
            this.folderLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(12, 76), Name = "folderLabel", Text = "Folder" };
            this.folderComboBox = new ComboBox { Location = new System.Drawing.Point(100, 73), Name = "folderComboBox", Size = new System.Drawing.Size(300, 21), TabIndex = 1 };
            this.passwordLabel = new Label { AutoSize = true, Location = new System.Drawing.Point(12, 106), Name = "passwordLabel", Text = CloudConsts.Password };
            this.passwordTextBox = new TextBox { Location = new System.Drawing.Point(100, 103), Name = "passwordTextBox", PasswordChar = '*', Size = new System.Drawing.Size(300, 20), TabIndex = 2 };
            this.documentationLinkLabel = new LinkLabel { AutoSize = true, Location = new System.Drawing.Point(12, 140), Name = "documentationLinkLabel", Text = "Documentation" };
            this.documentationLinkLabel.LinkClicked += (sender, e) => Process.Start(CloudConsts.CloudDocumentationUrl);
            this.deployButton = new Button { Location = new System.Drawing.Point(244, 135), Name = "deployButton", Size = new System.Drawing.Size(75, 23), TabIndex = 3, Text = "Deploy" };
            this.deployButton.Click += new EventHandler(this.DeployButton_Click);
            this.cancelButton = new Button { DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(325, 135), Name = "cancelButton", Size = new System.Drawing.Size(75, 23), TabIndex = 4, Text = "Cancel" };
            this.errorProvider = new ErrorProvider { ContainerControl = this };
            this.AcceptButton = this.deployButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(420, 170);
            this.Controls.AddRange(new Control[] { this.headingLabel, this.nameLabel, this.nameTextBox, this.folderLabel, this.folderComboBox, this.passwordLabel, this.passwordTextBox, this.documentationLinkLabel, this.deployButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadPackageForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = CloudConsts.UploadPackageCommandName;
        }
    }
}

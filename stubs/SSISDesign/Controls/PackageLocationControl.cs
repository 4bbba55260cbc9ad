// Stand-in for the SSIS designer: the control that picks where a package is kept (file, SQL Server, package store).
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>Destination (0 file, 1 SQL Server, 2 package store), server and login, and the package's path.</summary>
    public class PackageLocationControl : UserControl
    {
        private Label labelPackageLocationBanner;
        private Label labelPackageNameBanner;
        private Label labelLocationBanner;
        private Label labelPackageProtLevelBanner;
        private TextBox packageNameTextBox;
        private TextBox packageLocationTextBox;
        private Button findFileButton;
        private Button getPackageButton;
        private ComboBox destinationComboBox;
        private ComboBox protectionLevelComboBox;
        private GroupBox sqlServerGroupBox;
        private Label labelServerNameBanner;
        private Label labelUserNameBanner;
        private Label labelAuthenticationBanner;
        private ComboBox serverNameComboBox;
        private ComboBox authenticationComboBox;
        private TextBox userNameTextBox;
        private TextBox passwordTextBox;

        /// <summary>Raised when the destination, the server or the package path changes.</summary>
        public event EventHandler PackageLocationChanged;

        public PackageLocationControl()
        {
            labelPackageLocationBanner = NewLabel("labelPackageLocationBanner", "Package location:", 6);
            labelPackageNameBanner = NewLabel("labelPackageNameBanner", "Package name:", 211);
            labelLocationBanner = NewLabel("labelLocationBanner", "Package path:", 182);
            labelPackageProtLevelBanner = NewLabel("labelPackageProtLevelBanner", "Protection level:", 35);
            destinationComboBox = new ComboBox { Name = "destinationComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(210, 6), Width = 227 };
            destinationComboBox.Items.AddRange(new object[] { "File system", "SQL Server", "SSIS Package Store" });
            destinationComboBox.SelectedIndex = 0;
            protectionLevelComboBox = new ComboBox { Name = "protectionLevelComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(210, 35), Width = 227 };
            foreach (DTSProtectionLevel level in Enum.GetValues(typeof(DTSProtectionLevel)))
                protectionLevelComboBox.Items.Add(level);
            packageLocationTextBox = new TextBox { Name = "packageLocationTextBox", Location = new Point(180, 184), Width = 205 };
            packageNameTextBox = new TextBox { Name = "packageNameTextBox", Location = new Point(180, 213), Width = 205 };
            getPackageButton = new Button { Name = "getPackageButton", Text = "...", Location = new Point(391, 183), Width = 46 };
            findFileButton = new Button { Name = "findFileButton", Text = "...", Location = new Point(391, 212), Width = 46 };

            sqlServerGroupBox = new GroupBox { Name = "sqlServerGroupBox", Text = "Server", Location = new Point(3, 61), Size = new Size(434, 108) };
            labelServerNameBanner = new Label { Name = "labelServerNameBanner", Text = "Server:", Location = new Point(3, 20) };
            labelUserNameBanner = new Label { Name = "labelUserNameBanner", Text = "User name:", Location = new Point(17, 50) };
            labelAuthenticationBanner = new Label { Name = "labelAuthenticationBanner", Text = "Password:", Location = new Point(17, 79) };
            serverNameComboBox = new ComboBox { Name = "serverNameComboBox", Location = new Point(207, 0), Width = 221 };
            authenticationComboBox = new ComboBox { Name = "authenticationComboBox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(207, 21), Width = 221 };
            authenticationComboBox.Items.AddRange(new object[] { "Windows Authentication", "SQL Server Authentication" });
            authenticationComboBox.SelectedIndex = 0;
            userNameTextBox = new TextBox { Name = "userNameTextBox", Location = new Point(207, 51), Width = 221 };
            passwordTextBox = new TextBox { Name = "passwordTextBox", Location = new Point(207, 80), Width = 221, UseSystemPasswordChar = true };
            sqlServerGroupBox.Controls.AddRange(new Control[] { labelServerNameBanner, labelUserNameBanner, labelAuthenticationBanner, serverNameComboBox, authenticationComboBox, userNameTextBox, passwordTextBox });

            Controls.AddRange(new Control[] { labelPackageLocationBanner, labelPackageNameBanner, labelLocationBanner, labelPackageProtLevelBanner,
                destinationComboBox, protectionLevelComboBox, sqlServerGroupBox, packageLocationTextBox, packageNameTextBox, getPackageButton, findFileButton });
            Size = new Size(440, 246);

            destinationComboBox.SelectedIndexChanged += (s, e) => { sqlServerGroupBox.Enabled = destinationComboBox.SelectedIndex != 0; OnPackageLocationChanged(); };
            serverNameComboBox.TextChanged += (s, e) => OnPackageLocationChanged();
            packageLocationTextBox.TextChanged += (s, e) => OnPackageLocationChanged();
            authenticationComboBox.SelectedIndexChanged += (s, e) => userNameTextBox.Enabled = passwordTextBox.Enabled = authenticationComboBox.SelectedIndex != 0;
            getPackageButton.Click += (s, e) => BrowseFile();
            findFileButton.Click += (s, e) => BrowseFile();
            sqlServerGroupBox.Enabled = false;
        }

        static Label NewLabel(string name, string text, int top) => new Label { Name = name, Text = text, Location = new Point(3, top), AutoSize = true };

        void BrowseFile()
        {
            using (var dialog = new OpenFileDialog { Filter = "Packages (*.dtsx)|*.dtsx|All files (*.*)|*.*", FileName = packageLocationTextBox.Text })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    packageLocationTextBox.Text = dialog.FileName;
        }

        protected virtual void OnPackageLocationChanged() => PackageLocationChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>The package's file path, or its path on the server / in the package store.</summary>
        public string PackagePath
        {
            get { return packageLocationTextBox.Text; }
            set { packageLocationTextBox.Text = value ?? string.Empty; }
        }

        /// <summary>True when an existing package is picked rather than a new one named.</summary>
        public bool OpenExistingPackage { get; set; }

        public DTSProtectionLevel ProtectionLevel
        {
            get { return protectionLevelComboBox.SelectedItem is DTSProtectionLevel level ? level : DTSProtectionLevel.EncryptSensitiveWithUserKey; }
            set { protectionLevelComboBox.SelectedItem = value; }
        }

        public string SuggestedPackageName
        {
            get { return packageNameTextBox.Text; }
            set { packageNameTextBox.Text = value ?? string.Empty; }
        }
    }
}

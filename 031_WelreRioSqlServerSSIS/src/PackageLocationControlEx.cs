/*
 * Extends the package location control by reading six of the base class's non-public child
 * controls through reflection. It exposes them as plain properties that the connection form uses:
 * destination kind, server name, authentication, user, password and an ISServer mode. When the
 * inherited scale mode is Font, construction also gives the base controls, found by name, fixed
 * positions and sizes and switches the control to Inherit scaling.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class PackageLocationControlEx : PackageLocationControl
    {
        private ComboBox destinationComboBox;
        private ComboBox serverNameComboBox;
        private ComboBox authenticationComboBox;
        private TextBox userNameTextBox;
        private TextBox passwordTextBox;
        private Button getPackageButton;
        public PackageLocationControlEx()
        {
            // Layout adjustment runs before the reflected fields are read, and both work on the
            // same base controls.
            InitializeComponent();

            // Each field is bound by its name in the base type; if no such field exists,
            // InvokeMember throws and construction fails.
            destinationComboBox = (ComboBox)this.GetType().BaseType.InvokeMember("destinationComboBox"
                , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
            serverNameComboBox = (ComboBox)this.GetType().BaseType.InvokeMember("serverNameComboBox"
                , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
            authenticationComboBox = (ComboBox)this.GetType().BaseType.InvokeMember("authenticationComboBox"
                , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
            userNameTextBox = (TextBox)this.GetType().BaseType.InvokeMember("userNameTextBox"
                , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
            passwordTextBox = (TextBox)this.GetType().BaseType.InvokeMember("passwordTextBox"
                , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
            getPackageButton = (Button)this.GetType().BaseType.InvokeMember("getPackageButton"
                , System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, this, new object[] { });
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DestinationSql
        {
            // Destination index 0 is file, 1 is SQL Server and 2 is the package store. The setters
            // select their own index when true is assigned; false leaves the selection as it is.
            get { return destinationComboBox.SelectedIndex == 1; }
            set { if (value) destinationComboBox.SelectedIndex = 1; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DestinationFile
        {
            get { return destinationComboBox.SelectedIndex == 0; }
            set { if (value) destinationComboBox.SelectedIndex = 0; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DestinationDts
        {
            get { return destinationComboBox.SelectedIndex == 2; }
            set { if (value) destinationComboBox.SelectedIndex = 2; }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ServerName
        {
            get { return serverNameComboBox.Text; }
            set { serverNameComboBox.Text = value; }
        }
                                  
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool WindowsAuthentication
        {
            get { return authenticationComboBox.SelectedIndex == 0; }
            // Index 0 is Windows authentication; assigning false selects index 1 rather than
            // leaving the selection unchanged.
            set { authenticationComboBox.SelectedIndex = value ? 0 : 1; }
        }
                                  
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string UserName
        {
            get { return userNameTextBox.Text; }
            set { userNameTextBox.Text = value; }
        }
                                  
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ServerPassword
        {
            get { return passwordTextBox.Text; }
            set { passwordTextBox.Text = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ISServerMode
        {
            // This mode keeps no state of its own: it is read back from whether the destination
            // selector is disabled.
            get { return !destinationComboBox.Enabled; }
            set 
            {
                // True forces the SQL Server destination, locks the selector and hides the
                // get-package button; false only unlocks the selector and shows the button, so the
                // SQL choice stays selected.
                if (value)
                {
                    DestinationSql = true;
                    destinationComboBox.Enabled = false;
                    getPackageButton.Visible = false;
                }
                else
                {
                    destinationComboBox.Enabled = true;
                    getPackageButton.Visible = true;
                }
            }
        }

        /// <summary>
        /// Runs only under Font scaling. It finds the base controls by name, with the server, user,
        /// password and authentication controls inside their group box. It then sets fixed
        /// positions and sizes, drops MinimumSize to zero, sets the size to 440 by 246, and
        /// switches to Inherit scaling with 1-by-1 dimensions.
        /// </summary>
        private void InitializeComponent()
        {
            if (this.AutoScaleMode == System.Windows.Forms.AutoScaleMode.Font)
            {
                System.Windows.Forms.Label labelPackageLocationBanner = this.Controls["labelPackageLocationBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.Label labelPackageNameBanner = this.Controls["labelPackageNameBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.Label labelLocationBanner = this.Controls["labelLocationBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.Label labelPackageProtLevelBanner = this.Controls["labelPackageProtLevelBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.TextBox packageNameTextBox = this.Controls["packageNameTextBox"] as System.Windows.Forms.TextBox;
                System.Windows.Forms.TextBox packageLocationTextBox = this.Controls["packageLocationTextBox"] as System.Windows.Forms.TextBox;
                System.Windows.Forms.Button findFileButton = this.Controls["findFileButton"] as System.Windows.Forms.Button;
                System.Windows.Forms.Button getPackageButton = this.Controls["getPackageButton"] as System.Windows.Forms.Button;
                System.Windows.Forms.ComboBox destinationComboBox = this.Controls["destinationComboBox"] as System.Windows.Forms.ComboBox;
                System.Windows.Forms.ComboBox protectionLevelComboBox = this.Controls["protectionLevelComboBox"] as System.Windows.Forms.ComboBox;
                System.Windows.Forms.GroupBox sqlServerGroupBox = this.Controls["sqlServerGroupBox"] as System.Windows.Forms.GroupBox;
                System.Windows.Forms.Label labelServerNameBanner = sqlServerGroupBox.Controls["labelServerNameBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.Label labelUserNameBanner = sqlServerGroupBox.Controls["labelUserNameBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.Label labelAuthenticationBanner = sqlServerGroupBox.Controls["labelAuthenticationBanner"] as System.Windows.Forms.Label;
                System.Windows.Forms.TextBox passwordTextBox = sqlServerGroupBox.Controls["passwordTextBox"] as System.Windows.Forms.TextBox;
                System.Windows.Forms.TextBox userNameTextBox = sqlServerGroupBox.Controls["userNameTextBox"] as System.Windows.Forms.TextBox;
                System.Windows.Forms.ComboBox authenticationComboBox = sqlServerGroupBox.Controls["authenticationComboBox"] as System.Windows.Forms.ComboBox;

                sqlServerGroupBox.SuspendLayout();
                this.SuspendLayout();
                // 
                // labelPackageLocationBanner
                // 
                labelPackageLocationBanner.Location = new System.Drawing.Point(3, 6);
                labelPackageLocationBanner.Size = new System.Drawing.Size(171, 21);
                // 
                // labelPackageNameBanner
                // 
                labelPackageNameBanner.Location = new System.Drawing.Point(3, 35);
                labelPackageNameBanner.Size = new System.Drawing.Size(171, 21);
                // 
                // labelLocationBanner
                // 
                labelLocationBanner.Location = new System.Drawing.Point(3, 182);
                labelLocationBanner.Size = new System.Drawing.Size(171, 23);
                // 
                // labelPackageProtLevelBanner
                // 
                labelPackageProtLevelBanner.Location = new System.Drawing.Point(3, 211);
                labelPackageProtLevelBanner.Size = new System.Drawing.Size(171, 22);
                // 
                // packageNameTextBox
                // 
                packageNameTextBox.Location = new System.Drawing.Point(180, 213);
                packageNameTextBox.Size = new System.Drawing.Size(205, 20);
                // 
                // packageLocationTextBox
                // 
                packageLocationTextBox.Location = new System.Drawing.Point(180, 184);
                packageLocationTextBox.Size = new System.Drawing.Size(205, 20);
                // 
                // findFileButton
                // 
                findFileButton.Location = new System.Drawing.Point(391, 212);
                findFileButton.Size = new System.Drawing.Size(46, 23);
                // 
                // getPackageButton
                // 
                getPackageButton.Location = new System.Drawing.Point(391, 183);
                getPackageButton.Size = new System.Drawing.Size(46, 23);
                // 
                // destinationComboBox
                // 
                destinationComboBox.Location = new System.Drawing.Point(210, 6);
                destinationComboBox.Size = new System.Drawing.Size(227, 21);
                // 
                // protectionLevelComboBox
                // 
                protectionLevelComboBox.Location = new System.Drawing.Point(210, 35);
                protectionLevelComboBox.Size = new System.Drawing.Size(227, 21);
                // 
                // sqlServerGroupBox
                // 
                sqlServerGroupBox.Location = new System.Drawing.Point(3, 61);
                sqlServerGroupBox.Size = new System.Drawing.Size(434, 108);
                // 
                // labelServerNameBanner
                // 
                labelServerNameBanner.Location = new System.Drawing.Point(3, 20);
                labelServerNameBanner.Size = new System.Drawing.Size(198, 21);
                // 
                // labelUserNameBanner
                // 
                labelUserNameBanner.Location = new System.Drawing.Point(17, 50);
                labelUserNameBanner.Size = new System.Drawing.Size(184, 21);
                // 
                // labelAuthenticationBanner
                // 
                labelAuthenticationBanner.Location = new System.Drawing.Point(17, 79);
                labelAuthenticationBanner.Size = new System.Drawing.Size(184, 21);
                // 
                // passwordTextBox
                // 
                passwordTextBox.Location = new System.Drawing.Point(207, 80);
                passwordTextBox.Size = new System.Drawing.Size(221, 20);
                // 
                // userNameTextBox
                // 
                userNameTextBox.Location = new System.Drawing.Point(207, 51);
                userNameTextBox.Size = new System.Drawing.Size(221, 20);
                // 
                // authenticationComboBox
                // 
                authenticationComboBox.Location = new System.Drawing.Point(207, 21);
                authenticationComboBox.Size = new System.Drawing.Size(221, 20);
                // 
                // PackageLocationControlEx 
                // 
                this.MinimumSize = new System.Drawing.Size(0, 0);
                this.Size = new System.Drawing.Size(440, 246);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
                this.AutoScaleDimensions = new System.Drawing.SizeF(1f, 1f);
                sqlServerGroupBox.ResumeLayout(false);
                sqlServerGroupBox.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }
        }
    }
}

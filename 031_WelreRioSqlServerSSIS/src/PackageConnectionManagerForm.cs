/*
 * Edits a PackageConnectionManager through a modal dialog. On Load, the manager's location,
 * server, credentials, package password and variables are copied into the controls. The three
 * radio buttons switch the location control, password box and variable grid on or off. OK
 * validates with ReadFormData before SaveFormData writes the controls back to Manager. Manager
 * must be assigned before the form loads, because every step reads it directly. When the location
 * changes, the form saves temporarily to get a connection string, reloads the variable name list
 * from that package, and then restores the manager's earlier variables and connection string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    using IServiceProvider = System.IServiceProvider;

    using System;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Design;

    [HelpContext("http://www.help.example/ssis/package-connection")]
    internal sealed class PackageConnectionManagerForm : BaseForm
    {
        private IServiceProvider m_serviceProvider;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private PackageLocationControlEx packageLocationControlEx;

        /// <summary>
        /// Set by the caller before the dialog is shown; if it is null, the first read in
        /// ShowManagerData throws and the Load handler shows the error instead of filling the form.
        /// </summary>
        public PackageConnectionManager Manager;
        private System.Windows.Forms.DataGridView dataGridViewPackageParameter;
        private System.Windows.Forms.Label labelPackageParameterBanner;
        private System.Windows.Forms.Label labelPackageVariableBanner;
        private System.Windows.Forms.TextBox textBoxPackagePassword;
        private System.Windows.Forms.DataGridViewComboBoxColumn VariableName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParameterValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn PackageParameterParameterValue;
        private System.Windows.Forms.Label labelOpenFromBanner;
        private System.Windows.Forms.RadioButton radioButtonOpenFromNone;
        private System.Windows.Forms.RadioButton radioButtonOpenFromISServer;
        private System.Windows.Forms.RadioButton radioButtonOpenFromExternal;

        /// <summary>
        /// Connection string for which the variable name list was last loaded; it lets the
        /// location-change handler skip loading the package again when the new location gives the
        /// same string.
        /// </summary>
        private string m_lastConnectionString = string.Empty;

        public PackageConnectionManagerForm(IServiceProvider serviceProvider)
            : base(Res.Connections.PkgIcon, Res.Connections.PackageBanner,
            BaseForm.OnLoadHandling.AutoScale)
        {
            InitializeComponent();
            this.m_serviceProvider = serviceProvider;
        }

        /// <summary>
        /// The grid's column order fixes the cell indexes used elsewhere: column 0 is the
        /// VariableName combo and column 1 the value. Load is wired to the private OnLoad overload.
        /// </summary>
        private void InitializeComponent()
        {
            this.packageLocationControlEx = new PackageLocationControlEx();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dataGridViewPackageParameter = new System.Windows.Forms.DataGridView();
            this.VariableName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParameterValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelPackageParameterBanner = new System.Windows.Forms.Label();
            this.labelPackageVariableBanner = new System.Windows.Forms.Label();
            this.textBoxPackagePassword = new System.Windows.Forms.TextBox();
            this.PackageParameterParameterValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelOpenFromBanner = new System.Windows.Forms.Label();
            this.radioButtonOpenFromNone = new System.Windows.Forms.RadioButton();
            this.radioButtonOpenFromISServer = new System.Windows.Forms.RadioButton();
            this.radioButtonOpenFromExternal = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize) (this.dataGridViewPackageParameter)).BeginInit();
            this.SuspendLayout();
            // 
            // packageLocationControlEx
            // 
            this.packageLocationControlEx.Location = new System.Drawing.Point(8, 35);
            this.packageLocationControlEx.MinimumSize = new System.Drawing.Size(440, 210);
            this.packageLocationControlEx.Name = "packageLocationControlEx";
            this.packageLocationControlEx.OpenExistingPackage = true;
            this.packageLocationControlEx.PackagePath = string.Empty;
            this.packageLocationControlEx.ProtectionLevel = Microsoft.SqlServer.Dts.Runtime.DTSProtectionLevel.EncryptSensitiveWithUserKey;
            this.packageLocationControlEx.Size = new System.Drawing.Size(440, 210);
            this.packageLocationControlEx.SuggestedPackageName = null;
            this.packageLocationControlEx.TabIndex = 3;
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(8, 386);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(292, 386);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(373, 386);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(
                (sender, args) => 
                    { 
                        base.Close();
                    }
            );
            // 
            // dataGridViewPackageParameter
            // 
            this.dataGridViewPackageParameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPackageParameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.VariableName,
            this.ParameterValue});
            this.dataGridViewPackageParameter.Location = new System.Drawing.Point(8, 293);
            this.dataGridViewPackageParameter.Name = "dataGridViewPackageParameter";
            this.dataGridViewPackageParameter.Size = new System.Drawing.Size(440, 87);
            this.dataGridViewPackageParameter.TabIndex = 5;
            // 
            // VariableName
            // 
            this.VariableName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.VariableName.FillWeight = 50F;
            this.VariableName.HeaderText = "Variable Name";
            this.VariableName.Name = "VariableName";
            // 
            // ParameterValue
            // 
            this.ParameterValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ParameterValue.FillWeight = 50F;
            this.ParameterValue.HeaderText = "Value";
            this.ParameterValue.MaxInputLength = 50;
            this.ParameterValue.Name = "ParameterValue";
            // 
            // labelPackageParameterBanner
            // 
            this.labelPackageParameterBanner.AutoSize = true;
            this.labelPackageParameterBanner.Location = new System.Drawing.Point(5, 275);
            this.labelPackageParameterBanner.Name = "labelPackageParameterBanner";
            this.labelPackageParameterBanner.Size = new System.Drawing.Size(54, 13);
            this.labelPackageParameterBanner.TabIndex = 4;
            this.labelPackageParameterBanner.Text = "Variables";
            // 
            // labelPackageVariableBanner
            // 
            this.labelPackageVariableBanner.AutoSize = true;
            this.labelPackageVariableBanner.Location = new System.Drawing.Point(10, 253);
            this.labelPackageVariableBanner.Name = "labelPackageVariableBanner";
            this.labelPackageVariableBanner.Size = new System.Drawing.Size(112, 13);
            this.labelPackageVariableBanner.TabIndex = 1;
            this.labelPackageVariableBanner.Text = "Password for package encryption";
            // 
            // textBoxPackagePassword
            // 
            this.textBoxPackagePassword.Location = new System.Drawing.Point(187, 250);
            this.textBoxPackagePassword.MaxLength = 50;
            this.textBoxPackagePassword.Name = "textBoxPackagePassword";
            this.textBoxPackagePassword.Size = new System.Drawing.Size(133, 21);
            this.textBoxPackagePassword.TabIndex = 4;
            this.textBoxPackagePassword.UseSystemPasswordChar = true;
            // 
            // PackageParameterParameterValue
            // 
            this.PackageParameterParameterValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.PackageParameterParameterValue.FillWeight = 50F;
            this.PackageParameterParameterValue.HeaderText = "Value";
            this.PackageParameterParameterValue.MaxInputLength = 50;
            this.PackageParameterParameterValue.Name = "PackageParameterParameterValue";
            // 
            // labelOpenFromBanner
            // 
            this.labelOpenFromBanner.AutoSize = true;
            this.labelOpenFromBanner.Location = new System.Drawing.Point(4, 11);
            this.labelOpenFromBanner.Name = "labelOpenFromBanner";
            this.labelOpenFromBanner.Size = new System.Drawing.Size(64, 13);
            this.labelOpenFromBanner.TabIndex = 9;
            this.labelOpenFromBanner.Text = "Package is";
            // 
            // radioButtonOpenFromNone
            // 
            this.radioButtonOpenFromNone.AutoSize = true;
            this.radioButtonOpenFromNone.Checked = true;
            this.radioButtonOpenFromNone.Location = new System.Drawing.Point(76, 9);
            this.radioButtonOpenFromNone.Name = "radioButtonOpenFromNone";
            this.radioButtonOpenFromNone.Size = new System.Drawing.Size(105, 17);
            this.radioButtonOpenFromNone.TabIndex = 0;
            this.radioButtonOpenFromNone.TabStop = true;
            this.radioButtonOpenFromNone.Text = "stored in variable";
            this.radioButtonOpenFromNone.UseVisualStyleBackColor = true;
            this.radioButtonOpenFromNone.CheckedChanged += new System.EventHandler(this.radioButtonOpenFrom_CheckedChanged);
            // 
            // radioButtonOpenFromISServer
            // 
            this.radioButtonOpenFromISServer.AutoSize = true;
            this.radioButtonOpenFromISServer.Location = new System.Drawing.Point(195, 9);
            this.radioButtonOpenFromISServer.Name = "radioButtonOpenFromISServer";
            this.radioButtonOpenFromISServer.Size = new System.Drawing.Size(148, 17);
            this.radioButtonOpenFromISServer.TabIndex = 1;
            this.radioButtonOpenFromISServer.TabStop = true;
            this.radioButtonOpenFromISServer.Text = "deployed to SSIS server";
            this.radioButtonOpenFromISServer.UseVisualStyleBackColor = true;
            this.radioButtonOpenFromISServer.CheckedChanged += new System.EventHandler(this.radioButtonOpenFrom_CheckedChanged);
            // 
            // radioButtonOpenFromExternal
            // 
            this.radioButtonOpenFromExternal.AutoSize = true;
            this.radioButtonOpenFromExternal.Location = new System.Drawing.Point(345, 9);
            this.radioButtonOpenFromExternal.Name = "radioButtonOpenFromExternal";
            this.radioButtonOpenFromExternal.Size = new System.Drawing.Size(107, 17);
            this.radioButtonOpenFromExternal.TabIndex = 2;
            this.radioButtonOpenFromExternal.TabStop = true;
            this.radioButtonOpenFromExternal.Text = "located outside";
            this.radioButtonOpenFromExternal.UseVisualStyleBackColor = true;
            this.radioButtonOpenFromExternal.CheckedChanged += new System.EventHandler(this.radioButtonOpenFrom_CheckedChanged);
            // 
            // PackageConnectionManagerForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(457, 417);
            this.Controls.Add(this.radioButtonOpenFromExternal);
            this.Controls.Add(this.radioButtonOpenFromISServer);
            this.Controls.Add(this.radioButtonOpenFromNone);
            this.Controls.Add(this.labelOpenFromBanner);
            this.Controls.Add(this.packageLocationControlEx);
            this.Controls.Add(this.textBoxPackagePassword);
            this.Controls.Add(this.labelPackageVariableBanner);
            this.Controls.Add(this.labelPackageParameterBanner);
            this.Controls.Add(this.dataGridViewPackageParameter);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnHelp);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PackageConnectionManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Package Connection";
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize) (this.dataGridViewPackageParameter)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// base.OnLoad raises the Load event, so the private OnLoad handler fills the controls
        /// before the scaling settings below are applied.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Legacy AutoScale with Inherit mode is set only when AutoScale is off, so a form that
            // already scales keeps its own settings.
            if (!this.AutoScale)
            {
                this.AutoScale = true;
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
                this.AutoScaleDimensions = new System.Drawing.SizeF(1f, 1f);
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            }
        }

        /// <summary>
        /// Errors from ShowManagerData, such as an unsupported location or a package that fails to
        /// load, are shown rather than thrown. The location-change handler is attached in finally,
        /// so it is wired even after an error, and values set while filling the controls cannot
        /// reach it.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                ShowManagerData();
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                this.packageLocationControlEx.PackageLocationChanged += new EventHandler(this.packageLocationControlEx_PackageLocationChanged);
            }

        }

        /// <summary>
        /// When validation returns a message, DialogResult is reset to None after the button's own
        /// OK value was applied, which keeps the modal dialog open so the user can correct the
        /// input.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            string error = ReadFormData();
            if (string.IsNullOrEmpty(error))
            {
                SaveFormData();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                UtilsUI.ShowException(error);
                this.DialogResult = DialogResult.None;
            }
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        /// <summary>
        /// Shared by all three radio buttons. Choosing "stored in variable" disables the password
        /// box, location control and grid. Otherwise the ISServer choice sets ISServerMode, which
        /// forces the SQL destination and locks the selector, while the external choice unlocks it.
        /// </summary>
        private void radioButtonOpenFrom_CheckedChanged(object sender, EventArgs e)
        {
            bool none = radioButtonOpenFromNone.Checked;
            textBoxPackagePassword.Enabled = !none;
            this.packageLocationControlEx.Enabled = !none;
            this.dataGridViewPackageParameter.Enabled = !none;
            if (!none)
                this.packageLocationControlEx.ISServerMode = radioButtonOpenFromISServer.Checked;
        }

        /// <summary>
        /// Snapshots the manager, calls SaveFormData so the manager describes the new location, and
        /// reads the resulting ConnectionString. If that string differs from the last one loaded,
        /// the variable name column is reloaded from the package it points to. The finally block
        /// restores the snapshot, so the manager takes on the new values only when OK saves them.
        /// </summary>
        private void packageLocationControlEx_PackageLocationChanged(object sender, EventArgs e)
        {
            string connectionstring1, connectionstring2;

            connectionstring1 = Manager.m_connection.ConnectionString;
            connectionstring1 = Manager.m_connection.m_connectionString;
            // A copy is needed because SaveFormData clears Manager.Variables before refilling it
            // from the grid.
            Dictionary<string, string> variables = new Dictionary<string, string>(Manager.Variables);
            SaveFormData();

            string connectionString = Manager.m_connection.ConnectionString;
            connectionstring2 = Manager.m_connection.ConnectionString;

            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Same string as the last successful load, so loading is skipped; finally still
                // restores the manager.
                if (connectionString == this.m_lastConnectionString)
                    return;

                this.VariableName.DataSource = GetAllDts2KPackageVariables();

                // Recorded only after the load succeeds, so a failed load is tried again at the
                // next location change.
                this.m_lastConnectionString = connectionString;
            }
            catch { }
            finally
            {
                // Puts back the variables and the connection string captured before SaveFormData;
                // the string also brings back the location, server, passwords and path.
                Manager.Variables.Clear();
                foreach (KeyValuePair<string, string> kvp in variables)
                    Manager.Variables[kvp.Key] = kvp.Value;
                Manager.m_connection.ConnectionString = connectionstring1;
                this.Cursor = Cursors.Default;
            }
        }

        #region Private Methods

        /// <summary>
        /// Returns error message if any.
        /// </summary>
        private string ReadFormData()
        {
            // Choosing "stored in variable" needs no location, so nothing is checked.
            if (this.radioButtonOpenFromNone.Checked)
            {
                return null;
            }

            // A SQL Server destination needs a server name and, without Windows authentication, a
            // user and a password. A package store destination needs only a server name, and a
            // file destination needs no server at all.
            if (this.packageLocationControlEx.DestinationSql)
            {
                if (string.IsNullOrEmpty(this.packageLocationControlEx.ServerName))
                {
                    return Res.Connections.InvalidServerName;
                }

                if (!this.packageLocationControlEx.WindowsAuthentication)
                {
                    if (string.IsNullOrEmpty(this.packageLocationControlEx.UserName))
                    {
                        return Res.Connections.InvalidServerUser;
                    }

                    if (string.IsNullOrEmpty(this.packageLocationControlEx.ServerPassword))
                    {
                        return Res.Connections.InvalidServerPwd;
                    }
                }
            }
            else if (this.packageLocationControlEx.DestinationDts)
            {
                if (string.IsNullOrEmpty(this.packageLocationControlEx.ServerName))
                {
                    return Res.Connections.InvalidServerName;
                }
            }

            if (string.IsNullOrEmpty(this.packageLocationControlEx.PackagePath))
            {
                return Res.Connections.InvalidPackagePath;
            }

            // The SSIS server path must split on backslashes into exactly four non-empty parts;
            // empty parts from doubled or edge backslashes are dropped. For example, \A\B\C\D
            // passes with 4 parts, while A\B\C fails with 3.
            if (this.radioButtonOpenFromISServer.Checked)
            {
                if (this.packageLocationControlEx.PackagePath.Split(new char[] { '\\' }
                        , StringSplitOptions.RemoveEmptyEntries).Length != 4)
                {
                    return Res.Connections.InvalidPackagePathISServer; 
                }
            }

            return null;
        }

        /// <summary>
        /// Checking the external button first fires the shared handler, which enables the controls
        /// and sets ISServerMode to false; for an ISServer location, the second check then sets it
        /// to true.
        /// </summary>
        private void ShowManagerData()
        {
            PackageConnectionManager.LocationTypes location = Manager.Location;

            // The handler is called directly because setting Checked on the button that is already
            // checked by default raises no CheckedChanged.
            if (location == PackageConnectionManager.LocationTypes.Current)
            {
                radioButtonOpenFromNone.Checked = true;
                radioButtonOpenFrom_CheckedChanged(this, EventArgs.Empty);
                return;
            }

            radioButtonOpenFromExternal.Checked = true;
            if (location == PackageConnectionManager.LocationTypes.ISServer)
            {
                radioButtonOpenFromISServer.Checked = true;
            }

            switch (location)
            {
                case PackageConnectionManager.LocationTypes.Sql:
                case PackageConnectionManager.LocationTypes.ISServer:
                    this.packageLocationControlEx.DestinationSql = true;
                    this.packageLocationControlEx.ServerName = Manager.ServerName;
                    // An empty or null stored user selects Windows authentication; otherwise the
                    // SQL login fields get the stored user and password.
                    this.packageLocationControlEx.WindowsAuthentication = string.IsNullOrEmpty(Manager.ServerUser);
                    this.packageLocationControlEx.UserName = Manager.ServerUser;
                    this.packageLocationControlEx.ServerPassword = Manager.m_connection.ServerPassword;
                    this.packageLocationControlEx.PackagePath = Manager.PathToPackage;
                    break;
                case PackageConnectionManager.LocationTypes.File:
                    this.packageLocationControlEx.DestinationFile = true;
                    this.packageLocationControlEx.PackagePath = Manager.PathToPackage;
                    break;
                case PackageConnectionManager.LocationTypes.Dts:
                    this.packageLocationControlEx.DestinationDts = true;
                    this.packageLocationControlEx.ServerName = Manager.ServerName;
                    this.packageLocationControlEx.PackagePath = Manager.PathToPackage;
                    break;
                // Any other location value throws, and the Load handler shows the error.
                default:
                    throw new ApplicationException();
            }

            this.textBoxPackagePassword.Text = Manager.m_connection.DecryptPassword;

            // Loads the package to list its variable names; if this throws, the rows below are not
            // filled.
            this.VariableName.DataSource = GetAllDts2KPackageVariables();
            this.dataGridViewPackageParameter.Rows.Clear();
            if (Manager.Variables.Count > 0)
            {
                // All rows are added at once and then filled in the dictionary's enumeration
                // order; for example, two variables fill rows 0 and 1.
                this.dataGridViewPackageParameter.Rows.Add(Manager.Variables.Count);
                int i = 0;
                foreach (KeyValuePair<string, string> kvp in Manager.Variables)
                {
                    DataGridViewRow row = this.dataGridViewPackageParameter.Rows[i];
                    row.Cells[0].Value = kvp.Key;
                    row.Cells[1].Value = kvp.Value;
                    ++i;
                }
            }
        }

        /// <summary>
        /// The password and variables are cleared first, so choosing "stored in variable" leaves
        /// both empty while the stored server, user and path stay as they were.
        /// </summary>
        private void SaveFormData()
        {
            Manager.DecryptPassword = string.Empty;
            Manager.Variables.Clear();
            
            if (radioButtonOpenFromNone.Checked)
            {
                Manager.Location = PackageConnectionManager.LocationTypes.Current;
                return;
            }

            if (this.packageLocationControlEx.DestinationSql)
            {
                // The SQL destination maps to ISServer or Sql depending on ISServerMode, that is,
                // on whether the destination selector is locked.
                Manager.Location = this.packageLocationControlEx.ISServerMode
                    ? PackageConnectionManager.LocationTypes.ISServer
                    : PackageConnectionManager.LocationTypes.Sql;

                Manager.ServerName = this.packageLocationControlEx.ServerName;
                Manager.ServerUser = this.packageLocationControlEx.UserName;
                Manager.ServerPassword = this.packageLocationControlEx.ServerPassword;
                Manager.PathToPackage = this.packageLocationControlEx.PackagePath;
            }
            else if (this.packageLocationControlEx.DestinationFile)
            {
                Manager.Location = PackageConnectionManager.LocationTypes.File;
                Manager.PathToPackage = this.packageLocationControlEx.PackagePath;
            }
            else if (this.packageLocationControlEx.DestinationDts)
            {
                Manager.Location = PackageConnectionManager.LocationTypes.Dts;
                Manager.ServerName = this.packageLocationControlEx.ServerName;
                Manager.PathToPackage = this.packageLocationControlEx.PackagePath;
            }
            else
            {
                // Reached when no destination index 0, 1 or 2 is selected.
                throw new ApplicationException();
            }

            Manager.DecryptPassword = this.textBoxPackagePassword.Text;

            // Rows without a name, including the grid's empty new row, are skipped. A missing
            // value is stored as an empty string, and when a name repeats, its last row wins.
            foreach (DataGridViewRow row in this.dataGridViewPackageParameter.Rows)
            {
                object key = row.Cells[0].Value;
                if (key == null)
                    continue;

                object value = row.Cells[1].Value;
                Manager.Variables[key.ToString()] = value != null ? value.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Collects the names of the package's non-system variables in enumerator order as the
        /// choices for the Variable Name column; the cast throws if GetPackage returns something
        /// other than a Package.
        /// </summary>
        private object[] GetAllDts2KPackageVariables()
        {
            ArrayList list = new ArrayList();
            VariableEnumerator ve = ((Package)Manager.m_connection.GetPackage()).Variables.GetEnumerator();
            while (ve.MoveNext())
            {
                Variable v = ve.Current;
                if (v.SystemVariable)
                    continue;
                list.Add(v.Name);
            }

            return list.ToArray();
        }
        #endregion
    }
}

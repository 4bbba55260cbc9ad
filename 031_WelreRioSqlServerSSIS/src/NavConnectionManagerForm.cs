/*
 * Edits a Nav connection through a tabbed dialog covering the web server, instance options and
 * proxy. When the form loads, LoadDataFromConnection copies the connection's properties into the
 * fields. StoreProps writes them back. IsValid demands a host and a company before OK is accepted.
 * Fetching companies and testing both call StoreProps first, connect, and then restore the saved
 * connection string in a finally block.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;
using WelreRio.Dynamics.Nav;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Connection manager for Nav.
	/// </summary>
	[global::Microsoft.SqlServer.Dts.Design.HelpContext("http://www.help.example/ssis/dynamics-nav-connection")]
	internal sealed class NavConnectionManagerForm : BaseConnectionForm<Connection>
	{
        // Methods
        public NavConnectionManagerForm(ConnectionManager connMgr, IServiceProvider sp)
            : base(Res.Connections.DynamicsIcon, Res.Connections.NavBanner, OnLoadHandling.AutoScale, connMgr, sp)
        {
            // Load is wired inside InitializeComponent, so the fields are filled from the
            // connection when the form is first shown, not here.
            this.InitializeComponent();
        }

        /// <summary>
        /// The company combo's DropDown handler stores the current fields, connects with
        /// RetainSameConnection off, reads the companies and closes. It restores the saved string
        /// even if connecting throws. The list is replaced only when the fetch returned a result,
        /// and the typed company is then put back. btnTest and btnTestServer share one Click
        /// handler. The port accepts 0 to 65535 and the timeout 0 to 3600.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.tabProxy = new System.Windows.Forms.TabPage();
            this.grpProxy = new System.Windows.Forms.GroupBox();
            this.numProxyPort = new System.Windows.Forms.NumericUpDown();
            this.lblProxyPort = new System.Windows.Forms.Label();
            this.tbProxyHost = new System.Windows.Forms.TextBox();
            this.lblProxyHost = new System.Windows.Forms.Label();
            this.grpAuthentication = new System.Windows.Forms.GroupBox();
            this.tbProxyPassword = new System.Windows.Forms.TextBox();
            this.lblProxPassword = new System.Windows.Forms.Label();
            this.tbProxyUser = new System.Windows.Forms.TextBox();
            this.lblProxyUser = new System.Windows.Forms.Label();
            this.tabServer = new System.Windows.Forms.TabPage();
            this.grpAuthentication2 = new System.Windows.Forms.GroupBox();
            this.cbCompany = new System.Windows.Forms.ComboBox();
            this.lblCompany = new System.Windows.Forms.Label();
            this.tbServerHost = new System.Windows.Forms.TextBox();
            this.lblServerHost = new System.Windows.Forms.Label();
            this.numServerTimeout = new System.Windows.Forms.NumericUpDown();
            this.lblServerTimeout = new System.Windows.Forms.Label();
            this.btnTestServer = new System.Windows.Forms.Button();
            this.grpAuthentication3 = new System.Windows.Forms.GroupBox();
            this.tbServerPassword = new System.Windows.Forms.TextBox();
            this.lblServerPassword = new System.Windows.Forms.Label();
            this.tbServerUser = new System.Windows.Forms.TextBox();
            this.lblServerUser = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.GroupBox2 = new System.Windows.Forms.GroupBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.lblServerName = new System.Windows.Forms.Label();
            this.tbServerName = new System.Windows.Forms.TextBox();
            this.tabProxy.SuspendLayout();
            this.grpProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).BeginInit();
            this.grpAuthentication.SuspendLayout();
            this.tabServer.SuspendLayout();
            this.grpAuthentication2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).BeginInit();
            this.grpAuthentication3.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.GroupBox2.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.SuspendLayout();
            //
            //btnOk
            //
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(185, 300);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 36;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            //
            //btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(266, 300);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 37;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            //btnTest
            //
            this.btnTest.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnTest.Location = new System.Drawing.Point(10, 300);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(75, 23);
            this.btnTest.TabIndex = 35;
            this.btnTest.Text = "Test Co&nnection";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTestServer_Click);
            //
            //tabProxy
            //
            this.tabProxy.Controls.Add(this.grpProxy);
            this.tabProxy.Location = new System.Drawing.Point(4, 22);
            this.tabProxy.Name = "tabProxy";
            this.tabProxy.Size = new System.Drawing.Size(323, 254);
            this.tabProxy.TabIndex = 2;
            this.tabProxy.Text = "Proxy";
            this.tabProxy.UseVisualStyleBackColor = true;
            //
            //grpProxy
            //
            this.grpProxy.Controls.Add(this.numProxyPort);
            this.grpProxy.Controls.Add(this.lblProxyPort);
            this.grpProxy.Controls.Add(this.tbProxyHost);
            this.grpProxy.Controls.Add(this.lblProxyHost);
            this.grpProxy.Controls.Add(this.grpAuthentication);
            this.grpProxy.Location = new System.Drawing.Point(5, 15);
            this.grpProxy.Name = "grpProxy";
            this.grpProxy.Size = new System.Drawing.Size(309, 168);
            this.grpProxy.TabIndex = 26;
            this.grpProxy.TabStop = false;
            this.grpProxy.Text = "Proxy Server ";
            //
            //numProxyPort
            //
            this.numProxyPort.Location = new System.Drawing.Point(243, 36);
            this.numProxyPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numProxyPort.Name = "numProxyPort";
            this.numProxyPort.Size = new System.Drawing.Size(48, 21);
            this.numProxyPort.TabIndex = 29;
            //
            //lblProxyPort
            //
            this.lblProxyPort.AutoSize = true;
            this.lblProxyPort.Location = new System.Drawing.Point(240, 20);
            this.lblProxyPort.Name = "lblProxyPort";
            this.lblProxyPort.Size = new System.Drawing.Size(31, 13);
            this.lblProxyPort.TabIndex = 28;
            this.lblProxyPort.Text = "Port:";
            //
            //tbProxyHost
            //
            this.tbProxyHost.Location = new System.Drawing.Point(18, 36);
            this.tbProxyHost.Name = "tbProxyHost";
            this.tbProxyHost.Size = new System.Drawing.Size(219, 21);
            this.tbProxyHost.TabIndex = 27;
            //
            //lblProxyHost
            //
            this.lblProxyHost.AutoSize = true;
            this.lblProxyHost.Location = new System.Drawing.Point(15, 20);
            this.lblProxyHost.Name = "lblProxyHost";
            this.lblProxyHost.Size = new System.Drawing.Size(33, 13);
            this.lblProxyHost.TabIndex = 26;
            this.lblProxyHost.Text = "Host:";
            //
            //grpAuthentication
            //
            this.grpAuthentication.Controls.Add(this.tbProxyPassword);
            this.grpAuthentication.Controls.Add(this.lblProxPassword);
            this.grpAuthentication.Controls.Add(this.tbProxyUser);
            this.grpAuthentication.Controls.Add(this.lblProxyUser);
            this.grpAuthentication.Location = new System.Drawing.Point(18, 63);
            this.grpAuthentication.Name = "grpAuthentication";
            this.grpAuthentication.Size = new System.Drawing.Size(273, 90);
            this.grpAuthentication.TabIndex = 30;
            this.grpAuthentication.TabStop = false;
            this.grpAuthentication.Text = "Authentication";
            //
            //tbProxyPassword
            //
            this.tbProxyPassword.Location = new System.Drawing.Point(83, 52);
            this.tbProxyPassword.Name = "tbProxyPassword";
            this.tbProxyPassword.Size = new System.Drawing.Size(170, 21);
            this.tbProxyPassword.TabIndex = 34;
            this.tbProxyPassword.UseSystemPasswordChar = true;
            //
            //lblProxPassword
            //
            this.lblProxPassword.AutoSize = true;
            this.lblProxPassword.Location = new System.Drawing.Point(10, 55);
            this.lblProxPassword.Name = "lblProxPassword";
            this.lblProxPassword.Size = new System.Drawing.Size(57, 13);
            this.lblProxPassword.TabIndex = 33;
            this.lblProxPassword.Text = "Password:";
            //
            //tbProxyUser
            //
            this.tbProxyUser.Location = new System.Drawing.Point(83, 22);
            this.tbProxyUser.Name = "tbProxyUser";
            this.tbProxyUser.Size = new System.Drawing.Size(170, 21);
            this.tbProxyUser.TabIndex = 32;
            //
            //lblProxyUser
            //
            this.lblProxyUser.AutoSize = true;
            this.lblProxyUser.Location = new System.Drawing.Point(10, 25);
            this.lblProxyUser.Name = "lblProxyUser";
            this.lblProxyUser.Size = new System.Drawing.Size(62, 13);
            this.lblProxyUser.TabIndex = 31;
            this.lblProxyUser.Text = "User Name";
            //
            //tabServer
            //
            this.tabServer.Controls.Add(this.grpAuthentication2);
            this.tabServer.Location = new System.Drawing.Point(4, 22);
            this.tabServer.Name = "tabServer";
            this.tabServer.Padding = new System.Windows.Forms.Padding(3);
            this.tabServer.Size = new System.Drawing.Size(323, 254);
            this.tabServer.TabIndex = 0;
            this.tabServer.Text = "Web Server";
            this.tabServer.UseVisualStyleBackColor = true;
            //
            //grpAuthentication2
            //
            this.grpAuthentication2.Controls.Add(this.cbCompany);
            this.grpAuthentication2.Controls.Add(this.lblCompany);
            this.grpAuthentication2.Controls.Add(this.tbServerHost);
            this.grpAuthentication2.Controls.Add(this.lblServerHost);
            this.grpAuthentication2.Controls.Add(this.numServerTimeout);
            this.grpAuthentication2.Controls.Add(this.lblServerTimeout);
            this.grpAuthentication2.Controls.Add(this.btnTestServer);
            this.grpAuthentication2.Controls.Add(this.grpAuthentication3);
            this.grpAuthentication2.Location = new System.Drawing.Point(5, 15);
            this.grpAuthentication2.Name = "grpAuthentication2";
            this.grpAuthentication2.Size = new System.Drawing.Size(309, 233);
            this.grpAuthentication2.TabIndex = 3;
            this.grpAuthentication2.TabStop = false;
            this.grpAuthentication2.Text = "Server";
            //
            //cbCompany
            //
            this.cbCompany.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCompany.FormattingEnabled = true;
            this.cbCompany.Location = new System.Drawing.Point(77, 167);
            this.cbCompany.Name = "cbCompany";
            this.cbCompany.Size = new System.Drawing.Size(214, 21);
            this.cbCompany.TabIndex = 12;
            this.cbCompany.DropDown += (object sender, EventArgs e) =>
                                       {
                                           var waitCursor = new WaitCursor();
                                           string[] companies = null;

                                           string old2 = this.m_connection.ConnectionString;
                                           var old = this.m_connection.m_connectionString;

                                           this.StoreProps();
                                           try
                                           {
                                               this.m_connection.RetainSameConnection = false;
                                               this.m_connection.Connect();
                                               companies = m_connection.GetCompanies();
                                               this.m_connection.Close();
                                           }
                                           catch (Exception ex)
                                           {
                                               UtilsUI.ShowException(ex);
                                           }
                                           finally
                                           {
                                               this.m_connection.ConnectionString = old;
                                               waitCursor.Dispose();
                                           }

                                           if (companies != null)
                                           {
                                               var old1 = cbCompany.Text;
                                               cbCompany.Items.Clear();
                                               foreach (var company in companies)
                                               {
                                                   cbCompany.Items.Add(company);
                                               }
                                               cbCompany.Text = old1;
                                           }
                                       };
            //
            //lblCompany
            //
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new System.Drawing.Point(15, 170);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(56, 13);
            this.lblCompany.TabIndex = 11;
            this.lblCompany.Text = "Company";
            //
            //tbServerHost
            //
            this.tbServerHost.Location = new System.Drawing.Point(18, 41);
            this.tbServerHost.Name = "tbServerHost";
            this.tbServerHost.Size = new System.Drawing.Size(273, 21);
            this.tbServerHost.TabIndex = 5;
            //
            //lblServerHost
            //
            this.lblServerHost.AutoSize = true;
            this.lblServerHost.Location = new System.Drawing.Point(15, 25);
            this.lblServerHost.Name = "lblServerHost";
            this.lblServerHost.Size = new System.Drawing.Size(43, 13);
            this.lblServerHost.TabIndex = 4;
            this.lblServerHost.Text = "Host:";
            //
            //numServerTimeout
            //
            this.numServerTimeout.Location = new System.Drawing.Point(105, 197);
            this.numServerTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numServerTimeout.Name = "numServerTimeout";
            this.numServerTimeout.Size = new System.Drawing.Size(60, 21);
            this.numServerTimeout.TabIndex = 14;
            //
            //lblServerTimeout
            //
            this.lblServerTimeout.AutoSize = true;
            this.lblServerTimeout.Location = new System.Drawing.Point(15, 199);
            this.lblServerTimeout.Name = "lblServerTimeout";
            this.lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            this.lblServerTimeout.TabIndex = 13;
            this.lblServerTimeout.Text = "Server Timeout:";
            //
            //btnTestServer
            //
            this.btnTestServer.Location = new System.Drawing.Point(189, 197);
            this.btnTestServer.Name = "btnTestServer";
            this.btnTestServer.Size = new System.Drawing.Size(102, 23);
            this.btnTestServer.TabIndex = 15;
            this.btnTestServer.Text = "Test Connection";
            this.btnTestServer.UseVisualStyleBackColor = true;
            this.btnTestServer.Click += new System.EventHandler(this.btnTestServer_Click);
            //
            //grpAuthentication3
            //
            this.grpAuthentication3.Controls.Add(this.tbServerPassword);
            this.grpAuthentication3.Controls.Add(this.lblServerPassword);
            this.grpAuthentication3.Controls.Add(this.tbServerUser);
            this.grpAuthentication3.Controls.Add(this.lblServerUser);
            this.grpAuthentication3.Location = new System.Drawing.Point(18, 68);
            this.grpAuthentication3.Name = "grpAuthentication3";
            this.grpAuthentication3.Size = new System.Drawing.Size(273, 90);
            this.grpAuthentication3.TabIndex = 6;
            this.grpAuthentication3.TabStop = false;
            this.grpAuthentication3.Text = "Authentication";
            //
            //tbServerPassword
            //
            this.tbServerPassword.Location = new System.Drawing.Point(83, 52);
            this.tbServerPassword.Name = "tbServerPassword";
            this.tbServerPassword.Size = new System.Drawing.Size(170, 21);
            this.tbServerPassword.TabIndex = 10;
            this.tbServerPassword.UseSystemPasswordChar = true;
            //
            //lblServerPassword
            //
            this.lblServerPassword.AutoSize = true;
            this.lblServerPassword.Location = new System.Drawing.Point(10, 55);
            this.lblServerPassword.Name = "lblServerPassword";
            this.lblServerPassword.Size = new System.Drawing.Size(57, 13);
            this.lblServerPassword.TabIndex = 9;
            this.lblServerPassword.Text = "Password:";
            //
            //tbServerUser
            //
            this.tbServerUser.Location = new System.Drawing.Point(83, 22);
            this.tbServerUser.Name = "tbServerUser";
            this.tbServerUser.Size = new System.Drawing.Size(170, 21);
            this.tbServerUser.TabIndex = 8;
            //
            //lblServerUser
            //
            this.lblServerUser.AutoSize = true;
            this.lblServerUser.Location = new System.Drawing.Point(10, 25);
            this.lblServerUser.Name = "lblServerUser";
            this.lblServerUser.Size = new System.Drawing.Size(62, 13);
            this.lblServerUser.TabIndex = 7;
            this.lblServerUser.Text = "User Name";
            //
            //tabControl
            //
            this.tabControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabServer);
            this.tabControl.Controls.Add(this.tabOptions);
            this.tabControl.Controls.Add(this.tabProxy);
            this.tabControl.Location = new System.Drawing.Point(10, 9);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(331, 280);
            this.tabControl.TabIndex = 0;
            //
            //GroupBox2
            //
            this.GroupBox2.Controls.Add(this.Label1);
            this.GroupBox2.Controls.Add(this.Label2);
            this.GroupBox2.Location = new System.Drawing.Point(18, 63);
            this.GroupBox2.Name = "GroupBox2";
            this.GroupBox2.Size = new System.Drawing.Size(273, 90);
            this.GroupBox2.TabIndex = 30;
            this.GroupBox2.TabStop = false;
            this.GroupBox2.Text = "Authentication";
            //
            //Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(10, 55);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(56, 13);
            this.Label1.TabIndex = 33;
            this.Label1.Text = "Password:";
            //
            //Label2
            //
            this.Label2.AutoSize = true;
            this.Label2.Location = new System.Drawing.Point(10, 25);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(61, 13);
            this.Label2.TabIndex = 31;
            this.Label2.Text = "User Name";
            //
            //tabOptions
            //
            this.tabOptions.Controls.Add(this.tbServerName);
            this.tabOptions.Controls.Add(this.lblServerName);
            this.tabOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Size = new System.Drawing.Size(323, 254);
            this.tabOptions.TabIndex = 3;
            this.tabOptions.Text = "Options";
            this.tabOptions.UseVisualStyleBackColor = true;
            //
            //lblServerName
            //
            this.lblServerName.AutoSize = true;
            this.lblServerName.Location = new System.Drawing.Point(6, 17);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(53, 13);
            this.lblServerName.TabIndex = 0;
            this.lblServerName.Text = "Instance:";
            //
            //tbServerName
            //
            this.tbServerName.Location = new System.Drawing.Point(65, 14);
            this.tbServerName.Name = "tbServerName";
            this.tbServerName.Size = new System.Drawing.Size(191, 21);
            this.tbServerName.TabIndex = 1;
            //
            //NavConnectionManagerForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(350, 330);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NavConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += this.NavConnectionManagerForm_Load;
            this.tabProxy.ResumeLayout(false);
            this.grpProxy.ResumeLayout(false);
            this.grpProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).EndInit();
            this.grpAuthentication.ResumeLayout(false);
            this.grpAuthentication.PerformLayout();
            this.tabServer.ResumeLayout(false);
            this.grpAuthentication2.ResumeLayout(false);
            this.grpAuthentication2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).EndInit();
            this.grpAuthentication3.ResumeLayout(false);
            this.grpAuthentication3.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.GroupBox2.ResumeLayout(false);
            this.GroupBox2.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        private void NavConnectionManagerForm_Load(object sender, EventArgs e)
        {
            // Filling the fields at load rather than in the constructor lets the caller assign
            // Connection after construction.
            this.LoadDataFromConnection();
        }

        /// <summary>
        /// Checks run in order and only the first empty field is reported and focused. For example,
        /// if both host and company are empty, the host message is shown and the host box gets
        /// focus.
        /// </summary>
        protected override bool IsValid()
        {
            var valid = false;
            
            var reason = string.Empty;
            // Stays null only when the input is valid, which is the only case where Focus is not
            // called.
            Control field = null;

            if (string.IsNullOrEmpty(tbServerHost.Text))
            {
                field = tbServerHost;
                reason = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(cbCompany.Text))
            {
                field = cbCompany;
                reason = Res.Connections.InvalidOrganization;
            }
            else
            {
                valid = true;
            }

            if (!valid)
            {
                UtilsUI.ShowException(reason);
                field.Focus();
            }

            return valid;
        }

        /// <summary>
        /// Tests on an independent connection built from the manager, so m_connection itself is
        /// never opened. StoreProps runs first so the copy gets the values currently typed.
        /// </summary>
        private async void btnTestServer_Click(object sender, EventArgs e)
        {
            var old = this.m_connection.ConnectionString;
            var old1 = this.m_connection.m_connectionString;
            this.StoreProps();
            try
            {
                this.m_connection.RetainSameConnection = false;

                var c = (Connection)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);
                // Copies the string that StoreProps has just updated from the fields.
                c.ConnectionString = m_connection.m_connectionString;

                await UtilsUI.TestConnection(btnTestServer, c.Connect, c.Close);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                // Runs whether the test succeeds or throws.
                this.m_connection.ConnectionString = old1;
            }
        }

        private void LoadDataFromConnection()
        {
            // With no connection assigned, the fields keep their designer defaults.
            if (this.m_connection == null)
            {
                return;
            }

            tbServerHost.Text = this.m_connection.ServerHost;
            tbServerUser.Text = this.m_connection.ServerUser;
            tbServerPassword.Text = this.m_connection.ServerPassword;
            // The combo is a DropDownList, so the stored company is added as an item so that
            // setting Text can select it.
            cbCompany.Items.Add(this.m_connection.CompanyName);
            cbCompany.Text = this.m_connection.CompanyName;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its range, so a
            // stored timeout of 5000 would fail here.
            numServerTimeout.Value = this.m_connection.ServerTimeout;
            tbServerName.Text = this.m_connection.InstanceName;
            tbProxyHost.Text = this.m_connection.ProxyHost;
            numProxyPort.Value = this.m_connection.ProxyPort;
            tbProxyUser.Text = this.m_connection.ProxyUser;
            tbProxyPassword.Text = this.m_connection.ProxyPassword;
        }

        /// <summary>
        /// Mirror of LoadDataFromConnection. The numeric values are cast to int, which is exact
        /// because both controls show no decimals.
        /// </summary>
        protected override void StoreProps()
        {
            if (this.m_connection == null)
            {
                return;
            }

            this.m_connection.ServerHost = this.tbServerHost.Text;
            this.m_connection.ServerUser = this.tbServerUser.Text;
            this.m_connection.ServerPassword = this.tbServerPassword.Text;
            this.m_connection.CompanyName = this.cbCompany.Text;
            this.m_connection.ServerTimeout = (int)this.numServerTimeout.Value;
            this.m_connection.InstanceName = this.tbServerName.Text;
            this.m_connection.ProxyHost = this.tbProxyHost.Text;
            this.m_connection.ProxyPort = (int)this.numProxyPort.Value;
            this.m_connection.ProxyUser = this.tbProxyUser.Text;
            this.m_connection.ProxyPassword = this.tbProxyPassword.Text;

            var s = this.m_connection.ConnectionString;
        }

        #region Controls

        private Button btnOK;
        private Button btnCancel;
        private Button btnTest;
        private TabPage tabProxy;
        private GroupBox grpProxy;
        private NumericUpDown numProxyPort;
        private Label lblProxyPort;
        private TextBox tbProxyHost;
        private Label lblProxyHost;
        private GroupBox grpAuthentication;
        private TextBox tbProxyPassword;
        private Label lblProxPassword;
        private TextBox tbProxyUser;
        private Label lblProxyUser;
        private TabPage tabServer;
        private GroupBox grpAuthentication2;
        private ComboBox cbCompany;
        private Label lblCompany;
        private TextBox tbServerHost;
        private Label lblServerHost;
        private NumericUpDown numServerTimeout;
        private Label lblServerTimeout;
        private Button btnTestServer;
        private GroupBox grpAuthentication3;
        private TextBox tbServerPassword;
        private Label lblServerPassword;
        private TextBox tbServerUser;
        private Label lblServerUser;

        private TabControl tabControl;
        private GroupBox GroupBox2;
        private Label Label1;
        private Label Label2;
        private Label lblServerName;
        private TextBox tbServerName;
        private TabPage tabOptions;

        #endregion
    }
}

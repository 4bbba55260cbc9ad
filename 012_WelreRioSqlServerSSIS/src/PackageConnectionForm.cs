/*
 * A designer dialog and its UI hook let a user point a package connection manager at the current
 * package, a SQL Server, a file or a DTS store, and map package variables to values.
 * PackageConnectionManagerUI.New and Edit create the form, hand it the manager taken from the
 * connection's InnerObject, and show it modally. On load the form copies the manager's properties
 * into its controls, and OK validates them and copies them back. When the location control
 * changes, the form writes the edits into the manager so it can open the target package and list
 * its variable names, then restores the saved connection string.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Package connection properties form.
	/// </summary>
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://help.example/ssis/package-connection")]
	class PackageConnectionManagerForm : BaseForm
	{
		/// <summary>
		/// Must be assigned before the form is shown, because the Load handler reads it straight
		/// away; _EditConnection sets it just before ShowDialog.
		/// </summary>
		public PackageConnectionManager Manager;

		/// <summary>
		/// Connection string whose package variables are listed in colName; it starts empty so the
		/// first real connection string triggers a load.
		/// </summary>
		private string m_prevConnString = string.Empty;
		private IServiceProvider		m_serviceProvider;

		private Button btnHelp;
		private Button btnOK;
		private Button btnCancel;
		private DataGridView gvVars;
		private Label label5;
		private Label label6;
		private TextBox tbDecrypt;
		private DataGridViewComboBoxColumn colName;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private CheckBox cbCurrent;
		private PackageLocationControlEx packageLocation;
		private DataGridViewTextBoxColumn colValue;

		public PackageConnectionManagerForm(IServiceProvider serviceProvider)
			: base(Res.Connections.PkgIcon, Res.Connections.PackageBanner)
		{
			InitializeComponent();

			m_serviceProvider = serviceProvider;
		}

		#region Designer

		private void InitializeComponent()
		{
			this.packageLocation = new PackageLocationControlEx();
			this.btnHelp = new Button();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.gvVars = new DataGridView();
			this.colName = new DataGridViewComboBoxColumn();
			this.colValue = new DataGridViewTextBoxColumn();
			this.label5 = new Label();
			this.label6 = new Label();
			this.tbDecrypt = new TextBox();
			this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			this.cbCurrent = new CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.gvVars)).BeginInit();
			this.SuspendLayout();
			// 
			// packageLocation
			// 
			this.packageLocation.Location = new Point(8, 35);
			this.packageLocation.MinimumSize = new Size(440, 210);
			this.packageLocation.Name = "packageLocation";
			this.packageLocation.OpenExistingPackage = true;
			this.packageLocation.PackagePath = "";
			this.packageLocation.ProtectionLevel = DTSProtectionLevel.EncryptSensitiveWithUserKey;
			this.packageLocation.Size = new Size(440, 210);
			this.packageLocation.SuggestedPackageName = null;
			this.packageLocation.TabIndex = 3;
			this.packageLocation.PackageLocationChanged += new EventHandler(this.packageLocation_PackageLocationChanged);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new Point(8, 359);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(75, 23);
			this.btnHelp.TabIndex = 6;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(292, 359);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(373, 359);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// gvVars
			// 
			this.gvVars.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gvVars.Columns.AddRange(new DataGridViewColumn[] {
				this.colName,
				this.colValue});
			this.gvVars.Location = new Point(8, 264);
			this.gvVars.Name = "gvVars";
			this.gvVars.Size = new Size(440, 89);
			this.gvVars.TabIndex = 5;
			// 
			// colName
			// 
			this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colName.FillWeight = 50F;
			this.colName.HeaderText = "Name";
			this.colName.Name = "colName";
			// 
			// colValue
			// 
			this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colValue.FillWeight = 50F;
			this.colValue.HeaderText = "Value";
			this.colValue.MaxInputLength = 50;
			this.colValue.Name = "colValue";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point(5, 248);
			this.label5.Name = "label5";
			this.label5.Size = new Size(66, 13);
			this.label5.TabIndex = 4;
			this.label5.Text = "Variables:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new Point(198, 13);
			this.label6.Name = "label6";
			this.label6.Size = new Size(112, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "Decryption Password:";
			// 
			// tbDecrypt
			// 
			this.tbDecrypt.Location = new Point(315, 10);
			this.tbDecrypt.MaxLength = 50;
			this.tbDecrypt.Name = "tbDecrypt";
			this.tbDecrypt.Size = new Size(133, 21);
			this.tbDecrypt.TabIndex = 2;
			this.tbDecrypt.UseSystemPasswordChar = true;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.FillWeight = 50F;
			this.dataGridViewTextBoxColumn1.HeaderText = "Value";
			this.dataGridViewTextBoxColumn1.MaxInputLength = 50;
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			// 
			// cbCurrent
			// 
			this.cbCurrent.AutoSize = true;
			this.cbCurrent.Location = new Point(8, 12);
			this.cbCurrent.Name = "cbCurrent";
			this.cbCurrent.Size = new Size(176, 17);
			this.cbCurrent.TabIndex = 0;
			this.cbCurrent.Text = "Connection to Current Package";
			this.cbCurrent.UseVisualStyleBackColor = true;
			this.cbCurrent.CheckedChanged += new EventHandler(this.cbCurrent_CheckedChanged);
			// 
			// PackageConnectionManagerForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(457, 391);
			this.Controls.Add(this.cbCurrent);
			this.Controls.Add(this.packageLocation);
			this.Controls.Add(this.tbDecrypt);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.gvVars);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnHelp);
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PackageConnectionManagerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Package Connection Manager";
			this.Load += new EventHandler(this.PackageConnectionManagerForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.gvVars)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Implementation

		private void PackageConnectionManagerForm_Load(object sender, EventArgs e)
		{
			_LoadProps();
		}

		/// <summary>
		/// btnOK already carries DialogResult.OK; setting None on a failed validation keeps the
		/// modal dialog open so the user can correct the input.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (_Validate())
			{
				_StoreProps();
				this.DialogResult = DialogResult.OK;
			}
			else
				this.DialogResult = DialogResult.None;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, UtilsUI.ShowException);
		}

		/// <summary>
		/// A connection to the current package needs no location, password or variable mapping, so
		/// those controls are disabled.
		/// </summary>
		private void cbCurrent_CheckedChanged(object sender, EventArgs e)
		{
			bool useCurrent = cbCurrent.Checked;

			tbDecrypt.Enabled   = !useCurrent;
			packageLocation.Enabled = !useCurrent;
			gvVars.Enabled	= !useCurrent;
		}

		/// <summary>
		/// _StoreProps writes the edited location into Manager so its connection can open the
		/// package. The variable list is reloaded only when the resulting connection string differs
		/// from the one last loaded. If loading throws, m_prevConnString is left unchanged, so the
		/// next change tries again.
		/// </summary>
		private void packageLocation_PackageLocationChanged(object sender, EventArgs e)
		{
			string old = Manager.m_connection.ConnectionString;
			old = Manager.m_connection.m_connectionString;

			_StoreProps();

			string newConn = Manager.m_connection.ConnectionString;
			newConn = Manager.m_connection.ConnectionString;

			if (newConn == m_prevConnString)
				return;

			// update variable list
			Cursor = Cursors.WaitCursor;
			try
			{
				colName.DataSource = _GetPackageVariables();
				m_prevConnString = newConn;
			}
			catch {}
			finally
			{
				// Puts back the connection string captured on entry, so that browsing locations
				// does not by itself change the stored string.
				Manager.m_connection.ConnectionString = old;

				Cursor = Cursors.Default;
			}
		}

		#endregion

		#region Support

		/// <summary>
		/// Checks run in order and the first failure supplies the message. For example, a SQL
		/// destination with SQL authentication and an empty user name gives InvalidServerUser. A
		/// file destination needs only a path, and an unknown destination type throws.
		/// </summary>
		private bool _Validate()
		{
			bool valid = false;
			string message = "";

			if (cbCurrent.Checked)
			{
				valid = true;
			}
			else
			{
				if (packageLocation.DestinationSql)
				{
					if (string.IsNullOrEmpty(packageLocation.ServerName))
						message = Res.Connections.InvalidServerName;
					else if (!packageLocation.WindowsAuthentication && string.IsNullOrEmpty(packageLocation.UserName))
						message = Res.Connections.InvalidServerUser;
					else if (!packageLocation.WindowsAuthentication && string.IsNullOrEmpty(packageLocation.ServerPassword))
						message = Res.Connections.InvalidServerPwd;
					else
						valid = true;
				}
				else if (packageLocation.DestinationFile)
					valid = true;
				else if (packageLocation.DestinationDts)
				{
					if (string.IsNullOrEmpty(packageLocation.ServerName))
						message = Res.Connections.InvalidServerName;
					else
						valid = true;
				}
				else
					throw new ApplicationException("Unhandled location type.");

				// The path is checked only after the location checks pass, so a location error is
				// reported ahead of a missing path.
				if (valid && string.IsNullOrEmpty(packageLocation.PackagePath))
				{
					valid = false;
					message = Res.Connections.InvalidPackagePath;
				}
			}

			if (!valid)
				UtilsUI.ShowException(message);

			return valid;
		}

		private void _LoadProps()
		{
			// Returns early; the CheckedChanged handler then disables the location, password and
			// variable controls.
			if (Manager.Location == PackageConnectionManager.LocationTypes.CurrentPackage)
			{
				cbCurrent.Checked = true;
				return;
			}

			cbCurrent.Checked = false;

			switch (Manager.Location)
			{
				case PackageConnectionManager.LocationTypes.SqlServer:
                    packageLocation.DestinationSql = true;
					packageLocation.ServerName = Manager.ServerName;
					// Windows authentication is inferred from an empty stored user name: no user
					// means Windows authentication.
					packageLocation.WindowsAuthentication = string.IsNullOrEmpty(Manager.ServerUser);
					packageLocation.UserName = Manager.ServerUser;
					packageLocation.ServerPassword = Manager.m_connection.ServerPassword;
					packageLocation.PackagePath = Manager.PathToPackage;
					break;

				case PackageConnectionManager.LocationTypes.File:
                    packageLocation.DestinationFile = true;
					packageLocation.PackagePath = Manager.PathToPackage;
					break;

				case PackageConnectionManager.LocationTypes.DTS:
                    packageLocation.DestinationDts = true;
					packageLocation.ServerName = Manager.ServerName;
					packageLocation.PackagePath = Manager.PathToPackage;
					break;

				default:
					throw new ApplicationException("Unhandled location type");
			}

			tbDecrypt.Text = Manager.m_connection.DecryptPassword;

			// fill variable grid
			try
			{
				// A failure to open the package is ignored so the dialog still opens with the
				// saved mappings.
				colName.DataSource = _GetPackageVariables();
			}
			catch {}

			gvVars.Rows.Clear();
			if (Manager.Variables.Count > 0)
			{
				// Adds all the rows at once, then fills them in the order the dictionary
				// enumerates its pairs.
				gvVars.Rows.Add(Manager.Variables.Count);

				int i = 0;
				foreach (System.Collections.Generic.KeyValuePair<string, string> pair in Manager.Variables)
				{
					DataGridViewRow r = gvVars.Rows[i];
					r.Cells[0].Value = pair.Key;
					r.Cells[1].Value = pair.Value;
					++i;
				}
			}
		}

		private void _StoreProps()
		{
			// Password and variables are cleared first, so choosing the current package leaves
			// both empty.
			Manager.DecryptPassword = string.Empty;

			// store
			Manager.Variables.Clear();

			if (cbCurrent.Checked)
			{
				Manager.Location = PackageConnectionManager.LocationTypes.CurrentPackage;
				return;
			}
			else if (packageLocation.DestinationSql)
			{
				Manager.Location      = PackageConnectionManager.LocationTypes.SqlServer;
				Manager.ServerName    = packageLocation.ServerName;
				Manager.ServerUser    = packageLocation.UserName;
				Manager.ServerPassword    = packageLocation.ServerPassword;
				Manager.PathToPackage = packageLocation.PackagePath;
			}
			else if (packageLocation.DestinationFile)
			{
				Manager.Location      = PackageConnectionManager.LocationTypes.File;
				Manager.PathToPackage = packageLocation.PackagePath;
			}
			else if (packageLocation.DestinationDts)
			{
				Manager.Location      = PackageConnectionManager.LocationTypes.DTS;
				Manager.ServerName    = packageLocation.ServerName;
				Manager.PathToPackage = packageLocation.PackagePath;
			}
			else
				throw new ApplicationException("Unhandled location type.");

			Manager.DecryptPassword = tbDecrypt.Text;

			// Rows with no name are skipped, including the grid's empty new row. A repeated name
			// overwrites the earlier one through the indexer, and a null value is stored as an
			// empty string.
			foreach (DataGridViewRow r in gvVars.Rows)
			{
				object o = r.Cells[0].Value;
				if (o != null)
					Manager.Variables[o.ToString()] = Convert.ToString(r.Cells[1].Value);
			}
		}

		/// <summary>
		/// Opens the package through the manager's connection and returns the names of its
		/// non-system variables, which serve as the items of the Name combo column.
		/// </summary>
		private object[] _GetPackageVariables()
		{
            ArrayList rv = new ArrayList();

			Package pkg = (Package)Manager.m_connection.GetPackage();
            foreach (Variable v in pkg.Variables)
            {
                if (v.SystemVariable)
                    continue;
                rv.Add(v.Name);
            }

            return rv.ToArray();
		}
		
		#endregion
	}

	/// <summary>
	/// UI to open up the Connection Manager
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class PackageConnectionManagerUI : Microsoft.DataTransformationServices.Design.ConnectionManagerUI
	{
		/// <summary>
		/// Initializes a new instance of PackageConnectionManagerUI class.
		/// </summary>
		public PackageConnectionManagerUI()
		{
		}

		/// <summary>
		/// Edit dialog
		/// </summary>
		/// <param name="parentWindow"></param>
		/// <param name="connections"></param>
		/// <param name="connectionUIArg"></param>
		/// <returns></returns>
        public override bool Edit(IWin32Window parentWindow, Connections connections, Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
		{
			return _EditConnection(parentWindow);
		}

		/// <summary>
		/// New dialog
		/// </summary>
		/// <param name="parentWindow"></param>
		/// <param name="connections"></param>
		/// <param name="connectionUIArg"></param>
		/// <returns></returns>
        public override bool New(IWin32Window parentWindow, Connections connections, Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
		{
			// While a paste is in progress, the copied settings are accepted without showing the
			// dialog.
			if (UtilsUI.IsPasteActive(base.ServiceProvider))
				return true;

			// Gives the new connection a default name before the user edits it.
			UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.PackageDisplayName);
			return _EditConnection(parentWindow);
		}

		bool _EditConnection(IWin32Window parentWindow)
		{
			bool isOK = false;

			// The form is disposed when the dialog closes; the method returns true only if it
			// closed with OK.
			using (PackageConnectionManagerForm form = new PackageConnectionManagerForm(this.ServiceProvider))
			{
				PackageConnectionManager manager = (PackageConnectionManager) this.ConnectionManager.InnerObject;
				form.Manager = manager;

				// display the form
				if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(form, parentWindow, this.ServiceProvider) == DialogResult.OK)
					isOK = true;
			}

			return isOK;
		}
	}
}

/*
 * Shows a modal dialog for walking a remote FTP server's directories through an IFtpClient and
 * picking a folder or, in file mode, a file. Each way of moving (double-clicking a folder, the up
 * button, or Enter in the location box) sets the client's working directory and then calls
 * RefreshDisplay. RefreshDisplay reads the working directory back into the location box and
 * relists it. The location box and the client's working directory are the shared state. The chosen
 * path is built from the box text plus the selected item and exposed through SelectedLocation
 * after OK.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Design;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using Microsoft.DataWarehouse;
	using Microsoft.DataWarehouse.Controls;
	using Microsoft.SqlServer.Dts.Tasks.FtpTask;
	using Microsoft.SqlServer.Dts.Tasks.FileSystemTask;
	using Microsoft.VisualStudio.DataTransformationServices.Controls;

	class FtpBrowse : System.Windows.Forms.Form
	{
		/// <summary>
		/// Indices into the list's SmallImageList, in the order the constructor adds the folder and
		/// file images; listView_DoubleClick and listView_SelectedIndexChanged test the literal 1
		/// for files.
		/// </summary>
		const int DIR_ICON_INDEX = 0;
		const int FILE_ICON_INDEX = 1;

		#region Locals
		IFtpClient ftpClient;
		private System.Windows.Forms.Panel topBox;
		private System.Windows.Forms.Label labelDesc;
		private System.Windows.Forms.Label labelDecoration;

		/// <summary>
		/// SelectedLocation was chosen by the user. 
		/// </summary>
		string m_selectedLocation = null;
		#endregion

		#region Controls
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnUpDirectory;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView;
		private bool m_isFileMode;
		private System.Windows.Forms.TextBox txtLocation;
		private System.Windows.Forms.ToolTip upDirToolTip;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public FtpBrowse(IFtpClient ftpClient, bool isFileMode)
		{
			InitializeComponent();

			btnUpDirectory.Image = Res.FileTransfer.UpDir;
			listView.SmallImageList = new ImageList();
			listView.SmallImageList.Images.Add(Res.FileTransfer.Dir);	// Used for folders
			listView.SmallImageList.Images.Add(Res.FileTransfer.File);	// Used for files

			this.ftpClient = ftpClient;
			m_isFileMode = isFileMode;
			// In folder mode OK is usable at once and returns the current location; in file mode
			// it waits until a file item is selected.
			btnOK.Enabled = !m_isFileMode;

			if (m_isFileMode)
				this.Text = Res.FileTransfer.BROWSE_FILE;
			else
				this.Text = Res.FileTransfer.BROWSE_DIR;

			// Runs against the server during construction, so the client must already answer
			// GetWorkingDirectory and GetListing.
			RefreshDisplay();

			upDirToolTip.SetToolTip(btnUpDirectory, Res.FileTransfer.UP_DIR_TOOL_TIP);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Fill the list view widh current directory content.
		/// </summary>
		/// <returns></returns>
		public bool FillListViewWithCurrentDirectory()
		{
			// rc is never set to false, so the method either returns true or throws an
			// ApplicationException wrapping the listing failure, which RefreshDisplay shows to the
			// user.
			bool rc = true;
			listView.Items.Clear();

			string[] fileNames = null;
			string[] folderNames = null;

			using (new WaitCursor())
			{
				try
				{
					this._GetListing(out folderNames, out fileNames);

					#region Process the files and folders on the current path...
					// File mode lists folders first and then files; folder mode lists only
					// folders.
					if (m_isFileMode)
					{
						this.AddFilesAndFolders(folderNames, fileNames);
						return rc;
					}
					else
					{
						this.AddFolders(folderNames);
					}
					#endregion
				}
				catch (Exception ex)
				{
					throw new ApplicationException(ex.Message, ex);
				}
			}

			return rc;
		}

		void AddFilesAndFolders(string[] folders, string[] files)
		{
			Cursor = Cursors.WaitCursor;

			this.AddFolders(folders);

			if (files != null && files.Length > 0)
			{
				foreach (string file in files)
				{
					listView.Items.Add(file, FILE_ICON_INDEX);
				}
			}

			Cursor = Cursors.Default;
		}

		void AddFolders(string[] folders)
		{
			// A null or empty array adds nothing.
			if (folders != null && folders.Length > 0)
			{
				foreach (string folder in folders)
				{
					listView.Items.Add(folder, DIR_ICON_INDEX);
				}
			}
		}

		/// <summary>
		/// SelectedLocation was chosen by the user. 
		/// </summary>
		public string SelectedLocation
		{
			get { return m_selectedLocation; }
		}

		#region Control event handlers

		void btnCancel_Click(object sender, System.EventArgs e)
		{
			// A null SelectedLocation tells the caller the dialog was cancelled.
			m_selectedLocation = null;
			Close();
		}

		void btnOK_Click(object sender, System.EventArgs e)
		{
			m_selectedLocation = GetFullSelectionName();
			// Setting DialogResult closes the modal dialog.
			DialogResult = DialogResult.OK;
		}

		void btnUpDirectory_Click(object sender, System.EventArgs e)
		{
			string currentLocation = txtLocation.Text.Trim();

			if (currentLocation == null || currentLocation == string.Empty)
				return;

			if (currentLocation == "/")
				UtilsUI.ShowException(Res.FileTransfer.AtTopDir);

			else
			{
				// Starting the backward search two characters before the end skips a trailing
				// separator, so "/a/b/" (start 3) and "/a/b" (start 2) both find the slash at 2
				// and become "/a", while "/a" finds index 0 and becomes the root.
				int length = currentLocation.Length - 2;
				char[] chars = new char[2];
				chars[0] = '\\';
				chars[1] = '/';
				int slashIndex = currentLocation.LastIndexOfAny(chars, length);
				if (slashIndex <= 0)
					currentLocation = "/";
				else
					currentLocation = currentLocation.Substring(0, slashIndex);

				txtLocation.Text = currentLocation;
				ChangeDirectory(currentLocation);
			}
		}

		/// <summary>
		/// On failure the error is shown and the list is not refreshed.
		/// </summary>
		void ChangeDirectory(string dir)
		{
			try
			{
				ftpClient.SetWorkingDirectory(dir);
				RefreshDisplay();
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		bool FillLocation()
		{
			string currentLocation;
			try
			{
				// The server's answer, not the typed or derived text, becomes the location shown.
				currentLocation = ftpClient.GetWorkingDirectory();
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
				return false;
			}

			if (currentLocation == null || currentLocation == string.Empty)
				return false;

			txtLocation.Text = currentLocation;
			return true;
		}

		string GetFullSelectionName()
		{
			// With nothing selected the location text itself is the result, which is what folder
			// mode returns for the current directory.
			if (listView.SelectedIndices.Count <= 0)
				return txtLocation.Text;

			// Selection
			string fullName = txtLocation.Text;
			char ch = '\\';	// Assume backslash by default
			// The separator already in the path is reused: "/a/b" with item "c.txt" gives
			// "/a/b/c.txt", while "/" with "c.txt" gives "/c.txt" because the slash is already
			// last.
			int slashPos = txtLocation.Text.LastIndexOfAny(new char[] { '\\', '/' });
			if (slashPos != -1)
				ch = txtLocation.Text[slashPos];

			// Check if the string ends with '/' char
			if (slashPos != (txtLocation.Text.Length - 1))
				fullName += ch;

			return (fullName + listView.SelectedItems[0].Text);
		}
		#endregion


		#region Generated code
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.topBox = new System.Windows.Forms.Panel();
			this.labelDesc = new System.Windows.Forms.Label();
			this.labelDecoration = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtLocation = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.btnUpDirectory = new System.Windows.Forms.Button();
			this.upDirToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.topBox.SuspendLayout();
			this.SuspendLayout();
			//
			// topBox
			//
			this.topBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.topBox.BackColor = System.Drawing.Color.White;
			this.topBox.Controls.Add(this.labelDesc);
			this.topBox.Location = new System.Drawing.Point(0, 0);
			this.topBox.Name = "topBox";
			this.topBox.Size = new System.Drawing.Size(420, 53);
			this.topBox.TabIndex = 0;
			//
			// labelDesc
			//
			this.labelDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelDesc.Location = new System.Drawing.Point(16, 12);
			this.labelDesc.Name = "labelDesc";
			this.labelDesc.Size = new System.Drawing.Size(370, 48);
			this.labelDesc.TabIndex = 1;
			this.labelDesc.Text = "Select remote location.";
			//
			// labelDecoration
			//
			this.labelDecoration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelDecoration.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelDecoration.Location = new System.Drawing.Point(-1, 54);
			this.labelDecoration.Name = "labelDecoration";
			this.labelDecoration.Size = new System.Drawing.Size(420, 1);
			this.labelDecoration.TabIndex = 2;
			//
			// label1
			//
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(3, 65);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Location:";
			//
			// txtLocation
			//
			this.txtLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtLocation.Location = new System.Drawing.Point(67, 63);
			this.txtLocation.Name = "txtLocation";
			this.txtLocation.Size = new System.Drawing.Size(304, 21);
			this.txtLocation.TabIndex = 4;
			this.txtLocation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtLocation_KeyPress);
			this.txtLocation.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.txtLocation_PreviewKeyDown);
			//
			// btnOK
			//
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOK.Location = new System.Drawing.Point(250, 327);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(328, 327);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// listView
			//
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listView.Location = new System.Drawing.Point(8, 90);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(392, 231);
			this.listView.TabIndex = 6;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = View.List;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
			//
			// btnUpDirectory
			//
			this.btnUpDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUpDirectory.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnUpDirectory.Location = new System.Drawing.Point(377, 63);
			this.btnUpDirectory.Name = "btnUpDirectory";
			this.btnUpDirectory.Size = new System.Drawing.Size(23, 22);
			this.btnUpDirectory.TabIndex = 5;
			this.btnUpDirectory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnUpDirectory.Click += new System.EventHandler(this.btnUpDirectory_Click);
			//
			// upDirToolTip
			//
			this.upDirToolTip.AutoPopDelay = 3000;
			this.upDirToolTip.InitialDelay = 300;
			this.upDirToolTip.ReshowDelay = 100;
			//
			// FtpBrowse
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 359);
			this.Controls.Add(this.btnUpDirectory);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtLocation);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelDecoration);
			this.Controls.Add(this.topBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(416, 361);
			this.Name = "FtpBrowse";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FTP Browser";
			this.topBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void listView_DoubleClick(object sender, EventArgs e)
		{
			if (listView.SelectedItems.Count > 0)
			{
				ListViewItem item = listView.SelectedItems[0];
				// Any item not showing the file image is treated as a folder and entered; a file
				// confirms the dialog as OK does.
				if (item.ImageIndex != 1)
					ChangeDirectory(item.Text);
				else
					this.btnOK_Click(null, null);
			}
		}

		private void listView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_isFileMode)
			{
				btnOK.Enabled = true;
				return;
			}

			if (listView.SelectedItems.Count == 0)
			{
				btnOK.Enabled = false;
				return;
			}

			// In file mode only an item with the file image enables OK.
			btnOK.Enabled = (listView.SelectedItems[0].ImageIndex == 1);
		}

		void RefreshDisplay()
		{
			try
			{
				// The || short-circuits, so the list is refilled only when the location could be
				// read.
				if (!FillLocation() || !FillListViewWithCurrentDirectory())
					UtilsUI.ShowException(Res.FileTransfer.UnableToProcessTheRequest);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private void txtLocation_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Enter is delivered to the text box so that KeyPress sees it.
			if (e.KeyCode == Keys.Enter)
				e.IsInputKey = true;
		}

		private void txtLocation_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter moves to the typed path, and marking the key handled stops further default
			// handling of it.
			if (e.KeyChar == '\r')
			{
				this.ChangeDirectory(txtLocation.Text);
				e.Handled = true;
			}
		}

		void _GetListing(out string[] folderNames, out string[] fileNames)
		{
			ArrayList folders = new ArrayList();
			ArrayList files = new ArrayList();

			// Lists the directory the client reports as current, so it must run after any
			// SetWorkingDirectory.
			IFileInfo[] contents = ftpClient.GetListing(ftpClient.GetWorkingDirectory(), true, true);

			foreach (IFileInfo fi in contents)
			{
				if (fi.IsDirectory)
					folders.Add(fi.Name);
				else
					files.Add(fi.Name);
			}

			// The arrays are empty, not null, when the directory has no entries of that kind.
			folderNames = (string[])folders.ToArray(typeof(string));
			fileNames = (string[])files.ToArray(typeof(string));
		}
	}
}

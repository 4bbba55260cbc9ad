/*
 * A modal browser for a remote file system reached through IFtpClient. In file mode the user must
 * pick a file; in directory mode any current location can be chosen. Each refresh reads the
 * server's working directory into the location box, then lists its entries as folders and files.
 * Navigation goes through ChangeDirectory, which sets the working directory on the client and
 * refreshes. OK combines the location text with the selected name, and callers read the result
 * from SelectedLocation.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal class FtpBrowse : System.Windows.Forms.Form
	{
		#region "Member variables"
		/// <summary>
		/// These indices match the order of the images added in the constructor: Dir at 0, File at
		/// 1.
		/// </summary>
		private const int FILE_ICON_INDEX = 1;
		private const int DIR_ICON_INDEX = 0;
		private System.Windows.Forms.Panel topBox;
		private System.Windows.Forms.Label labelDesc;
		private System.Windows.Forms.Label labelDecoration;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnUpDirectory;
        private System.ComponentModel.IContainer components;
		private IFtpClient ftpClient;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView;
		bool m_isFileMode;
		/// <summary>
		/// Set by OK and cleared by Cancel. It stays null unless OK is used.
		/// </summary>
		string m_selectedLocation;
		private System.Windows.Forms.TextBox txtLocation;
        private System.Windows.Forms.ToolTip upDirToolTip;
		#endregion

		public FtpBrowse(IFtpClient ftpClient, bool isFileMode)
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set up images
            btnUpDirectory.Image = WelreRio.SqlServer.SSIS.Res.Sftp.UpDir;
            listView.SmallImageList = new ImageList();
            listView.SmallImageList.Images.Add(WelreRio.SqlServer.SSIS.Res.Sftp.Dir);
            listView.SmallImageList.Images.Add(WelreRio.SqlServer.SSIS.Res.Sftp.File);

            this.ftpClient = ftpClient;
			m_isFileMode = isFileMode;
			// In directory mode OK works at once, because with nothing selected the current
			// location is returned.
			btnOK.Enabled = !m_isFileMode;
            if (m_isFileMode)
                this.Text = WelreRio.SqlServer.SSIS.Res.Sftp.BROWSE_FILE;
            else
                this.Text = WelreRio.SqlServer.SSIS.Res.Sftp.BROWSE_DIR;

            // Get Listing
			RefreshDisplay ();

            upDirToolTip.SetToolTip(this.btnUpDirectory, Res.Sftp.UP_DIR_TOOL_TIP);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region "Private methods"
		/// <summary>
		/// Returns true or throws. Any failure is rewrapped as an ApplicationException, which
		/// RefreshDisplay catches and shows.
		/// </summary>
		public bool FillListViewWithCurrentDirectory()
		{
			listView.Items.Clear ();
			string[] folders = null;
			string[] files = null;

			// Show Waiting Cursor
			WaitCursor wait = new WaitCursor ();
			try
			{
				_GetListing (out folders, out files);
				if (m_isFileMode)
				{
					// Add Files and Folders
					AddFilesAndFolders (folders, files);
				}
				else
				{
					// Only  Folders
					AddFolders (folders);
				}
			}
			catch (Exception e)
			{
				throw new ApplicationException (e.Message, e);
			}
			finally
			{
				wait.Dispose ();
			}

			return true;
		}

		/// <summary>
		/// Folders are added before files, so they appear first in the list.
		/// </summary>
		void AddFilesAndFolders (string[] folders, string[] files)
		{
			this.Cursor = Cursors.WaitCursor;

			//add folders
			AddFolders (folders);

			// add files
			if (files != null && files.Length > 0)
			{
				foreach (string file in files)
				{
					listView.Items.Add (file, FILE_ICON_INDEX);
				}
			}

			this.Cursor = Cursors.Default;
		}

		void AddFolders (string[] folders)
		{
			if (folders != null && folders.Length > 0)
			{
				foreach (string folder in folders)
				{
					listView.Items.Add (folder, DIR_ICON_INDEX);
				}
			}
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_selectedLocation = null;
            
			Close ();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_selectedLocation = GetFullSelectionName ();
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Example: "/home/user" has its last '/' at 5 and becomes "/home". "/home" has it at 0 and
		/// becomes "/". Text with no delimiter also becomes "/".
		/// </summary>
		private void btnUpDirectory_Click(object sender, System.EventArgs e)
		{
			// Alter directory path
			string newPath = txtLocation.Text.Trim ();
			if (newPath == null || newPath.Length == 0)
				return;

			if (newPath == "/")
			{
				UtilsUI.ShowException (Res.Sftp.AtTopDir);
				return;
			}

			// Strip off last section
			char[] delims = {'\\', '/'};
			int pos = newPath.LastIndexOfAny (delims);
			if (pos <= 0)
				newPath = "/";
			else
				newPath = newPath.Substring (0, pos);

			// Change Directory
			txtLocation.Text = newPath;
			// RefreshDisplay later overwrites the box with whatever directory the server reports.
			ChangeDirectory (newPath);
		}

		/// <summary>
		/// Errors are shown, not thrown, so on failure the old listing stays.
		/// </summary>
		void ChangeDirectory (string dir)
		{
			// Change Directory
			try
			{
				ftpClient.SetWorkingDirectory (dir);
				RefreshDisplay ();
			}
			catch (Exception e)
			{
				UtilsUI.ShowException (e.Message);
			}
		}

		/// <summary>
		/// Returns false when the client throws (after showing the message) or reports an empty
		/// directory. RefreshDisplay then skips the listing.
		/// </summary>
		bool FillLocation()
		{
			// Get Working Directory
			string dir = null;
			try
			{
				dir = ftpClient.GetWorkingDirectory ();
			}
			catch (Exception e)
			{
				UtilsUI.ShowException (e.Message);
				return false;
			}


			// Check if string is valid
			if (string.IsNullOrEmpty(dir))
				return false;

            // show remote working directory
            txtLocation.Text = dir;
			return true;
		}

		/// <summary>
		/// Example: location "/home/user" with "a.txt" selected. The last '/' is at 5, which is not
		/// the final index 9, so the result is "/home/user/a.txt". With "/home/user/" nothing is
		/// appended. With no delimiter, '\' is used as the separator.
		/// </summary>
		string GetFullSelectionName ()
		{
			if (listView.SelectedIndices.Count == 0)
				return txtLocation.Text;

            string lastChar = "\\";
            char[] delims = {'\\', '/'};
			int pos = txtLocation.Text.LastIndexOfAny (delims);
			if (pos != -1)
				lastChar = txtLocation.Text [pos].ToString();

            string fullName = txtLocation.Text;
			if (pos != (txtLocation.Text.Length - 1))
				fullName += lastChar;
			
			return fullName + listView.SelectedItems[0].Text;;
		}
		#region "Windows Form Designer generated code"
		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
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
			this.topBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.topBox.BackColor = System.Drawing.Color.White;
			this.topBox.Controls.Add(this.labelDesc);
			this.topBox.Location = new System.Drawing.Point(0, 0);
			this.topBox.Name = "topBox";
			this.topBox.Size = new System.Drawing.Size(420, 53);
			this.topBox.TabIndex = 0;
			// 
			// labelDesc
			// 
			this.labelDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelDesc.Location = new System.Drawing.Point(16, 12);
			this.labelDesc.Name = "labelDesc";
			this.labelDesc.Size = new System.Drawing.Size(370, 48);
			this.labelDesc.TabIndex = 1;
			this.labelDesc.Text = "Select remote location.";
			// 
			// labelDecoration
			// 
			this.labelDecoration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
			this.txtLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 7;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(328, 327);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listView.Location = new System.Drawing.Point(8, 90);
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(392, 231);
			this.listView.TabIndex = 6;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.List;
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

		/// <summary>
		/// A file works as OK. A folder passes only its item name to ChangeDirectory.
		/// </summary>
		private void listView_DoubleClick(object sender, System.EventArgs e)
		{
			// Check if selection is made.
			if (listView.SelectedItems.Count == 0)
				return;
			ListViewItem item = listView.SelectedItems [0];

			// it is a file. Just return.
			if (item.ImageIndex == FILE_ICON_INDEX)
			{
				btnOK_Click (null, null);
				return;
			}
			
			// it is a folder. - Alter the working directory by adding the folder
			ChangeDirectory (item.Text);
		}

		/// <summary>
		/// In file mode OK is enabled only while a file item is selected.
		/// </summary>
		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_isFileMode == false)
			{
				btnOK.Enabled = true;
				return;
			}
			if (listView.SelectedItems.Count == 0)
			{
				btnOK.Enabled = false;
				return;
			}
            btnOK.Enabled = (listView.SelectedItems[0].ImageIndex == FILE_ICON_INDEX);
        }

		/// <summary>
		/// FillLocation runs first and short-circuits, so the box and the listing describe the same
		/// directory.
		/// </summary>
		void RefreshDisplay ()
		{
			try
			{
				if (!FillLocation () || !FillListViewWithCurrentDirectory ())
					UtilsUI.ShowException (Res.Sftp.UnableToProcessTheRequest);
			}
			catch (Exception e)
			{
				UtilsUI.ShowException(e);
			}
		}

		/// <summary>
		/// This makes Enter go to the text box's navigation instead of firing the form's
		/// AcceptButton, OK.
		/// </summary>
		private void txtLocation_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Enter is delivered to the text box so that KeyPress sees it.
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
				e.IsInputKey = true;
		}

		private void txtLocation_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				ChangeDirectory (txtLocation.Text);
				// Marking the key handled keeps the carriage return out of the text.
				e.Handled = true;
			}
		}
		#endregion

		#region "Internal Functions"
		/// <summary>
		/// Lists the working directory, splitting entry names by IsDirectory. The listing holds
		/// names only, not paths.
		/// </summary>
		void _GetListing (out string[] folderNames, out string[] fileNames)
		{
			ArrayList folderArray = new ArrayList ();
			ArrayList fileArray = new ArrayList ();
            
            // Get Listing
			IFileInfo[] files = ftpClient.GetListing (ftpClient.GetWorkingDirectory (), true, true);
			foreach (IFileInfo info in files)
			{
				ArrayList obj = (info.IsDirectory ? folderArray : fileArray);
				obj.Add (info.Name);
			}

            // Copy to output array
            folderNames = (string [])folderArray.ToArray (typeof (string));
			fileNames = (string [])fileArray.ToArray (typeof (string));
		}

		#endregion
		#region "Public properties"
		/// <summary>
		/// Null after Cancel or any close without OK.
		/// </summary>
		public string SelectedLocation
		{
			get {return m_selectedLocation;}
		}
		#endregion
	}
}

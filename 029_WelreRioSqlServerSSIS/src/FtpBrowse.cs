/*
 * Implements a Windows Forms dialog that browses a remote store through an IFtpClient. It lets the
 * user pick a file or folder path, or, when not in picker mode, create folders, upload, rename,
 * delete and download. Setting SelectedLocation reloads the view: Refresh calls UpdateFileList,
 * which calls PopulateRemoteItems to fill the shared folderItems and fileItems arrays. The virtual
 * list view then pulls its rows from those arrays by index, folders first. Uploads from the menu,
 * from managed drag and drop and from raw shell drops all end in UploadSelectedItems, which
 * reloads and reselects the last uploaded file. The showDirOnlyInfileMode flag switches between
 * picking (OK shown, management off) and managing (Done only, menu and drops on).
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataWarehouse.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Modal browser form; the chosen path is read back through SelectedLocation after the dialog
    /// closes with OK.
    /// </summary>
    internal sealed class FtpBrowse : Form
    {
        /// <summary>
        /// Registers or unregisters the list view's native window for shell file drops;
        /// ShellFileDropTarget calls it whenever its enabled state or the window handle changes.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern void DragAcceptFiles(IntPtr hwnd, bool fAccept);

        /// <summary>
        /// Passing uint.MaxValue as the index returns the number of dropped files, and passing a
        /// null buffer returns a name's length without its terminating null; GetDroppedPaths uses
        /// both forms.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, uint cch);

        /// <summary>
        /// Releases the drop handle once the drop has been read; ShellFileDropDispatch calls it in
        /// a finally block so the handle is released on every path.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern void DragFinish(IntPtr hDrop);

        private Panel panel1;
        private Label label2;
        private Label label1;
        private Button buttonUp;
        private Button buttonOK;
        private Button buttonCancel;
        private Button buttonLocation;
        private Button buttonManageFiles;
        private IContainer components;
        /// <summary>
        /// Remote connection used for listing, transfers and file operations; the form uses it but
        /// never disposes it.
        /// </summary>
        private IFtpClient client;
        private Label label3;
        private ListView fileListView;
        /// <summary>
        /// Decides which kinds of entry can be confirmed with OK and, for Folders mode combined
        /// with picker mode, whether files are listed at all.
        /// </summary>
        private FtpBrowseMode mode;
        /// <summary>
        /// When true, each row's name is checked for characters Windows paths cannot hold and is
        /// shown in dark red with a warning tooltip.
        /// </summary>
        private bool useNewFolderUploadDownload;
        /// <summary>
        /// True puts the form in picker mode: OK is visible and is the accept button, while
        /// management actions, keys and drops are disabled. False gives management mode, where the
        /// cancel button reads Done.
        /// </summary>
        private bool showDirOnlyInfileMode;
        private TextBox tbLocation;
        private ToolTip toolTip;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem createNewFolderMenuItem;
        private ToolStripMenuItem uploadFilesMenuItem;
        private ToolStripMenuItem uploadFolderMenuItem;
        private ToolStripMenuItem renameMenuItem;
        private ToolStripMenuItem deleteMenuItem;
        private ToolStripMenuItem downloadMenuItem;
        /// <summary>
        /// Sorted folder entries of the current location; they take virtual indices 0 to Length-1
        /// ahead of the files. Both arrays stay null until the first successful reload.
        /// </summary>
        private RemoteListItem[] folderItems;
        /// <summary>
        /// Sorted file entries; virtual index i maps to fileItems[i - folderItems.Length].
        /// </summary>
        private RemoteListItem[] fileItems;
        /// <summary>
        /// Native hook for shell drops on the list view; it is created in the constructor before
        /// UpdateManageListMode so that its Enabled state can be set there.
        /// </summary>
        private ShellFileDropTarget shellDropTarget;

        /// <summary>
        /// Browses in Mixed mode, accepting files or folders, in management mode with the name
        /// check off.
        /// </summary>
        public FtpBrowse(IFtpClient client)
            : this(client, FtpBrowseMode.Mixed, false, false)
        {
        }

        /// <summary>
        /// Used for picking a path in a given mode; the flag passed here turns on the
        /// forbidden-character check, and picker mode is always set.
        /// </summary>
        public FtpBrowse(IFtpClient client, FtpBrowseMode mode, bool showDirOnlyInfileMode = false)
            : this(client, mode, showDirOnlyInfileMode, true)
        {
        }

        /// <summary>
        /// The public constructors pass their last two arguments in the opposite order to these
        /// parameters: the one-argument overload sets both to false, and the mode overload (the
        /// property editor's) passes its flag on as useNewFolderUploadDownload and sets
        /// showDirOnlyInfileMode to true, so that OK is shown. Change the order of these parameters
        /// only together with both callers.
        /// </summary>
        private FtpBrowse(IFtpClient client, FtpBrowseMode mode, bool useNewFolderUploadDownload, bool showDirOnlyInfileMode)
        {
            // Must run first, because every control reference used below is created inside it.
            InitializeComponent();

            buttonUp.Image = Res.FileTransferUI.UpDir;
            buttonLocation.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialRefresh);
            buttonManageFiles.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialManage);

            InitializeListActionIcons();

            // Hooks the list view's native window now, so the drop registration can follow handle
            // creation from the start.
            shellDropTarget = new ShellFileDropTarget(this, fileListView);

            // Image order is part of the contract: index 0 marks a folder and index 1 a file, and
            // selection, menu and OK-button logic test ImageIndex against these values.
            this.fileListView.SmallImageList = new ImageList();
            this.fileListView.SmallImageList.Images.Add(Res.FileTransferUI.Dir);
            this.fileListView.SmallImageList.Images.Add(Res.FileTransferUI.File);

            this.client = client;
            this.useNewFolderUploadDownload = useNewFolderUploadDownload;
            this.fileListView.ShowItemToolTips = true;
            this.mode = mode;
            this.showDirOnlyInfileMode = showDirOnlyInfileMode;

            // Applies picker or management mode to the menu, drop targets and buttons now that the
            // mode flag is stored.
            UpdateManageListMode();

            // In Files mode a file must be selected before OK is possible; in the other modes the
            // typed location alone can be confirmed.
            this.buttonOK.Enabled = this.mode != FtpBrowseMode.Files;

            if (this.mode == FtpBrowseMode.Files)
            {
                Text = Res.FileTransferUI.BROWSE_FILE;
            }
            else if (this.mode == FtpBrowseMode.Folders)
            {
                Text = Res.FileTransferUI.BROWSE_DIR;
            }
            else
            {
                Text = Res.FileTransferUI.BROWSE_MIXED;
            }

            toolTip.SetToolTip(buttonUp, Res.FileTransferUI.UP_DIR_TOOL_TIP);
            toolTip.SetToolTip(buttonLocation, Res.FileTransferUI.REFRESH_TIP);
            toolTip.SetToolTip(buttonManageFiles, Res.FileTransferUI.FILE_MANAGEMENT_TIP);

            // Virtual mode is switched on last; VirtualListSize is still 0, so the retrieve
            // handler is not called before the first reload fills folderItems and fileItems.
            fileListView.VirtualMode = true;
            fileListView.RetrieveVirtualItem += FileListView_RetrieveVirtualItem;
            fileListView.SearchForVirtualItem += FileListView_SearchForVirtualItem;
        }

        /// <summary>
        /// Sets the browsed location from a path that may name a file; a null path throws on the
        /// first call.
        /// </summary>
        public void SetSelectedDirectory(string fullPath)
        {
            // A path ending in the separator is already a folder and is used as it is.
            if (fullPath.EndsWith(Constants.PathSeparator))
            {
                this.SelectedLocation = fullPath;
            }
            else
            {
                // Searches back from the last character for any separator character and keeps
                // everything up to and including it, dropping the file name. Taking / as the
                // separator, "dir/sub/a.txt" becomes "dir/sub/". With no separator the index is -1
                // and the result is an empty location.
                var separatorIndex = fullPath.LastIndexOfAny(Constants.PathSeparator.ToCharArray(), fullPath.Length - 1);
                this.SelectedLocation = fullPath.Substring(0, separatorIndex + 1);
            }
        }

        /// <summary>
        /// The location text box is the single store of the current remote folder; rows, display
        /// names and upload targets are all derived from it.
        /// </summary>
        public string SelectedLocation
        {
            get => this.tbLocation.Text;
            set
            {
                // Writing here reloads the listing from the server at once; code that only needs
                // to change the text without a reload writes tbLocation.Text directly.
                this.tbLocation.Text = value;
                this.Refresh();
            }
        }


        /// <summary>
        /// Applies showDirOnlyInfileMode to the controls; the null checks let it run whatever
        /// controls exist at the time.
        /// </summary>
        private void UpdateManageListMode()
        {
            if (this.fileListView != null)
            {
                this.fileListView.ContextMenuStrip = this.showDirOnlyInfileMode ? null : this.listContextMenu;
            }

            this.SetManageListEnabled(!this.showDirOnlyInfileMode);

            if (this.buttonManageFiles != null)
            {
                this.buttonManageFiles.Enabled = !this.showDirOnlyInfileMode;
                this.buttonManageFiles.Visible = !this.showDirOnlyInfileMode;
            }

            if (this.buttonOK != null)
            {
                this.buttonOK.Visible = this.showDirOnlyInfileMode;
                // In management mode no button accepts Enter, so Enter in the list does not close
                // the form.
                this.AcceptButton = (IButtonControl)(this.showDirOnlyInfileMode ? this.buttonOK : null);
            }

            if (this.buttonCancel != null)
            {
                this.buttonCancel.Text = this.showDirOnlyInfileMode ? Res.FileTransferUI.CANCEL_BUTTON : Res.FileTransferUI.DONE_BUTTON;
            }
        }



        /// <summary>
        /// Builds the row for a virtual index on demand. With 3 folders and 5 files, index 4 gives
        /// fileItems[1] with the file icon.
        /// </summary>
        private void FileListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            var item = new ListViewItem();
            RemoteListItem remoteItem;

            if (this.folderItems.Length > e.ItemIndex)
            {
                remoteItem = this.folderItems[e.ItemIndex];
                item.ImageIndex = 0;
            }
            else
            {
                remoteItem = this.fileItems[e.ItemIndex - this.folderItems.Length];
                item.ImageIndex = 1;
            }

            // The Tag keeps the full remote path, with the trailing separator for folders, and
            // selection and actions read it. The visible text drops the trailing separator and the
            // current location prefix.
            item.Tag = remoteItem.GetName();
            item.Text = ((string)item.Tag).TrimEnd(Constants.PathSeparator.ToCharArray());

            if (item.Text.StartsWith(this.SelectedLocation))
            {
                item.Text = item.Text.Substring(this.SelectedLocation.Length);
            }

            string toolTipText = string.Empty;

            if (useNewFolderUploadDownload)
            {
                // Only the displayed relative name is tested, so characters in the current
                // location itself do not mark a row.
                if (Utils.HasForbiddenWindowsPathChars(item.Text))
                {
                    item.ForeColor = Color.DarkRed;
                    toolTipText = Res.FileTransferUI.WarningProblematicPathCharacters;
                }
                else
                {
                    item.ForeColor = Color.Black;
                }
            }

            // Folders carry at most the character warning; files also get the metadata tooltip,
            // which is built on first use and appended after a blank line when a warning exists.
            if (item.ImageIndex == 1)
            {
                string fileToolTip = remoteItem.ToolTipText;

                if (!string.IsNullOrEmpty(fileToolTip))
                {
                    if (string.IsNullOrEmpty(toolTipText))
                    {
                        toolTipText = fileToolTip;
                    }
                    else
                    {
                        toolTipText += Environment.NewLine + Environment.NewLine + fileToolTip;
                    }
                }
            }

            item.ToolTipText = toolTipText;
            e.Item = item;
        }

        /// <summary>
        /// Serves keyboard type-ahead for the virtual list by matching typed text against the same
        /// relative names the rows show.
        /// </summary>
        private void FileListView_SearchForVirtualItem(object sender, SearchForVirtualItemEventArgs e)
        {
            if (this.folderItems == null || this.fileItems == null)
            {
                return;
            }

            int itemCount = this.folderItems.Length + this.fileItems.Length;

            if (itemCount == 0 || string.IsNullOrEmpty(e.Text))
            {
                return;
            }

            int step = e.Direction == SearchDirectionHint.Up ? -1 : 1;
            int searchIndex = e.StartIndex;

            // An out-of-range start index is moved to the first item when searching down or to the
            // last item when searching up.
            if (searchIndex < 0 || searchIndex >= itemCount)
            {
                searchIndex = step > 0 ? 0 : itemCount - 1;
            }

            // Visits each item at most once and wraps at both ends. With 4 items, a start of 3 and
            // direction down, it checks 3, 0, 1, 2; if nothing matches, e.Index is left as it was.
            for (int checkedItems = 0; checkedItems < itemCount; checkedItems++)
            {
                var remoteItem = searchIndex < this.folderItems.Length
                    ? this.folderItems[searchIndex]
                    : this.fileItems[searchIndex - this.folderItems.Length];

                string itemName = remoteItem.GetName().TrimEnd(Constants.PathSeparator.ToCharArray());

                if (itemName.StartsWith(this.SelectedLocation))
                {
                    itemName = itemName.Substring(this.SelectedLocation.Length);
                }

                // A prefix search compares only the start of the name; any other search matches
                // the text anywhere in the name, ignoring case under the current culture.
                bool matches = e.IsPrefixSearch
                    ? itemName.StartsWith(e.Text, StringComparison.CurrentCultureIgnoreCase)
                    : itemName.IndexOf(e.Text, StringComparison.CurrentCultureIgnoreCase) >= 0;

                if (matches)
                {
                    e.Index = searchIndex;
                    return;
                }

                searchIndex += step;

                if (searchIndex < 0)
                {
                    searchIndex = itemCount - 1;
                }
                else if (searchIndex >= itemCount)
                {
                    searchIndex = 0;
                }
            }
        }

        /// <summary>
        /// The shell drop hook is released together with the designer components, which removes its
        /// handle events and drop registration from the list view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                if (shellDropTarget != null)
                {
                    shellDropTarget.Dispose();
                    shellDropTarget = null;
                }

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reloads the current location into the virtual list. Selection and items are cleared
        /// first so that no stale virtual index survives the change of VirtualListSize.
        /// </summary>
        private bool UpdateFileList()
        {
            this.fileListView.SelectedIndices.Clear();
            this.fileListView.Items.Clear();

            using (new WaitCursor())
            {
                try
                {
                    fileListView.BeginUpdate();

                    // Replaces the shared arrays before VirtualListSize is set, so every index the
                    // list view asks for afterwards falls inside the new arrays.
                    PopulateRemoteItems(out folderItems, out fileItems);

                    // A folder picker hides files entirely, so they can neither be selected nor
                    // counted.
                    if (this.mode == FtpBrowseMode.Folders && this.showDirOnlyInfileMode)
                    {
                        fileItems = new RemoteListItem[0];
                    }

                    this.fileListView.VirtualListSize = this.folderItems.Length + this.fileItems.Length;

                    if (this.fileListView.VirtualListSize > 0)
                    {
                        this.fileListView.EnsureVisible(0);
                    }
                }
                catch (Exception e)
                {
                    // Any failure, such as a listing error from the client, is rethrown as an
                    // ApplicationException carrying the same message; Refresh catches it and shows
                    // it.
                    throw new ApplicationException(e.Message, e);
                }
                finally
                {
                    // EndUpdate runs in finally so that the list view is never left frozen after a
                    // failed reload.
                    fileListView.EndUpdate();
                }
            }

            return true;
        }

        private void buttonCancel_Click(System.Object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes the selection into the text box directly rather than through SelectedLocation, so
        /// accepting does not trigger another server reload; the caller then reads it back from
        /// SelectedLocation.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.tbLocation.Text = GetSelection();

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Moves to the parent folder of the typed location; an empty location or the bare
        /// separator is treated as the top and only shows a message.
        /// </summary>
        private void buttonUp_Click(System.Object sender, System.EventArgs e)
        {
            string sFull = this.SelectedLocation.Trim();

            if (sFull == string.Empty || sFull == Constants.PathSeparator)
            {
                UtilsUI.ShowException(Res.FileTransferUI.AtTopDir);
                return;
            }

            // Starting the backward search at Length-2 skips the trailing separator. Taking / as
            // the separator, "a/b/" searches from index 2, finds the separator at 1 and gives
            // "a/". Without any earlier separator the result is empty.
            int nIndex = sFull.LastIndexOfAny(Constants.PathSeparator.ToCharArray(), sFull.Length - 2);
            this.SelectedLocation = sFull.Substring(0, nIndex + 1);
        }

        /// <summary>
        /// Returns the selected row's full remote path, or the typed location when nothing is
        /// selected.
        /// </summary>
        private string GetSelection()
        {
            return this.fileListView.SelectedIndices.Count == 0
                ? this.tbLocation.Text
                : (string)GetSelectedItem().Tag;
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Only a client whose runtime type is exactly the REST connection has its file cache
            // dropped before reloading; subclasses and other clients are reloaded as they are.
            if (client.GetType() == typeof(WelreRio.Rest.Connection))
            {
                ((WelreRio.Rest.Connection)client).ClearFileCache();
            }

            this.Refresh();
        }

        /// <summary>
        /// Opens the management menu just below the button, the same menu the list view shows on
        /// right-click.
        /// </summary>
        private void buttonList_Click(object sender, EventArgs e)
        {
            listContextMenu.Show(buttonManageFiles, 0, buttonManageFiles.Height);
        }

        private void InitializeListActionIcons()
        {
            createNewFolderMenuItem.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialCreateNewFolder);
            uploadFilesMenuItem.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialUploadFile);
            uploadFolderMenuItem.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialUploadFolder);
            renameMenuItem.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialRename);
            deleteMenuItem.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialDelete);
            downloadMenuItem.Image = CreateMaterialIcon(Res.FileTransferUI.MaterialDownload);
        }

        /// <summary>
        /// Draws the source image into a new 16 by 16 bitmap so that menu and button icons share
        /// one size whatever the resource size.
        /// </summary>
        private static Image CreateMaterialIcon(Image source)
        {
            return new Bitmap(source, 16, 16);
        }

        /// <summary>
        /// Gives folders a trailing separator so that their paths can be used directly as a
        /// location and can be told apart from files by the string alone.
        /// </summary>
        private static string GetNormalizedPath(IFileInfo fileInfo)
        {
            string fullName = fileInfo.FullName;

            if (fileInfo.IsDirectory && !fullName.EndsWith(Constants.PathSeparator))
            {
                fullName += Constants.PathSeparator;
            }

            return fullName;
        }

        /// <summary>
        /// Builds the multi-line file tooltip; lines whose value is empty or whitespace are left
        /// out, so an entry with no metadata gets an empty tooltip.
        /// </summary>
        private static string BuildToolTipText(IFileInfo fileInfo)
        {
            StringBuilder toolTipText = new StringBuilder();

            AppendToolTipLine(toolTipText, Res.FileTransferUI.ToolTipName, fileInfo.Name);
            AppendToolTipLine(toolTipText, Res.FileTransferUI.ToolTipPath, fileInfo.FullName);

            // A negative size is left out rather than formatted.
            if (fileInfo.Size >= 0)
            {
                AppendToolTipLine(toolTipText, Res.FileTransferUI.ToolTipSize, FormatFileSize(fileInfo.Size));
            }

            AppendToolTipLine(toolTipText, Res.FileTransferUI.ToolTipModified, FormatToolTipDateTime(fileInfo.ModifiedTime));
            AppendToolTipLine(toolTipText, Res.FileTransferUI.ToolTipCreated, FormatToolTipDateTime(fileInfo.CreatedTime));
            AppendToolTipLine(toolTipText, Res.FileTransferUI.ToolTipHash, fileInfo.Hash);

            return toolTipText.ToString();
        }

        /// <summary>
        /// Puts a line break only between lines, so the text never starts or ends with an empty
        /// line.
        /// </summary>
        private static void AppendToolTipLine(StringBuilder toolTipText, string label, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if (toolTipText.Length > 0)
            {
                toolTipText.AppendLine();
            }

            toolTipText.Append(label);
            toolTipText.Append(": ");
            toolTipText.Append(value);
        }

        /// <summary>
        /// An unset date gives an empty string, which AppendToolTipLine then drops, so unset dates
        /// produce no tooltip line.
        /// </summary>
        private static string FormatToolTipDateTime(DateTime value)
        {
            if (value == DateTime.MinValue || value.Ticks == 0)
            {
                return string.Empty;
            }

            return value.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Under 1024 bytes, 500 gives "500 B". Otherwise the value is divided by 1024 until it
        /// falls below 1024 or reaches PB. 1536 gives "1.5 KB (1,536 B)" with the digits and
        /// separators of the current culture.
        /// </summary>
        private static string FormatFileSize(long bytes)
        {
            string[] sizeSuffixes = { "B", "KB", "MB", "GB", "TB", "PB" };

            if (bytes < 1024)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", bytes, sizeSuffixes[0]);
            }

            double size = bytes;
            int suffixIndex = 0;

            while (size >= 1024 && suffixIndex < sizeSuffixes.Length - 1)
            {
                size /= 1024;
                suffixIndex++;
            }

            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1} ({2:N0} B)", size, sizeSuffixes[suffixIndex], bytes);
        }




        /// <summary>
        /// Lays out and wires the controls. Enter in the location box is marked as an input key so
        /// that OnKeyPress reloads the list instead of triggering the accept button.
        /// Double-clicking a folder row navigates into it; double-clicking a file row in picker
        /// mode, outside Folders mode, accepts it. Delete and F2 without modifiers delete or
        /// rename, but only in management mode. The upload-files item uploads the chosen local
        /// files to the selected folder or to the current location and shows any error.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbLocation = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonLocation = new System.Windows.Forms.Button();
            this.buttonManageFiles = new System.Windows.Forms.Button();
            this.fileListView = new System.Windows.Forms.ListView();
            this.buttonUp = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.listContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createNewFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.listContextMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                                        System.Windows.Forms.AnchorStyles.Left) |
                                                                       System.Windows.Forms.AnchorStyles.Right));
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(420, 53);
            this.panel1.TabIndex = 0;
            //
            // label1
            //
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                                       System.Windows.Forms.AnchorStyles.Left) |
                                                                      System.Windows.Forms.AnchorStyles.Right));
            this.label1.Location = new System.Drawing.Point(16, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(370, 48);
            this.label1.TabIndex = 1;
            this.label1.Text = "FileTransferUI.SelectFileOrDirectory#";
            //
            // label2
            //
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                                       System.Windows.Forms.AnchorStyles.Left) |
                                                                      System.Windows.Forms.AnchorStyles.Right));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(-1, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(420, 1);
            this.label2.TabIndex = 2;
            //
            // label3
            //
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(3, 65);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 16);
            this.label3.TabIndex = 3;
            this.label3.Text = "FileTransferUI.Location#";
            //
            // tbLocation
            //
            this.tbLocation.AcceptsReturn = true;
            this.tbLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                                            System.Windows.Forms.AnchorStyles.Left) |
                                                                           System.Windows.Forms.AnchorStyles.Right));
            this.tbLocation.Location = new System.Drawing.Point(67, 63);
            this.tbLocation.Multiline = true;
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.Size = new System.Drawing.Size(304, 21);
            this.tbLocation.TabIndex = 4;
            this.tbLocation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            this.tbLocation.PreviewKeyDown += (a, b) => b.IsInputKey |= b.KeyCode == Keys.Return;
            //
            // buttonOK
            //
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom |
                                                                         System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Enabled = false;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(250, 327);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(72, 24);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = "FileTransferUI.OK#";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            //
            // buttonCancel
            //
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom |
                                                                             System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(328, 327);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 24);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = "FileTransferUI.Cancel#";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            //
            // buttonLocation
            //
            this.buttonLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom |
                                                                               System.Windows.Forms.AnchorStyles.Left));
            this.buttonLocation.AutoSize = true;
            this.buttonLocation.Location = new System.Drawing.Point(8, 327);
            this.buttonLocation.Name = "buttonLocation";
            this.buttonLocation.Size = new System.Drawing.Size(24, 24);
            this.buttonLocation.TabIndex = 9;
            this.buttonLocation.Click += new System.EventHandler(this.buttonRefresh_Click);
            //
            // buttonManageFiles
            //
            this.buttonManageFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom |
                                                                                 System.Windows.Forms.AnchorStyles.Left));
            this.buttonManageFiles.AutoSize = true;
            this.buttonManageFiles.Location = new System.Drawing.Point(38, 327);
            this.buttonManageFiles.Name = "buttonManageFiles";
            this.buttonManageFiles.Size = new System.Drawing.Size(24, 24);
            this.buttonManageFiles.TabIndex = 10;
            this.buttonManageFiles.Click += new System.EventHandler(this.buttonList_Click);
            //
            // fileListView
            //
            this.fileListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top |
                                                                               System.Windows.Forms.AnchorStyles.Bottom) |
                                                                              System.Windows.Forms.AnchorStyles.Left) |
                                                                             System.Windows.Forms.AnchorStyles.Right)));
            this.fileListView.Location = new System.Drawing.Point(8, 90);
            this.fileListView.MultiSelect = false;
            this.fileListView.Name = "fileListView";
            this.fileListView.Size = new System.Drawing.Size(392, 231);
            this.fileListView.TabIndex = 6;
            this.fileListView.UseCompatibleStateImageBehavior = false;
            this.fileListView.View = System.Windows.Forms.View.List;
            this.fileListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.FileListView_DragDrop);
            this.fileListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.FileListView_DragEnter);
            this.fileListView.DragOver += new System.Windows.Forms.DragEventHandler(this.FileListView_DragOver);
            this.fileListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FileListView_MouseDown);
            this.fileListView.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            this.fileListView.DoubleClick += (a, b) =>
            {
                if (fileListView.SelectedIndices.Count == 0)
                {
                    return;
                }

                var dir = GetSelectedItem().ImageIndex == 1;

                if (showDirOnlyInfileMode & dir && mode != FtpBrowseMode.Folders)
                {
                    tbLocation.Text = GetSelection();
                    DialogResult = DialogResult.OK;
                }
                else if (!dir)
                {
                    SelectedLocation = GetSelection();
                }
            };
            this.fileListView.KeyDown += (a, b) =>
            {
                if (b.Modifiers != Keys.None || showDirOnlyInfileMode)
                {
                    return;
                }

                if (b.KeyCode == Keys.Delete)
                {
                    FileListView_DeleteSelected(a, b);
                }
                else if (b.KeyCode == Keys.F2)
                {
                    FileListView_RenameSelected(a, b);
                }
                else
                {
                    return;
                }

                b.Handled = true;
                b.SuppressKeyPress = true;
            };
            //
            // buttonUp
            //
            this.buttonUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top |
                                                                         System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonUp.Location = new System.Drawing.Point(377, 63);
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.Size = new System.Drawing.Size(23, 22);
            this.buttonUp.TabIndex = 5;
            this.buttonUp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
            //
            // toolTip
            //
            this.toolTip.AutoPopDelay = 3000;
            this.toolTip.InitialDelay = 300;
            this.toolTip.ReshowDelay = 100;
            //
            // listContextMenu
            //
            this.listContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.createNewFolderMenuItem,
                this.uploadFilesMenuItem,
                this.uploadFolderMenuItem,
                this.renameMenuItem,
                this.deleteMenuItem,
                this.downloadMenuItem});
            this.listContextMenu.Name = "listContextMenu";
            this.listContextMenu.Size = new System.Drawing.Size(181, 92);
            this.listContextMenu.Opening += ListContextMenu_Opening;
            //
            // createNewFolderMenuItem
            //
            this.createNewFolderMenuItem.Name = "createNewFolderMenuItem";
            this.createNewFolderMenuItem.Size = new System.Drawing.Size(180, 22);
            this.createNewFolderMenuItem.Text = "FileTransferUI.MenuCreateNewFolder#";
            this.createNewFolderMenuItem.Click += new System.EventHandler(this.CreateNewFolderSelected);
            //
            // uploadFilesMenuItem
            //
            this.uploadFilesMenuItem.Name = "uploadFilesMenuItem";
            this.uploadFilesMenuItem.Size = new System.Drawing.Size(180, 22);
            this.uploadFilesMenuItem.Text = "FileTransferUI.MenuUploadFiles#";
            this.uploadFilesMenuItem.Click += (a, b) =>
            {
                using (var openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Multiselect = true;

                    if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    try
                    {
                        UploadSelectedItems(openFileDialog.FileNames, GetSelectedUploadTargetPath());
                    }
                    catch (Exception ex)
                    {
                        UtilsUI.ShowException(ex);
                    }
                }
            };
            //
            // uploadFolderMenuItem
            //
            this.uploadFolderMenuItem.Name = "uploadFolderMenuItem";
            this.uploadFolderMenuItem.Size = new System.Drawing.Size(180, 22);
            this.uploadFolderMenuItem.Text = "FileTransferUI.MenuUploadFolder#";
            this.uploadFolderMenuItem.Click += new System.EventHandler(this.UploadFolderSelected);
            //
            // renameMenuItem
            //
            this.renameMenuItem.Name = "renameMenuItem";
            this.renameMenuItem.Size = new System.Drawing.Size(180, 22);
            this.renameMenuItem.Text = "FileTransferUI.MenuRename#";
            this.renameMenuItem.Click += new System.EventHandler(this.FileListView_RenameSelected);
            //
            // deleteMenuItem
            //
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.Size = new System.Drawing.Size(180, 22);
            this.deleteMenuItem.Text = "FileTransferUI.MenuDelete#";
            this.deleteMenuItem.Click += new System.EventHandler(this.FileListView_DeleteSelected);
            //
            // downloadMenuItem
            //
            this.downloadMenuItem.Name = "downloadMenuItem";
            this.downloadMenuItem.Size = new System.Drawing.Size(180, 22);
            this.downloadMenuItem.Text = "FileTransferUI.MenuDownload#";
            this.downloadMenuItem.Click += new System.EventHandler(this.FileListView_DownloadSelected);
            //
            // FileTransferBrowseForm
            //
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(408, 359);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.fileListView);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonManageFiles);
            this.Controls.Add(this.buttonLocation);
            this.Controls.Add(this.tbLocation);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular,
                                                System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(416, 361);
            this.Name = "FileTransferBrowseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FileTransferUI.SelectFileOrDirectory#";
            this.panel1.ResumeLayout(false);
            this.listContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Keeps OK in step with the selection: with nothing selected it is off, a file row enables
        /// it unless in Folders mode, and a folder row enables it unless in Files mode.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.fileListView.SelectedIndices.Count == 0)
            {
                this.buttonOK.Enabled = false;
            }
            else
            {
                if (GetSelectedItem().ImageIndex == 1)
                {
                    this.buttonOK.Enabled = this.mode != FtpBrowseMode.Folders;
                }
                else
                {
                    this.buttonOK.Enabled = this.mode != FtpBrowseMode.Files;
                }
            }
        }

        /// <summary>
        /// Assumes a selection exists and callers check first; in virtual mode the indexer asks
        /// RetrieveVirtualItem for a freshly built row.
        /// </summary>
        private ListViewItem GetSelectedItem()
        {
            return this.fileListView.Items[this.fileListView.SelectedIndices[0]];
        }

        private bool HasSelectedList()
        {
            return this.fileListView.SelectedIndices.Count > 0;
        }

        private bool HasSelectedFolder()
        {
            return HasSelectedList() && GetSelectedItem().ImageIndex == 0;
        }

        /// <summary>
        /// Full remote path from the row's Tag, so folders come back with their trailing separator.
        /// </summary>
        private string GetSelectedRemotePath()
        {
            return (string)GetSelectedItem().Tag;
        }

        /// <summary>
        /// Reproduces the row's visible text: the path without its trailing separator and without
        /// the current location prefix.
        /// </summary>
        private string GetSelectedDisplayName()
        {
            string displayName = GetSelectedRemotePath().TrimEnd(Constants.PathSeparator.ToCharArray());

            if (displayName.StartsWith(this.SelectedLocation))
            {
                displayName = displayName.Substring(this.SelectedLocation.Length);
            }

            return displayName;
        }

        /// <summary>
        /// Taking / as the separator, "a/b/" trims to "a/b" and gives "a/", and "x" gives an empty
        /// string, meaning no parent part.
        /// </summary>
        private string GetParentRemotePath(string remotePath)
        {
            string trimmedPath = remotePath.TrimEnd(Constants.PathSeparator.ToCharArray());
            int separatorIndex = trimmedPath.LastIndexOf(Constants.PathSeparator);

            if (separatorIndex >= 0)
            {
                return trimmedPath.Substring(0, separatorIndex + 1);
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds exactly one separator between the parts: "a/" with "f" and "a" with "f" both give
        /// "a/f".
        /// </summary>
        private string CombineRemotePath(string basePath, string childName)
        {
            if (basePath.EndsWith(Constants.PathSeparator))
            {
                return basePath + childName;
            }

            return basePath + Constants.PathSeparator + childName;
        }

        /// <summary>
        /// A selected folder receives uploads; otherwise, including when a file is selected, they
        /// go to the current location.
        /// </summary>
        private string GetSelectedUploadTargetPath()
        {
            return HasSelectedFolder() ? GetSelectedRemotePath() : this.SelectedLocation;
        }

        /// <summary>
        /// Used for drops: a folder row under the pointer takes priority, then the selected folder,
        /// then the current location. The point must already be in list view client coordinates.
        /// </summary>
        private string GetUploadTargetPathForPoint(Point point)
        {
            var item = this.fileListView.GetItemAt(point.X, point.Y);

            if (item != null && item.ImageIndex == 0)
            {
                return (string)item.Tag;
            }

            return GetSelectedUploadTargetPath();
        }

        /// <summary>
        /// Strips a case-insensitive root prefix and any leading separators; a path outside the
        /// root yields just its file name.
        /// </summary>
        private static string GetRelativePath(string rootPath, string fullPath)
        {
            if (fullPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
            {
                return fullPath.Substring(rootPath.Length)
                    .TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }

            return Path.GetFileName(fullPath);
        }

        /// <summary>
        /// Lets uploads create folders that may already exist.
        /// </summary>
        private void CreateRemoteDirectoryIfNeeded(string remotePath)
        {
            try
            {
                // The trailing separator is removed so that the client receives the folder name
                // without it.
                client.CreateDirectory(remotePath.TrimEnd(Constants.PathSeparator.ToCharArray()));
            }
            catch
            {
                // The directory may already exist.
            }
        }

        /// <summary>
        /// Creates any missing local parent folders before the client writes the file.
        /// </summary>
        private void DownloadFile(string remotePath, string localPath)
        {
            string localDirectory = Path.GetDirectoryName(localPath);

            if (!string.IsNullOrEmpty(localDirectory))
            {
                Directory.CreateDirectory(localDirectory);
            }

            client.ReceiveFile(remotePath, localPath, true);
        }

        /// <summary>
        /// Copies a remote folder into localPath: every listed entry is placed at its path relative
        /// to the remote folder, with subfolders created and files received one by one.
        /// </summary>
        private void DownloadDirectory(string remotePath, string localPath)
        {
            string remoteDirectory = remotePath.TrimEnd(Constants.PathSeparator.ToCharArray()) + Constants.PathSeparator;
            Directory.CreateDirectory(localPath);

            var items = client.GetListing(remoteDirectory, false, true, true, string.Empty);

            foreach (var item in items)
            {
                string relativeName = item.FullName.StartsWith(remoteDirectory)
                    ? item.FullName.Substring(remoteDirectory.Length)
                    : GetSelectedDisplayName();

                // Remote separators are turned into local ones. CombineLocalPath throws if the
                // entry would resolve outside localPath, which ends the download with the files
                // written so far kept.
                string nestedLocalPath = CombineLocalPath(localPath, relativeName.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));

                if (item.IsDirectory)
                {
                    Directory.CreateDirectory(nestedLocalPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                }
                else
                {
                    DownloadFile(item.FullName, nestedLocalPath);
                }
            }
        }

        /// <summary>
        /// Resolves relativePath against basePath and throws IOException unless the result is
        /// basePath itself or lies below it. For example, base C:\out with "..\x" resolves to C:\x
        /// and throws, while "sub\x" gives C:\out\sub\x. The comparison ignores case.
        /// </summary>
        private static string CombineLocalPath(string basePath, string relativePath)
        {
            string baseFullPath = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));

            if (!string.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), baseFullPath, StringComparison.OrdinalIgnoreCase)
                && !fullPath.StartsWith(baseFullPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException(string.Format(CultureInfo.InvariantCulture, "The path '{0}' is not inside '{1}'.", relativePath, basePath));
            }

            return fullPath;
        }

        /// <summary>
        /// Keeps the local file name and places it directly in the remote folder.
        /// </summary>
        private void UploadFileToDirectory(string localPath, string remoteDirectory, Action<string, bool> reportProcessedItem)
        {
            string remotePath = CombineRemotePath(remoteDirectory, Path.GetFileName(localPath));
            UploadFile(localPath, remotePath, reportProcessedItem);
        }

        /// <summary>
        /// Sends a file without overwriting first. When nothing was sent, the user is asked whether
        /// to overwrite, with No as the default button. The outcome is reported as true for a sent
        /// file and false for a declined overwrite.
        /// </summary>
        private void UploadFile(string localPath, string remotePath, Action<string, bool> reportProcessedItem)
        {
            long bytesSent;

            using (new WaitCursor())
            {
                bytesSent = client.SendFile(localPath, remotePath, false);
            }

            // A positive byte count counts as success at once; zero or less is taken as the file
            // already existing on the server.
            if (bytesSent > 0)
            {
                if (reportProcessedItem != null)
                {
                    reportProcessedItem(remotePath, true);
                }

                return;
            }

            if (DialogResult.Yes != MessageBox.Show(
                string.Format(Res.FileTransferUI.FileExistsOnServer, remotePath), Text, MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
            {
                if (reportProcessedItem != null)
                {
                    reportProcessedItem(remotePath, false);
                }

                return;
            }

            // On Yes the same file is sent again with the overwrite argument set to true.
            using (new WaitCursor())
            {
                client.SendFile(localPath, remotePath, true);
            }

            if (reportProcessedItem != null)
            {
                reportProcessedItem(remotePath, true);
            }
        }

        /// <summary>
        /// Recreates a local folder tree under remoteDirectory, named after the local folder. All
        /// subfolders are created before any file, so every file's remote parent exists when it is
        /// sent. Cancellation is checked before each folder and each file, never in the middle of
        /// one.
        /// </summary>
        private void UploadDirectory(string localPath, string remoteDirectory, Action<string, bool> reportProcessedItem, Func<bool> isCancellationRequested)
        {
            // Trailing separators are trimmed first so that GetFileName returns the folder's own
            // name rather than an empty string.
            string remotePath = CombineRemotePath(remoteDirectory, Path.GetFileName(localPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
            CreateRemoteDirectoryIfNeeded(remotePath);

            foreach (string directory in Directory.GetDirectories(localPath, "*", SearchOption.AllDirectories))
            {
                if (isCancellationRequested != null && isCancellationRequested())
                {
                    break;
                }

                // The relative part is rewritten with forward slashes before it is appended to the
                // remote path.
                string relativePath = GetRelativePath(localPath, directory).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                CreateRemoteDirectoryIfNeeded(CombineRemotePath(remotePath, relativePath));
            }

            foreach (string file in Directory.GetFiles(localPath, "*", SearchOption.AllDirectories))
            {
                if (isCancellationRequested != null && isCancellationRequested())
                {
                    break;
                }

                string relativePath = GetRelativePath(localPath, file).Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                UploadFile(file, CombineRemotePath(remotePath, relativePath), reportProcessedItem);
            }
        }

        /// <summary>
        /// Uploads local files and folders to one remote folder, then reloads and selects the last
        /// file that was sent. A progress form appears only when more than one file is counted.
        /// </summary>
        private void UploadSelectedItems(string[] localPaths, string remoteDirectory)
        {
            int totalUploadCount = CountUploadItems(localPaths);
            var progressForm = totalUploadCount > 1 ? ShowUploadProgressForm(new UploadProgressForm(totalUploadCount)) : null;
            string selectedRemoteFile = null;

            // Records the last successful remote path for reselection and advances the progress
            // form. DoEvents lets the form repaint and handle a Cancel click while the upload runs
            // on the UI thread.
            Action<string, bool> reportProcessedItem = (remotePath, success) =>
            {
                if (success)
                {
                    selectedRemoteFile = remotePath;
                }

                if (progressForm != null)
                {
                    progressForm.Report(success);
                    Application.DoEvents();
                }
            };

            // Without a progress form there is no Cancel button, so no cancellation check is made.
            Func<bool> isCancellationRequested = progressForm == null ? (Func<bool>)null : () => progressForm.IsCancellationRequested;

            try
            {
                foreach (string localPath in localPaths)
                {
                    if (isCancellationRequested != null && isCancellationRequested())
                    {
                        break;
                    }

                    // Paths that are neither an existing file nor an existing folder are skipped
                    // silently.
                    if (File.Exists(localPath))
                    {
                        UploadFileToDirectory(localPath, remoteDirectory, reportProcessedItem);
                    }
                    else if (Directory.Exists(localPath))
                    {
                        UploadDirectory(localPath, remoteDirectory, reportProcessedItem, isCancellationRequested);
                    }
                }

                // Reached only if no upload threw; an exception skips the reload and goes to the
                // caller, which shows it.
                RefreshAfterFileSystemChange(selectedRemoteFile);
            }
            finally
            {
                // Runs even after a failure, so the browser is always enabled again and the
                // progress form disposed.
                CloseUploadProgressForm(progressForm);
            }
        }

        /// <summary>
        /// Counts files only, including every file in nested folders, to match the one report made
        /// per file; folders themselves and missing paths add nothing.
        /// </summary>
        private static int CountUploadItems(string[] localPaths)
        {
            int totalUploadCount = 0;

            foreach (string localPath in localPaths)
            {
                if (File.Exists(localPath))
                {
                    totalUploadCount++;
                }
                else if (Directory.Exists(localPath))
                {
                    totalUploadCount += Directory.GetFiles(localPath, "*", SearchOption.AllDirectories).Length;
                }
            }

            return totalUploadCount;
        }

        /// <summary>
        /// Shows the progress form owned by the browser, centred on it, and disables the browser
        /// during the upload. DoEvents lets the form paint before the blocking upload starts.
        /// </summary>
        private UploadProgressForm ShowUploadProgressForm(UploadProgressForm progressForm)
        {
            progressForm.StartPosition = FormStartPosition.Manual;
            progressForm.Show(this);
            // The start position is Manual so that this computed location is the one used.
            progressForm.Location = GetCenteredOnOwnerLocation(progressForm);
            this.Enabled = false;
            progressForm.BringToFront();
            Application.DoEvents();

            return progressForm;
        }

        /// <summary>
        /// A null form means no progress form was shown because a single file was uploaded.
        /// </summary>
        private void CloseUploadProgressForm(UploadProgressForm progressForm)
        {
            if (progressForm == null)
            {
                return;
            }

            this.Enabled = true;

            progressForm.Close();
            progressForm.Dispose();
        }

        /// <summary>
        /// Centres the form on the browser and then clamps it into the browser's screen working
        /// area. With Left 100, Width 400 and a form 300 wide, left is 150; on a working area
        /// ending at x 400 it becomes 100.
        /// </summary>
        private Point GetCenteredOnOwnerLocation(Form form)
        {
            var area = Screen.FromControl(this).WorkingArea;
            int left = this.Left + (this.Width - form.Width) / 2;
            int top = this.Top + (this.Height - form.Height) / 2;

            return new Point(
                Math.Max(area.Left, Math.Min(left, area.Right - form.Width)),
                Math.Max(area.Top, Math.Min(top, area.Bottom - form.Height)));
        }

        /// <summary>
        /// Opens Explorer on the result; for a file the /select switch highlights it inside its
        /// folder. Start failures are shown as a message, not thrown.
        /// </summary>
        private static void OpenDroppedItem(string localPath, bool isFile)
        {
            try
            {
                if (isFile)
                {
                    Process.Start("explorer.exe", "/select,\"" + localPath + "\"");
                }
                else
                {
                    Process.Start("explorer.exe", "\"" + localPath + "\"");
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Reloads after a change on the server, dropping the REST client's cache first, then
        /// selects the given path when there is one.
        /// </summary>
        private void RefreshAfterFileSystemChange(string selectedRemoteFile)
        {
            if (client.GetType() == typeof(WelreRio.Rest.Connection))
            {
                ((WelreRio.Rest.Connection)client).ClearFileCache();
            }

            this.Refresh();
            SelectListViewItem(selectedRemoteFile);
        }

        /// <summary>
        /// Finds the row whose full path, with trailing separators removed, equals the given path
        /// exactly, with case counting, then selects, focuses and scrolls to it. The search uses
        /// the same folders-then-files order as the virtual indices.
        /// </summary>
        private void SelectListViewItem(string remotePath)
        {
            if (string.IsNullOrEmpty(remotePath) || this.folderItems == null || this.fileItems == null)
            {
                return;
            }

            string normalizedPath = remotePath.TrimEnd(Constants.PathSeparator.ToCharArray());
            int itemCount = this.folderItems.Length + this.fileItems.Length;

            for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                var remoteItem = itemIndex < this.folderItems.Length
                    ? this.folderItems[itemIndex]
                    : this.fileItems[itemIndex - this.folderItems.Length];

                string itemName = remoteItem.GetName().TrimEnd(Constants.PathSeparator.ToCharArray());

                if (!string.Equals(itemName, normalizedPath, StringComparison.Ordinal))
                {
                    continue;
                }

                var item = this.fileListView.Items[itemIndex];
                item.Selected = true;
                item.Focused = true;
                this.fileListView.EnsureVisible(itemIndex);
                return;
            }
        }

        /// <summary>
        /// Download stays available in picker mode as long as a row is selected; creating and
        /// uploading need management mode, while rename and delete need management mode and a
        /// selection.
        /// </summary>
        private void ListContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool hasSelection = HasSelectedList();

            createNewFolderMenuItem.Enabled = !this.showDirOnlyInfileMode;
            uploadFilesMenuItem.Enabled = !this.showDirOnlyInfileMode;
            uploadFolderMenuItem.Enabled = !this.showDirOnlyInfileMode;
            renameMenuItem.Enabled = !this.showDirOnlyInfileMode && hasSelection;
            deleteMenuItem.Enabled = !this.showDirOnlyInfileMode && hasSelection;
            downloadMenuItem.Enabled = hasSelection;
        }

        /// <summary>
        /// A right-click selects the row under the pointer before the menu opens, so menu actions
        /// apply to it. A right-click on empty space clears the selection, so uploads and the
        /// enabled items refer to the current location.
        /// </summary>
        private void FileListView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            var item = this.fileListView.GetItemAt(e.X, e.Y);

            if (item != null)
            {
                item.Selected = true;
            }
            else
            {
                this.fileListView.SelectedIndices.Clear();
            }
        }

        /// <summary>
        /// Creates a folder in the current location rather than in the selected one. An empty or
        /// whitespace answer from the input box, which is also what cancelling returns, does
        /// nothing.
        /// </summary>
        private void CreateNewFolderSelected(object sender, EventArgs e)
        {
            string folderName = Microsoft.VisualBasic.Interaction.InputBox(
                Res.FileTransferUI.CreateFolderPrompt, Text,
                "FileTransferUI.MenuCreateNewFolder#", -1, -1);

            if (string.IsNullOrWhiteSpace(folderName))
            {
                return;
            }

            try
            {
                using (new WaitCursor())
                {
                    client.CreateDirectory(CombineRemotePath(this.SelectedLocation, folderName.Trim()));
                }

                RefreshAfterFileSystemChange(null);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Uploads one chosen local folder, including everything below it, to the selected folder
        /// or the current location.
        /// </summary>
        private void UploadFolderSelected(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    UploadSelectedItems(new[] { folderBrowserDialog.SelectedPath }, GetSelectedUploadTargetPath());
                }
                catch (Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
            }
        }

        /// <summary>
        /// Renames the selected entry within its own parent folder. Both paths are passed to the
        /// client without trailing separators.
        /// </summary>
        private void FileListView_RenameSelected(object sender, EventArgs e)
        {
            if (!HasSelectedList())
            {
                return;
            }

            bool selectedFolder = HasSelectedFolder();
            string sourcePath = GetSelectedRemotePath();
            string sourceName = sourcePath.TrimEnd(Constants.PathSeparator.ToCharArray());
            string selectedName = GetSelectedDisplayName();
            string newName = Microsoft.VisualBasic.Interaction.InputBox(
                Res.FileTransferUI.RenamePrompt, Text, selectedName, -1, -1);

            if (string.IsNullOrWhiteSpace(newName))
            {
                return;
            }

            string targetPath = CombineRemotePath(GetParentRemotePath(sourcePath), newName.Trim());
            string targetName = targetPath.TrimEnd(Constants.PathSeparator.ToCharArray());

            try
            {
                using (new WaitCursor())
                {
                    client.RenameFile(sourceName, targetName);
                }

                // Set when the renamed folder is the folder being browsed. In that case the
                // location text is pointed at the new name directly, without a reload, before the
                // single reload below, and nothing is reselected.
                bool renameSelectedFolder = selectedFolder && this.SelectedLocation == sourcePath;

                if (renameSelectedFolder)
                {
                    this.tbLocation.Text = targetPath + Constants.PathSeparator;
                }

                // Otherwise the renamed entry is selected again; for a folder this matches because
                // SelectListViewItem trims trailing separators on both sides.
                RefreshAfterFileSystemChange(renameSelectedFolder ? null : targetPath);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Deletes the selected entry after a Yes/No confirmation that defaults to No; folders go
        /// through DeleteDirectory without their trailing separator.
        /// </summary>
        private void FileListView_DeleteSelected(object sender, EventArgs e)
        {
            if (!HasSelectedList())
            {
                return;
            }

            string remotePath = GetSelectedRemotePath();

            if (MessageBox.Show(string.Format(Res.FileTransferUI.DeleteConfirmation, remotePath), Text, MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                using (new WaitCursor())
                {
                    if (HasSelectedFolder())
                    {
                        client.DeleteDirectory(remotePath.TrimEnd(Constants.PathSeparator.ToCharArray()));
                    }
                    else
                    {
                        client.DeleteFile(remotePath);
                    }
                }

                RefreshAfterFileSystemChange(null);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Downloads the selection and then shows the result in Explorer. A folder is copied into a
        /// new subfolder named after it inside the chosen local folder, and a file is saved where
        /// the save dialog says.
        /// </summary>
        private void FileListView_DownloadSelected(object sender, EventArgs e)
        {
            if (!HasSelectedList())
            {
                return;
            }

            if (HasSelectedFolder())
            {
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    if (folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    try
                    {
                        // The folder's display name is resolved through CombineLocalPath, which
                        // throws if that name points outside the chosen local folder.
                        string localPath = CombineLocalPath(folderBrowserDialog.SelectedPath, GetSelectedDisplayName());

                        using (new WaitCursor())
                        {
                            DownloadDirectory(GetSelectedRemotePath(), localPath);
                        }

                        OpenDroppedItem(localPath, false);
                    }
                    catch (Exception ex)
                    {
                        UtilsUI.ShowException(ex);
                    }
                }
            }
            else
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.FileName = GetSelectedDisplayName();
                    saveFileDialog.OverwritePrompt = true;

                    if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }

                    try
                    {
                        using (new WaitCursor())
                        {
                            DownloadFile(GetSelectedRemotePath(), saveFileDialog.FileName);
                        }

                        OpenDroppedItem(saveFileDialog.FileName, true);
                    }
                    catch (Exception ex)
                    {
                        UtilsUI.ShowException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Turns both drop paths on or off together: the managed DragDrop events through AllowDrop
        /// and the native shell drop registration.
        /// </summary>
        private void SetManageListEnabled(bool enabled)
        {
            this.fileListView.AllowDrop = enabled;

            if (shellDropTarget != null)
            {
                shellDropTarget.Enabled = enabled;
            }
        }

        /// <summary>
        /// Only file lists, including data convertible to one, are accepted, and only in management
        /// mode.
        /// </summary>
        private bool DroppedDataIsSupported(DragEventArgs e)
        {
            return !this.showDirOnlyInfileMode && e.Data.GetDataPresent(DataFormats.FileDrop, true);
        }

        private string[] GetDroppedPaths(DragEventArgs e)
        {
            return (string[])e.Data.GetData(DataFormats.FileDrop, true);
        }

        /// <summary>
        /// Reads every file name from a native drop handle. Each buffer is sized to the reported
        /// length plus one for the terminating null.
        /// </summary>
        private string[] GetDroppedPaths(IntPtr hDrop)
        {
            uint fileCount = DragQueryFile(hDrop, uint.MaxValue, null, 0);
            string[] paths = new string[fileCount];

            for (uint i = 0; i < fileCount; i++)
            {
                StringBuilder fileName = new StringBuilder((int)DragQueryFile(hDrop, i, null, 0) + 1);
                DragQueryFile(hDrop, i, fileName, (uint)fileName.Capacity);
                paths[i] = fileName.ToString();
            }

            return paths;
        }

        /// <summary>
        /// A null or empty drop list does nothing.
        /// </summary>
        private void UploadDroppedItems(string[] droppedPaths, string targetRemoteDirectory)
        {
            if (droppedPaths == null || droppedPaths.Length == 0)
            {
                return;
            }

            UploadSelectedItems(droppedPaths, targetRemoteDirectory);
        }

        /// <summary>
        /// DragEnter and DragOver both use this, so the cursor shows Copy only over the list view
        /// with file data in management mode.
        /// </summary>
        private void SetDropEffect(DragEventArgs e)
        {
            e.Effect = DroppedDataIsSupported(e) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void FileListView_DragEnter(object sender, DragEventArgs e)
        {
            SetDropEffect(e);
        }

        private void FileListView_DragOver(object sender, DragEventArgs e)
        {
            SetDropEffect(e);
        }

        private void FileListView_DragDrop(object sender, DragEventArgs e)
        {
            if (!DroppedDataIsSupported(e))
            {
                return;
            }

            try
            {
                // Drag coordinates are in screen space and are converted to list view coordinates
                // before looking up the folder under the drop point.
                UploadDroppedItems(GetDroppedPaths(e), GetUploadTargetPathForPoint(this.fileListView.PointToClient(new Point(e.X, e.Y))));
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Handles drops that arrive as native window messages. No point comes with the handle
        /// here, so the cursor position picks the target folder.
        /// </summary>
        private void ShellFileDropDispatch(IntPtr hDrop)
        {
            try
            {
                if (this.showDirOnlyInfileMode)
                {
                    return;
                }

                string targetRemoteDirectory = GetUploadTargetPathForPoint(this.fileListView.PointToClient(Cursor.Position));
                UploadDroppedItems(GetDroppedPaths(hDrop), targetRemoteDirectory);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                // The drop handle is released in every case, including picker mode and failures.
                DragFinish(hDrop);
            }
        }

        /// <summary>
        /// Within this class, every call to Refresh comes here and reloads the listing; any failure
        /// is shown in a message box instead of being thrown, so callers such as the
        /// SelectedLocation setter never see listing errors.
        /// </summary>
        private void Refresh()
        {
            try
            {
                if (!UpdateFileList())
                {
                    UtilsUI.ShowException(Res.FileTransferUI.UnableToProcessTheRequest);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Enter in the location box reloads the typed location; marking it handled keeps the
        /// multi-line box from inserting a line break.
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Return)
            {
                this.Refresh();
                e.Handled = true;
            }
        }

        /// <summary>
        /// One listed entry: it keeps the client's file info and its normalized full path, which is
        /// the sort key, the Tag, and the key for searching and reselection.
        /// </summary>
        private sealed class RemoteListItem
        {
            private IFileInfo fileInfo;
            private string name;
            /// <summary>
            /// A separate flag makes the tooltip get built once even when the result is empty.
            /// </summary>
            private bool toolTipTextInitialized;
            private string toolTipText;

            public RemoteListItem(IFileInfo fileInfo)
            {
                SetFileInfo(fileInfo);
                SetName(GetNormalizedPath(fileInfo));
            }

            public IFileInfo GetFileInfo()
            {
                return fileInfo;
            }

            private void SetFileInfo(IFileInfo value)
            {
                fileInfo = value;
            }

            public string GetName()
            {
                return name;
            }

            private void SetName(string value)
            {
                name = value;
            }

            /// <summary>
            /// Built on first request and cached, so entries that are never hovered or drawn with a
            /// tooltip never pay for formatting.
            /// </summary>
            public string ToolTipText
            {
                get
                {
                    if (!toolTipTextInitialized)
                    {
                        toolTipText = BuildToolTipText(GetFileInfo());
                        toolTipTextInitialized = true;
                    }

                    return toolTipText;
                }
            }
        }

        /// <summary>
        /// Small modeless progress window for multi-file uploads; the upload loop reads its cancel
        /// flag between files and reports each outcome to it.
        /// </summary>
        private sealed class UploadProgressForm : Form
        {
            private readonly int totalUploadCount;
            private readonly Label statusLabel;
            private readonly ProgressBar progressBar;
            private readonly Button cancelButton;
            /// <summary>
            /// Counts every reported file, including declined overwrites, and drives the bar and
            /// the remaining count.
            /// </summary>
            private int processedUploadCount;
            /// <summary>
            /// Counts only files that were actually sent; this is the first number in the status
            /// text.
            /// </summary>
            private int successfulUploadCount;
            private bool cancellationRequested;

            public UploadProgressForm(int totalUploadCount)
            {
                this.totalUploadCount = totalUploadCount;
                statusLabel = new Label();
                progressBar = new ProgressBar();
                cancelButton = new Button();

                statusLabel.AutoSize = true;
                statusLabel.Location = new Point(12, 12);
                statusLabel.Size = new Size(290, 13);

                progressBar.Location = new Point(12, 36);
                progressBar.Size = new Size(290, 18);
                progressBar.Minimum = 0;
                progressBar.Maximum = totalUploadCount;

                cancelButton.Location = new Point(232, 62);
                cancelButton.Size = new Size(70, 24);
                cancelButton.Text = Res.FileTransferUI.CancelButton;
                cancelButton.UseVisualStyleBackColor = true;
                // Cancelling only sets a flag and disables the button; the file in progress
                // finishes, and the loops stop before the next one.
                cancelButton.Click += (a, b) =>
                {
                    cancellationRequested = true;
                    cancelButton.Enabled = false;
                    cancelButton.Text = Res.FileTransferUI.CancellationPending;
                };

                this.ClientSize = new Size(314, 95);
                this.CancelButton = cancelButton;
                // Without a control box the window cannot be closed by the user; the uploader
                // closes it when the work ends.
                this.ControlBox = false;
                this.Controls.Add(cancelButton);
                this.Controls.Add(progressBar);
                this.Controls.Add(statusLabel);
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "UploadProgressForm";
                this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.CenterParent;
                this.Text = Res.FileTransferUI.UploadProgressTitle;
                UpdateStatus();
            }

            public bool IsCancellationRequested
            {
                get { return cancellationRequested; }
            }

            public void Report(bool success)
            {
                processedUploadCount++;

                if (success)
                {
                    successfulUploadCount++;
                }

                // The value is capped at the maximum, because setting a ProgressBar value above
                // Maximum throws.
                progressBar.Value = Math.Min(processedUploadCount, totalUploadCount);
                UpdateStatus();
            }

            private void UpdateStatus()
            {
                // Remaining never drops below zero. With 10 files, 4 processed and 3 sent, the
                // message receives 3, 10 and 6.
                int remainingUploads = Math.Max(0, totalUploadCount - processedUploadCount);
                statusLabel.Text = string.Format(CultureInfo.CurrentCulture,
                    Res.FileTransferUI.UploadProgressMessage,
                    successfulUploadCount, totalUploadCount, remainingUploads);
            }
        }

        /// <summary>
        /// Subclasses the list view's native window to receive shell file drops. It follows handle
        /// recreation: on HandleCreated it attaches again and reapplies the drop registration, and
        /// on HandleDestroyed it unregisters and detaches.
        /// </summary>
        private sealed class ShellFileDropTarget : NativeWindow, IDisposable
        {
            private readonly FtpBrowse owner;
            private readonly Control target;
            /// <summary>
            /// Wanted drop state; it is kept even while no handle exists so that it can be applied
            /// once the handle is created.
            /// </summary>
            private bool enabled;

            public ShellFileDropTarget(FtpBrowse owner, Control target)
            {
                this.owner = owner;
                this.target = target;
                this.target.HandleCreated += OnTargetHandleCreated;
                this.target.HandleDestroyed += OnTargetHandleDestroyed;

                if (this.target.IsHandleCreated)
                {
                    AssignHandle(this.target.Handle);
                }
            }

            /// <summary>
            /// Applies the registration at once when the handle exists; otherwise
            /// OnTargetHandleCreated applies it later.
            /// </summary>
            public bool Enabled
            {
                get { return enabled; }
                set
                {
                    enabled = value;

                    if (target.IsHandleCreated)
                    {
                        DragAcceptFiles(target.Handle, enabled);
                    }
                }
            }

            /// <summary>
            /// Unregisters drops, removes the handle event subscriptions, and detaches from the
            /// window if still attached.
            /// </summary>
            public void Dispose()
            {
                Enabled = false;
                target.HandleCreated -= OnTargetHandleCreated;
                target.HandleDestroyed -= OnTargetHandleDestroyed;

                if (Handle != IntPtr.Zero)
                {
                    ReleaseHandle();
                }
            }

            /// <summary>
            /// The intercepted message carries the drop handle in WParam. It is handed to the
            /// owner, which reads and releases it, and is not passed on to the list view.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x233)
                {
                    owner.ShellFileDropDispatch(m.WParam);
                    m.Result = IntPtr.Zero;
                    return;
                }

                base.WndProc(ref m);
            }

            /// <summary>
            /// Attaches to the new handle and restores the current drop state, because registration
            /// belongs to a window handle and is lost when the handle is recreated.
            /// </summary>
            private void OnTargetHandleCreated(object sender, EventArgs e)
            {
                AssignHandle(target.Handle);
                DragAcceptFiles(target.Handle, enabled);
            }

            private void OnTargetHandleDestroyed(object sender, EventArgs e)
            {
                DragAcceptFiles(target.Handle, false);
                ReleaseHandle();
            }
        }




        /// <summary>
        /// Loads the current location from the client and splits it into folders and files. Each
        /// group is sorted by full normalized path, so folders always come before files in the
        /// list.
        /// </summary>
        private void PopulateRemoteItems(out RemoteListItem[] folderItems, out RemoteListItem[] fileItems)
        {
            List<RemoteListItem> foldersList = new List<RemoteListItem>();
            List<RemoteListItem> filesList = new List<RemoteListItem>();

            var items = client.GetListing(SelectedLocation, true, true);

            foreach (var item in items)
            {
                var remoteItem = new RemoteListItem(item);

                if (item.IsDirectory)
                {
                    foldersList.Add(remoteItem);
                }
                else
                {
                    filesList.Add(remoteItem);
                }
            }

            foldersList.Sort(CompareRemoteItems);
            filesList.Sort(CompareRemoteItems);

            folderItems = foldersList.ToArray();
            fileItems = filesList.ToArray();
        }

        /// <summary>
        /// Culture-aware comparison of full paths; since all entries share the current location
        /// prefix, this orders them by their displayed names.
        /// </summary>
        private static int CompareRemoteItems(RemoteListItem left, RemoteListItem right)
        {
            return string.Compare(left.GetName(), right.GetName(), StringComparison.CurrentCulture);
        }
    }
}

/*
 * Hosts a categorized property grid that edits a ZipTask through a private ZipNode. OnInitialize
 * builds the node from the TaskHost, copies the task's settings into it with LoadProps and hands
 * it to the grid. OnValidate checks the edited values, and OnCommit writes them back with
 * StoreProps. ZipNode acts as its own type descriptor, so the visible rows are rebuilt from
 * Action, CompressionType and the two variable flags whenever the grid asks, and several setters
 * empty dependent values when their choice changes. Source and SourceVariable, Target and
 * TargetVariable, and ExtractFullPath and IncludeSubfolders each share one stored value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.IO.Compression;
using System.Collections.Generic;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/zip-task")]
    sealed internal class ZipView : UserControl, IDisposable, IDTSTaskUIView
    {
        BasePropertyGrid propertyGrid;
        /// <summary>
        /// Null until OnInitialize runs. OnCommit, OnValidate and the explicit Dispose all
        /// dereference it, so they rely on OnInitialize having been called first.
        /// </summary>
        ZipNode zipNode;
        IContainer components;

        internal ZipView()
        {
            InitializeComponent();
        }

        ~ZipView()
        {
            base.Dispose();
        }

        void IDisposable.Dispose()
        {
            base.Dispose();
            zipNode.Dispose();
        }

        #region IDTSTaskUIView Members

        public void OnCommit(object taskHost)
        {
            // The node writes to the host it was built with; the taskHost argument is not used.
            zipNode.StoreProps();
        }

        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // A direct cast, so an object that is not a TaskHost throws InvalidCastException
            // before the ZipTask check is reached.
            TaskHost host = (TaskHost)taskHost;

            if (!(host.InnerObject is ZipTask))
                throw new ArgumentException(Res.Zip.MustInitializeToTask, "taskHost");

            // connections is passed on unchanged, and ZipNode casts it to IDtsConnectionService.
            zipNode = new ZipNode(host, connections);
            // Values are loaded before the node is handed to the grid, so the grid's first read
            // already sees the task's settings.
            zipNode.LoadProps();
            propertyGrid.LocalizableSelectedObject = zipNode;
        }

        /// <summary>
        /// Leaves bCanLeaveView and reason as the host passed them, so the host's own values decide
        /// whether the page can be left.
        /// </summary>
        public void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public void OnSelection()
        {
        }

        public void OnValidate(ref bool bViewIsValid, ref string reason)
        {
            // Checks run in this order, and the first failure sets the reason and stops. A level
            // is required only when compressing. Because changing CompressionType empties the
            // level, a level must be chosen again after switching type.
            if (zipNode.Action == CompressionMode.Compress && String.IsNullOrEmpty(zipNode.CompressionLevel))
            {
                bViewIsValid = false;
                reason = Res.Zip.CompressionLevelInvalid;
                return;
            }

            // Source also holds SourceVariable's value, so this one check covers both the path
            // form and the variable form.
            if (String.IsNullOrEmpty(zipNode.Source))
            {
                bViewIsValid = false;
                reason = Res.Zip.SourceInvalid;
                return;
            }

            // The same holds for Target and TargetVariable. As the last check, this branch needs
            // no return.
            if (String.IsNullOrEmpty(zipNode.Target))
            {
                bViewIsValid = false;
                reason = Res.Zip.TargetInvalid;
            }
        }
        #endregion

        /// <summary>
        /// Disposes the designer container when called from Dispose, then lets the base control
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SuspendLayout and ResumeLayout(false) batch the setup so no layout pass runs per
        /// assignment. The grid fills the control and groups its rows by the category attributes on
        /// ZipNode.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
            propertyGrid = new BasePropertyGrid();
            SuspendLayout();
            propertyGrid.CommandsVisibleIfAvailable = false;
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.LocalizableSelectedObject = null;
            propertyGrid.Location = new Point(0, 0);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.PropertySort = PropertySort.Categorized;
            propertyGrid.Size = new Size(357, 376);
            propertyGrid.TabIndex = 0;
            propertyGrid.ToolbarVisible = true;
            Controls.Add(propertyGrid);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Name = "ZipView";
            Size = new Size(357, 376);
            ResumeLayout(false);
        }

        #region Object

        [Microsoft.DataTransformationServices.Controls.SortProperties(new string[] {
            "Name", 
            "Description", 
            "Action", 
            "CompressionType", 
            "CompressionLevel", 
            "Password", 
            "EncryptionType",
            "IsSourceVariable",
            "Source",
            "SourceVariable",
            "IncludeSubFolders", 
            "RemoveSource",
            "IsTargetVariable", 
            "Target", 
            "TargetVariable",
            "OverwriteExisting",
            "ExtractFullPath"
        })]
        sealed private class ZipNode : IDisposable, ICustomTypeDescriptor, ISelectionNode
        {
            #region Private instance variables

            // The host whose name, description and ZipTask LoadProps reads and StoreProps writes.
            TaskHost mTaskHost;
            IDtsConnectionService mConnectionsService;
            IDtsVariableService mVariableService;

            string mName;
            string mDesc;

            CompressionMode mMode;
            ZipTask.CompressionTypes mZipAlgo;
            string mZipLevel;
            string mZipPwd;
            ZipTask.EncryptionTypes mZipEnc;
            bool mIsSourceVariable;
            // Shared by Source and SourceVariable. It holds either a path or a variable name,
            // depending on mIsSourceVariable.
            string mSource;
            // Also read and written through ExtractFullPath.
            bool mIncludeSubfolders;
            bool mRemoveSource;
            bool mIsTargetVariable;
            // Starts empty while mSource starts null; OnValidate's IsNullOrEmpty treats both
            // alike.
            string mTarget = string.Empty;
            bool mOverwrite;

            #endregion

            // Takes the connection service from obj and the variable service from the task host's
            // site, and throws if either one is missing.
            public ZipNode(TaskHost taskHost, object obj)
            {
                mTaskHost = taskHost;

                // A direct cast: a non-null object of another type throws InvalidCastException,
                // while null passes the cast and is caught by the check below.
                IDtsConnectionService cs = (IDtsConnectionService)obj;

                if (cs == null)
                    throw new ArgumentNullException(String.Format(
                        Res.Common.CantAccess,
                        "IDtsConnectionService"
                    ));

                mConnectionsService = cs;

                mVariableService = taskHost.Site.GetService(
                    typeof(IDtsVariableService)) as IDtsVariableService;

                if (mVariableService == null)
                {
                    throw new ArgumentNullException(String.Format(
                        Res.Common.CantAccess,
                        "IDtsVariableService"
                    ));
                }
            }

            #region IDisposable Members

            ~ZipNode()
            {
                Dispose();
            }
            #endregion

            // Supplies the choices for CompressionLevel. For Zip it returns Zip.Compressions as
            // is. For any other type it returns the names of the Tar.CompressionTypes values, in
            // the order Enum.GetValues gives them (sorted by underlying value); for example, an
            // enum with three members yields three strings.
            public object[] GetCompressionLevels()
            {
                object[] items = null;

                if(CompressionType == ZipTask.CompressionTypes.Zip)
                {
                    items = Zip.Compressions;
                }
                else
                {
                    Array vals = System.Enum.GetValues(typeof(Tar.CompressionTypes));
                    int len = vals.Length;
                    items = new object[len];
                    for (int i = 0; i < len; i++)
                        items[i] = vals.GetValue(i).ToString();
                }

                return items;
            }

            // Order matters because some setters empty other values. Action empties Source and
            // Target and sets ExtractFullPath; CompressionType empties CompressionLevel and
            // Password; each variable flag empties its path. Every dependent value is loaded after
            // the setter that would clear it. For example, loading a Compress action on a new node
            // sets IncludeSubfolders to false through ExtractFullPath, and the stored
            // IncludeSubfolders loaded later then overwrites it.
            public void LoadProps()
            {
                Name = mTaskHost.Name;
                Description = mTaskHost.Description;
                ZipTask zipTask = (ZipTask)mTaskHost.InnerObject;
                Action = zipTask.Action;
                CompressionType = zipTask.CompressionType;
                CompressionLevel = zipTask.CompressionLevel;
                // Reads the task's m_password member directly, while StoreProps writes through the
                // Password property.
                Password = zipTask.m_password;
                EncryptionType = zipTask.EncryptionType;
                IsSourceVariable = zipTask.IsSourceVariable;
                Source = zipTask.Source;
                IncludeSubfolders = zipTask.IncludeSubfolders;
                RemoveSource = zipTask.RemoveSource;
                IsTargetVariable = zipTask.IsTargetVariable;
                Target = zipTask.Target;
                OverwriteExisting = zipTask.OverwriteExisting;
            }
            // Writes back every value LoadProps read, onto the same host. Source and Target carry
            // either a path or a variable name, as the flags stored beside them indicate.
            public void StoreProps()
            {
                mTaskHost.Name = Name;
                mTaskHost.Description = Description;
                ZipTask zipTask = (ZipTask)mTaskHost.InnerObject;
                zipTask.Action = Action;
                zipTask.CompressionType = CompressionType;
                zipTask.CompressionLevel = CompressionLevel;
                zipTask.Password = Password;
                zipTask.EncryptionType = EncryptionType;
                zipTask.IsSourceVariable = IsSourceVariable;
                zipTask.Source = Source;
                zipTask.IncludeSubfolders = IncludeSubfolders;
                zipTask.RemoveSource = RemoveSource;
                zipTask.IsTargetVariable = IsTargetVariable;
                zipTask.Target = Target;
                zipTask.OverwriteExisting = OverwriteExisting;
            }

            #region IDisposable Members

            public void Dispose()
            {
            }
            #endregion

            #region ICustomTypeDescriptor Members

            //##############################################################################
            //
            // ICUSTOMTYPEDESCRIPTOR METHODS
            //
            //##############################################################################
            public AttributeCollection GetAttributes()
            {
                // Each TypeDescriptor call here passes true to skip custom type descriptors. That
                // way it reads this class's own metadata instead of calling back into these same
                // methods.
                return TypeDescriptor.GetAttributes(this, true);
            }

            public string GetClassName()
            {
                return TypeDescriptor.GetClassName(this, true);
            }

            public string GetComponentName()
            {
                return TypeDescriptor.GetComponentName(this, true);
            }

            public TypeConverter GetConverter()
            {
                return TypeDescriptor.GetConverter(this, true);
            }

            public EventDescriptor GetDefaultEvent()
            {
                return TypeDescriptor.GetDefaultEvent(this, true);
            }

            public PropertyDescriptor GetDefaultProperty()
            {
                return TypeDescriptor.GetDefaultProperty(this, true);
            }

            public object GetEditor(Type editorBaseType)
            {
                return TypeDescriptor.GetEditor(this, editorBaseType, true);
            }

            public EventDescriptorCollection GetEvents(Attribute[] attributes)
            {
                return TypeDescriptor.GetEvents(this, attributes, true);
            }

            public EventDescriptorCollection GetEvents()
            {
                return TypeDescriptor.GetEvents(this, true);
            }

            // Builds the visible list by hand, so only properties added here show, whatever the
            // sort attribute lists; names with no match are left out (a null entry breaks a lookup by name).
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Fetches every descriptor that matches the attribute filter, ignoring custom
                // descriptors, then picks from them by exact, case-sensitive name.
                PropertyDescriptorCollection orig = TypeDescriptor.GetProperties(this, attributes, true);

                ArrayList items = new ArrayList();
                items.Add(orig.Find("Name", false));
                items.Add(orig.Find("Description", false));
                items.Add(orig.Find("Action", false));
                items.Add(orig.Find("Task_Misc", false));

                // CompressionLevel appears only for the Zip type.
                if (CompressionType == ZipTask.CompressionTypes.Zip)
                    items.Add(orig.Find("CompressionLevel", false));

                items.Add(orig.Find("Task_File", false));

                // Only one of the pair is shown. Both edit mSource, so toggling IsSourceVariable
                // swaps the row while its setter empties the shared value.
                if (IsSourceVariable)
                    items.Add(orig.Find("SourceVariable", false));
                else
                    items.Add(orig.Find("Source", false));

                items.Add(orig.Find("Source_Misc", false));

                if (IsTargetVariable)
                    items.Add(orig.Find("TargetVariable", false));
                else
                    items.Add(orig.Find("Target", false));

                // Examples: Decompress with TarZip adds EncryptionType plus any matches for
                // Source_Compress and Task_Misc_Decompress. Compress with Tar adds no Password,
                // only the Source_Compress and Target_Misc lookups.
                switch (Action)
                {
                    case CompressionMode.Decompress:
                        {
                            switch (CompressionType)
                            {
                                case ZipTask.CompressionTypes.Zip:
                                    {
                                        items.Add(orig.Find("EncryptionType", false));
                                        break;
                                    }
                                case ZipTask.CompressionTypes.TarZip:
                                    {
                                        items.Add(orig.Find("EncryptionType", false));
                                        items.Add(orig.Find("Source_Compress", false));
                                        break;
                                    }
                                case ZipTask.CompressionTypes.Tar:
                                    {
                                        items.Add(orig.Find("Source_Compress", false));
                                        break;
                                    }
                            }
                            items.Add(orig.Find("Task_Misc_Decompress", false));
                            break;
                        }
                    case CompressionMode.Compress:
                        {
                            items.Add(orig.Find("Source_Compress", false));
                            switch (CompressionType)
                            {
                                case ZipTask.CompressionTypes.Zip:
                                    {
                                        items.Add(orig.Find("Task_Misc_Compress", false));
                                        items.Add(orig.Find("Password", false));
                                        break;
                                    }
                                case ZipTask.CompressionTypes.TarZip:
                                    {
                                        items.Add(orig.Find("Password", false));
                                        break;
                                    }
                            }
                            items.Add(orig.Find("Target_Misc", false));
                            break;
                        }
                }

                // The typed ToArray and FindAll keep the order in which the items were added.
                return new PropertyDescriptorCollection(
                    Array.FindAll((PropertyDescriptor[])items.ToArray(typeof(PropertyDescriptor)), p => p != null)
                );
            }

            public PropertyDescriptorCollection GetProperties()
            {
                // An empty filter array applies no attribute filter, so this returns the same
                // hand-built list as the filtered overload.
                return GetProperties(new Attribute[] { });
            }

            public object GetPropertyOwner(PropertyDescriptor pd)
            {
                // Every descriptor reads and writes this node itself.
                return this;
            }
            #endregion

            #region Properties

            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            [LocalizablePropertyDescription(typeof(Res.Common), "NameDescription")]
            public string Name
            {
                get { return mName; }
                set { mName = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.Common), "DescDescription")]
            [LocalizablePropertyCategory(typeof(Res.Common), "GeneralCategory")]
            public string Description
            {
                get { return mDesc; }
                set { mDesc = value; }
            }

            // RefreshProperties.All makes the grid query the descriptors again after a change, so
            // GetProperties rebuilds the visible rows.
            [LocalizablePropertyDescription(typeof(Res.Zip), "ActionDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SettingsCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public CompressionMode Action
            {
                get { return mMode; }
                // Acts only on a real change, so loading the current mode clears nothing. A change
                // empties Source and Target, and with them both variable forms. It also sets
                // ExtractFullPath, that is IncludeSubfolders, to true for Decompress and false for
                // Compress.
                set
                {
                    if (mMode != value)
                    {
                        mMode = value;
                        Source = String.Empty;
                        Target = String.Empty;
                        ExtractFullPath = Action == System.IO.Compression.CompressionMode.Decompress;
                    }
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Zip), "CompressionTypeDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SettingsCategory")]
            [RefreshProperties(RefreshProperties.All)]
            public ZipTask.CompressionTypes CompressionType
            {
                get { return mZipAlgo; }
                set
                {
                    // On a change of type, the level and the password are emptied. The level
                    // choices come from a different list per type (see GetCompressionLevels).
                    if (mZipAlgo != value)
                    {
                        mZipAlgo = value;
                        CompressionLevel = String.Empty;
                        Password = String.Empty;
                    }
                }
            }

            // The List attribute names GetCompressionLevels as a string, so renaming that method
            // must be matched here.
            [List("GetCompressionLevels")]
            [LocalizablePropertyDescription(typeof(Res.Zip), "CompressionLevelDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SettingsCategory")]
            [Editor(typeof(ListEditor), typeof(UITypeEditor))]
            [TypeConverter(typeof(ListConverter))]
            public string CompressionLevel
            {
                get { return mZipLevel; }
                set { mZipLevel = value; }
            }

            // PasswordPropertyText makes the grid mask the value as it is shown.
            [LocalizablePropertyDescription(typeof(Res.Zip), "PasswordDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SettingsCategory")]
            [PasswordPropertyText(true)]
            public string Password
            {
                get { return mZipPwd; }
                set { mZipPwd = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.Zip), "EncryptionTypeDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SettingsCategory")]
            public ZipTask.EncryptionTypes EncryptionType
            {
                get { return mZipEnc; }
                set { mZipEnc = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Zip), "SourceCategory")]
            [LocalizablePropertyDescription(typeof(Res.Zip), "IsSourceDescription")]
            [RefreshProperties(RefreshProperties.All)]
            [NonEssential]
            public bool IsSourceVariable
            {
                get { return mIsSourceVariable; }
                set 
                {
                    // Only a real change empties Source. Because both forms share mSource, a path
                    // is never left behind as a variable name, or the reverse.
                    if (mIsSourceVariable != value)
                    {
                        mIsSourceVariable = value;
                        Source = String.Empty;
                    }
                }
            }

            // The Connection attribute refers by name to the FileConnectionType property, which
            // lists FILE and MULTIFILE.
            [LocalizablePropertyDescription(typeof(Res.Zip), "SourceDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SourceCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FileConnectionType")]
            public string Source
            {
                get { return mSource; }
                set { mSource = value; }
            }

            // A second view of mSource for the variable case. GetProperties shows it only while
            // IsSourceVariable is true.
            [LocalizablePropertyDescription(typeof(Res.Zip), "SourceVarDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SourceCategory")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string SourceVariable
            {
                get { return mSource; }
                set { mSource = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.Zip), "IncludeSubDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SourceCategory")]
            public bool IncludeSubfolders
            {
                get { return mIncludeSubfolders; }
                set { mIncludeSubfolders = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.Zip), "RemoveFileDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "SourceCategory")]
            public bool RemoveSource
            {
                get { return mRemoveSource; }
                set { mRemoveSource = value; }
            }

            [LocalizablePropertyCategory(typeof(Res.Zip), "TargetCategory")]
            [LocalizablePropertyDescription(typeof(Res.Zip), "IsTargetDescription")]
            [NonEssential]
            [RefreshProperties(RefreshProperties.All)]
            public bool IsTargetVariable
            {
                get { return mIsTargetVariable; }
                set 
                {
                    // As with IsSourceVariable, a real change empties the shared mTarget.
                    if (mIsTargetVariable != value)
                    {
                        mIsTargetVariable = value;
                        Target = String.Empty;
                    }
                }
            }

            [LocalizablePropertyDescription(typeof(Res.Zip), "TargetDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "TargetCategory")]
            [TypeConverter(typeof(ConnectionEditor))]
            [Connection("FileConnectionType")]
            public string Target
            {
                get { return mTarget; }
                set { mTarget = value; }
            }

            // Shares mTarget with Target, and is shown only while IsTargetVariable is true.
            [LocalizablePropertyDescription(typeof(Res.Zip), "TargetVarDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "TargetCategory")]
            [TypeConverter(typeof(VariableEditor))]
            [Variable]
            public string TargetVariable
            {
                get { return mTarget; }
                set { mTarget = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.Zip), "OverwriteDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "TargetCategory")]
            public bool OverwriteExisting
            {
                get { return mOverwrite; }
                set { mOverwrite = value; }
            }

            // An alias of IncludeSubfolders: setting either one changes both, and the Action
            // setter writes through this one.
            [LocalizablePropertyDescription(typeof(Res.Zip), "ExtractFullPathDescription")]
            [LocalizablePropertyCategory(typeof(Res.Zip), "TargetCategory")]
            public bool ExtractFullPath
            {
                get { return IncludeSubfolders; }
                set { IncludeSubfolders = value; }
            }
            // Browsable(false) keeps this property off the grid, and each read returns a new
            // array.
            [Browsable(false)]
            public string[] FileConnectionType
            {
                get { return new[] { "FILE", "MULTIFILE" }; }
            }
            #region Non-visible properties

            // Hidden from the grid. It exposes the host this node was built with.
            [Browsable(false)]
            public TaskHost Host
            {
                get { return mTaskHost; }
            }
            #endregion

            #endregion
        }

        #endregion
    }
}

/*
 * Shows five sort settings of a pipeline component in a property grid and writes them back. When
 * the page loads, BindData builds a SortPlusGeneralNode that copies the component's MaxMemory,
 * MaxThreads, BlobColumnsMaxBytes, CachePath and RemoveDuplicates properties into fields, and the
 * grid edits that copy rather than the metadata. Saving goes from SavePageInternal to
 * SaveConfiguration, which checks the two size values, writes the values back and then calls
 * SortPlus.SyncAllInputs. A failed check reaches the dialog as an error string rather than as an
 * exception.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[global::Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/sort")]
	internal sealed class SortPlusGeneralPage : ErrorReportingComponentPage
	{		
        /// <summary>
        /// Hosts the settings; its selected object is set only in BindData, so it shows nothing
        /// until the page loads.
        /// </summary>
        private BasePropertyGrid grid;
        /// <summary>
        /// The copy being edited; SaveConfiguration reads from it, so BindData must have built it
        /// before any save.
        /// </summary>
        private SortPlusGeneralNode node;

        public SortPlusGeneralPage(DialogErrorControl dialogErrorControl) : base(dialogErrorControl)
        {
            // The base constructor has already stored the error control.
            CreateControls();
        }

        //*********************************************************************
        // CONTROLS
        //*********************************************************************

        private void CreateControls()
        {
            grid = new BasePropertyGrid();
            // Layout is suspended while the grid and page are set up, and ResumeLayout(false) ends
            // the suspension without forcing an immediate layout pass.
            SuspendLayout();

            grid.CommandsVisibleIfAvailable = false;

            // With Fill docking the grid takes the page's whole client area, so the size set below
            // is replaced once the page is laid out.
            grid.Dock = DockStyle.Fill;
            grid.LocalizableSelectedObject = null;
            grid.Location = new Point(0, 0);
            grid.Name = "grid";
            grid.PropertySort = PropertySort.Categorized;
            grid.Size = new Size(357, 376);
            grid.TabIndex = 0;
            // With the toolbar hidden the user has no buttons to switch away from the categorized
            // order set above.
            grid.ToolbarVisible = false;
            Controls.Add(grid as BasePropertyGrid);

            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Name = "SortPlusGeneralPage";
            Size = new Size(348, 278);

            ResumeLayout(false);
        }

        //*********************************************************************
        // EVENTS
        //*********************************************************************

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The node is rebuilt from m_componentMetadata on every load, so edits held in an
            // earlier node that were never saved are dropped.
            BindData();
        }

        //*********************************************************************
        // INTERNAL FUNCTIONS
        //*********************************************************************

        private void BindData()
        {
            node = new SortPlusGeneralNode(m_componentMetadata);
            // The grid lists the node's public properties through the node's ICustomTypeDescriptor
            // members.
            grid.LocalizableSelectedObject = node;
        }

        /// <summary>
        /// Sets the order in which the grid lists the properties; the names are the node's property
        /// names, not metadata names such as MaxMemory or CachePath.
        /// </summary>
        [SortProperties(new string[] { "RemoveDuplicateEntries", "MaxMemoryAllowed", "MaxThreadsAllowed", "BlobColumnsMaxBytes", "TempFilesFolder" })]
        public sealed class SortPlusGeneralNode : ICustomTypeDescriptor
        {
            private int mMaxMemory;
            private int mMaxThreads;
            private long mBlobSize;
            private string mTempFilesFolder;
            private bool mRemoveDuplicates;

            // Each unboxing cast needs the stored value's exact type: int for MaxMemory and
            // MaxThreads, long for BlobColumnsMaxBytes, string for CachePath and bool for
            // RemoveDuplicates; a value of any other type throws InvalidCastException here.
            public SortPlusGeneralNode(IDTSComponentMetaData100 d)
            {
                // config
                mMaxMemory = (int)Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(d, "MaxMemory").Value;
                mMaxThreads = (int)Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(d, "MaxThreads").Value;
                mBlobSize = (long)Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(d, "BlobColumnsMaxBytes").Value;
                mTempFilesFolder = (string)Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(d, "CachePath").Value;
                mRemoveDuplicates = (bool)Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(d, "RemoveDuplicates").Value;
            }

            [LocalizablePropertyName(typeof(Res.SortPlus), "RemoveDuplicatesName")]
            [LocalizablePropertyDescription(typeof(Res.SortPlus), "RemoveDuplicatesDescription")]
            [LocalizablePropertyCategory(typeof(Res.SortPlus), "GeneralCategory")]
            [DefaultValue(false)]
            public bool RemoveDuplicateEntries
            {
                get { return mRemoveDuplicates; }
                set { mRemoveDuplicates = value; }
            }

            // The setter stores any value, including zero or a negative; the rule that memory must
            // be above zero is checked only when the page is saved.
            [LocalizablePropertyName(typeof(Res.SortPlus), "MaxMemoryName")]
            [LocalizablePropertyDescription(typeof(Res.SortPlus), "MaxMemoryDescription")]
            [LocalizablePropertyCategory(typeof(Res.SortPlus), "PerformanceCategory")]
            [DefaultValue(64)]
            public int MaxMemoryAllowed
            {
                get { return mMaxMemory; }
                set { mMaxMemory = value; }
            }

            // The declared default is -1, and SaveConfiguration writes this value back without any
            // range check.
            [LocalizablePropertyName(typeof(Res.SortPlus), "MaxThreadsName")]
            [LocalizablePropertyDescription(typeof(Res.SortPlus), "MaxThreadsDescription")]
            [LocalizablePropertyCategory(typeof(Res.SortPlus), "PerformanceCategory")]
            [DefaultValue(-1)]
            public int MaxThreadsAllowed
            {
                get { return mMaxThreads; }
                set { mMaxThreads = value; }
            }

            // Unlike the two int settings this is a long, and like memory it is only checked for
            // being above zero at save time.
            [LocalizablePropertyName(typeof(Res.SortPlus), "BlobColumnsMaxBytesName")]
            [LocalizablePropertyDescription(typeof(Res.SortPlus), "BlobColumnsMaxBytesDescription")]
            [LocalizablePropertyCategory(typeof(Res.SortPlus), "PerformanceCategory")]
            [DefaultValue(4096L)]
            public long BlobColumnsMaxBytes
            {
                get { return mBlobSize; }
                set { mBlobSize = value; }
            }

            // FolderNameEditor gives the grid a folder-picker button for this value; null is the
            // declared default and is written back unchanged.
            [LocalizablePropertyName(typeof(Res.SortPlus), "CachePathName")]
            [LocalizablePropertyDescription(typeof(Res.SortPlus), "CachePathDescription")]
            [LocalizablePropertyCategory(typeof(Res.SortPlus), "PerformanceCategory")]
            [Editor(typeof(FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
            [DefaultValue(null)]
            public string TempFilesFolder
            {
                get { return mTempFilesFolder; }
                set { mTempFilesFolder = value; }
            }

            // ICustomTypeDescriptor Members
            public AttributeCollection GetAttributes()
            {
                // The true argument makes TypeDescriptor ignore this object's custom descriptor,
                // so these members fall back to reflection on the class instead of calling back
                // into themselves.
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

            public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(this, attributes, true);
            }

            PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
            {
                // The parameterless form forwards with a null filter, so no attribute filtering is
                // applied.
                return ((ICustomTypeDescriptor)this).GetProperties(null);
            }

            object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
            {
                // Property descriptors read and write values on this node, not on the component
                // metadata.
                return this;
            }
        }

        /// <summary>
        /// Returns true only when SaveConfiguration finishes; a PipelineValidationException becomes
        /// false plus its message, and any other exception is not caught here.
        /// </summary>
        protected override bool SavePageInternal(bool validate, out string errorString)
        {
            bool result = false;
            errorString = string.Empty;

            try
            {
                SaveConfiguration();
                result = true;
            }
            catch (PipelineValidationException ex)
            {
                errorString = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Checks sit between the writes, so a failed blob size check leaves MaxMemory and
        /// MaxThreads already written while the other three keep their old values. For example,
        /// memory 128 with blob size 0 stores 128 and the thread count, then throws with
        /// ErrInvalidBlobColumnsMaxBytes.
        /// </summary>
        private void SaveConfiguration()
        {
            // Checking memory amount.
            if (node.MaxMemoryAllowed > 0)
            {
                Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(m_componentMetadata, "MaxMemory").Value = node.MaxMemoryAllowed;
            }
            else
            {
                throw new PipelineValidationException(Res.SortPlus.ErrInvalidMemorySize);
            }
            // Max Threads.
            Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(m_componentMetadata, "MaxThreads").Value = node.MaxThreadsAllowed;
            // Checking blob columns max bytes
            if (node.BlobColumnsMaxBytes > 0)
            {
                Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(m_componentMetadata, "BlobColumnsMaxBytes").Value = node.BlobColumnsMaxBytes;
            }
            else
            {
                throw new PipelineValidationException(Res.SortPlus.ErrInvalidBlobColumnsMaxBytes);
            }
            // remove duplicates?
            Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(m_componentMetadata, "RemoveDuplicates").Value = node.RemoveDuplicateEntries;
            // the temp folder..
            Microsoft.DataTransformationServices.Design.PipelineUtils.GetComponentProperty(m_componentMetadata, "CachePath").Value = node.TempFilesFolder;
			// Reached only after all five values are stored, since any failed check throws before
			// this line.
			SortPlus.SyncAllInputs(m_componentMetadata);
        }
    }
}

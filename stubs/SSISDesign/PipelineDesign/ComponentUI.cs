// Stand-in for the SSIS designer: the editor contract of data-flow components and its plain base.
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.SqlServer.Dts.Pipeline.Design
{
    /// <summary>The editor of a data-flow component, named by the component's UITypeName.</summary>
    public interface IDtsComponentUI
    {
        void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider);
        void New(IWin32Window parentWindow);
        bool Edit(IWin32Window parentWindow, Variables variables, Connections connections);
        void Delete(IWin32Window parentWindow);
        void Help(IWin32Window parentWindow);
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    using Microsoft.SqlServer.Dts.Pipeline.Design;

    /// <summary>Base of a component's editor: keeps the component, the designer's services and the last error.</summary>
    public abstract partial class DtsComponentUI : IDtsComponentUI
    {
        string errorMessage;

        public IDTSComponentMetaData100 ComponentObject { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }
        public Variables Variables { get; private set; }
        public Connections Connections { get; private set; }

        IDTSDesigntimeComponent100 designtimeComponent;

        /// <summary>The component's design-time instance (one handed in by the advanced editor, else made from the metadata).</summary>
        protected IDTSDesigntimeComponent100 DesigntimeComponent
        {
            get { return designtimeComponent ?? ComponentObject?.Instantiate(); }
            set { designtimeComponent = value; }
        }

        public virtual void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider)
        {
            ComponentObject = dtsComponentMetadata;
            ServiceProvider = serviceProvider;
        }

        public virtual void New(IWin32Window parentWindow)
        {
            OnComponentAdded();
        }

        /// <summary>Runs when the component has just been added to the data flow.</summary>
        protected virtual void OnComponentAdded()
        {
        }

        public virtual bool Edit(IWin32Window parentWindow, Variables variables, Connections connections)
        {
            Variables = variables;
            Connections = connections;
            ClearError();
            try
            {
                return EditImpl(parentWindow);
            }
            catch (Exception e)
            {
                ReportError(e);
                return false;
            }
        }

        public virtual void Delete(IWin32Window parentWindow)
        {
        }

        public virtual void Help(IWin32Window parentWindow)
        {
        }

        protected abstract bool EditImpl(IWin32Window parentControl);

        /// <summary>The component's design-time instance, as the editors that work on it directly name it.</summary>
        public IDTSDesigntimeComponent100 Component => DesigntimeComponent;

        /// <summary>The virtual input of the component's first input (the upstream columns it can use), or null without an input.</summary>
        public IDTSVirtualInput100 VirtualInput => ComponentObject.InputCollection.Count > 0 ? ComponentObject.InputCollection[0].GetVirtualInput() : null;

        /// <summary>Opens the component's connections; true when they must be released again.</summary>
        public bool AcquireConnections()
        {
            DesigntimeComponent.AcquireConnections(null);
            return true;
        }

        public void ReleaseConnections(bool release)
        {
            if (release)
                DesigntimeComponent.ReleaseConnections();
        }

        /// <summary>The columns of the first input's virtual input: name, type and the column in tag.</summary>
        public ColumnInfo[] GetVirtualInputColumnInfos()
        {
            var columns = new System.Collections.Generic.List<ColumnInfo>();
            IDTSVirtualInput100 input = VirtualInput;
            if (input != null)
                foreach (IDTSVirtualInputColumn100 column in input.VirtualInputColumnCollection)
                    columns.Add(new ColumnInfo(column.Name, column.DataType, column.Length, column.Precision, column.Scale, column.CodePage, column));
            return columns.ToArray();
        }

        /// <summary>The first input's column with the lineage ID, or null when the input does not use it.</summary>
        public IDTSInputColumn100 GetInputColumnObjectByLineageId(int lineageID)
        {
            foreach (IDTSInputColumn100 column in ComponentObject.InputCollection[0].InputColumnCollection)
                if (column.LineageID == lineageID)
                    return column;
            return null;
        }

        /// <summary>Adds an output column with the name to the component's single output.</summary>
        public IDTSOutputColumn100 CreateNewOutputColumn(string name)
        {
            IDTSOutput100 output = GetSingleOutput();
            IDTSOutputColumn100 column = DesigntimeComponent.InsertOutputColumnAt(output.ID, output.OutputColumnCollection.Count, name, string.Empty);
            return column;
        }

        /// <summary>Gives the output column the data type (its length, precision, scale and code page kept) and the external
        /// metadata column it maps to, if any, the column's type properties.</summary>
        public void SetOutputColumnDataType(IDTSOutputColumn100 column, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType)
        {
            column.SetDataTypeProperties(dataType, column.Length, column.Precision, column.Scale, column.CodePage);
            if (column.ExternalMetadataColumnID == 0)
                return;
            foreach (IDTSOutput100 output in ComponentObject.OutputCollection)
                foreach (IDTSExternalMetadataColumn100 external in output.ExternalMetadataColumnCollection)
                    if (external.ID == column.ExternalMetadataColumnID)
                    {
                        external.DataType = dataType;
                        external.Length = column.Length;
                        external.Precision = column.Precision;
                        external.Scale = column.Scale;
                        external.CodePage = column.CodePage;
                    }
        }

        /// <summary>The component's one non-error output, or null.</summary>
        public IDTSOutput100 GetSingleOutput()
        {
            IDTSOutput100 found = null;
            foreach (IDTSOutput100 output in ComponentObject.OutputCollection)
            {
                if (output.IsErrorOut)
                    continue;
                if (found != null)
                    return null;
                found = output;
            }
            return found;
        }

        public void ReinitializeMetadata()
        {
            IDTSDesigntimeComponent100 dc = DesigntimeComponent;
            dc.AcquireConnections(null);
            try
            {
                if (dc.Validate() == DTSValidationStatus.VS_NEEDSNEWMETADATA)
                    dc.ReinitializeMetaData();
            }
            finally
            {
                dc.ReleaseConnections();
            }
        }

        public void ClearError() => errorMessage = null;

        protected string GetErrorMessage() => errorMessage;

        protected virtual void ReportError(Exception e)
        {
            errorMessage = e?.Message;
            if (e != null)
                MessageBox.Show(e.Message, ComponentObject?.Name ?? "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>A column as the component editors list it: name, data type and the column itself in tag.</summary>
    public struct ColumnInfo
    {
        public ColumnInfo(string name, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage, object tag)
        {
            Name = name;
            DataType = dataType;
            Length = length;
            Precision = precision;
            Scale = scale;
            CodePage = codePage;
            this.tag = tag;
        }

        public string Name;
        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType;
        public int Length;
        public int Precision;
        public int Scale;
        public int CodePage;
        public object tag;
    }
}

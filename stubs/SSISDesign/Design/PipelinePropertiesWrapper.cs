// Stand-in for the SSIS designer: the objects the property window shows for a data-flow component and its columns.
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace Microsoft.DataTransformationServices
{
    /// <summary>The design-time object of a data-flow component inside its data flow task; the designer sites it as a component.</summary>
    public partial class PipelineDesignTimeObject : IComponent
    {
        public event EventHandler Disposed;

        [Browsable(false)] public ISite Site { get; set; }

        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);

        public PipelineDesignTimeObject(IDTSComponentMetaData100 component, object pipelineTask)
        {
            Component = component;
            PipelineTask = pipelineTask;
        }

        public IDTSComponentMetaData100 Component { get; }

        /// <summary>The data flow task (its TaskHost) that holds the component.</summary>
        public object PipelineTask { get; }

        /// <summary>The container of the component: its data flow task's TaskHost.</summary>
        public object Container => PipelineTask;
    }
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>Shows a column (or the component) of a data flow in the property grid: the object's own properties.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PipelinePropertiesWrapper : PipelineDesignTimeObject
    {
        public PipelinePropertiesWrapper(IDTSComponentMetaData100 component, object wrappedObject, bool readOnly, int parentId, IServiceProvider serviceProvider)
            : base(component, null)
        {
            WrappedObject = wrappedObject;
            ReadOnly = readOnly;
            ParentID = parentId;
            ServiceProvider = serviceProvider;
        }

        [Browsable(false)] public object WrappedObject { get; }
        [Browsable(false)] public bool ReadOnly { get; }
        [Browsable(false)] public int ParentID { get; }
        [Browsable(false)] public IServiceProvider ServiceProvider { get; }

        public string Name
        {
            get => (WrappedObject as IDTSObject100)?.Name;
            set { if (!ReadOnly && WrappedObject is IDTSObject100 o) o.Name = value; }
        }

        public string Description
        {
            get => (WrappedObject as IDTSObject100)?.Description;
            set { if (!ReadOnly && WrappedObject is IDTSObject100 o) o.Description = value; }
        }
    }
}

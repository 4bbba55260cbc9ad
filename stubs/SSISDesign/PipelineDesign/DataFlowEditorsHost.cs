// Stand-in for the SSIS designer: the designer's part that the data-flow component editors reach by reflection.
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.DataTransformationServices.Design
{
    public abstract partial class DtsComponentUI
    {
        /// <summary>The designer's host of the data flow task holding the component (Lookup Plus reads its InnerObject).</summary>
        internal readonly DataFlowTaskHost m_taskHost;

        /// <summary>The designer of the data flow task holding the component (the editors read its PipelineTaskHost).</summary>
        internal DataFlowTaskHost PipelineTaskDesigner => m_taskHost;

        protected DtsComponentUI()
        {
            m_taskHost = new DataFlowTaskHost(this);
        }

        internal sealed class DataFlowTaskHost
        {
            readonly DtsComponentUI owner;

            public DataFlowTaskHost(DtsComponentUI owner)
            {
                this.owner = owner;
            }

            /// <summary>The data flow task's TaskHost, as the designer hands it out.</summary>
            public TaskHost InnerObject => owner.ServiceProvider?.GetService(typeof(TaskHost)) as TaskHost;

            /// <summary>The same TaskHost, as the data flow task's designer names it.</summary>
            public TaskHost PipelineTaskHost => InnerObject;
        }
    }
}

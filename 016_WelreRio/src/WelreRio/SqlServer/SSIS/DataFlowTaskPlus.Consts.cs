/*
 * Holds one compile-time constant, a GUID string for the task category, in a nested Consts class
 * that other parts of the partial DataFlowTaskPlus can reference.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SsisPlus;
using WelreRio.SqlServer.SSIS.Wrapper;
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;

    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        internal static class Consts
        {
            public const string TaskCategoryGuid = "A5C22F6A-D6EB-4AB3-84EB-98B1AD7E0DDA";
        }
    }
}

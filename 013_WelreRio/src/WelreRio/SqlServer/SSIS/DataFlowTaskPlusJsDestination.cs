/*
 * Declares the JSON destination adapter's class id and a nullable flag, _jsonArrayFormat, whose
 * null state is kept distinct from true and false.
 */
using af.S;
using Jurassic;
using LitJson;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicJsonDestination : DynamicCompositeDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.JsonDestination";
            private bool? _jsonArrayFormat;
        }
    }
}

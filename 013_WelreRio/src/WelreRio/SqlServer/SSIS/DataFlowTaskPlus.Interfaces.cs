using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTaskInit100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentPersist100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSTask100,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSPipeline100,
        Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObjectModel100,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSHasInternalProperties100,
        ISupportErrorInfo
    {
    }
}

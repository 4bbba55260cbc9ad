// Stand-in for SSIS: the naming interface every container answers (editors reach a sequence's name through it).
namespace Microsoft.SqlServer.Dts.Runtime
{
    public interface IDTSName
    {
        string Name { get; set; }
        string Description { get; set; }
        string ID { get; }
        string CreationName { get; }
    }
}

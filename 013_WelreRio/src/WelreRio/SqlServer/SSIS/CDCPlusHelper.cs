// The CDC task's lists as its editor reads them (in no part), written from the editor's callers: the connection kinds
// it offers (the first is the task's default) and the task's operations in the order the editor lists them.
namespace WelreRio.SqlServer.SSIS
{
    internal static class CDCPlusHelper
    {
        public static readonly string[] ConnectionTypes = { CDCHelper.ConnectionTypeADO_NET, "OLEDB", "POSTGRESQL" };

        public static readonly string[] OperationStr =
        {
            CDCHelper.GetSnapshotRange,
            CDCHelper.GetProcessingRange,
            CDCHelper.IncrementalStart,
            CDCHelper.IncrementalEnd,
            CDCHelper.MarkInitialLoadEnd
        };
    }
}

// Stand-in for the SSIS designer: the other names under which the connection manager editors reach its helpers.
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.DataTransformationServices.Design
{
    public abstract partial class ConnectionManagerUI
    {
        IErrorCollectionService ConnectionService => ErrorCollectionService;
        IErrorCollectionService ErrorCollection => ErrorCollectionService;
    }

    public static partial class ConnectionManagerUtils
    {
        internal static void Initialize(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void CheckMonikerPromptUserIfRequiredAndSetProperty(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void SetConnectionManagerProperty(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void UpdateConnectionStatus(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void ModifyConnectionString(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
        internal static void TryPropertyAssignment(ConnectionManager cm, string connectionString, IErrorCollectionService errors) => SaveConnectionManagerProperties(cm, connectionString, errors);
    }
}

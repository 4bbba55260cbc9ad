// The QuickBooks destination editor's names (in no part), written from its callers with the values the runtime's
// QbDestination uses (QbDestination.Consts, the QbConnectionManager's connection type).
namespace WelreRio.SqlServer.SSIS.Shared
{
    internal static class Constants
    {
        internal static class Set_Custom
        {
            public const string ActionType = "Action";
            public const string ObjectName = "DestinationObject";
            public const string StageBatchSize = "BatchSize";
        }

        internal static class Connection
        {
            public const string WelreRioQuickBooksWithPrivateKey = "QUICKBOOKS";
        }

        internal static class Cmn_Irt
        {
            public const string ColumnMappings = "ColumnMappings";
        }

        internal static class Comp_Ctrl
        {
            public const string BatchSize = "label1";
            public const string QbObject = "objectName";
            public const string Connection = "connections";
            public const string ConnLabel = "label2";
            public const string NewConn = "button1";
            public const string QbTableMode = "actionType";
        }

        internal static class Ui_Lbl
        {
            public const string QbObject = "label3";
        }
    }
}

// Strongly typed access to the DBPartitions UI strings and images (Res/DBPartitions.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class DBPartitions
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.DBPartitions", typeof(DBPartitions).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionInvalid => ResourceManager.GetString("ActionInvalid", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CreatePrimaryKeys => ResourceManager.GetString("CreatePrimaryKeys", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string Filegroup => ResourceManager.GetString("Filegroup", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string GranularityInvalid => ResourceManager.GetString("GranularityInvalid", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string PartitionAction => ResourceManager.GetString("PartitionAction", Culture);
        internal static string PartitionGranularity => ResourceManager.GetString("PartitionGranularity", Culture);
        internal static string PartitionKey => ResourceManager.GetString("PartitionKey", Culture);
        internal static string PartitionKeyInvalid => ResourceManager.GetString("PartitionKeyInvalid", Culture);
        internal static string PartitionKeyNext => ResourceManager.GetString("PartitionKeyNext", Culture);
        internal static string PartitionTab => ResourceManager.GetString("PartitionTab", Culture);
        internal static string PartitionTable => ResourceManager.GetString("PartitionTable", Culture);
        internal static string PartitionTableInvalid => ResourceManager.GetString("PartitionTableInvalid", Culture);
        internal static string ResultVariableDescription => ResourceManager.GetString("ResultVariableDescription", Culture);
        internal static string TargetTable => ResourceManager.GetString("TargetTable", Culture);
        internal static string TargetTableInvalid => ResourceManager.GetString("TargetTableInvalid", Culture);
        internal static string TaskCategory => ResourceManager.GetString("TaskCategory", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}

// Strongly typed access to the CDCTaskPlus UI strings and images (Res/CDCTaskPlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class CDCTaskPlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.CDCTaskPlus", typeof(CDCTaskPlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AutoStoreStateDescription => ResourceManager.GetString("AutoStoreStateDescription", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string Connection => ResourceManager.GetString("Connection", Culture);
        internal static string ConnectionDescription => ResourceManager.GetString("ConnectionDescription", Culture);
        internal static string ConnectionIsInvalid => ResourceManager.GetString("ConnectionIsInvalid", Culture);
        internal static string DatabaseDescription => ResourceManager.GetString("DatabaseDescription", Culture);
        internal static string DatabaseIsInvalid => ResourceManager.GetString("DatabaseIsInvalid", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OperationDescription => ResourceManager.GetString("OperationDescription", Culture);
        internal static string OperationIsInvalid => ResourceManager.GetString("OperationIsInvalid", Culture);
        internal static string Options => ResourceManager.GetString("Options", Culture);
        internal static string SQLServerLsnDescription => ResourceManager.GetString("SQLServerLsnDescription", Culture);
        internal static string StateNameDescription => ResourceManager.GetString("StateNameDescription", Culture);
        internal static string StateNameIsInvalid => ResourceManager.GetString("StateNameIsInvalid", Culture);
        internal static string StateTableDescription => ResourceManager.GetString("StateTableDescription", Culture);
        internal static string StateTableIsInvalid => ResourceManager.GetString("StateTableIsInvalid", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string TextDlgStateTableText => ResourceManager.GetString("TextDlgStateTableText", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string VariableDescription => ResourceManager.GetString("VariableDescription", Culture);
        internal static string VariableIsInvalid => ResourceManager.GetString("VariableIsInvalid", Culture);
    }
}

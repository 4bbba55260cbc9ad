// Strongly typed access to the ScriptTaskPlus UI strings and images (Res/ScriptTaskPlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ScriptTaskPlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ScriptTaskPlus", typeof(ScriptTaskPlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CloseIDE => ResourceManager.GetString("CloseIDE", Culture);
        internal static string CustomUi => ResourceManager.GetString("CustomUi", Culture);
        internal static string ExportScriptTT => ResourceManager.GetString("ExportScriptTT", Culture);
        internal static string FailedLinkUpgrade => ResourceManager.GetString("FailedLinkUpgrade", Culture);
        internal static string LinkScriptTT => ResourceManager.GetString("LinkScriptTT", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string RemoveLink => ResourceManager.GetString("RemoveLink", Culture);
        internal static string RemoveLinkScriptTT_1P => ResourceManager.GetString("RemoveLinkScriptTT_1P", Culture);
        internal static string Script => ResourceManager.GetString("Script", Culture);
        internal static string ScriptFilter17 => ResourceManager.GetString("ScriptFilter17", Culture);
        internal static string ScriptLinkedText => ResourceManager.GetString("ScriptLinkedText", Culture);
        internal static string Task => ResourceManager.GetString("Task", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string VSTAScriptFailedToLoad => ResourceManager.GetString("VSTAScriptFailedToLoad", Culture);
    }
}

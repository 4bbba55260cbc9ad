// Strongly typed access to the JavaScriptCommon UI strings and images (Res/JavaScriptCommon.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class JavaScriptCommon
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.JavaScriptCommon", typeof(JavaScriptCommon).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DisconnectLinkedTask => ResourceManager.GetString("DisconnectLinkedTask", Culture);
        internal static string EmptyParametersMessage => ResourceManager.GetString("EmptyParametersMessage", Culture);
        internal static global::System.Drawing.Bitmap ExportPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ExportPic", Culture);
        internal static string ExportScript => ResourceManager.GetString("ExportScript", Culture);
        internal static string FailedRetrieveLatestScripts => ResourceManager.GetString("FailedRetrieveLatestScripts", Culture);
        internal static string FileType => ResourceManager.GetString("FileType", Culture);
        internal static global::System.Drawing.Bitmap ImportPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ImportPic", Culture);
        internal static string ImportScript => ResourceManager.GetString("ImportScript", Culture);
        internal static global::System.Drawing.Bitmap LinkPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("LinkPic", Culture);
        internal static string ScriptImportQuestion => ResourceManager.GetString("ScriptImportQuestion", Culture);
        internal static string ScriptLinkedDisconnectQuestion => ResourceManager.GetString("ScriptLinkedDisconnectQuestion", Culture);
        internal static string ScriptLinkedImportQuestion => ResourceManager.GetString("ScriptLinkedImportQuestion", Culture);
        internal static string ScriptsCacheUpdateSuccess_1P => ResourceManager.GetString("ScriptsCacheUpdateSuccess_1P", Culture);
        internal static string TotalScriptsAvailableInCache_1P => ResourceManager.GetString("TotalScriptsAvailableInCache_1P", Culture);
        internal static global::System.Drawing.Bitmap UnlinkBWPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("UnlinkBWPic", Culture);
        internal static global::System.Drawing.Bitmap UnlinkPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("UnlinkPic", Culture);
    }
}

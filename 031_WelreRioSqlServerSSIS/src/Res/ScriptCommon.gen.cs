// Strongly typed access to the ScriptCommon UI strings and images (Res/ScriptCommon.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ScriptCommon
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ScriptCommon", typeof(ScriptCommon).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DefaultInputName => ResourceManager.GetString("DefaultInputName", Culture);
        internal static string InputColumnsFolderCaption => ResourceManager.GetString("InputColumnsFolderCaption", Culture);
        internal static string MustSelectAnInputToDelete => ResourceManager.GetString("MustSelectAnInputToDelete", Culture);
    }
}

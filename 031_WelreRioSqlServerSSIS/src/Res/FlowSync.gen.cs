// Strongly typed access to the FlowSync UI strings and images (Res/FlowSync.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class FlowSync
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.FlowSync", typeof(FlowSync).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static global::System.Drawing.Icon Icon => (global::System.Drawing.Icon)ResourceManager.GetObject("Icon", Culture);
    }
}

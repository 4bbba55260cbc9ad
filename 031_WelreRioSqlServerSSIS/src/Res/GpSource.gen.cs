// Strongly typed access to the GpSource UI strings and images (Res/GpSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class GpSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.GpSource", typeof(GpSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CriteriaBanner => ResourceManager.GetString("CriteriaBanner", Culture);
        internal static string ObjectNotSpecified => ResourceManager.GetString("ObjectNotSpecified", Culture);
    }
}

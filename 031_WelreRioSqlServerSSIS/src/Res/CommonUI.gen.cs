// Strongly typed access to the CommonUI UI strings and images (Res/CommonUI.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class CommonUI
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.CommonUI", typeof(CommonUI).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Finish => ResourceManager.GetString("Finish", Culture);
    }
}

// Strongly typed access to the BaseRestFilterConfig UI strings and images (Res/BaseRestFilterConfig.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class BaseRestFilterConfig
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.BaseRestFilterConfig", typeof(BaseRestFilterConfig).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AuthorizedParametersXmlTag => ResourceManager.GetString("AuthorizedParametersXmlTag", Culture);
    }
}

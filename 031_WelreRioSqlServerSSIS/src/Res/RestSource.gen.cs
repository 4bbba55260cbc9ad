// Strongly typed access to the RestSource UI strings and images (Res/RestSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class RestSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.RestSource", typeof(RestSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string EndpointNotSpecified => ResourceManager.GetString("EndpointNotSpecified", Culture);
        internal static string ExtendMetadataDescription => ResourceManager.GetString("ExtendMetadataDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string NoRequest => ResourceManager.GetString("NoRequest", Culture);
        internal static string OutputName => ResourceManager.GetString("OutputName", Culture);
        internal static string PreviewCancelled => ResourceManager.GetString("PreviewCancelled", Culture);
        internal static string PreviewTab => ResourceManager.GetString("PreviewTab", Culture);
        internal static string ResourceNotSpecified => ResourceManager.GetString("ResourceNotSpecified", Culture);
        internal static string SelectTableOutputText => ResourceManager.GetString("SelectTableOutputText", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string ViewLogButtonTooltip => ResourceManager.GetString("ViewLogButtonTooltip", Culture);
    }
}

// Strongly typed access to the PdfSource UI strings and images (Res/PdfSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class PdfSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.PdfSource", typeof(PdfSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string MismatchHeaderColumnsCount_2P => ResourceManager.GetString("MismatchHeaderColumnsCount_2P", Culture);
        internal static string PreviewTab => ResourceManager.GetString("PreviewTab", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}

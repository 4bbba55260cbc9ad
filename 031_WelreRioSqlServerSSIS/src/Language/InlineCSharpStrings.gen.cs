// Strongly typed access to the REST editor texts the code names Language.InlineCSharpStrings (src/Res/InlineCSharpStrings.resx).
namespace Language
{
    internal sealed class InlineCSharpStrings
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.InlineCSharpStrings", typeof(InlineCSharpStrings).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Help => ResourceManager.GetString("Help", Culture);
        internal static string LookingForLatestRestTemplates => ResourceManager.GetString("LookingForLatestRestTemplates", Culture);
        internal static string MsgBoxCancel => ResourceManager.GetString("MsgBoxCancel", Culture);
        internal static string MsgBoxCaptionCustomRestConfig => ResourceManager.GetString("MsgBoxCaptionCustomRestConfig", Culture);
        internal static string MsgBoxOk => ResourceManager.GetString("MsgBoxOk", Culture);
        internal static string RestConnMngrCaption => ResourceManager.GetString("RestConnMngrCaption", Culture);
        internal static string RestMtGetRestConfigBasedOnDsrDatasource => ResourceManager.GetString("RestMtGetRestConfigBasedOnDsrDatasource", Culture);
        internal static string RestMtGetRestConfigBasedOnOpenApiDocumentAccessibleViaHttp => ResourceManager.GetString("RestMtGetRestConfigBasedOnOpenApiDocumentAccessibleViaHttp", Culture);
        internal static string RestMtGetRestConfigBasedOnPrebuiltTemplate => ResourceManager.GetString("RestMtGetRestConfigBasedOnPrebuiltTemplate", Culture);
        internal static string RestMtGetRestConfigBasedOnStarterTemplate => ResourceManager.GetString("RestMtGetRestConfigBasedOnStarterTemplate", Culture);
        internal static string RestMtGetRestConfigBasedOnWsdlDocumentAccessibleViaHttp => ResourceManager.GetString("RestMtGetRestConfigBasedOnWsdlDocumentAccessibleViaHttp", Culture);
        internal static string RestMtViewerViaBrowserLabelCaption => ResourceManager.GetString("RestMtViewerViaBrowserLabelCaption", Culture);
        internal static string UpArrow => ResourceManager.GetString("UpArrow", Culture);
    }
}

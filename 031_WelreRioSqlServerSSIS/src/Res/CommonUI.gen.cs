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
        internal static string App_Title => ResourceManager.GetString("App_Title", Culture);
        internal static string App_ButtonNext => ResourceManager.GetString("App_ButtonNext", Culture);
        internal static string Category_OpenApi_Specification_Filter => ResourceManager.GetString("Category_OpenApi_Specification_Filter", Culture);
        internal static string EndpointConfigurationDialogCaption => ResourceManager.GetString("EndpointConfigurationDialogCaption", Culture);
        internal static string EndpointTestButtonTooltip => ResourceManager.GetString("EndpointTestButtonTooltip", Culture);
        internal static string LabelToken => ResourceManager.GetString("LabelToken", Culture);
        internal static string ReadsConfigurationDialogCaption => ResourceManager.GetString("ReadsConfigurationDialogCaption", Culture);
        internal static string PAGINATION_TOOLTIP => ResourceManager.GetString("PAGINATION_TOOLTIP", Culture);
        internal static string UserConfigExprCustomInProjectApplied => ResourceManager.GetString("UserConfigExprCustomInProjectApplied", Culture);
        internal static string UserConfigExprApplied => ResourceManager.GetString("UserConfigExprApplied", Culture);
        internal static string UserConfigExpr_NoPackage => ResourceManager.GetString("UserConfigExpr_NoPackage", Culture);
    }
}

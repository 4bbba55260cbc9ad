// Strongly typed access to the JavaScriptComponent UI strings and images (Res/JavaScriptComponent.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class JavaScriptComponent
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.JavaScriptComponent", typeof(JavaScriptComponent).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string ExceptionWindowTitle => ResourceManager.GetString("ExceptionWindowTitle", Culture);
        internal static string JavaScriptLinkDescription => ResourceManager.GetString("JavaScriptLinkDescription", Culture);
        internal static string MetadataPageName => ResourceManager.GetString("MetadataPageName", Culture);
        internal static string NewComponentPopupTitle_1P => ResourceManager.GetString("NewComponentPopupTitle_1P", Culture);
        internal static string NoProcessDataExpression => ResourceManager.GetString("NoProcessDataExpression", Culture);
        internal static string PageAdvanced => ResourceManager.GetString("PageAdvanced", Culture);
        internal static string ParametersMain => ResourceManager.GetString("ParametersMain", Culture);
        internal static string ParametersSetup => ResourceManager.GetString("ParametersSetup", Culture);
        internal static string PkgConnectionDescription => ResourceManager.GetString("PkgConnectionDescription", Culture);
        internal static string ScriptCategoryLinked => ResourceManager.GetString("ScriptCategoryLinked", Culture);
        internal static string ScriptChangedCancelQuestion => ResourceManager.GetString("ScriptChangedCancelQuestion", Culture);
        internal static string ScriptNameIntoDebugger => ResourceManager.GetString("ScriptNameIntoDebugger", Culture);
        internal static string ScriptPageName => ResourceManager.GetString("ScriptPageName", Culture);
        internal static string SkipContent => ResourceManager.GetString("SkipContent", Culture);
        internal static string Template => ResourceManager.GetString("Template", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}

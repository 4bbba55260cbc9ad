// Strongly typed access to the DerivedColumnComponent UI strings and images (Res/DerivedColumnComponent.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class DerivedColumnComponent
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.DerivedColumnComponent", typeof(DerivedColumnComponent).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AddNew => ResourceManager.GetString("AddNew", Culture);
        internal static string CannotSaveColumns => ResourceManager.GetString("CannotSaveColumns", Culture);
        internal static string CannotSaveColumnsOnScriptChange => ResourceManager.GetString("CannotSaveColumnsOnScriptChange", Culture);
        internal static string ChangeDerivedColumnType_2P => ResourceManager.GetString("ChangeDerivedColumnType_2P", Culture);
        internal static string Columns => ResourceManager.GetString("Columns", Culture);
        internal static string DerivedColumnCode => ResourceManager.GetString("DerivedColumnCode", Culture);
        internal static string DerivedColumnsTitle => ResourceManager.GetString("DerivedColumnsTitle", Culture);
        internal static string DerivedColumnsUserFunctions => ResourceManager.GetString("DerivedColumnsUserFunctions", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string ErrorExpressionExecute_2P => ResourceManager.GetString("ErrorExpressionExecute_2P", Culture);
        internal static string ErrorExpressionParameters_2P => ResourceManager.GetString("ErrorExpressionParameters_2P", Culture);
        internal static string ErrorExpressionVariables_2P => ResourceManager.GetString("ErrorExpressionVariables_2P", Culture);
        internal static string Expression => ResourceManager.GetString("Expression", Culture);
        internal static string Function => ResourceManager.GetString("Function", Culture);
        internal static string Functions => ResourceManager.GetString("Functions", Culture);
        internal static string JSExpressions => ResourceManager.GetString("JSExpressions", Culture);
        internal static string SearchResults => ResourceManager.GetString("SearchResults", Culture);
        internal static string SystemVariables => ResourceManager.GetString("SystemVariables", Culture);
        internal static string TabName => ResourceManager.GetString("TabName", Culture);
        internal static string TabScriptName => ResourceManager.GetString("TabScriptName", Culture);
        internal static string Variables => ResourceManager.GetString("Variables", Culture);
    }
}

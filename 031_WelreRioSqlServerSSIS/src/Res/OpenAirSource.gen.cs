// Strongly typed access to the OpenAirSource UI strings and images (Res/OpenAirSource.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class OpenAirSource
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.OpenAirSource", typeof(OpenAirSource).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Criteria => ResourceManager.GetString("Criteria", Culture);
        internal static string CriteriaBanner => ResourceManager.GetString("CriteriaBanner", Culture);
        internal static string CriteriaColumn => ResourceManager.GetString("CriteriaColumn", Culture);
        internal static string CriteriaNotSpecified => ResourceManager.GetString("CriteriaNotSpecified", Culture);
        internal static string CriteriaTitle => ResourceManager.GetString("CriteriaTitle", Culture);
        internal static string FieldColumn => ResourceManager.GetString("FieldColumn", Culture);
        internal static string FieldNotSelected => ResourceManager.GetString("FieldNotSelected", Culture);
        internal static string FilterBanner => ResourceManager.GetString("FilterBanner", Culture);
        internal static string FilterTitle => ResourceManager.GetString("FilterTitle", Culture);
        internal static string TypeNotSpecified => ResourceManager.GetString("TypeNotSpecified", Culture);
        internal static string Variable => ResourceManager.GetString("Variable", Culture);
    }
}

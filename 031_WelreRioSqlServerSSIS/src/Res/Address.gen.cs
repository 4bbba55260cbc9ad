// Strongly typed access to the Address UI strings and images (Res/Address.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Address
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Address", typeof(Address).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CheckReferenceDB => ResourceManager.GetString("CheckReferenceDB", Culture);
        internal static string CheckUSPS => ResourceManager.GetString("CheckUSPS", Culture);
        internal static string ComboNoParse1 => ResourceManager.GetString("ComboNoParse1", Culture);
        internal static string ComboNoParse2 => ResourceManager.GetString("ComboNoParse2", Culture);
        internal static string ComboNoParse3 => ResourceManager.GetString("ComboNoParse3", Culture);
        internal static string ComboNoParse4 => ResourceManager.GetString("ComboNoParse4", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string GroupQuality => ResourceManager.GetString("GroupQuality", Culture);
        internal static string LabelNoParsed => ResourceManager.GetString("LabelNoParsed", Culture);
        internal static string MappingTab => ResourceManager.GetString("MappingTab", Culture);
        internal static string OptionHighQuality => ResourceManager.GetString("OptionHighQuality", Culture);
        internal static string OptionLowQuality => ResourceManager.GetString("OptionLowQuality", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
    }
}

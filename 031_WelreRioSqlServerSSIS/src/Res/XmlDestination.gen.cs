// Strongly typed access to the XmlDestination UI strings and images (Res/XmlDestination.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class XmlDestination
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.XmlDestination", typeof(XmlDestination).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AdvancedTab => ResourceManager.GetString("AdvancedTab", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DestinationVariableNotSelected => ResourceManager.GetString("DestinationVariableNotSelected", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string ImportGenericSchemaInvalidRootName_2P => ResourceManager.GetString("ImportGenericSchemaInvalidRootName_2P", Culture);
        internal static string ImportGenericSchemaRootPrompt => ResourceManager.GetString("ImportGenericSchemaRootPrompt", Culture);
        internal static string ImportGenericSchemaTitle => ResourceManager.GetString("ImportGenericSchemaTitle", Culture);
        internal static string InvalidCodePage => ResourceManager.GetString("InvalidCodePage", Culture);
        internal static string InvalidLength_2P => ResourceManager.GetString("InvalidLength_2P", Culture);
        internal static string InvalidPrecision_2P => ResourceManager.GetString("InvalidPrecision_2P", Culture);
        internal static string InvalidScale_2P => ResourceManager.GetString("InvalidScale_2P", Culture);
        internal static string NewVariableDefaultCaption => ResourceManager.GetString("NewVariableDefaultCaption", Culture);
        internal static string NoVariablesSelected_1P => ResourceManager.GetString("NoVariablesSelected_1P", Culture);
        internal static string NumericRequired => ResourceManager.GetString("NumericRequired", Culture);
        internal static string RootElementEmptyName => ResourceManager.GetString("RootElementEmptyName", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string XMLMoreThanOneSchema => ResourceManager.GetString("XMLMoreThanOneSchema", Culture);
        internal static string XMLResultingWrongXSD_1P => ResourceManager.GetString("XMLResultingWrongXSD_1P", Culture);
    }
}

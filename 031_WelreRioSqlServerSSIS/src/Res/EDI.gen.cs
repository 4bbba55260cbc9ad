// Strongly typed access to the EDI UI strings and images (Res/EDI.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class EDI
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.EDI", typeof(EDI).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ConfigFilter => ResourceManager.GetString("ConfigFilter", Culture);
        internal static string LoadConfigSelection => ResourceManager.GetString("LoadConfigSelection", Culture);
        internal static string EDIConnectionManager_EDIConfigurationLoad => ResourceManager.GetString("EDIConnectionManager_EDIConfigurationLoad", Culture);
        internal static string EDIConnectionManager_EDIConfigurationLoadFromFile => ResourceManager.GetString("EDIConnectionManager_EDIConfigurationLoadFromFile", Culture);
        internal static string XMLToEDIConvert_EDIConfigurationMapFormat => ResourceManager.GetString("XMLToEDIConvert_EDIConfigurationMapFormat", Culture);
    }
}

// Strongly typed access to the CDCSourcePlus UI strings and images (Res/CDCSourcePlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class CDCSourcePlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.CDCSourcePlus", typeof(CDCSourcePlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CDCTableNotSpecified => ResourceManager.GetString("CDCTableNotSpecified", Culture);
        internal static string CaptureInstance => ResourceManager.GetString("CaptureInstance", Culture);
        internal static string CaptureInstanceNotSpecified => ResourceManager.GetString("CaptureInstanceNotSpecified", Culture);
        internal static string DatabaseIsNotCDCEnabled => ResourceManager.GetString("DatabaseIsNotCDCEnabled", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string LogicalDecodingDisabled => ResourceManager.GetString("LogicalDecodingDisabled", Culture);
        internal static string LogicalPublication => ResourceManager.GetString("LogicalPublication", Culture);
        internal static string LogicalPublicationNotSpecified => ResourceManager.GetString("LogicalPublicationNotSpecified", Culture);
        internal static string ReplicationSlotNotSpecified => ResourceManager.GetString("ReplicationSlotNotSpecified", Culture);
        internal static string StateVariable => ResourceManager.GetString("StateVariable", Culture);
        internal static string StateVariableNotSpecified => ResourceManager.GetString("StateVariableNotSpecified", Culture);
        internal static string TableNotConfForReplication => ResourceManager.GetString("TableNotConfForReplication", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string UnsupportedDatabase => ResourceManager.GetString("UnsupportedDatabase", Culture);
    }
}

// Strongly typed access to the Stream UI strings and images (Res/Stream.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Stream
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Stream", typeof(Stream).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActionCreate => ResourceManager.GetString("ActionCreate", Culture);
        internal static string ActionDescription => ResourceManager.GetString("ActionDescription", Culture);
        internal static string ActionOpenFile => ResourceManager.GetString("ActionOpenFile", Culture);
        internal static string ActionRead => ResourceManager.GetString("ActionRead", Culture);
        internal static string ActionSetStreamName => ResourceManager.GetString("ActionSetStreamName", Culture);
        internal static string ActionSetupVirtual => ResourceManager.GetString("ActionSetupVirtual", Culture);
        internal static string ActionWrite => ResourceManager.GetString("ActionWrite", Culture);
        internal static string CSTFile => ResourceManager.GetString("CSTFile", Culture);
        internal static string CSTMemory => ResourceManager.GetString("CSTMemory", Culture);
        internal static string CSTTransfer => ResourceManager.GetString("CSTTransfer", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CloseAtEndDescription => ResourceManager.GetString("CloseAtEndDescription", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string FilenameDescription => ResourceManager.GetString("FilenameDescription", Culture);
        internal static string FilenameInvalid => ResourceManager.GetString("FilenameInvalid", Culture);
        internal static string FilenameVarDescription => ResourceManager.GetString("FilenameVarDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string InputStreamVarDescription => ResourceManager.GetString("InputStreamVarDescription", Culture);
        internal static string InputStreamVarInvalid => ResourceManager.GetString("InputStreamVarInvalid", Culture);
        internal static string IsFilenameDescription => ResourceManager.GetString("IsFilenameDescription", Culture);
        internal static string IsStreamNameVariableDescription => ResourceManager.GetString("IsStreamNameVariableDescription", Culture);
        internal static string IsTextDescription => ResourceManager.GetString("IsTextDescription", Culture);
        internal static string LengthDescription => ResourceManager.GetString("LengthDescription", Culture);
        internal static string LengthInvalid => ResourceManager.GetString("LengthInvalid", Culture);
        internal static string MemoryCacheDescription => ResourceManager.GetString("MemoryCacheDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string OverwriteDescription => ResourceManager.GetString("OverwriteDescription", Culture);
        internal static string RTLength => ResourceManager.GetString("RTLength", Culture);
        internal static string RTTerminator => ResourceManager.GetString("RTTerminator", Culture);
        internal static string ReadTypeDescription => ResourceManager.GetString("ReadTypeDescription", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static string ResultVariableDescription => ResourceManager.GetString("ResultVariableDescription", Culture);
        internal static string SettingsCategory => ResourceManager.GetString("SettingsCategory", Culture);
        internal static string StreamNameDescription => ResourceManager.GetString("StreamNameDescription", Culture);
        internal static string StreamNameInvalid => ResourceManager.GetString("StreamNameInvalid", Culture);
        internal static string StreamNameVarDescription => ResourceManager.GetString("StreamNameVarDescription", Culture);
        internal static string StreamTypeDescription => ResourceManager.GetString("StreamTypeDescription", Culture);
        internal static string StreamVarDescription => ResourceManager.GetString("StreamVarDescription", Culture);
        internal static string StreamVariableInvalid => ResourceManager.GetString("StreamVariableInvalid", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string TermDescription => ResourceManager.GetString("TermDescription", Culture);
        internal static string TermInvalid => ResourceManager.GetString("TermInvalid", Culture);
        internal static string TextDescription => ResourceManager.GetString("TextDescription", Culture);
        internal static string TextVarDescription => ResourceManager.GetString("TextVarDescription", Culture);
        internal static string TextVarInvalid => ResourceManager.GetString("TextVarInvalid", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string VTRead => ResourceManager.GetString("VTRead", Culture);
        internal static string VTWrite => ResourceManager.GetString("VTWrite", Culture);
        internal static string VirtualTypeDescription => ResourceManager.GetString("VirtualTypeDescription", Culture);
        internal static string WTStream => ResourceManager.GetString("WTStream", Culture);
        internal static string WTText => ResourceManager.GetString("WTText", Culture);
        internal static string WriteTypeDescription => ResourceManager.GetString("WriteTypeDescription", Culture);
    }
}

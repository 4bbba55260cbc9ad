// Strongly typed access to the PowerShell UI strings and images (Res/PowerShell.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class PowerShell
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.PowerShell", typeof(PowerShell).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string DebugStreamDescription => ResourceManager.GetString("DebugStreamDescription", Culture);
        internal static string DebugVariableDescription => ResourceManager.GetString("DebugVariableDescription", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DisconnectLinkedTask => ResourceManager.GetString("DisconnectLinkedTask", Culture);
        internal static string ErrorMessageSeparator => ResourceManager.GetString("ErrorMessageSeparator", Culture);
        internal static string ErrorStreamDescription => ResourceManager.GetString("ErrorStreamDescription", Culture);
        internal static string ErrorVariableDescription => ResourceManager.GetString("ErrorVariableDescription", Culture);
        internal static string ExecutionValueFull => ResourceManager.GetString("ExecutionValueFull", Culture);
        internal static string ExecutionValueLastItem => ResourceManager.GetString("ExecutionValueLastItem", Culture);
        internal static string ExecutionValueLastSequence => ResourceManager.GetString("ExecutionValueLastSequence", Culture);
        internal static string ExecutionValueTypeDescription => ResourceManager.GetString("ExecutionValueTypeDescription", Culture);
        internal static global::System.Drawing.Bitmap ExportPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ExportPic", Culture);
        internal static string ExportScript => ResourceManager.GetString("ExportScript", Culture);
        internal static string FileType => ResourceManager.GetString("FileType", Culture);
        internal static global::System.Drawing.Bitmap ImportPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ImportPic", Culture);
        internal static string ImportScript => ResourceManager.GetString("ImportScript", Culture);
        internal static string InformationStreamDescription => ResourceManager.GetString("InformationStreamDescription", Culture);
        internal static string InformationVariableDescription => ResourceManager.GetString("InformationVariableDescription", Culture);
        internal static string InputCategory => ResourceManager.GetString("InputCategory", Culture);
        internal static string LogDestinationTypeLog => ResourceManager.GetString("LogDestinationTypeLog", Culture);
        internal static string LogDestinationTypeVariable => ResourceManager.GetString("LogDestinationTypeVariable", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string ParametersStringDescription => ResourceManager.GetString("ParametersStringDescription", Culture);
        internal static string PkgConnectionDescription => ResourceManager.GetString("PkgConnectionDescription", Culture);
        internal static string PowerShellLinkDescription => ResourceManager.GetString("PowerShellLinkDescription", Culture);
        internal static string PowerShellScriptingTaskTabLabel => ResourceManager.GetString("PowerShellScriptingTaskTabLabel", Culture);
        internal static string PowerShellTaskTabLabel => ResourceManager.GetString("PowerShellTaskTabLabel", Culture);
        internal static string ProcessDescription => ResourceManager.GetString("ProcessDescription", Culture);
        internal static string ProcessingTypeDebug => ResourceManager.GetString("ProcessingTypeDebug", Culture);
        internal static string ProcessingTypeError => ResourceManager.GetString("ProcessingTypeError", Culture);
        internal static string ProcessingTypeInformation => ResourceManager.GetString("ProcessingTypeInformation", Culture);
        internal static string ProcessingTypeProgress => ResourceManager.GetString("ProcessingTypeProgress", Culture);
        internal static string ProcessingTypeVerbose => ResourceManager.GetString("ProcessingTypeVerbose", Culture);
        internal static string ProcessingTypeWarning => ResourceManager.GetString("ProcessingTypeWarning", Culture);
        internal static string ProgressStreamDescription => ResourceManager.GetString("ProgressStreamDescription", Culture);
        internal static string ProgressVariableDescription => ResourceManager.GetString("ProgressVariableDescription", Culture);
        internal static string ResultCategory => ResourceManager.GetString("ResultCategory", Culture);
        internal static string ScriptCategoryLinked => ResourceManager.GetString("ScriptCategoryLinked", Culture);
        internal static string ScriptChangedSaveQuestion => ResourceManager.GetString("ScriptChangedSaveQuestion", Culture);
        internal static string ScriptImportQuestion => ResourceManager.GetString("ScriptImportQuestion", Culture);
        internal static string ScriptLinkedDisconnectQuestion => ResourceManager.GetString("ScriptLinkedDisconnectQuestion", Culture);
        internal static string ScriptLinkedImportQuestion => ResourceManager.GetString("ScriptLinkedImportQuestion", Culture);
        internal static string ScriptNameIntoEditor => ResourceManager.GetString("ScriptNameIntoEditor", Culture);
        internal static string ScriptViewTitle => ResourceManager.GetString("ScriptViewTitle", Culture);
        internal static string SkipContent => ResourceManager.GetString("SkipContent", Culture);
        internal static string StreamsOutputCategory => ResourceManager.GetString("StreamsOutputCategory", Culture);
        internal static string Task => ResourceManager.GetString("Task", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Template => ResourceManager.GetString("Template", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static global::System.Drawing.Bitmap UnlinkPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("UnlinkPic", Culture);
        internal static string VerboseStreamDescription => ResourceManager.GetString("VerboseStreamDescription", Culture);
        internal static string VerboseVariableDescription => ResourceManager.GetString("VerboseVariableDescription", Culture);
        internal static string WarningStreamDescription => ResourceManager.GetString("WarningStreamDescription", Culture);
        internal static string WarningVariableDescription => ResourceManager.GetString("WarningVariableDescription", Culture);
    }
}

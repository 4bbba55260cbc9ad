namespace Res
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal sealed class Zip
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal Zip()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager(StringTable.Get(1616539519), typeof(Zip).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ActionComplete { get { return ResourceManager.GetString(StringTable.Get(1616591540), resourceCulture); } }
        internal static string ActionDescription { get { return ResourceManager.GetString(StringTable.Get(1616591499), resourceCulture); } }
        internal static string ActionExecuteFailed { get { return ResourceManager.GetString(StringTable.Get(1616591715), resourceCulture); } }
        internal static string CantInitializeNonTask { get { return ResourceManager.GetString(StringTable.Get(1616591762), resourceCulture); } }
        internal static string CompressionLevelDescription { get { return ResourceManager.GetString(StringTable.Get(1616617985), resourceCulture); } }
        internal static string CompressionLevelInvalid { get { return ResourceManager.GetString(StringTable.Get(1616539492), resourceCulture); } }
        internal static string CompressionTypeDescription { get { return ResourceManager.GetString(StringTable.Get(1616539462), resourceCulture); } }
        internal static string Description { get { return ResourceManager.GetString(StringTable.Get(1616490599), resourceCulture); } }
        internal static string EncryptionTypeDescription { get { return ResourceManager.GetString(StringTable.Get(1616539429), resourceCulture); } }
        internal static string ExecutingAction_1P { get { return ResourceManager.GetString(StringTable.Get(1616589844), resourceCulture); } }
        internal static string ExtractFullPathDescription { get { return ResourceManager.GetString(StringTable.Get(1616539397), resourceCulture); } }
        internal static string GeneralTab { get { return ResourceManager.GetString(StringTable.Get(1616591349), resourceCulture); } }
        internal static string IncludeSubDescription { get { return ResourceManager.GetString(StringTable.Get(1616539620), resourceCulture); } }
        internal static string IsSourceDescription { get { return ResourceManager.GetString(StringTable.Get(1616622536), resourceCulture); } }
        internal static string IsTargetDescription { get { return ResourceManager.GetString(StringTable.Get(1616622502), resourceCulture); } }
        internal static string LogCompressedFile_1P { get { return ResourceManager.GetString(StringTable.Get(1616539584), resourceCulture); } }
        internal static string LogDecompressedFile_1P { get { return ResourceManager.GetString(StringTable.Get(1616539581), resourceCulture); } }
        internal static string LogEntryDesc { get { return ResourceManager.GetString(StringTable.Get(1616590293), resourceCulture); } }
        internal static string LogExecutedAction_1P { get { return ResourceManager.GetString(StringTable.Get(1616590282), resourceCulture); } }
        internal static string LogRemovedSource_1P { get { return ResourceManager.GetString(StringTable.Get(1616539544), resourceCulture); } }
        internal static string LogSkippedFileOverwrite_1P { get { return ResourceManager.GetString(StringTable.Get(1616620795), resourceCulture); } }
        internal static string MustInitializeToTask { get { return ResourceManager.GetString(StringTable.Get(1616590449), resourceCulture); } }
        internal static string OverwriteDescription { get { return ResourceManager.GetString(StringTable.Get(1616535484), resourceCulture); } }
        internal static string PasswordDescription { get { return ResourceManager.GetString(StringTable.Get(1616534718), resourceCulture); } }
        internal static string RemoveFileDescription { get { return ResourceManager.GetString(StringTable.Get(1616533551), resourceCulture); } }
        internal static string SelectCompression { get { return ResourceManager.GetString(StringTable.Get(1616537718), resourceCulture); } }
        internal static string SettingsCategory { get { return ResourceManager.GetString(StringTable.Get(1616590500), resourceCulture); } }
        internal static string SourceCategory { get { return ResourceManager.GetString(StringTable.Get(1616638674), resourceCulture); } }
        internal static string SourceDescription { get { return ResourceManager.GetString(StringTable.Get(1616428157), resourceCulture); } }
        internal static string SourceDlgDescription { get { return ResourceManager.GetString(StringTable.Get(1616537710), resourceCulture); } }
        internal static string SourceInvalid { get { return ResourceManager.GetString(StringTable.Get(1616616868), resourceCulture); } }
        internal static string SourceVarDescription { get { return ResourceManager.GetString(StringTable.Get(1616616856), resourceCulture); } }
        internal static string TargetCategory { get { return ResourceManager.GetString(StringTable.Get(1616533838), resourceCulture); } }
        internal static string TargetDescription { get { return ResourceManager.GetString(StringTable.Get(1616533793), resourceCulture); } }
        internal static string TargetDlgDescription { get { return ResourceManager.GetString(StringTable.Get(1616537675), resourceCulture); } }
        internal static string TargetInvalid { get { return ResourceManager.GetString(StringTable.Get(1616617187), resourceCulture); } }
        internal static string TargetVarDescription { get { return ResourceManager.GetString(StringTable.Get(1616617175), resourceCulture); } }
        internal static string Task { get { return ResourceManager.GetString(StringTable.Get(1616453566), resourceCulture); } }
        internal static string TaskDescription { get { return ResourceManager.GetString(StringTable.Get(1616590493), resourceCulture); } }
        internal static System.Drawing.Icon TaskIcon { get { return (System.Drawing.Icon)ResourceManager.GetObject(StringTable.Get(1616590711), resourceCulture); } }
        internal static string TaskNotInitialized { get { return ResourceManager.GetString(StringTable.Get(1616590688), resourceCulture); } }
        internal static string Title { get { return ResourceManager.GetString(StringTable.Get(1616507832), resourceCulture); } }
        internal static string UnnamedTargetStreamError { get { return ResourceManager.GetString(StringTable.Get(1616537632), resourceCulture); } }
        internal static string ZipInvalidDataNode { get { return ResourceManager.GetString(StringTable.Get(1616537601), resourceCulture); } }
    }
}

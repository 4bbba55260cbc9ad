// Strongly typed access to the ScriptComponentPlus UI strings and images (Res/ScriptComponentPlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class ScriptComponentPlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.ScriptComponentPlus", typeof(ScriptComponentPlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ActiveProjectPropertyDescription => ResourceManager.GetString("ActiveProjectPropertyDescription", Culture);
        internal static string CloseText => ResourceManager.GetString("CloseText", Culture);
        internal static string ColumnPropertiesPageDescription => ResourceManager.GetString("ColumnPropertiesPageDescription", Culture);
        internal static string ConnectionsPageName => ResourceManager.GetString("ConnectionsPageName", Culture);
        internal static string CouldNotCloseVsaIDE => ResourceManager.GetString("CouldNotCloseVsaIDE", Culture);
        internal static string CouldNotSaveVSTAProject => ResourceManager.GetString("CouldNotSaveVSTAProject", Culture);
        internal static string CouldNotShowVsaIDE => ResourceManager.GetString("CouldNotShowVsaIDE", Culture);
        internal static string DescriptionUI => ResourceManager.GetString("DescriptionUI", Culture);
        internal static string DesignScriptLinked => ResourceManager.GetString("DesignScriptLinked", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static global::System.Drawing.Icon ExportIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("ExportIcon", Culture);
        internal static string ExportScriptTT => ResourceManager.GetString("ExportScriptTT", Culture);
        internal static string FailedGetInputColumns => ResourceManager.GetString("FailedGetInputColumns", Culture);
        internal static string FailedGetInputExternalColumns => ResourceManager.GetString("FailedGetInputExternalColumns", Culture);
        internal static string FailedGetInputVirtualColumns => ResourceManager.GetString("FailedGetInputVirtualColumns", Culture);
        internal static string FailedGetInputs => ResourceManager.GetString("FailedGetInputs", Culture);
        internal static string FailedGetOutputColumns => ResourceManager.GetString("FailedGetOutputColumns", Culture);
        internal static string FailedGetOutputExternalColumns => ResourceManager.GetString("FailedGetOutputExternalColumns", Culture);
        internal static string FailedGetOutputs => ResourceManager.GetString("FailedGetOutputs", Culture);
        internal static string FailedLinkIncompatible => ResourceManager.GetString("FailedLinkIncompatible", Culture);
        internal static string FailedLinkUpgrade => ResourceManager.GetString("FailedLinkUpgrade", Culture);
        internal static string FailedModifyLinkedComponent => ResourceManager.GetString("FailedModifyLinkedComponent", Culture);
        internal static string FailedUpstreamPresent => ResourceManager.GetString("FailedUpstreamPresent", Culture);
        internal static string InputColumnsPageName => ResourceManager.GetString("InputColumnsPageName", Culture);
        internal static string InputOutputPageName => ResourceManager.GetString("InputOutputPageName", Culture);
        internal static string Invalid_SetIsNull_False => ResourceManager.GetString("Invalid_SetIsNull_False", Culture);
        internal static global::System.Drawing.Icon LinkIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("LinkIcon", Culture);
        internal static string LinkScriptTT => ResourceManager.GetString("LinkScriptTT", Culture);
        internal static string RemoveLink => ResourceManager.GetString("RemoveLink", Culture);
        internal static string RemoveLinkScriptTT_1P => ResourceManager.GetString("RemoveLinkScriptTT_1P", Culture);
        internal static string RestartDialog => ResourceManager.GetString("RestartDialog", Culture);
        internal static string ScriptComponentUINotPropertyInitialized => ResourceManager.GetString("ScriptComponentUINotPropertyInitialized", Culture);
        internal static string ScriptFilter17 => ResourceManager.GetString("ScriptFilter17", Culture);
        internal static string ScriptPageName => ResourceManager.GetString("ScriptPageName", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static global::System.Drawing.Icon UnlinkIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("UnlinkIcon", Culture);
        internal static string UnsupportedType => ResourceManager.GetString("UnsupportedType", Culture);
    }
}

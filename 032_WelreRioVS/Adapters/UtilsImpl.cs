using WelreRio.SqlServer.SSIS;

namespace WelreRio.SSISPlus
{
    /// <summary>
    /// What the package calls by name: when an SSIS project opens, and when a package window is first
    /// active. Both hand on to the designer patching of the editors' assembly.
    /// </summary>
    public static class UtilsImpl
    {
        /// <summary>Hooks the project's container creation so that each package designer gets patched.</summary>
        public static void EnsureEditor(object hierarchy)
        {
            UtilsUI.HookContainerCreated(hierarchy);
        }

        /// <summary>Patches an open package designer; true when every step succeeded.</summary>
        public static bool InitializeComponentToolbox(object designerHost)
        {
            return UtilsUI.PatchDesignerHost(designerHost);
        }
    }
}

namespace Res
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal sealed class Template
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        internal Template()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager(StringTable.Get(1616541449), typeof(Template).Assembly);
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
        internal static string ActionExecuteFailed { get { return ResourceManager.GetString(StringTable.Get(1616591715), resourceCulture); } }
        internal static string CantInitializeNonTask { get { return ResourceManager.GetString(StringTable.Get(1616591762), resourceCulture); } }
        internal static string ColumnDefaultName_1P { get { return ResourceManager.GetString(StringTable.Get(1616541686), resourceCulture); } }
        internal static string ColumnsTree { get { return ResourceManager.GetString(StringTable.Get(1616541651), resourceCulture); } }
        internal static string Description { get { return ResourceManager.GetString(StringTable.Get(1616490599), resourceCulture); } }
        internal static string DisplayName { get { return ResourceManager.GetString(StringTable.Get(1616596813), resourceCulture); } }
        internal static string DuplicateResult { get { return ResourceManager.GetString(StringTable.Get(1616541633), resourceCulture); } }
        internal static string ExecutingAction { get { return ResourceManager.GetString(StringTable.Get(1616617930), resourceCulture); } }
        internal static string FailedParseParameter_2P { get { return ResourceManager.GetString(StringTable.Get(1616541627), resourceCulture); } }
        internal static string GeneralTab { get { return ResourceManager.GetString(StringTable.Get(1616591349), resourceCulture); } }
        internal static string InputEncodeDescription { get { return ResourceManager.GetString(StringTable.Get(1616541589), resourceCulture); } }
        internal static string InvalidDataNode { get { return ResourceManager.GetString(StringTable.Get(1616613653), resourceCulture); } }
        internal static string IsResultDescription { get { return ResourceManager.GetString(StringTable.Get(1616539760), resourceCulture); } }
        internal static string IsTemplateDescription { get { return ResourceManager.GetString(StringTable.Get(1616539758), resourceCulture); } }
        internal static string LogEntryDesc { get { return ResourceManager.GetString(StringTable.Get(1616590293), resourceCulture); } }
        internal static string MustInitializeToTask { get { return ResourceManager.GetString(StringTable.Get(1616590449), resourceCulture); } }
        internal static string ParamDest_1P { get { return ResourceManager.GetString(StringTable.Get(1616539722), resourceCulture); } }
        internal static string ParamDestDescription { get { return ResourceManager.GetString(StringTable.Get(1616539711), resourceCulture); } }
        internal static string ParamDirect_1P { get { return ResourceManager.GetString(StringTable.Get(1616539668), resourceCulture); } }
        internal static string ParamDirectDescription { get { return ResourceManager.GetString(StringTable.Get(1616539663), resourceCulture); } }
        internal static string ParameterInvalid_1P { get { return ResourceManager.GetString(StringTable.Get(1616539882), resourceCulture); } }
        internal static string ParametersCategory { get { return ResourceManager.GetString(StringTable.Get(1616539840), resourceCulture); } }
        internal static string ParamFile_1P { get { return ResourceManager.GetString(StringTable.Get(1616539839), resourceCulture); } }
        internal static string ParamFileDescription { get { return ResourceManager.GetString(StringTable.Get(1616539820), resourceCulture); } }
        internal static string ParamType_1P { get { return ResourceManager.GetString(StringTable.Get(1616539785), resourceCulture); } }
        internal static string ParamTypeDescription { get { return ResourceManager.GetString(StringTable.Get(1616540030), resourceCulture); } }
        internal static string ParamVar_1P { get { return ResourceManager.GetString(StringTable.Get(1616539995), resourceCulture); } }
        internal static string ParamVarDescription { get { return ResourceManager.GetString(StringTable.Get(1616539977), resourceCulture); } }
        internal static string ReplaceColumn { get { return ResourceManager.GetString(StringTable.Get(1616539943), resourceCulture); } }
        internal static string ResultCategory { get { return ResourceManager.GetString(StringTable.Get(1616532688), resourceCulture); } }
        internal static string ResultColumn { get { return ResourceManager.GetString(StringTable.Get(1616397557), resourceCulture); } }
        internal static string ResultDescription { get { return ResourceManager.GetString(StringTable.Get(1616616716), resourceCulture); } }
        internal static string ResultEncodeDescription { get { return ResourceManager.GetString(StringTable.Get(1616539931), resourceCulture); } }
        internal static string ResultInvalid { get { return ResourceManager.GetString(StringTable.Get(1616590544), resourceCulture); } }
        internal static string ResultVarDescription { get { return ResourceManager.GetString(StringTable.Get(1616540149), resourceCulture); } }
        internal static string Task { get { return ResourceManager.GetString(StringTable.Get(1616453566), resourceCulture); } }
        internal static string TaskDescription { get { return ResourceManager.GetString(StringTable.Get(1616590493), resourceCulture); } }
        internal static System.Drawing.Icon TaskIcon { get { return (System.Drawing.Icon)ResourceManager.GetObject(StringTable.Get(1616590711), resourceCulture); } }
        internal static string TaskNotInitialized { get { return ResourceManager.GetString(StringTable.Get(1616590688), resourceCulture); } }
        internal static string TemplateCategory { get { return ResourceManager.GetString(StringTable.Get(1616540114), resourceCulture); } }
        internal static string TemplateColumn { get { return ResourceManager.GetString(StringTable.Get(1616540107), resourceCulture); } }
        internal static string TemplateDescription { get { return ResourceManager.GetString(StringTable.Get(1616540094), resourceCulture); } }
        internal static string TemplateFileDescription { get { return ResourceManager.GetString(StringTable.Get(1616540052), resourceCulture); } }
        internal static string TemplateId_1P { get { return ResourceManager.GetString(StringTable.Get(1616540278), resourceCulture); } }
        internal static string TemplateInvalid { get { return ResourceManager.GetString(StringTable.Get(1616540266), resourceCulture); } }
        internal static string Title { get { return ResourceManager.GetString(StringTable.Get(1616507832), resourceCulture); } }
        internal static string VariableNotFound_1P { get { return ResourceManager.GetString(StringTable.Get(1616540252), resourceCulture); } }
        internal static string VariablesTree { get { return ResourceManager.GetString(StringTable.Get(1616540218), resourceCulture); } }
    }
}

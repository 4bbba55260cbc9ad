// Strongly typed access to the Template UI strings and images (Res/Template.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class Template
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.Template", typeof(Template).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string ColumnDefaultName_1P => ResourceManager.GetString("ColumnDefaultName_1P", Culture);
        internal static string ColumnsTree => ResourceManager.GetString("ColumnsTree", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DuplicateResult => ResourceManager.GetString("DuplicateResult", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string InputEncodeDescription => ResourceManager.GetString("InputEncodeDescription", Culture);
        internal static string IsResultDescription => ResourceManager.GetString("IsResultDescription", Culture);
        internal static string IsTemplateDescription => ResourceManager.GetString("IsTemplateDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string ParamDestDescription => ResourceManager.GetString("ParamDestDescription", Culture);
        internal static string ParamDest_1P => ResourceManager.GetString("ParamDest_1P", Culture);
        internal static string ParamDirectDescription => ResourceManager.GetString("ParamDirectDescription", Culture);
        internal static string ParamDirect_1P => ResourceManager.GetString("ParamDirect_1P", Culture);
        internal static string ParamFileDescription => ResourceManager.GetString("ParamFileDescription", Culture);
        internal static string ParamFile_1P => ResourceManager.GetString("ParamFile_1P", Culture);
        internal static string ParamTypeDescription => ResourceManager.GetString("ParamTypeDescription", Culture);
        internal static string ParamType_1P => ResourceManager.GetString("ParamType_1P", Culture);
        internal static string ParamVarDescription => ResourceManager.GetString("ParamVarDescription", Culture);
        internal static string ParamVar_1P => ResourceManager.GetString("ParamVar_1P", Culture);
        internal static string ParameterInvalid_1P => ResourceManager.GetString("ParameterInvalid_1P", Culture);
        internal static string ParametersCategory => ResourceManager.GetString("ParametersCategory", Culture);
        internal static string ReplaceColumn => ResourceManager.GetString("ReplaceColumn", Culture);
        internal static string ResultCategory => ResourceManager.GetString("ResultCategory", Culture);
        internal static string ResultColumn => ResourceManager.GetString("ResultColumn", Culture);
        internal static string ResultDescription => ResourceManager.GetString("ResultDescription", Culture);
        internal static string ResultEncodeDescription => ResourceManager.GetString("ResultEncodeDescription", Culture);
        internal static string ResultInvalid => ResourceManager.GetString("ResultInvalid", Culture);
        internal static string ResultVarDescription => ResourceManager.GetString("ResultVarDescription", Culture);
        internal static string Task => ResourceManager.GetString("Task", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string TemplateCategory => ResourceManager.GetString("TemplateCategory", Culture);
        internal static string TemplateDescription => ResourceManager.GetString("TemplateDescription", Culture);
        internal static string TemplateFileDescription => ResourceManager.GetString("TemplateFileDescription", Culture);
        internal static string TemplateInvalid => ResourceManager.GetString("TemplateInvalid", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string VariablesTree => ResourceManager.GetString("VariablesTree", Culture);
    }
}

// Strongly typed access to the DataFlowTaskPlus UI strings and images (Res/DataFlowTaskPlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class DataFlowTaskPlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.DataFlowTaskPlus", typeof(DataFlowTaskPlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AddMissingColumnsDescription => ResourceManager.GetString("AddMissingColumnsDescription", Culture);
        internal static string AggConfigVarDescription => ResourceManager.GetString("AggConfigVarDescription", Culture);
        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string CharConfigVarDescription => ResourceManager.GetString("CharConfigVarDescription", Culture);
        internal static string CloseText => ResourceManager.GetString("CloseText", Culture);
        internal static string ColConfigVarDescription => ResourceManager.GetString("ColConfigVarDescription", Culture);
        internal static string ColumnDefsVarDescription => ResourceManager.GetString("ColumnDefsVarDescription", Culture);
        internal static string ColumnDelimDescription => ResourceManager.GetString("ColumnDelimDescription", Culture);
        internal static string ColumnDelimVarDescription => ResourceManager.GetString("ColumnDelimVarDescription", Culture);
        internal static string ColumnWidthDescription => ResourceManager.GetString("ColumnWidthDescription", Culture);
        internal static string ColumnWidthVarDescription => ResourceManager.GetString("ColumnWidthVarDescription", Culture);
        internal static string ColumnsCountDescription => ResourceManager.GetString("ColumnsCountDescription", Culture);
        internal static string ColumnsCountVarDescription => ResourceManager.GetString("ColumnsCountVarDescription", Culture);
        internal static string ConfigurationVarDescription => ResourceManager.GetString("ConfigurationVarDescription", Culture);
        internal static string ConvertConfigVarDescription => ResourceManager.GetString("ConvertConfigVarDescription", Culture);
        internal static string CopyConfigVarDescription => ResourceManager.GetString("CopyConfigVarDescription", Culture);
        internal static string CouldNotShowVSTAIDE => ResourceManager.GetString("CouldNotShowVSTAIDE", Culture);
        internal static string CreateTableIfMissingDescription => ResourceManager.GetString("CreateTableIfMissingDescription", Culture);
        internal static global::System.Drawing.Bitmap DataFlow => (global::System.Drawing.Bitmap)ResourceManager.GetObject("DataFlow", Culture);
        internal static string DataFlowFilter17 => ResourceManager.GetString("DataFlowFilter17", Culture);
        internal static string DataFlowLinkedText => ResourceManager.GetString("DataFlowLinkedText", Culture);
        internal static string DerivedConfigVarDescription => ResourceManager.GetString("DerivedConfigVarDescription", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DestCategory => ResourceManager.GetString("DestCategory", Culture);
        internal static string DestColVarDescription => ResourceManager.GetString("DestColVarDescription", Culture);
        internal static string DiffConfigVarDescription => ResourceManager.GetString("DiffConfigVarDescription", Culture);
        internal static string DisabledComponent => ResourceManager.GetString("DisabledComponent", Culture);
        internal static string EnableDynamicDescription => ResourceManager.GetString("EnableDynamicDescription", Culture);
        internal static string EnabledComponent => ResourceManager.GetString("EnabledComponent", Culture);
        internal static string EntryPointDesc => ResourceManager.GetString("EntryPointDesc", Culture);
        internal static string ErrorRowDispositionDescription => ResourceManager.GetString("ErrorRowDispositionDescription", Culture);
        internal static string ExclColVarDescription => ResourceManager.GetString("ExclColVarDescription", Culture);
        internal static string ExclTableVarDescription => ResourceManager.GetString("ExclTableVarDescription", Culture);
        internal static string ExportDataFlowTT => ResourceManager.GetString("ExportDataFlowTT", Culture);
        internal static global::System.Drawing.Bitmap ExportPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("ExportPic", Culture);
        internal static string ExtractColVarDescription => ResourceManager.GetString("ExtractColVarDescription", Culture);
        internal static string FilterDescription => ResourceManager.GetString("FilterDescription", Culture);
        internal static string FilterFileDescription => ResourceManager.GetString("FilterFileDescription", Culture);
        internal static string FilterTypeDescription => ResourceManager.GetString("FilterTypeDescription", Culture);
        internal static string FilterVarDescription => ResourceManager.GetString("FilterVarDescription", Culture);
        internal static string GeneralTab => ResourceManager.GetString("GeneralTab", Culture);
        internal static string GoToDataFlow => ResourceManager.GetString("GoToDataFlow", Culture);
        internal static string InvalidParameter_2P => ResourceManager.GetString("InvalidParameter_2P", Culture);
        internal static string InvalidScriptLanguage => ResourceManager.GetString("InvalidScriptLanguage", Culture);
        internal static string IsColumnDelimVarDescription => ResourceManager.GetString("IsColumnDelimVarDescription", Culture);
        internal static string IsColumnWidthDescription => ResourceManager.GetString("IsColumnWidthDescription", Culture);
        internal static string IsColumnsCountVarDescription => ResourceManager.GetString("IsColumnsCountVarDescription", Culture);
        internal static string IsMappingVarDescription => ResourceManager.GetString("IsMappingVarDescription", Culture);
        internal static string LinkDataFlowTT => ResourceManager.GetString("LinkDataFlowTT", Culture);
        internal static global::System.Drawing.Bitmap LinkPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("LinkPic", Culture);
        internal static string LookupColVarDescription => ResourceManager.GetString("LookupColVarDescription", Culture);
        internal static string MandatoryMappingDescription => ResourceManager.GetString("MandatoryMappingDescription", Culture);
        internal static string MandatoryMappingListDescription => ResourceManager.GetString("MandatoryMappingListDescription", Culture);
        internal static string MappingDescription => ResourceManager.GetString("MappingDescription", Culture);
        internal static string MappingVarDescription => ResourceManager.GetString("MappingVarDescription", Culture);
        internal static string MatchIndexVarDescription => ResourceManager.GetString("MatchIndexVarDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string NotSupportedComponent => ResourceManager.GetString("NotSupportedComponent", Culture);
        internal static string OutsExprVarDescription => ResourceManager.GetString("OutsExprVarDescription", Culture);
        internal static string ParamColsVarDescription => ResourceManager.GetString("ParamColsVarDescription", Culture);
        internal static string PivotColVarDescription => ResourceManager.GetString("PivotColVarDescription", Culture);
        internal static string PivotVarDescription => ResourceManager.GetString("PivotVarDescription", Culture);
        internal static string ReadOnlyVariablesDesc => ResourceManager.GetString("ReadOnlyVariablesDesc", Culture);
        internal static string ReadWriteVariablesDesc => ResourceManager.GetString("ReadWriteVariablesDesc", Culture);
        internal static string RefColVarDescription => ResourceManager.GetString("RefColVarDescription", Culture);
        internal static string RefTableVarDescription => ResourceManager.GetString("RefTableVarDescription", Culture);
        internal static string RemoveLink => ResourceManager.GetString("RemoveLink", Culture);
        internal static string RemoveLinkDataFlowTT_1P => ResourceManager.GetString("RemoveLinkDataFlowTT_1P", Culture);
        internal static string RestAddMissingFieldsDescription => ResourceManager.GetString("RestAddMissingFieldsDescription", Culture);
        internal static string RestCreateConfigurationVariableDescription => ResourceManager.GetString("RestCreateConfigurationVariableDescription", Culture);
        internal static string RestCreateResourceIfMissingDescription => ResourceManager.GetString("RestCreateResourceIfMissingDescription", Culture);
        internal static string RestNewlyAddedFieldsResultDescription => ResourceManager.GetString("RestNewlyAddedFieldsResultDescription", Culture);
        internal static string ScriptCategory => ResourceManager.GetString("ScriptCategory", Culture);
        internal static string ScriptLanguageDesc => ResourceManager.GetString("ScriptLanguageDesc", Culture);
        internal static string ScriptTab => ResourceManager.GetString("ScriptTab", Culture);
        internal static string SortVarDescription => ResourceManager.GetString("SortVarDescription", Culture);
        internal static string SourceCategory => ResourceManager.GetString("SourceCategory", Culture);
        internal static string SqlVarDescription => ResourceManager.GetString("SqlVarDescription", Culture);
        internal static string Task => ResourceManager.GetString("Task", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string TemplateConfigVarDescription => ResourceManager.GetString("TemplateConfigVarDescription", Culture);
        internal static string TermRefTableVarDescription => ResourceManager.GetString("TermRefTableVarDescription", Culture);
        internal static string ThunkColumnName => ResourceManager.GetString("ThunkColumnName", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string TransformCategory => ResourceManager.GetString("TransformCategory", Culture);
        internal static string TruncationRowDispositionDescription => ResourceManager.GetString("TruncationRowDispositionDescription", Culture);
        internal static string UnknownComponentType => ResourceManager.GetString("UnknownComponentType", Culture);
        internal static global::System.Drawing.Bitmap UnlinkPic => (global::System.Drawing.Bitmap)ResourceManager.GetObject("UnlinkPic", Culture);
        internal static string UsePropertiesForScript => ResourceManager.GetString("UsePropertiesForScript", Culture);
    }
}

// Strongly typed access to the JavaScript UI strings and images (Res/JavaScript.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class JavaScript
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.JavaScript", typeof(JavaScript).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string CantInitializeNonTask => ResourceManager.GetString("CantInitializeNonTask", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string ExceptionDuringFunctionLine_2P => ResourceManager.GetString("ExceptionDuringFunctionLine_2P", Culture);
        internal static string ExceptionDuringFunction_3P => ResourceManager.GetString("ExceptionDuringFunction_3P", Culture);
        internal static string ExceptionWindowTitle => ResourceManager.GetString("ExceptionWindowTitle", Culture);
        internal static string ExpressionDescription => ResourceManager.GetString("ExpressionDescription", Culture);
        internal static string JavaScriptLinkDescription => ResourceManager.GetString("JavaScriptLinkDescription", Culture);
        internal static string MustInitializeToTask => ResourceManager.GetString("MustInitializeToTask", Culture);
        internal static string NewTaskPopupTitle => ResourceManager.GetString("NewTaskPopupTitle", Culture);
        internal static string NoExpression_1P => ResourceManager.GetString("NoExpression_1P", Culture);
        internal static string ParameterLinkedComponentSubtitle => ResourceManager.GetString("ParameterLinkedComponentSubtitle", Culture);
        internal static string ParameterLinkedComponentTitle => ResourceManager.GetString("ParameterLinkedComponentTitle", Culture);
        internal static string ParameterLinkedTaskSubtitle => ResourceManager.GetString("ParameterLinkedTaskSubtitle", Culture);
        internal static string ParameterLinkedTaskTitle => ResourceManager.GetString("ParameterLinkedTaskTitle", Culture);
        internal static string ParametersTab => ResourceManager.GetString("ParametersTab", Culture);
        internal static string PkgConnectionDescription => ResourceManager.GetString("PkgConnectionDescription", Culture);
        internal static string PropertyValidationError_2P => ResourceManager.GetString("PropertyValidationError_2P", Culture);
        internal static string ScriptCategory => ResourceManager.GetString("ScriptCategory", Culture);
        internal static string ScriptCategoryLinked => ResourceManager.GetString("ScriptCategoryLinked", Culture);
        internal static string ScriptChangedSaveQuestion => ResourceManager.GetString("ScriptChangedSaveQuestion", Culture);
        internal static string ScriptNameIntoDebugger => ResourceManager.GetString("ScriptNameIntoDebugger", Culture);
        internal static string ScriptTab => ResourceManager.GetString("ScriptTab", Culture);
        internal static string SkipContent => ResourceManager.GetString("SkipContent", Culture);
        internal static string Task => ResourceManager.GetString("Task", Culture);
        internal static global::System.Drawing.Icon TaskIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("TaskIcon", Culture);
        internal static string TaskNotInitialized => ResourceManager.GetString("TaskNotInitialized", Culture);
        internal static string Template => ResourceManager.GetString("Template", Culture);
        internal static string Title => ResourceManager.GetString("Title", Culture);
        internal static string ValidationDescription => ResourceManager.GetString("ValidationDescription", Culture);
        internal static string WrongParameter => ResourceManager.GetString("WrongParameter", Culture);
    }
}

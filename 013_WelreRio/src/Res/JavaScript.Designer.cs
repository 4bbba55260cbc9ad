namespace Res
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal sealed class JavaScript
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal JavaScript()
        {
        }

        internal static string AccessingConnectionManagersByIndexNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352145), resourceCulture);
            }
        }

        internal static string AccessingConnectionManagersByNameOnly
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352208), resourceCulture);
            }
        }

        internal static string AccessingEnvironmentVariablesByIndexNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352052), resourceCulture);
            }
        }

        internal static string AccessingEnvironmentVariablesByNameOnly
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352109), resourceCulture);
            }
        }

        internal static string AccessingVariablesByIndexNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516352095), resourceCulture);
            }
        }

        internal static string AccessingVariablesByNameOnly
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355973), resourceCulture);
            }
        }

        internal static string AcquireShouldBeCalledFirst
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356068), resourceCulture);
            }
        }

        internal static string AddToProject
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356033), resourceCulture);
            }
        }

        internal static string AttemptingToConnectToPackage
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516356064), resourceCulture);
            }
        }

        internal static string CannotAddJSFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355899), resourceCulture);
            }
        }

        internal static string CannotAttachDebugger
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355861), resourceCulture);
            }
        }

        internal static string CannotCreateDebuggerVSTAHelper
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355948), resourceCulture);
            }
        }

        internal static string CannotCreateTempFileDebug_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355925), resourceCulture);
            }
        }

        internal static string CannotCreateVSTAHelper
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355764), resourceCulture);
            }
        }

        internal static string CannotCreateVSTAProject
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355733), resourceCulture);
            }
        }

        internal static string CannotFindHostIdentifierNodeFromCSProjectFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355831), resourceCulture);
            }
        }

        internal static string CannotFindHostNodeFromCSProjectFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355619), resourceCulture);
            }
        }

        internal static string CannotFindItemGroupNodeFromProjectFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355593), resourceCulture);
            }
        }

        internal static string CannotFindLinkedTaskWithName_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355710), resourceCulture);
            }
        }

        internal static string CannotFindProjectNodeFromCSProjectFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355496), resourceCulture);
            }
        }

        internal static string CannotFindProjectNodeFromProjectFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355465), resourceCulture);
            }
        }

        internal static string CannotFindProjectPropertiesNodeFromCSProjectFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355584), resourceCulture);
            }
        }

        internal static string CannotLoadVSTAProject
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355383), resourceCulture);
            }
        }

        internal static string CannotSaveVSTAProject
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355339), resourceCulture);
            }
        }

        internal static string CantAcquireConnection_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516331943), resourceCulture);
            }
        }

        internal static string CantFindConnection_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355439), resourceCulture);
            }
        }

        internal static string CantInitializeNonTask
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309092), resourceCulture);
            }
        }

        internal static string ConnectionInvalid
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309084), resourceCulture);
            }
        }

        internal static string ConnectionNameDoesntExists_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355395), resourceCulture);
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string DebuggerConfigured
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355247), resourceCulture);
            }
        }

        internal static string DebuggerInitialized
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355208), resourceCulture);
            }
        }

        internal static string DebuggerInUse
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355230), resourceCulture);
            }
        }

        internal static string DebuggerStopped
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355306), resourceCulture);
            }
        }

        internal static string DependantPropertyError_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355268), resourceCulture);
            }
        }

        internal static string DependantPropertyError_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355108), resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516213683), resourceCulture);
            }
        }

        internal static string EnvironmentVariableOnlyStringValue
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355076), resourceCulture);
            }
        }

        internal static string ExceptionDuringFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355177), resourceCulture);
            }
        }

        internal static string ExceptionDuringFunctionLine_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355146), resourceCulture);
            }
        }

        internal static string ExceptionDuringGlobalScopeExecution
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354995), resourceCulture);
            }
        }

        internal static string ExceptionDuringGlobalValidationFunction
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354969), resourceCulture);
            }
        }

        internal static string ExceptionWindowTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516355019), resourceCulture);
            }
        }

        internal static string ExceptionWrongComponentScript
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354850), resourceCulture);
            }
        }

        internal static string ExceptionWrongTaskScript
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354830), resourceCulture);
            }
        }

        internal static string ExclusiveLockingNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354925), resourceCulture);
            }
        }

        internal static string ExpressionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354894), resourceCulture);
            }
        }

        internal static string GeneralTab
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516309709), resourceCulture);
            }
        }

        internal static string GlobalValidationError_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354722), resourceCulture);
            }
        }

        internal static string GlobalValidationErrorType_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354689), resourceCulture);
            }
        }

        internal static string JavaScriptLinkDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354800), resourceCulture);
            }
        }

        internal static string LinkDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354768), resourceCulture);
            }
        }

        internal static string LinkTaskFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354778), resourceCulture);
            }
        }

        internal static string LinkTaskFolder
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354613), resourceCulture);
            }
        }

        internal static string LogEntryDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354562), resourceCulture);
            }
        }

        internal static string MissingFile
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354664), resourceCulture);
            }
        }

        internal static string MustInitializeToTask
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312641), resourceCulture);
            }
        }

        internal static string NewTaskPopupTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354678), resourceCulture);
            }
        }

        internal static string NoExpression_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354638), resourceCulture);
            }
        }

        internal static string NotSupportedProperty_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354472), resourceCulture);
            }
        }

        internal static string OriginalTaskShouldBeDirect
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354490), resourceCulture);
            }
        }

        internal static string OriginalTaskShouldBeDirectUI
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354535), resourceCulture);
            }
        }

        internal static string PackageContentEditorSubtitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354502), resourceCulture);
            }
        }

        internal static string PackageContentEditorTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354337), resourceCulture);
            }
        }

        internal static string ParameterLinkedComponentSubtitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354305), resourceCulture);
            }
        }

        internal static string ParameterLinkedComponentTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354412), resourceCulture);
            }
        }

        internal static string ParameterLinkedTaskSubtitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354392), resourceCulture);
            }
        }

        internal static string ParameterLinkedTaskTitle
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354230), resourceCulture);
            }
        }

        internal static string PkgConnectionDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354197), resourceCulture);
            }
        }

        internal static string PropertyErrorArrayFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354296), resourceCulture);
            }
        }

        internal static string PropertyErrorArrayReturn_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354260), resourceCulture);
            }
        }

        internal static string PropertyErrorBool_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354098), resourceCulture);
            }
        }

        internal static string PropertyErrorBoolFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354069), resourceCulture);
            }
        }

        internal static string PropertyErrorBoolFunctionReturn_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354164), resourceCulture);
            }
        }

        internal static string PropertyErrorDateTime_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516354137), resourceCulture);
            }
        }

        internal static string PropertyErrorDouble_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516358076), resourceCulture);
            }
        }

        internal static string PropertyErrorFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516358045), resourceCulture);
            }
        }

        internal static string PropertyErrorInt_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516358144), resourceCulture);
            }
        }

        internal static string PropertyErrorMandatory_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516358102), resourceCulture);
            }
        }

        internal static string PropertyErrorString_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357942), resourceCulture);
            }
        }

        internal static string PropertyErrorStringArray_4P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357911), resourceCulture);
            }
        }

        internal static string PropertyErrorStringArrayFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516358005), resourceCulture);
            }
        }

        internal static string PropertyErrorStringArrayFunctionMissing_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357979), resourceCulture);
            }
        }

        internal static string PropertyErrorStringArrayReturn_4P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357772), resourceCulture);
            }
        }

        internal static string PropertyErrorStringArrayReturnFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357876), resourceCulture);
            }
        }

        internal static string PropertyErrorStringFunction_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357668), resourceCulture);
            }
        }

        internal static string PropertyErrorStringObject_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357645), resourceCulture);
            }
        }

        internal static string PropertyErrorStringOrStringArray_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357740), resourceCulture);
            }
        }

        internal static string PropertyErrorStringReturn_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357714), resourceCulture);
            }
        }

        internal static string PropertyErrorStringValue_4P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357565), resourceCulture);
            }
        }

        internal static string PropertyErrorStringValueCombination_5P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357531), resourceCulture);
            }
        }

        internal static string PropertyErrorTypeArray_4P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357584), resourceCulture);
            }
        }

        internal static string PropertyErrorTypeArrayReturn_4P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357424), resourceCulture);
            }
        }

        internal static string PropertyErrorTypeDefault_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357386), resourceCulture);
            }
        }

        internal static string PropertyValidationError_2P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357496), resourceCulture);
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(af.S.A.bme(-516352142), typeof(JavaScript).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string ReplaceConnectionManagerNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357461), resourceCulture);
            }
        }

        internal static string ReplaceParameterNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357310), resourceCulture);
            }
        }

        internal static string ReplaceVariableNotAllowed
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357275), resourceCulture);
            }
        }

        internal static string ScriptCategory
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516328018), resourceCulture);
            }
        }

        internal static string ScriptCategoryDirectLink
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357371), resourceCulture);
            }
        }

        internal static string ScriptCategoryLinked
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357342), resourceCulture);
            }
        }

        internal static string ScriptChangedSaveQuestion
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357169), resourceCulture);
            }
        }

        internal static string ScriptFileNotSelected
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357137), resourceCulture);
            }
        }

        internal static string ScriptNameIntoDebugger
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357237), resourceCulture);
            }
        }

        internal static string ScriptTab
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516327812), resourceCulture);
            }
        }

        internal static string Task
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516187244), resourceCulture);
            }
        }

        internal static string TaskDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312437), resourceCulture);
            }
        }

        internal static Icon TaskIcon
        {
            get
            {
                return (Icon)ResourceManager.GetObject(af.S.A.bme(-516312399), resourceCulture);
            }
        }

        internal static string TaskNotInitialized
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516312402), resourceCulture);
            }
        }

        internal static string Template
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516185233), resourceCulture);
            }
        }

        internal static string Title
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516196462), resourceCulture);
            }
        }

        internal static string TryingWriteReadOnlyVariable_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357194), resourceCulture);
            }
        }

        internal static string TypePropertyErrorShort_3P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357043), resourceCulture);
            }
        }

        internal static string ValidationDescription
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357011), resourceCulture);
            }
        }

        internal static string VariableNameDoesntExists_1P
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516316562), resourceCulture);
            }
        }

        internal static string WhichScriptToEdit
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357111), resourceCulture);
            }
        }

        internal static string WrongParameter
        {
            get
            {
                return ResourceManager.GetString(af.S.A.bme(-516357071), resourceCulture);
            }
        }
    }
}

/*
 * Defines the string names shared between the host code and the JavaScript it runs: the names of
 * globals, setup objects, functions, parameter keys and type names. Some members are computed from
 * these constants, such as the FullName properties and VariableFullName, which build dotted member
 * paths. Changing a base constant therefore changes every path built on it. Several groups reuse
 * the same strings, for instance "multiple", "validate", "task", "input" and "title". Code that
 * compares a key against one of these constants therefore also matches its twins. The only members
 * with logic are Types and the path builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public static class JavaScriptConst
    {
        // The JavaScript files will be loaded from this folder
        public const string JsFolder = "JS";

        public const string GlobalFunctionName_Alert = "alert";
        public const string GlobalFunctionName_Require = "require";
        public const string GlobalFunctionName_GetClrType = "getClrType";
        public const string GlobalFunctionName_GetCOMType = "getCOMType";
        public const string GlobalFunctionName_GetSsisType = "getSsisType";
        public const string GlobalFunctionName_GetPInvokeFunction = "getPInvokeFunction";
        public const string GlobalFunctionName_Sleep = "sleep";
        public const string GlobalFunctionName_ImplementInterfaces = "implementClrInterfaces";

        /// <summary>
        /// These names are case-sensitive JavaScript identifiers. console and env are lowercase
        /// while the others start with a capital, so scripts must use these spellings exactly.
        /// </summary>
        public const string GlobalValueName_DataType = "DataType";
        public const string GlobalValueName_ArrayBuffer = "ArrayBuffer";
        public const string GlobalValueName_DTSRowDisposition = "DTSRowDisposition";
        public const string GlobalValueName_DTSObjectType = "DTSObjectType";
        public const string GlobalValueName_DTSUsageType = "DTSUsageType";
        public const string GlobalValueName_DTSPersistState = "DTSPersistState";
        public const string GlobalValueName_DTSCustomPropertyExpressionType = "DTSCustomPropertyExpressionType";
        public const string GlobalValueName_RestConnection = "RestConnection";
        public const string GlobalValueName_HttpUtility = "HttpUtility";
        public const string GlobalValueName_Console = "console";
        public const string GlobalValueName_Environment = "env";

        /// <summary>
        /// task and component are also the first segment of every FullName path below and of
        /// VariableFullName. TypeTask and TypeComponent hold the same two strings.
        /// </summary>
        public const string TaskSetupObjectName = "task";
        public const string ComponentSetupObjectName = "component";
        public const string ScriptResultsObjectName = "ScriptResults";
        public const string XMLHttpRequestObjectName = "XMLHttpRequest";

        /// <summary>
        /// The identifier TaskSucessPropertyName keeps its spelling as written, while its value is
        /// spelled Success.
        /// </summary>
        public const string TaskSucessPropertyName = "Success";
        public const string TaskFailurePropertyName = "Failure";
        public const string TaskCompletionPropertyName = "Completion";
        public const string TaskCanceledPropertyName = "Canceled";

        /// <summary>
        /// A script that calls this function of the package object is a custom script (telemetry).
        /// </summary>
        public const string PropPackageName = "package";
        public const string CustomFunctionName = "custom";

        /// <summary>
        /// A task script that defines this object runs its "run" function when no expression is set.
        /// </summary>
        public const string DefaultCustomScriptVariableName = TaskSetupObjectName;

        /// <summary>
        /// VariablesObjectName is the middle segment in VariableFullName, giving paths such as
        /// task.variables.name.
        /// </summary>
        public const string ParametersObjectName = "parameters";
        public const string VariablesObjectName = "variables";
        public const string ConnectionsObjectName = "connections";

        /// <summary>
        /// title and description here hold the same strings as ParameterTextEditorTitleProperty and
        /// ParameterDescriptionProperty, so a comparison by value cannot tell these groups apart.
        /// </summary>
        public const string TitleObjectName = "title";
        public const string DescriptionObjectName = "description";
        public const string DocumentationObjectName = "documentation";

        /// <summary>
        /// The FullName properties below spell outputCollection literally rather than using
        /// OutputCollectionName, so changing this constant leaves those paths unchanged.
        /// </summary>
        public const string InputCollectionName = "inputCollection";
        public const string OutputCollectionName = "outputCollection";

        /// <summary>
        /// These are the final segments of the paths the FullName properties compose: run goes
        /// under task, and the others go under component.outputCollection. validate has no FullName
        /// property here, and its value equals ParameterValidateProperty.
        /// </summary>
        public const string DefaultExecuteExpressionName = "run";
        public const string DefaultValidateExpressionName = "validate";
        public const string DefaultPreExecuteExpressionName = "preExecute";
        public const string DefaultPostExecuteExpressionName = "postExecute";
        public const string DefaultProcessDataExpressionName = "processData";
        public const string DefaultReinitializeMetadataExpressionName = "reinitializeMetadata";
        public const string DefaultOnInputPathAttachedExpressionName = "onInputPathAttached";
        public const string DefaultOnInputPathDetachedExpressionName = "onInputPathDetached";
        public const string DefaultOnOutputPathAttachedExpressionName = "onOutputPathAttached";

        /// <summary>
        /// These are the key names of a parameter entry. The object-type key is spelled id, not
        /// type.
        /// </summary>
        public const string ParameterNameProperty = "name";
        public const string ParameterTypeProperty = "type";
        public const string ParameterObjectTypeProperty = "id";
        public const string ParameterValueProperty = "value";
        
        public const string BufferWrapperOutputsProperty = "syncOutputsNames";
        public const string BufferWrapperInputProperty = "syncInputName";

        // Parameter Types
        public const string TypeBoolean = "boolean";
        public const string TypeInteger = "integer";
        public const string TypeNumeric = "numeric";
        public const string TypeString = "string";
        public const string TypeDate = "date";
        public const string TypeObject = "object";
        public const string TypeConnection = "connection";
        public const string TypeVariable = "variable";
        public const string TypeList = "list";
        /// <summary>
        /// TypeTask and TypeComponent equal TaskSetupObjectName and ComponentSetupObjectName. A
        /// prefix test for "file-" matches four values: file-local, file-remote, file-filter-local
        /// and file-filter-remote.
        /// </summary>
        public const string TypeTask = "task";
        public const string TypeComponent = "component";
        public const string TypeTextEditor = "text-editor";
        public const string TypeFileLocal = "file-local";
        public const string TypeFolderLocal = "folder-local";
        public const string TypeFileRemote = "file-remote";
        public const string TypeFolderRemote = "folder-remote";
        public const string TypeMixedRemote = "mixed-remote";
        public const string TypeRegularExpression = "regex";
        public const string TypeGuid = "guid";
        public const string TypeFileFilterLocal = "file-filter-local";
        public const string TypeFileFilterRemote = "file-filter-remote";

        // Component Types
        public const string ComponentTypeInput = "input";
        /// <summary>
        /// ComponentTypeInput and ComponentTypeOutput hold the same strings as
        /// ComponentColumnDirectionInput and ComponentColumnDirectionOutput below.
        /// </summary>
        public const string ComponentTypeOutput = "output";
        public const string ComponentTypeColumn = "column";

        // Component Column Direction
        public const string ComponentColumnDirectionInput = "input";
        public const string ComponentColumnDirectionOutput = "output";

        // Component Column Type
        public const string ComponentColumnTypeAll = "all";
        public const string ComponentColumnTypeSelected = "selected";
        public const string ComponentColumnTypeExternal = "external";

        // Parameter attribute options
        public const string ParameterDefaultProperty = "default";
        public const string ParameterCategoryProperty = "category";
        public const string ParameterDescriptionProperty = "description";
        public const string ParameterRefreshProperty = "refresh";
        public const string ParameterOptionalProperty = "optional";
        public const string ParameterPasswordProperty = "password";
        public const string AuxiliaryPropertyPrefix = "1aux_";
        public const string ParameterConnectionTypesProperty = "connectionTypes";
        public const string ParameterVariableTypesProperty = "variableTypes";
        public const string ParameterValuesProperty = "values";
        /// <summary>
        /// The string multiple is held by three constants: this one,
        /// ParameterFileLocalMultipleProperty and ComponentParameterColumnMultipleProperty.
        /// ParameterValidateProperty equals DefaultValidateExpressionName.
        /// </summary>
        public const string ParameterListMultipleProperty = "multiple";
        public const string ParameterDependsProperty = "depends";
        public const string ParameterAfterEditProperty = "afterEdit";
        public const string ParameterValidateProperty = "validate";
        public const string ParameterEnabledProperty = "enabled";
        public const string ParameterVisibleProperty = "visible";
        public const string ParameterOrderProperty = "order";
        public const string ParameterShowMappingsProperty = "showMappings";
        public const string ParameterTaskTypeProperty = "taskType";
        public const string ParameterComponentTypeProperty = "componentType";
        /// <summary>
        /// connection equals TypeConnection, and ParameterTextEditorTitleProperty equals
        /// TitleObjectName.
        /// </summary>
        public const string ParameterConnectionProperty = "connection";
        public const string ParameterTextEditorTitleProperty = "title";
        public const string ParameterTextEditorFormatProperty = "format";
        public const string ParameterFileLocalMultipleProperty = "multiple";
        public const string ParameterFileLocalFilterProperty = "filter";
        public const string ParameterFileLocalSaveProperty = "save";

        // Component Parameter attribute options
        public const string ComponentParameterOutputAllProperty = "all";
        public const string ComponentParameterColumnDirectionProperty = "direction";
        public const string ComponentParameterColumnTypeProperty = "columnType";
        public const string ComponentParameterColumnNameProperty = "containerName";
        public const string ComponentParameterColumnMultipleProperty = "multiple";


        /// <summary>
        /// This is a mutable List shared by every caller, and Types(true) returns this very
        /// instance.
        /// </summary>
        public static readonly List<string> TaskTypes = new List<string>()
        {
            "test",
            "portal-service",
            "portal-batch-service",
            "delete-remote-files",
            "file-copy",
            "sql-task",
            "execute-incremental-export",
            "execute-incremental-import",
            "execute-export-all",
            "execute-export-updated",
            "execute-export-new",
            "clear-cache",
            "reset-incrementals",
            "list-export-queries",
            "list-import-queries",
            "set-log-level"
        };

        public static readonly List<string> ComponentTypes = new List<string>()
        {
            "rest-api",
            "graphql-api",
            "openapi"
        };
        
        /// <summary>
        /// Task callers get TaskTypes itself. Other callers get a new list with the 16 task types
        /// followed by the 3 component types, 19 entries in that order.
        /// </summary>
        public static List<string> Types(bool isTask)
        {
            // No copy is made on this branch, so adding to or removing from the returned list
            // changes TaskTypes for every later caller.
            if(isTask)
            {
                return TaskTypes;
            }

            // Copying first keeps AddRange from appending the component types into the shared
            // TaskTypes list.
            var types = new List<string>(TaskTypes);

            types.AddRange(ComponentTypes);

            return types;
        }

        /// <summary>
        /// Each FullName is built on every read, not cached. With the current constants this one
        /// yields task.run.
        /// </summary>
        public static string DefaultExecuteExpressionFullName
        {
            get { return $"{TaskSetupObjectName}.{DefaultExecuteExpressionName}"; }
        }

        /// <summary>
        /// This yields component.outputCollection.preExecute. The sibling properties below follow
        /// the same pattern, each with its own final segment, such as
        /// component.outputCollection.processData.
        /// </summary>
        public static string DefaultPreExecuteExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultPreExecuteExpressionName}"; }
        }

        public static string DefaultPostExecuteExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultPostExecuteExpressionName}"; }
        }

        public static string DefaultProcessDataExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultProcessDataExpressionName}"; }
        }

        public static string DefaultReinitializeMetadataExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultReinitializeMetadataExpressionName}"; }
        }

        public static string DefaultOnInputPathAttachedExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultOnInputPathAttachedExpressionName}"; }
        }

        public static string DefaultOnInputPathDetachedExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultOnInputPathDetachedExpressionName}"; }
        }

        public static string DefaultOnOutputPathAttachedExpressionFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DefaultOnOutputPathAttachedExpressionName}"; }
        }

        /// <summary>
        /// "outputs." is concatenated with DerivedColumnArrayName inside the interpolation, giving
        /// component.outputCollection.outputs.columns.
        /// </summary>
        public static string ColumnsArrayFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{"outputs." + DerivedColumnArrayName}"; }
        }

        /// <summary>
        /// These are the key names for one derived column entry. The original-column key is spelled
        /// derivedColumn.
        /// </summary>
        public const string DerivedColumnArrayName = "columns";
        public const string DerivedColumnName = "name";
        public const string DerivedColumnOriginalColumn = "derivedColumn";
        public const string DerivedColumnExpression = "expression";
        public const string DerivedColumnDataType = "dataType";
        public const string DerivedColumnLength = "length";
        public const string DerivedColumnPrecision = "precision";
        public const string DerivedColumnScale = "scale";
        public const string DerivedColumnCodePage = "codePage";

        /// <summary>
        /// This yields component.outputCollection.getVariableParameters. The next two yield
        /// component.outputCollection.getColumnParameters and
        /// component.outputCollection.getExecutableExpressionUI.
        /// </summary>
        public static string ExpressionVarsFuncFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DerivedColumnVarsFunc}"; }
        }

        public static string ExpressionColsFuncFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DerivedColumnColsFunc}"; }
        }

        public static string ExecutableExpressionFuncFullName
        {
            get { return $"{ComponentSetupObjectName}.outputCollection.{DerivedColumnExecutableFunc}"; }
        }

        public const string DerivedColumnVarsFunc = "getVariableParameters";
        public const string DerivedColumnColsFunc = "getColumnParameters";
        public const string DerivedColumnExecutableFunc = "getExecutableExpressionUI";

        /// <summary>
        /// A derived column expression that matches this is a filter function body (it returns its result), which the
        /// editor does not run to preview.
        /// </summary>
        public const string FilterFunctionRegEx = @"^\s*return\s";

        /// <summary>
        /// The setup object is chosen by isTask, then variables and the name are appended without
        /// escaping. VariableFullName("count", true) gives task.variables.count, and with false it
        /// gives component.variables.count.
        /// </summary>
        public static string VariableFullName(string variableName, bool isTask)
        {
            return $"{(isTask ? TaskSetupObjectName : ComponentSetupObjectName)}.{VariablesObjectName}.{variableName}";
        }

        /// <summary>
        /// This is the exact message of the JavaScript ReferenceError raised when the identifier
        /// component (or task, on the next line) is not defined. A match must cover the whole
        /// string, including the ReferenceError prefix.
        /// </summary>
        public const string ExceptionWhenComponentIsPutInTask = "ReferenceError: component is not defined";
        public const string ExceptionWhenTaskIsPutInComponent = "ReferenceError: task is not defined";
    }
}

/*
 * Holds the fixed strings shared by the host and its JavaScript scripts: names of global functions
 * and values, setup object names, entry-point names, parameter attribute keys, derived-column
 * member names and the parameter type keywords. Two static lists hold the type keywords. Types
 * picks the list for a task or for a data flow component. The FullName properties and
 * VariableFullName join the task or component prefix with a member name to build dotted paths such
 * as "task.run". Apart from those members, everything here is a compile-time constant, so renaming
 * a value changes the text that every script must use.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


namespace WelreRio.SqlServer.SSIS
{

//===========================================================================

public static class JavaScriptConst
{

/// <summary>
/// Name of the local script folder. JavaScriptDownloader writes the same "JS" text out itself when
/// it builds its local folder, so changing this constant does not move that folder.
/// </summary>
public const string JsFolder = @"JS";

//--------------------------------------------------------------------------
// Global function names

public const string GlobalFunctionName_Alert                = @"alert";
/// <summary>
/// Scripts call these global functions by exact name, so any rename breaks scripts that already use
/// the old spelling.
/// </summary>
public const string GlobalFunctionName_Require              = @"require";
public const string GlobalFunctionName_GetClrType           = @"getClrType";
public const string GlobalFunctionName_GetCOMType           = @"getCOMType";
public const string GlobalFunctionName_GetSsisType          = @"getSsisType";
public const string GlobalFunctionName_GetPInvokeFunction   = @"getPInvokeFunction";
public const string GlobalFunctionName_Sleep                = @"sleep";
public const string GlobalFunctionName_ImplementInterfaces  = @"implementClrInterfaces";

//--------------------------------------------------------------------------
// Global value names

// CLR enums
        
public const string GlobalValueName_DataType                        = @"DataType";
/// <summary>
/// CLR enum and helper names as scripts see them; the case of each string is exactly what scripts
/// must type.
/// </summary>
public const string GlobalValueName_ArrayBuffer                     = @"ArrayBuffer";
public const string GlobalValueName_DTSRowDisposition               = @"DTSRowDisposition";
public const string GlobalValueName_DTSObjectType                   = @"DTSObjectType";
public const string GlobalValueName_DTSUsageType                    = @"DTSUsageType";
public const string GlobalValueName_DTSPersistState                 = @"DTSPersistState";
public const string GlobalValueName_DTSCustomPropertyExpressionType = @"DTSCustomPropertyExpressionType";

// Product objects

public const string GlobalValueName_RestConnection                  = @"RestConnection";

// Misc objects

public const string GlobalValueName_HttpUtility                     = @"HttpUtility";
/// <summary>
/// These two names are lower case, unlike the other global value names, so scripts write console
/// and env.
/// </summary>
public const string GlobalValueName_Console                         = @"console";
public const string GlobalValueName_Environment                     = @"env";

// Script Results Values

public const string TaskSetupObjectName                     = @"task";
/// <summary>
/// These hold the same text as TypeTask and TypeComponent, which the FullName properties below use
/// as prefixes, so the paths they build start with these object names.
/// </summary>
public const string ComponentSetupObjectName                = @"component";
public const string ScriptResultsObjectName                 = @"ScriptResults";
public const string XMLHttpRequestObjectName                = @"XMLHttpRequest";
/// <summary>
/// Property names read from the ScriptResults object to report how a task ended.
/// </summary>
public const string TaskSucessPropertyName                  = @"Success";
public const string TaskFailurePropertyName                 = @"Failure";
public const string TaskCompletionPropertyName              = @"Completion";
public const string TaskCanceledPropertyName                = @"Canceled";

// Setup objects

public const string ParametersObjectName                    = @"parameters";
/// <summary>
/// Top-level members a script's setup object declares; "title" and "description" also serve as
/// parameter attribute keys further down.
/// </summary>
public const string VariablesObjectName                     = @"variables";
public const string ConnectionsObjectName                   = @"connections";
public const string TitleObjectName                         = @"title";
public const string DescriptionObjectName                   = @"description";
public const string DocumentationObjectName                 = @"documentation";
public const string InputCollectionName                     = @"inputCollection";
public const string OutputCollectionName                    = @"outputCollection";

// Methods

public const string DefaultExecuteExpressionName            = @"run";
/// <summary>
/// Entry-point names. In the FullName properties below, only run gets the task prefix, the others
/// get the component prefix, and validate has no full-name form.
/// </summary>
public const string DefaultValidateExpressionName           = @"validate";
public const string DefaultPreExecuteExpressionName         = @"preExecute";
public const string DefaultPostExecuteExpressionName        = @"postExecute";
public const string DefaultProcessDataExpressionName        = @"processData";
public const string DefaultReinitializeMetadataExpressionName = @"reinitializeMetadata";
public const string DefaultOnInputPathAttachedExpressionName = @"onInputPathAttached";
public const string DefaultOnInputPathDetachedExpressionName = @"onInputPathDetached";
public const string DefaultOnOutputPathAttachedExpressionName = @"onOutputPathAttached";

// Common parameter attributes

public const string ParameterNameProperty                   = @"name";
public const string ParameterTypeProperty                   = @"type";
/// <summary>
/// A parameter's object type is read from its "id" attribute, not from a key named after the type.
/// </summary>
public const string ParameterObjectTypeProperty             = @"id";
public const string ParameterValueProperty                  = @"value";

/// <summary>
/// Keys naming the synchronous outputs and the synchronous input linked to a buffer wrapper.
/// </summary>
public const string BufferWrapperOutputsProperty            = @"syncOutputsNames";
public const string BufferWrapperInputProperty              = @"syncInputName";

// Possible types

public const string TypeBoolean             = @"boolean";
/// <summary>
/// Keywords a parameter's type attribute may hold; Types decides which of them a task or a
/// component accepts.
/// </summary>
public const string TypeInteger             = @"integer";
public const string TypeNumeric             = @"numeric";
public const string TypeString              = @"string";
public const string TypeDate                = @"date";
public const string TypeObject              = @"object";
public const string TypeConnection          = @"connection";
public const string TypeVariable            = @"variable";
public const string TypeList                = @"list";
public const string TypeTask                = @"task";
public const string TypeComponent           = @"component";
public const string TypeTextEditor          = @"text-editor";
public const string TypeFileLocal           = @"file-local";
public const string TypeFolderLocal         = @"folder-local";
public const string TypeFileRemote          = @"file-remote";
public const string TypeFolderRemote        = @"folder-remote";
public const string TypeMixedRemote         = @"mixed-remote";
public const string TypeRegularExpression   = @"regex";
public const string TypeGuid = @"guid";
/// <summary>
/// The two file-filter keywords are declared but are not in TaskTypes, so Types never returns them.
/// </summary>
public const string TypeFileFilterLocal     = @"file-filter-local";
public const string TypeFileFilterRemote    = @"file-filter-remote";

/// <summary>
/// The 19 task type keywords. This list is static and can be changed, and Types(true) returns this
/// same instance, so a caller that adds or removes entries changes it for every later caller.
/// </summary>
public static readonly List<string> TaskTypes = new List<string>()
{
    TypeBoolean,
    TypeInteger,
    TypeNumeric,
    TypeString,
    TypeDate,
    TypeObject,
    TypeConnection,
    TypeVariable,
    TypeTask,
    TypeComponent,
    TypeList,
    TypeTextEditor,
    TypeFileLocal,
    TypeFolderLocal,
    TypeFileRemote,
    TypeFolderRemote,
    TypeMixedRemote,
    TypeRegularExpression,
    TypeGuid,
};

// Component parameter types

public const string ComponentTypeInput          = @"input";
/// <summary>
/// "input" and "output" are also the column direction values below, so the same text carries two
/// meanings depending on which attribute holds it.
/// </summary>
public const string ComponentTypeOutput         = @"output";
public const string ComponentTypeColumn         = @"column";

/// <summary>
/// Keywords only components accept; Types(false) appends them after the task types.
/// </summary>
public static readonly List<string> ComponentTypes = new List<string>()
{
    ComponentTypeInput,
    ComponentTypeOutput,
    ComponentTypeColumn,
};

// Component column direction types

public const string ComponentColumnDirectionInput   = @"input";
public const string ComponentColumnDirectionOutput  = @"output";

// Component column types

public const string ComponentColumnTypeAll          = @"all";
public const string ComponentColumnTypeSelected     = @"selected";
public const string ComponentColumnTypeExternal     = @"external";

// Script parameter attribute names

public const string ParameterDefaultProperty            = @"default";
/// <summary>
/// Optional attributes a script parameter may declare alongside its name, type and value.
/// </summary>
public const string ParameterCategoryProperty           = @"category";
public const string ParameterDescriptionProperty        = @"description";
public const string ParameterRefreshProperty            = @"refresh";
public const string ParameterOptionalProperty           = @"optional";
public const string ParameterPasswordProperty           = @"password";

/// <summary>
/// Prefix placed before auxiliary property names.
/// </summary>
public const string AuxiliaryPropertyPrefix = @"1aux_";


/// <summary>
/// Attribute keys limiting which connection types or variable types a parameter accepts.
/// </summary>
public const string ParameterConnectionTypesProperty    = @"connectionTypes";
public const string ParameterVariableTypesProperty      = @"variableTypes";

public const string ParameterValuesProperty             = @"values";
/// <summary>
/// "multiple" is the key for list parameters, local-file parameters and component column parameters
/// alike, so the key alone does not say which meaning applies.
/// </summary>
public const string ParameterListMultipleProperty       = @"multiple";
public const string ParameterDependsProperty            = @"depends";
public const string ParameterAfterEditProperty          = @"afterEdit";
/// <summary>
/// "validate" is also the default validation entry-point name, and "title" below is also a setup
/// object name.
/// </summary>
public const string ParameterValidateProperty           = @"validate";
public const string ParameterEnabledProperty            = @"enabled";
public const string ParameterVisibleProperty            = @"visible";
public const string ParameterOrderProperty              = @"order";
public const string ParameterShowMappingsProperty       = @"showMappings";
public const string ParameterTaskTypeProperty           = @"taskType";
public const string ParameterComponentTypeProperty      = @"componentType";
public const string ParameterConnectionProperty         = @"connection";
public const string ParameterTextEditorTitleProperty    = @"title";
public const string ParameterTextEditorFormatProperty   = @"format";
public const string ParameterFileLocalMultipleProperty  = @"multiple";
public const string ParameterFileLocalFilterProperty    = @"filter";
public const string ParameterFileLocalSaveProperty      = @"save";

// Component parameter properties

public const string ComponentParameterOutputAllProperty        = @"all";
/// <summary>
/// "all" is also the middle segment VariableFullName puts into every variable path.
/// </summary>
public const string ComponentParameterColumnDirectionProperty  = @"direction";
public const string ComponentParameterColumnTypeProperty       = @"columnType";
public const string ComponentParameterColumnNameProperty       = @"containerName";
public const string ComponentParameterColumnMultipleProperty   = @"multiple";

// Derived columns array members

public const string DerivedColumnArrayName          = @"columns";
/// <summary>
/// Member names read from each entry of the component's columns array.
/// </summary>
public const string DerivedColumnName               = @"name";
public const string DerivedColumnOriginalColumn     = @"derivedColumn";
public const string DerivedColumnExpression         = @"expression";

/// <summary>
/// Column metadata keys: data type, length, precision, scale and code page.
/// </summary>
public const string DerivedColumnDataType           = @"dataType";
public const string DerivedColumnLength             = @"length";
public const string DerivedColumnPrecision          = @"precision";
public const string DerivedColumnScale              = @"scale";
public const string DerivedColumnCodePage           = @"codePage";

/// <summary>
/// Function names a component script exposes; the FullName properties below prefix each with
/// "component.".
/// </summary>
public const string DerivedColumnVarsFunc           = @"getVariableParameters";
public const string DerivedColumnColsFunc           = @"getColumnParameters";
public const string DerivedColumnExecutableFunc     = @"getExecutableExpressionUI";

// Types

public static List<string> Types(bool isTask)
{
    // For tasks, the shared TaskTypes instance is returned itself, not a copy.
    if (isTask)
    {
        return TaskTypes;
    }
    else
    {
        // For components, a new list is built with the 19 task types followed by input, output and
        // column, 22 entries in all. Callers may change this copy freely.
        var list = new List<string>(TaskTypes);
        list.AddRange(ComponentTypes);
        return list;
    }
}

// Common methods

public static string DefaultExecuteExpressionFullName { get { return string.Format("{0}.{1}", TypeTask, DefaultExecuteExpressionName); } }
/// <summary>
/// Each full-name property formats a new string on every read as prefix, dot, name. The one above
/// gives "task.run"; this one and the rest give forms such as "component.preExecute".
/// </summary>
public static string DefaultPreExecuteExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultPreExecuteExpressionName); } }
public static string DefaultPostExecuteExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultPostExecuteExpressionName); } }
public static string DefaultProcessDataExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultProcessDataExpressionName); } }
public static string DefaultReinitializeMetadataExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultReinitializeMetadataExpressionName); } }
public static string DefaultOnInputPathAttachedExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultOnInputPathAttachedExpressionName); } }
public static string DefaultOnInputPathDetachedExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultOnInputPathDetachedExpressionName); } }
public static string DefaultOnOutputPathAttachedExpressionFullName { get { return string.Format("{0}.{1}", TypeComponent, DefaultOnOutputPathAttachedExpressionName); } }
/// <summary>
/// The same pattern for derived-column members, e.g. "component.columns" and
/// "component.getVariableParameters".
/// </summary>
public static string ColumnsArrayFullName { get { return string.Format("{0}.{1}", TypeComponent, DerivedColumnArrayName); } }
public static string ExpressionVarsFuncFullName { get { return string.Format("{0}.{1}", TypeComponent, DerivedColumnVarsFunc); } }
public static string ExpressionColsFuncFullName { get { return string.Format("{0}.{1}", TypeComponent, DerivedColumnColsFunc); } }
public static string ExecutableExpressionFuncFullName { get { return string.Format("{0}.{1}", TypeComponent, DerivedColumnExecutableFunc); } }

public static string VariableFullName(string variableName, bool isTask)
{
    // Example: VariableFullName("Counter", true) gives "task.all.Counter" and with false gives
    // "component.all.Counter". The name is inserted unchanged, so any dot inside it adds another
    // path segment.
    return string.Format("{0}.{1}.{2}", isTask ? TypeTask : TypeComponent, ComponentParameterOutputAllProperty, variableName);
}

// Exceptions

public const string ExceptionWhenComponentIsPutInTask   = @"ReferenceError: component is not defined";
/// <summary>
/// Both texts have the form of a JavaScript ReferenceError for an undeclared identifier. The
/// identifiers are the component and task setup object names, so these texts must change with those
/// names.
/// </summary>
public const string ExceptionWhenTaskIsPutInComponent   = @"ReferenceError: task is not defined";

}

//===========================================================================

}

namespace Res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Common {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Common() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.Common", typeof(Common).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ActivePackageFailed {
            get {
                return ResourceManager.GetString("ActivePackageFailed", resourceCulture);
            }
        }
        
        internal static string AllFilesFilter {
            get {
                return ResourceManager.GetString("AllFilesFilter", resourceCulture);
            }
        }
        
        internal static string BsonOutputProcessorInternalErrorCallingIsParentOf {
            get {
                return ResourceManager.GetString("BsonOutputProcessorInternalErrorCallingIsParentOf", resourceCulture);
            }
        }
        
        internal static string CancelEdit {
            get {
                return ResourceManager.GetString("CancelEdit", resourceCulture);
            }
        }
        
        internal static string CantAccess {
            get {
                return ResourceManager.GetString("CantAccess", resourceCulture);
            }
        }
        
        internal static string CantInitializeToNull {
            get {
                return ResourceManager.GetString("CantInitializeToNull", resourceCulture);
            }
        }
        
        internal static string ColumnNotFound_1P {
            get {
                return ResourceManager.GetString("ColumnNotFound_1P", resourceCulture);
            }
        }
        
        internal static string ColumnsNotMapped_1P {
            get {
                return ResourceManager.GetString("ColumnsNotMapped_1P", resourceCulture);
            }
        }
        
        internal static string ColumnsTab {
            get {
                return ResourceManager.GetString("ColumnsTab", resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }
        
        internal static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }
        
        internal static string ConnectionFileNotExist_1P {
            get {
                return ResourceManager.GetString("ConnectionFileNotExist_1P", resourceCulture);
            }
        }
        
        internal static string ConnectionNotSpecified {
            get {
                return ResourceManager.GetString("ConnectionNotSpecified", resourceCulture);
            }
        }
        
        internal static string ConnectionTypeDesc {
            get {
                return ResourceManager.GetString("ConnectionTypeDesc", resourceCulture);
            }
        }
        
        internal static string DatabaseCategory {
            get {
                return ResourceManager.GetString("DatabaseCategory", resourceCulture);
            }
        }
        
        internal static string DatabaseDesc {
            get {
                return ResourceManager.GetString("DatabaseDesc", resourceCulture);
            }
        }
        
        internal static string DescDescription {
            get {
                return ResourceManager.GetString("DescDescription", resourceCulture);
            }
        }
        
        internal static string DestinationTableNotSpecified {
            get {
                return ResourceManager.GetString("DestinationTableNotSpecified", resourceCulture);
            }
        }
        
        internal static string DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT {
            get {
                return ResourceManager.GetString("DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT", resourceCulture);
            }
        }
        
        internal static string DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT {
            get {
                return ResourceManager.GetString("DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT", resourceCulture);
            }
        }
        
        internal static string DuplicateFound_1P {
            get {
                return ResourceManager.GetString("DuplicateFound_1P", resourceCulture);
            }
        }
        
        internal static string EmptyVariable {
            get {
                return ResourceManager.GetString("EmptyVariable", resourceCulture);
            }
        }
        
        internal static string EnterPrompt {
            get {
                return ResourceManager.GetString("EnterPrompt", resourceCulture);
            }
        }
        
        internal static string EnterTitle {
            get {
                return ResourceManager.GetString("EnterTitle", resourceCulture);
            }
        }
        
        internal static string ErrorEditingServices {
            get {
                return ResourceManager.GetString("ErrorEditingServices", resourceCulture);
            }
        }
        
        internal static string ErrorInfoSourceDescription_2P {
            get {
                return ResourceManager.GetString("ErrorInfoSourceDescription_2P", resourceCulture);
            }
        }
        
        internal static string ErrorOrTruncationOperationConversion {
            get {
                return ResourceManager.GetString("ErrorOrTruncationOperationConversion", resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }
        
        internal static string FailedGetField_1P {
            get {
                return ResourceManager.GetString("FailedGetField_1P", resourceCulture);
            }
        }
        
        internal static string FailedGetProperty_1P {
            get {
                return ResourceManager.GetString("FailedGetProperty_1P", resourceCulture);
            }
        }
        
        internal static string FailedListMethod_1P {
            get {
                return ResourceManager.GetString("FailedListMethod_1P", resourceCulture);
            }
        }
        
        internal static string FailedResultMethod_1P {
            get {
                return ResourceManager.GetString("FailedResultMethod_1P", resourceCulture);
            }
        }
        
        internal static string FailedSetField_1P {
            get {
                return ResourceManager.GetString("FailedSetField_1P", resourceCulture);
            }
        }
        
        internal static string FailedSetProperty_1P {
            get {
                return ResourceManager.GetString("FailedSetProperty_1P", resourceCulture);
            }
        }
        
        internal static string FailedToProcess_2P {
            get {
                return ResourceManager.GetString("FailedToProcess_2P", resourceCulture);
            }
        }
        
        internal static string FailedToRetrieveToken {
            get {
                return ResourceManager.GetString("FailedToRetrieveToken", resourceCulture);
            }
        }
        
        internal static string FollowOnTwitterTT {
            get {
                return ResourceManager.GetString("FollowOnTwitterTT", resourceCulture);
            }
        }
        
        internal static string GeneralCategory {
            get {
                return ResourceManager.GetString("GeneralCategory", resourceCulture);
            }
        }
        
        internal static string HostIsNotComponent {
            get {
                return ResourceManager.GetString("HostIsNotComponent", resourceCulture);
            }
        }
        
        internal static string HostNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("HostNameCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string InputNotFound_1P {
            get {
                return ResourceManager.GetString("InputNotFound_1P", resourceCulture);
            }
        }
        
        internal static string InvalidConnection {
            get {
                return ResourceManager.GetString("InvalidConnection", resourceCulture);
            }
        }
        
        internal static string InvalidConnectionType {
            get {
                return ResourceManager.GetString("InvalidConnectionType", resourceCulture);
            }
        }
        
        internal static string InvalidConnectionType_2P {
            get {
                return ResourceManager.GetString("InvalidConnectionType_2P", resourceCulture);
            }
        }
        
        internal static string InvalidDatabase {
            get {
                return ResourceManager.GetString("InvalidDatabase", resourceCulture);
            }
        }
        
        internal static string InvalidDataNode_1P {
            get {
                return ResourceManager.GetString("InvalidDataNode_1P", resourceCulture);
            }
        }
        
        internal static string InvalidDBConnection {
            get {
                return ResourceManager.GetString("InvalidDBConnection", resourceCulture);
            }
        }
        
        internal static string InvalidFileUsageType_2P {
            get {
                return ResourceManager.GetString("InvalidFileUsageType_2P", resourceCulture);
            }
        }
        
        internal static string InvalidVariable {
            get {
                return ResourceManager.GetString("InvalidVariable", resourceCulture);
            }
        }
        
        internal static string InvalidVariable_2P {
            get {
                return ResourceManager.GetString("InvalidVariable_2P", resourceCulture);
            }
        }
        
        internal static string KeyValueParameterIsIncorrect {
            get {
                return ResourceManager.GetString("KeyValueParameterIsIncorrect", resourceCulture);
            }
        }
        
        internal static string LogCheckLicense_1P {
            get {
                return ResourceManager.GetString("LogCheckLicense_1P", resourceCulture);
            }
        }
        
        internal static string LogConnectionAccess_1P {
            get {
                return ResourceManager.GetString("LogConnectionAccess_1P", resourceCulture);
            }
        }
        
        internal static string LogDatabaseAcquired {
            get {
                return ResourceManager.GetString("LogDatabaseAcquired", resourceCulture);
            }
        }
        
        internal static string LogVariableAccess_1P {
            get {
                return ResourceManager.GetString("LogVariableAccess_1P", resourceCulture);
            }
        }
        
        internal static string MailQuestionTT {
            get {
                return ResourceManager.GetString("MailQuestionTT", resourceCulture);
            }
        }
        
        internal static string MappingTab {
            get {
                return ResourceManager.GetString("MappingTab", resourceCulture);
            }
        }
        
        internal static string MediaTypes {
            get {
                return ResourceManager.GetString("MediaTypes", resourceCulture);
            }
        }
        
        internal static string Mismatch_2P {
            get {
                return ResourceManager.GetString("Mismatch_2P", resourceCulture);
            }
        }
        
        internal static string MissingArrayPathProperty_2P {
            get {
                return ResourceManager.GetString("MissingArrayPathProperty_2P", resourceCulture);
            }
        }
        
        internal static string NameDescription {
            get {
                return ResourceManager.GetString("NameDescription", resourceCulture);
            }
        }
        
        internal static string NEW_VARIABLE {
            get {
                return ResourceManager.GetString("NEW_VARIABLE", resourceCulture);
            }
        }
        
        internal static string NewConnection_1P {
            get {
                return ResourceManager.GetString("NewConnection_1P", resourceCulture);
            }
        }
        
        internal static string NoConnectionForMetadata {
            get {
                return ResourceManager.GetString("NoConnectionForMetadata", resourceCulture);
            }
        }
        
        internal static string NotLoadedAddin {
            get {
                return ResourceManager.GetString("NotLoadedAddin", resourceCulture);
            }
        }
        
        internal static string NoValidInputAttached {
            get {
                return ResourceManager.GetString("NoValidInputAttached", resourceCulture);
            }
        }
        
        internal static string ObjectNotFound_1P {
            get {
                return ResourceManager.GetString("ObjectNotFound_1P", resourceCulture);
            }
        }
        
        internal static string OutputNotFound_1P {
            get {
                return ResourceManager.GetString("OutputNotFound_1P", resourceCulture);
            }
        }
        
        internal static string OverLimit_1P {
            get {
                return ResourceManager.GetString("OverLimit_1P", resourceCulture);
            }
        }
        
        internal static string ParentNotAttached_1P {
            get {
                return ResourceManager.GetString("ParentNotAttached_1P", resourceCulture);
            }
        }
        
        internal static string PipeStreamTimeout {
            get {
                return ResourceManager.GetString("PipeStreamTimeout", resourceCulture);
            }
        }
        
        internal static string ProcessorNotFound_1P {
            get {
                return ResourceManager.GetString("ProcessorNotFound_1P", resourceCulture);
            }
        }
        
        internal static string RegularExpressionBanner {
            get {
                return ResourceManager.GetString("RegularExpressionBanner", resourceCulture);
            }
        }
        
        internal static string RemovingAttachedInputsDuringEditDetected {
            get {
                return ResourceManager.GetString("RemovingAttachedInputsDuringEditDetected", resourceCulture);
            }
        }
        
        internal static string ServiceProviderRequired {
            get {
                return ResourceManager.GetString("ServiceProviderRequired", resourceCulture);
            }
        }
        
        internal static string ShowExpressionsEditor {
            get {
                return ResourceManager.GetString("ShowExpressionsEditor", resourceCulture);
            }
        }
        
        internal static string SpecifyParameter_1P {
            get {
                return ResourceManager.GetString("SpecifyParameter_1P", resourceCulture);
            }
        }
        
        internal static string SyncObjFailed {
            get {
                return ResourceManager.GetString("SyncObjFailed", resourceCulture);
            }
        }
        
        internal static string TreeSelectionBanner {
            get {
                return ResourceManager.GetString("TreeSelectionBanner", resourceCulture);
            }
        }
        
        internal static string UnhandledType_1P {
            get {
                return ResourceManager.GetString("UnhandledType_1P", resourceCulture);
            }
        }
        
        internal static string UnsupportedDataType_1P {
            get {
                return ResourceManager.GetString("UnsupportedDataType_1P", resourceCulture);
            }
        }
        
        internal static string ValueEnter {
            get {
                return ResourceManager.GetString("ValueEnter", resourceCulture);
            }
        }
        
        internal static string VariableNameDoesntExists_1P {
            get {
                return ResourceManager.GetString("VariableNameDoesntExists_1P", resourceCulture);
            }
        }
        
        internal static string WildcardNoMatch_1P {
            get {
                return ResourceManager.GetString("WildcardNoMatch_1P", resourceCulture);
            }
        }
    
        internal static string ClassifierDelimiter {
            get {
                return ResourceManager.GetString("ClassifierDelimiter", resourceCulture);
            }
        }

        internal static string ConnectionName {
            get {
                return ResourceManager.GetString("ConnectionName", resourceCulture);
            }
        }

        internal static string ContainerNull {
            get {
                return ResourceManager.GetString("ContainerNull", resourceCulture);
            }
        }

        internal static string DateTimeFormat {
            get {
                return ResourceManager.GetString("DateTimeFormat", resourceCulture);
            }
        }

        internal static string ErrorDescription {
            get {
                return ResourceManager.GetString("ErrorDescription", resourceCulture);
            }
        }

        internal static string ErrorDescriptionColumn {
            get {
                return ResourceManager.GetString("ErrorDescriptionColumn", resourceCulture);
            }
        }

        internal static string ExpectedBytes_1P {
            get {
                return ResourceManager.GetString("ExpectedBytes_1P", resourceCulture);
            }
        }

        internal static string FieldDescription {
            get {
                return ResourceManager.GetString("FieldDescription", resourceCulture);
            }
        }

        internal static string FieldName {
            get {
                return ResourceManager.GetString("FieldName", resourceCulture);
            }
        }

        internal static string Keys {
            get {
                return ResourceManager.GetString("Keys", resourceCulture);
            }
        }

        internal static string MetaInputNamePrefix {
            get {
                return ResourceManager.GetString("MetaInputNamePrefix", resourceCulture);
            }
        }

        internal static string MissingArray {
            get {
                return ResourceManager.GetString("MissingArray", resourceCulture);
            }
        }

        internal static string NonUsableObject {
            get {
                return ResourceManager.GetString("NonUsableObject", resourceCulture);
            }
        }

        internal static string NotSupported {
            get {
                return ResourceManager.GetString("NotSupported", resourceCulture);
            }
        }

        internal static string Objects {
            get {
                return ResourceManager.GetString("Objects", resourceCulture);
            }
        }

        internal static string OperationInsert {
            get {
                return ResourceManager.GetString("OperationInsert", resourceCulture);
            }
        }

        internal static string PropertyNull {
            get {
                return ResourceManager.GetString("PropertyNull", resourceCulture);
            }
        }

        internal static string Record {
            get {
                return ResourceManager.GetString("Record", resourceCulture);
            }
        }

        internal static string RecordNameNotMatch_2P {
            get {
                return ResourceManager.GetString("RecordNameNotMatch_2P", resourceCulture);
            }
        }

        internal static string RowError_1P {
            get {
                return ResourceManager.GetString("RowError_1P", resourceCulture);
            }
        }

        internal static string ShortUTCFormat {
            get {
                return ResourceManager.GetString("ShortUTCFormat", resourceCulture);
            }
        }

        internal static string UnknownOperatorType {
            get {
                return ResourceManager.GetString("UnknownOperatorType", resourceCulture);
            }
        }

        internal static string WarningColumnTruncatedSalt {
            get {
                return ResourceManager.GetString("WarningColumnTruncatedSalt", resourceCulture);
            }
        }
        internal static string LibraryTitle {
            get {
                return ResourceManager.GetString("LibraryTitle", resourceCulture);
            }
        }
        
    }
}

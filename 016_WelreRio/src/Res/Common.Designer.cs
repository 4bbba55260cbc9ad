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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616588378), typeof(Common).Assembly);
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
                return ResourceManager.GetString(af.S.A.bme(1616588359), resourceCulture);
            }
        }
        
        internal static string AllFilesFilter {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588349), resourceCulture);
            }
        }
        
        internal static string BsonOutputProcessorInternalErrorCallingIsParentOf {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588304), resourceCulture);
            }
        }

        internal static string CancelEdit {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588520), resourceCulture);
            }
        }
        
        internal static string CantAccess {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588511), resourceCulture);
            }
        }
        
        internal static string CantInitializeToNull {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588494), resourceCulture);
            }
        }
        
        internal static string ColumnNotFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588459), resourceCulture);
            }
        }
        
        internal static string ColumnsNotMapped_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588419), resourceCulture);
            }
        }
        
        internal static string ColumnsTab {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588665), resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591758), resourceCulture);
            }
        }
        
        internal static string ConnectionFailed {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588648), resourceCulture);
            }
        }
        
        internal static string ConnectionFileNotExist_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588609), resourceCulture);
            }
        }
        
        internal static string ConnectionNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588577), resourceCulture);
            }
        }
        
        internal static string ConnectionTypeDesc {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588572), resourceCulture);
            }
        }
        
        internal static string DatabaseCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588795), resourceCulture);
            }
        }
        
        internal static string DatabaseDesc {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588780), resourceCulture);
            }
        }
        
        internal static string DescDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588737), resourceCulture);
            }
        }
        
        internal static string DestinationTableNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588731), resourceCulture);
            }
        }
        
        internal static string DTS_E_TASK_INITIALIZATION_WITH_NULL_XML_ELEMENT {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588696), resourceCulture);
            }
        }
        
        internal static string DTS_E_TASK_SAVE_TO_NULL_XML_ELEMENT {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586834), resourceCulture);
            }
        }
        
        internal static string DuplicateFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586808), resourceCulture);
            }
        }
        
        internal static string EmptyVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586768), resourceCulture);
            }
        }
        
        internal static string EnterPrompt {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586756), resourceCulture);
            }
        }
        
        internal static string EnterTitle {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587002), resourceCulture);
            }
        }
        
        internal static string ErrorEditingServices {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586985), resourceCulture);
            }
        }
        
        internal static string ErrorInfoSourceDescription_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586950), resourceCulture);
            }
        }
        
        internal static string ErrorOrTruncationOperationConversion {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586922), resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588804), resourceCulture);
            }
        }
        
        internal static string FailedGetField_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587127), resourceCulture);
            }
        }
        
        internal static string FailedGetProperty_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587119), resourceCulture);
            }
        }
        
        internal static string FailedListMethod_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587076), resourceCulture);
            }
        }
        
        internal static string FailedResultMethod_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587042), resourceCulture);
            }
        }
        
        internal static string FailedSetField_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587038), resourceCulture);
            }
        }
        
        internal static string FailedSetProperty_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587254), resourceCulture);
            }
        }
        
        internal static string FailedToProcess_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587219), resourceCulture);
            }
        }
        
        internal static string FailedToRetrieveToken {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587210), resourceCulture);
            }
        }
        
        internal static string FollowOnTwitterTT {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587174), resourceCulture);
            }
        }
        
        internal static string GeneralCategory {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587166), resourceCulture);
            }
        }
        
        internal static string HostIsNotComponent {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587376), resourceCulture);
            }
        }
        
        internal static string HostNameCannotBeEmpty {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587375), resourceCulture);
            }
        }
        
        internal static string InputNotFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587339), resourceCulture);
            }
        }
        
        internal static string InvalidConnection {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587324), resourceCulture);
            }
        }
        
        internal static string InvalidConnectionType {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587284), resourceCulture);
            }
        }
        
        internal static string InvalidConnectionType_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587504), resourceCulture);
            }
        }
        
        internal static string InvalidDatabase {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587473), resourceCulture);
            }
        }
        
        internal static string InvalidDataNode_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587467), resourceCulture);
            }
        }
        
        internal static string InvalidDBConnection {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587426), resourceCulture);
            }
        }
        
        internal static string InvalidFileUsageType_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587416), resourceCulture);
            }
        }
        
        internal static string InvalidVariable {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587642), resourceCulture);
            }
        }
        
        internal static string InvalidVariable_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587628), resourceCulture);
            }
        }
        
        internal static string KeyValueParameterIsIncorrect {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587595), resourceCulture);
            }
        }
        
        internal static string LogCheckLicense_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587560), resourceCulture);
            }
        }
        
        internal static string LogConnectionAccess_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587527), resourceCulture);
            }
        }
        
        internal static string LogDatabaseAcquired {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587746), resourceCulture);
            }
        }
        
        internal static string LogVariableAccess_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587736), resourceCulture);
            }
        }
        
        internal static string MailQuestionTT {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587701), resourceCulture);
            }
        }
        
        internal static string MappingTab {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591332), resourceCulture);
            }
        }
        
        internal static string MediaTypes {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587688), resourceCulture);
            }
        }
        
        internal static string Mismatch_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587679), resourceCulture);
            }
        }
        
        internal static string MissingArrayPathProperty_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587661), resourceCulture);
            }
        }
        
        internal static string NameDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585811), resourceCulture);
            }
        }
        
        internal static string NEW_VARIABLE {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585797), resourceCulture);
            }
        }
        
        internal static string NewConnection_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585786), resourceCulture);
            }
        }
        
        internal static string NoConnectionForMetadata {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585747), resourceCulture);
            }
        }
        
        internal static string NotLoadedAddin {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585741), resourceCulture);
            }
        }
        
        internal static string NoValidInputAttached {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585952), resourceCulture);
            }
        }
        
        internal static string ObjectNotFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585949), resourceCulture);
            }
        }
        
        internal static string OutputNotFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585909), resourceCulture);
            }
        }
        
        internal static string OverLimit_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585901), resourceCulture);
            }
        }
        
        internal static string ParentNotAttached_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616585858), resourceCulture);
            }
        }
        
        internal static string PipeStreamTimeout {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586111), resourceCulture);
            }
        }
        
        internal static string ProcessorNotFound_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586071), resourceCulture);
            }
        }
        
        internal static string RegularExpressionBanner {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586060), resourceCulture);
            }
        }
        
        internal static string RemovingAttachedInputsDuringEditDetected {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586030), resourceCulture);
            }
        }
        
        internal static string ServiceProviderRequired {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586239), resourceCulture);
            }
        }
        
        internal static string ShowExpressionsEditor {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586201), resourceCulture);
            }
        }
        
        internal static string SpecifyParameter_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586165), resourceCulture);
            }
        }
        
        internal static string SyncObjFailed {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586131), resourceCulture);
            }
        }
        
        internal static string TreeSelectionBanner {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586119), resourceCulture);
            }
        }
        
        internal static string UnhandledType_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586365), resourceCulture);
            }
        }
        
        internal static string UnsupportedDataType_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586326), resourceCulture);
            }
        }
        
        internal static string ValueEnter {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586289), resourceCulture);
            }
        }
        
        internal static string VariableNameDoesntExists_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586272), resourceCulture);
            }
        }
        
        internal static string WildcardNoMatch_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616586246), resourceCulture);
            }
        }
    }
}

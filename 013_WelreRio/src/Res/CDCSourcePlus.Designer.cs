namespace Res {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CDCSourcePlus {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CDCSourcePlus() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.CDCSourcePlus", typeof(CDCSourcePlus).Assembly);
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
        
        internal static string CannotGetMaxLsn_1P {
            get {
                return ResourceManager.GetString("CannotGetMaxLsn_1P", resourceCulture);
            }
        }
        
        internal static string CannotGetMaxLsnWithNoReason {
            get {
                return ResourceManager.GetString("CannotGetMaxLsnWithNoReason", resourceCulture);
            }
        }
        
        internal static string CannotGetMinLsn_2P {
            get {
                return ResourceManager.GetString("CannotGetMinLsn_2P", resourceCulture);
            }
        }
        
        internal static string CannotGetMinLsnWithNoReason_1P {
            get {
                return ResourceManager.GetString("CannotGetMinLsnWithNoReason_1P", resourceCulture);
            }
        }
        
        internal static string CaptureInstanceDescription {
            get {
                return ResourceManager.GetString("CaptureInstanceDescription", resourceCulture);
            }
        }
        
        internal static string CaptureInstanceNotSpecified {
            get {
                return ResourceManager.GetString("CaptureInstanceNotSpecified", resourceCulture);
            }
        }
        
        internal static string CDCTableDescription {
            get {
                return ResourceManager.GetString("CDCTableDescription", resourceCulture);
            }
        }
        
        internal static string CDCTableNotSpecified {
            get {
                return ResourceManager.GetString("CDCTableNotSpecified", resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString("ConnectionDescription", resourceCulture);
            }
        }
        
        internal static string CsGreaterThanCeInStateVariable_3P {
            get {
                return ResourceManager.GetString("CsGreaterThanCeInStateVariable_3P", resourceCulture);
            }
        }
        
        internal static string DatabaseIsNotCDCEnabled {
            get {
                return ResourceManager.GetString("DatabaseIsNotCDCEnabled", resourceCulture);
            }
        }
        
        internal static string DeleteOutputName {
            get {
                return ResourceManager.GetString("DeleteOutputName", resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string DescriptionUI {
            get {
                return ResourceManager.GetString("DescriptionUI", resourceCulture);
            }
        }
        
        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString("ErrorOutput", resourceCulture);
            }
        }
        
        internal static string InsertOutputName {
            get {
                return ResourceManager.GetString("InsertOutputName", resourceCulture);
            }
        }
        
        internal static string LogicalDecodingDisabled {
            get {
                return ResourceManager.GetString("LogicalDecodingDisabled", resourceCulture);
            }
        }
        
        internal static string LogicalPublicationNotSpecified {
            get {
                return ResourceManager.GetString("LogicalPublicationNotSpecified", resourceCulture);
            }
        }
        
        internal static string MinLsnGreaterThanCe_1P {
            get {
                return ResourceManager.GetString("MinLsnGreaterThanCe_1P", resourceCulture);
            }
        }
        
        internal static string NetChangesNotSupported_1P {
            get {
                return ResourceManager.GetString("NetChangesNotSupported_1P", resourceCulture);
            }
        }
        
        internal static string ProcessingModeDescription {
            get {
                return ResourceManager.GetString("ProcessingModeDescription", resourceCulture);
            }
        }
        
        internal static string ProcessingModeNotSpecified {
            get {
                return ResourceManager.GetString("ProcessingModeNotSpecified", resourceCulture);
            }
        }
        
        internal static string ReplicationSlotDescription {
            get {
                return ResourceManager.GetString("ReplicationSlotDescription", resourceCulture);
            }
        }
        
        internal static string ReplicationSlotNotSpecified {
            get {
                return ResourceManager.GetString("ReplicationSlotNotSpecified", resourceCulture);
            }
        }
        
        internal static string SqlServerAgentNotRunning {
            get {
                return ResourceManager.GetString("SqlServerAgentNotRunning", resourceCulture);
            }
        }
        
        internal static string StateVariableDescription {
            get {
                return ResourceManager.GetString("StateVariableDescription", resourceCulture);
            }
        }
        
        internal static string StateVariableNotSpecified {
            get {
                return ResourceManager.GetString("StateVariableNotSpecified", resourceCulture);
            }
        }
        
        internal static string StateVarStructureNotValid_1P {
            get {
                return ResourceManager.GetString("StateVarStructureNotValid_1P", resourceCulture);
            }
        }
        
        internal static string TableNotConfForReplication {
            get {
                return ResourceManager.GetString("TableNotConfForReplication", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string UnsupportedDatabase {
            get {
                return ResourceManager.GetString("UnsupportedDatabase", resourceCulture);
            }
        }
        
        internal static string UpdateOutputName {
            get {
                return ResourceManager.GetString("UpdateOutputName", resourceCulture);
            }
        }
    
        internal static string SqlQueryCheckSqlServerAgent {
            get {
                return ResourceManager.GetString("SqlQueryCheckSqlServerAgent", resourceCulture);
            }
        }

        internal static string binDllExtension {
            get {
                return ResourceManager.GetString("binDllExtension", resourceCulture);
            }
        }

        internal static string binPgLogicalReplicationDll {
            get {
                return ResourceManager.GetString("binPgLogicalReplicationDll", resourceCulture);
            }
        }

        internal static string binWelreRioSSISPlus2014DllConfig {
            get {
                return ResourceManager.GetString("binWelreRioSSISPlus2014DllConfig", resourceCulture);
            }
        }
    }
}

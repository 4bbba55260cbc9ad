namespace Res
{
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(af.S.A.bme(1616589074), typeof(CDCSourcePlus).Assembly);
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
                return ResourceManager.GetString(af.S.A.bme(1616589087), resourceCulture);
            }
        }
 
        internal static string CannotGetMaxLsnWithNoReason {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589302), resourceCulture);
            }
        }
        
        internal static string CannotGetMinLsn_2P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589268), resourceCulture);
            }
        }

        internal static string CannotGetMinLsnWithNoReason_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589235), resourceCulture);
            }
        }
        
        internal static string CaptureInstanceDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589206), resourceCulture);
            }
        }
        
        internal static string CaptureInstanceNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589429), resourceCulture);
            }
        }
        
        internal static string CDCTableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589403), resourceCulture);
            }
        }
        
        internal static string CDCTableNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589361), resourceCulture);
            }
        }
        
        internal static string ConnectionDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616591758), resourceCulture);
            }
        }

        internal static string CsGreaterThanCeInStateVariable_3P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589358), resourceCulture);
            }
        }
        
        internal static string DatabaseIsNotCDCEnabled {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589558), resourceCulture);
            }
        }
        
        internal static string DeleteOutputName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589520), resourceCulture);
            }
        }
        
        internal static string Description {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616490599), resourceCulture);
            }
        }
        
        internal static string DescriptionUI {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616590958), resourceCulture);
            }
        }
        
        internal static string DisplayName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616596813), resourceCulture);
            }
        }
        
        internal static string ErrorOutput {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588804), resourceCulture);
            }
        }
        
        internal static string InsertOutputName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589513), resourceCulture);
            }
        }
        
        internal static string LogicalDecodingDisabled {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589474), resourceCulture);
            }
        }
        
        internal static string LogicalPublicationNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589468), resourceCulture);
            }
        }

        internal static string MinLsnGreaterThanCe_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589671), resourceCulture);
            }
        }
        
        internal static string NetChangesNotSupported_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589634), resourceCulture);
            }
        }
        
        internal static string ProcessingModeDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589602), resourceCulture);
            }
        }
        
        internal static string ProcessingModeNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589570), resourceCulture);
            }
        }
        
        internal static string ReplicationSlotDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589793), resourceCulture);
            }
        }
        
        internal static string ReplicationSlotNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589760), resourceCulture);
            }
        }
        
        internal static string SqlServerAgentNotRunning {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589734), resourceCulture);
            }
        }

        internal static string StateVariableDescription {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616589703), resourceCulture);
            }
        }
        
        internal static string StateVariableNotSpecified {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587872), resourceCulture);
            }
        }
        
        internal static string StateVarStructureNotValid_1P {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587840), resourceCulture);
            }
        }
        
        internal static string TableNotConfForReplication {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587813), resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616507832), resourceCulture);
            }
        }
        
        internal static string UnsupportedDatabase {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616587780), resourceCulture);
            }
        }
        
        internal static string UpdateOutputName {
            get {
                return ResourceManager.GetString(af.S.A.bme(1616588002), resourceCulture);
            }
        }
    }
}

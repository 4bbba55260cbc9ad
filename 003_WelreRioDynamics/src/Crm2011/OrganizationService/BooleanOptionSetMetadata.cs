namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BooleanOptionSetMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class BooleanOptionSetMetadata : OptionSetMetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OptionMetadata FalseOptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OptionMetadata TrueOptionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OptionMetadata FalseOption {
            get {
                return this.FalseOptionField;
            }
            set {
                if ((object.ReferenceEquals(this.FalseOptionField, value) != true)) {
                    this.FalseOptionField = value;
                    this.RaisePropertyChanged("FalseOption");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OptionMetadata TrueOption {
            get {
                return this.TrueOptionField;
            }
            set {
                if ((object.ReferenceEquals(this.TrueOptionField, value) != true)) {
                    this.TrueOptionField = value;
                    this.RaisePropertyChanged("TrueOption");
                }
            }
        }
    }
}

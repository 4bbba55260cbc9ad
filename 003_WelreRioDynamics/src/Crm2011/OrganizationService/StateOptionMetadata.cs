namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateOptionMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class StateOptionMetadata : OptionMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> DefaultStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InvariantNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> DefaultStatus {
            get {
                return this.DefaultStatusField;
            }
            set {
                if ((this.DefaultStatusField.Equals(value) != true)) {
                    this.DefaultStatusField = value;
                    this.RaisePropertyChanged("DefaultStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvariantName {
            get {
                return this.InvariantNameField;
            }
            set {
                if ((object.ReferenceEquals(this.InvariantNameField, value) != true)) {
                    this.InvariantNameField = value;
                    this.RaisePropertyChanged("InvariantName");
                }
            }
        }
    }
}

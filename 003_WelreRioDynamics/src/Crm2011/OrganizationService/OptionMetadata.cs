namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StateOptionMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StatusOptionMetadata))]
    [System.SerializableAttribute()]
    public class OptionMetadata : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsManagedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label LabelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Label Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsManaged {
            get {
                return this.IsManagedField;
            }
            set {
                if ((this.IsManagedField.Equals(value) != true)) {
                    this.IsManagedField = value;
                    this.RaisePropertyChanged("IsManaged");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Label Label {
            get {
                return this.LabelField;
            }
            set {
                if ((object.ReferenceEquals(this.LabelField, value) != true)) {
                    this.LabelField = value;
                    this.RaisePropertyChanged("Label");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Value {
            get {
                return this.ValueField;
            }
            set {
                if ((this.ValueField.Equals(value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }
    }
}

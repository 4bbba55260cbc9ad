namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionSetMetadataBase", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OptionSetMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BooleanOptionSetMetadata))]
    [System.Serializable()]
    public class OptionSetMetadataBase : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Label DisplayNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsCustomOptionSetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsCustomizableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsGlobalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsManagedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<OptionSetType> OptionSetTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntroducedVersionField;
        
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
        public Label DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true)) {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsCustomOptionSet {
            get {
                return this.IsCustomOptionSetField;
            }
            set {
                if ((this.IsCustomOptionSetField.Equals(value) != true)) {
                    this.IsCustomOptionSetField = value;
                    this.RaisePropertyChanged("IsCustomOptionSet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanManagedProperty IsCustomizable {
            get {
                return this.IsCustomizableField;
            }
            set {
                if ((object.ReferenceEquals(this.IsCustomizableField, value) != true)) {
                    this.IsCustomizableField = value;
                    this.RaisePropertyChanged("IsCustomizable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsGlobal {
            get {
                return this.IsGlobalField;
            }
            set {
                if ((this.IsGlobalField.Equals(value) != true)) {
                    this.IsGlobalField = value;
                    this.RaisePropertyChanged("IsGlobal");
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
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<OptionSetType> OptionSetType {
            get {
                return this.OptionSetTypeField;
            }
            set {
                if ((this.OptionSetTypeField.Equals(value) != true)) {
                    this.OptionSetTypeField = value;
                    this.RaisePropertyChanged("OptionSetType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public string IntroducedVersion {
            get {
                return this.IntroducedVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.IntroducedVersionField, value) != true)) {
                    this.IntroducedVersionField = value;
                    this.RaisePropertyChanged("IntroducedVersion");
                }
            }
        }
    }
}

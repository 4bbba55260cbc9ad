#pragma warning disable 1591

namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityKeyMetadata", Namespace="http://schemas.microsoft.com/xrm/7.1/Metadata")]
    public class EntityKeyMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.EntityReference AsyncJobField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.Label DisplayNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.EntityKeyIndexStatus EntityKeyIndexStatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityLogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntroducedVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsCustomizableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsManagedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] KeyAttributesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SchemaNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.EntityReference AsyncJob {
            get {
                return this.AsyncJobField;
            }
            set {
                if ((object.ReferenceEquals(this.AsyncJobField, value) != true)) {
                    this.AsyncJobField = value;
                    this.RaisePropertyChanged("AsyncJob");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.Label DisplayName {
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
        public WelreRio.Dynamics.Crm2011.OrganizationService.EntityKeyIndexStatus EntityKeyIndexStatus {
            get {
                return this.EntityKeyIndexStatusField;
            }
            set {
                if ((this.EntityKeyIndexStatusField.Equals(value) != true)) {
                    this.EntityKeyIndexStatusField = value;
                    this.RaisePropertyChanged("EntityKeyIndexStatus");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityLogicalName {
            get {
                return this.EntityLogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityLogicalNameField, value) != true)) {
                    this.EntityLogicalNameField = value;
                    this.RaisePropertyChanged("EntityLogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsCustomizable {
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
        public string[] KeyAttributes {
            get {
                return this.KeyAttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.KeyAttributesField, value) != true)) {
                    this.KeyAttributesField = value;
                    this.RaisePropertyChanged("KeyAttributes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName {
            get {
                return this.LogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LogicalNameField, value) != true)) {
                    this.LogicalNameField = value;
                    this.RaisePropertyChanged("LogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SchemaName {
            get {
                return this.SchemaNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SchemaNameField, value) != true)) {
                    this.SchemaNameField = value;
                    this.RaisePropertyChanged("SchemaName");
                }
            }
        }
    }
}

#pragma warning restore 1591

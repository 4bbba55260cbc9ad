namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RelationshipMetadataBase", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(OneToManyRelationshipMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ManyToManyRelationshipMetadata))]
    [System.SerializableAttribute()]
    public class RelationshipMetadataBase : MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsCustomRelationshipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty IsCustomizableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsManagedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsValidForAdvancedFindField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SchemaNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<SecurityTypes> SecurityTypesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntroducedVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private RelationshipType RelationshipTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsCustomRelationship {
            get {
                return this.IsCustomRelationshipField;
            }
            set {
                if ((this.IsCustomRelationshipField.Equals(value) != true)) {
                    this.IsCustomRelationshipField = value;
                    this.RaisePropertyChanged("IsCustomRelationship");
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
        public System.Nullable<bool> IsValidForAdvancedFind {
            get {
                return this.IsValidForAdvancedFindField;
            }
            set {
                if ((this.IsValidForAdvancedFindField.Equals(value) != true)) {
                    this.IsValidForAdvancedFindField = value;
                    this.RaisePropertyChanged("IsValidForAdvancedFind");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<SecurityTypes> SecurityTypes {
            get {
                return this.SecurityTypesField;
            }
            set {
                if ((this.SecurityTypesField.Equals(value) != true)) {
                    this.SecurityTypesField = value;
                    this.RaisePropertyChanged("SecurityTypes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public RelationshipType RelationshipType {
            get {
                return this.RelationshipTypeField;
            }
            set {
                if ((this.RelationshipTypeField.Equals(value) != true)) {
                    this.RelationshipTypeField = value;
                    this.RaisePropertyChanged("RelationshipType");
                }
            }
        }
    }
}

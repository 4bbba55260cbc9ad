namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OneToManyRelationshipMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class OneToManyRelationshipMetadata : RelationshipMetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AssociatedMenuConfiguration AssociatedMenuConfigurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CascadeConfiguration CascadeConfigurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsHierarchicalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReferencedAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReferencedEntityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReferencingAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReferencingEntityField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AssociatedMenuConfiguration AssociatedMenuConfiguration {
            get {
                return this.AssociatedMenuConfigurationField;
            }
            set {
                if ((object.ReferenceEquals(this.AssociatedMenuConfigurationField, value) != true)) {
                    this.AssociatedMenuConfigurationField = value;
                    this.RaisePropertyChanged("AssociatedMenuConfiguration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CascadeConfiguration CascadeConfiguration {
            get {
                return this.CascadeConfigurationField;
            }
            set {
                if ((object.ReferenceEquals(this.CascadeConfigurationField, value) != true)) {
                    this.CascadeConfigurationField = value;
                    this.RaisePropertyChanged("CascadeConfiguration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsHierarchical {
            get {
                return this.IsHierarchicalField;
            }
            set {
                if ((this.IsHierarchicalField.Equals(value) != true)) {
                    this.IsHierarchicalField = value;
                    this.RaisePropertyChanged("IsHierarchical");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferencedAttribute {
            get {
                return this.ReferencedAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.ReferencedAttributeField, value) != true)) {
                    this.ReferencedAttributeField = value;
                    this.RaisePropertyChanged("ReferencedAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferencedEntity {
            get {
                return this.ReferencedEntityField;
            }
            set {
                if ((object.ReferenceEquals(this.ReferencedEntityField, value) != true)) {
                    this.ReferencedEntityField = value;
                    this.RaisePropertyChanged("ReferencedEntity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferencingAttribute {
            get {
                return this.ReferencingAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.ReferencingAttributeField, value) != true)) {
                    this.ReferencingAttributeField = value;
                    this.RaisePropertyChanged("ReferencingAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReferencingEntity {
            get {
                return this.ReferencingEntityField;
            }
            set {
                if ((object.ReferenceEquals(this.ReferencingEntityField, value) != true)) {
                    this.ReferencingEntityField = value;
                    this.RaisePropertyChanged("ReferencingEntity");
                }
            }
        }
    }
}

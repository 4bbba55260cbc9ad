namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManyToManyRelationshipMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class ManyToManyRelationshipMetadata : RelationshipMetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AssociatedMenuConfiguration Entity1AssociatedMenuConfigurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Entity1IntersectAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Entity1LogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AssociatedMenuConfiguration Entity2AssociatedMenuConfigurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Entity2IntersectAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string Entity2LogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntersectEntityNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AssociatedMenuConfiguration Entity1AssociatedMenuConfiguration {
            get {
                return this.Entity1AssociatedMenuConfigurationField;
            }
            set {
                if ((object.ReferenceEquals(this.Entity1AssociatedMenuConfigurationField, value) != true)) {
                    this.Entity1AssociatedMenuConfigurationField = value;
                    this.RaisePropertyChanged("Entity1AssociatedMenuConfiguration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity1IntersectAttribute {
            get {
                return this.Entity1IntersectAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.Entity1IntersectAttributeField, value) != true)) {
                    this.Entity1IntersectAttributeField = value;
                    this.RaisePropertyChanged("Entity1IntersectAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity1LogicalName {
            get {
                return this.Entity1LogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Entity1LogicalNameField, value) != true)) {
                    this.Entity1LogicalNameField = value;
                    this.RaisePropertyChanged("Entity1LogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AssociatedMenuConfiguration Entity2AssociatedMenuConfiguration {
            get {
                return this.Entity2AssociatedMenuConfigurationField;
            }
            set {
                if ((object.ReferenceEquals(this.Entity2AssociatedMenuConfigurationField, value) != true)) {
                    this.Entity2AssociatedMenuConfigurationField = value;
                    this.RaisePropertyChanged("Entity2AssociatedMenuConfiguration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity2IntersectAttribute {
            get {
                return this.Entity2IntersectAttributeField;
            }
            set {
                if ((object.ReferenceEquals(this.Entity2IntersectAttributeField, value) != true)) {
                    this.Entity2IntersectAttributeField = value;
                    this.RaisePropertyChanged("Entity2IntersectAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Entity2LogicalName {
            get {
                return this.Entity2LogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.Entity2LogicalNameField, value) != true)) {
                    this.Entity2LogicalNameField = value;
                    this.RaisePropertyChanged("Entity2LogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IntersectEntityName {
            get {
                return this.IntersectEntityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.IntersectEntityNameField, value) != true)) {
                    this.IntersectEntityNameField = value;
                    this.RaisePropertyChanged("IntersectEntityName");
                }
            }
        }
    }
}

namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LinkEntity", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public class LinkEntity : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ColumnSet ColumnsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityAliasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private JoinOperator JoinOperatorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FilterExpression LinkCriteriaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LinkEntity[] LinkEntitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkFromAttributeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkFromEntityNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkToAttributeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LinkToEntityNameField;
        
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ColumnSet Columns {
            get {
                return this.ColumnsField;
            }
            set {
                if ((object.ReferenceEquals(this.ColumnsField, value) != true)) {
                    this.ColumnsField = value;
                    this.RaisePropertyChanged("Columns");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityAlias {
            get {
                return this.EntityAliasField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityAliasField, value) != true)) {
                    this.EntityAliasField = value;
                    this.RaisePropertyChanged("EntityAlias");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public JoinOperator JoinOperator {
            get {
                return this.JoinOperatorField;
            }
            set {
                if ((this.JoinOperatorField.Equals(value) != true)) {
                    this.JoinOperatorField = value;
                    this.RaisePropertyChanged("JoinOperator");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FilterExpression LinkCriteria {
            get {
                return this.LinkCriteriaField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkCriteriaField, value) != true)) {
                    this.LinkCriteriaField = value;
                    this.RaisePropertyChanged("LinkCriteria");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LinkEntity[] LinkEntities {
            get {
                return this.LinkEntitiesField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkEntitiesField, value) != true)) {
                    this.LinkEntitiesField = value;
                    this.RaisePropertyChanged("LinkEntities");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkFromAttributeName {
            get {
                return this.LinkFromAttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkFromAttributeNameField, value) != true)) {
                    this.LinkFromAttributeNameField = value;
                    this.RaisePropertyChanged("LinkFromAttributeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkFromEntityName {
            get {
                return this.LinkFromEntityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkFromEntityNameField, value) != true)) {
                    this.LinkFromEntityNameField = value;
                    this.RaisePropertyChanged("LinkFromEntityName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkToAttributeName {
            get {
                return this.LinkToAttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkToAttributeNameField, value) != true)) {
                    this.LinkToAttributeNameField = value;
                    this.RaisePropertyChanged("LinkToAttributeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LinkToEntityName {
            get {
                return this.LinkToEntityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LinkToEntityNameField, value) != true)) {
                    this.LinkToEntityNameField = value;
                    this.RaisePropertyChanged("LinkToEntityName");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler original;
                do {
                    original = current;
                    System.ComponentModel.PropertyChangedEventHandler b = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, b, original);
                } while (((object)current != (object)original));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler current = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler original;
                do {
                    original = current;
                    System.ComponentModel.PropertyChangedEventHandler b = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, b, original);
                } while (((object)current != (object)original));
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributePrivilege", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public class AttributePrivilege : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid AttributeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CanCreateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CanReadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CanUpdateField;
        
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
        public System.Guid AttributeId {
            get {
                return this.AttributeIdField;
            }
            set {
                if ((this.AttributeIdField.Equals(value) != true)) {
                    this.AttributeIdField = value;
                    this.RaisePropertyChanged("AttributeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CanCreate {
            get {
                return this.CanCreateField;
            }
            set {
                if ((this.CanCreateField.Equals(value) != true)) {
                    this.CanCreateField = value;
                    this.RaisePropertyChanged("CanCreate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CanRead {
            get {
                return this.CanReadField;
            }
            set {
                if ((this.CanReadField.Equals(value) != true)) {
                    this.CanReadField = value;
                    this.RaisePropertyChanged("CanRead");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CanUpdate {
            get {
                return this.CanUpdateField;
            }
            set {
                if ((this.CanUpdateField.Equals(value) != true)) {
                    this.CanUpdateField = value;
                    this.RaisePropertyChanged("CanUpdate");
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

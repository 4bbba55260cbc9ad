namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    using System.Runtime.Serialization;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizationResponse", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(WelreRio.Dynamics.Crm2011.OrganizationService.AliasedValue))]
    [System.SerializableAttribute()]
    public class OrganizationResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ResponseNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ParameterCollection ResultsField;
        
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
        public string ResponseName {
            get {
                return this.ResponseNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ResponseNameField, value) != true)) {
                    this.ResponseNameField = value;
                    this.RaisePropertyChanged("ResponseName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public ParameterCollection Results {
            get {
                return this.ResultsField;
            }
            set {
                if ((object.ReferenceEquals(this.ResultsField, value) != true)) {
                    this.ResultsField = value;
                    this.RaisePropertyChanged("Results");
                }
            }
        }
        
        public object this[string key] {
            get {
                return this.Results[key];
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

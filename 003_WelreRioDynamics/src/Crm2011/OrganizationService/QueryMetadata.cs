namespace WelreRio.Dynamics.Crm2011.OrganizationService
{
    [System.Serializable()]
    [System.Runtime.Serialization.DataContractAttribute(Name="QueryMetadata", Namespace="http://schemas.microsoft.com/xrm/9.0/Contracts")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class QueryMetadata : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ComponentStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FetchXmlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsCustomizableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsDefaultField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LayoutXmlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ModifiedOnField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string QueryApiField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string QueryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int QueryTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReturnedTypeCodeField;
        
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        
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
        public int ComponentState {
            get {
                return this.ComponentStateField;
            }
            set {
                if ((this.ComponentStateField.Equals(value) != true)) {
                    this.ComponentStateField = value;
                    this.RaisePropertyChanged("ComponentState");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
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
        public string FetchXml {
            get {
                return this.FetchXmlField;
            }
            set {
                if ((object.ReferenceEquals(this.FetchXmlField, value) != true)) {
                    this.FetchXmlField = value;
                    this.RaisePropertyChanged("FetchXml");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsCustomizable {
            get {
                return this.IsCustomizableField;
            }
            set {
                if ((this.IsCustomizableField.Equals(value) != true)) {
                    this.IsCustomizableField = value;
                    this.RaisePropertyChanged("IsCustomizable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsDefault {
            get {
                return this.IsDefaultField;
            }
            set {
                if ((this.IsDefaultField.Equals(value) != true)) {
                    this.IsDefaultField = value;
                    this.RaisePropertyChanged("IsDefault");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LayoutXml {
            get {
                return this.LayoutXmlField;
            }
            set {
                if ((object.ReferenceEquals(this.LayoutXmlField, value) != true)) {
                    this.LayoutXmlField = value;
                    this.RaisePropertyChanged("LayoutXml");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModifiedOn {
            get {
                return this.ModifiedOnField;
            }
            set {
                if ((object.ReferenceEquals(this.ModifiedOnField, value) != true)) {
                    this.ModifiedOnField = value;
                    this.RaisePropertyChanged("ModifiedOn");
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
        public string QueryApi {
            get {
                return this.QueryApiField;
            }
            set {
                if ((object.ReferenceEquals(this.QueryApiField, value) != true)) {
                    this.QueryApiField = value;
                    this.RaisePropertyChanged("QueryApi");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string QueryId {
            get {
                return this.QueryIdField;
            }
            set {
                if ((object.ReferenceEquals(this.QueryIdField, value) != true)) {
                    this.QueryIdField = value;
                    this.RaisePropertyChanged("QueryId");
                }
            }
        }   
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int QueryType {
            get {
                return this.QueryTypeField;
            }
            set {
                if ((this.QueryTypeField.Equals(value) != true)) {
                    this.QueryTypeField = value;
                    this.RaisePropertyChanged("QueryType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReturnedTypeCode {
            get {
                return this.ReturnedTypeCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.ReturnedTypeCodeField, value) != true)) {
                    this.ReturnedTypeCodeField = value;
                    this.RaisePropertyChanged("ReturnedTypeCode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedHandler;
                System.ComponentModel.PropertyChangedEventHandler original;
                do {
                    original = current;
                    var combined = (System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Combine(original, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, combined, original);
                }
                while ((object)current != original);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler current = this.propertyChangedHandler;
                System.ComponentModel.PropertyChangedEventHandler original;
                do {
                    original = current;
                    var remaining = (System.ComponentModel.PropertyChangedEventHandler)global::System.Delegate.Remove(original, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref this.propertyChangedHandler, remaining, original);
                }
                while ((object)current != original);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler handler = this.propertyChangedHandler;
            if ((handler != null)) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

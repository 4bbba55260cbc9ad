namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SdkMessageProcessingStepRegistration", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    public class SdkMessageProcessingStepRegistration : object, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomConfigurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FilteringAttributesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SdkMessageProcessingStepImageRegistration[] ImagesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid ImpersonatingUserIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int InvocationSourceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PluginTypeFriendlyNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PluginTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PrimaryEntityNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SecondaryEntityNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int StageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SupportedDeploymentField;
        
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
        public string CustomConfiguration {
            get {
                return this.CustomConfigurationField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomConfigurationField, value) != true)) {
                    this.CustomConfigurationField = value;
                    this.RaisePropertyChanged("CustomConfiguration");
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
        public string FilteringAttributes {
            get {
                return this.FilteringAttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.FilteringAttributesField, value) != true)) {
                    this.FilteringAttributesField = value;
                    this.RaisePropertyChanged("FilteringAttributes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SdkMessageProcessingStepImageRegistration[] Images {
            get {
                return this.ImagesField;
            }
            set {
                if ((object.ReferenceEquals(this.ImagesField, value) != true)) {
                    this.ImagesField = value;
                    this.RaisePropertyChanged("Images");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ImpersonatingUserId {
            get {
                return this.ImpersonatingUserIdField;
            }
            set {
                if ((this.ImpersonatingUserIdField.Equals(value) != true)) {
                    this.ImpersonatingUserIdField = value;
                    this.RaisePropertyChanged("ImpersonatingUserId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int InvocationSource {
            get {
                return this.InvocationSourceField;
            }
            set {
                if ((this.InvocationSourceField.Equals(value) != true)) {
                    this.InvocationSourceField = value;
                    this.RaisePropertyChanged("InvocationSource");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MessageName {
            get {
                return this.MessageNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MessageNameField, value) != true)) {
                    this.MessageNameField = value;
                    this.RaisePropertyChanged("MessageName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Mode {
            get {
                return this.ModeField;
            }
            set {
                if ((this.ModeField.Equals(value) != true)) {
                    this.ModeField = value;
                    this.RaisePropertyChanged("Mode");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PluginTypeFriendlyName {
            get {
                return this.PluginTypeFriendlyNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PluginTypeFriendlyNameField, value) != true)) {
                    this.PluginTypeFriendlyNameField = value;
                    this.RaisePropertyChanged("PluginTypeFriendlyName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PluginTypeName {
            get {
                return this.PluginTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PluginTypeNameField, value) != true)) {
                    this.PluginTypeNameField = value;
                    this.RaisePropertyChanged("PluginTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PrimaryEntityName {
            get {
                return this.PrimaryEntityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PrimaryEntityNameField, value) != true)) {
                    this.PrimaryEntityNameField = value;
                    this.RaisePropertyChanged("PrimaryEntityName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SecondaryEntityName {
            get {
                return this.SecondaryEntityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.SecondaryEntityNameField, value) != true)) {
                    this.SecondaryEntityNameField = value;
                    this.RaisePropertyChanged("SecondaryEntityName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Stage {
            get {
                return this.StageField;
            }
            set {
                if ((this.StageField.Equals(value) != true)) {
                    this.StageField = value;
                    this.RaisePropertyChanged("Stage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SupportedDeployment {
            get {
                return this.SupportedDeploymentField;
            }
            set {
                if ((this.SupportedDeploymentField.Equals(value) != true)) {
                    this.SupportedDeploymentField = value;
                    this.RaisePropertyChanged("SupportedDeployment");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

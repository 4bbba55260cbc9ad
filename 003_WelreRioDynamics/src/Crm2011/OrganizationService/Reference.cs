namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    [System.Runtime.Serialization.DataContractAttribute(Name="LookupAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class LookupAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] TargetsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Targets {
            get {
                return this.TargetsField;
            }
            set {
                if ((object.ReferenceEquals(this.TargetsField, value) != true)) {
                    this.TargetsField = value;
                    this.RaisePropertyChanged("Targets");
                }
            }
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="DateTimeAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class DateTimeAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<DateTimeFormat> FormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<ImeMode> ImeModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanManagedProperty CanChangeDateTimeBehaviorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DateTimeBehavior DateTimeBehaviorField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<DateTimeFormat> Format {
            get {
                return this.FormatField;
            }
            set {
                if ((this.FormatField.Equals(value) != true)) {
                    this.FormatField = value;
                    this.RaisePropertyChanged("Format");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<ImeMode> ImeMode {
            get {
                return this.ImeModeField;
            }
            set {
                if ((this.ImeModeField.Equals(value) != true)) {
                    this.ImeModeField = value;
                    this.RaisePropertyChanged("ImeMode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string FormulaDefinition {
            get {
                return this.FormulaDefinitionField;
            }
            set {
                if ((object.ReferenceEquals(this.FormulaDefinitionField, value) != true)) {
                    this.FormulaDefinitionField = value;
                    this.RaisePropertyChanged("FormulaDefinition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<int> SourceTypeMask {
            get {
                return this.SourceTypeMaskField;
            }
            set {
                if ((this.SourceTypeMaskField.Equals(value) != true)) {
                    this.SourceTypeMaskField = value;
                    this.RaisePropertyChanged("SourceTypeMask");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public BooleanManagedProperty CanChangeDateTimeBehavior {
            get {
                return this.CanChangeDateTimeBehaviorField;
            }
            set {
                if ((object.ReferenceEquals(this.CanChangeDateTimeBehaviorField, value) != true)) {
                    this.CanChangeDateTimeBehaviorField = value;
                    this.RaisePropertyChanged("CanChangeDateTimeBehavior");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public DateTimeBehavior DateTimeBehavior {
            get {
                return this.DateTimeBehaviorField;
            }
            set {
                if ((object.ReferenceEquals(this.DateTimeBehaviorField, value) != true)) {
                    this.DateTimeBehaviorField = value;
                    this.RaisePropertyChanged("DateTimeBehavior");
                }
            }
        }
    }
}

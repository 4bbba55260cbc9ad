namespace WelreRio.Dynamics.Crm2011.OrganizationService
{
    using System.Runtime.Serialization;
    using System;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DecimalAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class DecimalAttributeMetadata : AttributeMetadata {

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeModeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> MaxValueField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<decimal> MinValueField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PrecisionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeMode {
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> MaxValue {
            get {
                return this.MaxValueField;
            }
            set {
                if ((this.MaxValueField.Equals(value) != true)) {
                    this.MaxValueField = value;
                    this.RaisePropertyChanged("MaxValue");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> MinValue {
            get {
                return this.MinValueField;
            }
            set {
                if ((this.MinValueField.Equals(value) != true)) {
                    this.MinValueField = value;
                    this.RaisePropertyChanged("MinValue");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Precision {
            get {
                return this.PrecisionField;
            }
            set {
                if ((this.PrecisionField.Equals(value) != true)) {
                    this.PrecisionField = value;
                    this.RaisePropertyChanged("Precision");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IntegerAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class IntegerAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.IntegerFormat> FormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> MaxValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> MinValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.IntegerFormat> Format {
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
        public System.Nullable<int> MaxValue {
            get {
                return this.MaxValueField;
            }
            set {
                if ((this.MaxValueField.Equals(value) != true)) {
                    this.MaxValueField = value;
                    this.RaisePropertyChanged("MaxValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MinValue {
            get {
                return this.MinValueField;
            }
            set {
                if ((this.MinValueField.Equals(value) != true)) {
                    this.MinValueField = value;
                    this.RaisePropertyChanged("MinValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BigIntAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class BigIntAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<long> MaxValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<long> MinValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> MaxValue {
            get {
                return this.MaxValueField;
            }
            set {
                if ((this.MaxValueField.Equals(value) != true)) {
                    this.MaxValueField = value;
                    this.RaisePropertyChanged("MaxValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> MinValue {
            get {
                return this.MinValueField;
            }
            set {
                if ((this.MinValueField.Equals(value) != true)) {
                    this.MinValueField = value;
                    this.RaisePropertyChanged("MinValue");
                }
            }
        }
    }

    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MemoAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class MemoAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.StringFormat> FormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> MaxLengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsLocalizableField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.StringFormat> Format {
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
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeMode {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MaxLength {
            get {
                return this.MaxLengthField;
            }
            set {
                if ((this.MaxLengthField.Equals(value) != true)) {
                    this.MaxLengthField = value;
                    this.RaisePropertyChanged("MaxLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public System.Nullable<bool> IsLocalizable {
            get {
                return this.IsLocalizableField;
            }
            set {
                if ((this.IsLocalizableField.Equals(value) != true)) {
                    this.IsLocalizableField = value;
                    this.RaisePropertyChanged("IsLocalizable");
                }
            }
        }
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MoneyAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class MoneyAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CalculationOfField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> MaxValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> MinValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PrecisionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PrecisionSourceField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsBaseCurrencyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CalculationOf {
            get {
                return this.CalculationOfField;
            }
            set {
                if ((object.ReferenceEquals(this.CalculationOfField, value) != true)) {
                    this.CalculationOfField = value;
                    this.RaisePropertyChanged("CalculationOf");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeMode {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> MaxValue {
            get {
                return this.MaxValueField;
            }
            set {
                if ((this.MaxValueField.Equals(value) != true)) {
                    this.MaxValueField = value;
                    this.RaisePropertyChanged("MaxValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> MinValue {
            get {
                return this.MinValueField;
            }
            set {
                if ((this.MinValueField.Equals(value) != true)) {
                    this.MinValueField = value;
                    this.RaisePropertyChanged("MinValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Precision {
            get {
                return this.PrecisionField;
            }
            set {
                if ((this.PrecisionField.Equals(value) != true)) {
                    this.PrecisionField = value;
                    this.RaisePropertyChanged("Precision");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> PrecisionSource {
            get {
                return this.PrecisionSourceField;
            }
            set {
                if ((this.PrecisionSourceField.Equals(value) != true)) {
                    this.PrecisionSourceField = value;
                    this.RaisePropertyChanged("PrecisionSource");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public System.Nullable<bool> IsBaseCurrency {
            get {
                return this.IsBaseCurrencyField;
            }
            set {
                if ((this.IsBaseCurrencyField.Equals(value) != true)) {
                    this.IsBaseCurrencyField = value;
                    this.RaisePropertyChanged("IsBaseCurrency");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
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
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ManagedPropertyAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class ManagedPropertyAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ManagedPropertyLogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ParentAttributeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ParentComponentTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AttributeTypeCode ValueAttributeTypeCodeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ManagedPropertyLogicalName {
            get {
                return this.ManagedPropertyLogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ManagedPropertyLogicalNameField, value) != true)) {
                    this.ManagedPropertyLogicalNameField = value;
                    this.RaisePropertyChanged("ManagedPropertyLogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentAttributeName {
            get {
                return this.ParentAttributeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ParentAttributeNameField, value) != true)) {
                    this.ParentAttributeNameField = value;
                    this.RaisePropertyChanged("ParentAttributeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ParentComponentType {
            get {
                return this.ParentComponentTypeField;
            }
            set {
                if ((this.ParentComponentTypeField.Equals(value) != true)) {
                    this.ParentComponentTypeField = value;
                    this.RaisePropertyChanged("ParentComponentType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode ValueAttributeTypeCode {
            get {
                return this.ValueAttributeTypeCodeField;
            }
            set {
                if ((this.ValueAttributeTypeCodeField.Equals(value) != true)) {
                    this.ValueAttributeTypeCodeField = value;
                    this.RaisePropertyChanged("ValueAttributeTypeCode");
                }
            }
        }
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StringAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class StringAttributeMetadata : AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.StringFormat> FormatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> MaxLengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string YomiOfField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.StringFormatName FormatNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsLocalizableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.StringFormat> Format {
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
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeMode {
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MaxLength {
            get {
                return this.MaxLengthField;
            }
            set {
                if ((this.MaxLengthField.Equals(value) != true)) {
                    this.MaxLengthField = value;
                    this.RaisePropertyChanged("MaxLength");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string YomiOf {
            get {
                return this.YomiOfField;
            }
            set {
                if ((object.ReferenceEquals(this.YomiOfField, value) != true)) {
                    this.YomiOfField = value;
                    this.RaisePropertyChanged("YomiOf");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public WelreRio.Dynamics.Crm2011.OrganizationService.StringFormatName FormatName {
            get {
                return this.FormatNameField;
            }
            set {
                if ((object.ReferenceEquals(this.FormatNameField, value) != true)) {
                    this.FormatNameField = value;
                    this.RaisePropertyChanged("FormatName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public System.Nullable<bool> IsLocalizable {
            get {
                return this.IsLocalizableField;
            }
            set {
                if ((this.IsLocalizableField.Equals(value) != true)) {
                    this.IsLocalizableField = value;
                    this.RaisePropertyChanged("IsLocalizable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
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
    }
}

#pragma warning disable 1591

namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BooleanAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DoubleAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EnumAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StateAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EntityNameAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PicklistAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StatusAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(LookupAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DateTimeAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(DecimalAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(IntegerAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(BigIntAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MemoAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MoneyAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ManagedPropertyAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StringAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ImageAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(UniqueIdentifierAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MultiSelectPicklistAttributeMetadata))]
    public class AttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.MetadataBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttributeOfField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode> AttributeTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> CanBeSecuredForCreateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> CanBeSecuredForReadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> CanBeSecuredForUpdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty CanModifyAdditionalSettingsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> ColumnNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DeprecatedVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.Label DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.Label DisplayNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityLogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsAuditEnabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsCustomAttributeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsCustomizableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsManagedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsPrimaryIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsPrimaryNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsRenameableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsSecuredField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsValidForAdvancedFindField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsValidForCreateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsValidForReadField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsValidForUpdateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> LinkedAttributeIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogicalNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.AttributeRequiredLevelManagedProperty RequiredLevelField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SchemaNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeDisplayName AttributeTypeNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IntroducedVersionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> IsLogicalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeOf {
            get {
                return this.AttributeOfField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributeOfField, value) != true)) {
                    this.AttributeOfField = value;
                    this.RaisePropertyChanged("AttributeOf");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeCode> AttributeType {
            get {
                return this.AttributeTypeField;
            }
            set {
                if ((this.AttributeTypeField.Equals(value) != true)) {
                    this.AttributeTypeField = value;
                    this.RaisePropertyChanged("AttributeType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> CanBeSecuredForCreate {
            get {
                return this.CanBeSecuredForCreateField;
            }
            set {
                if ((this.CanBeSecuredForCreateField.Equals(value) != true)) {
                    this.CanBeSecuredForCreateField = value;
                    this.RaisePropertyChanged("CanBeSecuredForCreate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> CanBeSecuredForRead {
            get {
                return this.CanBeSecuredForReadField;
            }
            set {
                if ((this.CanBeSecuredForReadField.Equals(value) != true)) {
                    this.CanBeSecuredForReadField = value;
                    this.RaisePropertyChanged("CanBeSecuredForRead");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> CanBeSecuredForUpdate {
            get {
                return this.CanBeSecuredForUpdateField;
            }
            set {
                if ((this.CanBeSecuredForUpdateField.Equals(value) != true)) {
                    this.CanBeSecuredForUpdateField = value;
                    this.RaisePropertyChanged("CanBeSecuredForUpdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty CanModifyAdditionalSettings {
            get {
                return this.CanModifyAdditionalSettingsField;
            }
            set {
                if ((object.ReferenceEquals(this.CanModifyAdditionalSettingsField, value) != true)) {
                    this.CanModifyAdditionalSettingsField = value;
                    this.RaisePropertyChanged("CanModifyAdditionalSettings");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> ColumnNumber {
            get {
                return this.ColumnNumberField;
            }
            set {
                if ((this.ColumnNumberField.Equals(value) != true)) {
                    this.ColumnNumberField = value;
                    this.RaisePropertyChanged("ColumnNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeprecatedVersion {
            get {
                return this.DeprecatedVersionField;
            }
            set {
                if ((object.ReferenceEquals(this.DeprecatedVersionField, value) != true)) {
                    this.DeprecatedVersionField = value;
                    this.RaisePropertyChanged("DeprecatedVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.Label Description {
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
        public WelreRio.Dynamics.Crm2011.OrganizationService.Label DisplayName {
            get {
                return this.DisplayNameField;
            }
            set {
                if ((object.ReferenceEquals(this.DisplayNameField, value) != true)) {
                    this.DisplayNameField = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityLogicalName {
            get {
                return this.EntityLogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityLogicalNameField, value) != true)) {
                    this.EntityLogicalNameField = value;
                    this.RaisePropertyChanged("EntityLogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsAuditEnabled {
            get {
                return this.IsAuditEnabledField;
            }
            set {
                if ((object.ReferenceEquals(this.IsAuditEnabledField, value) != true)) {
                    this.IsAuditEnabledField = value;
                    this.RaisePropertyChanged("IsAuditEnabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsCustomAttribute {
            get {
                return this.IsCustomAttributeField;
            }
            set {
                if ((this.IsCustomAttributeField.Equals(value) != true)) {
                    this.IsCustomAttributeField = value;
                    this.RaisePropertyChanged("IsCustomAttribute");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsCustomizable {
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
        public System.Nullable<bool> IsPrimaryId {
            get {
                return this.IsPrimaryIdField;
            }
            set {
                if ((this.IsPrimaryIdField.Equals(value) != true)) {
                    this.IsPrimaryIdField = value;
                    this.RaisePropertyChanged("IsPrimaryId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsPrimaryName {
            get {
                return this.IsPrimaryNameField;
            }
            set {
                if ((this.IsPrimaryNameField.Equals(value) != true)) {
                    this.IsPrimaryNameField = value;
                    this.RaisePropertyChanged("IsPrimaryName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsRenameable {
            get {
                return this.IsRenameableField;
            }
            set {
                if ((object.ReferenceEquals(this.IsRenameableField, value) != true)) {
                    this.IsRenameableField = value;
                    this.RaisePropertyChanged("IsRenameable");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsSecured {
            get {
                return this.IsSecuredField;
            }
            set {
                if ((this.IsSecuredField.Equals(value) != true)) {
                    this.IsSecuredField = value;
                    this.RaisePropertyChanged("IsSecured");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.BooleanManagedProperty IsValidForAdvancedFind {
            get {
                return this.IsValidForAdvancedFindField;
            }
            set {
                if ((object.ReferenceEquals(this.IsValidForAdvancedFindField, value) != true)) {
                    this.IsValidForAdvancedFindField = value;
                    this.RaisePropertyChanged("IsValidForAdvancedFind");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsValidForCreate {
            get {
                return this.IsValidForCreateField;
            }
            set {
                if ((this.IsValidForCreateField.Equals(value) != true)) {
                    this.IsValidForCreateField = value;
                    this.RaisePropertyChanged("IsValidForCreate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsValidForRead {
            get {
                return this.IsValidForReadField;
            }
            set {
                if ((this.IsValidForReadField.Equals(value) != true)) {
                    this.IsValidForReadField = value;
                    this.RaisePropertyChanged("IsValidForRead");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> IsValidForUpdate {
            get {
                return this.IsValidForUpdateField;
            }
            set {
                if ((this.IsValidForUpdateField.Equals(value) != true)) {
                    this.IsValidForUpdateField = value;
                    this.RaisePropertyChanged("IsValidForUpdate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> LinkedAttributeId {
            get {
                return this.LinkedAttributeIdField;
            }
            set {
                if ((this.LinkedAttributeIdField.Equals(value) != true)) {
                    this.LinkedAttributeIdField = value;
                    this.RaisePropertyChanged("LinkedAttributeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName {
            get {
                return this.LogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LogicalNameField, value) != true)) {
                    this.LogicalNameField = value;
                    this.RaisePropertyChanged("LogicalName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WelreRio.Dynamics.Crm2011.OrganizationService.AttributeRequiredLevelManagedProperty RequiredLevel {
            get {
                return this.RequiredLevelField;
            }
            set {
                if ((object.ReferenceEquals(this.RequiredLevelField, value) != true)) {
                    this.RequiredLevelField = value;
                    this.RaisePropertyChanged("RequiredLevel");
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=27)]
        public WelreRio.Dynamics.Crm2011.OrganizationService.AttributeTypeDisplayName AttributeTypeName {
            get {
                return this.AttributeTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributeTypeNameField, value) != true)) {
                    this.AttributeTypeNameField = value;
                    this.RaisePropertyChanged("AttributeTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=28)]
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
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=29)]
        public System.Nullable<bool> IsLogical {
            get {
                return this.IsLogicalField;
            }
            set {
                if ((this.IsLogicalField.Equals(value) != true)) {
                    this.IsLogicalField = value;
                    this.RaisePropertyChanged("IsLogical");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=30)]
        public System.Nullable<int> SourceType {
            get {
                return this.SourceTypeField;
            }
            set {
                if ((this.SourceTypeField.Equals(value) != true)) {
                    this.SourceTypeField = value;
                    this.RaisePropertyChanged("SourceType");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DoubleAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class DoubleAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<WelreRio.Dynamics.Crm2011.OrganizationService.ImeMode> ImeModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> MaxValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> MinValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> PrecisionField;
        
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
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EnumAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StateAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EntityNameAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(PicklistAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StatusAttributeMetadata))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(MultiSelectPicklistAttributeMetadata))]
    public class EnumAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> DefaultFormValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OptionSetMetadata OptionSetField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> DefaultFormValue {
            get {
                return this.DefaultFormValueField;
            }
            set {
                if ((this.DefaultFormValueField.Equals(value) != true)) {
                    this.DefaultFormValueField = value;
                    this.RaisePropertyChanged("DefaultFormValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OptionSetMetadata OptionSet {
            get {
                return this.OptionSetField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionSetField, value) != true)) {
                    this.OptionSetField = value;
                    this.RaisePropertyChanged("OptionSet");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StateAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class StateAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.EnumAttributeMetadata {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityNameAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class EntityNameAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.EnumAttributeMetadata {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PicklistAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class PicklistAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.EnumAttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="StatusAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class StatusAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.EnumAttributeMetadata {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MultiSelectPicklistAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/9.0/Metadata")]
    [System.SerializableAttribute()]
    public class MultiSelectPicklistAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.EnumAttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    [System.Runtime.Serialization.DataContractAttribute(Name="BooleanAttributeMetadata", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public class BooleanAttributeMetadata : WelreRio.Dynamics.Crm2011.OrganizationService.AttributeMetadata {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<bool> DefaultValueField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BooleanOptionSetMetadata OptionSetField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FormulaDefinitionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> SourceTypeMaskField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<bool> DefaultValue {
            get {
                return this.DefaultValueField;
            }
            set {
                if ((this.DefaultValueField.Equals(value) != true)) {
                    this.DefaultValueField = value;
                    this.RaisePropertyChanged("DefaultValue");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public BooleanOptionSetMetadata OptionSet {
            get {
                return this.OptionSetField;
            }
            set {
                if ((object.ReferenceEquals(this.OptionSetField, value) != true)) {
                    this.OptionSetField = value;
                    this.RaisePropertyChanged("OptionSet");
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
    }
}

namespace WelreRio.Dynamics.Crm2011.OrganizationService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Entity", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class Entity : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AttributeCollection AttributesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AttributeCollection Attributes {
            get {
                return this.AttributesField;
            }
            set {
                this.AttributesField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FormattedValueCollection FormattedValuesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FormattedValueCollection FormattedValues {
            get {
                return this.FormattedValuesField;
            }
            set {
                this.FormattedValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private KeyAttributeCollection KeyAttributesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public KeyAttributeCollection KeyAttributes {
            get {
                return this.KeyAttributesField;
            }
            set {
                this.KeyAttributesField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogicalNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName {
            get {
                return this.LogicalNameField;
            }
            set {
                this.LogicalNameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class EntityCollection : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Entity[] EntitiesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Entity[] Entities {
            get {
                return this.EntitiesField;
            }
            set {
                this.EntitiesField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityName {
            get {
                return this.EntityNameField;
            }
            set {
                this.EntityNameField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool MoreRecordsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool MoreRecords {
            get {
                return this.MoreRecordsField;
            }
            set {
                this.MoreRecordsField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PagingCookieField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PagingCookie {
            get {
                return this.PagingCookieField;
            }
            set {
                this.PagingCookieField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="AttributeCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringanyType")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class AttributeCollection : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> {
        
        public object this[string key] {
            get {
                int i = this.FindIndex(p => p.Key == key);
                if ((i < 0)) {
                    throw new System.Collections.Generic.KeyNotFoundException(key);
                }
                return this[i].Value;
            }
            set {
                int i = this.FindIndex(p => p.Key == key);
                if ((i < 0)) {
                    this.Add(new System.Collections.Generic.KeyValuePair<string, object>(key, value));
                }
                else {
                    this[i] = new System.Collections.Generic.KeyValuePair<string, object>(key, value);
                }
            }
        }
        
        public bool Contains(string key) {
            return this.FindIndex(p => p.Key == key) >= 0;
        }
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="KeyAttributeCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringanyType")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class KeyAttributeCollection : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> {
        
        public object this[string key] {
            get {
                int i = this.FindIndex(p => p.Key == key);
                if ((i < 0)) {
                    throw new System.Collections.Generic.KeyNotFoundException(key);
                }
                return this[i].Value;
            }
            set {
                int i = this.FindIndex(p => p.Key == key);
                if ((i < 0)) {
                    this.Add(new System.Collections.Generic.KeyValuePair<string, object>(key, value));
                }
                else {
                    this[i] = new System.Collections.Generic.KeyValuePair<string, object>(key, value);
                }
            }
        }
        
        public bool Contains(string key) {
            return this.FindIndex(p => p.Key == key) >= 0;
        }
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="FormattedValueCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringstring")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class FormattedValueCollection : System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> {
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="OptionSetValueCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="OptionSetValue")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class OptionSetValueCollection : System.Collections.Generic.List<OptionSetValue> {
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="OrganizationRequestCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="OrganizationRequest")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class OrganizationRequestCollection : System.Collections.Generic.List<OrganizationRequest> {
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="OrganizationResponseCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="ExecuteMultipleResponseItem")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class OrganizationResponseCollection : System.Collections.Generic.List<ExecuteMultipleResponseItem> {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExecuteMultipleResponseItem", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class ExecuteMultipleResponseItem : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OrganizationServiceFault FaultField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OrganizationServiceFault Fault {
            get {
                return this.FaultField;
            }
            set {
                this.FaultField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RequestIndexField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RequestIndex {
            get {
                return this.RequestIndexField;
            }
            set {
                this.RequestIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private OrganizationResponse ResponseField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OrganizationResponse Response {
            get {
                return this.ResponseField;
            }
            set {
                this.ResponseField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExecuteMultipleSettings", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class ExecuteMultipleSettings : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ContinueOnErrorField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ContinueOnError {
            get {
                return this.ContinueOnErrorField;
            }
            set {
                this.ContinueOnErrorField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ReturnResponsesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ReturnResponses {
            get {
                return this.ReturnResponsesField;
            }
            set {
                this.ReturnResponsesField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionSetValue", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class OptionSetValue : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Money", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class Money : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityReference", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class EntityReference : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LogicalNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName {
            get {
                return this.LogicalNameField;
            }
            set {
                this.LogicalNameField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AliasedValue", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class AliasedValue : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AttributeLogicalNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AttributeLogicalName {
            get {
                return this.AttributeLogicalNameField;
            }
            set {
                this.AttributeLogicalNameField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EntityLogicalNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityLogicalName {
            get {
                return this.EntityLogicalNameField;
            }
            set {
                this.EntityLogicalNameField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private object ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public object Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ColumnSet", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class ColumnSet : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AllColumnsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllColumns {
            get {
                return this.AllColumnsField;
            }
            set {
                this.AllColumnsField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] ColumnsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Columns {
            get {
                return this.ColumnsField;
            }
            set {
                this.ColumnsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BooleanManagedProperty", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class BooleanManagedProperty : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeRequiredLevelManagedProperty", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    [System.SerializableAttribute()]
    public partial class AttributeRequiredLevelManagedProperty : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AttributeRequiredLevel ValueField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AttributeRequiredLevel Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AttributeRequiredLevel", Namespace="http://schemas.microsoft.com/xrm/2011/Metadata")]
    public enum AttributeRequiredLevel : int {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Label", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class Label : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LocalizedLabelCollection LocalizedLabelsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LocalizedLabelCollection LocalizedLabels {
            get {
                return this.LocalizedLabelsField;
            }
            set {
                this.LocalizedLabelsField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LocalizedLabel UserLocalizedLabelField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LocalizedLabel UserLocalizedLabel {
            get {
                return this.UserLocalizedLabelField;
            }
            set {
                this.UserLocalizedLabelField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LocalizedLabel", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.SerializableAttribute()]
    public partial class LocalizedLabel : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LabelField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Label {
            get {
                return this.LabelField;
            }
            set {
                this.LabelField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LanguageCodeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LanguageCode {
            get {
                return this.LanguageCodeField;
            }
            set {
                this.LanguageCodeField = value;
            }
        }
    }
    
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="LocalizedLabelCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="LocalizedLabel")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class LocalizedLabelCollection : System.Collections.Generic.List<LocalizedLabel> {
    }
    
}

// Generated-style classes of the Crm.MetadataService SOAP client, written from the runtime's CRM callers: the members they name.
namespace WelreRio.Dynamics.Crm.MetadataService {
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BooleanAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LookupAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MemoAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PicklistAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StateAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringAttributeMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class AttributeMetadata : CrmMetadata {
        
        private CrmAttributeType attributeTypeField;
        
        /// <remarks/>
        public CrmAttributeType AttributeType {
            get {
                return this.attributeTypeField;
            }
            set {
                this.attributeTypeField = value;
            }
        }
        
        private string entityLogicalNameField;
        
        /// <remarks/>
        public string EntityLogicalName {
            get {
                return this.entityLogicalNameField;
            }
            set {
                this.entityLogicalNameField = value;
            }
        }
        
        private string logicalNameField;
        
        /// <remarks/>
        public string LogicalName {
            get {
                return this.logicalNameField;
            }
            set {
                this.logicalNameField = value;
            }
        }
        
        private CrmBoolean validForCreateField;
        
        /// <remarks/>
        public CrmBoolean ValidForCreate {
            get {
                return this.validForCreateField;
            }
            set {
                this.validForCreateField = value;
            }
        }
        
        private CrmBoolean validForReadField;
        
        /// <remarks/>
        public CrmBoolean ValidForRead {
            get {
                return this.validForReadField;
            }
            set {
                this.validForReadField = value;
            }
        }
        
        private CrmBoolean validForUpdateField;
        
        /// <remarks/>
        public CrmBoolean ValidForUpdate {
            get {
                return this.validForUpdateField;
            }
            set {
                this.validForUpdateField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public enum AttributeType {
        
        /// <remarks/>
        Boolean,
        
        /// <remarks/>
        Customer,
        
        /// <remarks/>
        DateTime,
        
        /// <remarks/>
        Decimal,
        
        /// <remarks/>
        Float,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Internal,
        
        /// <remarks/>
        Lookup,
        
        /// <remarks/>
        Memo,
        
        /// <remarks/>
        Money,
        
        /// <remarks/>
        Owner,
        
        /// <remarks/>
        PartyList,
        
        /// <remarks/>
        Picklist,
        
        /// <remarks/>
        PrimaryKey,
        
        /// <remarks/>
        State,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        String,
        
        /// <remarks/>
        UniqueIdentifier,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class BooleanAttributeMetadata : AttributeMetadata {
        
        private Option falseOptionField;
        
        /// <remarks/>
        public Option FalseOption {
            get {
                return this.falseOptionField;
            }
            set {
                this.falseOptionField = value;
            }
        }
        
        private Option trueOptionField;
        
        /// <remarks/>
        public Option TrueOption {
            get {
                return this.trueOptionField;
            }
            set {
                this.trueOptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class CrmAttributeType {
        
        private AttributeType valueField;
        
        /// <remarks/>
        public AttributeType Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class CrmAuthenticationToken : System.Web.Services.Protocols.SoapHeader {
        
        private int authenticationTypeField;
        
        /// <remarks/>
        public int AuthenticationType {
            get {
                return this.authenticationTypeField;
            }
            set {
                this.authenticationTypeField = value;
            }
        }
        
        private string crmTicketField;
        
        /// <remarks/>
        public string CrmTicket {
            get {
                return this.crmTicketField;
            }
            set {
                this.crmTicketField = value;
            }
        }
        
        private string organizationNameField;
        
        /// <remarks/>
        public string OrganizationName {
            get {
                return this.organizationNameField;
            }
            set {
                this.organizationNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class CrmBoolean {
        
        private bool valueField;
        
        /// <remarks/>
        public bool Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class CrmLabel {
        
        private LocLabel[] locLabelsField;
        
        /// <remarks/>
        public LocLabel[] LocLabels {
            get {
                return this.locLabelsField;
            }
            set {
                this.locLabelsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BooleanAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EntityMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LookupAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MemoAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PicklistAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StateAttributeMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringAttributeMetadata))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public abstract partial class CrmMetadata {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class CrmNumber {
        
        private int valueField;
        
        /// <remarks/>
        public int Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class CrmPrivilegeType {
        
        private PrivilegeType valueField;
        
        /// <remarks/>
        public PrivilegeType Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.FlagsAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public enum EntityItems {
        
        /// <remarks/>
        IncludeAttributes = 1,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class EntityMetadata : CrmMetadata {
        
        private AttributeMetadata[] attributesField;
        
        /// <remarks/>
        public AttributeMetadata[] Attributes {
            get {
                return this.attributesField;
            }
            set {
                this.attributesField = value;
            }
        }
        
        private CrmBoolean isImportableField;
        
        /// <remarks/>
        public CrmBoolean IsImportable {
            get {
                return this.isImportableField;
            }
            set {
                this.isImportableField = value;
            }
        }
        
        private string logicalNameField;
        
        /// <remarks/>
        public string LogicalName {
            get {
                return this.logicalNameField;
            }
            set {
                this.logicalNameField = value;
            }
        }
        
        private CrmNumber objectTypeCodeField;
        
        /// <remarks/>
        public CrmNumber ObjectTypeCode {
            get {
                return this.objectTypeCodeField;
            }
            set {
                this.objectTypeCodeField = value;
            }
        }
        
        private string primaryFieldField;
        
        /// <remarks/>
        public string PrimaryField {
            get {
                return this.primaryFieldField;
            }
            set {
                this.primaryFieldField = value;
            }
        }
        
        private string primaryKeyField;
        
        /// <remarks/>
        public string PrimaryKey {
            get {
                return this.primaryKeyField;
            }
            set {
                this.primaryKeyField = value;
            }
        }
        
        private SecurityPrivilegeMetadata[] privilegesField;
        
        /// <remarks/>
        public SecurityPrivilegeMetadata[] Privileges {
            get {
                return this.privilegesField;
            }
            set {
                this.privilegesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class InsertOptionValueRequest : MetadataServiceRequest {
        
        private string attributeLogicalNameField;
        
        /// <remarks/>
        public string AttributeLogicalName {
            get {
                return this.attributeLogicalNameField;
            }
            set {
                this.attributeLogicalNameField = value;
            }
        }
        
        private string entityLogicalNameField;
        
        /// <remarks/>
        public string EntityLogicalName {
            get {
                return this.entityLogicalNameField;
            }
            set {
                this.entityLogicalNameField = value;
            }
        }
        
        private CrmLabel labelField;
        
        /// <remarks/>
        public CrmLabel Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        private CrmNumber valueField;
        
        /// <remarks/>
        public CrmNumber Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class LocLabel {
        
        private string labelField;
        
        /// <remarks/>
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        private CrmNumber languageCodeField;
        
        /// <remarks/>
        public CrmNumber LanguageCode {
            get {
                return this.languageCodeField;
            }
            set {
                this.languageCodeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class LookupAttributeMetadata : AttributeMetadata {
        
        private string[] targetsField;
        
        /// <remarks/>
        public string[] Targets {
            get {
                return this.targetsField;
            }
            set {
                this.targetsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class MemoAttributeMetadata : AttributeMetadata {
        
        private CrmNumber maxLengthField;
        
        /// <remarks/>
        public CrmNumber MaxLength {
            get {
                return this.maxLengthField;
            }
            set {
                this.maxLengthField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.FlagsAttribute()]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public enum MetadataItems {
        
        /// <remarks/>
        EntitiesOnly = 1,
        
        /// <remarks/>
        IncludePrivileges = 2,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4016")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="MetadataServiceSoap", Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class MetadataService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private CrmAuthenticationToken crmAuthenticationTokenValueField;
        
        /// <remarks/>
        public CrmAuthenticationToken CrmAuthenticationTokenValue {
            get {
                return this.crmAuthenticationTokenValueField;
            }
            set {
                this.crmAuthenticationTokenValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapHeaderAttribute("CrmAuthenticationTokenValue")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://schemas.microsoft.com/crm/2007/WebServices/Execute", RequestNamespace="http://schemas.microsoft.com/crm/2007/WebServices", ResponseNamespace="http://schemas.microsoft.com/crm/2007/WebServices", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MetadataServiceResponse Execute(MetadataServiceRequest Request) {
            object[] results = this.Invoke("Execute", new object[] {
                        Request});
            return ((MetadataServiceResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InsertOptionValueRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveAllEntitiesRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveAttributeRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveEntityRequest))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public abstract partial class MetadataServiceRequest {
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveAllEntitiesResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveAttributeResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RetrieveEntityResponse))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public abstract partial class MetadataServiceResponse {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class Option {
        
        private CrmLabel labelField;
        
        /// <remarks/>
        public CrmLabel Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        private CrmNumber valueField;
        
        /// <remarks/>
        public CrmNumber Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class PicklistAttributeMetadata : AttributeMetadata {
        
        private Option[] optionsField;
        
        /// <remarks/>
        public Option[] Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public enum PrivilegeType {
        
        /// <remarks/>
        None,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class RetrieveAllEntitiesRequest : MetadataServiceRequest {
        
        private MetadataItems metadataItemsField;
        
        /// <remarks/>
        public MetadataItems MetadataItems {
            get {
                return this.metadataItemsField;
            }
            set {
                this.metadataItemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class RetrieveAllEntitiesResponse : MetadataServiceResponse {
        
        private CrmMetadata[] crmMetadataField;
        
        /// <remarks/>
        public CrmMetadata[] CrmMetadata {
            get {
                return this.crmMetadataField;
            }
            set {
                this.crmMetadataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class RetrieveAttributeRequest : MetadataServiceRequest {
        
        private string entityLogicalNameField;
        
        /// <remarks/>
        public string EntityLogicalName {
            get {
                return this.entityLogicalNameField;
            }
            set {
                this.entityLogicalNameField = value;
            }
        }
        
        private string logicalNameField;
        
        /// <remarks/>
        public string LogicalName {
            get {
                return this.logicalNameField;
            }
            set {
                this.logicalNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class RetrieveAttributeResponse : MetadataServiceResponse {
        
        private AttributeMetadata attributeMetadataField;
        
        /// <remarks/>
        public AttributeMetadata AttributeMetadata {
            get {
                return this.attributeMetadataField;
            }
            set {
                this.attributeMetadataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class RetrieveEntityRequest : MetadataServiceRequest {
        
        private EntityItems entityItemsField;
        
        /// <remarks/>
        public EntityItems EntityItems {
            get {
                return this.entityItemsField;
            }
            set {
                this.entityItemsField = value;
            }
        }
        
        private string logicalNameField;
        
        /// <remarks/>
        public string LogicalName {
            get {
                return this.logicalNameField;
            }
            set {
                this.logicalNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class RetrieveEntityResponse : MetadataServiceResponse {
        
        private EntityMetadata entityMetadataField;
        
        /// <remarks/>
        public EntityMetadata EntityMetadata {
            get {
                return this.entityMetadataField;
            }
            set {
                this.entityMetadataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class SecurityPrivilegeMetadata {
        
        private CrmPrivilegeType privilegeTypeField;
        
        /// <remarks/>
        public CrmPrivilegeType PrivilegeType {
            get {
                return this.privilegeTypeField;
            }
            set {
                this.privilegeTypeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class StateAttributeMetadata : AttributeMetadata {
        
        private Option[] optionsField;
        
        /// <remarks/>
        public Option[] Options {
            get {
                return this.optionsField;
            }
            set {
                this.optionsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.4016")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/WebServices")]
    public partial class StringAttributeMetadata : AttributeMetadata {
        
        private CrmNumber maxLengthField;
        
        /// <remarks/>
        public CrmNumber MaxLength {
            get {
                return this.maxLengthField;
            }
            set {
                this.maxLengthField = value;
            }
        }
    }
    
}

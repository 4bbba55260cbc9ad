namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class AttachableResponse {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Attachable", typeof(Attachable))]
        [System.Xml.Serialization.XmlElementAttribute("Fault", typeof(Fault))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class CDCQuery {
        
        private string entitiesField;
        
        private System.DateTime changedSinceField;
        
        private bool changedSinceFieldSpecified;
        
        /// <remarks/>
        public string Entities {
            get {
                return this.entitiesField;
            }
            set {
                this.entitiesField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ChangedSince {
            get {
                return this.changedSinceField;
            }
            set {
                this.changedSinceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ChangedSinceSpecified {
            get {
                return this.changedSinceFieldSpecified;
            }
            set {
                this.changedSinceFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class BatchItemRequest {
        
        private object itemField;
        
        private ItemChoiceType6 itemElementNameField;
        
        private string bIdField;
        
        private OperationEnum operationField;
        
        private bool operationFieldSpecified;
        
        private string optionsDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Account", typeof(Account))]
        [System.Xml.Serialization.XmlElementAttribute("Attachable", typeof(Attachable))]
        [System.Xml.Serialization.XmlElementAttribute("Bill", typeof(Bill))]
        [System.Xml.Serialization.XmlElementAttribute("BillPayment", typeof(BillPayment))]
        [System.Xml.Serialization.XmlElementAttribute("BooleanTypeCustomFieldDefinition", typeof(BooleanTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Budget", typeof(Budget))]
        [System.Xml.Serialization.XmlElementAttribute("CDCQuery", typeof(CDCQuery))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeCredit", typeof(ChargeCredit))]
        [System.Xml.Serialization.XmlElementAttribute("Class", typeof(Class))]
        [System.Xml.Serialization.XmlElementAttribute("Company", typeof(Company))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyCurrency", typeof(CompanyCurrency))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyInfo", typeof(CompanyInfo))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemo", typeof(CreditMemo))]
        [System.Xml.Serialization.XmlElementAttribute("CustomFieldDefinition", typeof(CustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Customer", typeof(Customer))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerType", typeof(CustomerType))]
        [System.Xml.Serialization.XmlElementAttribute("DateTypeCustomFieldDefinition", typeof(DateTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Department", typeof(Department))]
        [System.Xml.Serialization.XmlElementAttribute("Deposit", typeof(Deposit))]
        [System.Xml.Serialization.XmlElementAttribute("EmailDeliveryInfo", typeof(EmailDeliveryInfo))]
        [System.Xml.Serialization.XmlElementAttribute("Employee", typeof(Employee))]
        [System.Xml.Serialization.XmlElementAttribute("Estimate", typeof(Estimate))]
        [System.Xml.Serialization.XmlElementAttribute("ExchangeRate", typeof(ExchangeRate))]
        [System.Xml.Serialization.XmlElementAttribute("FixedAsset", typeof(FixedAsset))]
        [System.Xml.Serialization.XmlElementAttribute("IntuitObject", typeof(IntuitEntity))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySite", typeof(InventorySite))]
        [System.Xml.Serialization.XmlElementAttribute("Invoice", typeof(Invoice))]
        [System.Xml.Serialization.XmlElementAttribute("Item", typeof(Item))]
        [System.Xml.Serialization.XmlElementAttribute("JournalCode", typeof(JournalCode))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntry", typeof(JournalEntry))]
        [System.Xml.Serialization.XmlElementAttribute("MasterAccount", typeof(MasterAccount))]
        [System.Xml.Serialization.XmlElementAttribute("NumberTypeCustomFieldDefinition", typeof(NumberTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("OtherName", typeof(OtherName))]
        [System.Xml.Serialization.XmlElementAttribute("Payment", typeof(Payment))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethod", typeof(PaymentMethod))]
        [System.Xml.Serialization.XmlElementAttribute("Preferences", typeof(Preferences))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevel", typeof(PriceLevel))]
        [System.Xml.Serialization.XmlElementAttribute("Purchase", typeof(Purchase))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrder", typeof(PurchaseOrder))]
        [System.Xml.Serialization.XmlElementAttribute("QbdtEntityIdMapping", typeof(QbdtEntityIdMapping))]
        [System.Xml.Serialization.XmlElementAttribute("Query", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefundReceipt", typeof(RefundReceipt))]
        [System.Xml.Serialization.XmlElementAttribute("ReimburseCharge", typeof(ReimburseCharge))]
        [System.Xml.Serialization.XmlElementAttribute("ReportQuery", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrder", typeof(SalesOrder))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceipt", typeof(SalesReceipt))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRep", typeof(SalesRep))]
        [System.Xml.Serialization.XmlElementAttribute("StatementCharge", typeof(StatementCharge))]
        [System.Xml.Serialization.XmlElementAttribute("Status", typeof(Status))]
        [System.Xml.Serialization.XmlElementAttribute("StringTypeCustomFieldDefinition", typeof(StringTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("SyncActivity", typeof(SyncActivity))]
        [System.Xml.Serialization.XmlElementAttribute("TDSMetadata", typeof(TDSMetadata))]
        [System.Xml.Serialization.XmlElementAttribute("Task", typeof(Task))]
        [System.Xml.Serialization.XmlElementAttribute("TaxAgency", typeof(TaxAgency))]
        [System.Xml.Serialization.XmlElementAttribute("TaxClassification", typeof(TaxClassification))]
        [System.Xml.Serialization.XmlElementAttribute("TaxCode", typeof(TaxCode))]
        [System.Xml.Serialization.XmlElementAttribute("TaxRate", typeof(TaxRate))]
        [System.Xml.Serialization.XmlElementAttribute("TaxReturn", typeof(TaxReturn))]
        [System.Xml.Serialization.XmlElementAttribute("Term", typeof(Term))]
        [System.Xml.Serialization.XmlElementAttribute("TimeActivity", typeof(TimeActivity))]
        [System.Xml.Serialization.XmlElementAttribute("Transfer", typeof(Transfer))]
        [System.Xml.Serialization.XmlElementAttribute("UserAlert", typeof(UserAlert))]
        [System.Xml.Serialization.XmlElementAttribute("Vendor", typeof(Vendor))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCredit", typeof(VendorCredit))]
        [System.Xml.Serialization.XmlElementAttribute("VendorType", typeof(VendorType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType6 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bId {
            get {
                return this.bIdField;
            }
            set {
                this.bIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public OperationEnum operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operationSpecified {
            get {
                return this.operationFieldSpecified;
            }
            set {
                this.operationFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string optionsData {
            get {
                return this.optionsDataField;
            }
            set {
                this.optionsDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class CascadeResponse {
        
        private Cascade[] cascadeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Cascade")]
        public Cascade[] Cascade {
            get {
                return this.cascadeField;
            }
            set {
                this.cascadeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class Cascade {
        
        private string entityNameField;
        
        private string idField;
        
        private NameValue[] keyValueField;
        
        /// <remarks/>
        public string EntityName {
            get {
                return this.entityNameField;
            }
            set {
                this.entityNameField = value;
            }
        }
        
        /// <remarks/>
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("KeyValue")]
        public NameValue[] KeyValue {
            get {
                return this.keyValueField;
            }
            set {
                this.keyValueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class BatchItemResponse {
        
        private Warning[] warningsField;
        
        private object itemField;
        
        private string bIdField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Warning[] Warnings {
            get {
                return this.warningsField;
            }
            set {
                this.warningsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Account", typeof(Account))]
        [System.Xml.Serialization.XmlElementAttribute("Attachable", typeof(Attachable))]
        [System.Xml.Serialization.XmlElementAttribute("Bill", typeof(Bill))]
        [System.Xml.Serialization.XmlElementAttribute("BillPayment", typeof(BillPayment))]
        [System.Xml.Serialization.XmlElementAttribute("BooleanTypeCustomFieldDefinition", typeof(BooleanTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Budget", typeof(Budget))]
        [System.Xml.Serialization.XmlElementAttribute("CDCResponse", typeof(CDCResponse))]
        [System.Xml.Serialization.XmlElementAttribute("CascadeResponse", typeof(CascadeResponse))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeCredit", typeof(ChargeCredit))]
        [System.Xml.Serialization.XmlElementAttribute("Class", typeof(Class))]
        [System.Xml.Serialization.XmlElementAttribute("Company", typeof(Company))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyCurrency", typeof(CompanyCurrency))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyInfo", typeof(CompanyInfo))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemo", typeof(CreditMemo))]
        [System.Xml.Serialization.XmlElementAttribute("CustomFieldDefinition", typeof(CustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Customer", typeof(Customer))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerType", typeof(CustomerType))]
        [System.Xml.Serialization.XmlElementAttribute("DateTypeCustomFieldDefinition", typeof(DateTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Department", typeof(Department))]
        [System.Xml.Serialization.XmlElementAttribute("Deposit", typeof(Deposit))]
        [System.Xml.Serialization.XmlElementAttribute("EmailDeliveryInfo", typeof(EmailDeliveryInfo))]
        [System.Xml.Serialization.XmlElementAttribute("Employee", typeof(Employee))]
        [System.Xml.Serialization.XmlElementAttribute("Estimate", typeof(Estimate))]
        [System.Xml.Serialization.XmlElementAttribute("ExchangeRate", typeof(ExchangeRate))]
        [System.Xml.Serialization.XmlElementAttribute("Fault", typeof(Fault))]
        [System.Xml.Serialization.XmlElementAttribute("FixedAsset", typeof(FixedAsset))]
        [System.Xml.Serialization.XmlElementAttribute("IntuitObject", typeof(IntuitEntity))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySite", typeof(InventorySite))]
        [System.Xml.Serialization.XmlElementAttribute("Invoice", typeof(Invoice))]
        [System.Xml.Serialization.XmlElementAttribute("Item", typeof(Item))]
        [System.Xml.Serialization.XmlElementAttribute("JournalCode", typeof(JournalCode))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntry", typeof(JournalEntry))]
        [System.Xml.Serialization.XmlElementAttribute("MasterAccount", typeof(MasterAccount))]
        [System.Xml.Serialization.XmlElementAttribute("NumberTypeCustomFieldDefinition", typeof(NumberTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("OtherName", typeof(OtherName))]
        [System.Xml.Serialization.XmlElementAttribute("Payment", typeof(Payment))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethod", typeof(PaymentMethod))]
        [System.Xml.Serialization.XmlElementAttribute("Preferences", typeof(Preferences))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevel", typeof(PriceLevel))]
        [System.Xml.Serialization.XmlElementAttribute("Purchase", typeof(Purchase))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrder", typeof(PurchaseOrder))]
        [System.Xml.Serialization.XmlElementAttribute("QbdtEntityIdMapping", typeof(QbdtEntityIdMapping))]
        [System.Xml.Serialization.XmlElementAttribute("QueryResponse", typeof(QueryResponse))]
        [System.Xml.Serialization.XmlElementAttribute("RefundReceipt", typeof(RefundReceipt))]
        [System.Xml.Serialization.XmlElementAttribute("ReimburseCharge", typeof(ReimburseCharge))]
        [System.Xml.Serialization.XmlElementAttribute("Report", typeof(Report))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrder", typeof(SalesOrder))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceipt", typeof(SalesReceipt))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRep", typeof(SalesRep))]
        [System.Xml.Serialization.XmlElementAttribute("StatementCharge", typeof(StatementCharge))]
        [System.Xml.Serialization.XmlElementAttribute("Status", typeof(Status))]
        [System.Xml.Serialization.XmlElementAttribute("StringTypeCustomFieldDefinition", typeof(StringTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("SyncActivity", typeof(SyncActivity))]
        [System.Xml.Serialization.XmlElementAttribute("TDSMetadata", typeof(TDSMetadata))]
        [System.Xml.Serialization.XmlElementAttribute("Task", typeof(Task))]
        [System.Xml.Serialization.XmlElementAttribute("TaxAgency", typeof(TaxAgency))]
        [System.Xml.Serialization.XmlElementAttribute("TaxClassification", typeof(TaxClassification))]
        [System.Xml.Serialization.XmlElementAttribute("TaxCode", typeof(TaxCode))]
        [System.Xml.Serialization.XmlElementAttribute("TaxRate", typeof(TaxRate))]
        [System.Xml.Serialization.XmlElementAttribute("TaxReturn", typeof(TaxReturn))]
        [System.Xml.Serialization.XmlElementAttribute("Term", typeof(Term))]
        [System.Xml.Serialization.XmlElementAttribute("TimeActivity", typeof(TimeActivity))]
        [System.Xml.Serialization.XmlElementAttribute("Transfer", typeof(Transfer))]
        [System.Xml.Serialization.XmlElementAttribute("UserAlert", typeof(UserAlert))]
        [System.Xml.Serialization.XmlElementAttribute("Vendor", typeof(Vendor))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCredit", typeof(VendorCredit))]
        [System.Xml.Serialization.XmlElementAttribute("VendorType", typeof(VendorType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bId {
            get {
                return this.bIdField;
            }
            set {
                this.bIdField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class CDCResponse {
        
        private object[] itemsField;
        
        private int sizeField;
        
        private bool sizeFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Fault", typeof(Fault))]
        [System.Xml.Serialization.XmlElementAttribute("QueryResponse", typeof(QueryResponse))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int size {
            get {
                return this.sizeField;
            }
            set {
                this.sizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sizeSpecified {
            get {
                return this.sizeFieldSpecified;
            }
            set {
                this.sizeFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class QueryResponse {
        
        private Warning[] warningsField;
        
        private object[] itemsField;
        
        private int startPositionField;
        
        private bool startPositionFieldSpecified;
        
        private int maxResultsField;
        
        private bool maxResultsFieldSpecified;
        
        private int totalCountField;
        
        private bool totalCountFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Warning[] Warnings {
            get {
                return this.warningsField;
            }
            set {
                this.warningsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Account", typeof(Account))]
        [System.Xml.Serialization.XmlElementAttribute("Attachable", typeof(Attachable))]
        [System.Xml.Serialization.XmlElementAttribute("Bill", typeof(Bill))]
        [System.Xml.Serialization.XmlElementAttribute("BillPayment", typeof(BillPayment))]
        [System.Xml.Serialization.XmlElementAttribute("BooleanTypeCustomFieldDefinition", typeof(BooleanTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Budget", typeof(Budget))]
        [System.Xml.Serialization.XmlElementAttribute("ChargeCredit", typeof(ChargeCredit))]
        [System.Xml.Serialization.XmlElementAttribute("Class", typeof(Class))]
        [System.Xml.Serialization.XmlElementAttribute("Company", typeof(Company))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyCurrency", typeof(CompanyCurrency))]
        [System.Xml.Serialization.XmlElementAttribute("CompanyInfo", typeof(CompanyInfo))]
        [System.Xml.Serialization.XmlElementAttribute("CreditMemo", typeof(CreditMemo))]
        [System.Xml.Serialization.XmlElementAttribute("CustomFieldDefinition", typeof(CustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Customer", typeof(Customer))]
        [System.Xml.Serialization.XmlElementAttribute("CustomerType", typeof(CustomerType))]
        [System.Xml.Serialization.XmlElementAttribute("DateTypeCustomFieldDefinition", typeof(DateTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Department", typeof(Department))]
        [System.Xml.Serialization.XmlElementAttribute("Deposit", typeof(Deposit))]
        [System.Xml.Serialization.XmlElementAttribute("EmailDeliveryInfo", typeof(EmailDeliveryInfo))]
        [System.Xml.Serialization.XmlElementAttribute("Employee", typeof(Employee))]
        [System.Xml.Serialization.XmlElementAttribute("Estimate", typeof(Estimate))]
        [System.Xml.Serialization.XmlElementAttribute("ExchangeRate", typeof(ExchangeRate))]
        [System.Xml.Serialization.XmlElementAttribute("Fault", typeof(Fault))]
        [System.Xml.Serialization.XmlElementAttribute("FixedAsset", typeof(FixedAsset))]
        [System.Xml.Serialization.XmlElementAttribute("IntuitObject", typeof(IntuitEntity))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySite", typeof(InventorySite))]
        [System.Xml.Serialization.XmlElementAttribute("Invoice", typeof(Invoice))]
        [System.Xml.Serialization.XmlElementAttribute("Item", typeof(Item))]
        [System.Xml.Serialization.XmlElementAttribute("JournalCode", typeof(JournalCode))]
        [System.Xml.Serialization.XmlElementAttribute("JournalEntry", typeof(JournalEntry))]
        [System.Xml.Serialization.XmlElementAttribute("MasterAccount", typeof(MasterAccount))]
        [System.Xml.Serialization.XmlElementAttribute("NumberTypeCustomFieldDefinition", typeof(NumberTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("OtherName", typeof(OtherName))]
        [System.Xml.Serialization.XmlElementAttribute("Payment", typeof(Payment))]
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethod", typeof(PaymentMethod))]
        [System.Xml.Serialization.XmlElementAttribute("Preferences", typeof(Preferences))]
        [System.Xml.Serialization.XmlElementAttribute("PriceLevel", typeof(PriceLevel))]
        [System.Xml.Serialization.XmlElementAttribute("Purchase", typeof(Purchase))]
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrder", typeof(PurchaseOrder))]
        [System.Xml.Serialization.XmlElementAttribute("QbdtEntityIdMapping", typeof(QbdtEntityIdMapping))]
        [System.Xml.Serialization.XmlElementAttribute("RefundReceipt", typeof(RefundReceipt))]
        [System.Xml.Serialization.XmlElementAttribute("ReimburseCharge", typeof(ReimburseCharge))]
        [System.Xml.Serialization.XmlElementAttribute("SalesOrder", typeof(SalesOrder))]
        [System.Xml.Serialization.XmlElementAttribute("SalesReceipt", typeof(SalesReceipt))]
        [System.Xml.Serialization.XmlElementAttribute("SalesRep", typeof(SalesRep))]
        [System.Xml.Serialization.XmlElementAttribute("StatementCharge", typeof(StatementCharge))]
        [System.Xml.Serialization.XmlElementAttribute("Status", typeof(Status))]
        [System.Xml.Serialization.XmlElementAttribute("StringTypeCustomFieldDefinition", typeof(StringTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("SyncActivity", typeof(SyncActivity))]
        [System.Xml.Serialization.XmlElementAttribute("TDSMetadata", typeof(TDSMetadata))]
        [System.Xml.Serialization.XmlElementAttribute("Task", typeof(Task))]
        [System.Xml.Serialization.XmlElementAttribute("TaxAgency", typeof(TaxAgency))]
        [System.Xml.Serialization.XmlElementAttribute("TaxClassification", typeof(TaxClassification))]
        [System.Xml.Serialization.XmlElementAttribute("TaxCode", typeof(TaxCode))]
        [System.Xml.Serialization.XmlElementAttribute("TaxRate", typeof(TaxRate))]
        [System.Xml.Serialization.XmlElementAttribute("TaxReturn", typeof(TaxReturn))]
        [System.Xml.Serialization.XmlElementAttribute("Term", typeof(Term))]
        [System.Xml.Serialization.XmlElementAttribute("TimeActivity", typeof(TimeActivity))]
        [System.Xml.Serialization.XmlElementAttribute("Transfer", typeof(Transfer))]
        [System.Xml.Serialization.XmlElementAttribute("UserAlert", typeof(UserAlert))]
        [System.Xml.Serialization.XmlElementAttribute("Vendor", typeof(Vendor))]
        [System.Xml.Serialization.XmlElementAttribute("VendorCredit", typeof(VendorCredit))]
        [System.Xml.Serialization.XmlElementAttribute("VendorType", typeof(VendorType))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int startPosition {
            get {
                return this.startPositionField;
            }
            set {
                this.startPositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startPositionSpecified {
            get {
                return this.startPositionFieldSpecified;
            }
            set {
                this.startPositionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int maxResults {
            get {
                return this.maxResultsField;
            }
            set {
                this.maxResultsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxResultsSpecified {
            get {
                return this.maxResultsFieldSpecified;
            }
            set {
                this.maxResultsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int totalCount {
            get {
                return this.totalCountField;
            }
            set {
                this.totalCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalCountSpecified {
            get {
                return this.totalCountFieldSpecified;
            }
            set {
                this.totalCountFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class Report {
        
        private ReportHeader headerField;
        
        private Column[] columnsField;
        
        private Row[] rowsField;
        
        /// <remarks/>
        public ReportHeader Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Column[] Columns {
            get {
                return this.columnsField;
            }
            set {
                this.columnsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Row[] Rows {
            get {
                return this.rowsField;
            }
            set {
                this.rowsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class ReportHeader {
        
        private System.DateTime timeField;
        
        private bool timeFieldSpecified;
        
        private string reportNameField;
        
        private string dateMacroField;
        
        private ReportBasisEnum reportBasisField;
        
        private bool reportBasisFieldSpecified;
        
        private string startPeriodField;
        
        private string endPeriodField;
        
        private string summarizeColumnsByField;
        
        private string currencyField;
        
        private string customerField;
        
        private string vendorField;
        
        private string employeeField;
        
        private string itemField;
        
        private string classField;
        
        private string departmentField;
        
        private NameValue[] optionField;
        
        /// <remarks/>
        public System.DateTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TimeSpecified {
            get {
                return this.timeFieldSpecified;
            }
            set {
                this.timeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string ReportName {
            get {
                return this.reportNameField;
            }
            set {
                this.reportNameField = value;
            }
        }
        
        /// <remarks/>
        public string DateMacro {
            get {
                return this.dateMacroField;
            }
            set {
                this.dateMacroField = value;
            }
        }
        
        /// <remarks/>
        public ReportBasisEnum ReportBasis {
            get {
                return this.reportBasisField;
            }
            set {
                this.reportBasisField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReportBasisSpecified {
            get {
                return this.reportBasisFieldSpecified;
            }
            set {
                this.reportBasisFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string StartPeriod {
            get {
                return this.startPeriodField;
            }
            set {
                this.startPeriodField = value;
            }
        }
        
        /// <remarks/>
        public string EndPeriod {
            get {
                return this.endPeriodField;
            }
            set {
                this.endPeriodField = value;
            }
        }
        
        /// <remarks/>
        public string SummarizeColumnsBy {
            get {
                return this.summarizeColumnsByField;
            }
            set {
                this.summarizeColumnsByField = value;
            }
        }
        
        /// <remarks/>
        public string Currency {
            get {
                return this.currencyField;
            }
            set {
                this.currencyField = value;
            }
        }
        
        /// <remarks/>
        public string Customer {
            get {
                return this.customerField;
            }
            set {
                this.customerField = value;
            }
        }
        
        /// <remarks/>
        public string Vendor {
            get {
                return this.vendorField;
            }
            set {
                this.vendorField = value;
            }
        }
        
        /// <remarks/>
        public string Employee {
            get {
                return this.employeeField;
            }
            set {
                this.employeeField = value;
            }
        }
        
        /// <remarks/>
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public string Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        /// <remarks/>
        public string Department {
            get {
                return this.departmentField;
            }
            set {
                this.departmentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Option")]
        public NameValue[] Option {
            get {
                return this.optionField;
            }
            set {
                this.optionField = value;
            }
        }
    }
}

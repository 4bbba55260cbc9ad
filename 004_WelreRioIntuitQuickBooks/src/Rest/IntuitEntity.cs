  namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TemplateName))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UOM))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ShipMethod))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerMsg))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PriceLevelPerItem))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TDSMetadata))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Budget))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SyncActivity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Status))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Attachable))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Preferences))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UserAlert))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Task))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InventorySite))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaxReturn))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaxClassification))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TimeActivity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PriceLevel))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesRep))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExchangeRate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompanyCurrency))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Currency))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Term))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Item))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Department))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PaymentMethod))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JournalCode))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Class))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Account))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MasterAccount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaxRate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaxCode))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FixedAsset))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmailDeliveryInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConvenienceFeeDetail))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Transaction))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChargeCredit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReimburseCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JournalEntry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Transfer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Deposit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BillPayment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Payment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StatementCharge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PurchaseByVendor))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PurchaseOrder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorCredit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Bill))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Purchase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesTransaction))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RefundReceipt))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreditMemo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesOrder))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Estimate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SalesReceipt))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Invoice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CompanyInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Company))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(QbdtEntityIdMapping))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VendorType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(JobType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomerType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(User))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NameBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OtherName))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Employee))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Vendor))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaxAgency))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Customer))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomFieldDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BooleanTypeCustomFieldDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DateTypeCustomFieldDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NumberTypeCustomFieldDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StringTypeCustomFieldDefinition))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public abstract partial class IntuitEntity {
        
        private string idField;
        
        private string syncTokenField;
        
        private ModificationMetaData metaDataField;
        
        private CustomField[] customFieldField;
        
        private AttachableRef[] attachableRefField;
        
        private string domainField;
        
        private EntityStatusEnum statusField;
        
        private bool statusFieldSpecified;
        
        private bool sparseField;
        
        private bool sparseFieldSpecified;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string SyncToken {
            get {
                return this.syncTokenField;
            }
            set {
                this.syncTokenField = value;
            }
        }
        
        public ModificationMetaData MetaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CustomField")]
        public CustomField[] CustomField {
            get {
                return this.customFieldField;
            }
            set {
                this.customFieldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AttachableRef")]
        public AttachableRef[] AttachableRef {
            get {
                return this.attachableRefField;
            }
            set {
                this.attachableRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string domain {
            get {
                return this.domainField;
            }
            set {
                this.domainField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EntityStatusEnum status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool statusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool sparse {
            get {
                return this.sparseField;
            }
            set {
                this.sparseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sparseSpecified {
            get {
                return this.sparseFieldSpecified;
            }
            set {
                this.sparseFieldSpecified = value;
            }
        }
    }
}

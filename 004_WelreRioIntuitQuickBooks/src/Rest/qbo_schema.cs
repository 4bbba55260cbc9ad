namespace WelreRio.Intuit.QuickBooks.Rest
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public partial class IntuitResponse {
        
        private Warning[] warningsField;
        
        private object[] itemsField;
        
        private string requestIdField;
        
        private System.DateTime timeField;
        
        private bool timeFieldSpecified;
        
        private string statusField;

        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Warning[] Warnings {
            get {
                return warningsField;
            }
            set {
                warningsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Account", typeof(Account))]
        [System.Xml.Serialization.XmlElementAttribute("Attachable", typeof(Attachable))]
        [System.Xml.Serialization.XmlElementAttribute("AttachableResponse", typeof(AttachableResponse))]
        [System.Xml.Serialization.XmlElementAttribute("BatchItemResponse", typeof(BatchItemResponse))]
        [System.Xml.Serialization.XmlElementAttribute("Bill", typeof(Bill))]
        [System.Xml.Serialization.XmlElementAttribute("BillPayment", typeof(BillPayment))]
        [System.Xml.Serialization.XmlElementAttribute("BooleanTypeCustomFieldDefinition", typeof(BooleanTypeCustomFieldDefinition))]
        [System.Xml.Serialization.XmlElementAttribute("Budget", typeof(Budget))]
        [System.Xml.Serialization.XmlElementAttribute("CDCResponse", typeof(CDCResponse))]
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
        [System.Xml.Serialization.XmlElementAttribute("OLBStatus", typeof(OLBStatus))]
        [System.Xml.Serialization.XmlElementAttribute("OLBTransaction", typeof(OLBTransaction))]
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
        [System.Xml.Serialization.XmlElementAttribute("SyncErrorResponse", typeof(SyncErrorResponse))]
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
                return itemsField;
            }
            set {
                itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestId {
            get {
                return requestIdField;
            }
            set {
                requestIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime time {
            get {
                return timeField;
            }
            set {
                timeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeSpecified {
            get {
                return timeFieldSpecified;
            }
            set {
                timeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string status {
            get {
                return statusField;
            }
            set {
                statusField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public partial class Warning {
        
        private string messageField;
        
        private string detailField;
        
        private string codeField;
        
        private string elementField;

        public string Message {
            get {
                return messageField;
            }
            set {
                messageField = value;
            }
        }
        
        public string Detail {
            get {
                return detailField;
            }
            set {
                detailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code {
            get {
                return codeField;
            }
            set {
                codeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string element {
            get {
                return elementField;
            }
            set {
                elementField = value;
            }
        }
    }
}

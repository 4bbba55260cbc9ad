namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    [System.Xml.Serialization.XmlRootAttribute("PurchaseOrder", Namespace="http://schema.intuit.com/finance/v3", IsNullable=false)]
    public class PurchaseOrder : PurchaseByVendor {
        
        private ReferenceType taxCodeRefField;
        
        private ReferenceType classRefField;
        
        private ReferenceType reimbursableInfoRefField;
        
        private ReferenceType salesTermRefField;
        
        private System.DateTime dueDateField;
        
        private bool dueDateFieldSpecified;
        
        private System.DateTime expectedDateField;
        
        private bool expectedDateFieldSpecified;
        
        private PhysicalAddress vendorAddrField;
        
        private ReferenceType shipToField;
        
        private ReferenceType itemField;
        
        private ItemChoiceType2 itemElementNameField;
        
        private PhysicalAddress shipAddrField;
        
        private ReferenceType shipMethodRefField;
        
        private string fOBField;
        
        private EmailAddress pOEmailField;
        
        private ReferenceType templateRefField;
        
        private PrintStatusEnum printStatusField;
        
        private bool printStatusFieldSpecified;
        
        private EmailStatusEnum emailStatusField;
        
        private bool emailStatusFieldSpecified;
        
        private bool manuallyClosedField;
        
        private bool manuallyClosedFieldSpecified;
        
        private PurchaseOrderStatusEnum pOStatusField;
        
        private bool pOStatusFieldSpecified;
        
        private IntuitAnyType purchaseOrderExField;
        
        public ReferenceType TaxCodeRef {
            get {
                return this.taxCodeRefField;
            }
            set {
                this.taxCodeRefField = value;
            }
        }
        
        public ReferenceType ClassRef {
            get {
                return this.classRefField;
            }
            set {
                this.classRefField = value;
            }
        }
        
        public ReferenceType ReimbursableInfoRef {
            get {
                return this.reimbursableInfoRefField;
            }
            set {
                this.reimbursableInfoRefField = value;
            }
        }
        
        public ReferenceType SalesTermRef {
            get {
                return this.salesTermRefField;
            }
            set {
                this.salesTermRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DueDate {
            get {
                return this.dueDateField;
            }
            set {
                this.dueDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueDateSpecified {
            get {
                return this.dueDateFieldSpecified;
            }
            set {
                this.dueDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime ExpectedDate {
            get {
                return this.expectedDateField;
            }
            set {
                this.expectedDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ExpectedDateSpecified {
            get {
                return this.expectedDateFieldSpecified;
            }
            set {
                this.expectedDateFieldSpecified = value;
            }
        }
        
        public PhysicalAddress VendorAddr {
            get {
                return this.vendorAddrField;
            }
            set {
                this.vendorAddrField = value;
            }
        }
        
        public ReferenceType ShipTo {
            get {
                return this.shipToField;
            }
            set {
                this.shipToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DropShipToEntity", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteRef", typeof(ReferenceType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public ReferenceType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType2 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public PhysicalAddress ShipAddr {
            get {
                return this.shipAddrField;
            }
            set {
                this.shipAddrField = value;
            }
        }
        
        public ReferenceType ShipMethodRef {
            get {
                return this.shipMethodRefField;
            }
            set {
                this.shipMethodRefField = value;
            }
        }
        
        public string FOB {
            get {
                return this.fOBField;
            }
            set {
                this.fOBField = value;
            }
        }
        
        public EmailAddress POEmail {
            get {
                return this.pOEmailField;
            }
            set {
                this.pOEmailField = value;
            }
        }
        
        public ReferenceType TemplateRef {
            get {
                return this.templateRefField;
            }
            set {
                this.templateRefField = value;
            }
        }
        
        public PrintStatusEnum PrintStatus {
            get {
                return this.printStatusField;
            }
            set {
                this.printStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrintStatusSpecified {
            get {
                return this.printStatusFieldSpecified;
            }
            set {
                this.printStatusFieldSpecified = value;
            }
        }
        
        public EmailStatusEnum EmailStatus {
            get {
                return this.emailStatusField;
            }
            set {
                this.emailStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmailStatusSpecified {
            get {
                return this.emailStatusFieldSpecified;
            }
            set {
                this.emailStatusFieldSpecified = value;
            }
        }
        
        public bool ManuallyClosed {
            get {
                return this.manuallyClosedField;
            }
            set {
                this.manuallyClosedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ManuallyClosedSpecified {
            get {
                return this.manuallyClosedFieldSpecified;
            }
            set {
                this.manuallyClosedFieldSpecified = value;
            }
        }
        
        public PurchaseOrderStatusEnum POStatus {
            get {
                return this.pOStatusField;
            }
            set {
                this.pOStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool POStatusSpecified {
            get {
                return this.pOStatusFieldSpecified;
            }
            set {
                this.pOStatusFieldSpecified = value;
            }
        }
        
        public IntuitAnyType PurchaseOrderEx {
            get {
                return this.purchaseOrderExField;
            }
            set {
                this.purchaseOrderExField = value;
            }
        }
    }
}

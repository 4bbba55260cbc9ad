namespace WelreRio.Intuit.QuickBooks.Rest {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schema.intuit.com/finance/v3")]
    public class SalesFormsPrefs {
        private bool usingProgressInvoicingField;

        private bool usingProgressInvoicingFieldSpecified;

        private CustomFieldDefinition[] customFieldField;

        private bool customTxnNumbersField;

        private bool customTxnNumbersFieldSpecified;

        private bool delayedChargesField;

        private bool delayedChargesFieldSpecified;

        private EmailAddress salesEmailCcField;

        private EmailAddress salesEmailBccField;

        private bool emailCopyToCompanyField;

        private bool emailCopyToCompanyFieldSpecified;

        private bool allowDepositField;

        private bool allowDepositFieldSpecified;

        private bool allowDiscountField;

        private bool allowDiscountFieldSpecified;

        private string defaultDiscountAccountField;

        private bool allowEstimatesField;

        private bool allowEstimatesFieldSpecified;

        private string estimateMessageField;

        private ETransactionEnabledStatusEnum eTransactionEnabledStatusField;

        private bool eTransactionEnabledStatusFieldSpecified;

        private bool eTransactionAttachPDFField;

        private bool eTransactionAttachPDFFieldSpecified;

        private bool eTransactionPaymentEnabledField;

        private bool eTransactionPaymentEnabledFieldSpecified;

        private bool iPNSupportEnabledField;

        private bool iPNSupportEnabledFieldSpecified;

        private string invoiceMessageField;

        private bool allowServiceDateField;

        private bool allowServiceDateFieldSpecified;

        private bool allowShippingField;

        private bool allowShippingFieldSpecified;

        private string defaultShippingAccountField;

        private ReferenceType defaultItemField;

        private ReferenceType defaultTermsField;

        private string defaultDeliveryMethodField;

        private bool autoApplyCreditField;

        private bool autoApplyCreditFieldSpecified;

        private bool autoApplyPaymentsField;

        private bool autoApplyPaymentsFieldSpecified;

        private bool printItemWithZeroAmountField;

        private bool printItemWithZeroAmountFieldSpecified;

        private ReferenceType defaultShipMethodRefField;

        private decimal defaultMarkupField;

        private bool defaultMarkupFieldSpecified;

        private bool trackReimbursableExpensesAsIncomeField;

        private bool trackReimbursableExpensesAsIncomeFieldSpecified;

        private bool usingSalesOrdersField;

        private bool usingSalesOrdersFieldSpecified;

        private bool usingPriceLevelsField;

        private bool usingPriceLevelsFieldSpecified;

        private string defaultFOBField;

        private string defaultCustomerMessageField;

        public bool UsingProgressInvoicing {
            get {
                return this.usingProgressInvoicingField;
            }
            set {
                this.usingProgressInvoicingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsingProgressInvoicingSpecified {
            get {
                return this.usingProgressInvoicingFieldSpecified;
            }
            set {
                this.usingProgressInvoicingFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("CustomField")]
        public CustomFieldDefinition[] CustomField {
            get {
                return this.customFieldField;
            }
            set {
                this.customFieldField = value;
            }
        }
        
        public bool CustomTxnNumbers {
            get {
                return this.customTxnNumbersField;
            }
            set {
                this.customTxnNumbersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTxnNumbersSpecified {
            get {
                return this.customTxnNumbersFieldSpecified;
            }
            set {
                this.customTxnNumbersFieldSpecified = value;
            }
        }
        
        public bool DelayedCharges {
            get {
                return this.delayedChargesField;
            }
            set {
                this.delayedChargesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DelayedChargesSpecified {
            get {
                return this.delayedChargesFieldSpecified;
            }
            set {
                this.delayedChargesFieldSpecified = value;
            }
        }
        
        public EmailAddress SalesEmailCc {
            get {
                return this.salesEmailCcField;
            }
            set {
                this.salesEmailCcField = value;
            }
        }
        
        public EmailAddress SalesEmailBcc {
            get {
                return this.salesEmailBccField;
            }
            set {
                this.salesEmailBccField = value;
            }
        }
        
        public bool EmailCopyToCompany {
            get {
                return this.emailCopyToCompanyField;
            }
            set {
                this.emailCopyToCompanyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EmailCopyToCompanySpecified {
            get {
                return this.emailCopyToCompanyFieldSpecified;
            }
            set {
                this.emailCopyToCompanyFieldSpecified = value;
            }
        }
        
        public bool AllowDeposit {
            get {
                return this.allowDepositField;
            }
            set {
                this.allowDepositField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDepositSpecified {
            get {
                return this.allowDepositFieldSpecified;
            }
            set {
                this.allowDepositFieldSpecified = value;
            }
        }
        
        public bool AllowDiscount {
            get {
                return this.allowDiscountField;
            }
            set {
                this.allowDiscountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowDiscountSpecified {
            get {
                return this.allowDiscountFieldSpecified;
            }
            set {
                this.allowDiscountFieldSpecified = value;
            }
        }
        
        public string DefaultDiscountAccount {
            get {
                return this.defaultDiscountAccountField;
            }
            set {
                this.defaultDiscountAccountField = value;
            }
        }
        
        public bool AllowEstimates {
            get {
                return this.allowEstimatesField;
            }
            set {
                this.allowEstimatesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowEstimatesSpecified {
            get {
                return this.allowEstimatesFieldSpecified;
            }
            set {
                this.allowEstimatesFieldSpecified = value;
            }
        }
        
        public string EstimateMessage {
            get {
                return this.estimateMessageField;
            }
            set {
                this.estimateMessageField = value;
            }
        }
        
        public ETransactionEnabledStatusEnum ETransactionEnabledStatus {
            get {
                return this.eTransactionEnabledStatusField;
            }
            set {
                this.eTransactionEnabledStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ETransactionEnabledStatusSpecified {
            get {
                return this.eTransactionEnabledStatusFieldSpecified;
            }
            set {
                this.eTransactionEnabledStatusFieldSpecified = value;
            }
        }
        
        public bool ETransactionAttachPDF {
            get {
                return this.eTransactionAttachPDFField;
            }
            set {
                this.eTransactionAttachPDFField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ETransactionAttachPDFSpecified {
            get {
                return this.eTransactionAttachPDFFieldSpecified;
            }
            set {
                this.eTransactionAttachPDFFieldSpecified = value;
            }
        }
        
        public bool ETransactionPaymentEnabled {
            get {
                return this.eTransactionPaymentEnabledField;
            }
            set {
                this.eTransactionPaymentEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ETransactionPaymentEnabledSpecified {
            get {
                return this.eTransactionPaymentEnabledFieldSpecified;
            }
            set {
                this.eTransactionPaymentEnabledFieldSpecified = value;
            }
        }
        
        public bool IPNSupportEnabled {
            get {
                return this.iPNSupportEnabledField;
            }
            set {
                this.iPNSupportEnabledField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IPNSupportEnabledSpecified {
            get {
                return this.iPNSupportEnabledFieldSpecified;
            }
            set {
                this.iPNSupportEnabledFieldSpecified = value;
            }
        }
        
        public string InvoiceMessage {
            get {
                return this.invoiceMessageField;
            }
            set {
                this.invoiceMessageField = value;
            }
        }
        
        public bool AllowServiceDate {
            get {
                return this.allowServiceDateField;
            }
            set {
                this.allowServiceDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowServiceDateSpecified {
            get {
                return this.allowServiceDateFieldSpecified;
            }
            set {
                this.allowServiceDateFieldSpecified = value;
            }
        }
        
        public bool AllowShipping {
            get {
                return this.allowShippingField;
            }
            set {
                this.allowShippingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowShippingSpecified {
            get {
                return this.allowShippingFieldSpecified;
            }
            set {
                this.allowShippingFieldSpecified = value;
            }
        }
        
        public string DefaultShippingAccount {
            get {
                return this.defaultShippingAccountField;
            }
            set {
                this.defaultShippingAccountField = value;
            }
        }
        
        public ReferenceType DefaultItem {
            get {
                return this.defaultItemField;
            }
            set {
                this.defaultItemField = value;
            }
        }
        
        public ReferenceType DefaultTerms {
            get {
                return this.defaultTermsField;
            }
            set {
                this.defaultTermsField = value;
            }
        }
        
        public string DefaultDeliveryMethod {
            get {
                return this.defaultDeliveryMethodField;
            }
            set {
                this.defaultDeliveryMethodField = value;
            }
        }
        
        public bool AutoApplyCredit {
            get {
                return this.autoApplyCreditField;
            }
            set {
                this.autoApplyCreditField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoApplyCreditSpecified {
            get {
                return this.autoApplyCreditFieldSpecified;
            }
            set {
                this.autoApplyCreditFieldSpecified = value;
            }
        }
        
        public bool AutoApplyPayments {
            get {
                return this.autoApplyPaymentsField;
            }
            set {
                this.autoApplyPaymentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AutoApplyPaymentsSpecified {
            get {
                return this.autoApplyPaymentsFieldSpecified;
            }
            set {
                this.autoApplyPaymentsFieldSpecified = value;
            }
        }
        
        public bool PrintItemWithZeroAmount {
            get {
                return this.printItemWithZeroAmountField;
            }
            set {
                this.printItemWithZeroAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PrintItemWithZeroAmountSpecified {
            get {
                return this.printItemWithZeroAmountFieldSpecified;
            }
            set {
                this.printItemWithZeroAmountFieldSpecified = value;
            }
        }
        
        public ReferenceType DefaultShipMethodRef {
            get {
                return this.defaultShipMethodRefField;
            }
            set {
                this.defaultShipMethodRefField = value;
            }
        }
        
        public decimal DefaultMarkup {
            get {
                return this.defaultMarkupField;
            }
            set {
                this.defaultMarkupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DefaultMarkupSpecified {
            get {
                return this.defaultMarkupFieldSpecified;
            }
            set {
                this.defaultMarkupFieldSpecified = value;
            }
        }
        
        public bool TrackReimbursableExpensesAsIncome {
            get {
                return this.trackReimbursableExpensesAsIncomeField;
            }
            set {
                this.trackReimbursableExpensesAsIncomeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TrackReimbursableExpensesAsIncomeSpecified {
            get {
                return this.trackReimbursableExpensesAsIncomeFieldSpecified;
            }
            set {
                this.trackReimbursableExpensesAsIncomeFieldSpecified = value;
            }
        }
        
        public bool UsingSalesOrders {
            get {
                return this.usingSalesOrdersField;
            }
            set {
                this.usingSalesOrdersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsingSalesOrdersSpecified {
            get {
                return this.usingSalesOrdersFieldSpecified;
            }
            set {
                this.usingSalesOrdersFieldSpecified = value;
            }
        }
        
        public bool UsingPriceLevels {
            get {
                return this.usingPriceLevelsField;
            }
            set {
                this.usingPriceLevelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UsingPriceLevelsSpecified {
            get {
                return this.usingPriceLevelsFieldSpecified;
            }
            set {
                this.usingPriceLevelsFieldSpecified = value;
            }
        }
        
        public string DefaultFOB {
            get {
                return this.defaultFOBField;
            }
            set {
                this.defaultFOBField = value;
            }
        }
        
        public string DefaultCustomerMessage {
            get {
                return this.defaultCustomerMessageField;
            }
            set {
                this.defaultCustomerMessageField = value;
            }
        }
    }
}

using System;
using System.Xml.Serialization;
namespace WelreRio.Intuit.QuickBooks {
  
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  public class BillPaymentCheckMod {
        
        private string txnIDField;
        
        private string editSequenceField;
        
        private string txnDateField;
        
        private BankAccountRef bankAccountRefField;
        
        private string amountField;
        
        private string exchangeRateField;
        
        private string itemField;
        
        private ItemChoiceType33 itemElementNameField;
        
        private string memoField;
        
        private AppliedToTxnMod[] appliedToTxnModField;
        
        public string TxnID {
            get {
                return this.txnIDField;
            }
            set {
                this.txnIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public BankAccountRef BankAccountRef {
            get {
                return this.bankAccountRefField;
            }
            set {
                this.bankAccountRefField = value;
            }
        }
        
        public string Amount {
            get {
                return this.amountField;
            }
            set {
                this.amountField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IsToBePrinted", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumber", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType33 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AppliedToTxnMod")]
        public AppliedToTxnMod[] AppliedToTxnMod {
            get {
                return this.appliedToTxnModField;
            }
            set {
                this.appliedToTxnModField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AppliedToTxnMod {
        
        private string txnIDField;
        
        private string paymentAmountField;
        
        private SetCredit[] setCreditField;
        
        private string discountAmountField;
        
        private DiscountAccountRef discountAccountRefField;
        
        private DiscountClassRef discountClassRefField;
        
        public string TxnID {
            get {
                return this.txnIDField;
            }
            set {
                this.txnIDField = value;
            }
        }
        
        public string PaymentAmount {
            get {
                return this.paymentAmountField;
            }
            set {
                this.paymentAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SetCredit")]
        public SetCredit[] SetCredit {
            get {
                return this.setCreditField;
            }
            set {
                this.setCreditField = value;
            }
        }
        
        public string DiscountAmount {
            get {
                return this.discountAmountField;
            }
            set {
                this.discountAmountField = value;
            }
        }
        
        public DiscountAccountRef DiscountAccountRef {
            get {
                return this.discountAccountRefField;
            }
            set {
                this.discountAccountRefField = value;
            }
        }
        
        public DiscountClassRef DiscountClassRef {
            get {
                return this.discountClassRefField;
            }
            set {
                this.discountClassRefField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BillPaymentCheckAddRqType {
        
        private BillPaymentCheckAdd billPaymentCheckAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public BillPaymentCheckAdd BillPaymentCheckAdd {
            get {
                return this.billPaymentCheckAddField;
            }
            set {
                this.billPaymentCheckAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class BillPaymentCheckAdd {
        
        private PayeeEntityRef payeeEntityRefField;
        
        private APAccountRef aPAccountRefField;
        
        private string txnDateField;
        
        private BankAccountRef bankAccountRefField;
        
        private string itemField;
        
        private ItemChoiceType32 itemElementNameField;
        
        private string memoField;
        
        private string exchangeRateField;
        
        private string externalGUIDField;
        
        private AppliedToTxnAdd[] appliedToTxnAddField;
        
        private string defMacroField;
        
        public PayeeEntityRef PayeeEntityRef {
            get {
                return this.payeeEntityRefField;
            }
            set {
                this.payeeEntityRefField = value;
            }
        }
        
        public APAccountRef APAccountRef {
            get {
                return this.aPAccountRefField;
            }
            set {
                this.aPAccountRefField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public BankAccountRef BankAccountRef {
            get {
                return this.bankAccountRefField;
            }
            set {
                this.bankAccountRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IsToBePrinted", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumber", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType32 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("AppliedToTxnAdd")]
        public AppliedToTxnAdd[] AppliedToTxnAdd {
            get {
                return this.appliedToTxnAddField;
            }
            set {
                this.appliedToTxnAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string defMacro {
            get {
                return this.defMacroField;
            }
            set {
                this.defMacroField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VendorCreditQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType80[] itemsElementNameField;
        
        private string includeLineItemsField;
        
        private string includeLinkedTxnsField;
        
        private string[] includeRetElementField;
        
        private string[] ownerIDField;
        
        private string requestIDField;
        
        private VendorCreditQueryRqTypeMetaData metaDataField;
        
        private VendorCreditQueryRqTypeIterator iteratorField;
        
        private bool iteratorFieldSpecified;
        
        private string iteratorIDField;
        
        public VendorCreditQueryRqType() {
            this.metaDataField = VendorCreditQueryRqTypeMetaData.NoMetaData;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("RefNumber", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberRangeFilter", typeof(RefNumberRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberCaseSensitive", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ModifiedDateRangeFilter", typeof(ModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("AccountFilter", typeof(AccountFilter))]
        [System.Xml.Serialization.XmlElementAttribute("EntityFilter", typeof(EntityFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TxnID", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberFilter", typeof(RefNumberFilter))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyFilter", typeof(CurrencyFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TxnDateRangeFilter", typeof(TxnDateRangeFilter))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType80[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        public string IncludeLineItems {
            get {
                return this.includeLineItemsField;
            }
            set {
                this.includeLineItemsField = value;
            }
        }
        
        public string IncludeLinkedTxns {
            get {
                return this.includeLinkedTxnsField;
            }
            set {
                this.includeLinkedTxnsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OwnerID")]
        public string[] OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(VendorCreditQueryRqTypeMetaData.NoMetaData)]
        public VendorCreditQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VendorCreditQueryRqTypeIterator iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iteratorSpecified {
            get {
                return this.iteratorFieldSpecified;
            }
            set {
                this.iteratorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID {
            get {
                return this.iteratorIDField;
            }
            set {
                this.iteratorIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VendorCreditModRqType {
        
        private VendorCreditMod vendorCreditModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public VendorCreditMod VendorCreditMod {
            get {
                return this.vendorCreditModField;
            }
            set {
                this.vendorCreditModField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VendorCreditMod {
        
        private string txnIDField;
        
        private string editSequenceField;
        
        private VendorRef vendorRefField;
        
        private APAccountRef aPAccountRefField;
        
        private string txnDateField;
        
        private string refNumberField;
        
        private string memoField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string exchangeRateField;
        
        private string clearExpenseLinesField;
        
        private ExpenseLineMod[] expenseLineModField;
        
        private string clearItemLinesField;
        
        private object[] itemsField;
        
        public string TxnID {
            get {
                return this.txnIDField;
            }
            set {
                this.txnIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        public VendorRef VendorRef {
            get {
                return this.vendorRefField;
            }
            set {
                this.vendorRefField = value;
            }
        }
        
        public APAccountRef APAccountRef {
            get {
                return this.aPAccountRefField;
            }
            set {
                this.aPAccountRefField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public string RefNumber {
            get {
                return this.refNumberField;
            }
            set {
                this.refNumberField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        public string ClearExpenseLines {
            get {
                return this.clearExpenseLinesField;
            }
            set {
                this.clearExpenseLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ExpenseLineMod")]
        public ExpenseLineMod[] ExpenseLineMod {
            get {
                return this.expenseLineModField;
            }
            set {
                this.expenseLineModField = value;
            }
        }
        
        public string ClearItemLines {
            get {
                return this.clearItemLinesField;
            }
            set {
                this.clearItemLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupLineMod", typeof(ItemGroupLineMod))]
        [System.Xml.Serialization.XmlElementAttribute("ItemLineMod", typeof(ItemLineMod))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VendorCreditAddRqType {
        
        private VendorCreditAdd vendorCreditAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public VendorCreditAdd VendorCreditAdd {
            get {
                return this.vendorCreditAddField;
            }
            set {
                this.vendorCreditAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VendorCreditAdd {
        
        private VendorRef vendorRefField;
        
        private APAccountRef aPAccountRefField;
        
        private string txnDateField;
        
        private string refNumberField;
        
        private string memoField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string exchangeRateField;
        
        private string externalGUIDField;
        
        private ExpenseLineAdd[] expenseLineAddField;
        
        private object[] itemsField;
        
        private string defMacroField;
        
        public VendorRef VendorRef {
            get {
                return this.vendorRefField;
            }
            set {
                this.vendorRefField = value;
            }
        }
        
        public APAccountRef APAccountRef {
            get {
                return this.aPAccountRefField;
            }
            set {
                this.aPAccountRefField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public string RefNumber {
            get {
                return this.refNumberField;
            }
            set {
                this.refNumberField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ExpenseLineAdd")]
        public ExpenseLineAdd[] ExpenseLineAdd {
            get {
                return this.expenseLineAddField;
            }
            set {
                this.expenseLineAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupLineAdd", typeof(ItemGroupLineAdd))]
        [System.Xml.Serialization.XmlElementAttribute("ItemLineAdd", typeof(ItemLineAdd))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string defMacro {
            get {
                return this.defMacroField;
            }
            set {
                this.defMacroField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemReceiptQueryRqType {
        
        private object[] itemsField;
        
        private ItemsChoiceType79[] itemsElementNameField;
        
        private string includeLineItemsField;
        
        private string includeLinkedTxnsField;
        
        private string[] includeRetElementField;
        
        private string[] ownerIDField;
        
        private string requestIDField;
        
        private ItemReceiptQueryRqTypeMetaData metaDataField;
        
        private ItemReceiptQueryRqTypeIterator iteratorField;
        
        private bool iteratorFieldSpecified;
        
        private string iteratorIDField;
        
        public ItemReceiptQueryRqType() {
            this.metaDataField = ItemReceiptQueryRqTypeMetaData.NoMetaData;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("RefNumberFilter", typeof(RefNumberFilter))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberRangeFilter", typeof(RefNumberRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("ModifiedDateRangeFilter", typeof(ModifiedDateRangeFilter))]
        [System.Xml.Serialization.XmlElementAttribute("AccountFilter", typeof(AccountFilter))]
        [System.Xml.Serialization.XmlElementAttribute("CurrencyFilter", typeof(CurrencyFilter))]
        [System.Xml.Serialization.XmlElementAttribute("TxnID", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumber", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("RefNumberCaseSensitive", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("EntityFilter", typeof(EntityFilter))]
        [System.Xml.Serialization.XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("TxnDateRangeFilter", typeof(TxnDateRangeFilter))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType79[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        public string IncludeLineItems {
            get {
                return this.includeLineItemsField;
            }
            set {
                this.includeLineItemsField = value;
            }
        }
        
        public string IncludeLinkedTxns {
            get {
                return this.includeLinkedTxnsField;
            }
            set {
                this.includeLinkedTxnsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("OwnerID")]
        public string[] OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ItemReceiptQueryRqTypeMetaData.NoMetaData)]
        public ItemReceiptQueryRqTypeMetaData metaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ItemReceiptQueryRqTypeIterator iterator {
            get {
                return this.iteratorField;
            }
            set {
                this.iteratorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool iteratorSpecified {
            get {
                return this.iteratorFieldSpecified;
            }
            set {
                this.iteratorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iteratorID {
            get {
                return this.iteratorIDField;
            }
            set {
                this.iteratorIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemReceiptModRqType {
        
        private ItemReceiptMod itemReceiptModField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemReceiptMod ItemReceiptMod {
            get {
                return this.itemReceiptModField;
            }
            set {
                this.itemReceiptModField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemReceiptMod {
        
        private string txnIDField;
        
        private string editSequenceField;
        
        private VendorRef vendorRefField;
        
        private APAccountRef aPAccountRefField;
        
        private string txnDateField;
        
        private string refNumberField;
        
        private string memoField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string exchangeRateField;
        
        private string clearExpenseLinesField;
        
        private ExpenseLineMod[] expenseLineModField;
        
        private string clearItemLinesField;
        
        private object[] itemsField;
        
        public string TxnID {
            get {
                return this.txnIDField;
            }
            set {
                this.txnIDField = value;
            }
        }
        
        public string EditSequence {
            get {
                return this.editSequenceField;
            }
            set {
                this.editSequenceField = value;
            }
        }
        
        public VendorRef VendorRef {
            get {
                return this.vendorRefField;
            }
            set {
                this.vendorRefField = value;
            }
        }
        
        public APAccountRef APAccountRef {
            get {
                return this.aPAccountRefField;
            }
            set {
                this.aPAccountRefField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public string RefNumber {
            get {
                return this.refNumberField;
            }
            set {
                this.refNumberField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        public string ClearExpenseLines {
            get {
                return this.clearExpenseLinesField;
            }
            set {
                this.clearExpenseLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ExpenseLineMod")]
        public ExpenseLineMod[] ExpenseLineMod {
            get {
                return this.expenseLineModField;
            }
            set {
                this.expenseLineModField = value;
            }
        }
        
        public string ClearItemLines {
            get {
                return this.clearItemLinesField;
            }
            set {
                this.clearItemLinesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupLineMod", typeof(ItemGroupLineMod))]
        [System.Xml.Serialization.XmlElementAttribute("ItemLineMod", typeof(ItemLineMod))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemReceiptAddRqType {
        
        private ItemReceiptAdd itemReceiptAddField;
        
        private string[] includeRetElementField;
        
        private string requestIDField;
        
        public ItemReceiptAdd ItemReceiptAdd {
            get {
                return this.itemReceiptAddField;
            }
            set {
                this.itemReceiptAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IncludeRetElement")]
        public string[] IncludeRetElement {
            get {
                return this.includeRetElementField;
            }
            set {
                this.includeRetElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string requestID {
            get {
                return this.requestIDField;
            }
            set {
                this.requestIDField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ItemReceiptAdd {
        
        private VendorRef vendorRefField;
        
        private APAccountRef aPAccountRefField;
        
        private string txnDateField;
        
        private string refNumberField;
        
        private string memoField;
        
        private string isTaxIncludedField;
        
        private SalesTaxCodeRef salesTaxCodeRefField;
        
        private string exchangeRateField;
        
        private string externalGUIDField;
        
        private string[] linkToTxnIDField;
        
        private ExpenseLineAdd[] expenseLineAddField;
        
        private object[] itemsField;
        
        private string defMacroField;
        
        public VendorRef VendorRef {
            get {
                return this.vendorRefField;
            }
            set {
                this.vendorRefField = value;
            }
        }
        
        public APAccountRef APAccountRef {
            get {
                return this.aPAccountRefField;
            }
            set {
                this.aPAccountRefField = value;
            }
        }
        
        public string TxnDate {
            get {
                return this.txnDateField;
            }
            set {
                this.txnDateField = value;
            }
        }
        
        public string RefNumber {
            get {
                return this.refNumberField;
            }
            set {
                this.refNumberField = value;
            }
        }
        
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        public string IsTaxIncluded {
            get {
                return this.isTaxIncludedField;
            }
            set {
                this.isTaxIncludedField = value;
            }
        }
        
        public SalesTaxCodeRef SalesTaxCodeRef {
            get {
                return this.salesTaxCodeRefField;
            }
            set {
                this.salesTaxCodeRefField = value;
            }
        }
        
        public string ExchangeRate {
            get {
                return this.exchangeRateField;
            }
            set {
                this.exchangeRateField = value;
            }
        }
        
        public string ExternalGUID {
            get {
                return this.externalGUIDField;
            }
            set {
                this.externalGUIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("LinkToTxnID")]
        public string[] LinkToTxnID {
            get {
                return this.linkToTxnIDField;
            }
            set {
                this.linkToTxnIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ExpenseLineAdd")]
        public ExpenseLineAdd[] ExpenseLineAdd {
            get {
                return this.expenseLineAddField;
            }
            set {
                this.expenseLineAddField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemGroupLineAdd", typeof(ItemGroupLineAdd))]
        [System.Xml.Serialization.XmlElementAttribute("ItemLineAdd", typeof(ItemLineAdd))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string defMacro {
            get {
                return this.defMacroField;
            }
            set {
                this.defMacroField = value;
            }
        }
    }
}

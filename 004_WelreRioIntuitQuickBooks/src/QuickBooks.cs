using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Intuit.QuickBooks {
#pragma warning disable 1591
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(AnonymousType=true)]
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class CreditMemoAdd {
		
		private CustomerRef customerRefField;
		
		private ClassRef classRefField;
		
		private ARAccountRef aRAccountRefField;
		
		private TemplateRef templateRefField;
		
		private string txnDateField;
		
		private string refNumberField;
		
		private BillAddress billAddressField;
		
		private ShipAddress shipAddressField;
		
		private string isPendingField;
		
		private string pONumberField;
		
		private TermsRef termsRefField;
		
		private string dueDateField;
		
		private SalesRepRef salesRepRefField;
		
		private string fOBField;
		
		private string shipDateField;
		
		private ShipMethodRef shipMethodRefField;
		
		private ItemSalesTaxRef itemSalesTaxRefField;
		
		private string memoField;
		
		private CustomerMsgRef customerMsgRefField;
		
		private string isToBePrintedField;
		
		private string isToBeEmailedField;
		
		private string isTaxIncludedField;
		
		private CustomerSalesTaxCodeRef customerSalesTaxCodeRefField;
		
		private string otherField;
		
		private string exchangeRateField;
		
		private string externalGUIDField;
		
		private object[] itemsField;
		
		private DiscountLineAdd discountLineAddField;
		
		private SalesTaxLineAdd salesTaxLineAddField;
		
		private ShippingLineAdd shippingLineAddField;
		
		private string defMacroField;
		
		public CustomerRef CustomerRef {
			get {
				return this.customerRefField;
			}
			set {
				this.customerRefField = value;
			}
		}
		
		public ClassRef ClassRef {
			get {
				return this.classRefField;
			}
			set {
				this.classRefField = value;
			}
		}

		public ARAccountRef ARAccountRef {
			get {
				return this.aRAccountRefField;
			}
			set {
				this.aRAccountRefField = value;
			}
		}
		
		public TemplateRef TemplateRef {
			get {
				return this.templateRefField;
			}
			set {
				this.templateRefField = value;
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
		
		public BillAddress BillAddress {
			get {
				return this.billAddressField;
			}
			set {
				this.billAddressField = value;
			}
		}
		
		public ShipAddress ShipAddress {
			get {
				return this.shipAddressField;
			}
			set {
				this.shipAddressField = value;
			}
		}
		
		public string IsPending {
			get {
				return this.isPendingField;
			}
			set {
				this.isPendingField = value;
			}
		}
		
		public string PONumber {
			get {
				return this.pONumberField;
			}
			set {
				this.pONumberField = value;
			}
		}
		
		public TermsRef TermsRef {
			get {
				return this.termsRefField;
			}
			set {
				this.termsRefField = value;
			}
		}
		
		public string DueDate {
			get {
				return this.dueDateField;
			}
			set {
				this.dueDateField = value;
			}
		}
		
		public SalesRepRef SalesRepRef {
			get {
				return this.salesRepRefField;
			}
			set {
				this.salesRepRefField = value;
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
		
		public string ShipDate {
			get {
				return this.shipDateField;
			}
			set {
				this.shipDateField = value;
			}
		}
		
		public ShipMethodRef ShipMethodRef {
			get {
				return this.shipMethodRefField;
			}
			set {
				this.shipMethodRefField = value;
			}
		}
		
		public ItemSalesTaxRef ItemSalesTaxRef {
			get {
				return this.itemSalesTaxRefField;
			}
			set {
				this.itemSalesTaxRefField = value;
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
		
		public CustomerMsgRef CustomerMsgRef {
			get {
				return this.customerMsgRefField;
			}
			set {
				this.customerMsgRefField = value;
			}
		}
		
		public string IsToBePrinted {
			get {
				return this.isToBePrintedField;
			}
			set {
				this.isToBePrintedField = value;
			}
		}
		
		public string IsToBeEmailed {
			get {
				return this.isToBeEmailedField;
			}
			set {
				this.isToBeEmailedField = value;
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
		
		public CustomerSalesTaxCodeRef CustomerSalesTaxCodeRef {
			get {
				return this.customerSalesTaxCodeRefField;
			}
			set {
				this.customerSalesTaxCodeRefField = value;
			}
		}
		
		public string Other {
			get {
				return this.otherField;
			}
			set {
				this.otherField = value;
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
		
		[XmlElementAttribute("CreditMemoLineAdd", typeof(CreditMemoLineAdd))]
		[XmlElementAttribute("CreditMemoLineGroupAdd", typeof(CreditMemoLineGroupAdd))]
		public object[] Items {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
		
		public DiscountLineAdd DiscountLineAdd {
			get {
				return this.discountLineAddField;
			}
			set {
				this.discountLineAddField = value;
			}
		}
		
		public SalesTaxLineAdd SalesTaxLineAdd {
			get {
				return this.salesTaxLineAddField;
			}
			set {
				this.salesTaxLineAddField = value;
			}
		}
		
		public ShippingLineAdd ShippingLineAdd {
			get {
				return this.shippingLineAddField;
			}
			set {
				this.shippingLineAddField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		public string defMacro {
			get {
				return this.defMacroField;
			}
			set {
				this.defMacroField = value;
			}
		}
	}
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(AnonymousType=true)]
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class CreditMemoLineAdd {
		
		private ItemRef itemRefField;
		
		private string descField;
		
		private string quantityField;
		
		private string unitOfMeasureField;
		
		private object itemField;

		private ItemChoiceType30 itemElementNameField;

		private ClassRef classRefField;
		
		private string amountField;

		private string taxAmountField;

		private InventorySiteRef inventorySiteRefField;
		
		private string item1Field;

		private Item1ChoiceType13 item1ElementNameField;
		
		private string serviceDateField;

		private SalesTaxCodeRef salesTaxCodeRefField;
		
		private string isTaxableField;
		
		private OverrideItemAccountRef overrideItemAccountRefField;
		
		private string other1Field;
		
		private string other2Field;
		
		private CreditCardTxnInfo creditCardTxnInfoField;

		private DataExt[] dataExtField;
		
		private string defMacroField;
		
		public ItemRef ItemRef {
			get {
				return this.itemRefField;
			}
			set {
				this.itemRefField = value;
			}
		}

		public string Desc {
			get {
				return this.descField;
			}
			set {
				this.descField = value;
			}
		}
		
		public string Quantity {
			get {
				return this.quantityField;
			}
			set {
				this.quantityField = value;
			}
		}
		
		public string UnitOfMeasure {
			get {
				return this.unitOfMeasureField;
			}
			set {
				this.unitOfMeasureField = value;
			}
		}
		
		[XmlElementAttribute("PriceLevelRef", typeof(PriceLevelRef))]
		[XmlElementAttribute("Rate", typeof(string))]
		[XmlElementAttribute("RatePercent", typeof(string))]
		[XmlChoiceIdentifierAttribute("ItemElementName")]
		public object Item {
			get {
				return this.itemField;
			}
			set {
				this.itemField = value;
			}
		}
		
		[XmlIgnoreAttribute()]
		public ItemChoiceType30 ItemElementName {
			get {
				return this.itemElementNameField;
			}
			set {
				this.itemElementNameField = value;
			}
		}
		
		public ClassRef ClassRef {
			get {
				return this.classRefField;
			}
			set {
				this.classRefField = value;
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
		
		public string TaxAmount {
			get {
				return this.taxAmountField;
			}
			set {
				this.taxAmountField = value;
			}
		}

		public InventorySiteRef InventorySiteRef {
			get {
				return this.inventorySiteRefField;
			}
			set {
				this.inventorySiteRefField = value;
			}
		}
		
		[XmlElementAttribute("LotNumber", typeof(string))]
		[XmlElementAttribute("SerialNumber", typeof(string))]
		[XmlChoiceIdentifierAttribute("Item1ElementName")]
		public string Item1 {
			get {
				return this.item1Field;
			}
			set {
				this.item1Field = value;
			}
		}
		
		[XmlIgnoreAttribute()]
		public Item1ChoiceType13 Item1ElementName {
			get {
				return this.item1ElementNameField;
			}
			set {
				this.item1ElementNameField = value;
			}
		}
		
		public string ServiceDate {
			get {
				return this.serviceDateField;
			}
			set {
				this.serviceDateField = value;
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
		
		public string IsTaxable {
			get {
				return this.isTaxableField;
			}
			set {
				this.isTaxableField = value;
			}
		}
		
		public OverrideItemAccountRef OverrideItemAccountRef {
			get {
				return this.overrideItemAccountRefField;
			}
			set {
				this.overrideItemAccountRefField = value;
			}
		}

		public string Other1 {
			get {
				return this.other1Field;
			}
			set {
				this.other1Field = value;
			}
		}
		
		public string Other2 {
			get {
				return this.other2Field;
			}
			set {
				this.other2Field = value;
			}
		}
		
		public CreditCardTxnInfo CreditCardTxnInfo {
			get {
				return this.creditCardTxnInfoField;
			}
			set {
				this.creditCardTxnInfoField = value;
			}
		}
		
		[XmlElementAttribute("DataExt")]
		public DataExt[] DataExt {
			get {
				return this.dataExtField;
			}
			set {
				this.dataExtField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		public string defMacro {
			get {
				return this.defMacroField;
			}
			set {
				this.defMacroField = value;
			}
		}
	}
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(AnonymousType=true)]
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class DiscountLineAdd {
		
		private string itemField;
		
		private ItemChoiceType13 itemElementNameField;
		
		private string isTaxableField;
		
		private AccountRef accountRefField;
		
		[XmlElementAttribute("Amount", typeof(string))]
		[XmlElementAttribute("RatePercent", typeof(string))]
		[XmlChoiceIdentifierAttribute("ItemElementName")]
		public string Item {
			get {
				return this.itemField;
			}
			set {
				this.itemField = value;
			}
		}

		[XmlIgnoreAttribute()]
		public ItemChoiceType13 ItemElementName {
			get {
				return this.itemElementNameField;
			}
			set {
				this.itemElementNameField = value;
			}
		}

		public string IsTaxable {
			get {
				return this.isTaxableField;
			}
			set {
				this.isTaxableField = value;
			}
		}
		
		public AccountRef AccountRef {
			get {
				return this.accountRefField;
			}
			set {
				this.accountRefField = value;
			}
		}
	}
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(AnonymousType=true)]
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class SalesTaxLineAdd {
		
		private string itemField;
		
		private ItemChoiceType14 itemElementNameField;
		
		private AccountRef accountRefField;
		
		[XmlElementAttribute("Amount", typeof(string))]
		[XmlElementAttribute("RatePercent", typeof(string))]
		[XmlChoiceIdentifierAttribute("ItemElementName")]
		public string Item {
			get {
				return this.itemField;
			}
			set {
				this.itemField = value;
			}
		}
		
		[XmlIgnoreAttribute()]
		public ItemChoiceType14 ItemElementName {
			get {
				return this.itemElementNameField;
			}
			set {
				this.itemElementNameField = value;
			}
		}
		
		public AccountRef AccountRef {
			get {
				return this.accountRefField;
			}
			set {
				this.accountRefField = value;
			}
		}
	}
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(AnonymousType=true)]
	[XmlRootAttribute(Namespace="", IsNullable=false)]
	public class ShippingLineAdd {
		
		private string amountField;
		
		private AccountRef accountRefField;
		
		public string Amount {
			get {
				return this.amountField;
			}
			set {
				this.amountField = value;
			}
		}
		
		public AccountRef AccountRef {
			get {
				return this.accountRefField;
			}
			set {
				this.accountRefField = value;
			}
		}
	}
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	public class SalesReceiptQueryRqType {
		
		private object[] itemsField;
		
		private ItemsChoiceType73[] itemsElementNameField;
		
		private string includeLineItemsField;
		
		private string[] includeRetElementField;
		
		private string[] ownerIDField;
		
		private string requestIDField;
		
		private SalesReceiptQueryRqTypeMetaData metaDataField;
		
		private SalesReceiptQueryRqTypeIterator iteratorField;

		private bool iteratorFieldSpecified;

		private string iteratorIDField;

		public SalesReceiptQueryRqType() {
			this.metaDataField = SalesReceiptQueryRqTypeMetaData.NoMetaData;
		}

		[XmlElementAttribute("RefNumber", typeof(string))]
		[XmlElementAttribute("RefNumberCaseSensitive", typeof(string))]
		[XmlElementAttribute("AccountFilter", typeof(AccountFilter))]
		[XmlElementAttribute("EntityFilter", typeof(EntityFilter))]
		[XmlElementAttribute("MaxReturned", typeof(string), DataType="integer")]
		[XmlElementAttribute("ModifiedDateRangeFilter", typeof(ModifiedDateRangeFilter))]
		[XmlElementAttribute("CurrencyFilter", typeof(CurrencyFilter))]
		[XmlElementAttribute("RefNumberFilter", typeof(RefNumberFilter))]
		[XmlElementAttribute("RefNumberRangeFilter", typeof(RefNumberRangeFilter))]
		[XmlElementAttribute("TxnDateRangeFilter", typeof(TxnDateRangeFilter))]
		[XmlElementAttribute("TxnID", typeof(string))]
		[XmlChoiceIdentifierAttribute("ItemsElementName")]
		public object[] Items {
			get {
				return this.itemsField;
			}
			set {
				this.itemsField = value;
			}
		}
		
		[XmlIgnoreAttribute()]
		[XmlElementAttribute("ItemsElementName")]
		public ItemsChoiceType73[] ItemsElementName {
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
		
		[XmlElementAttribute("IncludeRetElement")]
		public string[] IncludeRetElement {
			get {
				return this.includeRetElementField;
			}
			set {
				this.includeRetElementField = value;
			}
		}
		
		[XmlElementAttribute("OwnerID")]
		public string[] OwnerID {
			get {
				return this.ownerIDField;
			}
			set {
				this.ownerIDField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		public string requestID {
			get {
				return this.requestIDField;
			}
			set {
				this.requestIDField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		[DefaultValueAttribute(SalesReceiptQueryRqTypeMetaData.NoMetaData)]
		public SalesReceiptQueryRqTypeMetaData metaData {
			get {
				return this.metaDataField;
			}
			set {
				this.metaDataField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		public SalesReceiptQueryRqTypeIterator iterator {
			get {
				return this.iteratorField;
			}
			set {
				this.iteratorField = value;
			}
		}

		[XmlIgnoreAttribute()]
		public bool iteratorSpecified {
			get {
				return this.iteratorFieldSpecified;
			}
			set {
				this.iteratorFieldSpecified = value;
			}
		}

		[XmlAttributeAttribute()]
		public string iteratorID {
			get {
				return this.iteratorIDField;
			}
			set {
				this.iteratorIDField = value;
			}
		}
	}
	
	[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	public class SalesReceiptModRqType {
		
		private SalesReceiptMod salesReceiptModField;
		
		private string[] includeRetElementField;
		
		private string requestIDField;
		
		public SalesReceiptMod SalesReceiptMod {
			get {
				return this.salesReceiptModField;
			}
			set {
				this.salesReceiptModField = value;
			}
		}
		
		[XmlElementAttribute("IncludeRetElement")]
		public string[] IncludeRetElement {
			get {
				return this.includeRetElementField;
			}
			set {
				this.includeRetElementField = value;
			}
		}
		
		[XmlAttributeAttribute()]
		public string requestID {
			get {
				return this.requestIDField;
			}
			set {
				this.requestIDField = value;
			}
		}
	}

	[System.Serializable]
	[System.Xml.Serialization.XmlType(AnonymousType = true)]
	[DebuggerStepThrough]
	[System.Xml.Serialization.XmlRoot(Namespace = "", IsNullable = false)]
	[System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
	[DesignerCategory("code")]
	public class SalesReceiptLineGroupMod {
		
		private SalesReceiptLineGroupModTxnLineID txnLineIDField;
		
		private ItemGroupRef itemGroupRefField;
		
		private string quantityField;
		
		private string unitOfMeasureField;
		
		private OverrideUOMSetRef overrideUOMSetRefField;
		
		private SalesReceiptLineMod[] salesReceiptLineModField;
		
		public SalesReceiptLineGroupModTxnLineID TxnLineID {
			get {
				return this.txnLineIDField;
			}
			set {
				this.txnLineIDField = value;
			}
		}
		
		public ItemGroupRef ItemGroupRef {
			get {
				return this.itemGroupRefField;
			}
			set {
				this.itemGroupRefField = value;
			}
		}
		
		public string Quantity {
			get {
				return this.quantityField;
			}
			set {
				this.quantityField = value;
			}
		}
		
		public string UnitOfMeasure {
			get {
				return this.unitOfMeasureField;
			}
			set {
				this.unitOfMeasureField = value;
			}
		}
		
		public OverrideUOMSetRef OverrideUOMSetRef {
			get {
				return this.overrideUOMSetRefField;
			}
			set {
				this.overrideUOMSetRefField = value;
			}
		}
		
		[XmlElementAttribute("SalesReceiptLineMod")]
		public SalesReceiptLineMod[] SalesReceiptLineMod {
			get {
				return this.salesReceiptLineModField;
			}
			set {
				this.salesReceiptLineModField = value;
			}
		}
	}

#pragma warning restore 1591
}

using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace WelreRio.Intuit.QuickBooks {
	[Serializable]
	[DebuggerStepThrough]
	[GeneratedCode("xsd", "2.0.50727.42")]
	[XmlType(AnonymousType=true)]
	[XmlRoot(Namespace="", IsNullable=false)]
	[DesignerCategory("code")]
	public class CreditCardCreditRet {
		
		private string txnIDField;
		
		private string timeCreatedField;
		
		private string timeModifiedField;
		
		private string editSequenceField;
		
		private string txnNumberField;
		
		private AccountRef accountRefField;
		
		private PayeeEntityRef payeeEntityRefField;
		
		private string txnDateField;
		
		private string amountField;
		
		private CurrencyRef currencyRefField;
		
		private string exchangeRateField;
		
		private string amountInHomeCurrencyField;
		
		private string refNumberField;
		
		private string memoField;
		
		private string isTaxIncludedField;
		
		private SalesTaxCodeRef salesTaxCodeRefField;
		
		private string externalGUIDField;
		
		private ExpenseLineRet[] expenseLineRetField;
		
		private object[] itemsField;
		
		private DataExtRet[] dataExtRetField;

		public string TxnID {
			get {
				return txnIDField;
			}
			set {
				txnIDField = value;
			}
		}

		public string TimeCreated {
			get {
				return timeCreatedField;
			}
			set {
				timeCreatedField = value;
			}
		}

		public string TimeModified {
			get {
				return timeModifiedField;
			}
			set {
				timeModifiedField = value;
			}
		}

		public string EditSequence {
			get {
				return editSequenceField;
			}
			set {
				editSequenceField = value;
			}
		}

		[XmlElement(DataType="integer")]
		public string TxnNumber {
			get {
				return txnNumberField;
			}
			set {
				txnNumberField = value;
			}
		}

		public AccountRef AccountRef {
			get {
				return accountRefField;
			}
			set {
				accountRefField = value;
			}
		}

		public PayeeEntityRef PayeeEntityRef {
			get {
				return payeeEntityRefField;
			}
			set {
				payeeEntityRefField = value;
			}
		}

		public string TxnDate {
			get {
				return txnDateField;
			}
			set {
				txnDateField = value;
			}
		}

		public string Amount {
			get {
				return amountField;
			}
			set {
				amountField = value;
			}
		}

		public CurrencyRef CurrencyRef {
			get {
				return currencyRefField;
			}
			set {
				currencyRefField = value;
			}
		}

		public string ExchangeRate {
			get {
				return exchangeRateField;
			}
			set {
				exchangeRateField = value;
			}
		}

		public string AmountInHomeCurrency {
			get {
				return amountInHomeCurrencyField;
			}
			set {
				amountInHomeCurrencyField = value;
			}
		}

		public string RefNumber {
			get {
				return refNumberField;
			}
			set {
				refNumberField = value;
			}
		}

		public string Memo {
			get {
				return memoField;
			}
			set {
				memoField = value;
			}
		}

		public string IsTaxIncluded {
			get {
				return isTaxIncludedField;
			}
			set {
				isTaxIncludedField = value;
			}
		}

		public SalesTaxCodeRef SalesTaxCodeRef {
			get {
				return salesTaxCodeRefField;
			}
			set {
				salesTaxCodeRefField = value;
			}
		}

		public string ExternalGUID {
			get {
				return externalGUIDField;
			}
			set {
				externalGUIDField = value;
			}
		}

		[XmlElement("ExpenseLineRet")]
		public ExpenseLineRet[] ExpenseLineRet {
			get {
				return expenseLineRetField;
			}
			set {
				expenseLineRetField = value;
			}
		}

		[XmlElement("ItemGroupLineRet", typeof(ItemGroupLineRet))]
		[XmlElement("ItemLineRet", typeof(ItemLineRet))]
		public object[] Items {
			get {
				return itemsField;
			}
			set {
				itemsField = value;
			}
		}

		[XmlElement("DataExtRet")]
		public DataExtRet[] DataExtRet {
			get {
				return dataExtRetField;
			}
			set {
				dataExtRetField = value;
			}
		}
	}
}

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
	public class ExpenseLineRet {
		
		private string txnLineIDField;
		
		private AccountRef accountRefField;
		
		private string amountField;
		
		private string taxAmountField;
		
		private string memoField;
		
		private CustomerRef customerRefField;
		
		private ClassRef classRefField;
		
		private SalesTaxCodeRef salesTaxCodeRefField;
		
		private BillableStatus billableStatusField;
		
		private bool billableStatusFieldSpecified;

		public string TxnLineID {
			get {
				return txnLineIDField;
			}
			set {
				txnLineIDField = value;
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

		public string Amount {
			get {
				return amountField;
			}
			set {
				amountField = value;
			}
		}

		public string TaxAmount {
			get {
				return taxAmountField;
			}
			set {
				taxAmountField = value;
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

		public CustomerRef CustomerRef {
			get {
				return customerRefField;
			}
			set {
				customerRefField = value;
			}
		}

		public ClassRef ClassRef {
			get {
				return classRefField;
			}
			set {
				classRefField = value;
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

		public BillableStatus BillableStatus {
			get {
				return billableStatusField;
			}
			set {
				billableStatusField = value;
			}
		}

		[XmlIgnore()]
		public bool BillableStatusSpecified {
			get {
				return billableStatusFieldSpecified;
			}
			set {
				billableStatusFieldSpecified = value;
			}
		}
	}
}

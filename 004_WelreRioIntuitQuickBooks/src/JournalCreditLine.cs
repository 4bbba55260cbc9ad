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
	public class JournalCreditLine {
		
		private string txnLineIDField;
		
		private AccountRef accountRefField;
		
		private string amountField;
		
		private string taxAmountField;
		
		private string memoField;
		
		private EntityRef entityRefField;
		
		private ClassRef classRefField;
		
		private ItemSalesTaxRef itemSalesTaxRefField;
		
		private BillableStatus billableStatusField;
		
		private bool billableStatusFieldSpecified;
		
		private string defMacroField;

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

		public EntityRef EntityRef {
			get {
				return entityRefField;
			}
			set {
				entityRefField = value;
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

		public ItemSalesTaxRef ItemSalesTaxRef {
			get {
				return itemSalesTaxRefField;
			}
			set {
				itemSalesTaxRefField = value;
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

		[XmlAttribute()]
		public string defMacro {
			get {
				return defMacroField;
			}
			set {
				defMacroField = value;
			}
		}
	}
}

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
	[DesignerCategory("code")]
	public class CreditCardCreditQueryRsType {
		
		private CreditCardCreditRet[] creditCardCreditRetField;
		
		private string requestIDField;
		
		private string statusCodeField;
		
		private string statusSeverityField;
		
		private string statusMessageField;
		
		private string retCountField;
		
		private string iteratorRemainingCountField;
		
		private string iteratorIDField;

		[XmlElement("CreditCardCreditRet")]
		public CreditCardCreditRet[] CreditCardCreditRet {
			get {
				return creditCardCreditRetField;
			}
			set {
				creditCardCreditRetField = value;
			}
		}

		[XmlAttribute()]
		public string requestID {
			get {
				return requestIDField;
			}
			set {
				requestIDField = value;
			}
		}

		[XmlAttribute(DataType="integer")]
		public string statusCode {
			get {
				return statusCodeField;
			}
			set {
				statusCodeField = value;
			}
		}

		[XmlAttribute()]
		public string statusSeverity {
			get {
				return statusSeverityField;
			}
			set {
				statusSeverityField = value;
			}
		}

		[XmlAttribute()]
		public string statusMessage {
			get {
				return statusMessageField;
			}
			set {
				statusMessageField = value;
			}
		}

		[XmlAttribute(DataType="integer")]
		public string retCount {
			get {
				return retCountField;
			}
			set {
				retCountField = value;
			}
		}

		[XmlAttribute(DataType="integer")]
		public string iteratorRemainingCount {
			get {
				return iteratorRemainingCountField;
			}
			set {
				iteratorRemainingCountField = value;
			}
		}

		[XmlAttribute()]
		public string iteratorID {
			get {
				return iteratorIDField;
			}
			set {
				iteratorIDField = value;
			}
		}
	}
}

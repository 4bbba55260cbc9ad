using System.Xml.Serialization;
using System;
using System.Xml.Schema;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;

namespace WelreRio.Intuit.QuickBooks {
	[Serializable]
	[DebuggerStepThrough]
	[DesignerCategory("code")]
	[GeneratedCode("xsd", "2.0.50727.42")]
	public class JournalEntryModRsType {
		
		private JournalEntryRet journalEntryRetField;
		
		private ErrorRecovery errorRecoveryField;
		
		private string requestIDField;
		
		private string statusCodeField;
		
		private string statusSeverityField;
		
		private string statusMessageField;

		public JournalEntryRet JournalEntryRet {
			get {
				return journalEntryRetField;
			}
			set {
				journalEntryRetField = value;
			}
		}

		public ErrorRecovery ErrorRecovery {
			get {
				return errorRecoveryField;
			}
			set {
				errorRecoveryField = value;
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
	}
}

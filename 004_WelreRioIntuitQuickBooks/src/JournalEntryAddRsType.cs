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
	public class JournalEntryAddRsType {
		
		private JournalEntryRet journalEntryRetField;
		
		private ErrorRecovery errorRecoveryField;
		
		private string requestIDField;
		
		private string statusCodeField;
		
		private string statusSeverityField;
		
		private string statusMessageField;
		
		public JournalEntryRet JournalEntryRet {
			get {
				return this.journalEntryRetField;
			}
			set {
				this.journalEntryRetField = value;
			}
		}

		public ErrorRecovery ErrorRecovery {
			get {
				return this.errorRecoveryField;
			}
			set {
				this.errorRecoveryField = value;
			}
		}

		[XmlAttribute()]
		public string requestID {
			get {
				return this.requestIDField;
			}
			set {
				this.requestIDField = value;
			}
		}

		[XmlAttribute(DataType="integer")]
		public string statusCode {
			get {
				return this.statusCodeField;
			}
			set {
				this.statusCodeField = value;
			}
		}

		[XmlAttribute()]
		public string statusSeverity {
			get {
				return this.statusSeverityField;
			}
			set {
				this.statusSeverityField = value;
			}
		}

		[XmlAttribute()]
		public string statusMessage {
			get {
				return this.statusMessageField;
			}
			set {
				this.statusMessageField = value;
			}
		}
	}
}

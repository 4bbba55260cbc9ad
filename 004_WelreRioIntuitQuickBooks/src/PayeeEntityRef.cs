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
	public class PayeeEntityRef {
		
		private string listIDField;
		
		private string fullNameField;

		public string ListID {
			get {
				return listIDField;
			}
			set {
				listIDField = value;
			}
		}

		public string FullName {
			get {
				return fullNameField;
			}
			set {
				fullNameField = value;
			}
		}
	}
}

using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration {
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
	public enum ItemsChoiceType {
		
		/// <remarks/>
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
		
		/// <remarks/>
		X509CRL,
		
		/// <remarks/>
		X509Certificate,
		
		/// <remarks/>
		X509IssuerSerial,
		
		/// <remarks/>
		X509SKI,
		
		/// <remarks/>
		X509SubjectName,
	}
}

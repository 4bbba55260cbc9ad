using System;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
	public enum ItemsChoiceType {
		
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
		
		X509CRL,
		
		X509Certificate,
		
		X509IssuerSerial,
		
		X509SKI,
		
		X509SubjectName,
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
	public enum ItemsChoiceType1 {
		
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
		
		PGPKeyID,
		
		PGPKeyPacket,
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
	public enum ItemsChoiceType2 {
		
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
		
		KeyName,
		
		KeyValue,
		
		MgmtData,
		
		PGPData,
		
		RetrievalMethod,
		
		SPKIData,
		
		X509Data,
	}
}

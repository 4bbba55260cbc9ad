using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
	public enum ItemsChoiceType2 {
		
		/// <remarks/>
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
		
		/// <remarks/>
		KeyName,
		
		/// <remarks/>
		KeyValue,
		
		/// <remarks/>
		MgmtData,
		
		/// <remarks/>
		PGPData,
		
		/// <remarks/>
		RetrievalMethod,
		
		/// <remarks/>
		SPKIData,
		
		/// <remarks/>
		X509Data,
	}
}

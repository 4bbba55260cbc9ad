using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#", IncludeInSchema=false)]
	public enum ItemsChoiceType1 {
		
		/// <remarks/>
		[System.Xml.Serialization.XmlEnumAttribute("##any:")]
		Item,
		
		/// <remarks/>
		PGPKeyID,
		
		/// <remarks/>
		PGPKeyPacket,
	}
}

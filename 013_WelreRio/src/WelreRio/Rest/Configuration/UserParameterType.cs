using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
	public enum UserParameterType {
		
		/// <remarks/>
		regular,
		
		/// <remarks/>
		password,
		
		/// <remarks/>
		file,
	}
}

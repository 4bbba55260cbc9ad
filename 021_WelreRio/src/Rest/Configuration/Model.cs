using System;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
	public enum RestParameterType {
		
		GetOrPost,
		
		QueryString,
		
		HttpHeader,
		
		Body,
		
		File,
		
		Cookie,
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
	public enum UserParameterType {
		
		regular,
		
		password,
		
		file,
	}
}

using System;
using System.Xml.Serialization;

namespace WelreRio.QlikView {
	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	public enum QvxNullRepresentation {
		
		QVX_NULL_NEVER,
		
		QVX_NULL_ZERO_LENGTH,
		
		QVX_NULL_FLAG_WITH_UNDEFINED_DATA,
		
		QVX_NULL_FLAG_SUPPRESS_DATA,
	}
}

using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.QlikView
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	public enum QvxNullRepresentation {
		
		/// <remarks/>
		QVX_NULL_NEVER,
		
		/// <remarks/>
		QVX_NULL_ZERO_LENGTH,
		
		/// <remarks/>
		QVX_NULL_FLAG_WITH_UNDEFINED_DATA,
		
		/// <remarks/>
		QVX_NULL_FLAG_SUPPRESS_DATA,
	}
}

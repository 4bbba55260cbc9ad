using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.QlikView
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	public enum QvxFieldExtent {
		
		/// <remarks/>
		QVX_FIX,
		
		/// <remarks/>
		QVX_COUNTED,
		
		/// <remarks/>
		QVX_ZERO_TERMINATED,
		
		/// <remarks/>
		QVX_QV_SPECIAL,
	}
}

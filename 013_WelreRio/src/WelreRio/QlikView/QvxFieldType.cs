using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.QlikView
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	public enum QvxFieldType {
		
		/// <remarks/>
		QVX_SIGNED_INTEGER,
		
		/// <remarks/>
		QVX_UNSIGNED_INTEGER,
		
		/// <remarks/>
		QVX_IEEE_REAL,
		
		/// <remarks/>
		QVX_PACKED_BCD,
		
		/// <remarks/>
		QVX_BLOB,
		
		/// <remarks/>
		QVX_TEXT,
		
		/// <remarks/>
		QVX_QV_DUAL,
	}
}

using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelreRio.QlikView
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	public enum FieldAttrType
	{
		
		/// <remarks/>
		UNKNOWN,
		
		/// <remarks/>
		ASCII,
		
		/// <remarks/>
		INTEGER,
		
		/// <remarks/>
		REAL,
		
		/// <remarks/>
		FIX,
		
		/// <remarks/>
		MONEY,
		
		/// <remarks/>
		DATE,
		
		/// <remarks/>
		TIME,
		
		/// <remarks/>
		TIMESTAMP,
		
		/// <remarks/>
		INTERVAL,
	}
}

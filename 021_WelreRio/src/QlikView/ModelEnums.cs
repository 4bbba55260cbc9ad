using System;
using System.Xml.Serialization;

namespace WelreRio.QlikView {
	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	public enum QvxFieldType {
		
		QVX_SIGNED_INTEGER,
		
		QVX_UNSIGNED_INTEGER,
		
		QVX_IEEE_REAL,
		
		QVX_PACKED_BCD,
		
		QVX_BLOB,
		
		QVX_TEXT,
		
		QVX_QV_DUAL,
	}

	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	public enum QvxFieldExtent {
		
		QVX_FIX,
		
		QVX_COUNTED,
		
		QVX_ZERO_TERMINATED,
		
		QVX_QV_SPECIAL,
	}

	[Serializable()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	public enum FieldAttrType {
		
		UNKNOWN,
		
		ASCII,
		
		INTEGER,
		
		REAL,
		
		FIX,
		
		MONEY,
		
		DATE,
		
		TIME,
		
		TIMESTAMP,
		
		INTERVAL,
	}
}

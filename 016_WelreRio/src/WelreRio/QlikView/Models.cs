using System.Xml.Serialization;

namespace WelreRio.QlikView
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "2.0.50727.42" )]
  [System.SerializableAttribute()]
  public enum FieldAttrType
  {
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
  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "2.0.50727.42" )]
  [System.SerializableAttribute()]
  public enum QvxFieldExtent
  {
    QVX_FIX,
    QVX_COUNTED,
    QVX_ZERO_TERMINATED,
    QVX_QV_SPECIAL,
  }
  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "2.0.50727.42" )]
  [System.SerializableAttribute()]
  public enum QvxFieldType
  {
    QVX_SIGNED_INTEGER,
    QVX_UNSIGNED_INTEGER,
    QVX_IEEE_REAL,
    QVX_PACKED_BCD,
    QVX_BLOB,
    QVX_TEXT,
    QVX_QV_DUAL,
  }
  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "2.0.50727.42" )]
  [System.SerializableAttribute()]
  public enum QvxNullRepresentation
  {
    QVX_NULL_NEVER,
    QVX_NULL_ZERO_LENGTH,
    QVX_NULL_FLAG_WITH_UNDEFINED_DATA,
    QVX_NULL_FLAG_SUPPRESS_DATA,
  }

}

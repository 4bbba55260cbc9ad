namespace WelreRio.QlikView
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum QvxNullRepresentation
    {
        
        /// <remarks/>
        QVX_NULL_NEVER,
        
        /// <remarks/>
        QVX_NULL_ZERO_LENGTH,
        
        /// <remarks/>
        QVX_NULL_FLAG_WITH_UNDEFINED_DATA,
        
        /// <remarks/>
        QVX_NULL_FLAG_SUPPRESS_DATA,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum QvxFieldType
    {
        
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum QvxFieldExtent
    {
        
        /// <remarks/>
        QVX_FIX,
        
        /// <remarks/>
        QVX_COUNTED,
        
        /// <remarks/>
        QVX_ZERO_TERMINATED,
        
        /// <remarks/>
        QVX_QV_SPECIAL,
    }
    
    /// <remarks/>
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

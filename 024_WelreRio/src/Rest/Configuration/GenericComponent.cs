namespace WelreRio.Rest.Configuration
{
using System;

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable()]
public enum methodType {
    
    /// <remarks/>
    GET,
    
    /// <remarks/>
    POST,
    
    /// <remarks/>
    PUT,
    
    /// <remarks/>
    DELETE,
    
    /// <remarks/>
    PATCH,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
public enum RestParameterType {
    
    /// <remarks/>
    GetOrPost,
    
    /// <remarks/>
    QueryString,
    
    /// <remarks/>
    HttpHeader,
    
    /// <remarks/>
    Body,
    
    /// <remarks/>
    File,
    
    /// <remarks/>
    Cookie,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
[System.Serializable()]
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

using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd" )]
  public enum methodType
  {

    GET,

    POST,

    PUT,

    DELETE,

    PATCH,
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "4.6.1055.0" )]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false )]
  public enum ItemsChoiceType
  {
    [System.Xml.Serialization.XmlEnumAttribute( "##any:" )]
    Item,
    X509CRL,
    X509Certificate,

    X509IssuerSerial,

    X509SKI,

    X509SubjectName,
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "4.6.1055.0" )]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false )]
  public enum ItemsChoiceType1
  {
    [System.Xml.Serialization.XmlEnumAttribute( "##any:" )]
    Item,

    PGPKeyID,

    PGPKeyPacket,
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute( "xsd", "4.6.1055.0" )]
  [System.SerializableAttribute()]
  [System.Xml.Serialization.XmlTypeAttribute( Namespace = "http://www.w3.org/2000/09/xmldsig#", IncludeInSchema = false )]
  public enum ItemsChoiceType2
  {
    [System.Xml.Serialization.XmlEnumAttribute( "##any:" )]
    Item,

    KeyName,

    KeyValue,

    MgmtData,

    PGPData,

    RetrievalMethod,

    SPKIData,

    X509Data,
  }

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

namespace WelreRio.Rest.Configuration
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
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
}

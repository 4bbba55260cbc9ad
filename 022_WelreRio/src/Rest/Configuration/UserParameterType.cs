namespace WelreRio.Rest.Configuration
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public enum UserParameterType
    {
        
        /// <remarks/>
        regular,
        
        /// <remarks/>
        password,
        
        /// <remarks/>
        file,
    }
}

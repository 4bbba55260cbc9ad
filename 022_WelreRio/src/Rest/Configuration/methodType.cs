namespace WelreRio.Rest.Configuration
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [Serializable]
    [GeneratedCode("xsd", "4.6.1055.0")]
    [XmlType(Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
    public enum methodType
    {

        GET,

        POST,

        PUT,

        DELETE,

        PATCH,
    }
}

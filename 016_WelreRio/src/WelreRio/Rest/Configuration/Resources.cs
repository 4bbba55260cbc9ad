using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
	[XmlType(AnonymousType = true, Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
  [XmlRoot(Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable = false)]
  [Serializable]
  [DebuggerStepThrough]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class Resources
  {
    private Template templateField;
    private Resource[] resourceField;
    private ExternalResource[] externalField;

    public Template Template
    {
      get
      {
        return this.templateField;
      }
      set
      {
        this.templateField = value;
      }
    }

    [XmlElement("Resource")]
    public Resource[] Resource
    {
      get
      {
        return this.resourceField;
      }
      set
      {
        this.resourceField = value;
      }
    }

    [XmlElement("External")]
    public ExternalResource[] External
    {
      get
      {
        return this.externalField;
      }
      set
      {
        this.externalField = value;
      }
    }
  }
}

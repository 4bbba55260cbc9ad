using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
	[XmlType(Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
  [Serializable]
  [DebuggerStepThrough]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class IteratorNext
  {
    private string documentationField;
    private IteratorInitialization initializationField;
    private string valueField;

    public string Documentation
    {
      get
      {
        return this.documentationField;
      }
      set
      {
        this.documentationField = value;
      }
    }

    public IteratorInitialization Initialization
    {
      get
      {
        return this.initializationField;
      }
      set
      {
        this.initializationField = value;
      }
    }

    [XmlAttribute]
    public string Value
    {
      get
      {
        return this.valueField;
      }
      set
      {
        this.valueField = value;
      }
    }
  }
}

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
  public class Get : RestRequest
  {
    private string itemField;
    private string valueField;

    [XmlAttribute]
    public string Item
    {
      get
      {
        return this.itemField;
      }
      set
      {
        this.itemField = value;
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

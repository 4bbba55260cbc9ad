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
  public class IteratorInitialization : RestRequest
  {
    private string resultField;

    [XmlAttribute]
    public string Result
    {
      get
      {
        return this.resultField;
      }
      set
      {
        this.resultField = value;
      }
    }
  }
}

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
  public class Read : RestRequest
  {
    private Iterator iteratorField;
    private UserParameter[] userField;
    private string idField;
    private string labelField;
    private string resultField;

    public Iterator Iterator
    {
      get
      {
        return this.iteratorField;
      }
      set
      {
        this.iteratorField = value;
      }
    }

    [XmlArrayItem("Parameter", IsNullable = false)]
    public UserParameter[] User
    {
      get
      {
        return this.userField;
      }
      set
      {
        this.userField = value;
      }
    }

    [XmlAttribute]
    public string Id
    {
      get
      {
        return this.idField;
      }
      set
      {
        this.idField = value;
      }
    }

    [XmlAttribute]
    public string Label
    {
      get
      {
        return this.labelField;
      }
      set
      {
        this.labelField = value;
      }
    }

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

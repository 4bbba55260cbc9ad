using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace WelreRio.Rest.Configuration
{
	[XmlType(AnonymousType = true, Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd")]
  [XmlRoot(Namespace = "http://www.welrerio.com/schema/rcm-config-1.0.xsd", IsNullable = false)]
  [Serializable]
  [DebuggerStepThrough]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class Resource
  {
    private string documentationField;
    private Service serviceField;
    private Fields fieldsField;
    private Read[] readField;
    private Create createField;
    private Update updateField;
    private Delete deleteField;
    private Upsert upsertField;
    private string nameField;
    private string propertiesField;
    private string templateField;
    private string alterField;
    private string canReadField;
    private string canCreateField;
    private string canUpdateField;
    private string canDeleteField;
    private string canUpsertField;

    public Resource()
    {
      this.canReadField = "true";
      this.canCreateField = "true";
      this.canUpdateField = "true";
      this.canDeleteField = "true";
      this.canUpsertField = "true";
    }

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

    public Service Service
    {
      get
      {
        return this.serviceField;
      }
      set
      {
        this.serviceField = value;
      }
    }

    public Fields Fields
    {
      get
      {
        return this.fieldsField;
      }
      set
      {
        this.fieldsField = value;
      }
    }

    [XmlElement("Read")]
    public Read[] Read
    {
      get
      {
        return this.readField;
      }
      set
      {
        this.readField = value;
      }
    }

    public Create Create
    {
      get
      {
        return this.createField;
      }
      set
      {
        this.createField = value;
      }
    }

    public Update Update
    {
      get
      {
        return this.updateField;
      }
      set
      {
        this.updateField = value;
      }
    }

    public Delete Delete
    {
      get
      {
        return this.deleteField;
      }
      set
      {
        this.deleteField = value;
      }
    }

    public Upsert Upsert
    {
      get
      {
        return this.upsertField;
      }
      set
      {
        this.upsertField = value;
      }
    }

    [XmlAttribute]
    public string Name
    {
      get
      {
        return this.nameField;
      }
      set
      {
        this.nameField = value;
      }
    }

    [XmlAttribute]
    public string Properties
    {
      get
      {
        return this.propertiesField;
      }
      set
      {
        this.propertiesField = value;
      }
    }

    [XmlAttribute]
    public string Template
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

    [XmlAttribute]
    public string Alter
    {
      get
      {
        return this.alterField;
      }
      set
      {
        this.alterField = value;
      }
    }

    [XmlAttribute]
    [DefaultValue("true")]
    public string CanRead
    {
      get
      {
        return this.canReadField;
      }
      set
      {
        this.canReadField = value;
      }
    }

    [DefaultValue("true")]
    [XmlAttribute]
    public string CanCreate
    {
      get
      {
        return this.canCreateField;
      }
      set
      {
        this.canCreateField = value;
      }
    }

    [DefaultValue("true")]
    [XmlAttribute]
    public string CanUpdate
    {
      get
      {
        return this.canUpdateField;
      }
      set
      {
        this.canUpdateField = value;
      }
    }

    [DefaultValue("true")]
    [XmlAttribute]
    public string CanDelete
    {
      get
      {
        return this.canDeleteField;
      }
      set
      {
        this.canDeleteField = value;
      }
    }

    [DefaultValue("true")]
    [XmlAttribute]
    public string CanUpsert
    {
      get
      {
        return this.canUpsertField;
      }
      set
      {
        this.canUpsertField = value;
      }
    }
  }
}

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
  public class FileManagerRoot
  {
    private FileManagerListing[] listingField;
    private string nameField;
    private string getPathField;
    private string uploadFileField;
    private string downloadFileField;
    private string setFileTimeField;
    private string createDirectoryField;
    private string deleteDirectoryField;
    private string deleteFileField;
    private string renameFileField;
    private string getListingField;
    private string setOptionsField;
    private bool flatNamespaceField;

    [XmlElement("Listing")]
    public FileManagerListing[] Listing
    {
      get
      {
        return this.listingField;
      }
      set
      {
        this.listingField = value;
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
    public string GetPath
    {
      get
      {
        return this.getPathField;
      }
      set
      {
        this.getPathField = value;
      }
    }

    [XmlAttribute]
    public string UploadFile
    {
      get
      {
        return this.uploadFileField;
      }
      set
      {
        this.uploadFileField = value;
      }
    }

    [XmlAttribute]
    public string DownloadFile
    {
      get
      {
        return this.downloadFileField;
      }
      set
      {
        this.downloadFileField = value;
      }
    }

    [XmlAttribute]
    public string SetFileTime
    {
      get
      {
        return this.setFileTimeField;
      }
      set
      {
        this.setFileTimeField = value;
      }
    }

    [XmlAttribute]
    public string CreateDirectory
    {
      get
      {
        return this.createDirectoryField;
      }
      set
      {
        this.createDirectoryField = value;
      }
    }

    [XmlAttribute]
    public string DeleteDirectory
    {
      get
      {
        return this.deleteDirectoryField;
      }
      set
      {
        this.deleteDirectoryField = value;
      }
    }

    [XmlAttribute]
    public string DeleteFile
    {
      get
      {
        return this.deleteFileField;
      }
      set
      {
        this.deleteFileField = value;
      }
    }

    [XmlAttribute]
    public string RenameFile
    {
      get
      {
        return this.renameFileField;
      }
      set
      {
        this.renameFileField = value;
      }
    }

    [XmlAttribute]
    public string GetListing
    {
      get
      {
        return this.getListingField;
      }
      set
      {
        this.getListingField = value;
      }
    }

    [XmlAttribute]
    public string SetOptions
    {
      get
      {
        return this.setOptionsField;
      }
      set
      {
        this.setOptionsField = value;
      }
    }

    [XmlAttribute]
    public bool FlatNamespace
    {
      get
      {
        return this.flatNamespaceField;
      }
      set
      {
        this.flatNamespaceField = value;
      }
    }
  }
}

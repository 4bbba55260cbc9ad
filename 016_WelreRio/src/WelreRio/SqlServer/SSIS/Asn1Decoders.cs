/*
 * Holds what an ASN.1 decode produces, meaning the decoded data, its structure and a schema string
 * for each, and defines the BER, CER and DER decoders. Each of those decoders only passes its
 * encoding type to the Asn1MicrosoftDecoder base constructor.
 */
namespace WelreRio.SqlServer.SSIS
{
  public class Asn1DecodeResult
  {
    private Asn1Metadata _data;
    private Asn1Metadata _structure;
    private string _dataSchema;
    private string _structureSchema;

    public Asn1DecodeResult()
    {
    }

    public Asn1Metadata Data
    {
      get
      {
        return _data;
      }
      set
      {
        _data = value;
      }
    }

    public Asn1Metadata Structure
    {
      get
      {
        return _structure;
      }
      set
      {
        _structure = value;
      }
    }

    /// <summary>
    /// OutputSchema is stored in _dataSchema and MetadataSchema in _structureSchema, so the
    /// property names do not match the field names.
    /// </summary>
    public string OutputSchema
    {
      get
      {
        return _dataSchema;
      }
      set
      {
        _dataSchema = value;
      }
    }

    public string MetadataSchema
    {
      get
      {
        return _structureSchema;
      }
      set
      {
        _structureSchema = value;
      }
    }
  }
  public abstract class Asn1BaseDecoder
  {
    /// <summary>
    /// Subclasses decode the file at the given path into a result object.
    /// </summary>
    public abstract Asn1DecodeResult Decode(string filePath);
  }

  public class Asn1BerDecoder : Asn1MicrosoftDecoder
  {
    public Asn1BerDecoder()
      : base(Asn1EncodingType.BER)
    {
    }
  }

  public class Asn1CerDecoder : Asn1MicrosoftDecoder
  {
    public Asn1CerDecoder()
      : base(Asn1EncodingType.CER)
    {
    }
  }

  public class Asn1DerDecoder : Asn1MicrosoftDecoder
  {
    public Asn1DerDecoder()
      : base(Asn1EncodingType.DER)
    {
    }
  }
}

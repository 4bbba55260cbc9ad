/*
 * Provides the format name, a new Asn1FileReader for each file path and a DataFileOutputProcessor
 * for ASN.1 file sources.
 */
namespace WelreRio.SqlServer.SSIS
{
  internal sealed class Asn1FileHelper : BaseFileHelper, IDataFileSource, IDataFileHelper
  {
    public Asn1FileHelper()
    {
    }

    public override string GetFormatName()
    {
      return Res.Asn1Source.FormatName;
    }

    public IDataFileReader GetDataFileReaderInstance(string filePath)
    {
      // A new reader is made on every call, so readers are not shared between files.
      return new Asn1FileReader(filePath);
    }

    public IDataFileOutputProcessor GetOutputProcessor()
    {
      return new DataFileOutputProcessor();
    }
  }
}

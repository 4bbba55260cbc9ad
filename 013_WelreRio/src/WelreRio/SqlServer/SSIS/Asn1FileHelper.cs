/*
 * Plugs the ASN.1 format into the data-file source framework. It takes its display name from
 * resources, opens each file path with a new Asn1FileReader, and returns a new
 * DataFileOutputProcessor on each call.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    sealed class Asn1FileHelper : BaseFileHelper, IDataFileSource
    {
        public Asn1FileHelper() : base()
        {
        }

        public override string GetFormatName()
        {
            return Res.Asn1Source.FormatName;
        }

        public IDataFileReader GetDataFileReaderInstance(string filePath)
        {            
            return new Asn1FileReader(filePath);
        }

        public IDataFileOutputProcessor GetOutputProcessor()
        {
            return new DataFileOutputProcessor();
        }
    }
}

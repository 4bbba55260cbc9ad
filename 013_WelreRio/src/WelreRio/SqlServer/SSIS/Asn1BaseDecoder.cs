using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Base for the ASN.1 decoders; each subclass reads one file path into a result.
    /// </summary>
    public abstract class Asn1BaseDecoder
    {
        protected Asn1BaseDecoder()
        {
        }

        /// <summary>
        /// Decodes the contents of an ASN.1 file and returns Asn1DecodeResult containing the ASN.1 metadata, output result
        /// schema and ASN.1 metadata schema.
        /// </summary>
        public abstract Asn1DecodeResult Decode(string filePath);

    }
}

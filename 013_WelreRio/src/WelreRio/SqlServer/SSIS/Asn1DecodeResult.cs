/*
 * Holds what an ASN.1 decode produces: two Asn1Metadata trees, Data and Structure, and two schema
 * strings. Each property is a plain settable field with no checks.
 */
namespace WelreRio.SqlServer.SSIS
{
    public class Asn1DecodeResult
    {
        private Asn1Metadata data;
        private Asn1Metadata structure;
        private string outputSchema;
        private string metadataSchema;

        public Asn1DecodeResult()
        { }

        public Asn1Metadata Data { get => data; set => data = value; }
        public Asn1Metadata Structure { get => structure; set => structure = value; }
        public string OutputSchema { get => outputSchema; set => outputSchema = value; }
        public string MetadataSchema { get => metadataSchema; set => metadataSchema = value; }
    }
}

/*
 * Asn1MicrosoftDecoder fixed to DER encoding through its base constructor.
 */
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public class Asn1DerDecoder : Asn1MicrosoftDecoder
    {
        public Asn1DerDecoder() :base(Asn1EncodingType.DER)
        {}
    }
}

/*
 * Asn1MicrosoftDecoder fixed to BER encoding through its base constructor.
 */
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public class Asn1BerDecoder : Asn1MicrosoftDecoder
    {
        public Asn1BerDecoder() : base(Asn1EncodingType.BER)
        {}

    }
}

/*
 * Asn1MicrosoftDecoder fixed to CER encoding; this class adds nothing else.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System.CodeDom;

namespace WelreRio.SqlServer.SSIS
{
    public class Asn1CerDecoder : Asn1MicrosoftDecoder
    {
        public Asn1CerDecoder() : base(Asn1EncodingType.CER)
        { }
    }
}

// Stand-in for SSIS: the component HRESULT codes that the older components (NetSuite destination) raise. The stand-in
// has no message table, so the values are its own: distinct error (0xC...) and warning (0x8...) codes.
namespace Microsoft.SqlServer.Dts.Runtime
{
    public static partial class HResults
    {
        public const int DTS_E_ERROROCCURREDWITHFOLLOWINGMESSAGE = unchecked((int)0xC0208300);
        public const int DTS_E_INITIALIZEFAILED = unchecked((int)0xC0208301);
        public const int DTS_E_INVALIDNUMOUTPUTS = unchecked((int)0xC0208302);
        public const int DTS_E_CANTINSERTINPUT = unchecked((int)0xC0208303);
        public const int DTS_E_CANTINSERTOUTPUT = unchecked((int)0xC0208304);
        public const int DTS_E_CANTINSERTOUTPUTCOLUMN = unchecked((int)0xC0208305);
        public const int DTS_E_CANTDELETEOUTPUTCOLUMN = unchecked((int)0xC0208306);
        public const int DTS_W_FAILEDTOGETERRORINFO = unchecked((int)0x80208307);
    }
}

// Stand-in for SSIS: the HRESULT codes that the code and the stand-in raise and compare.
namespace Microsoft.SqlServer.Dts.Runtime
{
    public static partial class HResults
    {
        public const int DTS_E_FAILEDSYSTEMVARIABLEREMOVE = unchecked((int)0xC001003D);
        public const int DTS_E_VARIABLENOTFOUND = unchecked((int)0xC0010001);
        public const int DTS_E_VARIABLEREADONLY = unchecked((int)0xC00470E2);
        public const int DTS_E_VARIABLEDEADLOCK = unchecked((int)0xC001404C);
        public const int DTS_E_CONNECTIONNOTFOUND = unchecked((int)0xC001000E);
        public const int DTS_E_OBJECTNOTFOUND = unchecked((int)0xC0010009);
        public const int DTS_E_CANTADDOUTPUT = unchecked((int)0xC0208004);
        public const int DTS_E_CANTADDINPUT = unchecked((int)0xC0208005);
        public const int DTS_E_CANTDELETEINPUT = unchecked((int)0xC0208007);
        public const int DTS_E_CANTDELETEOUTPUT = unchecked((int)0xC0208006);
        public const int DTS_E_CANTADDCOLUMN = unchecked((int)0xC020800C);
        public const int DTS_E_CANTDELETECOLUMN = unchecked((int)0xC020800D);
        public const int DTS_E_ALREADYCONNECTED = unchecked((int)0xC0208017);
        public const int DTS_E_PROPERTYERROR = unchecked((int)0xC0208018);
        public const int DTS_E_CANTSETUSAGETYPE = unchecked((int)0xC020801B);
        public const int DTS_E_ADDREFERENCEDCOLUMNTOOUTPUTFAILED = unchecked((int)0xC0208273);
        public const int DTS_E_INDUCEDTRANSFORMFAILUREONERROR = unchecked((int)0xC0209029);
        public const int DTS_E_PRIMEOUTPUTFAILED = unchecked((int)0xC02092B4);
        public const int DTS_E_PROCESSINPUTFAILED = unchecked((int)0xC0047022);
        public const int DTS_E_BUFFERDATAOVERFLOW = unchecked((int)0xC0047020);
        public const int DTS_E_VALIDATIONFAILED = unchecked((int)0xC0024107);
    }
}

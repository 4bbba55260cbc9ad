// Stand-in for SSIS: the pipeline message codes the components fire and throw (the host's message table is not had).
using Microsoft.SqlServer.Dts.Runtime;

namespace Microsoft.SqlServer.Dts.ManagedMsg
{
    public static class DrError
    {
        public const int CompException = unchecked((int)0x80004005);
        public const int CompInitializeFailed = unchecked((int)0x8000FFFF);
        public const int CompProcessFailed = HResults.DTS_E_PRIMEOUTPUTFAILED;
        public const int CompInAcquireConnections = HResults.DTS_E_ALREADYCONNECTED;
        public const int ConnectionNeedToBeSet = HResults.DTS_E_CONNECTIONNOTFOUND;
        public const int DonotHaveConnectionManagerInList = HResults.DTS_E_OBJECTNOTFOUND;
        public const int InvalidCustomPropertyValue = HResults.DTS_E_PROPERTYERROR;
        public const int PropertyNotSet = unchecked((int)0xC0208019);
        public const int NullArgumentPassedToMethod = unchecked((int)0x80004003);
        public const int CompNoInputForSource = HResults.DTS_E_CANTADDINPUT;
        public const int CompCannotInsertOutputsOnSource = HResults.DTS_E_CANTADDOUTPUT;
        public const int CompCannotDeleteInputsOnSource = HResults.DTS_E_CANTDELETEINPUT;
        public const int CompCannotDeleteOutputsOnSource = HResults.DTS_E_CANTDELETEOUTPUT;
    }
}

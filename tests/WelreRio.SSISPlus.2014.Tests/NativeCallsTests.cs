using System.Runtime.InteropServices;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The runtime's Windows calls, answered under Mono by stubs/Win32.</summary>
    public class NativeCallsTests
    {
        /// <summary>The components' error path (Query and the bulk copies): a COM error with no message of its own and no error object on the thread keeps its text.</summary>
        [Fact]
        public void ComErrorWithoutAnErrorObject_KeepsItsOwnMessage()
        {
            var message = Utils.GetCOMExceptionMessage(new COMException("The table does not exist.", unchecked((int)0x80040E37)));

            Assert.Equal("The table does not exist.", message);
        }
    }
}

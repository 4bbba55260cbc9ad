using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus2014.Tests
{
    public class LicenseTests
    {
        // Every connection manager checks the licence before it hands out a connection; without a
        // valid License.dat next to the runtime the check refuses.
        [Fact]
        public void ConnectionManager_AcquireConnection_RefusesWithoutLicence()
        {
            var manager = new MongoDbConnectionManager();

            var refusal = Assert.Throws<LicenseException>(() => manager.AcquireConnection(null));
            Assert.Contains("License.dat", refusal.Message);
        }
    }
}

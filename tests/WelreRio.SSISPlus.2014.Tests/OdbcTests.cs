using System.Data.Odbc;
using WelreRio.ODBC;
using Xunit;

namespace WelreRio.SSISPlus2014.Tests
{
    public class OdbcTests
    {
        // The designer quotes ODBC names with the driver's own identifier quote (SQLGetInfo on the open
        // connection's native handle). Needs unixODBC and the SQLite3 ODBC driver (Debian: unixodbc, libsqliteodbc).
        [Fact]
        public void GetQuoteChar_ReadsTheDriversIdentifierQuote()
        {
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=:memory:"))
            {
                connection.Open();

                Assert.Equal("\"", OdbcBulkCopy.GetQuoteChar(connection));
            }
        }
    }
}
